/*
 * Runs the 12-hour cooldown of the free crate button. ClaimCreate stores the unlock time in game
 * data, clears haveFreeCrate, saves, starts the TimeWatch countdown and schedules a local
 * notification. TimeWatch updates the label every second. When the countdown ends it clears the
 * stored time, sets haveFreeCrate back, saves and re-enables the button. OnEnable resumes a
 * pending countdown, and DateTime.MinValue there means no cooldown is stored.
 */
using MovementEffects;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia {
    public class CrateTimer : MonoBehaviour {

        [Header("References")]
        public Text freeCrateTimerText;
        public Button freeCrateButton;

        private DateTime TimeLeftToOpenCrate = DateTime.Now;

        void OnEnable() {
            if (DataManager.Instance.Gamedata.LastClaimCrateDateTime != DateTime.MinValue) {
                TimeLeftToOpenCrate = DataManager.Instance.Gamedata.LastClaimCrateDateTime;
                Timing.RunCoroutine(TimeWatch(InternetTime.CurrentUtcTime));
            }
        }
        void Awake() {
            if (freeCrateButton == null) {
                freeCrateButton = GetComponent<Button>();
            }
            freeCrateTimerText.text = I2.Loc.LocalizationManager.GetTranslation("Ready!");
        }
        public void ClaimCreate() {
            // Starts from whichever is later, network time in local form or the device clock, so
            // the cooldown counts from the clock that is further ahead.
            DateTime d = InternetTime.CurrentUtcTime.ToLocalTime() > DateTime.Now ? InternetTime.CurrentUtcTime.ToLocalTime() : DateTime.Now;
            DataManager.Instance.Gamedata.LastClaimCrateDateTime = d.AddHours(12d);
            TimeLeftToOpenCrate = d.AddHours(12d);
            freeCrateButton.interactable = false;
            DataManager.Instance.Gamedata.playerProfile.haveFreeCrate = false;
            DataManager.Instance.SaveGameData(false);
            Timing.RunCoroutine(TimeWatch(InternetTime.CurrentUtcTime));
            // Drops milliseconds from the notification delay. For example, 11:59:59.8 becomes 11 h
            // 59 m 59 s.
            TimeSpan t = TimeLeftToOpenCrate - InternetTime.CurrentUtcTime.ToLocalTime();
            LNBase.ScheduleCrateUnlockNotification(new TimeSpan(t.Days, t.Hours, t.Minutes, t.Seconds));
        }

        /// <summary>
        /// The first pass compares against the network time passed in, and later passes against
        /// DateTime.Now. Only the Hours, Minutes and Seconds parts are shown.
        /// </summary>
        IEnumerator<float> TimeWatch(DateTime time) {
            // Waits one tick before changing the button and label.
            yield return 0f;
            freeCrateButton.interactable = false;
            while (TimeLeftToOpenCrate.ToLocalTime() > time.ToLocalTime()) {
                TimeSpan temp = TimeLeftToOpenCrate - time.ToLocalTime();
                // Once the span turns negative its parts are negative, so the loop exits.
                if (temp.Hours >= 0 && temp.Minutes >= 0 && temp.Seconds >= 0) {
                    freeCrateTimerText.text = string.Format("{0:00} : {1:00} : {2:00} ", temp.Hours, temp.Minutes, temp.Seconds);
                    time = DateTime.Now;
                    yield return Timing.WaitForSeconds(1f);
                }
                else {
                    break;
                }
            }
            LNBase.CancelNotification(TypedNotification.CrateUnlock);
            // new DateTime() equals DateTime.MinValue, the value OnEnable treats as no pending
            // cooldown.
            DataManager.Instance.Gamedata.LastClaimCrateDateTime = new DateTime();
            DataManager.Instance.Gamedata.playerProfile.haveFreeCrate = true;
            DataManager.Instance.SaveGameData(false);
            freeCrateTimerText.text = I2.Loc.LocalizationManager.GetTranslation("Ready!");
            freeCrateButton.interactable = true;
        }

    }
}
