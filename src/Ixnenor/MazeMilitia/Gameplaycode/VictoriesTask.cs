/*
 * Counts wins toward a mission task by subscribing to the game manager's winMission event,
 * starting from the value MissionsManager holds for the task index. Each event adds one and
 * reports the new count with whether the task's rule is met, and the handler is detached once it
 * is.
 */
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    using UnityEngine;

    public class VictoriesTask : MissionTasksCommon
    {
        private int victories = 0;
        private int totalRequiresVictories;
        private TaskCompletionRules completionRule;
        public VictoriesTask() { }

        public override void Initialize(int index, float requiredValue, TaskCompletionRules rule, string requiredGun = null, int inRounds = -1)
        {
            totalRequiresVictories = (int)requiredValue;
            completionRule = rule;
            victories = (int)MissionsManager.Instance.GetCurrentValueOfParameter(index);
            base.Initialize(index, 0f, TaskCompletionRules.Greater_Or_Equal);
        }

        public override void RegisterMethods()
        {
            // With no game manager at initialization, nothing is subscribed and this object counts
            // no wins.
            if (GameManager.Instance)
            {
                GameManager.Instance.winMission += WonRound;
            }
        }

        public override void DeregisterMethods()
        {
            if (GameManager.Instance)
            {
                GameManager.Instance.winMission -= WonRound;
            }
        }

        private void WonRound(bool won)
        {
            victories++;
            bool strikeEvent = MissionsManager.Instance.IsConditionSatisfied(completionRule, victories, totalRequiresVictories);
            MissionsManager.Instance.ModifyTaskValue(TaskIndex, victories, strikeEvent);
            if (strikeEvent)
            {
                DeregisterMethods();
            }
        }
    }
}
