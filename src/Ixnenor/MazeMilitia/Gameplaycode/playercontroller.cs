/*
 * Drives the local player's character each frame. Update reads the HUD joystick through
 * CnInputManager, passes the input to ReportInput, and then either starts a climb or walks through
 * CharacterController.Move. TryStartClimb probes the obstacle with raycasts and, on success, runs
 * the Climb coroutine. While it runs, _isClimbing blocks input and walking. _verticalSpeed carries
 * gravity from frame to frame and is zeroed by a climb, a death or a respawn. OnPlayerDied and
 * OnPlayerRespawn gate input through _canMove.
 */
using System;
using System.Collections.Generic;
using CnControls;
using MovementEffects;
using torrelio.ui.mazemilitia;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Moves the local player, after the FPS kit's player controller: the HUD joystick's axes
    /// walk the character controller along the player's own axes, under gravity. Walking into an
    /// obstacle lower than maxClimbHeight climbs over it, unless climbing is blocked (a weapon
    /// reloading blocks it). Every change of the input is reported, for the animations.
    /// </summary>
    public class playercontroller : MonoBehaviour
    {
        #region Fields

        public PlayerManager player;
        public CharacterController controller;

        /// <summary>
        /// The first-person camera; aiming falls back to its forward axis.
        /// </summary>
        public Transform mycamera;

        public float speed = 6f;
        public float gravity = 20f;

        public bool canclimb = true;
        public float climbCheckHeight = 0.5f;
        public float climbCheckDistance = 1f;
        public float maxClimbHeight = 2.5f;
        public float climbTime = 1f;

        /// <summary>
        /// Raised with the horizontal and vertical input whenever it changes.
        /// </summary>
        public Action<float, float> movementInputDetected;

        private const string DefaultHorizontalAxis = "Horizontal";
        private const string DefaultVerticalAxis = "Vertical";
        /// <summary>
        /// A change smaller than this on both axes is not reported, so a move from 0.500 to 0.505
        /// stays silent.
        /// </summary>
        private const float InputChangeThreshold = 0.01f;
        private const float ClimbInputThreshold = 0.5f;

        private Transform _myTransform;
        private bool _canMove = true;
        private bool _isClimbing;
        private float _verticalSpeed;
        private float _lastHorizontal;
        private float _lastVertical;
        /// <summary>
        /// Shared by the raycasts in TryStartClimb; the final downward probe leaves in it the point
        /// that becomes the climb target.
        /// </summary>
        private RaycastHit _hit;

        #endregion Fields

        #region Unity Methods

        private void Awake()
        {
            _myTransform = transform;
            if (player == null)
            {
                player = GetComponentInParent<PlayerManager>();
            }
            if (controller == null)
            {
                controller = GetComponent<CharacterController>();
            }
            if (mycamera == null && player != null && player.fpsCamera != null)
            {
                mycamera = player.fpsCamera.transform;
            }
        }

        private void Update()
        {
            // Non-local players and disabled controllers are not moved here at all.
            if (player == null || !player.IsLocalPlayer() || controller == null || !controller.enabled)
            {
                return;
            }

            float horizontal = 0f;
            float vertical = 0f;
            // A stopped, climbing or dead player gets zero input, which is still reported so
            // listeners see the movement end.
            if (_canMove && !_isClimbing && player.IsAlive())
            {
                string horizontalAxis = DefaultHorizontalAxis;
                string verticalAxis = DefaultVerticalAxis;
                // The names stay "Horizontal" and "Vertical" unless the HUD movement joystick
                // supplies non-empty ones.
                GetJoystickAxisNames(ref horizontalAxis, ref verticalAxis);
                horizontal = Mathf.Clamp(CnInputManager.GetAxis(horizontalAxis), -1f, 1f);
                vertical = Mathf.Clamp(CnInputManager.GetAxis(verticalAxis), -1f, 1f);
            }

            ReportInput(horizontal, vertical);

            // The Climb coroutine sets the position directly; walking or gravity here would fight
            // it.
            if (_isClimbing)
            {
                return;
            }

            // A climb needs a grounded player pushing forward past 0.5; when TryStartClimb finds
            // nothing to climb, the player walks as usual this frame.
            if (canclimb && vertical > ClimbInputThreshold && controller.isGrounded && TryStartClimb())
            {
                return;
            }

            Move(horizontal, vertical);
        }

        #endregion Unity Methods

        #region Public Methods

        /// <summary>
        /// Raises the walking speed by a percentage, e.g. 10 makes it 1.1 times as fast.
        /// </summary>
        public void IncreaseSpeedBy(float percentages)
        {
            // Calls compound: two calls of 10 take a speed of 6 to 6 × 1.1 × 1.1 = 7.26.
            speed = speed * (1f + percentages / 100f);
        }

        public void OnPlayerDied()
        {
            _canMove = false;
            // Clearing this makes a running Climb leave its loops early and skip the final snap,
            // so the player stays where the climb stopped.
            _isClimbing = false;
            _verticalSpeed = 0f;
            ReportInput(0f, 0f);
        }

        public void OnPlayerRespawn()
        {
            _canMove = true;
            _isClimbing = false;
            _verticalSpeed = 0f;
        }

        #endregion Public Methods

        #region Private Methods

        private void Move(float horizontal, float vertical)
        {
            float deltaTime = Time.deltaTime;

            // The input is applied along the player's own right and forward axes; the vertical
            // part is dropped so a tilted transform cannot push into the ground or the air.
            Vector3 motion = (_myTransform.right * horizontal + _myTransform.forward * vertical);
            motion.y = 0f;
            // A diagonal input of (1, 1) has length √2 ≈ 1.41 and is scaled back to 1, so
            // diagonals are not faster; partial inputs keep their partial speed.
            if (motion.sqrMagnitude > 1f)
            {
                motion.Normalize();
            }
            motion *= speed * deltaTime;

            // A grounded player gets a small downward speed that keeps the controller pressed to
            // the floor. An airborne player falls faster each second: with gravity 20, half a
            // second of falling from rest gives −10.
            _verticalSpeed = controller.isGrounded ? -1f : _verticalSpeed - gravity * deltaTime;
            motion.y = _verticalSpeed * deltaTime;

            controller.Move(motion);
        }

        private void ReportInput(float horizontal, float vertical)
        {
            // The last values are only updated when a change is reported. A slow drift is
            // therefore reported once it differs by 0.01 from the last reported value.
            if (Mathf.Abs(horizontal - _lastHorizontal) < InputChangeThreshold &&
                Mathf.Abs(vertical - _lastVertical) < InputChangeThreshold)
            {
                return;
            }

            _lastHorizontal = horizontal;
            _lastVertical = vertical;
            if (movementInputDetected != null)
            {
                movementInputDetected(horizontal, vertical);
            }
        }

        /// <summary>
        /// An obstacle ahead at knee height, with nothing ahead at maxClimbHeight, is climbed: the
        /// player ends standing on its top.
        /// </summary>
        private bool TryStartClimb()
        {
            // Player, detector, projectile and dead-body layers are left out, so the probes only
            // meet the maze.
            int mask = ~LayerMask.GetMask("Ignore Raycast", "Player", "Body", "PlayerDetector", "WeaponDetector", "Projectiles", "DeadBody");
            Vector3 position = _myTransform.position;
            Vector3 forward = _myTransform.forward;
            forward.y = 0f;
            // A transform facing nearly straight up or down has no horizontal direction to climb
            // along.
            if (forward.sqrMagnitude < 0.0001f)
            {
                return false;
            }
            forward.Normalize();

            // With the defaults, something must lie within 1 unit ahead at 0.5 above the feet.
            Vector3 kneeOrigin = position + Constants.vector3Up * climbCheckHeight;
            if (!Physics.Raycast(new Ray(kneeOrigin, forward), out _hit, climbCheckDistance, mask, QueryTriggerInteraction.Ignore))
            {
                return false;
            }

            Vector3 topOrigin = position + Constants.vector3Up * maxClimbHeight;
            // A hit at maxClimbHeight means the obstacle is too tall to climb.
            if (Physics.Raycast(new Ray(topOrigin, forward), out _hit, climbCheckDistance, mask, QueryTriggerInteraction.Ignore))
            {
                return false;
            }

            // This probe starts 1 unit ahead at 2.5 up and casts down for at most 2.5. It looks
            // for the obstacle's top, and its hit point is where the climb ends.
            Vector3 aboveObstacle = topOrigin + forward * climbCheckDistance;
            if (!Physics.Raycast(new Ray(aboveObstacle, Constants.vector3Down), out _hit, maxClimbHeight, mask, QueryTriggerInteraction.Ignore))
            {
                return false;
            }

            // CancelWithDestroy ends the coroutine if this object is destroyed mid-climb.
            Timing.RunCoroutine(Climb(_hit.point).CancelWithDestroy(gameObject));
            return true;
        }

        /// <summary>
        /// Rises to the obstacle's height in the first half of climbTime, then moves onto it.
        /// </summary>
        private IEnumerator<float> Climb(Vector3 target)
        {
            _isClimbing = true;
            player.Climbing(true);

            Vector3 start = _myTransform.position;
            // The player first rises straight up to the target height, then moves across, so the
            // path does not cut through the obstacle's edge.
            Vector3 raised = new Vector3(start.x, target.y, start.z);
            // The minimum keeps t / halfTime from dividing by zero when climbTime is 0.
            float halfTime = Mathf.Max(0.01f, climbTime * 0.5f);

            // The time steps can stop short of t / halfTime = 1, which is why the position is
            // snapped to the target afterwards.
            for (float t = 0f; t < halfTime && _isClimbing; t += Time.deltaTime)
            {
                _myTransform.position = Vector3.Lerp(start, raised, t / halfTime);
                yield return 0f;
            }
            for (float t = 0f; t < halfTime && _isClimbing; t += Time.deltaTime)
            {
                _myTransform.position = Vector3.Lerp(raised, target, t / halfTime);
                yield return 0f;
            }

            if (_isClimbing)
            {
                _myTransform.position = target;
                _isClimbing = false;
            }
            // This runs even after an interrupted climb, so a later fall starts from rest rather
            // than from a stale speed.
            _verticalSpeed = 0f;
            player.Climbing(false);
        }

        private static void GetJoystickAxisNames(ref string horizontalAxis, ref string verticalAxis)
        {
            if (MainMenuManager.Instance && MainMenuManager.Instance.inGamePlayui != null && MainMenuManager.Instance.inGamePlayui.movementJoystick != null)
            {
                SensitiveJoystick joystick = MainMenuManager.Instance.inGamePlayui.movementJoystick;
                if (!string.IsNullOrEmpty(joystick.HorizontalAxisName))
                {
                    horizontalAxis = joystick.HorizontalAxisName;
                }
                if (!string.IsNullOrEmpty(joystick.VerticalAxisName))
                {
                    verticalAxis = joystick.VerticalAxisName;
                }
            }
        }

        #endregion Private Methods
    }
}
