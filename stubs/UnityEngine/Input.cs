// Stand-in for Unity's UnityEngine.Input and KeyCode (no Unity here): the player and the tests set the held state.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Return = 13, Escape = 27, Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    }

    public static class Input
    {
        private static Vector3 mMousePosition;
        private static bool mMouseHeld;
        private static bool mMouseWasHeld;
        private static bool mMouseDown;
        private static bool mMouseUp;
        private static readonly HashSet<KeyCode> mKeysHeld = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> mKeysWereHeld = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> mKeysUp = new HashSet<KeyCode>();

        #region set by the player and the tests (Down/Up: true in the first frame after the held state changed)
        public static void SetMousePosition(Vector3 position) { mMousePosition = position; }
        public static void SetMouseButton(bool held) { mMouseHeld = held; }

        public static void SetKey(KeyCode key, bool held)
        {
            if (held)
            {
                mKeysHeld.Add(key);
            }
            else
            {
                mKeysHeld.Remove(key);
            }
        }

        // called by the player loop at the start of every frame: latches the edges of this frame
        internal static void NextFrame()
        {
            mMouseDown = mMouseHeld && !mMouseWasHeld;
            mMouseUp = !mMouseHeld && mMouseWasHeld;
            mMouseWasHeld = mMouseHeld;

            mKeysUp.Clear();
            foreach (KeyCode key in mKeysWereHeld)
            {
                if (!mKeysHeld.Contains(key))
                {
                    mKeysUp.Add(key);
                }
            }
            mKeysWereHeld.Clear();
            mKeysWereHeld.UnionWith(mKeysHeld);
        }
        #endregion

        /// <summary>
        /// Not latched at NextFrame: a position set mid-frame reads at once, unlike Unity, where
        /// input changes between frames.
        /// </summary>
        public static Vector3 mousePosition => mMousePosition;

        // only button 0 (the one pointer) exists
        public static bool GetMouseButton(int button) => button == 0 && mMouseWasHeld;
        public static bool GetMouseButtonDown(int button) => button == 0 && mMouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && mMouseUp;

        public static bool GetKeyUp(KeyCode key) => mKeysUp.Contains(key);
    }
}
