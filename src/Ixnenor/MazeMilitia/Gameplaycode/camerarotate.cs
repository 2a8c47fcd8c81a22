using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Camera recoil, after the FPS kit's camera rotator: each shot kicks the camera up by some
    /// degrees, and the kick eases back to rest at recoverSpeed.
    /// </summary>
    public class camerarotate : MonoBehaviour
    {
        public float recoverSpeed = 10f;

        private Transform _myTransform;
        private float _recoil;
        private float _appliedRecoil;

        private void Awake()
        {
            _myTransform = transform;
        }

        private void LateUpdate()
        {
            if (Mathf.Approximately(_recoil, 0f) && Mathf.Approximately(_appliedRecoil, 0f))
            {
                return;
            }

            _recoil = Mathf.Lerp(_recoil, 0f, Time.deltaTime * recoverSpeed);
            if (Mathf.Abs(_recoil) < 0.01f)
            {
                _recoil = 0f;
            }

            // Only the change since the last frame is applied, so whatever else turns the camera
            // keeps its own rotation.
            _myTransform.Rotate(-(_recoil - _appliedRecoil), 0f, 0f, Space.Self);
            _appliedRecoil = _recoil;
        }

        public void dorecoil(float recoil)
        {
            _recoil += recoil;
        }
    }
}
