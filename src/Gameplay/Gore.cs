using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Deadweed.Gameplay
{
	/// <summary>
	/// A pixel of gore.
	/// </summary>
	class Gore : Particle
	{
		/// <summary>
		/// Sizes and speeds are in pixels and pixels per update; GORE_SIZE also sets the sprite's
		/// source rectangle and the centring offset.
		/// </summary>
		private const int GORE_SIZE = 16;
		private const int MAX_VELOCITY_X = 4;
		private const int MIN_VELOCITY_Y = 8;
		private const int MAX_VELOCITY_Y = 30;
		private const int MAX_OFFSET_Y = 48;
		private const int MIN_GRAVITY = 1;
		private const int MAX_GRAVITY = 5;
		/// <summary>
		/// Milliseconds a landed pixel stays on screen while it fades out.
		/// </summary>
		private const float REMAIN_TIME = 300.0f;

		private static Texture2D goreSprite;
		private static Rectangle goreSource = new Rectangle(0, 0, GORE_SIZE, GORE_SIZE);

		/// <summary>
		/// Load spritesheet.
		/// </summary>
		/// <param name="contentManager">The content manager holding this resource.</param>
		public static void LoadContent(ContentManager contentManager)
		{
			goreSprite = contentManager.Load<Texture2D>("Graphics/Gore");
		}

		private Vector2 position;
		private Vector2 velocity;
		private Vector2 gravity;
		private float destinationY;
		private float remainTime;
		/// <summary>
		/// Set once the pixel has landed; after that it no longer moves and only its fade timer
		/// runs down.
		/// </summary>
		private bool dead;

		/// <summary>
		/// Create a new gore pixel.
		/// </summary>
		/// <param name="x">The pixel's x-coordinate.</param>
		/// <param name="y">The pixel's y-coordinate.</param>
		public Gore(int x, int y)
		{
			// Shifts by half the sprite size so the sprite is centred on (x, y), e.g. (100, 100)
			// gives a top-left corner of (92, 92).
			position = new Vector2(x - GORE_SIZE / 2, y - GORE_SIZE / 2);
			// The coin flip picks left or right, so the horizontal speed can share one
			// non-negative range for both directions.
			if (Main.Dice.GetInt(0, 1) == 0)
			{
				// The vertical speed is negated so the pixel starts out moving up, against the
				// downward gravity.
				velocity = new Vector2(Main.Dice.GetInt(0, MAX_VELOCITY_X), -Main.Dice.GetInt(MIN_VELOCITY_Y, MAX_VELOCITY_Y));
			}
			else
			{
				velocity = new Vector2(-Main.Dice.GetInt(0, MAX_VELOCITY_X), -Main.Dice.GetInt(MIN_VELOCITY_Y, MAX_VELOCITY_Y));
			}
			// Halving gives gravity in half-pixel steps, from 0.5 up to MAX_GRAVITY / 2 per
			// update.
			gravity = new Vector2(0.0f, Main.Dice.GetInt(MIN_GRAVITY, MAX_GRAVITY) / 2.0f);
			// The landing line can sit above or below the spawn point, so blood spreads around the
			// hit rather than only under it.
			if (Main.Dice.GetInt(0, 1) == 0)
			{
				destinationY = y + Main.Dice.GetInt(0, MAX_OFFSET_Y);
			}
			else
			{
				destinationY = y - Main.Dice.GetInt(0, MAX_OFFSET_Y);
			}
			remainTime = REMAIN_TIME;
			dead = false;
		}

		/// <summary>
		/// Update the pixel's position and status.
		/// </summary>
		/// <param name="gameTime">The time passed since last update.</param>
		/// <returns>True if the pixel has expired, false if not.</returns>
		public override bool Update(GameTime gameTime)
		{
			// Once landed, only the fade timer counts down; true tells the caller the particle can
			// be removed.
			if (dead)
			{
				remainTime -= gameTime.ElapsedGameTime.Milliseconds;
				if (remainTime <= 0.0f)
				{
					return true;
				}
				return false;
			}
			// Position moves before velocity changes, so the first step uses the full upward
			// launch speed.
			position += velocity;
			velocity += gravity;
			// The velocity check stops the pixel from landing while still rising through a
			// destination line above its start.
			if (position.Y > destinationY && velocity.Y > 0.0f)
			{
				// Zeroing both vectors freezes the pixel in place.
				velocity = gravity = Vector2.Zero;
				dead = true;
			}
			return false;
		}

		/// <summary>
		/// Draw the particle to the screen.
		/// </summary>
		/// <param name="spriteBatch">The widget's physical layer.</param>
		public override void Draw(SpriteBatch spriteBatch)
		{
			// Depth follows screen height so lower pixels sort in front. For example, 32 + 272
			// pixels below the camera gives 0.5. Only the low end is clamped.
			float depth = (position.Y - Camera.GetPosition().Y - 32) / 544.0f;
			if (depth < 0.0f)
			{
				depth = 0.0f;
			}
			if (dead)
			{
				// Alpha falls in step with the remaining time, e.g. 150 of 300 ms left draws at
				// half opacity.
				spriteBatch.Draw(goreSprite, position - Camera.GetPosition(), goreSource, new Color(1.0f, 1.0f, 1.0f, remainTime / REMAIN_TIME), 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, depth);
			}
			else
			{
				spriteBatch.Draw(goreSprite, position - Camera.GetPosition(), goreSource, Color.White, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, depth);
			}
		}
	}
}
