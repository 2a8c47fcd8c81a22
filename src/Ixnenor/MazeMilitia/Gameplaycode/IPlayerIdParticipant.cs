using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// A side of the player's identity sync: the local PlayerId or its networked twin, paired by
    /// PlayerIdMediator. It is a player participant, so PrefabManager sets IsAI on PlayerId too.
    /// </summary>
    public interface IPlayerIdParticipant : IPlayerParticipant
    {
        PlayerIdMediator Mediator { get; set; }

        /// <summary>
        /// The player's numeric id; the networked twin's (its network id) wins over the local one.
        /// </summary>
        int Id { get; }

        bool IsLocalPlayer();

        void SendPlayerNameClientMethod(string playerName);

        void SendPlayerIdClientMethod(int playerId);

        void SendPlayerColorClientMethod(Color playerColor);

        void SendPlayerAvatarNameClientMethod(string playerAvatarName);

        void SendPlayerFbId(string fbId);

        void SetReceivedPlayerFbId(string fbId);

        void SetReceivedPlayerName(string playerName);

        void SetReceivedPlayerId(int playerId);

        void SetReceivedPlayerColor(Color playerColor);

        void SetReceivedPlayerAvatarName(string playerAvatarName);
    }
}
