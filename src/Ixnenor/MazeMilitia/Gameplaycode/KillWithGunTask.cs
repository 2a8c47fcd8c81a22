/*
 * Counts kills made with one named weapon toward a mission task, with no reset on death or between
 * rounds. The count resumes from the value MissionsManager holds for the task index, grows by one
 * per matching kill and is reported each time. MissionTasksInitializer uses this class for the
 * gun, bat and knife kill params alike, and the weapon comes from the task's requiredGun.
 */
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    using UnityEngine;

    public class KillWithGunTask : MissionTasksCommon
    {
        private int totalKillsRequired;
        private int kills = 0;
        private TaskCompletionRules completionRule;

        private string gunName;

        public KillWithGunTask() { }

        public override void Initialize(int index, float requiredValue, TaskCompletionRules rule, string requiredGun = null, int inRounds = -1)
        {
            totalKillsRequired = (int)requiredValue;
            completionRule = rule;
            gunName = requiredGun;
            kills = (int)MissionsManager.Instance.GetCurrentValueOfParameter(index);
            base.Initialize(index, 0, TaskCompletionRules.Greater_Or_Equal);
        }

        public override void RegisterMethods()
        {
            if (GameManager.Instance && GameManager.Instance.LocalPlayer)
            {
                GameManager.Instance.LocalPlayer.youKilledEnemyByWeapon += KilledEnemyByWeapon;
            }
        }

        public override void DeregisterMethods()
        {
            if (GameManager.Instance && GameManager.Instance.LocalPlayer)
            {
                GameManager.Instance.LocalPlayer.youKilledEnemyByWeapon -= KilledEnemyByWeapon;
            }
        }

        private void KilledEnemyByWeapon(string weaponName)
        {
            if (gunName == weaponName)
            {
                kills++;
                // Example: with a required 5 and a resumed count of 3, two matching kills follow;
                // the counts 4 and 5 are each checked against 5, and the handler is removed once
                // the check passes.
                bool strikeEvent = MissionsManager.Instance.IsConditionSatisfied(completionRule, kills, totalKillsRequired);
                MissionsManager.Instance.ModifyTaskValue(TaskIndex, kills, strikeEvent);
                if (strikeEvent)
                {
                    DeregisterMethods();
                }
            }
        }
    }
}
