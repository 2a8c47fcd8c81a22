using System.Linq;
using Ixnenor.MazeMilitia.Gameplaycode;
using torrelio.ui.mazemilitia;
using UnityEngine;
using Xunit;

namespace MazeMilitia.Tests
{
    /// The weapons a player holds in the tutorial battle besides the gun's fire and reload: aiming, the laser's auto
    /// fire and the frag grenade.
    public class MatchWeaponsTests
    {
        /// A new player starts the battle from the menu and waits out the freeze time with the HUD up.
        static GameRun StartBattle()
        {
            var game = new GameRun();
            game.Run("wait 2", "press SelectLanguageBox.OnOkButtonClicked", "wait 6", "click BattleButton", "wait 20");
            return game;
        }

        static PlayerManager Local { get { return GameManager.Instance.LocalPlayer; } }

        [Fact]
        public void TheAimButtonTakesTheAimThroughTheFirstPersonCameraAndAgainLowersIt()
        {
            var game = StartBattle();
            game.Run("press InGamePlayUi.OnChangeCameraViewButtonClicked", "wait 1");
            CameraMode chosen = CameraManager.Instance.cameraMode;
            Assert.NotEqual(CameraMode.FPS, chosen);

            Assert.Contains("clicked aimButton", game.Run("click aimButton", "wait 1"));
            Assert.Equal(CameraMode.FPS, CameraManager.Instance.cameraMode);
            game.Run("click aimButton", "wait 1");
            Assert.Equal(chosen, CameraManager.Instance.cameraMode);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void TheLaserFiresOnItsOwnWhileATargetIsInViewAndStopsWhenNoneIs()
        {
            var game = StartBattle();
            PlayerManager target = GameManager.Instance.playerList.Values.Where(p => p.IsAI).OrderBy(p => p.transform.position.z).First();
            // Turned away from the targets, no one is in view.
            game.Run("axis CnHorizontal1 1", "wait 1", "axis CnHorizontal1 0", "wait 0.5");
            Assert.False(Local.autoFireRequired);
            Assert.Equal(100f, target.playerHealth.Health);

            // Turned back, the targets come into view and the laser on the nearer one fires the gun.
            game.Run("axis CnHorizontal1 -1", "wait 1", "axis CnHorizontal1 0", "wait 3");
            Assert.Equal(2, Local.playersInMyView.Count);
            Assert.False(target.IsAlive());
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void TheGrenadeButtonThrowsAGrenadeAndCountsItOff()
        {
            var game = StartBattle();
            var inventory = Local.GetComponent<weaponselector>();
            Assert.Equal(5, inventory.grenade);
            Assert.Contains("fragGranadeText: 5", game.Run("screen"));

            string screen = game.Run("click FragGrenadeButton", "wait 0.2", "screen");
            Assert.Equal(4, inventory.grenade);
            Assert.Contains("FragGrenadeButton/fragGranadeText: 4", screen);
            // The grenade flies from the player's hand, credited to its thrower.
            Assert.Contains(Object.FindObjectsOfType<rocket>(), g => g.owner == Local.gameObject && g.gameObject.activeInHierarchy);
            // It lands some metres ahead and explodes, hurting the first target within its radius.
            PlayerManager target = GameManager.Instance.playerList.Values.Where(p => p.IsAI).OrderBy(p => p.transform.position.z).First();
            game.Run("wait 1");
            Assert.Empty(Object.FindObjectsOfType<rocket>());
            Assert.True(target.playerHealth.Health < 100f);

            // The next throw counts down from there, on the button and in the save.
            Assert.Contains("FragGrenadeButton/fragGranadeText: 3", game.Run("click FragGrenadeButton", "wait 0.2", "screen"));
            Assert.Equal(3, DataManager.Instance.Gamedata.ammoCount["FragGrenade"]);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
