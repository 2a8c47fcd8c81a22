/*
 * Builds an offline match by hand and tests the revolver's reload and dry fire, and the death
 * count of a killed player. The constructor resets the engine loop and registers one "Match" scene
 * of managers plus prefab definitions whose Setup callbacks wire the player and the gun. It then
 * loads that scene, instantiates the local player and a bot, and runs fifteen seconds. Shoot fires
 * one round a frame, Hit builds projectile damage tagged with the revolver's id, and Dispose
 * clears the static handlers the players left.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ixnenor.MazeMilitia.Gameplaycode;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using GameSave = torrelio.ui.mazemilitia.DataManager;

namespace MazeMilitia.Tests
{
    /// An offline match: the local player and a bot three metres in front of it, both made from the player prefab
    /// by PrefabManager and started until the first round's freeze time has passed.
    public class MatchClassesTests : IDisposable
    {
        /// <summary>
        /// Set in the constructor; xUnit builds a new instance for each test, so each test starts
        /// with fresh players.
        /// </summary>
        readonly PlayerManager local, bot;

        public MatchClassesTests()
        {
            EngineLoop.Reset();
            Application.DataFolder = Path.Combine(Path.GetTempPath(), "mm-test-" + Guid.NewGuid().ToString("N"));
            // Clearing the registries leaves "Match" as the only scene, so Load(0) loads it.
            SceneManager.Scenes.Clear();
            Resources.Prefabs.Clear();
            SceneManager.Scenes.Add(new KeyValuePair<string, SceneDefinition>("Match", new SceneDefinition(
                typeof(torrelio.ui.mazemilitia.AWSManager), typeof(GameSave), typeof(UpdateChecker), typeof(AudioManager),
                typeof(PrefabManager), typeof(GunPrefabManager), typeof(GameManager), typeof(GameModeManager),
                typeof(GunPickupManager), typeof(CameraManager), typeof(PathologicalGames.SpawnPool))
            {
                Setup = b => b.Get<PathologicalGames.SpawnPool>().poolName = "Bullet"
            }));
            Resources.Prefabs["PlayerPrefab"] = new SceneDefinition(typeof(PlayerManager), typeof(PlayerHealth), typeof(PlayerId),
                typeof(PropackEffector), typeof(PlayerConfig), typeof(GamePlayEventSync), typeof(EventRegister), typeof(TransformSync),
                typeof(PlayerInjector), typeof(PlayerAnimationController), typeof(PlayerBoneColliderManager), typeof(PlayerHighlighter),
                typeof(PlayerViewManager), typeof(RagdollController), typeof(LaserBeam), typeof(playercontroller), typeof(WeaponManager),
                typeof(weaponselector), typeof(WeaponsInputTrigger), typeof(CapsuleCollider))
            {
                Setup = BuildPlayer
            };
            Resources.Prefabs["357MagnumPrefab"] = new SceneDefinition(typeof(GunData), typeof(Animation))
            {
                Setup = b => b.Get<GunData>().gunReferences.Add(b.Get<Animation>())
            };
            // The pickup form of the same gun is found under its own Guns/ path.
            Resources.Prefabs["Guns/357Magnum"] = new SceneDefinition(typeof(WeaponForPickUp), typeof(SphereCollider));
            SceneManager.Load(0, LoadSceneMode.Single);
            // One frame lets the scene's components start before the remote data is read.
            EngineLoop.RunFrame();
            // The main menu's start-up reads the remote config defaults before any match.
            UpdateChecker.Instance.GetRemoteData();
            local = UnityEngine.Object.Instantiate(PrefabManager.Instance.GetOfflinePlayerPrefab(), Vector3.zero, Quaternion.identity);
            // The bot comes from the AI prefab and stands three metres along z from the local
            // player.
            bot = UnityEngine.Object.Instantiate(PrefabManager.Instance.GetAIPlayerPrefab(), new Vector3(0, 0, 3), Quaternion.identity);
            EngineLoop.RunSeconds(15);
        }

        /// EngineLoop.Reset runs no OnDestroy, so the players' handlers on the match's static events are dropped here.
        public void Dispose()
        {
            // Setting the events to null drops every handler at once, including those from this
            // test's players.
            GameManager.gameRestart = null;
            GameManager.cameraModeChanged = null;
        }

        /// What the prefab's author set: the body and head colliders, and a revolver in hand (clip 6, 4 in reserve,
        /// 400 damage a shot) whose gun model GunPrefabInstantiator takes from Resources.
        static void BuildPlayer(SceneBuilder b)
        {
            var player = b.Get<PlayerManager>();
            var weaponManager = b.Get<WeaponManager>();
            // The weapon the builder gave is destroyed and the reference cleared, leaving the
            // revolver built below.
            UnityEngine.Object.DestroyImmediate(weaponManager.currentWeapon.gameObject);
            weaponManager.currentWeapon = null;
            // This player carries no HUD.
            UnityEngine.Object.DestroyImmediate(player.playerUiManager.gameObject);
            player.playerUiManager = null;
            var body = b.Get<CapsuleCollider>();
            body.center = new Vector3(0, 1, 0); body.height = 2; body.radius = 0.5f;
            // Head collider of radius 0.2 at 1.8, near the top of the capsule, which reaches 2.
            var head = new GameObject("Head", typeof(SphereCollider), typeof(Rigidbody)) { tag = "Head" };
            head.transform.SetParent(player.transform, false);
            head.transform.localPosition = new Vector3(0, 1.8f, 0);
            head.GetComponent<SphereCollider>().radius = 0.2f;
            // The head is registered both as a bone collider and as a ragdoll body.
            b.Get<PlayerBoneColliderManager>().boneColliders.Add(head.GetComponent<SphereCollider>());
            b.Get<RagdollController>().bodies.Add(head.GetComponent<Rigidbody>());

            var weapon = new GameObject("357Magnum");
            weapon.SetActive(false);
            weapon.transform.SetParent(player.transform, false);
            weapon.transform.localPosition = new Vector3(0, 0.6f, 0);
            var common = weapon.AddComponent<WeaponCommonProperties>();
            // Weapon id 27 matches the sourceId that Hit puts into its damage.
            common.weaponName = "357Magnum"; common.weaponId = 27; common.weaponType = WeaponType.Range;
            var revolver = weapon.AddComponent<revolverThirdPerson>();
            var model = weapon.AddComponent<GunPrefabInstantiator>();
            model.characterType = CharacterType.ThirdPerson; model.parent = player.transform; model.weaponCommonProperties = common;
            revolver.weaponfirer = weapon.AddComponent<raycastfire>();
            weapon.AddComponent<camerarotate>();
            // Recoil, muzzle and shell position all use the weapon's own transform.
            revolver.recoilCamera = revolver.muzzle = revolver.shellPos = weapon.transform;
            revolver.shell = new GameObject("Shell");
            revolver.shell.SetActive(false);
            revolver.shell.transform.SetParent(weapon.transform, false);
            revolver.inventory = b.Get<weaponselector>();
            revolver.playercontrol = b.Get<playercontroller>();
            revolver.thirdPersonAnimationController = b.Get<ThirdPersonAnimationController>();
            // Six rounds in the clip and four in reserve give ten shots; the eleventh fires dry,
            // as the ammo test traces.
            revolver.clipSize = 6; revolver.currentammo = 6; revolver.ammo = 4; revolver.range = 100; revolver.damage = 400;
            revolver.fireAnim = new AnimationClip { name = "fire" };
            revolver.toreloadAnim = new AnimationClip { name = "toreload" };
            revolver.reloadonceAnim = new AnimationClip { name = "reloadonce" };
            revolver.reloadlastAnim = new AnimationClip { name = "reloadlast" };
            revolver.readyAnim = new AnimationClip { name = "ready" };
            revolver.hideAnim = new AnimationClip { name = "hide" };
            // The injector's firers are exactly the revolver's raycast firer.
            b.Get<PlayerInjector>().raycastfirer = new[] { revolver.weaponfirer };
        }

        void Shoot(int shots)
        {
            for (int i = 0; i < shots; i++)
            {
                local.inputTrigger.OnFirePressed();
                // One frame per shot lets each shot be handled before the next is pressed.
                EngineLoop.RunFrame();
            }
        }

        static DamageParameters Hit(PlayerManager from, float damage, DetectedAccessory part)
        {
            // The hit part is passed as the enum's integer value.
            return new DamageParameters { damage = damage, damageType = DamageParameters.DamageType.projectile, sourceId = 27,
                originalSource = from.transform, detectedAccessoryNo = (int)part };
        }

        /// The revolver's own reload, a round at a time from the reserve, and its dry fire once both are spent.
        [Fact]
        public void AnEmptyClipReloadsFromTheReserveAndThenFiresDry()
        {
            var weapon = local.weaponManager.currentWeapon;
            Shoot(6);
            Assert.Equal(0, weapon.CurrentAmmo);
            // Five seconds let the reload move all four reserve rounds into the clip, leaving the
            // reserve at zero.
            EngineLoop.RunSeconds(5);
            Assert.Equal(4, weapon.CurrentAmmo);
            Assert.Equal(0, weapon.TotalAmmo);

            Shoot(4);
            // The four reloaded rounds fire without dry fire; only the next shot, with nothing
            // left, plays it.
            Assert.False(AudioController.IsPlaying("dryfire"));
            Shoot(1);
            Assert.Equal(0, weapon.CurrentAmmo);
            Assert.Equal(0, weapon.TotalAmmo);
            Assert.True(AudioController.IsPlaying("dryfire"));
            Assert.Empty(EngineLoop.Exceptions);
        }

        /// Killed by another player outside the tutorial, the local player counts the death in its match and its save.
        [Fact]
        public void TheVictimOfAnotherPlayerIsCreditedWithTheDeath()
        {
            // 5000 damage from the bot to the body is enough to kill the local player outright.
            local.Damage(Hit(bot, 5000, DetectedAccessory.Body));
            Assert.False(local.IsAlive());
            Assert.Equal(1, local.playerMissionProgress.NoOfDeaths);
            // The death is counted both in the match's mission progress and in the saved game
            // data.
            Assert.Equal(1, GameSave.Instance.Gamedata.Deaths);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
