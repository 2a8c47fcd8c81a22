using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public partial class BulletTargetDeciderData
    {
        /// <summary>
        /// Where the laser line started, and the way it pointed, when the shot was taken.
        /// </summary>
        public Vector3 laserPosition;
        public Vector3 laserForward;
    }
}
