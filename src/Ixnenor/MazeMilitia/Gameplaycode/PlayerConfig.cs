/*
 * Keeps a player's cosmetic items and skin texture and shares them over the network through the
 * mediator. Awake loads the items placed on the prefab into a dictionary keyed by item id.
 * Initialize, for the local player or an AI, and ReceiveEquippedItems, for remote copies, both
 * pass a selection list to ChangeAccordingToItemsSelection. That method applies the selection only
 * once: it shows equipped items, destroys the rest, and after a delay merges the remaining skinned
 * meshes. SkinnedMeshCombined then attaches the merged mesh to the skeleton and the highlighter.
 */
using System.Collections.Generic;
using torrelio.ui.mazemilitia;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class PlayerConfig : MonoBehaviour, IPlayerConfigParticipant
    {
        public PlayerConfigMediator Mediator { get; set; }
        public PlayerManager player;

        /// <summary>
        /// Filled in Awake from bodyItems and keyed by item id cast to byte; SetAccessories removes
        /// entries for items that are not equipped, so after setup it holds only the items that
        /// stay shown.
        /// </summary>
        public Dictionary<byte, PlayerItem> items = new Dictionary<byte, PlayerItem>();
        public List<PlayerItem> bodyItems = new List<PlayerItem>();

        public PlayerItemsEffectManager itemsEffectManager;
        public SkinnedMeshCombiner meshcombiner;
        

        [SerializeField] private bool _isAi;

        public bool IsAI
        {
            get => _isAi;
            set => _isAi = value;
        }

        /// <summary>
        /// A texture value of 0 makes SetAccessories leave all materials unchanged.
        /// </summary>
        public byte currentlyEquippedTexture = 1;
        
        /// <summary>
        /// Set by the first ChangeAccordingToItemsSelection call, so any later selection is ignored
        /// for the life of this component.
        /// </summary>
        private bool _setOnce;
        private string _currentItems = string.Empty;

        #region Unity Callbacks
  
        private void Awake()
        {
            PlayerConfigMediator.CreateInstance(this);

            // Dictionary.Add throws on a repeated key, so two bodyItems that share an itemId stop
            // Awake here.
            for (var i = 0; i < bodyItems.Count; i++)
            {
                items.Add((byte)bodyItems[i].itemId, bodyItems[i]);
            }

            // bodyItems is emptied once copied, so items is the only collection the other methods
            // use.
            bodyItems.Clear();

            itemsEffectManager = new PlayerItemsEffectManager(this);
        }
        #endregion
     
        public bool IsLocalPlayer()
        {
            return Mediator.IsLocalPlayer();
        }
        
        public void Initialize()
        {
            if(IsLocalPlayer() || IsAI)
            {
                // The int overload of Random.Range excludes its upper bound, so an AI gets a
                // texture from 1 to 10.
                currentlyEquippedTexture = IsAI ? (byte)Random.Range(1 , 11) : DataManager.Instance.Gamedata.EquippedTexture;
                
                // AI players use the same unlocked item list as the local player's saved data.
                var playerItems = DataManager.Instance.Gamedata.UnlockedPlayerItems;
                ChangeAccordingToItemsSelection(playerItems);

                _currentItems = DataManager.Instance.Gamedata.GetEquipedPlayerItemsString();

                // Only the local player sends its selection; an AI applies it locally and sends
                // nothing.
                if(IsLocalPlayer())
                    SendEquippedItems(_currentItems);
            }
        }

        public void ReceivePlayerAvatarId(byte playerId)
        {
            
        }
  
        public void SendPlayerAvatarId(byte playerId)
        {
            Mediator.SendPlayerAvatarId(playerId);
        }
        
        
        
        public void SendEquippedItems(string pItems)
        {
            Mediator.SendEquippedItems(pItems);
        }

        public void ReceiveEquippedItems(string pItems)
        {
            if (!string.IsNullOrEmpty(pItems))
            {
                var playerItems = new List<PlayerItemData>();

                // Expected format is comma separated item ids, a colon, then the texture number;
                // for example "4,7,:2" equips items 4 and 7, skips the empty entry after the last
                // comma, and sets texture 2. byte.Parse throws on text that is not a number from 0
                // to 255.
                var items = pItems.Split(':');

                var bodyItems = items[0].Split(',');
                for (var j = 0; j < bodyItems.Length; j++)
                {
                    if (!string.IsNullOrEmpty(bodyItems[j]))
                    {
                        var playerItemData = new PlayerItemData
                        {
                            itemId = byte.Parse(bodyItems[j]), 
                            isEquipped = true
                        };

                        playerItems.Add(playerItemData);
                    }
                }
                
                // The texture is read before the selection is applied, so SetAccessories picks it
                // up for the new materials.
                currentlyEquippedTexture = byte.Parse(items[1]);


                // An empty id list leaves the avatar as it is, although the texture value above
                // has already changed.
                if (playerItems.Count > 0) ChangeAccordingToItemsSelection(playerItems);
            }
        }

        public void InitializeAgain()
        {
            if (IsLocalPlayer())
            {
                // Covers a resend that happens before Initialize has cached the equipped-items
                // string.
                if (string.IsNullOrEmpty(_currentItems))
                    _currentItems = DataManager.Instance.Gamedata.GetEquipedPlayerItemsString();
                

                SendEquippedItems(_currentItems);
            }
        }

        #region Change and Sync Avatar

        private void ChangeAccordingToItemsSelection(List<PlayerItemData> playerItems)
        {
            if (!_setOnce)
            {
                _setOnce = true;

                //Setting local Avatar Accessories
                SetAccessories(playerItems);

                //Setting items present on player
                if (IsLocalPlayer())
                {
                    itemsEffectManager.ConfigureItemsFunctions();
                }

                // The mesh merge is scheduled 0.5 seconds after items are shown or destroyed, and
                // it runs after SetAccessories has finished.
                this.InvokeAction(() =>
                {
                    meshcombiner.Combine(SkinnedMeshCombined);
                }, 0.5f);
            }
        }

        private void SkinnedMeshCombined(SkinnedMeshRenderer skinnedMesh)
        {
            // The merged mesh is rooted at the first bone collider, so the player's bone colliders
            // must exist by the time the combine callback runs.
            skinnedMesh.rootBone = player.playerBoneColliderManager.boneColliders[0].transform;
            skinnedMesh.updateWhenOffscreen = false;
            skinnedMesh.skinnedMotionVectors = false;
            
            player.playerHighlighter.skinnedMeshes.Add(skinnedMesh);
        }

        private void SetAccessories(List<PlayerItemData> playerItems)
        {
            if (playerItems != null)
            {
                // The keys are copied into a list first because the loop removes entries from
                // items, and changing a dictionary while enumerating it throws.
                var allGotItems = new List<byte>(items.Keys);
                var playerItem = new PlayerItemData();
                var itemNo = -1;
                
                for (var i = 0; i < allGotItems.Count; i++)
                {
                    playerItem.itemId = allGotItems[i];
                    // IndexOf looks for an entry equal to a probe that has only itemId set; one
                    // probe object is reused for every key.
                    itemNo = playerItems.IndexOf(playerItem);
                    if (itemNo != -1 && playerItems[itemNo].isEquipped)
                    {
                        var item = items[allGotItems[i]];

                        item.item.gameObject.SetActive(true);
                        

                        if (currentlyEquippedTexture != 0)
                        {
                            if (!string.IsNullOrEmpty(item.texturePrefix))
                            {
                                // The material name is the item's prefix followed by the texture
                                // number, for example prefix P with texture 3 gives P3; it is
                                // loaded only when the current material name differs.
                                var mat = item.texturePrefix + currentlyEquippedTexture;
                                if (item.item.sharedMaterial.name != mat)
                                    item.item.sharedMaterial = PlayerTextureManager.Instance.LoadMaterialAtPath(mat);

                                // Body category items also retexture the skinned mesh on their
                                // first child with the "asset_" material for the same texture
                                // number.
                                if (PlayerCustomizableItemsHolder.Instance.GetCustomizableItemDataOf((byte) item.itemId).category ==
                                    UpdateChecker.PlayerCustomizationCategory.Body)
                                {
                                    var skinnedMeshRenderer = item.item.transform.GetChild(0)
                                        .GetComponent<SkinnedMeshRenderer>();
                                    skinnedMeshRenderer.sharedMaterial =
                                        PlayerTextureManager.Instance.LoadMaterialAtPath("asset_" +
                                                                                         currentlyEquippedTexture);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Items that are not in the selection, or are listed but not equipped, are
                        // removed from the dictionary and their GameObject is destroyed, so they
                        // cannot be shown again later.
                        var item = items[allGotItems[i]];

                        items.Remove(allGotItems[i]);

                        Destroy(item.item.gameObject);
                    }
                }
            }
        }

        #endregion
    }
}
