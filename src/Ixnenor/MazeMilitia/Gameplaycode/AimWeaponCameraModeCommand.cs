namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Run when the local player aims a weapon: the aim is taken through the first-person
    /// camera. Stopping the aim, or a respawn, brings back the mode the player had chosen.
    /// </summary>
    public class AimWeaponCameraModeCommand : ICommand
    {
        public void Execute()
        {
            if (CameraManager.Instance)
            {
                CameraManager.Instance.SetAimMode(true);
            }
        }

        public void OnPlayerRespawn()
        {
            if (CameraManager.Instance)
            {
                CameraManager.Instance.SetAimMode(false);
            }
        }
    }
}
