// Stand-in for Unity: Input (mouse, keys; no touches), fed by the host through Engine.MouseMove/MouseButton/Key.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Input
    {
        // What the host sent, applied at the start of the next frame. A second press or release of the same
        // button/key waits for the frame after, so that every Down and Up is seen by a frame.
        struct Pending
        {
            public int kind;        // 0 move, 1 mouse button, 2 key
            public Vector3 position;
            public int button;
            public KeyCode key;
            public char character;
            public bool down;
        }

        static readonly Queue<Pending> s_pending = new Queue<Pending>();
        static readonly List<Event> s_guiEvents = new List<Event>();

        static Vector3 s_mousePosition;
        static readonly bool[] s_mouse = new bool[7];
        static readonly bool[] s_mouseDown = new bool[7];
        static readonly bool[] s_mouseUp = new bool[7];
        static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_keysUp = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get { return s_mousePosition; } }

        public static bool GetMouseButton(int button) { return button >= 0 && button < s_mouse.Length && s_mouse[button]; }
        public static bool GetMouseButtonDown(int button) { return button >= 0 && button < s_mouse.Length && s_mouseDown[button]; }
        public static bool GetMouseButtonUp(int button) { return button >= 0 && button < s_mouse.Length && s_mouseUp[button]; }

        public static bool GetKey(KeyCode key) { return s_keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_keysUp.Contains(key); }

        public static bool GetKey(string name) { KeyCode k; return ParseKey(name, out k) && GetKey(k); }
        public static bool GetKeyDown(string name) { KeyCode k; return ParseKey(name, out k) && GetKeyDown(k); }
        public static bool GetKeyUp(string name) { KeyCode k; return ParseKey(name, out k) && GetKeyUp(k); }

        public static bool anyKey
        {
            get {
                if (s_keys.Count > 0) {
                    return true;
                }
                foreach (bool b in s_mouse) {
                    if (b) {
                        return true;
                    }
                }
                return false;
            }
        }

        public static bool anyKeyDown
        {
            get {
                if (s_keysDown.Count > 0) {
                    return true;
                }
                foreach (bool b in s_mouseDown) {
                    if (b) {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// This is always 0 and touches is always empty, because nothing ever feeds touches in,
        /// unlike Unity on a touch device.
        /// </summary>
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }
        /// <summary>
        /// Every index throws, since there are never any touches.
        /// </summary>
        public static Touch GetTouch(int index) { throw new ArgumentOutOfRangeException("index", "there are no touches"); }
        public static bool multiTouchEnabled { get; set; }

        // Unity's key names: "a", "1", "space", "left ctrl", "return", "enter", "escape", "up", "f1", ...
        static bool ParseKey(string name, out KeyCode key)
        {
            key = KeyCode.None;
            if (string.IsNullOrEmpty(name)) {
                return false;
            }
            string n = name.Trim().ToLowerInvariant();
            switch (n) {
                case "enter": key = KeyCode.KeypadEnter; return true;
                case "up": key = KeyCode.UpArrow; return true;
                case "down": key = KeyCode.DownArrow; return true;
                case "left": key = KeyCode.LeftArrow; return true;
                case "right": key = KeyCode.RightArrow; return true;
                case "left ctrl": key = KeyCode.LeftControl; return true;
                case "right ctrl": key = KeyCode.RightControl; return true;
                case "left cmd": key = KeyCode.LeftCommand; return true;
                case "right cmd": key = KeyCode.RightCommand; return true;
                case "page up": key = KeyCode.PageUp; return true;
                case "page down": key = KeyCode.PageDown; return true;
            }
            if (n.Length == 1 && n[0] >= '0' && n[0] <= '9') {
                key = KeyCode.Alpha0 + (n[0] - '0');
                return true;
            }
            if (n.Length == 3 && n[0] == '[' && n[2] == ']' && n[1] >= '0' && n[1] <= '9') {
                key = KeyCode.Keypad0 + (n[1] - '0');
                return true;
            }
            // Any KeyCode member name is also accepted, in any case with spaces removed (so
            // "leftshift" or "Return"), and so is a numeric string, which Enum.TryParse turns into
            // that KeyCode value; Unity accepts only its own key names.
            if (Enum.TryParse(n.Replace(" ", ""), true, out key)) {
                return true;
            }
            // Unity throws an ArgumentException with this message for an unknown key name, while
            // this stub only logs the error and returns false, so GetKey, GetKeyDown and GetKeyUp
            // by name report the key as not pressed.
            Debug.LogError("Input Key named: " + name + " is unknown");
            return false;
        }

        // ---- fed by Engine ----

        internal static void QueueMove(Vector3 position)
        {
            if (s_pending.Count == 0) {
                s_mousePosition = position;
            } else {
                s_pending.Enqueue(new Pending { kind = 0, position = position });
            }
        }

        internal static void QueueButton(int button, bool down)
        {
            if (button >= 0 && button < s_mouse.Length) {
                s_pending.Enqueue(new Pending { kind = 1, button = button, down = down });
            }
        }

        internal static void QueueKey(KeyCode key, char character, bool down)
        {
            s_pending.Enqueue(new Pending { kind = 2, key = key, character = character, down = down });
        }

        internal static void BeginFrame()
        {
            HashSet<int> buttonsSeen = new HashSet<int>();
            HashSet<KeyCode> keysSeen = new HashSet<KeyCode>();
            while (s_pending.Count > 0) {
                Pending p = s_pending.Peek();
                if (p.kind == 1) {
                    if (!buttonsSeen.Add(p.button)) {
                        break;
                    }
                    if (p.down && !s_mouse[p.button]) {
                        s_mouse[p.button] = true;
                        s_mouseDown[p.button] = true;
                    } else if (!p.down && s_mouse[p.button]) {
                        s_mouse[p.button] = false;
                        s_mouseUp[p.button] = true;
                    }
                } else if (p.kind == 2) {
                    if (!keysSeen.Add(p.key)) {
                        break;
                    }
                    if (p.down) {
                        if (s_keys.Add(p.key)) {
                            s_keysDown.Add(p.key);
                        }
                        Event e = new Event();
                        e.type = EventType.KeyDown;
                        e.keyCode = p.key;
                        e.character = p.character;
                        s_guiEvents.Add(e);
                    } else if (s_keys.Remove(p.key)) {
                        s_keysUp.Add(p.key);
                    }
                } else {
                    s_mousePosition = p.position;
                }
                s_pending.Dequeue();
            }
        }

        internal static List<Event> TakeGuiEvents()
        {
            List<Event> ret = new List<Event>(s_guiEvents);
            s_guiEvents.Clear();
            return ret;
        }

        internal static void EndFrame()
        {
            Array.Clear(s_mouseDown, 0, s_mouseDown.Length);
            Array.Clear(s_mouseUp, 0, s_mouseUp.Length);
            s_keysDown.Clear();
            s_keysUp.Clear();
        }

        internal static void Reset()
        {
            s_pending.Clear();
            s_guiEvents.Clear();
            s_mousePosition = Vector3.zero;
            Array.Clear(s_mouse, 0, s_mouse.Length);
            s_keys.Clear();
            EndFrame();
        }
    }
}
