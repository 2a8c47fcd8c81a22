using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// One hit, as sent to PlayerManager.Damage. A struct, so each receiver works on its own copy
    /// (PlayerDamageHandler scales the damage before PlayerHealth stores it) and a player that was
    /// never hit still reads a valid value: no source, so the player is its own last shooter.
    /// </summary>
    public struct DamageParameters
    {
        /// <summary>
        /// What dealt the damage. khudkushi ("suicide") credits the player with their own death.
        /// </summary>
        public enum DamageType
        {
            projectile,
            explosion,
            melee,
            khudkushi
        }

        public float damage;
        public DamageType damageType;

        /// <summary>
        /// The weapon id of the weapon that dealt the damage.
        /// </summary>
        public int sourceId;

        /// <summary>
        /// The shooter, whose object is credited with the kill.
        /// </summary>
        public Transform originalSource;

        /// <summary>
        /// The part of the body that was hit, a DetectedAccessory value; Head (3) makes a
        /// headshot.
        /// </summary>
        public int detectedAccessoryNo;
    }
}
