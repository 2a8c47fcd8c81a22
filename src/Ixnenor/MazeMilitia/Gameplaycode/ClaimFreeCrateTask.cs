/*
 * Completes a single mission task the first time the crate panel reports a free crate claim.
 * Initialize passes target 0 with Greater_Or_Equal to the base, RegisterMethods subscribes to
 * freeCrateClaimed, and the handler records value 1 as completed for TaskIndex and then
 * unsubscribes, so later claims are ignored.
 */
using torrelio.ui.mazemilitia;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class ClaimFreeCrateTask : MissionTasksCommon
    {
        public override void Initialize(int index, float requiredValue, TaskCompletionRules rule, string requiredGun = null, int inRounds = -1)
        {
           base.Initialize(index, 0, TaskCompletionRules.Greater_Or_Equal);
        }

        public override void RegisterMethods()
        {
            MainMenuManager.Instance.cratePanelScript.freeCrateClaimed += FreeCrateClaimed;
        }

        public override void DeregisterMethods()
        {
            if (MainMenuManager.Instance)
            {
                MainMenuManager.Instance.cratePanelScript.freeCrateClaimed -= FreeCrateClaimed;
            }
        }

        void FreeCrateClaimed()
        {
            MissionsManager.Instance.ModifyTaskValue(TaskIndex,1, true);
            // To save a little bit of garbage memory
            DeregisterMethods();
        }
    }
}
