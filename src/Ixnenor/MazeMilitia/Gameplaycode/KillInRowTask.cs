/*
 * Tracks a kill streak for one mission task: each kill by the local player raises the streak and
 * reports it to MissionsManager, while the player's death or the round limit sets it back to zero.
 * Initialize stores the target and rule before base.Initialize subscribes the handlers, and the
 * streak resumes from the value MissionsManager holds for the task index.
 */
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    using UnityEngine;

    public class KillInRowTask : MissionTasksCommon
    {
        private int totalKillsRequired;
        private int kills = 0;
        private TaskCompletionRules completionRule;
        public KillInRowTask() { }

        public override void Initialize(int index, float requiredValue, TaskCompletionRules rule, string requiredGun = null, int inRounds = -1)
        {
            totalKillsRequired = (int)requiredValue;
            completionRule = rule;
            // Resumes from the value last reported for this index rather than from zero.
            kills = (int)MissionsManager.Instance.GetCurrentValueOfParameter(index);
            base.Initialize(index, 0, TaskCompletionRules.Greater_Or_Equal);
        }

        public override void RegisterMethods()
        {
            if (GameManager.Instance && GameManager.Instance.LocalPlayer)
            {
                GameManager.Instance.LocalPlayer.killedEnemy += OnKilledEnemy;
                GameManager.Instance.LocalPlayer.playerDied += OnLocalPlayerDied;
                GameManager.Instance.roundLimitReached += OnRoundComplete;
            }
        }

        public override void DeregisterMethods()
        {
            if (GameManager.Instance && GameManager.Instance.LocalPlayer)
            {
                GameManager.Instance.LocalPlayer.killedEnemy -= OnKilledEnemy;
                GameManager.Instance.LocalPlayer.playerDied -= OnLocalPlayerDied;
                GameManager.Instance.roundLimitReached -= OnRoundComplete;
            }
        }

        private void OnKilledEnemy()
        {
            kills++;
            // Once the condition holds, the final count is reported with true and the handlers are
            // detached, so later kills, deaths or round ends no longer touch the task.
            bool strikeEvent = MissionsManager.Instance.IsConditionSatisfied(completionRule, kills, totalKillsRequired);
            MissionsManager.Instance.ModifyTaskValue(TaskIndex, kills, strikeEvent);
            if (strikeEvent)
            {
                DeregisterMethods();
            }
        }

        private void OnLocalPlayerDied()
        {
            kills = 0;
            MissionsManager.Instance.ModifyTaskValue(TaskIndex, kills, false);
        }

        /// <summary>
        /// Clears only the local streak; no update goes to MissionsManager here.
        /// </summary>
        private void OnRoundComplete()
        {
            kills = 0;
        }
    }
}
