// The host's scene and prefab list: for each scene the game loads, the root scripts it starts, and the few
// values the scene's author set in the editor that a job needs (ARCHITECTURE.md, "Scenes and prefabs").
using UnityEngine;
using UnityEngine.SceneManagement;
using torrelio.ui.mazemilitia;
using Ixnenor.MazeMilitia.Gameplaycode;
using Ixnenor.MazeMilitia.Database;
using com.ixnenor.mazemilitia;

namespace MazeMilitia.Host
{
    public static partial class Scenes
    {
        public static void Register()
        {
            SceneManager.Scenes.Clear();
            Resources.Prefabs.Clear();

            // The first scene: logo, language box on first launch, loading screen, network time.
            Add("Logo", new SceneDefinition(typeof(ScreenFader), typeof(LogoVideoPlayer), typeof(LogoReveal),
                typeof(SelectLanguageBox), typeof(LoadingPanel), typeof(InternetTime), typeof(DownloadObbExample))
            {
                Setup = b =>
                {
                    var logo = b.Get<LogoVideoPlayer>();
                    logo.languageSelectionBox = b.Get<SelectLanguageBox>().gameObject;
                    logo.internetTime = b.Get<InternetTime>().gameObject;
                    logo.languageSelectionBox.SetActive(false);
                    logo.internetTime.SetActive(false);
                    b.Get<LoadingPanel>().gameObject.SetActive(false);
                    b.Get<ScreenFader>().fadeImage.gameObject.SetActive(false);
                    // The language box lists one button per language; each also sets I2's language, as the
                    // I2 SetLanguage component on it does.
                    var box = b.Get<SelectLanguageBox>();
                    foreach (string language in new[] { "English", "Spanish", "French", "German", "Portuguese", "Russian" })
                    {
                        var button = new GameObject(language, typeof(UnityEngine.UI.Image), typeof(UnityEngine.UI.Button)).GetComponent<UnityEngine.UI.Button>();
                        button.transform.SetParent(box.content, false);
                        button.onClick.AddListener(() => box.LanguageButtonClick(button));
                        button.onClick.AddListener(() => I2.Loc.LocalizationManager.CurrentLanguage = language);
                    }
                }
            });
            // The main menu: its managers; every panel and popup they reference is made by the scene builder, closed.
            Add("Mainmenu", new SceneDefinition(typeof(AWSManager), typeof(SendToDB), typeof(DataManager), typeof(UpdateChecker),
                typeof(AudioManager), typeof(HeyzapAdManager), typeof(IAPurchaser), typeof(MyFB), typeof(PhotonLauncher),
                typeof(NetworkManager), typeof(PrefabManager), typeof(AtlasManager), typeof(SpriteManager), typeof(PopupSequencer),
                typeof(TimerConnection), typeof(TimerUpgrader), typeof(MissionsManager), typeof(ScreenFader),
                typeof(StartScreenUIManager), typeof(StartGameUI), typeof(MainMenuManager), typeof(UIManager), typeof(MatchDataManager), typeof(MainMenuRecommendItem))
            {
                Setup = b =>
                {
                    var menu = b.Get<MainMenuManager>();
                    // The daily gift calendar sits in its own popup panel.
                    var dailyGiftPanel = EditorValues.Child(menu.dailyGiftController.transform.parent.gameObject, "DailyGiftPanel");
                    dailyGiftPanel.SetActive(false);
                    menu.dailyGiftController.transform.SetParent(dailyGiftPanel.transform, false);
                    menu.dailyGiftController.gameObject.SetActive(true);
                    EditorValues.Objects(menu, "mainmenuPanels", "LeftPanel", "Dashboard", "RightPanel");
                    EditorValues.Objects(menu.mainMenuHeading, "AllMainmenuText", "Cash", "Gold", "Level", "Diamond");
                    EditorValues.Child(menu.enternamePopup.gameObject, "Panel").transform.SetAsFirstSibling();
                    // The localization parameters' object is live in the scene: texts ask it for their {[PARAM]} values.
                    menu.globalLocalizationParam.gameObject.SetActive(true);
                    MenuPanels(b);
                    MenuShop(b);
                    MenuPopups(b);
                    MenuGifts(b);
                    MenuCratesAndWeapons(b);
                    MenuStoreAndAds(b);
                    MenuMissions(b);
                    MenuPlayer(b);
                    MenuSettingsAndHud(b);
                }
            });
            MatchScenes();
            OnlineScenes();
            LanScenes();
        }

        // The editor-set values of the menu's panels, by area (Host/Menu/*.cs).
        static partial void MenuPanels(SceneBuilder b);
        static partial void MenuShop(SceneBuilder b);
        static partial void MenuPopups(SceneBuilder b);
        static partial void MenuGifts(SceneBuilder b);
        // The match scenes and prefabs (Host/Match/*.cs): the scenes and the player prefab; the HUD's editor values
        // (called from each match scene's Setup); the online and LAN scenes and their editor values.
        static partial void MatchScenes();
        static partial void MatchHud(SceneBuilder b);
        static partial void OnlineScenes();
        static partial void LanScenes();
        static partial void MenuCratesAndWeapons(SceneBuilder b);
        static partial void MenuStoreAndAds(SceneBuilder b);
        static partial void MenuMissions(SceneBuilder b);
        static partial void MenuPlayer(SceneBuilder b);
        static partial void MenuSettingsAndHud(SceneBuilder b);

        static void Add(string name, SceneDefinition definition)
        {
            SceneManager.Scenes.Add(new System.Collections.Generic.KeyValuePair<string, SceneDefinition>(name, definition));
        }
    }
}
