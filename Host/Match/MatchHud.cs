// The editor-set values of the match HUD and the in-match panels: the HUD's item buttons and its kill feed and kill
// announcements, the respawn screen, the end-of-round scoreboard and the pause menu. They live in the Mainmenu scene,
// which stays loaded under a match, so they are set once for that menu when its first match scene is built.
using UnityEngine;
using UnityEngine.UI;
using torrelio.ui.mazemilitia;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace MazeMilitia.Host
{
    public static partial class Scenes
    {
        /// The main menu whose match panels were last set (a main menu loaded again is set again).
        static MainMenuManager _hudSetFor;

        static partial void MatchHud(SceneBuilder b)
        {
            MainMenuManager menu = MainMenuManager.Instance;
            if (menu == null || menu == _hudSetFor)
                return;
            _hudSetFor = menu;
            InGamePlayUi hud = menu.inGamePlayui;
            Hud(hud);
            KillFeeds(hud, menu.inGameRespawn);
            RespawnScreen(menu.inGameRespawn);
            Scoreboard(menu.scoreboardPanel);
            PauseMenu(hud, hud.optionMenuPanel);
        }

        /// The HUD's canvas knows the screen's shape; the medkit, explosives and pulse pistol counts sit on their
        /// buttons (each hidden with its button); the medkit and crouch buttons run the HUD's handlers; the kill
        /// announcements show over the HUD, their picture carrying their name.
        static void Hud(InGamePlayUi hud)
        {
            if (CanvasResolutions.Instance == null)
            {
                var resolutions = hud.transform.parent.gameObject.AddComponent<CanvasResolutions>();
                resolutions.canvas = hud.transform.parent.gameObject.AddComponent<CanvasScaler>();
            }
            ItemButton(hud.explosiveMenu, hud.fragGranadeText, "FragGrenadeButton", () => hud.NonLauncherWeaponButtonClicked("FragGrenade"));
            ItemButton(hud.explosiveMenu, hud.remoterText, "RemoteC4Button", () => hud.NonLauncherWeaponButtonClicked("RemoteC4"));
            ItemButton(hud.explosiveMenu, hud.pulsepistolText, "PulsePistolButton", () => hud.NonLauncherWeaponButtonClicked("PulsePistol"));
            hud.addHealthButton.name = "MedkitButton";
            hud.addHealthButton.onClick.AddListener(hud.OnMedKitButtonClicked);
            hud.medkitGreen.transform.SetParent(hud.addHealthButton.transform, false);
            hud.medkitBlack.transform.SetParent(hud.addHealthButton.transform, false);
            hud.standbutton.name = "StandButton";
            hud.crouchButton.name = "CrouchButton";

            GameObject announcements = EditorValues.Child(hud.gameObject, "KillAnnouncements");
            var events = announcements.AddComponent<InGameEvents>();
            events.inGamePlayEvents = EditorValues.Child(announcements, "Announcement");
            events.inGamePlayEvents.SetActive(false);
            events.inGamePlayEventImage = EditorValues.Child(events.inGamePlayEvents, "Picture", typeof(Image)).GetComponent<Image>();
            EditorValues.Child(events.inGamePlayEventImage.gameObject, "Name", typeof(Text));
        }

        static void ItemButton(GameObject menu, Text count, string name, UnityEngine.Events.UnityAction onClick)
        {
            Button button = EditorValues.Child(menu, name, typeof(Image), typeof(Button)).GetComponent<Button>();
            button.onClick.AddListener(onClick);
            count.transform.SetParent(button.transform, false);
        }

        /// The kill feed: the HUD's list and the respawn screen's own, each filled with rows of the shooter, the gun
        /// and the victim, a headshot marked.
        static void KillFeeds(InGamePlayUi hud, InGameRespawn respawn)
        {
            Resources.Prefabs["Prefabs/DeadInformation"] = new SceneDefinition(typeof(DeadInformation));
            DeadInformation row = Resources.Load<DeadInformation>("Prefabs/DeadInformation");
            DeadInformationPanel sceneDefault = hud.deadInformationPanel;

            hud.deadInformationPanel = KillFeed(hud.gameObject, row);
            respawn.deadInformationPanelRespawn = KillFeed(respawn.gameObject, row);
            if (sceneDefault)
                Object.DestroyImmediate(sceneDefault.gameObject);
        }

        static DeadInformationPanel KillFeed(GameObject owner, DeadInformation row)
        {
            GameObject feed = EditorValues.Child(owner, "KillFeed");
            var panel = feed.AddComponent<DeadInformationPanel>();
            panel.deadInformationPrefab = row;
            panel.containerTransform = EditorValues.Child(feed, "Rows").transform;
            return panel;
        }

        /// The respawn screen: the counts of grenades, remote C4s and medkits in the order the equipment list has
        /// them, and its rows of players (a row's first child marks the player's own).
        static void RespawnScreen(InGameRespawn respawn)
        {
            EditorValues.Objects(respawn, "explosiveValuesText", "FragGrenadeCount", "RemoteC4Count", "MedkitCount");
            Resources.Prefabs["Prefabs/ScoreboardPlayer"] = new SceneDefinition(typeof(ScoreboardPlayer));
            ScoreboardPlayer sceneRow = respawn.scoreboardPlayerPrefab;
            respawn.scoreboardPlayerPrefab = Resources.Load<ScoreboardPlayer>("Prefabs/ScoreboardPlayer");
            respawn.containerTransform.name = "Players";
            if (sceneRow && sceneRow != MainMenuManager.Instance.scoreboardPanel.scoreboardPlayerPrefab)
                Object.DestroyImmediate(sceneRow.gameObject);
        }

        /// The scoreboard: its rows (copies of a row it fills in), the mission's task list, the countdown to the
        /// next round, the three flashes of its rewards, and its 2x and play again buttons; the reminder of an
        /// unclaimed 2x offers the ad or leaving.
        static void Scoreboard(ScoreboardPanel board)
        {
            ScoreboardPlayer sceneRow = board.scoreboardPlayerPrefab;
            board.scoreboardPlayerPrefab = Resources.Load<ScoreboardPlayer>("Prefabs/ScoreboardPlayer");
            if (sceneRow)
                Object.DestroyImmediate(sceneRow.gameObject);
            board.containerTransform.name = "Players";
            // The container's first child is its heading, which the board never empties.
            EditorValues.Child(board.containerTransform.gameObject, "Heading");

            Resources.Prefabs["Prefabs/MissionInScoreboard"] = new SceneDefinition(typeof(MissionInScoreboard));
            MissionInScoreboard sceneTask = board.missionTaskPrefab;
            board.missionTaskPrefab = Resources.Load<MissionInScoreboard>("Prefabs/MissionInScoreboard");
            if (sceneTask)
                Object.DestroyImmediate(sceneTask.gameObject);
            board.missionScrollRect.transform.SetParent(board.missionPanel.transform, false);
            board.missionTitleText.transform.SetParent(board.missionPanel.transform, false);
            board.missionScrollRect.content = EditorValues.Child(board.missionScrollRect.gameObject, "Tasks").GetComponent<RectTransform>();

            GameObject countdown = EditorValues.Child(board.gameObject, "RestartCountdown");
            board.gameRestartText.transform.SetParent(countdown.transform, false);

            var flashes = new FlashAnimation[3];
            Component[] rewards = { board.rewardXpText, board.rewardGoldText, board.rewardCashText };
            for (int i = 0; i < 3; i++)
            {
                GameObject flash = EditorValues.Child(rewards[i].gameObject, "Flash", typeof(Image));
                flashes[i] = flash.AddComponent<FlashAnimation>();
                flashes[i].callOnEnable = false;
                flashes[i].flashImage = flash.GetComponent<Image>();
                flashes[i].obj = rewards[i].GetComponent<RectTransform>();
            }
            board.animations = flashes;

            board.twoXClaimButton.name = "TwoXClaimButton";
            board.twoXClaimButton.onClick.AddListener(board.OnX2ClaimButtonClicked);
            board.playAgainButton.name = "PlayAgainButton";
            board.playAgainButton.onClick.AddListener(board.PlayAgainButtonClicked);

            DidNotClaimBonusPopup reminder = board.didNotClaimBonusPopup;
            reminder.transform.SetParent(board.transform, false);
            Button watch = EditorValues.Child(reminder.opportunityPopup, "WatchVideoButton", typeof(Image), typeof(Button)).GetComponent<Button>();
            watch.onClick.AddListener(reminder.OnClaim2xButtonClicked);
            Button leave = EditorValues.Child(reminder.opportunityPopup, "LeaveButton", typeof(Image), typeof(Button)).GetComponent<Button>();
            leave.onClick.AddListener(reminder.OnLeaveButtonClick);
            Button close = EditorValues.Child(reminder.afterClaimBonusPopup, "CloseButton", typeof(Image), typeof(Button)).GetComponent<Button>();
            close.onClick.AddListener(reminder.OnCloseButtonClick);
        }

        /// The HUD's pause button opens the pause menu: continue, settings, and leaving the match after the
        /// warning's confirmation.
        static void PauseMenu(InGamePlayUi hud, OptionMenuPanel pause)
        {
            pause.name = "PauseMenu";
            Button open = EditorValues.Child(hud.fullGameplayControls, "PauseButton", typeof(Image), typeof(Button)).GetComponent<Button>();
            open.onClick.AddListener(() => pause.gameObject.SetActive(true));
            Button resume = EditorValues.Child(pause.gameObject, "ContinueButton", typeof(Image), typeof(Button)).GetComponent<Button>();
            resume.onClick.AddListener(pause.OnContinueButtonClicked);
            Button settings = EditorValues.Child(pause.gameObject, "SettingsButton", typeof(Image), typeof(Button)).GetComponent<Button>();
            settings.onClick.AddListener(pause.OnSettingsButtonClicked);
            Button exit = EditorValues.Child(pause.gameObject, "ExitButton", typeof(Image), typeof(Button)).GetComponent<Button>();
            exit.onClick.AddListener(pause.OnExitButtonClicked);
            pause.warningPopup.name = "LeaveWarning";
            pause.warningPopup.SetActive(false);
            EditorValues.Child(pause.warningPopup, "Question", typeof(Text)).GetComponent<Text>().text = "LEAVE THE MATCH?";
            Button yes = EditorValues.Child(pause.warningPopup, "LeaveButton", typeof(Image), typeof(Button)).GetComponent<Button>();
            yes.onClick.AddListener(pause.OnWarningExitButtonClicked);
            Button no = EditorValues.Child(pause.warningPopup, "StayButton", typeof(Image), typeof(Button)).GetComponent<Button>();
            no.onClick.AddListener(() => pause.warningPopup.SetActive(false));
        }
    }
}
