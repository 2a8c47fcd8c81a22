/*
 * Runs the daily login reward panel. OnEnable sets the day 4, 8, 13 and 19 labels and icons from
 * the XP booster and pro pack purchases, then Load gathers the DailyGiftItem children and reads
 * DayCount and LastGiftDateTime. Start(callback, ...) compares today's network date with the last
 * gift date to set CanUserGetGift, may claim at once and hide the panel, and then pushes a status
 * to every item. GetGift reports the day index through OnUserWantGift, advances and wraps
 * DaysCount, stamps the time and saves. MotoGameObject must be called before Update or GetGift
 * run, because both read the name of MotuButtonObject.
 */
using ExitGames.Client.Photon;
using I2.Loc;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia {
    public class DailyGiftController : MonoBehaviour {

        [Header("References")]
        public Magnification MagnificationScript;
        public DateTime LastGiftDateTime;
        public Action<int> OnUserWantGift;
        public Button ClaimButton;
        public Button closeButton;
        public Image day4P, day4M, day13P, day13R, day19P, day19G, day8EB, day8M;
        public Text day4, day13, day19, day8;
        public bool LockInActiveGifts;

        private int DaysCount;
        private GameObject MotuButtonObject;
        private bool CanUserGetGift;
        private List<DailyGiftItem> items = new List<DailyGiftItem>();

        void OnEnable() {
            if (DataManager.Instance.Gamedata.XpBoosterPurchased) {
                day8.text = "Med-Kit";
                day8M.gameObject.SetActive(true);
                day8EB.gameObject.SetActive(false);
            }
            else {
                day8.text = "EXP Booster Pack";
                day8EB.gameObject.SetActive(true);
                day8M.gameObject.SetActive(false);
            }
            if (DataManager.Instance.Gamedata.playerProfile.hasPropackPurchased) {
                day4.text ="Med-Kit";
                day13.text = "RemoterC4";
                day19.text = "Special TsKIB S00 SVU";
                SetImageInDay(false, true, false, true, false, true);
                
                
            }
            else {
                day4.text = "Pro-Pack";
                day13.text = "Pro-Pack";
                day19.text = "Pro-Pack";
                SetImageInDay(true, false, true, false, true, false);

            }
            Load();


        }
        public void Start() {
            
        }
        private void SetImageInDay(bool day4p,bool day4m,bool day13p,bool day13r, bool day19p, bool day19g) {
            day4P.gameObject.SetActive(day4p);
            day4M.gameObject.SetActive(day4m);
            day13P.gameObject.SetActive(day13p);
            day13R.gameObject.SetActive(day13r);
            day19P.gameObject.SetActive(day19p);
            day19G.gameObject.SetActive(day19g);
        }


        private void Save() {
            DataManager.Instance.Gamedata.DayCount = DaysCount;
            DataManager.Instance.Gamedata.LastGiftDateTime = LastGiftDateTime;
            DataManager.Instance.SaveGameData(false);
        }

        private void Load() {
            // The local array shadows the field. The Contains check keeps repeated enables from
            // adding an item twice, so list index follows hierarchy order and stands for the day
            // index.
            DailyGiftItem[] items = GetComponentsInChildren<DailyGiftItem>();
            for (int i = 0; i < items.Length; i++) {
                if (!this.items.Contains(items[i])) {
                    this.items.Add(items[i]);
                }
            }

            DaysCount = DataManager.Instance.Gamedata.DayCount;
            LastGiftDateTime = DataManager.Instance.Gamedata.LastGiftDateTime;

            // A one-time grant of 10 diamonds once DaysCount passes 1, guarded by the
            // DefualtDiamond flag.
            if (DaysCount > 1 && !DataManager.Instance.Gamedata.DefualtDiamond) {
                DataManager.Instance.Gamedata.Diamond += 10;
                DataManager.Instance.Gamedata.DefualtDiamond = true;
                DataManager.Instance.OnSaveGameDataEvent();
            }

        }

        /// <summary>
        /// Status 2 means already collected (index below DaysCount), 1 means claimable today, and 0
        /// means not yet. For example, with DaysCount 3 and a claim allowed, items 0 to 2 get 2,
        /// item 3 gets 1 and the rest get 0.
        /// </summary>
        private void SetInfos() {
            for (int i = 0; i < items.Count; i++) {
                short status = 0;
                if (DaysCount == i && CanUserGetGift) {
                    status = 1;
                }
                else if (DaysCount > i) {
                    status = 2;
                }
                items[i].SetInfo(this, status, LockInActiveGifts);
            }
        }



        public void Start(Action<int> callback, int _MaxDayCount = 28, string[] giftInfos = null) {
            // A null callback keeps the existing OnUserWantGift.
            if (callback != null)
                OnUserWantGift = callback;
            System.DateTime d = System.DateTime.UtcNow;
            d = InternetTime.CurrentUtcTime;
            // A MinValue network time is taken as no time available, so nothing is claimable and
            // only the statuses are shown.
            if (d == System.DateTime.MinValue) {
                DaysCount = 0;
                CanUserGetGift = false;
                SetInfos();
                return;
            }
            d = d.ToLocalTime();
            // Checks whether yesterday matches the last gift's day and month; the year is not
            // compared. For example, now 5 March and last gift 4 March means claimable. It claims
            // at once unless DbMaxDayCount equals maxDayDailyBonus, then hides the panel's parent.
            if (d.AddDays(-1).Day == LastGiftDateTime.Day && d.AddDays(-1).Month == LastGiftDateTime.Month) {
                CanUserGetGift = true;
                if (DataManager.Instance.Gamedata.DbMaxDayCount != DataManager.Instance.maxDayDailyBonus) {
                    GetGift();
                    transform.parent.gameObject.SetActive(false);
                }

            }
            else {
                // A gift already taken today hides the panel. Any other date also allows a claim
                // through the same auto-claim path.
                if (d.Day == LastGiftDateTime.Day && d.Month == LastGiftDateTime.Month) {
                    CanUserGetGift = false;
                    transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    CanUserGetGift = true;
                    if (DataManager.Instance.Gamedata.DbMaxDayCount != DataManager.Instance.maxDayDailyBonus) {
                        GetGift();
                        transform.parent.gameObject.SetActive(false);
                    }
                }
            }
            SetInfos();
        }
        private void Update() {
            // Day tiles are named by their day number, so DaysCount 3 matches a tile named "3".
            if (DaysCount.ToString() == MotuButtonObject.name && CanUserGetGift) {
                ClaimButton.gameObject.SetActive(true);
            }
            else {
                ClaimButton.gameObject.SetActive(false);
            }
        }
        public void MotoGameObject(GameObject motuButton) {
            MotuButtonObject = motuButton;
        }

        public void GetGift() {
            // A claim needs both the current day tile to match and a claim to be allowed.
            if (DaysCount.ToString() == MotuButtonObject.name && CanUserGetGift) {
                ClaimButton.onClick.AddListener(() => { MotuButtonObject.GetComponent<DailyGiftItem>().OnClickGetGift(); });
                if (CanUserGetGift) {
                    if (OnUserWantGift != null)
                        OnUserWantGift(DaysCount);
                    DaysCount += 1;
                    // Wraps after the last day. For example, with DbMaxDayCount 28, claiming index
                    // 27 makes DaysCount 28, so the count returns to 0 and DbMaxDayCount becomes
                    // minDayDailyBonus.
                    if (DaysCount == DataManager.Instance.Gamedata.DbMaxDayCount) {
                        DataManager.Instance.Gamedata.DbMaxDayCount = DataManager.Instance.minDayDailyBonus;
                        DaysCount = 0;
                    }
                    // Network time is stored here, in local form, matching what Start compares against.
                    LastGiftDateTime = InternetTime.CurrentUtcTime.ToLocalTime();
                    CanUserGetGift = false;
                }
                Save();
                SetInfos();
                LNBase.ScheduleDailyBonus();
            }
        }
        public void OnCloseButtonClicked() {
            transform.parent.gameObject.SetActive(false);
            // Closing hands control to the popup sequencer so the next queued popup can open.
            MainMenuManager.Instance.popupSequencers.OpenPopupInSequence();
        }
        public void TutorialSetStatus() {
            // Marks the first tile claimable whatever DaysCount is.
            items[0].SetInfo(this, 1, LockInActiveGifts);
        }
    }
}
