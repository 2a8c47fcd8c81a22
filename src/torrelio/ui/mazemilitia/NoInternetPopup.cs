/*
 * Configures a shared message popup as either a no-internet notice with caller-chosen buttons or
 * an update-available notice, and handles retry. Retry closes the popup only once the device
 * reports a network connection, then runs the stored retry action or, without one, turns off the
 * loading screen after a delay.
 */
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia
{
    public class NoInternetPopup : MonoBehaviour
    {
        public Button settingButton,updateButton,exitButton,retryButton,closeButton;
        public Text popUptext,popUpNoInternetTitle,popUpUpdateAvailableTitle;
        private Action _retryAction;
    
        public void SetTextMessage(string message,bool settingBtn=false,bool updateBtn=false,bool retrybtn=false,
            bool exitBtn=false,Action retryAction=null,bool clsBtn=false)
        {
            _retryAction = retryAction;
            popUpNoInternetTitle.gameObject.SetActive(true);
            popUpUpdateAvailableTitle.gameObject.SetActive(false);
            // The no-internet message is a translation key, while the update-available message is
            // shown as given.
            popUptext.text = LocalizationManager.GetTranslation(message);
            settingButton.gameObject.SetActive(settingBtn);
            updateButton.gameObject.SetActive(updateBtn);
            exitButton.gameObject.SetActive(exitBtn);
            retryButton.gameObject.SetActive(retrybtn);
        }

        public void SetTextMessageForUpdateAvilable(string message)
        {
            settingButton.gameObject.SetActive(false);
            retryButton.gameObject.SetActive(false);
            popUpNoInternetTitle.gameObject.SetActive(false);
            popUpUpdateAvailableTitle.gameObject.SetActive(true);
            popUptext.text = message;
            updateButton.gameObject.SetActive(true);
            exitButton.gameObject.SetActive(true);
        }

        public void OnRetryButtonClick()
        {
            // Without a connection the press does nothing and the popup stays up.
            if(InternetConnectionChecker.IsDeviceConnectedToNetwork())
            {
                gameObject.SetActive(false);
                if (_retryAction == null)
                {
                    // With no retry action the loading screen is turned off through InvokeAction
                    // with a 2f delay.
                    this.InvokeAction(() =>
                    {
                        StartGameUI.Instance.EnableLoadingScreen(false);
                    }, 2f);
                }
                else
                {
                    _retryAction();
                }

            }
        }
    }
}
