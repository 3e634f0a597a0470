/*
 * Shows three full-screen help pages, each a 640-by-480 background image with fixed text drawn
 * over it, and returns to the title screen when dismissed. Left and right step between pages
 * within 0–2, and cancel starts a 500 ms fade; Update switches the game state only after that fade
 * has finished. LoadContent must fill the shared page images before any Draw, and the page count,
 * the loaded images and the cases in Draw have to agree.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

using Deadweed.Main;
using Game = Deadweed.Main.Game;

namespace Deadweed.Menu
{
	/*
	 *	Deadweed.Menu.Tutorial;
	 */
	public class Tutorial : Widget
	{
		/*
		 *	Source rectangle
		 */
		private static Rectangle tutorialSource = new Rectangle( 0, 0, 640, 480 );

		/*
		 *	Tutorial screen count
		 */
		private const int SCREEN_COUNT				= 3;

		/*
		 *	Sprites
		 */
		private static Texture2D[] tutorialSprite;

		/*
		 *	Booleans
		 */
		private int currentScreen;
		/// <summary>
		/// Cleared when the player cancels; from then on Update waits for the fade to end before
		/// leaving.
		/// </summary>
		private bool active;

		/*
		 *	Constructor
		 */
		public Tutorial()
			: base()
		{
			active = true;
			currentScreen = 0;
		}

		/*
		 *	Load media content.
		 */
		public static void LoadContent( ContentManager contentManager )
		{
			// Exactly SCREEN_COUNT textures are loaded, one for each page index.
			tutorialSprite = new Texture2D[SCREEN_COUNT];
			tutorialSprite[0] = contentManager.Load<Texture2D>( "Graphics/Tutorial1" );
			tutorialSprite[1] = contentManager.Load<Texture2D>( "Graphics/Tutorial2" );
			tutorialSprite[2] = contentManager.Load<Texture2D>( "Graphics/Tutorial3" );
		}

		/*
		 *	Update widget.
		 */
		public override void Update( GameTime gameTime )
		{
			// base.Update runs every frame, before the exit check.
			base.Update( gameTime );

			// check for termination
			if ( !active && Transition.GetState() == Transition.IDLE )
			{
				// The return skips input handling on the frame that leaves the tutorial.
				Game.SetState( Game.TITLE_STATE );
				return;
			}

			// check for input
			if ( Control.GetPressed() == Control.CANCEL_KEY )
			{
				// terminate tutorial
				Sound.PlaySound( Sound.CANCEL_SOUND );
				// The fade is requested before active is cleared, so the exit check finds
				// Transition busy and waits for the fade to end.
				Transition.FadeOut( 500 );
				active = false;
			}
			else if ( Control.GetPressed() == Control.LEFT_KEY && currentScreen > 0 )
			{
				// load a previous screen
				Sound.PlaySound( Sound.CURSOR_SOUND );
				// The limits keep currentScreen within 0 to SCREEN_COUNT - 1, so the texture index
				// and the page switch stay valid.
				--currentScreen;
			}
			else if ( Control.GetPressed() == Control.RIGHT_KEY && currentScreen < SCREEN_COUNT - 1 )
			{
				// load the next screen
				Sound.PlaySound( Sound.CURSOR_SOUND );
				++currentScreen;
			}
		}

		/*
		 *	Draw into buffer.
		 */
		public override void Draw( SpriteBatch spriteBatch )
		{
			// draw tutorial screen sprite
			spriteBatch.Draw( tutorialSprite[currentScreen], tutorialSource, Color.White );

			// The last argument of DrawText picks the text row and the x argument shifts the
			// column; the second column on the first page starts at 300 pixels.
			switch ( currentScreen )
			{
				case 0:
					// Titles are centred across 0–640, the full width the background is drawn to.
					Text.DrawCenteredText( spriteBatch, "-Basic Controls & Concepts-", 0, 160 * 4, 0, 0 );

					// Key names come from Control, so the instructions show the keys currently
					// mapped.
					Text.DrawText( spriteBatch, "Switch between tools with " + Control.GetKeyName( Control.SWITCH_DOWN_KEY ) + " and " + Control.GetKeyName( Control.SWITCH_UP_KEY ), -4, 0, 2 );
					Text.DrawText( spriteBatch, "Use tools or activate objects with " + Control.GetKeyName( Control.ACTION_KEY ), -4, 0, 3 );
					Text.DrawText( spriteBatch, "The objective is to pay off the debt on your farm. Interest will be", -4, 0, 5 );
					Text.DrawText( spriteBatch, "charged annually based on remaining debt. The game ends when you", -4, 0, 6 );
					Text.DrawText( spriteBatch, "run out of life or exceed your debt limit, or after 30 years pass by.", -4, 0, 7 );
					Text.DrawText( spriteBatch, "Acquire money by selling crops and flowers, or by hunting bears and", -4, 0, 9 );
					Text.DrawText( spriteBatch, "outlaws. Remember to make payments towards your debt at the", -4, 0, 10 );
					Text.DrawText( spriteBatch, "bank in town. You can save your progress at your house.", -4, 0, 11 );

					Text.DrawText( spriteBatch, "1. Active tool (w/ quantity)", -4, 0, 15 );
					Text.DrawText( spriteBatch, "2. Money available", -4, 0, 16 );
					Text.DrawText( spriteBatch, "3. Life remaining", -4, 0, 17 );
					Text.DrawText( spriteBatch, "4. Infamy rating", 75 * 4, 0, 15 );
					Text.DrawText( spriteBatch, "5. Current date (8 months per year)", 75 * 4, 0, 16 );
					Text.DrawText( spriteBatch, "6. Remaining time this month", 75 * 4, 0, 17 );
					break;

				case 1:
					Text.DrawCenteredText( spriteBatch, "-Farming: Your Financial Backbone-", 0, 160 * 4, 0, 0 );

					Text.DrawText( spriteBatch, "Plow your fields with the hoe tool, then plant crops with the", -4, 0, 2 );
					Text.DrawText( spriteBatch, "appropriate seed tool. Reefer plants are illegal, and can only be", -4, 0, 3 );
					Text.DrawText( spriteBatch, "planted in grassy areas in the northern wilderness.", -4, 0, 4 );
					Text.DrawText( spriteBatch, "Crops have 4 stages of growth before they ripen. Harvest ripe crops", -4, 0, 6 );
					Text.DrawText( spriteBatch, "with the sickle tool before the year ends. Rotate crops regularly to", -4, 0, 7 );
					Text.DrawText( spriteBatch, "maintain fast growth rates.", -4, 0, 8 );
					Text.DrawText( spriteBatch, "When drought strikes, crops grow slowly or not at all. Water your", -4, 0, 10 );
					Text.DrawText( spriteBatch, "fields with the watering can tool to maintain growth. Refill your can", -4, 0, 11 );
					Text.DrawText( spriteBatch, "at a well, or at the stream once the drought ends.", -4, 0, 12 );
					Text.DrawText( spriteBatch, "Activate your big sack of crops before the year ends", -4, 0, 14 );
					Text.DrawText( spriteBatch, "to sell on the local market. Buy a vehicle to sell", -4, 0, 15 );
					Text.DrawText( spriteBatch, "crops to distant markets for increased profit - if", -4, 0, 16 );
					Text.DrawText( spriteBatch, "you have time available for travel.", -4, 0, 17 );
					break;

				case 2:
					Text.DrawCenteredText( spriteBatch, "-Fundraising Techniques of Alternate Legality-", 0, 160 * 4, 0, 0 );

					Text.DrawText( spriteBatch, "Find available bounties by reading the wanted poster", 0, 0, 2 );
					Text.DrawText( spriteBatch, "in town. Hunt down bounties in the wilderness, but", 0, 0, 3 );
					Text.DrawText( spriteBatch, "make sure you have the right man!", 0, 0, 4 );
					Text.DrawText( spriteBatch, "Uncover buried treasure by repeatedly using your", 0, 0, 6 );
					Text.DrawText( spriteBatch, "shovel tool in the grass and dirt. You might find something", 0, 0, 7 );
					Text.DrawText( spriteBatch, "valuable if you dig around enough...", 0, 0, 8 );
					Text.DrawText( spriteBatch, "Bears are always dangerous, but drop valuable pelts when killed.", 0, 0, 10 );
					Text.DrawText( spriteBatch, "Wellweed bears are an endangered species, so harming them or", 0, 0, 11 );
					Text.DrawText( spriteBatch, "taking their pelts is prohibited by federal law.", 0, 0, 12 );
					Text.DrawText( spriteBatch, "Marshalls dispense summary justice to anyone they see", 0, 0, 14 );
					Text.DrawText( spriteBatch, "breaking the law. They'll be more numerous if you have", 0, 0, 15 );
					Text.DrawText( spriteBatch, "a high infamy rating, and may even attack on sight.", 0, 0, 16 );
					Text.DrawText( spriteBatch, "Infamy decreases if you stop breaking the law for a while.", 0, 0, 17 );
					break;
			}

			// Text colour is shared state. The navigation hints draw in silver, and white is
			// restored afterwards so later text is not tinted.
			Text.SetColor( Color.Silver );
			// Each page hint appears only when such a page exists: the first page has no Previous
			// hint and the last has no Next hint.
			if ( currentScreen > 0 )
				Text.DrawText( spriteBatch, "Previous Page: " + Control.GetKeyName( Control.LEFT_KEY ), 0, 111 * 4, 0 );

			// The hints sit on the bottom row at y = 444, with Previous on the left, Main Menu
			// centred and Next right-aligned at x = 640.
			Text.DrawCenteredText( spriteBatch, "Main Menu: " + Control.GetKeyName( Control.CANCEL_KEY ), 0, 160 * 4, 111 * 4, 0 );

			if ( currentScreen < SCREEN_COUNT - 1 )
				Text.DrawRightAlignedText( spriteBatch, "Next Page: " + Control.GetKeyName( Control.RIGHT_KEY ), 160 * 4, 111 * 4, 0 );

			Text.SetColor( Color.White );
		}
	}
}
