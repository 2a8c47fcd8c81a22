// Stand-in for CnControls (SimpleJoystick: an on-screen stick that drives two virtual axes).
using UnityEngine;

namespace CnControls
{
    public class SimpleJoystick : MonoBehaviour
    {
        public string HorizontalAxisName = "Horizontal";
        public string VerticalAxisName = "Vertical";

        protected virtual void OnEnable() { CnInputManager.Register(this, HorizontalAxisName, VerticalAxisName); }
    }
}
