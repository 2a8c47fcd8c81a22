using UnityEngine;

/// <summary>
/// The game's logging entry point. Messages go to Unity's log; a tag, when given, names the class
/// that wrote the message.
/// </summary>
public static class DebugHelper
{
    public static void Log(object message)
    {
        Debug.Log(message);
    }

    /// <summary>
    /// Writes "[tag] message", e.g. "[MazeManager] Maze1 maze Loaded".
    /// </summary>
    public static void Log(object message, string tag)
    {
        Debug.Log("[" + tag + "] " + message);
    }

    public static void LogError(object message)
    {
        Debug.LogError(message);
    }
}
