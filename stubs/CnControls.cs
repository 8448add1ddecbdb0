// Stand-in for the CnControls on-screen joystick plug-in: its input manager reads UnityEngine.Input,
// which the host sets.
using UnityEngine;

namespace CnControls
{
    public static class CnInputManager
    {
        public static float GetAxis(string axisName) { return Input.GetAxis(axisName); }
        public static bool GetButtonDown(string buttonName) { return Input.GetButtonDown(buttonName); }
        public static bool GetButtonUp(string buttonName) { return Input.GetButtonUp(buttonName); }
    }
}
