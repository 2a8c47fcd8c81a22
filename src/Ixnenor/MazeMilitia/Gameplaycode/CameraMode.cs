namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// How the local player sees the match: through the eyes, from behind the shoulder (aiming
    /// along the laser line), or from above the maze.
    /// </summary>
    public enum CameraMode
    {
        FPS,
        ThirdPerson,
        TopView
    }
}
