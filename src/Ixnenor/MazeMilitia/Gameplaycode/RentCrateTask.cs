/*
 * Completes a mission task the first time the crate panel reports a rented crate claimed: it
 * reports 1 with completion true and detaches its handler. The required value and rule passed in
 * are ignored.
 */
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    using torrelio.ui.mazemilitia;

    public class RentCrateTask : MissionTasksCommon
    {
        public RentCrateTask() { }

        public override void Initialize(int index, float requiredValue, TaskCompletionRules rule, string requiredGun = null, int inRounds = -1)
        {
            base.Initialize(index, 0, TaskCompletionRules.Greater_Or_Equal);
        }

        public override void RegisterMethods()
        {
            // MainMenuManager and its crate panel must exist when the task is initialized.
            MainMenuManager.Instance.cratePanelScript.rentCrateClaimed += RentCrateClaimed;
        }

        public override void DeregisterMethods()
        {
            MainMenuManager.Instance.cratePanelScript.rentCrateClaimed -= RentCrateClaimed;
        }

        private void RentCrateClaimed()
        {
            MissionsManager.Instance.ModifyTaskValue(TaskIndex, 1, true);
            DeregisterMethods();
        }
    }
}
