/*
 * Static text drawing with two fonts, plus a shared color and a current font that every draw and
 * measure call reads. SetFont must be called after LoadContent and before the first draw or
 * GetStringWidth, because currentFont stays unset until then. Each draw places its text on a row
 * grid FONT_HEIGHT pixels apart, starting at the given Y.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace Deadweed.Main
{
    static class Text
    {
        public const int ARIAL_BOLD = 0;
        public const int PESCADERO = 1;
        public const int FONT_HEIGHT = 24;
        public const int TEXTBOX_MARGIN = 8;

        //****************************************************
        private static SpriteFont font;
        private static SpriteFont boldFont;
        private static SpriteFont currentFont;

        /// <summary>
        /// DrawString subtracts the origin, so (-8, -8) moves text 8 px right and down into the
        /// textbox margin. The centered origin only moves text down, and the right-aligned one
        /// moves it left and down.
        /// </summary>
        private static Vector2 offset = new Vector2(-TEXTBOX_MARGIN, -TEXTBOX_MARGIN);
        private static Vector2 centered_offset = new Vector2(0, -TEXTBOX_MARGIN);
        private static Vector2 right_aligned_offset = new Vector2(TEXTBOX_MARGIN, -TEXTBOX_MARGIN);
        /// <summary>
        /// Stays in effect for every later draw until SetColor is called again.
        /// </summary>
        private static Color textColor = Color.White;
        private static Vector2 textPosition = new Vector2();


        //****************************************************
        public static void LoadContent(ContentManager contentManager)
        {
            font = contentManager.Load<SpriteFont>("Fonts/Pescadero");
            boldFont = contentManager.Load<SpriteFont>("Fonts/Arial Bold");
        }
        

        //****************************************************
        public static void DrawText(SpriteBatch spriteBatch, string message, int x, int y, int row)
        {
            textPosition.X = x;
            // Row n sits n * 24 px below y.
            textPosition.Y = y + row * FONT_HEIGHT;
            spriteBatch.DrawString(currentFont, message, textPosition, textColor, 0f, offset, 1f, SpriteEffects.None, 0);
        }


        //****************************************************
        public static void DrawCenteredText(SpriteBatch spriteBatch, string message, int left, int right, int y, int row)
        {
            // Centers the measured width between left and right: with left 132, right 500 and
            // width 100, X = (632 - 100) / 2 = 266.
            textPosition.X = (left + right - currentFont.MeasureString(message).X) / 2;
            textPosition.Y = y + row * FONT_HEIGHT;
            spriteBatch.DrawString(currentFont, message, textPosition, textColor, 0f, centered_offset, 1f, SpriteEffects.None, 0);
        }
        
        
        //****************************************************
        public static void DrawRightAlignedText(SpriteBatch spriteBatch, string message, int x, int y, int row)
        {
            // Places the text's end at x, before the origin's 8-px shift to the left.
            textPosition.X = x - currentFont.MeasureString(message).X;
            textPosition.Y = y + row * FONT_HEIGHT;
            spriteBatch.DrawString(currentFont, message, textPosition, textColor, 0f, right_aligned_offset, 1f, SpriteEffects.None, 0);
        }


        //****************************************************
        public static void SetColor(Color color)
        {
            textColor = color;
        }
        
        
        //****************************************************
        public static void SetFont(int fontType)
        {
            // Any value other than ARIAL_BOLD, PESCADERO included, selects the Pescadero font.
            if (fontType == ARIAL_BOLD)
            {
                currentFont = boldFont;
            }
            else
            {
                currentFont = font;
            }
        }
        
        
        //****************************************************
        public static int GetStringWidth(string message)
        {
            return (int)currentFont.MeasureString(message).X;
        }
    }
}
