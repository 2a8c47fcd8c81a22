namespace torrelio.ui.mazemilitia
{
    /// <summary>
    /// What earned a pending 2x claim: the end of a round, a completed mission or a level-up. The
    /// 2x bonus panel lists the claims of one kind at a time.
    /// </summary>
    public enum TwoXClaimType
    {
        roundComplete,
        missionComplete,
        levelUpgrade
    }
}
