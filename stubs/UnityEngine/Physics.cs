// Stand-in for UnityEngine (physics: not simulated; queries test collider bounds, triggers by overlap).
namespace UnityEngine
{
    public static partial class Physics
    {
        internal static void Step() { StepTriggers(); }
        static partial void StepTriggers();
    }
}
