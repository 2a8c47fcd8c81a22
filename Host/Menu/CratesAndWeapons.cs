// The editor-set values of the crate window's buttons and its reward popup, and of the weapon screen's buttons.
using UnityEngine;
using UnityEngine.UI;
using torrelio.ui.mazemilitia;

namespace MazeMilitia.Host
{
    public static partial class Scenes
    {
        static partial void MenuCratesAndWeapons(SceneBuilder b)
        {
            var menu = b.Get<MainMenuManager>();
            CrateButtons(menu.cratePanelScript);
            CrateRewardPopup(menu.cratePanelScript.cratePopUp);
            WeaponScreen(menu.gunSelectScript);
        }

        /// A crate button selects its crate; a claim button claims it (0 rent, 1 free, 2 ad), and the free claim
        /// also starts the free crate's cooldown.
        static void CrateButtons(CrateScript crates)
        {
            for (int i = 0; i < crates.CrateButtons.Length; i++)
            {
                Button crate = crates.CrateButtons[i];
                int no = i;
                crate.onClick.AddListener(() => crates.CrateButtonSelect(crate));
                crates.ClaimButtons[i].onClick.AddListener(() => crates.OnPressedClaimButton(no));
            }
            CrateTimer free = crates.CrateButtons[1].GetComponent<CrateTimer>();
            crates.ClaimButtons[1].onClick.AddListener(free.ClaimCreate);
        }

        /// The reward popup: its OK and Equip buttons (popupImages 0 and 1), and the flash its window plays once up.
        static void CrateRewardPopup(CratePopup popup)
        {
            EditorValues.Objects(popup, "popupImages", "OkButton", "EquipButton");
            Button ok = popup.popupImages[0].gameObject.AddComponent<Button>();
            ok.onClick.AddListener(popup.OnPressedPopupCancelButton);
            Button equip = popup.popupImages[1].gameObject.AddComponent<Button>();
            equip.onClick.AddListener(popup.OnPressedPopupEquipButton);
            var flash = popup.popupBG.AddComponent<FlashAnimation>();
            flash.callOnEnable = false;
            flash.flashImage = EditorValues.Child(popup.popupBG, "Flash", typeof(Image)).GetComponent<Image>();
        }

        /// The weapon screen's buttons run its handlers and show their prices; the upgrade popup starts closed and
        /// closes by its button.
        static void WeaponScreen(GunSelectScripts weapons)
        {
            weapons.unlockPriceText.transform.SetParent(weapons.unlockButton.transform, false);
            weapons.rentPriceText.transform.SetParent(weapons.rentButton.transform, false);
            weapons.upgradePriceText.transform.SetParent(weapons.upgradeButton.transform, false);
            weapons.ammoPriceText.transform.SetParent(weapons.buyAmmoButton.transform, false);
            weapons.unlockButton.onClick.AddListener(weapons.OnUnlockButtonPressed);
            weapons.rentButton.onClick.AddListener(weapons.OnRentButtonPressed);
            weapons.upgradeButton.onClick.AddListener(weapons.OnUpgradeButtonPressed);
            weapons.buyAmmoButton.onClick.AddListener(weapons.OnBuyAmmoButtonPressed);
            weapons.skip10Min.onClick.AddListener(weapons.OnSkip10MinButtonPressed);
            GameObject upgradePopup = weapons.gunUpgradePopup;
            upgradePopup.SetActive(false);
            EditorValues.Button(upgradePopup, "OkButton", () => upgradePopup.SetActive(false));
        }
    }
}
