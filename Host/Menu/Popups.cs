// The menu's popups as the scene's author set them: the popup sequence, and the no-internet popup that is also the
// update popup.
using UnityEngine;
using UnityEngine.UI;
using torrelio.ui.mazemilitia;

namespace MazeMilitia.Host
{
    public static partial class Scenes
    {
        static partial void MenuPopups(SceneBuilder b)
        {
            var menu = b.Get<MainMenuManager>();

            // The popups the game queues by name, opened lowest number first.
            var sequencer = b.Get<PopupSequencer>();
            sequencer.Sequences.Add(new PopupSequencer.PopupDetails { popupName = "LevelUpgradePopup", sequenceNo = 1, popupPanel = menu.levelUpgradePopup.gameObject });
            sequencer.Sequences.Add(new PopupSequencer.PopupDetails { popupName = "MissionCompletePopup", sequenceNo = 2, popupPanel = menu.missionPopup.gameObject });
            sequencer.Sequences.Add(new PopupSequencer.PopupDetails { popupName = "RateUsPopup", sequenceNo = 3, popupPanel = menu.rateUsPopup.gameObject });

            // One popup, two titles: the message says which it is.
            NoInternetPopup popup = b.Get<StartGameUI>().noInternetPopup;
            popup.popUpNoInternetTitle.text = "NO INTERNET";
            popup.popUpUpdateAvailableTitle.text = "UPDATE AVAILABLE";
            // Its update and exit buttons are the update popup's.
            var update = popup.gameObject.AddComponent<UpdateCheckerPopUp>();
            update.playStoreURL = "https://play.google.com/store/apps/details?id=com.ixnenor.maze.militia";
            popup.updateButton.onClick.AddListener(update.OnUpdateButtonClicked);
            popup.exitButton.onClick.AddListener(update.OnExitButtonClicked);
            popup.retryButton.onClick.AddListener(popup.OnRetryButtonClick);
        }
    }
}
