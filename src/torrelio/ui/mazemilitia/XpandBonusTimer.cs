using System;
using MovementEffects;
using UnityEngine;
using UnityEngine.UI;

namespace torrelio.ui.mazemilitia
{
    /// <summary>
    /// An XP booster panel. A bought booster (Gamedata.XpBoosterPurchased, set only by the
    /// purchase) gives +150% XP for good. Timed boosters come from the news feed and the daily
    /// bonus: +150% (playerProfile.hasXp150BoostActivated) and +200%
    /// (playerProfile.hasXp200BoostActivated), which stack. Both run in one window whose UTC end
    /// is Gamedata.LastXpandCashBonusTime, and both end with it.
    /// </summary>
    public class XpandBonusTimer : MonoBehaviour
    {
        public Text timerText;
        public Button buyButton;
        public Button activateButton;

        /// <summary>
        /// How long the +150% booster switched on from the news feed lasts.
        /// </summary>
        public float activationMinutes = 10f;

        private CoroutineHandle _countDown;

        /// <summary>
        /// Public so the main menu can restart the countdown after it shows. Boosters that ran
        /// out meanwhile are switched off on the countdown's first step.
        /// </summary>
        public void OnEnable()
        {
            // A panel switched on before the save is up waits for the main menu's restart.
            if (!DataManager.Instance)
            {
                return;
            }

            Timing.KillCoroutines(_countDown);
            if (IsTimedBoosterOn())
            {
                _countDown = Timing.RunCoroutine(ProPackTimer.CountDown(() => DataManager.Instance.Gamedata.LastXpandCashBonusTime,
                    timerText, BoostersEnded).CancelWithDestroy(gameObject));
            }

            RefreshXpBonusPanel();
        }

        /// <summary>
        /// Buy shows until the booster is bought, activate while no booster is bought or
        /// running, and the countdown while a timed one runs.
        /// </summary>
        public void RefreshXpBonusPanel()
        {
            bool purchased = DataManager.Instance.Gamedata.XpBoosterPurchased;
            bool timedOn = IsTimedBoosterOn();
            buyButton.gameObject.SetActive(!purchased);
            activateButton.gameObject.SetActive(!purchased && !timedOn);
            timerText.gameObject.SetActive(timedOn);
        }

        /// <summary>
        /// Called after the purchase has set the flag; shows the bought state.
        /// </summary>
        public void XpBoosterPurchased()
        {
            RefreshXpBonusPanel();
        }

        public void ActiveXPBonus(float minutes)
        {
            DataManager.Instance.Gamedata.playerProfile.hasXp150BoostActivated = true;
            AddBoosterTime(minutes);
        }

        public void Active200XpBonus(float minutes)
        {
            DataManager.Instance.Gamedata.playerProfile.hasXp200BoostActivated = true;
            AddBoosterTime(minutes);
        }

        public void onActivatedButtonClicked()
        {
            ActiveXPBonus(activationMinutes);
        }

        private bool IsTimedBoosterOn()
        {
            PlayerProfileData profile = DataManager.Instance.Gamedata.playerProfile;
            return profile.hasXp150BoostActivated || profile.hasXp200BoostActivated;
        }

        /// <summary>
        /// The window ends at the later of its current end and now plus the minutes, so a
        /// shorter booster never cuts a longer one short.
        /// </summary>
        private void AddBoosterTime(float minutes)
        {
            GameData gamedata = DataManager.Instance.Gamedata;
            DateTime end = DateTime.UtcNow.AddMinutes(minutes);
            if (gamedata.LastXpandCashBonusTime < end)
            {
                gamedata.LastXpandCashBonusTime = end;
            }

            DataManager.Instance.SaveGameData();
            OnEnable();
        }

        /// <summary>
        /// The boosters end together when their window's countdown does.
        /// </summary>
        private void BoostersEnded()
        {
            PlayerProfileData profile = DataManager.Instance.Gamedata.playerProfile;
            profile.hasXp150BoostActivated = false;
            profile.hasXp200BoostActivated = false;
            DataManager.Instance.SaveGameData();
            RefreshXpBonusPanel();
        }
    }
}
