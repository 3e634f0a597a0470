/*
 * A moving train entity that rolls straight down the map without collision checks and draws one
 * tall 64 × 579 image instead of the shared animation table. LoadContent must run before any Train
 * is built, because the constructor passes the static texture to the base class at that moment.
 * Each Update advances the train by the elapsed time, copies mapPosition into spritePosition and
 * adds a Smoke particle through World.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Deadweed.Gameplay
{
    class Train : Entity
    {
        /// <summary>
        /// The whole texture is drawn as one frame, and the box has the same size with no offset.
        /// </summary>
        static private Rectangle trainSource = new Rectangle(0, 0, 64, 579);
        static private Rectangle trainBox = new Rectangle(0, 0, 64, 579);

        private const float TRAIN_SPEED = 1.2f;
        private static Texture2D trainSprite;

        /// <summary>
        /// Unlike the base class, x and y here are pixel coordinates. The tile-scaled base position
        /// is overwritten, and Y is raised by 578 so that the last row of the 579-pixel box lands
        /// on y.
        /// </summary>
        public Train(int x, int y) : base(x, y, trainSprite)
        {
            mapPosition.X = x;
            mapPosition.Y = y - 578;
            mapBoundingBox.X = mapPosition.X + trainBox.Left;
            mapBoundingBox.Y = mapPosition.Y + trainBox.Top;
            mapBoundingBox.Width = trainBox.Width;
            mapBoundingBox.Height = trainBox.Height;
            spritePosition.X = mapPosition.X;
            spritePosition.Y = mapPosition.Y;
            orientation = DIRECTION_DOWN;
        }

        /// <summary>
        /// Loads Textures from ContentManager
        /// </summary>
        /// <param name="contentManager">Content Manager</param>
        public static void LoadContent(ContentManager contentManager)
        {
            // Train Texture
            trainSprite = contentManager.Load<Texture2D>("Graphics/Train");
        }

        /// <summary>
        /// Updates all Train effects and modes
        /// </summary>
        /// <param name="gameTime">XNA Game Time</param>
        public override void Update(GameTime gameTime)
        {
            // The speed is 1.2 pixels per elapsed millisecond. For example, 16 ms gives 19.2, so
            // from offsetY 0.5 the loop below moves 19 pixels and leaves 0.7.
            float distance = gameTime.ElapsedGameTime.Milliseconds * TRAIN_SPEED;
            Map currentMap = World.GetCurrentMap();
            // Only DIRECTION_DOWN is handled, which the constructor sets. No map probe is made, so
            // the train passes through anything in its way.
            switch (orientation)
            {
                // Go down
                case (Entity.DIRECTION_DOWN):
                    offsetY += distance;
                    while (offsetY > 1)
                    {
                        mapPosition.Y++;
                        mapBoundingBox.Y++;
                        offsetY--;
                    }
                        break;
            }

            // Keeps the drawn position in step with the pixels just moved.
            spritePosition.X = mapPosition.X;
            spritePosition.Y = mapPosition.Y;

            // Adds a Smoke particle on every update, centred horizontally on the train and 122
            // pixels above its top.
            World.AddParticle(new Smoke(mapPosition.X + (trainBox.Width / 2), mapPosition.Y - 122));
        }

        /// <summary>
        /// Draws Trains to the SpriteBatch
        /// </summary>
        /// <param name="spriteBatch">SpriteBatch</param>
        public override void Draw(SpriteBatch spriteBatch)
        {
            // Depth is offset by 547 and divided by 1059 instead of the base 544. For example, a
            // train whose top is level with the camera gets 547 / 1059, about 0.52.
            float layerDepth = (mapPosition.Y - Camera.GetPosition().Y + 547.0f) / 1059.0f;
            if (layerDepth < 0.0f)
            {
                layerDepth = 0;
            }
            spriteBatch.Draw(this.agentSprite, spritePosition - Camera.GetPosition(),
                trainSource, Color.White, 0, Vector2.Zero, 1.0f, SpriteEffects.None, layerDepth);
        }

        /// <summary>
        /// Reports the damage a Train can do
        /// </summary>
        /// <returns>Train damage</returns>
        public override int GetDamage()
        {
            return 3;
        }

        /// <summary>
        /// Always reported in bounds, even though the box starts above its spawn point.
        /// </summary>
        public override Boolean OutOfBounds()
        {
            return false;
        }
    }
}
