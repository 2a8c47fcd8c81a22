/*
 * Counts consecutive kills made with one named weapon for a mission task, setting the count back
 * to zero when the local player dies or the round limit is reached. Progress starts from the value
 * MissionsManager holds for the task index, and each qualifying kill is reported back with whether
 * the task's rule is now met.
 */
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    using UnityEngine;

    public class KillInRowWithGunTask : MissionTasksCommon
    {
        private int totalKillsRequired;
        private int kills = 0;
        private TaskCompletionRules completionRule;
        private string _gunName;

        public KillInRowWithGunTask() { }

        public override void Initialize(int index, float requiredValue, TaskCompletionRules rule, string requiredGun = null, int inRounds = -1)
        {
            totalKillsRequired = (int)requiredValue;
            completionRule = rule;
            // Compared with each kill's weapon name by ==, an ordinal, case-sensitive match; a
            // null name matches only a null weapon name.
            _gunName = requiredGun;
            kills = (int)MissionsManager.Instance.GetCurrentValueOfParameter(index);
            base.Initialize(index, 0, TaskCompletionRules.Greater_Or_Equal);
        }

        public override void RegisterMethods()
        {
            if (GameManager.Instance && GameManager.Instance.LocalPlayer)
            {
                GameManager.Instance.LocalPlayer.youKilledEnemyByWeapon += OnKilledEnemyByWeapon;
                GameManager.Instance.LocalPlayer.playerDied += OnLocalPlayerDied;
                GameManager.Instance.roundLimitReached += OnRoundComplete;
            }
        }

        public override void DeregisterMethods()
        {
            if (GameManager.Instance && GameManager.Instance.LocalPlayer)
            {
                GameManager.Instance.LocalPlayer.youKilledEnemyByWeapon -= OnKilledEnemyByWeapon;
                GameManager.Instance.LocalPlayer.playerDied -= OnLocalPlayerDied;
                GameManager.Instance.roundLimitReached -= OnRoundComplete;
            }
        }

        private void OnKilledEnemyByWeapon(string weaponName)
        {
            // Kills with other weapons neither add to nor break the streak; only death or the
            // round end resets it.
            if (weaponName == _gunName)
            {
                kills++;
                bool strikeEvent = MissionsManager.Instance.IsConditionSatisfied(completionRule, kills, totalKillsRequired);
                MissionsManager.Instance.ModifyTaskValue(TaskIndex, kills, strikeEvent);
                if (strikeEvent)
                {
                    DeregisterMethods();
                }
            }
        }

        private void OnLocalPlayerDied()
        {
            kills = 0;
            // Death reports the reset 0 with false, while OnRoundComplete below clears the count
            // without reporting it.
            MissionsManager.Instance.ModifyTaskValue(TaskIndex, kills, false);
        }

        private void OnRoundComplete()
        {
            kills = 0;
        }
    }
}
