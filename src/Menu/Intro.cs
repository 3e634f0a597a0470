/*
 * Shows the opening story in a framed box and closes it once the player confirms. Input is ignored
 * for the first 380 ms. After that, an Interact or Action press plays the decision sound and
 * starts a 200 ms shrink, at whose end active becomes false and Draw draws nothing. Draw shows
 * either the full box with its text or, during a transition, an empty box scaled by the elapsed
 * fraction. IsActive tells the owner when the intro is done.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Deadweed.Main;

namespace Deadweed.Menu
{
    public class Intro : Widget
    {
        private const int MAIN_WINDOW_X = 132;
        private const int MAIN_WINDOW_Y = 96;
        private const int MAIN_WINDOW_WIDTH = 45;
        private const int MAIN_WINDOW_HEIGHT = 33;
        private const int MAIN_WINDOW_LENGTH = 368;

        private const int NO_TRANSITION = 0;
        private const int TRANSITION_IN = 1;
        private const int TRANSITION_OUT = 2;
        private const float TRANSITION_LENGTH = 200;
        /// <summary>
        /// Milliseconds of ignored input, counted from construction.
        /// </summary>
        private const float INITIAL_DELAY = 380;

        public const float INTEREST_RATE = 0.07f;

        private int transitionState;
        private float transitionTime;
        private float inputDelay;

        private bool active;

        public Intro()
        {
            transitionTime = 0;
            transitionState = NO_TRANSITION;
            inputDelay = INITIAL_DELAY;
            active = true;
        }

        public override void Update(GameTime gameTime)
        {
            if (transitionState != NO_TRANSITION)
            {
                // Counts up; once past 200 ms, the transition ends and the timer resets to zero.
                transitionTime += gameTime.ElapsedGameTime.Milliseconds;
                if (transitionTime > TRANSITION_LENGTH)
                {
                    if (transitionState == TRANSITION_OUT)
                        active = false;

                    transitionTime = 0;
                    transitionState = NO_TRANSITION;
                }
            }
            else
            {
                if (inputDelay > 0)
                {
                    // The frame that uses up the delay still returns, so keys are read from the
                    // next frame on: at 16 ms per frame, 24 frames bring 380 down to -4 and the
                    // 25th reads keys.
                    inputDelay -= gameTime.ElapsedGameTime.Milliseconds;
                    return;
                }

                // GetPressed only reads the snapshots, so both calls agree; neither matches if a
                // lower-numbered button such as Up is newly pressed on the same frame.
                if (Control.GetPressed() == Control.USE_KEY || Control.GetPressed() == Control.ACTION_KEY)
                {
                    Sound.PlaySound(Sound.DECISION_SOUND);
                    transitionState = TRANSITION_OUT;
                }
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (!active)
                return;

            if (transitionState != NO_TRANSITION)
            {
                int transitionWidth, transitionHeight;
                if (transitionState == TRANSITION_IN)
                {
                    transitionWidth = (int)(MAIN_WINDOW_WIDTH * transitionTime / TRANSITION_LENGTH);
                    transitionHeight = (int)(MAIN_WINDOW_HEIGHT * transitionTime / TRANSITION_LENGTH);
                }
                else
                {
                    // At 100 of 200 ms while shrinking out, the width is (int)(45 * 0.5) = 22 and
                    // the height is (int)(33 * 0.5) = 16.
                    transitionWidth = (int)(MAIN_WINDOW_WIDTH * (1 - transitionTime / TRANSITION_LENGTH));
                    transitionHeight = (int)(MAIN_WINDOW_HEIGHT * (1 - transitionTime / TRANSITION_LENGTH));
                }

                // The origin moves right and down by the lost width and height times
                // SCALING_FACTOR; at 22 by 16, that is 23 and 17 units.
                Widget.DrawTextbox(spriteBatch, MAIN_WINDOW_X + (MAIN_WINDOW_WIDTH - transitionWidth) * SCALING_FACTOR, MAIN_WINDOW_Y + (MAIN_WINDOW_HEIGHT - transitionHeight) * SCALING_FACTOR, transitionWidth, transitionHeight, PANE_TRANSPARENCY);
            }
            else
            {
                Widget.DrawTextbox(spriteBatch, MAIN_WINDOW_X, MAIN_WINDOW_Y, MAIN_WINDOW_WIDTH, MAIN_WINDOW_HEIGHT, PANE_TRANSPARENCY);

                // The last argument is the text row; row 5 is skipped to leave a blank line
                // between the two paragraphs.
                Text.DrawText(spriteBatch, "Welcome to Wellweed, the armpit of", MAIN_WINDOW_X, MAIN_WINDOW_Y, 0);
                Text.DrawText(spriteBatch, "the Southwest. Recent droughts drove", MAIN_WINDOW_X, MAIN_WINDOW_Y, 1);
                Text.DrawText(spriteBatch, "out all the honest farmers, and your", MAIN_WINDOW_X, MAIN_WINDOW_Y, 2);
                Text.DrawText(spriteBatch, "late father died after growing nothing", MAIN_WINDOW_X, MAIN_WINDOW_Y, 3);
                Text.DrawText(spriteBatch, "but debt from property back taxes.", MAIN_WINDOW_X, MAIN_WINDOW_Y, 4);
                Text.DrawText(spriteBatch, "The farm is yours now, but you only", MAIN_WINDOW_X, MAIN_WINDOW_Y, 6);
                Text.DrawText(spriteBatch, "have 30 years to pay off the debt.", MAIN_WINDOW_X, MAIN_WINDOW_Y, 7);
                Text.DrawText(spriteBatch, "Make some money fast, either legally", MAIN_WINDOW_X, MAIN_WINDOW_Y, 8);
                Text.DrawText(spriteBatch, "or otherwise, before the bank takes", MAIN_WINDOW_X, MAIN_WINDOW_Y, 9);
                Text.DrawText(spriteBatch, "the farm away.", MAIN_WINDOW_X, MAIN_WINDOW_Y, 10);
            }
        }

        public override bool IsActive()
        {
            return active;
        }
    }
}
