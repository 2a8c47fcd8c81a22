using System.Collections.Generic;
using UnityEngine;

namespace torrelio.ui.mazemilitia
{
    /// <summary>
    /// The outfit item catalogue asset, loaded from Resources by the name
    /// "PlayerCustomizableItemsHolder". If that fails an empty instance is used, so every lookup
    /// returns null.
    /// </summary>
    public class PlayerCustomizableItemsHolder : ScriptableObject
    {
        private static PlayerCustomizableItemsHolder instance;

        public List<PlayerCustomizableItem> playerCustomizableItemList = new List<PlayerCustomizableItem>();

        public static PlayerCustomizableItemsHolder Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = Resources.Load<PlayerCustomizableItemsHolder>("PlayerCustomizableItemsHolder");
                    if (instance == null)
                    {
                        instance = CreateInstance<PlayerCustomizableItemsHolder>();
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Null when no item has that id.
        /// </summary>
        public PlayerCustomizableItem GetCustomizableItemDataOf(byte itemId)
        {
            for (int i = 0; i < playerCustomizableItemList.Count; i++)
            {
                if (playerCustomizableItemList[i].itemId == itemId)
                {
                    return playerCustomizableItemList[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Null when no item has that name.
        /// </summary>
        public PlayerCustomizableItem GetCustomizableItemDataOf(string itemName)
        {
            for (int i = 0; i < playerCustomizableItemList.Count; i++)
            {
                if (playerCustomizableItemList[i].name == itemName)
                {
                    return playerCustomizableItemList[i];
                }
            }

            return null;
        }
    }
}
