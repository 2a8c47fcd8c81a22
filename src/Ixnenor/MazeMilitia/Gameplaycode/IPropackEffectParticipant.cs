namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// A side of the pro pack status sync: the local PropackEffector or its networked twin,
    /// paired by PropackEffectorMediator.
    /// </summary>
    public interface IPropackEffectParticipant
    {
        PropackEffectorMediator Mediator { get; set; }

        bool IsAI { get; }

        bool IsLocalPlayer();

        void SendPropackStatus(bool enabled);

        void ReceivePropackStatus(bool enabled);
    }
}
