/*
 * Places a water tower that blocks a four-by-four square of tiles whose bottom-right corner is (x,
 * y), and draws it at a fixed depth. towerType is set to 1, the only slot LoadContent fills, so
 * Draw uses the spout texture with the 192 by 253 source.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Deadweed.Main;

namespace Deadweed.Gameplay
{
    class Tower : Entity
    {
        private static Texture2D[] towerSprite;

        private static Rectangle[] towerSource = new Rectangle[]{new Rectangle(0, 0, 128, 229), new Rectangle(0, 0, 192, 253)};

        private int towerType;

        public Tower(int x, int y) : base(x, y, null)
        {
            mapBoundingBox.X = 0;
            mapBoundingBox.Y = 0;
            mapBoundingBox.Width = 0;
            mapBoundingBox.Height = 0;

            spritePosition.X = mapPosition.X - 160;
            spritePosition.Y = mapPosition.Y - 229;

            // Covers rows y-3 to y and columns x-3 to x, sixteen tiles in all.
            for (int j = y - 3; j <= y; j++)
            {
                for (int i = x - 3; i <= x; i++)
                    World.BlockTile(i, j, 1, true);
            }

            towerType = 1;
        }

        public static void LoadContent(ContentManager contentManager)
        {
            towerSprite = new Texture2D[2];
            towerSprite[1] = contentManager.Load<Texture2D>("Graphics/Spout");
        }

        public override void Update(GameTime gameTime)
        {
            if (towerType == 0)
            {
                towerType = 1;
                spritePosition.X = mapPosition.X - 160;
                spritePosition.Y = mapPosition.Y - 229;
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Unlike the plow, the depth is a constant 0.99 rather than a value taken from the
            // camera.
            spriteBatch.Draw(towerSprite[towerType], spritePosition - Camera.GetPosition(), towerSource[towerType], Color.White, 0f, Vector2.Zero, 1f, 0, 0.99f);
        }
    }
}
