/*
 * Serializable data for the player's unlocked customizable items and textures, with a starting
 * state for a new container.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia
{
    [Serializable]
    public class PlayerItemData : IEquatable<PlayerItemData>
    {
        public byte itemId = 0;
        public bool isEquipped = false;

        /// <summary>
        /// Equality uses itemId only, so list lookups treat two records with the same id as the
        /// same item whatever their isEquipped flag.
        /// </summary>
        public bool Equals(PlayerItemData other)
        {
            // Return true if the fields match:
            return other != null && (other.itemId == itemId);
        }
    }

    [Serializable]
    public class PlayerItemDataContainer
    {
        public List<PlayerItemData> unlockedPlayerItems;
        public List<byte> unlockedTextures;
        public byte equippedTexture;

        /// <summary>
        /// A new container starts with items 5, 15 and 25 unlocked and equipped, and texture 1
        /// unlocked and equipped.
        /// </summary>
        public PlayerItemDataContainer()
        {
            //First Time Unlocked and Set Equipped
            unlockedPlayerItems = new List<PlayerItemData> {
                new PlayerItemData{itemId = 5, isEquipped = true},
                new PlayerItemData{itemId = 15, isEquipped = true},
                new PlayerItemData{itemId = 25, isEquipped = true},
            };

            unlockedTextures = new List<byte> {1};
            equippedTexture = 1;
        }
    }
}
