// Stand-in for XNA Game Studio 3.1 (Game, GameWindow, GraphicsDeviceManager), written for this
// game; not the framework. The window is a WinForms Form; each frame is painted from the device's
// back buffer onto it.
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace Microsoft.Xna.Framework
{
    public class GameWindow
    {
        internal readonly Form Form = new Form();

        public IntPtr Handle { get { return Form.Handle; } }
    }

    public class GraphicsDeviceManager
    {
        private readonly Game game;

        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }
        public bool IsFullScreen { get; set; }
        /// <summary>
        /// Kept but never used, since this stub has no depth buffer.
        /// </summary>
        public DepthFormat PreferredDepthStencilFormat { get; set; }
        public GraphicsDevice GraphicsDevice { get { return game.GraphicsDevice; } }

        public GraphicsDeviceManager(Game game) { this.game = game; }

        public void ApplyChanges()
        {
            // The device is made on the first call only. Later calls restyle and resize the window
            // but keep the first back buffer size, which Paint stretches to fit. XNA instead
            // resets the device at the new preferred size.
            if (game.GraphicsDevice == null)
                game.GraphicsDevice = new GraphicsDevice(PreferredBackBufferWidth, PreferredBackBufferHeight);
            Form form = game.Window.Form;
            form.FormBorderStyle = IsFullScreen ? FormBorderStyle.None : FormBorderStyle.FixedSingle;
            form.WindowState = IsFullScreen ? FormWindowState.Maximized : FormWindowState.Normal;
            form.ClientSize = new System.Drawing.Size(PreferredBackBufferWidth, PreferredBackBufferHeight);
        }
    }

    public class Game : IDisposable
    {
        private static readonly TimeSpan frame = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);
        private bool initialized, exiting;

        public GameWindow Window { get; private set; }
        public GraphicsDevice GraphicsDevice { get; internal set; }
        public ContentManager Content { get; private set; }

        public Game()
        {
            Window = new GameWindow();
            Content = new ContentManager();
            Form form = Window.Form;
            form.KeyPreview = true;
            form.KeyDown += (sender, e) => Keyboard.SetKey((Keys)(int)e.KeyCode, true);
            form.KeyUp += (sender, e) => Keyboard.SetKey((Keys)(int)e.KeyCode, false);
            form.Paint += (sender, e) => Present(e.Graphics);
            form.FormClosed += (sender, e) => Exit();
        }

        protected virtual void Initialize() { LoadContent(); }
        protected virtual void LoadContent() { }
        protected virtual void Update(GameTime gameTime) { }
        protected virtual void Draw(GameTime gameTime) { }

        public void Exit() { exiting = true; }

        /// <summary>Runs one frame of 1/60 s: one Update and one Draw, initializing first if needed.</summary>
        public void Tick()
        {
            if (!initialized)
            {
                initialized = true;
                Initialize();
            }
            SpriteBatch.DrawnStrings.Clear();
            GameTime time = new GameTime(frame);
            Update(time);
            if (!exiting)
                Draw(time);
        }

        public void Run()
        {
            Form form = Window.Form;
            form.Show();
            Stopwatch clock = new Stopwatch();
            while (!exiting && !form.IsDisposed)
            {
                clock.Restart();
                Application.DoEvents();
                Tick();
                form.Invalidate();
                TimeSpan rest = frame - clock.Elapsed;
                if (rest > TimeSpan.Zero)
                    Thread.Sleep(rest);
            }
        }

        private void Present(System.Drawing.Graphics g)
        {
            if (GraphicsDevice != null)
                g.DrawImage(GraphicsDevice.BackBuffer, Window.Form.ClientRectangle);
        }

        public void Dispose()
        {
            Window.Form.Dispose();
        }
    }
}
