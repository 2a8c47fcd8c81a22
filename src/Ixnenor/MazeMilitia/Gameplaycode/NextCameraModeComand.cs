namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The in-match camera button: moves to the next camera mode.
    /// </summary>
    public class NextCameraModeComand : ICommand
    {
        public void Execute()
        {
            if (CameraManager.Instance)
            {
                CameraManager.Instance.SwitchToNextCameraMode();
            }
        }
    }
}
