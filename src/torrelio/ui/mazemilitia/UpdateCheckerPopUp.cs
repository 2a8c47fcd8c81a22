/*
 * Backs an update popup whose update button opens playStoreURL and whose exit button quits the
 * application.
 */
using UnityEngine;

namespace torrelio.ui.mazemilitia
{
    public class UpdateCheckerPopUp : MonoBehaviour
    {
        public string playStoreURL;
        public string appStoreURL;

        public void OnUpdateButtonClicked()
        {
            Application.OpenURL(playStoreURL);
        }

        public void OnExitButtonClicked()
        {
            Application.Quit();
        }
    }
}
