using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The shot of a weapon, after the FPS kit's raycast firer: projectilecount rays from this
    /// object along its forward axis, each turned aside at random by up to inaccuracy along the
    /// up and right axes, out to range. A body part hit takes the damage (worn gear stops it), and
    /// a rigidbody hit is pushed by force. The weapon in hand sets the firer's values before it
    /// fires.
    /// </summary>
    public class raycastfire : MonoBehaviour
    {
        #region Fields

        public float inaccuracy = 0.02f;
        public float damage = 50f;
        public float range = 100f;
        public float force = 500f;
        public int projectilecount = 1;

        /// <summary>
        /// Whether the rays deal damage. A weapon whose projectile deals its own damage (the
        /// crossbow's arrow) turns it off while it is in hand.
        /// </summary>
        public bool showDamage = true;

        /// <summary>
        /// The layers the rays hit; SetMask leaves out the shooter's own side.
        /// </summary>
        public LayerMask mask = ~0;

        public PlayerManager player;

        private const int MaxPassesThroughShooter = 4;
        private const float PassThroughOffset = 0.01f;

        private Transform _myTransform;
        private RaycastHit _hit;

        #endregion Fields

        #region Properties

        public float Inaccuracy
        {
            get { return inaccuracy; }
            set { inaccuracy = value; }
        }

        public float Range
        {
            get { return range; }
            set { range = value; }
        }

        #endregion Properties

        #region Unity Methods

        private void Awake()
        {
            _myTransform = transform;
            if (player == null)
            {
                player = GetComponentInParent<PlayerManager>();
            }
        }

        #endregion Unity Methods

        #region Public Methods

        /// <summary>
        /// The local player sits on the "Player" layer and the other players on "Body", so the
        /// local player's rays skip "Player" and another player's rays skip "Body": nobody shoots
        /// themselves. Laser targets, pickups, projectiles and dead bodies are never hit.
        /// </summary>
        public void SetMask(bool isLocalPlayer)
        {
            int ownSide = LayerMask.GetMask(isLocalPlayer ? "Player" : "Body");
            int neverHit = LayerMask.GetMask("Ignore Raycast", "PlayerDetector", "WeaponDetector", "Projectiles", "DeadBody");
            mask = ~(ownSide | neverHit);
        }

        public void fire()
        {
            if (_myTransform == null)
            {
                _myTransform = transform;
            }

            Vector3 origin = _myTransform.position;
            Vector3 forward = _myTransform.forward;
            Vector3 up = _myTransform.up;
            Vector3 right = _myTransform.right;
            Transform shooterRoot = _myTransform.root;

            for (int i = 0; i < projectilecount; i++)
            {
                Vector3 direction = forward
                                    + up * Random.Range(-inaccuracy, inaccuracy)
                                    + right * Random.Range(-inaccuracy, inaccuracy);

                CastRay(origin, direction.normalized, shooterRoot);
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// A ray that meets a collider of the shooter goes on from just past it, so the shooter's
        /// own body parts never stop a shot.
        /// </summary>
        private void CastRay(Vector3 origin, Vector3 direction, Transform shooterRoot)
        {
            float remainingRange = range;
            for (int pass = 0; pass < MaxPassesThroughShooter; pass++)
            {
                if (!Physics.Raycast(new Ray(origin, direction), out _hit, remainingRange, mask))
                {
                    return;
                }

                if (_hit.collider.transform.root != shooterRoot)
                {
                    OnRayHit(_hit, direction, shooterRoot);
                    return;
                }

                remainingRange -= _hit.distance + PassThroughOffset;
                origin = _hit.point + direction * PassThroughOffset;
                if (remainingRange <= 0f)
                {
                    return;
                }
            }
        }

        private void OnRayHit(RaycastHit hit, Vector3 direction, Transform shooterRoot)
        {
            Collider hitCollider = hit.collider;
            if (hitCollider == null)
            {
                return;
            }

            Transform hitRoot = hitCollider.transform.root;

            if (hit.rigidbody != null)
            {
                hit.rigidbody.AddForceAtPosition(direction * force, hit.point);
            }

            if (!showDamage)
            {
                return;
            }

            int accessoryNo = AccessoryInformation.GetAccesoryNo(hitCollider.tag);
            if ((hitRoot.CompareTag("Player") || hitRoot.CompareTag("Enemy")) && !AccessoryInformation.IsDamageApplicable(accessoryNo))
            {
                return;
            }

            hitRoot.SendMessage("Damage", new DamageParameters
            {
                damage = damage,
                damageType = DamageParameters.DamageType.projectile,
                sourceId = GetSourceWeaponId(),
                originalSource = shooterRoot,
                detectedAccessoryNo = accessoryNo
            }, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// The id of the weapon the shooter holds, credited with the hit.
        /// </summary>
        private int GetSourceWeaponId()
        {
            if (player != null && player.weaponManager != null && player.weaponManager.currentWeapon != null)
            {
                return player.weaponManager.currentWeapon.weaponId;
            }
            return 0;
        }

        #endregion Private Methods
    }
}
