using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace Deadweed.Gameplay
{
	class Pickup : Entity
	{

		// Oo its a baby grape vine! Constants of amazingness.
		const int MAX_VELOCITY_X = 1;
		const int MIN_VELOCITY_Y = 8;
		const int MAX_VELOCITY_Y = 10;
		const int MAX_OFFSET_Y = 4;
		const int MIN_GRAVITY = 2;
		const int MAX_GRAVITY = 2;
		const int PICKUP_SIZE = 24;
		const int PICKUP_COUNT = 10;

		// Pickup Types!
		public const int WEED_PICKUP_TYPE = 0;
		public const int BULLET_PICKUP_TYPE = 1;
		public const int SHELL_PICKUP_TYPE = 2;
		public const int SHOTGUN_PICKUP_TYPE = 3;
		public const int ASS_PICKUP_TYPE = 4;
		public const int DOLLAR_PICKUP_TYPE = 5;
		public const int COIN_PICKUP_TYPE = 6;
		public const int TOOTH_PICKUP_TYPE = 7;
		public const int RING_PICKUP_TYPE = 8;
		public const int WEDDING_PICKUP_TYPE = 9;


		// Instance variables
		static Texture2D pickupSprite;
		static Rectangle[] pickupSource;
		Vector2 position;
		Vector2 velocity;
		Vector2 gravity;
		float destinationY;
		int pickupType;
		bool readyForPickup;

		// Every other Pickup is going to have some bullshit boundingbox to
		// fight over, so i might as well encapsulate that headache in here!
		static Rectangle pickupMapBox = new Rectangle(0, 0, 23, 23);

		public Pickup(int x, int y, int type) : base(x, y, pickupSprite)
		{
			position = new Vector2(x-8, y);

			// Randomize (bwahahaha) Velocity (Halflife 2)
			if (Main.Dice.GetInt(0, 1) == 0)
			{
				// The X speed is either 0 or MAX_VELOCITY_X divided by 3 (rightward) or by 2
				// (leftward). The Y speed is always -MIN_VELOCITY_Y, because both bounds passed
				// are the same.
				velocity = new Vector2(
					Main.Dice.GetInt(0, MAX_VELOCITY_X) / 3.0f, // divide by 3 for good measure
					-Main.Dice.GetInt(MIN_VELOCITY_Y, MIN_VELOCITY_Y)
				);
			}
			else
			{
				velocity = new Vector2(
					-Main.Dice.GetInt(0, MAX_VELOCITY_X) / 2.0f,
					-Main.Dice.GetInt(MIN_VELOCITY_Y, MIN_VELOCITY_Y)
				);
			}

			gravity = new Vector2(
				0,
				Main.Dice.GetInt(MIN_GRAVITY, MAX_GRAVITY) / 2.0f
			);

			// Determine where the Item will drop
			if (Main.Dice.GetInt(0, 1) == 0)
			{
				destinationY = y + Main.Dice.GetInt(0, MAX_OFFSET_Y);
			}
			else
			{
				destinationY = y - Main.Dice.GetInt(0, MAX_OFFSET_Y);
			}

			// Check the upper bounds of the weed to see if it's OK
			if (destinationY < 0)
			{
				destinationY = 0;
			}

			// Check the bottom bounds of the weed to see if it's OK
			if (destinationY + 30 > World.GetCurrentMap().GetHeight() * 32)
			{
				destinationY = World.GetCurrentMap().GetHeight() * 32 - 30;
			}

			pickupType = type;
			dead = false;
			readyForPickup = false;
		}

		/// <summary>
		/// This must run before any pickup is drawn. Each type indexes a 24-pixel cell of a single
		/// sprite row, so type 3 maps to x = 72.
		/// </summary>
		public static void Initialize()
		{
			pickupSource = new Rectangle[PICKUP_COUNT];

			// find pickup source
			for (int i = 0; i < PICKUP_COUNT; i++)
			{
				pickupSource[i] = new Rectangle(i * PICKUP_SIZE, 0,
					PICKUP_SIZE, PICKUP_SIZE);
			}
		}

		public static void LoadContent(ContentManager contentManager)
		{
			pickupSprite = contentManager.Load<Texture2D>("Graphics/Pickups");
		}

		public override void Update(GameTime gameTime)
		{
			position += velocity;
			velocity += gravity;
			
			// Check the X bounds in the world
			if (position.X < 0)
			{
				velocity.X = -velocity.X;
				position.X = -position.X;
			}
			if (position.X + 24 > World.GetCurrentMap().GetWidth() * 32)
			{
				velocity.X = -velocity.X;
				position.X = (World.GetCurrentMap().GetWidth() * 32) -
					(position.X + 24 - (World.GetCurrentMap().GetWidth() * 32));
			}

			// Check to see if it hit the ground
			if (position.Y > destinationY && velocity.Y > 0)
			{
				velocity = gravity = Vector2.Zero;
				readyForPickup = true;
			}

			mapBoundingBox.X = (int)position.X + pickupMapBox.Left;
			mapBoundingBox.Y = (int)position.Y + pickupMapBox.Top;
			mapBoundingBox.Width = pickupMapBox.Width;
			mapBoundingBox.Height = pickupMapBox.Height;
		}

		public override void Draw(SpriteBatch spriteBatch)
		{
			// Depth comes from the landing height on screen, not the current height, so a pickup
			// keeps its layer while it arcs. Values below zero are clamped to 0.
			float layer = (destinationY - Camera.GetPosition().Y - 32) / 544;
			if (layer < 0)
				layer = 0;

			spriteBatch.Draw(pickupSprite,
				(position - Camera.GetPosition()),
				pickupSource[pickupType],
				Color.White,
				0,
				Vector2.Zero,
				1.0f,
				SpriteEffects.None,
				layer);
		}

		public override void ChillOut()
		{
			// Touching a pickup before it has landed does nothing. Setting dead first means the
			// grant happens once, provided the owner removes dead entities.
			if (readyForPickup)
			{
				dead = true;
				Main.Sound.PlaySound(Main.Sound.PICKUP_SOUND);
				switch (pickupType)
				{
					case WEED_PICKUP_TYPE:
						World.GetDashboard().AddTool(Dashboard.WEED_SEED_TOOL, 5);
						break;

					case COIN_PICKUP_TYPE:
						World.GetDashboard().AddMoney(10);
						break;

					case ASS_PICKUP_TYPE:
						World.GetDashboard().AddMoney(150);
						World.GetDashboard().AddInfamy(3);
						break;

					// Gives money instead of a RING_ITEM once the player already holds one or affection
					// has reached 100.
					case WEDDING_PICKUP_TYPE:
						if (World.GetDashboard().GetItemQuantity(Dashboard.RING_ITEM) != 0 ||
							World.GetAffection() >= 100)
							World.GetDashboard().AddMoney(175);
						else
							World.GetDashboard().AddInventory(Dashboard.RING_ITEM, 1);
						break;

					case RING_PICKUP_TYPE:
						World.GetDashboard().AddMoney(20);
						break;

					case TOOTH_PICKUP_TYPE:
						World.GetDashboard().AddMoney(30);
						break;

					case SHOTGUN_PICKUP_TYPE:
						// Upgrades the gun only while SHOTGUN_TOOL reports UNAVAILABLE_USES. Otherwise the pickup is
						// spent with no effect.
						if (World.GetDashboard().GetToolQuantity(Dashboard.SHOTGUN_TOOL) == Dashboard.UNAVAILABLE_USES)
							World.GetDashboard().UpgradeGun();
						break;

					case BULLET_PICKUP_TYPE:
						World.GetDashboard().AddTool(Dashboard.REVOLVER_TOOL, 5);
						break;

					case SHELL_PICKUP_TYPE:
						World.GetDashboard().AddTool(Dashboard.SHOTGUN_TOOL, 5);
						break;

					case DOLLAR_PICKUP_TYPE:
						World.GetDashboard().AddMoney(175);
						break;

					default:
						break;
				}
			}
		}

		public override int GetDamage()
		{
			return 0;
		}
	}
}
