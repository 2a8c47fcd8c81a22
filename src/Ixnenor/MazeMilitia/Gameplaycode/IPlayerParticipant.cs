namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// A component of the player that behaves differently for an AI player. PrefabManager sets
    /// IsAI on every one of them when it readies the player prefab for a game mode.
    /// </summary>
    public interface IPlayerParticipant
    {
        bool IsAI { get; set; }
    }
}
