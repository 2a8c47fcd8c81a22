using PathologicalGames;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Throws a grenade from this object, after the FPS kit's grenade thrower: the grenade is
    /// taken from the "Bullet" pool at this object's pose and thrown along its forward axis. A
    /// grenade that explodes through a rocket credits the thrower and the frag grenade's id.
    /// </summary>
    public class throwgrenade : MonoBehaviour
    {
        public Transform grenade;
        public float throwForce = 15f;

        public void throwstuff()
        {
            if (grenade == null)
            {
                return;
            }

            Transform myTransform = transform;
            Transform thrown = PoolManager.Pools["Bullet"].Spawn(grenade, myTransform.position, myTransform.rotation);
            if (thrown == null)
            {
                return;
            }

            rocket explosive = thrown.GetComponent<rocket>();
            if (explosive != null)
            {
                explosive.owner = myTransform.root.gameObject;
                explosive.sourceWeaponId = GetFragGrenadeId();
            }

            Rigidbody body = thrown.GetComponent<Rigidbody>();
            if (body != null)
            {
                body.AddForce(myTransform.forward * throwForce, ForceMode.VelocityChange);
            }
        }

        /// <summary>
        /// The catalogue id PlayerDamageHandler compares a hit with to mark a grenade kill.
        /// </summary>
        private static byte GetFragGrenadeId()
        {
            torrelio.ui.mazemilitia.WeaponUpgradeData fragGrenade =
                torrelio.ui.mazemilitia.WeaponUpgradeDataHolder.Instance.GetWeaponUpgradeDataOf(LocalizationKey.FragGrenade);
            return fragGrenade != null ? fragGrenade.weaponId : (byte)0;
        }
    }
}
