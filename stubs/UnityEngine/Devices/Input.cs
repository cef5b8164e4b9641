// Stand-in for the Unity engine (UnityEngine.Input): the host sets the mouse, buttons, axes and joysticks
// (SetMouseButton, SetButton, SetAxis, SetJoystickNames, mousePosition); the game reads them as in Unity.
// A press the host makes between two frames is seen as Down during exactly the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private class Button
        {
            public bool held, pressed, down;
        }

        private static readonly Dictionary<string, Button> buttons = new Dictionary<string, Button>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static string[] joystickNames = new string[0];

        public static Vector3 mousePosition { get; set; }

        public static void SetMouseButton(int button, bool down) => SetButton(MouseKey(button), down);

        public static void SetButton(string name, bool down)
        {
            if (!buttons.TryGetValue(name, out var b)) buttons[name] = b = new Button();
            if (down && !b.held) b.pressed = true;
            b.held = down;
        }

        public static void SetAxis(string name, float value) => axes[name] = value;
        public static void SetJoystickNames(params string[] names) => joystickNames = names ?? new string[0];

        public static bool GetMouseButtonDown(int button) => GetButtonDown(MouseKey(button));
        public static bool GetButtonDown(string buttonName) => buttons.TryGetValue(buttonName, out var b) && b.down;
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0f;
        public static string[] GetJoystickNames() => (string[])joystickNames.Clone();

        private static string MouseKey(int button) => "\u0001mouse" + button;

        // the edges seen during the frame about to run
        internal static void NextFrame()
        {
            foreach (var b in buttons.Values)
            {
                b.down = b.pressed;
                b.pressed = false;
            }
        }

        internal static void ResetState()
        {
            buttons.Clear();
            axes.Clear();
            joystickNames = new string[0];
            mousePosition = Vector3.zero;
        }
    }
}
