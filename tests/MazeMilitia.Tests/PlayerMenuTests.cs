using System.IO;
using com.clans.UI;
using com.ixnenor.mazemilitia;
using Facebook.Unity;
using Ixnenor.MazeMilitia.Gameplaycode;
using torrelio.ui.mazemilitia;
using UnityEngine;
using Xunit;

namespace MazeMilitia.Tests
{
    public class PlayerMenuTests
    {
        /// A player past the tutorial, in the main menu with the daily gift calendar closed.
        static GameRun InMenu(GameRun game, string start = "wait 2\npress SelectLanguageBox.OnOkButtonClicked\nwait 6")
        {
            PlayerPrefs.SetInt("Tutorial", 1);
            PlayerPrefs.SetInt("NewTutorial", 2);
            game.Run(start.Split('\n'));
            game.Run("press DailyGiftController.OnCloseButtonClicked", "wait 1");
            startExceptions = EngineLoop.Exceptions.Count;
            return game;
        }

        // What went wrong before the menu was up is the start's, not these panels'.
        static int startExceptions;

        static void AssertNoNewExceptions()
        {
            Assert.Equal(startExceptions, EngineLoop.Exceptions.Count);
        }

        static GameData Data { get { return DataManager.Instance.Gamedata; } }

        [Fact]
        public void ProfileShowsProgressGunsAndStatisticsAndAnEmptyNameKeepsTheOld()
        {
            var game = InMenu(new GameRun());
            Data.GamesPlayed = 5;
            Data.Kills = 12;
            Data.Deaths = 3;
            Data.Victories = 2;
            Data.Experience = 120;
            Data.killCount.AddOrUpdate("MK18", 9);
            string profile = game.Run("press MainmenuHeading.OnProfileSelectButtonPressed", "wait 1", "screen");
            Assert.Contains("profilePanel/expRation: 120/480", profile);
            Assert.Contains("profilePanel/nextLevelNo: 2", profile);
            Assert.Contains("Content/MK18/Name: MK18", profile);
            Assert.DoesNotContain("Content/AKM/Name", profile);
            Assert.Contains("Statistics/gamePlayedText: 5", profile);
            Assert.Contains("Statistics/killsText: 12", profile);
            Assert.Contains("Statistics/deathKillsText: 3", profile);
            Assert.Contains("Statistics/victoriesText: 2", profile);
            Assert.Contains("Statistics/bestWeaponNameText: : MK18", profile);
            game.Run("click CloseButton");

            // The name popup saves what is typed; the heading shows its first word; an empty entry changes nothing.
            game.Run("press EnterNamePopup.OpenPopup", "wait 1", "type editBox Rambo Junior", "click okBtn");
            Assert.Equal("Rambo Junior", Data.playerProfile.playerName);
            game.Run("type editBox ", "click okBtn");
            Assert.Equal("Rambo Junior", Data.playerProfile.playerName);
            string named = game.Run("screen");
            Assert.True(named.Contains("mainMenuHeading/playerName: RAMBO"), named);
            AssertNoNewExceptions();
        }

        [Fact]
        public void ChosenColourAndEquippedOutfitAreSavedAndWornByTheMenuCharacter()
        {
            var game = InMenu(new GameRun());
            string screen = game.Run("press MainMenuManager.OnPlayerCustomizationButtonPressed", "wait 2", "screen");
            Assert.Contains("panel CharacterSelectionPanel", screen);
            Assert.Contains("Colours/Woodland/Selected/Mark: SELECTED", screen);
            Assert.Contains("MenuCharacter/StandardOutfit/Label", screen);
            Assert.DoesNotContain("MenuCharacter/MilitiaPrivate/Label", screen);
            // The camera, turned on its pivot to the character, takes drags on this screen only.
            GameObject touchPad = MainMenuManager.Instance.uiCameraController.cameraTouchPad;
            Assert.True(touchPad.activeInHierarchy);

            // A colour only previews until OK saves it.
            game.Run("click Desert");
            Assert.Equal("Woodland", PlayerPrefs.GetString("ClothColorName"));
            game.Run("click OkButton", "press MainMenuManager.BackButtonPressed", "wait 2");
            Assert.Equal("Desert", PlayerPrefs.GetString("ClothColorName"));
            Assert.False(touchPad.activeInHierarchy);

            // Another outfit equipped and saved is what the character wears at the next start, in the saved colour.
            Data.UnlockedPlayerItems.Find(i => i.itemId == 5).isEquipped = false;
            Data.UnlockedPlayerItems.Add(new PlayerItemData { itemId = 1, isEquipped = true });
            DataManager.Instance.OnSaveGameDataEvent();
            var again = InMenu(game.Restart(), "wait 8");
            string worn = again.Run("press MainMenuManager.OnPlayerCustomizationButtonPressed", "wait 2", "screen");
            Assert.Contains("MenuCharacter/MilitiaPrivate/Label", worn);
            Assert.DoesNotContain("MenuCharacter/StandardOutfit/Label", worn);
            Assert.Contains("Colours/Desert/Selected/Mark: SELECTED", worn);
            Assert.DoesNotContain("Colours/Woodland/Selected/Mark", worn);
            var panel = Object.FindObjectOfType<CharacterSelectionPanel>();
            Assert.Equal("Desert", panel.modelRenderer.material.mainTexture.name);
            AssertNoNewExceptions();
        }

        [Fact]
        public void FacebookConnectRewardsOncePostsTheScoreInvitesFriendsAndLogoutResets()
        {
            var game = InMenu(new GameRun(fbUser: "1001:Tester"));
            Data.Kills = 7;
            string connected = game.Run("press MainmenuHeading.OnProfileSelectButtonPressed", "wait 1", "click FacebookConnectButton", "wait 6", "screen");
            Assert.Contains("mainMenuHeading/playerName: TESTER", connected);
            Assert.Contains("watchedReward1Diamond/diamondYouReceived: 5 DIAMONDS", connected);
            Assert.Equal(5, Data.Diamond);
            Assert.True(Data.FbLoginReward);
            Assert.True(AWSManager.Instance.isUserAuthorized);

            // The login posted the kills: the friends' leaderboard ranks the player first.
            string board = game.Run("press WatchVideoRewardsPopup.OnCloseButtonClicked", "press MainmenuHeading.OnRankingButtonPressed", "wait 2", "screen");
            Assert.Contains("fbLeaderboard/YourRank/playerNameText: Tester", board);
            Assert.Contains("fbLeaderboard/YourRank/killsText: Kills - 7", board);
            Assert.Contains("fbLeaderboard/YourRank/rankText: Rank - 1", board);
            Assert.Contains("topFourContent/FBLeaderboardTopPlayer(Clone)/killsText: Kills - 7", board);
            game.Run("click CloseButton");

            // Friends synced earlier are listed for an invite; a tick selects one.
            var friends = new FBInvitableFriendsData { Friends = new[] { new Friend { FId = "2002", FName = "Alice", FPicURL = "" } } };
            friends.Save(friends);
            string invites = game.Run("press MainMenuManager.OnWeaponButtonPressed", "wait 1", "click InviteFriendsButton", "wait 1", "screen");
            Assert.Contains("InviteFriendsPanel/friendListContent/FriendInviteRow(Clone)/friendName: Alice", invites);
            Object.FindObjectOfType<FreeFriendInvite>().toggle.isOn = true;
            Assert.Equal(new[] { "2002" }, MainMenuManager.Instance.invitFriendGunSelect.fidlist);
            game.Run("click CloseButton", "press MainMenuManager.BackButtonPressed", "wait 2");

            string loggedOut = game.Run("press MainmenuHeading.OnProfileSelectButtonPressed", "wait 1", "click logOutButton", "click YesButton", "wait 5", "screen");
            Assert.False(FB.IsLoggedIn);
            Assert.False(AWSManager.Instance.isUserAuthorized);
            Assert.False(PlayerPrefs.HasKey("isFBLogin"));
            Assert.DoesNotContain("panel LoadingPanel", loggedOut);
            Assert.DoesNotContain("playerName: TESTER", loggedOut);
            Assert.Equal(0, Data.Kills);
            Assert.Equal(0, Data.Diamond);
            AssertNoNewExceptions();
        }

        [Fact]
        public void ClanWindowSwitchesItsPanelsAndTopClanDetailsListTheMembersTheServerKnows()
        {
            var game = InMenu(new GameRun());
            string join = game.Run("press MainmenuHeading.OnClanButtonPressed", "wait 1", "click JoinClanButton", "screen");
            Assert.Contains("panel JoinClanPanel", join);
            Assert.Contains("panel TopClanBasePanel", join);
            string war = game.Run("click ClanWarButton", "screen");
            Assert.Contains("panel MyClanWarPanel", war);
            Assert.DoesNotContain("panel JoinClanPanel", war);

            // A top clan's details ask the server for its members: an empty server knows none.
            TopClanDetailPanel detail = MainMenuManager.Instance.clanPanel.topClanPanel.topClanDetailPanel;
            detail.clanName = "Wolves";
            detail.clanMemberCount = "2";
            detail.clanPictureNumber = "3";
            detail.clanMemberIDs.AddRange(new[] { "1001", "2002" });
            detail.gameObject.SetActive(true);
            Assert.Contains("topClanDetailPanel/Loading: LOADING...", game.Run("screen"));
            string empty = game.Run("wait 1", "screen");
            Assert.Contains("topClanDetailPanel/clanNameText: Wolves", empty);
            Assert.Contains("topClanDetailPanel/clanMemberCountText: 2/3", empty);
            Assert.DoesNotContain("Loading: LOADING", empty);
            Assert.Equal(0, detail.content.childCount);

            // With one of them on the server, one member row.
            detail.gameObject.SetActive(false);
            string users = Path.Combine(game.DataFolder, "aws", "cloud", "clanserver", "users.json");
            Directory.CreateDirectory(Path.GetDirectoryName(users));
            File.WriteAllText(users, "[{\"uid\":{\"S\":\"2002\"},\"gametitle\":{\"S\":\"Alice\"},\"gamestate\":{\"S\":\"online\"},\"kills\":{\"N\":\"4\"}}]");
            detail.gameObject.SetActive(true);
            game.Run("wait 1");
            Assert.Equal(1, detail.content.childCount);
            AssertNoNewExceptions();
        }
    }
}
