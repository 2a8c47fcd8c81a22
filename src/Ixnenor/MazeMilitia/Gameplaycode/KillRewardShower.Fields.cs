using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public partial class KillRewardShower
    {
        /// <summary>
        /// Working copy of the background colour while its alpha is changed.
        /// </summary>
        private Color _tempColor;
    }
}
