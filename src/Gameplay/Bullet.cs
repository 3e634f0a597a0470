/*
 * Moves a small square projectile across the current map one pixel at a time and marks it dead as
 * soon as the map reports a collision. The constructor places the bullet and may roll a sideways
 * drift. Update turns elapsed time into whole-pixel steps, probes the map before each step, and
 * carries leftover fractions in the inherited offset fields. Draw renders the bullet relative to
 * the camera, with a layer depth taken from its height on screen. LoadContent has to run before
 * any bullet is built, because the constructor hands the shared static sprite to the base class at
 * that moment.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Deadweed.Gameplay
{
    class Bullet : Entity
    {
        /// <summary>
        /// Side length in pixels of both the source square and the hitbox.
        /// </summary>
        private const int BULLET_SIZE = 4;
        /// <summary>
        /// Pixels of travel per millisecond of game time, so a 16 ms frame gives 16 pixels.
        /// </summary>
        private const float BULLET_SPEED = 1.0f;

        /// <summary>
        /// Shared by every bullet; it stays null until LoadContent has run.
        /// </summary>
        private static Texture2D bulletSprite;

        /// <summary>
        /// Source rectangle: the 4x4 square at the top-left corner of the sprite.
        /// </summary>
        private static Rectangle bulletSource = new Rectangle(0, 0, BULLET_SIZE, BULLET_SIZE);
        /// <summary>
        /// Hitbox relative to mapPosition. The constructor adds its Left and Top to the position,
        /// so moving its origin would shift the box away from the drawn square.
        /// </summary>
        private static Rectangle bulletBox = new Rectangle(0, 0, BULLET_SIZE, BULLET_SIZE);

        /// <summary>
        /// Sideways pixels gained per pixel of forward travel, either zero or ±1/n. Update adds it
        /// to the cross-axis offset on each step.
        /// </summary>
        private float spreadX;

        /// <summary>
        /// Constructs a new bullet
        /// </summary>
        public Bullet(int x, int y, int direction, bool spread) : base(x, y, bulletSprite)
        {
            // Moves left by half the bullet size and down by half; for x = 100, y = 50 the
            // top-left corner lands at (98, 52).
            mapPosition.X = x - BULLET_SIZE / 2;
            mapPosition.Y = y + BULLET_SIZE / 2;

            // The hitbox must start in step with mapPosition, because Update moves the two
            // together pixel by pixel and never rebuilds the box.
            mapBoundingBox.X = mapPosition.X + bulletBox.Left;
            mapBoundingBox.Y = mapPosition.Y + bulletBox.Top;
            mapBoundingBox.Width = bulletBox.Width;
            mapBoundingBox.Height = bulletBox.Height;

            spritePosition.X = mapPosition.X;
            spritePosition.Y = mapPosition.Y;

            orientation = direction;

            if (spread)
            {
                // Rolls a sign, then a divisor from GetInt(BULLET_SIZE / 2, BULLET_SIZE * 2). A
                // divisor of 4 gives a drift of 0.25, which is one sideways pixel for every four
                // forward pixels.
                if (Main.Dice.GetInt(0, 1) == 0)
                    spreadX = (1f / Main.Dice.GetInt(BULLET_SIZE / 2, BULLET_SIZE * 2));
                else
                    spreadX = (-1f / Main.Dice.GetInt(BULLET_SIZE / 2, BULLET_SIZE * 2));
            }
            else
                spreadX = 0;
        }

        /// <summary>
        /// Loads in the static content for this class
        /// </summary>
        public static void LoadContent(ContentManager contentManager)
        {
            bulletSprite = contentManager.Load<Texture2D>("Graphics/Bullet");
        }

        /// <summary>
        /// Updates the bullet as appropriate
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Milliseconds is only the millisecond component of the elapsed TimeSpan, not its
            // total.
            float distance = gameTime.ElapsedGameTime.Milliseconds * BULLET_SPEED;
            Map map = World.GetCurrentMap();

            // Each case adds the travel to the offset on its own axis, then spends it one pixel at
            // a time. The map is probed before every pixel, so a long frame cannot carry the
            // bullet past a thin wall.
            switch (orientation)
            {
                case DIRECTION_UP:
                    offsetY -= distance;
                    // Upward travel drives offsetY negative. Each pixel moved adds one back until
                    // it is zero or more, and the leftover fraction waits for the next frame.
                    while (offsetY < 0)
                    {
                        // Probes the one-pixel row just above the hitbox across its full width.
                        // Only a result of 1 lets the bullet move; any other value kills it.
                        if (map.Collides(mapBoundingBox.Left, mapBoundingBox.Top - 1, mapBoundingBox.Right, mapBoundingBox.Top - 1, true, true) == 1)
                        {
                            mapPosition.Y--;
                            mapBoundingBox.Y--;
                            offsetY++;
                            // Drift goes to the cross axis. The two loops below turn whole pixels
                            // of it into sideways moves and keep offsetX between zero and one.
                            offsetX += spreadX;

                            while (offsetX > 1)
                            {
                                mapPosition.X++;
                                mapBoundingBox.X++;
                                offsetX--;
                            }

                            while (offsetX < 0)
                            {
                                mapPosition.X--;
                                mapBoundingBox.X--;
                                offsetX++;
                            }
                        }
                        else
                        {
                            dead = true;
                            // Leaves only the while loop, dropping the rest of this frame's
                            // travel; the switch then ends at the following break.
                            break;
                        }
                    }
                    break;

                case DIRECTION_RIGHT:
                    offsetX += distance;
                    while (offsetX > 1)
                    {
                        // Probes the column just right of the hitbox over its full height.
                        if (map.Collides(mapBoundingBox.Right + 1, mapBoundingBox.Top, mapBoundingBox.Right + 1, mapBoundingBox.Bottom, false, true) == 1)
                        {
                            mapPosition.X++;
                            mapBoundingBox.X++;
                            offsetX--;
                            // Horizontal bullets drift on the Y axis by the same spreadX value.
                            offsetY += spreadX;

                            while (offsetY > 1)
                            {
                                mapPosition.Y++;
                                mapBoundingBox.Y++;
                                offsetY--;
                            }

                            while (offsetY < 0)
                            {
                                mapPosition.Y--;
                                mapBoundingBox.Y--;
                                offsetY++;
                            }
                        }
                        else
                        {
                            dead = true;
                            break;
                        }
                    }
                    break;

                case DIRECTION_DOWN:
                    offsetY += distance;
                    while (offsetY > 1)
                    {
                        // Probes the row just below the hitbox across its full width.
                        if (map.Collides(mapBoundingBox.Left, mapBoundingBox.Bottom + 1, mapBoundingBox.Right, mapBoundingBox.Bottom + 1, true, true) == 1)
                        {
                            mapPosition.Y++;
                            mapBoundingBox.Y++;
                            offsetY--;
                            offsetX += spreadX;

                            while (offsetX > 1)
                            {
                                mapPosition.X++;
                                mapBoundingBox.X++;
                                offsetX--;
                            }

                            while (offsetX < 0)
                            {
                                mapPosition.X--;
                                mapBoundingBox.X--;
                                offsetX++;
                            }
                        }
                        else
                        {
                            dead = true;
                            break;
                        }
                    }
                    break;

                case DIRECTION_LEFT:
                    offsetX -= distance;
                    while (offsetX < 0)
                    {
                        // Probes the column just left of the hitbox over its full height.
                        if (map.Collides(mapBoundingBox.Left - 1, mapBoundingBox.Top, mapBoundingBox.Left - 1, mapBoundingBox.Bottom, false, true) == 1)
                        {
                            mapPosition.X--;
                            mapBoundingBox.X--;
                            offsetX++;
                            offsetY += spreadX;

                            while (offsetY > 1)
                            {
                                mapPosition.Y++;
                                mapBoundingBox.Y++;
                                offsetY--;
                            }

                            while (offsetY < 0)
                            {
                                mapPosition.Y--;
                                mapBoundingBox.Y--;
                                offsetY++;
                            }
                        }
                        else
                        {
                            dead = true;
                            break;
                        }
                    }
                    break;
            }

            // The sprite position is copied from the map position only here and in the
            // constructor.
            spritePosition.X = mapPosition.X;
            spritePosition.Y = mapPosition.Y;
        }

        /// <summary>
        /// Draws the bullet
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            // A bullet 328 pixels below the camera top gets (328 - 56) / 544 = 0.5. Anything less
            // than 56 pixels down would go negative and is clamped to 0.
            float layer = (mapPosition.Y - Camera.GetPosition().Y - 56) / 544f;
            if (layer < 0)
                layer = 0;
            // Subtracting the camera position turns map coordinates into screen coordinates.
            spriteBatch.Draw(agentSprite, spritePosition - Camera.GetPosition(), bulletSource, Color.White, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, layer);
        }
    }
}
