/*
 * Plays the game through its house, title, tutorial, settings and pause menus and its year's end
 * by pressing keys and ticking frames with the Play helpers. Each test then reads private game
 * state by reflection and the strings drawn in the last frame. Every test begins with Play.Start
 * or Play.NewGame, which clear the game's statics and give it a fresh working directory. Tests
 * therefore share nothing, except what one test saves to disk and reads back after Play.Restart.
 * Many expected numbers are built on a new game's $500 and $15000 debt.
 */
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Deadweed.Gameplay;
using Deadweed.Main;
using Xunit;
using Game = Deadweed.Main.Game;

namespace Deadweed.Tests
{
    /// <summary>The house, the menus around the game, the year's end and death.</summary>
    public class HomeTests
    {
        /// <summary>
        /// Compared against Game's state constants to tell which screen is active, since the field
        /// is static and private.
        /// </summary>
        static int ControlState { get { return Play.State<int>(typeof(Game), "controlState"); } }

        /// <summary>Walks up to the house door and opens it.</summary>
        static void OpenHouse(Game game)
        {
            // The done check always returns false, so Up is held the full 70 frames; this relies
            // on where a new game puts the farmer relative to the door.
            game.Walk(Keys.Up, () => false, 70);
            game.Press(Keys.Enter);
            // Twenty frames give the house menu time to open before its title is checked.
            game.Frames(20);
            Assert.Contains("-Your House-", Play.Shown());
        }

        [Fact]
        public void SaveThenContinueRestoresTheFarm()
        {
            Game game = Play.NewGame();
            Dashboard dashboard = World.GetDashboard();
            // Added to the starting $500, this gives the 1234 checked after loading.
            dashboard.AddMoney(734);
            dashboard.AddInventory(Dashboard.CORN_ITEM, 12);
            // Corn seed ends at 25 after reloading, so a new game starts with 40 and this takes
            // away 15.
            dashboard.AddTool(Dashboard.CORN_SEED_TOOL, -15);
            Play.Set(dashboard, "year", 1923);
            Play.State<Map[]>(typeof(World), "map")[0].SetTerrain(20, 30, 8);
            // Pixel (640, 480) is tile (20, 15), the same tile checked on map 1 after reloading;
            // it must be plowed before it can be planted.
            World.GetCurrentMap().Plow(20 * 32, 15 * 32);
            // The seed tool's offset from cotton seed picks the crop, here corn.
            World.GetCurrentMap().Plant(20 * 32, 15 * 32, Dashboard.CORN_SEED_TOOL - Dashboard.COTTON_SEED_TOOL);
            OpenHouse(game);
            // Space on the house menu's first row writes Save.dat into the test's working
            // directory.
            game.Press(Keys.Space);
            game.Frames(15);
            Assert.True(File.Exists("Save.dat"));

            // Restart keeps the working directory, so Save.dat is still there and Continue is
            // drawn white instead of silver.
            game = Play.Restart();
            Assert.Equal(Color.White, Play.ShownAs("Continue").Color);
            game.Press(Keys.Down);
            game.Press(Keys.Space);
            // Seventy frames cover the title fading out and the farm fading in.
            game.Frames(70);

            // Every value below must match what was set before saving; the debt was never touched,
            // so it stays at 15000.
            Assert.Equal(Game.GAME_STATE, ControlState);
            dashboard = World.GetDashboard();
            Assert.Equal(1234, dashboard.GetMoney());
            Assert.Equal(15000, dashboard.GetDebt());
            Assert.Equal(12, dashboard.GetItemQuantity(Dashboard.CORN_ITEM));
            Assert.Equal(25, dashboard.GetToolQuantity(Dashboard.CORN_SEED_TOOL));
            Assert.Equal(1923, dashboard.GetYear());
            Assert.Equal(8, Play.TileAt(0, 20, 30).GetBaseType());
            Assert.Equal(3, Play.TileAt(1, 20, 15).GetBaseType());
            Assert.True(Play.State<Obstacle>(Play.TileAt(1, 20, 15), "obstacle").HasPlant());
            // After loading, the farmer stands at (224, 384), which is tile (7, 12) on the town
            // map.
            Assert.Equal(Map.TOWN_MAP, World.GetCurrentMapType());
            Assert.Equal(new Vector2(224, 384), World.GetFarmer().GetPosition());
        }

        [Fact]
        public void WaitingSpeedsTimeUntilTheFarmerMoves()
        {
            Game game = Play.NewGame();
            OpenHouse(game);
            game.Press(Keys.Down);
            // The second row of the house menu starts waiting.
            game.Press(Keys.Space);
            game.Frames(20);

            int before = World.GetDashboard().GetTime();
            game.Frames(10);
            // While the farmer waits, each frame moves the clock 16 times MULTIPLIER_MAX, so 10
            // frames add 160 times MULTIPLIER_MAX.
            Assert.Equal(10 * 16 * World.MULTIPLIER_MAX, World.GetDashboard().GetTime() - before);

            // Any move ends the wait, and the clock drops back to 16 per frame.
            game.Press(Keys.Down);
            before = World.GetDashboard().GetTime();
            game.Frames(10);
            Assert.Equal(10 * 16, World.GetDashboard().GetTime() - before);
        }

        [Fact]
        public void TheTutorialTurnsItsPagesAndReturnsToTheTitle()
        {
            Game game = Play.Start();
            // Two rows down from New Game is Tutorial.
            game.Press(Keys.Down, 2);
            game.Press(Keys.Space);
            game.Frames(65);
            Assert.Equal(Game.TUTORIAL_STATE, ControlState);
            Assert.Contains("Switch between tools with A and S", Play.Shown());
            Assert.Contains("Use tools or activate objects with Space", Play.Shown());

            // Right turns to the next page and Left turns back, each in a single press with no
            // frames of fading.
            game.Press(Keys.Right);
            Assert.Contains("-Farming: Your Financial Backbone-", Play.Shown());
            game.Press(Keys.Left);
            Assert.Contains("-Basic Controls & Concepts-", Play.Shown());

            game.Press(Keys.Escape);
            game.Frames(35);
            Assert.Equal(Game.TITLE_STATE, ControlState);
            // Going back to the title restarts the title music.
            Assert.Equal("Music/Endlich Zuhause", MediaPlayer.Queue.ActiveSong.Name);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
        }

        [Fact]
        public void SettingsTakeEffectAndAreReadBackAtTheNextStart()
        {
            Game game = Play.Start();
            // Three rows down is Settings; its rows are toggled in order below, each by Down then
            // Space.
            game.Press(Keys.Down, 3);
            game.Press(Keys.Space);

            game.Press(Keys.Space);
            Assert.True(Game.IsFullscreen());
            game.Press(Keys.Down);
            game.Press(Keys.Space);
            Assert.True(Sound.GetMuteSound());
            // The list is emptied so the next cursor move can be shown to play nothing while sound
            // is muted.
            SoundEffect.Played.Clear();
            game.Press(Keys.Down);
            Assert.Empty(SoundEffect.Played);
            game.Press(Keys.Space);
            // Muting music stops the player at once.
            Assert.Equal(MediaState.Stopped, MediaPlayer.State);
            game.Press(Keys.Down);
            game.Press(Keys.Space);
            Assert.True(Dashboard.IsHideHUD());

            // Move Up takes W; Move Right is refused W, which is taken, and Escape gives up.
            game.Press(Keys.Down);
            game.Press(Keys.Space);
            // While the row waits for a key, W is bound to Move Up.
            game.Press(Keys.W);
            Assert.Equal(Keys.W, Control.GetKey(Control.UP_KEY));
            game.Press(Keys.Down);
            game.Press(Keys.Space);
            game.Press(Keys.W);
            // While the row waits for a key, its label is not drawn.
            Assert.DoesNotContain("Right", Play.Shown());
            game.Press(Keys.Escape);
            Assert.Contains("Right", Play.Shown());
            Assert.Equal(Keys.Right, Control.GetKey(Control.RIGHT_KEY));

            // Leaving settings writes Settings.cfg.
            game.Press(Keys.Escape);
            Assert.True(File.Exists("Settings.cfg"));
            // W now moves up on the title, so the pointer goes from Settings, row 3, to row 2.
            game.Press(Keys.W);
            Assert.Equal(2, Play.State<int>(Play.State<object>(typeof(Game), "title"), "selection"));

            // The restart reads Settings.cfg back, so the same choices hold, and the music stays
            // stopped because it is muted.
            Play.Restart();
            Assert.True(Game.IsFullscreen());
            Assert.True(Sound.GetMuteSound());
            Assert.True(Sound.GetMuteMusic());
            Assert.Equal(MediaState.Stopped, MediaPlayer.State);
            Assert.True(Dashboard.IsHideHUD());
            Assert.Equal(Keys.W, Control.GetKey(Control.UP_KEY));
        }

        [Fact]
        public void ThePauseMenuStopsTheWorldAndShowsItsPanels()
        {
            Game game = Play.NewGame();
            World.GetDashboard().AddInventory(Dashboard.CORN_ITEM, 3);
            // A new game has 6 revolver rounds, so this leaves none.
            World.GetDashboard().AddTool(Dashboard.REVOLVER_TOOL, -6);
            game.Press(Keys.Escape);
            game.Frames(15);
            Assert.Equal(Game.MENU_STATE, ControlState);
            int date = World.GetDashboard().GetTime();
            game.Frames(10);
            // The clock does not move while the menu is open.
            Assert.Equal(date, World.GetDashboard().GetTime());
            Assert.Contains("Corn", Play.Shown());
            Assert.Contains("x3", Play.Shown());

            // Tools: the corn seed row is taken, the empty revolver row refused.
            game.Press(Keys.Down);
            // Space opens the tools panel; two rows down is corn seed.
            game.Press(Keys.Space);
            game.Press(Keys.Down, 2);
            game.Press(Keys.Space);
            Assert.Equal(Dashboard.CORN_SEED_TOOL, World.GetDashboard().GetActiveItem());
            // Three more rows reach the revolver, which has no rounds, so the choice is refused
            // with the error sound.
            game.Press(Keys.Down, 3);
            game.Press(Keys.Space);
            Assert.Equal("Sound/Error", SoundEffect.Played.Last());
            Assert.Equal(Dashboard.CORN_SEED_TOOL, World.GetDashboard().GetActiveItem());
            game.Press(Keys.Escape);

            // The debt panel shows yearly interest of 5%: $750 on $15000.
            game.Press(Keys.Down);
            Assert.Contains("Remaining debt: $15000", Play.Shown());
            Assert.Contains("Yearly interest: $750", Play.Shown());
            game.Press(Keys.Down);
            game.Press(Keys.Space);
            Assert.Contains("Fullscreen: ", Play.Shown());
            game.Press(Keys.Escape);

            // Escape resumes the game, and the clock runs again.
            game.Press(Keys.Escape);
            game.Frames(15);
            Assert.Equal(Game.GAME_STATE, ControlState);
            game.Frames(10);
            Assert.NotEqual(date, World.GetDashboard().GetTime());

            game.Press(Keys.Escape);
            game.Frames(15);
            // Four rows down is the row that quits to the title.
            game.Press(Keys.Down, 4);
            game.Press(Keys.Space);
            game.Frames(35);
            Assert.Equal(Game.TITLE_STATE, ControlState);
        }

        /// <summary>Sets the clock to just before the year's end and plays on to its summary.</summary>
        static void EndTheYear(Game game)
        {
            // At 16 units a frame, the 32 units before 360000 take the first 2 frames counted
            // below.
            Play.Set(World.GetDashboard(), "date", 360000 - 32);
            // The summary opens over 200 ms and takes no keys for 380 ms more.
            game.Frames(2 + 13 + 25);
        }

        [Fact]
        public void TheYearsEndChargesInterestAndStartsTheNext()
        {
            Game game = Play.NewGame();
            // Cotton is cleared at the year's end while weed is kept, as the checks after the
            // summary show.
            World.GetDashboard().AddInventory(Dashboard.COTTON_ITEM, 7);
            World.GetDashboard().AddInventory(Dashboard.WEED_ITEM, 2);
            // The cotton fertility of this farm tile rises from 50 to 70 across the year's end.
            Play.State<int[]>(Play.TileAt(1, 20, 15), "fertility")[Dashboard.COTTON_ITEM] = 50;
            EndTheYear(game);
            Assert.Contains("-Annual Summary-", Play.Shown());
            Assert.Contains("Current debt: $15000", Play.Shown());
            Assert.Contains("Annual interest: $750", Play.Shown());
            // The total is the current debt plus interest: 15000 + 750.
            Assert.Contains("Total debt: $15750", Play.Shown());

            game.Press(Keys.Space);
            game.Frames(80);
            Dashboard dashboard = World.GetDashboard();
            Assert.Equal(15750, dashboard.GetDebt());
            // A new game starts in 1920, so the next year is 1921.
            Assert.Equal(1921, dashboard.GetYear());
            Assert.Equal(0, dashboard.GetItemQuantity(Dashboard.COTTON_ITEM));
            Assert.Equal(2, dashboard.GetItemQuantity(Dashboard.WEED_ITEM));
            Assert.Equal(70, Play.State<int[]>(Play.TileAt(1, 20, 15), "fertility")[Dashboard.COTTON_ITEM]);
            Assert.DoesNotContain("-Annual Summary-", Play.Shown());
        }

        [Fact]
        public void DebtOverTheLimitOrTheLastYearEndsTheGame()
        {
            Game game = Play.NewGame();
            // The extra $300 is enough for the year-end debt to end the game.
            World.GetDashboard().AddDebt(300);
            EndTheYear(game);
            game.Press(Keys.Space);
            game.Frames(40);
            Assert.Contains("You've been taxed to death. Your farm", Play.Shown());

            game = Play.NewGame();
            // 1949 is treated as the last year, so its end kills the farmer of old age.
            Play.Set(World.GetDashboard(), "year", 1949);
            EndTheYear(game);
            game.Press(Keys.Space);
            game.Frames(40);
            Assert.Contains("You died from old age. Your farm is", Play.Shown());
            // The death screen needs about 30 frames before it takes Enter, which goes back to the
            // title.
            game.Frames(30);
            game.Press(Keys.Enter);
            game.Frames(40);
            Assert.Equal(Game.TITLE_STATE, ControlState);
        }
    }
}
