using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// What a player's trigger does when something enters or leaves it (a dropped gun to pick up).
    /// </summary>
    public interface IPlayerCollisionResponse
    {
        void CollisionOccured(Transform owner, Transform collisionPartner);
        void CollisionExited(Transform owner, Transform collisionPartner);
    }
}
