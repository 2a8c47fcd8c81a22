using System;

namespace Ixnenor.MazeMilitia.Communication
{
    /// <summary>
    /// What a match's host announces about the match besides its start settings. The match data
    /// holder keeps one, freshly made; nothing in the game reads a value from it yet.
    /// </summary>
    [Serializable]
    public class BroadcastData
    {
    }
}
