using System.Collections.Generic;

namespace Ixnenor.MazeMilitia.Gameplaycode {

	/// <summary>
	/// Relays the pro pack status between the local PropackEffector and its networked counterpart
	/// on the same object.
	/// </summary>
	public class PropackEffectorMediator {

		private IPropackEffectParticipant _propackEffector, _propackEffectorNetworked;

		private PropackEffectorMediator (IPropackEffectParticipant propackEffector)
		{
			_propackEffector = propackEffector;

			// The last participant that isn't the local PropackEffector becomes the networked side.
			IList<IPropackEffectParticipant> propackParticipants = InterfaceHelper.GetInterfaceComponents<IPropackEffectParticipant> ((PropackEffector)propackEffector);
			for (int i = 0; i < propackParticipants.Count; i++) {
				propackParticipants [i].Mediator = this;
				if ((propackParticipants [i] as PropackEffector) != propackEffector) {
					_propackEffectorNetworked = propackParticipants [i];
				}
			}
		}

		/// <summary>
		/// Kept alive only through the Mediator references set on each participant.
		/// </summary>
		public static void CreateInstance (IPropackEffectParticipant propackEffector)
		{
			PropackEffectorMediator propackEffectorMediator = new PropackEffectorMediator (propackEffector);
		}

		public bool IsLocalPlayer() {
			// Local when there is no networked side or it says local, and never for AI.
			return (_propackEffectorNetworked == null || _propackEffectorNetworked.IsLocalPlayer ()) && !_propackEffector.IsAI;
		}

		public void SendPropackStatus (bool enabled)
		{
			if (_propackEffectorNetworked != null) {
				_propackEffectorNetworked.SendPropackStatus (enabled);
			}
		}

		public void ReceivePropackStatus (bool enabled)
		{
			if (_propackEffector != null) {
				_propackEffector.ReceivePropackStatus (enabled);
			}
		}
	}
}
