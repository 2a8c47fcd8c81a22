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

    /// <summary>
    /// The older names of the camera modes, kept for the code that still uses them. The bullet
    /// cam is the third-person camera, whose aim follows the laser line.
    /// </summary>
    public static class CAMERA_MODE
    {
        public const CameraMode BULLETCAM = CameraMode.ThirdPerson;
    }
}
