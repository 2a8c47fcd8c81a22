/*
 * Fills one news slide from an UpdateChecker feed string chosen by newsScreen and split on '|'.
 * newsScreenSet maps the parts in order: title, description, the watch-button text used by both
 * button variants, the URL that OnWatchButtonClick opens, and a two-character visibility flag.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia
{
    public class NewsScreens : MonoBehaviour
    {
        public Text titleText;
        public Text descriptionText;
        public Text watchButtonText;
        public Text iconLessWatchButtonText;
        public Image youtubLogo;
        public Image youtubeIcon;
        /// <summary>
        /// Picks FeedPage1Links to FeedPage4Links; any other value leaves newsInfo null, so
        /// newsScreenSet fails on its first index.
        /// </summary>
        public int newsScreen = 1;
        string buttonURL;
        string logoBoolean;
        string [] newsInfo;

        private void Awake ()
        {
            switch (newsScreen) {
            case 1:
                newsInfo = UpdateChecker.Instance.FeedPage1Links.Split ('|');
                break;
            case 2:
                newsInfo = UpdateChecker.Instance.FeedPage2Links.Split ('|');
                break;
            case 3:
                newsInfo = UpdateChecker.Instance.FeedPage3Links.Split ('|');
                break;
            case 4:
                newsInfo = UpdateChecker.Instance.FeedPage4Links.Split ('|');
                break;
            }
            newsScreenSet ();
        }

        public void newsScreenSet ()
        {
            // The feed string must split into at least five parts, or indexing throws
            // IndexOutOfRangeException.
            titleText.text = newsInfo [0];
            descriptionText.text = newsInfo [1];
            watchButtonText.text = newsInfo [2];
            iconLessWatchButtonText.text = newsInfo [2];
            buttonURL = newsInfo [3];
            logoBoolean = newsInfo [4];
            // The first character shows the logo, and the second shows the icon together with the
            // icon button text; otherwise the iconless text shows. For "10", the logo is on, the
            // icon off and the iconless text on. Any other value leaves visibility as set in the
            // scene.
            switch (logoBoolean) {
            case "00":
                youtubLogo.gameObject.SetActive (false);
                youtubeIcon.gameObject.SetActive (false);
                watchButtonText.gameObject.SetActive (false);
                iconLessWatchButtonText.gameObject.SetActive (true);
                break;
            case "11":
                youtubLogo.gameObject.SetActive (true);
                youtubeIcon.gameObject.SetActive (true);
                watchButtonText.gameObject.SetActive (true);
                iconLessWatchButtonText.gameObject.SetActive (false);
                break;
            case "10":
                youtubLogo.gameObject.SetActive (true);
                youtubeIcon.gameObject.SetActive (false);
                watchButtonText.gameObject.SetActive (false);
                iconLessWatchButtonText.gameObject.SetActive (true);
                break;
            case "01":
                youtubLogo.gameObject.SetActive (false);
                youtubeIcon.gameObject.SetActive (true);
                watchButtonText.gameObject.SetActive (true);
                iconLessWatchButtonText.gameObject.SetActive (false);
                break;
            }
        }

        public void OnWatchButtonClick ()
        {
            Analytics.LogFeedItemClick ("WatchButton");
            Application.OpenURL (buttonURL);
        }
    }
}
