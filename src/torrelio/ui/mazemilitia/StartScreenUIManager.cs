using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia
{
    /// <summary>
    /// The root of the main menu's UI. It owns the loading screen, which is shown and hidden
    /// behind a fade to black, and tells the menu when the LAN lobby scene has loaded.
    /// </summary>
    public class StartScreenUIManager : MonoBehaviour
    {
        public static StartScreenUIManager Instance;

        public LoadingPanel loadingPanel;

        /// <summary>
        /// Runs once when the LAN lobby scene has loaded; the menu sets it just before loading it.
        /// </summary>
        public Action onLanLobbySceneLoaded;

        private const string LanLobbySceneName = "LobbyScene";

        void Awake()
        {
            Utility.InitializeSingleton(ref Instance, this);
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        void OnDestroy()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }

        /// <summary>
        /// Fades to black, shows or hides the loading screen and runs onCovered, then fades back
        /// and runs afterShown. A loadingSetNo of -1 keeps the set chosen on the first screen; a
        /// tip replaces the set's own tip.
        /// </summary>
        public void EnableLoadingScreen(bool show, Action onCovered = null, float fadeInTime = 0.5f,
            float fadeOutTime = 0.5f, Action afterShown = null, int loadingSetNo = -1, string tip = null)
        {
            ScreenFader.Instance.FadeIn(fadeInTime, null, () =>
            {
                if (show)
                {
                    // Turned off first so that a screen already up shows the requested set.
                    loadingPanel.loadingSetNo = loadingSetNo;
                    loadingPanel.gameObject.SetActive(false);
                }
                loadingPanel.gameObject.SetActive(show);
                // Set after the panel's OnEnable, which writes the set's own tip.
                if (show && !string.IsNullOrEmpty(tip))
                {
                    loadingPanel.tipText.text = tip;
                }

                if (onCovered != null)
                {
                    onCovered();
                }
                ScreenFader.Instance.Fadeout(fadeOutTime, afterShown);
            });
        }

        /// <summary>
        /// Hides the loading screen after delay seconds.
        /// </summary>
        public void DisableLodingScreen(float delay)
        {
            this.InvokeAction(() => EnableLoadingScreen(false), delay);
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (scene.name != LanLobbySceneName)
            {
                return;
            }

            // The menu switches to the LAN panels under the loading screen, which then goes.
            if (onLanLobbySceneLoaded != null)
            {
                Action lobbyLoaded = onLanLobbySceneLoaded;
                onLanLobbySceneLoaded = null;
                lobbyLoaded();
            }
            DisableLodingScreen(1f);
        }
    }
}
