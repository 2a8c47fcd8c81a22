/*
 * Shows one day tile of the daily gift panel. The controller's SetInfo maps a status code to which
 * overlay panels are visible, and clicking the tile forwards to the controller's GetGift.
 * ExecuteInEditMode also runs the component's callbacks in the editor.
 */
using UnityEngine;
using UnityEngine.UI;

namespace torrelio.ui.mazemilitia {
    [ExecuteInEditMode]
    public class DailyGiftItem : MonoBehaviour {

        [Header("References")]
        public Text day;
        public Text GiftInfo;
        public GameObject GiftedPanel;
        public GameObject LockedPanel;

        private bool UseLockedPanel;
        private DailyGiftController controller;

        #region ExtraFunctionns
        void OnEnable() {

        }
        #endregion
        #region Functions
        /// <summary>
        /// Codes 0, 1 and 2 choose a state, and any other value leaves the panels as they are.
        /// Either panel may be unassigned, since each state checks for null.
        /// </summary>
        public void SetInfo(DailyGiftController Controller, short status = 0, bool _UseLockedPanel = false) {
            controller = Controller;
            UseLockedPanel = _UseLockedPanel;
            if (status == 0) {
                CanNotGetGiftYet();
            }
            else if (status == 1) {
                CanGetGift();
            }
            else if (status == 2) {
                AllreadyCollected();
            }
        }
        /// <summary>
        /// The controller is only known after SetInfo has run.
        /// </summary>
        public void OnClickGetGift() {
            controller.GetGift();
        }
        #endregion
        #region States
        private void CanNotGetGiftYet() {
            if (GiftedPanel != null) {
                GiftedPanel.SetActive(false);
            }
            // The locked overlay shows only when the controller asks for it through
            // LockInActiveGifts.
            if (UseLockedPanel && LockedPanel != null) {
                LockedPanel.SetActive(true);

            }
            else if (LockedPanel != null) {
                LockedPanel.SetActive(false);
            }
        }
        private void CanGetGift() {
            if (GiftedPanel != null) {
                GiftedPanel.SetActive(false);
            }
            if (LockedPanel != null) {
                LockedPanel.SetActive(false);
            }
        }
        private void AllreadyCollected() {
            if (GiftedPanel != null) {
                GiftedPanel.SetActive(true);
            }
            if (LockedPanel != null) {
                LockedPanel.SetActive(false);
            }

        }
        #endregion
    }
}
