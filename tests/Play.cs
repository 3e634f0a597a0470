using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Deadweed.Gameplay;
using Xunit;
using Game = Deadweed.Main.Game;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Deadweed.Tests
{
    /// <summary>Dice that always roll their highest value, so the game's random choices are fixed.</summary>
    class HighDice : Random
    {
        public override int Next(int maxValue) { return maxValue - 1; }
    }

    /// <summary>Dice that roll the given values first, then their highest.</summary>
    class ListDice : HighDice
    {
        readonly Queue<int> rolls;

        public ListDice(params int[] rolls) { this.rolls = new Queue<int>(rolls); }

        public override int Next(int maxValue) { return rolls.Count > 0 ? rolls.Dequeue() : base.Next(maxValue); }
    }

    /// <summary>Starts the game as Program does, in a fresh working directory, and plays it frame by frame.</summary>
    static class Play
    {
        public static Game Start()
        {
            string dir = Path.Combine(Path.GetTempPath(), "deadweed-" + Guid.NewGuid().ToString("N"));
            CopyFolder(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Content"), Path.Combine(dir, "Content"));
            Directory.SetCurrentDirectory(dir);
            // The game keeps its state in statics: each test starts it as a fresh process would,
            // with every static cleared and the static initializers run again.
            foreach (Type type in typeof(Game).Assembly.GetTypes())
            {
                if (type.ContainsGenericParameters)
                    continue;
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!field.IsLiteral)
                        field.SetValue(null, field.FieldType.IsValueType ? System.Activator.CreateInstance(field.FieldType) : null);
                if (type.TypeInitializer != null)
                    type.TypeInitializer.Invoke(null, null);
            }
            return Restart();
        }

        /// <summary>Starts the program again in the same working directory.</summary>
        public static Game Restart()
        {
            foreach (Keys key in Enum.GetValues(typeof(Keys)))
                Keyboard.SetKey(key, false);
            SoundEffect.Played.Clear();
            Game game = new Game();
            // The title fades in for 500 ms, and takes no keys until it has.
            game.Frames(31);
            return game;
        }

        static void CopyFolder(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (string folder in Directory.GetDirectories(from))
                CopyFolder(folder, Path.Combine(to, Path.GetFileName(folder)));
        }

        public static void Frames(this Game game, int count)
        {
            for (int i = 0; i < count; i++)
                game.Tick();
        }

        /// <summary>Holds the key for one frame, then lets it go for one.</summary>
        public static void Press(this Game game, Keys key, int times = 1)
        {
            for (int i = 0; i < times; i++)
            {
                Keyboard.SetKey(key, true);
                game.Tick();
                Keyboard.SetKey(key, false);
                game.Tick();
            }
        }

        /// <summary>Holds the key until done says so, for at most the given frames.</summary>
        public static void Walk(this Game game, Keys key, Func<bool> done, int frames = 2000)
        {
            Keyboard.SetKey(key, true);
            for (int i = 0; i < frames && !done(); i++)
                game.Tick();
            Keyboard.SetKey(key, false);
            game.Tick();
        }

        /// <summary>Walks along the row, then the column, until the farmer's feet are in the middle of the tile.</summary>
        public static void WalkTo(this Game game, int x, int y)
        {
            int feet = 32 * x + 16;
            if (World.GetFarmerX() < feet - 4)
                game.Walk(Keys.Right, () => World.GetFarmerX() >= feet - 4);
            else if (World.GetFarmerX() > feet + 4)
                game.Walk(Keys.Left, () => World.GetFarmerX() <= feet + 4);
            feet = 32 * y + 16;
            if (World.GetFarmerY() < feet - 4)
                game.Walk(Keys.Down, () => World.GetFarmerY() >= feet - 4);
            else if (World.GetFarmerY() > feet + 4)
                game.Walk(Keys.Up, () => World.GetFarmerY() <= feet + 4);
            Assert.Equal(x, World.GetFarmerX() >> 5);
            Assert.Equal(y, World.GetFarmerY() >> 5);
        }

        /// <summary>Chooses New Game on the title and, unless told not to, closes the opening story.</summary>
        public static Game NewGame(bool closeIntro = true)
        {
            Game game = Start();
            game.Press(Keys.Space);
            // The title fades out, the farm fades in, and the story takes no keys for 380 ms.
            game.Frames(90);
            if (closeIntro)
            {
                game.Press(Keys.Space);
                game.Frames(15);
            }
            return game;
        }

        /// <summary>The entities on the current map: enemies, pickups, doors and the like.</summary>
        public static List<Entity> Entities { get { return State<List<Entity>>(typeof(World), "enemyList"); } }

        /// <summary>A tile of one of the three maps, by the map's number.</summary>
        public static Tile TileAt(int map, int x, int y)
        {
            return State<Tile[,]>(State<Map[]>(typeof(World), "map")[map], "tile")[x, y];
        }

        /// <summary>The strings drawn in the last frame.</summary>
        public static List<string> Shown()
        {
            return SpriteBatch.DrawnStrings.Select(s => s.Text).ToList();
        }

        public static DrawnString ShownAs(string text)
        {
            return SpriteBatch.DrawnStrings.Last(s => s.Text == text);
        }

        /// <summary>A private field of the game's own state, read as it stands.</summary>
        public static T State<T>(object owner, string field)
        {
            return (T)Field(owner, field).GetValue(owner is Type ? null : owner);
        }

        /// <summary>Sets a private field, to set up a case that would take long to play.</summary>
        public static void Set(object owner, string field, object value)
        {
            Field(owner, field).SetValue(owner is Type ? null : owner, value);
        }

        static FieldInfo Field(object owner, string field)
        {
            FieldInfo info = null;
            for (Type type = owner as Type ?? owner.GetType(); info == null; type = type.BaseType)
                info = type.GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance);
            return info;
        }
    }
}
