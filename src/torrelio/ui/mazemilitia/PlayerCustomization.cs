using UnityEngine;
using UnityEngine.UI;

namespace torrelio.ui.mazemilitia
{
    /// <summary>
    /// The character screen: the menu model in its saved outfit, with the camera turned to it.
    /// </summary>
    public class PlayerCustomization : MonoBehaviour
    {
        public PlayerBodyReference playerBodyReference;

        /// <summary>
        /// Shown by the camera controller once the camera has turned to the model.
        /// </summary>
        public Button fullScreenButton;

        /// <summary>
        /// Back returns to the dashboard, which restores the heading buttons hidden here.
        /// </summary>
        public void EnableInUi()
        {
            gameObject.SetActive(true);
            MainMenuManager.Instance.mainMenuHeading.OnPlayerCustomizationTimeButtons();
            playerBodyReference.GiveEquippedItems();
            fullScreenButton.gameObject.SetActive(false);
            MainMenuManager.Instance.uiCameraController.CustomizationUiEnabled(true);
            MainMenuManager.Instance.useFaderForBackButton = false;
            MainMenuManager.Instance.SetBackButtonPressEvent(() =>
            {
                gameObject.SetActive(false);
                MainMenuManager.Instance.uiCameraController.SwitchedToDashboard();
                MainMenuManager.Instance.EnableInUi();
            }, true);
        }
    }
}
