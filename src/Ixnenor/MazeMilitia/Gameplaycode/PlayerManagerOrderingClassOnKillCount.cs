using System.Collections.Generic;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Orders players for the scoreboards: most kills first, so rank 1 is the top killer.
    /// </summary>
    public class PlayerManagerOrderingClassOnKillCount : IComparer<PlayerManager>
    {
        public int Compare(PlayerManager x, PlayerManager y)
        {
            return y.playerMissionProgress.NoOfKills.CompareTo(x.playerMissionProgress.NoOfKills);
        }
    }
}
