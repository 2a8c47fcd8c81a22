using UnityEngine;

namespace com.ixnenor.mazemilitia
{
    /// <summary>
    /// The online game mode choice. The mode's name goes into the room's "gm" property and ends
    /// the room's name, where NetworkManager.GetGameModeFromRoomName reads it back.
    /// </summary>
    public class OnlineModeSelectPanel : MonoBehaviour
    {
        public string CurrentGamemode = "DeathMatch";

        /// <summary>
        /// A mode button passes its mode's name ("DeathMatch", "SurvivalMatch" ...); the match
        /// settings of the new room come next.
        /// </summary>
        public void OnGameModeButtonClicked(string gameMode)
        {
            CurrentGamemode = gameMode;
            gameObject.SetActive(false);
            UIManager.Instance.online_GameDataSetPanel.gameObject.SetActive(true);
        }
    }
}
