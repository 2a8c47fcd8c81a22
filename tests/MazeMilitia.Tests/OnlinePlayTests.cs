using System.Linq;
using com.ixnenor.mazemilitia;
using Ixnenor.MazeMilitia.Gameplaycode;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace MazeMilitia.Tests
{
    /// Online play through the Photon stand-in, from the main menu as the player reaches it.
    public class OnlinePlayTests
    {
        /// The main menu of a new player. The online lobby's code (NetworkManager, the online panels, the match data)
        /// names the maze and the room type through a GameManager while still in the menu; the Mainmenu scene does not
        /// hold one (see the report), so the online session's is put beside the menu here.
        static GameRun AtMainMenuOnline()
        {
            var game = new GameRun();
            game.Run("wait 2", "press SelectLanguageBox.OnOkButtonClicked", "wait 6");
            new GameObject("GameManager").AddComponent<GameManager>();
            return game;
        }

        [Fact]
        public void QuickPlayWithNoRoomCreatesAPublicRoomOnTheRemoteMapAndSpawnsThePlayerInIt()
        {
            var game = AtMainMenuOnline();
            string screen = game.Run("press MainMenuManager.OnQuickPlayButtonClicked", "wait 3", "screen");

            Room room = PhotonNetwork.room;
            Assert.NotNull(room);
            Assert.True(room.IsVisible);
            Assert.EndsWith("Pu_1DeathMatch", room.Name);
            // The map the remote sequence picked travels in the room's start data, and its online scene is loaded.
            string maze = GameManager.Instance.Mazename;
            Assert.EndsWith("Maze", maze);
            Assert.StartsWith(maze + "|", (string)room.CustomProperties["GSD"]);
            Assert.True(SceneManager.GetSceneByName(maze + "Online").isLoaded);
            // The local player, spawned through Photon with its twins.
            Assert.Contains("panel PhotonPlayerInstantiation", screen);
            Assert.Contains("panel PlayerManagerPhoton at Player", screen);
        }
    }
}
