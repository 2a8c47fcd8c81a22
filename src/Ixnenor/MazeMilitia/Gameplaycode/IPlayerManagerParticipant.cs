namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// A side of the player's match state sync: the local PlayerManager or its networked twin,
    /// paired by PlayerManagerMediator. The Send side (Climbing ... SendHeadShotCount) goes out
    /// through the twin; the Received side is played on the local PlayerManager.
    /// </summary>
    public interface IPlayerManagerParticipant
    {
        PlayerManagerMediator Mediator { get; set; }

        bool IsAI { get; }

        bool IsLocalPlayer();

        /// <summary>
        /// Whether this process hosts the match.
        /// </summary>
        bool IsServer();

        void Climbing(bool start);

        void Crouching(bool start);

        void Jump();

        void SendAvailabilityMessage();

        void RespawnPlayer();

        void RestartGame();

        void SendKillCount(int killCount);

        void SendDeathCount(int deathCount);

        void SendHeadShotCount(int headshotCount);

        void ClimbingReceived(bool start);

        void CrouchingReceived(bool start);

        void JumpReceived();

        void ReceivedAvailabilityMessage();

        void RespawnPlayerReceived();

        void ReceiveKillCount(int killCount);

        void ReceiveDeathCount(int deathCount);

        void ReceiveHeadShotCount(int headshotCount);
    }
}
