// Stand-in for CnControls (SensitiveJoystick, with the game's own ResetPositions).
namespace CnControls
{
    public class SensitiveJoystick : SimpleJoystick
    {
        /// Puts the stick back to its rest position: the touch is lifted, so both axes fall to 0.
        public void ResetPositions()
        {
            UnityEngine.Input.Axes[HorizontalAxisName] = 0f;
            UnityEngine.Input.Axes[VerticalAxisName] = 0f;
        }
    }
}
