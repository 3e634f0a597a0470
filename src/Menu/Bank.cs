/*
 * Runs the bank menu widget, where the player pays down dashboard debt with money. The window
 * grows in over 200 ms, then takes input and shrinks out, after which IsActive turns false. While
 * debt remains, Update switches between a main menu (pay or exit) and an amount entry, where keys
 * raise or lower the payment and the amount is clamped to what can be paid. Once the debt is zero,
 * both Update and Draw switch to a paid-off message that any confirm or cancel key closes. Draw
 * reads the same transition and selection state to choose what to render.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Deadweed.Gameplay;
using Deadweed.Main;

namespace Deadweed.Menu
{
    public class Bank : Widget
    {
        /// <summary>
        /// Placement and size passed to DrawTextbox; Draw also uses X and Y as the origin for each
        /// numbered text row.
        /// </summary>
        const int MAIN_WINDOW_X = 132;
        const int MAIN_WINDOW_Y = 128;
        const int MAIN_WINDOW_WIDTH = 45;
        const int MAIN_WINDOW_HEIGHT = 21;

        /// <summary>
        /// One-row box for the payment amount, drawn lower on screen than the main window while an
        /// amount is being entered.
        /// </summary>
        const int BUY_WINDOW_X = 132;
        const int BUY_WINDOW_Y = 328;
        const int BUY_WINDOW_WIDTH = 45;
        const int BUY_WINDOW_HEIGHT = 3;

        /// <summary>
        /// Any state other than NO_TRANSITION blocks input, and Draw shows only the growing or
        /// shrinking box while it lasts.
        /// </summary>
        const int NO_TRANSITION = 0;
        const int TRANSITION_IN = 1;
        const int TRANSITION_OUT = 2;
        const float TRANSITION_LENGTH = 200; // Milliseconds.

        /// <summary>
        /// INITIAL_DELAY is the number of milliseconds main-menu input is ignored after opening;
        /// INCREMENT_DELAY is how long an arrow key must be held before the amount starts changing
        /// on its own.
        /// </summary>
        const float INITIAL_DELAY = 100;
        const int INCREMENT_DELAY = 800;

        /// <summary>
        /// The selection values double as text row indexes in Draw. Pay is row 5 and Exit is row 6,
        /// and the pointer's Y is computed from them.
        /// </summary>
        const int NO_SELECTION = -1;
        const int PAY_SELECTION = 5;
        const int EXIT_SELECTION = 6;

        int transitionState;
        float transitionTime;
        float inputDelay;
        int incrementDelay;
        int selection;
        /// <summary>
        /// NO_SELECTION while on the main menu, PAY_SELECTION while an amount is being entered.
        /// </summary>
        int chosenSelection;
        /// <summary>
        /// Payment amount. After any key handling in amount entry it is kept at 1 or more and no
        /// higher than either debt or money.
        /// </summary>
        int quantity;
        /// <summary>
        /// Set to false when the closing transition ends; Draw then renders nothing and IsActive
        /// reports false.
        /// </summary>
        bool active;

        public Bank()
            : base()
        {
            this.transitionTime = 0;
            this.transitionState = TRANSITION_IN;
            this.inputDelay = INITIAL_DELAY;
            this.incrementDelay = INCREMENT_DELAY;
            this.selection = PAY_SELECTION;
            this.chosenSelection = NO_SELECTION;
            this.active = true;

            World.GetDashboard().FinishMoney();
            World.GetDashboard().BumpMoney();
        }
        
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (this.transitionState != NO_TRANSITION)
            {
                // Adds whole elapsed milliseconds until more than TRANSITION_LENGTH has passed, so
                // a transition lasts just over 200 ms.
                this.transitionTime = this.transitionTime + gameTime.ElapsedGameTime.Milliseconds;

                if (this.transitionTime > TRANSITION_LENGTH)
                {
                    // A finished closing transition deactivates the widget. A finished opening
                    // transition plays a greeting only if debt remains.
                    if (this.transitionState == TRANSITION_OUT)
                        this.active = false;
                    else
                    {
                        if (World.GetDashboard().GetDebt() > 0)
                            Sound.PlaySound(Sound.VOICE1_SOUND + Dice.GetInt(0, 2));
                    }

                    // Clearing the state here is what hands control to the input branches on later
                    // frames.
                    this.transitionTime = 0;
                    this.transitionState = NO_TRANSITION;
                }
            }
            else
            {
                if (World.GetDashboard().GetDebt() > 0)
                {
                    if (this.chosenSelection != NO_SELECTION)
                    {
                        // Cancel leaves amount entry and goes back to the main menu without
                        // paying.
                        if (Control.GetPressed() == Control.CANCEL_KEY)
                        {
                            Sound.PlaySound(Sound.CANCEL_SOUND);
                            this.chosenSelection = NO_SELECTION;

                            return;
                        }

                        if (Control.GetPressed() == Control.ACTION_KEY ||
                            Control.GetPressed() == Control.USE_KEY)
                        {
                            // An amount of 0 cannot be paid and only plays the error sound.
                            if (this.quantity == 0)
                                Sound.PlaySound(Sound.ERROR_SOUND);
                            else
                            {
                                Sound.PlaySound(Sound.CASH_SOUND);

                                this.chosenSelection = NO_SELECTION;

                                // The same amount comes off both money and debt, and the player
                                // returns to the main menu.
                                World.GetDashboard().AddMoney(-this.quantity);
                                World.GetDashboard().AddDebt(-this.quantity);

                                // When the debt is cleared, the victory sound plays, and from the
                                // next frame both Update and Draw take the paid-off branch.
                                if (World.GetDashboard().GetDebt() == 0)
                                {
                                    Sound.PlaySound(Sound.VICTORY_SOUND);

                                    return;
                                }
                            }
                        }
                        else
                        {
                            // A fresh press changes the amount at once, by 1 for left or right and
                            // by 10 for up or down, and restarts the hold delay at 800 ms.
                            if (Control.GetPressed() == Control.RIGHT_KEY)
                            {
                                this.incrementDelay = INCREMENT_DELAY;
                                Sound.PlaySound(Sound.CURSOR_SOUND);
                                ++this.quantity;
                            }
                            else if (Control.GetPressed() == Control.LEFT_KEY)
                            {
                                this.incrementDelay = INCREMENT_DELAY;
                                Sound.PlaySound(Sound.CURSOR_SOUND);
                                --this.quantity;
                            }
                            else if (Control.GetPressed() == Control.UP_KEY)
                            {
                                this.incrementDelay = INCREMENT_DELAY;
                                Sound.PlaySound(Sound.CURSOR_SOUND);
                                this.quantity += 10;
                            }
                            else if (Control.GetPressed() == Control.DOWN_KEY)
                            {
                                this.incrementDelay = INCREMENT_DELAY;
                                Sound.PlaySound(Sound.CURSOR_SOUND);
                                this.quantity -= 10;
                            }
                            else if (Control.IsHeld(Control.RIGHT_KEY))
                            {
                                // While a key is held, the delay counts down. It is not reset on
                                // reaching 0, so after 800 ms the amount changes on every frame
                                // until the key is released.
                                this.incrementDelay = this.incrementDelay - gameTime.ElapsedGameTime.Milliseconds;
                                if (this.incrementDelay <= 0)
                                    ++this.quantity;
                            }
                            else if (Control.IsHeld(Control.LEFT_KEY))
                            {
                                this.incrementDelay = this.incrementDelay - gameTime.ElapsedGameTime.Milliseconds;
                                if (this.incrementDelay <= 0)
                                    --this.quantity;
                            }
                            else if (Control.IsHeld(Control.UP_KEY))
                            {
                                this.incrementDelay = this.incrementDelay - gameTime.ElapsedGameTime.Milliseconds;
                                if (this.incrementDelay <= 0)
                                    this.quantity += 10;
                            }
                            else if (Control.IsHeld(Control.DOWN_KEY))
                            {
                                this.incrementDelay = this.incrementDelay - gameTime.ElapsedGameTime.Milliseconds;
                                if (this.incrementDelay <= 0)
                                    this.quantity -= 10;
                            }
                            else
                                this.incrementDelay = INCREMENT_DELAY;

                            // The clamps run in order: minimum 1, then debt, then money. With debt
                            // 250 and money 100, pressing up from 95 gives 105, which is cut to
                            // 100. If money were 0, the result would be 0.
                            if (this.quantity < 1)
                                this.quantity = 1;

                            if (this.quantity > World.GetDashboard().GetDebt())
                                this.quantity = World.GetDashboard().GetDebt();

                            if (this.quantity > World.GetDashboard().GetMoney())
                                this.quantity = World.GetDashboard().GetMoney();
                        }
                    }
                    else
                    {
                        // During the first 100 ms after opening, main-menu keys are ignored.
                        if (this.inputDelay > 0)
                        {
                            this.inputDelay = this.inputDelay - gameTime.ElapsedGameTime.Milliseconds;
                            return;
                        }

                        // Cancel on the main menu starts the closing transition.
                        if (Control.GetPressed() == Control.CANCEL_KEY)
                        {
                            Sound.PlaySound(Sound.CANCEL_SOUND);
                            this.transitionState = TRANSITION_OUT;
                            return;
                        }

                        if (Control.GetPressed() == Control.ACTION_KEY ||
                            Control.GetPressed() == Control.USE_KEY)
                        {
                            switch (this.selection)
                            {
                                case PAY_SELECTION:
                                    // Amount entry opens only if there is both money and debt, and
                                    // it starts at 1. Otherwise the error sound plays.
                                    if (World.GetDashboard().GetMoney() > 0 && World.GetDashboard().GetDebt() > 0)
                                    {
                                        Sound.PlaySound(Sound.DECISION_SOUND);
                                        this.chosenSelection = PAY_SELECTION;
                                        this.quantity = 1;
                                    }
                                    else
                                        Sound.PlaySound(Sound.ERROR_SOUND);

                                    break;
                                case EXIT_SELECTION:
                                    Sound.PlaySound(Sound.CANCEL_SOUND);
                                    this.transitionState = TRANSITION_OUT;
                                    break;
                            }

                            return;
                        }
                        
                        // Up and down move the cursor only between PAY_SELECTION and
                        // EXIT_SELECTION, so it cannot leave those two rows.
                        if (Control.GetPressed() == Control.UP_KEY)
                        {
                            if (this.selection > PAY_SELECTION)
                            {
                                Sound.PlaySound(Sound.CURSOR_SOUND);
                                --this.selection;
                            }

                            return;
                        }

                        if (Control.GetPressed() == Control.DOWN_KEY)
                        {
                            if (this.selection < EXIT_SELECTION)
                            {
                                Sound.PlaySound(Sound.CURSOR_SOUND);
                                ++this.selection;
                            }
                        }
                    }
                }
                else
                {
                    // With the debt paid off, any confirm or cancel key closes the bank.
                    if (Control.GetPressed() == Control.CANCEL_KEY ||
                        Control.GetPressed() == Control.ACTION_KEY ||
                        Control.GetPressed() == Control.USE_KEY)
                    {
                        Sound.PlaySound(Sound.CANCEL_SOUND);
                        this.transitionState = TRANSITION_OUT;
                    }
                }
            }
        }
        
        public override void Draw(SpriteBatch spriteBatch)
        {
            if (!this.active)
                return;

            // Text and the pointer are drawn only once no transition is running; during a
            // transition only the box is drawn.
            if (this.transitionState == NO_TRANSITION)
            {
                if (World.GetDashboard().GetDebt() > 0)
                {
                    DrawTextbox(spriteBatch, MAIN_WINDOW_X, MAIN_WINDOW_Y,
                        MAIN_WINDOW_WIDTH, MAIN_WINDOW_HEIGHT, 0.75f);

                    Text.DrawText(spriteBatch, "Welcome to the bank!", MAIN_WINDOW_X, MAIN_WINDOW_Y, 0);
                    Text.DrawText(spriteBatch, "Remaining debt: $" + World.GetDashboard().GetDebt().ToString(), MAIN_WINDOW_X, MAIN_WINDOW_Y, 2);
                    // Interest is shown as debt times Summary.INTEREST_RATE, truncated to a whole
                    // number.
                    Text.DrawText(spriteBatch, "Yearly interest: $" + ((int)(World.GetDashboard().GetDebt() * Summary.INTEREST_RATE)).ToString(), MAIN_WINDOW_X, MAIN_WINDOW_Y, 3);

                    Text.DrawText(spriteBatch, "Make a debt payment", MAIN_WINDOW_X, MAIN_WINDOW_Y, PAY_SELECTION);
                    Text.DrawText(spriteBatch, "Exit", MAIN_WINDOW_X, MAIN_WINDOW_Y, EXIT_SELECTION);

                    // The pointer's Y is 128 + 4 + selection × 24, so Pay sits at 252 and Exit at
                    // 276.
                    if (this.chosenSelection == NO_SELECTION)
                        DrawPointer(spriteBatch, MAIN_WINDOW_X + 4, MAIN_WINDOW_Y + 4 + this.selection * 24);
                    else
                    {
                        // In amount entry the pointer is hidden and the second box shows the
                        // current quantity.
                        DrawTextbox(spriteBatch, BUY_WINDOW_X, BUY_WINDOW_Y, BUY_WINDOW_WIDTH, BUY_WINDOW_HEIGHT, 0.75f);
                        Text.DrawText(spriteBatch, "How much debt will you pay? $" + this.quantity.ToString(), BUY_WINDOW_X, BUY_WINDOW_Y, 0);
                    }
                }
                else
                {
                    // The paid-off message uses a window 9 rows tall instead of the 21 used for
                    // the main menu.
                    DrawTextbox(spriteBatch, MAIN_WINDOW_X, MAIN_WINDOW_Y,
                        MAIN_WINDOW_WIDTH, 9, 0.75f);

                    Text.DrawText(spriteBatch, "Your debt has been paid off! The farm", MAIN_WINDOW_X, MAIN_WINDOW_Y, 0);
                    Text.DrawText(spriteBatch, "is yours forever now, but you may", MAIN_WINDOW_X, MAIN_WINDOW_Y, 1);
                    Text.DrawText(spriteBatch, "continue playing if you want.", MAIN_WINDOW_X, MAIN_WINDOW_Y, 2);
                }
            }
            else
            {
                int width, height;

                if (World.GetDashboard().GetDebt() > 0)
                {
                    // Size scales with transitionTime / 200: it grows while opening and shrinks
                    // while closing. At 100 ms into opening, width is 22 and height is 10, and the
                    // box is placed at (224, 172).
                    if (this.transitionState == TRANSITION_IN)
                    {
                        width = (int)(MAIN_WINDOW_WIDTH * this.transitionTime / TRANSITION_LENGTH);
                        height = (int)(MAIN_WINDOW_HEIGHT * this.transitionTime / TRANSITION_LENGTH);
                    }
                    else
                    {
                        width = (int)(MAIN_WINDOW_WIDTH * (1f - this.transitionTime / TRANSITION_LENGTH));
                        height = (int)(MAIN_WINDOW_HEIGHT * (1f - this.transitionTime / TRANSITION_LENGTH));
                    }

                    // The box moves right and down by 4 for each unit it is short of full size, so
                    // it grows out of, and shrinks into, a point inside the full window.
                    DrawTextbox(spriteBatch, MAIN_WINDOW_X + (MAIN_WINDOW_WIDTH - width) * 4, MAIN_WINDOW_Y + (MAIN_WINDOW_HEIGHT - height) * 4, width, height, 0.75f);
                }
                else
                {
                    if (this.transitionState == TRANSITION_IN)
                    {
                        width = (int)(MAIN_WINDOW_WIDTH * this.transitionTime / TRANSITION_LENGTH);
                        height = (int)(9 * this.transitionTime / TRANSITION_LENGTH);
                    }
                    else
                    {
                        width = (int)(MAIN_WINDOW_WIDTH * (1f - this.transitionTime / TRANSITION_LENGTH));
                        height = (int)(9 * (1f - this.transitionTime / TRANSITION_LENGTH));
                    }

                    // The extra -12 rows make the offset 0 when height reaches 9, so the finished
                    // box lines up with the paid-off window at MAIN_WINDOW_Y.
                    DrawTextbox(spriteBatch, MAIN_WINDOW_X + (MAIN_WINDOW_WIDTH - width) * 4, MAIN_WINDOW_Y + (MAIN_WINDOW_HEIGHT - height - 12) * 4, width, height, 0.75f);
                }
            }
        }

        /// <summary>
        /// Turns false only after a closing transition finishes.
        /// </summary>
        public override bool IsActive()
        {
            return this.active;
        }
    }
}
