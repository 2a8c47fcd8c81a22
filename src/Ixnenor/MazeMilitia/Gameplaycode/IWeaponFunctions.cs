using System.Collections.Generic;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// What every weapon script offers to WeaponCommonProperties, which drives it: the inputs for
    /// this frame, whether this copy may act on them, the stats the shared properties push in, and
    /// the actions themselves.
    /// </summary>
    public interface IWeaponFunctions
    {
        /// <summary>
        /// One-frame inputs: a weapon clears them at the end of each Update it processes, so they
        /// must be set again every frame they are held.
        /// </summary>
        bool FireInput { get; set; }

        bool ReloadInput { get; set; }

        bool ThrowGrenadeInput { get; set; }

        bool AimInput { get; set; }

        /// <summary>
        /// Only a copy with authority reads its inputs, reloads by itself and spawns shells.
        /// </summary>
        bool HasAuthorityToUse { get; set; }

        void SetPlayerAuthorityStatus(bool isLocal);

        void InitializePlayerAuthority();

        void UpdateDamage(float damageReceived);

        void UpdateClipSize(int clipSizeReceived);

        void UpdateAmmoCount(int currentAmmo, int totalAmmo);

        /// <summary>
        /// The components of the gun model (GunData.gunReferences), in the order the weapon
        /// expects.
        /// </summary>
        void SetReferences(List<Component> references);

        void fire();

        void reload();

        /// <summary>
        /// Brings the weapon back to its ready state when it is shown again.
        /// </summary>
        void doNormal();

        /// <summary>
        /// Puts the weapon away before it is hidden.
        /// </summary>
        void doRetract();

        void ThrowGrenade();
    }
}
