/*
 * Drives the profile panel: on enable it fills identity, level and experience, shows unlocked guns
 * in the scroll list with loaded sprites and parks locked guns under a separate holder; on disable
 * it moves the locked guns back, unloads every loaded sprite and hides the list. Facebook login
 * state decides the ID text, the picture and whether the log-out button shows. Name editing swaps
 * the label for an input field and saves a non-empty result. Connect and log-out requests go ahead
 * only with a network connection, otherwise an internet popup opens.
 */
using System.Collections.Generic;
using com.ixnenor.mazemilitia;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia
{
    public class ProfileScript : MonoBehaviour
    {
        [Header("References")]
        public ScrollRect UnlockGunSlider;
        public GameObject lockedGunStor;
        public Slider expSlider;
        public Button logOutButton;
        public Button editButton;
        public RawImage picture;
        public Image medalImage; 
        public Text PlayerName;
        public Text currentLevelNo;
        public Text expRation;
        public Text nextLevelNo;
        public InputField editBox;
        public Text playerIdText;
        public Text playerCognitoIdText;
        public bool allowRankedRequest;
        public List<Transform> templockedguns = new List<Transform>();
        private List<Image> gunImage = new List<Image>();
        // Use this for initialization
        void OnEnable()
        {
            allowRankedRequest = true;
            StartSetData();
            templockedguns.Clear();

            // Children are matched against the unlocked-gun list by GameObject name; unlocked ones
            // get their sprite from GunImage/<name>, are kept in gunImage for unloading later, and
            // are reset to full scale and shown.
            for (int i = 0; i < UnlockGunSlider.content.childCount; i++)
            {
                if (DataManager.Instance.Gamedata.Unlockgun.Contains(UnlockGunSlider.content.GetChild(i).name))
                {
                    var tempParent = UnlockGunSlider.content.GetChild(i).GetComponent<Image>();
                    gunImage.Add(tempParent);
                    MainMenuManager.Instance.LoadSprite(tempParent,"GunImage/"+ UnlockGunSlider.content.GetChild(i).name);
                    UnlockGunSlider.content.GetChild(i).gameObject.transform.localScale = Constants.vector3One;
                    UnlockGunSlider.content.GetChild(i).gameObject.SetActive(true);
                }
                else
                {
                    templockedguns.Add(UnlockGunSlider.content.GetChild(i));
                }

            }
            // Locked guns are reparented only after the scan, since moving children out of content
            // inside the index loop would shift the remaining indices and skip some.
            for (int k = 0; k < templockedguns.Count; k++)
            {
                templockedguns[k].gameObject.SetActive(false);
                templockedguns[k].SetParent(lockedGunStor.transform, false);
            }
            MainMenuManager.Instance.LoadSprite(medalImage,"LevelMedals/" + DataManager.Instance.Gamedata.Level);
            currentLevelNo.text = string.Empty + DataManager.Instance.Gamedata.Level;
            nextLevelNo.text =  string.Empty + (DataManager.Instance.Gamedata.Level + 1);
            // maxValue is set before value because the slider clamps its value to its range; 120
            // of 300 shows as 120/300, and experience above the requirement shows as the maximum.
            expSlider.maxValue = DataManager.Instance.requiredXpForLevelUp[DataManager.Instance.Gamedata.Level];
            expSlider.value = DataManager.Instance.Gamedata.Experience;
            expRation.text = string.Empty + expSlider.value + "/" + expSlider.maxValue;
            ActionOnUserLoggedIn();
            UnlockGunSlider.gameObject.SetActive(true);
        }

        private void OnDisable()
        {
            MainMenuManager.Instance.UnloadResourceImage(medalImage);
            templockedguns.Clear();
            // Locked guns go back under the slider content, appended after the remaining children,
            // so the next OnEnable scans them again; they are collected first for the same
            // index-shifting reason as in OnEnable.
            if (lockedGunStor.transform.childCount != 0)
            {
                for (int i = 0; i < lockedGunStor.transform.childCount; i++)
                {
                    templockedguns.Add(lockedGunStor.transform.GetChild(i));
                }
                for (int k = 0; k < templockedguns.Count; k++)
                {
                    templockedguns[k].gameObject.SetActive(false);
                    templockedguns[k].SetParent(UnlockGunSlider.content.transform, false);
                }
            }
            for (int i = 0; i < gunImage.Count; i++)
            {
                MainMenuManager.Instance.UnloadResourceImage(gunImage[i]);
            }
            gunImage.Clear();
            UnlockGunSlider.gameObject.SetActive(false);
        }

        /// <summary>
        /// Deactivating runs OnDisable before the log-out button state is refreshed.
        /// </summary>
        public void UserLoggedIn()
        {
            gameObject.SetActive(false);
            ActionOnUserLoggedIn();
        }

        public void ActionOnUserLoggedIn()
        {
            if (FB.IsLoggedIn)
                {
                logOutButton.gameObject.SetActive(true);
                }
                else
                {
                logOutButton.gameObject.SetActive(false);
                }
            
        }

        public void StartSetData()
        {
            string _playerIdText;
            if (FB.IsLoggedIn)
            {
                _playerIdText = UserProfileInfo.Uid;
                // The guest picture stands in when no profile picture has been loaded.
                picture.texture = UserProfileInfo.ProfilePicture ?? UserProfileInfo.GuestPicture;
            }
            else
            {
                _playerIdText = "Soldier";
                picture.texture = UserProfileInfo.GuestPicture;
            }
            // An empty Uid leaves the previous ID text in place.
            if(!string.IsNullOrEmpty(_playerIdText))
            {
                playerIdText.text = "ID: " + _playerIdText; 
            }
            // Split(null) splits on whitespace, so only the first word of the stored name is
            // shown: Red Fox displays as Red, and an empty name gives an empty label.
            string[] m_structureInput = DataManager.Instance.Gamedata.playerProfile.playerName.Split(null);
            PlayerName.text = string.Empty + m_structureInput[0];
        }

        public void OnEditButtonClicked()
        {
            editBox.gameObject.SetActive(true);
            // The input starts from the shown first word, not from the full stored name.
            editBox.text = PlayerName.text;
            editBox.Select();
            PlayerName.gameObject.SetActive(false);
            editButton.interactable = false;
        }

        public void OnUpdateUserDisaplyName()
        {
            editBox.gameObject.SetActive(false);
            editButton.interactable = true;
            PlayerName.gameObject.SetActive(true);
            // An empty entry only restores the label; otherwise the full text is saved, and
            // StartSetData then trims the label back to its first word.
            if (!string.IsNullOrEmpty(editBox.text))
            {
                DataManager.Instance.Gamedata.playerProfile.playerName = editBox.text;
                PlayerName.text = editBox.text;
                MainMenuManager.Instance.mainMenuHeading.SetTextInUI(DataManager.Instance.Gamedata.playerProfile.playerName);
                DataManager.Instance.SaveGameData();
                StartSetData();
            }
        }

        public void FBConnectButtonPressed()
        {
            if (InternetConnectionChecker.IsDeviceConnectedToNetwork())
            {
                // The main menu and heading are hidden and Facebook is initialised inside the
                // loading screen's callback.
                StartScreenUIManager.Instance.EnableLoadingScreen(true,null,0.5f,0.5f,()=> {
                                MainMenuManager.Instance.DisableInUi();
                                MainMenuManager.Instance.mainMenuHeading.gameObject.SetActive(false);
                                MyFB.Instance.FbInit();                                
                });
            }
            else
            {
                StartGameUI.Instance.ShowInternetPopup();
            }
        }

        public void OnLogOutButtonPressed()
        {
            if (InternetConnectionChecker.IsDeviceConnectedToNetwork())
            {
                MainMenuManager.Instance.twoButtonPopup.OpenLogOutPopup();
            }
            else
            {
                StartGameUI.Instance.ShowInternetPopup();
            }
        }
    }
}
