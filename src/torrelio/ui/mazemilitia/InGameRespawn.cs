/*
 * Drives an in-match panel. On enable it fills the top bar with the player's cash, gold, diamond,
 * level and first name and shows equipment counts. Half a second later it builds a scoreboard of
 * pooled rows sorted by kills. ValueChanged makes currency changes count up in the top bar, and
 * DeadEntry shows the killer, the victim and the weapon used. On disable the rows go back to the
 * "inGame" pool and the loaded medal and weapon sprites are released.
 */
using System;
using System.Collections.Generic;
using Photon;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia
{
    public class InGameRespawn : MonoBehaviour
    {
        #region Script Variables

        [Header("Texts")]
        public Text playerName;
        public Text levelNo;
        public Text cashText;
        public Text goldText;
        public Text diamondText;
        /// <summary>
        /// Slots 0 and 1 are written by the equipment loop in ExplosiveValueSet and passed to the
        /// grenade and C4 purchases; slot 2 holds the med kit count.
        /// </summary>
        public Text[] explosiveValuesText;
        public Text killerName;
        public Text victimName;
        public Text chatMessageLog;

        [Header("Buttons")]
        public Button propackButton;
        public Button chatButton;

        [Header("Images")]
        public Image levelShield;
        public Image killedByWeapon;
        public Image headShotImage;
        public Slider levelSlider;

        [Header("Game Objects")]
        public ProPackTimer propacktimer;

        [Header("References")]
        public DeadInformationPanel deadInformationPanelRespawn;
        public ScoreboardPlayer scoreboardPlayerPrefab;
        public RectTransform containerTransform;
        /// <summary>
        /// Rebuilt on each FillContainer call and used only to order the current players by kills.
        /// </summary>
        private List<PlayerManager> sortedPlayerList = new List<PlayerManager>();

        /// <summary>
        /// Cleared on enable; if it is true on disable, game data is saved.
        /// </summary>
        private bool _isDataChanged = false;
        #endregion

        #region UI Callbacks
        private void OnEnable()
        {
            EnableChatButton();
            chatMessageLog.gameObject.SetActive(false);
            _isDataChanged = false;
            InGameEvents.Instance.ResetAllValues();
            // Scoreboard rows spawn half a second after enabling, while the top bar and equipment
            // counts below are set at once.
            this.InvokeAction(FillContainer, 0.5f);
            TopbarValuesSet();
            ExplosiveValueSet();
        }
        #endregion

        private void OnDisable()
        {
            if (_isDataChanged)
            {
                DataManager.Instance.SaveGameData(true);
            }

            // Walks the children from last to first, so removing a child during despawn cannot
            // shift the index of one not yet visited.
            for (int i = containerTransform.childCount - 1; i >= 0; i--)
            {
                PoolManager.Pools["inGame"].Despawn(containerTransform.GetChild(i));
            }
            // Releases the sprites loaded by TopbarValuesSet and DeadEntry.
            MainMenuManager.Instance.UnloadResourceImage(killedByWeapon);
            MainMenuManager.Instance.UnloadResourceImage(levelShield);
        }

        #region TopbarValueSetting
        /// <summary>
        /// Setting the topbarvalues (cash, gold,diamond, levelnup, playername.)
        /// </summary>
        private void TopbarValuesSet()
        {
            cashText.text = "" + DataManager.Instance.Gamedata.Cash;
            goldText.text = "" + DataManager.Instance.Gamedata.Gold;
            diamondText.text = "" + DataManager.Instance.Gamedata.Diamond;
            // The slider maximum is the list entry at the current level's index, e.g. level 3
            // reads requiredXpForLevelUp[3], so the list needs an entry for that level.
            levelSlider.maxValue = DataManager.Instance.requiredXpForLevelUp[DataManager.Instance.Gamedata.Level];
            levelSlider.value = DataManager.Instance.Gamedata.Experience;
            // Medal sprites load by level number, e.g. LevelMedals/3 for level 3.
            MainMenuManager.Instance.LoadSprite(levelShield, "LevelMedals/" + DataManager.Instance.Gamedata.Level);
            levelNo.text = " " + DataManager.Instance.Gamedata.Level;
            SetTextInUI(DataManager.Instance.Gamedata.playerProfile.playerName);
        }

        private void SetTextInUI(string name)
        {
            // Split() with no arguments splits on whitespace, so only the first word is shown,
            // upper-cased: "alpha bravo" becomes "ALPHA".
            string[] playerNameSpliters = name.Split();
            playerName.text = playerNameSpliters[0].ToUpper();
        }

        /// <summary>
        /// Changing cash tex.
        /// </summary>
        /// <param name="cash"></param>
        private void ChangeCashText(string cash)
        {
            AudioManager.Instance.PlaySFX("Gold & Cash");
            // Counts from the number now shown to the new value over one second, truncating each
            // frame's float to an int; the shown text must parse as an int.
            LeanTween.value(cashText.gameObject, System.Convert.ToInt32(cashText.text), float.Parse(cash), 1).setOnUpdate((float val) =>
            {
                int updatedCash = (int)val;
                cashText.text = updatedCash.ToString();
            });
        }

        /// <summary>
        /// Changing gold text.
        /// </summary>
        /// <param name="gold"></param>
        private void ChangeGoldText(string gold)
        {
            AudioManager.Instance.PlaySFX("Gold & Cash");
            // Same one-second count as the cash text, from the shown gold number to the new one.
            LeanTween.value(goldText.gameObject, System.Convert.ToInt32(goldText.text), float.Parse(gold), 1).setOnUpdate((float val) =>
            {
                int updatedGold = (int)val;
                goldText.text = updatedGold.ToString();
            });
        }

        /// <summary>
        /// Changing Diamond text.
        /// </summary>
        /// <param name="diamond"></param>
        private void ChangeDiamondText(string diamond)
        {
            AudioManager.Instance.PlaySFX("Gold & Cash");
            // Same one-second count as the cash text, for diamonds.
            LeanTween.value(diamondText.gameObject, System.Convert.ToInt32(diamondText.text), float.Parse(diamond), 1).setOnUpdate((float val) =>
            {
                int updatedDiamond = (int)val;
                diamondText.text = updatedDiamond.ToString();
            });
        }
        #endregion

        /// <summary>
        /// Filling containerWrt to player dict in Gamemanager.
        /// </summary>
        private void FillContainer()
        {
            //Create list of players in game
            if (GameManager.Instance != null)
            {
                // Takes players from the GameManager's dictionary when one exists; otherwise it
                // collects every PlayerManager found in the scene.
                sortedPlayerList = new List<PlayerManager>(GameManager.Instance.playerList.Values);
            }else
            {
                var players = FindObjectsOfType<PlayerManager>();
                sortedPlayerList = Utility.GetListOfArray<PlayerManager>(players);
            }

            //sorted new list as per kill counter. 
            sortedPlayerList.Sort(new PlayerManagerOrderingClassOnKillCount());
            // Each player gets one pooled row, parented under the container in sorted order.
            for (int i = 0; i < sortedPlayerList.Count; i++)
            {
                string[] sortname = sortedPlayerList[i].playerId.PlayerName.Split();
                Transform obj = PoolManager.Pools["inGame"].Spawn(scoreboardPlayerPrefab.gameObject);
                obj.SetParent(containerTransform);
                // The scale is reset to one after reparenting so the row keeps unit size inside
                // the container.
                obj.localScale = Constants.vector3One;
                ScoreboardPlayer rix = obj.GetComponent<ScoreboardPlayer>();

                // The row's first child is shown only on the local player's row.
                rix.transform.GetChild(0).gameObject.SetActive(sortedPlayerList[i].IsLocalPlayer());
                rix.deathText.text = sortedPlayerList[i].playerMissionProgress.NoOfDeaths.ToString();
                rix.killsText.text = sortedPlayerList[i].playerMissionProgress.NoOfKills.ToString();
                // Only the first word of the name is shown, as in the top bar, but not
                // upper-cased.
                rix.playerNameText.text = sortname[0];
            }
        }

        public void EnableChatButton()
        {
            // Chat is offered only when connected, in a room, and with at least one other player
            // present.
            chatButton.gameObject.SetActive(PhotonNetwork.connected && PhotonNetwork.inRoom && PhotonNetwork.playerList.Length > 1);
        }

        public void DeadEntry(string victim, string killer, string weaponUsed, bool isHeadShot)
        {
            // A null or empty weapon name leaves the previous kill info on screen unchanged.
            if (!string.IsNullOrEmpty(weaponUsed))
            {
                string[] killerNameArray = killer.Split();
                string[] victimNameArray = victim.Split();

                killerName.text = killerNameArray[0];
                victimName.text = victimNameArray[0];
                headShotImage.gameObject.SetActive(isHeadShot);
                // The weapon icon loads by weapon name from the MaskGun folder.
                MainMenuManager.Instance.LoadSprite(killedByWeapon, "MaskGun/" + weaponUsed);
            }
        }

        /// <summary>
        /// Changing the valuse of caast, gold and diamond text.
        /// </summary>
        /// <param name="propertyname"></param>
        /// <param name="value"></param>
        public void ValueChanged(string propertyname, object value)
        {
            // Only the keys cash, gold and dia are handled; any other property name is ignored.
            switch (propertyname)
            {
                case "cash":
                    ChangeCashText(value.ToString());
                    break;
                case "gold":
                    ChangeGoldText(value.ToString());
                    break;
                case "dia":
                    ChangeDiamondText(value.ToString());
                    break;
            }
        }
        

        #region ExplosiveButtonFunctions
        public void ExplosiveValueSet()
        {
            //For Medkit
            explosiveValuesText[2].text = "x " + DataManager.Instance.Gamedata.MedKit;

            //for other weapons Frag Grenade,Remote C4
            for (int i = 0; i < MainMenuManager.Instance.gunSelectScript.equipmentsItemList.Count - 1; i++)
            {
                // The loop covers every entry but the last, with entry i writing to slot i; with
                // three entries, only slots 0 and 1 are filled here.
                string weaponPrefabName = MainMenuManager.Instance.gunSelectScript.equipmentsItemList[i];
                // LoadData runs before ammo is read, so the count shown comes from freshly loaded
                // data.
                MainMenuManager.Instance.weaponUpgraderDictionary[weaponPrefabName].LoadData();
                explosiveValuesText[i].text = "x " + MainMenuManager.Instance.weaponUpgraderDictionary[weaponPrefabName].ammo;
            }

        }

        /// <summary>
        /// Each purchase button passes its matching count text: slot 0 for grenade, 1 for C4, 2 for
        /// med kit.
        /// </summary>
        public void FragGrenadeIncrease()
        {
            MainMenuManager.Instance.OnGrenadePurchase(explosiveValuesText[0]);
        }

        public void RemoterIncrease()
        {
            MainMenuManager.Instance.OnRemoteC4Purchase(explosiveValuesText[1]);
        }

        public void MediKitIncrease()
        {
            MainMenuManager.Instance.OnMedKitPurchase(explosiveValuesText[2]);
        }
        #endregion
    }
}
