using System.Linq;
using Ixnenor.MazeMilitia.Gameplaycode;
using torrelio.ui.mazemilitia;
using UnityEngine;
using Xunit;

namespace MazeMilitia.Tests
{
    /// The way a round is won in the tutorial battle: through the gate at the maze's far end once both targets are
    /// down; and the perk an outfit gives its wearer in a match.
    public class MatchGateTests
    {
        static PlayerManager Local { get { return GameManager.Instance.LocalPlayer; } }

        static GameRun StartBattle(GameRun game, string start = "wait 2\npress SelectLanguageBox.OnOkButtonClicked\nwait 6")
        {
            game.Run(start.Split('\n'));
            game.Run("click BattleButton", "wait 20");
            return game;
        }

        static string Walk(GameRun game, float seconds)
        {
            string axis = MainMenuManager.Instance.inGamePlayui.movementJoystick.VerticalAxisName;
            return game.Run("axis " + axis + " 1", "wait " + seconds, "axis " + axis + " 0", "wait 0.1");
        }

        [Fact]
        public void TheGateOpensOnlyWithBothTargetsDownAndWinsTheRoundOnTheScoreboardWithALevelUp()
        {
            var game = StartBattle(new GameRun());
            var gate = Object.FindObjectOfType<GateController>();
            // Walking into the gate with the targets standing leaves it shut.
            Walk(game, 7);
            Assert.True(Local.transform.position.z > 32);
            Assert.False(Local.HasWonRound());
            Assert.True(gate.door.activeSelf);
            // Back at the start, the targets are in line again.
            Local.ResetPlayerPosition(0);

            // The player already has 100 XP: the round's reward takes it past the 480 of level 1.
            DataManager.Instance.Gamedata.Experience = 100;
            var shots = Enumerable.Range(0, 130).SelectMany(_ => new[] { "press WeaponsInputTrigger.OnFirePressed", "wait 0.1" });
            game.Run(shots.ToArray());
            Assert.Equal(5, TutorialManager.Instance.tutorialStepNumber);

            Walk(game, 7);
            Assert.True(Local.HasWonRound());
            Assert.False(gate.door.activeSelf);

            string board = game.Run("wait 8", "screen");
            Assert.Contains("panel ScoreboardPanel at Canvas/scoreboardPanel", board);
            Assert.Contains("scoreboardPanel/rewardXpText: 400", board);
            Assert.Contains("killsText: 2", board);
            // Both kills in one life make the player's double kill; each target keeps its own counters.
            Assert.Equal(new[] { "1", "0", "0" }, board.Split('\n').Where(l => l.Contains("/doubleKill: ")).Select(l => l.Split(": ")[1].Trim()));
            Assert.Equal(2, DataManager.Instance.Gamedata.Level);
            Assert.Equal(20, DataManager.Instance.Gamedata.Experience);
            // A game played and won, and one towards the diamond offer.
            Assert.Equal(new[] { 1, 1, 1 }, new[] { DataManager.Instance.Gamedata.GamesPlayed, DataManager.Instance.Gamedata.Victories,
                PlayerPrefs.GetInt("gamesForBonus") });
            Assert.True(MainMenuManager.Instance.scoreboardPanel.levelUpPopup.activeSelf);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void AWornOutfitsHealthPerkRaisesThePlayersHealthWhenTheMatchStarts()
        {
            var first = new GameRun();
            first.Run("wait 2", "press SelectLanguageBox.OnOkButtonClicked", "wait 6");
            // The player wears the Militia Private outfit instead of the standard one (as the customization saves it).
            DataManager.Instance.Gamedata.UnlockedPlayerItems.Find(i => i.itemId == 5).isEquipped = false;
            DataManager.Instance.Gamedata.UnlockedPlayerItems.Add(new PlayerItemData { itemId = 1, isEquipped = true });
            DataManager.Instance.OnSaveGameDataEvent();

            var game = StartBattle(first.Restart(), "wait 8");
            Assert.True(Local.transform.Find("MilitiaPrivate").gameObject.activeSelf);
            Assert.Null(Local.transform.Find("StandardOutfit"));
            // Its catalogue perk: ten percent more health.
            float standard = GameManager.Instance.playerList.Values.First(p => p.IsAI).playerHealth.maxHealth;
            Assert.Equal(standard * 1.1f, Local.playerHealth.maxHealth, 2);
            Assert.Equal(100f, Local.playerHealth.Health, 2);
        }
    }
}
