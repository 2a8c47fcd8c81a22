/*
 * Options panel where continue and settings simply close it and exit disconnects. When the in-game
 * HUD or respawn screen is active, exit first raises a warning popup, and confirming it sets
 * exitFromDidNotClaim before disconnecting.
 */
using UnityEngine;
namespace torrelio.ui.mazemilitia
{
    public class OptionMenuPanel : MonoBehaviour
    {
        public GameObject warningPopup;
        /// <summary>
        /// Hides the warning whenever the panel closes, so the panel never reopens with the popup
        /// showing.
        /// </summary>
        void OnDisable()
        {
            warningPopup.SetActive(false);
        }
        public void OnContinueButtonClicked()
        {
            gameObject.SetActive(false);
        }

        public void OnSettingsButtonClicked()
        {
            MainMenuManager.Instance.mainMenuHeading.OnSettingButtonPressed();
            gameObject.SetActive(false);
        }

        public void OnWarningExitButtonClicked()
        {
			MainMenuManager.Instance.inGamePlayui.exitFromDidNotClaim = true;
            MainMenuManager.Instance.inGamePlayui.OnDisconnectButton();
            warningPopup.SetActive(false);
            gameObject.SetActive(false);
        }

        public void OnExitButtonClicked()
        {
            if (MainMenuManager.Instance.inGamePlayui.gameObject.activeInHierarchy || MainMenuManager.Instance.inGameRespawn.gameObject.activeInHierarchy)
            {
                warningPopup.SetActive(true);
            }
            else
            {
                MainMenuManager.Instance.inGamePlayui.OnDisconnectButton();
                warningPopup.SetActive(false);
                gameObject.SetActive(false);
            }

        }
    }
}
