using System.Linq;
using Xunit;
using GameSave = torrelio.ui.mazemilitia.DataManager;

namespace MazeMilitia.Tests
{
    /// The rules of a match against the bots the menu offers (the tutorial battle): kills, the end of the round with
    /// the scoreboard, and the pause menu.
    public class MatchRulesTests
    {
        /// A new player starts the battle from the menu and waits out the freeze time with the HUD up.
        static GameRun StartBattle(bool ads = false)
        {
            var game = new GameRun(ads: ads);
            game.Run("wait 2", "press SelectLanguageBox.OnOkButtonClicked", "wait 6", "click BattleButton", "wait 20");
            return game;
        }

        /// The first target stands in line in front of the player: a burst of shots brings it down.
        static string ShootTheFirstTarget(GameRun game)
        {
            var shots = Enumerable.Range(0, 40).SelectMany(_ => new[] { "press WeaponsInputTrigger.OnFirePressed", "wait 0.1" });
            return game.Run(shots.Concat(new[] { "screen" }).ToArray());
        }

        [Fact]
        public void AKillGoesInTheKillFeedIsFirstBloodAndIsCreditedToTheShooter()
        {
            var game = StartBattle();
            string screen = ShootTheFirstTarget(game);

            string shooter = Ixnenor.MazeMilitia.Gameplaycode.GameManager.Instance.LocalPlayer.playerId.PlayerName;
            Assert.Contains("KillFeed/Rows/DeadInformation001/shooterPlayerNameText: " + shooter, screen);
            Assert.Contains("KillFeed/Rows/DeadInformation001/victimPlayerNameText: Bot", screen);
            Assert.Contains("KillAnnouncements/Announcement/Picture/Name: FIRST BLOOD", screen);
            Assert.Equal(1, GameSave.Instance.Gamedata.Kills);
            Assert.Equal(1, GameSave.Instance.Gamedata.killCount["P26"]);
            Assert.Empty(UnityEngine.EngineLoop.Exceptions);
        }

        [Fact]
        public void TheRoundClockEndsTheMatchOnTheScoreboardAndAnAdDoublesTheRewards()
        {
            var game = StartBattle(ads: true);
            ShootTheFirstTarget(game);
            string board = game.Run("wait 300", "screen");

            // Ranked by kills: the player first with its kill, the targets after it with none.
            string[] rows = board.Split('\n').Where(l => l.Contains("/rankText: ") || l.Contains("/killsText: ")).ToArray();
            Assert.EndsWith("rankText: 1", rows[0].TrimEnd());
            Assert.EndsWith("killsText: 1", rows[1].TrimEnd());
            Assert.EndsWith("killsText: 0", rows[3].TrimEnd());
            // The round's 200 XP and 40 for the kill, granted as the board opens.
            Assert.Contains("scoreboardPanel/rewardXpText: 240", board);
            Assert.Equal(240, GameSave.Instance.Gamedata.Experience);
            Assert.Equal(250, GameSave.Instance.Gamedata.Cash);
            // A game played, not won at the gate.
            Assert.Equal(new[] { 1, 0 }, new[] { GameSave.Instance.Gamedata.GamesPlayed, GameSave.Instance.Gamedata.Victories });

            string doubled = game.Run("click TwoXClaimButton", "wait 1", "screen");
            Assert.Contains("scoreboardPanel/rewardXpText: 480", doubled);
            Assert.Equal(480, GameSave.Instance.Gamedata.Experience);
            Assert.Equal(500, GameSave.Instance.Gamedata.Cash);
            Assert.Empty(UnityEngine.EngineLoop.Exceptions);
        }

        [Fact]
        public void ThePauseMenuContinuesOpensTheSettingsAndLeavesTheMatchForTheMenu()
        {
            var game = StartBattle();
            // A kill leaves a row in the kill feed, which goes back to its pool as the match is left.
            ShootTheFirstTarget(game);
            Assert.Contains("panel OptionMenuPanel at Canvas/PauseMenu", game.Run("click PauseButton", "screen"));
            Assert.DoesNotContain("PauseMenu", game.Run("click ContinueButton", "screen"));
            Assert.Contains("panel SettingScript", game.Run("click PauseButton", "click SettingsButton", "wait 1", "screen"));

            string warning = game.Run("click PauseButton", "click ExitButton", "screen");
            Assert.Contains("PauseMenu/LeaveWarning/Question: LEAVE THE MATCH?", warning);
            string menu = game.Run("click LeaveButton", "wait 3", "screen");
            Assert.False(UnityEngine.SceneManagement.SceneManager.GetSceneByName("TutorialScene").isLoaded);
            Assert.DoesNotContain("panel InGamePlayUi", menu);
            Assert.Contains("panel MainmenuHeading", menu);
            Assert.Empty(UnityEngine.EngineLoop.Exceptions);
        }
    }
}
