using UnityEngine;

namespace torrelio.ui.mazemilitia
{
    public partial class ScoreboardPanel
    {
        /// <summary>
        /// Colours of the XP booster status text: red while no booster is on, green while one is.
        /// </summary>
        public Color disableXpStatus = Color.red;
        public Color enableXpStatus = Color.green;
    }
}
