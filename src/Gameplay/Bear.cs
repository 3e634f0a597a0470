/*
 * A map enemy that wanders at random, chases the farmer, and is pushed back and flashes when hit.
 * Initialize builds the frame grid and LoadContent loads the shared texture; the constructor hands
 * bearSprite to Entity, so LoadContent has to run before bears are created for them to carry a
 * texture. Each Update advances the blink, moves by knockback, pursuit or wander in that priority,
 * rebuilds the box and sprite from mapPosition, clamps to the map edges, then may start a chase.
 * Hurt, ChillOut and BePeaceful switch the chase from outside, and RandomLocation places a bear on
 * a free spot out of view.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Deadweed.Gameplay
{
    class Bear : Entity
    {
        /// <summary>
        /// Collision box relative to mapPosition: offset (2,2), size 61×61, so Left=2, Top=2,
        /// Right=63, Bottom=63. The constructor, Update, the clamps and RandomLocation all rebuild
        /// mapBoundingBox from it.
        /// </summary>
        static Rectangle bearMapBox = new Rectangle(2, 2, 61, 61);
        static Texture2D bearSprite;
        /// <summary>
        /// Indexed [frame, row]: the first index steps across the texture in 64-pixel columns and
        /// the second steps down in rows, and Draw reads it as [animationFrame, orientation].
        /// </summary>
        protected static Rectangle[,] bearSources;
        /// <summary>
        /// Multiplied by elapsed milliseconds to give the distance passed to Move each frame.
        /// </summary>
        const float BEAR_WALKING_SPEED = 0.16260162f;

        int health;
        /// <summary>
        /// Set by Hurt; while it is not NO_DIRECTION it overrides pursuit and wandering. At 2.0 per
        /// ms for 15 ms a hit pushes roughly 30 units, more when the last frame overshoots, since
        /// the timer is checked only after moving: a 16 ms frame moves 32 and then ends the
        /// knockback.
        /// </summary>
        int knockbackDirection;
        float knockbackTime;
        const float KNOCKBACK_SPEED = 2.0f;
        const float KNOCKBACK_LENGTH = 15.0f;

        float blinkTime;
        const float BLINK_LENGTH = 40.0f;
        const int BLINK_COUNT = 6;
        /// <summary>
        /// -1 means not blinking. Hurt sets 0, and every 40 ms it steps up; after passing 6 it
        /// returns to -1, so a blink runs through seven 40 ms phases (about 280 ms), with the even
        /// phases drawn red.
        /// </summary>
        int blink = -1;

        bool pursuit = false;
        /// <summary>
        /// Set to 1200 by ChillOut and counted down only on frames with neither knockback nor
        /// pursuit; a new chase can start from Update only once it reaches 0.
        /// </summary>
        float pursuitCooldown = 0;
        const float PURSUIT_COOLDOWN = 1200.0f;
        const int MINIMUM_BEAR_WANDER = 2000;
        const int MAXIMUM_BEAR_WANDER = 4000;
        int wanderDirection = NO_DIRECTION;
        /// <summary>
        /// Milliseconds left before the next wander decision; wanderDirection NO_DIRECTION means
        /// standing still.
        /// </summary>
        float wanderTime;
        /// <summary>
        /// Number of Gore particles spawned when the bear dies.
        /// </summary>
        public const int GORE_COUNT = 14;

        public Bear(int x, int y, int direction)
            : base(x, y, bearSprite)
        {
            // The box starts from bearMapBox offsets, e.g. mapPosition (100,50) gives a box at
            // (102,52) of 61×61.
            mapBoundingBox.X = mapPosition.X + bearMapBox.Left;
            mapBoundingBox.Y = mapPosition.Y + bearMapBox.Top;
            mapBoundingBox.Width = bearMapBox.Width;
            mapBoundingBox.Height = bearMapBox.Height;

            spritePosition.X = mapPosition.X;
            spritePosition.Y = mapPosition.Y;

            orientation = direction;

            // Three points of health: with damage 1 per hit, the third hit kills.
            health = 3;
            knockbackDirection = NO_DIRECTION;
            knockbackTime = 0;

            blink = -1;

            pursuit = false;
            pursuitCooldown = 0;

            wanderDirection = NO_DIRECTION;
            // A random first interval, so bears created on the same frame do not all make their
            // next wander choice together.
            wanderTime = Deadweed.Main.Dice.GetInt(MINIMUM_BEAR_WANDER, MAXIMUM_BEAR_WANDER);
        }

        public static void Initialize()
        {
            // Frame (i, j) covers pixels (i·64, j·64) to 64×64, e.g. [2,1] is (128,64,64,64).
            bearSources = new Rectangle[4, 4];
            for (int j = 0; j < 4; j++)
            {
                for (int i = 0; i < 4; i++)
                    bearSources[i, j] = new Rectangle(i * 64, j * 64, 64, 64);
            }
        }

        public static void LoadContent(ContentManager contentManager)
        {
            bearSprite = contentManager.Load<Texture2D>("Graphics/Bear");
        }

        /// <summary>
        /// Order matters here: movement comes first, then the bounding box is rebuilt from mapPosition, then
        /// it is clamped to the map, and only then is pursuit tested against the corrected box.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (blink > -1)
            {
                // Only advances while a blink is running.
                blinkTime -= gameTime.ElapsedGameTime.Milliseconds;
                if (blinkTime <= 0)
                {
                    blinkTime = BLINK_LENGTH;
                    blink++;
                    if (blink > BLINK_COUNT)
                        blink = -1;
                }
            }

            // Knockback has priority, so during it the chase is not steered and the cooldown does
            // not drain.
            if (knockbackDirection != NO_DIRECTION)
            {
                Move(knockbackDirection, gameTime.ElapsedGameTime.Milliseconds * KNOCKBACK_SPEED);
                knockbackTime -= gameTime.ElapsedGameTime.Milliseconds;
                if (knockbackTime <= 0)
                    knockbackDirection = NO_DIRECTION;
            }
            else if (pursuit)
            {
                // The bear keeps heading along one axis until the farmer is no longer ahead on
                // that axis or the map edge is reached, then turns onto the other axis toward the
                // farmer. Example: heading right with mapPosition.X = 100, once the farmer's X
                // drops below 133 it turns down if the farmer's Y exceeds mapPosition.Y + 49,
                // otherwise up.
                switch (orientation)
                {
                    case DIRECTION_UP:
                        if (World.GetFarmerY() > mapPosition.Y + 49 || mapBoundingBox.Top <= 0)
                        {
                            if (World.GetFarmerX() > mapPosition.X)
                                orientation = DIRECTION_RIGHT;
                            else
                                orientation = DIRECTION_LEFT;
                        }
                        break;
                    case DIRECTION_RIGHT:
                        // Right + 1 reaching the map width in pixels means one more pixel would
                        // leave the map; with 20 columns that is Right = 639.
                        if (World.GetFarmerX() < mapPosition.X + 33 || mapBoundingBox.Right + 1 >= World.GetCurrentMap().GetWidth() * 32)
                        {
                            if (World.GetFarmerY() > mapPosition.Y + 49)
                                orientation = DIRECTION_DOWN;
                            else
                                orientation = DIRECTION_UP;
                        }
                        break;
                    case DIRECTION_DOWN:
                        if (World.GetFarmerY() < mapPosition.Y + 49 || mapBoundingBox.Bottom + 1 >= World.GetCurrentMap().GetHeight() * 32)
                        {
                            if (World.GetFarmerX() > mapPosition.X)
                                orientation = DIRECTION_RIGHT;
                            else
                                orientation = DIRECTION_LEFT;
                        }
                        break;
                    case DIRECTION_LEFT:
                        if (World.GetFarmerX() > mapPosition.X + 33 || mapBoundingBox.Left <= 0)
                        {
                            if (World.GetFarmerY() > mapPosition.Y + 49)
                                orientation = DIRECTION_DOWN;
                            else
                                orientation = DIRECTION_UP;
                        }
                        break;
                }
                // A false return from Move ends the chase through ChillOut; a true one starts the
                // walk cycle at frame 1 if the bear was idle.
                if (Move(orientation, gameTime.ElapsedGameTime.Milliseconds * BEAR_WALKING_SPEED))
                {
                    if (animation == 0)
                    {
                        animation = 1;
                        animationFrame = 1;
                        animationTime = 0;
                    }
                }
                else
                    ChillOut();

                // Leaving the view also ends the chase.
                if (OffScreen())
                    ChillOut();
            }
            else
            {
                if (pursuitCooldown > 0)
                    pursuitCooldown -= gameTime.ElapsedGameTime.Milliseconds;

                wanderTime -= gameTime.ElapsedGameTime.Milliseconds;
                if (wanderTime <= 0)
                {
                    wanderTime = Deadweed.Main.Dice.GetInt(MINIMUM_BEAR_WANDER, MAXIMUM_BEAR_WANDER);
                    // Coin flip: either walk in a random direction until the next decision, or
                    // stand still and drop to the idle frame.
                    if (Deadweed.Main.Dice.GetInt(0,1) == 0)
                        orientation = wanderDirection = Deadweed.Main.Dice.GetInt(0, 3);
                    else
                    {
                        wanderDirection = NO_DIRECTION;
                        if (animation == 1)
                        {
                            animation = 0;
                            animationFrame = 0;
                            offsetX = offsetY = 0.5f;
                        }
                    }
                }

                if (wanderDirection != NO_DIRECTION)
                {
                    // Reassigned every frame so the facing follows wanderDirection again after
                    // pursuit or knockback changed orientation. A blocked Move here does not stop
                    // wandering; the bear keeps trying until the next decision or an edge clamp.
                    orientation = wanderDirection;
                    if (Move(wanderDirection, gameTime.ElapsedGameTime.Milliseconds * BEAR_WALKING_SPEED))
                    {
                        if (animation == 0)
                        {
                            animation = 1;
                            animationFrame = 1;
                            animationTime = 0;
                        }
                    }
                }
            }

            // The box and sprite follow mapPosition, so they must be rebuilt after every change to it before
            // any edge test reads them.
            mapBoundingBox.X = mapPosition.X + bearMapBox.Left;
            mapBoundingBox.Y = mapPosition.Y + bearMapBox.Top;
            spritePosition.X = mapPosition.X;
            spritePosition.Y = mapPosition.Y;

            //Collision detection is done outside of IsBlocked so we can reset
            //wanderDirection when colliding with an obstacle.
            if (mapBoundingBox.Top < 0)
            {
                // With bearMapBox.Top = 2, this gives mapPosition.Y = -2, so the box top lands exactly on 0.
                mapPosition.Y = -bearMapBox.Top;
                animation = 0;
                animationFrame = 0;
                offsetX = offsetY = 0.5f;
                wanderDirection = NO_DIRECTION;
                mapBoundingBox.X = mapPosition.X + bearMapBox.Left;
                mapBoundingBox.Y = mapPosition.Y + bearMapBox.Top;
                spritePosition.X = mapPosition.X;
                spritePosition.Y = mapPosition.Y;
            }
            else if (mapBoundingBox.Bottom >= World.GetCurrentMap().GetHeight() * 32)
            {
                // bearMapBox.Bottom is 63, so mapPosition.Y = H·32 - 64 and the box bottom becomes H·32 - 1,
                // the last row inside the map.
                mapPosition.Y = World.GetCurrentMap().GetHeight() * 32 - bearMapBox.Bottom - 1;
                animation = 0;
                animationFrame = 0;
                offsetX = offsetY = 0.5f;
                wanderDirection = NO_DIRECTION;
                mapBoundingBox.X = mapPosition.X + bearMapBox.Left;
                mapBoundingBox.Y = mapPosition.Y + bearMapBox.Top;
                spritePosition.X = mapPosition.X;
                spritePosition.Y = mapPosition.Y;
            }
            else if (mapBoundingBox.Left < 0)
            {
                // Mirror of the top clamp: mapPosition.X = -2 puts the box's left edge on 0.
                mapPosition.X = -bearMapBox.Left;
                animation = 0;
                animationFrame = 0;
                offsetX = offsetY = 0.5f;
                wanderDirection = NO_DIRECTION;
                mapBoundingBox.X = mapPosition.X + bearMapBox.Left;
                mapBoundingBox.Y = mapPosition.Y + bearMapBox.Top;
                spritePosition.X = mapPosition.X;
                spritePosition.Y = mapPosition.Y;
            }
            else if (mapBoundingBox.Right >= World.GetCurrentMap().GetWidth() * 32)
            {
                // Mirror of the bottom clamp: with 25 columns, mapPosition.X = 800 - 64 = 736 and
                // Right becomes 799. Because the clamps form an else-if chain, only one edge is
                // corrected per Update.
                mapPosition.X = World.GetCurrentMap().GetWidth() * 32 - bearMapBox.Right - 1;
                animation = 0;
                animationFrame = 0;
                offsetX = offsetY = 0.5f;
                wanderDirection = NO_DIRECTION;
                mapBoundingBox.X = mapPosition.X + bearMapBox.Left;
                mapBoundingBox.Y = mapPosition.Y + bearMapBox.Top;
                spritePosition.X = mapPosition.X;
                spritePosition.Y = mapPosition.Y;
            }

            // Pursuit starts when the farmer lies within the box's column or row, or within 100
            // units of the point (mapPosition.X+33, mapPosition.Y+33) on both axes. It only starts while the bear is
            // on screen and the cooldown has expired.
            if (!pursuit && !OffScreen() && pursuitCooldown <= 0)
            {
                // Example: box Left 102 to Right 163 and the farmer at X 150 starts a chase
                // whatever the vertical distance; the third test also catches a farmer at
                // (200,120) when mapPosition is (100,50), since |133-200| and |83-120| are both
                // under 100.
                if ((World.GetFarmerX() >= mapBoundingBox.Left && World.GetFarmerX() <= mapBoundingBox.Right) ||
                    (World.GetFarmerY() >= mapBoundingBox.Top && World.GetFarmerY() <= mapBoundingBox.Bottom) ||
                    (Math.Abs((mapPosition.X + 33) - World.GetFarmerX()) < 100 && Math.Abs((mapPosition.Y + 33) - World.GetFarmerY()) < 100))
                {
                    pursuit = true;
                    // When the farmer is exactly level (Y == mapPosition.Y + 49), the horizontal branch is
                    // forced, because a vertical choice would have no direction to move in.
                    if (Deadweed.Main.Dice.GetInt(0, 1) == 0 || World.GetFarmerY() == mapPosition.Y + 49)
                    {
                        if (World.GetFarmerX() > mapPosition.X + 33)
                            orientation = DIRECTION_RIGHT;
                        else
                            orientation = DIRECTION_LEFT;
                    }
                    else
                    {
                        if (World.GetFarmerY() > mapPosition.Y + 49)
                            orientation = DIRECTION_DOWN;
                        else
                            orientation = DIRECTION_UP;
                    }
                }
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Layer depth grows with the distance below the camera's top, e.g. mapPosition.Y 400
            // with camera Y 128 gives 272/544 = 0.5; positions above the camera clamp to 0.
            float depth = (mapPosition.Y - Camera.GetPosition().Y) / 544.0f;
            if (depth < 0)
                depth = 0;

            if (blink > -1)
            {
                // Even blink phases draw with a red tint and odd phases with none, which makes the
                // sprite flash.
                if (blink % 2 == 0)
                    spriteBatch.Draw(agentSprite, spritePosition - Camera.GetPosition(), bearSources[animationFrame, orientation], Color.Red, 0, Vector2.Zero, 1, SpriteEffects.None, depth);
                else
                    spriteBatch.Draw(agentSprite, spritePosition - Camera.GetPosition(), bearSources[animationFrame, orientation], Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, depth);
            }
            else
                spriteBatch.Draw(agentSprite, spritePosition - Camera.GetPosition(), bearSources[animationFrame, orientation], Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, depth);
        }

        /// <summary>
        /// Returns false only for a bear already dead. Every hit adds 3 infamy and a killing hit
        /// adds 3 more, then lowers the world's bear count, spawns the gore and a
        /// Pickup.ASS_PICKUP_TYPE item at offset (33,33), and marks the bear dead.
        /// </summary>
        public override bool Hurt(int direction, int damage)
        {
            if (dead)
                return false;

            health -= damage;
            World.GetDashboard().AddInfamy(3);
            if (health <= 0)
            {
                World.GetDashboard().AddInfamy(3);
                World.DecrementBear();
                for (int i = 0; i < GORE_COUNT; i++)
                    World.AddParticle(new Gore(mapPosition.X + 33, mapPosition.Y + 33));
                World.AddEnemy(new Pickup(mapPosition.X + 33, mapPosition.Y + 33, Pickup.ASS_PICKUP_TYPE));
                dead = true;
            }
            else
            {
                // The knockback follows the direction passed in, and the blink restarts from phase
                // 0 even if one was already running.
                knockbackDirection = direction;
                knockbackTime = KNOCKBACK_LENGTH;
                blinkTime = BLINK_LENGTH;
                blink = 0;
                animation = 0;

                // A hit starts a chase without the cooldown or on-screen checks used in Update;
                // the horizontal choice here compares the farmer's X with mapPosition.X itself.
                if (!pursuit)
                {
                    pursuit = true;
                    if (Deadweed.Main.Dice.GetInt(0, 1) == 0 || World.GetFarmerY() == mapPosition.Y + 49)
                    {
                        if (World.GetFarmerX() > mapPosition.X)
                            orientation = DIRECTION_RIGHT;
                        else
                            orientation = DIRECTION_LEFT;
                    }
                    else
                    {
                        if (World.GetFarmerY() > mapPosition.Y + 49)
                            orientation = DIRECTION_DOWN;
                        else
                            orientation = DIRECTION_UP;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Ends the chase and starts the 1200 ms cooldown. A bear that is mid-wander keeps its walk
        /// animation; otherwise it drops to the idle frame.
        /// </summary>
        public override void ChillOut()
        {
            pursuit = false;
            pursuitCooldown = PURSUIT_COOLDOWN;

            if (wanderDirection == NO_DIRECTION)
            {
                animation = 0;
                animationFrame = 0;
                offsetX = offsetY = 0.5f;
            }
        }

        /// <summary>
        /// Draws positions from 1 to (columns-4)·32 and (rows-4)·32 and repeats until the bear is
        /// out of view and none of the four tiles at the box's top-left corner is blocked. Tiles
        /// come from pixel &gt;&gt; 5, i.e. /32: a box at Left 70, Top 40 checks tiles (2,1),
        /// (3,1), (2,2) and (3,2).
        /// </summary>
        public override void RandomLocation()
        {
            bool blocked;
            do
            {
                blocked = false;
                mapPosition.X = Deadweed.Main.Dice.GetInt(1, (World.GetCurrentMap().GetWidth() - 4) * 32);
                mapPosition.Y = Deadweed.Main.Dice.GetInt(1, (World.GetCurrentMap().GetHeight() - 4) * 32);
                mapBoundingBox.X = mapPosition.X + bearMapBox.Left;
                mapBoundingBox.Y = mapPosition.Y + bearMapBox.Top;
                spritePosition.X = mapPosition.X;
                spritePosition.Y = mapPosition.Y;
                int x = mapBoundingBox.Left >> 5;
                int y = mapBoundingBox.Top >> 5;
                if (World.GetCurrentMap().IsBlocked(x, y) ||
                    World.GetCurrentMap().IsBlocked(x + 1, y) ||
                    World.GetCurrentMap().IsBlocked(x, y + 1) ||
                    World.GetCurrentMap().IsBlocked(x + 1, y + 1))
                    blocked = true;
            } while (!OffScreen() || blocked);
        }

        /// <summary>
        /// Clears the chase without setting a cooldown or resetting the pose, so with the cooldown
        /// at 0 the next Update may start a new chase at once.
        /// </summary>
        public override void BePeaceful()
        {
            pursuit = false;
        }
    }
}
