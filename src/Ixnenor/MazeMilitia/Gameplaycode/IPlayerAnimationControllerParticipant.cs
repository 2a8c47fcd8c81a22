namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// A side of the player's animation sync: the local PlayerAnimationController or its
    /// networked twin, paired by PlayerAnimationControllerMediator.
    /// </summary>
    public interface IPlayerAnimationControllerParticipant
    {
        PlayerAnimationControllerMediator Mediator { get; set; }

        bool IsAI { get; }

        bool IsLocalPlayer();

        void ChangeAnimation(string trigger);

        void SetReceivedAnimationParameterValues(float horizontal, float vertical);

        void SendAnimationParametersClientMethod(float horizontal, float vertical);

        void ChangeAnimationClientMethod(string trigger);
    }
}
