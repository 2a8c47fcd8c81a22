// The editor-set values of the menu's economy popups: the daily gift calendar, its reward and first-day popups, the
// weapon tutorial's overlay, and the level-up popup.
using UnityEngine;
using UnityEngine.UI;
using torrelio.ui.mazemilitia;

namespace MazeMilitia.Host
{
    public static partial class Scenes
    {
        static partial void MenuGifts(SceneBuilder b)
        {
            var menu = b.Get<MainMenuManager>();
            DailyGiftCalendar(menu.dailyGiftController, b.Get<StartGameUI>());
            DailyBonusReward(menu.dailyBonusRewardPopup);
            FirstDayBonusPopup(menu.firstDayBonus);
            menu.tutorialWeaponButton = TutorialOverlay(menu.tutorialWeaponButton, "Prefabs/TutorialWeaponButton", "WeaponButton");
            LevelUpPopup(menu.levelUpgradePopup);
        }

        /// The calendar's twenty days (children "0".."19", the names its claim check compares with the day count) in
        /// the scroll view that focuses today's; the four named rewards' labels sit in their days; the claim and close
        /// buttons run the controller's GetGift and OnCloseButtonClicked.
        static void DailyGiftCalendar(DailyGiftController calendar, StartGameUI startUi)
        {
            // The calendar's panel is open in the scene: the controller loads the saved day (OnEnable) before the menu
            // checks today's gift against it, and the menu hides the panel when there is nothing to claim. It wakes after
            // the managers it reads (DataManager, AtlasManager) and before the menu, as the scene's start UI does.
            GameObject panel = calendar.transform.parent.gameObject;
            panel.transform.SetParent(startUi.transform, false);
            panel.SetActive(true);
            Resources.Prefabs["GUI/DailyBonusUi"] = new SceneDefinition(typeof(Atlas));
            Magnification days = calendar.MagnificationScript;
            days.name = "Days";
            days.transform.SetParent(calendar.transform, false);
            days.gameObject.SetActive(true);
            days.DailyGiftControllerScript = calendar;
            days.Buttons = new GameObject[20];
            for (int i = 0; i < days.Buttons.Length; i++)
            {
                GameObject day = EditorValues.Button(days.horizontalScrollSnap.gameObject, i.ToString()).gameObject;
                var item = day.AddComponent<DailyGiftItem>();
                item.day = EditorValues.Child(day, "Day", typeof(Text)).GetComponent<Text>();
                item.day.text = "Day " + (i + 1);
                item.GiftedPanel = EditorValues.Child(day, "Collected", typeof(Image));
                item.GiftedPanel.AddComponent<Text>().text = "Collected";
                item.GiftedPanel.SetActive(false);
                item.LockedPanel = EditorValues.Child(day, "Locked", typeof(Image));
                item.LockedPanel.SetActive(false);
                days.Buttons[i] = day;
            }
            DayReward(days.Buttons[3], calendar.day4, calendar.day4P, calendar.day4M);
            DayReward(days.Buttons[7], calendar.day8, calendar.day8EB, calendar.day8M);
            DayReward(days.Buttons[12], calendar.day13, calendar.day13P, calendar.day13R);
            DayReward(days.Buttons[18], calendar.day19, calendar.day19P, calendar.day19G);
            calendar.ClaimButton.gameObject.AddComponent<Image>();
            calendar.ClaimButton.onClick.AddListener(calendar.GetGift);
            calendar.closeButton.onClick.AddListener(calendar.OnCloseButtonClicked);
        }

        static void DayReward(GameObject day, Text label, params Image[] looks)
        {
            label.transform.SetParent(day.transform, false);
            day.GetComponent<DailyGiftItem>().GiftInfo = label;
            foreach (Image look in looks) look.transform.SetParent(day.transform, false);
        }

        /// The reward popup's collect button carries its label; the flash plays behind the reward when it opens.
        static void DailyBonusReward(DailyBonusRewardPopup popup)
        {
            Button collect = EditorValues.Button(popup.gameObject, "CollectButton", popup.OnCollectButtonClicked);
            popup.buttonText.transform.SetParent(collect.transform, false);
            FlashAnimation flash = popup.flashAnimation;
            flash.transform.SetParent(popup.transform, false);
            flash.transform.SetAsFirstSibling();
            flash.callOnEnable = false;
            flash.gameObject.SetActive(true);
            Resources.Prefabs["GUI/FlashAnimation"] = new SceneDefinition(typeof(Atlas));
            Resources.Prefabs["GUI/FlashAnimation1"] = new SceneDefinition(typeof(Atlas));
        }

        /// The first-day bonus reveals its four rewards' labels one by one, then its OK button.
        static void FirstDayBonusPopup(FirstDayBonus bonus)
        {
            RewardLabel(bonus.m4carbineText, "MK18");
            RewardLabel(bonus.propackText, "Pro-Pack 60 min");
            RewardLabel(bonus.cashgoldText, "1000 Cash 100 Gold");
            RewardLabel(bonus.diamondText, "10 Diamonds");
            bonus.okbutton.name = "OkBonusButton";
            bonus.okbutton.gameObject.AddComponent<Button>().onClick.AddListener(bonus.OnOkButtonClick);
            bonus.okbutton.gameObject.SetActive(false);
        }

        static void RewardLabel(GameObject label, string text)
        {
            label.AddComponent<Text>().text = text;
            label.SetActive(false);
        }

        /// A tutorial overlay is a prefab: its first child is the button the player is pointed at.
        static GameObject TutorialOverlay(GameObject sceneDefault, string path, string button)
        {
            Resources.Prefabs[path] = new SceneDefinition(typeof(Image))
            {
                Setup = p =>
                {
                    GameObject overlay = p.Get<Image>().gameObject;
                    overlay.name = path.Substring(path.LastIndexOf('/') + 1);
                    EditorValues.Button(overlay, button);
                }
            };
            Object.DestroyImmediate(sceneDefault);
            return Resources.Load<GameObject>(path);
        }

        /// The level-up window (child 0, the part that scales in) with its 2x and close buttons.
        static void LevelUpPopup(LevelupgradePopup popup)
        {
            EditorValues.Child(popup.gameObject, "Panel", typeof(Image)).transform.SetAsFirstSibling();
            popup.twoXBonusBtn.onClick.AddListener(popup.OnX2BonusButtonClicked);
            popup.closeButton.onClick.AddListener(popup.OnCloseButtonClick);
        }
    }
}
