/*
 * Shows the crop-selling menu as a widget that grows in, takes cursor input and shrinks out. The
 * constructor starts the grow-in and puts the cursor on local sale when there is no vehicle, and
 * Up cannot move above that row without one. Update advances the transition and reads input only
 * while idle. Cancel or Exit starts the shrink, after which active goes false, Draw stops drawing
 * and IsActive reports it. Local sale cashes in at once and leaves the menu open. Hauling to
 * market fades out the farmer, sets a multiplier of 4 with the carriage, and closes the menu.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Deadweed.Gameplay;

namespace Deadweed.Menu {
    public class Market : Widget {

        /// <summary>
        /// Window origin in pixels; widths and heights are in DrawTextbox units. During transitions
        /// the origin shifts 4 pixels per missing unit.
        /// </summary>
        private const int MAIN_WINDOW_X = 132;
        private const int MAIN_WINDOW_Y = 128;
        private const int MAIN_WINDOW_WIDTH = 45;
        private const int MAIN_WINDOW_HEIGHT = 15;

        /// <summary>
        /// Crop panel placement used when there is no vehicle; with a vehicle the panel is drawn at
        /// y 280 instead.
        /// </summary>
        public const int BUY_WINDOW_X = 132;
        public const int BUY_WINDOW_Y = 256;
        public const int BUY_WINDOW_WIDTH = 45;
        public const int BUY_WINDOW_HEIGHT = 12;

        private const int NO_TRANSITION = 0;
        private const int TRANSITION_IN = 1;
        private const int TRANSITION_OUT = 2;
        /// <summary>
        /// Milliseconds for both the grow-in and the shrink-out.
        /// </summary>
        private const float TRANSITION_LENGTH = 200.0F;

        private const int INCREMENT_DELAY = 800;

        /// <summary>
        /// Row values: 0 hauls to market, 1 sells locally, 2 exits. NO_SELECTION marks
        /// chosenSelection as empty.
        /// </summary>
        private const int NO_SELECTION = -1;
        private const int MARKET_SELECTION = 0;
        private const int LOCAL_SELECTION = 1;
        private const int EXIT_SELECTION = 2;

        public const int COTTON_COST = 45;
        public const int CORN_COST = 30;
        public const int ROSE_COST = 20;
        public const int FLOWER_COST = 2;

        private int transitionState;
        private float transitionTime;
        private int selection;
        /// <summary>
        /// While it holds anything other than NO_SELECTION, Update ignores input and Draw hides the
        /// pointer.
        /// </summary>
        private int chosenSelection;
        /// <summary>
        /// Goes false once the shrink-out finishes; Draw then draws nothing.
        /// </summary>
        private bool active;

        public Market() {
            transitionTime = 0.0F;
            transitionState = TRANSITION_IN;
            chosenSelection = NO_SELECTION;
            if (World.GetVehicle() == World.NO_VEHICLE) {
                selection = LOCAL_SELECTION;
            }
            else {
                selection = MARKET_SELECTION;
            }
            active = true;

            World.GetDashboard().BumpMoney();
        }

        public override void Update(GameTime gameTime) {

            base.Update(gameTime);

            // Update transition if any.
            if (transitionState != NO_TRANSITION) {
                // Time accumulates until it passes 200 ms. Finishing TRANSITION_OUT deactivates
                // the menu, while finishing TRANSITION_IN only enables input, which is ignored
                // throughout any transition.
                transitionTime += gameTime.ElapsedGameTime.Milliseconds;
                if (transitionTime > TRANSITION_LENGTH) {
                    if (transitionState == TRANSITION_OUT) {
                        active = false;
                    }
                    transitionTime = 0.0F;
                    transitionState = NO_TRANSITION;
                }
            }
            // Process input.
            else {

                if (chosenSelection != NO_SELECTION) {
                    return;
                }

                if (Main.Control.GetPressed() == Main.Control.CANCEL_KEY) {
                    Main.Sound.PlaySound(Main.Sound.CANCEL_SOUND);
                    transitionState = TRANSITION_OUT;
                    return;
                }
                else if (Main.Control.GetPressed() == Main.Control.ACTION_KEY || Main.Control.GetPressed() == Main.Control.USE_KEY) {
                    switch (selection) {
                        case MARKET_SELECTION:
                            // Both sale options require at least one of the four crops; a total of
                            // zero plays the error sound and changes nothing.
                            if (World.GetDashboard().GetItemQuantity(Dashboard.COTTON_ITEM) +
                                World.GetDashboard().GetItemQuantity(Dashboard.CORN_ITEM) +
                                World.GetDashboard().GetItemQuantity(Dashboard.ROSE_ITEM) +
                                World.GetDashboard().GetItemQuantity(Dashboard.FLOWER_ITEM) > 0) {
                                    Main.Sound.PlaySound(Main.Sound.DECISION_SOUND);
                                    World.GetFarmer().FadeOut();
                                    // The multiplier is set only for the carriage, and hauling
                                    // closes the menu through the same shrink-out as Exit.
                                    if (World.GetVehicle() == World.CARRIAGE_VEHICLE) {
                                        World.SetMultiplier(4);
                                    }
                                    transitionState = TRANSITION_OUT;
                            }
                            else {
                                Main.Sound.PlaySound(Main.Sound.ERROR_SOUND);
                            }
                            break;
                        case LOCAL_SELECTION:
                            if (World.GetDashboard().GetItemQuantity(Dashboard.COTTON_ITEM) +
                                World.GetDashboard().GetItemQuantity(Dashboard.CORN_ITEM) +
                                World.GetDashboard().GetItemQuantity(Dashboard.ROSE_ITEM) +
                                World.GetDashboard().GetItemQuantity(Dashboard.FLOWER_ITEM) > 0) {
                                    Main.Sound.PlaySound(Main.Sound.CASH_SOUND);
                                    // Local sale keeps the menu open, so the player exits
                                    // separately afterwards.
                                    World.GetDashboard().CashIn(true);
                            }
                            else {
                                Main.Sound.PlaySound(Main.Sound.ERROR_SOUND);
                            }
                            break;
                        case EXIT_SELECTION:
                            Main.Sound.PlaySound(Main.Sound.CANCEL_SOUND);
                            transitionState = TRANSITION_OUT;
                            break;
                    }
                }
                else if (Main.Control.GetPressed() == Main.Control.UP_KEY && ((selection > 0 && World.GetVehicle() > World.NO_VEHICLE) || (selection > 1))) {
                    Main.Sound.PlaySound(Main.Sound.CURSOR_SOUND);
                    selection--;
                }
                else if (Main.Control.GetPressed() == Main.Control.DOWN_KEY && selection < EXIT_SELECTION) {
                    Main.Sound.PlaySound(Main.Sound.CURSOR_SOUND);
                    selection++;
                }

            }

        }

        public override void Draw(SpriteBatch spriteBatch) {

            // No longer active - Do not bother drawing anything.
            if (!active) {
                return;
            }

            // Draw main window.
            int width, height;
            // During a transition only an empty box scaled by the elapsed fraction is drawn, then
            // Draw returns. Example: 100 ms into grow-in, the width is 22 and x is 132 + 23 × 4 =
            // 224. Without a vehicle the height scales from BUY_WINDOW_HEIGHT, matching the
            // shorter sack window.
            if (World.GetVehicle() == World.NO_VEHICLE) {
                if (transitionState != NO_TRANSITION) {
                    if (transitionState == TRANSITION_IN) {
                        width = (int)(MAIN_WINDOW_WIDTH * transitionTime / TRANSITION_LENGTH);
                        height = (int)(BUY_WINDOW_HEIGHT * transitionTime / TRANSITION_LENGTH);
                    }
                    else {
                        width = (int)(MAIN_WINDOW_WIDTH * (1.0F - (transitionTime / TRANSITION_LENGTH)));
                        height = (int)(BUY_WINDOW_HEIGHT * (1.0F - (transitionTime / TRANSITION_LENGTH)));
                    }
                    DrawTextbox(spriteBatch, MAIN_WINDOW_X + (MAIN_WINDOW_WIDTH - width) * 4, MAIN_WINDOW_Y + (BUY_WINDOW_HEIGHT - height) * 4, width, height, 0.75F);
                    return;
                }
            }
            else {
                if (transitionState != NO_TRANSITION) {
                    if (transitionState == TRANSITION_IN) {
                        width = (int)(MAIN_WINDOW_WIDTH * transitionTime / TRANSITION_LENGTH);
                        height = (int)(MAIN_WINDOW_HEIGHT * transitionTime / TRANSITION_LENGTH);
                    }
                    else {
                        width = (int)(MAIN_WINDOW_WIDTH * (1.0F - (transitionTime / TRANSITION_LENGTH)));
                        height = (int)(MAIN_WINDOW_HEIGHT * (1.0F - (transitionTime / TRANSITION_LENGTH)));
                    }
                    DrawTextbox(spriteBatch, MAIN_WINDOW_X + (MAIN_WINDOW_WIDTH - width) * 4, MAIN_WINDOW_Y + (MAIN_WINDOW_HEIGHT - height) * 4, width, height, 0.75F);
                    return;
                }
            }

            // Vehicle ids 0, 1 and 2 choose the layout, and the pointer's y steps 24 per
            // selection. Sack selection 1 lands at 128 + 4 + 24 + 24 = 180, the same as horse or
            // truck selection 0 at 128 + 4 + 48, which is the text row 2 used for each layout's
            // first option.
            int vehicle = World.GetVehicle();
            switch (vehicle) {
                case 0: // Sack
                    DrawTextbox(spriteBatch, MAIN_WINDOW_X, MAIN_WINDOW_Y, MAIN_WINDOW_WIDTH, BUY_WINDOW_HEIGHT, 0.75F);
                    Main.Text.DrawCenteredText(spriteBatch, "-Sack Full of Crops-", MAIN_WINDOW_X, 500, MAIN_WINDOW_Y, 0);
                    Main.Text.DrawText(spriteBatch, "Sell crops locally now ($" + World.GetDashboard().GetCash(true).ToString() + ")", MAIN_WINDOW_X, MAIN_WINDOW_Y, 2);
                    Main.Text.DrawText(spriteBatch, "Exit", MAIN_WINDOW_X, MAIN_WINDOW_Y, 3);
                    if (chosenSelection == NO_SELECTION) {
                        DrawPointer(spriteBatch, MAIN_WINDOW_X + 4, MAIN_WINDOW_Y + 4 + selection * 24 + 24);
                    }
                    break;
                case 1: // Horse
                    DrawTextbox(spriteBatch, MAIN_WINDOW_X, MAIN_WINDOW_Y, MAIN_WINDOW_WIDTH, MAIN_WINDOW_HEIGHT, 0.75F);
                    Main.Text.DrawCenteredText(spriteBatch, "-Horse & Carriage-", MAIN_WINDOW_X, 500, MAIN_WINDOW_Y, 0);
                    Main.Text.DrawText(spriteBatch, "Haul crops to market ($" + World.GetDashboard().GetCash(false).ToString() + ")", MAIN_WINDOW_X, MAIN_WINDOW_Y, 2);
                    Main.Text.DrawText(spriteBatch, "Sell crops locally now ($" + World.GetDashboard().GetCash(true).ToString() + ")", MAIN_WINDOW_X, MAIN_WINDOW_Y, 3);
                    Main.Text.DrawText(spriteBatch, "Exit", MAIN_WINDOW_X, MAIN_WINDOW_Y, 4);
                    if (chosenSelection == NO_SELECTION) {
                        DrawPointer(spriteBatch, MAIN_WINDOW_X + 4, MAIN_WINDOW_Y + 4 + selection * 24 + 48);
                    }
                    break;
                case 2: // Truck
                    DrawTextbox(spriteBatch, MAIN_WINDOW_X, MAIN_WINDOW_Y, MAIN_WINDOW_WIDTH, MAIN_WINDOW_HEIGHT, 0.75F);
                    Main.Text.DrawCenteredText(spriteBatch, "-Diesel Truck-", MAIN_WINDOW_X, 500, MAIN_WINDOW_Y, 0);
                    Main.Text.DrawText(spriteBatch, "Haul crops to market ($" + World.GetDashboard().GetCash(false).ToString() + ")", MAIN_WINDOW_X, MAIN_WINDOW_Y, 2);
                    Main.Text.DrawText(spriteBatch, "Sell crops locally now ($" + World.GetDashboard().GetCash(true).ToString() + ")", MAIN_WINDOW_X, MAIN_WINDOW_Y, 3);
                    Main.Text.DrawText(spriteBatch, "Exit", MAIN_WINDOW_X, MAIN_WINDOW_Y, 4);
                    if (chosenSelection == NO_SELECTION) {
                        DrawPointer(spriteBatch, MAIN_WINDOW_X + 4, MAIN_WINDOW_Y + 4 + selection * 24 + 48);
                    }
                    break;
            }

            // The crop panel uses the same true or false flag as GetCash in that row's price: true
            // for local, false for market. Nothing is drawn below the menu while Exit is selected.
            if (selection == LOCAL_SELECTION) {
                if (World.GetVehicle() > World.NO_VEHICLE) {
                    DrawTextbox(spriteBatch, MAIN_WINDOW_X, 280, MAIN_WINDOW_WIDTH, BUY_WINDOW_HEIGHT, 0.75F);
                }
                else {
                    DrawTextbox(spriteBatch, BUY_WINDOW_X, BUY_WINDOW_Y, BUY_WINDOW_WIDTH, BUY_WINDOW_HEIGHT, 0.75F);
                }
                World.GetDashboard().DrawCrops(spriteBatch, (World.GetVehicle() > World.NO_VEHICLE), true);
            }
            else if (selection == MARKET_SELECTION) {
                if (World.GetVehicle() > World.NO_VEHICLE) {
                    DrawTextbox(spriteBatch, MAIN_WINDOW_X, 280, MAIN_WINDOW_WIDTH, BUY_WINDOW_HEIGHT, 0.75F);
                }
                else {
                    DrawTextbox(spriteBatch, BUY_WINDOW_X, BUY_WINDOW_Y, BUY_WINDOW_WIDTH, BUY_WINDOW_HEIGHT, 0.75F);
                }
                World.GetDashboard().DrawCrops(spriteBatch, (World.GetVehicle() > World.NO_VEHICLE), false);
            }

        }

        public override bool IsActive() {
            return active;
        }

    }
}
