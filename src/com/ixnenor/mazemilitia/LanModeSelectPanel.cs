using UnityEngine;

namespace com.ixnenor.mazemilitia
{
    /// <summary>
    /// The LAN game mode choice; the match settings come next.
    /// </summary>
    public class LanModeSelectPanel : MonoBehaviour
    {
        public string CurrentGamemode = "DeathMatch";

        /// <summary>
        /// A mode button passes its mode's name ("DeathMatch" ...).
        /// </summary>
        public void OnGameModeButtonClicked(string gameMode)
        {
            CurrentGamemode = gameMode;
            gameObject.SetActive(false);
            UIManager.Instance.lan_GameDataSetPanel.gameObject.SetActive(true);
        }
    }
}
