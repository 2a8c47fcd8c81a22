namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The mazes (maps) a match can be played in. The values are the map ids of the remote quick
    /// play sequence ("1,2,...,12"); the name gives the maze's name: One becomes "OneMaze", whose
    /// online scene is "OneMazeOnline". The real names are not in the code, so these stand for
    /// the twelve maps by number.
    /// </summary>
    public enum MazeType
    {
        One = 1,
        Two = 2,
        Three = 3,
        Four = 4,
        Five = 5,
        Six = 6,
        Seven = 7,
        Eight = 8,
        Nine = 9,
        Ten = 10,
        Eleven = 11,
        Twelve = 12
    }
}
