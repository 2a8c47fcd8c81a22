// The editor-set values of the main menu heading's panels: store, profile, settings, clans, ranking and invite.
using UnityEngine;
using UnityEngine.UI;
using torrelio.ui.mazemilitia;

namespace MazeMilitia.Host
{
    public static partial class Scenes
    {
        static partial void MenuShop(SceneBuilder b)
        {
            var menu = b.Get<MainMenuManager>();
            var heading = menu.mainMenuHeading;
            // The heading opens these panels by scaling up their first child, the window itself.
            GameObject profileWindow = HeadingWindow(menu.profilePanel);
            HeadingWindow(heading.settingsPanel);
            GameObject clanWindow = HeadingWindow(menu.clanPanel);
            // The clan panel's parts sit in its window, and the top clans' lists in theirs.
            var clans = menu.clanPanel;
            foreach (Component part in new Component[] { clans.headerButtonPanel, clans.topClanPanel, clans.joinClanPanel,
                clans.myClanPanel, clans.createClanPanel, clans.myClanWarPanel })
                part.transform.SetParent(clanWindow.transform, false);
            clans.topClanPanel.topClanBasePanel.transform.SetParent(clans.topClanPanel.transform, false);
            clans.topClanPanel.topClanDetailPanel.transform.SetParent(clans.topClanPanel.transform, false);
            // The profile and ranking windows close by their close buttons' On Click: the panel's SetActive(false).
            EditorValues.Button(profileWindow, "CloseButton", () => menu.profilePanel.gameObject.SetActive(false));
            EditorValues.Button(heading.fbLeaderboard.gameObject, "CloseButton", () => heading.fbLeaderboard.gameObject.SetActive(false));
            // The leaderboard's atlas of rank backgrounds and medals, loaded when the ranking opens.
            Resources.Prefabs["GUI/LeaderBoard"] = new SceneDefinition(typeof(Atlas));
        }

        static GameObject HeadingWindow(Component panel)
        {
            GameObject window = EditorValues.Child(panel.gameObject, "Panel");
            window.transform.SetAsFirstSibling();
            return window;
        }
    }
}
