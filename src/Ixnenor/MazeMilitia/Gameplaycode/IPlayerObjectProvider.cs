namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Finds a player of the match by the name of its object, which is the player's UniqueId.
    /// </summary>
    public interface IPlayerObjectProvider
    {
        /// <summary>
        /// The player with that name, or null when no such player is in the match.
        /// </summary>
        PlayerManager GetPlayer(string uniqueName);
    }
}
