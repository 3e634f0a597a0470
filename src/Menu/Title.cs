/*
 * Runs the title menu: a six-entry list with an animated pointer, plus a side pane for settings or
 * credits. Update moves the cursor until an entry is confirmed, then records it in chosenSelection
 * and usually starts a fade-out. Once Transition is idle again, the next Update switches the game
 * state. Settings instead takes the updates until it reports itself inactive, which hands input
 * back to the menu. Draw reads the same selection fields, so the pointer and the side pane follow
 * the cursor.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using Deadweed.Main;
using Game = Deadweed.Main.Game;

namespace Deadweed.Menu
{
	public class Title : Widget
	{
		private const int MAIN_WINDOW_X = 32;
		private const int MAIN_WINDOW_Y = 104;

		private const int MAIN_WINDOW_WIDTH = 15;
		private const int MAIN_WINDOW_HEIGHT = 18;

		private const int INVENTORY_WINDOW_X = 200;
		private const int INVENTORY_WINDOW_Y = 104;

		private const int INVENTORY_WINDOW_WIDTH = 45;
		private const int INVENTORY_WINDOW_HEIGHT = 39;

		private const int CREDITS_WINDOW_X = 200;
		private const int CREDITS_WINDOW_Y = 104;

		private const int CREDITS_WINDOW_WIDTH = 47;
		private const int CREDITS_WINDOW_HEIGHT = 27;

		private const int NO_SELECTION = -1;

		private const int NEW_GAME_SELECTION = 0;
		private const int CONTINUE_SELECTION = 1;
		private const int TUTORIAL_SELECTION = 2;
		private const int SETTINGS_SELECTION = 3;
		private const int CREDITS_SELECTION = 4;
		private const int EXIT_GAME_SELECTION = 5;

		private static Texture2D titleSprite = null;

		/// <summary>
		/// Load our texture assets.
		/// </summary>
		/// <param name="contentManager">Contains all textures.</param>
		public new static void LoadContent(ContentManager contentManager)
		{
			// The new modifier hides Widget.LoadContent rather than chaining to it, so the textbox
			// and pointer textures load only if Widget.LoadContent is also called.
			titleSprite = contentManager.Load<Texture2D>("Graphics/Title");
		}

		// Rectangle used to draw the resource.
		private static Rectangle titleSource = new Rectangle(0, 0, 640, 480);

		/// <summary>
		/// Cursor index, kept between NEW_GAME_SELECTION (0) and EXIT_GAME_SELECTION (5) by the up
		/// and down checks.
		/// </summary>
		int selection;
		/// <summary>
		/// Confirmed entry, or NO_SELECTION while the menu is still taking cursor input.
		/// </summary>
		int chosenSelection;

		Settings gameSettings;

		bool canContinue;

		public Title() : base()
		{
			selection = NEW_GAME_SELECTION;
			chosenSelection = NO_SELECTION;
			// The settings pane is placed at the credits window origin (200, 104), the same spot
			// as the inventory window it is drawn over.
			gameSettings = new Settings(CREDITS_WINDOW_X, CREDITS_WINDOW_Y);

			try
			{
				// Only checks that the save file can be opened; any exception leaves Continue
				// unavailable.
				BinaryReader reader = new BinaryReader(File.Open("Save.dat", FileMode.Open));
				reader.Close();

				canContinue = true;
			}
			catch (Exception e)
			{
				canContinue = false;
			}
		}

		public override void Update(GameTime gameTime)
		{
			// Advances the pointer animation that Widget keeps in static fields.
			base.Update(gameTime);

			// If choice has been made.
			if (chosenSelection != NO_SELECTION && Transition.GetState() == Transition.IDLE)
			{
				// Reached only after the fade started on confirmation has finished.
				switch (chosenSelection)
				{
				// Start a new game of Deadweed.
				case NEW_GAME_SELECTION:
					Game.SetState(Game.GAME_STATE);
					break;
				case CONTINUE_SELECTION:
					Game.SetState(Game.CONTINUE_STATE);
					break;
				case TUTORIAL_SELECTION:
					Game.SetState(Game.TUTORIAL_STATE);
					break;
				case SETTINGS_SELECTION:
					// Settings receives every update while it is open; clearing chosenSelection
					// when it closes returns control to the cursor.
					gameSettings.Update(gameTime);
					if (!gameSettings.IsActive())
						chosenSelection = NO_SELECTION;
					break;
				case CREDITS_SELECTION:
					break;
				case EXIT_GAME_SELECTION:
					Game.SetState(Game.EXIT_STATE);
					break;
				}
			}
			else
			{
				// Confirm selection.
				if (Control.GetPressed() == Control.ACTION_KEY || Control.GetPressed() == Control.USE_KEY)
				{
					// Most entries play a sound, start a fade and record the choice; the state
					// change itself waits for the branch above.
					switch (selection)
					{
					// Start a new game of Deadweed.
					case NEW_GAME_SELECTION:
						Sound.PlaySound(Sound.DECISION_SOUND);
						Transition.FadeOut(Game.TRANSITION_LENGTH);
                        Sound.FadeOut();
						chosenSelection = NEW_GAME_SELECTION;
						break;
					case CONTINUE_SELECTION:
						// Can our we continue?
						if (canContinue)
						{
							// Without a save file, confirming Continue only plays the error sound
							// and leaves the menu as it was.
							Sound.PlaySound(Sound.DECISION_SOUND);
							Transition.FadeOut(Game.TRANSITION_LENGTH);
                            Sound.FadeOut();
							chosenSelection = CONTINUE_SELECTION;
						}
						else
							Sound.PlaySound(Sound.ERROR_SOUND);
						break;
					case TUTORIAL_SELECTION:
						Sound.PlaySound(Sound.DECISION_SOUND);
						Transition.FadeOut(Game.TRANSITION_LENGTH);
						chosenSelection = TUTORIAL_SELECTION;
						break;
					case SETTINGS_SELECTION:
						Sound.PlaySound(Sound.DECISION_SOUND);
						gameSettings.Activate();
						chosenSelection = SETTINGS_SELECTION;
						break;
					// Confirming Credits does nothing; Draw shows the credits pane whenever the
					// cursor rests on that entry.
					case CREDITS_SELECTION:
						break;
					case EXIT_GAME_SELECTION:
						Sound.PlaySound(Sound.DECISION_SOUND);
						Transition.FadeOut(Game.TRANSITION_LENGTH);
                        Sound.FadeOut();
						chosenSelection = EXIT_GAME_SELECTION;
						break;
					}
				}
				// Move cursor up.
				else if (Control.GetPressed() == Control.UP_KEY && selection > NEW_GAME_SELECTION)
				{
					// There is no wrap-around: pressing up on New Game or down on Exit Game is
					// ignored, with no sound.
					Sound.PlaySound(Sound.CURSOR_SOUND);
					selection--;
				}
				// Move cursor down.
				else if (Control.GetPressed() == Control.DOWN_KEY && selection < EXIT_GAME_SELECTION)
				{
					Sound.PlaySound(Sound.CURSOR_SOUND);
					selection++;
				}
			}
		}

		public override void Draw(SpriteBatch spriteBatch)
		{
			spriteBatch.Draw(titleSprite, titleSource, Color.White);

			// A 15 by 18 textbox spans 8 + 15*8 + 8 = 136 pixels wide and 8 + 18*8 + 8 = 160
			// pixels high.
			DrawTextbox(spriteBatch, MAIN_WINDOW_X, MAIN_WINDOW_Y, MAIN_WINDOW_WIDTH, MAIN_WINDOW_HEIGHT, 0.75f);

			Text.DrawText(spriteBatch, "New Game", MAIN_WINDOW_X, MAIN_WINDOW_Y, NEW_GAME_SELECTION);

			if (canContinue)
				Text.DrawText(spriteBatch, "Continue", MAIN_WINDOW_X, MAIN_WINDOW_Y, CONTINUE_SELECTION);
			else
			{
				// Continue is greyed out when there is no save; the colour is set back so the
				// later entries draw in white.
				Text.SetColor(Color.Silver);
				Text.DrawText(spriteBatch, "Continue", MAIN_WINDOW_X, MAIN_WINDOW_Y, CONTINUE_SELECTION);
				Text.SetColor(Color.White);
			}

			Text.DrawText(spriteBatch, "Tutorial", MAIN_WINDOW_X, MAIN_WINDOW_Y, TUTORIAL_SELECTION);

			Text.DrawText(spriteBatch, "Settings", MAIN_WINDOW_X, MAIN_WINDOW_Y, SETTINGS_SELECTION);
			Text.DrawText(spriteBatch, "Credits", MAIN_WINDOW_X, MAIN_WINDOW_Y, CREDITS_SELECTION);
			Text.DrawText(spriteBatch, "Exit Game", MAIN_WINDOW_X, MAIN_WINDOW_Y, EXIT_GAME_SELECTION);

			// Pointer for selection 2 is passed (36, 156), which DrawPointer shifts to (8, 160);
			// it is hidden once a choice is made.
			if (chosenSelection == NO_SELECTION)
				DrawPointer(spriteBatch, MAIN_WINDOW_X + 4, MAIN_WINDOW_Y + 4 + selection * 24);

			// The side pane follows the cursor, not a confirmed choice, so settings are drawn even
			// before they are opened.
			if (selection == SETTINGS_SELECTION)
			{
				DrawTextbox(spriteBatch, INVENTORY_WINDOW_X, INVENTORY_WINDOW_Y, INVENTORY_WINDOW_WIDTH, INVENTORY_WINDOW_HEIGHT, 0.75f);

				gameSettings.Draw(spriteBatch);
			}
			else if (selection == CREDITS_SELECTION)
			{
				DrawTextbox(spriteBatch, CREDITS_WINDOW_X, CREDITS_WINDOW_Y, CREDITS_WINDOW_WIDTH, CREDITS_WINDOW_HEIGHT, 0.75f);

				// Rows 2 and 5 are left empty to space out the credit groups.
				Text.DrawText(spriteBatch, "Dana Sample (artist, designer)", CREDITS_WINDOW_X, CREDITS_WINDOW_Y, 0);
				Text.DrawText(spriteBatch, "http://www.artist.example", CREDITS_WINDOW_X, CREDITS_WINDOW_Y, 1);

				Text.DrawText(spriteBatch, "Sam Placeholder (programmer, designer)", CREDITS_WINDOW_X, CREDITS_WINDOW_Y, 3);
				Text.DrawText(spriteBatch, "programmer@mail.example", CREDITS_WINDOW_X, CREDITS_WINDOW_Y, 4);

				Text.DrawText(spriteBatch, "Music licensed under Creative Commons", CREDITS_WINDOW_X, CREDITS_WINDOW_Y, 6);
				Text.DrawText(spriteBatch, "by Kim Composer:", CREDITS_WINDOW_X, CREDITS_WINDOW_Y, 7);
				Text.DrawText(spriteBatch, "http://www.youtube.com/composer", CREDITS_WINDOW_X, CREDITS_WINDOW_Y, 8);
			}
		}
	}
}
