namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Sets the local player's cameras and body to what the current camera mode asks for again,
    /// for when something else (a weapon change, for example) may have switched them.
    /// </summary>
    public class CameraModeResolverCommand : ICommand
    {
        public void Execute()
        {
            if (CameraManager.Instance)
            {
                CameraManager.Instance.ApplyCameraMode();
            }
        }
    }
}
