using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Deadweed.Main;

namespace Deadweed.Gameplay
{
    /// <summary>
    /// Plow or tractor scenery with no collision box; it blocks the four tiles ending at its own
    /// tile.
    /// </summary>
    class Plow : Entity
    {
        private static Texture2D[] towerSprite;

        private static Rectangle[] towerSource = new Rectangle[]{new Rectangle(0, 0, 137, 16 << 2), new Rectangle(0, 0, 77, 16 << 2)};

        private int towerType;

        public Plow(int x, int y) : base(x, y, null)
        {
            mapBoundingBox.X = 0;
            mapBoundingBox.Y = 0;
            mapBoundingBox.Width = 0;
            mapBoundingBox.Height = 0;

            spritePosition.X = mapPosition.X - 99;
            spritePosition.Y = mapPosition.Y - (8 << 2);

            for (int i = x - 3; i <= x; i++)
                World.BlockTile(i, y, 1, true);

            towerType = 0;
            // At plow tier 2 the narrower tractor sprite is used, shifted right, and the leftmost
            // blocked tile is freed to match its shorter width.
            if (towerType == 0 && World.GetPlowGear() == 2)
            {
                towerType = 1;

                spritePosition.X = mapPosition.X - 55;

                World.BlockTile((mapPosition.X >> 5) - 3, mapPosition.Y >> 5, 1, false);
            }
        }

        public static void LoadContent(ContentManager contentManager)
        {
            towerSprite = new Texture2D[2];
            towerSprite[0] = contentManager.Load<Texture2D>("Graphics/Plow");
            towerSprite[1] = contentManager.Load<Texture2D>("Graphics/Tractor");
        }

        public override void Update(GameTime gameTime)
        {
            // Same swap as the constructor, so buying the tractor while the scene is loaded
            // updates it at once.
            if (towerType == 0 && World.GetPlowGear() == 2)
            {
                towerType = 1;
                spritePosition.X = mapPosition.X - 55;

                World.BlockTile((mapPosition.X >> 5) - 3, mapPosition.Y >> 5, 1, false);
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Depth rises with screen Y, clamped to 0 when above the camera.
            float parallax = (mapPosition.Y - Camera.GetPosition().Y - 14) / 576f;
            if (parallax < 0)
                parallax = 0;

            spriteBatch.Draw(towerSprite[towerType], spritePosition - Camera.GetPosition(), towerSource[towerType], Color.White, 0f, Vector2.Zero, 1f, 0, parallax);
        }
    }
}
