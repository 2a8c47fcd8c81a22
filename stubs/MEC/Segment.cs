// Stand-in for MEC (More Effective Coroutines).
namespace MovementEffects
{
    /// The part of the frame a coroutine runs in. This engine has no fixed or slow update, so
    /// FixedUpdate and SlowUpdate coroutines run with the Update ones.
    public enum Segment
    {
        Update,
        FixedUpdate,
        LateUpdate,
        SlowUpdate
    }
}
