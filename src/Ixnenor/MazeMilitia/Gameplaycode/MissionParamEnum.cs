namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// What a mission task asks for. Each name is also the name of the task's icon in
    /// GUI/MissionAtlas. The first five are done in the menu (crates and the gun shop); the rest
    /// are done in a match.
    /// </summary>
    public enum MissionParamEnum
    {
        rentCrate,
        claimFreeCrate,
        gunRent,
        gunUnlock,
        gunUpgrade,
        killWithGun,
        killWithBat,
        killWithKnife,
        useKnife,
        killInRounds,
        killInRow,
        killInRowWithGun,
        useMedkit,
        useGrenade,
        useRemoteC4,
        usePulsePistol,
        victory,
        headshots,
        totalKill,
        gainExp
    }
}
