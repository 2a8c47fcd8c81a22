/*
 * Two tests each take a GameRun past the language prompt into a match, then check the screen dump
 * and live game objects. The first enters the tutorial battle, places a remote C4 and detonates it
 * beside its owner. The second enters quick play and fires the current gun until clip and reserve
 * are both empty, then fires once more. Both end by requiring that EngineLoop recorded no
 * exceptions.
 */
using System.Linq;
using Ixnenor.MazeMilitia.Gameplaycode;
using UnityEngine;
using Xunit;

namespace MazeMilitia.Tests
{
    /// The remote C4 of the tutorial battle, and a gun fired dry where no shot is refunded (online play).
    public class MatchExplosivesTests
    {
        static PlayerManager Local { get { return GameManager.Instance.LocalPlayer; } }

        [Fact]
        public void TheC4ButtonPutsABombDownAndTheDetonatorBlowsItUp()
        {
            var game = new GameRun();
            game.Run("wait 2", "press SelectLanguageBox.OnOkButtonClicked", "wait 6", "click BattleButton", "wait 20");
            Assert.Contains("RemoteC4Button/remoterText: 3", game.Run("screen"));

            string placed = game.Run("click RemoteC4Button", "wait 1", "screen");
            Assert.Contains("RemoteC4Button/remoterText: 2", placed);
            // Placing one bomb lowers the HUD counter and the saved "RemoteC4" entry together,
            // from 3 to 2.
            Assert.Equal(2, torrelio.ui.mazemilitia.DataManager.Instance.Gamedata.ammoCount["RemoteC4"]);
            Assert.Contains("panel remotebomb at SpawnPool/RemoteBomb", placed);
            // Single fails unless exactly one remotebomb is active in the hierarchy; inactive
            // instances are skipped.
            remotebomb bomb = Object.FindObjectsOfType<remotebomb>().Single(b => b.gameObject.activeInHierarchy);
            Assert.Same(Local.gameObject, bomb.owner);

            // The bomb lies at the player's feet: the blast hurts its owner.
            string blown = game.Run("click remoterFireButton", "wait 2", "screen");
            // The reference taken before the blast still resolves, but its object is now inactive.
            Assert.False(bomb.gameObject.activeInHierarchy);
            Assert.Contains("panel explosionForce at SpawnPool/Explosion", blown);
            Assert.True(Local.playerHealth.Health < 100f);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void AGunWithClipAndReserveSpentOnlineOnlyClicksDry()
        {
            var game = new GameRun();
            game.Run("wait 2", "press SelectLanguageBox.OnOkButtonClicked", "wait 6", "press MainMenuManager.OnQuickPlayButtonClicked", "wait 20");
            var gun = Local.weaponManager.currentWeapon;
            // The 200-press cap keeps a gun that never empties from hanging the test; the loop
            // stops once CurrentAmmo plus TotalAmmo reaches 0.
            for (int i = 0; i < 200 && gun.CurrentAmmo + gun.TotalAmmo > 0; i++) game.Run("press WeaponsInputTrigger.OnFirePressed", "wait 0.2");
            Assert.Contains("currentGunAmmoText: 0/0", game.Run("screen"));

            // One more press on the empty gun must play the dry-fire clip and leave the clip at 0.
            game.Run("press WeaponsInputTrigger.OnFirePressed", "wait 0.1");
            Assert.True(AudioController.IsPlaying("dryfire"));
            Assert.Equal(0, gun.CurrentAmmo);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
