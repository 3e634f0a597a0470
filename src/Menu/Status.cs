/*
 * Runs the pause menu shown during play: a left column of five entries and a side pane that
 * previews the highlighted entry. Update first plays a 200 ms open or close animation and ignores
 * input meanwhile. After that, a key press moves the highlight, opens a sub-mode recorded in
 * chosenSelection, or asks to resume. While a sub-mode is set and the screen Transition is idle,
 * Update serves only that mode (tool picking, the Settings widget, resuming or quitting to the
 * title), and the main list gets no input. Finishing the close animation returns the game to play.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

using Deadweed.Main;
using Game = Deadweed.Main.Game;
using Deadweed.Gameplay;

namespace Deadweed.Menu
{
	/*
	 *	Deadweed.Menu.Status;
	 */
	public class Status : Widget
	{
		/// <summary>
		/// Window positions are in pixels. Widths and heights are in 4-pixel textbox units, because
		/// the transition offsets multiply them by 4.
		/// </summary>
		private const int MAIN_WINDOW_X				= 11 * 4;
		private const int MAIN_WINDOW_Y				= 32 * 4;
		private const int MAIN_WINDOW_WIDTH			= 4 * 4;
		private const int MAIN_WINDOW_HEIGHT			= 15;
		public const int INVENTORY_WINDOW_X			= 55 * 4;
		public const int INVENTORY_WINDOW_Y			= 32 * 4;
		public const int INVENTORY_WINDOW_WIDTH		= 11 * 4 + 1;
		public const int INVENTORY_WINDOW_LENGTH		= 92 * 4;

		/*
		 *	Transition States.
		 */
		private const int NO_TRANSITION				= 0;
		private const int TRANSITION_IN				= 1;
		private const int TRANSITION_OUT			= 2;
		/// <summary>
		/// Length in milliseconds of game time of each open or close animation.
		/// </summary>
		private const float TRANSITION_LENGTH			= 200;

		private float transitionTime;
		private int transitionState;

		/*
		 *	Selection
		 */
		private const int RESUME_SELECTION			= -2;
		/// <summary>
		/// RESUME_SELECTION and NO_SELECTION are negative, so they never clash with the list rows
		/// 0–4, which also serve as text rows.
		/// </summary>
		private const int NO_SELECTION				= -1;
		private const int ITEMS_SELECTION				= 0;
		private const int TOOLS_SELECTION				= 1;
		private const int FINANCE_SELECTION			= 2;
		private const int SETTINGS_SELECTION			= 3;
		private const int SAVE_AND_QUIT_SELECTION		= 4;

		private int selection;
		/// <summary>
		/// Holds the sub-mode in use, or NO_SELECTION while the main list has the pointer.
		/// </summary>
		private int chosenSelection;
		/// <summary>
		/// Index of the highlighted tool in the Tools pane, from 0 up to the dashboard's tool count
		/// minus 1.
		/// </summary>
		private int toolSelection;

		/*
		 *	Height of each window (# of texboxes)
		 */
		private static int[] INVENTORY_WINDOW_HEIGHT =
			{ 5 * 4 + 1, 6 * 4 + 3, 4 * 4 + 2, 39, 0 };

		/*
		 *	Game Settings
		 */
		private Settings gameSettings;

		/*
		 *	Constructor
		 */
		public Status()
			: base()
		{
			transitionTime = 0;
			transitionState = TRANSITION_IN;
			selection = ITEMS_SELECTION;
			chosenSelection = NO_SELECTION;
			toolSelection = 0;

			// The Settings widget is placed at the side pane's position, so it draws in the same
			// place as the previews.
			gameSettings = new Settings( INVENTORY_WINDOW_X, MAIN_WINDOW_Y );
		}

		/*
		 *	Update widget.
		 */
		public override void Update( GameTime gameTime )
		{
			// update transition
			if ( transitionState != NO_TRANSITION )
			{
				// Returning during either animation skips base.Update and all menu input until the
				// animation ends.
				transitionTime += gameTime.ElapsedGameTime.Milliseconds;
				if ( transitionTime > TRANSITION_LENGTH )
				{
					// transition complete
					if ( transitionState == TRANSITION_OUT )
					{
						// The switch back to play and the dashboard delay happen only when closing
						// ends, not when opening ends.
						Game.SetState( Game.GAME_STATE );
						World.GetDashboard().DelayItem( 150 );
					}

					transitionTime = 0;
					transitionState = NO_TRANSITION;
				}

				// disallow input during transition
				return;
			}

			base.Update( gameTime );

			// check for chosen inventory window
			if ( chosenSelection != NO_SELECTION && Transition.GetState() == Transition.IDLE )
			{
				// chosen a secondary window (inventory)
				switch (chosenSelection)
				{
					// Items, Tools and Finance need nothing here; input for Tools is handled by
					// the second switch below.
					case ITEMS_SELECTION:
					case TOOLS_SELECTION:
					case FINANCE_SELECTION:
						break;

					// Resume is acted on only once Transition is idle, and then the close
					// animation starts.
					case RESUME_SELECTION:
						// resume game
						transitionState = TRANSITION_OUT;
						break;

					case SETTINGS_SELECTION:
						// load settings window
						gameSettings.Update( gameTime );

						// finish if settings window closed
						if ( !gameSettings.IsActive() )
							chosenSelection = NO_SELECTION;
						break;

					// This case is reached after the 500 ms fade started by Quit Game finishes,
					// because the whole block waits for Transition to be idle.
					case SAVE_AND_QUIT_SELECTION:
						// exit gameplay
						Game.SetState( Game.TITLE_STATE );
						break;
				}

				switch ( chosenSelection )
				{
					case TOOLS_SELECTION:
						// Confirming tries to make the highlighted tool the dashboard's active
						// item, and SwitchItem's result picks the decision or the error sound.
						if ( Control.GetPressed() == Control.ACTION_KEY || Control.GetPressed() == Control.USE_KEY )
						{
							// active selected tool
							if ( World.GetDashboard().SwitchItem( toolSelection ) )
							{
								Sound.PlaySound( Sound.DECISION_SOUND );
							}
							else
							{
								Sound.PlaySound( Sound.ERROR_SOUND );
							}
						}
						else if ( Control.GetPressed() == Control.CANCEL_KEY )
						{
							// deactivate inventory window
							Sound.PlaySound( Sound.CANCEL_SOUND );
							chosenSelection = NO_SELECTION;
						}
						else if ( Control.GetPressed() == Control.UP_KEY && toolSelection > 0 )
						{
							// move selection
							Sound.PlaySound( Sound.CURSOR_SOUND );
							--toolSelection;
						}
						else if ( Control.GetPressed() == Control.DOWN_KEY && toolSelection < World.GetDashboard().GetToolCount() - 1 )
						{
							// move selection
							Sound.PlaySound( Sound.CURSOR_SOUND );
							// The lower limit follows the tool count, so the pointer cannot move
							// past the last tool.
							++toolSelection;
						}
						break;
				}

				// disallow input from window
				return;
			}

			// check for input
			if ( Control.GetPressed() == Control.ACTION_KEY || Control.GetPressed() == Control.USE_KEY )
			{
				// button pressed
				switch ( selection )
				{
					// Inventory and Finance have no sub-mode; their panes are only previews drawn
					// by Draw.
					case ITEMS_SELECTION:
					case FINANCE_SELECTION:
						break;

					case SETTINGS_SELECTION:
						// show window
						Sound.PlaySound( Sound.DECISION_SOUND );
						gameSettings.Activate();
						chosenSelection = SETTINGS_SELECTION;
						break;

					case TOOLS_SELECTION:
						// show window
						Sound.PlaySound( Sound.DECISION_SOUND );
						chosenSelection = TOOLS_SELECTION;
						// The tool pointer restarts at the first tool each time the pane is
						// entered.
						toolSelection = 0;
						break;

					case SAVE_AND_QUIT_SELECTION:
						Sound.PlaySound( Sound.DECISION_SOUND );
						// Quit Game starts a 500 ms screen fade and a sound fade; the switch to
						// the title waits for that fade in the sub-mode block above.
						Transition.FadeOut( 500 );
						Sound.FadeOut();
						chosenSelection = SAVE_AND_QUIT_SELECTION;
						break;
				}
			}
			else if ( Control.GetPressed() == Control.CANCEL_KEY )
			{
				// resume game
				Sound.PlaySound( Sound.CANCEL_SOUND );
				// Cancel does not close at once. It records a resume request that the sub-mode
				// block acts on the next time Transition is idle.
				chosenSelection = RESUME_SELECTION;
			}
			else if ( Control.GetPressed() == Control.UP_KEY && selection > ITEMS_SELECTION )
			{
				// move selection
				Sound.PlaySound( Sound.CURSOR_SOUND );
				--selection;
			}
			else if ( Control.GetPressed() == Control.DOWN_KEY && selection < SAVE_AND_QUIT_SELECTION )
			{
				// move selection
				Sound.PlaySound( Sound.CURSOR_SOUND );
				++selection;
			}
		}

		/*
		 *	Draw into buffer.
		 */
		public override void Draw( SpriteBatch spriteBatch )
		{
			// draw window
			if ( transitionState != NO_TRANSITION )
			{
				int	mainDrawWidth,
					mainDrawHeight;

				// draw window during transition
				if ( transitionState == TRANSITION_IN )
				{
					// This uses the same grow-from-bottom-right scaling on a 16-by-15 box. At 50
					// ms the size is 4 by 3 and the box starts 48 pixels right of MAIN_WINDOW_X.
					mainDrawWidth = (int)( MAIN_WINDOW_WIDTH * ( transitionTime / TRANSITION_LENGTH ) );
					mainDrawHeight = (int)( MAIN_WINDOW_HEIGHT * ( transitionTime / TRANSITION_LENGTH ) );
				}
				else
				{
					mainDrawWidth = (int)( MAIN_WINDOW_WIDTH * ( 1.0f - ( transitionTime / TRANSITION_LENGTH ) ) );
					mainDrawHeight = (int)( MAIN_WINDOW_HEIGHT * ( 1.0f - ( transitionTime / TRANSITION_LENGTH ) ) );
				}

				DrawTextbox( spriteBatch,
					MAIN_WINDOW_X + ( ( MAIN_WINDOW_WIDTH - mainDrawWidth ) * 4 ),
					MAIN_WINDOW_Y + ( ( MAIN_WINDOW_HEIGHT - mainDrawHeight ) * 4 ),
					mainDrawWidth,
					mainDrawHeight,
					0.75f );
				// Returning here leaves the side pane undrawn during both animations.
				return;
			}
			else
			{
				// draw full window
				DrawTextbox( spriteBatch, MAIN_WINDOW_X, MAIN_WINDOW_Y, MAIN_WINDOW_WIDTH, MAIN_WINDOW_HEIGHT, 0.75f );

				// draw text in window
				Text.DrawText( spriteBatch, "Inventory", MAIN_WINDOW_X, MAIN_WINDOW_Y, 0 );
				Text.DrawText( spriteBatch, "Tools", MAIN_WINDOW_X, MAIN_WINDOW_Y, 1 );
				Text.DrawText( spriteBatch, "Finance", MAIN_WINDOW_X, MAIN_WINDOW_Y, 2 );
				Text.DrawText( spriteBatch, "Settings", MAIN_WINDOW_X, MAIN_WINDOW_Y, 3 );
				Text.DrawText( spriteBatch, "Quit Game", MAIN_WINDOW_X, MAIN_WINDOW_Y, 4 );

				// draw pointer in window
				if ( chosenSelection == NO_SELECTION )
					DrawPointer( spriteBatch, MAIN_WINDOW_X + 4, MAIN_WINDOW_Y + 4 + 24 * selection );

				// The list pointer is hidden while a sub-mode is open; in Tools mode a pointer
				// marks the tool row in the side pane instead.
				if ( chosenSelection == TOOLS_SELECTION )
					DrawPointer( spriteBatch, INVENTORY_WINDOW_X + 4, MAIN_WINDOW_Y + 4 + 24 * toolSelection );
			}

			// draw active window during gameplay
			if ( selection == ITEMS_SELECTION )
			{
				// Item and tool panes grow by 3 units per entry. The other panes take their height
				// from INVENTORY_WINDOW_HEIGHT indexed by selection, which is reached only with 2
				// (Finance, 18) or 3 (Settings, 39), since Quit Game has no pane.
				DrawTextbox( spriteBatch, INVENTORY_WINDOW_X, MAIN_WINDOW_Y, INVENTORY_WINDOW_WIDTH, World.GetDashboard().GetItemCount() * 3, 0.75f );
			}
			else if ( selection == TOOLS_SELECTION )
			{
				DrawTextbox( spriteBatch, INVENTORY_WINDOW_X, MAIN_WINDOW_Y, INVENTORY_WINDOW_WIDTH, World.GetDashboard().GetToolCount() * 3, 0.75f );
			}
			else if ( selection != SAVE_AND_QUIT_SELECTION )
			{
				DrawTextbox( spriteBatch, INVENTORY_WINDOW_X, MAIN_WINDOW_Y,
					INVENTORY_WINDOW_WIDTH, INVENTORY_WINDOW_HEIGHT[selection], 0.75f );
			}

			// draw gameplay inventories
			switch ( selection )
			{
				case ITEMS_SELECTION:
					World.GetDashboard().DrawItems( spriteBatch );
					break;

				case TOOLS_SELECTION:
					World.GetDashboard().DrawTools( spriteBatch );
					break;

				case FINANCE_SELECTION:
					World.GetDashboard().DrawFinance( spriteBatch );
					break;

				case SETTINGS_SELECTION:
					// The Settings widget is drawn whenever its row is highlighted, even before it
					// is opened.
					gameSettings.Draw( spriteBatch );
					break;
			}
		}
	}
}
