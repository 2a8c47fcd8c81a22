using System.Linq;
using Ixnenor.MazeMilitia.Gameplaycode;
using torrelio.ui.mazemilitia;
using UnityEngine;
using Xunit;

namespace MazeMilitia.Tests
{
    public class MissionAndTutorialTests
    {
        static GameData Data { get { return DataManager.Instance.Gamedata; } }
        static MissionInPlay Current { get { return MissionsManager.Instance.currentMissionInPlay; } }

        /// A player past the tutorial, in the menu with today's gift calendar closed.
        static GameRun PastTutorial()
        {
            var game = new GameRun();
            PlayerPrefs.SetInt("Tutorial", 1);
            PlayerPrefs.SetInt("NewTutorial", 2);
            game.Run("wait 2", "press SelectLanguageBox.OnOkButtonClicked", "wait 6", "press DailyGiftController.OnCloseButtonClicked", "wait 1");
            return game;
        }

        /// Mission 1's tasks are all done in the menu (free crate, rent crate, rent, unlock and upgrade a gun); the
        /// popup pays the three-star reward, an ad doubles it, and mission 2 opens and is saved.
        [Fact]
        public void MenuTasksCompleteMissionOneThePopupPaysItsStarsAndMissionTwoOpens()
        {
            var game = PastTutorial();
            Data.Cash = 20000;
            Data.Gold = 1000;
            // Opening the panel selects the current mission: the one its list magnifies.
            string tasks = game.Run("press MainMenuManager.OnBatteleButtonPressed", "wait 1", "screen");
            Assert.Contains("missionTitleText: MISSION 1 TASKS", tasks);
            Assert.Contains("MissionGunTask001/taskClaimButton/Label: Claim", tasks);
            Assert.Contains("MissionTask001/taskProgressText: 0/1", tasks);
            Assert.Contains("MissionGunTask002/taskGunButton/BtnText: Rent Now!", tasks);
            Assert.Contains("rewardCashText: 300", tasks);
            MissionButtonManager[] buttons = MainMenuManager.Instance.missionPanelUi.missionScrollView.missionButtons;
            Assert.True(buttons[1].lockImage.gameObject.activeSelf);

            game.Run("click taskClaimButton", "wait 2", "press CratePopup.OnPressedPopupCancelButton",
                "press MainMenuManager.OnCrateButtonPressed", "wait 1", "click RentCrate", "click RentCrateClaim", "wait 2",
                "press CratePopup.OnPressedPopupCancelButton", "click CloseButton", "wait 1");
            Assert.Equal(new[] { true, true, false }, Current.missionTasks.Take(3).Select(t => t.isCompleted));
            // Each gun row's button opens the weapon screen on its gun.
            string rent = game.Run("press MissionPanelUI.MotuButtonMission Mission1", "wait 1", "click taskGunButton", "wait 1", "screen");
            Assert.Contains("gunSelectScript/gunNameText: AKM", rent);
            game.Run("click rentButton", "wait 1", "press MainMenuManager.BackButtonPressed", "wait 1",
                "press MissionPanelUI.MotuButtonMission Mission1", "wait 1", "click taskGunButton", "wait 1", "click unlockButton", "wait 1",
                "press MainMenuManager.BackButtonPressed", "wait 1", "press MissionPanelUI.MotuButtonMission Mission1", "wait 1",
                "click taskGunButton", "wait 1");
            int cash = Data.Cash;
            string popup = game.Run("click upgradeButton", "wait 1", "click OkButton", "press MainMenuManager.BackButtonPressed", "wait 2", "screen");
            Assert.Contains("panel MissionPopup", popup);
            Assert.Contains("missionPopup/titleText: MISSION 1 COMPLETE", popup);
            Assert.Contains("missionPopup/cashText: 300", popup);
            Assert.Equal(cash + 300, Data.Cash);
            Assert.Equal(3, Data.CompletedMissions[1]);

            Heyzap.HeyzapAds.AdsAvailable = true;
            Assert.Contains("missionPopup/cashText: 600", game.Run("click twoXBonusBtn", "wait 1", "screen"));
            Assert.Equal(cash + 600, Data.Cash);
            string next = game.Run("click CloseButton", "wait 1", "screen");
            Assert.DoesNotContain("panel MissionPopup", next);
            Assert.Contains("missionTitleText: MISSION 2 TASKS", next);
            Assert.True(buttons[0].star.All(s => s.gameObject.activeSelf));
            Assert.False(buttons[1].lockImage.gameObject.activeSelf);

            game.Restart().Run("wait 8");
            Assert.Equal(2, Current.missionId);
            Assert.Equal(3, Data.CompletedMissions[1]);
        }

        /// A completed mission offers a replay; the replay parks the current mission, which then offers a resume; the
        /// current mission's quick play starts a match. Replaying mission 1 counts the guns already rented, owned
        /// and upgraded as done.
        [Fact]
        public void ReplayParksTheCurrentMissionToResumeAndQuickPlayStartsIt()
        {
            // A save with mission 1 done (two stars), mission 2 current, and the guns mission 1 asks for.
            var game = PastTutorial();
            Data.Unlockgun.Add("AKM", true);
            Data.RentgunsList.Add("AKM", true);
            Data.Unlockgun.Add("M4Carbine", true);
            Data.upgradeLevel.AddOrUpdate("P26", 1);
            Data.CompletedMissions.Add(1, 2);
            Current.isCompleted = true;
            MissionsManager.Instance.LoadNextMission();

            string completed = game.Run("press MainMenuManager.OnBatteleButtonPressed", "wait 1", "click Mission1", "wait 1", "screen");
            Assert.Contains("missionTitleText: MISSION 1 COMPLETE", completed);
            Assert.Contains("replayButton/Label: REPLAY", completed);
            Assert.Contains("retryRewardText: REPLAY REWARD", completed);
            Assert.Contains("rewardCashText: 50", completed);

            string replay = game.Run("click replayButton", "wait 1", "screen");
            Assert.Equal(1, Current.missionId);
            Assert.Contains("MissionGunTask001/taskClaimButton/Label: Claim", replay);
            Assert.DoesNotContain("Rent Now!", replay);
            Assert.Equal(new[] { false, false, true, true, true }, Current.missionTasks.Select(t => t.isCompleted));

            string parked = game.Run("click Mission2", "wait 1", "screen");
            Assert.Contains("resumeButton/Label: RESUME", parked);
            Assert.DoesNotContain("quickPlayButton", parked);
            string resumed = game.Run("click resumeButton", "wait 1", "screen");
            Assert.Equal(2, Current.missionId);
            Assert.Contains("/taskDescription: Kill 1 enemy with the P26", resumed);

            game.Run("click quickPlayButton", "wait 2");
            Assert.True(MainMenuManager.Instance.isFromMission);
            Assert.True(com.ixnenor.mazemilitia.NetworkManager.Instance.IsQuickJoin);
            Assert.True(PhotonNetwork.connected);
        }

        /// A new player's overlays come one after another: battle, then (after the first-day bonus) weapon, upgrade,
        /// its close, back, battle and the mission's play, which saves the tutorial as done.
        [Fact]
        public void TutorialOverlaysRunInOrderAndSaveTheFlagsWhenDone()
        {
            var game = new GameRun();
            string battle = game.Run("wait 2", "press SelectLanguageBox.OnOkButtonClicked", "wait 6", "click WeaponButton", "click BattleButton", "wait 2");
            Assert.Contains("no button WeaponButton", battle);
            Assert.Contains("clicked BattleButton", battle);
            // The tutorial match is asked for, as a quick join.
            Assert.Equal(1, PlayerPrefs.GetInt("firstTime"));
            Assert.True(com.ixnenor.mazemilitia.NetworkManager.Instance.IsQuickJoin);

            // The tutorial match loads; leaving it (the menu's back action) reloads the menu.
            game.Run("wait 12");
            Assert.True(UnityEngine.SceneManagement.SceneManager.GetSceneByName("TutorialScene").isLoaded);
            game.Run("press MainMenuManager.BackButtonPressed", "wait 8");
            // Back from the match, the first-day bonus starts the weapon tutorial; the level-up paid the gold.
            game.Run("press MainMenuManager.OnCloseAdFreePopupButton", "wait 1", "click ClaimButton", "wait 4", "click OkBonusButton", "wait 1");
            // The reloaded menu laid the battle overlay again; with the battle played it only closes.
            game.Run("click BattleButton", "wait 1");
            Assert.False(UnityEngine.SceneManagement.SceneManager.GetSceneByName("TutorialScene").isLoaded);
            Data.Gold += 400;
            Assert.Contains("panel GunSelectScripts", game.Run("click WeaponButton", "wait 1", "screen"));
            Assert.Contains("no button BackButton", game.Run("click BackButton"));
            game.Run("click UpgradeButton", "wait 1");
            Assert.Equal(1, MainMenuManager.Instance.gunSelectScript.gunWeaponUpgraders["MK18"].upgradeLevel);
            Assert.True(MainMenuManager.Instance.gunSelectScript.gunUpgradePopup.activeSelf);
            game.Run("click UpgradeCloseButton", "wait 1");
            Assert.False(MainMenuManager.Instance.gunSelectScript.gunUpgradePopup.activeSelf);
            Assert.DoesNotContain("panel GunSelectScripts", game.Run("click BackButton", "wait 1", "screen"));
            string missions = game.Run("click BattleButton", "wait 1", "screen");
            Assert.Contains("missionTitleText: MISSION 1 TASKS", missions);
            Assert.Equal(new[] { 0, 1 }, new[] { PlayerPrefs.GetInt("Tutorial"), PlayerPrefs.GetInt("NewTutorial") });

            Assert.Contains("clicked PlayButton", game.Run("click PlayButton", "wait 1"));
            Assert.Equal(new[] { 1, 2 }, new[] { PlayerPrefs.GetInt("Tutorial"), PlayerPrefs.GetInt("NewTutorial") });
            Assert.True(MainMenuManager.Instance.isFromMission);
            // The match puts the equipped MK18 in the player's hands, with its ammo shown.
            string match = game.Run("wait 20", "screen");
            Assert.Equal("MK18", GameManager.Instance.LocalPlayer.weaponManager.currentWeaponName);
            Assert.Contains("gunStatus/currentGunAmmoText: 30/120", match);
            Assert.Contains("no button BattleButton", game.Restart().Run("wait 8", "click BattleButton"));
        }

        /// A player who left in the weapon tutorial after its MK18 upgrade starts again: the tutorial undoes the
        /// upgrade and gives its gold back.
        [Fact]
        public void AStartInTheWeaponTutorialUndoesItsUpgradeAndRefundsTheGold()
        {
            var game = new GameRun();
            game.Run("wait 2", "press SelectLanguageBox.OnOkButtonClicked", "wait 6");
            PlayerPrefs.SetInt("NewTutorial", 1);
            Data.upgradeLevel.AddOrUpdate("MK18", 1);
            Data.Gold = 0;
            DataManager.Instance.SaveGameData(true);
            game.Restart().Run("wait 8");
            Assert.Equal(0, Data.upgradeLevel["MK18"]);
            Assert.Equal(200, Data.Gold);
            // With no upgrade left to undo, a further start refunds nothing.
            game.Restart().Run("wait 8");
            Assert.Equal(200, Data.Gold);
        }
    }
}
