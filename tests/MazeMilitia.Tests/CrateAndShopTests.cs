/*
 * Drives the crate, weapon shop, upgrade and supply purchases end to end by sending host commands
 * through GameRun and checking both the printed screen text and the game data in memory. Most
 * tests start from NewPlayer, a fresh data folder already past the tutorial; WithSavedMoney saves
 * chosen cash and gold and restarts on that folder, as a returning player. Timed rules are driven
 * by moving NetworkTime.TimeServer.Offset, which every test resets to zero in a finally block.
 * NextRollIs seeds UnityEngine.Random so a crate's random reward is known before it is claimed.
 */
using System;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using torrelio.ui.mazemilitia;
using UnityEngine;
using Xunit;

namespace MazeMilitia.Tests
{
    public class CrateAndShopTests
    {
        /// <summary>
        /// Read on every access rather than cached, so asserts see whatever DataManager.Instance
        /// holds at that moment, including after a Restart.
        /// </summary>
        static GameData Data { get { return DataManager.Instance.Gamedata; } }

        /// A new player past the tutorial, in the main menu.
        static GameRun NewPlayer()
        {
            var game = new GameRun();
            // Tutorial 1 and NewTutorial 2 mark both tutorials done; the language box must still
            // be confirmed before the menu appears.
            PlayerPrefs.SetInt("Tutorial", 1);
            PlayerPrefs.SetInt("NewTutorial", 2);
            game.Run("wait 2", "press SelectLanguageBox.OnOkButtonClicked", "wait 6");
            return game;
        }

        /// The same player opening the game again with the cash and gold an earlier run saved.
        static GameRun WithSavedMoney(GameRun game, int cash, int gold = 0)
        {
            Data.Cash = cash;
            Data.Gold = gold;
            // Saving first carries the money over, since the restarted run loads from the same
            // data folder; the second start needs no language confirmation, only eight seconds of
            // frames.
            DataManager.Instance.SaveGameData();
            GameRun again = game.Restart();
            again.Run("wait 8");
            return again;
        }

        [Fact]
        public void FreeCrateGivesItsRewardThenACooldownOfTwelveHoursWithItsNotification()
        {
            var game = NewPlayer();
            game.Run("press MainMenuManager.OnCrateButtonPressed", "wait 1");
            // The next Range(1, 7) returns 2, the roll that gives 400 Cash here.
            NextRollIs(1, 7, 2);
            string claimed = game.Run("click FreeCrateClaim", "wait 3", "screen");
            Assert.Contains("cratePopUp/textMessage: 400 Cash", claimed);
            Assert.Equal(400, Data.Cash);
            // Right after claiming, the twelve-hour cooldown reads 11:59 and some seconds.
            Assert.Matches(@"FreeCrate/Timer: 11 : 59 : \d\d", claimed);
            Assert.False(Data.playerProfile.haveFreeCrate);
            // Notification 7 is the free crate's; its due time must fall within twelve hours of
            // now, allowing for the seconds already spent.
            ScheduledNotification note = NotificationManager.Scheduled.Single(n => n.Id == 7);
            Assert.InRange(note.DueTime, DateTime.Now.AddHours(11.9), DateTime.Now.AddHours(12));
            Assert.DoesNotContain("panel CratePopup", game.Run("click OkButton", "wait 1", "screen"));

            // Twelve hours later by the network time the crate is ready again.
            try
            {
                // Offset moves only the network clock forward, so the restarted run sees the
                // cooldown as over.
                NetworkTime.TimeServer.Offset = TimeSpan.FromHours(12);
                string later = game.Restart().Run("wait 8", "press MainMenuManager.OnCrateButtonPressed", "wait 1", "screen");
                Assert.Contains("FreeCrate/Timer: Ready!", later);
                Assert.True(Data.playerProfile.haveFreeCrate);
                // A seed that rolled 7 out of 1 to 7, which gave nothing, still gives a reward.
                NextRollIs(1, 8, 7);
                string again = game.Run("click FreeCrate", "click FreeCrateClaim", "wait 3", "screen");
                Assert.Contains("cratePopUp/textMessage: 5 Grenade", again);

                // A gun roll for a player who owns every special and crate gun rents none, and the claim ends.
                NetworkTime.TimeServer.Offset = TimeSpan.FromHours(24);
                game.Restart().Run("wait 8", "press MainMenuManager.OnCrateButtonPressed", "wait 1");
                foreach (string gun in DataManager.Instance.specialGunName.Concat(DataManager.Instance.rentableGunsFromCrate))
                    Data.Unlockgun.Add(gun);
                // Range(1, 7) rolling 6 is the gun reward.
                NextRollIs(1, 7, 6);
                game.Run("click FreeCrate", "click FreeCrateClaim", "wait 3");
                // No rental was added, yet the free crate is still spent.
                Assert.Empty(Data.RentgunsList.customList);
                Assert.False(Data.playerProfile.haveFreeCrate);
            }
            finally
            {
                // Offset is static and shared with later tests, so it returns to zero even when an
                // assert fails.
                NetworkTime.TimeServer.Offset = TimeSpan.Zero;
            }
        }

        [Fact]
        public void RentCrateRentsAGunForItsPriceThenCoolsDownAndTheGunCanBeEquipped()
        {
            var game = NewPlayer();
            // A new player's cash can't pay for the rent crate, so the not-enough-cash popup opens
            // and nothing is rented.
            string poor = game.Run("press MainMenuManager.OnCrateButtonPressed", "wait 1", "click RentCrate", "click RentCrateClaim", "wait 1", "screen");
            Assert.Contains("panel NotEnoughCashPopup", poor);
            Assert.Empty(Data.RentgunsList.customList);

            // The price plus 1000 leaves exactly 1000 after paying, which the next assert checks.
            game = WithSavedMoney(game, DataManager.Instance.rentCratePrice + 1000);
            string rented = game.Run("press MainMenuManager.OnCrateButtonPressed", "wait 1", "click RentCrate", "click RentCrateClaim", "wait 3", "screen");
            Assert.Equal(1000, Data.Cash);
            string gun = Data.RentgunsList.customList.Single();
            Assert.Contains(gun, DataManager.Instance.rentableGunsFromCrate);
            // The message shows the gun's entry in spacevalaNam rather than its id, then the
            // ten-minute rental time.
            Assert.Contains("cratePopUp/textMessage: " + DataManager.Instance.spacevalaNam[gun] + " 10 minutes.", rented);
            // The rental counts down from ten minutes, so after three seconds of waiting it reads
            // 00:09 and forty-odd seconds.
            Assert.Matches(@"RentCrate/Cooldown/Timer: 00 : 09 : [45]\d", rented);

            // Equipping closes both the crate popup and the crate panel.
            string equipped = game.Run("click EquipButton", "wait 1", "screen");
            Assert.Equal(gun, Data.equipedPrimaryGunName);
            Assert.DoesNotContain("panel CratePopup", equipped);
            Assert.DoesNotContain("panel CrateScript", equipped);
        }

        [Fact]
        public void AdCrateWithNoAdOpensTheVideoNotAvailablePopupAndARetriedAdGivesTheCrate()
        {
            var game = NewPlayer();
            // With ads off, the ad crate opens the video-not-available popup instead of the crate
            // popup.
            string none = game.Run("press MainMenuManager.OnCrateButtonPressed", "wait 1", "click AdCrate", "click AdCrateClaim", "wait 1", "screen");
            Assert.Contains("panel VideoNotAvailablePopup", none);
            Assert.DoesNotContain("panel CratePopup", none);
            try
            {
                // A static flag, so the finally block sets it back for later tests.
                Heyzap.HeyzapAds.AdsAvailable = true;
                string watched = game.Run("press VideoNotAvailablePopup.OnRetryButtonClicked", "wait 3", "screen");
                Assert.Contains("panel CratePopup", watched);
                Assert.Matches(@"cratePopUp/textMessage: \S", watched);
                Assert.DoesNotContain("panel VideoNotAvailablePopup", watched);
            }
            finally
            {
                Heyzap.HeyzapAds.AdsAvailable = false;
            }
        }

        [Fact]
        public void WeaponShopUnlocksForItsPriceAndRentsUntilTheRentalEnds()
        {
            var game = NewPlayer();
            // With no cash, unlocking the AKM opens the not-enough-cash popup and leaves it
            // locked.
            string poor = game.Run("press MainMenuManager.OnWeaponButtonPressed", "wait 1", "press GunSelectScripts.GunSelectButton AKM", "click unlockButton", "screen");
            Assert.Contains("panel NotEnoughCashPopup", poor);
            Assert.False(Data.Unlockgun.Contains("AKM"));

            // 5000 less the 1000 left after unlocking means the AKM costs 4000; buying it also
            // equips it as the primary.
            game = WithSavedMoney(game, 5000);
            game.Run("press MainMenuManager.OnWeaponButtonPressed", "wait 1", "press GunSelectScripts.GunSelectButton AKM");
            string bought = game.Run("click unlockButton", "screen");
            Assert.Equal(1000, Data.Cash);
            Assert.Equal("AKM", Data.equipedPrimaryGunName);
            Assert.DoesNotContain("unlockPriceText", bought);
            Assert.Contains("upgradeButton/upgradePriceText: 400", bought);

            game.Run("press GunSelectScripts.GunSelectButton HK45");
            string rented = game.Run("click rentButton", "wait 1", "screen");
            // Renting the HK45 takes 1000 down to 700, so the rental costs 300, the same price its
            // rent button shows once it expires.
            Assert.Equal(700, Data.Cash);
            Assert.Equal("HK45", Data.equipedSecondaryGunName);
            // Either the full ten minutes or the first seconds under it, depending on whether a
            // second has ticked.
            Assert.Matches(@"gunSelectScript/rentTimer: (10:00|09:5\d)", rented);
            Assert.Contains("unlockButton/unlockPriceText: 3000", rented);
            try
            {
                // One minute past the rental length, so the next frames end it and the secondary
                // falls back to Glock19.
                NetworkTime.TimeServer.Offset = TimeSpan.FromMinutes(DataManager.Instance.rentGunTimeInMinutes + 1);
                string expired = game.Run("wait 2", "screen");
                Assert.False(Data.Unlockgun.Contains("HK45"));
                Assert.Equal("Glock19", Data.equipedSecondaryGunName);
                Assert.Contains("rentButton/rentPriceText: 300", expired);
                Assert.DoesNotContain("rentTimer", expired);
            }
            finally
            {
                NetworkTime.TimeServer.Offset = TimeSpan.Zero;
            }
        }

        [Fact]
        public void WeaponUpgradesCostGoldAndATimedStepEndsWithItsTimer()
        {
            var game = NewPlayer();
            // A new player has no gold, so the first upgrade opens the not-enough-gold popup.
            string poor = game.Run("press MainMenuManager.OnWeaponButtonPressed", "wait 1", "click upgradeButton", "screen");
            Assert.Contains("panel NotEnoughGoldPopup", poor);

            game = WithSavedMoney(game, 0, 1000);
            // The first step of the P26 costs 200 gold and is at once.
            string first = game.Run("press MainMenuManager.OnWeaponButtonPressed", "wait 1", "click upgradeButton", "wait 1", "screen");
            Assert.Equal(800, Data.Gold);
            Assert.Contains("gunSelectScript/upgradeLevelText: 1/5", first);
            // The second costs 400 and takes 5 minutes, with skip and instant delivery offered meanwhile.
            string timed = game.Run("click OkButton", "click upgradeButton", "wait 1", "screen");
            // 800 less the 400 step leaves 400; the level stays 1/5 while the timed step runs.
            Assert.Equal(400, Data.Gold);
            Assert.Contains("gunSelectScript/upgradeLevelText: 1/5", timed);
            // The timer starts at five minutes; 04:5x allows for the second of waiting.
            Assert.Matches(@"gunSelectScript/upgradeTimer: 0(5:00|4:5\d)", timed);
            Assert.True(MainMenuManager.Instance.gunSelectScript.skip10Min.gameObject.activeInHierarchy);
            Assert.True(MainMenuManager.Instance.gunSelectScript.instantDelivery.gameObject.activeInHierarchy);
            // While a step runs, the upgrade button hides and skip and instant delivery show
            // instead.
            Assert.False(MainMenuManager.Instance.gunSelectScript.upgradeButton.gameObject.activeInHierarchy);
            try
            {
                // Six minutes covers the five-minute step with a minute to spare.
                NetworkTime.TimeServer.Offset = TimeSpan.FromMinutes(6);
                string done = game.Run("wait 2", "screen");
                Assert.Contains("gunSelectScript/upgradeLevelText: 2/5", done);
                Assert.DoesNotContain("upgradeTimer", done);
                Assert.Equal(2, Data.upgradeLevel["P26"]);
            }
            finally
            {
                NetworkTime.TimeServer.Offset = TimeSpan.Zero;
            }

            // The third takes 15 minutes; a watched video skips 10 of them.
            Data.Gold = 800;
            // An ad must be ready for skip10Min to take 10 of the 15 minutes off, leaving the
            // 05:00 checked next.
            Heyzap.HeyzapAds.AdsAvailable = true;
            string skipped = game.Run("click upgradeButton", "wait 1", "click OkButton", "click skip10Min", "wait 1", "screen");
            Assert.Matches(@"gunSelectScript/upgradeTimer: 0(5:00|4:5\d)", skipped);
        }

        [Fact]
        public void AmmoGrenadesC4AndMedkitsAreBoughtForCash()
        {
            // Starts with 1000 cash and no gold.
            var game = WithSavedMoney(NewPlayer(), 1000);
            string ammo = game.Run("press MainMenuManager.OnWeaponButtonPressed", "wait 1", "click buyAmmoButton", "screen");
            // Ammo for the selected gun costs 100, taking 1000 to 900.
            Assert.Equal(900, Data.Cash);
            Assert.Contains("gunSelectScript/ammoText: x 200", ammo);
            Assert.Contains("gunSelectScript/ammoText: x 6", game.Run("press GunSelectScripts.GunSelectButton FragGrenade", "click buyAmmoButton", "screen"));
            Assert.Contains("gunSelectScript/ammoText: x 4", game.Run("press GunSelectScripts.GunSelectButton RemoteC4", "click buyAmmoButton", "screen"));
            int medkits = Data.MedKit;
            Assert.Contains("gunSelectScript/ammoText: x " + (medkits + 1), game.Run("press GunSelectScripts.GunSelectButton Medkit", "click buyAmmoButton", "screen"));
            // From 900: grenades cost 10, C4 20, then the medkit price.
            Assert.Equal(900 - 10 - 20 - DataManager.Instance.medkitPrice, Data.Cash);
            // The menu heading shows the new cash after two seconds of frames.
            Assert.Contains("mainMenuHeading/Cash: " + Data.Cash, game.Run("wait 2", "screen"));
            Assert.Equal(6, Data.ammoCount["FragGrenade"]);
            Assert.Equal(4, Data.ammoCount["RemoteC4"]);
        }

        /// Seeds the random numbers so the game's next Random.Range(min, max) rolls the wanted value.
        static void NextRollIs(int min, int max, int wanted)
        {
            // Tries seeds from zero upward until one makes Range(min, max) return wanted; wanted
            // must be a value that range can return, otherwise the search does not end.
            for (int seed = 0; ; seed++)
            {
                UnityEngine.Random.InitState(seed);
                if (UnityEngine.Random.Range(min, max) != wanted) continue;
                // Reseeding with the found seed rewinds the generator, so the game's next Range
                // call with the same bounds draws that same value.
                UnityEngine.Random.InitState(seed);
                return;
            }
        }
    }
}
