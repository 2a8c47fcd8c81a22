namespace Ixnenor.MazeMilitia.Gameplaycode
{
    using System;
    using System.Collections.Generic;
    using MovementEffects;
    using UnityEngine;

    /// <summary>
    /// The match's camera mode for the local player: first person, third person or top view,
    /// chosen with the camera button. Two moments override the choice for a while: the dead
    /// effect is always seen in third person, and aiming a weapon from third person or top view
    /// looks through the first-person camera. The mode is applied to the local player's cameras
    /// whenever it changes and whenever the player (re)spawns.
    /// </summary>
    public class CameraManager : MonoBehaviour
    {
        public static CameraManager Instance;

        /// <summary>
        /// The mode the local player sees now.
        /// </summary>
        public CameraMode cameraMode = CameraMode.FPS;

        /// <summary>
        /// The top-view camera of the maze; it follows the local player at topViewOffset.
        /// </summary>
        public CameraController playerCamera2D;
        public Vector3 topViewOffset = new Vector3(0f, 25f, -5f);

        /// <summary>
        /// The layers the landmines are on; the cameras draw them only while the local player's
        /// pro pack shows landmines.
        /// </summary>
        public LayerMask landmineLayers;

        private CameraMode _selectedMode = CameraMode.FPS;
        private bool _isCameraModeChangeAllowed = true;
        private bool _isDeadEffectOn;
        private bool _isAimOn;
        private bool _areLandminesVisible;

        #region MonoBehaviour Callbacks

        private void Awake()
        {
            Utility.InitializeSingleton(ref Instance, this);
            _selectedMode = cameraMode;
        }

        private void Start()
        {
            Timing.RunCoroutine(ApplyWhenLocalPlayerArrives().CancelWithDestroy(gameObject));
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        #endregion

        #region Event Listeners

        /// <summary>
        /// The local player respawned: its cameras are set for the current mode again.
        /// </summary>
        public void OnLocalPlayerSpawned()
        {
            ApplyCameraMode();
        }

        /// <summary>
        /// Follows the weapon switching lock: while the weapon may not be switched, the camera
        /// button does nothing.
        /// </summary>
        public void OnCameraModeChangeAbilityChanged(bool isAllowed)
        {
            _isCameraModeChangeAllowed = isAllowed;
        }

        public void OnLandmineVisibilityChanged(bool isVisible)
        {
            _areLandminesVisible = isVisible;
            ApplyLandmineVisibility(GetLocalPlayer());
        }

        #endregion

        #region Camera Mode Changes

        /// <summary>
        /// The camera button: first person, then third person, then top view (when the maze has
        /// a top-view camera), then first person again. Ignored while the change is locked or the
        /// player is dead.
        /// </summary>
        public void SwitchToNextCameraMode()
        {
            if (!_isCameraModeChangeAllowed || _isDeadEffectOn)
            {
                return;
            }

            switch (_selectedMode)
            {
                case CameraMode.FPS:
                    _selectedMode = CameraMode.ThirdPerson;
                    break;
                case CameraMode.ThirdPerson:
                    _selectedMode = playerCamera2D != null ? CameraMode.TopView : CameraMode.FPS;
                    break;
                default:
                    _selectedMode = CameraMode.FPS;
                    break;
            }
            UpdateCameraMode();
        }

        /// <summary>
        /// The dead effect is seen through the third-person camera until the respawn.
        /// </summary>
        public void SetDeadEffectMode(bool isOn)
        {
            _isDeadEffectOn = isOn;
            UpdateCameraMode();
        }

        /// <summary>
        /// While a weapon is aimed the first-person camera is used, whatever mode is chosen.
        /// </summary>
        public void SetAimMode(bool isOn)
        {
            _isAimOn = isOn;
            UpdateCameraMode();
        }

        /// <summary>
        /// Sets the local player's cameras and body for the current mode. Nothing happens before
        /// the local player is known; it is applied when the player arrives.
        /// </summary>
        public void ApplyCameraMode()
        {
            PlayerManager player = GetLocalPlayer();
            if (player == null)
            {
                return;
            }

            switch (cameraMode)
            {
                case CameraMode.FPS:
                    player.EnableThirdPersonCamera(false);
                    player.EnableFPSCamera(true);
                    EnableTopViewCamera(false, null);
                    break;
                case CameraMode.ThirdPerson:
                    player.EnableFPSCamera(false);
                    player.EnableThirdPersonCamera(true);
                    EnableTopViewCamera(false, null);
                    break;
                case CameraMode.TopView:
                    player.EnableFPSCamera(false);
                    player.EnableTopViewCamera();
                    EnableTopViewCamera(true, player);
                    break;
            }

            ApplyLandmineVisibility(player);
        }

        #endregion

        private void UpdateCameraMode()
        {
            CameraMode mode = _selectedMode;
            if (_isDeadEffectOn)
            {
                mode = CameraMode.ThirdPerson;
            }
            else if (_isAimOn)
            {
                mode = CameraMode.FPS;
            }

            if (mode != cameraMode)
            {
                cameraMode = mode;
                ApplyCameraMode();
                OnCameraModeChanged();
            }
        }

        private void OnCameraModeChanged()
        {
            Action handler = GameManager.cameraModeChanged;
            if (handler != null)
            {
                handler();
            }
        }

        private void EnableTopViewCamera(bool isEnable, PlayerManager player)
        {
            if (playerCamera2D == null)
            {
                return;
            }

            playerCamera2D.EnableCamera(isEnable);
            playerCamera2D.EnableAudioListener(isEnable);
            if (isEnable)
            {
                playerCamera2D.FollowTarget(player.myTransform, topViewOffset);
            }
        }

        private void ApplyLandmineVisibility(PlayerManager player)
        {
            if (player != null)
            {
                if (player.fpsCamera != null)
                {
                    player.fpsCamera.ShowLayers(landmineLayers, _areLandminesVisible);
                }
                if (player.thirdPersonCamera != null)
                {
                    player.thirdPersonCamera.ShowLayers(landmineLayers, _areLandminesVisible);
                }
            }
            if (playerCamera2D != null)
            {
                playerCamera2D.ShowLayers(landmineLayers, _areLandminesVisible);
            }
        }

        private static PlayerManager GetLocalPlayer()
        {
            return GameManager.Instance != null ? GameManager.Instance.LocalPlayer : null;
        }

        /// <summary>
        /// The local player becomes known once it is set up; the mode is applied then, and the
        /// listeners learn the starting mode.
        /// </summary>
        private IEnumerator<float> ApplyWhenLocalPlayerArrives()
        {
            while (GetLocalPlayer() == null)
            {
                yield return 0f;
                yield return 0f;
            }

            ApplyCameraMode();
            OnCameraModeChanged();
        }
    }
}
