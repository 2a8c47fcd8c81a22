/*
 * Base for mission tasks: Initialize stores the task index and then calls RegisterMethods, so
 * subclasses set their own fields before calling it. Both hooks are empty here, and the finalizer
 * calls DeregisterMethods.
 */
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class MissionTasksCommon : IMissionTasks
    {
        public MissionTasksCommon() { }

        public int TaskIndex { get; set; }

        public virtual void Initialize(int index, float requiredValue = 0.0f, TaskCompletionRules rule = TaskCompletionRules.Greater_Or_Equal, string requiredGun = null, int inRounds = -1)
        {
            TaskIndex = index;
            RegisterMethods();
        }

        public virtual void RegisterMethods()
        {
        }

        public virtual void DeregisterMethods()
        {
        }

        ~MissionTasksCommon()
        {
            DeregisterMethods();
        }
    }
}
