/*
 * Checks the title screen of a fresh start: the window size, the music, the menu rows and their
 * colours, the pointer's limits, the credits and the exit. Each test starts with Play.Start and
 * then reads drawn strings, played sounds, the MediaPlayer and Title's private selection.
 */
using System.Linq;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Deadweed.Menu;
using Xunit;
using Game = Deadweed.Main.Game;

namespace Deadweed.Tests
{
    public class TitleTests
    {
        [Fact]
        public void StartsOnTheTitleMenuWithItsMusic()
        {
            Game game = Play.Start();

            Assert.Equal(640, game.GraphicsDevice.PresentationParameters.BackBufferWidth);
            Assert.Equal(480, game.GraphicsDevice.PresentationParameters.BackBufferHeight);
            Assert.Equal("Music/Endlich Zuhause", MediaPlayer.Queue.ActiveSong.Name);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            // The title song plays once and does not repeat.
            Assert.False(MediaPlayer.IsRepeating);
            Assert.Equal(new[] { "New Game", "Continue", "Tutorial", "Settings", "Credits", "Exit Game" }, Play.Shown());
        }

        [Fact]
        public void ContinueIsGreyAndRefusedWithoutASave()
        {
            Game game = Play.Start();
            // The new working directory has no Save.dat, so Continue is greyed.
            Assert.Equal(Color.Silver, Play.ShownAs("Continue").Color);
            Assert.Equal(Color.White, Play.ShownAs("New Game").Color);

            game.Press(Keys.Down);
            game.Press(Keys.Space);
            game.Frames(40);

            Assert.Equal("Sound/Error", SoundEffect.Played.Last());
            Assert.Equal(Game.TITLE_STATE, Play.State<int>(typeof(Game), "controlState"));
            Assert.Contains("Continue", Play.Shown());
        }

        [Fact]
        public void PointerStopsAtTheFirstAndLastRows()
        {
            Game game = Play.Start();
            Title title = Play.State<Title>(typeof(Game), "title");

            // Up on the first row moves nothing and plays no cursor sound.
            game.Press(Keys.Up);
            Assert.Equal(0, Play.State<int>(title, "selection"));
            Assert.Empty(SoundEffect.Played);

            // Of the seven presses, only five move the pointer, from row 0 to row 5, and only
            // those play the cursor sound.
            game.Press(Keys.Down, 7);
            Assert.Equal(5, Play.State<int>(title, "selection"));
            Assert.Equal(5, SoundEffect.Played.Count(s => s == "Sound/Cursor"));
        }

        [Fact]
        public void HighlightingCreditsShowsThem()
        {
            Game game = Play.Start();
            game.Press(Keys.Down, 3);
            Assert.DoesNotContain("Dana Sample (artist, designer)", Play.Shown());

            // The credits appear only while the Credits row, row 4, is highlighted.
            game.Press(Keys.Down);
            Assert.Contains("Dana Sample (artist, designer)", Play.Shown());
        }

        [Fact]
        public void ExitGameFadesOutAndEndsTheProgram()
        {
            Game game = Play.Start();
            game.Press(Keys.Down, 5);
            game.Press(Keys.Space);
            Assert.Equal(Deadweed.Main.Transition.FADE_OUT, Deadweed.Main.Transition.GetState());

            game.Frames(40);
            // Once the fade-out has ended, Run stops the game with Game in its exit state.
            game.Run();

            Assert.Equal(Game.EXIT_STATE, Play.State<int>(typeof(Game), "controlState"));
        }
    }
}
