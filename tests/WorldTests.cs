/*
 * Drives the game through scripted key presses and frame counts and checks how the world responds.
 * The tests cover the opening story and starting dashboard, wall collision and corner sliding, and
 * the camera following the farmer. They also cover map edges leading to the park and the road and
 * back, heat damage ending in game over, and a train that takes all three hearts. Each test starts
 * from Play.NewGame and reads state through the static World, Camera, Transition and Dashboard
 * accessors, so the assertions depend on frame timing as well as on the map layout.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Deadweed.Gameplay;
using Deadweed.Main;
using Xunit;
using Game = Deadweed.Main.Game;

namespace Deadweed.Tests
{
    public class WorldTests
    {
        /// <summary>
        /// Read afresh on every access, so a copy taken before a Tick can be compared with the
        /// position after it.
        /// </summary>
        static Vector2 Farmer { get { return World.GetFarmer().GetPosition(); } }

        [Fact]
        public void NewGameOpensWithTheStoryAndTheStartingFarm()
        {
            // closeIntro false leaves the story screen up so the test can see it and then dismiss
            // it with Enter.
            Game game = Play.NewGame(closeIntro: false);
            Assert.Contains("Welcome to Wellweed, the armpit of", Play.Shown());

            game.Press(Keys.Enter);
            game.Frames(15);
            Assert.DoesNotContain("Welcome to Wellweed, the armpit of", Play.Shown());

            Dashboard dashboard = World.GetDashboard();
            Assert.Equal(500, dashboard.GetMoney());
            Assert.Equal(15000, dashboard.GetDebt());
            Assert.Equal(3, dashboard.GetHealth());
            Assert.Equal(1920, dashboard.GetYear());
            Assert.Equal(40, dashboard.GetToolQuantity(Dashboard.COTTON_SEED_TOOL));
            Assert.Equal(40, dashboard.GetToolQuantity(Dashboard.CORN_SEED_TOOL));
            Assert.Equal(6, dashboard.GetToolQuantity(Dashboard.REVOLVER_TOOL));
            Assert.Equal(Map.TOWN_MAP, World.GetCurrentMapType());
            Assert.Equal(new Vector2(224, 384), Farmer);
            Assert.Equal("Music/Heatwave", MediaPlayer.Queue.ActiveSong.Name);
            Assert.True(MediaPlayer.IsRepeating);
        }

        [Fact]
        public void WalkingStopsAtWallsSlidesRoundCornersAndTheCameraFollows()
        {
            Game game = Play.NewGame();
            // The camera starts at Y = 384 + 32 - 240 = 176, the farmer's Y plus 32 less half of a
            // 480 px view, with X at 0.
            Assert.Equal(new Vector2(0, 384 + 32 - 240), Camera.GetPosition());

            // Walking down onto the sack's tile with his right side, he slides left round its
            // corner no faster than he walks: at most 3 px a frame in all.
            game.Walk(Keys.Right, () => Farmer.X >= 360);
            Keyboard.SetKey(Keys.Down, true);
            for (int i = 0; i < 12; i++)
            {
                Vector2 before = Farmer;
                game.Tick();
                // The leftward slide and the downward step, each counted as positive, must total
                // between 0 and 3 px on every frame.
                Assert.InRange(before.X - Farmer.X + Farmer.Y - before.Y, 0, 3);
            }
            Keyboard.SetKey(Keys.Down, false);
            // He started at 360 px or more, so ending at 355 or less shows he slid left rather
            // than stood blocked.
            Assert.True(Farmer.X <= 355);

            // Left of the house's door column, the wall above catches the farmer's left side, and
            // he slides right into the doorway until the door itself stops him.
            game.Walk(Keys.Left, () => Farmer.X <= 212);
            game.Walk(Keys.Up, () => false, 90);
            Assert.InRange(Farmer.X, 219, 227);
            // 320 - 37 = 283 is where the door halts his upward walk.
            Assert.Equal(320 - 37, Farmer.Y);

            game.Walk(Keys.Down, () => Farmer.Y >= 900);
            // Until it reaches its limit, the camera keeps the same offset from the farmer as at
            // the start.
            Assert.Equal(Farmer.Y + 32 - 240, Camera.GetPosition().Y);
            game.Walk(Keys.Down, () => false, 400);
            // After 400 more frames down, the camera's Y is 50 × 32 - 480 = 1120 and goes no
            // lower.
            Assert.Equal(50 * 32 - 480, Camera.GetPosition().Y);
            Assert.Equal(0, Camera.GetPosition().X);
        }

        [Fact]
        public void TheFarmsTopEdgeLeadsToTheParkAndBack()
        {
            Game game = Play.NewGame();
            game.Walk(Keys.Right, () => Farmer.X >= 21 * 32);
            // Walking stops as soon as the fade-out begins, so the 40 frames that follow cover the
            // map switch.
            game.Walk(Keys.Up, () => Transition.GetState() == Transition.FADE_OUT);
            game.Frames(40);
            Assert.Equal(Map.PARK_MAP, World.GetCurrentMapType());
            Assert.Equal(Transition.FADE_IN, Transition.GetState());
            // He arrives at (68 - 2) × 32 = 2112, within 4 px of the column he left, 21 × 32 =
            // 672.
            Assert.Equal((68 - 2) * 32, Farmer.Y);
            Assert.InRange(Farmer.X, 21 * 32 - 4, 21 * 32 + 4);

            game.Frames(40);
            game.Walk(Keys.Down, () => World.GetCurrentMapType() == Map.TOWN_MAP);
            Assert.Equal(0, Farmer.Y);
        }

        [Fact]
        public void TheDesertScorchesAndItsRightEdgeLeadsBack()
        {
            Game game = Play.NewGame();
            game.Walk(Keys.Down, () => Farmer.Y >= 37 * 32 - 40);
            // Kept so the return trip can be checked to land on the same row.
            int row = (int)Farmer.Y;
            game.Walk(Keys.Left, () => World.GetCurrentMapType() == Map.ROAD_MAP);
            game.Frames(40);
            // On the road he stands at ((40 - 2) × 32, 15 × 32) = (1216, 480).
            Assert.Equal(new Vector2((40 - 2) * 32, 15 * 32), Farmer);

            game.Walk(Keys.Right, () => World.GetCurrentMapType() != Map.ROAD_MAP);
            Assert.Equal(Map.TOWN_MAP, World.GetCurrentMapType());
            Assert.Equal(new Vector2(32, row), Farmer);
            // Stepping straight back out before any damage is due leaves all three hearts.
            Assert.Equal(3, World.GetDashboard().GetHealth());

            game.Frames(40);
            game.Walk(Keys.Left, () => World.GetCurrentMapType() == Map.ROAD_MAP);
            // Half a second of fade, then a heart every 1.5 s (94 frames of 16 ms).
            game.Frames(30 + 90);
            Assert.Equal(3, World.GetDashboard().GetHealth());
            game.Frames(8);
            // After 120 frames health is still 3, and by frame 128 the first heart is gone.
            Assert.Equal(2, World.GetDashboard().GetHealth());
            game.Frames(94 * 2);
            // Two more 94-frame periods take the other two hearts.
            Assert.Equal(0, World.GetDashboard().GetHealth());
            game.Frames(70);
            Assert.Contains("-Game Over-", Play.Shown());

            game.Frames(30);
            game.Press(Keys.Space);
            game.Frames(40);
            // controlState is read from Game itself, so the test checks the title state as well as
            // the title text.
            Assert.Equal(Game.TITLE_STATE, Play.State<int>(typeof(Game), "controlState"));
            Assert.Contains("New Game", Play.Shown());
        }

        [Fact]
        public void PastTheTrackATrainComesAndCostsThreeHearts()
        {
            Game game = Play.NewGame();
            // Clears the record of played sounds so that only sounds from this walk are checked.
            Microsoft.Xna.Framework.Audio.SoundEffect.Played.Clear();
            game.Walk(Keys.Right, () => World.GetFarmerX() >= 2030);
            // The train sound plays before he reaches the track and before any damage.
            Assert.Contains("Sound/Train", Microsoft.Xna.Framework.Audio.SoundEffect.Played);
            Assert.Equal(3, World.GetDashboard().GetHealth());

            // The track lies a little further on.
            game.Walk(Keys.Right, () => World.GetFarmerX() >= 2050);

            game.Frames(60);
            // Sixty frames on the track are enough for the train to take all three hearts.
            Assert.Equal(0, World.GetDashboard().GetHealth());
        }
    }
}
