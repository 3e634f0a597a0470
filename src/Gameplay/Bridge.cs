#region File Description
//-----------------------------------------------------------------------------
// Bridge Entity
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace Deadweed.Gameplay
{
    /// <summary>
    /// Draws a bridge in layers from textures shared by all bridges: two turf strips, a front and a
    /// back piece sorted by depth, and a deck that cross-fades from wet to dry during a drought.
    /// LoadContent must run before any drawing, since every draw uses the static textures. The
    /// caller decides when each of the three draw methods runs, and that sets how the layers stack.
    /// All positions are shifted by the camera position, and the bounding box is zeroed rather than
    /// placed around the bridge.
    /// </summary>
    class Bridge : Entity
    {
        //Fields
        public const int STORE_ACTIVATOR = 0;
        public const int DOCTOR_ACTIVATOR = 1;
        public const int BANK_ACTIVATOR = 2;
        public const int BUYER_ACTIVATOR = 3;
        /// <summary>
        /// Pixel size of one tile; the draw offsets below are whole tiles above the bridge's own
        /// position.
        /// </summary>
        private const int TILE_SIZE = 32;
        /// <summary>
        /// Used with TILE_SIZE as the divisor that scales a screen height into a SpriteBatch layer
        /// depth.
        /// </summary>
        private const int ACTUAL_MAP_SIZE = 512;
        private static Texture2D wetSprite;
        private static Texture2D drySprite;
        private static Rectangle wetSource = new Rectangle(0, 0, 128, 32);
        private static Rectangle drySource = new Rectangle(0, 0, 128, 32);
        private static Texture2D frontSprite;
        private static Texture2D backSprite;
        private static Texture2D turfSprite;
        private static Rectangle frontSource = new Rectangle(0, 0, 128, 64);
        private static Rectangle backSource = new Rectangle(0, 0, 128, 67);
        private static Rectangle turfSource = new Rectangle(0, 0, 128, 32);

        public Bridge(int x, int y) : base(x, y, null)
        {
            // Sets the bounding box to zero size at the origin instead of around the bridge's
            // position.
            mapBoundingBox.X = 0;
            mapBoundingBox.Y = 0;
            mapBoundingBox.Width = 0;
            mapBoundingBox.Height = 0;

            spritePosition.X = mapPosition.X;
            spritePosition.Y = mapPosition.Y;
        }

        public static void LoadContent(ContentManager contentManager)
        {
            wetSprite = contentManager.Load<Texture2D>("Graphics/Wetbridge");
            drySprite = contentManager.Load<Texture2D>("Graphics/Drybridge");
            frontSprite = contentManager.Load<Texture2D>("Graphics/Frontbridge");
            backSprite = contentManager.Load<Texture2D>("Graphics/Backbridge");
            turfSprite = contentManager.Load<Texture2D>("Graphics/Turf");
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }

        public void DrawBackground(SpriteBatch spriteBatch)
        {
            // Two turf strips are drawn one and two tiles above the bridge, both at the default
            // depth.
            spriteBatch.Draw(turfSprite, spritePosition - Camera.GetPosition() - new Vector2(0, TILE_SIZE * 2), turfSource, Color.White);
            spriteBatch.Draw(turfSprite, spritePosition - Camera.GetPosition() - new Vector2(0, TILE_SIZE), turfSource, Color.White);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Depth grows with the bridge's height on screen: at map y 400 and camera y 100 the
            // key is (400 - 100 - 32) / 544, about 0.49. A bridge above the camera line would give
            // a negative key, so it is clamped to 0.
            float sortKey = ((mapPosition.Y - Camera.GetPosition().Y - TILE_SIZE) / (ACTUAL_MAP_SIZE + TILE_SIZE));
            if (sortKey < 0)
            {
                sortKey = 0;
            }
            spriteBatch.Draw(frontSprite, spritePosition - Camera.GetPosition() - new Vector2(0, TILE_SIZE), frontSource, Color.White, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, sortKey);

            // The back piece sits four tiles up and uses a wider divisor; with the same numbers,
            // (400 - 100 - 128) / 576 is about 0.30, which is below the front key.
            sortKey = ((mapPosition.Y - Camera.GetPosition().Y - TILE_SIZE * 4) / (ACTUAL_MAP_SIZE + TILE_SIZE * 2));
            if (sortKey < 0)
            {
                sortKey = 0;
            }
            spriteBatch.Draw(backSprite, spritePosition - Camera.GetPosition() - new Vector2(0, TILE_SIZE * 4), backSource, Color.White, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, sortKey);
        }

        public void DrawAdditive(SpriteBatch spriteBatch)
        {
            // During a drought the two decks cross-fade with alphas that sum to 1; at a drought
            // time of 0.25 the wet deck draws at 0.75 and the dry one at 0.25.
            if (World.IsDrought())
            {
                spriteBatch.Draw(wetSprite, spritePosition - Camera.GetPosition(), wetSource, new Color(1.0f, 1.0f, 1.0f, 1 - World.GetDroughtTime()));
                spriteBatch.Draw(drySprite, spritePosition - Camera.GetPosition(), drySource, new Color(1.0f, 1.0f, 1.0f, World.GetDroughtTime()));
            }
            else
            {
                // Outside a drought only the wet deck is drawn, fully opaque.
                spriteBatch.Draw(wetSprite, spritePosition - Camera.GetPosition(), wetSource, Color.White);
            }
        }
    }
}
