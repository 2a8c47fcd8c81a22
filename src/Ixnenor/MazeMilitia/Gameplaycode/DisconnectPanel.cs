#region DiagnosticHeader

/* =====================================
Script Name        : DisconnectPanel.cs
Category           : Scripts/InGame
Script Description : Disconnect Panel
Scene Name         : GameScene
=====================================================================================
=================*/

#endregion DiagnosticHeader

using PathologicalGames;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Asks whether to leave the match after a disconnect.
    /// </summary>
    public class DisconnectPanel : MonoBehaviour
    {
        // Fields

        /// <summary>
        /// Local reference to transform
        /// </summary>
        public Transform myTransform;

        /// <summary>
        /// Method to show the disconnect ui
        /// </summary>
        public void EnableUI()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Method to hide the disconnect ui
        /// </summary>
        public void DisableUI()
        {
            gameObject.SetActive(false);
        }

        public void OnDisconnectButtonClicked()
        {
            // Leaves the match through the menu's back path and then hides the dialog.
            torrelio.ui.mazemilitia.MainMenuManager.Instance.BackButtonPressed(false, true);
            DisableUI();
        }

        /// <summary>
        /// Only hides the dialog and keeps the player in the match.
        /// </summary>
        public void OnContinueButtonClicked()
        {
            DisableUI();
        }

        void Awake()
        {
            myTransform = transform;
        }
    }
}
