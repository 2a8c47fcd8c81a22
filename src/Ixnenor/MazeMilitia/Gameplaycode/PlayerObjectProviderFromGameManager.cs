namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Looks players up in the GameManager's list of registered players. Outside a match (no
    /// GameManager), or for a name that never registered, there is no player.
    /// </summary>
    public class PlayerObjectProviderFromGameManager : IPlayerObjectProvider
    {
        public PlayerManager GetPlayer(string uniqueName)
        {
            if (GameManager.Instance == null || string.IsNullOrEmpty(uniqueName))
            {
                return null;
            }

            PlayerManager player;
            if (GameManager.Instance.playerList.TryGetValue(uniqueName, out player) && player != null)
            {
                return player;
            }
            return null;
        }
    }
}
