/*
 * Models one map cell: its ground type, movement and bullet blocking, farming timers, five
 * fertility values and an optional Obstacle that holds objects, plants, dig marks and
 * over-sprites. Initialize must run before any drawing, because every draw indexes the shared
 * sources table of 16-pixel quadrant rectangles it builds, and LoadContent supplies the shared
 * sheet texture. SetTerrain turns a placement code into a base ground type plus blocking flags,
 * and for props larger than one cell it writes sprites and blocking into neighbouring tiles above
 * and to the left in the same grid. CalculateBorders then sets per-quadrant sheet offsets from the
 * neighbours so that edges blend. Update advances the drought, plow and dig timers, and SaveTile
 * and LoadTile write and read one fixed field sequence.
 */
namespace Deadweed.Gameplay
{
	using System.IO;
	using Deadweed;
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Content;
	using Microsoft.Xna.Framework.Graphics;

	/// <summary>
	/// One grid cell, drawn as four 16x16 quadrants taken from one shared tile sheet. All tiles
	/// share the static texture and rectangle table, and each tile holds its own terrain, timers
	/// and obstacle.
	/// </summary>
	internal class Tile
	{
		/// <summary>
		/// Pixel size of a whole tile, and QUADRANT_SIZE below is the size of each quarter.
		/// Initialize and tileOffset use these values as the literals 32 and 16 rather than reading
		/// the constants.
		/// </summary>
		public const int TILE_SIZE = 32;

		public const int QUADRANT_SIZE = 16;

		public const int TILE_CORNER_COUNT = 4;

		public const int COMBINATIONS_PER_TILE = 5;

		/// <summary>
		/// The sheet is treated as a 10 by 10 grid of tile cells, which matches the first two
		/// dimensions of sources.
		/// </summary>
		public const int COLUMNS_PER_TILE_SHEET = 10;

		public const int ROWS_PER_TILE_SHEET = 10;

		public const int TYPES_PER_ROW = 2;

		/// <summary>
		/// Codes 0 to 13 are ground types, each with its own sheet cell in SetTerrain. Codes 14 to
		/// 59 are placement codes that SetTerrain resolves to one of those grounds plus an
		/// obstacle, so GetTerrain never returns them for the known props.
		/// </summary>
		public const int GRASS_TERRAIN = 0;

		public const int SOIL_TERRAIN = 1;

		public const int PARCHED_SOIL_TERRAIN = 2;

		public const int FARM_TERRAIN = 3;

		public const int PARCHED_FARM_TERRAIN = 4;

		public const int RIVER_TERRAIN = 5;

		public const int PARCHED_RIVER_TERRAIN = 6;

		public const int ROAD_TERRAIN = 7;

		public const int DIRT_TERRAIN = 8;

		public const int WASTELAND_TERRAIN = 9;

		public const int CLIFF_TERRAIN = 10;

		public const int FENCE_TERRAIN = 11;

		public const int PLANK_TERRAIN = 12;

		public const int DARK_PLANK_TERRAIN = 13;

		public const int BARREL1_TERRAIN = 14;

		public const int BARREL2_TERRAIN = 15;

		public const int CRATE1_TERRAIN = 16;

		public const int CRATE2_TERRAIN = 17;

		public const int TOMBSTONE1_TERRAIN = 18;

		public const int TOMBSTONE2_TERRAIN = 19;

		public const int TOMBSTONE3_TERRAIN = 20;

		public const int TOMBSTONE4_TERRAIN = 21;

		public const int CROSS1_TERRAIN = 22;

		public const int CROSS2_TERRAIN = 23;

		public const int CROSS3_TERRAIN = 24;

		public const int SKULL_TERRAIN = 25;

		public const int BIGCRATE1_TERRAIN = 26;

		public const int BIGCRATE2_TERRAIN = 27;

		public const int BIGBARREL_TERRAIN = 28;

		public const int GRAVE1_TERRAIN = 29;

		public const int GRAVE2_TERRAIN = 30;

		public const int GRAVE3_TERRAIN = 31;

		public const int GRAVE4_TERRAIN = 32;

		public const int TRACK_TERRAIN = 33;

		public const int LAMP_TERRAIN = 34;

		public const int ROCK1_TERRAIN = 35;

		public const int ROCK2_TERRAIN = 36;

		public const int ROCK3_TERRAIN = 37;

		public const int ROCK4_TERRAIN = 38;

		public const int HUGECRATE_TERRAIN = 39;

		public const int HUGEBUSH1_TERRAIN = 40;

		public const int HUGEBUSH2_TERRAIN = 41;

		public const int BIGBUSH1_TERRAIN = 42;

		public const int BIGBUSH2_TERRAIN = 43;

		public const int BUSH1_TERRAIN = 44;

		public const int DEADBUSH1_TERRAIN = 45;

		public const int DEADBUSH2_TERRAIN = 46;

		public const int BUSH2_TERRAIN = 47;

		public const int TREE1_TERRAIN = 48;

		public const int TREE2_TERRAIN = 49;

		public const int DEADTREE1_TERRAIN = 50;

		public const int DEADTREE2_TERRAIN = 51;

		public const int TUNNEL_TERRAIN = 52;

		public const int TREE3_TERRAIN = 53;

		public const int TREE4_TERRAIN = 54;

		public const int TALLTREE_TERRAIN = 55;

		public const int SLAB1_TERRAIN = 56;

		public const int SLAB2_TERRAIN = 57;

		public const int HUGETREE1_TERRAIN = 58;

		public const int HUGETREE2_TERRAIN = 59;

		/// <summary>
		/// SetTerrain never stores this code in type. It sets the blank flag instead, and Draw,
		/// DrawAdditive and DrawGraphic then return early.
		/// </summary>
		public const int BLANK_TERRAIN = 99;

		/// <summary>
		/// AddFlower adds a flower only when its Main.Dice roll returns exactly this value.
		/// </summary>
		public const int FLOWER_CHANCE = 15;

		/// <summary>
		/// Upper cap for every fertility entry. The constructor fills all five entries with it, and
		/// Cleanup adds 20 and clamps back to it.
		/// </summary>
		public const int MAX_FERTILITY = 100;

		/// <summary>
		/// Milliseconds before a horse-plowed farm tile with no plant reverts to soil. Harvest and
		/// Cleanup scale it by a dice roll between 97 and 103 percent: a roll of 100 gives 45000
		/// ms, and a roll of 97 gives 43650 ms.
		/// </summary>
		public const int PLOW_FLIP_LENGTH = 45000;

		/// <summary>
		/// Dig time a tile must accumulate in AddDigTime before loot is rolled and the dig mark is
		/// set. It is also the upper bound for the random start that Parch and UnParch pass to
		/// Main.Dice.
		/// </summary>
		public const int DIG_THRESHOLD = 2000;

		private static Texture2D tileSprite;

		/// <summary>
		/// Indexed as [sheet column, sheet row, quadrant], filled once by Initialize and read by
		/// every draw method.
		/// </summary>
		private static Rectangle[,,] sources;

		/// <summary>
		/// Pixel offsets of the four quadrants inside a tile, in the order top-left, top-right,
		/// bottom-left, bottom-right. Quadrant index i means the same corner in sources, in the
		/// border offsets and in the draw loops.
		/// </summary>
		private static Vector2[] tileOffset = new Vector2[]
		{
			new Vector2(0f, 0f),
			new Vector2(16f, 0f),
			new Vector2(0f, 16f),
			new Vector2(16f, 16f)
		};

		/// <summary>
		/// Ground type used by the farming, drought and border logic. For the known props it is the
		/// resolved ground and never the placement code.
		/// </summary>
		private int type;

		/// <summary>
		/// Grid coordinates of this tile. SetTerrain uses them to reach neighbours, so a multi-cell
		/// prop needs up to three columns to its left and three rows above it to exist in the grid.
		/// </summary>
		private int tileX;

		private int tileY;

		/// <summary>
		/// Sheet cell and per-quadrant offsets used to draw the ground. SetTerrain and LoadTile
		/// create it, so it is null on a new tile until one of them runs.
		/// </summary>
		private TileGraphic baseGraphic;

		/// <summary>
		/// Null means bare ground. When set, it carries any object sprite, over-sprite, plant or
		/// dig mark on this cell.
		/// </summary>
		private Obstacle obstacle;

		/// <summary>
		/// Blocks walkers when true. IsBlocked combines it with passBullet for projectiles.
		/// </summary>
		private bool blocked;

		private bool passBullet;

		/// <summary>
		/// Milliseconds left before a planted-free farm tile reverts to soil under the horse plow.
		/// Update only counts it down while it is positive.
		/// </summary>
		private int plowFlip;

		/// <summary>
		/// Zero while idle. Once Parch or UnParch seed it, Update adds elapsed time until it
		/// reaches 2000, and then parches or restores the tile depending on the drought at that
		/// moment.
		/// </summary>
		private int moistureFlip;

		/// <summary>
		/// Five fertility values, all passed to the obstacle whenever it grows or gets a plant.
		/// </summary>
		private int[] fertility = new int[5];

		/// <summary>
		/// Accumulated dig time. Between zero and DIG_THRESHOLD it decays in Update; at or above
		/// the threshold it stays put.
		/// </summary>
		private int dig;

		/// <summary>
		/// Set only by the BLANK_TERRAIN case of SetTerrain or by LoadTile, and no other method
		/// clears it.
		/// </summary>
		private bool blank;

		/// <summary>
		/// type starts at 0, which is GRASS_TERRAIN, and baseGraphic stays null, so SetTerrain or
		/// LoadTile must run before drawing or CalculateBorders.
		/// </summary>
		public Tile(int x, int y)
		{
			this.obstacle = null;
			// Every one of the five fertility slots starts at the cap.
			for (int i = 0; i < 5; i++)
			{
				this.fertility[i] = MAX_FERTILITY;
			}
			this.tileX = x;
			this.tileY = y;
			this.blank = false;
		}

		/// <summary>
		/// Builds the rectangle for every sheet cell and quadrant once, so each draw call is a
		/// plain table lookup. Example: column 3, row 2, quadrant 3 gives x = 3*32+16 = 112 and y =
		/// 2*32+16 = 80, with a size of 16x16.
		/// </summary>
		public static void Initialize()
		{
			sources = new Rectangle[10, 10, 4];
			for (int i = 0; i < 4; i++)
			{
				int pixelX;
				// Quadrants 0 and 2 are the left half of a cell, and 1 and 3 are the right half.
				if (i == 0 || i == 2)
				{
					pixelX = 0;
				}
				else
				{
					pixelX = 16;
				}
				int pixelY;
				// Quadrants 0 and 1 are the top half, and 2 and 3 are the bottom half.
				if (i == 0 || i == 1)
				{
					pixelY = 0;
				}
				else
				{
					pixelY = 16;
				}
				for (int j = 0; j < 10; j++)
				{
					for (int k = 0; k < 10; k++)
					{
						sources[k, j, i] = new Rectangle(k * 32 + pixelX, j * 32 + pixelY, 16, 16);
					}
				}
			}
		}

		/// <summary>
		/// Loads the shared tile sheet that every tile draws from. It must run before the first
		/// draw.
		/// </summary>
		public static void LoadContent(ContentManager contentManager)
		{
			tileSprite = contentManager.Load<Texture2D>("Graphics/Tile");
		}

		/// <summary>
		/// Advances this tile's timers by the elapsed milliseconds times timeMultiplier, then lets
		/// the obstacle grow. It returns true when the moisture timer expires or the plow timer
		/// runs out, even if the type did not actually change.
		/// </summary>
		public bool Update(GameTime gameTime, int timeMultiplier, Tile[,] tile)
		{
			bool result = false;
			// Only a seeded timer advances. For example, a 16 ms frame at multiplier 3 adds 48.
			if (this.moistureFlip > 0)
			{
				this.moistureFlip += gameTime.ElapsedGameTime.Milliseconds * timeMultiplier;
			}
			// On expiry, a starting or active drought parches wet soil or farm, and any other
			// drought state restores parched soil or farm. The timer then returns to idle at 0.
			if (this.moistureFlip >= 2000f)
			{
				if (World.GetDrought() == World.DROUGHT_ACTIVE || World.GetDrought() == World.DROUGHT_STARTING)
				{
					if (this.type == SOIL_TERRAIN)
					{
						this.SetTerrain(PARCHED_SOIL_TERRAIN, tile);
					}
					else if (this.type == FARM_TERRAIN)
					{
						this.SetTerrain(PARCHED_FARM_TERRAIN, tile);
					}
					result = true;
				}
				else
				{
					if (this.type == PARCHED_SOIL_TERRAIN)
					{
						this.SetTerrain(SOIL_TERRAIN, tile);
					}
					else if (this.type == PARCHED_FARM_TERRAIN)
					{
						this.SetTerrain(FARM_TERRAIN, tile);
					}
					result = true;
				}
				this.moistureFlip = 0;
			}
			// The plow countdown runs only with the horse plow gear, on farm or parched farm, and
			// while no plant is present. A planted tile keeps its remaining time frozen.
			if (this.plowFlip > 0 && World.GetPlowGear() == World.HORSE_PLOW_GEAR && (this.type == FARM_TERRAIN || this.type == PARCHED_FARM_TERRAIN) && (this.obstacle == null || !this.obstacle.HasPlant()))
			{
				this.plowFlip -= gameTime.ElapsedGameTime.Milliseconds * timeMultiplier;
				// When the countdown runs out, the tile reverts to unplowed ground and keeps its
				// moisture state: farm becomes soil, and parched farm becomes parched soil.
				if (this.plowFlip <= 0)
				{
					if (this.type == FARM_TERRAIN)
					{
						this.SetTerrain(SOIL_TERRAIN, tile);
					}
					else if (this.type == PARCHED_FARM_TERRAIN)
					{
						this.SetTerrain(PARCHED_SOIL_TERRAIN, tile);
					}
					result = true;
				}
			}
			// Only a partial dig decays, so an abandoned dig slowly refills. A dig that reached
			// DIG_THRESHOLD is left alone.
			if (this.dig < DIG_THRESHOLD && this.dig > 0)
			{
				this.dig -= gameTime.ElapsedGameTime.Milliseconds * timeMultiplier;
			}
			// Obstacles grow on farm and grass. On parched farm only corn grows, and it gets true
			// as the last argument.
			if (this.obstacle != null && (this.type == FARM_TERRAIN || this.type == GRASS_TERRAIN))
			{
				this.obstacle.Update(gameTime, timeMultiplier, this.fertility, false);
			}
			else if (this.obstacle != null && this.type == PARCHED_FARM_TERRAIN && this.obstacle.GetPlantType() == Obstacle.CORN_TYPE)
			{
				this.obstacle.Update(gameTime, timeMultiplier, this.fertility, true);
			}
			return result;
		}

		/// <summary>
		/// Draws the ground quadrants and then the obstacle. A blank tile draws nothing, including
		/// its obstacle. During a drought, river tiles are skipped here because DrawAdditive draws
		/// them.
		/// </summary>
		public void Draw(SpriteBatch spriteBatch, Vector2 position)
		{
			if (this.blank)
			{
				return;
			}
			if (this.type == RIVER_TERRAIN || this.type == PARCHED_RIVER_TERRAIN)
			{
				if (World.IsDrought())
				{
					return;
				}
			}
			this.DrawGraphic(spriteBatch, position, this.baseGraphic);
			if (this.obstacle != null)
			{
				this.obstacle.Draw(spriteBatch, position);
			}
		}

		/// <summary>
		/// During a drought, cross-fades river tiles between their wet and parched sheet rows using
		/// World.GetDroughtTime as the alpha. Outside a drought, and for every other type, it draws
		/// nothing.
		/// </summary>
		public void DrawAdditive(SpriteBatch spriteBatch, Vector2 position)
		{
			if (this.blank)
			{
				return;
			}
			if (this.type == RIVER_TERRAIN || this.type == PARCHED_RIVER_TERRAIN)
			{
				if (World.IsDrought())
				{
					for (int i = 0; i < 4; i++)
					{
						Vector2 cornerPosition = position + tileOffset[i];
						// The parched river row (cellY 5) sits one below the wet river row (cellY
						// 4), so -1 and +1 reach the other state. Example: if GetDroughtTime
						// returns 0.25, a wet river tile draws its own row at 0.75 alpha and the
						// parched row at 0.25.
						if (this.type == PARCHED_RIVER_TERRAIN)
						{
							spriteBatch.Draw(tileSprite, cornerPosition, new Rectangle?(sources[this.baseGraphic.cellX + this.baseGraphic.offsetX[i], this.baseGraphic.cellY + this.baseGraphic.offsetY[i], i]), new Color(1f, 1f, 1f, World.GetDroughtTime()));
							spriteBatch.Draw(tileSprite, cornerPosition, new Rectangle?(sources[this.baseGraphic.cellX + this.baseGraphic.offsetX[i], this.baseGraphic.cellY + this.baseGraphic.offsetY[i] - 1, i]), new Color(1f, 1f, 1f, 1f - World.GetDroughtTime()));
						}
						else
						{
							spriteBatch.Draw(tileSprite, cornerPosition, new Rectangle?(sources[this.baseGraphic.cellX + this.baseGraphic.offsetX[i], this.baseGraphic.cellY + this.baseGraphic.offsetY[i], i]), new Color(1f, 1f, 1f, 1f - World.GetDroughtTime()));
							spriteBatch.Draw(tileSprite, cornerPosition, new Rectangle?(sources[this.baseGraphic.cellX + this.baseGraphic.offsetX[i], this.baseGraphic.cellY + this.baseGraphic.offsetY[i] + 1, i]), new Color(1f, 1f, 1f, World.GetDroughtTime()));
						}
					}
				}
			}
		}

		/// <summary>
		/// Draws only the obstacle's over-sprites, such as tree canopies, in their own pass. Unlike
		/// Draw, it does not check blank, so over-sprites on blank tiles still appear.
		/// </summary>
		public void DrawOverlay(SpriteBatch spriteBatch, Vector2 position)
		{
			if (this.obstacle != null)
			{
				this.obstacle.DrawOverlay(spriteBatch, position);
			}
		}

		/// <summary>
		/// Each quadrant uses sheet cell (cellX + offsetX[i], cellY + offsetY[i]) and its own
		/// corner of that cell. Example: grass at cell (5,0) with offsetX 4 and offsetY 1 in
		/// quadrant 0 draws the top-left quarter of cell (9,1).
		/// </summary>
		public void DrawGraphic(SpriteBatch spriteBatch, Vector2 position, TileGraphic graphic)
		{
			if (this.blank)
			{
				return;
			}
			for (int i = 0; i < 4; i++)
			{
				Vector2 cornerPosition = position + tileOffset[i];
				spriteBatch.Draw(tileSprite, cornerPosition, new Rectangle?(sources[graphic.cellX + graphic.offsetX[i], graphic.cellY + graphic.offsetY[i], i]), Color.White);
			}
		}

		/// <summary>
		/// Sets the ground type, sheet cell and blocking for a terrain or placement code. For props
		/// it also creates this tile's obstacle and writes sprites and blocking into neighbours.
		/// Offsets start at zero, so CalculateBorders must run afterwards for edges to blend.
		/// </summary>
		public void SetTerrain(int terrain, Tile[,] tile)
		{
			// The blank code keeps the previous type, so neighbours' border checks still see the
			// ground underneath.
			if (terrain != BLANK_TERRAIN)
			{
				this.type = terrain;
			}
			// A fresh graphic discards any earlier border offsets. Cases that change nothing else
			// leave the existing obstacle in place.
			this.baseGraphic = new TileGraphic();
			this.baseGraphic.offsetX = new int[4];
			this.baseGraphic.offsetY = new int[4];
			// Any partial or finished dig count is reset on every terrain change.
			this.dig = 0;
			switch (terrain)
			{
			case GRASS_TERRAIN:
				this.baseGraphic.cellX = 5;
				this.baseGraphic.cellY = 0;
				this.blocked = false;
				this.passBullet = true;
				break;
			case SOIL_TERRAIN:
				this.baseGraphic.cellX = 0;
				this.baseGraphic.cellY = 0;
				this.blocked = false;
				this.passBullet = true;
				break;
			case PARCHED_SOIL_TERRAIN:
				this.baseGraphic.cellX = 0;
				this.baseGraphic.cellY = 1;
				this.blocked = false;
				this.passBullet = true;
				break;
			case FARM_TERRAIN:
				this.baseGraphic.cellX = 0;
				this.baseGraphic.cellY = 2;
				this.blocked = false;
				this.passBullet = true;
				break;
			case PARCHED_FARM_TERRAIN:
				this.baseGraphic.cellX = 0;
				this.baseGraphic.cellY = 3;
				this.blocked = false;
				this.passBullet = true;
				break;
			case RIVER_TERRAIN:
				this.baseGraphic.cellX = 0;
				this.baseGraphic.cellY = 4;
				this.blocked = true;
				this.passBullet = true;
				break;
			case PARCHED_RIVER_TERRAIN:
				this.baseGraphic.cellX = 0;
				this.baseGraphic.cellY = 5;
				this.blocked = true;
				this.passBullet = true;
				break;
			case ROAD_TERRAIN:
				this.baseGraphic.cellX = 5;
				this.baseGraphic.cellY = 3;
				this.blocked = false;
				this.passBullet = true;
				break;
			case DIRT_TERRAIN:
				this.baseGraphic.cellX = 0;
				this.baseGraphic.cellY = 6;
				this.blocked = false;
				this.passBullet = true;
				break;
			case WASTELAND_TERRAIN:
				this.baseGraphic.cellX = 5;
				this.baseGraphic.cellY = 6;
				this.blocked = false;
				this.passBullet = true;
				break;
			case CLIFF_TERRAIN:
				this.baseGraphic.cellX = 0;
				this.baseGraphic.cellY = 7;
				this.blocked = true;
				this.passBullet = true;
				break;
			case FENCE_TERRAIN:
				this.baseGraphic.cellX = 5;
				this.baseGraphic.cellY = 7;
				this.blocked = true;
				this.passBullet = false;
				break;
			case PLANK_TERRAIN:
				this.baseGraphic.cellX = 0;
				this.baseGraphic.cellY = 8;
				this.blocked = false;
				this.passBullet = true;
				break;
			case DARK_PLANK_TERRAIN:
				this.baseGraphic.cellX = 5;
				this.baseGraphic.cellY = 8;
				this.blocked = false;
				this.passBullet = true;
				break;
			// Handles the blank code, barrels and crates. Any unlisted code also lands here and
			// gets grass graphics and walkable flags, while type keeps the raw code stored above.
			default:
				switch (terrain)
				{
				case BLANK_TERRAIN:
					this.baseGraphic.cellX = 0;
					this.baseGraphic.cellY = 9;
					this.blocked = true;
					this.passBullet = true;
					this.blank = true;
					break;
				default:
					this.baseGraphic.cellX = 5;
					this.baseGraphic.cellY = 0;
					this.blocked = false;
					this.passBullet = true;
					break;
				// Single-cell objects on grass block walkers but let bullets pass.
				case BARREL1_TERRAIN:
					this.type = GRASS_TERRAIN;
					this.baseGraphic.cellX = 5;
					this.baseGraphic.cellY = 0;
					this.blocked = true;
					this.passBullet = true;
					this.obstacle = new Obstacle(Obstacle.OBJECT_TYPE);
					this.obstacle.SetSprite(2, 0);
					break;
				case BARREL2_TERRAIN:
					this.type = GRASS_TERRAIN;
					this.baseGraphic.cellX = 5;
					this.baseGraphic.cellY = 0;
					this.blocked = true;
					this.passBullet = true;
					this.obstacle = new Obstacle(Obstacle.OBJECT_TYPE);
					this.obstacle.SetSprite(3, 0);
					break;
				case CRATE1_TERRAIN:
					this.type = GRASS_TERRAIN;
					this.baseGraphic.cellX = 5;
					this.baseGraphic.cellY = 0;
					this.blocked = true;
					this.passBullet = true;
					this.obstacle = new Obstacle(Obstacle.OBJECT_TYPE);
					this.obstacle.SetSprite(4, 0);
					break;
				case CRATE2_TERRAIN:
					this.type = GRASS_TERRAIN;
					this.baseGraphic.cellX = 5;
					this.baseGraphic.cellY = 0;
					this.blocked = true;
					this.passBullet = true;
					this.obstacle = new Obstacle(Obstacle.OBJECT_TYPE);
					this.obstacle.SetSprite(5, 0);
					break;
				}
				break;
			// Grave markers sit on dirt, block walkers and let bullets pass.
			case TOMBSTONE1_TERRAIN:
				this.type = DIRT_TERRAIN;
				this.baseGraphic.cellX = 0;
				this.baseGraphic.cellY = 6;
				this.blocked = true;
				this.passBullet = true;
				this.obstacle = new Obstacle(Obstacle.OBJECT_TYPE);
				this.obstacle.SetSprite(6, 0);
				break;
			case TOMBSTONE2_TERRAIN:
				this.type = DIRT_TERRAIN;
				this.baseGraphic.cellX = 0;
				this.baseGraphic.cellY = 6;
				this.blocked = true;
				this.passBullet = true;
				this.obstacle = new Obstacle(Obstacle.OBJECT_TYPE);
				this.obstacle.SetSprite(7, 0);
				break;
			case TOMBSTONE3_TERRAIN:
				this.type = DIRT_TERRAIN;
				this.baseGraphic.cellX = 0;
				this.baseGraphic.cellY = 6;
				this.blocked = true;
				this.passBullet = true;
				this.obstacle = new Obstacle(Obstacle.OBJECT_TYPE);
				this.obstacle.SetSprite(8, 0);
				break;
			case TOMBSTONE4_TERRAIN:
				this.type = DIRT_TERRAIN;
				this.baseGraphic.cellX = 0;
				this.baseGraphic.cellY = 6;
				this.blocked = true;
				this.passBullet = true;
				this.obstacle = new Obstacle(Obstacle.OBJECT_TYPE);
				this.obstacle.SetSprite(9, 0);
				break;
			case CROSS1_TERRAIN:
				this.type = DIRT_TERRAIN;
				this.baseGraphic.cellX = 0;
				this.baseGraphic.cellY = 6;
				this.blocked = true;
				this.passBullet = true;
				this.obstacle = new Obstacle(Obstacle.OBJECT_TYPE);
				this.obstacle.SetSprite(10, 0);
				break;
			case CROSS2_TERRAIN:
				this.type = DIRT_TERRAIN;
				this.baseGraphic.cellX = 0;
				this.baseGraphic.cellY = 6;
				this.blocked = true;
				this.passBullet = true;
				this.obstacle = new Obstacle(Obstacle.OBJECT_TYPE);
				this.obstacle.SetSprite(11, 0);
				break;
			case CROSS3_TERRAIN:
				this.type = DIRT_TERRAIN;
				this.baseGraphic.cellX = 0;
				this.baseGraphic.cellY = 6;
				this.blocked = true;
				this.passBullet = true;
				this.obstacle = new Obstacle(Obstacle.OBJECT_TYPE);
				this.obstacle.SetSprite(12, 0);
				break;
			// The skull resolves to wasteland ground with a blocking single-cell object.
			case SKULL_TERRAIN:
				this.type = WASTELAND_TERRAIN;
				this.baseGraphic.cellX = 5;
				this.baseGraphic.cellY = 6;
				this.blocked = true;
				this.passBullet = true;
				this.obstacle = new Obstacle(Obstacle.OBJECT_TYPE);
				this.obstacle.SetSprite(13, 0);
				break;
			// A two-tall crate. Its ground follows the cell above: DIRT_TERRAIN (8) gives dirt,
			// WASTELAND_TERRAIN (9) gives type DIRT_TERRAIN with the wasteland sheet cell, and
			// anything else gives grass. The upper cell gets the top sprite and the same walker
			// blocking.
			case BIGCRATE1_TERRAIN:
				// The cell above is read before its obstacle is touched, so its ground type must
				// already be set when this runs.
				if (tile[this.tileX, this.tileY - 1].GetTerrain() == 8)
				{
					this.type = DIRT_TERRAIN;
					this.baseGraphic.cellX = 0;
					this.baseGraphic.cellY = 6;
				}
				else if (tile[this.tileX, this.tileY - 1].GetTerrain() == 9)
				{
					this.type = DIRT_TERRAIN;
					this.baseGraphic.cellX = 5;
					this.baseGraphic.cellY = 6;
				}
				else
				{
					this.type = GRASS_TERRAIN;
					this.baseGraphic.cellX = 5;
					this.baseGraphic.cellY = 0;
				}
				this.blocked = true;
				this.passBullet = true;
				this.obstacle = new Obstacle(Obstacle.OBJECT_TYPE);
				this.obstacle.SetSprite(1, 2);
				tile[this.tileX, this.tileY - 1].AddSprite(1, 1);
				tile[this.tileX, this.tileY - 1].SetBlocked(true, true);
				break;
			case BIGCRATE2_TERRAIN:
				if (tile[this.tileX, this.tileY - 1].GetTerrain() == 8)
				{
					this.type = DIRT_TERRAIN;
					this.baseGraphic.cellX = 0;
					this.baseGraphic.cellY = 6;
				}
				else if (tile[this.tileX, this.tileY - 1].GetTerrain() == 9)
				{
					this.type = DIRT_TERRAIN;
					this.baseGraphic.cellX = 5;
					this.baseGraphic.cellY = 6;
				}
				else
				{
					this.type = GRASS_TERRAIN;
					this.baseGraphic.cellX = 5;
					this.baseGraphic.cellY = 0;
				}
				this.blocked = true;
				this.passBullet = true;
				this.obstacle = new Obstacle(Obstacle.OBJECT_TYPE);
				this.obstacle.SetSprite(2, 2);
				tile[this.tileX, this.tileY - 1].AddSprite(2, 1);
				tile[this.tileX, this.tileY - 1].SetBlocked(true, true);
				break;
			case BIGBARREL_TERRAIN:
				if (tile[this.tileX, this.tileY - 1].GetTerrain() == 8)
				{
					this.type = DIRT_TERRAIN;
					this.baseGraphic.cellX = 0;
					this.baseGraphic.cellY = 6;
				}
				else if (tile[this.tileX, this.tileY - 1].GetTerrain() == 9)
				{
					this.type = DIRT_TERRAIN;
					this.baseGraphic.cellX = 5;
					this.baseGraphic.cellY = 6;
				}
				else
				{
					this.type = GRASS_TERRAIN;
					this.baseGraphic.cellX = 5;
					this.baseGraphic.cellY = 0;
				}
				this.blocked = true;
				this.passBullet = true;
				this.obstacle = new Obstacle(Obstacle.OBJECT_TYPE);
				this.obstacle.SetSprite(3, 2);
				tile[this.tileX, this.tileY - 1].AddSprite(3, 1);
				tile[this.tileX, this.tileY - 1].SetBlocked(true, true);
				break;
			// A two-tall grave that stays walkable. The upper cell gets the top sprite and is set
			// walkable and bullet-passing.
			case GRAVE1_TERRAIN:
				this.type = DIRT_TERRAIN;
				this.baseGraphic.cellX = 0;
				this.baseGraphic.cellY = 6;
				this.blocked = false;
				this.passBullet = true;
				this.obstacle = new Obstacle(Obstacle.OBJECT_TYPE);
				this.obstacle.SetSprite(4, 2);
				tile[this.tileX, this.tileY - 1].AddSprite(4, 1);
				tile[this.tileX, this.tileY - 1].SetBlocked(false, true);
				break;
			case GRAVE2_TERRAIN:
				this.type = DIRT_TERRAIN;
				this.baseGraphic.cellX = 0;
				this.baseGraphic.cellY = 6;
				this.blocked = false;
				this.passBullet = true;
				this.obstacle = new Obstacle(Obstacle.OBJECT_TYPE);
				this.obstacle.SetSprite(5, 2);
				tile[this.tileX, this.tileY - 1].AddSprite(5, 1);
				tile[this.tileX, this.tileY - 1].SetBlocked(false, true);
				break;
			case GRAVE3_TERRAIN:
				this.type = DIRT_TERRAIN;
				this.baseGraphic.cellX = 0;
				this.baseGraphic.cellY = 6;
				this.blocked = false;
				this.passBullet = true;
				this.obstacle = new Obstacle(Obstacle.OBJECT_TYPE);
				this.obstacle.SetSprite(6, 2);
				tile[this.tileX, this.tileY - 1].AddSprite(6, 1);
				tile[this.tileX, this.tileY - 1].SetBlocked(false, true);
				break;
			case GRAVE4_TERRAIN:
				this.type = DIRT_TERRAIN;
				this.baseGraphic.cellX = 0;
				this.baseGraphic.cellY = 6;
				this.blocked = false;
				this.passBullet = true;
				this.obstacle = new Obstacle(Obstacle.OBJECT_TYPE);
				this.obstacle.SetSprite(7, 2);
				tile[this.tileX, this.tileY - 1].AddSprite(7, 1);
				tile[this.tileX, this.tileY - 1].SetBlocked(false, true);
				break;
			// A 2x2 track piece whose ground follows the cell to the left: grass, plank or dirt.
			// If that cell is none of these, type keeps the raw code and the graphic stays at cell
			// (0,0). No cell of the track blocks anything.
			case TRACK_TERRAIN:
				if (tile[this.tileX - 1, this.tileY].GetTerrain() == 0)
				{
					this.type = GRASS_TERRAIN;
					this.baseGraphic.cellX = 5;
					this.baseGraphic.cellY = 0;
				}
				else if (tile[this.tileX - 1, this.tileY].GetTerrain() == 12)
				{
					this.type = PLANK_TERRAIN;
					this.baseGraphic.cellX = 0;
					this.baseGraphic.cellY = 8;
				}
				else if (tile[this.tileX - 1, this.tileY].GetTerrain() == 8)
				{
					this.type = DIRT_TERRAIN;
					this.baseGraphic.cellX = 0;
					this.baseGraphic.cellY = 6;
				}
				this.blocked = false;
				this.passBullet = true;
				this.obstacle = new Obstacle(Obstacle.OBJECT_TYPE);
				this.obstacle.SetSprite(1, 4);
				tile[this.tileX, this.tileY - 1].AddSprite(1, 3);
				tile[this.tileX - 1, this.tileY - 1].AddSprite(0, 3);
				tile[this.tileX - 1, this.tileY].AddSprite(0, 4);
				break;
			// A lamp three cells tall that blocks walkers and bullets at its base. Dirt or cliff
			// above gives dirt ground, and the two upper cells get over-sprites only, with their
			// blocking left as it was.
			case LAMP_TERRAIN:
				if (tile[this.tileX, this.tileY - 1].GetTerrain() == 8 || tile[this.tileX, this.tileY - 1].GetTerrain() == 10)
				{
					this.type = DIRT_TERRAIN;
					this.baseGraphic.cellX = 0;
					this.baseGraphic.cellY = 6;
				}
				else
				{
					this.type = GRASS_TERRAIN;
					this.baseGraphic.cellX = 5;
					this.baseGraphic.cellY = 0;
				}
				this.blocked = true;
				this.passBullet = false;
				this.obstacle = new Obstacle(Obstacle.OBJECT_TYPE);
				this.obstacle.SetSprite(12, 9);
				tile[this.tileX, this.tileY - 1].AddOverSprite(12, 8);
				tile[this.tileX, this.tileY - 2].AddOverSprite(12, 7);
				break;
			// A 2x2 rock. Its ground is dirt if the cell above is dirt, otherwise grass. All four
			// cells block walkers and bullets, because SetBlocked(true, false) clears bullet
			// passing.
			case ROCK1_TERRAIN:
				if (tile[this.tileX, this.tileY - 1].GetTerrain() == 8)
				{
					this.type = DIRT_TERRAIN;
					this.baseGraphic.cellX = 0;
					this.baseGraphic.cellY = 6;
				}
				else
				{
					this.type = GRASS_TERRAIN;
					this.baseGraphic.cellX = 5;
					this.baseGraphic.cellY = 0;
				}
				this.blocked = true;
				this.passBullet = false;
				this.obstacle = new Obstacle(Obstacle.OBJECT_TYPE);
				this.obstacle.SetSprite(5, 4);
				tile[this.tileX, this.tileY - 1].AddSprite(5, 3);
				tile[this.tileX, this.tileY - 1].SetBlocked(true, false);
				tile[this.tileX - 1, this.tileY - 1].AddSprite(4, 3);
				tile[this.tileX - 1, this.tileY - 1].SetBlocked(true, false);
				tile[this.tileX - 1, this.tileY].AddSprite(4, 4);
				tile[this.tileX - 1, this.tileY].SetBlocked(true, false);
				break;
			case ROCK2_TERRAIN:
				if (tile[this.tileX, this.tileY - 1].GetTerrain() == 8)
				{
					this.type = DIRT_TERRAIN;
					this.baseGraphic.cellX = 0;
					this.baseGraphic.cellY = 6;
				}
				else
				{
					this.type = GRASS_TERRAIN;
					this.baseGraphic.cellX = 5;
					this.baseGraphic.cellY = 0;
				}
				this.blocked = true;
				this.passBullet = false;
				this.obstacle = new Obstacle(Obstacle.OBJECT_TYPE);
				this.obstacle.SetSprite(7, 4);
				tile[this.tileX, this.tileY - 1].AddSprite(7, 3);
				tile[this.tileX, this.tileY - 1].SetBlocked(true, false);
				tile[this.tileX - 1, this.tileY - 1].AddSprite(6, 3);
				tile[this.tileX - 1, this.tileY - 1].SetBlocked(true, false);
				tile[this.tileX - 1, this.tileY].AddSprite(6, 4);
				tile[this.tileX - 1, this.tileY].SetBlocked(true, false);
				break;
			case ROCK3_TERRAIN:
				if (tile[this.tileX, this.tileY - 1].GetTerrain() == 8)
				{
					this.type = DIRT_TERRAIN;
					this.baseGraphic.cellX = 0;
					this.baseGraphic.cellY = 6;
				}
				else
				{
					this.type = GRASS_TERRAIN;
					this.baseGraphic.cellX = 5;
					this.baseGraphic.cellY = 0;
				}
				this.blocked = true;
				this.passBullet = false;
				this.obstacle = new Obstacle(Obstacle.OBJECT_TYPE);
				this.obstacle.SetSprite(9, 4);
				tile[this.tileX, this.tileY - 1].AddSprite(9, 3);
				tile[this.tileX, this.tileY - 1].SetBlocked(true, false);
				tile[this.tileX - 1, this.tileY - 1].AddSprite(8, 3);
				tile[this.tileX - 1, this.tileY - 1].SetBlocked(true, false);
				tile[this.tileX - 1, this.tileY].AddSprite(8, 4);
				tile[this.tileX - 1, this.tileY].SetBlocked(true, false);
				break;
			case ROCK4_TERRAIN:
				if (tile[this.tileX, this.tileY - 1].GetTerrain() == 8)
				{
					this.type = DIRT_TERRAIN;
					this.baseGraphic.cellX = 0;
					this.baseGraphic.cellY = 6;
				}
				else
				{
					this.type = GRASS_TERRAIN;
					this.baseGraphic.cellX = 5;
					this.baseGraphic.cellY = 0;
				}
				this.blocked = true;
				this.passBullet = false;
				this.obstacle = new Obstacle(Obstacle.OBJECT_TYPE);
				this.obstacle.SetSprite(11, 4);
				tile[this.tileX, this.tileY - 1].AddSprite(11, 3);
				tile[this.tileX, this.tileY - 1].SetBlocked(true, false);
				tile[this.tileX - 1, this.tileY - 1].AddSprite(10, 3);
				tile[this.tileX - 1, this.tileY - 1].SetBlocked(true, false);
				tile[this.tileX - 1, this.tileY].AddSprite(10, 4);
				tile[this.tileX - 1, this.tileY].SetBlocked(true, false);
				break;
			// A 2x2 crate that blocks walkers and bullets on this cell, the one above, the one to
			// the left and the diagonal one.
			case HUGECRATE_TERRAIN:
				if (tile[this.tileX, this.tileY - 1].GetTerrain() == 8)
				{
					this.type = DIRT_TERRAIN;
					this.baseGraphic.cellX = 0;
					this.baseGraphic.cellY = 6;
				}
				else if (tile[this.tileX, this.tileY - 1].GetTerrain() == 9)
				{
					this.type = DIRT_TERRAIN;
					this.baseGraphic.cellX = 5;
					this.baseGraphic.cellY = 6;
				}
				else
				{
					this.type = GRASS_TERRAIN;
					this.baseGraphic.cellX = 5;
					this.baseGraphic.cellY = 0;
				}
				this.type = GRASS_TERRAIN;
				this.baseGraphic.cellX = 5;
				this.baseGraphic.cellY = 0;
				this.blocked = true;
				this.passBullet = false;
				this.obstacle = new Obstacle(Obstacle.OBJECT_TYPE);
				this.obstacle.SetSprite(13, 4);
				tile[this.tileX, this.tileY - 1].AddSprite(13, 3);
				tile[this.tileX, this.tileY - 1].SetBlocked(true, false);
				tile[this.tileX - 1, this.tileY - 1].AddSprite(12, 3);
				tile[this.tileX - 1, this.tileY - 1].SetBlocked(true, false);
				tile[this.tileX - 1, this.tileY].AddSprite(12, 4);
				tile[this.tileX - 1, this.tileY].SetBlocked(true, false);
				break;
			// A 2x2 bush. The bottom row blocks walkers but lets bullets through, and the top row
			// gets over-sprites only.
			case HUGEBUSH1_TERRAIN:
				this.type = GRASS_TERRAIN;
				this.baseGraphic.cellX = 5;
				this.baseGraphic.cellY = 0;
				this.blocked = true;
				this.passBullet = true;
				this.obstacle = new Obstacle(Obstacle.OBJECT_TYPE);
				this.obstacle.SetSprite(1, 6);
				tile[this.tileX, this.tileY - 1].AddOverSprite(1, 5);
				tile[this.tileX - 1, this.tileY - 1].AddOverSprite(0, 5);
				tile[this.tileX - 1, this.tileY].AddSprite(0, 6);
				tile[this.tileX - 1, this.tileY].SetBlocked(true, true);
				break;
			// Same as the smaller bush but three cells wide. Both bottom-left cells block walkers
			// and the top row is over-sprites only.
			case HUGEBUSH2_TERRAIN:
				this.type = GRASS_TERRAIN;
				this.baseGraphic.cellX = 5;
				this.baseGraphic.cellY = 0;
				this.blocked = true;
				this.passBullet = true;
				this.obstacle = new Obstacle(Obstacle.OBJECT_TYPE);
				this.obstacle.SetSprite(4, 6);
				tile[this.tileX, this.tileY - 1].AddOverSprite(4, 5);
				tile[this.tileX - 1, this.tileY - 1].AddOverSprite(3, 5);
				tile[this.tileX - 1, this.tileY].AddSprite(3, 6);
				tile[this.tileX - 1, this.tileY].SetBlocked(true, true);
				tile[this.tileX - 2, this.tileY - 1].AddOverSprite(2, 5);
				tile[this.tileX - 2, this.tileY].AddSprite(2, 6);
				tile[this.tileX - 2, this.tileY].SetBlocked(true, true);
				break;
			// A two-wide, one-tall bush. Both cells block walkers and let bullets through.
			case BIGBUSH1_TERRAIN:
				this.type = GRASS_TERRAIN;
				this.baseGraphic.cellX = 5;
				this.baseGraphic.cellY = 0;
				this.blocked = true;
				this.passBullet = true;
				this.obstacle = new Obstacle(Obstacle.OBJECT_TYPE);
				this.obstacle.SetSprite(6, 5);
				tile[this.tileX - 1, this.tileY].AddSprite(5, 5);
				tile[this.tileX - 1, this.tileY].SetBlocked(true, true);
				break;
			case BIGBUSH2_TERRAIN:
				this.type = GRASS_TERRAIN;
				this.baseGraphic.cellX = 5;
				this.baseGraphic.cellY = 0;
				this.blocked = true;
				this.passBullet = true;
				this.obstacle = new Obstacle(Obstacle.OBJECT_TYPE);
				this.obstacle.SetSprite(8, 5);
				tile[this.tileX - 1, this.tileY].AddSprite(7, 5);
				tile[this.tileX - 1, this.tileY].SetBlocked(true, true);
				break;
			case BUSH1_TERRAIN:
				this.type = GRASS_TERRAIN;
				this.baseGraphic.cellX = 5;
				this.baseGraphic.cellY = 0;
				this.blocked = true;
				this.passBullet = true;
				this.obstacle = new Obstacle(Obstacle.OBJECT_TYPE);
				this.obstacle.SetSprite(5, 6);
				break;
			// Dead bushes resolve to dirt ground instead of grass.
			case DEADBUSH1_TERRAIN:
				this.type = DIRT_TERRAIN;
				this.baseGraphic.cellX = 0;
				this.baseGraphic.cellY = 6;
				this.blocked = true;
				this.passBullet = true;
				this.obstacle = new Obstacle(Obstacle.OBJECT_TYPE);
				this.obstacle.SetSprite(6, 6);
				break;
			case DEADBUSH2_TERRAIN:
				this.type = DIRT_TERRAIN;
				this.baseGraphic.cellX = 0;
				this.baseGraphic.cellY = 6;
				this.blocked = true;
				this.passBullet = true;
				this.obstacle = new Obstacle(Obstacle.OBJECT_TYPE);
				this.obstacle.SetSprite(7, 6);
				break;
			case BUSH2_TERRAIN:
				this.type = GRASS_TERRAIN;
				this.baseGraphic.cellX = 5;
				this.baseGraphic.cellY = 0;
				this.blocked = true;
				this.passBullet = true;
				this.obstacle = new Obstacle(Obstacle.OBJECT_TYPE);
				this.obstacle.SetSprite(8, 6);
				break;
			// A 3x3 tree. Only the trunk cell one to the left blocks, and it blocks both walkers
			// and bullets. This cell stays walkable and every other cell carries over-sprites, so
			// the canopy is drawn by DrawOverlay.
			case TREE1_TERRAIN:
				this.type = GRASS_TERRAIN;
				this.baseGraphic.cellX = 5;
				this.baseGraphic.cellY = 0;
				this.blocked = false;
				this.passBullet = true;
				this.obstacle = new Obstacle(Obstacle.OVERLAY_TYPE);
				this.obstacle.SetOverSprite(2, 9);
				tile[this.tileX, this.tileY - 1].AddOverSprite(2, 8);
				tile[this.tileX - 1, this.tileY - 1].AddOverSprite(1, 8);
				tile[this.tileX - 1, this.tileY].AddSprite(1, 9);
				tile[this.tileX - 1, this.tileY].SetBlocked(true, false);
				tile[this.tileX - 2, this.tileY - 1].AddOverSprite(0, 8);
				tile[this.tileX - 2, this.tileY].AddOverSprite(0, 9);
				tile[this.tileX, this.tileY - 2].AddOverSprite(2, 7);
				tile[this.tileX - 1, this.tileY - 2].AddOverSprite(1, 7);
				tile[this.tileX - 2, this.tileY - 2].AddOverSprite(0, 7);
				break;
			case TREE2_TERRAIN:
				this.type = GRASS_TERRAIN;
				this.baseGraphic.cellX = 5;
				this.baseGraphic.cellY = 0;
				this.blocked = false;
				this.passBullet = true;
				this.obstacle = new Obstacle(Obstacle.OVERLAY_TYPE);
				this.obstacle.SetOverSprite(5, 9);
				tile[this.tileX, this.tileY - 1].AddOverSprite(5, 8);
				tile[this.tileX - 1, this.tileY - 1].AddOverSprite(4, 8);
				tile[this.tileX - 1, this.tileY].AddSprite(4, 9);
				tile[this.tileX - 1, this.tileY].SetBlocked(true, false);
				tile[this.tileX - 2, this.tileY - 1].AddOverSprite(3, 8);
				tile[this.tileX - 2, this.tileY].AddOverSprite(3, 9);
				tile[this.tileX, this.tileY - 2].AddOverSprite(5, 7);
				tile[this.tileX - 1, this.tileY - 2].AddOverSprite(4, 7);
				tile[this.tileX - 2, this.tileY - 2].AddOverSprite(3, 7);
				break;
			// Same 3x3 footprint on dirt, but each canopy cell is also explicitly set walkable and
			// bullet-passing, which overrides any blocking those cells had.
			case DEADTREE1_TERRAIN:
				this.type = DIRT_TERRAIN;
				this.baseGraphic.cellX = 0;
				this.baseGraphic.cellY = 6;
				this.blocked = false;
				this.passBullet = true;
				this.obstacle = new Obstacle(Obstacle.OVERLAY_TYPE);
				this.obstacle.SetOverSprite(8, 9);
				tile[this.tileX, this.tileY - 1].AddOverSprite(8, 8);
				tile[this.tileX, this.tileY - 1].SetBlocked(false, true);
				tile[this.tileX - 1, this.tileY - 1].AddOverSprite(7, 8);
				tile[this.tileX - 1, this.tileY - 1].SetBlocked(false, true);
				tile[this.tileX - 1, this.tileY].AddSprite(7, 9);
				tile[this.tileX - 1, this.tileY].SetBlocked(true, false);
				tile[this.tileX - 2, this.tileY - 1].AddOverSprite(6, 8);
				tile[this.tileX - 2, this.tileY - 1].SetBlocked(false, true);
				tile[this.tileX - 2, this.tileY].AddOverSprite(6, 9);
				tile[this.tileX - 2, this.tileY].SetBlocked(false, true);
				tile[this.tileX, this.tileY - 2].AddOverSprite(8, 7);
				tile[this.tileX, this.tileY - 2].SetBlocked(false, true);
				tile[this.tileX - 1, this.tileY - 2].AddOverSprite(7, 7);
				tile[this.tileX - 1, this.tileY - 2].SetBlocked(false, true);
				tile[this.tileX - 2, this.tileY - 2].AddOverSprite(6, 7);
				tile[this.tileX - 2, this.tileY - 2].SetBlocked(false, true);
				break;
			case DEADTREE2_TERRAIN:
				this.type = DIRT_TERRAIN;
				this.baseGraphic.cellX = 0;
				this.baseGraphic.cellY = 6;
				this.blocked = false;
				this.passBullet = true;
				this.obstacle = new Obstacle(Obstacle.OVERLAY_TYPE);
				this.obstacle.SetOverSprite(11, 9);
				tile[this.tileX, this.tileY - 1].AddOverSprite(11, 8);
				tile[this.tileX, this.tileY - 1].SetBlocked(false, true);
				tile[this.tileX - 1, this.tileY - 1].AddOverSprite(10, 8);
				tile[this.tileX - 1, this.tileY - 1].SetBlocked(false, true);
				tile[this.tileX - 1, this.tileY].AddSprite(10, 9);
				tile[this.tileX - 1, this.tileY].SetBlocked(true, false);
				tile[this.tileX - 2, this.tileY - 1].AddOverSprite(9, 8);
				tile[this.tileX - 2, this.tileY - 1].SetBlocked(false, true);
				tile[this.tileX - 2, this.tileY].AddOverSprite(9, 9);
				tile[this.tileX - 2, this.tileY].SetBlocked(false, true);
				tile[this.tileX, this.tileY - 2].AddOverSprite(11, 7);
				tile[this.tileX, this.tileY - 2].SetBlocked(false, true);
				tile[this.tileX - 1, this.tileY - 2].AddOverSprite(10, 7);
				tile[this.tileX - 1, this.tileY - 2].SetBlocked(false, true);
				tile[this.tileX - 2, this.tileY - 2].AddOverSprite(9, 7);
				tile[this.tileX - 2, this.tileY - 2].SetBlocked(false, true);
				break;
			// A tunnel four cells wide and three tall. The outer columns and right column block
			// walkers and bullets, the inner bottom cells are opened for walking, and the two
			// inner top cells are blanked.
			case TUNNEL_TERRAIN:
				this.type = GRASS_TERRAIN;
				this.baseGraphic.cellX = 5;
				this.baseGraphic.cellY = 0;
				this.blocked = true;
				this.passBullet = false;
				this.obstacle = new Obstacle(Obstacle.OBJECT_TYPE);
				this.obstacle.SetSprite(3, 15);
				tile[this.tileX, this.tileY - 1].AddSprite(3, 14);
				tile[this.tileX, this.tileY - 1].SetBlocked(true, false);
				tile[this.tileX, this.tileY - 2].AddSprite(3, 13);
				tile[this.tileX, this.tileY - 2].SetBlocked(true, false);
				tile[this.tileX - 1, this.tileY].AddSprite(3, 4);
				tile[this.tileX - 1, this.tileY].SetBlocked(false, true);
				tile[this.tileX - 1, this.tileY - 1].AddSprite(3, 3);
				tile[this.tileX - 1, this.tileY - 1].SetBlocked(false, true);
				// Blanking runs before SetBlocked because SetTerrain rewrites both blocking flags.
				// Blank tiles skip Draw, so the over-sprite added next is the only thing shown on
				// these cells.
				tile[this.tileX - 1, this.tileY - 2].SetTerrain(BLANK_TERRAIN, tile);
				tile[this.tileX - 1, this.tileY - 2].AddOverSprite(2, 13);
				tile[this.tileX - 1, this.tileY - 2].SetBlocked(true, true);
				tile[this.tileX - 2, this.tileY].AddSprite(2, 4);
				tile[this.tileX - 2, this.tileY].SetBlocked(false, true);
				tile[this.tileX - 2, this.tileY - 1].AddSprite(2, 3);
				tile[this.tileX - 2, this.tileY - 1].SetBlocked(false, true);
				tile[this.tileX - 2, this.tileY - 2].SetTerrain(BLANK_TERRAIN, tile);
				tile[this.tileX - 2, this.tileY - 2].AddOverSprite(1, 13);
				tile[this.tileX - 2, this.tileY - 2].SetBlocked(true, true);
				tile[this.tileX - 3, this.tileY].AddSprite(0, 15);
				tile[this.tileX - 3, this.tileY].SetBlocked(true, false);
				tile[this.tileX - 3, this.tileY - 1].AddSprite(0, 14);
				tile[this.tileX - 3, this.tileY - 1].SetBlocked(true, false);
				tile[this.tileX - 3, this.tileY - 2].AddSprite(0, 13);
				tile[this.tileX - 3, this.tileY - 2].SetBlocked(true, false);
				break;
			case TREE3_TERRAIN:
				this.type = GRASS_TERRAIN;
				this.baseGraphic.cellX = 5;
				this.baseGraphic.cellY = 0;
				this.blocked = false;
				this.passBullet = true;
				this.obstacle = new Obstacle(Obstacle.OVERLAY_TYPE);
				this.obstacle.SetOverSprite(2, 12);
				tile[this.tileX, this.tileY - 1].AddOverSprite(2, 11);
				tile[this.tileX - 1, this.tileY - 1].AddOverSprite(1, 11);
				tile[this.tileX - 1, this.tileY].AddSprite(1, 12);
				tile[this.tileX - 1, this.tileY].SetBlocked(true, false);
				tile[this.tileX - 2, this.tileY - 1].AddOverSprite(0, 11);
				tile[this.tileX - 2, this.tileY].AddOverSprite(0, 12);
				tile[this.tileX, this.tileY - 2].AddOverSprite(2, 10);
				tile[this.tileX - 1, this.tileY - 2].AddOverSprite(1, 10);
				tile[this.tileX - 2, this.tileY - 2].AddOverSprite(0, 10);
				break;
			case TREE4_TERRAIN:
				this.type = GRASS_TERRAIN;
				this.baseGraphic.cellX = 5;
				this.baseGraphic.cellY = 0;
				this.blocked = false;
				this.passBullet = true;
				this.obstacle = new Obstacle(Obstacle.OVERLAY_TYPE);
				this.obstacle.SetOverSprite(5, 12);
				tile[this.tileX, this.tileY - 1].AddOverSprite(5, 11);
				tile[this.tileX - 1, this.tileY - 1].AddOverSprite(4, 11);
				tile[this.tileX - 1, this.tileY].AddSprite(4, 12);
				tile[this.tileX - 1, this.tileY].SetBlocked(true, false);
				tile[this.tileX - 2, this.tileY - 1].AddOverSprite(3, 11);
				tile[this.tileX - 2, this.tileY].AddOverSprite(3, 12);
				tile[this.tileX, this.tileY - 2].AddOverSprite(5, 10);
				tile[this.tileX - 1, this.tileY - 2].AddOverSprite(4, 10);
				tile[this.tileX - 2, this.tileY - 2].AddOverSprite(3, 10);
				break;
			// A tree three wide and four tall. Only the trunk one to the left blocks, and the top
			// three rows are over-sprites.
			case TALLTREE_TERRAIN:
				this.type = GRASS_TERRAIN;
				this.baseGraphic.cellX = 5;
				this.baseGraphic.cellY = 0;
				this.blocked = false;
				this.passBullet = true;
				this.obstacle = new Obstacle(Obstacle.OVERLAY_TYPE);
				this.obstacle.SetOverSprite(15, 9);
				tile[this.tileX, this.tileY - 1].AddOverSprite(15, 8);
				tile[this.tileX - 1, this.tileY - 1].AddOverSprite(14, 8);
				tile[this.tileX - 1, this.tileY].AddSprite(14, 9);
				tile[this.tileX - 1, this.tileY].SetBlocked(true, false);
				tile[this.tileX - 2, this.tileY - 1].AddOverSprite(13, 8);
				tile[this.tileX - 2, this.tileY].AddOverSprite(13, 9);
				tile[this.tileX, this.tileY - 2].AddOverSprite(15, 7);
				tile[this.tileX - 1, this.tileY - 2].AddOverSprite(14, 7);
				tile[this.tileX - 2, this.tileY - 2].AddOverSprite(13, 7);
				tile[this.tileX, this.tileY - 3].AddOverSprite(15, 6);
				tile[this.tileX - 1, this.tileY - 3].AddOverSprite(14, 6);
				tile[this.tileX - 2, this.tileY - 3].AddOverSprite(13, 6);
				break;
			case SLAB1_TERRAIN:
				this.type = DIRT_TERRAIN;
				this.baseGraphic.cellX = 0;
				this.baseGraphic.cellY = 6;
				this.blocked = true;
				this.passBullet = true;
				this.obstacle = new Obstacle(Obstacle.OBJECT_TYPE);
				this.obstacle.SetSprite(14, 0);
				break;
			case SLAB2_TERRAIN:
				this.type = GRASS_TERRAIN;
				this.baseGraphic.cellX = 5;
				this.baseGraphic.cellY = 0;
				this.blocked = true;
				this.passBullet = true;
				this.obstacle = new Obstacle(Obstacle.OBJECT_TYPE);
				this.obstacle.SetSprite(15, 0);
				break;
			// A 4x4 tree. Its trunk one column to the left blocks walkers and bullets, and every
			// other cell carries an over-sprite.
			case HUGETREE1_TERRAIN:
				this.type = GRASS_TERRAIN;
				this.baseGraphic.cellX = 5;
				this.baseGraphic.cellY = 0;
				this.blocked = false;
				this.passBullet = true;
				this.obstacle = new Obstacle(Obstacle.OVERLAY_TYPE);
				this.obstacle.SetOverSprite(9, 13);
				tile[this.tileX, this.tileY - 1].AddOverSprite(9, 12);
				tile[this.tileX - 1, this.tileY - 1].AddOverSprite(8, 12);
				tile[this.tileX - 1, this.tileY].AddSprite(8, 13);
				tile[this.tileX - 1, this.tileY].SetBlocked(true, false);
				tile[this.tileX - 2, this.tileY - 1].AddOverSprite(7, 12);
				tile[this.tileX - 2, this.tileY].AddOverSprite(7, 13);
				tile[this.tileX, this.tileY - 2].AddOverSprite(9, 11);
				tile[this.tileX - 1, this.tileY - 2].AddOverSprite(8, 11);
				tile[this.tileX - 2, this.tileY - 2].AddOverSprite(7, 11);
				tile[this.tileX, this.tileY - 3].AddOverSprite(9, 10);
				tile[this.tileX - 1, this.tileY - 3].AddOverSprite(8, 10);
				tile[this.tileX - 2, this.tileY - 3].AddOverSprite(7, 10);
				tile[this.tileX - 3, this.tileY].AddOverSprite(6, 13);
				tile[this.tileX - 3, this.tileY - 1].AddOverSprite(6, 12);
				tile[this.tileX - 3, this.tileY - 2].AddOverSprite(6, 11);
				tile[this.tileX - 3, this.tileY - 3].AddOverSprite(6, 10);
				break;
			// A 4x4 tree whose blocking trunk sits two columns to the left. The cell one to the
			// left carries only an over-sprite.
			case HUGETREE2_TERRAIN:
				this.type = GRASS_TERRAIN;
				this.baseGraphic.cellX = 5;
				this.baseGraphic.cellY = 0;
				this.blocked = false;
				this.passBullet = true;
				this.obstacle = new Obstacle(Obstacle.OVERLAY_TYPE);
				this.obstacle.SetOverSprite(13, 13);
				tile[this.tileX, this.tileY - 1].AddOverSprite(13, 12);
				tile[this.tileX - 1, this.tileY - 1].AddOverSprite(12, 12);
				tile[this.tileX - 1, this.tileY].AddOverSprite(12, 13);
				// Blocking is set before the trunk sprite is added. AddSprite does not touch the
				// flags, so the order does not matter here.
				tile[this.tileX - 2, this.tileY].SetBlocked(true, false);
				tile[this.tileX - 2, this.tileY - 1].AddOverSprite(11, 12);
				tile[this.tileX - 2, this.tileY].AddSprite(11, 13);
				tile[this.tileX, this.tileY - 2].AddOverSprite(13, 11);
				tile[this.tileX - 1, this.tileY - 2].AddOverSprite(12, 11);
				tile[this.tileX - 2, this.tileY - 2].AddOverSprite(11, 11);
				tile[this.tileX, this.tileY - 3].AddOverSprite(13, 10);
				tile[this.tileX - 1, this.tileY - 3].AddOverSprite(12, 10);
				tile[this.tileX - 2, this.tileY - 3].AddOverSprite(11, 10);
				tile[this.tileX - 3, this.tileY].AddOverSprite(10, 13);
				tile[this.tileX - 3, this.tileY - 1].AddOverSprite(10, 12);
				tile[this.tileX - 3, this.tileY - 2].AddOverSprite(10, 11);
				tile[this.tileX - 3, this.tileY - 3].AddOverSprite(10, 10);
				break;
			}
		}

		public int GetTerrain()
		{
			return this.type;
		}

		/// <summary>
		/// For each quadrant, compares the horizontal neighbour, the vertical neighbour and the
		/// diagonal neighbour on that corner's side. offsetX picks the variant: 0 when all three
		/// match, 2 when both sides match but the diagonal does not, 4 when only the horizontal
		/// matches, 3 when only the vertical matches, and 1 when neither matches. Every tile's type
		/// must be set before this runs.
		/// </summary>
		public void CalculateBorders(Tile[,] tile, int mapWidth, int mapHeight, int x, int y)
		{
			for (int i = 0; i < 4; i++)
			{
				// Cleared each pass because only the grass branch writes offsetY, and any other
				// type must draw from its base row.
				this.baseGraphic.offsetY[i] = 0;
				int sideX;
				if (i == 0 || i == 2)
				{
					sideX = x - 1;
				}
				else
				{
					sideX = x + 1;
				}
				int sideY;
				if (i == 0 || i == 1)
				{
					sideY = y - 1;
				}
				else
				{
					sideY = y + 1;
				}
				// Clamping makes an off-map neighbour read this tile itself, so map edges count as
				// matching terrain and show no border.
				if (sideX < 0)
				{
					sideX = 0;
				}
				if (sideY < 0)
				{
					sideY = 0;
				}
				if (sideX >= mapWidth)
				{
					sideX = mapWidth - 1;
				}
				if (sideY >= mapHeight)
				{
					sideY = mapHeight - 1;
				}
				// Soil joins with soil and farm, and also with grass when MatchesGrassMoisture
				// holds, which for soil means no drought is starting or active.
				if (this.type == SOIL_TERRAIN)
				{
					if ((tile[sideX, y].GetBaseType() == this.type || (tile[sideX, y].GetBaseType() == GRASS_TERRAIN && this.MatchesGrassMoisture()) || tile[sideX, y].GetBaseType() == FARM_TERRAIN) && (tile[x, sideY].GetBaseType() == this.type || (tile[x, sideY].GetBaseType() == GRASS_TERRAIN && this.MatchesGrassMoisture()) || tile[x, sideY].GetBaseType() == FARM_TERRAIN))
					{
						if (tile[sideX, sideY].GetBaseType() == this.type || (tile[sideX, sideY].GetBaseType() == GRASS_TERRAIN && this.MatchesGrassMoisture()) || tile[sideX, sideY].GetBaseType() == FARM_TERRAIN)
						{
							this.baseGraphic.offsetX[i] = 0;
						}
						else
						{
							this.baseGraphic.offsetX[i] = 2;
						}
					}
					else if (tile[sideX, y].GetBaseType() == this.type || (tile[sideX, y].GetBaseType() == GRASS_TERRAIN && this.MatchesGrassMoisture()) || tile[sideX, y].GetBaseType() == FARM_TERRAIN)
					{
						this.baseGraphic.offsetX[i] = 4;
					}
					else if (tile[x, sideY].GetBaseType() == this.type || (tile[x, sideY].GetBaseType() == GRASS_TERRAIN && this.MatchesGrassMoisture()) || tile[x, sideY].GetBaseType() == FARM_TERRAIN)
					{
						this.baseGraphic.offsetX[i] = 3;
					}
					else
					{
						this.baseGraphic.offsetX[i] = 1;
					}
				}
				else if (this.type == FARM_TERRAIN)
				{
					if ((tile[sideX, y].GetBaseType() == this.type || (tile[sideX, y].GetBaseType() == GRASS_TERRAIN && this.MatchesGrassMoisture()) || tile[sideX, y].GetBaseType() == SOIL_TERRAIN) && (tile[x, sideY].GetBaseType() == this.type || (tile[x, sideY].GetBaseType() == GRASS_TERRAIN && this.MatchesGrassMoisture()) || tile[x, sideY].GetBaseType() == SOIL_TERRAIN))
					{
						if (tile[sideX, sideY].GetBaseType() == this.type || (tile[sideX, sideY].GetBaseType() == GRASS_TERRAIN && this.MatchesGrassMoisture()) || tile[sideX, sideY].GetBaseType() == SOIL_TERRAIN)
						{
							this.baseGraphic.offsetX[i] = 0;
						}
						else
						{
							this.baseGraphic.offsetX[i] = 2;
						}
					}
					else if (tile[sideX, y].GetBaseType() == this.type || (tile[sideX, y].GetBaseType() == GRASS_TERRAIN && this.MatchesGrassMoisture()) || tile[sideX, y].GetBaseType() == SOIL_TERRAIN)
					{
						this.baseGraphic.offsetX[i] = 4;
					}
					else if (tile[x, sideY].GetBaseType() == this.type || (tile[x, sideY].GetBaseType() == GRASS_TERRAIN && this.MatchesGrassMoisture()) || tile[x, sideY].GetBaseType() == SOIL_TERRAIN)
					{
						this.baseGraphic.offsetX[i] = 3;
					}
					else
					{
						this.baseGraphic.offsetX[i] = 1;
					}
				}
				else if (this.type == GRASS_TERRAIN)
				{
					// Fences count as grass here, so grass runs under fence lines without a
					// border.
					if ((tile[sideX, y].GetBaseType() == this.type || tile[sideX, y].GetBaseType() == FENCE_TERRAIN) && (tile[x, sideY].GetBaseType() == this.type || tile[x, sideY].GetBaseType() == FENCE_TERRAIN))
					{
						if (tile[sideX, sideY].GetBaseType() == this.type || tile[sideX, sideY].GetBaseType() == FENCE_TERRAIN)
						{
							this.baseGraphic.offsetX[i] = 0;
						}
						else
						{
							this.baseGraphic.offsetX[i] = 2;
						}
					}
					else if (tile[sideX, y].GetBaseType() == this.type || tile[sideX, y].GetBaseType() == FENCE_TERRAIN)
					{
						this.baseGraphic.offsetX[i] = 4;
					}
					else if (tile[x, sideY].GetBaseType() == this.type || tile[x, sideY].GetBaseType() == FENCE_TERRAIN)
					{
						this.baseGraphic.offsetX[i] = 3;
					}
					else
					{
						this.baseGraphic.offsetX[i] = 1;
					}
					// A soil or farm neighbour, parched or not, moves the grass quadrant to a
					// blending row: 1 normally and 2 when a drought is starting or active.
					// Horizontal, vertical and diagonal checks give the same row, so the first hit
					// decides it.
					if (tile[sideX, y].GetBaseType() == SOIL_TERRAIN || tile[sideX, y].GetBaseType() == PARCHED_SOIL_TERRAIN || tile[sideX, y].GetBaseType() == FARM_TERRAIN || tile[sideX, y].GetBaseType() == PARCHED_FARM_TERRAIN)
					{
						if (World.GetDrought() == World.DROUGHT_STARTING || World.GetDrought() == World.DROUGHT_ACTIVE)
						{
							this.baseGraphic.offsetY[i] = 2;
						}
						else
						{
							this.baseGraphic.offsetY[i] = 1;
						}
					}
					else if (tile[x, sideY].GetBaseType() == SOIL_TERRAIN || tile[x, sideY].GetBaseType() == PARCHED_SOIL_TERRAIN || tile[x, sideY].GetBaseType() == FARM_TERRAIN || tile[x, sideY].GetBaseType() == PARCHED_FARM_TERRAIN)
					{
						if (World.GetDrought() == World.DROUGHT_STARTING || World.GetDrought() == World.DROUGHT_ACTIVE)
						{
							this.baseGraphic.offsetY[i] = 2;
						}
						else
						{
							this.baseGraphic.offsetY[i] = 1;
						}
					}
					else if (tile[sideX, sideY].GetBaseType() == SOIL_TERRAIN || tile[sideX, sideY].GetBaseType() == PARCHED_SOIL_TERRAIN || tile[sideX, sideY].GetBaseType() == FARM_TERRAIN || tile[sideX, sideY].GetBaseType() == PARCHED_FARM_TERRAIN)
					{
						if (World.GetDrought() == World.DROUGHT_STARTING || World.GetDrought() == World.DROUGHT_ACTIVE)
						{
							this.baseGraphic.offsetY[i] = 2;
						}
						else
						{
							this.baseGraphic.offsetY[i] = 1;
						}
					}
					// A river neighbour overrides the row to 4, and a parched river to 5, with the
					// later check winning. A river beside the quadrant is ignored when the
					// vertical neighbour is road.
					if ((tile[sideX, y].GetBaseType() == RIVER_TERRAIN && tile[x, sideY].GetBaseType() != ROAD_TERRAIN) || tile[x, sideY].GetBaseType() == RIVER_TERRAIN || tile[sideX, sideY].GetBaseType() == RIVER_TERRAIN)
					{
						this.baseGraphic.offsetY[i] = 4;
					}
					if ((tile[sideX, y].GetBaseType() == PARCHED_RIVER_TERRAIN && tile[x, sideY].GetBaseType() != ROAD_TERRAIN) || tile[x, sideY].GetBaseType() == PARCHED_RIVER_TERRAIN || tile[sideX, sideY].GetBaseType() == PARCHED_RIVER_TERRAIN)
					{
						this.baseGraphic.offsetY[i] = 5;
					}
				}
				else if (this.type == PLANK_TERRAIN || this.type == DARK_PLANK_TERRAIN)
				{
					if ((tile[sideX, y].GetBaseType() == PLANK_TERRAIN || tile[sideX, y].GetBaseType() == DARK_PLANK_TERRAIN) && (tile[x, sideY].GetBaseType() == PLANK_TERRAIN || tile[x, sideY].GetBaseType() == DARK_PLANK_TERRAIN))
					{
						if (tile[sideX, sideY].GetBaseType() == PLANK_TERRAIN || tile[sideX, sideY].GetBaseType() == DARK_PLANK_TERRAIN)
						{
							this.baseGraphic.offsetX[i] = 0;
						}
						else
						{
							this.baseGraphic.offsetX[i] = 2;
						}
					}
					else if (tile[sideX, y].GetBaseType() == PLANK_TERRAIN || tile[sideX, y].GetBaseType() == DARK_PLANK_TERRAIN)
					{
						this.baseGraphic.offsetX[i] = 4;
					}
					else if (tile[x, sideY].GetBaseType() == PLANK_TERRAIN || tile[x, sideY].GetBaseType() == DARK_PLANK_TERRAIN)
					{
						this.baseGraphic.offsetX[i] = 3;
					}
					else
					{
						this.baseGraphic.offsetX[i] = 1;
					}
				}
				else if (tile[sideX, y].GetBaseType() == this.type && tile[x, sideY].GetBaseType() == this.type)
				{
					if (tile[sideX, sideY].GetBaseType() == this.type)
					{
						this.baseGraphic.offsetX[i] = 0;
					}
					else
					{
						this.baseGraphic.offsetX[i] = 2;
					}
				}
				else if (tile[sideX, y].GetBaseType() == this.type)
				{
					this.baseGraphic.offsetX[i] = 4;
				}
				else if (tile[x, sideY].GetBaseType() == this.type)
				{
					this.baseGraphic.offsetX[i] = 3;
				}
				else
				{
					this.baseGraphic.offsetX[i] = 1;
				}
			}
		}

		/// <summary>
		/// Returns the same stored type as GetTerrain.
		/// </summary>
		public int GetBaseType()
		{
			return this.type;
		}

		/// <summary>
		/// Walkers are stopped by any blocked tile. Bullets are stopped only when the tile is
		/// blocked and passBullet is false. Example: a river (blocked, passBullet true) stops
		/// walkers but not bullets, while a fence stops both.
		/// </summary>
		public bool IsBlocked(bool isBullet)
		{
			return (!isBullet || !this.passBullet) && this.blocked;
		}

		/// <summary>
		/// Turns soil into farm and parched soil into parched farm, keeping the moisture state, and
		/// cancels any pending plow revert. It refuses when a plant is present or the ground is not
		/// soil, returning false.
		/// </summary>
		public bool Plow(Tile[,] tile)
		{
			if (this.obstacle == null || !this.obstacle.HasPlant())
			{
				if (this.type == SOIL_TERRAIN || this.type == PARCHED_SOIL_TERRAIN)
				{
					this.plowFlip = 0;
					if (this.type == SOIL_TERRAIN)
					{
						this.SetTerrain(FARM_TERRAIN, tile);
					}
					else
					{
						this.SetTerrain(PARCHED_FARM_TERRAIN, tile);
					}
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Seeds moistureFlip with a random start from Main.Dice so that tiles flip at staggered
		/// times. Update decides the direction from the drought state when the timer expires, not
		/// from which of these two methods seeded it.
		/// </summary>
		public void Parch()
		{
			this.moistureFlip = Main.Dice.GetInt(1, DIG_THRESHOLD);
		}

		public void UnParch()
		{
			this.moistureFlip = Main.Dice.GetInt(1, DIG_THRESHOLD);
		}

		/// <summary>
		/// Only a wet river changes; any other type is left as it is.
		/// </summary>
		public void DryRiver(Tile[,] tile)
		{
			if (this.type == RIVER_TERRAIN)
			{
				this.SetTerrain(PARCHED_RIVER_TERRAIN, tile);
			}
		}

		public void WetRiver(Tile[,] tile)
		{
			if (this.type == PARCHED_RIVER_TERRAIN)
			{
				this.SetTerrain(RIVER_TERRAIN, tile);
			}
		}

		/// <summary>
		/// Planting needs no existing plant or dig. Park maps accept only weeds on grass, and town
		/// maps accept only non-weed plants on farm. If no obstacle exists, one is created before
		/// the plant is added.
		/// </summary>
		public bool Plant(int plantType)
		{
			if (this.obstacle == null || (!this.obstacle.HasPlant() && !this.obstacle.HasDig()))
			{
				if ((plantType == Obstacle.WEED_TYPE && this.type == GRASS_TERRAIN && World.GetCurrentMapType() == Map.PARK_MAP) || (World.GetCurrentMapType() == Map.TOWN_MAP && this.type == FARM_TERRAIN && plantType != Obstacle.WEED_TYPE))
				{
					if (this.obstacle == null)
					{
						this.obstacle = new Obstacle(plantType);
					}
					this.obstacle.AddPlant(plantType, this.fertility);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// If the obstacle's AddToInventory returns false, nothing else changes. On success, a
		/// plant sharing its obstacle with an over-sprite is removed alone, and otherwise the whole
		/// obstacle is dropped.
		/// </summary>
		public bool Harvest(Tile[,] tile)
		{
			if (this.obstacle == null || !this.obstacle.HasPlant())
			{
				return false;
			}
			bool result = this.obstacle.AddToInventory();
			if (result)
			{
				if (!this.obstacle.HasOverSprite())
				{
					this.obstacle = null;
				}
				else
				{
					this.obstacle.RemovePlant();
				}
				// Without plow gear, the tile reverts to unplowed ground at once. With the horse
				// plow it stays farm until the plowFlip countdown in Update runs out.
				if (World.GetPlowGear() == World.NO_PLOW_GEAR)
				{
					if (this.type == FARM_TERRAIN)
					{
						this.SetTerrain(SOIL_TERRAIN, tile);
					}
					else if (this.type == PARCHED_FARM_TERRAIN)
					{
						this.SetTerrain(PARCHED_SOIL_TERRAIN, tile);
					}
				}
				else if (World.GetPlowGear() == World.HORSE_PLOW_GEAR)
				{
					this.plowFlip = (int)(PLOW_FLIP_LENGTH * (Main.Dice.GetInt(97, 103) / 100f));
				}
			}
			return result;
		}

		/// <summary>
		/// Waters parched soil or farm back to its wet form. Otherwise, during a starting or active
		/// drought, it cancels a pending moisture flip so that tile will not parch. It returns true
		/// only when one of these happened.
		/// </summary>
		public bool Sprinkle(Tile[,] tile)
		{
			if (this.type == PARCHED_SOIL_TERRAIN)
			{
				this.SetTerrain(SOIL_TERRAIN, tile);
				return true;
			}
			if (this.type == PARCHED_FARM_TERRAIN)
			{
				this.SetTerrain(FARM_TERRAIN, tile);
				return true;
			}
			if (this.moistureFlip > 0)
			{
				if (World.GetDrought() == World.DROUGHT_ACTIVE || World.GetDrought() == World.DROUGHT_STARTING)
				{
					this.moistureFlip = 0;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// True only for soil, farm and their parched forms while no drought is starting or active.
		/// In CalculateBorders it decides whether soil and farm blend into grass.
		/// </summary>
		private bool MatchesGrassMoisture()
		{
			return (this.type == SOIL_TERRAIN && World.GetDrought() != World.DROUGHT_STARTING && World.GetDrought() != World.DROUGHT_ACTIVE) || (this.type == FARM_TERRAIN && World.GetDrought() != World.DROUGHT_STARTING && World.GetDrought() != World.DROUGHT_ACTIVE) || (this.type == PARCHED_SOIL_TERRAIN && World.GetDrought() != World.DROUGHT_STARTING && World.GetDrought() != World.DROUGHT_ACTIVE) || (this.type == PARCHED_FARM_TERRAIN && World.GetDrought() != World.DROUGHT_STARTING && World.GetDrought() != World.DROUGHT_ACTIVE);
		}

		/// <summary>
		/// Clears the cell: an obstacle with no over-sprite, special dig or object is dropped, and
		/// any other obstacle just loses its plant and dig mark. It then applies the plow gear and
		/// restores fertility.
		/// </summary>
		public void Cleanup(Tile[,] tile)
		{
			if (this.obstacle != null && !this.obstacle.HasOverSprite() && !this.obstacle.HasSpecialDig() && !this.obstacle.HasObject())
			{
				this.obstacle = null;
			}
			else
			{
				if (this.obstacle != null && this.obstacle.HasPlant())
				{
					this.obstacle.RemovePlant();
				}
				if (this.obstacle != null && this.obstacle.HasDig())
				{
					this.obstacle.RemoveDig();
				}
			}
			this.dig = 0;
			// Without plow gear only wet farm reverts to soil. With the horse plow, soil is plowed
			// to farm and the revert countdown starts, about 45000 ms.
			if (World.GetPlowGear() == World.NO_PLOW_GEAR && this.type == FARM_TERRAIN)
			{
				this.SetTerrain(SOIL_TERRAIN, tile);
			}
			else if (World.GetPlowGear() == World.HORSE_PLOW_GEAR)
			{
				this.plowFlip = (int)(PLOW_FLIP_LENGTH * (Main.Dice.GetInt(97, 103) / 100f));
				if (this.type == SOIL_TERRAIN)
				{
					this.SetTerrain(FARM_TERRAIN, tile);
				}
			}
			// Each entry gains 20, clamped at the cap. For example, 50 becomes 70 and 90 becomes
			// 100.
			for (int i = 0; i < 5; i++)
			{
				this.fertility[i] += 20;
				if (this.fertility[i] > MAX_FERTILITY)
				{
					this.fertility[i] = MAX_FERTILITY;
				}
			}
		}

		public void AddFlower()
		{
			// Only unblocked grass with no plant or object can get a flower, and only when the
			// dice roll hits FLOWER_CHANCE. An existing bare obstacle, such as a dig mark, gets
			// plant type 4 added instead of a new obstacle.
			if (this.type == GRASS_TERRAIN && Main.Dice.GetInt(0, FLOWER_CHANCE) == FLOWER_CHANCE && !this.blocked && (this.obstacle == null || (!this.obstacle.HasPlant() && !this.obstacle.HasObject())))
			{
				if (this.obstacle == null)
				{
					this.obstacle = new Obstacle(Obstacle.FLOWER_TYPE);
				}
				else
				{
					this.obstacle.AddPlant(4, this.fertility);
				}
			}
		}

		/// <summary>
		/// Changes only walker blocking and leaves bullet passing as it was.
		/// </summary>
		public void Block(bool newBlocked)
		{
			this.blocked = newBlocked;
		}

		/// <summary>
		/// Creates an object obstacle only when none exists. Otherwise the sprite goes onto the
		/// existing obstacle.
		/// </summary>
		public void AddSprite(int x, int y)
		{
			if (this.obstacle == null)
			{
				this.obstacle = new Obstacle(Obstacle.OBJECT_TYPE);
			}
			this.obstacle.SetSprite(x, y);
		}

		/// <summary>
		/// Same as AddSprite, but it creates an overlay obstacle and sets the over-sprite.
		/// </summary>
		public void AddOverSprite(int x, int y)
		{
			if (this.obstacle == null)
			{
				this.obstacle = new Obstacle(Obstacle.OVERLAY_TYPE);
			}
			this.obstacle.SetOverSprite(x, y);
		}

		public void SetBlocked(bool newBlocked, bool newPassBullet)
		{
			this.blocked = newBlocked;
			this.passBullet = newPassBullet;
		}

		/// <summary>
		/// Digging works only on grass or dirt with no obstacle, or one whose CanDig returns true.
		/// It returns true whenever digging is allowed, even before the threshold. Example: four
		/// 500 ms calls reach 2000, as long as Update has not decayed the partial dig between them.
		/// </summary>
		public bool AddDigTime(int x, int y, int digTime)
		{
			if ((this.obstacle == null || this.obstacle.CanDig()) && (this.type == GRASS_TERRAIN || this.type == DIRT_TERRAIN))
			{
				this.dig += digTime;
				if (this.dig >= DIG_THRESHOLD)
				{
					// A special dig adds 4 infamy and rolls for a pickup, which is handed to
					// World.AddEnemy. A result of 0 or 1 in the inner roll spawns a ring or a
					// tooth, and any other result spawns nothing.
					if (this.obstacle != null && this.obstacle.HasSpecialDig())
					{
						World.GetDashboard().AddInfamy(4);
						if (Main.Dice.GetInt(0, 10) == 10)
						{
							World.AddEnemy(new Pickup(x, y, Pickup.WEDDING_PICKUP_TYPE));
						}
						else
						{
							switch (Main.Dice.GetInt(0, 2))
							{
							case 0:
								World.AddEnemy(new Pickup(x, y, Pickup.RING_PICKUP_TYPE));
								break;
							case 1:
								World.AddEnemy(new Pickup(x, y, Pickup.TOOTH_PICKUP_TYPE));
								break;
							}
						}
					}
					else
					{
						// An ordinary dig spawns a coin only when this roll returns 8.
						int roll = Main.Dice.GetInt(0, 8);
						if (roll == 8)
						{
							World.AddEnemy(new Pickup(x, y, Pickup.COIN_PICKUP_TYPE));
						}
					}
					// A bare obstacle is created just to carry the dig mark when the cell had
					// none.
					if (this.obstacle == null)
					{
						this.obstacle = new Obstacle(-1);
					}
					this.obstacle.SetDig();
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Replaces the current obstacle, whatever it held, with a new object obstacle.
		/// </summary>
		public void BlockDig()
		{
			this.obstacle = new Obstacle(Obstacle.OBJECT_TYPE);
		}

		/// <summary>
		/// Writes the fields in the exact order LoadTile reads them, so both must change together.
		/// baseGraphic must be non-null, and the obstacle is preceded by a presence flag.
		/// </summary>
		public void SaveTile(BinaryWriter binaryWriter)
		{
			binaryWriter.Write(this.type);
			binaryWriter.Write(this.tileX);
			binaryWriter.Write(this.tileY);
			binaryWriter.Write(this.blocked);
			binaryWriter.Write(this.passBullet);
			binaryWriter.Write(this.plowFlip);
			binaryWriter.Write(this.moistureFlip);
			binaryWriter.Write(this.dig);
			binaryWriter.Write(this.blank);
			for (int i = 0; i < 5; i++)
			{
				binaryWriter.Write(this.fertility[i]);
			}
			binaryWriter.Write(this.baseGraphic.cellX);
			binaryWriter.Write(this.baseGraphic.cellY);
			for (int j = 0; j < 4; j++)
			{
				binaryWriter.Write(this.baseGraphic.offsetX[j]);
				binaryWriter.Write(this.baseGraphic.offsetY[j]);
			}
			if (this.obstacle == null)
			{
				binaryWriter.Write(false);
			}
			else
			{
				binaryWriter.Write(true);
				this.obstacle.SaveObstacle(binaryWriter);
			}
		}

		/// <summary>
		/// Reads the SaveTile sequence back and rebuilds the fertility array and baseGraphic from
		/// the stream. The static sources table and texture are not saved, so Initialize and
		/// LoadContent still have to run.
		/// </summary>
		public void LoadTile(BinaryReader binaryReader)
		{
			this.type = binaryReader.ReadInt32();
			this.tileX = binaryReader.ReadInt32();
			this.tileY = binaryReader.ReadInt32();
			this.blocked = binaryReader.ReadBoolean();
			this.passBullet = binaryReader.ReadBoolean();
			this.plowFlip = binaryReader.ReadInt32();
			this.moistureFlip = binaryReader.ReadInt32();
			this.dig = binaryReader.ReadInt32();
			this.blank = binaryReader.ReadBoolean();
			this.fertility = new int[5];
			for (int i = 0; i < 5; i++)
			{
				this.fertility[i] = binaryReader.ReadInt32();
			}
			this.baseGraphic = new TileGraphic();
			this.baseGraphic.cellX = binaryReader.ReadInt32();
			this.baseGraphic.cellY = binaryReader.ReadInt32();
			this.baseGraphic.offsetX = new int[4];
			this.baseGraphic.offsetY = new int[4];
			for (int j = 0; j < 4; j++)
			{
				this.baseGraphic.offsetX[j] = binaryReader.ReadInt32();
				this.baseGraphic.offsetY[j] = binaryReader.ReadInt32();
			}
			// The obstacle is created with OBJECT_TYPE and then filled by LoadObstacle. When the
			// flag is false, the obstacle field is not touched.
			bool hasObstacle = binaryReader.ReadBoolean();
			if (hasObstacle)
			{
				this.obstacle = new Obstacle(Obstacle.OBJECT_TYPE);
				this.obstacle.LoadObstacle(binaryReader);
			}
		}

		/// <summary>
		/// Base sheet cell of a tile plus per-quadrant offsets. DrawGraphic adds offsetX[i] and
		/// offsetY[i] to cellX and cellY for quadrant i.
		/// </summary>
		public class TileGraphic
		{
			public int cellX;

			public int cellY;

			/// <summary>
			/// Border variant from CalculateBorders, 0 to 4, added to the sheet column.
			/// </summary>
			public int[] offsetX;

			/// <summary>
			/// Blend row offset from CalculateBorders, added to the sheet row. Only grass sets
			/// values other than 0.
			/// </summary>
			public int[] offsetY;
		}
	}
}
