/*
 * Runs a star-rating prompt: each showing bumps a counter in PlayerPrefs, the buttons unlock once
 * a star is picked, and Rate Now logs the rating, then sends low ratings to a support email and
 * others to the store page. Each time the popup is disabled it asks the main menu's popup
 * sequencer to open the next popup.
 */
using torrelio.ui.mazemilitia;
using UnityEngine;
using UnityEngine.UI;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia
{
    public class RateUsPopup : MonoBehaviour
    {
        [Header("References")]
        public Image[] starImages;

        private int rateValue;

        public Button leaveButton;
        public Button rateNowButton;

        private void OnEnable()
        {
            rateValue = 0;
            for (var a=0; a<starImages.Length; a++)
            {
                starImages[a].gameObject.SetActive(false);
            }
            var alreadyOpen = PlayerPrefs.GetInt("RateDone", 0);
            alreadyOpen += 1;
            PlayerPrefs.SetInt("RateDone", alreadyOpen);
            // Both buttons stay disabled until ClickOnStart records a rating.
            leaveButton.interactable = false;
            rateNowButton.interactable = false;
        }

        private void OnDisable()
        {
            MainMenuManager.Instance.popupSequencers.OpenPopupInSequence();
        }

        public void OnNoButtonClicked()
        {
            gameObject.SetActive(false);
        }

        public void ClickOnStart(int noOfStar)
        {
            leaveButton.interactable = true;
            rateNowButton.interactable = true;
            // noOfStar is a zero-based index: index 2 sets rateValue 3 and shows stars 0 to 2.
            rateValue = (noOfStar + 1);
            for (int i = 0; i < starImages.Length; i++)
            {
                if (noOfStar >= i)
                {                    
                    starImages[i].gameObject.SetActive(true);
                }
                else
                {
                    starImages[i].gameObject.SetActive(false);
                }
            }
        }

        public void SendEmail()
        {
            string email = "support@studio-mail.example";
            string subject = MyEscapeURL("Maze Militia Rate Report");
            string body = MyEscapeURL("Please, Let us know how can we improve this game.");
            Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
        }
        string MyEscapeURL(string url)
        {
            // EscapeURL turns spaces into plus signs, which mailto links do not read as spaces, so
            // they become %20: Rate Report becomes Rate%20Report.
            return WWW.EscapeURL(url).Replace("+", "%20");
        }

        public void RateNowButton()
        {
            Analytics.LogEventWithParam("RateUs", "stars", (int)rateValue);
            // One or two stars open the email; three or more open the store page.
            if (rateValue <= 2)
            {
                SendEmail();
            }
            else
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.ixnenor.maze.militia");
            }
            // The counter is overwritten with 10 whatever its earlier value was.
            PlayerPrefs.SetInt("RateDone", 10);
            OnNoButtonClicked();
        }
    }
}
