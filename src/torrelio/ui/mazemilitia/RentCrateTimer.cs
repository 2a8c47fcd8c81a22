/*
 * Runs the 10-minute cooldown of the rent crate button. It follows the same countdown as the free
 * crate timer, but stores the unlock time through DataManager SaveData and LoadData under the key
 * "LastRentCrateTime". While counting it hides moneyObject and shows TimerObject, and it swaps
 * them back when done.
 */
using System;
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;
using UnityEngine.UI;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia {
    public class RentCrateTimer : MonoBehaviour {

        [Header("References")]
        public GameObject moneyObject;
        public GameObject TimerObject;
        public Text rentCrateTimerText;
        public Button rentCrateButton;
        public DateTime LastClaimRentCrateDateTime;

        private DateTime TimeLeftToOpenRentCrate = DateTime.Now;

        void OnEnable() {
            // A stored MinValue means no cooldown is pending.
            LastClaimRentCrateDateTime = DataManager.Instance.LoadData<DateTime>("LastRentCrateTime", false);
            if (LastClaimRentCrateDateTime != DateTime.MinValue) {
                TimeLeftToOpenRentCrate = LastClaimRentCrateDateTime;
                Timing.RunCoroutine(TimeWatch(InternetTime.CurrentUtcTime));
            }
        }
        void Awake() {
            if (rentCrateButton == null) {
                rentCrateButton = GetComponent<Button>();
            }
            rentCrateTimerText.text ="00:00:00";
            moneyObject.SetActive(true);
            TimerObject.SetActive(false);
        }
        public void ClaimCreate() {
            // Starts from the later of network time in local form and the device clock, and adds
            // 10 minutes.
            DateTime d = InternetTime.CurrentUtcTime.ToLocalTime() > DateTime.Now ? InternetTime.CurrentUtcTime.ToLocalTime() : DateTime.Now;
            LastClaimRentCrateDateTime = d.AddMinutes(10d);
            TimeLeftToOpenRentCrate = d.AddMinutes(10d);
            rentCrateButton.interactable = false;
            moneyObject.SetActive(false);
            TimerObject.SetActive(true);
            DataManager.Instance.SaveData<DateTime>(LastClaimRentCrateDateTime, "LastRentCrateTime", false);
            Timing.RunCoroutine(TimeWatch(InternetTime.CurrentUtcTime));
            TimeSpan t = TimeLeftToOpenRentCrate - InternetTime.CurrentUtcTime.ToLocalTime();
        }

        IEnumerator<float> TimeWatch(DateTime time) {
            yield return 0f;
            rentCrateButton.interactable = false;
            moneyObject.SetActive(false);
            TimerObject.SetActive(true);
            // The first pass compares against the network time passed in, and later passes against
            // DateTime.Now. The loop stops when the span turns negative.
            while (TimeLeftToOpenRentCrate.ToLocalTime() > time.ToLocalTime()) {
                TimeSpan temp = TimeLeftToOpenRentCrate - time.ToLocalTime();
                if (temp.Hours >= 0 && temp.Minutes >= 0 && temp.Seconds >= 0) {
                    rentCrateTimerText.text = string.Format("{0:00} : {1:00} : {2:00} ", temp.Hours, temp.Minutes, temp.Seconds);
                    time = DateTime.Now;
                    yield return Timing.WaitForSeconds(1f);
                }
                else {
                    break;
                }
            }
            LNBase.CancelNotification(TypedNotification.CrateUnlock);
            // Stores MinValue, the value OnEnable reads as no pending cooldown.
            LastClaimRentCrateDateTime = new DateTime();
            DataManager.Instance.SaveData<DateTime>(LastClaimRentCrateDateTime, "LastRentCrateTime", false);
            rentCrateTimerText.text = "00:00:00";
            rentCrateButton.interactable = true;
            moneyObject.SetActive(true);
            TimerObject.SetActive(false);
        }

    }
}
