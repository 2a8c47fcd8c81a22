using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// A side of a launcher shot: the local BasicLauncherShooter, or its networked counterpart on
    /// the same object. BasicLauncherShooterMediator calls Send* on the networked side and On* on
    /// the local one.
    /// </summary>
    public interface IBasicLauncherShooterParticipant
    {
        BasicLauncherShooterMediator Mediator { set; }

        bool IsAI { get; }

        bool IsLocalPlayer();

        void SendBulletDirectionAndPosition(Vector3 bulletOuterPosition, Quaternion bulletDirection);

        void OnSyncBulletDirectionAndPositionListener(Vector3 bulletOuterPosition, Quaternion bulletDirection);

        void SendFireInfo(int targetId, byte accessoryNo);

        void OnSendFireInfoListener(int targetId, byte accessoryNo);

        void SendBulletHit(int tId, byte hitCount);

        void OnReceiveBulletHit(int tId, byte hitCount);
    }
}
