// Stand-in for CnControls (CnInputManager: the virtual axes of the on-screen joysticks and touchpads).
using System.Collections.Generic;
using UnityEngine;

namespace CnControls
{
    public static class CnInputManager
    {
        // Every live on-screen control, with the axis names it drives.
        static readonly List<(Behaviour control, string[] axes)> controls = new List<(Behaviour, string[])>();

        /// The host's held value for the axis. While the axis belongs to on-screen controls and none of them
        /// is active it reads 0, as a hidden joystick gives no input; an axis no control claims reads the host value.
        public static float GetAxis(string axisName)
        {
            controls.RemoveAll(c => !c.control);
            bool claimed = false;
            foreach (var (control, axes) in controls)
            {
                if (System.Array.IndexOf(axes, axisName) < 0) continue;
                claimed = true;
                if (control.isActiveAndEnabled) return HostAxis(axisName);
            }
            return claimed ? 0f : HostAxis(axisName);
        }

        static float HostAxis(string axisName) { return Input.GetAxis(axisName); }

        internal static void Register(Behaviour control, params string[] axes)
        {
            controls.RemoveAll(c => c.control == control);
            controls.Add((control, axes));
        }
    }
}
