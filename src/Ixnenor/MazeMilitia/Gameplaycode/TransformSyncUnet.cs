/*
 * Relays a networked player's position and rotation from its owning client, through the server, to
 * every other client. The local player calls SendSyncData, which sends a command holding either a
 * full quaternion or only Euler angles, depending on RotationCompressed. On a host the command
 * runs directly; otherwise it is serialized and dispatched to the server's matching Invoke
 * handler. The server rebroadcasts the values unchanged as a sync event. Each client's event
 * handler forwards the values to Mediator, except on the owning player, which drops its own echo.
 * The static constructor must register the numeric keys before any message arrives, because
 * routing depends on them.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using Ixnenor.MazeMilitia.Extensions;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
	[NetworkSettings(channel = 3)]
	public partial class TransformSyncUnet : NetworkBehaviour, ITransformSyncParticipant, IPlayerParticipant
	{
        /// <summary>
        /// Assigned in Awake. Every send reads the current position and rotation from it, so it
        /// must refer to the object being synchronized.
        /// </summary>
        public Transform myTransform;

        /// <summary>
        /// Only OnStartLocalPlayer sets this, so it stays false on remote copies and on server-only
        /// objects. That makes receivers forward data there, while senders do nothing.
        /// </summary>
        private bool _isLocalPlayer;

		#region ITransformSyncFramework

		/// <summary>
		/// Receives every incoming transform update on non-local copies. If it is still null when
		/// the first event arrives, SetTargetTransformData throws.
		/// </summary>
		public TransformSyncMediator Mediator
		{
			get;
			set;
		}

        /// <summary>
        /// Read only on the sender. When true, yaw (and pitch in the 360 path) travels as floats
        /// instead of a full quaternion.
        /// </summary>
        public bool RotationCompressed
        {
            get;
            set;
        }

        public bool IsAI
        {
            get;
            set;
        }

		#endregion



		#region ITransformSyncUnetFramework

		/// <summary>
		/// Clients raise this from InvokeSyncEventEventTSync, using the values CallEventTSync wrote
		/// on the server.
		/// </summary>
		[SyncEvent]
		public event TSync EventTSync;



		/// <summary>
		/// Server-side relay that broadcasts only while at least one handler is attached. OnEnable
		/// attaches one, so an enabled object always broadcasts and a disabled one never does.
		/// </summary>
		public void OnEventTSync(Vector3 pos, Quaternion rot)
		{
			TransformSyncUnet instance = this;

            if (EventTSync != null)
			{
				instance.CallEventTSync(pos, rot);
			}
		}



		[SyncEvent]
		public event TSyncCompressed EventTSyncCompressed;



		/// <summary>
		/// Same relay as OnEventTSync, but the payload is position plus yaw only.
		/// </summary>
		public void OnEventTSyncCompressed(Vector3 pos, float yRot)
		{
			TransformSyncUnet instance = this;

            if (EventTSyncCompressed != null)
			{
				instance.CallEventTSyncCompressed(pos, yRot);
			}
		}



		[SyncEvent]
		public event TSyncCompressed360 EventTSyncCompressed360;



		/// <summary>
		/// Same relay again, carrying position, pitch and yaw as separate floats.
		/// </summary>
		public void OnEventTSyncCompressed360(Vector3 pos, float xRot, float yRot)
		{
			TransformSyncUnet instance = this;

            if (EventTSyncCompressed360 != null)
			{
				instance.CallEventTSyncCompressed360(pos, xRot, yRot);
			}
		}

		#endregion

        /// <summary>
        /// Caches isLocalPlayer once the framework marks this object as owned, so later calls never
        /// query the network state.
        /// </summary>
        public override void OnStartLocalPlayer()
        {
            base.OnStartLocalPlayer();
            _isLocalPlayer = isLocalPlayer;
        }

        public bool IsLocalPlayer()
        {
            return _isLocalPlayer;
        }



        #region receivers

        /// <summary>
        /// The owning player moves its own transform, so updates echoed back from the server are
        /// ignored here. Every other copy hands the values to Mediator. The three overloads differ
        /// only in how rotation is encoded.
        /// </summary>
        public void SetTargetTransformData(Vector3 pos, Quaternion rot)
		{
            if (IsLocalPlayer()) return;
            Mediator.SetTargetTransformData(pos, rot);
		}

        public void SetTargetTransformData(Vector3 pos, float yRot)
        {
            if (IsLocalPlayer()) return;
            Mediator.SetTargetTransformData(pos, yRot);
        }

        public void SetTargetTransformData(Vector3 pos, float xRot, float yRot)
        {
            if (IsLocalPlayer()) return;
            Mediator.SetTargetTransformData(pos, xRot, yRot);
        }

		#endregion



		#region senders

		/// <summary>
		/// Only the owning client sends anything. For example, with RotationCompressed true and
		/// eulerAngles.y of 90, this calls CallCmdSyncTransform(position, 90). Otherwise the full
		/// rotation goes out.
		/// </summary>
		[Client]
		public void SendSyncData()
		{
            if (!NetworkClient.active)
            {
                Debug.LogWarning("[Client] function 'System.Void Ixnenor.MazeMilitia.Gameplaycode.TransformSyncUnet::SendSyncData()' called on server");
                return;
            }

            if (IsLocalPlayer()){
                if(RotationCompressed)
				    CallCmdSyncTransform(myTransform.position, myTransform.eulerAngles.y);
                else
                    CallCmdSyncTransformPositionRotation(myTransform.position, myTransform.rotation);
            }
		}

        /// <summary>
        /// verticalRotation comes from the caller rather than from myTransform and is sent as xRot.
        /// In uncompressed mode the argument is ignored and the full quaternion is sent instead.
        /// </summary>
        [Client]
        // for 360 degree
        public void SendSyncData(float verticalRotation)
        {
            if (!NetworkClient.active)
            {
                Debug.LogWarning("[Client] function 'System.Void Ixnenor.MazeMilitia.Gameplaycode.TransformSyncUnet::SendSyncData(System.Single)' called on server");
                return;
            }

            if (IsLocalPlayer())
            {
                if (RotationCompressed)
                    CallCmdSyncTransform360(myTransform.position, verticalRotation, myTransform.eulerAngles.y);
                else
                    CallCmdSyncTransformPositionRotation(myTransform.position, myTransform.rotation);
            }
        }

        #endregion



        #region comands

        /// <summary>
        /// Commands execute on the server. Each one passes its arguments unchanged to the matching
        /// event relay, so all clients receive exactly what the owner sent.
        /// </summary>
        [Command]
		private void CmdSyncTransformPositionRotation(Vector3 position, Quaternion rotation)
		{
			OnEventTSync(position, rotation);
		}

		[Command]
		private void CmdSyncTransform(Vector3 position, float yRot)
		{
			OnEventTSyncCompressed(position, yRot);
		}


		[Command]
		private void CmdSyncTransform360(Vector3 position, float xRot, float yRot)
		{
			OnEventTSyncCompressed360(position, xRot, yRot);
		}
        #endregion

        /// <summary>
        /// Runs before any send, so myTransform is set by the time SendSyncData reads it.
        /// </summary>
        private void Awake()
        {
            myTransform = this.transform;
        }

        /// <summary>
        /// Overload resolution binds each event to the SetTargetTransformData overload with the
        /// same parameters. Each subscribe here must be paired with an unsubscribe in OnDisable, or
        /// handlers accumulate and the Mediator receives duplicate updates.
        /// </summary>
        private void OnEnable()
		{
			EventTSync += SetTargetTransformData;
			EventTSyncCompressed += SetTargetTransformData;
			EventTSyncCompressed360 += SetTargetTransformData;
		}

		/// <summary>
		/// Once all handlers are removed, incoming events are dropped by the null checks in the
		/// Invoke handlers, and the server relays stop broadcasting.
		/// </summary>
		private void OnDisable()
		{
			EventTSync -= SetTargetTransformData;
			EventTSyncCompressed -= SetTargetTransformData;
			EventTSyncCompressed360 -= SetTargetTransformData;
		}

		#region ASSET GENERATED CODE
		private void UNetVersion()
		{
		}

		/// <summary>
		/// Server entry point for the command. It must read fields in exactly the order
		/// CallCmdSyncTransformPositionRotation writes them, so a change to either side has to be
		/// mirrored in the other.
		/// </summary>
		protected static void InvokeCmdCmdSyncTransformPositionRotation(NetworkBehaviour obj, NetworkReader reader)
		{
			if (!NetworkServer.active)
			{
				Debug.LogError("Command CmdSyncTransformPositionRotation called on client.");
				return;
			}
			((TransformSyncUnet)obj).CmdSyncTransformPositionRotation(reader.ReadVector3(), reader.ReadQuaternion());
		}

		/// <summary>
		/// Reads position and then one float, matching the write order in CallCmdSyncTransform.
		/// </summary>
		protected static void InvokeCmdCmdSyncTransform(NetworkBehaviour obj, NetworkReader reader)
		{
			if (!NetworkServer.active)
			{
				Debug.LogError("Command CmdSyncTransform called on client.");
				return;
			}
			((TransformSyncUnet)obj).CmdSyncTransform(reader.ReadVector3(), reader.ReadSingle());
		}

		/// <summary>
		/// The two floats are read as xRot then yRot, the same order CallCmdSyncTransform360 writes
		/// them. Swapping either side would exchange pitch and yaw.
		/// </summary>
		protected static void InvokeCmdCmdSyncTransform360(NetworkBehaviour obj, NetworkReader reader)
		{
			if (!NetworkServer.active)
			{
				Debug.LogError("Command CmdSyncTransform360 called on client.");
				return;
			}
			((TransformSyncUnet)obj).CmdSyncTransform360(reader.ReadVector3(), reader.ReadSingle(), reader.ReadSingle());
		}

		/// <summary>
		/// On a host (isServer) the command runs locally without serializing. Otherwise the message
		/// is built as a header, the command key, this object's netId and then the payload.
		/// </summary>
		public void CallCmdSyncTransformPositionRotation(Vector3 position, Quaternion rotation)
		{
			if (!NetworkClient.active)
			{
				Debug.LogError("Command function CmdSyncTransformPositionRotation called on server.");
				return;
			}
			if (isServer)
			{
				CmdSyncTransformPositionRotation(position, rotation);
				return;
			}
			NetworkWriter networkWriter = new NetworkWriter();
			networkWriter.Write((short)0);
			networkWriter.Write((short)5);
			networkWriter.WritePackedUInt32((uint)kCmdCmdSyncTransformPositionRotation);
			// The netId lets the receiving side find this particular object instance before it
			// calls the registered handler.
			networkWriter.Write(GetComponent<NetworkIdentity>().netId);
			networkWriter.Write(position);
			networkWriter.Write(rotation);
			SendCommandInternal(networkWriter, 0, "CmdSyncTransformPositionRotation");
		}

		/// <summary>
		/// Same build-and-send pattern, with a single float of yaw as the payload.
		/// </summary>
		public void CallCmdSyncTransform(Vector3 position, float yRot)
		{
			if (!NetworkClient.active)
			{
				Debug.LogError("Command function CmdSyncTransform called on server.");
				return;
			}
			if (isServer)
			{
				CmdSyncTransform(position, yRot);
				return;
			}
			NetworkWriter networkWriter = new NetworkWriter();
			networkWriter.Write((short)0);
			networkWriter.Write((short)5);
			networkWriter.WritePackedUInt32((uint)kCmdCmdSyncTransform);
			networkWriter.Write(GetComponent<NetworkIdentity>().netId);
			networkWriter.Write(position);
			networkWriter.Write(yRot);
			SendCommandInternal(networkWriter, 0, "CmdSyncTransform");
		}

		/// <summary>
		/// Writes xRot before yRot, matching the read order in InvokeCmdCmdSyncTransform360.
		/// </summary>
		public void CallCmdSyncTransform360(Vector3 position, float xRot, float yRot)
		{
			if (!NetworkClient.active)
			{
				Debug.LogError("Command function CmdSyncTransform360 called on server.");
				return;
			}
			if (isServer)
			{
				CmdSyncTransform360(position, xRot, yRot);
				return;
			}
			NetworkWriter networkWriter = new NetworkWriter();
			networkWriter.Write((short)0);
			networkWriter.Write((short)5);
			networkWriter.WritePackedUInt32((uint)kCmdCmdSyncTransform360);
			networkWriter.Write(GetComponent<NetworkIdentity>().netId);
			networkWriter.Write(position);
			networkWriter.Write(xRot);
			networkWriter.Write(yRot);
			SendCommandInternal(networkWriter, 0, "CmdSyncTransform360");
		}

		/// <summary>
		/// Client entry point for the event. It returns early when nothing is subscribed, and
		/// otherwise reads values in the order CallEventTSync wrote them.
		/// </summary>
		protected static void InvokeSyncEventEventTSync(NetworkBehaviour obj, NetworkReader reader)
		{
			if (!NetworkClient.active)
			{
				Debug.LogError("Event EventTSync called on server.");
				return;
			}
			if(((TransformSyncUnet)obj).EventTSync == null)
			{
				return;
			}
			((TransformSyncUnet)obj).EventTSync(reader.ReadVector3(), reader.ReadQuaternion());
		}

		/// <summary>
		/// Only runs on an active server. It serializes the event with its key and netId and hands
		/// it to SendEventInternal for delivery to clients.
		/// </summary>
		public void CallEventTSync(Vector3 pos, Quaternion rot)
		{
			if (!NetworkServer.active)
			{
				Debug.LogError("Event EventTSync called on client.");
				return;
			}
			NetworkWriter networkWriter = new NetworkWriter();
			networkWriter.Write((short)0);
			networkWriter.Write((short)7);
			networkWriter.WritePackedUInt32((uint)kEventEventTSync);
			networkWriter.Write(GetComponent<NetworkIdentity>().netId);
			networkWriter.Write(pos);
			networkWriter.Write(rot);
			SendEventInternal(networkWriter, 0, "EventTSync");
		}

		protected static void InvokeSyncEventEventTSyncCompressed(NetworkBehaviour obj, NetworkReader reader)
		{
			if (!NetworkClient.active)
			{
				Debug.LogError("Event EventTSyncCompressed called on server.");
				return;
			}
			if(((TransformSyncUnet)obj).EventTSyncCompressed == null)
			{
				return;
			}
			((TransformSyncUnet)obj).EventTSyncCompressed(reader.ReadVector3(), reader.ReadSingle());
		}

		public void CallEventTSyncCompressed(Vector3 pos, float yRot)
		{
			if (!NetworkServer.active)
			{
				Debug.LogError("Event EventTSyncCompressed called on client.");
				return;
			}
			NetworkWriter networkWriter = new NetworkWriter();
			networkWriter.Write((short)0);
			networkWriter.Write((short)7);
			networkWriter.WritePackedUInt32((uint)kEventEventTSyncCompressed);
			networkWriter.Write(GetComponent<NetworkIdentity>().netId);
			networkWriter.Write(pos);
			networkWriter.Write(yRot);
			SendEventInternal(networkWriter, 0, "EventTSyncCompressed");
		}

		protected static void InvokeSyncEventEventTSyncCompressed360(NetworkBehaviour obj, NetworkReader reader)
		{
			if (!NetworkClient.active)
			{
				Debug.LogError("Event EventTSyncCompressed360 called on server.");
				return;
			}
			if(((TransformSyncUnet)obj).EventTSyncCompressed360 == null)
			{
				return;
			}
			((TransformSyncUnet)obj).EventTSyncCompressed360(reader.ReadVector3(), reader.ReadSingle(), reader.ReadSingle());
		}

		public void CallEventTSyncCompressed360(Vector3 pos, float xRot, float yRot)
		{
			if (!NetworkServer.active)
			{
				Debug.LogError("Event EventTSyncCompressed360 called on client.");
				return;
			}
			NetworkWriter networkWriter = new NetworkWriter();
			networkWriter.Write((short)0);
			networkWriter.Write((short)7);
			networkWriter.WritePackedUInt32((uint)kEventEventTSyncCompressed360);
			networkWriter.Write(GetComponent<NetworkIdentity>().netId);
			networkWriter.Write(pos);
			networkWriter.Write(xRot);
			networkWriter.Write(yRot);
			SendEventInternal(networkWriter, 0, "EventTSyncCompressed360");
		}

		/// <summary>
		/// Fixed keys assigned in the static constructor. The same key is written by each Call
		/// method and used to route incoming messages to the Invoke handler registered with it.
		/// </summary>
		private static int kCmdCmdSyncTransformPositionRotation;
		private static int kCmdCmdSyncTransform;
		private static int kCmdCmdSyncTransform360;
		private static int kEventEventTSync;
		private static int kEventEventTSyncCompressed;
		private static int kEventEventTSyncCompressed360;
		/// <summary>
		/// Returns the same channel number as the NetworkSettings attribute on the class.
		/// </summary>
		public override int GetNetworkChannel()
		{
			return 3;
		}

		/// <summary>
		/// Runs before any instance exists, so every command and event key is bound to its handler
		/// before messages can arrive. It also registers the behaviour name and channel with
		/// NetworkCRC.
		/// </summary>
		static TransformSyncUnet()
		{
			kCmdCmdSyncTransformPositionRotation = -1705596087;
			NetworkBehaviour.RegisterCommandDelegate(typeof(TransformSyncUnet), kCmdCmdSyncTransformPositionRotation, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdSyncTransformPositionRotation));
			kCmdCmdSyncTransform = -465135774;
			NetworkBehaviour.RegisterCommandDelegate(typeof(TransformSyncUnet), kCmdCmdSyncTransform, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdSyncTransform));
			kCmdCmdSyncTransform360 = -1295295605;
			NetworkBehaviour.RegisterCommandDelegate(typeof(TransformSyncUnet), kCmdCmdSyncTransform360, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdSyncTransform360));
			kEventEventTSync = -127220160;
			NetworkBehaviour.RegisterEventDelegate(typeof(TransformSyncUnet), kEventEventTSync, new NetworkBehaviour.CmdDelegate(InvokeSyncEventEventTSync));
			kEventEventTSyncCompressed = 2015656417;
			NetworkBehaviour.RegisterEventDelegate(typeof(TransformSyncUnet), kEventEventTSyncCompressed, new NetworkBehaviour.CmdDelegate(InvokeSyncEventEventTSyncCompressed));
			kEventEventTSyncCompressed360 = 482604204;
			NetworkBehaviour.RegisterEventDelegate(typeof(TransformSyncUnet), kEventEventTSyncCompressed360, new NetworkBehaviour.CmdDelegate(InvokeSyncEventEventTSyncCompressed360));
			NetworkCRC.RegisterBehaviour("TransformSyncUnet", 3);
		}

		/// <summary>
		/// Returning false means no state goes through regular serialization. All synchronization
		/// happens through the commands and events above, which is why OnDeserialize reads nothing.
		/// </summary>
		public override bool OnSerialize(NetworkWriter writer, bool forceAll)
		{
			return false;
		}

		public override void OnDeserialize(NetworkReader reader, bool initialState)
		{
		}
		#endregion
	}
}
