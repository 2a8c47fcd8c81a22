using System.Linq;
using com.ixnenor.mazemilitia;
using torrelio.ui.mazemilitia;
using Xunit;
using GameSave = torrelio.ui.mazemilitia.DataManager;

namespace MazeMilitia.Tests
{
    /// An online quick match's round, through the Photon stand-in.
    public class OnlineRoundTests
    {
        [Fact]
        public void AQuickMatchRunsOutItsRoundClockToTheScoreboardWithTheRewardsAndNoGlobalRank()
        {
            var game = new GameRun();
            game.Run("wait 2", "press SelectLanguageBox.OnOkButtonClicked", "wait 6", "press MainMenuManager.OnQuickPlayButtonClicked", "wait 3");
            Assert.True(NetworkManager.Instance.IsQuickJoin);

            // The quick-play room's five-minute round, after the start wait.
            string board = game.Run("wait 320", "screen");

            Assert.True(PhotonNetwork.connected);
            Assert.Contains("panel ScoreboardPanel at Canvas/scoreboardPanel", board);
            string[] rows = board.Split('\n').Where(l => l.Contains("ScoreboardPlayer(Clone)/")).ToArray();
            Assert.Contains(rows, r => r.TrimEnd().EndsWith("rankText: 1"));
            Assert.Contains(rows, r => r.Contains("playerNameText: Player"));
            // The round's rewards, as offline, granted as the board opens.
            Assert.Contains("scoreboardPanel/rewardXpText: 200", board);
            Assert.Equal(200, GameSave.Instance.Gamedata.Experience);
            // Nothing sets a global rank, so the board goes straight to its restart countdown.
            Assert.False(MainMenuManager.Instance.globalRank.gameObject.activeSelf);
            Assert.Contains("scoreboardPanel/RestartCountdown/gameRestartText: 00:", board);
            // The room's round time followed the clock to its end, which hid the room, and the room counts the round.
            Room room = PhotonNetwork.room;
            Assert.Equal(0, room.CustomProperties["RT"]);
            Assert.False(room.IsVisible);
            Assert.Equal(1, room.CustomProperties["RP"]);

            // After the second round in a row the player leaves the room and is offered to play again.
            string again = game.Run("wait 350", "screen");
            Assert.False(PhotonNetwork.inRoom);
            Assert.True(MainMenuManager.Instance.scoreboardPanel.playAgainButton.gameObject.activeInHierarchy);
            Assert.DoesNotContain("RestartCountdown", again);
        }
    }
}
