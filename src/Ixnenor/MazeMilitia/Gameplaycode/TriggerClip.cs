/*
 * Ammo pickup: when a collider tagged Player enters this trigger, it adds ammo for one weapon slot
 * to the cached weaponselector, plays the switch sound and despawns itself back into the "Bullet"
 * pool instead of being destroyed.
 */
using UnityEngine;
using PathologicalGames;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class TriggerClip : MonoBehaviour
    {
        public int weaponNumber;
        public int ammo;
        private weaponselector inventory;
        public GameObject player;

        void Start()
        {
            if (player == null)
            {
                // Falls back to the first playercontroller in the scene; if none exists, reading
                // gameObject from the null result throws.
                player = FindObjectOfType<playercontroller>().gameObject;
            }

            inventory = player.GetComponent<weaponselector>();
        }

        void OnTriggerEnter(Collider other)
        {
            if (other.tag == "Player")
            {
                
                inventory.PickAmmo(weaponNumber, ammo);
                inventory.playSwithSound() ;
                PathologicalGames.PoolManager.Pools["Bullet"].Despawn(transform) ;  
            }
           
        }
    }
}
