/*
 * Shows one of three reward panels for cash, gold or diamonds, each either as a watch-a-video
 * offer showing the amount or as a received notice, and runs the given reward action as soon as it
 * opens. methodAfterClose, set by the caller, runs once when the close button is pressed, and
 * disabling the popup clears it and hides all three panels.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace torrelio.ui.mazemilitia
{
    public class WatchVideoRewardsPopup : MonoBehaviour
    {
        public GameObject watchedRewardCash;
        public GameObject watchedRewardGold;
        public GameObject watchedReward1Diamond;

        public Action methodAfterClose;

        public FlashAnimation cashFlashAnimation;
        public FlashAnimation goldFlashAnimation;
        public FlashAnimation diamondFlashAnimation;

        [Header("Cash")]
        public Text cashReceivedTitle;
        public Text cashWatchVideoTitle;
        public Text cashYouGotValue;
        public Text cashYouReceived;

        [Header("Gold")]
        public Text goldReceivedTitle;
        public Text goldWatchVideoTitle;
        public Text goldYouGotValue;
        public Text goldYouReceived;


        [Header("Diamond")]
        public Text diamondValue;
        public Text diamondReceivedTitle;
        public Text diamondWatchVideoTitle;
        public Text diamondYouGotValue;
        public Text diamondYouReceived;

        /// <summary>
        /// Resetting here means each opening starts with no panels shown and no close action.
        /// </summary>
        private void OnDisable()
        {
            methodAfterClose = null;
            watchedRewardCash.SetActive(false);
            watchedRewardGold.SetActive(false);
            watchedReward1Diamond.SetActive(false);
        }

        public void OpenCashRewardPopup(Action reward,int cValue = 250,bool receivedTitle = false)
        {
            // receivedTitle picks which pair of texts is visible: true shows the received title
            // and label, false the watch-video title and the value's parent group.
            cashReceivedTitle.gameObject.SetActive(receivedTitle);
            cashYouReceived.gameObject.SetActive(receivedTitle);
            cashWatchVideoTitle.gameObject.SetActive(!receivedTitle);
            cashYouGotValue.transform.parent.gameObject.SetActive(!receivedTitle);
            // Only the visible label gets the amount; OpenCashRewardPopup(null) uses 250 and
            // false, so cashYouGotValue reads 250 CASH while the received label keeps its old
            // text.
            if(receivedTitle)
            {
                cashYouReceived.text = string.Empty + cValue + " CASH";
            }
            else
            {
                cashYouGotValue.text = string.Empty + cValue + " CASH";
            }
            watchedRewardCash.SetActive(true);
            gameObject.SetActive(true);
            cashFlashAnimation.StartAnimation();
            // The reward is granted here, on opening, not when the popup closes.
            if (reward != null)
            {
                reward();
            }
        }

        public void OpenGoldRewardPopup(Action reward,int gValue = 50 , bool receivedTitle = false)
        {            
            goldReceivedTitle.gameObject.SetActive(receivedTitle);
            goldYouReceived.gameObject.SetActive(receivedTitle);
            goldWatchVideoTitle.gameObject.SetActive(!receivedTitle);
            goldYouGotValue.transform.parent.gameObject.SetActive(!receivedTitle);
            // As with cash, the default call shows 50 GOLD in the watch-video label.
            if (receivedTitle)
            {
                goldYouReceived.text = string.Empty + gValue + " GOLD";
            }
            else
            {
                goldYouGotValue.text = string.Empty + gValue + " GOLD";
            }
            watchedRewardGold.SetActive(true);
            gameObject.SetActive(true);
            goldFlashAnimation.StartAnimation();
            if (reward != null)
            {
                reward();
            }
        }

        public void OpenDiamondRewardPopup(Action reward,int dValue = 1,bool receivedTitle = false)
        {
            // Diamonds also show a +N badge, +1 for the default call, set regardless of
            // receivedTitle.
            diamondValue.text = "+" + dValue;
            diamondReceivedTitle.gameObject.SetActive(receivedTitle);
            diamondYouReceived.gameObject.SetActive(receivedTitle);
            diamondWatchVideoTitle.gameObject.SetActive(!receivedTitle);
            diamondYouGotValue.transform.parent.gameObject.SetActive(!receivedTitle);
            if (receivedTitle)
            {
                diamondYouReceived.text = string.Empty + dValue + " DIAMONDS";
            }
            else
            {
                diamondYouGotValue.text = string.Empty + dValue + " DIAMONDS";
            }
            // Panels are hidden only in OnDisable, so opening a second kind while the popup is
            // still shown leaves both panels active.
            watchedReward1Diamond.SetActive(true);
            gameObject.SetActive(true);
            diamondFlashAnimation.StartAnimation();
            if (reward != null)
            {
                reward();
            }
        }

        public void OnCloseButtonClicked()
        {
            if(methodAfterClose!=null)
            {
                // Cleared after running, so it fires once per assignment.
                methodAfterClose();
                methodAfterClose = null;
            }
            gameObject.SetActive(false);
        }
    }
}
