using UnityEngine;
using UnityEngine.UI;
using torrelio.ui.mazemilitia;
using Ixnenor.MazeMilitia.Gameplaycode;
using Ixnenor.MazeMilitia.Communication;

namespace com.ixnenor.mazemilitia
{
    /// <summary>
    /// The online match settings panel, with one map button per maze (named after the maze) and
    /// the picture of the selected map. The chosen map and round time go into the match data when
    /// the room is created, so they travel with the room ("GSD"); it also shows the round limit and
    /// bots.
    /// </summary>
    public class OnlineGameDataSetPanel : MonoBehaviour
    {
        public Button[] mapButtons;
        public Image SelectedMapImage;
        public Text roundTimeText;
        public Text roundLimitText;
        public Text noOfBotsText;

        private string _selectedMaze;
        private int _roundTime;
        private int _roundLimit;
        private int _noOfBots;

        void OnEnable()
        {
            // Starts from the current match settings.
            GameStartData data = MatchDataManager.Instance.gameStartData;
            _roundTime = data.RoundTime;
            _roundLimit = data.roundLimit;
            _noOfBots = data.noOfBots;
            MapSelectButtons(null, false);
            if (!string.IsNullOrEmpty(data.MazeName))
            {
                OnMapButtonClicked(data.MazeName);
            }
            else
            {
                _selectedMaze = null;
            }
            RefreshTexts();
        }

        void OnDisable()
        {
            if (MainMenuManager.Instance)
            {
                MainMenuManager.Instance.UnloadResourceImage(SelectedMapImage);
            }
        }

        /// <summary>
        /// Marks mazeName's button as the selected map (it can no longer be pressed); with
        /// isSelected false every map button can be pressed again.
        /// </summary>
        public void MapSelectButtons(string mazeName, bool isSelected)
        {
            for (int i = 0; i < mapButtons.Length; i++)
            {
                mapButtons[i].interactable = !(isSelected && mapButtons[i].name == mazeName);
            }
        }

        /// <summary>
        /// A map button passes its maze's name ("OneMaze" ...).
        /// </summary>
        public void OnMapButtonClicked(string mazeName)
        {
            _selectedMaze = mazeName;
            MapSelectButtons(mazeName, true);
            MainMenuManager.Instance.LoadSprite(SelectedMapImage, "Maps/" + mazeName);
        }

        public void OnRoundTimeButtonClicked(int minutes)
        {
            _roundTime = minutes;
            RefreshTexts();
        }

        /// <summary>
        /// A hidden room, joined by its name; below the minimum players its master gets the
        /// friend invite list.
        /// </summary>
        public void OnCreatePrivateRoomButtonClicked()
        {
            if (ApplyMatchSettings())
            {
                GameManager.Instance.roomtype = RoomType.Private;
                NetworkManager.Instance.CreatePrivateRoom();
            }
        }

        public void OnCreatePublicRoomButtonClicked()
        {
            if (ApplyMatchSettings())
            {
                GameManager.Instance.roomtype = RoomType.Public;
                NetworkManager.Instance.CreatePublicRoom();
            }
        }

        /// <summary>
        /// Puts the chosen settings into the match data; a room needs a map, so nothing is set
        /// until one is chosen.
        /// </summary>
        bool ApplyMatchSettings()
        {
            if (string.IsNullOrEmpty(_selectedMaze))
            {
                return false;
            }
            GameManager.Instance.Mazename = _selectedMaze;
            GameStartData data = MatchDataManager.Instance.gameStartData;
            data.MazeName = _selectedMaze;
            data.RoundTime = _roundTime;
            data.roundLimit = _roundLimit;
            data.noOfBots = _noOfBots;
            return true;
        }

        void RefreshTexts()
        {
            roundTimeText.text = _roundTime.ToString();
            roundLimitText.text = _roundLimit.ToString();
            noOfBotsText.text = _noOfBots.ToString();
        }
    }
}
