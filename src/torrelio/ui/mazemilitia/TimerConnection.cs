using System;
using System.Collections.Generic;
using UnityEngine;

namespace torrelio.ui.mazemilitia
{
    /// <summary>
    /// Keeps the rented guns' countdowns: one CheckRentTimer per rented gun, with each rental's end
    /// saved so the countdown carries on after a restart. When a rental ends the gun is taken
    /// away again.
    /// </summary>
    public class TimerConnection : MonoBehaviour
    {
        public static TimerConnection Instance;

        private const string RentEndKeyPrefix = "rentEnd";

        private readonly Dictionary<string, CheckRentTimer> _rentTimers = new Dictionary<string, CheckRentTimer>();

        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
        }

        /// <summary>
        /// Restarts the countdown of every saved rental. A rental with no saved end reads as
        /// DateTime.MinValue, so it ends on the timer's first frame.
        /// </summary>
        private void Start()
        {
            List<string> rentedGuns = new List<string>(DataManager.Instance.Gamedata.RentgunsList.customList);
            for (int i = 0; i < rentedGuns.Count; i++)
            {
                StartRentTimer(rentedGuns[i], DataManager.Instance.LoadData<DateTime>(RentEndKeyPrefix + rentedGuns[i]));
            }
        }

        /// <summary>
        /// Starts the rental countdown of a gun the caller has already put in Unlockgun and
        /// RentgunsList; utcEnd is when the rental runs out.
        /// </summary>
        public void UnlockItem(string gunName, DateTime utcEnd)
        {
            DataManager.Instance.SaveData(utcEnd, RentEndKeyPrefix + gunName);
            StartRentTimer(gunName, utcEnd);
            LNBase.ScheduleWeaponRentNotification(utcEnd - DateTime.UtcNow, gunName);
        }

        /// <summary>
        /// Ends the rental of a gun: its countdown stops, and a gun still in RentgunsList leaves
        /// both gun lists. An equipped rented gun gives its slot back to the gun equipped before
        /// it. A gun bought outright, and so no longer in RentgunsList, is kept.
        /// </summary>
        public void LockItem(string gunName)
        {
            CheckRentTimer rentTimer;
            if (_rentTimers.TryGetValue(gunName, out rentTimer))
            {
                rentTimer.StopRentTimer();
                Destroy(rentTimer);
                _rentTimers.Remove(gunName);
            }

            DataManager.Instance.DeleteData(RentEndKeyPrefix + gunName);

            GameData gamedata = DataManager.Instance.Gamedata;
            if (gamedata.RentgunsList.Contains(gunName))
            {
                gamedata.RentgunsList.Remove(gunName);
                gamedata.Unlockgun.Remove(gunName);
                if (gamedata.equipedPrimaryGunName == gunName)
                {
                    gamedata.equipedPrimaryGunName = gamedata.preEquipedPrimaryGunName;
                }

                if (gamedata.equipedSecondaryGunName == gunName)
                {
                    gamedata.equipedSecondaryGunName = gamedata.preEquipedSecondaryGunName;
                }

                DataManager.Instance.SaveGameData();
            }

            if (MainMenuManager.Instance && MainMenuManager.Instance.gunSelectScript._gunName == gunName)
            {
                MainMenuManager.Instance.gunSelectScript.ShowGunDetails();
            }
        }

        public void LockItems(List<string> gunNames)
        {
            for (int i = 0; i < gunNames.Count; i++)
            {
                LockItem(gunNames[i]);
            }
        }

        private void StartRentTimer(string gunName, DateTime utcEnd)
        {
            CheckRentTimer rentTimer;
            if (_rentTimers.TryGetValue(gunName, out rentTimer))
            {
                rentTimer.StopRentTimer();
            }
            else
            {
                rentTimer = gameObject.AddComponent<CheckRentTimer>();
                _rentTimers.Add(gunName, rentTimer);
            }

            rentTimer.StartRentTime(utcEnd, gunName);
        }
    }
}
