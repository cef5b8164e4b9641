/*
 * Reads Unity's Horizontal and Vertical axes and its Submit and Cancel buttons. It also keeps a
 * virtual cursor in screen pixels, which the axes move while IControl's mode is MouseJoypad.
 */
using UnityEngine;

namespace MimeDex.EventSystem {
    public class ControlActions {
        public class DirectionAction {
            public Vector2 Value {
                get { return new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical")); }
            }
        }

        public class ButtonAction {
            private readonly string button;

            public ButtonAction(string button) {
                this.button = button;
            }

            public bool WasPressed {
                get { return Input.GetButtonDown(this.button); }
            }
        }

        // cursor speed in screen heights per second
        private const float CursorSpeed = 1f;

        private Vector3 cursor;
        private bool cursorPlaced;
        /// <summary>
        /// Frame of the last Update, so several calls in one frame move the cursor only once.
        /// </summary>
        private int lastFrame = -1;

        public DirectionAction Direction { get; } = new DirectionAction();
        public ButtonAction Submit { get; } = new ButtonAction("Submit");
        public ButtonAction Cancel { get; } = new ButtonAction("Cancel");

        public Vector3 CursorScreenPoint {
            get {
                // The cursor starts at the screen's centre the first time it is read, unless
                // ResetCursor has already placed it.
                if (!this.cursorPlaced)
                    this.ResetCursor();
                return this.cursor;
            }
        }

        public void Update() {
            if (this.lastFrame == Time.frameCount)
                return;
            this.lastFrame = Time.frameCount;
            if (IControl.Mode != IControl.Modes.MouseJoypad)
                return;
            var direction = this.Direction.Value;
            // At full tilt the cursor moves one screen height per second. For example, with a
            // screen height of 1080 and a deltaTime of 1/60 s, one step is 18 pixels.
            var step = CursorSpeed * Screen.height * Time.deltaTime;
            var current = this.CursorScreenPoint;
            // The position is clamped to 0..Screen.width and 0..Screen.height, so a held direction
            // stops at the screen edge.
            this.cursor = new Vector3(
                Mathf.Clamp(current.x + direction.x * step, 0, Screen.width),
                Mathf.Clamp(current.y + direction.y * step, 0, Screen.height), 0);
        }

        public void ResetCursor() {
            this.cursor = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            this.cursorPlaced = true;
        }
    }
}
