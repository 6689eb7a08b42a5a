// Stand-in for Unity's UnityEngine.Input, Touch and Gyroscope: only the members this project calls, fed by Host (not Unity's code).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> heldKeys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> pressedKeys = new HashSet<KeyCode>();
        private static HashSet<KeyCode> keysNow = new HashSet<KeyCode>();
        private static HashSet<KeyCode> keysBefore = new HashSet<KeyCode>();
        private static readonly HashSet<string> heldButtons = new HashSet<string>();
        private static HashSet<string> buttonsNow = new HashSet<string>();
        private static HashSet<string> buttonsBefore = new HashSet<string>();
        private static bool mouseHeld;
        private static bool mouseNow;
        private static bool mouseBefore;
        private static Vector3 mousePositionSet;
        private static Touch[] touches = new Touch[0];

        public static Vector3 mousePosition { get; private set; }
        public static Vector3 acceleration { get; internal set; }
        /// <summary>
        /// gyro stays null until Reset runs, unlike Unity, where Input.gyro always returns a
        /// Gyroscope object.
        /// </summary>
        public static Gyroscope gyro { get; private set; }
        public static bool multiTouchEnabled { get; set; }

        public static int touchCount
        {
            get { return touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        public static bool GetKey(KeyCode key)
        {
            return keysNow.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysNow.Contains(key) && !keysBefore.Contains(key);
        }

        /// <summary>
        /// A name never passed to SetButton just gives false here, unlike Unity, which throws for a
        /// button not set up in its input settings.
        /// </summary>
        public static bool GetButton(string buttonName)
        {
            return buttonsNow.Contains(buttonName);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return buttonsNow.Contains(buttonName) && !buttonsBefore.Contains(buttonName);
        }

        public static bool GetMouseButton(int button)
        {
            // Only button 0 is ever reported here, unlike Unity, which also reports the right (1)
            // and middle (2) mouse buttons.
            return button == 0 && mouseNow;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && !mouseNow && mouseBefore;
        }

        // INFO :: fed by Host

        internal static void Reset()
        {
            heldKeys.Clear();
            pressedKeys.Clear();
            keysNow = new HashSet<KeyCode>();
            keysBefore = new HashSet<KeyCode>();
            heldButtons.Clear();
            buttonsNow = new HashSet<string>();
            buttonsBefore = new HashSet<string>();
            mouseHeld = mouseNow = mouseBefore = false;
            mousePositionSet = Vector3.zero;
            mousePosition = Vector3.zero;
            touches = new Touch[0];
            acceleration = Vector3.zero;
            gyro = new Gyroscope();
            multiTouchEnabled = true;
        }

        internal static void SetKey(KeyCode key, bool held)
        {
            if (held)
            {
                heldKeys.Add(key);
            }
            else
            {
                heldKeys.Remove(key);
            }
        }

        internal static void PressKey(KeyCode key)
        {
            pressedKeys.Add(key);
        }

        internal static void SetButton(string name, bool held)
        {
            if (held)
            {
                heldButtons.Add(name);
            }
            else
            {
                heldButtons.Remove(name);
            }
        }

        internal static void SetMouse(bool held, Vector3 position)
        {
            mouseHeld = held;
            mousePositionSet = position;
        }

        internal static void SetTouches(Touch[] newTouches)
        {
            touches = newTouches ?? new Touch[0];
        }

        // Applies what the host set for this frame; true when mouse button 0 went down.
        internal static bool BeginFrame()
        {
            keysBefore = keysNow;
            keysNow = new HashSet<KeyCode>(heldKeys);
            keysNow.UnionWith(pressedKeys);
            pressedKeys.Clear();
            buttonsBefore = buttonsNow;
            buttonsNow = new HashSet<string>(heldButtons);
            mouseBefore = mouseNow;
            mouseNow = mouseHeld;
            mousePosition = mousePositionSet;
            return mouseNow && !mouseBefore;
        }
    }

    public struct Touch
    {
        public Touch(int fingerId, Vector2 position, TouchPhase phase)
            : this()
        {
            this.fingerId = fingerId;
            this.position = position;
            this.phase = phase;
        }

        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public sealed class Gyroscope
    {
        internal Quaternion attitudeValue = Quaternion.identity;

        public bool enabled { get; set; }

        public Quaternion attitude
        {
            get { return attitudeValue; }
        }
    }
}
