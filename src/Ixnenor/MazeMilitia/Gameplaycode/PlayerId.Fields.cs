using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public partial class PlayerId
    {
        /// <summary>
        /// Backing value of PlayerColor, also written directly by a received colour.
        /// </summary>
        private Color _color = Color.white;
    }
}
