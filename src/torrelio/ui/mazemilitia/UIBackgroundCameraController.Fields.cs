using UnityEngine;

namespace torrelio.ui.mazemilitia
{
    public partial class UIBackgroundCameraController
    {
        /// <summary>
        /// World positions of the markers under path1ParentTransform and path2ParentTransform, in
        /// child order, copied in Awake as the control points of the two camera splines.
        /// </summary>
        private Vector3[] path1Points;
        private Vector3[] path2Points;

        /// <summary>
        /// World Euler angles of the pivot and of the camera when the scene starts.
        /// </summary>
        private Vector3 _starttingParentLocalRotation;
        private Vector3 _startingCameraLocalRotation;
    }
}
