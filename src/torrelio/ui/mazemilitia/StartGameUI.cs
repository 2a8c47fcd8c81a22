using System;
using UnityEngine;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia
{
    /// <summary>
    /// Starts the main menu scene: the menu opens behind the loading screen while the remote
    /// values are fetched and the version is checked; the check then opens the main UI (or signs
    /// in to Facebook first), or shows the update popup instead. Also shows the no-internet popup.
    /// </summary>
    public class StartGameUI : MonoBehaviour
    {
        public static StartGameUI Instance;

        /// <summary>
        /// The no-internet popup, which is also the update-available popup.
        /// </summary>
        public NoInternetPopup noInternetPopup;

        void Awake()
        {
            Utility.InitializeSingleton(ref Instance, this);
        }

        void Start()
        {
            EnableLoadingScreen(true, null, 0f, 0f);
            // The remote values are set up once; a menu scene loaded again reuses them.
            if (!UpdateChecker.Instance.remoteValueInitiliazed)
            {
                UpdateChecker.Instance.GetRemoteData();
            }
            UpdateChecker.Instance.CheckForUpdatedVersion();
            // Every start moves the come-back reminders on: they count from the last time played.
            LNBase.ScheduleNonPlayingNotification();
        }

        /// <summary>
        /// Opens the dashboard with its heading.
        /// </summary>
        public void EnableMainUI()
        {
            MainMenuManager.Instance.mainMenuHeading.gameObject.SetActive(true);
            MainMenuManager.Instance.EnableInUi();
        }

        /// <summary>
        /// After a Facebook login: closes the profile panel the login was started from (showing
        /// its logout button) and shows the online play button.
        /// </summary>
        public void UserLoggedIn()
        {
            MainMenuManager.Instance.profilePanel.UserLoggedIn();
            MainMenuManager.Instance.ManageOnlineMultiplayerButton();
        }

        /// <summary>
        /// Shows the no-internet popup with its retry button and the localized message of
        /// messageKey. A null retryAction makes retry hide the loading screen.
        /// </summary>
        public void ShowInternetPopup(Action retryAction = null, bool showSettingButton = false,
            bool showExitButton = false, string messageKey = LocalizationKey.showInternetDefualt)
        {
            noInternetPopup.SetTextMessage(messageKey, showSettingButton, false, true, showExitButton, retryAction);
            noInternetPopup.gameObject.SetActive(true);
        }

        public void EnableLoadingScreen(bool show, Action onCovered = null, float fadeInTime = 0.5f,
            float fadeOutTime = 0.5f)
        {
            StartScreenUIManager.Instance.EnableLoadingScreen(show, onCovered, fadeInTime, fadeOutTime);
        }
    }
}
