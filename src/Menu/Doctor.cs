/*
 * Runs the surgeon's clinic menu as a widget: the box grows open over a short timed transition,
 * the player moves a pointer between a heal row and an exit row, and the box shrinks away when
 * closed. Update advances a three-state transition (opening, idle, closing) by elapsed
 * milliseconds and reads input only while idle. Draw reads that same state and time to size the
 * box. IsActive turns false once the closing transition has run, and after that Draw renders
 * nothing.
 */
using Deadweed.Gameplay;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Deadweed.Menu
{
    public class Doctor :
            Widget
    {
        /// <summary>
        /// X and Y are the window origin, while width and height are box sizes given to
        /// DrawTextbox; Draw moves the shrunken box by four per unit it is short of full size.
        /// </summary>
        private const int MAIN_WINDOW_X = 132;
        private const int MAIN_WINDOW_Y = 160;
        private const int MAIN_WINDOW_WIDTH = 45;
        private const int MAIN_WINDOW_HEIGHT = 12;

        private const int NO_TRANSITION = 0;
        private const int TRANSITION_IN = 1;
        private const int TRANSITION_OUT = 2;

        private const float TRANSITION_LENGTH = 200f;

        private const int NO_SELECTION = -1;
        /// <summary>
        /// These values double as the text row indices passed to DrawText, and the pointer's y is
        /// computed as selection * 24, so changing them moves both the rows and the pointer.
        /// </summary>
        private const int HEAL_SELECTION = 2;
        private const int EXIT_SELECTION = 3;
        /// <summary>
        /// The same constant is built into the on-screen label, so the displayed price always
        /// matches the amount charged.
        /// </summary>
        private const int HEAL_COST = 300;

        private int transitionState;
        private float transitionTime;
        private int selection;
        private bool active;

        public Doctor()
        {
            this.transitionTime = 0f;
            // Starting in the opening state with time zero makes the first frames show a box
            // growing from nothing, with the cursor on the heal row.
            this.transitionState = TRANSITION_IN;
            this.selection = HEAL_SELECTION;
            this.active = true;

            World.GetDashboard().FinishMoney();
            World.GetDashboard().BumpMoney();
            World.GetDashboard().BumpLife();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            if (this.transitionState != NO_TRANSITION)
            {
                // Input is ignored until the transition's accumulated time passes 200 ms.
                this.transitionTime += gameTime.ElapsedGameTime.Milliseconds;
                if (this.transitionTime > TRANSITION_LENGTH)
                {
                    if (this.transitionState == TRANSITION_OUT)
                    {
                        this.active = false;
                    }
                    else
                    {
                        // The voice offset comes from Main.Dice.GetInt(0, 2) and plays only when
                        // the opening transition finishes.
                        Main.Sound.PlaySound(Main.Sound.VOICE1_SOUND + Main.Dice.GetInt(0, 2));
                    }
                    // Time is reset so a later closing transition starts at zero.
                    this.transitionTime = 0;
                    this.transitionState = NO_TRANSITION;
                }
            }
            else
            {
                // Only one key is acted on per frame, and cancel is checked before action, use and
                // the arrow keys.
                if (Main.Control.GetPressed() == Main.Control.CANCEL_KEY)
                {
                    Main.Sound.PlaySound(Main.Sound.CANCEL_SOUND);
                    this.transitionState = TRANSITION_OUT;
                }
                else if ((Main.Control.GetPressed() == Main.Control.ACTION_KEY) || (Main.Control.GetPressed() == Main.Control.USE_KEY))
                {
                    switch (this.selection)
                    {
                        case HEAL_SELECTION:
                            // Both checks must pass. For example, with 450 money and 2 health,
                            // health becomes 3 and money 150; a second press then plays the error
                            // sound because health is no longer below 3.
                            if ((World.GetDashboard().GetMoney() >= HEAL_COST) && (World.GetDashboard().GetHealth() < 3))
                            {
                                Main.Sound.PlaySound(Main.Sound.CASH_SOUND);
                                World.GetDashboard().AddHealth(1);
                                World.GetDashboard().AddMoney(-HEAL_COST);
                            }
                            else
                            {
                                Main.Sound.PlaySound(Main.Sound.ERROR_SOUND);
                            }
                            break;
                        case EXIT_SELECTION:
                            Main.Sound.PlaySound(Main.Sound.CANCEL_SOUND);
                            this.transitionState = TRANSITION_OUT;
                            break;
                    }
                }
                else if (Main.Control.GetPressed() == Main.Control.UP_KEY)
                {
                    // The selection is clamped to rows 2 and 3 and does not wrap at either end.
                    if (this.selection > HEAL_SELECTION)
                    {
                        Main.Sound.PlaySound(Main.Sound.CURSOR_SOUND);
                        --selection;
                    }
                }
                else if (Main.Control.GetPressed() == Main.Control.DOWN_KEY)
                {
                    if (this.selection < EXIT_SELECTION)
                    {
                        Main.Sound.PlaySound(Main.Sound.CURSOR_SOUND);
                        ++selection;
                    }
                }
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (!this.active)
            {
                return;
            }
            // While a transition runs, only the resizing box is drawn, with no text or pointer.
            if (this.transitionState != NO_TRANSITION)
            {
                int xAmount;
                int yAmount;
                if (this.transitionState == TRANSITION_IN)
                {
                    // At 100 ms while opening, xAmount = 45*100/200 = 22 and yAmount = 6, so the
                    // box is drawn at x = 132 + 23*4 = 224 and y = 160 + 6*4 = 184.
                    xAmount = (int) (MAIN_WINDOW_WIDTH * this.transitionTime / TRANSITION_LENGTH);
                    yAmount = (int) (MAIN_WINDOW_HEIGHT * this.transitionTime / TRANSITION_LENGTH);
                }
                else
                {
                    // Closing runs the same scaling in reverse, from full size down toward zero.
                    xAmount = (int) (MAIN_WINDOW_WIDTH * (1 - (this.transitionTime / TRANSITION_LENGTH)));
                    yAmount = (int) (MAIN_WINDOW_HEIGHT * (1 - (this.transitionTime / TRANSITION_LENGTH)));
                }
                Widget.DrawTextbox(spriteBatch, MAIN_WINDOW_X + (MAIN_WINDOW_WIDTH - xAmount) * 4,
                        MAIN_WINDOW_Y + (MAIN_WINDOW_HEIGHT - yAmount) * 4, xAmount, yAmount, 0.75f);
            }
            else
            {
                Widget.DrawTextbox(spriteBatch, MAIN_WINDOW_X, MAIN_WINDOW_Y,
                        MAIN_WINDOW_WIDTH, MAIN_WINDOW_HEIGHT, 0.75f);
                Main.Text.DrawText(spriteBatch, "Welcome to the surgeon's clinic!",
                        MAIN_WINDOW_X,
                        MAIN_WINDOW_Y, 0);
                Main.Text.DrawText(spriteBatch, "Restore one heart ($" + HEAL_COST +")",
                        MAIN_WINDOW_X, MAIN_WINDOW_Y, 2);
                Main.Text.DrawText(spriteBatch, "Exit", MAIN_WINDOW_X,
                        MAIN_WINDOW_Y, 3);

                // For heal (row 2) the pointer sits at y = 160 + 4 + 48 = 212; for exit (row 3) it
                // sits at y = 236.
                Widget.DrawPointer(spriteBatch, MAIN_WINDOW_X + 4, MAIN_WINDOW_Y + 4 + selection * 24);
            }
        }

        public override bool IsActive()
        {
            return this.active;
        }
    }
}
