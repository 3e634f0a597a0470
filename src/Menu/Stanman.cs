/*
 * Runs a used-equipment shop where the player buys the next tier of plow, water or vehicle gear.
 * Each category's tier, 0 to 2, is read from World. Confirming on a row buys the next tier when
 * dashboard money covers its cost, which plays the cash sound, sets the new gear and subtracts the
 * cost; otherwise, or at tier 2, it plays the error sound. The window grows in over 200 ms, plays
 * a voice sound once open, and shrinks out after Cancel or Exit, which leaves active false.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Deadweed.Gameplay;
using Deadweed.Main;

namespace Deadweed.Menu
{
    public class Stanman : Widget
    {
        private const int MAIN_WINDOW_X = 132;
        private const int MAIN_WINDOW_Y = 128;
        private const int MAIN_WINDOW_WIDTH = 45;
        private const int MAIN_WINDOW_HEIGHT = 21;
        private const int NO_TRANSITION = 0;
        private const int TRANSITION_IN = 1;
        private const int TRANSITION_OUT = 2;
        private const float TRANSITION_LENGTH = 200;
        private const int NO_SELECTION = -1;
        /// <summary>
        /// These four values are also text rows in Draw: rows 0 and 1 hold the heading, row 2 is
        /// blank and rows 3 to 6 hold the options.
        /// </summary>
        private const int PLOW_SELECTION = 3;
        private const int WATER_SELECTION = 4;
        private const int VEHICLE_SELECTION = 5;
        private const int EXIT_SELECTION = 6;
        private const int HORSE_COST = 600;
        private const int TRACTOR_COST = 1400;
        private const int WELL_COST = 500;
        private const int TOWER_COST = 1500;
        private const int CARRIAGE_COST = 800;
        private const int TRUCK_COST = 1200;

        private int transitionState;
        private float transitionTime;
        /// <summary>
        /// Never assigned, so it stays zero and keys are read as soon as the grow-in ends.
        /// </summary>
        private float inputDelay;

        private int selection;
        private bool active;

        public Stanman()
        {
            transitionTime = 0;
            // Starts growing in at once, so no keys are read during the first 200 ms.
            transitionState = TRANSITION_IN;
            selection = PLOW_SELECTION;
            active = true;

            World.GetDashboard().FinishMoney();
            World.GetDashboard().BumpMoney();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // While a transition runs, no keys are read at all.
            if (transitionState != NO_TRANSITION)
            {
                transitionTime += gameTime.ElapsedGameTime.Milliseconds;
                if (transitionTime > TRANSITION_LENGTH)
                {
                    // Only the grow-in plays a voice sound when it finishes; the shrink-out marks
                    // the shop inactive instead.
                    if (transitionState == TRANSITION_OUT)
                        active = false;
                    else
                        Sound.PlaySound(Sound.VOICE1_SOUND + Dice.GetInt(0, 2));

                    transitionTime = 0;
                    transitionState = NO_TRANSITION;
                }
            }
            else
            {
                if (inputDelay > 0)
                {
                    inputDelay -= gameTime.ElapsedGameTime.Milliseconds;
                    return;
                }

                // GetPressed reports only the lowest-numbered new press, so Cancel is seen only
                // when no direction or Action press arrives on the same frame; the return skips
                // the rest of this frame.
                if (Control.GetPressed() == Control.CANCEL_KEY)
                {
                    Sound.PlaySound(Sound.CANCEL_SOUND);
                    transitionState = TRANSITION_OUT;
                    return;
                }

                // Use and Action both confirm the highlighted row; GetPressed only reads, so the
                // repeated calls agree within a frame.
                if (Control.GetPressed() == Control.USE_KEY || Control.GetPressed() == Control.ACTION_KEY)
                {
                    switch (selection)
                    {
                        case PLOW_SELECTION:
                            // The cases match the labels in Draw: 0 offers the horse, 1 the
                            // tractor and 2 is sold out; any other value does nothing.
                            switch (World.GetPlowGear())
                            {
                                case 0:
                                    // The check is inclusive, so with exactly 600 the horse is
                                    // bought and 0 money remains.
                                    if (World.GetDashboard().GetMoney() >= HORSE_COST)
                                    {
                                        Sound.PlaySound(Sound.CASH_SOUND);
                                        World.SetPlowGear(World.HORSE_PLOW_GEAR);
                                        // The cost is taken off by passing a negative amount to
                                        // AddMoney.
                                        World.GetDashboard().AddMoney(-HORSE_COST);
                                    }
                                    else
                                        Sound.PlaySound(Sound.ERROR_SOUND);
                                    break;
                                case 1:
                                    // Buying the tractor sets plow gear to
                                    // World.TRACTOR_PLOW_GEAR, which a Plow on the map checks in
                                    // its Update to switch to the tractor image.
                                    if (World.GetDashboard().GetMoney() >= TRACTOR_COST)
                                    {
                                        Sound.PlaySound(Sound.CASH_SOUND);
                                        World.SetPlowGear(World.TRACTOR_PLOW_GEAR);
                                        World.GetDashboard().AddMoney(-TRACTOR_COST);
                                    }
                                    else
                                        Sound.PlaySound(Sound.ERROR_SOUND);
                                    break;
                                case 2:
                                    // At the top tier, the row only plays the error sound.
                                    Sound.PlaySound(Sound.ERROR_SOUND);
                                    break;
                            }
                            break;
                        case WATER_SELECTION:
                            // Water follows the same tier pattern: tier 0 offers the well for 500,
                            // tier 1 the tower for 1500.
                            switch (World.GetWaterGear())
                            {
                                case 0:
                                    // With exactly 500, the well is bought and 0 money remains.
                                    if (World.GetDashboard().GetMoney() >= WELL_COST)
                                    {
                                        Sound.PlaySound(Sound.CASH_SOUND);
                                        World.SetWaterGear(World.WELL_WATER_GEAR);
                                        World.GetDashboard().AddMoney(-WELL_COST);
                                    }
                                    else
                                        Sound.PlaySound(Sound.ERROR_SOUND);
                                    break;
                                case 1:
                                    // With 1400 money, the tower fails this check and only the
                                    // error sound plays.
                                    if (World.GetDashboard().GetMoney() >= TOWER_COST)
                                    {
                                        Sound.PlaySound(Sound.CASH_SOUND);
                                        World.SetWaterGear(World.TOWER_WATER_GEAR);
                                        World.GetDashboard().AddMoney(-TOWER_COST);
                                    }
                                    else
                                        Sound.PlaySound(Sound.ERROR_SOUND);
                                    break;
                                case 2:
                                    Sound.PlaySound(Sound.ERROR_SOUND);
                                    break;
                            }
                            break;
                        case VEHICLE_SELECTION:
                            // Vehicles follow the same pattern: the carriage for 800, then the
                            // truck for 1200.
                            switch (World.GetVehicle())
                            {
                                case 0:
                                    // With 799 money, the carriage check fails and nothing changes
                                    // apart from the error sound.
                                    if (World.GetDashboard().GetMoney() >= CARRIAGE_COST)
                                    {
                                        Sound.PlaySound(Sound.CASH_SOUND);
                                        World.SetVehicle(World.CARRIAGE_VEHICLE);
                                        World.GetDashboard().AddMoney(-CARRIAGE_COST);
                                    }
                                    else
                                        Sound.PlaySound(Sound.ERROR_SOUND);
                                    break;
                                case 1:
                                    if (World.GetDashboard().GetMoney() >= TRUCK_COST)
                                    {
                                        Sound.PlaySound(Sound.CASH_SOUND);
                                        World.SetVehicle(World.TRUCK_VEHICLE);
                                        World.GetDashboard().AddMoney(-TRUCK_COST);
                                    }
                                    else
                                        Sound.PlaySound(Sound.ERROR_SOUND);
                                    break;
                                case 2:
                                    Sound.PlaySound(Sound.ERROR_SOUND);
                                    break;
                            }
                            break;
                        // Exit starts the same shrink-out as Cancel.
                        case EXIT_SELECTION:
                            Sound.PlaySound(Sound.CANCEL_SOUND);
                            transitionState = TRANSITION_OUT;
                            break;
                    }
                }
                else if (Control.GetPressed() == Control.UP_KEY && selection > 3)
                {
                    Sound.PlaySound(Sound.CURSOR_SOUND);
                    selection--;
                }
                else if (Control.GetPressed() == Control.DOWN_KEY && selection < 6)
                {
                    Sound.PlaySound(Sound.CURSOR_SOUND);
                    selection++;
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
                    // While growing in, at 100 of 200 ms the box is (int)(45 * 0.5) = 22 wide and
                    // (int)(21 * 0.5) = 10 high.
                    transitionWidth = (int)(MAIN_WINDOW_WIDTH * transitionTime / TRANSITION_LENGTH);
                    transitionHeight = (int)(MAIN_WINDOW_HEIGHT * transitionTime / TRANSITION_LENGTH);
                }
                else
                {
                    // Shrinking out reverses the fraction, so at 50 ms the width is (int)(45 *
                    // 0.75) = 33.
                    transitionWidth = (int)(MAIN_WINDOW_WIDTH * (1 - transitionTime / TRANSITION_LENGTH));
                    transitionHeight = (int)(MAIN_WINDOW_HEIGHT * (1 - transitionTime / TRANSITION_LENGTH));
                }

                // The origin moves right and down by the missing width and height times
                // SCALING_FACTOR.
                Widget.DrawTextbox(spriteBatch, MAIN_WINDOW_X + (MAIN_WINDOW_WIDTH - transitionWidth) * SCALING_FACTOR, MAIN_WINDOW_Y + (MAIN_WINDOW_HEIGHT - transitionHeight) * SCALING_FACTOR, transitionWidth, transitionHeight, PANE_TRANSPARENCY);
            }
            else
            {
                Widget.DrawTextbox(spriteBatch, MAIN_WINDOW_X, MAIN_WINDOW_Y, MAIN_WINDOW_WIDTH, MAIN_WINDOW_HEIGHT, PANE_TRANSPARENCY);

                Text.DrawText(spriteBatch, "Welcome to Ben's Previously Owned", MAIN_WINDOW_X, MAIN_WINDOW_Y, 0);
                Text.DrawText(spriteBatch, "Farm Equipment!", MAIN_WINDOW_X, MAIN_WINDOW_Y, 1);

                // Each label is chosen from the same tier value that Update switches on, and
                // quotes the cost that Update charges.
                switch (World.GetPlowGear())
                {
                    case 0:
                        Text.DrawText(spriteBatch, "Upgrade to horse + plow ($" + HORSE_COST.ToString() + ")", MAIN_WINDOW_X, MAIN_WINDOW_Y, PLOW_SELECTION);
                        break;
                    case 1:
                        Text.DrawText(spriteBatch, "Upgrade to tractor ($" + TRACTOR_COST.ToString() + ")", MAIN_WINDOW_X, MAIN_WINDOW_Y, PLOW_SELECTION);
                        break;
                    case 2:
                        Text.DrawText(spriteBatch, "Sold out!", MAIN_WINDOW_X, MAIN_WINDOW_Y, PLOW_SELECTION);
                        break;
                }

                switch (World.GetWaterGear())
                {
                    case 0:
                        Text.DrawText(spriteBatch, "Upgrade to well ($" + WELL_COST.ToString() + ")", MAIN_WINDOW_X, MAIN_WINDOW_Y, WATER_SELECTION);
                        break;
                    case 1:
                        Text.DrawText(spriteBatch, "Upgrade to water tower ($" + TOWER_COST.ToString() + ")", MAIN_WINDOW_X, MAIN_WINDOW_Y, WATER_SELECTION);
                        break;
                    case 2:
                        Text.DrawText(spriteBatch, "Sold out!", MAIN_WINDOW_X, MAIN_WINDOW_Y, WATER_SELECTION);
                        break;
                }

                switch (World.GetVehicle())
                {
                    case 0:
                        Text.DrawText(spriteBatch, "Upgrade to carriage ($" + CARRIAGE_COST.ToString() + ")", MAIN_WINDOW_X, MAIN_WINDOW_Y, VEHICLE_SELECTION);
                        break;
                    case 1:
                        Text.DrawText(spriteBatch, "Upgrade to truck ($" + TRUCK_COST.ToString() + ")", MAIN_WINDOW_X, MAIN_WINDOW_Y, VEHICLE_SELECTION);
                        break;
                    case 2:
                        Text.DrawText(spriteBatch, "Sold out!", MAIN_WINDOW_X, MAIN_WINDOW_Y, VEHICLE_SELECTION);
                        break;
                }

                // Exit is always drawn on row 6, whatever the tiers are.
                Text.DrawText(spriteBatch, "Exit", MAIN_WINDOW_X, MAIN_WINDOW_Y, EXIT_SELECTION);

                // The pointer sits 4 units right of the window and moves down one FONT_HEIGHT for
                // each step of selection.
                Widget.DrawPointer(spriteBatch, MAIN_WINDOW_X + 4, MAIN_WINDOW_X + selection * Text.FONT_HEIGHT);
            }
        }

        /// <summary>
        /// Tells the owner when the shop has closed.
        /// </summary>
        public override bool IsActive()
        {
            return active;
        }
    }
}
