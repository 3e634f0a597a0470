/*
 * Draws an animated 128-pixel waterfall that cross-fades into a dry bed while the world is in
 * drought. Initialize builds the four frame rectangles and LoadContent loads both textures. Both
 * must run before Draw, which reads the shared static frames and the drought progress from World.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using Deadweed.Main;

namespace Deadweed.Gameplay
{
	/*
	 *	Deadweed.Gameplay.Waterfall;
	 */
	class Waterfall : Entity
	{
		public const	int STORE_ACTIVATOR	= 0,
						DOCTOR_ACTIVATOR	= 1,
						BANK_ACTIVATOR		= 2,
						BUYER_ACTIVATOR		= 3;

		// source rectangles
		private static Rectangle[]	fallSource;

		// sprites
		private static Texture2D fallSprite;
		private static Texture2D drySprite;

		// dry fall source
		private static Rectangle drySource = new Rectangle( 0, 0, 128, 128 );


		/*
		 * Constructor.
		 */
		public Waterfall( int x, int y )
			: base( x, y, null )
		{
			// The map bounding box is set to zero size at the origin rather than around the
			// waterfall.
			mapBoundingBox.X = 0;
			mapBoundingBox.Y = 0;
			mapBoundingBox.Width = 0;
			mapBoundingBox.Height = 0;
			// The sprite is drawn 96 pixels up and to the left of the map position.
			spritePosition.X = mapPosition.X - 96;
			spritePosition.Y = mapPosition.Y - 96;
			animation = 1;
		}

		/*
		 *	Initialize statics
		 */
		public static void Initialize()
		{
			// The frames sit side by side in one strip, so frame i starts at x = i * 128 and frame
			// 2 starts at 256. The animationFrame read in Draw must stay within 0–3.
			fallSource = new Rectangle[4];
			for ( int i = 0; i < 4; ++i )
			{
				fallSource[i] = new Rectangle( i * 128, 0, 128, 128 );
			}
		}

		/*
		 *	Load media content.
		 */
		public static void LoadContent( ContentManager contentManager )
		{
			fallSprite = contentManager.Load<Texture2D>( "Graphics/Waterfall" );
			drySprite = contentManager.Load<Texture2D>( "Graphics/Dryfall" );
		}

		/*
		 *	Update entity.
		 */
		public override void Update( GameTime gameTime )
		{
			base.Update( gameTime );
		}

		/*
		 *	Draw entity.
		 */
		public override void Draw( SpriteBatch spriteBatch )
		{
			// check for drought
			if ( World.IsDrought() )
			{
				// fade during transition
				spriteBatch.Draw( fallSprite, spritePosition - Camera.GetPosition(),
					fallSource[animationFrame], new Color( 1, 1, 1, 1 - World.GetDroughtTime() ),
					0, Vector2.Zero, 1, SpriteEffects.None, 0.1f );

				// Both layers use the same depth. With a drought time of 0.25, the falling water
				// draws at alpha 0.75 and the dry bed at 0.25, so the two images blend.
				spriteBatch.Draw( drySprite, spritePosition - Camera.GetPosition(),
					drySource, new Color( 1, 1, 1, World.GetDroughtTime() ),
					0, Vector2.Zero, 1, SpriteEffects.None, 0.1f );
			}
			else
			{
				spriteBatch.Draw( fallSprite, spritePosition - Camera.GetPosition(),
					fallSource[animationFrame], Color.White,
					0, Vector2.Zero, 1, SpriteEffects.None, 0.1f );
			}
		}
	}
}
