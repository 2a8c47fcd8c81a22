/*
 * Plays the crate-opening animation and then reveals the reward popup. Activating the object
 * (SetTextMessage and SetSpriteMessage both do this) runs OnEnable. OnEnable loads four crate
 * frames named from openCrateColor and starts StartCrateAnimation. That coroutine flips through
 * the frames and hands off to ScaleCrateImage, then MovingCrateImage, then OpenPopup, each
 * starting the next from a tween completion callback. Disabling cancels any running move tween,
 * resets the crate and popup to their start poses, and releases the sprites that were loaded.
 * openCrateColor must be set before activation and left unchanged until deactivation, because both
 * load and release build their paths from it.
 */
using MovementEffects;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia {
    public partial class CratePopup : MonoBehaviour {
        public float crateDestinationTime = 1.0f;
        public float alphaZeroToOneTime = 1.0f;
        [Space]
        [Header("All Animation Time Manager")]
        public float scalingTime;
        public float popupDestinationTime = 1.0f;
        public Image[] popupImages;
        public GameObject popupBG;

        public Image giftImage;
        public Image crateImage;
        public Text textMessage;
        public string openCrateColor = null;
        private string giftGunName;
        [Space]
        public List<Sprite> crateSprite = new List<Sprite>();
        private LTDescr _movecratedestinationLTDescr;
        private LTDescr _movepopupdestinationLTDescr;
        private void OnEnable() {
            // Builds paths "CrateUi/<color>1" to "CrateUi/<color>4", so for "Green" the list gets
            // Green1..Green4 in that order.
            for (int i = 1; i <= 4; i++) {
                crateSprite.Add(SpriteManager.Instance.LoadSpriteAtPath("CrateUi/" + openCrateColor + i));
            }
            // Shows the first frame at once, before the coroutine takes its first step.
            crateImage.sprite = crateSprite[0];
            Timing.RunCoroutine(StartCrateAnimation());
        }
        private void OnDisable() {
            // Zero scale hides the gift image until the popup is shown again.
            giftImage.transform.localScale = Constants.vector3Zero;
            MainMenuManager.Instance.UnloadResourceImage(giftImage);
            // Only the two move tweens keep handles, and each completion callback nulls its
            // handle, so a non-null handle means that move is still running.
            if (_movecratedestinationLTDescr != null) {
                LeanTween.cancel(_movecratedestinationLTDescr.uniqueId);
            }
            if (_movepopupdestinationLTDescr != null) {
                LeanTween.cancel(_movepopupdestinationLTDescr.uniqueId);
            }
            // Puts the crate and popup back at their start positions and scales so the next
            // activation replays from the same pose.
            ResetAllAnimation();
            // Releases the same four paths that OnEnable loaded, which is why openCrateColor has
            // to be unchanged between the two.
            for (int i = 1; i <= 4; i++) {
                SpriteManager.Instance.RemoveSprite("CrateUi/" + openCrateColor + i);
            }
            crateSprite.Clear();

        }
        /// <summary>
        /// Four frames at 0.035 s each take about 0.14 s before the scale tweens begin.
        /// </summary>
        public IEnumerator<float> StartCrateAnimation() {
            crateImage.gameObject.SetActive(true);
            for (int i = 1; i <= 4; i++) {
                crateImage.sprite = crateSprite[i - 1];
                yield return Timing.WaitForSeconds(.035f);
            }
            ScaleCrateImage();
        }

        /// <summary>
        /// Two chained tweens of scalingTime each: from the reset scale of 1.5 up to 1.6 with an
        /// elastic ease-in, then down to 1 with an elastic ease-out. Only after that does the crate
        /// move.
        /// </summary>
        private void ScaleCrateImage() {
            LeanTween.scale(crateImage.gameObject, Vector3.one * 1.6f, scalingTime)
                .setEase(LeanTweenType.easeInElastic)
                .setOnComplete(() => {
                    LeanTween.scale(crateImage.gameObject, Vector3.one, scalingTime)
                         .setEase(LeanTweenType.easeOutElastic)
                         .setOnComplete(() => {
                             MovingCrateImage();
                         });
                });
        }
        void MovingCrateImage() {
            // The handle is stored so OnDisable can cancel the move mid-flight, and it is cleared
            // once the move ends.
            _movecratedestinationLTDescr = LeanTween.move(crateImage.GetComponent<RectTransform>(),
                                           destinationValueCrate, crateDestinationTime).setEase(LeanTweenType.easeInOutCubic).setOnComplete(() => {
                                               OpenPopup();
                                               _movecratedestinationLTDescr = null;
                                           });
        }
        void OpenPopup() {
            // The move and the scale start together because the scale tween is started from
            // setOnStart. The popup grows from the zero scale set in ResetAllAnimation to 1 over
            // the same popupDestinationTime.
            _movepopupdestinationLTDescr = LeanTween.move(popupBG.GetComponent<RectTransform>(),
                                           destinationValuePopup, popupDestinationTime)
                                           .setEase(LeanTweenType.easeInCubic).setOnStart(() => {
                                               LeanTween.scale(popupBG.gameObject, Vector3.one, popupDestinationTime)
                                               .setEase(LeanTweenType.easeInCubic);
                                           }).setOnComplete(() => {
                                               // popupBG must carry a FlashAnimation component, or
                                               // this call fails when the move ends.
                                               popupBG.GetComponent<FlashAnimation>().StartAnimation();
                                               _movepopupdestinationLTDescr = null;
                                           });
        }
        private void ResetAllAnimation() {
            popupBG.transform.localPosition = startPositionPopup;
            popupBG.transform.localScale = Constants.vector3Zero;
            crateImage.transform.localPosition = startPositionCrate;
            crateImage.transform.localScale = Constants.vector3One * 1.5f;
        }
        /// <summary>
        /// popupImages[0] follows okBtn and popupImages[1] follows shwMe. Calling with no arguments
        /// hides both.
        /// </summary>
        public void PopupButtonsManager(bool okBtn = false, bool shwMe = false) {
            popupImages[0].gameObject.SetActive(okBtn);
            popupImages[1].gameObject.SetActive(shwMe);
        }
        /// <summary>
        /// Activating here fires OnEnable, so openCrateColor and the button state must already be
        /// set when this is called.
        /// </summary>
        public void SetTextMessage(string message, string spriteName) {
            textMessage.text = message;
            MainMenuManager.Instance.LoadSprite(giftImage, spriteName);
            gameObject.SetActive(true);
        }
        /// <summary>
        /// Keeps the bare name so the equip handler can equip it, and loads the image from
        /// "GunImage/" plus that name.
        /// </summary>
        public void SetSpriteMessage(string message, string spriteName) {
            textMessage.text = message;
            giftGunName = spriteName;
            MainMenuManager.Instance.LoadSprite(giftImage, "GunImage/" + spriteName);
            gameObject.SetActive(true);
        }
        /// <summary>
        /// When a gun name is stored, this hides the crate panel, equips the gun and forgets the
        /// name; otherwise it only closes. Both paths remove the "GUI/GunWeapons" atlas.
        /// </summary>
        public void OnPressedPopupEquipButton() {
            if (!string.IsNullOrEmpty(giftGunName)) {
                MainMenuManager.Instance.cratePanelScript.gameObject.SetActive(false);
                MainMenuManager.Instance.EquipGiftGun(giftGunName);
                giftGunName = null;
            }
            gameObject.SetActive(false);
            AtlasManager.Instance.RemoveAtlas("GUI/GunWeapons");
        }
        public void OnPressedPopupCancelButton() {
            gameObject.SetActive(false);
            giftGunName = null;
            AtlasManager.Instance.RemoveAtlas("GUI/GunWeapons");
        }
    }
}
