using Ixnenor.MazeMilitia.Gameplaycode;
using UnityEngine.SceneManagement;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using Xunit;

namespace MazeMilitia.Tests
{
    /// The room chat and leaving an online room, through the Photon stand-in.
    public class OnlineChatAndLeaveTests
    {
        const string BobsRoom = "BobsRoomPr_1DeathMatch";

        /// A Facebook player (online lobby play needs the read permissions) in the online lobby.
        static GameRun InLobby()
        {
            var game = new GameRun(fbUser: "11:Ann");
            game.Run("wait 2", "press SelectLanguageBox.OnOkButtonClicked", "wait 6", "press MainmenuHeading.OnProfileSelectButtonPressed",
                "wait 1", "click FacebookConnectButton", "wait 6", "press MainMenuManager.BackButtonPressed", "wait 1",
                "press MainMenuManager.OnMultiplayerButtonPressed", "wait 4");
            return game;
        }

        /// That player joined, by its name, a room whose match has started (its master Player1 marked it).
        static GameRun InStartedRoomWithAnotherPlayer()
        {
            var game = InLobby();
            PhotonNetwork.TestServer.AddRoom(BobsRoom, new Hashtable { { "gm", "DeathMatch" }, { "maze", "ThreeMaze" }, { "IGS", true } }, 5, 1,
                TypedLobby.Default);
            game.Run("press OnlineCreateJoinPanel.OnJoinButtonClicked", "type roomNameInputField " + BobsRoom,
                "press OnlineJoinGamePanel.OnJoinRoomButtonClicked", "wait 8");
            return game;
        }

        [Fact]
        public void AMessageSentInTheRoomIsShownOnTheHudAsMineAndAnotherPlayersByName()
        {
            var game = InStartedRoomWithAnotherPlayer();
            Assert.True(SceneManager.GetSceneByName("ThreeMazeOnline").isLoaded);

            string screen = game.Run("click chatButton", "type messageInputField hello Bob", "click SendButton", "wait 0.1", "screen");
            Assert.Contains("inGamePlayui/chatMessageLog: Me : hello Bob", screen);

            Assert.Contains("inGamePlayui/chatMessageLog: Player1 : hi Ann", game.Run("other say Player1 hi Ann", "wait 0.1", "screen"));
            // The log hides itself three seconds after the last message.
            Assert.DoesNotContain("chatMessageLog", game.Run("wait 4", "screen"));
        }

        [Fact]
        public void AMessageReceivedWhileDeadIsShownOnTheRespawnScreen()
        {
            // A quick match of the player's own, which Bob joins.
            var game = new GameRun();
            game.Run("wait 2", "press SelectLanguageBox.OnOkButtonClicked", "wait 6", "press MainMenuManager.OnQuickPlayButtonClicked", "wait 3");
            // After the freeze time the player's own grenade kills it.
            game.Run("other join Bob", "wait 20");
            PlayerManager local = GameManager.Instance.LocalPlayer;
            int grenade = torrelio.ui.mazemilitia.WeaponUpgradeDataHolder.Instance.GetWeaponUpgradeDataOf("FragGrenade").weaponId;
            for (int i = 0; i < 10 && local.IsAlive(); i++)
                local.Damage(new DamageParameters { damage = 400, damageType = DamageParameters.DamageType.explosion, originalSource = local.transform, sourceId = grenade });
            Assert.Contains("panel InGameRespawn", game.Run("wait 3", "screen"));

            string screen = game.Run("other say Bob gg", "wait 0.1", "screen");
            Assert.Contains("inGameRespawn/chatMessageLog: Bob : gg", screen);
            Assert.DoesNotContain("inGamePlayui/chatMessageLog", screen);
        }
    }
}
