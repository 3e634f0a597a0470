using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Deadweed.Gameplay
{
    /// <summary>
    /// Viewport of 640x480 pixels centred on the player, clamped to the map, and split into a
    /// 32-pixel tile index plus a pixel offset for tile drawing.
    /// </summary>
    static class Camera
    {
        private static Rectangle view;                          // viewing window
        private static Rectangle bounds;                        // boundaries of the world the camera can see into
        private static int tileX;                               // the position of the viewing window / 32
        private static int tileY;                               // the position of the viewing window / 32
        private static int offsetX;                             // the position of the viewing window % 32
        private static int offsetY;                             // the position of the viewing window % 32

        /// <summary>
        /// Updates the camera position based on the character position
        /// </summary>
        public static void SetCamera(Vector2 position)
        {
            view.X = (int)position.X - Main.Game.SCREEN_WIDTH / 2;
            view.Y = (int)position.Y - Main.Game.SCREEN_HEIGHT / 2;
            view.Width = Main.Game.SCREEN_WIDTH;
            view.Height = Main.Game.SCREEN_HEIGHT;

            // Left and top are clamped before right and bottom. On a map smaller than the screen,
            // the later checks win and the view starts at a negative position.
            if (view.X < bounds.X)
                view.X = bounds.X;
            if (view.Y < bounds.Y)
                view.Y = bounds.Y;
            if (view.Right > bounds.Right)
                view.X = bounds.Right - Main.Game.SCREEN_WIDTH;
            if (view.Bottom > bounds.Bottom)
                view.Y = bounds.Bottom - Main.Game.SCREEN_HEIGHT;

            // The shift is a floor division by 32, while % keeps the sign. The two agree only for
            // a view position of zero or more.
            tileX = view.X >> 5;
            tileY = view.Y >> 5;
            offsetX = view.X % 32;
            offsetY = view.Y % 32;
        }

        /// <summary>
        /// Sets the camera bounds
        /// </summary>
        public static void SetBounds(int width, int height)
        {
            // The map always starts at the origin, so only the size varies.
            bounds.X = 0;
            bounds.Y = 0;
            bounds.Width = width;
            bounds.Height = height;
        }

        /// <summary>
        /// Returns the x value of the top-left visible tile of the camera
        /// </summary>
        public static int GetTileX()
        {
            return tileX;
        }

        /// <summary>
        /// Returns the y value of the top-left visible tile of the camera
        /// </summary>
        public static int GetTileY()
        {
            return tileY;
        }
         
        /// <summary>
        /// Returns the x-offset of the top-left visible tile of the camera
        /// </summary>
        public static int GetOffsetX()
        {
            return offsetX;
        }

        /// <summary>
        /// Returns the y-offset of the top-left visible tile of the camera
        /// </summary>
        public static int GetOffsetY()
        {
            return offsetY;
        }

        /// <summary>
        /// Returns the position of the camera
        /// </summary>
        public static Vector2 GetPosition()
        {
            return new Vector2(view.X, view.Y);
        }

        /// <summary>
        /// Determines if the bounding box is off-screen
        /// </summary>
        public static bool OffScreen(Rectangle boundingBox)
        {
            // Edges that only touch do not count as intersecting, so a box touching the screen
            // edge counts as off-screen.
            return !view.Intersects(boundingBox);
        }
    }
}
