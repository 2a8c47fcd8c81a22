/*
 * Drives the game through its main-menu panels with scripted steps, and checks the text each panel
 * shows along with the saved data behind it. Every test first reaches the menu through InMenu,
 * which skips the tutorial, runs a start script, closes the daily gift calendar and records how
 * many engine exceptions were already logged. Tests then change GameData through the Data
 * shortcut, open panels with "press" and "click" steps, and read the dump that a "screen" step
 * returns. Each ends with AssertNoNewExceptions, which compares against that recorded count.
 */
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
            // Both tutorial flags are set before any step runs, so the start script already sees a
            // player who has finished the tutorial.
            PlayerPrefs.SetInt("Tutorial", 1);
            PlayerPrefs.SetInt("NewTutorial", 2);
            // Each line of the script becomes one step, so the default script splits into three.
            game.Run(start.Split('\n'));
            game.Run("press DailyGiftController.OnCloseButtonClicked", "wait 1");
            // The baseline is taken only after the gift calendar is closed, and each call
            // overwrites it. A test that calls InMenu again after a restart therefore checks only
            // exceptions logged from then on.
            startExceptions = EngineLoop.Exceptions.Count;
            return game;
        }

        // What went wrong before the menu was up is the start's, not these panels'.
        static int startExceptions;

        static void AssertNoNewExceptions()
        {
            // Only counts are compared, so any exception logged after the menu came up fails the
            // test.
            Assert.Equal(startExceptions, EngineLoop.Exceptions.Count);
        }

        /// <summary>
        /// Reads DataManager.Instance on every access, so after a restart it follows whichever
        /// instance is current at that moment.
        /// </summary>
        static GameData Data { get { return DataManager.Instance.Gamedata; } }

        [Fact]
        public void ProfileShowsProgressGunsAndStatistics()
        {
            var game = InMenu(new GameRun());
            // The statistics are set after the menu is up and before the profile opens, so the
            // panel must read them at the moment it opens.
            Data.GamesPlayed = 5;
            Data.Kills = 12;
            Data.Deaths = 3;
            Data.Victories = 2;
            Data.Experience = 120;
            Data.killCount.AddOrUpdate("MK18", 9);
            // The heading's handler is called directly, and one second lets the panel fill before
            // the dump.
            string profile = game.Run("press MainmenuHeading.OnProfileSelectButtonPressed", "wait 1", "screen");
            // Experience 120 is shown against 480, with level 2 as the next level.
            Assert.Contains("profilePanel/expRation: 120/480", profile);
            Assert.Contains("profilePanel/nextLevelNo: 2", profile);
            // Only MK18 was given a kill count, and the gun list holds MK18 but not AKM.
            Assert.Contains("Content/MK18/Name: MK18", profile);
            Assert.DoesNotContain("Content/AKM/Name", profile);
            Assert.Contains("Statistics/gamePlayedText: 5", profile);
            Assert.Contains("Statistics/killsText: 12", profile);
            Assert.Contains("Statistics/deathKillsText: 3", profile);
            Assert.Contains("Statistics/victoriesText: 2", profile);
            // MK18, the one gun with kills, is named best weapon; the label keeps a leading ": "
            // before the name.
            Assert.Contains("Statistics/bestWeaponNameText: : MK18", profile);
            AssertNoNewExceptions();
        }

        [Fact]
        public void ChosenColourAndEquippedOutfitAreSavedAndWornByTheMenuCharacter()
        {
            var game = InMenu(new GameRun());
            // The customization screen needs two seconds to appear. It starts on the Woodland
            // colour and the standard outfit.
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
            // After clicking Desert, the saved colour is still Woodland.
            Assert.Equal("Woodland", PlayerPrefs.GetString("ClothColorName"));
            game.Run("click OkButton", "press MainMenuManager.BackButtonPressed", "wait 2");
            // OK followed by back saves Desert and leaves the screen, which turns the touch pad
            // off.
            Assert.Equal("Desert", PlayerPrefs.GetString("ClothColorName"));
            Assert.False(touchPad.activeInHierarchy);

            // Another outfit equipped and saved is what the character wears at the next start, in the saved colour.
            Data.UnlockedPlayerItems.Find(i => i.itemId == 5).isEquipped = false;
            Data.UnlockedPlayerItems.Add(new PlayerItemData { itemId = 1, isEquipped = true });
            // The change is written before Restart, which reopens the game on the same data.
            DataManager.Instance.OnSaveGameDataEvent();
            // The language was chosen in the first start, so the restart script is only a wait.
            var again = InMenu(game.Restart(), "wait 8");
            string worn = again.Run("press MainMenuManager.OnPlayerCustomizationButtonPressed", "wait 2", "screen");
            Assert.Contains("MenuCharacter/MilitiaPrivate/Label", worn);
            Assert.DoesNotContain("MenuCharacter/StandardOutfit/Label", worn);
            Assert.Contains("Colours/Desert/Selected/Mark: SELECTED", worn);
            Assert.DoesNotContain("Colours/Woodland/Selected/Mark", worn);
            // Besides the Selected mark, the panel's model renderer must carry the Desert texture.
            var panel = Object.FindObjectOfType<CharacterSelectionPanel>();
            Assert.Equal("Desert", panel.modelRenderer.material.mainTexture.name);
            AssertNoNewExceptions();
        }

        [Fact]
        public void FacebookConnectRewardsOncePostsTheScoreInvitesFriendsAndLogoutResets()
        {
            // A player on a second start: what the first saved must not shadow the reward's own flag.
            var game = InMenu(new GameRun(InMenu(new GameRun()).DataFolder, fbUser: "1001:Tester", fbFriends: "2002:Alice,2003:Bob"), "wait 8");
            Data.Kills = 7;
            // The connect button sits on the profile panel. Six seconds cover the login, the
            // reward and the cloud sign-in.
            string connected = game.Run("press MainmenuHeading.OnProfileSelectButtonPressed", "wait 1", "click FacebookConnectButton", "wait 6", "screen");
            // The heading shows the name in capitals.
            Assert.Contains("mainMenuHeading/playerName: TESTER", connected);
            Assert.Contains("watchedReward1Diamond/diamondYouReceived: 5 DIAMONDS", connected);
            Assert.Equal(5, Data.Diamond);
            Assert.True(Data.FbLoginReward);
            Assert.True(AWSManager.Instance.isUserAuthorized);

            // The login posted the kills: the friends' leaderboard ranks the player first.
            string board = game.Run("press WatchVideoRewardsPopup.OnCloseButtonClicked", "press MainmenuHeading.OnRankingButtonPressed", "wait 2", "screen");
            // With 7 kills the player ranks first, in both the own-rank row and the top list.
            Assert.Contains("fbLeaderboard/YourRank/playerNameText: Tester", board);
            Assert.Contains("fbLeaderboard/YourRank/killsText: Kills - 7", board);
            Assert.Contains("fbLeaderboard/YourRank/rankText: Rank - 1", board);
            Assert.Contains("topFourContent/FBLeaderboardTopPlayer(Clone)/killsText: Kills - 7", board);
            game.Run("click CloseButton");

            // The friends the login synced are listed for an invite; a tick selects one.
            string invites = game.Run("press MainMenuManager.OnWeaponButtonPressed", "wait 1", "click InviteFriendsButton", "wait 1", "screen");
            Assert.Contains("InviteFriendsPanel/friendListContent/FriendInviteRow(Clone)/friendName: Alice", invites);
            Assert.Contains("InviteFriendsPanel/friendListContent/FriendInviteRow(Clone)/friendName: Bob", invites);
            // The click lands on the first row's toggle, so only that friend's id, 2002, is
            // selected.
            Assert.Contains("ticked toggle", game.Run("click toggle"));
            Assert.Equal(new[] { "2002" }, MainMenuManager.Instance.invitFriendGunSelect.fidlist);
            game.Run("click CloseButton", "press MainMenuManager.BackButtonPressed", "wait 2");

            // Logging out goes through a confirmation, and five seconds let it finish.
            string loggedOut = game.Run("press MainmenuHeading.OnProfileSelectButtonPressed", "wait 1", "click logOutButton", "click YesButton", "wait 5", "screen");
            Assert.False(FB.IsLoggedIn);
            Assert.False(AWSManager.Instance.isUserAuthorized);
            Assert.False(PlayerPrefs.HasKey("isFBLogin"));
            // After logout no loading panel remains and the name is gone from the heading.
            Assert.DoesNotContain("panel LoadingPanel", loggedOut);
            Assert.DoesNotContain("playerName: TESTER", loggedOut);
            // Local progress is reset to zero rather than kept as a guest's.
            Assert.Equal(0, Data.Kills);
            Assert.Equal(0, Data.Diamond);
            // A second login is the same player's: the reward is not paid again.
            string again = game.Run("press MainmenuHeading.OnProfileSelectButtonPressed", "wait 1", "click FacebookConnectButton", "wait 6", "screen");
            Assert.DoesNotContain("diamondYouReceived", again);
            // The cloud save brings back what changed after the first login: the reward's diamonds.
            Assert.Equal(5, Data.Diamond);
            AssertNoNewExceptions();
        }

        [Fact]
        public void ClanWindowSwitchesItsPanelsAndTopClanDetailsListTheMembersTheServerKnows()
        {
            // The clan server keeps two clans and one of Wolves' two members.
            var game = InMenu(new GameRun());
            string server = Path.Combine(game.DataFolder, "aws", "cloud", "clanserver");
            Directory.CreateDirectory(server);
            // Each value carries a type tag: S for string, N for number, L for list. Wolves has 12
            // war wins to Hawks' 9.
            File.WriteAllText(Path.Combine(server, "clans.json"), "[" +
                "{\"clanid\":{\"S\":\"c1\"},\"display_name\":{\"S\":\"Hawks\"},\"iconid\":{\"N\":\"5\"},\"member_count\":{\"N\":\"1\"},\"members\":{\"L\":[{\"S\":\"3003\"}]},\"warwin\":{\"N\":\"9\"},\"warloss\":{\"N\":\"2\"}}," +
                "{\"clanid\":{\"S\":\"c2\"},\"display_name\":{\"S\":\"Wolves\"},\"iconid\":{\"N\":\"3\"},\"member_count\":{\"N\":\"2\"},\"members\":{\"L\":[{\"S\":\"1001\"},{\"S\":\"2002\"}]},\"warwin\":{\"N\":\"12\"},\"warloss\":{\"N\":\"1\"}}]");
            // Only member 2002 has a user record; Wolves' other member, 1001, has none.
            File.WriteAllText(Path.Combine(server, "users.json"), "[{\"uid\":{\"S\":\"2002\"},\"gametitle\":{\"S\":\"Alice\"},\"gamestate\":{\"S\":\"online\"},\"kills\":{\"N\":\"4\"}}]");

            // The window opens on the top clans, most war wins first.
            string join = game.Run("press MainmenuHeading.OnClanButtonPressed", "wait 1", "click JoinClanButton", "screen");
            Assert.Contains("panel JoinClanPanel", join);
            Assert.Contains("topClanBasePanel/content/TopClanRow(Clone)/Label: 1. Wolves", join);
            Assert.Contains("topClanBasePanel/content/TopClanRow(Clone)/Label: 2. Hawks", join);
            // The war button swaps panels: the war panel shows and the join panel hides.
            string war = game.Run("click ClanWarButton", "screen");
            Assert.Contains("panel MyClanWarPanel", war);
            Assert.DoesNotContain("panel JoinClanPanel", war);

            // A row opens its clan's details, which ask the server for the members: it knows one of them.
            string details = game.Run("click TopClanRow(Clone)", "screen");
            Assert.DoesNotContain("panel TopClanBasePanel", details);
            // Before the member lookup answers, the panel shows LOADING next to the clan fields
            // taken from clans.json.
            foreach (string field in new[] { "Loading: LOADING...", "clanNameText: Wolves", "clanMemberCountText: 2/3", "clanRankText: 1", "clanWarWinText: 12", "clanWarLoseText: 1" })
                Assert.Contains("topClanDetailPanel/" + field, details);
            // One second later the lookup has answered and LOADING is gone.
            Assert.DoesNotContain("Loading: LOADING", game.Run("wait 1", "screen"));
            TopClanDetailPanel detail = MainMenuManager.Instance.clanPanel.topClanPanel.topClanDetailPanel;
            // A single row: only the member with a user record is listed.
            Assert.Equal(1, detail.content.childCount);
            AssertNoNewExceptions();
        }
    }
}
