namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// A side of the health sync: the local PlayerHealth or its networked twin, paired by
    /// PlayerHealthMediator. It is a player participant, so PrefabManager sets IsAI on
    /// PlayerHealth too.
    /// </summary>
    public interface IPlayerHealthParticipant : IPlayerParticipant
    {
        PlayerHealthMediator Mediator { get; set; }

        bool IsLocalPlayer();

        void SendPlayerHealthData(float health);

        void SendPlayerKevlarHealthData(float health);

        void SendLastShooterName(int lastShooterId);

        void SetHealth(float health);

        void SetKevlarHealth(float health);

        void SetLastAmmoShooter(int lastShooterId);
    }
}
