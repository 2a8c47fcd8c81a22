using System;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using torrelio.ui.mazemilitia;
using UnityEngine;
using Xunit;

namespace MazeMilitia.Tests
{
    public class GiftTests
    {
        static GameRun ToMenu(GameRun game)
        {
            game.Run("wait 2", "press SelectLanguageBox.OnOkButtonClicked", "wait 6");
            return game;
        }

        static GameData Data { get { return DataManager.Instance.Gamedata; } }

        static bool Scheduled(int id) { return NotificationManager.Scheduled.Any(n => n.Id == id); }

        /// A new player closing the ad-free offer in the tutorial claims day 0: the first-day bonus, then the weapon tutorial.
        [Fact]
        public void DayZeroGivesTheFirstDayBonusAndStartsTheWeaponTutorial()
        {
            var game = ToMenu(new GameRun());
            Assert.DoesNotContain("panel DailyGiftController", game.Run("screen"));

            Assert.Contains("panel DailyGiftController", game.Run("press MainMenuManager.OnCloseAdFreePopupButton", "wait 1", "screen"));
            string bonus = game.Run("click ClaimButton", "wait 4", "screen");
            Assert.DoesNotContain("panel DailyGiftController", bonus);
            Assert.Contains("firstDayBonus/cashgoldText: 1000 Cash 100 Gold", bonus);

            game.Run("click OkBonusButton", "wait 1");
            Assert.Equal(new[] { 1000, 100, 10 }, new[] { Data.Cash, Data.Gold, Data.Diamond });
            Assert.True(Data.Unlockgun.Contains("MK18"));
            Assert.Equal(1, Data.DayCount);
            Assert.Equal(1, PlayerPrefs.GetInt("NewTutorial"));
            Assert.Contains("panel GunSelectScripts", game.Run("click WeaponButton", "wait 1", "screen"));
        }

        /// A player past the tutorial gets the calendar once a day by network time; the next day's gift is the AKM rental.
        [Fact]
        public void TodaysGiftIsClaimableOnceADayAndTheCountIsSaved()
        {
            var first = ToMenu(new GameRun());
            first.Run("press MainMenuManager.OnCloseAdFreePopupButton", "wait 1", "click ClaimButton", "wait 4", "click OkBonusButton", "wait 1");
            PlayerPrefs.SetInt("Tutorial", 1);
            PlayerPrefs.SetInt("NewTutorial", 2);

            var sameDay = ToMenu(first.Restart());
            Assert.DoesNotContain("panel DailyGiftController", sameDay.Run("screen"));
            // Day 0 was claimed yesterday.
            Data.LastGiftDateTime = DateTime.Now.AddDays(-1);
            DataManager.Instance.SaveGameData(false);

            var nextDay = ToMenu(sameDay.Restart());
            string calendar = nextDay.Run("screen");
            Assert.Contains("panel DailyGiftController", calendar);
            Assert.Contains("dailyGiftController/Days/horizontalScrollSnap/0/Collected: Collected", calendar);
            string reward = nextDay.Run("click ClaimButton", "wait 1", "screen");
            Assert.Contains("dailyBonusRewardPopup/rewardText: DBD1", reward);
            Assert.Contains("CollectButton/buttonText: Rent for Free", reward);
            nextDay.Run("click CollectButton", "wait 1");
            Assert.True(Data.RentgunsList.Contains("AKM"));
            Assert.True(Scheduled(11));
            Assert.Equal(2, Data.DayCount);
            Assert.DoesNotContain("panel DailyGiftController", ToMenu(nextDay.Restart()).Run("screen"));
        }

        /// XP past level 1's requirement levels up; the next start's menu queues the level-up popup.
        static GameRun LevelledUp()
        {
            var first = ToMenu(new GameRun());
            PlayerPrefs.SetInt("Tutorial", 1);
            Data.Experience = 500;
            first.Run("press ScoreboardPanel.CheckLevelUpgrader");
            Assert.Equal(2, Data.Level);
            return ToMenu(first.Restart());
        }

        /// The menu's popup shows the table's cash and gold, grants them, and an ad doubles them.
        [Fact]
        public void LevelUpPopupGrantsTheLevelsRewardAndAnAdDoublesIt()
        {
            var game = LevelledUp();
            string popup = game.Run("press DailyGiftController.OnCloseButtonClicked", "wait 3", "screen");
            Assert.Contains("panel LevelupgradePopup", popup);
            Assert.Contains("levelUpgradePopup/CaseValueText: <size=12>x</size> 2000", popup);
            Assert.Contains("levelUpgradePopup/GoldValueText: <size=12>x</size> 400", popup);
            Assert.Equal(2000, Data.Cash);

            // An ad is ready to watch.
            Heyzap.HeyzapAds.AdsAvailable = true;
            string doubled = game.Run("click twoXBonusBtn", "wait 1", "screen");
            Assert.Contains("levelUpgradePopup/CaseValueText: <size=12>x</size> 4000", doubled);
            Assert.Equal(new[] { 4000, 800 }, new[] { Data.Cash, Data.Gold });
        }

        /// Closing the popup before its gun animation starts still grants the reward.
        [Fact]
        public void LevelUpPopupClosedAtOnceStillGrantsTheReward()
        {
            var game = LevelledUp();
            game.Run("press DailyGiftController.OnCloseButtonClicked", "wait 0.5", "press LevelupgradePopup.OnCloseButtonClick", "wait 3");
            Assert.Equal(new[] { 2000, 400 }, new[] { Data.Cash, Data.Gold });
        }

        /// The free crate, today's gift and the exit's reminder schedule their notifications; the crate's ends when its
        /// cooldown runs out.
        [Fact]
        public void CrateGiftAndReminderNotificationsAreScheduledAndTheCratesCancelled()
        {
            var game = ToMenu(new GameRun());
            Assert.True(Scheduled(12) && Scheduled(6));
            game.Run("press MainMenuManager.OnCloseAdFreePopupButton", "wait 1", "click ClaimButton", "wait 4", "click OkBonusButton", "wait 1");
            Assert.True(Scheduled(8));
            PlayerPrefs.SetInt("Tutorial", 1);
            PlayerPrefs.SetInt("NewTutorial", 2);

            game = ToMenu(game.Restart());
            game.Run("press MainMenuManager.OnCrateButtonPressed", "wait 1", "click FreeCrateClaim", "wait 1");
            Assert.True(Scheduled(7));
            game.Run("press MainmenuHeading.OnExitButtonPressed", "wait 1", "press ExitPanelPopup.ClickOnYesButton", "wait 2");
            Assert.True(Scheduled(13));
            var stdout = Console.Out;
            var log = new System.IO.StringWriter();

            try
            {
                // The device keeps its notifications across starts; its log tells what the next start cancels.
                NetworkTime.TimeServer.Offset = TimeSpan.FromHours(13);
                Console.SetOut(log);
                ToMenu(game.Restart()).Run("press MainMenuManager.OnCrateButtonPressed", "wait 2");
            }
            finally
            {
                NetworkTime.TimeServer.Offset = TimeSpan.Zero;
                Console.SetOut(stdout);
            }
            Assert.Contains("Notification 7 cancelled", log.ToString());
        }
    }
}
