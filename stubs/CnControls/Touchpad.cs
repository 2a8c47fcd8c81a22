// Stand-in for CnControls (Touchpad: a screen area whose drags drive two virtual axes).
using UnityEngine;

namespace CnControls
{
    public class Touchpad : MonoBehaviour
    {
        public string HorizontalAxisName = "Horizontal";
        public string VerticalAxisName = "Vertical";

        void OnEnable() { CnInputManager.Register(this, HorizontalAxisName, VerticalAxisName); }
    }
}
