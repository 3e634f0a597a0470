#region File Description
//-----------------------------------------------------------------------------
// Field tiles holding crops, objects and overlays
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Deadweed.Main;
#endregion

namespace Deadweed.Gameplay
{
    /// <summary>
    /// Holds the state of one field tile: a type, a sprite cell, an optional overlay cell, a growth
    /// timer and stage, and a dug flag. The type is a crop from 0 to 4, a placed object 5, or none
    /// -1. Initialize builds the source rectangle tables and LoadContent loads the crop and object
    /// sheets, and both must run before any Draw. Update counts the timer down and moves a crop up
    /// a stage, drawing on and refilling a fertility array passed in by the caller. AddToInventory
    /// hands mature plants to the dashboard, and SaveObstacle and LoadObstacle write and read the
    /// same nine fields in one order.
    /// </summary>
    class Obstacle
    {
        //Fields
        public const int CROP_COUNT = 5;
        public const int COTTON_TYPE = 0;
        public const int CORN_TYPE = 1;
        public const int ROSE_TYPE = 2;
        public const int WEED_TYPE = 3;
        public const int FLOWER_TYPE = 4;
        public const int OBJECT_TYPE = 5;
        public const int OVERLAY_TYPE = 6;
        public const int GROWTH_COUNT = 4;
        /// <summary>
        /// Milliseconds of extra growth time for each fertility point below 100, so a fertility of
        /// 80 adds 20 * 425 = 8500.
        /// </summary>
        private const int FERTILITY_INFLUENCE = 425;
        private const int NON_EXISTENT = -1;
        private const int TILE_SIZE = 32;
        private const int ASSET_SIZE = 16;
        /// <summary>
        /// Base time per stage for crops 0 to 3 only; flowers never index it, because they start
        /// mature and Update skips them.
        /// </summary>
        private static float[] initialGrowthTime = { 36000f, 27000.002f, 20250f, 27000.002f };
        private static Texture2D cropSprite;
        private static Rectangle[,] cropSources;
        private static Texture2D objectSprite;
        private static Rectangle[,] objectSources;
        private int type;
        private int spriteX;
        private int spriteY;
        private int overType;
        private int overSpriteX;
        private int overSpriteY;
        private float growthTime;
        private int growthLevel;
        private bool dig;

        /// <summary>
        /// An overlay tile keeps overlay cell 0, 0 from the int defaults until SetOverSprite is
        /// called. A value of -1 gives an empty tile that is already dug, and any other value sets
        /// the type with no sprite cell yet.
        /// </summary>
        public Obstacle(int obstacleType)
        {
            dig = false;
            if (obstacleType == OVERLAY_TYPE)
            {
                type = NON_EXISTENT;
                spriteX = NON_EXISTENT;
                spriteY = NON_EXISTENT;
                overType = OVERLAY_TYPE;
            }
            else if (obstacleType == NON_EXISTENT)
            {
                type = NON_EXISTENT;
                spriteX = NON_EXISTENT;
                spriteY = NON_EXISTENT;
                overType = NON_EXISTENT;
                overSpriteX = NON_EXISTENT;
                overSpriteY = NON_EXISTENT;
                dig = true;
            }
            else
            {
                type = obstacleType;
                spriteX = NON_EXISTENT;
                spriteY = NON_EXISTENT;
                overType = NON_EXISTENT;
                overSpriteX = NON_EXISTENT;
                overSpriteY = NON_EXISTENT;
            }

            switch (obstacleType)
            {
                case FLOWER_TYPE:
                    spriteX = 3;
                    spriteY = 4;
                    growthTime = 0;
                    // Flowers start at the last stage with no timer; the sprite cell only needs to
                    // be set so that Draw does not skip them.
                    growthLevel = GROWTH_COUNT - 1;
                    break;
            }
        }

        public static void Initialize()
        {
            cropSources = new Rectangle[GROWTH_COUNT, CROP_COUNT];
            for (int v = 0; v < CROP_COUNT; v++)
            {
                for (int u = 0; u < GROWTH_COUNT; u++)
                {
                    // Indexed [stage, crop], where stage picks the column and crop the row, so
                    // corn (1) at stage 2 is the 32 pixel square at 64, 32.
                    cropSources[u, v] = new Rectangle(u * TILE_SIZE, v * TILE_SIZE, TILE_SIZE, TILE_SIZE);
                }
            }

            objectSources = new Rectangle[ASSET_SIZE, ASSET_SIZE];
            for (int v = 0; v < ASSET_SIZE; v++)
            {
                for (int u = 0; u < ASSET_SIZE; u++)
                {
                    // Indexed [column, row] over a 16 by 16 grid, so cell 5, 2 maps to the square
                    // at 160, 64.
                    objectSources[u, v] = new Rectangle(u * TILE_SIZE, v * TILE_SIZE, TILE_SIZE, TILE_SIZE);
                }
            }
        }

        public static void LoadContent(ContentManager contentManager)
        {
            cropSprite = contentManager.Load<Texture2D>("Graphics/Crops");
            objectSprite = contentManager.Load<Texture2D>("Graphics/Objects");
        }

        public void Update(GameTime gameTime, int timeMultiplier, int[] fertility, bool halfSpeed)
        {
            // Only crops 0 to 3 grow; flowers, objects and empty tiles keep their state.
            if (type != NON_EXISTENT && type <= WEED_TYPE)
            {
                if (halfSpeed)
                {
                    // Integer arithmetic is used here, so 17 ms at multiplier 1 halves to 8 and
                    // the remainder is dropped.
                    growthTime -= gameTime.ElapsedGameTime.Milliseconds * timeMultiplier / 2;
                }
                else
                {
                    growthTime -= gameTime.ElapsedGameTime.Milliseconds * timeMultiplier;
                }

                // The crop moves at most one stage per call. The next stage time is added to what
                // is left rather than replacing it, so any overshoot below zero shortens the next
                // stage.
                if (growthTime <= 0 && growthLevel < GROWTH_COUNT - 1)
                {
                    // The grown crop's fertility drops by 8, then every crop type gains 2 up to a
                    // cap of 100, and only this crop is then floored at 0; for example 3 becomes
                    // -5, then -3, then 0.
                    fertility[type] -= 8;
                    for (int i = 0; i < CROP_COUNT; i++)
                    {
                        fertility[i] += 2;
                        if (fertility[i] > 100)
                        {
                            fertility[i] = 100;
                        }
                    }
                    if (fertility[type] < 0)
                    {
                        fertility[type] = 0;
                    }

                    // The next stage time is the base time at 97 to 103 percent plus the fertility
                    // penalty; corn at fertility 44 and 100 percent takes 27000 + 56 * 425 = 50800
                    // ms of scaled time.
                    growthTime += initialGrowthTime[type] * Dice.GetInt(97, 103) / 100 + (100 - fertility[type]) * FERTILITY_INFLUENCE;
                    spriteX++;
                    growthLevel++;
                }
            }    
        }

        public void Draw(SpriteBatch spriteBatch, Vector2 position)
        {
            if (type != NON_EXISTENT && spriteX != NON_EXISTENT)
            {
                if (type < CROP_COUNT)
                {
                    // Crop art is picked by stage and type, not by spriteX, which only has to be
                    // something other than -1.
                    spriteBatch.Draw(cropSprite, position, cropSources[growthLevel, type], Color.White);
                }
                else
                {
                    spriteBatch.Draw(objectSprite, position, objectSources[spriteX, spriteY], Color.White);
                }
            }

            if (dig)
            {
                // The dug mark is drawn after any crop or object, so it sits on top of it.
                spriteBatch.Draw(objectSprite, position, objectSources[0, 0], Color.White);
            }
        }

        public void DrawOverlay(SpriteBatch spriteBatch, Vector2 position)
        {
            if (overType != NON_EXISTENT)
            {
                spriteBatch.Draw(objectSprite, position, objectSources[overSpriteX, overSpriteY], Color.White);
            }     
        }

        //Tries to add a mature plant to inventory
        public bool AddToInventory()
        {
            // Only fully grown plants 0 to 4 qualify, and only while the held quantity plus one
            // stays within the current vehicle's limit; the plant is not removed from the tile
            // here.
            if (type != NON_EXISTENT && type < OBJECT_TYPE && growthLevel >= GROWTH_COUNT - 1)
            {
                if (World.GetDashboard().GetItemQuantity(type) + 1 <= Dashboard.ITEM_MAX[World.GetVehicle()])
                {
                    World.GetDashboard().AddInventory(type);
                    if (type == WEED_TYPE)
                    {
                        World.GetDashboard().AddInfamy(2);
                    }

                    return true;
                }
            }
            return false;
        }

        //Adds a plant to the field
        public void AddPlant(int plantType, int[] fertility)
        {
            type = plantType;
            spriteX = 0;
            spriteY = plantType;

            if (plantType == FLOWER_TYPE)
            {
                // Flowers are mature at once and keep their old growth timer, which Update ignores
                // for them.
                growthLevel = GROWTH_COUNT - 1;
            }
            else
            {
                // The first stage uses a wider spread of 93 to 107 percent; cotton at fertility
                // 100 and 100 percent takes exactly 36000.
                growthTime = (initialGrowthTime[plantType] * Dice.GetInt(93, 107) / 100) + ((100 - fertility[type]) * FERTILITY_INFLUENCE);
                growthLevel = 0;
            }

            if (plantType == WEED_TYPE)
            {
                World.GetDashboard().AddInfamy(2);
            }
        }

        public void RemovePlant()
        {
            // Clears only the plant; the overlay, dug flag and growth fields stay as they were.
            type = spriteX = spriteY = NON_EXISTENT;
        }

        public bool HasOverSprite()
        {
            if (overType == NON_EXISTENT)
            {
                return false;
            }

            return true;
        }

        public bool HasPlant()
        {
            if (type >= 0 && type <= FLOWER_TYPE)
            {
                return true;
            }

            return false;
        }

        public bool HasObject()
        {
            return type == OBJECT_TYPE;
        }

        public bool HasDig()
        {
            return dig;
        }

        public void SetSprite(int x, int y)
        {
            type = OBJECT_TYPE;
            spriteX = x;
            spriteY = y;
        }

        public bool CanDig()
        {
            // Digging is allowed on an empty tile or on objects in columns 4 to 7 and rows 1 to 2
            // of the object sheet, and never on a tile that is already dug.
            if (type == NON_EXISTENT || (spriteX >= 4 && spriteX <= 7 && spriteY >= 1 && spriteY <= 2))
            {
                if (!dig)
                {
                    return true;
                }
            }

            return false;
        }

        public bool HasSpecialDig()
        {
            if (spriteX >= 4 && spriteX <= 7 && spriteY >= 1 && spriteY <= 2)
            {
                return true;
            }

            return false;
        }

        public void SetDig()
        {
            dig = true;
        }

        public void SetOverSprite(int x, int y)
        {
            // Any value other than -1 marks an overlay as present; 0 is the value used here.
            overType = COTTON_TYPE;
            overSpriteX = x;
            overSpriteY = y;
        }

        public static Texture2D GetSprite()
        {
            return objectSprite;
        }

        public void RemoveDig()
        {
            dig = false;
        }

        public int GetPlantType()
        {
            return type;
        }

        public void SaveObstacle(BinaryWriter binaryWriter)
        {
            // LoadObstacle reads these in the same order; seven ints, one double and one bool come
            // to 37 bytes per tile.
            binaryWriter.Write(type);
            binaryWriter.Write(spriteX);
            binaryWriter.Write(spriteY);
            binaryWriter.Write(overType);
            binaryWriter.Write(overSpriteX);
            binaryWriter.Write(overSpriteY);
            binaryWriter.Write((double) growthTime);
            binaryWriter.Write(growthLevel);
            binaryWriter.Write(dig);
        }

        public void LoadObstacle(BinaryReader binaryReader)
        {
            type = binaryReader.ReadInt32();
            spriteX = binaryReader.ReadInt32();
            spriteY = binaryReader.ReadInt32(); 
            overType = binaryReader.ReadInt32();
            overSpriteX = binaryReader.ReadInt32();
            overSpriteY = binaryReader.ReadInt32();
            // The value is stored as a double and narrowed back to float here.
            growthTime = (float) binaryReader.ReadDouble();
            growthLevel = binaryReader.ReadInt32();
            dig = binaryReader.ReadBoolean();
        }
    }
}
