/*
 * Runs the general store menu. A window grows in over 200 ms, lets the player move a pointer over
 * seven rows, then shrinks out and reports itself inactive. Update is a state machine driven first
 * by transitionState and then by chosenSelection. With no item chosen, up and down move selection,
 * and confirm either opens a quantity dialog (seeds and bullets) or buys at once (shovel and
 * shotgun). With an item chosen, the arrow keys change quantity, which is clamped every frame by
 * free capacity and money, and confirm charges the dashboard. Draw reads the same fields, so the
 * pointer, dialog and totals show whatever state Update last left.
 */
using Deadweed.Main;

namespace Deadweed.Menu
{
	/// <summary>
	/// A main game menu where a trader will, in his generosity, offer to sell useful items.
	/// </summary>
	public class Store : Widget
	{
		/// <summary>
		/// Main textbox's x-coordinate.
		/// </summary>
		private const int MAIN_WINDOW_X = 132;

		/// <summary>
		/// Main textbox's y-coordinate.
		/// </summary>
		private const int MAIN_WINDOW_Y = 96;

		/// <summary>
		/// Main textbox's tile width.
		/// </summary>
		private const int MAIN_WINDOW_WIDTH = 45;

		/// <summary>
		/// Main textbox's tile height.
		/// </summary>
		private const int MAIN_WINDOW_HEIGHT = 27;

		/// <summary>
		/// Selection textbox's x-coordinate.
		/// </summary>
		private const int BUY_WINDOW_X = 204;

		/// <summary>
		/// Selection textbox's y-coordinate.
		/// </summary>
		private const int BUY_WINDOW_Y = 354;

		/// <summary>
		/// Selection textbox's tile width.
		/// </summary>
		private const int BUY_WINDOW_WIDTH = 27;

		/// <summary>
		/// Selection textbox's tile height.
		/// </summary>
		private const int BUY_WINDOW_HEIGHT = 6;

		/// <summary>
		/// No transition.
		/// </summary>
		private const int NO_TRANSITION = 0;

		/// <summary>
		/// Transition in.
		/// </summary>
		private const int TRANSITION_IN = 1;

		/// <summary>
		/// Transition out.
		/// </summary>
		private const int TRANSITION_OUT = 2;

		/// <summary>
		/// Transistion length.
		/// </summary>
		private const float TRANSITION_LENGTH = 200.0f;

		/// <summary>
		/// Amount of delay before incrementing or decrementing buy quantity.
		/// </summary>
		private const int INCREMENT_DELAY = 800;

		/// <summary>
		/// No selection.
		/// </summary>
		private const int NO_SELECTION = -1;

		/// <summary>
		/// Selection of cotton seed.
		/// </summary>
		private const int COTTON_SELECTION = 2;

		/// <summary>
		/// Selection of corn seed.
		/// </summary>
		private const int CORN_SELECTION = 3;

		/// <summary>
		/// Selection of rose seed.
		/// </summary>
		private const int ROSE_SELECTION = 4;

		/// <summary>
		/// Selection of shotgun bullets.
		/// </summary>
		private const int BULLET_SELECTION = 5;

		/// <summary>
		/// Selection of shovel.
		/// </summary>
		private const int SHOVEL_SELECTION = 6;

		/// <summary>
		/// Selection of shotgun.
		/// </summary>
		private const int GUN_SELECTION = 7;

		/// <summary>
		/// Selection of exit.
		/// </summary>
		private const int EXIT_SELECTION = 8;

		/// <summary>
		/// Cotton seed cost.
		/// </summary>
		private const int COTTON_SEED_COST = 30;

		/// <summary>
		/// Corn seed cost.
		/// </summary>
		private const int CORN_SEED_COST = 20;

		/// <summary>
		/// Rose seed cost.
		/// </summary>
		private const int ROSE_SEED_COST = 15;

		/// <summary>
		/// Bullet cost.
		/// </summary>
		private const int BULLET_COST = 25;

		/// <summary>
		/// Shovel cost.
		/// </summary>
		private const int SHOVEL_COST = 200;

		/// <summary>
		/// Shotgun cost.
		/// </summary>
		private const int SHOTGUN_COST = 800;

		/// <summary>
		/// The transition status, for a gradual expansion.
		/// </summary>
		private int transitionState;

		/// <summary>
		/// How long the transition has been running so far.
		/// </summary>
		private float transitionTime;

		/// <summary>
		/// How long left before any action will be accepted.
		/// </summary>
		private float inputDelay;

		/// <summary>
		/// How long left before purchase amount will be incremented.
		/// </summary>
		private int incrementDelay;

		/// <summary>
		/// The store's current selection.
		/// </summary>
		private int selection;

		/// <summary>
		/// A chosen selection.
		/// </summary>
		private int chosenSelection;

		/// <summary>
		/// The current purchase amount.
		/// </summary>
		private int quantity;

		/// <summary>
		/// Whether the window is active.
		/// </summary>
		private bool active;

		/// <summary>
		/// Construct Store.
		/// </summary>
		public Store()
		{
			// The window starts opening from zero size, and Draw scales it by transitionTime /
			// TRANSITION_LENGTH. inputDelay is not set here, so it keeps its default of zero and
			// menu keys are read as soon as the opening transition ends.
			transitionTime = 0;
			transitionState = TRANSITION_IN;
			incrementDelay = INCREMENT_DELAY;
			// NO_SELECTION (-1) lies outside the selection range 2..8, so it can mark the menu
			// state in which no quantity dialog is open.
			chosenSelection = NO_SELECTION;
			// Selection values double as text row numbers in Draw. Starting at 2 puts the pointer
			// on the first item row, below the welcome line in row 0.
			selection = COTTON_SELECTION;
			active = true;
			// Runs before any purchase, so the dashboard has its money update applied before the
			// store reads it.
			Gameplay.World.GetDashboard().BumpMoney();
		}

		/// <summary>
		/// Perform game logic for this frame.
		/// </summary>
		/// <param name="gameTime">The time passed since last update.</param>
		public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
		{
			// The base widget update runs first, each frame, whatever state the store is in.
			base.Update(gameTime);
			if (transitionState != NO_TRANSITION)
			{
				// Milliseconds of the frame's elapsed time are added up. Once the total passes
				// 200, the transition ends on that frame.
				transitionTime += gameTime.ElapsedGameTime.Milliseconds;
				if (transitionTime > TRANSITION_LENGTH)
				{
					if (transitionState == TRANSITION_OUT)
					{
						// A finished closing transition makes IsActive return false and Draw draw
						// nothing.
						active = false;
					}
					else
					{
						// A finished opening transition plays a voice sound, offset from
						// VOICE1_SOUND by a Dice roll between 0 and 2.
						Main.Sound.PlaySound(Sound.VOICE1_SOUND + Main.Dice.GetInt(0, 2));
					}
					transitionTime = 0;
					transitionState = NO_TRANSITION;
					// Leaves the frame so that no key is read on the frame the transition
					// completes.
					return;
				}
			}
			else if (chosenSelection != NO_SELECTION)
			{
				// Cancel closes only the quantity dialog. Nothing is bought and the store stays
				// open on the same selection.
				if (Main.Control.GetPressed() == Control.CANCEL_KEY)
				{
					Main.Sound.PlaySound(Sound.CANCEL_SOUND);
					chosenSelection = NO_SELECTION;
				}
				else if (Main.Control.GetPressed() == Control.USE_KEY || Main.Control.GetPressed() == Control.ACTION_KEY)
				{
					// quantity can reach 0 when the clamps below divide money by the cost or
					// subtract a full stock, for example $20 with cotton at 30 gives 20 / 30 = 0.
					// Confirming then only plays the error sound and keeps the dialog open.
					if (quantity == 0)
					{
						Main.Sound.PlaySound(Sound.ERROR_SOUND);
						return;
					}
					// Each case adds the items and subtracts quantity times the unit cost. The
					// clamps below keep that total within the money the dashboard reported. Shovel
					// and shotgun never reach here because they are bought directly from the menu.
					switch (chosenSelection)
					{
						case COTTON_SELECTION:
							{
							Gameplay.World.GetDashboard().AddTool(Gameplay.Dashboard.COTTON_SEED_TOOL, quantity);
							Gameplay.World.GetDashboard().AddMoney(quantity * -COTTON_SEED_COST);
							}
							break;

						case CORN_SELECTION:
							{
							Gameplay.World.GetDashboard().AddTool(Gameplay.Dashboard.CORN_SEED_TOOL, quantity);
							Gameplay.World.GetDashboard().AddMoney(quantity * -CORN_SEED_COST);
							}
							break;

						case ROSE_SELECTION:
							{
							Gameplay.World.GetDashboard().AddTool(Gameplay.Dashboard.ROSE_SEED_TOOL, quantity);
							Gameplay.World.GetDashboard().AddMoney(quantity * -ROSE_SEED_COST);
							}
							break;

						case BULLET_SELECTION:
							{
							// A tool quantity of -1 is treated throughout as "not held". Bullets
							// go to the revolver while one is held, otherwise to the shotgun.
							if (Gameplay.World.GetDashboard().GetToolQuantity(Gameplay.Dashboard.REVOLVER_TOOL) != -1)
							{
								Gameplay.World.GetDashboard().AddTool(Gameplay.Dashboard.REVOLVER_TOOL, quantity);
							}
							else
							{
								Gameplay.World.GetDashboard().AddTool(Gameplay.Dashboard.SHOTGUN_TOOL, quantity);
							}
							Gameplay.World.GetDashboard().AddMoney(quantity * -BULLET_COST);
							}
							break;
					}
					// After a purchase the dialog closes and the menu returns with the same
					// selection.
					Main.Sound.PlaySound(Sound.CASH_SOUND);
					chosenSelection = NO_SELECTION;
				}
				else
				{
					// A fresh press changes quantity once, by 1 for left or right and by 10 for up
					// or down. The IsHeld branches only run on frames with no fresh press.
					if (Main.Control.GetPressed() == Control.RIGHT_KEY)
					{
						Main.Sound.PlaySound(Sound.CURSOR_SOUND);
						quantity += 1;
					}
					else if (Main.Control.GetPressed() == Control.LEFT_KEY)
					{
						Main.Sound.PlaySound(Sound.CURSOR_SOUND);
						quantity -= 1;
					}
					else if (Main.Control.GetPressed() == Control.UP_KEY)
					{
						Main.Sound.PlaySound(Sound.CURSOR_SOUND);
						quantity += 10;
					}
					else if (Main.Control.GetPressed() == Control.DOWN_KEY)
					{
						Main.Sound.PlaySound(Sound.CURSOR_SOUND);
						quantity -= 10;
					}
					else if (Main.Control.IsHeld(Control.RIGHT_KEY))
					{
						// While a key stays held, incrementDelay counts down from 800 ms. Once it
						// reaches zero it is not reset, so quantity then changes on every frame
						// until all four keys are released.
						incrementDelay -= gameTime.ElapsedGameTime.Milliseconds;
						if (incrementDelay <= 0)
						{
							quantity += 1;
						}
					}
					else if (Main.Control.IsHeld(Control.LEFT_KEY))
					{
						incrementDelay -= gameTime.ElapsedGameTime.Milliseconds;
						if (incrementDelay <= 0)
						{
							quantity -= 1;
						}
					}
					else if (Main.Control.IsHeld(Control.UP_KEY))
					{
						incrementDelay -= gameTime.ElapsedGameTime.Milliseconds;
						if (incrementDelay <= 0)
						{
							quantity += 10;
						}
					}
					else if (Main.Control.IsHeld(Control.DOWN_KEY))
					{
						incrementDelay -= gameTime.ElapsedGameTime.Milliseconds;
						if (incrementDelay <= 0)
						{
							quantity -= 10;
						}
					}
					else
					{
						// Releasing the keys restores the full 800 ms wait before the next
						// auto-repeat.
						incrementDelay = INCREMENT_DELAY;
					}
					// Clamping runs every frame after input. A floor of 1 comes first, then the
					// capacity cap, then the money cap, so the money cap wins and can bring
					// quantity down to 0.
					if (quantity < 1)
					{
						quantity = 1;
					}
					// Capacity is the vehicle's ITEM_MAX less the quantity already held. Example:
					// with a max of 99 and 95 seeds held, a quantity of 10 becomes 4.
					if (chosenSelection == COTTON_SELECTION && quantity > Gameplay.Dashboard.ITEM_MAX[Gameplay.World.GetVehicle()] - Gameplay.World.GetDashboard().GetToolQuantity(Gameplay.Dashboard.COTTON_SEED_TOOL))
					{
						quantity = Gameplay.Dashboard.ITEM_MAX[Gameplay.World.GetVehicle()] - Gameplay.World.GetDashboard().GetToolQuantity(Gameplay.Dashboard.COTTON_SEED_TOOL);
					}
					// Integer division rounds down. Continuing the example with $100, 4 × 30 = 120
					// is over 100, so quantity becomes 100 / 30 = 3.
					if (chosenSelection == COTTON_SELECTION && quantity * COTTON_SEED_COST > Gameplay.World.GetDashboard().GetMoney())
					{
						quantity = Gameplay.World.GetDashboard().GetMoney() / COTTON_SEED_COST;
					}
					if (chosenSelection == CORN_SELECTION && quantity > Gameplay.Dashboard.ITEM_MAX[Gameplay.World.GetVehicle()] - Gameplay.World.GetDashboard().GetToolQuantity(Gameplay.Dashboard.CORN_SEED_TOOL))
					{
						quantity = Gameplay.Dashboard.ITEM_MAX[Gameplay.World.GetVehicle()] - Gameplay.World.GetDashboard().GetToolQuantity(Gameplay.Dashboard.CORN_SEED_TOOL);
					}
					if (chosenSelection == CORN_SELECTION && quantity * CORN_SEED_COST > Gameplay.World.GetDashboard().GetMoney())
					{
						quantity = Gameplay.World.GetDashboard().GetMoney() / CORN_SEED_COST;
					}
					if (chosenSelection == ROSE_SELECTION && quantity > Gameplay.Dashboard.ITEM_MAX[Gameplay.World.GetVehicle()] - Gameplay.World.GetDashboard().GetToolQuantity(Gameplay.Dashboard.ROSE_SEED_TOOL))
					{
						quantity = Gameplay.Dashboard.ITEM_MAX[Gameplay.World.GetVehicle()] - Gameplay.World.GetDashboard().GetToolQuantity(Gameplay.Dashboard.ROSE_SEED_TOOL);
					}
					if (chosenSelection == ROSE_SELECTION && quantity * ROSE_SEED_COST > Gameplay.World.GetDashboard().GetMoney())
					{
						quantity = Gameplay.World.GetDashboard().GetMoney() / ROSE_SEED_COST;
					}
					// The bullet caps use the stock of whichever gun receives bullets on confirm,
					// matching the check before AddTool above.
					if (Gameplay.World.GetDashboard().GetToolQuantity(Gameplay.Dashboard.REVOLVER_TOOL) != -1)
					{
						if (chosenSelection == BULLET_SELECTION && quantity > Gameplay.Dashboard.ITEM_MAX[Gameplay.World.GetVehicle()] - Gameplay.World.GetDashboard().GetToolQuantity(Gameplay.Dashboard.REVOLVER_TOOL))
						{
							quantity = Gameplay.Dashboard.ITEM_MAX[Gameplay.World.GetVehicle()] - Gameplay.World.GetDashboard().GetToolQuantity(Gameplay.Dashboard.REVOLVER_TOOL);
						}
						if (chosenSelection == BULLET_SELECTION && quantity * BULLET_COST > Gameplay.World.GetDashboard().GetMoney())
						{
							quantity = Gameplay.World.GetDashboard().GetMoney() / BULLET_COST;
							return;
						}
					}
					else
					{
						if (chosenSelection == BULLET_SELECTION && quantity > Gameplay.Dashboard.ITEM_MAX[Gameplay.World.GetVehicle()] - Gameplay.World.GetDashboard().GetToolQuantity(Gameplay.Dashboard.SHOTGUN_TOOL))
						{
							quantity = Gameplay.Dashboard.ITEM_MAX[Gameplay.World.GetVehicle()] - Gameplay.World.GetDashboard().GetToolQuantity(Gameplay.Dashboard.SHOTGUN_TOOL);
						}
						if (chosenSelection == BULLET_SELECTION && quantity * BULLET_COST > Gameplay.World.GetDashboard().GetMoney())
						{
							quantity = Gameplay.World.GetDashboard().GetMoney() / BULLET_COST;
							return;
						}
					}
				}
			}
			else
			{
				// Menu keys wait until inputDelay has counted down. The frame on which it reaches
				// zero or below is still skipped because of the return.
				if (inputDelay > 0)
				{
					inputDelay -= gameTime.ElapsedGameTime.Milliseconds;
					return;
				}
				// Cancel starts the closing transition from anywhere in the menu, the same as
				// choosing Exit.
				if (Main.Control.GetPressed() == Control.CANCEL_KEY)
				{
					Main.Sound.PlaySound(Sound.CANCEL_SOUND);
					transitionState = TRANSITION_OUT;
				}
				else if (Main.Control.GetPressed() == Control.USE_KEY || Main.Control.GetPressed() == Control.ACTION_KEY)
				{
					switch (selection)
					{
						case COTTON_SELECTION:
							{
							// The dialog opens only if at least one unit is affordable and the
							// stock is below the vehicle's maximum. Otherwise the error sound
							// plays and nothing changes.
							if (Gameplay.World.GetDashboard().GetMoney() >= COTTON_SEED_COST && Gameplay.World.GetDashboard().GetToolQuantity(Gameplay.Dashboard.COTTON_SEED_TOOL) < Gameplay.Dashboard.ITEM_MAX[Gameplay.World.GetVehicle()])
							{
								Main.Sound.PlaySound(Sound.DECISION_SOUND);
								chosenSelection = COTTON_SELECTION;
								// Every dialog opens at a quantity of 1. The clamps then apply
								// from the next frame on.
								quantity = 1;
							}
							else
							{
								Main.Sound.PlaySound(Sound.ERROR_SOUND);
							}
							}
							break;

						case CORN_SELECTION:
							{
							if (Gameplay.World.GetDashboard().GetMoney() >= CORN_SEED_COST && Gameplay.World.GetDashboard().GetToolQuantity(Gameplay.Dashboard.CORN_SEED_TOOL) < Gameplay.Dashboard.ITEM_MAX[Gameplay.World.GetVehicle()])
							{
								Main.Sound.PlaySound(Sound.DECISION_SOUND);
								chosenSelection = CORN_SELECTION;
								quantity = 1;
							}
							else
							{
								Main.Sound.PlaySound(Sound.ERROR_SOUND);
							}
							}
							break;

						case ROSE_SELECTION:
							{
							if (Gameplay.World.GetDashboard().GetMoney() >= ROSE_SEED_COST && Gameplay.World.GetDashboard().GetToolQuantity(Gameplay.Dashboard.ROSE_SEED_TOOL) < Gameplay.Dashboard.ITEM_MAX[Gameplay.World.GetVehicle()])
							{
								Main.Sound.PlaySound(Sound.DECISION_SOUND);
								chosenSelection = ROSE_SELECTION;
								quantity = 1;
							}
							else
							{
								Main.Sound.PlaySound(Sound.ERROR_SOUND);
							}
							}
							break;

						case BULLET_SELECTION:
							{
							// Both the revolver and the shotgun counts must be below the maximum.
							// A gun that is not held reports -1, which passes that test.
							if (Gameplay.World.GetDashboard().GetMoney() >= BULLET_COST && Gameplay.World.GetDashboard().GetToolQuantity(Gameplay.Dashboard.REVOLVER_TOOL) < Gameplay.Dashboard.ITEM_MAX[Gameplay.World.GetVehicle()] && Gameplay.World.GetDashboard().GetToolQuantity(Gameplay.Dashboard.SHOTGUN_TOOL) < Gameplay.Dashboard.ITEM_MAX[Gameplay.World.GetVehicle()])
							{
								Main.Sound.PlaySound(Sound.DECISION_SOUND);
								chosenSelection = BULLET_SELECTION;
								quantity = 1;
							}
							else
							{
								Main.Sound.PlaySound(Sound.ERROR_SOUND);
							}
							}
							break;

						case SHOVEL_SELECTION:
							{
							// The shovel is bought on confirm with no dialog. Once held, its
							// quantity is no longer -1, so this check fails and Draw shows "Sold
							// out!" for that row.
							if (Gameplay.World.GetDashboard().GetToolQuantity(Gameplay.Dashboard.SHOVEL_TOOL) == -1 && Gameplay.World.GetDashboard().GetMoney() >= SHOVEL_COST)
							{
								// Confirmed purchases here play the cash sound, upgrade the tool,
								// then subtract the price from money.
								Main.Sound.PlaySound(Sound.CASH_SOUND);
								Gameplay.World.GetDashboard().UpgradeShovel();
								Gameplay.World.GetDashboard().AddMoney(-SHOVEL_COST);
							}
							else
							{
								Main.Sound.PlaySound(Sound.ERROR_SOUND);
							}
							}
							break;

						case GUN_SELECTION:
							{
							// The shotgun upgrade needs a revolver to be held and $800 or more.
							if (Gameplay.World.GetDashboard().GetToolQuantity(Gameplay.Dashboard.REVOLVER_TOOL) != -1 && Gameplay.World.GetDashboard().GetMoney() >= SHOTGUN_COST)
							{
								Main.Sound.PlaySound(Sound.CASH_SOUND);
								Gameplay.World.GetDashboard().UpgradeGun();
								Gameplay.World.GetDashboard().AddMoney(-SHOTGUN_COST);
							}
							else
							{
								Main.Sound.PlaySound(Sound.ERROR_SOUND);
							}
							}
							break;

						case EXIT_SELECTION:
							{
							Main.Sound.PlaySound(Sound.CANCEL_SOUND);
							transitionState = TRANSITION_OUT;
							}
							break;
					}
				}
				else
				{
					// Movement stops at the ends of rows 2 to 8 and does not wrap. A blocked move
					// plays no sound.
					if (Main.Control.GetPressed() == Control.UP_KEY && selection > COTTON_SELECTION)
					{
						Main.Sound.PlaySound(Sound.CURSOR_SOUND);
						selection -= 1;
					}
					else if (Main.Control.GetPressed() == Control.DOWN_KEY && selection < EXIT_SELECTION)
					{
						Main.Sound.PlaySound(Sound.CURSOR_SOUND);
						selection += 1;
					}
				}
			}
		}

		/// <summary>
		/// Draw the textbox to the screen.
		/// </summary>
		/// <param name="spriteBatch">The widget's physical layer.</param>
		public override void Draw(Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch)
		{
			// Once the closing transition has finished, the store draws nothing, not even an empty
			// frame.
			if (!active)
			{
				return;
			}
			if (transitionState != NO_TRANSITION)
			{
				int width;
				int height;
				// The tile size scales with transition progress. Example: at 100 ms while opening,
				// width = (int)(45 × 100 / 200) = 22 and height = (int)(27 × 0.5) = 13.
				if (transitionState == TRANSITION_IN)
				{
					width = (int)(MAIN_WINDOW_WIDTH * transitionTime / TRANSITION_LENGTH);
					height = (int)(MAIN_WINDOW_HEIGHT * transitionTime / TRANSITION_LENGTH);
				}
				else
				{
					width = (int)(MAIN_WINDOW_WIDTH * (1.0f - transitionTime / TRANSITION_LENGTH));
					height = (int)(MAIN_WINDOW_HEIGHT * (1.0f - transitionTime / TRANSITION_LENGTH));
				}
				// The origin moves 4 pixels per missing tile, keeping the box anchored on the same
				// centre. From the example, x = 132 + (45 − 22) × 4 = 224 and y = 96 + (27 − 13) ×
				// 4 = 152.
				DrawTextbox(spriteBatch, MAIN_WINDOW_X + (MAIN_WINDOW_WIDTH - width) * 4, MAIN_WINDOW_Y + (MAIN_WINDOW_HEIGHT - height) * 4, width, height, 0.75f);
			}
			else
			{
				DrawTextbox(spriteBatch, MAIN_WINDOW_X, MAIN_WINDOW_Y, MAIN_WINDOW_WIDTH, MAIN_WINDOW_HEIGHT, 0.75f);
				// The last DrawText argument is the row inside the window. Row 1 is blank, and
				// rows 2 to 8 match the selection constants handled in Update.
				Main.Text.DrawText(spriteBatch, "Welcome to the general store!", MAIN_WINDOW_X, MAIN_WINDOW_Y, 0);
				Main.Text.DrawText(spriteBatch, "Buy cotton seed (you have " + Gameplay.World.GetDashboard().GetToolQuantity(Gameplay.Dashboard.COTTON_SEED_TOOL) + ")", MAIN_WINDOW_X, MAIN_WINDOW_Y, 2);
				Main.Text.DrawText(spriteBatch, "Buy corn seed (you have " + Gameplay.World.GetDashboard().GetToolQuantity(Gameplay.Dashboard.CORN_SEED_TOOL) + ")", MAIN_WINDOW_X, MAIN_WINDOW_Y, 3);
				Main.Text.DrawText(spriteBatch, "Buy rose seed (you have " + Gameplay.World.GetDashboard().GetToolQuantity(Gameplay.Dashboard.ROSE_SEED_TOOL) + ")", MAIN_WINDOW_X, MAIN_WINDOW_Y, 4);
				// The bullet row counts rounds for the same gun that Update would load, so the
				// figure shown matches what a purchase adds to.
				if (Gameplay.World.GetDashboard().GetToolQuantity(Gameplay.Dashboard.REVOLVER_TOOL) != -1)
				{
					Main.Text.DrawText(spriteBatch, "Buy bullets (you have " + Gameplay.World.GetDashboard().GetToolQuantity(Gameplay.Dashboard.REVOLVER_TOOL) + ")", MAIN_WINDOW_X, MAIN_WINDOW_Y, 5);
				}
				else
				{
					Main.Text.DrawText(spriteBatch, "Buy bullets (you have " + Gameplay.World.GetDashboard().GetToolQuantity(Gameplay.Dashboard.SHOTGUN_TOOL) + ")", MAIN_WINDOW_X, MAIN_WINDOW_Y, 5);
				}
				if (Gameplay.World.GetDashboard().GetToolQuantity(Gameplay.Dashboard.SHOVEL_TOOL) == -1)
				{
					Main.Text.DrawText(spriteBatch, "Buy shovel ($" + SHOVEL_COST + ")", MAIN_WINDOW_X, MAIN_WINDOW_Y, 6);
				}
				else
				{
					Main.Text.DrawText(spriteBatch, "Sold out!", MAIN_WINDOW_X, MAIN_WINDOW_Y, 6);
				}
				// The shotgun row reads as sold out once the shotgun quantity is anything other
				// than -1.
				if (Gameplay.World.GetDashboard().GetToolQuantity(Gameplay.Dashboard.SHOTGUN_TOOL) == -1)
				{
					Main.Text.DrawText(spriteBatch, "Upgrade to shotgun ($" + SHOTGUN_COST + ")", MAIN_WINDOW_X, MAIN_WINDOW_Y, 7);
				}
				else
				{
					Main.Text.DrawText(spriteBatch, "Sold out!", MAIN_WINDOW_X, MAIN_WINDOW_Y, 7);
				}
				Main.Text.DrawText(spriteBatch, "Exit", MAIN_WINDOW_X, MAIN_WINDOW_Y, 8);
				if (chosenSelection == NO_SELECTION)
				{
					// The pointer sits 24 pixels per row below the window top. For selection 2 it
					// lands at y = 96 + 4 + 48 = 148.
					DrawPointer(spriteBatch, MAIN_WINDOW_X + 4, MAIN_WINDOW_Y + 4 + selection * 24);
				}
				else
				{
					// While a dialog is open the pointer is hidden. A small window over the lower
					// part of the store shows the current quantity and quantity times the unit
					// cost, the same product that confirming subtracts.
					switch (chosenSelection)
					{
						case COTTON_SELECTION:
							{
							DrawTextbox(spriteBatch, BUY_WINDOW_X, BUY_WINDOW_Y, BUY_WINDOW_WIDTH, BUY_WINDOW_HEIGHT, 0.75f);
							Main.Text.DrawText(spriteBatch, "How many? " + quantity, BUY_WINDOW_X, BUY_WINDOW_Y, 0);
							Main.Text.DrawText(spriteBatch, "Total cost: $" + (quantity * COTTON_SEED_COST), BUY_WINDOW_X, BUY_WINDOW_Y, 1);
							}
							break;

						case CORN_SELECTION:
							{
							DrawTextbox(spriteBatch, BUY_WINDOW_X, BUY_WINDOW_Y, BUY_WINDOW_WIDTH, BUY_WINDOW_HEIGHT, 0.75f);
							Main.Text.DrawText(spriteBatch, "How many? " + quantity, BUY_WINDOW_X, BUY_WINDOW_Y, 0);
							Main.Text.DrawText(spriteBatch, "Total cost: $" + (quantity * CORN_SEED_COST), BUY_WINDOW_X, BUY_WINDOW_Y, 1);
							}
							break;

						case ROSE_SELECTION:
							{
							DrawTextbox(spriteBatch, BUY_WINDOW_X, BUY_WINDOW_Y, BUY_WINDOW_WIDTH, BUY_WINDOW_HEIGHT, 0.75f);
							Main.Text.DrawText(spriteBatch, "How many? " + quantity, BUY_WINDOW_X, BUY_WINDOW_Y, 0);
							Main.Text.DrawText(spriteBatch, "Total cost: $" + (quantity * ROSE_SEED_COST), BUY_WINDOW_X, BUY_WINDOW_Y, 1);
							}
							break;

						case BULLET_SELECTION:
							{
							DrawTextbox(spriteBatch, BUY_WINDOW_X, BUY_WINDOW_Y, BUY_WINDOW_WIDTH, BUY_WINDOW_HEIGHT, 0.75f);
							Main.Text.DrawText(spriteBatch, "How many? " + quantity, BUY_WINDOW_X, BUY_WINDOW_Y, 0);
							Main.Text.DrawText(spriteBatch, "Total cost: $" + (quantity * BULLET_COST), BUY_WINDOW_X, BUY_WINDOW_Y, 1);
							}
							break;
					}
				}
			}
		}

		/// <summary>
		/// Determine whether this widget should be drawn.
		/// </summary>
		/// <returns>True if this widget is active, false if not.</returns>
		public override bool IsActive()
		{
			// Stays true through both transitions and turns false only when the closing transition
			// finishes in Update.
			return active;
		}
	}
}
