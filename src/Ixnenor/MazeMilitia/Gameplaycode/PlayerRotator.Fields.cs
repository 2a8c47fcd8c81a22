using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public partial class PlayerRotator
    {
        // The rotation the input asks for, and the one shown, eased toward it each frame.
        private Quaternion _targetLocalRotation;
        private Quaternion _currentLocalRotation;
        // Working values of RotatePlayer and RotateTowardsTarget.
        private Quaternion _tempRotation;
        private Quaternion _lookRotation;
        private Vector3 _targetPosition;
        private Vector3 _localPlayerPosition;
    }
}
