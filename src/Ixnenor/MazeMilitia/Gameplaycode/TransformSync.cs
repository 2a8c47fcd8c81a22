namespace Ixnenor.MazeMilitia.Gameplaycode
{
    using UnityEngine;

    /// <summary>
    /// The local side of movement sync. The local player sends its position and facing (and the
    /// pitch of its view) sendRate times a second once transmission starts; the other copies of
    /// the player glide toward the last values received. Data goes through the mediator to the
    /// networked twin (UNET or Photon).
    /// </summary>
    public class TransformSync : MonoBehaviour, ITransformSyncParticipant, IPlayerParticipant
    {
        public Transform myTransform;
        public PlayerManager playerManager;

        /// <summary>
        /// Updates sent per second.
        /// </summary>
        public float sendRate = 10f;
        public float positionLerpSpeed = 12f;
        public float rotationLerpSpeed = 12f;

        /// <summary>
        /// A received position further than this from the shown one is jumped to, not glided to
        /// (a respawn, for example).
        /// </summary>
        public float snapDistance = 5f;

        /// <summary>
        /// Also send the view's pitch, so the other copies can tilt the aim of the third-person
        /// body.
        /// </summary>
        public bool sendVerticalRotation = true;

        [SerializeField] private bool _rotationCompressed = true;
        [SerializeField] private bool _isAi;

        private bool _isTransmitting;
        private float _nextSendTime;
        private bool _hasTarget;
        private Vector3 _targetPosition;
        private Quaternion _targetRotation;

        public TransformSyncMediator Mediator { get; set; }

        /// <summary>
        /// When set, only the yaw is sent instead of the whole rotation.
        /// </summary>
        public bool RotationCompressed
        {
            get { return _rotationCompressed; }
            set { _rotationCompressed = value; }
        }

        public bool IsAI
        {
            get { return _isAi; }
            set { _isAi = value; }
        }

        #region MonoBehaviour Callbacks

        private void Awake()
        {
            myTransform = transform;
            if (playerManager == null)
            {
                playerManager = GetComponent<PlayerManager>();
            }
            if (Mediator == null)
            {
                TransformSyncMediator.CreateInstance(this);
            }
        }

        private void Update()
        {
            if (IsLocalPlayer())
            {
                if (_isTransmitting && Time.time >= _nextSendTime)
                {
                    _nextSendTime = Time.time + (sendRate > 0f ? 1f / sendRate : 0f);
                    SendCurrentTransform();
                }
            }
            else if (_hasTarget)
            {
                float deltaTime = Time.deltaTime;
                myTransform.position = Vector3.Lerp(myTransform.position, _targetPosition, positionLerpSpeed * deltaTime);
                myTransform.rotation = Quaternion.Lerp(myTransform.rotation, _targetRotation, rotationLerpSpeed * deltaTime);
            }
        }

        #endregion

        /// <summary>
        /// Starts sending the local player's transform; called once the player is set up, so the
        /// others get no position before that.
        /// </summary>
        public void StartTransformDataTransmission()
        {
            _isTransmitting = true;
            _nextSendTime = Time.time;
        }

        /// <summary>
        /// The local player sends where it died at once. The other copies stop gliding, so the
        /// body lies where it fell, and jump to the first position received after the respawn.
        /// </summary>
        public void OnPlayerDead()
        {
            if (IsLocalPlayer())
            {
                if (_isTransmitting)
                {
                    SendCurrentTransform();
                    _nextSendTime = Time.time + (sendRate > 0f ? 1f / sendRate : 0f);
                }
            }
            else
            {
                _hasTarget = false;
            }
        }

        #region ITransformSyncParticipant

        public bool IsLocalPlayer()
        {
            return Mediator != null && Mediator.IsLocalPlayer();
        }

        public void SendSyncData()
        {
            if (Mediator != null)
            {
                Mediator.SendSyncData();
            }
        }

        public void SendSyncData(float verticalRotation)
        {
            if (Mediator != null)
            {
                Mediator.SendSyncData(verticalRotation);
            }
        }

        public void SetTargetTransformData(Vector3 position, Quaternion rotation)
        {
            SetTarget(position, rotation);
        }

        public void SetTargetTransformData(Vector3 position, float yRotation)
        {
            SetTarget(position, Quaternion.Euler(0f, yRotation, 0f));
        }

        public void SetTargetTransformData(Vector3 position, float xRotation, float yRotation)
        {
            SetTarget(position, Quaternion.Euler(0f, yRotation, 0f));
            if (playerManager != null)
            {
                playerManager.SetVerticalRotationForThirdPersonPlayer(xRotation);
            }
        }

        #endregion

        private void SendCurrentTransform()
        {
            if (sendVerticalRotation && playerManager != null && playerManager.playerVerticalRotation != null)
            {
                SendSyncData(SignedAngle(playerManager.playerVerticalRotation.myTransform.localEulerAngles.x));
            }
            else
            {
                SendSyncData();
            }
        }

        /// <summary>
        /// Received data is ignored while this copy is dead; the first data after that is jumped
        /// to.
        /// </summary>
        private void SetTarget(Vector3 position, Quaternion rotation)
        {
            if (IsLocalPlayer() || (playerManager != null && !playerManager.IsAlive()))
            {
                return;
            }

            _targetPosition = position;
            _targetRotation = rotation;
            if (!_hasTarget || Vector3.Distance(myTransform.position, position) > snapDistance)
            {
                myTransform.position = position;
                myTransform.rotation = rotation;
            }
            _hasTarget = true;
        }

        /// <summary>
        /// An Euler angle as -180..180, so a pitch of 350 travels as -10.
        /// </summary>
        private static float SignedAngle(float angle)
        {
            angle %= 360f;
            return angle > 180f ? angle - 360f : angle;
        }
    }
}
