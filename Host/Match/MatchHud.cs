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

        /// The medkit, explosives and pulse pistol counts sit on their buttons (each hidden with its button); the
        /// medkit and crouch buttons run the HUD's handlers; the kill announcements show over the HUD, their picture
        /// carrying their name.
        static void Hud(InGamePlayUi hud)
        {
            foreach (var (count, weapon) in new[] { (hud.fragGranadeText, "FragGrenade"), (hud.remoterText, "RemoteC4"), (hud.pulsepistolText, "PulsePistol") })
            {
                Button button = EditorValues.Button(hud.explosiveMenu, weapon + "Button", () => hud.NonLauncherWeaponButtonClicked(weapon));
                count.transform.SetParent(button.transform, false);
            }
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
            EditorValues.Button(reminder.opportunityPopup, "WatchVideoButton", reminder.OnClaim2xButtonClicked);
            EditorValues.Button(reminder.opportunityPopup, "LeaveButton", reminder.OnLeaveButtonClick);
            EditorValues.Button(reminder.afterClaimBonusPopup, "CloseButton", reminder.OnCloseButtonClick);
        }

        /// The HUD's pause button opens the pause menu: continue, settings, and leaving the match after the
        /// warning's confirmation.
        static void PauseMenu(InGamePlayUi hud, OptionMenuPanel pause)
        {
            pause.name = "PauseMenu";
            EditorValues.Button(hud.fullGameplayControls, "PauseButton", () => pause.gameObject.SetActive(true));
            EditorValues.Button(pause.gameObject, "ContinueButton", pause.OnContinueButtonClicked);
            EditorValues.Button(pause.gameObject, "SettingsButton", pause.OnSettingsButtonClicked);
            EditorValues.Button(pause.gameObject, "ExitButton", pause.OnExitButtonClicked);
            pause.warningPopup.name = "LeaveWarning";
            pause.warningPopup.SetActive(false);
            EditorValues.Child(pause.warningPopup, "Question", typeof(Text)).GetComponent<Text>().text = "LEAVE THE MATCH?";
            EditorValues.Button(pause.warningPopup, "LeaveButton", pause.OnWarningExitButtonClicked);
            EditorValues.Button(pause.warningPopup, "StayButton", () => pause.warningPopup.SetActive(false));
        }
    }
}
