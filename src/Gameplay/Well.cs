/*
 * Models a well that turns into a water tower and lets the player refill the watering can by
 * activating it. Update watches World's water gear and, when it reaches the tower setting,
 * converts the well: it moves the entity down a tile, blocks a 4-by-4 tile area and switches to
 * the tower sprite. Draw picks the sprite and a depth value from waterType, and Activate refills
 * the can.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using Deadweed.Main;

namespace Deadweed.Gameplay
{
	/*
	 * Deadweed.Gameplay.Well;
	 */
	class Well : Entity
	{
		public const int STORE_ACTIVATOR	= 0,
					DOCTOR_ACTIVATOR	= 1,
					BANK_ACTIVATOR		= 2,
					BUYER_ACTIVATOR		= 3;


		/*
		 *	Source rectangles
		 */
		private static Rectangle	towerSource = new Rectangle( 0, 0, 128, 229 ),
					wellSource		= new Rectangle( 0, 32, 32, 64 ),
					wellMapBox		= new Rectangle( 0, 32, 31, 31 );

		/*
		 *	Sprites
		 */
		private static Texture2D towerSprite;

		/*
		 *	Internal variables
		 */
		private int waterType;

		/*
		 * Constructor.
		 */
		public Well( int x, int y )
			: base( x, y, null )
		{
			// The collision box is the 31-by-31 area 32 pixels below the map position, which is
			// the lower half of the 32-by-64 well sprite.
			mapBoundingBox.X = mapPosition.X + wellMapBox.Left;
			mapBoundingBox.Y = mapPosition.Y + wellMapBox.Top;
			mapBoundingBox.Width = wellMapBox.Width;
			mapBoundingBox.Height = wellMapBox.Height;

			spritePosition.X = mapPosition.X;
			spritePosition.Y = mapPosition.Y;

			// The tile directly below the entity's tile is blocked as the well's base.
			World.BlockTile( x, y + 1, 1, true );

			waterType = 1;
		}

		/*
		 *	Load media content.
		 */
		public static void LoadContent( ContentManager contentManager )
		{
			towerSprite = contentManager.Load<Texture2D>( "Graphics/Tower" );
		}

		/*
		 *	Update entity.
		 */
		public override void Update( GameTime gameTime )
		{
			// waterType changes from 1 to 2 only here, so the conversion runs a single time.
			if ( waterType == 1 && World.GetWaterGear() == World.TOWER_WATER_GEAR )
			{
				mapPosition.Y += 32;

				// Shifting by 5 divides by 32 to get tile coordinates. At map position (320, 224)
				// the tile is (10, 7), and the loops block tiles 7–10 across and 4–7 down.
				int	tileX = mapPosition.X >> 5,
					tileY = mapPosition.Y >> 5;

				for ( int v = tileY - 3; v <= tileY; ++v )
					for ( int h = tileX - 3; h <= tileX; ++h )
						World.BlockTile( h, v, 1, true );

				spritePosition.X = mapPosition.X - 96;
				spritePosition.Y = mapPosition.Y - 205;
				waterType = 2;
			}
		}

		/*
		 *	Draw entity.
		 */
		public override void Draw( SpriteBatch spriteBatch )
		{
			if ( waterType == 1 )
			{
				// Depth grows with screen Y, so lower objects draw in front. A well 300 pixels
				// below the camera's top gets (300 - 8) / 544 ≈ 0.54, and anything higher on
				// screen clamps to 0.
				float	zValue = ( mapPosition.Y - Camera.GetPosition().Y - 8 ) / 544.0f;
				if ( zValue < 0 )
					zValue = 0;

				spriteBatch.Draw( Obstacle.GetSprite(), spritePosition - Camera.GetPosition(),
					wellSource, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, zValue );

			}
			else if ( waterType == 2 )
			{
				float	zValue = ( mapPosition.Y - Camera.GetPosition().Y - 140 ) / ( 128 * 4.5f );
				if ( zValue < 0 )
					zValue = 0;

				spriteBatch.Draw( towerSprite, spritePosition - Camera.GetPosition(),
					towerSource, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, zValue );
			}
		}

		/*
		 *	Activate entity (refill the bucket).
		 *	-return false if activation has failed, and the player should continue trying
		 */
		public override bool Activate( int x, int y )
		{
			// The refill happens only when the point is on the well, the watering can is the
			// active item and it holds fewer than 40; in that case 40 is added.
			if ( Collides( x, y ) && World.GetDashboard().GetActiveItem() == Dashboard.WATER_CAN_TOOL && World.GetDashboard().GetToolQuantity( Dashboard.WATER_CAN_TOOL ) < 40 )
			{
				Sound.PlaySound( Sound.REFILL_SOUND );
				World.GetDashboard().AddTool( Dashboard.WATER_CAN_TOOL, 40 );
				return true;
			}

			return false;
		}
	}
}
