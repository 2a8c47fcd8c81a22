/*
 * Counts experience points toward a mission task and resumes from the progress stored in
 * MissionsManager. After Initialize and RegisterMethods, each xpClaimed event from the scoreboard
 * panel adds its amount and writes the running total back to the mission. The handler unsubscribes
 * once the configured rule is met.
 */
using torrelio.ui.mazemilitia;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class GainXpTask : MissionTasksCommon
    {

        private int totalXpRequired;
        private int xp=0;
        private TaskCompletionRules completionRule;

        public override void Initialize(int index, float requiredValue, TaskCompletionRules rule, string requiredGun = null, int inRounds = -1)
        {
            totalXpRequired = (int) requiredValue;
            completionRule = rule;
            // Starts from the saved task value, so XP earned in earlier sessions still counts.
            xp = (int) MissionsManager.Instance.GetCurrentValueOfParameter(index);
            base.Initialize(index, 0, TaskCompletionRules.Greater_Or_Equal);
        }

        void OnXpEarned(int xpAmount)
        {
            xp += xpAmount;

            // For example, a Greater_Or_Equal target of 500 with 450 saved is met by a 60 XP
            // claim, which gives 510.
            var completed = MissionsManager.Instance.IsConditionSatisfied(completionRule, xp, totalXpRequired);
            MissionsManager.Instance.ModifyTaskValue(TaskIndex,xp , completed);

            if (completed)
            {
                DeregisterMethods();
            }
        }

        public override void RegisterMethods()
        {
            if (MainMenuManager.Instance)
            {
                MainMenuManager.Instance.scoreboardPanel.xpClaimed += OnXpEarned;
            }
        }

        public override void DeregisterMethods()
        {
            if (MainMenuManager.Instance)
            {
                MainMenuManager.Instance.scoreboardPanel.xpClaimed -= OnXpEarned;
            }
        }
    }
}
