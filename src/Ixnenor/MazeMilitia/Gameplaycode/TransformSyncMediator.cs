using System.Collections.Generic;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode {

	/// <summary>
	/// Pairs the local TransformSync with the networked component on the same object: SendSyncData
	/// goes to the networked one, received transforms back to the local one.
	/// </summary>
	public class TransformSyncMediator {

		private ITransformSyncParticipant _transformSync, _transformSyncNetworked;

		private TransformSyncMediator (ITransformSyncParticipant transformSync)
		{
			_transformSync = transformSync;

			// Every participant on the object gets this mediator; the last one that isn't the local
			// TransformSync becomes the networked side and sends rotations the way the local one
			// asks for.
			IList<ITransformSyncParticipant> transformSyncParticipants = InterfaceHelper.GetInterfaceComponents<ITransformSyncParticipant> ((TransformSync)transformSync);
			for (int i = 0; i < transformSyncParticipants.Count; i++) {
				transformSyncParticipants [i].Mediator = this;
				if ((transformSyncParticipants [i] as TransformSync) != transformSync) {
					_transformSyncNetworked = transformSyncParticipants [i];
					_transformSyncNetworked.RotationCompressed = transformSync.RotationCompressed;
				}
			}
		}

		/// <summary>
		/// Kept alive only through the Mediator references set on each participant.
		/// </summary>
		public static void CreateInstance (ITransformSyncParticipant transformSync)
		{
			TransformSyncMediator transformSyncMediator = new TransformSyncMediator (transformSync);
		}

		public bool IsLocalPlayer() {
			// Local when there is no networked side or it says local, and never for AI.
			return (_transformSyncNetworked == null || _transformSyncNetworked.IsLocalPlayer ()) && !_transformSync.IsAI;
		}

		public void SendSyncData ()
		{
			// Offline there is no networked side and nothing is sent.
			if (_transformSyncNetworked != null) {
				_transformSyncNetworked.SendSyncData ();
			}
		}

		public void SendSyncData (float verticalRotation)
		{
			if (_transformSyncNetworked != null) {
				_transformSyncNetworked.SendSyncData (verticalRotation);
			}
		}

		public void SetTargetTransformData (Vector3 pos, Quaternion rot)
		{
			if (_transformSync != null) {
				_transformSync.SetTargetTransformData (pos, rot);
			}
		}

		public void SetTargetTransformData (Vector3 pos, float yRot)
		{
			if (_transformSync != null) {
				_transformSync.SetTargetTransformData (pos, yRot);
			}
		}

		public void SetTargetTransformData (Vector3 pos, float xRot, float yRot)
		{
			if (_transformSync != null) {
				_transformSync.SetTargetTransformData (pos, xRot, yRot);
			}
		}
	}
}
