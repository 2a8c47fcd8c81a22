using UnityEngine;

namespace torrelio.ui.mazemilitia
{
    public partial class GlobalRank
    {
        /// <summary>
        /// The rank text turns red when the rank got worse (a higher number) and green when it got
        /// better.
        /// </summary>
        public Color redColor = Color.red;
        public Color greenColor = Color.green;
    }
}
