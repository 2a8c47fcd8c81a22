// The remote C4 the player prefab's author set: the third-person remoter the player takes out from the explosives
// menu, which puts a bomb down where the player stands, and the bomb prefab it puts down, which blows up as the
// frag grenade does.
using UnityEngine;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace MazeMilitia.Host
{
    public static partial class Scenes
    {
        /// The bomb a remoter puts down from the "Bullet" pool: its blast and its mark on the minimap.
        static void RemoteBombPrefab()
        {
            Resources.Prefabs["Weapons/RemoteBomb"] = new SceneDefinition(typeof(remotebomb), typeof(bl_MiniMapItem))
            {
                Setup = b =>
                {
                    var bomb = b.Get<remotebomb>();
                    bomb.explosion = Resources.Load<GameObject>("Weapons/Explosion").transform;
                    bomb.miniMapItem = b.Get<bl_MiniMapItem>();
                }
            };
        }

        /// The remote C4 in the player's hands: a hidden child with its common properties, the third-person remoter
        /// and the register that ties it to the player.
        static void RemoteC4(SceneBuilder b)
        {
            var player = b.Get<PlayerManager>();
            var weapon = new GameObject("RemoteC4");
            weapon.SetActive(false);
            weapon.transform.SetParent(player.transform, false);
            var common = weapon.AddComponent<WeaponCommonProperties>();
            common.weaponName = "RemoteC4"; common.weaponId = 31; common.weaponType = WeaponType.Range;
            var remoter = weapon.AddComponent<remoterThirdPerson>();
            remoter.player = player;
            remoter.bomb = Resources.Load<GameObject>("Weapons/RemoteBomb").transform;
            var register = weapon.AddComponent<RemoterEventRegister>();
            register.player = player; register.remoterThirdPerson = remoter; register.isFPS = false;
        }
    }
}
