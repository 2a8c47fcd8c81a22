using System.Collections.Generic;
using UnityEngine;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia
{
    /// <summary>
    /// The player model shown in the menu. It wears the saved outfit: each item on the model shows
    /// while it is equipped in the save and takes the equipped texture.
    /// </summary>
    public class PlayerBodyReference : MonoBehaviour
    {
        public List<PlayerItem> bodyItems = new List<PlayerItem>();

        private void Start()
        {
            GiveEquippedItems();
        }

        /// <summary>
        /// Shows the equipped items and hides the rest. As on the match model, texture 0 keeps the
        /// materials as they are, and a body item also retextures the skinned mesh on its first
        /// child with "asset_" plus the texture number.
        /// </summary>
        public void GiveEquippedItems()
        {
            List<PlayerItemData> playerItems = DataManager.Instance.Gamedata.UnlockedPlayerItems;
            byte equippedTexture = DataManager.Instance.Gamedata.EquippedTexture;
            PlayerItemData probe = new PlayerItemData();
            for (int i = 0; i < bodyItems.Count; i++)
            {
                PlayerItem playerItem = bodyItems[i];
                probe.itemId = (byte)playerItem.itemId;
                int index = playerItems.IndexOf(probe);
                bool equipped = index != -1 && playerItems[index].isEquipped;
                playerItem.item.gameObject.SetActive(equipped);

                if (!equipped || equippedTexture == 0 || string.IsNullOrEmpty(playerItem.texturePrefix) || !PlayerTextureManager.Instance)
                {
                    continue;
                }

                playerItem.item.sharedMaterial = PlayerTextureManager.Instance.LoadMaterialAtPath(playerItem.texturePrefix + equippedTexture);
                PlayerCustomizableItem itemData = PlayerCustomizableItemsHolder.Instance.GetCustomizableItemDataOf(probe.itemId);
                if (itemData != null && itemData.category == UpdateChecker.PlayerCustomizationCategory.Body && playerItem.item.transform.childCount > 0)
                {
                    playerItem.item.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().sharedMaterial =
                        PlayerTextureManager.Instance.LoadMaterialAtPath("asset_" + equippedTexture);
                }
            }
        }
    }
}
