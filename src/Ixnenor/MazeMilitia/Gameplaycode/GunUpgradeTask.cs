/*
 * Tracks a task that requires a named gun to reach an upgrade level. Initialize stores the gun,
 * target and rule, and completes the task right away when the saved upgrade level already meets
 * the target. Otherwise gunUpgraded events are checked, the reached level is written as the task
 * value, and the handler unsubscribes once the rule holds.
 */
using torrelio.ui.mazemilitia;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class GunUpgradeTask : MissionTasksCommon
    {
        private string _gunName;
        private int _requiredUpgradeLevel;
        private TaskCompletionRules completionRule;
        
        public override void Initialize(int index, float requiredValue, TaskCompletionRules rule, string requiredGun = null, int inRounds = -1)
        {
            _gunName = requiredGun;
            TaskIndex = index;
            completionRule = rule;
            _requiredUpgradeLevel = (int) requiredValue;
            // The immediate check uses a plain at-least comparison rather than the configured
            // rule.
            if (!string.IsNullOrEmpty(requiredGun) && DataManager.Instance.Gamedata.upgradeLevel.Contains(requiredGun) && DataManager.Instance.Gamedata.upgradeLevel[requiredGun] >= _requiredUpgradeLevel)
            {
                GunUpgraded(requiredGun, _requiredUpgradeLevel);
            }
            else
            {
                base.Initialize(index, 0, TaskCompletionRules.Greater_Or_Equal);
            }
            
        }

        public override void RegisterMethods()
        {
            MainMenuManager.Instance.gunSelectScript.gunUpgraded += GunUpgraded;
        }

        public override void DeregisterMethods()
        {
            
            if (MainMenuManager.Instance)
            {
                MainMenuManager.Instance.gunSelectScript.gunUpgraded -= GunUpgraded;
            }
        }

        void GunUpgraded(string gunName, int upgradeLevel)
        {
            // Levels below the target are dropped before the rule is applied. With rule Equal and
            // target 3, level 4 is recorded but not completed, while level 2 is not recorded at
            // all.
            if (gunName == _gunName && upgradeLevel >= _requiredUpgradeLevel)
            {
                var isChallengeSatisfied = MissionsManager.Instance.IsConditionSatisfied(completionRule, upgradeLevel, _requiredUpgradeLevel);
                MissionsManager.Instance.ModifyTaskValue(TaskIndex, upgradeLevel , isChallengeSatisfied);
                
                if (isChallengeSatisfied)
                {
                    DeregisterMethods();
                }
            }
        }
    }
}
