using System;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// A mission's reward at one star rating, or on a replay. maxRound is the most rounds that
    /// may be played for the rating.
    /// </summary>
    [Serializable]
    public class MissionReward
    {
        public int maxRound;
        public int cashReward;
        public int goldReward;
        public int diamondReward;
    }
}
