namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// A side of the weapon sync: the local WeaponManager or its networked twin, paired by
    /// WeaponManagerMediator. The owner sends the weapon it holds and the states its weapon
    /// enters ("Shield", "UnShield"); the other copies of the player show them.
    /// </summary>
    public interface IWeaponManagerParticipant
    {
        WeaponManagerMediator Mediator { get; set; }

        bool IsAI { get; }

        bool IsLocalPlayer();

        void SendCurrentWeaponName(string weaponName);

        void ReceiveCurrentWeaponName(string weaponName);

        void SendWeaponStateTrigger(string trigger);

        void ReceiveWeaponStateTrigger(string trigger);
    }
}
