/*
 * A game-over window that opens with a growing box, gives up to three lines on why the run ended,
 * and shows total earnings and years survived. The constructor settles the dashboard's money and
 * picks the text from the death type, the debt and the family affection. Update plays the opening
 * for TRANSITION_LENGTH ms, then ignores input for INITIAL_DELAY ms. After that, action or use
 * starts a 500 ms fade-out, and once the transition reports state 0 the game is switched to state
 * 1.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Deadweed.Gameplay;


namespace Deadweed.Menu
{
    public class Death : Widget
    {
        private const int MAIN_WINDOW_X = 132;
        private const int MAIN_WINDOW_Y = 128;
        private const int MAIN_WINDOW_WIDTH = 45;
        private const int MAIN_WINDOW_HEIGHT = 24;
        private const int MAIN_WINDOW_LENGTH = 368;
        
        public const int STILL_ALIVE = -1;
        public const int TAX_DEATH = 0;
        public const int AGE_DEATH = 1;
        public const int LIFE_DEATH = 2;
        
        private const int NO_TRANSITION = 0;
        private const int TRANSITION_IN = 1;
        private const float TRANSITION_LENGTH = 200;
        /// <summary>
        /// Milliseconds after the opening during which action and use are ignored.
        /// </summary>
        private const float INITIAL_DELAY = 380;
        
        //*****************************************************************
        private int transitionState;
        private float transitionTime;
        private float inputDelay;
        /// <summary>
        /// Three message lines. Draw always draws all three, so unused lines must stay empty.
        /// </summary>
        private string[] cause;
        private bool active;
        
        //*****************************************************************
        public Death(int deathType)
        {
            // Settles the dashboard's money once, when the window is built.
            World.GetDashboard().FinishMoney();
            transitionTime = 0;
            transitionState = TRANSITION_IN;
            inputDelay = INITIAL_DELAY;
            cause = new string[3];
            // Every line starts empty, so an unknown death type shows only the title and the
            // totals.
            cause[0] = cause[1] = cause[2] = "";
            
            if (deathType == TAX_DEATH)
            {
                cause[0] = "You've been taxed to death. Your farm";
                cause[1] = "is repossessed by the bank.";
            }
            else if (deathType == AGE_DEATH)
            {
                cause[0] = "You died from old age";
                
                // A paid-off debt gives the "paid off" text, and affection of exactly 100 adds the
                // family line. With debt, affection 100 passes the farm on with its taxes, and
                // anything else means the bank takes the farm.
                if (World.GetDashboard().GetDebt() == 0)
                {
                    cause[0] += ", but your farm";
                    cause[1] = "has been paid off.";
                    if (World.GetAffection() == 100)
                    {
                        cause[1] += " Your family";
                        cause[2] = "inherits the farm.";
                    }
                }
                else if (World.GetAffection() == 100)
                {
                    cause[0] += ". Your family";
                    cause[1] = "inherits the farm and the taxes.";
                }
                else
                {
                    cause[0] += ". Your farm is";
                    cause[1] = "repossessed by the bank.";
                }
            }
            else if (deathType == LIFE_DEATH)
            {
                cause[0] = "You died from injuries";
                
                // Uses the same branches as the old-age case, with only the first phrase changed.
                if (World.GetDashboard().GetDebt() == 0)
                {
                    cause[0] += ", but your farm";
                    cause[1] = "has been paid off.";
                    if (World.GetAffection() == 100)
                    {
                        cause[1] += " Your family";
                        cause[2] = "inherits the farm.";
                    }
                }
                else if (World.GetAffection() == 100)
                {
                    cause[0] += ". Your family";
                    cause[1] = "inherits the farm and the taxes.";
                }
                else
                {
                    cause[0] += ". Your farm is";
                    cause[1] = "repossessed by the bank.";
                }
            }
            
            active = true;
        }
        

        //*****************************************************************
        public override void Update(GameTime gameTime)
        {
            if (transitionState != NO_TRANSITION)
            {
                transitionTime += gameTime.ElapsedGameTime.Milliseconds;
                
                if (transitionTime > TRANSITION_LENGTH)
                {
                    transitionTime = 0;
                    transitionState = NO_TRANSITION;
                }
            }
            else
            {
                // This is checked before input, so the state switch happens on a later update,
                // once the fade started by a key press reaches state 0.
                if (!active && Main.Transition.GetState() == 0)
                {
                    Main.Game.SetState(1);
                }
            
                // Counts down the input lockout only after the opening has finished.
                if (inputDelay > 0)
                {
                    inputDelay -= gameTime.ElapsedGameTime.Milliseconds;
                }
                else
                {
                    if (Main.Control.GetPressed() == Main.Control.ACTION_KEY || Main.Control.GetPressed() == Main.Control.USE_KEY)
                    {
                        Main.Sound.PlaySound(Main.Sound.DECISION_SOUND);
                        Main.Transition.FadeOut(500);
                        active = false;
                    }
                }
            }
        }


        //*****************************************************************
        public override void Draw(SpriteBatch spriteBatch)
        {
            if (transitionState != NO_TRANSITION)
            {
                // The box grows with time: at 100 ms it is 45 * 0.5 = 22 wide and 24 * 0.5 = 12
                // high.
                int width = (int)( MAIN_WINDOW_WIDTH * transitionTime / TRANSITION_LENGTH);
                int height = (int)( MAIN_WINDOW_HEIGHT * transitionTime / TRANSITION_LENGTH);
                
                // Moves the box by four units for each missing size unit: at 100 ms, x = 132 + (45
                // - 22) * 4 = 224 and y = 128 + (24 - 12) * 4 = 176.
                DrawTextbox(spriteBatch, MAIN_WINDOW_X + ((MAIN_WINDOW_WIDTH - width) * 4), MAIN_WINDOW_Y + ((MAIN_WINDOW_HEIGHT - height) * 4), width, height, 0.75f);
            }
            else
            {
                DrawTextbox(spriteBatch, MAIN_WINDOW_X, MAIN_WINDOW_Y, MAIN_WINDOW_WIDTH, MAIN_WINDOW_HEIGHT, 0.75f);
                // The title is centered between the window X and 500. The cause lines use rows 2
                // to 4, and the totals use rows 6 and 7.
                Main.Text.DrawCenteredText(spriteBatch, "-Game Over-", MAIN_WINDOW_X, 500, MAIN_WINDOW_Y, 0);
                Main.Text.DrawText(spriteBatch, cause[0], MAIN_WINDOW_X, MAIN_WINDOW_Y, 2);
                Main.Text.DrawText(spriteBatch, cause[1], MAIN_WINDOW_X, MAIN_WINDOW_Y, 3);
                Main.Text.DrawText(spriteBatch, cause[2], MAIN_WINDOW_X, MAIN_WINDOW_Y, 4);
                Main.Text.DrawText(spriteBatch, "Total earnings: $" + World.GetDashboard().GetTotalMoney().ToString(), MAIN_WINDOW_X, MAIN_WINDOW_Y, 6);
                // Counts years inclusively from 1920, so a dashboard year of 1925 shows 6.
                Main.Text.DrawText(spriteBatch, "Years survived: " + (World.GetDashboard().GetYear() - 1920 + 1).ToString(), MAIN_WINDOW_X, MAIN_WINDOW_Y, 7);
            }
        }
    }
}
