using System;
using System.Linq;
using Ixnenor.MazeMilitia.Database;
using Ixnenor.MazeMilitia.Gameplaycode;
using torrelio.ui.mazemilitia;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace MazeMilitia.Tests
{
    /// The menu's weapon, timer and cloud classes, driven through the main menu the host builds.
    public class MenuClassesTests
    {
        /// A player past the tutorial starts the game and reaches the main menu.
        static GameRun MainMenu()
        {
            var game = new GameRun();
            PlayerPrefs.SetInt("Tutorial", 1);
            game.Run("wait 2", "press SelectLanguageBox.OnOkButtonClicked", "wait 6");
            Assert.Equal("Mainmenu", SceneManager.GetActiveScene().name);
            return game;
        }

        /// Runs the game for a while with the network time moved on, then puts it back.
        static void WaitWithTimeMovedOn(GameRun game, double minutes)
        {
            NetworkTime.TimeServer.Offset = TimeSpan.FromMinutes(minutes);
            try { game.Run("wait 2"); }
            finally { NetworkTime.TimeServer.Offset = TimeSpan.Zero; }
        }

        [Fact]
        public void CatalogueAndMissionsLoadIntoTheMenu()
        {
            MainMenu();
            WeaponUpgradeDataHolder catalogue = WeaponUpgradeDataHolder.Instance;
            var upgraders = MainMenuManager.Instance.weaponUpgraderDictionary;
            Assert.Equal(catalogue.weaponUpgradeDataList.Count, upgraders.Count);
            Assert.Equal(400, upgraders["KrissVector"].GetNextUpgradeParameters().price);
            Assert.Equal(6000, catalogue.GetWeaponUpgradeDataOf("KrissVector").weaponUnlockParameters.price);
            Assert.Equal(WeaponCategory.Secondary, catalogue.GetCategoryOfWeapon("Glock19"));
            Assert.Equal(WeaponCategory.Melee, catalogue.GetCategoryOfWeapon("Knife"));
            Assert.Equal("Glock19", catalogue.GetWeaponUpgradeDataOf((byte)24).name);

            MissionInPlay first = MissionsManager.Instance.currentMissionInPlay;
            Assert.Equal(1, first.missionId);
            Assert.Equal(new[] { MissionParamEnum.claimFreeCrate, MissionParamEnum.rentCrate, MissionParamEnum.gunRent,
                MissionParamEnum.gunUnlock, MissionParamEnum.gunUpgrade }, first.missionTasks.Select(t => t.param));
            Assert.Equal("AKM", MissionsDataHolder.Instance.GetMissionTask(1, 2).requiredGun);
            MissionTasksData second = MissionsDataHolder.Instance.GetMissionDataOf("Mission2");
            Assert.Equal(15, second.missionTasks.Count);
            Assert.Equal(2, second.missionTasks[4].totalRounds);
            Assert.Equal(600, second.threeStar.cashReward);
        }

        [Fact]
        public void UpgradeStepCostsItsGoldAndNotEnoughGoldOpensThePopup()
        {
            var game = MainMenu();
            GameData data = DataManager.Instance.Gamedata;
            data.Gold = 250;
            game.Run("press GunSelectScripts.GunSelectButton MK18", "press GunSelectScripts.OnUpgradeButtonPressed");
            Assert.Equal(1, data.upgradeLevel["MK18"]);    // level 1: 200 gold, at once
            Assert.Equal(50, data.Gold);

            game.Run("press GunSelectScripts.OnUpgradeButtonPressed");    // level 2 costs 400
            Assert.True(MainMenuManager.Instance.notEnoughGoldPopup.gameObject.activeSelf);
            Assert.Equal(1, data.upgradeLevel["MK18"]);
            Assert.Equal(50, data.Gold);

            MainMenuManager.Instance.weaponUpgraderDictionary["MK18"].ReverseGunUpgrade();
            Assert.Equal(0, data.upgradeLevel["MK18"]);
        }

        [Fact]
        public void TimedUpgradeReachesItsLevelWhenTheNetworkTimePassesItsEnd()
        {
            var game = MainMenu();
            GameData data = DataManager.Instance.Gamedata;
            data.Gold = 1000;
            data.upgradeLevel.AddOrUpdate("MK18", 1);
            game.Run("press GunSelectScripts.GunSelectButton MK18", "press GunSelectScripts.OnUpgradeButtonPressed", "wait 3");
            Assert.Equal(600, data.Gold);    // level 2: 400 gold, 5 minutes
            Assert.True(TimerUpgrader.Instance.IsUpgrading("MK18"));
            Assert.Equal(1, data.upgradeLevel["MK18"]);

            WaitWithTimeMovedOn(game, 6);
            Assert.Equal(2, data.upgradeLevel["MK18"]);
            Assert.False(TimerUpgrader.Instance.IsUpgrading("MK18"));
        }

        [Fact]
        public void RentedGunLocksAgainWhenTheNetworkTimePassesItsEnd()
        {
            var game = MainMenu();
            GameData data = DataManager.Instance.Gamedata;
            data.Cash = 1000;
            game.Run("press GunSelectScripts.GunSelectButton AKM", "press GunSelectScripts.OnRentButtonPressed", "wait 3");
            Assert.Equal(600, data.Cash);    // 400 for DataManager.rentGunTimeInMinutes
            Assert.Equal("AKM", data.equipedPrimaryGunName);
            Assert.True(data.Unlockgun.Contains("AKM") && data.RentgunsList.Contains("AKM"));

            WaitWithTimeMovedOn(game, DataManager.Instance.rentGunTimeInMinutes + 1);
            Assert.False(data.Unlockgun.Contains("AKM"));
            Assert.False(data.RentgunsList.Contains("AKM"));
            Assert.Equal("P26", data.equipedPrimaryGunName);
        }

        [Fact]
        public void ProPackAndXpBoosterEndWithTheirTime()
        {
            var game = MainMenu();
            PlayerProfileData profile = DataManager.Instance.Gamedata.playerProfile;
            game.Run("press ProPackTimer.OnProPackActivated", "press XpandBonusTimer.onActivatedButtonClicked", "wait 3");
            Assert.True(profile.hasProPackActivated);
            Assert.True(profile.hasXp150BoostActivated);

            WaitWithTimeMovedOn(game, 11);
            Assert.False(profile.hasProPackActivated);
            Assert.False(profile.hasXp150BoostActivated);
        }

        [Fact]
        public void CloudSaveBringsThePlayersValuesBackAfterALogout()
        {
            var game = MainMenu();
            Facebook.Unity.FB.LocalUser = "1001:Alice";
            try
            {
                game.Run("press ProfileScript.FBConnectButtonPressed", "wait 3");
                Assert.True(AWSManager.Instance.isUserAuthorized);
                GameData data = DataManager.Instance.Gamedata;
                data.Gold = 777;
                data.upgradeLevel.AddOrUpdate("MK18", 3);
                data.Unlockgun.Add("AKM", true);
                AWSManager.Instance.SynchronizeCognitoData(null, true);

                game.Run("wait 1", "press TwoButtonPopup.OnYesButtonClicked", "wait 3");
                Assert.NotEqual(777, DataManager.Instance.Gamedata.Gold);
                Assert.False(DataManager.Instance.Gamedata.Unlockgun.Contains("AKM"));

                game.Run("press ProfileScript.FBConnectButtonPressed", "wait 3");
            }
            finally { Facebook.Unity.FB.LocalUser = null; }
            GameData restored = DataManager.Instance.Gamedata;
            Assert.Equal(777, restored.Gold);
            Assert.Equal(3, restored.upgradeLevel["MK18"]);
            Assert.True(restored.Unlockgun.Contains("AKM"));
        }
    }
}
