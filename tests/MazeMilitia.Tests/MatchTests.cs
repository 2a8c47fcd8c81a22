using System.Linq;
using Ixnenor.MazeMilitia.Gameplaycode;
using torrelio.ui.mazemilitia;
using UnityEngine;
using Xunit;

namespace MazeMilitia.Tests
{
    /// The offline match the menu offers, the tutorial battle: the player and two AI targets in the tutorial maze.
    public class MatchTests
    {
        /// A new player takes the menu's battle overlay into the tutorial battle and waits until the local player is
        /// ready (its start-up takes about nine seconds), inside the first round's freeze time.
        static GameRun StartTutorial()
        {
            var game = new GameRun();
            game.Run("wait 2", "press SelectLanguageBox.OnOkButtonClicked", "wait 6");
            // The overlay's template still sits in the menu scene under the clone the menu opens (Host/Scenes.cs).
            MainMenuManager.Instance.battleTutorial.SetActive(false);
            Assert.Contains("clicked BattleButton", game.Run("click BattleButton"));
            game.Run("wait 12");
            return game;
        }

        static PlayerManager Local { get { return GameManager.Instance.LocalPlayer; } }

        static PlayerManager FirstTarget
        {
            get { return GameManager.Instance.playerList.Values.Where(p => p.IsAI).OrderBy(p => p.transform.position.z).First(); }
        }

        [Fact]
        public void TheBattleButtonStartsTheTutorialWithThePlayerAndTwoTargetsAtTheSpawnPoints()
        {
            var game = StartTutorial();
            string screen = game.Run("screen");
            Assert.Contains("panel TutorialGamePlay", screen);
            Assert.Contains("panel InGamePlayUi at Canvas/inGamePlayui", screen);
            Assert.DoesNotContain("panel LoadingPanel", screen);
            Assert.Contains("freezeTimeCountDownText: 00:0", screen);

            Assert.Equal(Vector3.zero, Local.transform.position);
            Assert.Equal(new[] { 8f, 16f }, GameManager.Instance.playerList.Values.Where(p => p.IsAI).Select(p => p.transform.position.z).OrderBy(z => z));
            Assert.Equal("P26", Local.weaponManager.currentWeaponName);
            Assert.Equal(1, TutorialManager.Instance.tutorialStepNumber);

            // After the freeze the round's five minutes run.
            game.Run("wait 5");
            int left = GameManager.Instance.secondsRemainingInRound;
            game.Run("wait 3");
            Assert.InRange(GameManager.Instance.secondsRemainingInRound, left - 4, left - 2);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void TheJoystickWalksAndTurnsThePlayerAndTheCameraButtonChangesTheView()
        {
            var game = StartTutorial();
            var joystick = MainMenuManager.Instance.inGamePlayui.movementJoystick;
            game.Run("axis " + joystick.VerticalAxisName + " 1", "wait 1", "axis " + joystick.VerticalAxisName + " 0", "wait 0.1");
            Assert.InRange(Local.transform.position.z, 4f, 7f);
            Assert.Equal(0f, Local.transform.position.x, 3);

            game.Run("axis CnHorizontal1 1", "wait 0.5", "axis CnHorizontal1 0", "wait 0.5");
            Assert.NotEqual(0f, Local.transform.rotation.eulerAngles.y, 1);

            CameraMode before = CameraManager.Instance.cameraMode;
            game.Run("press InGamePlayUi.OnChangeCameraViewButtonClicked", "wait 1");
            Assert.NotEqual(before, CameraManager.Instance.cameraMode);
        }

        [Fact]
        public void FiringSpendsRoundsHurtsTheTargetInFrontAndAReloadRefillsTheClip()
        {
            var game = StartTutorial();
            game.Run("wait 3");
            var gun = Local.weaponManager.currentWeapon;
            var target = FirstTarget;
            for (int i = 0; i < 10; i++) game.Run("press WeaponsInputTrigger.OnFirePressed", "wait 0.2");
            Assert.Equal(20, gun.CurrentAmmo);
            // The tutorial hands each spent round back to the reserve.
            Assert.Equal(130, gun.TotalAmmo);
            Assert.True(target.playerHealth.Health < 100f);

            string reload = game.Run("press WeaponsInputTrigger.OnReloadPressed", "wait 5", "screen");
            Assert.Equal(30, gun.CurrentAmmo);
            Assert.Equal(120, gun.TotalAmmo);
            Assert.Contains("currentGunAmmoText: 30/120", reload);

            for (int i = 0; i < 30 && target.IsAlive(); i++) game.Run("press WeaponsInputTrigger.OnFirePressed", "wait 0.2");
            Assert.False(target.IsAlive());
            Assert.Equal(3, TutorialManager.Instance.tutorialStepNumber);
            Assert.Contains("victimPlayerNameText: Bot", game.Run("screen"));
        }
    }
}
