namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// A side of the outfit sync: the local PlayerConfig or its networked twin, paired by
    /// PlayerConfigMediator. It is a player participant, so PrefabManager sets IsAI on
    /// PlayerConfig too.
    /// </summary>
    public interface IPlayerConfigParticipant : IPlayerParticipant
    {
        PlayerConfigMediator Mediator { get; set; }

        bool IsLocalPlayer();

        void SendPlayerAvatarId(byte playerId);

        void ReceivePlayerAvatarId(byte playerId);

        /// <summary>
        /// The equipped items as "id,id,...:texture".
        /// </summary>
        void SendEquippedItems(string pItems);

        void ReceiveEquippedItems(string pItems);
    }
}
