namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// How a task's current value is compared with its target, in
    /// MissionsManager.IsConditionSatisfied.
    /// </summary>
    public enum TaskCompletionRules
    {
        Greater_Or_Equal,
        Less_Or_Equal,
        Equal,
        Greaterthan,
        Lessthan
    }
}
