/*
 * Runs a dialog in which the player gives wildflowers or roses to raise the affection value kept
 * by World. Once that value is 99 the player can propose with a wedding ring, and when married the
 * player is offered healing instead. Update works as a state machine checked in a fixed order: an
 * open or close transition takes all input first, then an open quantity picker, then the main
 * menu, whose options depend on the married flag and the current affection. Draw reads the same
 * fields to size the animated box and pick the text, and selection doubles as the text row the
 * pointer sits on. The widget reports active until its closing transition ends.
 */
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Deadweed.Gameplay;

namespace Deadweed.Menu
{
    public class Romance : Widget
    {
        /// <summary>
        /// Position and size handed straight to DrawTextbox for the main box; the unmarried screens
        /// mostly use a height of 15 instead of 12.
        /// </summary>
        private const int MAIN_WINDOW_X = 132;
        private const int MAIN_WINDOW_Y = 160;
        private const int MAIN_WINDOW_WIDTH = 45;
        private const int MAIN_WINDOW_HEIGHT = 12;

        /// <summary>
        /// Smaller box drawn over the main one while a gift quantity is being picked.
        /// </summary>
        private const int BUY_WINDOW_X = 204;
        private const int BUY_WINDOW_Y = 320;
        private const int BUY_WINDOW_WIDTH = 27;
        private const int BUY_WINDOW_HEIGHT = 3;

        /// <summary>
        /// Values of transitionState; input is read only while it is NO_TRANSITION.
        /// </summary>
        private const int NO_TRANSITION = 0;
        private const int TRANSITION_IN = 1;
        private const int TRANSITION_OUT = 2;
        /// <summary>
        /// Milliseconds that an opening or closing animation lasts.
        /// </summary>
        private const float TRANSITION_LENGTH = 200;

        /// <summary>
        /// Each option value equals the text row its option is drawn on, so the pointer Y is
        /// MAIN_WINDOW_Y + 4 + 24 * selection; SELECTION1 gives 160 + 4 + 48 = 212.
        /// </summary>
        private const int NO_SELECTION = -1;
        private const int SELECTION1 = 2;
        private const int SELECTION2 = 3;
        private const int SELECTION3 = 4;

        private const int INCREMENT_DELAY = 800;             // milliseconds, decreases as it is held

        private int transitionState;                         // none, open, or close
        private float transitionTime;                        // proceeds from zero to TRANSITION

        /// <summary>
        /// Counts down while a direction is held in the quantity picker and is refilled only when
        /// no direction is held.
        /// </summary>
        private int incrementDelay;

        /// <summary>
        /// Cursor position on the main menu, always one of the SELECTION values.
        /// </summary>
        private int selection;
        /// <summary>
        /// 0 while picking wildflowers, 1 while picking roses.
        /// </summary>
        private int chosenSelection;                         // set to a selection when showing how many box
        private int quantity;                                // number selected when choosing to give something
        /// <summary>
        /// Chooses the healing menu over the gift menu in both Update and Draw, and is assigned
        /// only here in the constructor.
        /// </summary>
        private bool alreadyMarried;

        /// <summary>
        /// Affection when the dialog opened; it picks the greeting until something is given.
        /// </summary>
        private int initialAffectionLevel;
        /// <summary>
        /// Once true, Draw picks its text from the live affection instead of the opening greeting.
        /// </summary>
        private bool gaveSomething;

        /// <summary>
        /// Cleared when the closing transition finishes; IsActive reports it.
        /// </summary>
        private bool active;

        /// <summary>
        /// Has the player give gifts to, propose to, or be healed by their sweetheart
        /// </summary>
        public Romance(bool married)
        {
            transitionTime = 0;
            transitionState = TRANSITION_IN;
            incrementDelay = INCREMENT_DELAY;

            // At 99 the menu draws only Propose and Exit, on rows 3 and 4, so the cursor starts on
            // Propose.
            if (World.GetAffection() == 99)
                selection = SELECTION2;
            else
                selection = SELECTION1;
            chosenSelection = NO_SELECTION;
            active = true;
            alreadyMarried = married;

            initialAffectionLevel = World.GetAffection();
            // At 99, marking a gift as already given lets Draw show the proposal screen from the
            // live affection right away.
            if (World.GetAffection() == 99)
                gaveSomething = true;
            else
                gaveSomething = false;

            // Married, the dialog offers healing, so it shows the hearts as the clinic does.
            if (World.GetAffection() == 100)
                World.GetDashboard().BumpLife();
        }

        /// <summary>
        /// Updates the widget as appropriate
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // The base widget is updated before this dialog's own state.
            base.Update(gameTime);
            if (transitionState != NO_TRANSITION)
            {
                // Input is ignored until the animation ends. After 200 ms a closing dialog goes
                // inactive, while an opening one plays its voice sound and starts taking input.
                transitionTime += gameTime.ElapsedGameTime.Milliseconds;
                if (transitionTime > TRANSITION_LENGTH)
                {
                    if (transitionState == TRANSITION_OUT)
                        active = false;
                    else
                        Main.Sound.PlaySound(Main.Sound.VOICE4_SOUND);
                    transitionTime = 0;
                    transitionState = NO_TRANSITION;
                }
            }
            else if (chosenSelection != NO_SELECTION)
            {
                // Cancel leaves the picker without giving anything; quantity is reset to 1
                // whenever a picker opens again.
                if (Main.Control.GetPressed() == Main.Control.CANCEL_KEY)
                {
                    Main.Sound.PlaySound(Main.Sound.CANCEL_SOUND);
                    chosenSelection = NO_SELECTION;
                }
                else if (Main.Control.GetPressed() == Main.Control.ACTION_KEY || Main.Control.GetPressed() == Main.Control.USE_KEY)
                {
                    // Quantity is zero only when the clamp below capped it at an item count of
                    // zero, so confirming then plays the error sound and gives nothing.
                    if (quantity == 0)
                        Main.Sound.PlaySound(Main.Sound.ERROR_SOUND);
                    else
                    {
                        switch(chosenSelection)
                        {
                            // Each wildflower adds one affection and each rose adds two, so giving
                            // 5 roses adds 10.
                            case 0:
                                Main.Sound.PlaySound(Main.Sound.DECISION_SOUND);
                                World.GetDashboard().AddInventory(Dashboard.FLOWER_ITEM, -quantity);
                                World.AddAffection(quantity);
                                gaveSomething = true;
                            break;
                        
                            case 1:
                                Main.Sound.PlaySound(Main.Sound.DECISION_SOUND);
                                World.GetDashboard().AddInventory(Dashboard.ROSE_ITEM, -quantity);
                                World.AddAffection(quantity*2);
                                gaveSomething = true;
                            break;
                        }
                        // Below 99 the cursor returns to the option just used (SELECTION1 + 0 or +
                        // 1). Otherwise it moves to SELECTION2, the row where Propose is drawn at
                        // 99.
                        if (World.GetAffection() < 99)
                            selection = SELECTION1+chosenSelection;
                        else
                            selection = SELECTION2;
                        chosenSelection = NO_SELECTION;
                    }
                }
                else
                {
                    // A fresh press changes quantity once, by 1 for left or right and by 10 for up
                    // or down. The IsHeld branches below run only on frames without a press.
                    if (Main.Control.GetPressed() == Main.Control.RIGHT_KEY)
                    {
                        Main.Sound.PlaySound(Main.Sound.CURSOR_SOUND);
                        quantity++;
                    }
                    else if (Main.Control.GetPressed() == Main.Control.LEFT_KEY)
                    {
                        Main.Sound.PlaySound(Main.Sound.CURSOR_SOUND);
                        quantity--;
                    }
                    else if (Main.Control.GetPressed() == Main.Control.UP_KEY)
                    {
                        Main.Sound.PlaySound(Main.Sound.CURSOR_SOUND);
                        quantity += 10;
                    }
                    else if (Main.Control.GetPressed() == Main.Control.DOWN_KEY)
                    {
                        Main.Sound.PlaySound(Main.Sound.CURSOR_SOUND);
                        quantity -= 10;
                    }
                    else if (Main.Control.IsHeld(Main.Control.RIGHT_KEY))
                    {
                        // Once a held key has counted the delay down to zero, the delay is not
                        // refilled, so quantity then changes on every frame until all direction
                        // keys are released.
                        incrementDelay -= gameTime.ElapsedGameTime.Milliseconds;
                        if (incrementDelay <= 0)
                        {
                            quantity++;
                        }
                    }
                    else if (Main.Control.IsHeld(Main.Control.LEFT_KEY))
                    {
                        incrementDelay -= gameTime.ElapsedGameTime.Milliseconds;
                        if (incrementDelay <= 0)
                        {
                            quantity--;
                        }
                    }
                    else if (Main.Control.IsHeld(Main.Control.UP_KEY))
                    {
                        incrementDelay -= gameTime.ElapsedGameTime.Milliseconds;
                        if (incrementDelay <= 0)
                        {
                            quantity += 10;
                        }
                    }
                    else if (Main.Control.IsHeld(Main.Control.DOWN_KEY))
                    {
                        incrementDelay -= gameTime.ElapsedGameTime.Milliseconds;
                        if (incrementDelay <= 0)
                        {
                            quantity -= 10;
                        }
                    }
                    else
                    {
                        // Releasing every direction refills the delay, so the next hold waits the
                        // full 800 ms again.
                        incrementDelay = INCREMENT_DELAY;
                    }

                    // Runs after every change, so overshoots fold back. With 3 flowers, 3 + 10 =
                    // 13 is cut to 3, and 1 - 10 is raised to 1.
                    if (quantity < 1)
                        quantity = 1;
                    if (chosenSelection == 0 && quantity > World.GetDashboard().GetItemQuantity(Dashboard.FLOWER_ITEM))
                        quantity = World.GetDashboard().GetItemQuantity(Dashboard.FLOWER_ITEM);
                    if (chosenSelection == 1 && quantity > World.GetDashboard().GetItemQuantity(Dashboard.ROSE_ITEM))
                        quantity = World.GetDashboard().GetItemQuantity(Dashboard.ROSE_ITEM);
                }
            }
            else
            {
                // Married menu: SELECTION1 heals and SELECTION2 exits.
                if (alreadyMarried)
                {
                    if (Main.Control.GetPressed() == Main.Control.CANCEL_KEY)
                    {
                        Main.Sound.PlaySound(Main.Sound.CANCEL_SOUND);
                        transitionState = TRANSITION_OUT;
                    }
                    else if (Main.Control.GetPressed() == Main.Control.ACTION_KEY || Main.Control.GetPressed() == Main.Control.USE_KEY)
                    {
                        switch (selection)
                        {
                            case SELECTION1:
                                // Healing is refused with the error sound unless health is below
                                // 3; otherwise 2 is added and the dialog closes.
                                if (World.GetDashboard().GetHealth() < 3)
                                {
                                    Main.Sound.PlaySound(Main.Sound.DECISION_SOUND);
                                    World.GetDashboard().AddHealth(2);
                                    transitionState = TRANSITION_OUT;
                                }
                                else
                                    Main.Sound.PlaySound(Main.Sound.ERROR_SOUND);
                                break;

                            case SELECTION2:
                                Main.Sound.PlaySound(Main.Sound.CANCEL_SOUND);
                                transitionState = TRANSITION_OUT;
                                break;
                        }
                    }
                    else if (Main.Control.GetPressed() == Main.Control.UP_KEY && selection > SELECTION1)
                    {
                        Main.Sound.PlaySound(Main.Sound.CURSOR_SOUND);
                        selection--;
                    }
                    else if (Main.Control.GetPressed() == Main.Control.DOWN_KEY && selection < SELECTION2)
                    {
                        Main.Sound.PlaySound(Main.Sound.CURSOR_SOUND);
                        selection++;
                    }
                }
                else
                {
                    if (Main.Control.GetPressed() == Main.Control.CANCEL_KEY)
                    {
                        Main.Sound.PlaySound(Main.Sound.CANCEL_SOUND);
                        transitionState = TRANSITION_OUT;
                    }
                    else if (Main.Control.GetPressed() == Main.Control.ACTION_KEY || Main.Control.GetPressed() == Main.Control.USE_KEY)
                    {
                        switch(selection)
                        {
                            case SELECTION1:
                                // The picker opens only with at least one flower, so its quantity
                                // of 1 is valid from the start.
                                if (World.GetDashboard().GetItemQuantity(Dashboard.FLOWER_ITEM) > 0)
                                {
                                    Main.Sound.PlaySound(Main.Sound.DECISION_SOUND);
                                    chosenSelection = 0;
                                    quantity = 1;
                                }
                                else
                                    Main.Sound.PlaySound(Main.Sound.ERROR_SOUND);
                                break;

                            case SELECTION2:
                                // The middle option means Exit once affection is 100, Propose at
                                // 99, and give roses below that.
                                if (World.GetAffection() == 100)
                                {
                                    Main.Sound.PlaySound(Main.Sound.CANCEL_SOUND);
                                    transitionState = TRANSITION_OUT;
                                }
                                else if (World.GetAffection() == 99)
                                {
                                    if (World.GetDashboard().GetItemQuantity(Dashboard.RING_ITEM) > 0)
                                    {
                                        Main.Sound.PlaySound(Main.Sound.DECISION_SOUND);
                                        World.GetDashboard().AddInventory(Dashboard.RING_ITEM, -1);
                                        // Consumes one ring and sets affection to 100. Selection 3
                                        // equals SELECTION2, the row where the accepted screen
                                        // draws Exit, and gaveSomething makes Draw show that
                                        // screen.
                                        World.SetAffection(100);
                                        selection = 3;
                                        chosenSelection = NO_SELECTION;
                                        gaveSomething = true;
                                    }
                                    else
                                        Main.Sound.PlaySound(Main.Sound.ERROR_SOUND);
                                }
                                else
                                {
                                    if (World.GetDashboard().GetItemQuantity(Dashboard.ROSE_ITEM) > 0)
                                    {
                                        Main.Sound.PlaySound(Main.Sound.DECISION_SOUND);
                                        chosenSelection = 1;
                                        quantity = 1;
                                    }
                                    else
                                        Main.Sound.PlaySound(Main.Sound.ERROR_SOUND);
                                }
                                break;

                            case SELECTION3:
                                Main.Sound.PlaySound(Main.Sound.CANCEL_SOUND);
                                transitionState = TRANSITION_OUT;
                                break;
                        }
                    }
                    else if (World.GetAffection() == 99 && Main.Control.GetPressed() == Main.Control.UP_KEY && selection > SELECTION2)
                    {
                        Main.Sound.PlaySound(Main.Sound.CURSOR_SOUND);
                        selection--;
                    }
                    else if (World.GetAffection() == 99 && Main.Control.GetPressed() == Main.Control.DOWN_KEY && selection < SELECTION3)
                    {
                        Main.Sound.PlaySound(Main.Sound.CURSOR_SOUND);
                        selection++;
                    }
                    else if (World.GetAffection() < 99 && Main.Control.GetPressed() == Main.Control.UP_KEY && selection > SELECTION1)
                    {
                        Main.Sound.PlaySound(Main.Sound.CURSOR_SOUND);
                        selection--;
                    }
                    else if (World.GetAffection() < 99 && Main.Control.GetPressed() == Main.Control.DOWN_KEY && selection < SELECTION3)
                    {
                        Main.Sound.PlaySound(Main.Sound.CURSOR_SOUND);
                        selection++;
                    }
                }
            }
        }

        /// <summary>
        /// Draws the widget as appropriate
        /// </summary> 
        public override void Draw(SpriteBatch spriteBatch)
        {
            if (!active)                                // shouldn't be reachable, but for safety
                return;
            if (transitionState != NO_TRANSITION)
            {
                int mainWidth;
                int mainHeight;
                // The animated box is 12 units tall once affection is 100 and 15 otherwise,
                // matching the box drawn once the animation ends.
                if (World.GetAffection() == 100)
                {
                    if (transitionState == TRANSITION_IN)
                    {
                        // Grows linearly with time: at 100 of 200 ms the box is (int)22.5 = 22
                        // wide and 6 tall.
                        mainWidth = (int)((MAIN_WINDOW_WIDTH * transitionTime) / TRANSITION_LENGTH);
                        mainHeight = (int)((MAIN_WINDOW_HEIGHT * transitionTime) / TRANSITION_LENGTH);
                    }
                    else
                    {
                        // Shrinks linearly: at 50 ms the width is (int)(45 * 0.75) = 33.
                        mainWidth = (int)(MAIN_WINDOW_WIDTH * (1 - (transitionTime / TRANSITION_LENGTH)));
                        mainHeight = (int)(MAIN_WINDOW_HEIGHT * (1 - (transitionTime / TRANSITION_LENGTH)));
                    }
                    // Moves the origin right and down by four per unit the box is short of full
                    // size; at width 22, X is 132 + 23 * 4 = 224.
                    DrawTextbox(spriteBatch, MAIN_WINDOW_X + ((MAIN_WINDOW_WIDTH - mainWidth) * 4), MAIN_WINDOW_Y + ((MAIN_WINDOW_HEIGHT - mainHeight) * 4), mainWidth, mainHeight, 0.75f);
                }
                else
                {
                    if (transitionState == TRANSITION_IN)
                    {
                        mainWidth = (int)((MAIN_WINDOW_WIDTH * transitionTime) / TRANSITION_LENGTH);
                        mainHeight = (int)((15 * transitionTime) / TRANSITION_LENGTH);
                    }
                    else
                    {
                        mainWidth = (int)(MAIN_WINDOW_WIDTH * (1 - (transitionTime / TRANSITION_LENGTH)));
                        mainHeight = (int)(15 * (1 - (transitionTime / TRANSITION_LENGTH)));
                    }
                    // HEIGHT + 3 equals the 15-unit height used here, so the vertical shift
                    // reaches zero as the box reaches full height.
                    DrawTextbox(spriteBatch, MAIN_WINDOW_X + ((MAIN_WINDOW_WIDTH - mainWidth) * 4), MAIN_WINDOW_Y + ((MAIN_WINDOW_HEIGHT + 3 - mainHeight) * 4), mainWidth, mainHeight, 0.75f);
                }
            }
            else
            {
                if (alreadyMarried)
                {
                    DrawTextbox(spriteBatch, MAIN_WINDOW_X, MAIN_WINDOW_Y, MAIN_WINDOW_WIDTH, MAIN_WINDOW_HEIGHT, 0.75f);
                    Main.Text.DrawText(spriteBatch, "Hello sweetie! May I tend your wounds?", MAIN_WINDOW_X, MAIN_WINDOW_Y, 0);
                    Main.Text.DrawText(spriteBatch, "Restore all hearts", MAIN_WINDOW_X, MAIN_WINDOW_Y, 2);
                    Main.Text.DrawText(spriteBatch, "Exit", MAIN_WINDOW_X, MAIN_WINDOW_Y, 3);
                    // The married options sit on rows 2 and 3, matching SELECTION1 and SELECTION2.
                    DrawPointer(spriteBatch, MAIN_WINDOW_X + 4, MAIN_WINDOW_Y + 4 + 24 * selection);
                }
                else
                {
                    // After a gift the text follows the live affection, so crossing 99 during this
                    // dialog switches straight to the proposal screen.
                    if (gaveSomething)
                    {
                        if (World.GetAffection() < 99)
                        {
                            DrawTextbox(spriteBatch, MAIN_WINDOW_X, MAIN_WINDOW_Y, MAIN_WINDOW_WIDTH, 15, 0.75f);
                            Main.Text.DrawText(spriteBatch, "That's so sweet of you!", MAIN_WINDOW_X, MAIN_WINDOW_Y, 0);
                            Main.Text.DrawText(spriteBatch, "Give wildflowers (you have " + World.GetDashboard().GetItemQuantity(Dashboard.FLOWER_ITEM).ToString() + ")", MAIN_WINDOW_X, MAIN_WINDOW_Y, 2);
                            Main.Text.DrawText(spriteBatch, "Give roses (you have " + World.GetDashboard().GetItemQuantity(Dashboard.ROSE_ITEM).ToString() + ")", MAIN_WINDOW_X, MAIN_WINDOW_Y, 3);
                            Main.Text.DrawText(spriteBatch, "Exit", MAIN_WINDOW_X, MAIN_WINDOW_Y, 4);
                        }
                        else if (World.GetAffection() == 99)
                        {
                            DrawTextbox(spriteBatch, MAIN_WINDOW_X, MAIN_WINDOW_Y, MAIN_WINDOW_WIDTH, 15, 0.75f);
                            Main.Text.DrawText(spriteBatch, "I don't know how to say this, but...", MAIN_WINDOW_X, MAIN_WINDOW_Y, 0);
                            Main.Text.DrawText(spriteBatch, "oh nevermind.", MAIN_WINDOW_X, MAIN_WINDOW_Y, 1);
                            Main.Text.DrawText(spriteBatch, "Propose (you'll need a wedding ring)", MAIN_WINDOW_X, MAIN_WINDOW_Y, 3);
                            Main.Text.DrawText(spriteBatch, "Exit", MAIN_WINDOW_X, MAIN_WINDOW_Y, 4);
                        }
                        else
                        {
                            // Only affection above 99, which proposing sets, reaches this branch.
                            // Exit is drawn on row 3, where the proposal left the cursor.
                            DrawTextbox(spriteBatch, MAIN_WINDOW_X, MAIN_WINDOW_Y, MAIN_WINDOW_WIDTH, MAIN_WINDOW_HEIGHT, 0.75f);
                            Main.Text.DrawText(spriteBatch, "What a pretty ring! Of course I'll marry", MAIN_WINDOW_X, MAIN_WINDOW_Y, 0);
                            Main.Text.DrawText(spriteBatch, "you! See you back at the farm!", MAIN_WINDOW_X, MAIN_WINDOW_Y, 1);
                            Main.Text.DrawText(spriteBatch, "Exit", MAIN_WINDOW_X, MAIN_WINDOW_Y, 3);
                        }

                        // The quantity box appears only while a picker is open and is drawn on top
                        // of the main box.
                        if (chosenSelection != NO_SELECTION)
                        {
                            DrawTextbox(spriteBatch, BUY_WINDOW_X, BUY_WINDOW_Y, BUY_WINDOW_WIDTH, BUY_WINDOW_HEIGHT, 0.75f);
                            Main.Text.DrawText(spriteBatch, "How many? " + quantity, BUY_WINDOW_X, BUY_WINDOW_Y, 0);                        
                        }
                    }
                    else
                    {
                        DrawTextbox(spriteBatch, MAIN_WINDOW_X, MAIN_WINDOW_Y, MAIN_WINDOW_WIDTH, 15, 0.75f);
                        // The greeting tone steps at 33, 66 and 99 of the affection held when the
                        // dialog opened.
                        if (initialAffectionLevel < 33)
                        {
                            Main.Text.DrawText(spriteBatch, "Hi there, mysterious stranger.", MAIN_WINDOW_X, MAIN_WINDOW_Y, 0);
                            Main.Text.DrawText(spriteBatch, "Give wildflowers (you have " + World.GetDashboard().GetItemQuantity(Dashboard.FLOWER_ITEM).ToString() + ")", MAIN_WINDOW_X, MAIN_WINDOW_Y, 2);
                            Main.Text.DrawText(spriteBatch, "Give roses (you have " + World.GetDashboard().GetItemQuantity(Dashboard.ROSE_ITEM).ToString() + ")", MAIN_WINDOW_X, MAIN_WINDOW_Y, 3);
                            Main.Text.DrawText(spriteBatch, "Exit", MAIN_WINDOW_X, MAIN_WINDOW_Y, 4);
                        }
                        else if (initialAffectionLevel < 66)
                        {
                            Main.Text.DrawText(spriteBatch, "Oh, hello again. How's your day?", MAIN_WINDOW_X, MAIN_WINDOW_Y, 0);
                            Main.Text.DrawText(spriteBatch, "Give wildflowers (you have " + World.GetDashboard().GetItemQuantity(Dashboard.FLOWER_ITEM).ToString() + ")", MAIN_WINDOW_X, MAIN_WINDOW_Y, 2);
                            Main.Text.DrawText(spriteBatch, "Give roses (you have " + World.GetDashboard().GetItemQuantity(Dashboard.ROSE_ITEM).ToString() + ")", MAIN_WINDOW_X, MAIN_WINDOW_Y, 3);
                            Main.Text.DrawText(spriteBatch, "Exit", MAIN_WINDOW_X, MAIN_WINDOW_Y, 4);
                        }
                        else if (initialAffectionLevel < 99)
                        {
                            Main.Text.DrawText(spriteBatch, "Hey there handsome...", MAIN_WINDOW_X, MAIN_WINDOW_Y, 0);
                            Main.Text.DrawText(spriteBatch, "Give wildflowers (you have " + World.GetDashboard().GetItemQuantity(Dashboard.FLOWER_ITEM).ToString() + ")", MAIN_WINDOW_X, MAIN_WINDOW_Y, 2);
                            Main.Text.DrawText(spriteBatch, "Give roses (you have " + World.GetDashboard().GetItemQuantity(Dashboard.ROSE_ITEM).ToString() + ")", MAIN_WINDOW_X, MAIN_WINDOW_Y, 3);
                            Main.Text.DrawText(spriteBatch, "Exit", MAIN_WINDOW_X, MAIN_WINDOW_Y, 4);
                        }
                        else
                        {
                            Main.Text.DrawText(spriteBatch, "I don't know how to say this, but...", MAIN_WINDOW_X, MAIN_WINDOW_Y, 0);
                            Main.Text.DrawText(spriteBatch, "oh nevermind.", MAIN_WINDOW_X, MAIN_WINDOW_Y, 1);
                            Main.Text.DrawText(spriteBatch, "Propose (you'll need a wedding ring)", MAIN_WINDOW_X, MAIN_WINDOW_Y, 3);
                            Main.Text.DrawText(spriteBatch, "Exit", MAIN_WINDOW_X, MAIN_WINDOW_Y, 4);
                        }

                        if (chosenSelection != NO_SELECTION)
                        {
                            DrawTextbox(spriteBatch, BUY_WINDOW_X, BUY_WINDOW_Y, BUY_WINDOW_WIDTH, BUY_WINDOW_HEIGHT, 0.75f);
                            Main.Text.DrawText(spriteBatch, "How many? " + quantity, BUY_WINDOW_X, BUY_WINDOW_Y, 0);
                        }
                    }
                    
                    // The pointer is hidden while the quantity picker has the input.
                    if (chosenSelection == NO_SELECTION)
                    {
                        DrawPointer(spriteBatch, MAIN_WINDOW_X + 4, MAIN_WINDOW_Y + 4 + 24 * selection);
                    }
                }
            }
        }

        /// <summary>
        /// Returns if the object is active
        /// </summary>
        public override bool IsActive()
        {
            // Goes false only when the closing transition finishes in Update.
            return active;
        }
    }
}
