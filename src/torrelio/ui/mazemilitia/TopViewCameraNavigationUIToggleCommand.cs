/*
 * Command whose Execute only checks that a CameraManager instance exists; it changes no state.
 */
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia
{
    public class TopViewCameraNavigationUIToggleCommand : ICommand
    {
        #region Public Methods

        public void Execute()
        {
            if (CameraManager.Instance)
            {
            }
        }

        #endregion Public Methods
    }
}
