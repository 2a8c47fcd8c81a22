/*
 * Prompts the player to log in before buying, then closes; enabling always shows the Android text
 * and buttons and hides the iOS ones.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Ixnenor.MazeMilitia.PlayerData;

namespace torrelio.ui.mazemilitia
{
    public class InAppPopup : MonoBehaviour
    {
        public Text iosDetailsText,androidDetailsText;
        public GameObject iosButtons,androidButtons;
        
        private void OnEnable()
        {
            iosDetailsText.gameObject.SetActive(false);
            androidDetailsText.gameObject.SetActive(true);
            iosButtons.SetActive(false);
            androidButtons.SetActive(true);
        }

        public void OnLoginFbToBuyButtonClick()
        {
            // Opens the multiplayer entry of the main menu, then closes this popup.
            MainMenuManager.Instance.OnMultiplayerButtonPressed();
            OnClickLaterButtonClicked();
        }

        public void OnClickLaterButtonClicked()
        {
            gameObject.SetActive(false);
        }
    }
}
