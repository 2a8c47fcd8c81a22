using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public partial class explosionForce
    {
        /// <summary>
        /// The world rotation, as Euler angles, the explosion is turned to when it goes off, so a
        /// pooled effect plays the same way whatever it was spawned with.
        /// </summary>
        public Vector3 myrotation;
    }
}
