/*
 * Keeps the game's input mode and one shared ControlActions instance, and answers mouse, button
 * and cursor queries according to that mode. Setting Mode to a new value recomputes whether mouse
 * buttons are ignored, then raises OnInputChanged; setting the current value does nothing.
 */
using System;
using System.Linq;
using UnityEngine;

namespace MimeDex.EventSystem {
    public static class IControl {
        public enum Modes {
            KeyboardMouse,
            Joypad,
            MouseJoypad
        }

        private static Modes mode = Modes.KeyboardMouse;
        /// <summary>
        /// True in every mode but KeyboardMouse once EnsureMouseDisabled has run; the starting
        /// false matches the starting KeyboardMouse mode.
        /// </summary>
        private static bool mouseDisabled;

        public static event Action OnInputChanged;

        public static ControlActions Actions { get; } = new ControlActions();

        public static Modes Mode {
            get { return mode; }
            set {
                if (mode == value)
                    return;
                mode = value;
                EnsureMouseDisabled();
                if (OnInputChanged != null)
                    OnInputChanged();
            }
        }

        public static bool HasJoypad {
            get { return Input.GetJoystickNames().Any(e => !string.IsNullOrEmpty(e)); }
        }

        public static Vector3 cursorWorldPoint {
            get {
                var camera = Camera.main;
                var screenPoint = mode == Modes.MouseJoypad ? Actions.CursorScreenPoint : Input.mousePosition;
                // z is set to the camera's distance from the z = 0 plane, for example 10 for a
                // camera at z = -10. The result's z is then forced to 0.
                screenPoint.z = -camera.transform.position.z;
                var point = camera.ScreenToWorldPoint(screenPoint);
                point.z = 0;
                return point;
            }
        }

        public static bool GetMouseButtonDown(int button) {
            return !mouseDisabled && Input.GetMouseButtonDown(button);
        }

        public static bool GetPrimaryButtonDown() {
            // Outside KeyboardMouse the mouse is disabled, so only Submit counts there; in
            // KeyboardMouse, only the left mouse button counts.
            return GetMouseButtonDown(0) || (mode != Modes.KeyboardMouse && Actions.Submit.WasPressed);
        }

        public static void EnsureMouseDisabled() {
            mouseDisabled = mode != Modes.KeyboardMouse;
        }

        public static void Update() {
            Actions.Update();
        }
    }
}
