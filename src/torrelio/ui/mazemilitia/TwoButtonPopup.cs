/*
 * Switches between a Facebook connect prompt and a log-out confirmation, showing one and hiding
 * the other; confirming log-out signs out of Facebook and then either disconnects Photon or closes
 * the mission panel and calls Trahimam.
 */
using com.ixnenor.mazemilitia;
using Facebook.Unity;
using UnityEngine;

namespace torrelio.ui.mazemilitia
{
    public class TwoButtonPopup : MonoBehaviour
    {
        public GameObject logOutPopup;
        public GameObject connectFBPopup;
        public GameObject Earn5DiamondIcon;

        public void OpenConnectFBPopup()
        {
            // The diamond reward icon shows only while the player is not logged in.
            if(FB.IsLoggedIn)
            {
                Earn5DiamondIcon.SetActive(false);
            }
            else
            {
                Earn5DiamondIcon.SetActive(true);
            }
            connectFBPopup.SetActive(true);
            logOutPopup.SetActive(false);
        }

        public void OnConnectButtonClicked()
        {
            // Goes through the profile panel so that its network check applies.
            MainMenuManager.Instance.profilePanel.FBConnectButtonPressed();
        }

        public void OnLeaveButtonClicked()
        {
            connectFBPopup.SetActive(false);
        }

        public void OpenLogOutPopup()
        {
            logOutPopup.SetActive(true);
            connectFBPopup.SetActive(false);
        }

        public void OnYesButtonClicked()
        {
            MyFB.Instance.OnFBLogout(()=>
            {
                logOutPopup.SetActive(false);
                MainMenuManager.Instance.profilePanel.gameObject.SetActive(false);
                // With an active Photon connection the disconnect path takes over; otherwise an
                // open mission panel is closed before Trahimam is called.
                if(PhotonNetwork.connected)
                {
                    NetworkManager.Instance.DisconnectPhoton();
                }
                else
                {
                    if (MainMenuManager.Instance.missionPanelUi.gameObject.activeInHierarchy)
                        MainMenuManager.Instance.missionPanelUi.DisableInUi();
                    MainMenuManager.Instance.Trahimam();
                }
            });                                  
        }

        public void OnNoButtonClicked()
        {
            logOutPopup.SetActive(false);
        }
    }
}
