using System.Collections.Generic;

namespace Ixnenor.MazeMilitia.Gameplaycode {

	/// <summary>
	/// Relays the weapon held and its state changes between the local WeaponManager and its
	/// networked counterpart on the same object.
	/// </summary>
	public class WeaponManagerMediator {

		private IWeaponManagerParticipant _weaponManager, _weaponManagerNetworked;

		private WeaponManagerMediator (IWeaponManagerParticipant weaponManager)
		{
			_weaponManager = weaponManager;

			// The last participant that isn't the local WeaponManager becomes the networked side.
			IList<IWeaponManagerParticipant> weaponManagerParticipants = InterfaceHelper.GetInterfaceComponents<IWeaponManagerParticipant> ((WeaponManager)weaponManager);
			for (int i = 0; i < weaponManagerParticipants.Count; i++) {
				weaponManagerParticipants [i].Mediator = this;
				if ((weaponManagerParticipants [i] as WeaponManager) != weaponManager) {
					_weaponManagerNetworked = weaponManagerParticipants [i];
				}
			}
		}

		/// <summary>
		/// Kept alive only through the Mediator references set on each participant.
		/// </summary>
		public static void CreateInstance (IWeaponManagerParticipant weaponManager)
		{
			WeaponManagerMediator weaponManagerMediator = new WeaponManagerMediator (weaponManager);
		}

		public bool IsLocalPlayer() {
			// Local when there is no networked side or it says local, and never for AI.
			return (_weaponManagerNetworked == null || _weaponManagerNetworked.IsLocalPlayer ()) && !_weaponManager.IsAI;
		}

		public void SendCurrentWeaponName (string weaponName)
		{
			if (_weaponManagerNetworked != null) {
				_weaponManagerNetworked.SendCurrentWeaponName (weaponName);
			}
		}

		public void ReceiveCurrentWeaponName (string weaponName)
		{
			if (_weaponManager != null) {
				_weaponManager.ReceiveCurrentWeaponName (weaponName);
			}
		}

		public void SendWeaponStateTrigger (string trigger)
		{
			if (_weaponManagerNetworked != null) {
				_weaponManagerNetworked.SendWeaponStateTrigger (trigger);
			}
		}

		public void ReceiveWeaponStateTrigger (string trigger)
		{
			if (_weaponManager != null) {
				_weaponManager.ReceiveWeaponStateTrigger (trigger);
			}
		}
	}
}
