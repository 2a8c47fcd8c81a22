using System.Linq;
using System.Reflection;
using Ixnenor.MazeMilitia.Gameplaycode;
using torrelio.ui.mazemilitia;
using UnityEngine;
using Xunit;

namespace MazeMilitia.Tests
{
    /// A LAN match on a maze: the maze's enemies (EnemyManager's pool at its waypoints), and the mission tasks the
    /// match counts for the local player.
    public class MatchBotsAndTasksTests
    {
        static MissionInPlay Current { get { return MissionsManager.Instance.currentMissionInPlay; } }

        static void HostAndPlay(GameRun game)
        {
            game.Run("press MainMenuManager.OnLANMultiplayerButtonPressed", "wait 4", "press LanCreateJoinPanel.OnHostButtonClicked",
                "press LanModeSelectPanel.OnGameModeButtonClicked DeathMatch", "click OneMaze", "press LanGameDataSetPanel.OnHostGameButtonClicked",
                "wait 3", "click readyButton", "wait 15");
        }

        [Fact]
        public void TheMazeSpawnsItsEnemiesAtWaypointsAndSendsANewOneForEachKilled()
        {
            // A fresh start of the app: no maze of an earlier run (in this test process) has closed EnemyManager's
            // singleton (Singleton<T> returns null for good once one is destroyed) or left its kill handler.
            typeof(Singleton<EnemyManager>).GetField("applicationIsQuitting", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            EnemyHealth.enemyKilled = null;
            var game = new GameRun();
            game.Run("wait 2", "press SelectLanguageBox.OnOkButtonClicked", "wait 6");
            HostAndPlay(game);

            Transform[] wayPoints = EnemyManager.Instance.wayPoints.Cast<Transform>().ToArray();
            EnemyHealth[] enemies = Object.FindObjectsOfType<EnemyHealth>();
            Assert.Equal(4, enemies.Length);
            Assert.All(enemies, e => Assert.Contains(wayPoints, w => w.position == e.transform.position));
            // With the enemies standing, walking into the gate wins nothing; back at the start.
            PlayerManager local = GameManager.Instance.LocalPlayer;
            game.Run("axis Vertical 1", "wait 7", "axis Vertical 0", "wait 0.1");
            Assert.True(local.transform.position.z > 40);
            Assert.False(local.HasWonRound());
            local.ResetPlayerPosition(0);

            // The enemy steps up three metres in front of the player, whose shot kills it: the kill is the player's.
            EnemyHealth shot = enemies[0];
            Transform player = GameManager.Instance.LocalPlayer.transform;
            shot.transform.position = player.position + player.forward * 3;
            string feed = game.Run("press WeaponsInputTrigger.OnFirePressed", "wait 1", "screen");

            Assert.False(shot.gameObject.activeSelf);
            Assert.Contains("KillFeed/Rows/DeadInformation001/victimPlayerNameText: " + shot.name, feed);
            Assert.Equal(1, DataManager.Instance.Gamedata.Kills);
            EnemyHealth[] after = Object.FindObjectsOfType<EnemyHealth>();
            Assert.Equal(4, after.Length);
            EnemyHealth sent = after.Single(e => !enemies.Contains(e));
            Assert.Contains(wayPoints, w => w.position == sent.transform.position);
            Assert.Equal(Vector3.one, shot.transform.localScale);

            // An enemy at the player's side strikes until the player dies, and the respawn screen opens.
            after[0].transform.position = player.position + player.right * 1.5f;
            string dead = game.Run("wait 25", "screen");
            Assert.Contains("panel RespawningUIPanel", dead);
            Assert.Empty(EngineLoop.Exceptions);
        }

        /// Mission 2 with all its tasks done but the last, 100 XP: the LAN round's XP, granted as the scoreboard
        /// opens, completes the task and the mission, and both are saved.
        [Fact]
        public void TheRoundsClaimedXpCompletesTheXpTaskAndTheMission()
        {
            // A player past the tutorial, in the menu with today's gift calendar closed.
            var game = new GameRun();
            PlayerPrefs.SetInt("Tutorial", 1);
            PlayerPrefs.SetInt("NewTutorial", 2);
            game.Run("wait 2", "press SelectLanguageBox.OnOkButtonClicked", "wait 6", "press DailyGiftController.OnCloseButtonClicked", "wait 1");
            GameData data = DataManager.Instance.Gamedata;
            data.CompletedMissions.Add(1, 2);
            Current.isCompleted = true;
            MissionsManager.Instance.LoadNextMission();
            Assert.Equal(2, Current.missionId);
            MissionTaskInPlay xpTask = Current.missionTasks.Last();
            Assert.Equal(MissionParamEnum.gainExp, xpTask.param);
            foreach (MissionTaskInPlay task in Current.missionTasks.Where(t => t != xpTask)) task.isCompleted = true;

            HostAndPlay(game);
            string board = game.Run("wait " + (GameManager.Instance.secondsRemainingInRound + 5), "screen");
            Assert.Contains("panel ScoreboardPanel", board);
            Assert.True(xpTask.isCompleted);
            Assert.True(xpTask.currentValue >= 100);
            Assert.True(Current.isCompleted);
            Assert.True(data.CompletedMissions.Contains(2));
            MissionInPlay saved = DataManager.Instance.LoadData<MissionInPlay>("currentMission", true);
            Assert.True(saved.isCompleted);
            Assert.True(saved.missionTasks.Last().isCompleted);
        }
    }
}
