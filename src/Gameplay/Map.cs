/*
 * Holds one game map as a grid of Tile objects indexed [x, y], built either from a Content/Maps
 * file by CreateMap or from a save stream by LoadMap, each followed by a border pass over every
 * tile. Gameplay actions take pixel coordinates, turn them into tile indices by shifting right by
 * 5 (32-pixel tiles), and hand the action to that Tile together with the whole grid. After changes
 * they rerun UpdateBorders. The three Draw methods walk only the camera's visible window of tiles,
 * and Collides tests a pixel segment against blocked tiles along one row or column.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;

namespace Deadweed.Gameplay
{
    /// <summary>
    /// mapWidth and mapHeight must match the tile array's dimensions; only Collides checks its
    /// coordinates against them, every other method indexes tile directly.
    /// </summary>
    class Map
    {
        // Size
        public const int TILES_PER_ROW = 20;
        /// <summary>
        /// TILES_PER_ROW by TILES_PER_COLUMN is the on-screen window the Draw methods cover; one
        /// extra tile is drawn on an axis whenever the camera sits partway into a tile.
        /// </summary>
        public const int TILES_PER_COLUMN = 15;
        /// <summary>
        /// Equals TILES_PER_ROW times the 32-pixel tile size (20 × 32 = 640); the Draw loops
        /// subtract it to return to the left edge after each row.
        /// </summary>
        public const int PIXELS_PER_ROW = 640;

        /// <summary>
        /// Map type numbers; CreateMap appends the number to the file name, so type 1 reads
        /// Content/Maps/Map1.map.
        /// </summary>
        public const int PARK_MAP = 0;
        public const int TOWN_MAP = 1;
        public const int ROAD_MAP = 2;

        /// <summary>
        /// vertSource is the 96×64 region of the Vert texture starting at x = 96; vertPosition
        /// holds world-pixel spots, entries 0 and 1 used on the town map and entry 2 on the park
        /// map.
        /// </summary>
        private static Rectangle vertSource = new Rectangle(96, 0, 96, 64);
        private static Vector2[] vertPosition = { new Vector2(448, 588), new Vector2(448, 1036), new Vector2(512, 876) };
        /// <summary>
        /// Shared by all maps and null until LoadContent has run, so LoadContent must come before
        /// any Draw on a town or park map.
        /// </summary>
        private static Texture2D vertSprite;

        // Tile types:
        public const int TILE_BLOCKED = 0;
        public const int TILE_CLEAR = 1;
        public const int TILE_CLEAR_DOWN = 2; // Ramp down to lower elevation
        public const int TILE_CLEAR_UP = 3; // Ramp up to higher elevation

        /// <summary>
        /// Grid size in tiles, set by CreateMap or LoadMap; the pixel extent Collides checks
        /// against is these times 32.
        /// </summary>
        int mapWidth;
        int mapHeight;
        /// <summary>
        /// Selects the hard-coded changes in CreateMap and the extra sprites in Draw; it is also
        /// written to and read back from saves.
        /// </summary>
        int mapType;
        Tile[,] tile;

        public static void LoadContent(ContentManager contentManager)
        {
            vertSprite = contentManager.Load<Texture2D>("Graphics/Vert");
        }

        /// <summary>
        /// Ticks every tile, giving each the whole grid, and recomputes all borders once at the end
        /// if at least one tile reported a change, rather than after each changed tile.
        /// </summary>
        public void Update(GameTime gameTime, int timeMultiplier)
        {
            bool updated = false;
            for (int y = 0; y < mapHeight; y++)
            {
                for (int x = 0; x < mapWidth; x++)
                {
                    if (tile[x, y].Update(gameTime, timeMultiplier, tile))
                    {
                        updated = true;
                    }
                }
            }

            if (updated)
                UpdateBorders();
        }

        /// <summary>
        /// Draws the visible window starting at the camera's top-left tile, then the extra sprites
        /// for the town or park map on top of it.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            int drawTilesX = TILES_PER_ROW;
            int drawTilesY = TILES_PER_COLUMN;
            Vector2 drawPosition = new Vector2(0, 0);

            // A nonzero sub-tile offset means partial tiles show at both edges, so one more column
            // is drawn and drawing starts that many pixels left of the screen edge.
            if (Camera.GetOffsetX() != 0)
            {
                drawTilesX = drawTilesX + 1;
                drawPosition.X = drawPosition.X - Camera.GetOffsetX();
            }
            if (Camera.GetOffsetY() != 0)
            {
                drawTilesY = drawTilesY + 1;
                drawPosition.Y = drawPosition.Y - Camera.GetOffsetY();
            }

            // The loops index the grid directly, so the camera must keep GetTileX() + drawTilesX
            // within mapWidth, and likewise on Y.
            for (int y = Camera.GetTileY(); y < (Camera.GetTileY() + drawTilesY); y++)
            {
                for (int x = Camera.GetTileX(); x < (Camera.GetTileX() + drawTilesX); x++)
                {
                    tile[x, y].Draw(spriteBatch, drawPosition);
                    drawPosition.X = drawPosition.X + 32;
                }
                // After a row X has moved 32 per tile drawn; subtracting 32 for the extra column
                // and then 640 brings it back. With offset 10 it starts at -10, reaches -10 + 21 ×
                // 32 = 662, then 630, then -10.
                if (Camera.GetOffsetX() != 0)
                {
                    drawPosition.X = drawPosition.X - 32;
                }
                drawPosition.X = drawPosition.X - PIXELS_PER_ROW;
                drawPosition.Y = drawPosition.Y + 32;
            }

            if (mapType == TOWN_MAP)
            {
                // vertPosition is in world pixels; subtracting the camera position gives the
                // screen position.
                spriteBatch.Draw(vertSprite, vertPosition[0] - Camera.GetPosition(),
                    vertSource, Color.White);
                spriteBatch.Draw(vertSprite, vertPosition[1] - Camera.GetPosition(),
                    vertSource, Color.White);
            }
            else if (mapType == PARK_MAP)
            {
                spriteBatch.Draw(vertSprite, vertPosition[2] - Camera.GetPosition(),
                    vertSource, Color.White);
            }
        }

        /// <summary>
        /// Same window walk and row reset as Draw, but each tile gets its DrawAdditive call and no
        /// extra sprites are drawn.
        /// </summary>
        public void DrawAdditive(SpriteBatch spriteBatch)
        {
            int drawTilesX = TILES_PER_ROW;
            int drawTilesY = TILES_PER_COLUMN;
            Vector2 drawPosition = new Vector2(0, 0);

            if (Camera.GetOffsetX() != 0)
            {
                drawTilesX = drawTilesX + 1;
                drawPosition.X = drawPosition.X - Camera.GetOffsetX();
            }
            if (Camera.GetOffsetY() != 0)
            {
                drawTilesY = drawTilesY + 1;
                drawPosition.Y = drawPosition.Y - Camera.GetOffsetY();
            }

            for (int y = Camera.GetTileY(); y < (Camera.GetTileY() + drawTilesY); y++)
            {
                for (int x = Camera.GetTileX(); x < (Camera.GetTileX() + drawTilesX); x++)
                {
                    tile[x, y].DrawAdditive(spriteBatch, drawPosition);
                    drawPosition.X = drawPosition.X + 32;
                }
                if (Camera.GetOffsetX() != 0)
                {
                    drawPosition.X = drawPosition.X - 32;
                }
                drawPosition.X = drawPosition.X - PIXELS_PER_ROW;
                drawPosition.Y = drawPosition.Y + 32;
            }
        }

        /// <summary>
        /// Same window walk and row reset as Draw, calling each tile's DrawOverlay.
        /// </summary>
        public void DrawOverlay(SpriteBatch spriteBatch)
        {
            int drawTilesX = TILES_PER_ROW;
            int drawTilesY = TILES_PER_COLUMN;
            Vector2 drawPosition = new Vector2(0, 0);

            if (Camera.GetOffsetX() != 0)
            {
                drawTilesX = drawTilesX + 1;
                drawPosition.X = drawPosition.X - Camera.GetOffsetX();
            }
            if (Camera.GetOffsetY() != 0)
            {
                drawTilesY = drawTilesY + 1;
                drawPosition.Y = drawPosition.Y - Camera.GetOffsetY();
            }

            for (int y = Camera.GetTileY(); y < (Camera.GetTileY() + drawTilesY); y++)
            {
                for (int x = Camera.GetTileX(); x < (Camera.GetTileX() + drawTilesX); x++)
                {
                    tile[x, y].DrawOverlay(spriteBatch, drawPosition);
                    drawPosition.X = drawPosition.X + 32;
                }
                if (Camera.GetOffsetX() != 0)
                {
                    drawPosition.X = drawPosition.X - 32;
                }
                drawPosition.X = drawPosition.X - PIXELS_PER_ROW;
                drawPosition.Y = drawPosition.Y + 32;
            }
        }

        /// <summary>
        /// Reads a map file: two Int32s for width and height, then one Int32 terrain value per tile
        /// in row order (y outer, x inner), so the file must hold exactly width × height values
        /// after the header.
        /// </summary>
        public void CreateMap(int type)
        {
            mapType = type;
            // The path is relative to the working directory; a missing file makes File.Open throw
            // after mapType has already been set.
            BinaryReader binaryReader = new BinaryReader(File.Open(@"Content/Maps/Map" + mapType + ".map", FileMode.Open));

            mapWidth = binaryReader.ReadInt32();
            mapHeight = binaryReader.ReadInt32();
            tile = new Tile[mapWidth, mapHeight];
            int terrainType;

            for (int y = 0; y < mapHeight; y++)
            {
                for (int x = 0; x < mapWidth; x++)
                {
                    terrainType= binaryReader.ReadInt32();
                    tile[x, y] = new Tile(x, y);
                    // SetTerrain receives the grid while it is still being filled, so tiles later
                    // in row order are still null at this point.
                    tile[x, y].SetTerrain(terrainType, tile);
                }
            }
            binaryReader.Close();
            // Borders are worked out in a second pass once every tile exists, since each call is
            // given the whole grid along with the tile's position.
            for (int y = 0; y < mapHeight; y++)
            {
                for (int x = 0; x < mapWidth; x++)
                {
                    tile[x, y].CalculateBorders(tile, mapWidth, mapHeight, x, y);
                }
            }

            // Hard-coded per-map changes in tile coordinates; the town map must be at least 66
            // tiles wide and 50 tall, and the park map at least 44 wide and 68 tall, or these
            // indices throw.
            if (mapType == TOWN_MAP)
            {
                for (int y = 4; y < 11; y++)
                    for (int x = 43; x < 48; x++)
                        tile[x, y].SetBlocked(true, false);

                // Both tiles lie inside the rectangle just blocked, so these calls must come after
                // its loop to override the setting it gave them.
                tile[45, 9].SetBlocked(false, true);
                tile[45, 10].SetBlocked(false, true);

                for (int y = 7; y < 10; y++)
                    for (int x = 54; x < 59; x++)
                        tile[x, y].SetBlocked(true, false);

                // (56, 9) lies inside the rectangle above; (56, 10) is one row below it.
                tile[56, 9].SetBlocked(false, true);
                tile[56, 10].SetBlocked(false, true);

                for (int y = 21; y < 28; y++)
                    for (int x = 42; x < 47; x++)
                        tile[x, y].SetBlocked(true, false);

                tile[44, 26].SetBlocked(false, true);
                tile[44, 27].SetBlocked(false, true);

                for (int y = 29; y < 34; y++)
                    for (int x = 52; x < 63; x++)
                        tile[x, y].SetBlocked(true, false);

                // Row 34 extends the block above only for x 55 to 62.
                for (int x = 55; x < 63; x++)
                    tile[x, 34].SetBlocked(true, false);

                tile[59, 29].SetBlocked(false, true);
                tile[58, 29].SetBlocked(false, true);

                for (int y = 3; y < 12; y++)
                    for (int x = 5; x < 11; x++)
                        tile[x, y].SetBlocked(true, false);

                for (int y = 3; y < 8; y++)
                    for (int x = 10; x < 14; x++)
                        tile[x, y].SetBlocked(true, false);

                // All five tiles fall inside the x 5–10, y 3–11 rectangle blocked above, so they
                // must come after it.
                tile[7, 11].SetBlocked(false, true);
                tile[8, 11].SetBlocked(false, true);
                tile[9, 11].SetBlocked(false, true);
                tile[6, 11].SetBlocked(false, true);
                tile[7, 10].SetBlocked(false, true);

                // Hydrolac
                for (int y = 46; y < 50; y++)
                    for (int x = 44; x < 48; x++)
                        tile[x, y].SetTerrain(Tile.BLANK_TERRAIN, tile);

                // Both tiles lie in the blank-terrain square just set and are changed after it.
                tile[44, 46].SetBlocked(false, true);
                tile[47, 46].SetBlocked(false, true);

                for (int y = 19; y < 23; y++)
                    for (int x = 52; x < 57; x++)
                        tile[x, y].SetBlocked(true, false);
                tile[52, 22].SetBlocked(false, true);

                // House with pumpkins
                for (int y = 14; y < 18; y++)
                    for (int x = 53; x < 58; x++)
                        tile[x, y].SetBlocked(true, false);

                // Sign
                tile[64, 49].SetBlocked(true, false);
                tile[65, 49].SetBlocked(true, false);


                // Two three-tile columns at x 14 and x 16, covering rows 18–20 and again rows
                // 32–34.
                tile[14, 18].BlockDig();
                tile[14, 19].BlockDig();
                tile[14, 20].BlockDig();

                tile[16, 18].BlockDig();
                tile[16, 19].BlockDig();
                tile[16, 20].BlockDig();

                tile[14, 32].BlockDig();
                tile[14, 33].BlockDig();
                tile[14, 34].BlockDig();

                tile[16, 32].BlockDig();
                tile[16, 33].BlockDig();
                tile[16, 34].BlockDig();

                tile[44, 39].SetBlocked(true, false);
                tile[45, 39].SetBlocked(true, false);
                tile[46, 39].SetBlocked(true, false);
                tile[47, 39].SetBlocked(true, false);

                tile[44, 43].SetTerrain(Tile.BLANK_TERRAIN, tile);
                tile[45, 43].SetTerrain(Tile.BLANK_TERRAIN, tile);
                tile[46, 43].SetTerrain(Tile.BLANK_TERRAIN, tile);
                tile[47, 43].SetTerrain(Tile.BLANK_TERRAIN, tile);

            }
            else if (mapType == PARK_MAP)
            {
                // A 3×3 square, x 16–18 by y 27–29.
                tile[16, 27].BlockDig();
                tile[16, 28].BlockDig();
                tile[16, 29].BlockDig();

                tile[17, 27].BlockDig();
                tile[17, 28].BlockDig();
                tile[17, 29].BlockDig();

                tile[18, 27].BlockDig();
                tile[18, 28].BlockDig();
                tile[18, 29].BlockDig();

                // The two end tiles get true for both arguments while the middle two get true,
                // false; the same pattern repeats on the next group.
                tile[31, 63].SetBlocked(true, true);
                tile[32, 63].SetBlocked(true, false);
                tile[33, 63].SetBlocked(true, false);
                tile[34, 63].SetBlocked(true, true);

                // The row index here is the constant TILES_PER_COLUMN, which is 15.
                tile[40, TILES_PER_COLUMN].SetBlocked(true, true);
                tile[41, TILES_PER_COLUMN].SetBlocked(true, false);
                tile[42, TILES_PER_COLUMN].SetBlocked(true, false);
                tile[43, TILES_PER_COLUMN].SetBlocked(true, true);

                tile[31, 67].SetTerrain(Tile.BLANK_TERRAIN, tile);
                tile[32, 67].SetTerrain(Tile.BLANK_TERRAIN, tile);
                tile[33, 67].SetTerrain(Tile.BLANK_TERRAIN, tile);
                tile[34, 67].SetTerrain(Tile.BLANK_TERRAIN, tile);

                tile[40, 19].SetTerrain(Tile.BLANK_TERRAIN, tile);
                tile[41, 19].SetTerrain(Tile.BLANK_TERRAIN, tile);
                tile[42, 19].SetTerrain(Tile.BLANK_TERRAIN, tile);
                tile[43, 19].SetTerrain(Tile.BLANK_TERRAIN, tile);

                // These follow the SetTerrain calls on the same tiles, so their setting is the
                // last one applied to them.
                tile[32, 67].SetBlocked(true, false);
                tile[33, 67].SetBlocked(true, false);

                tile[41, 19].SetBlocked(true, false);
                tile[42, 19].SetBlocked(true, false);
            }
        }

        /// <summary>
        /// x and y are pixels; shifting right by 5 divides by 32, so pixel (100, 70) targets tile
        /// (3, 2). Borders are recomputed whether or not the plow succeeded.
        /// </summary>
        public bool Plow(int x, int y)
        {
            bool plowed = tile[x >> 5, y >> 5].Plow(tile);
            UpdateBorders();
            return plowed;
        }

        /// <summary>
        /// Plows every tile, ignoring each result, then does one border pass rather than one per
        /// tile.
        /// </summary>
        public void PlowAll()
        {
            for (int y = 0; y < mapHeight; y++)
                for (int x = 0; x < mapWidth; x++)
                    tile[x, y].Plow(tile);

            UpdateBorders();
        }

        /// <summary>
        /// Unlike Plow, Harvest and Sprinkle, planting does not trigger a border pass.
        /// </summary>
        public bool Plant(int x, int y, int plantType)
        {
            return tile[x >> 5, y >> 5].Plant(plantType);
        }

        /// <summary>
        /// Borders are recomputed only when the tile reports a harvest.
        /// </summary>
        public bool Harvest(int x, int y)
        {
            if (tile[x >> 5, y >> 5].Harvest(tile))
            {
                UpdateBorders();
                return true;
            }

            return false;
        }

        public bool Sprinkle(int x, int y)
        {
            if (tile[x >> 5, y >> 5].Sprinkle(tile))
            {
                UpdateBorders();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sprinkles every tile regardless of each result, then does a single border pass.
        /// </summary>
        public void WaterAll()
        {
            for (int y = 0; y < mapHeight; y++)
                for (int x = 0; x < mapWidth; x++)
                    tile[x, y].Sprinkle(tile);

            UpdateBorders();
        }

        /// <summary>
        /// Runs each tile's cleanup with the grid; no border pass follows here.
        /// </summary>
        public void EndYearCleanup()
        {
            for (int y = 0; y < mapHeight; y++)
                for (int x = 0; x < mapWidth; x++)
                    tile[x, y].Cleanup(tile);
        }

        /// <summary>
        /// Starts at 1 and stops one short of each size, so the outermost ring of tiles never gets
        /// a flower; a map under 3 tiles on an axis gets none.
        /// </summary>
        public void AddFlowers()
        {
            for (int y = 1; y < mapHeight - 1; y++)
                for (int x = 1; x < mapWidth - 1; x++)
                    tile[x, y].AddFlower();
        }

        public void Parch()
        {
            if (World.GetWaterGear() == World.TOWER_WATER_GEAR) // Full Hydration offers full protection for all tiles
                return;

            for (int y = 0; y < mapHeight; y++)
                for (int x = 0; x < mapWidth; x++)
                    tile[x, y].Parch();
        }

        /// <summary>
        /// Has no matching water-gear check, so it always visits every tile.
        /// </summary>
        public void UnParch()
        {
            for (int y = 0; y < mapHeight; y++)
                for (int x = 0; x < mapWidth; x++)
                    tile[x, y].UnParch();
        }

        /// <summary>
        /// DryRiver and WetRiver both hand each tile the whole grid, with no border pass
        /// afterwards.
        /// </summary>
        public void DryRiver()
        {
            for (int y = 0; y < mapHeight; y++)
                for (int x = 0; x < mapWidth; x++)
                    tile[x, y].DryRiver(tile);
        }

        public void WetRiver()
        {
            for (int y = 0; y < mapHeight; y++)
                for (int x = 0; x < mapWidth; x++)
                    tile[x, y].WetRiver(tile);
        }

        /// <summary>
        /// Tests a pixel segment against blocked tiles: with horizontal set it scans row y1 / 32
        /// from x1 / 32 to x2 / 32, otherwise column x1 / 32 from y1 / 32 to y2 / 32, so y2 or x2
        /// is used only in the bounds check. Returns 1 when nothing blocks and also when any end
        /// lies off the map, 2 when the first end is free, 3 when the first end is blocked but the
        /// last is free, and 0 when neither is.
        /// </summary>
        public int Collides(int x1, int y1, int x2, int y2, bool horizontal, bool isBullet)
        {
            // Off-map ends return before any tile is read, so the tile lookups below stay inside
            // the grid.
            if ((x1 < 0) || (x2 < 0) || (y1 < 0) || (y2 < 0) ||
                (x1 >= (mapWidth * 32)) || (x2 >= (mapWidth * 32)) || (y1 >= (mapHeight * 32)) || (y2 >= (mapHeight * 32)))
            {
                return 1;
            }

            int firstTile;
            int lastTile;
            int changeTile;

            int tileSizeCases = 1;// 1 = less than 1 tile distance between the two ends (bullets aside)
            // 2 = greater than 1 tile distance between the two ends (bullets aside)

            if (Math.Abs(x1 - x2) > 33 || Math.Abs(y1 - y2) > 33)
                tileSizeCases = 2;

            if (horizontal)
            {
                // The scan needs x1 <= x2 (y1 <= y2 when vertical); otherwise the loop never runs
                // and 1 is returned.
                firstTile = (x1 >> 5);
                lastTile = (x2 >> 5);
                changeTile = (y1 >> 5);
                if (changeTile < 0)
                    changeTile = 0;
                if (changeTile >= mapHeight)
                    changeTile = mapHeight - 1;

                for (int x = firstTile; x <= lastTile; x++)
                {
                    if (tile[x, changeTile].IsBlocked(isBullet))
                    {
                        // Short case, for example x1 = 40, x2 = 70, y1 = 100: tiles 1 to 2 on row
                        // 3 are scanned, and if tile 2 is blocked but tile 1 is clear the result
                        // is 2.
                        if (tileSizeCases == 1)
                        {
                            if (!tile[firstTile, changeTile].IsBlocked(isBullet))
                                return 2;
                            else if (!tile[lastTile, changeTile].IsBlocked(isBullet))
                                return 3;
                            return 0;
                        }
                        else
                        {
                            // Long case: an end counts as free only when it and the next tile
                            // inward are both clear.
                            if (!tile[firstTile, changeTile].IsBlocked(isBullet) && !tile[firstTile + 1, changeTile].IsBlocked(isBullet))
                                return 2;
                            else if (!tile[lastTile, changeTile].IsBlocked(isBullet) && !tile[lastTile - 1, changeTile].IsBlocked(isBullet))
                                return 3;
                            return 0;
                        }
                    }
                }
            }
            else
            {
                firstTile = (y1 >> 5);
                lastTile = (y2 >> 5);
                changeTile = (x1 >> 5);
                if (changeTile < 0)
                    changeTile = 0;
                if (changeTile >= mapWidth)
                    changeTile = mapWidth - 1;

                for (int y = firstTile; y <= lastTile; y++)
                {
                    if (tile[changeTile, y].IsBlocked(isBullet))
                    {
                        if (tileSizeCases == 1)
                        {
                            if (!tile[changeTile, firstTile].IsBlocked(isBullet))
                                return 2;
                            else if (!tile[changeTile, lastTile].IsBlocked(isBullet))
                                return 3;
                            return 0;
                        }
                        else
                        {
                            if (!tile[changeTile, firstTile].IsBlocked(isBullet) && !tile[changeTile, firstTile + 1].IsBlocked(isBullet))
                                return 2;
                            else if (!tile[changeTile, lastTile].IsBlocked(isBullet) && !tile[changeTile, lastTile - 1].IsBlocked(isBullet))
                                return 3;
                            return 0;
                        }
                    }
                }
            }
            return 1;
        }

        /// <summary>
        /// Takes tile coordinates, not pixels, and always asks with isBullet false.
        /// </summary>
        public bool IsBlocked(int x, int y)
        {
            return tile[x, y].IsBlocked(false);
        }

        /// <summary>
        /// Recomputes every tile's border against the full grid; since it walks all tiles, the bulk
        /// methods above call it once after their loops.
        /// </summary>
        public void UpdateBorders()
        {
            for (int y = 0; y < mapHeight; y++)
            {
                for (int x = 0; x < mapWidth; x++)
                {
                    tile[x, y].CalculateBorders(tile, mapWidth, mapHeight, x, y);
                }
            }
        }

        public int GetWidth()
        {
            return mapWidth;
        }

        public int GetHeight()
        {
            return mapHeight;
        }

        /// <summary>
        /// Takes tile coordinates, unlike the pixel-based gameplay methods.
        /// </summary>
        public void BlockTile(int x, int y, bool blocked)
        {
            tile[x, y].Block(blocked);
        }

        /// <summary>
        /// Takes pixels. The water can is refilled only when the active item is 6, the can holds
        /// less than MAXIMUM_WATER, there is no drought and the targeted tile's base type is river.
        /// It then plays the refill sound, adds MAXIMUM_WATER to the can and returns true;
        /// otherwise it returns false.
        /// </summary>
        public bool Activate(int x, int y)
        {
            if (World.GetDashboard().GetActiveItem() == 6)
            {
                if ((World.GetDashboard().GetToolQuantity(Dashboard.WATER_CAN_TOOL) < Dashboard.MAXIMUM_WATER) && (!World.IsDrought()))
                {
                    if (tile[(x >> 5), (y >> 5)].GetBaseType() == Tile.RIVER_TERRAIN)
                    {
                        Main.Sound.PlaySound(Main.Sound.REFILL_SOUND);
                        World.GetDashboard().AddTool(Dashboard.WATER_CAN_TOOL, Dashboard.MAXIMUM_WATER);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Unlike the other actions, the raw pixel coordinates go to the tile along with 850, and
        /// the tile's answer is returned unchanged.
        /// </summary>
        public bool Dig(int x, int y)
        {
            if (tile[(x >> 5), (y >> 5)].AddDigTime(x, y, 850))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Takes tile coordinates; each call runs a full border pass over the map.
        /// </summary>
        public void SetTerrain(int x, int y, int terrain)
        {
            tile[x, y].SetTerrain(terrain, tile);
            UpdateBorders();
        }

        /// <summary>
        /// Writes width, height and type, then every tile in row order; LoadMap reads the same
        /// fields in the same order, so the two must change together.
        /// </summary>
        public void SaveMap(BinaryWriter binaryWriter)
        {
            binaryWriter.Write(mapWidth);
            binaryWriter.Write(mapHeight);
            binaryWriter.Write(mapType);

            for (int y = 0; y < mapHeight; y++)
            {
                for (int x = 0; x < mapWidth; x++)
                {
                    tile[x, y].SaveTile(binaryWriter);
                }
            }
        }

        /// <summary>
        /// Rebuilds the grid from a stream written by SaveMap, replacing the old tiles, and, as
        /// CreateMap does, computes borders only after all tiles are loaded. Unlike the map-file
        /// header, this header also carries the map type.
        /// </summary>
        public void LoadMap(BinaryReader binaryReader)
        {
            mapWidth = binaryReader.ReadInt32();
            mapHeight = binaryReader.ReadInt32();
            mapType = binaryReader.ReadInt32();
            tile = new Tile[mapWidth, mapHeight];

            for (int y = 0; y < mapHeight; y++)
            {
                for (int x = 0; x < mapWidth; x++)
                {
                    tile[x, y] = new Tile(x, y);
                    tile[x, y].LoadTile(binaryReader);
                }
            }

            for (int y = 0; y < mapHeight; y++)
            {
                for (int x = 0; x < mapWidth; x++)
                {
                    tile[x, y].CalculateBorders(tile, mapWidth, mapHeight, x, y);
                }
            }
        }
    }
}
