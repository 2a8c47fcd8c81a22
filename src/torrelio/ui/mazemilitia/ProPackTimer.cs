using System;
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;
using UnityEngine.UI;

namespace torrelio.ui.mazemilitia
{
    /// <summary>
    /// A pro pack panel. A bought pro pack (playerProfile.hasPropackPurchased, set only by the
    /// purchase) is on for good. Without one the pro pack can be switched on for a while, from the
    /// news feed or as a daily bonus; playerProfile.hasProPackActivated is set while that time
    /// runs and Gamedata.LastPropackTime holds its UTC end. Several panels show the same saved
    /// state, each counting it down.
    /// </summary>
    public class ProPackTimer : MonoBehaviour
    {
        public Text timerText;
        public Button buyButton;
        public Button activateButton;

        /// <summary>
        /// A timed pro pack started, or ended, for a player who has not bought one.
        /// </summary>
        public Action propackTimerStart;
        public Action propackTimerStop;

        private CoroutineHandle _countDown;

        /// <summary>
        /// Public so the main menu can restart the countdown after it shows. A timed pro pack that
        /// ran out meanwhile is switched off on the countdown's first step.
        /// </summary>
        public void OnEnable()
        {
            // A panel switched on before the save is up waits for the main menu's restart.
            if (!DataManager.Instance)
            {
                return;
            }

            Timing.KillCoroutines(_countDown);
            if (DataManager.Instance.Gamedata.playerProfile.hasProPackActivated)
            {
                _countDown = Timing.RunCoroutine(CountDown(() => DataManager.Instance.Gamedata.LastPropackTime, timerText,
                    ProPackEnded).CancelWithDestroy(gameObject));
            }

            RefreshPropackPanel();
        }

        /// <summary>
        /// Called after the purchase has set the flag; shows the bought state.
        /// </summary>
        public void ProPackPurchased()
        {
            RefreshPropackPanel();
        }

        /// <summary>
        /// Switches the pro pack on for DataManager.propackActivationMinutes.
        /// </summary>
        public void OnProPackActivated()
        {
            AddPropackTime(DataManager.Instance.propackActivationMinutes);
        }

        public void DailyBonusPropackTimeAdd(float minutes)
        {
            AddPropackTime(minutes);
        }

        /// <summary>
        /// Time added to a running pro pack extends it; otherwise the pro pack starts now. For
        /// example 30 minutes added with 10 left gives 40.
        /// </summary>
        private void AddPropackTime(float minutes)
        {
            GameData gamedata = DataManager.Instance.Gamedata;
            DateTime now = DateTime.UtcNow;
            bool running = gamedata.playerProfile.hasProPackActivated && gamedata.LastPropackTime > now;
            gamedata.LastPropackTime = (running ? gamedata.LastPropackTime : now).AddMinutes(minutes);
            gamedata.playerProfile.hasProPackActivated = true;
            DataManager.Instance.SaveGameData();
            if (!running && !gamedata.playerProfile.hasPropackPurchased && propackTimerStart != null)
            {
                propackTimerStart();
            }

            OnEnable();
        }

        /// <summary>
        /// Shows on timerText the minutes and seconds left until end, each second, then calls
        /// ended. Runs against the trusted time, as the rent timers do: while it is unknown the
        /// countdown keeps running. XpandBonusTimer counts its boosters down with it too.
        /// </summary>
        internal static IEnumerator<float> CountDown(Func<DateTime> end, Text timerText, Action ended)
        {
            while (end() > InternetTime.CurrentUtcTime)
            {
                if (InternetTime.CurrentUtcTime != DateTime.MinValue)
                {
                    TimeSpan left = end() - InternetTime.CurrentUtcTime;
                    timerText.text = string.Format(left.TotalMinutes > 99 ? "{0:000}:{1:00}" : "{0:00}:{1:00}",
                        (int)left.TotalMinutes, left.Seconds);
                }

                yield return Timing.WaitForSeconds(1f);
            }

            ended();
        }

        private void ProPackEnded()
        {
            PlayerProfileData profile = DataManager.Instance.Gamedata.playerProfile;
            profile.hasProPackActivated = false;
            DataManager.Instance.SaveGameData();
            if (!profile.hasPropackPurchased && propackTimerStop != null)
            {
                propackTimerStop();
            }

            RefreshPropackPanel();
        }

        /// <summary>
        /// Buy shows until the pro pack is bought, activate while it is neither bought nor
        /// running, and the countdown while a timed one runs.
        /// </summary>
        private void RefreshPropackPanel()
        {
            PlayerProfileData profile = DataManager.Instance.Gamedata.playerProfile;
            buyButton.gameObject.SetActive(!profile.hasPropackPurchased);
            activateButton.gameObject.SetActive(!profile.hasPropackPurchased && !profile.hasProPackActivated);
            timerText.gameObject.SetActive(!profile.hasPropackPurchased && profile.hasProPackActivated);
        }
    }
}
