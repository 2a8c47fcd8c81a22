/*
 * Runs the crate panel of three crates. CrateButtons and ClaimButtons are parallel arrays: index 0
 * is the paid rent crate, 1 the free crate and 2 the ad crate, matching ButtonNo in
 * OnPressedClaimButton. Selecting a crate shows its claim button and swaps its highlight children.
 * Claiming sets the popup colour, rolls a reward, writes it into DataManager game data and fills
 * CratePopup, which starts its animation when it is activated. freeCrateClaimed and
 * rentCrateClaimed let other code react after a free or rent claim.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia {
    public class CrateScript : MonoBehaviour {
        [Header("Arrays")]
        public Button[] CrateButtons;
        public Button[] ClaimButtons;
        [Header("References")]
        public CratePopup cratePopUp;
        public Action freeCrateClaimed;
        public Action rentCrateClaimed;
        
        void OnEnable() {
            CheckRentAllGunUnlock();
            // The free crate is preselected when one is available, otherwise the ad crate.
            if (DataManager.Instance.Gamedata.playerProfile.haveFreeCrate) {
                CrateButtonSelect(CrateButtons[1]);
            }
            else {
                CrateButtonSelect(CrateButtons[2]);
            }
            
        }

        /// <summary>
        /// Counts how many rentable crate guns are already in Unlockgun and hides the rent claim
        /// button when every one is unlocked. An empty rentable list gives 0 == 0, so the button is
        /// hidden then as well.
        /// </summary>
        public void CheckRentAllGunUnlock() {

            int unlockedCount = 0;
            for (int i = 0; i < DataManager.Instance.rentableGunsFromCrate.Count; i++) {
                if (DataManager.Instance.Gamedata.Unlockgun.Contains(DataManager.Instance.rentableGunsFromCrate[i])) {
                    unlockedCount++;
                }
            }
            if (DataManager.Instance.rentableGunsFromCrate.Count == unlockedCount) {
                ClaimButtons[0].gameObject.SetActive(false);
            }
                else {
                ClaimButtons[0].gameObject.SetActive(true);
            }
            
        }

        /// <summary>
        /// For each crate, child 1 is shown when it is not selected and child 2 when it is. The
        /// selected crate scales to 1.2 over 0.1 s and the others return to 1.
        /// </summary>
        public void CrateButtonSelect(Button crateButton) {
            
            for (int i = 0; i < CrateButtons.Length; i++) {
                if (CrateButtons[i] == crateButton) {
                    ClaimButtons[i].gameObject.SetActive(true);
                    CrateButtons[i].gameObject.transform.GetChild(1).gameObject.SetActive(false);
                    CrateButtons[i].gameObject.transform.GetChild(2).gameObject.SetActive(true);
                    LeanTween.scale(CrateButtons[i].gameObject, Constants.vector3One*1.2f, .1f);
                    // The loop has just switched ClaimButtons[0] on, so the unlock check runs
                    // again and may hide it once more.
                    if (i==0) {
                        CheckRentAllGunUnlock();
                    }
                    
                }
                else {
                    ClaimButtons[i].gameObject.SetActive(false);
                    CrateButtons[i].gameObject.transform.GetChild(1).gameObject.SetActive(true);
                    CrateButtons[i].gameObject.transform.GetChild(2).gameObject.SetActive(false);
                    LeanTween.scale(CrateButtons[i].gameObject, Constants.vector3One, .1f);
                }
            }
        }
        private void OnFreeCrateClaimed() {
            if (freeCrateClaimed != null)
                freeCrateClaimed();
        }
        private void OnRentCrateClaimed() {
            if (rentCrateClaimed != null)
                rentCrateClaimed();
        }
        public void OnPressedClaimButton(int ButtonNo) {
            if (ButtonNo == 1) {
                // The colour is set first because SetTextMessage activates the popup, whose
                // OnEnable loads crate sprites by this colour.
                cratePopUp.openCrateColor = "Green";
                Analytics.LogEvent("FreeCrate");
                // Random.Range with ints excludes the upper bound, so this rolls 1 to 6.
                FreeCrateGift(UnityEngine.Random.Range(1, 7));
                OnFreeCrateClaimed();
            }
            else if (ButtonNo == 0) {
                Analytics.LogEvent("RentCrate");
                // On success this deducts rentCratePrice, switches the popup to its second button
                // only, picks a gun by index 0 to Count-1 (the int Range upper bound is excluded),
                // and starts the rent crate cooldown.
                if (DataManager.Instance.Gamedata.Cash >= DataManager.Instance.rentCratePrice) {
                    
                        cratePopUp.openCrateColor = "Yellow";
                        DataManager.Instance.Gamedata.Cash -= DataManager.Instance.rentCratePrice;
                        cratePopUp.PopupButtonsManager(false, true);
                        RentCrateGift(DataManager.Instance.rentableGunsFromCrate[UnityEngine.Random.Range(0
                    , DataManager.Instance.rentableGunsFromCrate.Count)]);
                        CrateButtons[0].GetComponent<RentCrateTimer>().ClaimCreate();

                    
                }
                else {
                    
                        MainMenuManager.Instance.notEnoughCashPopup.OpenNotEnoughCashPopup();
                }
                // rentCrateClaimed is raised, and the unlock check repeated, whether or not the
                // purchase went through.
                OnRentCrateClaimed();
                CheckRentAllGunUnlock();
            }
            else if (ButtonNo == 2) {
                Analytics.LogEvent("AdCrate");
                // The first callback grants a Blue crate. The second opens videoNotAvailablePopup,
                // whose own callback grants the same Blue crate and then closes that popup.
                HeyzapAdManager.Instance.ViewRewardBasedVideo(() => {
                    cratePopUp.openCrateColor = "Blue";
                    FreeCrateGift(UnityEngine.Random.Range(1, 7));
                },()=> {

                    MainMenuManager.Instance.videoNotAvailablePopup.OpenVideoNotAvailablePopup(() => {
                        cratePopUp.openCrateColor = "Blue";
                        FreeCrateGift(UnityEngine.Random.Range(1, 7));
                        MainMenuManager.Instance.videoNotAvailablePopup.OnLeaveButtonClicked();
                    });

                },true,"AdCrate");
            }
        }
        /// <summary>
        /// Switches the popup to the OK button, applies the reward for the roll and saves once at
        /// the end. For example, a roll of 2 shows "400 Cash" and adds 400 to Cash.
        /// </summary>
        public void FreeCrateGift(int freeCrate) {
            cratePopUp.PopupButtonsManager(true, false);
            switch (freeCrate) {
                case 1:
                    cratePopUp.SetTextMessage("5 Med-kits", "Popup/MedKit");
                    DataManager.Instance.Gamedata.MedKit += 5;
                    break;
                case 2:
                    cratePopUp.SetTextMessage("400 Cash", "Popup/MaxCash");
                    DataManager.Instance.Gamedata.Cash += 400;
                    break;
                case 3:
                    cratePopUp.SetTextMessage("80 Gold", "Popup/Gold");
                    DataManager.Instance.Gamedata.Gold += 80;
                    break;
                case 4:
                    cratePopUp.SetTextMessage("5 Remoter", "Popup/Remoter");
                    // The upgrader entry's ammo is raised first and then copied into ammoCount,
                    // adding the key if it is not there yet.
                    MainMenuManager.Instance.weaponUpgraderDictionary["RemoteC4"].ammo += 5;
                    if (DataManager.Instance.Gamedata.ammoCount.Contains("RemoteC4")) {
                        DataManager.Instance.Gamedata.ammoCount["RemoteC4"] = MainMenuManager.Instance.weaponUpgraderDictionary["RemoteC4"].ammo;
                    }
                    else {
                        DataManager.Instance.Gamedata.ammoCount.Add("RemoteC4", MainMenuManager.Instance.weaponUpgraderDictionary["RemoteC4"].ammo);
                    }
                    break;
                case 5:
                    cratePopUp.SetTextMessage("5 Grenade", "Popup/Grenade");
                    // Same pattern as case 4, for the grenade entry.
                    MainMenuManager.Instance.weaponUpgraderDictionary["FragGrenade"].ammo += 5;
                    if (DataManager.Instance.Gamedata.ammoCount.Contains("FragGrenade")) {
                        DataManager.Instance.Gamedata.ammoCount["FragGrenade"] = MainMenuManager.Instance.weaponUpgraderDictionary["FragGrenade"].ammo;
                    }
                    else {
                        DataManager.Instance.Gamedata.ammoCount.Add("FragGrenade", MainMenuManager.Instance.weaponUpgraderDictionary["FragGrenade"].ammo);
                    }
                    break;
                case 6:
                    // A gun reward uses the popup's second button instead of OK.
                    cratePopUp.PopupButtonsManager(false, true);
                    string s = DataManager.Instance.specialGunName[(UnityEngine.Random.Range(0, DataManager.Instance.specialGunName.Count))];
                    // If the chosen special gun is already being rented, this rolls again by
                    // calling FreeCrateGift recursively. That nested call sets its own buttons and
                    // message and saves, and this outer call saves once more after the switch. The
                    // new roll can land on 6 again and pick another gun.
                    if (DataManager.Instance.Gamedata.RentgunsList.Contains(s)) {
                        FreeCrateGift(UnityEngine.Random.Range(1, 7));
                    }
                    else {
                        CrateGiftGuns(s);
                        break;
                    }
                    break;
            }
            DataManager.Instance.SaveGameData(false);
        }
        public void CrateGiftGuns(string gunName) {
            MainMenuManager.Instance.GiftGuns(gunName, 1440f, true);
        }
        public void RentCrateGift(string gunName) {
            // Granting a gun can change which rentable guns are unlocked, so the rent claim button
            // is checked again.
            MainMenuManager.Instance.GiftGuns(gunName, DataManager.Instance.rentCrateTimeInMinute, true);
            CheckRentAllGunUnlock();
        }
    }
}
