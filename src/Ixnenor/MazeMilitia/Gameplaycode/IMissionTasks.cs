namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// A live task tracker: Initialize takes the task's definition and starts listening for the
    /// events that advance it; DeregisterMethods stops listening.
    /// </summary>
    public interface IMissionTasks
    {
        void Initialize(int index, float requiredValue, TaskCompletionRules rule, string requiredGun, int inRounds);

        void DeregisterMethods();
    }
}
