/*
 * Places the wife character, whose map effects depend on whether affection is exactly 100 when she
 * is created. At 100 she counts as married: tile (54, 10) is passed false and tile (9, 11) true to
 * BlockTile. Below or above 100, only (54, 10) is blocked. That flag also picks the depth formula
 * in Draw, and activating her at a point inside her box opens a Romance window that is told
 * whether affection is 100.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Deadweed.Main;
using Deadweed.Menu;

namespace Deadweed.Gameplay
{
    class Wife : Entity
    {
        private static Texture2D wifeSprite;

        /// <summary>
        /// Offset 32 down from her map position, 31 by 31 in size.
        /// </summary>
        private static Rectangle wifeMapBox = new Rectangle(0, 32, 31, 31);

        private bool alreadyMarried;

        public Wife(int x, int y) : base(x, y, wifeSprite)
        {
            // Set my bounding boxes
            mapBoundingBox.X = mapPosition.X + wifeMapBox.Left;
            mapBoundingBox.Y = mapPosition.Y + wifeMapBox.Top;
            mapBoundingBox.Width = wifeMapBox.Width;
            mapBoundingBox.Height = wifeMapBox.Height;

            spritePosition.X = mapPosition.X;
            spritePosition.Y = mapPosition.Y;

            orientation = DIRECTION_RIGHT;
            tall = true;

            if (World.GetAffection() == 100)
            {
                World.BlockTile(54, 10, 1, false);
                World.BlockTile(9, 11, 1, true);
                
                alreadyMarried = true;
            }
            else
            {
                World.BlockTile(54, 10, 1, true);
                
                alreadyMarried = false;
            }
        }

        public static void LoadContent(ContentManager contentManager)
        {
            wifeSprite = contentManager.Load<Texture2D>("Graphics/Wife");
        }

        public override void Update(GameTime gameTime)
        {
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            float parallax;
            if (alreadyMarried)
            {
                // Each branch turns distance below the camera into depth; 304 below gives (304 +
                // 128) / 864 = 0.5 here and (304 + 96) / 800 = 0.5 in the other branch.
                parallax = (mapPosition.Y - Camera.GetPosition().Y + 128) / 864f;
                if (parallax < 0)
                    parallax = 0;
            }
            else
            {
                parallax = (mapPosition.Y - Camera.GetPosition().Y + 96) / 800f;
                if (parallax < 0)
                    parallax = 0;
            }

            spriteBatch.Draw(agentSprite, spritePosition - Camera.GetPosition(), sources[0, 0], Color.White, 0f, Vector2.Zero, 1f, 0, parallax);
        }

        public override bool Activate(int x, int y)
        {
            // Returns true only when the point hits her box, which tells the caller the activation
            // was taken.
            if (Collides(x, y))
            {
                World.AddShopWindow(new Romance(World.GetAffection() == 100));

                return true;
            }

            return false;
        }
     }
}
