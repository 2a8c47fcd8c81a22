using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Base of the game's per-frame behaviours: caches the transform, and holds the working values
    /// the subclasses reuse every frame instead of making new ones.
    /// </summary>
    public class MonobehaviorBase : MonoBehaviour
    {
        private Transform _myTransform;
        private RectTransform _myRectTransform;

        /// <summary>
        /// This object's transform, cached on first use. It is taken when first asked for, not in
        /// an Awake of this class, because subclasses use it in their own Awake, which hides a base
        /// Awake.
        /// </summary>
        public Transform myTransform
        {
            get
            {
                if (ReferenceEquals(_myTransform, null))
                {
                    _myTransform = transform;
                }
                return _myTransform;
            }
        }

        /// <summary>
        /// This object's RectTransform, cached on first use; null for an object that has none.
        /// </summary>
        public RectTransform myRectTransform
        {
            get
            {
                if (ReferenceEquals(_myRectTransform, null))
                {
                    _myRectTransform = transform as RectTransform;
                }
                return _myRectTransform;
            }
        }

        #region Scratch Values

        // Working copies of transform values, read, changed and written back within a frame.
        protected Vector3 localPosition;
        protected Quaternion localRotation;
        protected Vector3 localScale;
        protected Vector3 eulerAngles;
        protected Color _tempColor;
        protected Color _tempColor2;

        // Positions remembered by the HUD objects: where they started and where the player put
        // them.
        protected Vector3 _defaultPosition;
        protected Vector3 _savedPosition;

        // Rotation toward a target: the target and the rotation eased toward it each frame.
        protected Vector3 _localPlayerPosition;
        protected Vector3 _targetPosition;
        protected Vector3 _targetPosition3D;
        protected Quaternion _currentLocalRotation;
        protected Quaternion _targetLocalRotation;

        #endregion Scratch Values

        #region Weapon Poses

        // The local positions a weapon moves between (normal, aiming, retracted, running), taken
        // from where the weapon sits when it starts, and the position it is moving through.
        protected Vector3 normalposition;
        protected Vector3 aimposition;
        protected Vector3 retractPos;
        protected Vector3 runposition;
        protected Vector3 _tempLocalPosition;
        protected Vector3 wantedrotation;

        // The weapon's local Euler angles when it starts (the second spelling is the slugger's).
        protected Vector3 startingLocalRotation;
        protected Vector3 startingLocalRotaion;

        // The gun clip's local position at rest, and the muzzle flash's random roll.
        protected Vector3 gunclipStartingLocalPosition;
        protected Vector3 _tempMuzzleRotation;

        /// <summary>
        /// Where the gun clip moves to, in local space, while the weapon reloads; set per weapon.
        /// </summary>
        public Vector3 reloadLocalPositionOfGunClip;

        /// <summary>
        /// The axis a spinning barrel turns around, scaled by the spin speed; set per weapon.
        /// </summary>
        public Vector3 barrelrotatedirection;

        #endregion Weapon Poses
    }
}
