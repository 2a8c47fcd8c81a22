using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// A side of the movement sync: the local TransformSync or its networked twin, paired by
    /// TransformSyncMediator. With RotationCompressed only the yaw (and the view's pitch) travel,
    /// not the whole rotation.
    /// </summary>
    public interface ITransformSyncParticipant
    {
        TransformSyncMediator Mediator { get; set; }

        bool RotationCompressed { get; set; }

        bool IsAI { get; }

        bool IsLocalPlayer();

        void SendSyncData();

        void SendSyncData(float verticalRotation);

        void SetTargetTransformData(Vector3 pos, Quaternion rot);

        void SetTargetTransformData(Vector3 pos, float yRot);

        void SetTargetTransformData(Vector3 pos, float xRot, float yRot);
    }
}
