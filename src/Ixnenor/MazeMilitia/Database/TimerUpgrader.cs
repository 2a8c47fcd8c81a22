using System;
using System.Collections.Generic;
using torrelio.ui.mazemilitia;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Database
{
    /// <summary>
    /// Keeps the timed weapon upgrades: one CheckUpgradeTimer per weapon being upgraded, with each
    /// upgrade's end saved so it carries on after a restart. The weapon reaches its new level only
    /// when its timer finishes.
    /// </summary>
    public class TimerUpgrader : MonoBehaviour
    {
        public static TimerUpgrader Instance;

        private const string UpgradeEndKeyPrefix = "upgradeEnd";

        private readonly Dictionary<string, CheckUpgradeTimer> _upgradeTimers = new Dictionary<string, CheckUpgradeTimer>();

        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
        }

        /// <summary>
        /// Restarts every saved upgrade. One whose weapon has no next level any more is dropped.
        /// </summary>
        private void Start()
        {
            List<WeaponUpgradeData> weapons = WeaponUpgradeDataHolder.Instance.weaponUpgradeDataList;
            for (int i = 0; i < weapons.Count; i++)
            {
                string key = UpgradeEndKeyPrefix + weapons[i].name;
                if (DataManager.Instance.ExistsData(key))
                {
                    if (DataManager.Instance.Gamedata.upgradeLevel[weapons[i].name] + 1 < weapons[i].weaponUpgardes.Count)
                    {
                        StartUpgradeTimer(weapons[i].name, DataManager.Instance.LoadData<DateTime>(key));
                    }
                    else
                    {
                        DataManager.Instance.DeleteData(key);
                    }
                }
            }
        }

        public bool IsUpgrading(string gunName)
        {
            return _upgradeTimers.ContainsKey(gunName);
        }

        /// <summary>
        /// Starts the upgrade of a gun to its next level, already paid for; utcEnd is when it
        /// completes.
        /// </summary>
        public void StartUpgrade(string gunName, DateTime utcEnd)
        {
            DataManager.Instance.SaveData(utcEnd, UpgradeEndKeyPrefix + gunName);
            StartUpgradeTimer(gunName, utcEnd);
            LNBase.ScheduleWeaponUpdgradeNotification(utcEnd - DateTime.UtcNow, gunName);
        }

        /// <summary>
        /// Brings the running upgrade of a gun that many minutes nearer its end; past its end it completes.
        /// </summary>
        public void SkipMinutes(string gunName, int minutes)
        {
            if (IsUpgrading(gunName))
            {
                StartUpgrade(gunName, DataManager.Instance.LoadData<DateTime>(UpgradeEndKeyPrefix + gunName).AddMinutes(-minutes));
            }
        }

        /// <summary>
        /// Finishes the running upgrade of a gun: its timer goes and the gun reaches its next
        /// level. A gun with no running upgrade is left as it is.
        /// </summary>
        public void LockItem(string gunName)
        {
            CheckUpgradeTimer upgradeTimer;
            if (!_upgradeTimers.TryGetValue(gunName, out upgradeTimer))
            {
                return;
            }

            upgradeTimer.StopRentTimer();
            Destroy(upgradeTimer);
            _upgradeTimers.Remove(gunName);
            DataManager.Instance.DeleteData(UpgradeEndKeyPrefix + gunName);
            MainMenuManager.Instance.gunSelectScript.OnGunUpgraded(gunName);
        }

        private void StartUpgradeTimer(string gunName, DateTime utcEnd)
        {
            CheckUpgradeTimer upgradeTimer;
            if (!_upgradeTimers.TryGetValue(gunName, out upgradeTimer))
            {
                upgradeTimer = gameObject.AddComponent<CheckUpgradeTimer>();
                _upgradeTimers.Add(gunName, upgradeTimer);
            }

            upgradeTimer.StartRentTime(utcEnd, gunName);
            // StartRentTime shows the upgrade timer whichever gun is on screen, so the screen is
            // set back to the selected gun's state.
            MainMenuManager.Instance.gunSelectScript.ShowGunDetails();
        }
    }
}
