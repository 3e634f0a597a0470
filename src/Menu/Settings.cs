/*
 * A menu widget for fullscreen, sound, music, HUD and key-binding options. Update reads Control
 * input: it toggles the four switch rows directly through Game, Sound and Dashboard, or enters a
 * binding mode for the nine key rows. Binding mode passes the next key press to Control.SetKey and
 * blocks all other menu input until the key is accepted or the binding is cancelled. Cancel writes
 * every setting to Settings.cfg and clears the active flag. Draw lists each option with its
 * current value and shows a pointer only while the menu is active.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.IO;
using Deadweed.Main;
using Deadweed.Gameplay;
using Game = Deadweed.Main.Game;

namespace Deadweed.Menu
{
    public class Settings : Widget
    {
        /// <summary>
        /// Row indices in menu order. They are also the row argument to Text.DrawText and set the
        /// pointer's vertical step. The rows from UP_KEY_SELECTION to TOOL_SELECTION are the nine
        /// key bindings.
        /// </summary>
        private const int FULLSCREEN_SELECTION = 0;
        private const int ENABLE_SOUND_SELECTION = 1;
        private const int ENABLE_MUSIC_SELECTION = 2;
        private const int HIDE_HUD_SELECTION = 3;
        private const int UP_KEY_SELECTION = 4;
        private const int RIGHT_KEY_SELECTION = 5;
        private const int DOWN_KEY_SELECTION = 6;
        private const int LEFT_KEY_SELECTION = 7;
        private const int ACTION_KEY_SELECTION = 8;
        private const int CANCEL_KEY_SELECTION = 9;
        private const int PREVIOUS_SELECTION = 10;
        private const int NEXT_SELECTION = 11;
        private const int TOOL_SELECTION = 12;
        /// <summary>
        /// binding holds a Control key index (selection minus UP_KEY_SELECTION, 0–8) while waiting
        /// for a key, or NOT_BINDING otherwise.
        /// </summary>
        private const int NOT_BINDING = -1;

        // Constant filename of the settings file with .cfg extension
        public const String SETTINGS_FILE_NAME = "Settings.cfg";

        private int positionX;
        private int positionY;
        private Boolean active;
        private int selection;
        private int binding;

        public Settings(int x, int y)
        {
            positionX = x;
            positionY = y;
            active = false;
            selection = FULLSCREEN_SELECTION;
            binding = NOT_BINDING;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            
            // While binding, all menu input is suspended, and every path through this block
            // returns early.
            if (binding != NOT_BINDING)
            {
                // Cancel is checked before any key is read, so it leaves binding mode without
                // calling SetKey.
                if (Control.GetPressed() == Control.CANCEL_KEY)
                {
                    Sound.PlaySound(Sound.CANCEL_SOUND);
                    binding = NOT_BINDING;
                        return;
                }
                
                Keys key = Control.GetPressedKey();
                // A Keys.Zoom result is ignored, so binding keeps waiting into a later update.
                if (key != Keys.Zoom)
                {
                    // If SetKey rejects the key, a cancel sound plays and binding mode stays on so
                    // another key can be tried.
                    if (Control.SetKey(binding, key))
                    {
                        Sound.PlaySound(Sound.DECISION_SOUND);
                        binding = NOT_BINDING;
                        return;
                    }
                    else
                    {
                        Sound.PlaySound(Sound.CANCEL_SOUND);
                    }
                    
                }
                return;
            }
            
            // Activate a Button if Pressed
            if(Control.GetPressed() == Control.ACTION_KEY || 
                    Control.GetPressed() == Control.USE_KEY)
            {
                // Rows 0–3 toggle their setting at once. Every other row, 4–12, enters binding
                // mode for key index selection - 4; for example, row 5 binds index 1.
                switch (selection)
                {
                    case FULLSCREEN_SELECTION:
                        Game.SetFullscreen(!Game.IsFullscreen());
                        Sound.PlaySound(Sound.DECISION_SOUND);
                        break;
                    case ENABLE_SOUND_SELECTION:
                        Sound.SetMuteSound(!Sound.GetMuteSound());
                        Sound.PlaySound(Sound.DECISION_SOUND);
                        break;
                    case ENABLE_MUSIC_SELECTION:
                        Sound.PlaySound(Sound.DECISION_SOUND);
                        Sound.SetMuteMusic(!Sound.GetMuteMusic());
                        break;
                    case HIDE_HUD_SELECTION:
                        Sound.PlaySound(Sound.DECISION_SOUND);
                        Dashboard.HideHUD(!Dashboard.IsHideHUD());
                        break;
                    default:
                        Sound.PlaySound(Sound.DECISION_SOUND);
                        binding = selection - UP_KEY_SELECTION;
                        break;
                }
            }

            // Close menu with cancel
            else if(Control.GetPressed() == Control.CANCEL_KEY)
            {
                Sound.PlaySound(Sound.CANCEL_SOUND);
                // Settings are saved before the menu is deactivated, so the file holds any toggles
                // and bindings made during this visit.
                SaveSettings();
                active = false;
            }

            // Move Selection Pointer
            else if(Control.GetPressed() == Control.UP_KEY && selection > FULLSCREEN_SELECTION)
            {
                Sound.PlaySound(Sound.CURSOR_SOUND);
                selection--;
            }
            else if(Control.GetPressed() == Control.DOWN_KEY && selection < TOOL_SELECTION)
            {
                Sound.PlaySound(Sound.CURSOR_SOUND);
                selection++;
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            Text.SetColor(Color.White);
            Text.DrawText(spriteBatch, "Fullscreen: ", positionX, positionY, FULLSCREEN_SELECTION);
            Text.SetColor(Color.LightGray);
            if (Game.IsFullscreen())
            {
                // The value column starts at the label's measured width from positionX.
                Text.DrawText(spriteBatch, "true", positionX + Text.GetStringWidth("Fullscreen: "), positionY, FULLSCREEN_SELECTION);
            }
            else
            {
                Text.DrawText(spriteBatch, "false", positionX + Text.GetStringWidth("Fullscreen: "), positionY, FULLSCREEN_SELECTION);
            }

            Text.SetColor(Color.White);
            Text.DrawText(spriteBatch, "Enable Sound: ", positionX, positionY, ENABLE_SOUND_SELECTION);
            Text.SetColor(Color.LightGray);
            // The flag is a mute flag, so "false" is shown when sound is muted.
            if (Sound.GetMuteSound())
            {
                Text.DrawText(spriteBatch, "false", positionX + Text.GetStringWidth("Enable sound: "), positionY, ENABLE_SOUND_SELECTION);
            }
            else
            {
                Text.DrawText(spriteBatch, "true", positionX + Text.GetStringWidth("Enable sound: "), positionY, ENABLE_SOUND_SELECTION);
            }

            Text.SetColor(Color.White);
            Text.DrawText(spriteBatch, "Enable Music: ", positionX, positionY, ENABLE_MUSIC_SELECTION);
            Text.SetColor(Color.LightGray);
            if (Sound.GetMuteMusic())
            {
                Text.DrawText(spriteBatch, "false", positionX + Text.GetStringWidth("Enable music: "), positionY, ENABLE_MUSIC_SELECTION);
            }
            else
            {
                Text.DrawText(spriteBatch, "true", positionX + Text.GetStringWidth("Enable music: "), positionY, ENABLE_MUSIC_SELECTION);
            }

            Text.SetColor(Color.White);
            Text.DrawText(spriteBatch, "Hide Inactive HUD Widgets: ", positionX, positionY, HIDE_HUD_SELECTION);
            Text.SetColor(Color.LightGray);
            if (!Dashboard.IsHideHUD())
            {
                Text.DrawText(spriteBatch, "false", positionX + Text.GetStringWidth("Hide Inactive HUD Widgets: "), positionY, HIDE_HUD_SELECTION);
            }
            else
            {
                Text.DrawText(spriteBatch, "true", positionX + Text.GetStringWidth("Hide Inactive HUD Widgets: "), positionY, HIDE_HUD_SELECTION);
            }

            // One row per key index 0–8, labelled by Control.GetButtonName. The row being bound
            // draws only its label and leaves the value blank until a key is accepted.
            for (int i = 0; i < (TOOL_SELECTION - UP_KEY_SELECTION + 1); i++)
            {
                Text.SetColor(Color.White);
                Text.DrawText(spriteBatch, Control.GetButtonName(i) + ": ", positionX, positionY, UP_KEY_SELECTION + i);

                if (binding != i)
                {
                    Text.SetColor(Color.LightGray);
                    Text.DrawText(spriteBatch, Control.GetKeyName(i),
                        positionX + Text.GetStringWidth(Control.GetButtonName(i) + ": "),
                        positionY, UP_KEY_SELECTION + i);
                    Text.SetColor(Color.White);
                }
            }
            
            if (active)
            {
                // The pointer moves 24 pixels per row; for example, selection 5 sits at positionY
                // + 124.
                DrawPointer(spriteBatch, positionX + 4, positionY + 4 + selection * 24);
            }
        }

        /// <summary>
        /// Activates the Settings menu
        /// </summary>
        public void Activate()
        {
            // Reopens at the top row; the binding state is left unchanged.
            active = true;
            selection = FULLSCREEN_SELECTION;
        }

        public override Boolean IsActive()
        {
            return active;
        }

        /// <summary>
        /// Saves Game settings to file
        /// </summary>
        public void SaveSettings()
        {
            // Binary layout: four booleans (fullscreen, sound muted, music muted, HUD hidden),
            // then nine Int32 key codes for indices 0–8, making 40 bytes in all. Anything that
            // loads this file must read the values in the same order. OpenOrCreate does not
            // truncate, so any bytes past those 40 stay in the file.
            BinaryWriter settingsWriter = new BinaryWriter(File.Open(SETTINGS_FILE_NAME, FileMode.OpenOrCreate));
            settingsWriter.Write(Game.IsFullscreen());
            settingsWriter.Write(Sound.GetMuteSound());
            settingsWriter.Write(Sound.GetMuteMusic());
            settingsWriter.Write(Dashboard.IsHideHUD());
            // Runs from 0 to 8, matching the key indices used by the binding rows.
            for (int i = UP_KEY_SELECTION - UP_KEY_SELECTION; i <= TOOL_SELECTION - UP_KEY_SELECTION; i++)
            {
                settingsWriter.Write((Int32)Control.GetKey(i));
            }
            settingsWriter.Close();
        }
    }
}
