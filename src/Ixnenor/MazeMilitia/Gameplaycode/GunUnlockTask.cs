/*
 * Completes a task when one named gun is unlocked outright. Initialize completes it immediately if
 * the gun is in the unlocked list but not in the rented list. Otherwise the base is initialized,
 * and each gunUnlocked event is compared with the stored name; a match records value 1 as
 * completed and unsubscribes.
 */
using torrelio.ui.mazemilitia;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class GunUnlockTask : MissionTasksCommon
    {

        private string _gunName;
        public override void Initialize(int index, float requiredValue, TaskCompletionRules rule, string requiredGun = null, int inRounds = -1)
        {
            _gunName = requiredGun;
            TaskIndex = index;
            // A gun found in the rented list does not count here, even if it is also in the
            // unlocked list.
            if (!string.IsNullOrEmpty(requiredGun) && DataManager.Instance.Gamedata.Unlockgun.Contains(requiredGun) && !DataManager.Instance.Gamedata.RentgunsList.Contains(requiredGun))
            {
                GunUnlocked(requiredGun);
            }
            else
            {
                base.Initialize(index, 0, TaskCompletionRules.Greater_Or_Equal);
            }

            
        }

        public override void RegisterMethods()
        {
            MainMenuManager.Instance.gunSelectScript.gunUnlocked += GunUnlocked;
        }

        public override void DeregisterMethods()
        {
            if (MainMenuManager.Instance)
            {
                MainMenuManager.Instance.gunSelectScript.gunUnlocked -= GunUnlocked; 
            }
        }

        void GunUnlocked(string gunName)
        {
            if (gunName == _gunName)
            {
                MissionsManager.Instance.ModifyTaskValue(TaskIndex,1,true);
                DeregisterMethods();
            }
        }
    }
}
