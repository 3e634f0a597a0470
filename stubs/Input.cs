// Stand-in for XNA Game Studio 3.1 (Microsoft.Xna.Framework.Input), written for this game; not the
// framework. The keys held are those the game window reports through Keyboard.SetKey.
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>Windows virtual-key codes, as in XNA and WinForms.</summary>
    public enum Keys
    {
        None = 0, Back = 8, Enter = 13, Escape = 27, Space = 32,
        Left = 37, Up = 38, Right = 39, Down = 40,
        D0 = 48, D1, D2, D3, D4, D5, D6, D7, D8, D9,
        A = 65, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        LeftShift = 160, RightShift = 161, Play = 250, Zoom = 251
    }

    public struct KeyboardState
    {
        private readonly HashSet<Keys> held;

        internal KeyboardState(HashSet<Keys> held) { this.held = held; }

        public bool IsKeyDown(Keys key) { return held != null && held.Contains(key); }
        public bool IsKeyUp(Keys key) { return !IsKeyDown(key); }
    }

    public static class Keyboard
    {
        private static readonly HashSet<Keys> held = new HashSet<Keys>();

        public static KeyboardState GetState()
        {
            lock (held)
                return new KeyboardState(new HashSet<Keys>(held));
        }

        /// <summary>The window's key events, and tests, press and release keys here.</summary>
        public static void SetKey(Keys key, bool down)
        {
            lock (held)
            {
                if (down)
                    held.Add(key);
                else
                    held.Remove(key);
            }
        }
    }
}
