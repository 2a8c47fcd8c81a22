// The match scenes the game loads offline (the tutorial battle) and the prefabs a match takes from Resources: the
// player prefab PrefabManager rewires for offline, AI, online and LAN play, its guns' models and pickups, and the
// mazes by name. Only what the jobs need of what the scenes' and prefabs' author set in the editor.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using torrelio.ui.mazemilitia;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace MazeMilitia.Host
{
    public static partial class Scenes
    {
        /// The scripts every match scene starts with, the maze's own added by the caller; the menu's managers (save,
        /// audio, PrefabManager, the HUD) stay loaded in the Mainmenu scene under it.
        internal static readonly Type[] MatchRoots =
        {
            typeof(GameManager), typeof(GameModeManager), typeof(MazeManager), typeof(CameraManager), typeof(GunPrefabManager),
            typeof(GunPickupManager), typeof(PathologicalGames.SpawnPool)
        };

        /// A match scene: the common scripts, the scene's own, and its Setup after the common editor values.
        internal static SceneDefinition MatchScene(Action<SceneBuilder> setup, params Type[] own)
        {
            var roots = new Type[MatchRoots.Length + own.Length];
            MatchRoots.CopyTo(roots, 0);
            own.CopyTo(roots, MatchRoots.Length);
            return new SceneDefinition(roots)
            {
                Setup = b =>
                {
                    b.Get<PathologicalGames.SpawnPool>().poolName = "Bullet";
                    setup?.Invoke(b);
                    MatchHud(b);
                }
            };
        }

        static partial void MatchScenes()
        {
            // The tutorial battle: its maze is built into the scene, with three spawn points (the player's and the two
            // targets') and the gate.
            Add("TutorialScene", MatchScene(b =>
            {
                MazeLayout(b.Get<Maze>(), "TutorialMaze", 3);
            }, typeof(Maze), typeof(TutorialManager), typeof(TutorialGamePlay)));

            Resources.Prefabs["PlayerPrefab"] = new SceneDefinition(typeof(PlayerManager), typeof(PlayerHealth), typeof(PlayerId),
                typeof(PropackEffector), typeof(PlayerConfig), typeof(GamePlayEventSync), typeof(EventRegister), typeof(TransformSync),
                typeof(PlayerInjector), typeof(PlayerAnimationController), typeof(PlayerBoneColliderManager), typeof(PlayerHighlighter),
                typeof(PlayerViewManager), typeof(RagdollController), typeof(LaserBeam), typeof(playercontroller), typeof(WeaponManager),
                typeof(weaponselector), typeof(WeaponsInputTrigger), typeof(CapsuleCollider), typeof(CharacterController), typeof(PlayerRotation))
            {
                // The look's pitch turns with the player's camera pivot.
                ActiveTypes = new[] { typeof(PlayerVerticalRotation) },
                Setup = PlayerPrefab
            };
            // Each gun the player holds: its model (GunPrefabInstantiator) and the pickup it drops (GunPickupManager).
            foreach (string gun in EquippableGuns().Select(w => w.name))
            {
                bool magazine = !gun.EndsWith("357Magnum");
                Resources.Prefabs[gun + "Prefab"] = new SceneDefinition(typeof(GunData), typeof(Animation))
                {
                    Setup = b => GunModel(b, magazine)
                };
                // The pickup's sphere is a trigger a player walks into.
                Resources.Prefabs["Guns/" + gun] = new SceneDefinition(typeof(WeaponForPickUp), typeof(SphereCollider))
                {
                    Setup = b => { var sphere = b.Get<SphereCollider>(); sphere.isTrigger = true; sphere.radius = 1; }
                };
            }
            // The frag grenade a gun's thrower lobs from the "Bullet" pool, and the blast it (or a C4) sets off.
            Resources.Prefabs["Weapons/Explosion"] = new SceneDefinition(typeof(explosionForce));
            RemoteBombPrefab();
            Resources.Prefabs["Weapons/FragGrenade"] = new SceneDefinition(typeof(rocket), typeof(Rigidbody), typeof(SphereCollider))
            {
                Setup = b =>
                {
                    var grenade = b.Get<rocket>();
                    grenade.myRigidbody = b.Get<Rigidbody>();
                    grenade.speed = 0; grenade.waitTime = 3;
                    b.Get<SphereCollider>().radius = 0.1f;
                    grenade.explosion = Resources.Load<GameObject>("Weapons/Explosion");
                }
            };
        }

        /// A maze's spawn points, one metre above the floor and eight apart along its length, its gate at the far end, and
        /// its floor.
        static void MazeLayout(Maze maze, string name, int spawnPoints)
        {
            maze.mazeName = name;
            maze.spawnPointsParent = EditorValues.Child(maze.gameObject, "SpawnPoints").transform;
            for (int i = 0; i < spawnPoints; i++)
            {
                EditorValues.Child(maze.spawnPointsParent.gameObject, "SpawnPoint" + (i + 1)).transform.localPosition = new Vector3(0, 0, i * 8);
            }
            // The gate's trigger, tagged "Gate", wins the round for the player who walks into it once allowed.
            GameObject gate = EditorValues.Child(maze.gameObject, "Gate", typeof(GateController), typeof(BoxCollider));
            gate.tag = "Gate";
            var way = gate.GetComponent<BoxCollider>();
            way.isTrigger = true; way.center = new Vector3(0, 1, 0); way.size = new Vector3(4, 2, 1);
            gate.GetComponent<GateController>().door = EditorValues.Child(gate, "Door");
            maze.gate = gate.transform;
            maze.gate.localPosition = new Vector3(0, 0, spawnPoints * 8 + 8);
            // The ground a thrown grenade lands on.
            var floor = EditorValues.Child(maze.gameObject, "Floor", typeof(BoxCollider)).GetComponent<BoxCollider>();
            floor.center = new Vector3(0, -0.5f, 0); floor.size = new Vector3(200, 1, 200);
        }

        /// What the player prefab's author set: the body and head colliders, and a revolver in hand (clip 6, 4 in
        /// reserve, 400 damage a shot) whose gun model GunPrefabInstantiator takes from Resources.
        static void PlayerPrefab(SceneBuilder b)
        {
            var player = b.Get<PlayerManager>();
            var weaponManager = b.Get<WeaponManager>();
            UnityEngine.Object.DestroyImmediate(weaponManager.currentWeapon.gameObject);
            weaponManager.currentWeapon = null;
            var body = b.Get<CapsuleCollider>();
            body.center = new Vector3(0, 1, 0); body.height = 2; body.radius = 0.5f;
            // The laser aims through the first-person camera, which the other players' copies turn off, at the crosshair
            // in the screen's middle (on an overlay canvas), and finds players and walls within a gun's reach. The
            // body's mesh tells the local player when it comes into view.
            var laser = b.Get<LaserBeam>();
            UnityEngine.Object.DestroyImmediate(player.fpsCamera.myCamera.gameObject);
            player.fpsCamera.myCamera = laser.raycastCamera;
            laser.crossHairRectTransform.gameObject.AddComponent<Canvas>();
            laser.range = 100; laser.maskForOpponentDetectingRaycast = LayerMask.GetMask("Default", "Body");
            EditorValues.Child(player.gameObject, "Body", typeof(SkinnedMeshRenderer), typeof(PlayerVisibilityNotifier)).transform.localPosition = body.center;
            // The joystick walks the player's own character controller.
            var walker = b.Get<playercontroller>();
            UnityEngine.Object.DestroyImmediate(walker.controller.gameObject);
            walker.controller = b.Get<CharacterController>();
            walker.controller.center = body.center; walker.controller.height = body.height; walker.controller.radius = body.radius;
            var head = new GameObject("Head", typeof(SphereCollider), typeof(Rigidbody)) { tag = "Head" };
            head.transform.SetParent(player.transform, false);
            head.transform.localPosition = new Vector3(0, 1.8f, 0);
            head.GetComponent<SphereCollider>().radius = 0.2f;
            // The head's body goes with the animated character: the ragdoll's own body is the hips'.
            head.GetComponent<Rigidbody>().isKinematic = true;
            b.Get<PlayerBoneColliderManager>().boneColliders.Add(head.GetComponent<SphereCollider>());
            // The outfits the model carries, shown when worn: a new player's and the one with a perk.
            var config = b.Get<PlayerConfig>();
            foreach (var (id, outfit) in new[] { (5, "StandardOutfit"), (1, "MilitiaPrivate") })
            {
                var renderer = EditorValues.Child(player.gameObject, outfit, typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>();
                renderer.gameObject.SetActive(false);
                config.bodyItems.Add(new PlayerItem { itemId = id, item = renderer });
            }
            b.Get<RagdollController>().bodies.Add(EditorValues.Child(player.gameObject, "Hips", typeof(Rigidbody)).GetComponent<Rigidbody>());
            // A hit's arrow on the HUD, pointing to the shooter: the pool copies the hidden pivot, its child the picture.
            GameObject arrow = player.playerUiManager.damageHud.referenceImage;
            EditorValues.Child(arrow, "Arrow", typeof(UnityEngine.UI.Image));
            arrow.SetActive(false);
            // The weapon detector: a trigger round the player that finds the guns dropped on the floor.
            PlayerCollisionResponse detector = b.Get<PlayerInjector>().playerCollisionResponse;
            detector.transform.SetParent(player.transform, false);
            detector.gameObject.SetActive(true);
            var reach = detector.gameObject.AddComponent<SphereCollider>();
            reach.isTrigger = true; reach.center = body.center; reach.radius = 0.5f;
            player.playerCollisionResponse = detector;

            // Every gun the catalogue lets a player equip: the revolvers as the 357 Magnum, any other primary as the P26 a
            // new player starts with (clip 30, 120 in reserve), any other secondary as the Glock 19 (clip 15, 85 in reserve).
            var firers = new List<raycastfire>();
            foreach (WeaponUpgradeData data in EquippableGuns())
            {
                bool primary = data.weaponCategory == WeaponCategory.Primary;
                WeaponCommonProperties held;
                if (data.name.EndsWith("357Magnum")) held = Revolver(b, data);
                else
                {
                    var gun = Gun<machinegunThirdPerson>(b, data.name, data.weaponId, new Vector3(0, 0.6f, 0));
                    gun.weaponfirer = gun.GetComponent<raycastfire>();
                    gun.clipSize = gun.currentammo = primary ? 30 : 15; gun.ammo = primary ? 120 : 85;
                    gun.range = primary ? 100 : 60; gun.damage = primary ? 100 : 150;
                    gun.recoilCamera = gun.muzzle = gun.shellPos = gun.transform;
                    gun.shell = Shell(gun.gameObject);
                    gun.gunClipTransform = EditorValues.Child(gun.gameObject, "HandClip").transform;
                    gun.inventory = b.Get<weaponselector>(); gun.playercontrol = b.Get<playercontroller>();
                    gun.thirdPersonAnimationController = b.Get<ThirdPersonAnimationController>();
                    gun.fireAnim = new AnimationClip { name = "fire" };
                    gun.reloadAnim = new AnimationClip { name = "reload" };
                    gun.reload2Anim = new AnimationClip { name = "reload2" };
                    gun.grenadethrower = GrenadeThrower(gun.gameObject);
                    held = gun.GetComponent<WeaponCommonProperties>();
                }
                firers.Add(held.GetComponent<raycastfire>());
            }
            b.Get<PlayerInjector>().raycastfirer = firers.ToArray();
            RemoteC4(b);
        }

        /// A revolver (clip 6, 4 in reserve, 400 damage a shot).
        static WeaponCommonProperties Revolver(SceneBuilder b, WeaponUpgradeData data)
        {
            var revolver = Gun<revolverThirdPerson>(b, data.name, data.weaponId, new Vector3(0, 0.6f, 0));
            revolver.weaponfirer = revolver.GetComponent<raycastfire>();
            revolver.recoilCamera = revolver.muzzle = revolver.shellPos = revolver.transform;
            revolver.shell = Shell(revolver.gameObject);
            revolver.inventory = b.Get<weaponselector>();
            revolver.playercontrol = b.Get<playercontroller>();
            revolver.thirdPersonAnimationController = b.Get<ThirdPersonAnimationController>();
            revolver.clipSize = 6; revolver.currentammo = 6; revolver.ammo = 4; revolver.range = 100; revolver.damage = 400;
            revolver.fireAnim = new AnimationClip { name = "fire" };
            revolver.toreloadAnim = new AnimationClip { name = "toreload" };
            revolver.reloadonceAnim = new AnimationClip { name = "reloadonce" };
            revolver.reloadlastAnim = new AnimationClip { name = "reloadlast" };
            revolver.readyAnim = new AnimationClip { name = "ready" };
            revolver.hideAnim = new AnimationClip { name = "hide" };
            revolver.grenadethrower = GrenadeThrower(revolver.gameObject);
            return revolver.GetComponent<WeaponCommonProperties>();
        }

        /// The primary and secondary guns of the weapon catalogue.
        static IEnumerable<WeaponUpgradeData> EquippableGuns()
        {
            return Resources.Load<WeaponUpgradeDataHolder>("WeaponUpgradeDataHolder").weaponUpgradeDataList
                .Where(w => w.weaponCategory == WeaponCategory.Primary || w.weaponCategory == WeaponCategory.Secondary);
        }

        /// A gun the player holds: a hidden child with its common properties, its script, its ray and its model.
        static T Gun<T>(SceneBuilder b, string name, int id, Vector3 position) where T : Component
        {
            var player = b.Get<PlayerManager>();
            var weapon = new GameObject(name);
            weapon.SetActive(false);
            weapon.transform.SetParent(player.transform, false);
            weapon.transform.localPosition = position;
            var common = weapon.AddComponent<WeaponCommonProperties>();
            common.weaponName = name; common.weaponId = (byte)id; common.weaponType = WeaponType.Range;
            // The model comes in before the gun script wakes, which takes its parts.
            var model = weapon.AddComponent<GunPrefabInstantiator>();
            model.characterType = CharacterType.ThirdPerson; model.parent = player.transform; model.weaponCommonProperties = common;
            var script = weapon.AddComponent<T>();
            weapon.AddComponent<raycastfire>();
            weapon.AddComponent<camerarotate>();
            return script;
        }

        /// A gun model's parts as its weapon script takes them: the animation; for a gun with a magazine, the clip in
        /// the gun, the eight bullets and the magazine the hand takes out.
        static void GunModel(SceneBuilder b, bool magazine)
        {
            var data = b.Get<GunData>();
            data.gunReferences.Add(b.Get<Animation>());
            if (!magazine) return;
            data.gunReferences.Add(EditorValues.Child(data.gameObject, "Clip").transform);
            for (int i = 1; i <= 8; i++) data.gunReferences.Add(EditorValues.Child(data.gameObject, "Bullet" + i).transform);
            data.gunReferences.Add(EditorValues.Child(data.gameObject, "Magazine").transform);
        }

        /// The hand that throws a frag grenade from in front of the gun; shown only while it throws.
        static throwgrenade GrenadeThrower(GameObject weapon)
        {
            var hand = new GameObject("GrenadeThrower");
            hand.SetActive(false);
            hand.transform.SetParent(weapon.transform, false);
            hand.transform.localPosition = new Vector3(0, 0.4f, 1.2f);
            var thrower = hand.AddComponent<throwgrenade>();
            thrower.grenade = Resources.Load<GameObject>("Weapons/FragGrenade").transform;
            return thrower;
        }

        static GameObject Shell(GameObject weapon)
        {
            var shell = new GameObject("Shell");
            shell.SetActive(false);
            shell.transform.SetParent(weapon.transform, false);
            return shell;
        }
    }
}
