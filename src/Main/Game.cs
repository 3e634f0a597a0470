using System;
using System.IO;
using Microsoft.Xna.Framework;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Deadweed;
using Deadweed.Menu;
using Deadweed.Gameplay;

namespace Deadweed.Main
{
	/// <summary>
	/// This is the main type for your game
	/// </summary>
	public class Game : Microsoft.Xna.Framework.Game
	{
		public const int SCREEN_WIDTH = 640;
		public const int SCREEN_HEIGHT = 480;

		public const int NO_STATE = 0;
		public const int TITLE_STATE = 1;
		public const int GAME_STATE = 2;
		public const int CONTINUE_STATE = 3;
		public const int MENU_STATE = 4;
		public const int GAME_OVER_STATE = 5;
		public const int EXIT_STATE = 6;
		public const int TUTORIAL_STATE = 7;

		public const float TRANSITION_LENGTH = 500f;

		static GraphicsDeviceManager graphics;
		static SpriteBatch spriteBatch;

		static RenderTarget2D prePostTarget;
		static RenderTarget2D postTarget;

		static Widget title;
		static Deadweed.Menu.Status status;
		static int controlState; //game state that you're transitioning to
		static float sineTime;

		public Game()
		{
			// Windowed unless Settings.cfg exists; only its first byte is read, as a boolean for
			// full screen.
			bool fullScreen = false;
			if (File.Exists(Menu.Settings.SETTINGS_FILE_NAME))
			{
				BinaryReader file = new BinaryReader(File.Open(Menu.Settings.SETTINGS_FILE_NAME, FileMode.Open));
				fullScreen = file.ReadBoolean();
				file.Close();
			}
			
			graphics = new GraphicsDeviceManager(this);
			graphics.PreferredBackBufferWidth = SCREEN_WIDTH;
			graphics.PreferredBackBufferHeight = SCREEN_HEIGHT;
			graphics.IsFullScreen = fullScreen;
			graphics.PreferredDepthStencilFormat = DepthFormat.Depth24Stencil8;
			graphics.ApplyChanges();

			// Applying the device settings a second time is wrapped so a busy graphics card ends
			// the game with a message instead of an unhandled exception.
			try
			{
				graphics.ApplyChanges();
			}
			catch
			{
				Console.WriteLine("Unable to set the graphics device - please close any other programs that require use of the graphics card.");
				Exit();
			}

			Content.RootDirectory = "Content";
		}

		/// <summary>
		/// Allows the game to perform any initialization it needs to before starting to run.
		/// This is where it can query for any required services and load any non-graphic
		/// related content.  Calling base.Initialize will enumerate through any components
		/// and initialize them as well.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();

			// Hides the window's close, minimise and maximise buttons, so leaving goes through
			// EXIT_STATE.
			Form form = (Form)System.Windows.Forms.Control.FromHandle(Window.Handle);
			form.ControlBox = false;

			Logging.Initialize();
			Control.Initialize();
			Sound.Initialize();
			Transition.Initialize();
			Dice.Initialize();
			Entity.Initialize();
			Tile.Initialize();
			Obstacle.Initialize();
			Bear.Initialize();
			Pickup.Initialize();
			Dashboard.Initialize();
			Truck.Initialize();
			Waterfall.Initialize();

			controlState = NO_STATE;
			// SetState reads controlState, so it has to be NO_STATE first; that makes the title
			// music start on the first launch.
			SetState(TITLE_STATE);
			sineTime = 0;
		}

		/// <summary>
		/// LoadContent will be called once per game and is the place to load
		/// all of your content.
		/// </summary>
		protected override void LoadContent()
		{
			// Create a new SpriteBatch, which can be used to draw textures.
			spriteBatch = new SpriteBatch(GraphicsDevice);

			// The scene is drawn into prePostTarget first so the drought shimmer can resample the
			// finished frame, sprites included, rather than tint each sprite.
			prePostTarget = new RenderTarget2D(GraphicsDevice, GraphicsDevice.PresentationParameters.BackBufferWidth, GraphicsDevice.PresentationParameters.BackBufferHeight, 1, SurfaceFormat.Color);
			// postTarget holds the frame while a fade is running, so Transition.Draw can blend the
			// whole image; with no fade the frame goes straight to the back buffer.
			postTarget = new RenderTarget2D(GraphicsDevice, GraphicsDevice.PresentationParameters.BackBufferWidth, GraphicsDevice.PresentationParameters.BackBufferHeight, 1, SurfaceFormat.Color);

			//load that needs to happen straight away
			Text.LoadContent(Content);
			Sound.LoadContent(Content);
			Transition.LoadContent(Content);
			Widget.LoadContent(Content);

			//menu
			Title.LoadContent(Content);
			Tutorial.LoadContent(Content);
			Jail.LoadContent(Content);
			//gameplay
			World.LoadContent(Content);
			Map.LoadContent(Content);
			Tile.LoadContent(Content);
			Obstacle.LoadContent(Content);
			Farmer.LoadContent(Content);
			Bear.LoadContent(Content);
			Ranger.LoadContent(Content);
			Bandit.LoadContent(Content);
			Bullet.LoadContent(Content);
			Gore.LoadContent(Content);
			Clod.LoadContent(Content);
			Merchant.LoadContent(Content);
			Pickup.LoadContent(Content);
			Well.LoadContent(Content);
			Tower.LoadContent(Content);
			Waterfall.LoadContent(Content);
			Plow.LoadContent(Content);
			Truck.LoadContent(Content);
			Wife.LoadContent(Content);
			Train.LoadContent(Content);
			Smoke.LoadContent(Content);
			Bridge.LoadContent(Content);
			Dashboard.LoadContent(Content);
		}

		/// <summary>
		/// Allows the game to run logic such as updating the world,
		/// checking for collisions, gathering input, and playing audio.
		/// </summary>
		/// <param name="gameTime">Provides a snapshot of timing values.</param>
		protected override void Update(GameTime gameTime)
		{
			//receive input
			Control.Update();

			Sound.Update(gameTime);

			//update transition
			if (Transition.GetState() != 0)
			{
				Transition.Update(gameTime);
				if (Transition.GetState() != 0)
				{
					return;
				}
			}

			// The shimmer phase only advances during a drought or on map type 2. It is wrapped
			// into [0, 2*3.14); for example 7.0 becomes about 0.72.
			if (World.IsDrought() || World.GetCurrentMapType() == Map.ROAD_MAP)
			{
                sineTime += gameTime.ElapsedGameTime.Milliseconds/300f;
                while (sineTime >= 2 * 3.14f)
                {
                    sineTime -= 2 * 3.14f;
                }
			}

			//update state
			switch (controlState)
			{
				case TITLE_STATE:
					title.Update(gameTime);
					break;

				case TUTORIAL_STATE:
					title.Update(gameTime);
					break;

				case GAME_STATE:
					World.Update(gameTime);
					break;

				case MENU_STATE:
					World.GetDashboard().UpdateMoney(gameTime);
					status.Update(gameTime);
					break;

				case EXIT_STATE:
					Exit();
					break;
			}
		}

		/// <summary>
		/// This is called when the game should draw itself.
		/// </summary>
		/// <param name="gameTime">Provides a snapshot of timing values.</param>
		protected override void Draw(GameTime gameTime)
		{
			base.Draw(gameTime);
			Text.SetFont(Text.PESCADERO);

			//special cases for rendering transitions in sepia for desert
			if ((controlState == MENU_STATE || controlState == GAME_STATE) && (World.IsDrought() || World.GetCurrentMapType() == Map.ROAD_MAP))
			{
				GraphicsDevice.SetRenderTarget(0, prePostTarget);
			}
			//base case
			else if (Transition.GetState() != 0)
			{
				GraphicsDevice.SetRenderTarget(0, postTarget);
			}
			else
			{
				GraphicsDevice.SetRenderTarget(0, null);
			}

			GraphicsDevice.Clear(Color.Black);

			// Begin screen space rendering
			spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
			graphics.GraphicsDevice.SamplerStates[0].MagFilter = TextureFilter.None;

			switch (controlState)
			{
				case TITLE_STATE:
					title.Draw(spriteBatch);
					break;

				case TUTORIAL_STATE:
					title.Draw(spriteBatch);
					break;

				case MENU_STATE:
					World.Draw(spriteBatch, graphics, true);
					if (World.IsDrought() || World.GetCurrentMapType() == Map.ROAD_MAP)
					{
						// The batch has to end before the render target changes, or the sprites
						// queued so far land on the wrong surface.
						spriteBatch.End();

						//draw the sepia tone for the desert scene, covering even the always-coloured sprites
						if (Transition.GetState() != 0)
						{
							GraphicsDevice.SetRenderTarget(0, postTarget);
						}
						else
						{
							GraphicsDevice.SetRenderTarget(0, null);
						}

						// Begin screen space rendering
						spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
						graphics.GraphicsDevice.SamplerStates[0].MagFilter = TextureFilter.None;
						if (World.GetCurrentMapType() == Map.ROAD_MAP)
						{
							// Map type 2 uses a fixed strength of 0.2; a drought scales with its
							// elapsed time divided by 5.
							Transition.DrawDrought(spriteBatch, graphics, prePostTarget, GraphicsDevice.PresentationParameters.BackBufferWidth, GraphicsDevice.PresentationParameters.BackBufferHeight, 0.2f, sineTime);
						}
						else
						{
							Transition.DrawDrought(spriteBatch, graphics, prePostTarget, GraphicsDevice.PresentationParameters.BackBufferWidth, GraphicsDevice.PresentationParameters.BackBufferHeight, World.GetDroughtTime()/5f, sineTime);
						}
                        // Begin is called again right after DrawDrought, so DrawDrought must have
                        // ended the batch begun above it.
                        spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
						graphics.GraphicsDevice.SamplerStates[0].MagFilter = TextureFilter.None;
					}
					// The UI is drawn after the sepia pass, so the dashboard keeps its colours.
					World.DrawUI(spriteBatch, true);
					status.Draw(spriteBatch);
					break;

				case GAME_STATE:
					World.Draw(spriteBatch, graphics, false);
					if (World.IsDrought() || World.GetCurrentMapType() == Map.ROAD_MAP)
					{
						spriteBatch.End();

						//draw the sepia tone for the desert scene, covering even the always-coloured sprites
						if (Transition.GetState() != 0)
						{
							GraphicsDevice.SetRenderTarget(0, postTarget);
						}
						else
						{
							GraphicsDevice.SetRenderTarget(0, null);
						}

						// Begin screen space rendering
						spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
						graphics.GraphicsDevice.SamplerStates[0].MagFilter = TextureFilter.None;
						if (World.GetCurrentMapType() == Map.ROAD_MAP)
						{
							Transition.DrawDrought(spriteBatch, graphics, prePostTarget, GraphicsDevice.PresentationParameters.BackBufferWidth, GraphicsDevice.PresentationParameters.BackBufferHeight, 0.2f, sineTime);
						}
						else
						{
							Transition.DrawDrought(spriteBatch, graphics, prePostTarget, GraphicsDevice.PresentationParameters.BackBufferWidth, GraphicsDevice.PresentationParameters.BackBufferHeight, World.GetDroughtTime()/5f, sineTime);
						}
                        spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
						graphics.GraphicsDevice.SamplerStates[0].MagFilter = TextureFilter.None;
					}
					World.DrawUI(spriteBatch, false);
					break;
			}
			// When a fade is running, the finished frame in postTarget is drawn to the back buffer
			// through the fade.
			if (Transition.GetState() != 0)
			{
				spriteBatch.End();
				GraphicsDevice.SetRenderTarget(0, null);

				// Begin screen space rendering
				spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
				graphics.GraphicsDevice.SamplerStates[0].MagFilter = TextureFilter.None;
				Transition.Draw(spriteBatch, postTarget, GraphicsDevice.PresentationParameters.BackBufferWidth, GraphicsDevice.PresentationParameters.BackBufferHeight);
			}
			else
			{
				spriteBatch.End();
			}
		}

		/// <summary>
		/// Load the chosen state only when the transition to black has finished.
		/// </summary>
		/// <param name="state">The state to change to.</param>
		public static void SetState(int state)
		{
			switch (state)
			{
				case TITLE_STATE:
					Transition.FadeIn(500f);
					// Coming back from the tutorial keeps the title music playing instead of
					// restarting it.
					if (controlState != TUTORIAL_STATE)
					{
						Sound.StopMusic();
						Sound.PlayMusic(Sound.TITLE_MUSIC, false);
					}
					title = new Title();
					break;

				case TUTORIAL_STATE:
					Transition.FadeIn(500f);
					title = new Tutorial();
					break;

				case GAME_STATE:
					if (controlState == TITLE_STATE)
					{
						Sound.StopMusic();
						Sound.PlayMusic(Sound.GAME_MUSIC, true);
						NewGame();
					}
					break;

				case CONTINUE_STATE:
					if (controlState == TITLE_STATE)
					{
						Sound.StopMusic();
						Sound.PlayMusic(Sound.GAME_MUSIC, true);
						title = null;
						World.Continue();
					}
					break;

				case MENU_STATE:
					status = new Status();
					break;
			}
			if (state == CONTINUE_STATE)
			{
				controlState = GAME_STATE;
				return;
			}
			controlState = state;
		}

		public static void NewGame()
		{
			title = null;
			World.NewGame();
		}

		/// <summary>
		/// If ApplyChanges fails, IsFullScreen keeps the requested value even though the device did
		/// not switch.
		/// </summary>
		public static void SetFullscreen(bool fullscreen)
		{
			graphics.IsFullScreen = fullscreen;
			try
			{
				graphics.ApplyChanges();
			}
			catch
			{
				Console.WriteLine("Unable to set the graphics device - please close any other programs that require use of the graphics card.");
			}
		}

		public static bool IsFullscreen()
		{
			return graphics.IsFullScreen;
		}
	}
}
