using UnityEngine;

namespace torrelio.ui.mazemilitia
{
    public partial class UiCameraController
    {
        /// <summary>
        /// Where the camera sits (local to its pivot) on the character screen: lower and nearer
        /// the character than on the dashboard.
        /// </summary>
        public Vector3 characterScreenPosition = new Vector3(0f, 1.2f, -3.5f);

        /// <summary>
        /// The dashboard pose, cached in Start: the camera's local position and angles and its
        /// pivot's local angles.
        /// </summary>
        private Vector3 startingLocalPosition;
        private Vector3 startingLocalRotation;
        private Vector3 cameraPivotRotation;
    }
}
