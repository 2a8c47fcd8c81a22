// The editor-set values of the settings window, the rate-us and exit popups, the HUD layout editor with the match
// HUD controls it lays out, and the HUD's canvas.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using torrelio.ui.mazemilitia;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace MazeMilitia.Host
{
    public static partial class Scenes
    {
        static partial void MenuSettingsAndHud(SceneBuilder b)
        {
            var menu = b.Get<MainMenuManager>();
            SettingsWindow(menu.mainMenuHeading.settingsPanel, menu.customHudPanel);
            RateUs(menu.rateUsPopup);
            ExitPopup(menu.mainMenuHeading, menu.exitPanelPopup);
            HudEditor(menu.customHudPanel, menu.inGamePlayui);
            HudCanvas(menu.inGamePlayui);
        }

        /// The HUD's canvas knows the screen's shape from the menu's start; the camera-change button has a holder of
        /// its own in the HUD, which the HUD shows and hides.
        static void HudCanvas(InGamePlayUi hud)
        {
            GameObject canvas = hud.transform.parent.gameObject;
            canvas.AddComponent<CanvasResolutions>().canvas = canvas.AddComponent<CanvasScaler>();
            hud.cameraChangeButton.transform.SetParent(EditorValues.Child(hud.gameObject, "CameraChange").transform, false);
        }

        /// Music volume 0 to 10 and sensitivity 1 to 10 on sliders that report to the panel; a button a region; the
        /// button that opens the HUD layout editor.
        static void SettingsWindow(SettingScript settings, CustomHUDPanel hudEditor)
        {
            GameObject window = settings.transform.GetChild(0).gameObject;
            Slider music = settings.musicVolumeSlider;
            music.minValue = 0;
            music.maxValue = 10;
            music.wholeNumbers = true;
            music.onValueChanged.AddListener(settings.OnMusicVolumeChanged);
            Slider sensitivity = settings.sensitivitySlider;
            sensitivity.minValue = 1;
            sensitivity.maxValue = 10;
            sensitivity.onValueChanged.AddListener(settings.OnSensitivityChanged);
            foreach (string region in new[] { "ASIA", "EUROPE", "USA" })
            {
                string name = region.Substring(0, 1) + region.Substring(1).ToLower() + "Button";
                EditorValues.Button(window, name, () => settings.OnRegionSelected(region));
            }
            EditorValues.Button(window, "CustomHudButton", () => hudEditor.gameObject.SetActive(true));
        }

        /// Five star buttons, each lighting its filled star; rate now sends the rating.
        static void RateUs(RateUsPopup popup)
        {
            var filled = new Image[5];
            for (int i = 0; i < 5; i++)
            {
                int star = i;
                Button button = EditorValues.Button(popup.gameObject, "Star" + (i + 1), () => popup.ClickOnStart(star));
                filled[i] = EditorValues.Child(button.gameObject, "FilledStar", typeof(Image)).GetComponent<Image>();
            }
            popup.starImages = filled;
            popup.rateNowButton.onClick.AddListener(popup.RateNowButton);
            EditorValues.Button(popup.gameObject, "LaterButton", popup.OnNoButtonClicked);
        }

        /// The heading's exit button opens the popup; its window (child 0) holds the question, the reminder's day and
        /// hour (option n is hour n+1) and the yes and no buttons.
        static void ExitPopup(MainmenuHeading heading, ExitPanelPopup popup)
        {
            heading.Exitbuttons.onClick.AddListener(heading.OnExitButtonPressed);
            GameObject window = EditorValues.Child(popup.gameObject, "Panel", typeof(Image));
            window.transform.SetAsFirstSibling();
            foreach (Component part in new Component[] { popup.conformationText, popup.dayDropDown, popup.hourDropDown })
                part.transform.SetParent(window.transform, false);
            DropdownOptions(popup.dayDropDown, "Today", "Tomorrow");
            DropdownOptions(popup.hourDropDown, Enumerable.Range(1, 24).Select(h => h + ":00").ToArray());
            popup.hourDropDown.onValueChanged.AddListener(_ => popup.OnClickHourDropDown());
            EditorValues.Button(window, "YesButton", popup.ClickOnYesButton);
            EditorValues.Button(window, "NoButton", popup.ClickOnNoButton);
        }

        static void DropdownOptions(Dropdown dropdown, params string[] options)
        {
            dropdown.captionText = EditorValues.Child(dropdown.gameObject, "Label", typeof(Text)).GetComponent<Text>();
            dropdown.options = options.Select(o => new Dropdown.OptionData(o)).ToList();
        }

        /// The editor shows the match HUD's aim and reload buttons where the HUD has them, each with its scale slider
        /// (0.5 to 2) above it; the HUD's own buttons carry the setters that read the saved layout.
        static void HudEditor(CustomHUDPanel editor, InGamePlayUi hud)
        {
            HudControl(editor, hud.aimButton.gameObject, "AimButton", new Vector3(1150, 200, 0));
            HudControl(editor, hud.reloadButton.gameObject, "ReloadButton", new Vector3(1150, 350, 0));
            EditorValues.Button(editor.gameObject, "ResetButton", editor.OnResetButtonClicked);
            EditorValues.Button(editor.gameObject, "DoneButton", () => editor.gameObject.SetActive(false));
        }

        static void HudControl(CustomHUDPanel editor, GameObject hudObject, string elementName, Vector3 position)
        {
            GameObject control = EditorValues.Child(editor.gameObject, elementName, typeof(Image));
            control.transform.position = position;
            Slider slider = EditorValues.Child(editor.gameObject, elementName + "Scale", typeof(Slider)).GetComponent<Slider>();
            slider.minValue = 0.5f;
            slider.maxValue = 2f;
            slider.value = 1f;
            var controller = control.AddComponent<CustomHUDObjectController>();
            controller.elementName = elementName;
            controller.scaleSlider = slider;
            controller.yDelta = 20;
            slider.onValueChanged.AddListener(_ => controller.OnScaleSliderChanged());
            hudObject.transform.position = position;
            hudObject.AddComponent<CustomHUDObjectSetter>().elementName = elementName;
        }
    }
}
