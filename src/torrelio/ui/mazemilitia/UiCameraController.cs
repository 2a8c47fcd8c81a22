/*
 * Moves the menu camera between screen poses with LeanTween and turns a touch-driven orbit camera
 * on only for character customization. Start records the camera's local pose and its parent
 * pivot's rotation as a baseline, which the dashboard and mission transitions tween back to over
 * one second.
 */
using UnityEngine;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia
{
    public partial class UiCameraController : MonoBehaviour
    {
        public Orbit_Camera cameraOrbiter;
        public Transform equipmentSelectionPosition, missionPosition;
        public GameObject cameraTouchPad;
    
        private void Start()
        {
            // The orbiter and its touch pad start off, and the baseline must be recorded before
            // any switch method tweens back to it.
            EnableCameraOrbiter(false);
            startingLocalPosition = transform.localPosition;
            startingLocalRotation = transform.localEulerAngles;
            cameraPivotRotation = transform.parent.localEulerAngles;
        }

        private void EnableCameraOrbiter(bool enable)
        {
            cameraOrbiter.enabled = enable;
            cameraTouchPad.SetActive(enable);
        }

        public void SwitchedToDashboard()
        {
            // The orbiter is switched off first, so it stays off for the whole return tween.
            EnableCameraOrbiter(false);
            LeanTween.rotateLocal(transform.parent.gameObject, cameraPivotRotation, 1f);
            LeanTween.moveLocal(gameObject, startingLocalPosition, 1f);
            LeanTween.rotateLocal(gameObject, startingLocalRotation, 1f);
        }

        public void SwitchedToCharacterCustomization()
        {
            LeanTween.moveLocal(gameObject, characterScreenPosition, 1f);
            // The orbiter is turned on and reset only when the pivot's rotation tween completes,
            // after the pivot is back at its baseline.
            LeanTween.rotateLocal(transform.parent.gameObject, cameraPivotRotation, 1).setOnComplete(()=>
            {
                EnableCameraOrbiter(true);
                cameraOrbiter.ResetAllValues();
            });
        }

        public void CustomizationUiEnabled(bool enable)
        {
            if (enable)
            {
                // Both directions turn 8 degrees around local up, in opposite senses, and both
                // show the full-screen button when done.
                LeanTween.rotateAroundLocal(gameObject, Constants.vector3Up, 8f, 1f).setEase(LeanTweenType.easeOutQuad).setOnComplete(() =>
                {
                    MainMenuManager.Instance.playerCustomization.fullScreenButton.gameObject.SetActive(true);
                });
            }
            else
            {
                LeanTween.rotateAroundLocal(gameObject, Constants.vector3Up, -8f, 1f).setEase(LeanTweenType.easeOutQuad).setOnComplete(() =>
                {
                    MainMenuManager.Instance.playerCustomization.fullScreenButton.gameObject.SetActive(true);
                });
            }
        }

        public void SwitchToEquipmentSelection()
        {
            // Unlike the other moves this one works in world space, matching the marker
            // transform's position and rotation.
            LeanTween.move(gameObject, equipmentSelectionPosition.position, 1f);
            LeanTween.rotate(gameObject, equipmentSelectionPosition.eulerAngles, 1f);
        }

        public void MainmenuToMission()
        {
            // Only the rotation changes, over half a second, and the marker's world angles are
            // applied as local angles.
            LeanTween.rotateLocal(gameObject,missionPosition.eulerAngles,0.5f);
        }

        public void SwitchToGunselectToMission()
        {
            EnableCameraOrbiter(false);
            LeanTween.rotateLocal(transform.parent.gameObject, cameraPivotRotation, 1f);
            LeanTween.moveLocal(gameObject, startingLocalPosition, 1f);
            LeanTween.rotateLocal(gameObject, missionPosition.eulerAngles, 1f);
        }
    }
}
