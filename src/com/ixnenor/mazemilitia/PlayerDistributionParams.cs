namespace com.ixnenor.mazemilitia
{
    /// <summary>
    /// One kill-ratio range for matchmaking, e.g. "3-5" from the remote config gives 3 and 5.
    /// Players whose kills per game fall in the same range are matched into the same rooms.
    /// </summary>
    public class PlayerDistributionParams
    {
        public int minKillRatio;
        public int maxKillRatio;
    }
}
