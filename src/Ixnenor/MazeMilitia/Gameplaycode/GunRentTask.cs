/*
 * Completes a task once a named gun is either rented or unlocked. Initialize completes it at once
 * when the gun already appears in either ownership list. Otherwise the base is initialized, and
 * the gunRented and gunUnlocked events both feed GunRented, which records value 1 as completed
 * only for the matching name and then unsubscribes.
 */
using torrelio.ui.mazemilitia;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class GunRentTask : MissionTasksCommon
    {
        private string _gunName;

        public override void Initialize(int index, float requiredValue, TaskCompletionRules rule, string requiredGun = null, int inRounds = -1)
        {
            // Must be set before the immediate GunRented call, because that call compares against
            // it.
            _gunName = requiredGun;
            TaskIndex = index;
            if (!string.IsNullOrEmpty(requiredGun) &&
                (DataManager.Instance.Gamedata.Unlockgun.Contains(requiredGun) ||
                 DataManager.Instance.Gamedata.RentgunsList.Contains(requiredGun)))
            {
                GunRented(requiredGun);
            }
            else
            {
                base.Initialize(index, 0, TaskCompletionRules.Greater_Or_Equal);
            }
            
        }

        public override void RegisterMethods()
        {
            MainMenuManager.Instance.gunSelectScript.gunRented += GunRented;
            // An unlock also satisfies this task, so both events use the same handler.
            MainMenuManager.Instance.gunSelectScript.gunUnlocked += GunRented;
        }

        public override void DeregisterMethods()
        {
            if (MainMenuManager.Instance)
            {
                MainMenuManager.Instance.gunSelectScript.gunRented -= GunRented;
                MainMenuManager.Instance.gunSelectScript.gunUnlocked -= GunRented;
            }
        }

        void GunRented(string gunRented)
        {
            if(gunRented == _gunName)
            {
                MissionsManager.Instance.ModifyTaskValue(TaskIndex,1,true);
                DeregisterMethods();
            }
        }
    }
}
