using Deadweed.Main;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Deadweed.Menu
{
	/// <summary>
	/// A main game menu where a prisoner will inform the player of bounties available for the current stage.
	/// </summary>
	public class Jail : Widget
	{
		/// <summary>
		/// First textbox's x-coordinate.
		/// </summary>
		private const int MAIN_WINDOW_X = 200;

		/// <summary>
		/// First textbox's y-coordinate.
		/// </summary>
		private const int MAIN_WINDOW_Y = 64;

		/// <summary>
		/// First textbox's tile width.
		/// </summary>
		private const int MAIN_WINDOW_WIDTH = 28;

		/// <summary>
		/// First textbox's tile height.
		/// </summary>
		private const int MAIN_WINDOW_HEIGHT = 38;

		/// <summary>
		/// Second textbox's x-coordinate.
		/// </summary>
		private const int REWARD_WINDOW_X = 200;

		/// <summary>
		/// Second textbox's y-coordinate.
		/// </summary>
		private const int REWARD_WINDOW_Y = 400;

		/// <summary>
		/// Second textbox's tile width.
		/// </summary>
		private const int REWARD_WINDOW_WIDTH = 28;

		/// <summary>
		/// Second textbox's tile height.
		/// </summary>
		private const int REWARD_WINDOW_HEIGHT = 3;

		/// <summary>
		/// Lonely textbox's x-coordinate.
		/// </summary>
		private const int MINI_WINDOW_X = 208;

		/// <summary>
		/// Lonely textbox's y-coordinate.
		/// </summary>
		private const int MINI_WINDOW_Y = 192;

		/// <summary>
		/// Lonely textbox's tile width.
		/// </summary>
		private const int MINI_WINDOW_WIDTH = 32;

		/// <summary>
		/// Lonely textbox's tile height.
		/// </summary>
		private const int MINI_WINDOW_HEIGHT = 6;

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
		/// Amount of delay before input is accepted.
		/// </summary>
		private const float INITIAL_DELAY = 100.0f;

		/// <summary>
		/// Amount of delay before incrementing or decrementing selection.
		/// </summary>
		private const int INCREMENT_DELAY = 800;

		/// <summary>
		/// The source rectangle for the actual wanted poster.
		/// </summary>
		private static Rectangle wantedSource = new Rectangle(0, 0, 240, 320);

		/// <summary>
		/// The wanted poster sprites.
		/// </summary>
		private static Texture2D[] wantedSprite;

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
		/// Whether the window is active.
		/// </summary>
		private bool active;

		/// <summary>
		/// Construct Jail.
		/// </summary>
		public Jail()
		{
			// The jail window opens with a transition like the store. inputDelay starts at
			// INITIAL_DELAY.
			transitionTime = 0;
			transitionState = TRANSITION_IN;
			inputDelay = INITIAL_DELAY;
			active = true;
			// FinishMoney is called before BumpMoney each time the jail opens.
			Gameplay.World.GetDashboard().FinishMoney();
			Gameplay.World.GetDashboard().BumpMoney();
		}

		/// <summary>
		/// Load the wanted posters.
		/// </summary>
		/// <param name="contentManager">This states's resources.</param>
		public static void LoadContent(ContentManager contentManager)
		{
			// The array is sized by TYPE_MAX and indexed by bounty type. Every type returned by
			// GetBountyType while a bounty is shown needs a texture here, or Draw gets null.
			wantedSprite = new Texture2D[Gameplay.Bandit.BANDIT_TYPE_COUNT];
			wantedSprite[Gameplay.World.TYPE_WALLITZ] = contentManager.Load<Texture2D>("Graphics/Wanted0");
			wantedSprite[Gameplay.World.TYPE_MOLLOCK] = contentManager.Load<Texture2D>("Graphics/Wanted1");
			wantedSprite[Gameplay.World.TYPE_HUGABEAR] = contentManager.Load<Texture2D>("Graphics/Wanted2");
			wantedSprite[Gameplay.World.TYPE_SCORPERUHS] = contentManager.Load<Texture2D>("Graphics/Wanted3");
			wantedSprite[Gameplay.World.TYPE_GHEIST] = contentManager.Load<Texture2D>("Graphics/Wanted4");
			wantedSprite[Gameplay.World.TYPE_DEPUTY] = contentManager.Load<Texture2D>("Graphics/Wanted5");
		}

		/// <summary>
		/// Perform game logic for this frame.
		/// </summary>
		/// <param name="gameTime">The time passed since last update.</param>
		public override void Update(GameTime gameTime)
		{
			// No input is read until the open or close transition has finished.
			if (transitionState != NO_TRANSITION)
			{
				transitionTime += gameTime.ElapsedGameTime.Milliseconds;
				if (transitionTime > TRANSITION_LENGTH)
				{
					if (transitionState == TRANSITION_OUT)
					{
						active = false;
					}
					transitionTime = 0;
					transitionState = NO_TRANSITION;
					// Returning here skips input for the frame in which the transition ends.
					return;
				}
			}
			else
			{
				// No button is taken until inputDelay has counted down.
				if (inputDelay > 0)
				{
					inputDelay -= gameTime.ElapsedGameTime.Milliseconds;
				}
				// A, B and L all close the menu. Closing is also the only way to accept the
				// bounty.
				else if (Main.Control.GetPressed() == Control.ACTION_KEY || Main.Control.GetPressed() == Control.CANCEL_KEY || Main.Control.GetPressed() == Control.USE_KEY)
				{
					Main.Sound.PlaySound(Sound.CANCEL_SOUND);
					transitionState = TRANSITION_OUT;
					// When no bounty is left, closing only dismisses the notice.
					if (Gameplay.World.GetBountyType() != Gameplay.World.TYPE_EMPTY)
					{
						Gameplay.World.AcceptBounty();
					}
				}
			}
		}

		/// <summary>
		/// Draw the textbox to the screen.
		/// </summary>
		/// <param name="spriteBatch">The widget's physical layer.</param>
		public override void Draw(SpriteBatch spriteBatch)
		{
			if (!active)
			{
				return;
			}
			// The poster layout is used while a bounty exists; otherwise a smaller notice window
			// is shown. Each has its own growing transition.
			if (Gameplay.World.GetBountyType() != Gameplay.World.TYPE_EMPTY)
			{
				if (transitionState != NO_TRANSITION)
				{
					int width;
					int height;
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
					// The tile width and height scale with the transition time, as in the store.
					DrawTextbox(spriteBatch, MAIN_WINDOW_X + (MAIN_WINDOW_WIDTH - width) * 4, MAIN_WINDOW_Y + (MAIN_WINDOW_HEIGHT - height) * 4, width, height, 0.75f);
				}
				else
				{
					DrawTextbox(spriteBatch, MAIN_WINDOW_X, MAIN_WINDOW_Y, MAIN_WINDOW_WIDTH, MAIN_WINDOW_HEIGHT, 0.75f);
					// The poster is drawn from the window's top-left corner with a fixed 240 by
					// 320 source, whatever the texture size.
					spriteBatch.Draw(wantedSprite[Gameplay.World.GetBountyType()], new Vector2(MAIN_WINDOW_X, MAIN_WINDOW_Y), wantedSource, Color.White);
					DrawTextbox(spriteBatch, REWARD_WINDOW_X, REWARD_WINDOW_Y, REWARD_WINDOW_WIDTH, REWARD_WINDOW_HEIGHT, 0.75f);
					// The reward is read from the world on every frame, so it follows the current
					// bounty.
					Main.Text.DrawText(spriteBatch, "Reward: $" + Gameplay.World.GetBountyPrice(), REWARD_WINDOW_X, REWARD_WINDOW_Y, 0);
				}
			}
			else if (transitionState != NO_TRANSITION)
			{
				int width;
				int height;
				if (transitionState == TRANSITION_IN)
				{
					width = (int)(MINI_WINDOW_WIDTH * transitionTime / TRANSITION_LENGTH);
					height = (int)(MINI_WINDOW_HEIGHT * transitionTime / TRANSITION_LENGTH);
				}
				else
				{
					width = (int)(MINI_WINDOW_WIDTH * (1.0f - transitionTime / TRANSITION_LENGTH));
					height = (int)(MINI_WINDOW_HEIGHT * (1.0f - transitionTime / TRANSITION_LENGTH));
				}
				// Same growth formula as above, applied to the smaller notice window.
				DrawTextbox(spriteBatch, MINI_WINDOW_X + (MINI_WINDOW_WIDTH - width) * 4, MINI_WINDOW_Y + (MINI_WINDOW_HEIGHT - height) * 4, width, height, 0.75f);
			}
			else
			{
				DrawTextbox(spriteBatch, MINI_WINDOW_X, MINI_WINDOW_Y, MINI_WINDOW_WIDTH, MINI_WINDOW_HEIGHT, 0.75f);
				Main.Text.DrawText(spriteBatch, "No more bounties available", MINI_WINDOW_X, MINI_WINDOW_Y, 0);
				Main.Text.DrawText(spriteBatch, "for this year.", MINI_WINDOW_X, MINI_WINDOW_Y, 1);
			}
		}

		/// <summary>
		/// Determine whether this widget should be drawn.
		/// </summary>
		/// <returns>True if this widget is active, false if not.</returns>
		public override bool IsActive()
		{
			return active;
		}
	}
}
