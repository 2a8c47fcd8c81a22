namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// A side of the in-match event counters: the local GamePlayEventSync or its networked twin,
    /// paired by GamePlayEventSyncMediator.
    /// </summary>
    public interface IGamePlayEventSyncParticipant
    {
        GamePlayEventSyncMediator Mediator { get; set; }

        bool IsAI { get; }

        bool IsLocalPlayer();

        void SendGameEventCount(string eventName, int count);

        void ReceiveGameEventCount(string eventName, int count);
    }
}
