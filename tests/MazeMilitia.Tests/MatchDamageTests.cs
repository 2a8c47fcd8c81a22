using System.Linq;
using Ixnenor.MazeMilitia.Gameplaycode;
using torrelio.ui.mazemilitia;
using UnityEngine;
using Xunit;

namespace MazeMilitia.Tests
{
    /// Damage to the local player in the battle the menu offers (the tutorial), dealt through the game's own damage
    /// entry point as a bot's shot deals it (the tutorial's bots never shoot); the player's death and respawn.
    public class MatchDamageTests
    {
        static GameRun StartBattle(bool proPack = false)
        {
            var game = new GameRun();
            game.Run("wait 2", "press SelectLanguageBox.OnOkButtonClicked", "wait 6");
            // A player who bought the pro pack.
            DataManager.Instance.Gamedata.playerProfile.hasPropackPurchased = proPack;
            game.Run("click BattleButton", "wait 20");
            return game;
        }

        static PlayerManager Local { get { return GameManager.Instance.LocalPlayer; } }
        static PlayerManager Bot { get { return GameManager.Instance.playerList.Values.First(p => p.IsAI); } }

        /// A bot's shot of the given damage hits the local player's body or head, as raycastfire sends it.
        static void BotShoots(float damage, bool head = false)
        {
            Local.Damage(new DamageParameters
            {
                damage = damage, damageType = DamageParameters.DamageType.projectile, originalSource = Bot.transform,
                sourceId = Bot.weaponManager.currentWeapon.weaponId, detectedAccessoryNo = head ? (int)DetectedAccessory.Head : 0
            });
        }

        [Fact]
        public void HitsHurtTheHeadMoreAndAMedkitHealsOnceASpawn()
        {
            var game = StartBattle();
            BotShoots(100);
            Assert.Equal(95f, Local.playerHealth.Health, 2);
            // A headshot does one and a half times the damage.
            BotShoots(100, head: true);
            Assert.Equal(87.5f, Local.playerHealth.Health, 2);
            BotShoots(100, head: true);
            BotShoots(100, head: true);

            game.Run("click MedkitButton", "wait 1");
            Assert.Equal(100f, Local.playerHealth.Health, 2);
            Assert.Equal(4, DataManager.Instance.Gamedata.MedKit);
            BotShoots(400, head: true);
            float hurt = Local.playerHealth.Health;
            Assert.True(hurt < 75f);
            // One medkit a spawn.
            game.Run("click MedkitButton", "wait 1");
            Assert.Equal(hurt, Local.playerHealth.Health);
            Assert.Equal(4, DataManager.Instance.Gamedata.MedKit);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void ArmourTakesHitsAndTheDeadPlayerRespawnsShieldedAndPicksUpItsDroppedGun()
        {
            var game = StartBattle(proPack: true);
            // With the pro pack the armour takes the hit and the health 40% of it.
            BotShoots(100);
            Assert.Equal(90f, Local.playerHealth.KevlarHealth, 2);
            Assert.Equal(98f, Local.playerHealth.Health, 2);

            while (Local.IsAlive()) BotShoots(400, head: true);
            // The headshots went past the armour.
            Assert.Equal(90f, Local.playerHealth.KevlarHealth, 2);
            string dead = game.Run("wait 4", "screen");
            Assert.Contains("panel RespawningUIPanel at Canvas/respawningUiPanel", dead);
            Assert.Contains("inGameRespawn/killerName: Bot", dead);
            Assert.Contains("respawningUiPanel/respawnCountDownText: 5", dead);
            Assert.Contains("panel WeaponForPickUp at SpawnPool/P26", dead);

            game.Run("wait 5");
            Assert.True(Local.IsAlive());
            Assert.Equal(100f, Local.playerHealth.Health);
            Assert.DoesNotContain("respawningUiPanel", game.Run("screen"));
            // The spawn shield, then hits hurt again.
            BotShoots(100);
            Assert.Equal(100f, Local.playerHealth.Health);
            game.Run("wait 4");
            BotShoots(100);
            Assert.Equal(98f, Local.playerHealth.Health, 2);

            // The player steps off its dropped gun and back onto it, and takes it.
            var joystick = MainMenuManager.Instance.inGamePlayui.movementJoystick;
            string prompt = game.Run("axis " + joystick.VerticalAxisName + " 1", "wait 0.5", "axis " + joystick.VerticalAxisName + " -1", "wait 0.5",
                "axis " + joystick.VerticalAxisName + " 0", "wait 0.1", "screen");
            Assert.Contains("inGamePlayui/deadPlayerNameText: " + Local.playerId.PlayerName, prompt);
            game.Run("press InGamePlayUi.PickupGun", "wait 1");
            Assert.Empty(Object.FindObjectsOfType<WeaponForPickUp>());
            Assert.Equal("P26", Local.weaponManager.currentWeaponName);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
