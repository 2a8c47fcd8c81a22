/*
 * Counts every kill by the local player toward a mission task, with no reset on death or between
 * rounds. The count resumes from the value MissionsManager holds for the task index, and each kill
 * reports the new count with whether the task's rule is met.
 */
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    using UnityEngine;

    public class TotalKillTask : MissionTasksCommon
    {
        private int totalKillsRequired;
        private int kills = 0;
        private TaskCompletionRules completionRule;
        public TotalKillTask() { }

        public override void Initialize(int index, float requiredValue, TaskCompletionRules rule, string requiredGun = null, int inRounds = -1)
        {
            totalKillsRequired = (int)requiredValue;
            completionRule = rule;
            kills = (int)MissionsManager.Instance.GetCurrentValueOfParameter(index);
            base.Initialize(index, 0, TaskCompletionRules.Greater_Or_Equal);
        }

        public override void RegisterMethods()
        {
            // If the game manager or the local player is missing at initialization, nothing is
            // subscribed and no kills are counted.
            if (GameManager.Instance && GameManager.Instance.LocalPlayer)
            {
                GameManager.Instance.LocalPlayer.killedEnemy += OnKilledEnemy;
            }
        }

        public override void DeregisterMethods()
        {
            if (GameManager.Instance && GameManager.Instance.LocalPlayer)
            {
                GameManager.Instance.LocalPlayer.killedEnemy -= OnKilledEnemy;
            }
        }

        private void OnKilledEnemy()
        {
            kills++;
            bool strikeEvent = MissionsManager.Instance.IsConditionSatisfied(completionRule, kills, totalKillsRequired);
            MissionsManager.Instance.ModifyTaskValue(TaskIndex, kills, strikeEvent);
            // Detaching once the condition holds stops further kills from changing the reported
            // value.
            if (strikeEvent)
            {
                DeregisterMethods();
            }
        }
    }
}
