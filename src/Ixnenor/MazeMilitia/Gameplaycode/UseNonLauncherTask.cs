/*
 * Counts uses of one named weapon, taken from the task's requiredGun, among the weapon-fired
 * events that MainMenuManager raises, starting from the value MissionsManager holds for the task
 * index. Each matching use reports the new count with whether the task's rule is met, and the
 * handler is detached once it is. The initializer uses this class for knife, grenade, remote C4
 * and pulse pistol tasks.
 */
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    using torrelio.ui.mazemilitia;

    public class UseNonLauncherTask : MissionTasksCommon
    {
        private string _weaponName;
        private int totalUsagesRequired;
        private int usages = 0;
        private TaskCompletionRules completionRule;
        public UseNonLauncherTask() { }

        public override void Initialize(int index, float requiredValue, TaskCompletionRules rule, string requiredGun = null, int inRounds = -1)
        {
            _weaponName = requiredGun;
            totalUsagesRequired = (int)requiredValue;
            completionRule = rule;
            usages = (int)MissionsManager.Instance.GetCurrentValueOfParameter(index);
            base.Initialize(index, 0, TaskCompletionRules.Greater_Or_Equal);
        }

        public override void RegisterMethods()
        {
            if (MainMenuManager.Instance)
            {
                MainMenuManager.Instance.nonLauncherWeaponFired += OnNonLauncherUsed;
            }
        }

        public override void DeregisterMethods()
        {
            if (MainMenuManager.Instance)
            {
                MainMenuManager.Instance.nonLauncherWeaponFired -= OnNonLauncherUsed;
            }
        }

        private void OnNonLauncherUsed(string weaponName)
        {
            // The match is exact and case-sensitive; other weapons are ignored and leave the count
            // unchanged.
            if (weaponName == _weaponName)
            {
                usages++;
                bool strikeEvent = MissionsManager.Instance.IsConditionSatisfied(completionRule, usages, totalUsagesRequired);
                MissionsManager.Instance.ModifyTaskValue(TaskIndex, usages, strikeEvent);
                if (strikeEvent)
                {
                    DeregisterMethods();
                }
            }
        }
    }
}
