// Stand-in for XNA Game Studio 3.1 (Microsoft.Xna.Framework.Graphics), written for this game; not
// the framework. SpriteBatch paints with System.Drawing onto the current target at End. Blend
// modes, sampler states and effects are not rendered: an Effect keeps its parameters and what is
// drawn inside its pass is drawn unchanged.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using Canvas = System.Drawing.Graphics;
using System.Linq;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum SpriteEffects { None }
    public enum SpriteSortMode { Deferred, FrontToBack }
    public enum SpriteBlendMode { AlphaBlend, Additive }
    public enum SaveStateMode { None }
    public enum TextureFilter { None }
    public enum SurfaceFormat { Color }
    public enum DepthFormat { Depth24Stencil8 }

    public struct Color
    {
        public byte R, G, B, A;

        public Color(float r, float g, float b, float a)
        {
            R = Channel(r); G = Channel(g); B = Channel(b); A = Channel(a);
        }

        private static byte Channel(float value)
        {
            return (byte)Math.Round(255 * Math.Max(0f, Math.Min(1f, value)));
        }

        private Color(int r, int g, int b) { R = (byte)r; G = (byte)g; B = (byte)b; A = 255; }

        public static Color White { get { return new Color(255, 255, 255); } }
        public static Color Black { get { return new Color(0, 0, 0); } }
        public static Color Red { get { return new Color(255, 0, 0); } }
        public static Color Silver { get { return new Color(192, 192, 192); } }
        public static Color LightGray { get { return new Color(211, 211, 211); } }

        public static bool operator ==(Color a, Color b) { return a.R == b.R && a.G == b.G && a.B == b.B && a.A == b.A; }
        public static bool operator !=(Color a, Color b) { return !(a == b); }
        public override bool Equals(object o) { return o is Color && (Color)o == this; }
        public override int GetHashCode() { return (R << 24) | (G << 16) | (B << 8) | A; }
    }

    public class Texture2D
    {
        internal readonly Bitmap Bitmap;

        internal Texture2D(Bitmap bitmap) { Bitmap = bitmap; }
    }

    public class RenderTarget2D
    {
        internal readonly Bitmap Bitmap;

        /// <summary>
        /// Levels and format are ignored, so every target is a 32-bit ARGB bitmap of the given
        /// size, unlike XNA, which honors both.
        /// </summary>
        public RenderTarget2D(GraphicsDevice device, int width, int height, int levels, SurfaceFormat format)
        {
            Bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
        }

        public Texture2D GetTexture() { return new Texture2D(Bitmap); }
    }

    public class PresentationParameters
    {
        public int BackBufferWidth { get; internal set; }
        public int BackBufferHeight { get; internal set; }
    }

    public class SamplerState
    {
        public TextureFilter MagFilter { get; set; }
    }

    public class SamplerStateCollection
    {
        private readonly SamplerState state = new SamplerState();

        /// <summary>
        /// Every index gives the same state object, so a filter set for one sampler is read back
        /// from all of them, unlike XNA's separate samplers.
        /// </summary>
        public SamplerState this[int index] { get { return state; } }
    }

    public class GraphicsDevice
    {
        public PresentationParameters PresentationParameters { get; private set; }
        public SamplerStateCollection SamplerStates { get; private set; }
        /// <summary>The window's back buffer, shown by Game after each frame.</summary>
        internal Bitmap BackBuffer { get; private set; }
        internal Bitmap Target { get; private set; }

        internal GraphicsDevice(int width, int height)
        {
            PresentationParameters = new PresentationParameters { BackBufferWidth = width, BackBufferHeight = height };
            SamplerStates = new SamplerStateCollection();
            Target = BackBuffer = new Bitmap(width, height, PixelFormat.Format32bppArgb);
        }

        public void SetRenderTarget(int index, RenderTarget2D target)
        {
            Target = target == null ? BackBuffer : target.Bitmap;
        }

        public void Clear(Color color)
        {
            using (Canvas g = Canvas.FromImage(Target))
                g.Clear(System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B));
        }
    }

    public class SpriteFont
    {
        internal readonly Font Font;
        private static readonly Canvas measure = Canvas.FromImage(new Bitmap(1, 1));

        internal SpriteFont(Font font) { Font = font; }

        /// <summary>
        /// The size comes from GDI+ typographic measurement of a system font, not from XNA's glyph
        /// metrics, so widths can differ from XNA's.
        /// </summary>
        public Vector2 MeasureString(string text)
        {
            SizeF size = measure.MeasureString(text, Font, PointF.Empty, StringFormat.GenericTypographic);
            return new Vector2(size.Width, size.Height);
        }
    }

    /// <summary>One string that a SpriteBatch drew, kept so that tests can read a screen.</summary>
    public struct DrawnString
    {
        public string Text;
        public Color Color;
    }

    public class SpriteBatch
    {
        /// <summary>The strings drawn since Game began its last frame.</summary>
        public static readonly List<DrawnString> DrawnStrings = new List<DrawnString>();

        private readonly GraphicsDevice device;
        private readonly List<Action<Canvas>> queue = new List<Action<Canvas>>();
        private readonly List<float> depths = new List<float>();
        private SpriteSortMode sortMode;

        public SpriteBatch(GraphicsDevice device) { this.device = device; }

        /// <summary>
        /// Blend and state modes are ignored, so Additive draws as plain alpha blending, unlike
        /// XNA.
        /// </summary>
        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
        {
            this.sortMode = sortMode;
            queue.Clear();
            depths.Clear();
        }

        public void End()
        {
            IEnumerable<int> order = Enumerable.Range(0, queue.Count);
            if (sortMode == SpriteSortMode.FrontToBack)
                order = order.OrderBy(i => depths[i]);
            using (Canvas g = Canvas.FromImage(device.Target))
            {
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;
                foreach (int i in order.ToList())
                    queue[i](g);
            }
            queue.Clear();
            depths.Clear();
        }

        private void Queue(float depth, Action<Canvas> paint)
        {
            queue.Add(paint);
            depths.Add(depth);
        }

        public void Draw(Texture2D texture, Rectangle destination, Color color)
        {
            Draw(texture, destination, null, color, 0f, Vector2.Zero, SpriteEffects.None, 0f);
        }

        public void Draw(Texture2D texture, Rectangle destination, Rectangle? source, Color color)
        {
            Draw(texture, destination, source, color, 0f, Vector2.Zero, SpriteEffects.None, 0f);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? source, Color color)
        {
            Draw(texture, position, source, color, 0f, Vector2.Zero, 1f, SpriteEffects.None, 0f);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? source, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            Draw(texture, position, source, color, rotation, origin, new Vector2(scale, scale), effects, layerDepth);
        }

        /// <summary>
        /// Rotation and effects are ignored here, unlike XNA, which rotates the sprite about its
        /// origin.
        /// </summary>
        public void Draw(Texture2D texture, Vector2 position, Rectangle? source, Color color, float rotation, Vector2 origin, Vector2 scale, SpriteEffects effects, float layerDepth)
        {
            Rectangle src = source ?? new Rectangle(0, 0, texture.Bitmap.Width, texture.Bitmap.Height);
            RectangleF dest = new RectangleF(position.X - origin.X * scale.X, position.Y - origin.Y * scale.Y, src.Width * scale.X, src.Height * scale.Y);
            Queue(layerDepth, g => Paint(g, texture, dest, src, color));
        }

        /// <summary>
        /// Rotation, origin and effects are all ignored here; the sprite just fills the
        /// destination, where XNA would rotate it.
        /// </summary>
        public void Draw(Texture2D texture, Rectangle destination, Rectangle? source, Color color, float rotation, Vector2 origin, SpriteEffects effects, float layerDepth)
        {
            Rectangle src = source ?? new Rectangle(0, 0, texture.Bitmap.Width, texture.Bitmap.Height);
            RectangleF dest = new RectangleF(destination.X, destination.Y, destination.Width, destination.Height);
            Queue(layerDepth, g => Paint(g, texture, dest, src, color));
        }

        private static void Paint(Canvas g, Texture2D texture, RectangleF dest, Rectangle src, Color color)
        {
            // Nothing of a zero-sized sprite shows, and drawing it would break the canvas.
            if (dest.Width <= 0 || dest.Height <= 0 || src.Width <= 0 || src.Height <= 0)
                return;
            PointF[] area = { dest.Location, new PointF(dest.Right, dest.Top), new PointF(dest.Left, dest.Bottom) };
            System.Drawing.Rectangle from = new System.Drawing.Rectangle(src.X, src.Y, src.Width, src.Height);
            if (color == Color.White)
            {
                g.DrawImage(texture.Bitmap, area, from, GraphicsUnit.Pixel);
                return;
            }
            ColorMatrix tint = new ColorMatrix();
            tint.Matrix00 = color.R / 255f;
            tint.Matrix11 = color.G / 255f;
            tint.Matrix22 = color.B / 255f;
            tint.Matrix33 = color.A / 255f;
            // A tinted draw is slow in proportion to the whole image, so only the source part is
            // tinted.
            using (Bitmap part = texture.Bitmap.Clone(from, PixelFormat.Format32bppArgb))
            using (ImageAttributes attributes = new ImageAttributes())
            {
                attributes.SetColorMatrix(tint);
                g.DrawImage(part, area, new System.Drawing.Rectangle(0, 0, from.Width, from.Height), GraphicsUnit.Pixel, attributes);
            }
        }

        /// <summary>
        /// Scale only moves the text's origin: the font is not enlarged and rotation is ignored,
        /// whereas XNA scales and rotates the glyphs.
        /// </summary>
        public void DrawString(SpriteFont font, string text, Vector2 position, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            DrawnStrings.Add(new DrawnString { Text = text, Color = color });
            PointF at = new PointF(position.X - origin.X * scale, position.Y - origin.Y * scale);
            Queue(layerDepth, g =>
            {
                using (Brush brush = new SolidBrush(System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B)))
                    g.DrawString(text, font.Font, brush, at, StringFormat.GenericTypographic);
            });
        }
    }

    public class EffectParameter
    {
        public float Value { get; private set; }

        public void SetValue(float value) { Value = value; }
    }

    public class EffectPass
    {
        public void Begin() { }
        public void End() { }
    }

    public class EffectTechnique
    {
        public List<EffectPass> Passes { get; private set; }

        internal EffectTechnique() { Passes = new List<EffectPass> { new EffectPass() }; }
    }

    public class EffectParameterCollection
    {
        private readonly Dictionary<string, EffectParameter> parameters = new Dictionary<string, EffectParameter>();

        /// <summary>
        /// An unknown name makes a new parameter here, where XNA gives null.
        /// </summary>
        public EffectParameter this[string name]
        {
            get
            {
                if (!parameters.ContainsKey(name))
                    parameters[name] = new EffectParameter();
                return parameters[name];
            }
        }
    }

    public class Effect
    {

        public EffectTechnique CurrentTechnique { get; private set; }

        internal Effect() { CurrentTechnique = new EffectTechnique(); Parameters = new EffectParameterCollection(); }

        public EffectParameterCollection Parameters { get; private set; }

        public void Begin() { }
        public void End() { }
    }
}
