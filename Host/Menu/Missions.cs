// The editor-set values of the mission panel's task list and play buttons, the mission complete popup, and the
// tutorial's overlays.
using UnityEngine;
using UnityEngine.UI;
using torrelio.ui.mazemilitia;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace MazeMilitia.Host
{
    public static partial class Scenes
    {
        static partial void MenuMissions(SceneBuilder b)
        {
            var menu = b.Get<MainMenuManager>();
            MissionTasks(menu.missionPanelUi);
            MissionCompletePopup(menu.missionPopup);
            menu.battleTutorial = TutorialOverlay(menu.battleTutorial, "Prefabs/BattleTutorial", "BattleButton");
            menu.tutorialUpgradeButton = TutorialOverlay(menu.tutorialUpgradeButton, "Prefabs/TutorialUpgradeButton", "UpgradeButton");
            menu.tutorialCloseButton = TutorialCloseOverlay(menu.tutorialCloseButton);
            menu.tutorialBackButton = TutorialOverlay(menu.tutorialBackButton, "Prefabs/TutorialBackButton", "BackButton");
            menu.tutorialMission = TutorialOverlay(menu.tutorialMission, "Prefabs/TutorialMission", "PlayButton");
        }

        /// The selected mission's task rows are pooled into the list's content from two row prefabs: a counter row
        /// and a gun or crate row whose button goes to the gun or claims the free crate. The replay, resume and quick
        /// play buttons show their labels and run the panel's handlers; the reward's heading says whether it is the
        /// best reward or a replay's.
        static void MissionTasks(MissionPanelUI panel)
        {
            panel.scrollRect.content = EditorValues.Child(panel.scrollRect.gameObject, "content").GetComponent<RectTransform>();
            // The rows are prefabs, not closed panels of the scene.
            foreach (MissionTaskPrefab sceneDefault in new[] { panel.taskPrefab, panel.gunTaskPrefab })
                if (sceneDefault) Object.DestroyImmediate(sceneDefault.gameObject);
            Resources.Prefabs["Prefabs/MissionTask"] = new SceneDefinition(typeof(MissionTaskPrefab));
            Resources.Prefabs["Prefabs/MissionGunTask"] = new SceneDefinition(typeof(MissionTaskPrefab))
            {
                Setup = p =>
                {
                    MissionTaskPrefab row = p.Get<MissionTaskPrefab>();
                    row.BtnText.transform.SetParent(row.taskGunButton.transform, false);
                    EditorValues.Child(row.taskClaimButton.gameObject, "Label", typeof(Text)).GetComponent<Text>().text = "Claim";
                    var onClick = row.gameObject.AddComponent<TaskRowOnClick>();
                    onClick.row = row;
                }
            };
            panel.taskPrefab = Resources.Load<MissionTaskPrefab>("Prefabs/MissionTask");
            panel.gunTaskPrefab = Resources.Load<MissionTaskPrefab>("Prefabs/MissionGunTask");
            EditorValues.Label(panel.replayButton, "REPLAY");
            panel.replayButton.onClick.AddListener(panel.OnReplayButtonClick);
            EditorValues.Label(panel.resumeButton, "RESUME");
            panel.resumeButton.onClick.AddListener(panel.OnResumeButtonClicked);
            EditorValues.Label(panel.quickPlayButton, "QUICK PLAY");
            panel.quickPlayButton.onClick.AddListener(panel.OnQuickPlayButtonClicked);
            panel.maxRewardText.text = "MAX REWARD";
            panel.retryRewardText.text = "REPLAY REWARD";
        }

        /// The popup shows three stars over three blank ones and an icon for each task (as many as a mission has);
        /// its 2x, close and opportunity popup's buttons run its handlers.
        static void MissionCompletePopup(MissionPopup popup)
        {
            for (int s = 1; s <= 3; s++)
            {
                popup.blankStar.Add(EditorValues.Child(popup.gameObject, "BlankStar" + s, typeof(Image)).GetComponent<Image>());
                Image star = EditorValues.Child(popup.gameObject, "Star" + s, typeof(Image)).GetComponent<Image>();
                star.gameObject.SetActive(false);
                popup.star.Add(star);
            }
            int most = 0;
            foreach (MissionTasksData mission in MissionsDataHolder.Instance.missionsDataList)
                most = Mathf.Max(most, mission.missionTasks.Count);
            for (int i = 1; i <= most; i++)
            {
                Image icon = EditorValues.Child(popup.gameObject, "Task" + i, typeof(Image)).GetComponent<Image>();
                icon.gameObject.SetActive(false);
                popup.taskList.Add(icon);
            }
            EditorValues.Label(popup.twoXBonusBtn, "2X REWARD");
            popup.twoXBonusBtn.onClick.AddListener(popup.On2XCalimPressed);
            EditorValues.Button(popup.gameObject, "CloseButton", popup.OnCloseButtonClicked);
            GameObject opportunity = popup.opportunityPopup;
            opportunity.SetActive(false);
            EditorValues.Button(opportunity, "WatchVideoButton", popup.On2XCalimPressed, "2X REWARD");
            EditorValues.Button(opportunity, "LeaveButton", popup.OnLeaveButtonClick, "LEAVE");
        }

        /// The upgrade popup's overlay points one level deeper: at the popup's close button.
        static GameObject TutorialCloseOverlay(GameObject sceneDefault)
        {
            const string path = "Prefabs/TutorialCloseButton";
            Resources.Prefabs[path] = new SceneDefinition(typeof(Image))
            {
                Setup = p =>
                {
                    GameObject overlay = p.Get<Image>().gameObject;
                    overlay.name = "TutorialCloseButton";
                    GameObject window = EditorValues.Child(overlay, "UpgradePopup", typeof(Image));
                    EditorValues.Button(window, "UpgradeCloseButton");
                }
            };
            Object.DestroyImmediate(sceneDefault);
            return Resources.Load<GameObject>(path);
        }
    }

    /// A gun task row's buttons as the prefab's On Click holds them: each copy the pool makes calls its own row.
    sealed class TaskRowOnClick : MonoBehaviour
    {
        public MissionTaskPrefab row;

        void Awake()
        {
            row.taskGunButton.onClick.AddListener(row.OnGunButtonClicked);
            row.taskClaimButton.onClick.AddListener(row.OnClaimCrateButton);
        }
    }
}
