#region File Description
//-----------------------------------------------------------------------------
// Entities which bring up shop menus
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace Deadweed.Gameplay
{
    /// <summary>
    /// An invisible map entity that blocks its own tile and opens a shop window when an activation
    /// point lands in its 31 by 31 box. The window is chosen by the type number given at
    /// construction. The constructor places the box and sprite position at the map position and
    /// records the type, and Activate maps that type to a menu through the constants below. Update
    /// and Draw are empty, so it neither changes nor renders on its own.
    /// </summary>
    class Activator : Entity
    {
        //Fields
        public const int STORE_ACTIVATOR = 0;
        public const int DOCTOR_ACTIVATOR = 1;
        public const int BANK_ACTIVATOR = 2;
        public const int STAN_ACTIVATOR = 3;
        public const int JAIL_ACTIVATOR = 4;
        public const int SAVE_ACTIVATOR = 5;
        /// <summary>
        /// Offset and size of the hit box relative to the map position, shared by every activator,
        /// so changing it moves and resizes all of them at once.
        /// </summary>
        private static Rectangle activatorMapBox = new Rectangle(0, 0, 31, 31);
        private int menuType;

        public Activator(int x, int y, int type) : base(x, y, null)
        {
            mapBoundingBox.X = mapPosition.X + activatorMapBox.Left;
            mapBoundingBox.Y = mapPosition.Y + activatorMapBox.Top;
            mapBoundingBox.Width = activatorMapBox.Width;
            mapBoundingBox.Height = activatorMapBox.Height;

            spritePosition.X = mapPosition.X;
            spritePosition.Y = mapPosition.Y;

            menuType = type;
            // Passes the constructor's x and y to World.BlockTile, so the world is told about the
            // activator's tile as soon as it is created.
            World.BlockTile(x, y, 1, true);
        }

        public override void Update(GameTime gameTime)
        {

        }

        public override void Draw(SpriteBatch spriteBatch)
        {

        }

        /// <summary>
        /// Returns true whenever the point lies in the box, even for a type that matches no case
        /// and so adds no window; false tells the caller this activator did not take the point.
        /// </summary>
        public override bool Activate(int x, int y)
        {
            if (Collides(x, y))
            {
                switch (menuType)
                {
                    case STORE_ACTIVATOR:
                        World.AddShopWindow(new Menu.Store());
                        break;
                    case DOCTOR_ACTIVATOR:
                        World.AddShopWindow(new Menu.Doctor());
                        break;
                    case BANK_ACTIVATOR:
                        World.AddShopWindow(new Menu.Bank());
                        break;
                    case STAN_ACTIVATOR:
                        World.AddShopWindow(new Menu.Stanman());
                        break;
                    case JAIL_ACTIVATOR:
                        World.AddShopWindow(new Menu.Jail());
                        break;
                    case SAVE_ACTIVATOR:
                        World.AddShopWindow(new Menu.Save());
                        break;
                }
                return true;
            }

            return false;
        }
    }
}
