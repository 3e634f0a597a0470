/*
 * Shows the end-of-year summary box. The constructor settles the year's money and works out
 * interest on the current debt. Update runs a 200 ms grow-in and waits before accepting input; on
 * the action or use key it runs a shrink-out, then adds the interest to the debt and either
 * triggers a tax or age death or fades the screen out. Draw fills in the text only once the box is
 * fully open, and IsActive turns false when the shrink-out completes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Deadweed.Menu
{
    public class Summary : Widget
    {
        /// <summary>
        /// Window position and size; the size is in DrawTextbox units, and the transition moves the
        /// origin 4 per missing unit.
        /// </summary>
        const int MAIN_WINDOW_X = 132;
        const int MAIN_WINDOW_Y = 128;
        const int MAIN_WINDOW_WIDTH = 45;
        const int MAIN_WINDOW_HEIGHT = 27;
        const int MAIN_WINDOW_LENGTH = 368;

        const int NO_TRANSITION = 0;
        const int TRANSITION_IN = 1;
        const int TRANSITION_OUT = 2;
        const float TRANSITION_LENGTH = 200f;
        /// <summary>
        /// Milliseconds to wait after the grow-in before keys are accepted.
        /// </summary>
        const float INITIAL_DELAY = 380f;

        public const float INTEREST_RATE = 0.05f;

        int transitionState;
        float transitionTime;
        float inputDelay;
        bool active;

        /// <summary>
        /// Both are computed once in the constructor from the debt at that moment; interest is
        /// added to the debt only when the box closes.
        /// </summary>
        int interest;
        int newDebt;

        public Summary()
        {
            // Runs before the debt is read below, so any change it makes to the debt is included
            // in the interest.
            Gameplay.World.GetDashboard().FinishMoney();

            transitionTime = 0;
            transitionState = TRANSITION_IN;
            inputDelay = INITIAL_DELAY;
            active = true;

            // The cast truncates: a debt of 1234 gives 61.7, so interest is 61 and newDebt is
            // 1295.
            interest = (int)(Gameplay.World.GetDashboard().GetDebt() * INTEREST_RATE);
            newDebt = Gameplay.World.GetDashboard().GetDebt() + interest;
        }

        public override void Update(GameTime gameTime)
        {
            if (transitionState != NO_TRANSITION)
            {
                // Uses the Milliseconds component of the frame time, an int, so the transition
                // advances in whole milliseconds.
                transitionTime += gameTime.ElapsedGameTime.Milliseconds;
                if (transitionTime > TRANSITION_LENGTH)
                {
                    // When the grow-in ends only the state resets; when the shrink-out ends the
                    // interest is applied and the outcome chosen.
                    if (transitionState == TRANSITION_OUT)
                    {
                        // Interest is added before YouAreDead is asked, so that call sees the debt
                        // with interest; 0 leads to TaxDeath, 1 to AgeDeath, any other value to a
                        // 500 ms fade-out.
                        Gameplay.World.GetDashboard().AddDebt(interest);

                        if (Gameplay.World.GetDashboard().YouAreDead() == 0)
                        {
                            Gameplay.World.TaxDeath();
                        }
                        else if (Gameplay.World.GetDashboard().YouAreDead() == 1)
                        {
                            Gameplay.World.AgeDeath();
                        }
                        else
                        {
                            Main.Transition.FadeOut(500f);
                        }
                        active = false;
                    }
                    transitionTime = 0;
                    transitionState = NO_TRANSITION;
                }
            }
            else
            {
                // The delay counts down only after the grow-in, and the frame that uses it up
                // still returns, so keys are read from the next frame on.
                if (inputDelay > 0)
                {
                    inputDelay -= gameTime.ElapsedGameTime.Milliseconds;
                    return;
                }
                if ((Main.Control.GetPressed() == Main.Control.ACTION_KEY) || (Main.Control.GetPressed() == Main.Control.USE_KEY))
                {
                    Main.Sound.PlaySound(Main.Sound.DECISION_SOUND);
                    transitionState = TRANSITION_OUT;
                }
            }
        }

        /// <summary>
        /// Draws nothing once closed. During the grow-in the size scales with elapsed time: at 100
        /// ms, width 45 × 0.5 = 22 and height 13, drawn at x 132 + 23 × 4 = 224 and y 128 + 14 × 4
        /// = 184.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            if (!active)
                return;

            if (transitionState != NO_TRANSITION)
            {
                int width;
                int height;
                if (transitionState == TRANSITION_IN)
                {
                    width = (int)(MAIN_WINDOW_WIDTH * transitionTime / TRANSITION_LENGTH);
                    height = (int)(MAIN_WINDOW_HEIGHT * transitionTime / TRANSITION_LENGTH);
                }
                else
                {
                    // The shrink-out runs the same ratio backwards from full size.
                    width = (int)(MAIN_WINDOW_WIDTH * (1f - (transitionTime / TRANSITION_LENGTH)));
                    height = (int)(MAIN_WINDOW_HEIGHT * (1f - (transitionTime / TRANSITION_LENGTH)));
                }
                DrawTextbox(spriteBatch, MAIN_WINDOW_X + ((MAIN_WINDOW_WIDTH - width) * 4), MAIN_WINDOW_Y + ((MAIN_WINDOW_HEIGHT - height) * 4),
                                       width, height, 0.75f);
            }
            else
            {
                DrawTextbox(spriteBatch, MAIN_WINDOW_X, MAIN_WINDOW_Y, MAIN_WINDOW_WIDTH, MAIN_WINDOW_HEIGHT, 0.75f);

                Main.Text.DrawCenteredText(spriteBatch, "-Annual Summary-", MAIN_WINDOW_X, 500, MAIN_WINDOW_Y, 0);

                // Years left is 1950 minus the current year minus one; a count of 1 uses the
                // singular, 0 reads as the final year, and anything else uses the plural.
                if (1950 - Gameplay.World.GetDashboard().GetYear() - 1 == 1)
                    Main.Text.DrawCenteredText(spriteBatch, Gameplay.World.GetDashboard().GetYear().ToString() + " (" + (1950 - Gameplay.World.GetDashboard().GetYear() - 1).ToString() + " year left!)", MAIN_WINDOW_X, 500, MAIN_WINDOW_Y, 1);
                else if (1950 - Gameplay.World.GetDashboard().GetYear() - 1 == 0)
                    Main.Text.DrawCenteredText(spriteBatch, Gameplay.World.GetDashboard().GetYear().ToString() + " (final year!)", MAIN_WINDOW_X, 500, MAIN_WINDOW_Y, 1);
                else
                    Main.Text.DrawCenteredText(spriteBatch, Gameplay.World.GetDashboard().GetYear().ToString() + " (" + (1950 - Gameplay.World.GetDashboard().GetYear() - 1).ToString() + " years left!)", MAIN_WINDOW_X, 500, MAIN_WINDOW_Y, 1);

                // The last argument is the text row, leaving rows 2 and 6 empty. Current debt
                // shows the amount before interest, and Total debt shows the sum worked out in the
                // constructor.
                Main.Text.DrawText(spriteBatch, "Earnings this year: $" + Gameplay.World.GetDashboard().GetYearlyMoney().ToString(), MAIN_WINDOW_X, MAIN_WINDOW_Y, 3);
                Main.Text.DrawText(spriteBatch, "Current debt: $" + Gameplay.World.GetDashboard().GetDebt().ToString(), MAIN_WINDOW_X, MAIN_WINDOW_Y, 4);
                Main.Text.DrawText(spriteBatch, "Annual interest: $" + interest.ToString(), MAIN_WINDOW_X, MAIN_WINDOW_Y, 5);
                Main.Text.DrawText(spriteBatch, "Total debt: $" + newDebt.ToString(), MAIN_WINDOW_X, MAIN_WINDOW_Y, 7);
                Main.Text.DrawText(spriteBatch, "Debt limit: $" + 16000.ToString(), MAIN_WINDOW_X, MAIN_WINDOW_Y, 8);
            }
        }

        /// <summary>
        /// Turns false once the shrink-out has finished and the outcome has been triggered.
        /// </summary>
        public override bool IsActive()
        {
            return active;
        }
    }
}
