/*
 * Drives a character-selection screen: OnEnable loads a sprite atlas and a texture set from
 * Resources and skins the bars, buttons and every thumbnail in the grid, Start restores or applies
 * a selection, and OnDisable destroys the copies. Picking a thumbnail toggles its highlight
 * through Utility.ToggleSliderSelection and puts the texture keyed by the thumbnail's GameObject
 * name on the model renderer. OK writes that name to CharacterConfigurationData as ClothColorName,
 * and RestoreData finds the thumbnail by the same name, so thumbnail names, texture names and
 * saved values must match.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class CharacterSelectionPanel : MonoBehaviour
    {
        public Atlas panelAtlas;

        public TextureReferencesByName characterTextureAtlas;

        /// <summary>
        /// Its name is both the texture key and the saved ClothColorName; the Inspector value acts
        /// as the default and is handed by ref to Utility.ToggleSliderSelection.
        /// </summary>
        public GameObject currentlySelectedCharacter;

        public Renderer modelRenderer;

        public Image topbarImage;

        public Button okButton;
        public Button backButton;

        public Image bottomBarImage;


        public RectTransform centerRectTransform;

        Action backButtonAction;

        /// <summary>
        /// Scale animation handed to Utility.ToggleSliderSelection when the highlighted thumbnail
        /// changes.
        /// </summary>
        IButtonAnimation _buttonAnimationBehaviour = new ButtonUpDownAnimation();
        #region Public Methods

        /// <summary>
        /// ApplyConfigsOnModelPlayer runs after the toggle, which receives
        /// currentlySelectedCharacter by ref, so the model texture follows whatever that field
        /// holds afterwards.
        /// </summary>
        public void OnCharacterSelected(GameObject selectedObject)
        {
            AnimateSelectedButton(selectedObject);
            ApplyConfigsOnModelPlayer();
        }
        /// <summary>
        /// The choice is persisted only here, so browsing thumbnails without pressing OK leaves the
        /// saved value unchanged.
        /// </summary>
        public void OnOkButtonClicked()
        {
            SetSelectedCharacterConfig();
        }

        public void OnBackButtonClicked()
        {
            backButtonAction();
        }

        #endregion Public Methods

        #region Setters For Config

        void SetSelectedCharacterConfig()
        {
            CharacterConfigurationData.Instance.ClothColorName = currentlySelectedCharacter.name;
        }

        #endregion Setters For Config

        #region Modifying Appearance

        void ApplyConfigsOnModelPlayer()
        {
            // Writing through Renderer.material gives this renderer its own material instance, so
            // the texture change does not alter the shared material.
            modelRenderer.material.mainTexture = characterTextureAtlas.GetTexture(currentlySelectedCharacter.name);
        }

        void LoadTextures()
        {
            // The panel works on Instantiate copies of both assets, so UnLoadTextures destroys the
            // copies rather than the loaded Resources assets.
            var atlasFromResources = Resources.Load<Atlas>("CharacterSelectionScreenAtlas");
            panelAtlas = Instantiate(atlasFromResources);


            var texturesFromResources = Resources.Load<TextureReferencesByName>("PlayerTextureReferences");
            characterTextureAtlas = Instantiate(texturesFromResources);


            panelAtlas.AssignSprite(topbarImage, "topbar");
            panelAtlas.AssignSprite(okButton.image, "buttonbg");
            panelAtlas.AssignSprite(backButton.image, "buttonbg");
            panelAtlas.AssignSprite(bottomBarImage, "bottombar");
            var buttonGroup = GetComponentInChildren<GridLayoutGroup>().transform;


            // Each grid child needs at least three children in this order: selected highlight,
            // thumbnail background, and character image, whose sprite is looked up by the button's
            // own name.
            for (int i = 0; i < buttonGroup.childCount; i++)
            {
                Transform child = buttonGroup.GetChild(i);
                panelAtlas.AssignSprite(child.GetChild(0).GetComponent<Image>(), "thumbnailselected");
                panelAtlas.AssignSprite(child.GetChild(1).GetComponent<Image>(), "thumbnailbg");
                panelAtlas.AssignSprite(child.GetChild(2).GetComponent<Image>(), child.name);
            }

            // The loaded originals are no longer referenced from here when UnloadUnusedAssets
            // runs, leaving only the copies held by the fields.
            atlasFromResources = null;
            texturesFromResources = null;
            Resources.UnloadUnusedAssets();
        }

        void UnLoadTextures()
        {
            if (panelAtlas != null)
            {
                panelAtlas.DestroyAtlas();
            }

            if (characterTextureAtlas != null)
            {
                characterTextureAtlas.DestroyAtlas();
            }
        }

        #endregion Modifying Appearance

        #region DataRestore

        bool IsDataSaved()
        {
            return CharacterConfigurationData.Instance.IsDataSaved();
        }

        void AnimateSelectedButton(GameObject nextSelection)
        {
            // First callback hides the highlight (child 0) of the previous selection if there is
            // one; second shows the highlight of nextSelection.
            Utility.ToggleSliderSelection(nextSelection, ref currentlySelectedCharacter, _buttonAnimationBehaviour, () =>
            {
                if (currentlySelectedCharacter != null)
                {
                    currentlySelectedCharacter.transform.GetChild(0).gameObject.SetActive(false);
                }
            }, () =>
            {
                nextSelection.transform.GetChild(0).gameObject.SetActive(true);
            });
        }

        GameObject GetGameObjectHavingName(string playerName)
        {
            var buttons = GetComponentInChildren<GridLayoutGroup>().transform;
            return Utility.GetChildOfName(buttons, playerName);
        }

        void CenterOnItem(RectTransform target)
        {
            // Uses the first ScrollRect under this panel and asks Utility to bring target into its
            // visible mask area.
            var scrollRect = GetComponentInChildren<ScrollRect>();
            Utility.GetItemInMaskAreaInScrollRect(target, scrollRect);
        }

        void RestoreData()
        {
            // If the saved name matches no thumbnail, the Inspector default stays selected rather
            // than being cleared.
            GameObject nextCharacterClothesSelection = GetGameObjectHavingName(CharacterConfigurationData.Instance.ClothColorName);
            if (nextCharacterClothesSelection != null)
            {
                currentlySelectedCharacter = nextCharacterClothesSelection;
            }
            AnimateSelectedButton(currentlySelectedCharacter);
            ApplyConfigsOnModelPlayer();
            CenterOnItem(currentlySelectedCharacter.GetComponent<RectTransform>());
        }

        #endregion DataRestore

        #region BaseCallBacks
        void OnEnable()
        {
            // Textures are loaded on each enable and destroyed on each disable, so the panel holds
            // no copies while hidden.
            LoadTextures();
        }

        void Start()
        {
            // Saved data wins; otherwise the default is shown and also saved as ClothColorName, so
            // a first visit stores a choice even without OK.
            if (IsDataSaved())
            {
                RestoreData();
            }

            else if (currentlySelectedCharacter != null)
            {
                AnimateSelectedButton(currentlySelectedCharacter);
                ApplyConfigsOnModelPlayer();
                SetSelectedCharacterConfig();
            }
        }

        void OnDisable()
        {
            UnLoadTextures();
        }
        #endregion BaseCallBacks
    }
}
