using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Deadweed.Menu
{
	/// <summary>
	/// Base class for menu screens. The textures and the pointer animation are static, so every
	/// widget shares them and they stay in step.
	/// </summary>
	public class Widget
	{
		private const int TEXTBOX_SIZE = 8;
		private const int POINTER_SIZE = 24;
		private const int ARROW_SIZE = 8;

		private const int POINTER_FRAMES = 3;
		private const int POINTER_FRAME_LENGTH = 500;

		protected const int SCALING_FACTOR = 4;
		protected const float PANE_TRANSPARENCY = 0.75f;

		/// <summary>
		/// These stay null until LoadContent runs, so LoadContent must be called before any Draw
		/// method here.
		/// </summary>
		private static Texture2D textboxSprite = null;
		private static Texture2D pointerSprite = null;

		/// <summary>
		/// Load our texture assets.
		/// </summary>
		/// <param name="contentManager">Contains all textures.</param>
		public static void LoadContent(ContentManager contentManager)
		{
			textboxSprite = contentManager.Load<Texture2D>("Graphics/Textbox");
			pointerSprite = contentManager.Load<Texture2D>("Graphics/Pointer");
		}

		/// <summary>
		/// This animation state is shared by all widgets, so constructing any Widget restarts the
		/// pointer animation for every one of them.
		/// </summary>
		private static float animationTime;
		private static int pointerFrame;

		public Widget()
		{
			animationTime = 0.0f;
			pointerFrame = 0;
		}

		public virtual void Update(GameTime gameTime)
		{
			animationTime += gameTime.ElapsedGameTime.Milliseconds;

			// A loop rather than a single check, so a long frame advances several frames. For
			// example, 1250 ms gives two frame steps and keeps 250 ms as the remainder.
			while (animationTime >= POINTER_FRAME_LENGTH)
			{
				animationTime -= POINTER_FRAME_LENGTH;
				pointerFrame++;
			}

			// Wraps the frame index back into the range 0 to POINTER_FRAMES - 1, that is 0 to 2.
			while (pointerFrame >= POINTER_FRAMES)
				pointerFrame -= POINTER_FRAMES;
		}

		public virtual void Draw(SpriteBatch spriteBatch)
		{
		}

		/// <summary>
		/// Source tiles on the textbox sheet are 8x8. The corners fill the 16x16 block at the
		/// origin, the edges sit at x 16 to 31, and the background tile sits at x 32.
		/// </summary>
		private static Rectangle textboxCornerTopLeft = new Rectangle(0, 0, 8, 8);
		private static Rectangle textboxCornerTopRight = new Rectangle(8, 0, 8, 8);
		private static Rectangle textboxCornerBottomLeft = new Rectangle(0, 8, 8, 8);
		private static Rectangle textboxCornerBottomRight = new Rectangle(8, 8, 8, 8);

		private static Rectangle textboxEdgeTop = new Rectangle(16, 0, 8, 8);
		private static Rectangle textboxEdgeBottom = new Rectangle(24, 8, 8, 8);
		private static Rectangle textboxEdgeLeft = new Rectangle(24, 0, 8, 8);
		private static Rectangle textboxEdgeRight = new Rectangle(16, 8, 8, 8);

		private static Rectangle textboxBackground = new Rectangle(32, 0, 8, 8);

		/// <summary>
		/// Draws only the frame, with no background. The interior is columns*8 by rows*8 pixels,
		/// and the whole box is (columns+2)*8 wide. For example, 15 columns gives 136 pixels.
		/// </summary>
		protected static void DrawTextBorder(SpriteBatch spriteBatch, int x, int y, int columns, int rows)
		{
			Vector2 dest = new Vector2(x + 4, y + 4);

			Vector2 csize = new Vector2(columns, 1);
			Vector2 rsize = new Vector2(1, rows);

			dest = new Vector2(x, y);
			// Draw the top left corner.
			spriteBatch.Draw(textboxSprite, dest, textboxCornerTopLeft, Color.White);

			// Draw the top edge.
			dest.X += TEXTBOX_SIZE;
			// The scale stretches one 8-pixel edge tile across all interior columns. The pieces
			// are placed clockwise, so each step moves dest on from where the previous piece
			// ended.
			spriteBatch.Draw(textboxSprite, dest, textboxEdgeTop, Color.White, 0.0f, Vector2.Zero, csize, SpriteEffects.None, 0.0f);

			// Draw the top right corner.
			dest.X += columns * TEXTBOX_SIZE;
			spriteBatch.Draw(textboxSprite, dest, textboxCornerTopRight, Color.White);

			// Draw the right edge.
			dest.Y += TEXTBOX_SIZE;
			spriteBatch.Draw(textboxSprite, dest, textboxEdgeRight, Color.White, 0.0f, Vector2.Zero, rsize, SpriteEffects.None, 0.0f);

			// Draw the bottom right corner.
			dest.Y += rows * TEXTBOX_SIZE;
			spriteBatch.Draw(textboxSprite, dest, textboxCornerBottomRight, Color.White);

			// Draw the bottom edge.
			dest.X -= columns * TEXTBOX_SIZE;
			spriteBatch.Draw(textboxSprite, dest, textboxEdgeBottom, Color.White, 0.0f, Vector2.Zero, csize, SpriteEffects.None, 0.0f);

			// Draw the bottom left corner.
			dest.X -= TEXTBOX_SIZE;
			spriteBatch.Draw(textboxSprite, dest, textboxCornerBottomLeft, Color.White);

			// Draw the left edge.
			dest.Y -= rows * TEXTBOX_SIZE;
			spriteBatch.Draw(textboxSprite, dest, textboxEdgeLeft, Color.White, 0.0f, Vector2.Zero, rsize, SpriteEffects.None, 0.0f);
		}

		/// <summary>
		/// The opaque background starts 4 pixels in and spans (columns+1) by (rows+1) tiles, so it
		/// reaches under the inner half of the border on every side.
		/// </summary>
		protected static void DrawTextbox(SpriteBatch spriteBatch, int x, int y, int columns, int rows)
		{
			Vector2 dest = new Vector2(x + 4, y + 4);

			Vector2 scale = new Vector2(columns + 1, rows + 1);
			Vector2 csize = new Vector2(columns, 1);
			Vector2 rsize = new Vector2(1, rows);

			// Draw a little background for the textbox to make it opaque.
			spriteBatch.Draw(textboxSprite, dest, textboxBackground, Color.White,
				0.0f, Vector2.Zero, scale, SpriteEffects.None, 0.0f);

			dest = new Vector2(x, y);
			// Draw the top left corner.
			spriteBatch.Draw(textboxSprite, dest, textboxCornerTopLeft, Color.White);

			// Draw the top edge.
			dest.X += TEXTBOX_SIZE;
			spriteBatch.Draw(textboxSprite, dest, textboxEdgeTop, Color.White, 0.0f, Vector2.Zero, csize, SpriteEffects.None, 0.0f);

			// Draw the top right corner.
			dest.X += columns * TEXTBOX_SIZE;
			spriteBatch.Draw(textboxSprite, dest, textboxCornerTopRight, Color.White);

			// Draw the right edge.
			dest.Y += TEXTBOX_SIZE;
			spriteBatch.Draw(textboxSprite, dest, textboxEdgeRight, Color.White, 0.0f, Vector2.Zero, rsize, SpriteEffects.None, 0.0f);

			// Draw the bottom right corner.
			dest.Y += rows * TEXTBOX_SIZE;
			spriteBatch.Draw(textboxSprite, dest, textboxCornerBottomRight, Color.White);

			// Draw the bottom edge.
			dest.X -= columns * TEXTBOX_SIZE;
			spriteBatch.Draw(textboxSprite, dest, textboxEdgeBottom, Color.White, 0.0f, Vector2.Zero, csize, SpriteEffects.None, 0.0f);

			// Draw the bottom left corner.
			dest.X -= TEXTBOX_SIZE;
			spriteBatch.Draw(textboxSprite, dest, textboxCornerBottomLeft, Color.White);

			// Draw the left edge.
			dest.Y -= rows * TEXTBOX_SIZE;
			spriteBatch.Draw(textboxSprite, dest, textboxEdgeLeft, Color.White, 0.0f, Vector2.Zero, rsize, SpriteEffects.None, 0.0f);
		}

		/// <summary>
		/// The background starts 8 pixels in and is scaled to exactly columns by rows tiles,
		/// matching the interior. Alpha applies to both the background and the border.
		/// </summary>
		public static void DrawTextbox(SpriteBatch spriteBatch, int x, int y, int columns, int rows, float alpha)
		{
			Vector2 dest = new Vector2(x + 4, y + 4);

			Vector2 scale = new Vector2(columns, rows);

			Vector2 csize = new Vector2(columns, 1);
			Vector2 rsize = new Vector2(1, rows);

			Color color = new Color(1.0f, 1.0f, 1.0f, alpha);

			// Draw a little background for the textbox to make it opaque.
			spriteBatch.Draw(textboxSprite, dest + new Vector2(4, 4), textboxBackground, color,
				0.0f, Vector2.Zero, scale, SpriteEffects.None, 0.0f);

			dest = new Vector2(x, y);
			// Draw the top left corner.
			spriteBatch.Draw(textboxSprite, dest, textboxCornerTopLeft, color);

			// Draw the top edge.
			dest.X += TEXTBOX_SIZE;
			spriteBatch.Draw(textboxSprite, dest, textboxEdgeTop, color, 0.0f, Vector2.Zero, csize, SpriteEffects.None, 0.0f);

			// Draw the top right corner.
			dest.X += columns * TEXTBOX_SIZE;
			spriteBatch.Draw(textboxSprite, dest, textboxCornerTopRight, color);

			// Draw the right edge.
			dest.Y += TEXTBOX_SIZE;
			spriteBatch.Draw(textboxSprite, dest, textboxEdgeRight, color, 0.0f, Vector2.Zero, rsize, SpriteEffects.None, 0.0f);

			// Draw the bottom right corner.
			dest.Y += rows * TEXTBOX_SIZE;
			spriteBatch.Draw(textboxSprite, dest, textboxCornerBottomRight, color);

			// Draw the bottom edge.
			dest.X -= columns * TEXTBOX_SIZE;
			spriteBatch.Draw(textboxSprite, dest, textboxEdgeBottom, color, 0.0f, Vector2.Zero, csize, SpriteEffects.None, 0.0f);

			// Draw the bottom left corner.
			dest.X -= TEXTBOX_SIZE;
			spriteBatch.Draw(textboxSprite, dest, textboxCornerBottomLeft, color);

			// Draw the left edge.
			dest.Y -= rows * TEXTBOX_SIZE;
			spriteBatch.Draw(textboxSprite, dest, textboxEdgeLeft, color, 0.0f, Vector2.Zero, rsize, SpriteEffects.None, 0.0f);
		}

		/// <summary>
		/// Alpha applies only to the background. The border is tinted with color exactly as given,
		/// including its own alpha.
		/// </summary>
		protected static void DrawTextbox(SpriteBatch spriteBatch, int x, int y, int columns, int rows, float alpha, Color color)
		{
			Vector2 dest = new Vector2(x + 4, y + 4);

			Vector2 scale = new Vector2(columns + 1, rows + 1);

			Vector2 csize = new Vector2(columns, 1);
			Vector2 rsize = new Vector2(1, rows);

			// Draw a little background for the textbox to make it opaque.
			spriteBatch.Draw(textboxSprite, dest, textboxBackground, new Color(1.0f, 1.0f, 1.0f, alpha),
				0.0f, Vector2.Zero, scale, SpriteEffects.None, 0.0f);

			dest = new Vector2(x, y);
			// Draw the top left corner.
			spriteBatch.Draw(textboxSprite, dest, textboxCornerTopLeft, color);

			// Draw the top edge.
			dest.X += TEXTBOX_SIZE;
			spriteBatch.Draw(textboxSprite, dest, textboxEdgeTop, color, 0.0f, Vector2.Zero, csize, SpriteEffects.None, 0.0f);

			// Draw the top right corner.
			dest.X += columns * TEXTBOX_SIZE;
			spriteBatch.Draw(textboxSprite, dest, textboxCornerTopRight, color);

			// Draw the right edge.
			dest.Y += TEXTBOX_SIZE;
			spriteBatch.Draw(textboxSprite, dest, textboxEdgeRight, color, 0.0f, Vector2.Zero, rsize, SpriteEffects.None, 0.0f);

			// Draw the bottom right corner.
			dest.Y += rows * TEXTBOX_SIZE;
			spriteBatch.Draw(textboxSprite, dest, textboxCornerBottomRight, color);

			// Draw the bottom edge.
			dest.X -= columns * TEXTBOX_SIZE;
			spriteBatch.Draw(textboxSprite, dest, textboxEdgeBottom, color, 0.0f, Vector2.Zero, csize, SpriteEffects.None, 0.0f);

			// Draw the bottom left corner.
			dest.X -= TEXTBOX_SIZE;
			spriteBatch.Draw(textboxSprite, dest, textboxCornerBottomLeft, color);

			// Draw the left edge.
			dest.Y -= rows * TEXTBOX_SIZE;
			spriteBatch.Draw(textboxSprite, dest, textboxEdgeLeft, color, 0.0f, Vector2.Zero, rsize, SpriteEffects.None, 0.0f);
		}

		private static Rectangle pointerSource = new Rectangle(0, 0, 24, 24);

		/// <summary>
		/// The pointer is drawn 28 pixels to the left of x and 4 pixels below y. The sprite sheet
		/// holds 24-pixel frames side by side, so frame 2 reads from source x 48.
		/// </summary>
		protected static void DrawPointer(SpriteBatch spriteBatch, int x, int y)
		{
			Vector2 dest = new Vector2(x - POINTER_SIZE - 4, y + 12 - ARROW_SIZE);

			Rectangle source = pointerSource;
			source.X += POINTER_SIZE * pointerFrame;

			spriteBatch.Draw(pointerSprite, dest, source, Color.White);
		}

		protected static void DrawPointer(SpriteBatch spriteBatch, int x, int y, float alpha)
		{
			Vector2 dest = new Vector2(x - POINTER_SIZE - 4, y + 12 - ARROW_SIZE);

			Rectangle source = pointerSource;
			source.X += POINTER_SIZE * pointerFrame;

			spriteBatch.Draw(pointerSprite, dest, source, new Color(1.0f, 1.0f, 1.0f, alpha));
		}

		/// <summary>
		/// Plain widgets never report themselves as active. Subclasses override this to show when
		/// they are taking input.
		/// </summary>
		public virtual bool IsActive()
		{
			return false;
		}
	}
}
