/*
 * Tests guns, bears, rangers, the wanted bandit, the merchant and pickups in the park. EnterPark
 * switches to the park, clears whatever the park spawned and sets Dice.randomSeed so the game's
 * random choices repeat. It leaves the farmer at tile (21, 60) facing up. Tests then add enemies a
 * few tiles above him with World.AddEnemy, so shots fired with Space fly toward them. Results are
 * read from the dashboard, from World's private lists and from the names of the sounds played.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Deadweed.Gameplay;
using Deadweed.Main;
using Xunit;
using Game = Deadweed.Main.Game;

namespace Deadweed.Tests
{
    /// <summary>Guns, bears, rangers, bandits, the merchant and pickups.</summary>
    public class ParkTests
    {
        static Dashboard Dashboard { get { return World.GetDashboard(); } }

        /// <summary>
        /// Reads one of World's private static entity lists by name, such as friendlyBulletList.
        /// </summary>
        static List<Entity> Shots(string list) { return Play.State<List<Entity>>(typeof(World), list); }

        /// <summary>
        /// Goes north into the park and walks up to tile (21, 60), clear of the edge, facing up;
        /// whatever the park put there at random is cleared, and the dice then roll high.
        /// </summary>
        static Game EnterPark(Game game)
        {
            // The switch is skipped when the farmer is already in the park.
            if (World.GetCurrentMapType() != Map.PARK_MAP)
            {
                World.SwitchMap(-1, 21 * 32);
                game.Frames(35);
            }
            // Spawns placed at random on entering are removed, so only the entities a test adds
            // are present.
            Play.Entities.Clear();
            Dice.randomSeed = new HighDice();
            game.WalkTo(21, 60);
            return game;
        }

        /// <summary>Fires the active gun and waits out its delay of 500 ms.</summary>
        static void Fire(Game game)
        {
            game.Press(Keys.Space);
            game.Frames(30);
        }

        [Fact]
        public void GunsFireOneRoundOrASpreadOffTheFarm()
        {
            Game game = Play.NewGame();
            // A switches to the next tool; from a new game's hoe, that is the revolver.
            game.Press(Keys.A);
            Assert.Equal(Dashboard.REVOLVER_TOOL, Dashboard.GetActiveItem());
            // On the farm the gun only clicks and spends no round.
            game.Press(Keys.Space);
            Assert.Equal("Sound/Click", SoundEffect.Played.Last());
            Assert.Equal(6, Dashboard.GetToolQuantity(Dashboard.REVOLVER_TOOL));

            World.SwitchMap(-1, 21 * 32);
            game.Frames(35);
            game.Press(Keys.Space);
            Assert.Equal("Sound/Pistol", SoundEffect.Played.Last());
            Assert.Single(Shots("friendlyBulletList"));
            // A press within the 500 ms delay fires nothing, so only the first shot spent a round:
            // 6 to 5.
            game.Press(Keys.Space);
            Assert.Equal(5, Dashboard.GetToolQuantity(Dashboard.REVOLVER_TOOL));
            game.Frames(30);
            game.Press(Keys.Space);
            Assert.Equal(4, Dashboard.GetToolQuantity(Dashboard.REVOLVER_TOOL));

            // The upgrade carries the 4 rounds over to the shotgun; one shot leaves 3 and puts 3
            // pellets into the bullet list.
            Dashboard.UpgradeGun();
            game.Frames(30);
            game.Press(Keys.Space);
            Assert.Equal("Sound/Shotgun", SoundEffect.Played.Last());
            Assert.Equal(3, Dashboard.GetToolQuantity(Dashboard.SHOTGUN_TOOL));
            Assert.Equal(3, Shots("friendlyBulletList").Count);

            Dashboard.AddTool(Dashboard.SHOTGUN_TOOL, -3);
            // Forty-five frames wait out the shotgun's delay, so the refusal comes from the empty
            // gun.
            game.Frames(45);
            game.Press(Keys.Space);
            Assert.Equal("Sound/Error", SoundEffect.Played.Last());
        }

        [Fact]
        public void ABearChargesHurtsAndDiesAfterThreeHits()
        {
            Game game = EnterPark(Play.NewGame());
            game.Press(Keys.A);

            // Shot as it charges, a bear dies at the third hit and leaves gore and its fur.
            Bear bear = new Bear(20, 53, Entity.DIRECTION_DOWN);
            World.AddEnemy(bear);
            Fire(game);
            Fire(game);
            Assert.False(bear.Dead());
            // Each hit adds 3 infamy, so two hits give 6.
            Assert.Equal(2 * 3, Dashboard.GetInfamy());
            game.Press(Keys.Space);
            // The third bullet is still flying after the press, so frames run until the bear dies.
            game.Walk(Keys.None, () => bear.Dead(), 30);
            // Three hits give 9 infamy, and the kill adds 3 more, for 12.
            Assert.Equal(3 * 3 + 3, Dashboard.GetInfamy());
            Assert.Contains(Play.State<List<Particle>>(typeof(World), "particleList"), p => p is Gore);
            // Walking up collects the fur, which is worth $150.
            game.Walk(Keys.Up, () => Dashboard.GetMoney() > 500, 120);
            Assert.Equal(500 + 150, Dashboard.GetMoney());
            Assert.Equal(3, Dashboard.GetHealth());

            // Another, lined up with the farmer, charges into him.
            game.WalkTo(21, 60);
            // This bear is at column 20 and the farmer is at column 21, yet it still charges into
            // him, taking one heart of three.
            World.AddEnemy(new Bear(20, 53, Entity.DIRECTION_DOWN));
            game.Frames(120);
            Assert.Equal(2, Dashboard.GetHealth());
        }

        [Fact]
        public void RangersComeWithInfamyShootAndMayDropTheShotgun()
        {
            Game game = Play.NewGame();
            // This much infamy makes rangers appear on entering the park.
            Dashboard.AddInfamy(300);
            World.SwitchMap(-1, 21 * 32);
            game.Frames(35);
            Assert.Contains(Play.Entities, e => e is Ranger);

            // A ranger is placed only where every tile under his box is free: here his right side
            // would stand on a blocked tile.
            World.BlockTile(40, 30, Map.PARK_MAP, true);
            Ranger placed = new Ranger(0, 0, Entity.DIRECTION_DOWN);
            // The first two rolls would put him at (1260, 936); his box from there reaches the
            // blocked tile (40, 30), so another spot is chosen.
            Dice.randomSeed = new ListDice(1259, 935);
            placed.RandomLocation();
            Assert.NotEqual(new Vector2(1260, 936), placed.GetPosition());

            EnterPark(game);
            game.Press(Keys.A);
            Ranger ranger = new Ranger(21, 53, Entity.DIRECTION_DOWN);
            World.AddEnemy(ranger);
            // Without being shot at, the ranger fires his shotgun at the farmer and hurts him.
            game.Frames(100);
            Assert.Contains("Sound/Shotgun", SoundEffect.Played);
            Assert.True(Dashboard.GetHealth() < 3);

            int revolver = Dashboard.GetToolQuantity(Dashboard.REVOLVER_TOOL);
            for (int i = 0; i < 3; i++)
                Fire(game);
            Assert.True(ranger.Dead());
            // Walking up collects the ranger's shotgun; the revolver becomes unavailable and its
            // rounds move to the shotgun.
            game.Walk(Keys.Up, () => Dashboard.GetToolQuantity(Dashboard.SHOTGUN_TOOL) != Dashboard.UNAVAILABLE_USES, 200);
            Assert.Equal(Dashboard.UNAVAILABLE_USES, Dashboard.GetToolQuantity(Dashboard.REVOLVER_TOOL));
            Assert.Equal(revolver - 3, Dashboard.GetToolQuantity(Dashboard.SHOTGUN_TOOL));

            // The desert has its rangers too, half as many.
            World.SwitchMap(666, 666);
            Assert.Equal(2, Play.Entities.Count(e => e is Ranger));
        }

        [Fact]
        public void TheWantedBanditFightsBackAndPaysTheReward()
        {
            Game game = Play.NewGame();
            World.AcceptBounty();
            int wanted = World.GetBountyType();
            int reward = World.GetBountyPrice();
            World.SwitchMap(-1, 21 * 32);
            game.Frames(35);
            Assert.Contains(Play.Entities, e => e is Bandit && Play.State<int>(e, "banditType") == wanted);

            EnterPark(game);
            game.Press(Keys.A);
            Bandit bandit = new Bandit(21, 53, Entity.DIRECTION_DOWN, wanted);
            World.AddEnemy(bandit);
            // Unprovoked, the bandit does no harm; after one shot, he fights back.
            game.Frames(100);
            Assert.Equal(3, Dashboard.GetHealth());
            Fire(game);
            game.Frames(100);
            Assert.True(Dashboard.GetHealth() < 3);

            Fire(game);
            Fire(game);
            // The third hit kills him.
            Assert.True(bandit.Dead());
            // His death closes the bounty and pays its reward into the starting $500.
            Assert.False(World.HasBounty());
            Assert.Equal(World.TYPE_EMPTY, World.GetBountyType());
            Assert.Equal(500 + reward, Dashboard.GetMoney());
        }

        [Fact]
        public void TheMerchantTradesReeferAndDropsCashWhenShot()
        {
            Game game = EnterPark(Play.NewGame());
            int now = Dashboard.GetTime();
            // Setting the start and end around the current time makes the merchant appear within
            // two frames.
            Play.Set(typeof(World), "merchantStart", now);
            Play.Set(typeof(World), "merchantEnd", now + 100000);
            game.Frames(2);
            Merchant merchant = (Merchant)Play.Entities.Single(e => e is Merchant);

            // He stands at tile (59, 65); the farmer walks along that row until he bumps into him.
            game.WalkTo(21, 65);
            // Right is held for the full 500 frames; the farmer stops against the merchant at tile
            // 58.
            game.Walk(Keys.Right, () => false, 500);
            Assert.Equal(58, World.GetFarmerX() >> 5);
            game.Press(Keys.Enter);
            game.Frames(40);
            Assert.Contains("Howdy pardner, wanna make a", Play.Shown());
            // Space opens buying, and two presses of Right make 3 weed seeds at $50 each.
            game.Press(Keys.Space);
            game.Press(Keys.Right, 2);
            game.Press(Keys.Space);
            Assert.Equal(3, Dashboard.GetToolQuantity(Dashboard.WEED_SEED_TOOL));
            Assert.Equal(500 - 3 * 50, Dashboard.GetMoney());

            // The 2 weed sell at $80 each, so money goes from 350 to 510.
            Dashboard.AddInventory(Dashboard.WEED_ITEM, 2);
            game.Press(Keys.Down);
            game.Press(Keys.Space);
            game.Press(Keys.Right);
            game.Press(Keys.Space);
            Assert.Equal(0, Dashboard.GetItemQuantity(Dashboard.WEED_ITEM));
            Assert.Equal(350 + 2 * 80, Dashboard.GetMoney());
            game.Press(Keys.Escape);
            game.Frames(20);

            // Facing him from a step away, the farmer shoots instead of talking.
            game.Press(Keys.A);
            Assert.Equal(Dashboard.REVOLVER_TOOL, Dashboard.GetActiveItem());
            // A long walk left and a one-frame tap right turn the farmer to face the merchant from
            // a distance.
            game.Walk(Keys.Left, () => false, 20);
            game.Walk(Keys.Right, () => false, 1);
            Fire(game);
            // One shot kills the merchant and adds 50 infamy.
            Assert.True(merchant.Dead());
            Assert.Equal(50, Dashboard.GetInfamy());
            // The merchant drops $175, which the farmer walks into to collect.
            game.Walk(Keys.Right, () => Dashboard.GetMoney() > 510, 60);
            Assert.Equal(510 + 175, Dashboard.GetMoney());
        }

        [Fact]
        public void PickupsGiveWhatTheirTypeSays()
        {
            Game game = EnterPark(Play.NewGame());
            int x = World.GetFarmerX(), y = World.GetFarmerY();
            foreach (int type in new[] { Pickup.BULLET_PICKUP_TYPE, Pickup.DOLLAR_PICKUP_TYPE, Pickup.WEDDING_PICKUP_TYPE, Pickup.SHOTGUN_PICKUP_TYPE, Pickup.SHELL_PICKUP_TYPE })
            {
                World.AddEnemy(new Pickup(x, y, type));
                game.Frames(40);
            }
            Assert.Equal(500 + 175, Dashboard.GetMoney());
            Assert.Equal(1, Dashboard.GetItemQuantity(Dashboard.RING_ITEM));
            Assert.Equal(Dashboard.UNAVAILABLE_USES, Dashboard.GetToolQuantity(Dashboard.REVOLVER_TOOL));
            // The bullet pickup raises the revolver from 6 to 11, the shotgun pickup moves those
            // rounds to the shotgun, and shells add 5 more.
            Assert.Equal(6 + 5 + 5, Dashboard.GetToolQuantity(Dashboard.SHOTGUN_TOOL));
            Assert.DoesNotContain(Play.Entities, e => e is Pickup);
        }
    }
}
