/*
 * Maps nine logical buttons to keyboard keys and answers input queries from two keyboard
 * snapshots. Update must run once per frame before any query. It moves the current snapshot into
 * the old one, and each pressed check needs the key down now and up before, so a press counts on
 * one frame only. Bindings start at the defaults below and are replaced by LoadSettings from the
 * settings file, while SetKey rebinds one button at a time.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework.Input;

namespace Deadweed.Main
{
    static class Control
    {
        /// <summary>
        /// The *_KEY constants 0 to 8 are the indexes into both buttonNames and keys.
        /// </summary>
        public const int KEY_COUNT = 9;
        
        // Key names
        public const int NO_KEY = -1;
        public const int UP_KEY = 0;
        public const int RIGHT_KEY = 1;
        public const int DOWN_KEY = 2;
        public const int LEFT_KEY = 3;
        public const int ACTION_KEY = 4;
        public const int CANCEL_KEY = 5;
        public const int SWITCH_DOWN_KEY = 6;
        public const int SWITCH_UP_KEY = 7;
        public const int USE_KEY = 8;
        
        private static string[] buttonNames = new string[]{"Move Up", "Move Right", "Move Down", "Move Left", "Action", "Cancel", "Previous Tool", "Next Tool", "Interact"};
        private static Keys[] keys = new Keys[]{Keys.Up, Keys.Right, Keys.Down, Keys.Left, Keys.Space, Keys.Escape, Keys.A, Keys.S, Keys.Enter};

        private static KeyboardState oldState, newState;
        private static int firstDirection;
        
        public static void Initialize()
        {
            LoadSettings();
            
            firstDirection = NO_KEY;
        }
        
        public static void Update()
        {
            oldState = newState;
            newState = Keyboard.GetState();
        }

        #region Buttons
        /// <summary>
        /// Refuses a key already bound to any slot, including the slot being set, so rebinding a
        /// button to its current key also returns false.
        /// </summary>
        public static bool SetKey(int key, Keys value)
        {
            for (int i = 0; i < KEY_COUNT; i++)
            {
                if (keys[i] == value)
                    return false;
            }
            
            keys[key] = value;
            return true;
        }
        
        /// <summary>
        /// Returns the lowest-numbered button newly pressed; with Up and Action pressed on the same
        /// frame it returns UP_KEY.
        /// </summary>
        public static int GetPressed()
        {
            for (int i = 0; i < KEY_COUNT; i++)
            {
                if (newState.IsKeyDown(keys[i]) && oldState.IsKeyUp(keys[i]))
                    return i;
            }
            
            return NO_KEY;
        }
        
        public static Keys GetPressedKey()
        {
            // Scans the Keys values from Back up to but not including Play, and returns Keys.Zoom
            // when no key was newly pressed.
            for (Keys i = Keys.Back; i < Keys.Play; i++)
            {
                if (newState.IsKeyDown(i) && oldState.IsKeyUp(i))
                    return i;
            }
            
            return Keys.Zoom;
        }
        
        public static bool IsHeld(int key)
        {
            return newState.IsKeyDown(keys[key]);
        }
        #endregion

        #region Movement
        public static int GetDirection()
        {
            // With no direction remembered, the highest held index wins, so Up and Left held
            // together give LEFT_KEY.
            int direction = NO_KEY;
            for (int i = UP_KEY; i <= LEFT_KEY; i++)
            {
                if (newState.IsKeyDown(keys[i]))
                    direction = i;
            }
            
            // Favor the last held direction
            if (firstDirection != NO_KEY && newState.IsKeyDown(keys[firstDirection]))
                direction = firstDirection;
            
            // Track the first-keyed direction
            firstDirection = direction;
            
            return direction;
        }
        #endregion

        #region Typing
        public static char GetCharacter()
        {
            // c advances in step with i, so each result carries its key's code: Keys.D0 to D9 give
            // '0' to '9', and Keys.A to Z give 'A' to 'Z'.
            char c = '0';
            for (Keys i = Keys.D0; i <= Keys.Z; i++)
            {
                // Checked on every pass, so a new Backspace press returns character 8 ahead of any
                // other key; '\0' means nothing was newly pressed.
                if (newState.IsKeyDown(Keys.Back) && oldState.IsKeyUp(Keys.Back))
                    return (char)8;
                if (newState.IsKeyDown(i) && oldState.IsKeyUp(i))
                    return c;
                c++;
            }
            
            return '\0';
        }
        
        public static bool IsShifted()
        {
            return newState.IsKeyDown(Keys.LeftShift) || newState.IsKeyDown(Keys.RightShift);
        }
        #endregion

        public static string GetKeyName(int key)
        {
            return keys[key].ToString();
        }
        
        public static Keys GetKey(int key)
        {
            return keys[key];
        }
        
        public static string GetButtonName(int key)
        {
            return buttonNames[key];
        }

        #region Settings
        public static void LoadSettings()
        {
            // The file holds four booleans, which are skipped here, then nine Int32 key codes in
            // button order; if the file is absent, the defaults stay.
            if (File.Exists(Menu.Settings.SETTINGS_FILE_NAME))
            {
                BinaryReader br = new BinaryReader(File.Open(Menu.Settings.SETTINGS_FILE_NAME, FileMode.Open));
                
                br.ReadBoolean();
                br.ReadBoolean();
                br.ReadBoolean();
                br.ReadBoolean();
                
                for (int i = 0; i < KEY_COUNT; i++)
                    keys[i] = (Keys)br.ReadInt32();
                    
                br.Close();
            }
        }
        #endregion
    }
}
