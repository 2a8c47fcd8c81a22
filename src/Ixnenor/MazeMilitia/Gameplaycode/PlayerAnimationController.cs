namespace Ixnenor.MazeMilitia.Gameplaycode
{
    using UnityEngine;

    /// <summary>
    /// Drives the player's body Animator: movement blend values from the local input, shoot,
    /// reload and death. The local player's values and triggers are sent to the other copies of
    /// this player through the mediator; a remote copy plays what it receives.
    /// </summary>
    public class PlayerAnimationController : MonoBehaviour, IPlayerAnimationControllerParticipant, IPlayerParticipant
    {
        public Animator animator;

        public string horizontalParameter = "Horizontal";
        public string verticalParameter = "Vertical";
        public string shootTrigger = "Shoot";
        public string reloadTrigger = "Reload";
        public string deadTrigger = "Dead";

        /// <summary>
        /// Movement values closer than this to the last ones sent are not sent again.
        /// </summary>
        public float sendThreshold = 0.05f;

        [SerializeField] private bool _isAi;

        private bool _isDead;
        private float _lastSentHorizontal;
        private float _lastSentVertical;

        public PlayerAnimationControllerMediator Mediator { get; set; }

        public bool IsAI
        {
            get { return _isAi; }
            set { _isAi = value; }
        }

        #region MonoBehaviour Callbacks

        private void Awake()
        {
            if (Mediator == null)
            {
                PlayerAnimationControllerMediator.CreateInstance(this);
            }
        }

        #endregion

        #region IPlayerAnimationControllerParticipant

        public bool IsLocalPlayer()
        {
            return Mediator != null && Mediator.IsLocalPlayer();
        }

        /// <summary>
        /// A trigger played by the player's owner, received from the network.
        /// </summary>
        public void ChangeAnimation(string trigger)
        {
            if (animator != null && !string.IsNullOrEmpty(trigger))
            {
                animator.SetTrigger(trigger);
            }
        }

        /// <summary>
        /// Movement values of the player's owner, received from the network.
        /// </summary>
        public void SetReceivedAnimationParameterValues(float horizontal, float vertical)
        {
            SetMovementParameters(horizontal, vertical);
        }

        /// <summary>
        /// The local movement input (the controller's movementInputDetected): played here and
        /// sent to the other copies when it changed enough.
        /// </summary>
        public void SendAnimationParametersClientMethod(float horizontal, float vertical)
        {
            if (_isDead)
            {
                return;
            }

            SetMovementParameters(horizontal, vertical);

            if (Mathf.Abs(horizontal - _lastSentHorizontal) >= sendThreshold ||
                Mathf.Abs(vertical - _lastSentVertical) >= sendThreshold ||
                (horizontal == 0f && vertical == 0f && (_lastSentHorizontal != 0f || _lastSentVertical != 0f)))
            {
                _lastSentHorizontal = horizontal;
                _lastSentVertical = vertical;
                if (Mediator != null)
                {
                    Mediator.SendAnimationParametersClientMethod(horizontal, vertical);
                }
            }
        }

        public void ChangeAnimationClientMethod(string trigger)
        {
            if (Mediator != null)
            {
                Mediator.ChangeAnimationClientMethod(trigger);
            }
        }

        #endregion

        #region Player Events

        public void OnPlayerDied()
        {
            _isDead = true;
            SetMovementParameters(0f, 0f);
        }

        public void OnPlayerSpawned()
        {
            _isDead = false;
            ResetAnimations();
        }

        #endregion

        #region Animations

        /// <summary>
        /// Plays the trigger here and, for the local player, on the other copies.
        /// </summary>
        public void TriggerAnimation(string trigger)
        {
            ChangeAnimation(trigger);
            if (IsLocalPlayer())
            {
                ChangeAnimationClientMethod(trigger);
            }
        }

        public void StartShootAnimation()
        {
            TriggerAnimation(shootTrigger);
        }

        public void StartReloadingAnimation()
        {
            TriggerAnimation(reloadTrigger);
        }

        /// <summary>
        /// Every copy runs its own death, so the death trigger is not sent.
        /// </summary>
        public void StartDeadAnimation()
        {
            ChangeAnimation(deadTrigger);
        }

        public void StopAnimation()
        {
            if (animator != null)
            {
                animator.enabled = false;
            }
        }

        public void StartAnimation()
        {
            if (animator != null)
            {
                animator.enabled = true;
            }
        }

        /// <summary>
        /// Back to standing still with no trigger pending, as after a respawn.
        /// </summary>
        public void ResetAnimations()
        {
            SetMovementParameters(0f, 0f);
            _lastSentHorizontal = 0f;
            _lastSentVertical = 0f;
            if (animator != null)
            {
                animator.ResetTrigger(shootTrigger);
                animator.ResetTrigger(reloadTrigger);
                animator.ResetTrigger(deadTrigger);
            }
        }

        #endregion

        private void SetMovementParameters(float horizontal, float vertical)
        {
            if (animator != null)
            {
                animator.SetFloat(horizontalParameter, horizontal);
                animator.SetFloat(verticalParameter, vertical);
            }
        }
    }
}
