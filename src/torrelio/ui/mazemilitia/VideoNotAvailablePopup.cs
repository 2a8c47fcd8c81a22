/*
 * Tells the player a reward video could not be shown and lets them retry: a retry plays a rewarded
 * video through the ad manager, running the stored success action from its first callback or
 * calling RetryCounterStart(5f) from its second. The stored action is dropped whenever the popup
 * is disabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia
{
    public class VideoNotAvailablePopup : MonoBehaviour
    {
        public Text retryButtontext;
        public Text timerText;

        public Action methodRetrySucess;

        private void OnDisable()
        {
            methodRetrySucess = null;
        }

        public void OpenVideoNotAvailablePopup(Action afterRetrySucess)
        {
            // Each opening resets the popup to the retry label with the timer hidden.
            retryButtontext.gameObject.SetActive(true);
            timerText.gameObject.SetActive(false);
            gameObject.SetActive(true);
            // The action stays set until the popup is disabled, so several successful retries each
            // run it.
            methodRetrySucess = afterRetrySucess;
        }

        public void OnLeaveButtonClicked()
        {
            gameObject.SetActive(false);
        }

        public void OnRetryButtonClicked()
        {
            HeyzapAdManager.Instance.ViewRewardBasedVideo(() =>
            {
                if(methodRetrySucess!=null)
                {
                    methodRetrySucess();
                }
            }, ()=>
            {
                RetryCounterStart(5f);
            },false,"default");
        }

        public void RetryCounterStart(float timer)
        {
            retryButtontext.gameObject.SetActive(false);
            timerText.gameObject.SetActive(true);
            var cTimer = timer;
            while (cTimer <= 0f)
            {
                cTimer -= Time.deltaTime;
                timerText.text = "0" + (int)cTimer;
            }
            retryButtontext.gameObject.SetActive(true);
            timerText.gameObject.SetActive(false);
        }
    }
}
