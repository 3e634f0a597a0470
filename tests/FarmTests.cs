/*
 * xUnit tests that start a fresh game with Play.NewGame and then play it as the player would,
 * pressing keys and stepping frames through the test Game, and check the farm rules by reading the
 * Dashboard, World, tiles and obstacles. Some tests set state up directly instead, by plowing and
 * planting through the current map, setting terrain, or writing named fields with Play.Set, before
 * they drive frames. Tile coordinates become pixels by multiplying by 32, as Sow does. The
 * Dashboard, the stub's list of played sounds and the dice are static, so every test calls NewGame
 * before it reads or changes them.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Deadweed.Gameplay;
using Deadweed.Main;
using Xunit;
using Game = Deadweed.Main.Game;

namespace Deadweed.Tests
{
    /// <summary>Tools, plowing, planting, growing, harvesting, watering, digging and drought.</summary>
    public class FarmTests
    {
        /// <summary>
        /// Fetched from World on every use rather than kept in a field, so it is always the
        /// dashboard of the game that is current.
        /// </summary>
        static Dashboard Dashboard { get { return World.GetDashboard(); } }

        static Tile TileAt(int x, int y)
        {
            return Play.TileAt(Map.TOWN_MAP, x, y);
        }

        static Obstacle ObstacleAt(int x, int y)
        {
            return Play.State<Obstacle>(TileAt(x, y), "obstacle");
        }

        /// <summary>Plows a farm tile and plants the crop in it.</summary>
        static void Sow(int x, int y, int crop)
        {
            // Plowing comes first because Plant refuses unplowed soil, as
            // SeedsGoOnlyIntoTheirOwnGround checks.
            World.GetCurrentMap().Plow(x * 32, y * 32);
            World.GetCurrentMap().Plant(x * 32, y * 32, crop);
        }

        /// <summary>Selects the tool with A or S, as the player does.</summary>
        static void Choose(Game game, int tool)
        {
            // At most TOOL_COUNT presses of S, enough to cycle once through every tool; if the
            // tool is never reached, the assert below fails.
            for (int i = 0; i < Dashboard.TOOL_COUNT && Dashboard.GetActiveItem() != tool; i++)
                game.Press(Keys.S);
            Assert.Equal(tool, Dashboard.GetActiveItem());
        }

        static void Use(Game game, int frames = 3)
        {
            // The stop condition never holds, so Space is simply held for the given number of
            // frames, three by default.
            game.Walk(Keys.Space, () => false, frames);
        }

        [Fact]
        public void SwitchingSkipsToolsNotOwnedOrEmpty()
        {
            Game game = Play.NewGame();
            // One press of S moves from the starting tool to the cotton seeds, whose count of 40
            // is on screen. Each later pair of presses moves two places.
            game.Press(Keys.S);
            Assert.Equal(Dashboard.COTTON_SEED_TOOL, Dashboard.GetActiveItem());
            Assert.Contains("Cotton Seed", Play.Shown());
            Assert.Contains("40", Play.Shown());
            game.Press(Keys.S, 2);
            Assert.Equal(Dashboard.SICKLE_TOOL, Dashboard.GetActiveItem());
            game.Press(Keys.S, 2);
            Assert.Equal(Dashboard.REVOLVER_TOOL, Dashboard.GetActiveItem());
            Assert.Contains("6", Play.Shown());
            // From the revolver, S wraps round to the hoe, and A steps back to the revolver.
            game.Press(Keys.S);
            Assert.Equal(Dashboard.HOE_TOOL, Dashboard.GetActiveItem());
            game.Press(Keys.A);
            Assert.Equal(Dashboard.REVOLVER_TOOL, Dashboard.GetActiveItem());
        }

        [Fact]
        public void TheHoePlowsSoilAndParchedSoil()
        {
            Game game = Play.NewGame();
            // Tile 21,13 is made parched soil so that the hoe can be tried on both kinds of ground
            // side by side. Tile 17,13 is grass, which the hoe leaves alone.
            World.GetCurrentMap().SetTerrain(21, 13, Tile.PARCHED_SOIL_TERRAIN);
            game.WalkTo(20, 13);
            Use(game);
            Assert.Equal(Tile.FARM_TERRAIN, TileAt(20, 13).GetBaseType());
            game.WalkTo(21, 13);
            Use(game);
            Assert.Equal(Tile.PARCHED_FARM_TERRAIN, TileAt(21, 13).GetBaseType());
            game.WalkTo(17, 13);
            Use(game);
            Assert.Equal(Tile.GRASS_TERRAIN, TileAt(17, 13).GetBaseType());
        }

        [Fact]
        public void SeedsGoOnlyIntoTheirOwnGround()
        {
            Game game = Play.NewGame();
            game.WalkTo(20, 13);
            Use(game);
            Choose(game, Dashboard.COTTON_SEED_TOOL);
            Use(game);
            Assert.Equal(Obstacle.COTTON_TYPE, ObstacleAt(20, 13).GetPlantType());
            // Forty seeds less the one sown gives 39. Using the tool again on the now planted tile
            // spends none.
            Assert.Equal(39, Dashboard.GetToolQuantity(Dashboard.COTTON_SEED_TOOL));
            Use(game);
            Assert.Equal(39, Dashboard.GetToolQuantity(Dashboard.COTTON_SEED_TOOL));

            // Unplowed soil and parched farm ground take no seed, nor reefer on the farm.
            Map farm = World.GetCurrentMap();
            Assert.False(farm.Plant(21 * 32, 13 * 32, Obstacle.CORN_TYPE));
            farm.SetTerrain(21, 13, Tile.PARCHED_FARM_TERRAIN);
            Assert.False(farm.Plant(21 * 32, 13 * 32, Obstacle.CORN_TYPE));
            farm.SetTerrain(21, 13, Tile.FARM_TERRAIN);
            Assert.False(farm.Plant(21 * 32, 13 * 32, Obstacle.WEED_TYPE));

            // The last seed is sown; the empty tool then sows nothing.
            Dashboard.AddTool(Dashboard.COTTON_SEED_TOOL, -38);
            farm.Plow(22 * 32, 13 * 32);
            game.WalkTo(21, 13);
            Use(game);
            Assert.Equal(0, Dashboard.GetToolQuantity(Dashboard.COTTON_SEED_TOOL));
            game.WalkTo(22, 13);
            Use(game);
            Assert.Null(ObstacleAt(22, 13));

            // Reefer goes on the park's grass only.
            World.SwitchMap(-1, 20 * 32);
            Assert.True(World.GetCurrentMap().Plant(20 * 32, 40 * 32, Obstacle.WEED_TYPE));
            Assert.False(World.GetCurrentMap().Plant(20 * 32, 41 * 32, Obstacle.CORN_TYPE));
        }

        [Fact]
        public void CropsGrowInStagesAndSlowerOnTiredSoil()
        {
            Game game = Play.NewGame();
            // Zeroing this tile's corn fertility makes 22,13 the tired soil of the comparison,
            // while 20,13 keeps its default.
            Play.State<int[]>(TileAt(22, 13), "fertility")[Obstacle.CORN_TYPE] = 0;
            Sow(20, 13, Obstacle.CORN_TYPE);
            Sow(22, 13, Obstacle.CORN_TYPE);

            // A first stage of corn takes 27 s (±7%) on rested soil, 42.5 s more on tired soil.
            World.SetMultiplier(8);
            // 240 frames are 4 s at the stub's 1/60 s per frame. By then only the rested tile has
            // reached stage 1. The 480 frames that follow bring it to stage 3 and the tired tile
            // to stage 1.
            game.Frames(240);
            Assert.Equal(1, Play.State<int>(ObstacleAt(20, 13), "growthLevel"));
            Assert.Equal(0, Play.State<int>(ObstacleAt(22, 13), "growthLevel"));
            game.Frames(480);
            Assert.Equal(3, Play.State<int>(ObstacleAt(20, 13), "growthLevel"));
            Assert.Equal(1, Play.State<int>(ObstacleAt(22, 13), "growthLevel"));
        }

        [Fact]
        public void TheSickleHarvestsRipeCropsUpToTheCap()
        {
            Game game = Play.NewGame();
            Sow(20, 13, Obstacle.CORN_TYPE);
            Sow(21, 13, Obstacle.CORN_TYPE);
            Choose(game, Dashboard.SICKLE_TOOL);
            game.WalkTo(20, 13);
            // Unripe corn is left standing: the first swing harvests nothing.
            Use(game);
            Assert.NotNull(ObstacleAt(20, 13));

            // Growth level 3 counts as ripe here. The harvest clears the obstacle and leaves plain
            // soil, not farm ground.
            Play.Set(ObstacleAt(20, 13), "growthLevel", 3);
            Use(game);
            Assert.Null(ObstacleAt(20, 13));
            Assert.Equal(1, Dashboard.GetItemQuantity(Dashboard.CORN_ITEM));
            Assert.Equal(Tile.SOIL_TERRAIN, TileAt(20, 13).GetBaseType());

            // 1 + 99 = 100 corn reaches the cap, so the ripe crop at 21,13 is not harvested and
            // the count stays at 100.
            Dashboard.AddInventory(Dashboard.CORN_ITEM, 99);
            Play.Set(ObstacleAt(21, 13), "growthLevel", 3);
            game.WalkTo(21, 13);
            Use(game);
            Assert.NotNull(ObstacleAt(21, 13));
            Assert.Equal(100, Dashboard.GetItemQuantity(Dashboard.CORN_ITEM));
        }

        [Fact]
        public void TheCanWetsParchedGroundAndRefillsAtTheRiverAndTheWell()
        {
            Game game = Play.NewGame();
            World.GetCurrentMap().SetTerrain(7, 14, Tile.PARCHED_SOIL_TERRAIN);
            Choose(game, Dashboard.WATER_CAN_TOOL);
            game.WalkTo(7, 14);
            // Watering parched soil turns it back into soil and spends one of the 40 units of
            // water, leaving 39.
            Use(game);
            Assert.Equal(Tile.SOIL_TERRAIN, TileAt(7, 14).GetBaseType());
            Assert.Equal(39, Dashboard.GetToolQuantity(Dashboard.WATER_CAN_TOOL));

            // Walking left into the river from 4,16 and pressing Space refills the can from 39 to
            // 40, and the stub's Played list shows the refill sound last.
            game.WalkTo(4, 16);
            game.Walk(Keys.Left, () => false, 10);
            game.Press(Keys.Space);
            Assert.Equal(40, Dashboard.GetToolQuantity(Dashboard.WATER_CAN_TOOL));
            Assert.Equal("Sound/Refill", Microsoft.Xna.Framework.Audio.SoundEffect.Played.Last());

            // The can is emptied and the well gear is set, so this refill can only come from the
            // well, which is used with Enter.
            Dashboard.AddTool(Dashboard.WATER_CAN_TOOL, -40);
            World.SetWaterGear(World.WELL_WATER_GEAR);
            // Farmer positions are in pixels, and shifting right by 5 divides by 32 to give the
            // tile row, so he walks down until he reaches row 26.
            game.Walk(Keys.Down, () => World.GetFarmerY() >> 5 == 26);
            // Squarely below the well, or he slides round it.
            game.Walk(Keys.Right, () => World.GetFarmerX() >= 12 * 32 + 12);
            game.Walk(Keys.Up, () => false, 30);
            game.Press(Keys.Enter);
            Assert.Equal(40, Dashboard.GetToolQuantity(Dashboard.WATER_CAN_TOOL));
        }

        /// <summary>Digs as fast as the shovel allows, until the hole is finished.</summary>
        static void Dig(Game game)
        {
            // Four presses of Space, each followed by 17 frames.
            for (int i = 0; i < 4; i++)
            {
                game.Press(Keys.Space);
                game.Frames(17);
            }
        }

        [Fact]
        public void TheShovelDigsGrassAndGravesGiveRings()
        {
            Game game = Play.NewGame();
            // The dice are replaced with HighDice and the shovel is upgraded before any digging.
            // Each dig is then given 60 frames before its results are read.
            Dice.randomSeed = new HighDice();
            Dashboard.UpgradeShovel();
            Choose(game, Dashboard.SHOVEL_TOOL);
            game.WalkTo(10, 14);
            Dig(game);
            game.Frames(60);
            Assert.True(ObstacleAt(10, 14).HasDig());
            Assert.Equal(510, Dashboard.GetMoney());

            game.WalkTo(10, 19);
            game.WalkTo(15, 19);
            Dig(game);
            game.Frames(60);
            Assert.Equal(4, Dashboard.GetInfamy());
            Assert.Equal(1, Dashboard.GetItemQuantity(Dashboard.RING_ITEM));
        }

        [Fact]
        public void ADroughtParchesTheFarmDriesTheRiverAndLetsOnlyCornGrow()
        {
            Game game = Play.NewGame();
            Sow(20, 13, Obstacle.CORN_TYPE);
            Sow(21, 13, Obstacle.COTTON_TYPE);
            int now = Dashboard.GetTime();
            // World's drought bounds are set to begin now and end 30000 later on the Dashboard
            // clock. Twenty frames are then enough for IsDrought to hold and for the river tile at
            // 2,16 to turn parched.
            Play.Set(typeof(World), "droughtStart", now);
            Play.Set(typeof(World), "droughtEnd", now + 30000);
            game.Frames(20);
            Assert.True(World.IsDrought());
            Assert.Equal(Tile.PARCHED_RIVER_TERRAIN, TileAt(2, 16).GetBaseType());

            // After 130 more frames the farm ground and soil are parched too. Over the next 10
            // frames corn's growthTime falls by exactly 10 × 8 while cotton's does not change, so
            // only the corn grows.
            game.Frames(130);
            Assert.Equal(Tile.PARCHED_FARM_TERRAIN, TileAt(20, 13).GetBaseType());
            Assert.Equal(Tile.PARCHED_SOIL_TERRAIN, TileAt(25, 13).GetBaseType());
            float corn = Play.State<float>(ObstacleAt(20, 13), "growthTime");
            float cotton = Play.State<float>(ObstacleAt(21, 13), "growthTime");
            game.Frames(10);
            Assert.Equal(corn - 10 * 8, Play.State<float>(ObstacleAt(20, 13), "growthTime"));
            Assert.Equal(cotton, Play.State<float>(ObstacleAt(21, 13), "growthTime"));

            // With the multiplier at 8, the 260 frames run past droughtEnd, and the river and farm
            // terrain return to normal.
            World.SetMultiplier(8);
            game.Frames(260);
            Assert.False(World.IsDrought());
            Assert.Equal(Tile.RIVER_TERRAIN, TileAt(2, 16).GetBaseType());
            Assert.Equal(Tile.FARM_TERRAIN, TileAt(20, 13).GetBaseType());
        }
    }
}
