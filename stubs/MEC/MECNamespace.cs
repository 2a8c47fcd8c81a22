// Stand-in for MEC (More Effective Coroutines).
namespace MEC
{
    /// MEC's later versions live in the namespace MEC; the game imports it beside MovementEffects
    /// but uses nothing from it, so only this enum of MEC's is here (a Timing or Segment here
    /// would make the game's names ambiguous).
    public enum DebugInfoType
    {
        None,
        SeperateCoroutines,
        SeperateTags
    }
}
