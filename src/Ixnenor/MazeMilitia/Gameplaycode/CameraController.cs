namespace Ixnenor.MazeMilitia.Gameplaycode
{
    using System;
    using System.Collections.Generic;
    using MovementEffects;
    using UnityEngine;

    /// <summary>
    /// One camera of the player (first person, third person) or of the maze (top view). On the
    /// local player's death it leaves the body and rises above it, then keeps watching it, or
    /// another living player as a spectator, until the respawn puts it back in place.
    /// </summary>
    public class CameraController : MonobehaviorBase
    {
        public Camera myCamera;
        public AudioListener audioListener;

        /// <summary>
        /// Where the camera ends up, from the dead body, when the dead effect is over.
        /// </summary>
        public Vector3 deadEffectOffset = new Vector3(0f, 8f, -6f);

        /// <summary>
        /// Where the camera stays, from the player being watched, as a spectator.
        /// </summary>
        public Vector3 spectatorOffset = new Vector3(0f, 4f, -6f);
        public float followSpeed = 5f;

        /// <summary>
        /// Raised when the dead effect has played, which starts the respawn countdown.
        /// </summary>
        public Action deadCameraEffectCompleted;

        private Transform _originalParent;
        private Vector3 _originalLocalPosition;
        private Quaternion _originalLocalRotation;
        private bool _isDetached;

        // The target the camera follows for good (the top view follows the local player), and
        // the one it watches after the death, which comes first while set.
        private Transform _followTarget;
        private Vector3 _followOffset;
        private Transform _watchTarget;
        private Vector3 _watchOffset;
        private PlayerManager _spectatedPlayer;

        private bool _isDeadEffectRunning;
        private CoroutineHandle _deadEffectHandle;

        #region MonoBehaviour Callbacks

        private void Awake()
        {
            if (myCamera == null)
            {
                myCamera = GetComponent<Camera>();
            }
            if (audioListener == null)
            {
                audioListener = GetComponent<AudioListener>();
            }
        }

        private void LateUpdate()
        {
            if (_isDeadEffectRunning)
            {
                return;
            }

            Transform target = _watchTarget != null ? _watchTarget : _followTarget;
            if (target == null)
            {
                return;
            }

            Vector3 offset = _watchTarget != null ? _watchOffset : _followOffset;
            myTransform.position = Vector3.Lerp(myTransform.position, target.position + offset, followSpeed * Time.deltaTime);
            myTransform.LookAt(target);
        }

        #endregion

        public void EnableCamera(bool isEnable)
        {
            if (myCamera != null)
            {
                myCamera.enabled = isEnable;
            }
        }

        public void EnableAudioListener(bool isEnable)
        {
            if (audioListener != null)
            {
                audioListener.enabled = isEnable;
            }
        }

        /// <summary>
        /// Leaves the player and moves, over the given seconds, from where it is to above the
        /// dead body, looking at it; then keeps watching the body and reports the effect done.
        /// </summary>
        public void StartDeadEffect(Transform deadPlayer, float seconds)
        {
            if (deadPlayer == null)
            {
                return;
            }

            StopDeadEffect();
            Detach();
            _spectatedPlayer = null;
            _watchTarget = null;
            _isDeadEffectRunning = true;
            _deadEffectHandle = Timing.RunCoroutine(DeadEffect(deadPlayer, seconds).CancelWithDestroy(gameObject));
        }

        /// <summary>
        /// Watches the next living player, in the match's player order after the one watched now;
        /// with nobody alive the camera stays where it is.
        /// </summary>
        public void ChangeSpectatorCameraTargetPlayer()
        {
            if (GameManager.Instance == null || GameManager.Instance.playerList == null)
            {
                return;
            }

            List<PlayerManager> players = new List<PlayerManager>(GameManager.Instance.playerList.Values);
            int start = _spectatedPlayer != null ? players.IndexOf(_spectatedPlayer) : -1;
            for (int step = 1; step <= players.Count; step++)
            {
                PlayerManager candidate = players[(start + step + players.Count) % players.Count];
                if (candidate != null && candidate.IsAlive() && !candidate.IsLocalPlayer())
                {
                    StopDeadEffect();
                    Detach();
                    _spectatedPlayer = candidate;
                    Watch(candidate.myTransform, spectatorOffset);
                    return;
                }
            }
        }

        /// <summary>
        /// Ends the dead effect or spectating, and puts the camera back in its place on the
        /// player (a camera that follows a target goes back to following it).
        /// </summary>
        public void OnPlayerRespawn()
        {
            StopDeadEffect();
            _spectatedPlayer = null;
            _watchTarget = null;
            Reattach();
        }

        /// <summary>
        /// Keeps the camera at the offset from the target, looking at it, until another target is
        /// given (the top-view camera follows the local player this way).
        /// </summary>
        public void FollowTarget(Transform target, Vector3 offset)
        {
            _followTarget = target;
            _followOffset = offset;
            if (target != null && _watchTarget == null && !_isDeadEffectRunning)
            {
                myTransform.position = target.position + offset;
                myTransform.LookAt(target);
            }
        }

        /// <summary>
        /// Adds the layers to what the camera draws, or takes them out.
        /// </summary>
        public void ShowLayers(int layerMask, bool show)
        {
            if (myCamera != null && layerMask != 0)
            {
                myCamera.cullingMask = show ? myCamera.cullingMask | layerMask : myCamera.cullingMask & ~layerMask;
            }
        }

        private IEnumerator<float> DeadEffect(Transform deadPlayer, float seconds)
        {
            Vector3 startPosition = myTransform.position;
            float elapsed = 0f;
            while (elapsed < seconds && deadPlayer != null)
            {
                elapsed += Time.deltaTime;
                float t = Mathf.Clamp01(elapsed / seconds);
                myTransform.position = Vector3.Lerp(startPosition, deadPlayer.position + deadEffectOffset, t);
                myTransform.LookAt(deadPlayer);
                yield return 0f;
            }

            _isDeadEffectRunning = false;
            if (deadPlayer != null)
            {
                Watch(deadPlayer, deadEffectOffset);
            }

            if (deadCameraEffectCompleted != null)
            {
                deadCameraEffectCompleted();
            }
        }

        private void Watch(Transform target, Vector3 offset)
        {
            _watchTarget = target;
            _watchOffset = offset;
            myTransform.position = target.position + offset;
            myTransform.LookAt(target);
        }

        private void StopDeadEffect()
        {
            if (_isDeadEffectRunning)
            {
                Timing.KillCoroutines(_deadEffectHandle);
                _isDeadEffectRunning = false;
            }
        }

        private void Detach()
        {
            if (!_isDetached)
            {
                _originalParent = myTransform.parent;
                _originalLocalPosition = myTransform.localPosition;
                _originalLocalRotation = myTransform.localRotation;
                myTransform.SetParent(null, true);
                _isDetached = true;
            }
        }

        private void Reattach()
        {
            if (_isDetached)
            {
                myTransform.SetParent(_originalParent, false);
                myTransform.localPosition = _originalLocalPosition;
                myTransform.localRotation = _originalLocalRotation;
                _isDetached = false;
            }
        }
    }
}
