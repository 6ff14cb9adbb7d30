// Stand-in for Unity's Input System package: the keyboard, whose keys the host presses for the
// next frame.
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public enum Key
    {
        Escape,
        A,
        D,
        S,
        W,
        F1,
        F2,
        F3,
        F4,
        F5,
        F6,
        F7,
        F8,
        F9,
        F10,
        F11,
        F12
    }

    public sealed class KeyControl
    {
        internal KeyControl(bool pressed)
        {
            wasPressedThisFrame = pressed;
        }

        public bool wasPressedThisFrame { get; }
    }

    public sealed class Keyboard
    {
        private readonly HashSet<Key> _pressed = new();

        public static Keyboard current { get; } = new();

        public KeyControl this[Key key] => new(_pressed.Contains(key));

        public KeyControl escapeKey => this[Key.Escape];

        /// <summary>Host side: the key reads as pressed during the next frame.</summary>
        public static void Press(Key key) => current._pressed.Add(key);

        internal void EndFrame() => _pressed.Clear();
    }
}
