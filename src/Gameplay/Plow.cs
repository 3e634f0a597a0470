/*
 * Places a plow that blocks four tiles in one row and switches to the tractor image once plow gear
 * reaches World.TRACTOR_PLOW_GEAR. The constructor and Update run the same switch, so it happens
 * whether the tractor was already owned when the plow was placed or is bought later. Each switch
 * also calls BlockTile with false on the leftmost of the blocked tiles. LoadContent must fill both
 * textures before Draw runs.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Deadweed.Main;

namespace Deadweed.Gameplay
{
    class Plow : Entity
    {
        private static Texture2D[] plowSprite;

        /// <summary>
        /// Indexed by plowType: 0 is the 137-wide plow image and 1 is the 77-wide tractor image.
        /// </summary>
        private static Rectangle[] plowSource = new Rectangle[]{new Rectangle(0, 0, 137, 64), new Rectangle(0, 0, 77, 64)};

        private int plowType;

        public Plow(int x, int y) : base(x, y, null)
        {
            mapBoundingBox.X = 0;
            mapBoundingBox.Y = 0;
            mapBoundingBox.Width = 0;
            mapBoundingBox.Height = 0;

            spritePosition.X = mapPosition.X - 99;
            spritePosition.Y = mapPosition.Y - 32;

            // Blocks columns x-3 through x, so x = 10 blocks columns 7, 8, 9 and 10.
            for (int i = x - 3; i <= x; i++)
                World.BlockTile(i, y, 1, true);

            plowType = 0;
            if (plowType == 0 && World.GetPlowGear() == World.TRACTOR_PLOW_GEAR)
            {
                plowType = 1;

                spritePosition.X = mapPosition.X - 55;

                World.BlockTile((mapPosition.X >> 5) - 3, mapPosition.Y >> 5, 1, false);
            }
        }

        public static void LoadContent(ContentManager contentManager)
        {
            plowSprite = new Texture2D[2];
            plowSprite[0] = contentManager.Load<Texture2D>("Graphics/Plow");
            plowSprite[1] = contentManager.Load<Texture2D>("Graphics/Tractor");
        }

        public override void Update(GameTime gameTime)
        {
            if (plowType == 0 && World.GetPlowGear() == World.TRACTOR_PLOW_GEAR)
            {
                plowType = 1;
                spritePosition.X = mapPosition.X - 55;

                World.BlockTile((mapPosition.X >> 5) - 3, mapPosition.Y >> 5, 1, false);
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Depth grows with distance below the camera and is clamped at zero; 302 below the
            // camera gives (302 - 14) / 576 = 0.5.
            float parallax = (mapPosition.Y - Camera.GetPosition().Y - 14) / 576f;
            if (parallax < 0)
                parallax = 0;

            spriteBatch.Draw(plowSprite[plowType], spritePosition - Camera.GetPosition(), plowSource[plowType], Color.White, 0f, Vector2.Zero, 1f, 0, parallax);
        }
    }
}
