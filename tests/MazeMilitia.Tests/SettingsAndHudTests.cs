/*
 * Starts scripted runs of the game to the main menu and checks the settings, the rate-us popup,
 * the exit popup's reminder and the custom HUD editor, mostly by restarting the run and reading
 * back what was saved. ToMenu runs either the first-start script, which confirms the language box,
 * or the plain eight-second wait used for later starts. ReturningPlayer sets the tutorial flags
 * after the first start, so the next restart skips the tutorial and opens the daily calendar.
 * Assertions read both GameRun's screen dump and the live Unity objects behind it.
 */
using System;
using System.IO;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using Ixnenor.MazeMilitia.Gameplaycode;
using torrelio.ui.mazemilitia;
using UnityEngine;
using Xunit;

namespace MazeMilitia.Tests
{
    public class SettingsAndHudTests
    {
        static GameRun ToMenu(GameRun game, bool firstStart = true)
        {
            // Only a first start has to confirm the language box; later starts just wait for the
            // menu.
            game.Run(firstStart ? new[] { "wait 2", "press SelectLanguageBox.OnOkButtonClicked", "wait 6" } : new[] { "wait 8" });
            return game;
        }

        /// A player past the tutorial, starting again (the daily calendar opens first).
        static GameRun ReturningPlayer()
        {
            var first = ToMenu(new GameRun());
            // The flags are set after the first start, so they take effect from the next Restart
            // onward.
            PlayerPrefs.SetInt("Tutorial", 1);
            PlayerPrefs.SetInt("NewTutorial", 2);
            return first;
        }

        /// The music volume applies to the music at once; volume, sensitivity and region are saved on close.
        [Fact]
        public void SettingsApplyAtOnceAndAreSavedOnClose()
        {
            var game = ToMenu(new GameRun());
            string screen = game.Run("press MainmenuHeading.OnSettingButtonPressed", "wait 1", "press SettingScript.OnMusicVolumeChanged 3",
                "press SettingScript.OnSensitivityChanged 7.5", "click UsaButton", "screen");
            Assert.Contains("settingsPanel/regionText: USA", screen);
            // A slider value of 3 gives a music volume of 0.3, compared to three decimal places.
            Assert.Equal(0.3f, AudioController.Categories["Music"].Volume, 3);
            game.Run("press SettingScript.OnCloseButtonPressed");

            var again = ToMenu(game.Restart(), false);
            Assert.Contains("settingsPanel/regionText: USA", again.Run("press MainmenuHeading.OnSettingButtonPressed", "wait 1", "screen"));
            SettingScript settings = MainMenuManager.Instance.mainMenuHeading.settingsPanel;
            Assert.Equal(3f, settings.musicVolumeSlider.value);
            Assert.Equal(7.5f, settings.sensitivitySlider.value);
            Assert.Equal(CloudRegionCode.us, DataManager.Instance.Gamedata.gameSettings.regionCode);
        }

        /// After enough starts the rate-us popup follows the calendar; the stars light up to the chosen one, and rating
        /// ends the counter.
        [Fact]
        public void RateUsOpensAfterEnoughStartsAndRatingStopsIt()
        {
            var first = ReturningPlayer();
            // The counter is set one start short of RateUpdate's threshold, so the next start
            // reaches RateAfter and the popup follows the calendar.
            PlayerPrefs.SetInt("RateUs", UpdateChecker.Instance.RateAfter - 1);

            var game = ToMenu(first.Restart(), false);
            Assert.Contains("panel RateUsPopup", game.Run("press DailyGiftController.OnCloseButtonClicked", "wait 2", "screen"));
            RateUsPopup popup = MainMenuManager.Instance.rateUsPopup;
            // Rate now stays disabled until a star is chosen; clicking Star4 then lights the first
            // four of the five stars.
            Assert.False(popup.rateNowButton.interactable);
            game.Run("click Star4");
            Assert.Equal(new[] { true, true, true, true, false }, popup.starImages.Select(s => s.gameObject.activeSelf));
            Assert.DoesNotContain("panel RateUsPopup", game.Run("click rateNowButton", "wait 1", "screen"));
            // After rating, RateDone holds 10, and the next start leaves the RateUs counter at 0.
            Assert.Equal(10, PlayerPrefs.GetInt("RateDone"));

            ToMenu(game.Restart(), false);
            Assert.Equal(0, PlayerPrefs.GetInt("RateUs"));
        }

        /// Exit asks first; yes schedules the play reminder at the hour and day the dropdowns show, then quits.
        [Fact]
        public void ExitSchedulesTheReminderAtTheChosenSlotAndQuits()
        {
            var game = ToMenu(new GameRun());
            string popup = game.Run("click Exitbuttons", "wait 1", "screen");
            Assert.Contains("exitPanelPopup/Panel/conformationText: WantExit", popup);
            Assert.DoesNotContain("panel ExitPanelPopup", game.Run("click NoButton", "screen"));

            game.Run("click Exitbuttons", "wait 1");
            ExitPanelPopup exit = MainMenuManager.Instance.exitPanelPopup;
            // An hour already past today is kept for tomorrow.
            game.Run("select dayDropDown 1", "select hourDropDown 0");
            Assert.Equal(0, exit.hourDropDown.value);
            // The expected hour is the dropdown value plus one, so value 0 gives hour 1. The day
            // value counts days from today, so 1 means tomorrow.
            int day = exit.dayDropDown.value, hour = exit.hourDropDown.value + 1;
            // Console output is captured to show that quitting was requested. The old writer is
            // restored in finally, so a failing click cannot leave later tests writing into this
            // StringWriter.
            var stdout = Console.Out;
            var log = new StringWriter();
            try
            {
                Console.SetOut(log);
                game.Run("click YesButton", "wait 2");
            }
            finally
            {
                Console.SetOut(stdout);
            }
            // Id 13 picks out the play reminder among the scheduled notifications; Single fails if
            // it was scheduled twice or not at all.
            ScheduledNotification reminder = NotificationManager.Scheduled.Single(n => n.Id == 13);
            Assert.Equal(hour, reminder.DueTime.Hour);
            Assert.Equal(DateTime.Today.AddDays(day), reminder.DueTime.Date);
            Assert.Contains("Application.Quit", log.ToString());
        }

        /// A control dragged and scaled in the editor is saved when it closes and laid out so in the match HUD; reset
        /// puts both back.
        [Fact]
        public void HudLayoutIsSavedAppliedInTheMatchAndReset()
        {
            var game = ToMenu(new GameRun());
            game.Run("press MainmenuHeading.OnSettingButtonPressed", "wait 1", "click CustomHudButton", "wait 1");
            CustomHUDPanel editor = MainMenuManager.Instance.customHudPanel;
            var aim = editor.transform.Find("AimButton").GetComponent<CustomHUDObjectController>();
            var reload = editor.transform.Find("ReloadButton").GetComponent<CustomHUDObjectController>();
            // home is where the editor laid out the aim button, and dragged is 250 left and 200 up
            // from it, matching the drag command below.
            Vector3 home = aim.transform.position, dragged = home + new Vector3(-250, 200, 0);

            // A touch drags the control; its slider shows and scales it.
            Assert.Contains("AimButton at " + dragged, game.Run("drag AimButton -250 200"));
            Assert.True(aim.scaleSlider.gameObject.activeSelf);
            Assert.False(reload.scaleSlider.gameObject.activeSelf);
            game.Run("slide AimButtonScale 1.5");
            Assert.Equal(1.5f, aim.transform.localScale.x);

            // Hiding the menu's UI brings up the match HUD, whose aim button must now sit at the
            // dragged position with scale 1.5.
            game.Run("click DoneButton", "press SettingScript.OnCloseButtonPressed", "press MainMenuManager.EnableMainUiObjects false", "wait 1");
            Transform hudAim = MainMenuManager.Instance.inGamePlayui.aimButton.transform;
            Assert.Equal(dragged, hudAim.position);
            Assert.Equal(1.5f, hudAim.localScale.x);

            game.Run("press MainMenuManager.EnableMainUiObjects true", "press MainmenuHeading.OnSettingButtonPressed", "wait 1",
                "click CustomHudButton", "click ResetButton", "click DoneButton", "wait 1");
            // Reset returns both the editor control and the HUD button to home at scale 1, and no
            // engine exception may have been recorded along the way.
            Assert.Equal(home, aim.transform.position);
            Assert.Equal(home, hudAim.position);
            Assert.Equal(1f, hudAim.localScale.x);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
