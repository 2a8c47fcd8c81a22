namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Run when the local player dies: the dead effect is seen through the third-person camera.
    /// The respawn brings back the mode the player had chosen.
    /// </summary>
    public class DeadEffectCameraModeCommand : ICommand
    {
        public void Execute()
        {
            if (CameraManager.Instance)
            {
                CameraManager.Instance.SetDeadEffectMode(true);
            }
        }

        public void OnPlayerRespawn()
        {
            if (CameraManager.Instance)
            {
                CameraManager.Instance.SetDeadEffectMode(false);
            }
        }
    }
}
