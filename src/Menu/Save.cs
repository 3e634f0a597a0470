/*
 * Runs the small house menu that offers to save, wait or leave. The window grows in over 200 ms,
 * input is then ignored for a further 100 ms, and after that a pointer moves over three rows and
 * the confirmed row is acted on. Each choice starts a 200 ms shrink; when it ends, active is
 * false, Draw stops drawing and IsActive reports the menu finished. The window's pixel position
 * and its size in 4-pixel units are shared by the transition drawing and the steady-state drawing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

using Deadweed.Main;
using Deadweed.Gameplay;

namespace Deadweed.Menu
{
	/*
	 *	Deadweed.Menu.Save;
	 */
	public class Save : Widget
	{
		private const int	MAIN_WINDOW_X			= 37 * 4,
					MAIN_WINDOW_Y			= 48 * 4,
					MAIN_WINDOW_WIDTH		= 10 * 4 + 1,
					MAIN_WINDOW_HEIGHT		= 15;

		/*
		 *	Transition States.
		 */
		private const int	NO_TRANSITION		= 0,
					TRANSITION_IN		= 1,
					TRANSITION_OUT		= 2;

		/// <summary>
		/// Both values are in milliseconds of game time.
		/// </summary>
		private const float	TRANSITION_LENGTH	= 200,
					INITIAL_DELAY		= 100;

		private int transitionState;
		private float transitionTime;

		/*
		 *	Internal variables.
		 */
		private float inputDelay;

		/*
		 *	Selection.
		 */
		private const int NO_SELECTION			= -1,
					SAVE_SELECTION			= 2,
					WAIT_SELECTION			= 3,
					EXIT_SELECTION			= 4;

		/// <summary>
		/// The selection doubles as the text row. It ranges over 2–4 to match the rows of the three
		/// options, and the pointer is drawn selection * 24 pixels below the window top.
		/// </summary>
		private int selection;

		/*
		 *	Sickness cure cost.
		 */
		private const int HEAL_COST	= 300;

		/*
		 *	Booleans
		 */
		private bool active;

		/*
		 *	Constructor.
		 */
		public Save()
			: base()
		{
			transitionTime = 0;
			transitionState = TRANSITION_IN;

			// The input delay only starts counting down once the opening transition has finished.
			inputDelay = INITIAL_DELAY;
			selection = SAVE_SELECTION;

			active = true;

			World.GetDashboard().FinishMoney();
		}

		/*
		 *	Update widget.
		 */
		public override void Update( GameTime gameTime )
		{
			base.Update( gameTime );

			// check for transition
			if ( transitionState != NO_TRANSITION )
			{
				// Once the elapsed time passes 200 ms the state returns to idle; finishing a
				// closing transition also marks the menu inactive.
				transitionTime += gameTime.ElapsedGameTime.Milliseconds;
				if ( transitionTime > TRANSITION_LENGTH )
				{
					// transition complete
					if ( transitionState == TRANSITION_OUT )
						active = false;

					transitionTime = 0;
					transitionState = NO_TRANSITION;
				}
			}
			else
			{
				// After the open animation, no key is read until 100 ms have passed.
				if ( inputDelay > 0 )
				{
					inputDelay -= gameTime.ElapsedGameTime.Milliseconds;
					return;
				}

				// check for button press
				if ( Control.GetPressed() == Control.CANCEL_KEY )
				{
					// return to gameplay
					Sound.PlaySound( Sound.CANCEL_SOUND );
					transitionState = TRANSITION_OUT;
				}
				else if ( Control.GetPressed() == Control.ACTION_KEY || Control.GetPressed() == Control.USE_KEY )
				{
					// button pressed
					switch ( selection )
					{
						case SAVE_SELECTION:
							Sound.PlaySound( Sound.DECISION_SOUND );
							// Saving happens at once on the press, and the window then closes.
							World.SaveGame();
							transitionState = TRANSITION_OUT;
							break;

						case WAIT_SELECTION:
							Sound.PlaySound( Sound.DECISION_SOUND );
							// Wait sets World's multiplier to its maximum before the window
							// closes.
							World.SetMultiplier( World.MULTIPLIER_MAX );
							transitionState = TRANSITION_OUT;
							break;

						case EXIT_SELECTION:
							Sound.PlaySound( Sound.CANCEL_SOUND );
							transitionState = TRANSITION_OUT;
							break;
					}
				}
				else if ( Control.GetPressed() == Control.UP_KEY && selection > SAVE_SELECTION )
				{
					// move selection
					Sound.PlaySound( Sound.CURSOR_SOUND );
					--selection;
				}
				else if ( Control.GetPressed() == Control.DOWN_KEY && selection < EXIT_SELECTION )
				{
					// move selection
					Sound.PlaySound( Sound.CURSOR_SOUND );
					++selection;
				}
			}
		}

		/*
		 *	Draw into buffer.
		 */
		public override void Draw( SpriteBatch spriteBatch )
		{
			// check for termination
			if ( !active )
				return;

			// draw window
			if ( transitionState != NO_TRANSITION )
			{
				int	mainDrawWidth,
					mainDrawHeight;

				// draw window during transition
				if ( transitionState == TRANSITION_IN )
				{
					// The textbox scales with elapsed time and is shifted right and down by the
					// shrunk amount times 4, so it grows from its bottom-right corner. At 100 ms
					// the size is 20 by 7 and the left edge sits 84 pixels right of MAIN_WINDOW_X.
					// Closing uses 1 minus the ratio, so the box shrinks toward the same corner.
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
			}
			else
			{
				// draw window and options
				DrawTextbox( spriteBatch, MAIN_WINDOW_X, MAIN_WINDOW_Y, MAIN_WINDOW_WIDTH, MAIN_WINDOW_HEIGHT, 0.75f );
				Text.DrawCenteredText( spriteBatch, "-Your House-", MAIN_WINDOW_X, 121 * 4, MAIN_WINDOW_Y, 0 );
				Text.DrawText( spriteBatch, "Save progress", MAIN_WINDOW_X, MAIN_WINDOW_Y, 2 );
				Text.DrawText( spriteBatch, "Wait (speed time until you move)", MAIN_WINDOW_X, MAIN_WINDOW_Y, 3 );
				Text.DrawText( spriteBatch, "Exit", MAIN_WINDOW_X, MAIN_WINDOW_Y, 4 );

				// draw pointer
				DrawPointer( spriteBatch, MAIN_WINDOW_X + 4, MAIN_WINDOW_Y + 4 + selection * 24 );
			}
		}

		/*
		 *	Check Widget's termination
		 */
		public override bool IsActive()
		{
			// Becomes false once the closing transition has completed.
			return active;
		}
	}
}
