// Stand-in for MEC (More Effective Coroutines).
using System;

namespace MovementEffects
{
    /// Names one coroutine started by Timing.RunCoroutine. The default handle names none.
    public struct CoroutineHandle : IEquatable<CoroutineHandle>
    {
        internal readonly int Id;

        internal CoroutineHandle(int id)
        {
            Id = id;
        }

        public bool Equals(CoroutineHandle other) { return Id == other.Id; }
        public override bool Equals(object other) { return other is CoroutineHandle h && Equals(h); }
        public override int GetHashCode() { return Id; }
        public static bool operator ==(CoroutineHandle a, CoroutineHandle b) { return a.Id == b.Id; }
        public static bool operator !=(CoroutineHandle a, CoroutineHandle b) { return a.Id != b.Id; }
    }
}
