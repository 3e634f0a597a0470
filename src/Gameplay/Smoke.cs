/*
 * Animates one puff of smoke that starts centred on a point, drifts sideways and upward with a
 * constant upward pull, and fades out over 900 ms. The constructor picks a random drift and pull.
 * Update moves the puff each frame and counts down its life, and Draw renders it with an alpha
 * that follows the remaining life. LoadContent must run before any puff is drawn, because every
 * instance shares the one static texture.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using Deadweed.Main;

namespace Deadweed.Gameplay
{
	/*
	 *	Deadweed.Gameplay.Smoke;
	 */
	class Smoke : Particle
	{
		/*
		 *	Constants
		 */
		private const int	SMOKE_SIZE = 64;

		private const int	MAX_VELOCITY_X = 2,
					MIN_VELOCITY_Y = 1,
					MAX_VELOCITY_Y = 2,
					MIN_GRAVITY = 1,
					MAX_GRAVITY = 1;

		private const float	REMAIN_TIME = 900;


		/*
		 *	Source rectangles
		 */
		private static Rectangle smokeSource = new Rectangle( 0, 0, SMOKE_SIZE, SMOKE_SIZE );


		/*
		 *	Sprites
		 */
		private static Texture2D smokeSprite;


		/*
		 *	Internal variables
		 */
		private Vector2 position,
				velocity;

		private Vector2 gravity;

		private float remainTime;

		private bool dead;


		/*
		 * Constructor for a puff of smoke.
		 */
		public Smoke( int x, int y )
			: base()
		{
			// Subtracting half of SMOKE_SIZE centres the 64-pixel sprite on (x, y); a puff at
			// (100, 50) has its top-left corner at (68, 18).
			position = new Vector2( x - SMOKE_SIZE * 0.5f, y - SMOKE_SIZE * 0.5f );

			if ( Dice.GetInt( 0, 1 ) == 0 )
				velocity = new Vector2( Dice.GetInt( 0, MAX_VELOCITY_X ), -Dice.GetInt( MIN_VELOCITY_Y, MIN_VELOCITY_Y ) );
			else
				velocity = new Vector2( -Dice.GetInt( 0, MAX_VELOCITY_X ), -Dice.GetInt( MIN_VELOCITY_Y, MIN_VELOCITY_Y ) );

			// The pull's Y is negative, so each Update makes the puff rise faster; a roll of 1
			// adds -0.25 to the vertical speed every frame.
			gravity = new Vector2( 0, -Dice.GetInt( MIN_GRAVITY, MAX_GRAVITY ) / 4.0f );

			remainTime = REMAIN_TIME;
			// With dead set, the fade countdown in Update and the faded branch in Draw apply from
			// the first frame.
			dead = true;
		}

		/*
		 *	Load media content.
		 */
		public static void LoadContent( ContentManager contentManager )
		{
			smokeSprite = contentManager.Load<Texture2D>( "Graphics/Smoke" );
		}

		/*
		 *	Update sprite.
		 */
		public override bool Update( GameTime gameTime )
		{
			// check for death
			if ( dead )
			{
				// Life is counted in milliseconds of game time, so the fade takes the same time at
				// any frame rate; Draw's alpha is remainTime / 900, which is 0.5 with 450 ms left.
				remainTime -= gameTime.ElapsedGameTime.Milliseconds;

				// fade out then recycle
				if ( remainTime <= 0 )
					return true;
			}

			// update pos
			position += velocity;

			// update velocity
			velocity += gravity;

			// False keeps the puff alive; the true returned above tells the caller the fade has
			// run out.
			return false;
		}

		/*
		 *	Draw into buffer.
		 */
		public override void Draw( SpriteBatch spriteBatch )
		{
			// draw rect
			if ( dead )
				spriteBatch.Draw( smokeSprite, position - Camera.GetPosition(),
					smokeSource, new Color( 1, 1, 1, remainTime / REMAIN_TIME ),
					0, Vector2.Zero, 1, SpriteEffects.None, 0.99f );
			else
				spriteBatch.Draw( smokeSprite, position - Camera.GetPosition(),
					smokeSource, Color.White,
					0, Vector2.Zero, 1, SpriteEffects.None, 0.99f );
		}

		/*
		 *	Returns whether particle is smoke.
		 */
		public override bool IsSmoke()
		{
			return true;
		}
	}
}
