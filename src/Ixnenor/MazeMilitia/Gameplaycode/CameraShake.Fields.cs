using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public partial class CameraShake
    {
        /// <summary>
        /// The camera's local position at rest, taken in Start; every shake offsets from it and
        /// returns to it.
        /// </summary>
        private Vector3 startPos;

        /// <summary>
        /// The random offset range on each axis, from min to max, of one shake frame.
        /// </summary>
        public Vector3 axisShakeMin = new Vector3(-0.1f, -0.1f, 0f);
        public Vector3 axisShakeMax = new Vector3(0.1f, 0.1f, 0f);
    }
}
