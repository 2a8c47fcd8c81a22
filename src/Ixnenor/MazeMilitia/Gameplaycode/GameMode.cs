namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The rules of the match. None plays by the simple rules (full damage, always back after
    /// dying); the others take their rules from the GameModeManager. The names are the ones an
    /// online room carries in its "gm" property.
    /// </summary>
    public enum GameMode
    {
        None,
        DeathMatch,
        HardcoreMode
    }
}
