// The editor-set values of the main menu's dashboard panels: crates, missions and the news feed.
using System;
using UnityEngine;
using UnityEngine.UI;
using torrelio.ui.mazemilitia;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace MazeMilitia.Host
{
    public static partial class Scenes
    {
        static partial void MenuPanels(SceneBuilder b)
        {
            var menu = b.Get<MainMenuManager>();
            CratePanel(menu.cratePanelScript);
            MissionPanel(menu.missionPanelUi);
            NewsFeedPanel(menu.newsFeedUiPanel);
        }

        /// The crate window (child 0, the part the crate button scales in) with the rent, free and ad crates, their
        /// claim buttons, and a close button whose On Click hides the panel.
        static void CratePanel(CrateScript crates)
        {
            GameObject window = EditorValues.Child(crates.gameObject, "Crates", typeof(Image));
            var buttons = new Button[3];
            var claims = new Button[3];
            string[] names = { "RentCrate", "FreeCrate", "AdCrate" };
            for (int i = 0; i < 3; i++)
            {
                GameObject crate = EditorValues.Button(window, names[i]).gameObject;
                // Child 1 and 2 are the unselected and selected looks CrateButtonSelect toggles.
                EditorValues.Child(crate, "Crate", typeof(Image));
                EditorValues.Child(crate, "Unselected", typeof(Image));
                EditorValues.Child(crate, "Selected", typeof(Image));
                buttons[i] = crate.GetComponent<Button>();
                GameObject claim = EditorValues.Button(window, names[i] + "Claim").gameObject;
                claims[i] = claim.GetComponent<Button>();
            }
            // The rent crate shows its price until claimed, then its cooldown.
            var rent = buttons[0].gameObject.AddComponent<RentCrateTimer>();
            rent.rentCrateButton = buttons[0];
            rent.moneyObject = EditorValues.Child(buttons[0].gameObject, "Price", typeof(Image));
            rent.TimerObject = EditorValues.Child(buttons[0].gameObject, "Cooldown", typeof(Image));
            rent.rentCrateTimerText = EditorValues.Child(rent.TimerObject, "Timer", typeof(Text)).GetComponent<Text>();
            var free = buttons[1].gameObject.AddComponent<CrateTimer>();
            free.freeCrateButton = buttons[1];
            free.freeCrateTimerText = EditorValues.Child(buttons[1].gameObject, "Timer", typeof(Text)).GetComponent<Text>();
            crates.CrateButtons = buttons;
            crates.ClaimButtons = claims;
            EditorValues.Button(window, "CloseButton", () => crates.gameObject.SetActive(false));
        }

        /// The mission panel holds its mission list (one button a mission, paged by the scroll snap along the panel's
        /// foot; a button's On Click centres it) and the explosive counts; it shows the missions' atlas.
        static void MissionPanel(MissionPanelUI panel)
        {
            Resources.Prefabs["GUI/MissionAtlas"] = new SceneDefinition(typeof(Atlas));
            EditorValues.Objects(panel, "explosiveValuesText", "FragGrenadeCount", "RemoteC4Count", "MedKitCount");
            MissionScrollView list = panel.missionScrollView;
            list.name = "MissionList";
            list.transform.SetParent(panel.transform, false);
            list.gameObject.SetActive(true);
            // The button at the centre of the snap's view is magnified and selected.
            list.isMagnification = true;
            list.rectTransform = (RectTransform)list.horizontalScrollSnap.transform;
            list.transform.localPosition = new Vector3(0f, -200f, 0f);
            Transform content = list.horizontalScrollSnap.gameObject.AddComponent<ScrollRect>().content;
            int missions = MissionsDataHolder.Instance.missionsDataList.Count;
            list.missionButtons = new MissionButtonManager[missions];
            for (int id = 1; id <= missions; id++)
            {
                GameObject go = EditorValues.Button(content.gameObject, "Mission" + id).gameObject;
                EditorValues.Child(go, "Number", typeof(Text)).GetComponent<Text>().text = id.ToString();
                var button = go.AddComponent<MissionButtonManager>();
                button.missionId = id;
                for (int s = 1; s <= 3; s++)
                {
                    button.blankStar.Add(EditorValues.Child(go, "BlankStar" + s, typeof(Image)).GetComponent<Image>());
                    button.star.Add(EditorValues.Child(go, "Star" + s, typeof(Image)).GetComponent<Image>());
                }
                button.lockImage = EditorValues.Child(go, "Lock", typeof(Image)).GetComponent<Image>();
                list.missionButtons[id - 1] = button;
                // Only the button takes the touch (and the magnifier's ray): its number, stars and lock do not.
                foreach (Graphic part in go.GetComponentsInChildren<Graphic>(true)) part.raycastTarget = part.gameObject == go;
                int missionId = id;
                go.GetComponent<Button>().onClick.AddListener(() => panel.SetMissionButtonCenter(missionId));
            }
        }

        /// The news feed: its slides with their page dots, and the card its suggestions are made from.
        static void NewsFeedPanel(NewsFeedPanel feed)
        {
            Resources.Prefabs["GUI/NewsFeed"] = new SceneDefinition(typeof(Atlas));
            // The card is a prefab, not a closed panel of the scene.
            Resources.Prefabs["Prefabs/NotificationPrefab"] = new SceneDefinition(typeof(NotificationPrefab));
            UnityEngine.Object.DestroyImmediate(feed.notificationPrefab.gameObject);
            feed.notificationPrefab = Resources.Load<NotificationPrefab>("Prefabs/NotificationPrefab");
            EditorValues.Objects(feed, "slidePanel", "Slide1", "Slide2", "Slide3");
            EditorValues.Objects(feed, "panelSlider", "Dot1", "Dot2", "Dot3");
        }
    }
}
