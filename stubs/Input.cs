// Stand-in for the Unity Input System's keyboard (Keyboard.current, Key, KeyControl), with the keys
// that the game's scripts read. Host presses a key for one frame. Not Unity's code.
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public enum Key
    {
        None,
        Space,
        Enter,
        Escape,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public class KeyControl
    {
        private readonly Key key;

        internal KeyControl(Key key) => this.key = key;

        /// <summary>
        /// True only in the frame in which the key went down.
        /// </summary>
        public bool wasPressedThisFrame => Host.pressedKeys.Contains(key);
    }

    public class Keyboard
    {
        private readonly Dictionary<Key, KeyControl> controls = new Dictionary<Key, KeyControl>();

        /// <summary>
        /// Null when there is no keyboard.
        /// </summary>
        public static Keyboard current { get; set; } = new Keyboard();

        public KeyControl this[Key key] =>
            controls.TryGetValue(key, out KeyControl control) ? control : controls[key] = new KeyControl(key);

        public KeyControl qKey => this[Key.Q];
        public KeyControl wKey => this[Key.W];
        public KeyControl eKey => this[Key.E];
        public KeyControl aKey => this[Key.A];
        public KeyControl sKey => this[Key.S];
        public KeyControl dKey => this[Key.D];
        public KeyControl zKey => this[Key.Z];
        public KeyControl xKey => this[Key.X];
        public KeyControl cKey => this[Key.C];
        public KeyControl tKey => this[Key.T];
        public KeyControl gKey => this[Key.G];
        public KeyControl yKey => this[Key.Y];
        public KeyControl hKey => this[Key.H];
        public KeyControl uKey => this[Key.U];
        public KeyControl spaceKey => this[Key.Space];
        public KeyControl escapeKey => this[Key.Escape];
    }
}
