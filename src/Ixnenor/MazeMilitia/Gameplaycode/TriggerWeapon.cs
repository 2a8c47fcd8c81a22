/*
 * Weapon pickup: when a collider tagged Player enters this trigger, it marks one weapon slot as
 * owned in the cached weaponselector, plays the switch sound and destroys its own GameObject.
 */
using UnityEngine;
using PathologicalGames;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class TriggerWeapon : MonoBehaviour
    {

        public int weaponNumber;
        private weaponselector inventory;
        public GameObject player;
        // Use this for initialization
        void Start()
        {
            if (player == null)
            {
                // This lookup is by object name, unlike the ammo pickup's lookup by component
                // type.
                player = GameObject.Find("playerController");
            }

            inventory = player.GetComponent<weaponselector>();
        }

        void OnTriggerEnter(Collider other)
        {
            if (other.tag == "Player")
            {

                // weaponNumber must be a valid index into HaveWeapons.
                inventory.HaveWeapons[weaponNumber] = true;
                inventory.playSwithSound();
                Destroy(this.gameObject);
            }

        }
    }
}
