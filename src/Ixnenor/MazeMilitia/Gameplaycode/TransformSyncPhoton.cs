using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The online twin of TransformSync, observed by the player's PhotonView with unreliable
    /// delivery. Each SendSyncData of the owner keeps the player's current position and rotation
    /// (only the yaw, and the view's pitch when given, if the rotation is compressed); the next
    /// serialization writes it once. The other copies read it and hand it to their TransformSync
    /// through the mediator.
    /// </summary>
    public class TransformSyncPhoton : Photon.PunBehaviour, ITransformSyncParticipant, IPlayerParticipant, IPunObservable
    {
        /// <summary>
        /// What the stream carries after the position: the whole rotation, the yaw, or the
        /// pitch and the yaw.
        /// </summary>
        private const byte PositionRotation = 0;
        private const byte PositionYaw = 1;
        private const byte PositionPitchYaw = 2;

        public Transform myTransform;

        private bool _hasDataToSend;
        private byte _dataKind;
        private Vector3 _position;
        private Quaternion _rotation;
        private float _xRot;
        private float _yRot;

        public TransformSyncMediator Mediator { get; set; }

        public bool RotationCompressed { get; set; }

        public bool IsAI { get; set; }

        private void Awake()
        {
            myTransform = transform;
        }

        public bool IsLocalPlayer()
        {
            return photonView != null && photonView.isMine;
        }

        #region senders

        public void SendSyncData()
        {
            if (!IsLocalPlayer())
            {
                return;
            }
            _position = myTransform.position;
            if (RotationCompressed)
            {
                _dataKind = PositionYaw;
                _yRot = myTransform.eulerAngles.y;
            }
            else
            {
                _dataKind = PositionRotation;
                _rotation = myTransform.rotation;
            }
            _hasDataToSend = true;
        }

        /// <summary>
        /// With the view's pitch, for the other copies to tilt the third-person body's aim.
        /// </summary>
        public void SendSyncData(float verticalRotation)
        {
            if (!IsLocalPlayer())
            {
                return;
            }
            _position = myTransform.position;
            if (RotationCompressed)
            {
                _dataKind = PositionPitchYaw;
                _xRot = verticalRotation;
                _yRot = myTransform.eulerAngles.y;
            }
            else
            {
                _dataKind = PositionRotation;
                _rotation = myTransform.rotation;
            }
            _hasDataToSend = true;
        }

        #endregion

        #region receivers

        public void SetTargetTransformData(Vector3 pos, Quaternion rot)
        {
            if (IsLocalPlayer() || Mediator == null) return;
            Mediator.SetTargetTransformData(pos, rot);
        }

        public void SetTargetTransformData(Vector3 pos, float yRot)
        {
            if (IsLocalPlayer() || Mediator == null) return;
            Mediator.SetTargetTransformData(pos, yRot);
        }

        public void SetTargetTransformData(Vector3 pos, float xRot, float yRot)
        {
            if (IsLocalPlayer() || Mediator == null) return;
            Mediator.SetTargetTransformData(pos, xRot, yRot);
        }

        #endregion

        /// <summary>
        /// The owner writes only data it has not written yet, so nothing goes out between two
        /// SendSyncData calls; a reader skips an update that does not start with a known kind.
        /// </summary>
        public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            if (stream.isWriting)
            {
                if (!_hasDataToSend)
                {
                    return;
                }
                _hasDataToSend = false;
                stream.SendNext(_dataKind);
                stream.SendNext(_position);
                if (_dataKind == PositionRotation)
                {
                    stream.SendNext(_rotation);
                }
                else if (_dataKind == PositionYaw)
                {
                    stream.SendNext(_yRot);
                }
                else
                {
                    stream.SendNext(_xRot);
                    stream.SendNext(_yRot);
                }
            }
            else
            {
                object dataKind = stream.ReceiveNext();
                if (!(dataKind is byte))
                {
                    return;
                }
                Vector3 position = (Vector3)stream.ReceiveNext();
                switch ((byte)dataKind)
                {
                    case PositionRotation:
                        SetTargetTransformData(position, (Quaternion)stream.ReceiveNext());
                        break;
                    case PositionYaw:
                        SetTargetTransformData(position, (float)stream.ReceiveNext());
                        break;
                    case PositionPitchYaw:
                        float xRot = (float)stream.ReceiveNext();
                        float yRot = (float)stream.ReceiveNext();
                        SetTargetTransformData(position, xRot, yRot);
                        break;
                }
            }
        }
    }
}
