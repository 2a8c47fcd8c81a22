using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// A launcher weapon that can also fire its projectile from a given pose, as a shot received
    /// from the network is replayed.
    /// </summary>
    public interface IWeaponFunctionsExtended : IWeaponFunctions
    {
        void fire(Vector3 position, Quaternion rotation);
    }
}
