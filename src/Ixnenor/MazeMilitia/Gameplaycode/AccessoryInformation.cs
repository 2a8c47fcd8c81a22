using System;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Tells what part of a character a collider is, from its tag, and whether a hit on it hurts.
    /// </summary>
    public static class AccessoryInformation
    {
        /// <summary>
        /// The DetectedAccessory number for a collider tag, e.g. "Head" gives 3. A tag that names
        /// no part (such as "Untagged" or "Player") gives None.
        /// </summary>
        public static int GetAccesoryNo(string colliderTag)
        {
            DetectedAccessory accessory;
            if (!string.IsNullOrEmpty(colliderTag) &&
                Enum.TryParse(colliderTag, false, out accessory) &&
                Enum.IsDefined(typeof(DetectedAccessory), accessory))
            {
                return (int)accessory;
            }
            return (int)DetectedAccessory.None;
        }

        /// <summary>
        /// Worn gear stops the hit; every other part takes the damage.
        /// </summary>
        public static bool IsDamageApplicable(int accessoryNo)
        {
            return accessoryNo != (int)DetectedAccessory.Accessory;
        }
    }
}
