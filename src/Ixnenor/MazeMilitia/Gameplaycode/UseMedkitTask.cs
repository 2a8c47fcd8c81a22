/*
 * Counts medkit uses reported by the in-game UI toward a mission task, starting from the value
 * MissionsManager holds for the task index. Each use reports the new count with whether the task's
 * rule is met, and the handler is detached once it is.
 */
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    using torrelio.ui.mazemilitia;
    using UnityEngine;

    public class UseMedkitTask : MissionTasksCommon
    {
        private int totalUsagesRequired;
        private int usages = 0;
        private TaskCompletionRules completionRule;
        public UseMedkitTask() { }

        public override void Initialize(int index, float requiredValue, TaskCompletionRules rule, string requiredGun = null, int inRounds = -1)
        {
            totalUsagesRequired = (int)requiredValue;
            completionRule = rule;
            usages = (int)MissionsManager.Instance.GetCurrentValueOfParameter(index);
            base.Initialize(index, 0, TaskCompletionRules.Greater_Or_Equal);
        }

        public override void RegisterMethods()
        {
            // Only MainMenuManager is checked; its inGamePlayui must also exist here.
            if (MainMenuManager.Instance)
            {
                MainMenuManager.Instance.inGamePlayui.medKitUsed += OnMedkitUsed;
            }
        }

        public override void DeregisterMethods()
        {
            if (MainMenuManager.Instance)
            {
                MainMenuManager.Instance.inGamePlayui.medKitUsed -= OnMedkitUsed;
            }
        }

        private void OnMedkitUsed()
        {
            usages++;
            // Example: with a stored 1 and a required 3, two more uses follow; the counts 2 and 3
            // are each checked against 3.
            bool strikeEvent = MissionsManager.Instance.IsConditionSatisfied(completionRule, usages, totalUsagesRequired);
            MissionsManager.Instance.ModifyTaskValue(TaskIndex, usages, strikeEvent);
            if (strikeEvent)
            {
                DeregisterMethods();
            }
        }
    }
}
