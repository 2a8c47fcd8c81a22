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
        }
    }
}
