using System;
using UnityEngine;

namespace com.ixnenor.mazemilitia
{
    /// <summary>
    /// The lobby UI of online (Photon) and LAN play: holds their panels, and runs the countdowns
    /// shown in the menu and in matches.
    /// </summary>
    public class UIManager : MonoBehaviour
    {
        public static UIManager Instance;

        [Header("Online")]
        public OnlineCreateJoinPanel online_CreateJoinPanel;
        public OnlineJoinGamePanel online_JoinGamePanel;
        public OnlineModeSelectPanel online_ModeSelectPanel;
        public OnlineGameDataSetPanel online_GameDataSetPanel;
        public OnlineInviteFriendListPanel online_InviteFriendListPanel;
        public OnlinePlayerListPanel online_playerListPanel;
        public OnlineJoinPopupPanel online_JoinPopupPanel;
        public OnlineTeamSelectionPanel online_TeamSelectionPanel;

        [Header("LAN")]
        public LanCreateJoinPanel lan_CreateJoinPanel;
        public LanJoinGamePanel lan_JoinGamePanel;
        public LanModeSelectPanel lan_ModeSelectPanel;
        public LanGameDataSetPanel lan_GameDataSetPanel;
        public LanPlayerListPanel lan_PlayerListPanel;

        void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
        }

        void Start()
        {
            // The match settings a room's creator stored in the room ("GSD") reach the match data
            // whenever a room is joined.
            if (NetworkManager.Instance != null && Ixnenor.MazeMilitia.Gameplaycode.MatchDataManager.Instance != null)
            {
                NetworkManager.Instance.gameStartDataReceived += Ixnenor.MazeMilitia.Gameplaycode.MatchDataManager.Instance.OnGameStartDataReceived;
            }
        }

        /// <summary>
        /// Counts down from seconds to 0 in game time. onTick (may be null) gets the seconds left
        /// every frame, onComplete runs at 0. The returned tween can be paused, resumed or
        /// cancelled through its uniqueId; a cancelled countdown does not run onComplete.
        /// </summary>
        public LTDescr StartCountDown(float seconds, Action<float> onTick, Action onComplete)
        {
            return LeanTween.value(gameObject, seconds, 0f, seconds).setOnUpdate(onTick).setOnComplete(onComplete);
        }
    }
}
