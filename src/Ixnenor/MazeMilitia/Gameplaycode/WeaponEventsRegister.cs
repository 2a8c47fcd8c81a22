using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Base of the components that tie one weapon to player and round events. It finds the
    /// weapon's shared properties, on its own object or above it, in Awake.
    /// </summary>
    public class WeaponEventsRegister : MonoBehaviour
    {
        public WeaponCommonProperties weaponCommonProperties;

        public virtual void Awake()
        {
            if (weaponCommonProperties == null)
            {
                weaponCommonProperties = GetComponent<WeaponCommonProperties>();
            }
            if (weaponCommonProperties == null)
            {
                weaponCommonProperties = GetComponentInParent<WeaponCommonProperties>();
            }
        }
    }
}
