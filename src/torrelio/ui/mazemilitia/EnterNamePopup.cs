/*
 * Lets the player edit their display name, showing only its first word in the input field. Saving
 * stores the whole text, refreshes the main menu heading and persists the game data. OK, only at
 * the tutorial stage read from the Tutorial pref, queues a reset of usage limits, a step back in
 * the menu and a refill of frag grenade ammo before hiding.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixnenor.MazeMilitia;
using Ixnenor.MazeMilitia.GameSound;
using Ixnenor.MazeMilitia.Gameplaycode;
using Ixnenor.MazeMilitia.PlayerData;
using Ixnenor.MazeMilitia.UI;
using I2.Loc;

namespace torrelio.ui.mazemilitia
{
    public class EnterNamePopup : MonoBehaviour
    {
        public InputField editBox;
        public Button okBtn;
        
        private void OnEnable()
        {
            // Splitting with a null separator array breaks on white space, so "Ace Pilot" shows as
            // "Ace"; an empty name yields one empty element, so index 0 exists.
            string[] newName = DataManager.Instance.Gamedata.playerProfile.playerName.Split(default(char[]));

            editBox.text = "" + newName[0];
            editBox.Select();
        }

        public void OpenPopup(bool dText = false)
        {
            gameObject.transform.GetChild(0).localScale = Constants.vector3Zero;
            LeanTween.scale(gameObject.transform.GetChild(0).gameObject,Constants.vector3One,0.2f).setEase(LeanTweenType.linear).setOnStart(()=>
            {
                gameObject.SetActive(true);
            });
        }

        public void OnUpdateUserDisaplyName()
        {
            // Empty text is ignored and the stored name kept; otherwise the full text, spaces
            // included, becomes the name.
            if (!string.IsNullOrEmpty(editBox.text))
            {
                DataManager.Instance.Gamedata.playerProfile.playerName = editBox.text;
                MainMenuManager.Instance.mainMenuHeading.SetTextInUI(DataManager.Instance.Gamedata.playerProfile.playerName);
                DataManager.Instance.SaveGameData(true);


                string[] newName = DataManager.Instance.Gamedata.playerProfile.playerName.Split(default(char[]));
    
                editBox.text = "" + newName[0];
                    

            }
        }

        public void OnOkButtonClicked()
        {
            // GetInt returns 0 for a missing key, so a fresh install also passes; any other value
            // leaves the popup open.
            if (PlayerPrefs.GetInt("Tutorial") == 0)
            {
                this.InvokeAction(() =>
                    {
                        MainMenuManager.Instance.ResetUsageLimits();
                        MainMenuManager.Instance.BackButtonPressed(false, true);
                        DataManager.Instance.Gamedata.ammoCount["FragGrenade"] =
                            WeaponUpgradeDataHolder.Instance
                                .GetWeaponUpgradeDataOf("FragGrenade").ammoParameters.defaultAmmo;
                        gameObject.SetActive(false);
                    },
                    0.5f);
            }
        }
    }
}
