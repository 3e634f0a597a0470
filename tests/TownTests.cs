/*
 * Walks the farmer from a new game's start to each town door with WalkTo, then opens it with
 * Knock. Rows are picked with the arrow keys and confirmed with Space. Each menu's amount starts
 * at 1, and Right adds one and Up adds ten. Purchases are checked against tool counts, item counts
 * and money counted from $500. Refusals are checked by the last played sound being the error
 * sound. The money asserts spell out each price as a sum.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Deadweed.Gameplay;
using Deadweed.Main;
using Xunit;
using Game = Deadweed.Main.Game;

namespace Deadweed.Tests
{
    /// <summary>The store, clinic, bank, Ben's, jail, market and the wife, each opened at its door.</summary>
    public class TownTests
    {
        static Dashboard Dashboard { get { return World.GetDashboard(); } }

        /// <summary>Walks up to whatever stands above the farmer, then talks to it with Enter.</summary>
        static void Knock(Game game)
        {
            // Up is held the full 60 frames, so the farmer must already stand under the door.
            game.Walk(Keys.Up, () => false, 60);
            game.Press(Keys.Enter);
            game.Frames(20);
        }

        /// <summary>Confirms the current row with Space.</summary>
        static void Choose(Game game)
        {
            game.Press(Keys.Space);
        }

        /// <summary>
        /// The name the played-sound list records when a choice is refused.
        /// </summary>
        static string Refused { get { return "Sound/Error"; } }

        [Fact]
        public void TheStoreSellsSeedAmmunitionTheShovelAndTheShotgun()
        {
            Game game = Play.NewGame();
            game.WalkTo(45, 12);
            Knock(game);
            Assert.Contains("Welcome to the general store!", Play.Shown());

            // Cotton by amount: Right adds one, Up ten.
            Choose(game);
            // With the amount starting at 1, this gives 12 cotton seeds at $30; a new game already
            // has 40, making 52.
            game.Press(Keys.Right);
            game.Press(Keys.Up);
            Choose(game);
            Assert.Equal(52, Dashboard.GetToolQuantity(Dashboard.COTTON_SEED_TOOL));
            Assert.Equal(500 - 12 * 30, Dashboard.GetMoney());

            // Corn is capped by the money left: $140 buys 7.
            game.Press(Keys.Down);
            Choose(game);
            // Up asks for 11 corn seeds, but only 7 are bought at $20 each, so corn seed goes from
            // 40 to 47 and money to 0.
            game.Press(Keys.Up);
            Choose(game);
            Assert.Equal(47, Dashboard.GetToolQuantity(Dashboard.CORN_SEED_TOOL));
            Assert.Equal(0, Dashboard.GetMoney());

            // Rose seed beyond the money is refused.
            game.Press(Keys.Down);
            Choose(game);
            Assert.Equal(Refused, SoundEffect.Played.Last());
            Assert.Equal(0, Dashboard.GetToolQuantity(Dashboard.ROSE_SEED_TOOL));

            // Cotton is capped by the carry limit of 100.
            Dashboard.AddMoney(5000);
            // Cotton goes from 52 to the limit of 100, so 48 are bought at $30.
            game.Press(Keys.Up, 2);
            Choose(game);
            game.Press(Keys.Up, 6);
            Choose(game);
            Assert.Equal(100, Dashboard.GetToolQuantity(Dashboard.COTTON_SEED_TOOL));

            // Bullets, then the shovel and the shotgun once each.
            game.Press(Keys.Down, 3);
            Choose(game);
            // Four packs at $25 each take the revolver from 6 to 10 rounds.
            game.Press(Keys.Right, 3);
            Choose(game);
            Assert.Equal(10, Dashboard.GetToolQuantity(Dashboard.REVOLVER_TOOL));
            game.Press(Keys.Down);
            Choose(game);
            // The shovel costs $200, and a second one is refused.
            Assert.Equal(-2, Dashboard.GetToolQuantity(Dashboard.SHOVEL_TOOL));
            Choose(game);
            Assert.Equal(Refused, SoundEffect.Played.Last());
            game.Press(Keys.Down);
            Choose(game);
            // The $800 shotgun takes over the revolver's 10 rounds, and a second one is refused.
            Assert.Equal(10, Dashboard.GetToolQuantity(Dashboard.SHOTGUN_TOOL));
            Assert.Equal(Dashboard.UNAVAILABLE_USES, Dashboard.GetToolQuantity(Dashboard.REVOLVER_TOOL));
            Choose(game);
            Assert.Equal(Refused, SoundEffect.Played.Last());
            Assert.Equal(5000 - 48 * 30 - 4 * 25 - 200 - 800, Dashboard.GetMoney());
        }

        [Fact]
        public void TheClinicSellsAHeartWhenOneIsMissing()
        {
            Game game = Play.NewGame();
            game.WalkTo(56, 12);
            Knock(game);
            Assert.Contains("Welcome to the surgeon's clinic!", Play.Shown());
            // At full health the heart is refused.
            Choose(game);
            Assert.Equal(Refused, SoundEffect.Played.Last());

            Dashboard.AddHealth(-2);
            Choose(game);
            Assert.Equal(2, Dashboard.GetHealth());
            // The heart costs $300, which leaves $200, too little for a second heart, so the next
            // choice is refused.
            Assert.Equal(200, Dashboard.GetMoney());
            Choose(game);
            Assert.Equal(Refused, SoundEffect.Played.Last());
            Assert.Equal(2, Dashboard.GetHealth());
        }

        [Fact]
        public void TheBankTakesPaymentsUntilTheDebtIsGone()
        {
            Game game = Play.NewGame();
            // The three legs walk around the buildings to the bank door.
            game.WalkTo(40, 13);
            game.WalkTo(40, 28);
            game.WalkTo(44, 28);
            Knock(game);
            Assert.Contains("Remaining debt: $15000", Play.Shown());
            Assert.Contains("Yearly interest: $750", Play.Shown());

            Choose(game);
            // Ten presses of Up on the starting 1 pay $101.
            game.Press(Keys.Up, 10);
            Choose(game);
            Assert.Equal(15000 - 101, Dashboard.GetDebt());
            Assert.Equal(500 - 101, Dashboard.GetMoney());

            // Only $50 of debt is left, so the payment of 101 is cut to 50 and the debt reaches 0.
            Dashboard.AddDebt(-14849);
            Choose(game);
            game.Press(Keys.Up, 10);
            Choose(game);
            Assert.Equal(0, Dashboard.GetDebt());
            Assert.Equal(399 - 50, Dashboard.GetMoney());
            Assert.Contains("Your debt has been paid off! The farm", Play.Shown());
        }

        [Fact]
        public void BensSellsThePlowWaterAndVehicleUpgradesInTurn()
        {
            Game game = Play.NewGame();
            Map farm = World.GetCurrentMap();
            // This tile is checked to turn into farm soil once the water tower is bought.
            farm.SetTerrain(25, 13, Tile.PARCHED_SOIL_TERRAIN);
            game.WalkTo(50, 13);
            game.WalkTo(50, 36);
            game.WalkTo(58, 36);
            Knock(game);
            Assert.Contains("Farm Equipment!", Play.Shown());
            Choose(game);
            // The first plow costs more than the starting $500.
            Assert.Equal(Refused, SoundEffect.Played.Last());
            Assert.Equal(World.NO_PLOW_GEAR, World.GetPlowGear());

            Dashboard.AddMoney(10000);
            Choose(game);
            // The horse plow adds a Plow entity to the map; the tractor that follows replaces the
            // hoe and turns tile (20, 13) into farm soil.
            Assert.Equal(World.HORSE_PLOW_GEAR, World.GetPlowGear());
            Assert.Contains(Play.Entities, e => e is Plow);
            Choose(game);
            Assert.Equal(World.TRACTOR_PLOW_GEAR, World.GetPlowGear());
            Assert.Equal(Dashboard.UNAVAILABLE_USES, Dashboard.GetToolQuantity(Dashboard.HOE_TOOL));
            Assert.Equal(Tile.FARM_TERRAIN, Play.TileAt(Map.TOWN_MAP, 20, 13).GetBaseType());

            game.Press(Keys.Down);
            Choose(game);
            Assert.Contains(Play.Entities, e => e is Well);
            Choose(game);
            // The well comes first, then the tower, which replaces the watering can and waters the
            // parched tile.
            Assert.Equal(World.TOWER_WATER_GEAR, World.GetWaterGear());
            Assert.Equal(Dashboard.UNAVAILABLE_USES, Dashboard.GetToolQuantity(Dashboard.WATER_CAN_TOOL));
            Assert.Equal(Tile.FARM_TERRAIN, Play.TileAt(Map.TOWN_MAP, 25, 13).GetBaseType());

            game.Press(Keys.Down);
            Choose(game);
            Assert.Equal(World.CARRIAGE_VEHICLE, World.GetVehicle());
            Choose(game);
            Assert.Equal(World.TRUCK_VEHICLE, World.GetVehicle());
            // ITEM_MAX is indexed by vehicle, and the truck carries 200.
            Assert.Equal(200, Dashboard.ITEM_MAX[World.GetVehicle()]);
            // The six prices of the upgrades, in the order bought, are taken from the $10500.
            Assert.Equal(10500 - 600 - 1400 - 500 - 1500 - 800 - 1200, Dashboard.GetMoney());
        }

        [Fact]
        public void AcceptingTheBountyPutsTheWantedBanditInThePark()
        {
            Game game = Play.NewGame();
            // The wanted type is read before accepting, so it can be matched against the bandit in
            // the park.
            int wanted = World.GetBountyType();
            game.WalkTo(50, 13);
            game.WalkTo(50, 24);
            game.WalkTo(54, 24);
            Knock(game);
            Assert.Contains("Reward: $" + World.GetBountyPrice(), Play.Shown());
            Choose(game);
            Assert.True(World.HasBounty());

            game.Frames(15);
            game.WalkTo(50, 24);
            game.WalkTo(50, 13);
            game.WalkTo(21, 13);
            // Up is held until the map switches to the park.
            game.Walk(Keys.Up, () => World.GetCurrentMapType() == Map.PARK_MAP);
            Assert.Contains(Play.Entities, e => e is Bandit && Play.State<int>(e, "banditType") == wanted);
        }

        [Fact]
        public void TheMarketSellsOnTheSpotOrHaulsForAQuarterMore()
        {
            Game game = Play.NewGame();
            Dashboard.AddInventory(Dashboard.COTTON_ITEM, 4);
            game.WalkTo(7, 16);
            game.WalkTo(12, 16);
            Knock(game);
            // Four cotton sell locally for $180, which is $45 each.
            Assert.Contains("Sell crops locally now ($180)", Play.Shown());
            Choose(game);
            Assert.Equal(680, Dashboard.GetMoney());
            Assert.Equal(0, Dashboard.GetItemQuantity(Dashboard.COTTON_ITEM));
            game.Press(Keys.Escape);
            game.Frames(15);

            // With the carriage, the crops go to market down the road and the farmer comes back.
            World.SetVehicle(World.CARRIAGE_VEHICLE);
            Dashboard.AddInventory(Dashboard.COTTON_ITEM, 4);
            Knock(game);
            Assert.Contains("Haul crops to market ($225)", Play.Shown());
            Choose(game);
            game.Frames(60);
            // While away hauling, the farmer is faded out.
            Assert.Equal(-2, World.GetFarmer().GetFade());
            // The farmer walks left until the haul has paid, and after 200 more frames he has
            // faded back in.
            game.Walk(Keys.Left, () => Dashboard.GetMoney() > 680, 400);
            Assert.Equal(680 + 225, Dashboard.GetMoney());
            game.Frames(200);
            Assert.Equal(0, World.GetFarmer().GetFade());
        }

        [Fact]
        public void TheWifeTakesGiftsMarriesWithARingAndHealsAtHome()
        {
            Game game = Play.NewGame();
            Dashboard.AddInventory(Dashboard.FLOWER_ITEM, 10);
            Dashboard.AddInventory(Dashboard.ROSE_ITEM, 50);
            game.WalkTo(54, 12);
            Knock(game);
            Assert.Contains("Hi there, mysterious stranger.", Play.Shown());
            Choose(game);
            // Up raises the gift to 10 flowers, which all go and bring affection to 10.
            game.Press(Keys.Up);
            Choose(game);
            Assert.Equal(10, World.GetAffection());
            Assert.Equal(0, Dashboard.GetItemQuantity(Dashboard.FLOWER_ITEM));
            game.Press(Keys.Down);
            Choose(game);
            // Five presses of Up give 50 roses, bringing affection to 99.
            game.Press(Keys.Up, 5);
            Choose(game);
            Assert.Equal(99, World.GetAffection());

            Dashboard.AddInventory(Dashboard.RING_ITEM, 1);
            // With a ring in the inventory, the next gift marries her.
            Choose(game);
            Assert.Equal(World.MARRIED_AFFECTION, World.GetAffection());
            Assert.Contains("you! See you back at the farm!", Play.Shown());
            game.Press(Keys.Escape);
            game.Frames(15);

            // After a trip away she waits at the house, and tends the farmer's wounds.
            World.SwitchMap(0, 224);
            game.Frames(40);
            Dashboard.AddHealth(-2);
            // Tile (9, 13) is below the house door, where the wife now waits.
            game.WalkTo(9, 13);
            Knock(game);
            Assert.Contains("Hello sweetie! May I tend your wounds?", Play.Shown());
            Choose(game);
            // Her care restores the farmer to full health of 3.
            Assert.Equal(3, Dashboard.GetHealth());
        }
    }
}
