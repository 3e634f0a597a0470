/*
 * Holds the state and behaviour shared by objects on the map: a pixel position and bounding box,
 * sprite-sheet animation, and pixel-by-pixel movement that slides around wall corners. Initialize
 * must run once before any Entity is drawn, because Draw reads the static source-rectangle table
 * it builds. Move steps mapPosition and mapBoundingBox together, asking World's current Map what
 * lies just past the leading edge. Update advances the walking frame, and Draw renders
 * spritePosition relative to the Camera. spritePosition is kept apart from mapPosition, so
 * subclasses copy one into the other; Train does this after moving. The remaining virtual methods
 * are defaults for subclasses to override.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Deadweed.Gameplay
{
    class Entity
    {
        // Size of Graphics
        public const int ENTITY_WIDTH = 32;
        /// <summary>
        /// Map coordinates are scaled by ENTITY_WIDTH on both axes, in the constructor and in
        /// OutOfBounds, so ENTITY_HEIGHT only sizes the sprite frame and the camera centring.
        /// </summary>
        public const int ENTITY_HEIGHT = 64;

        // Animation Constants
        protected const int WALKING_FRAMES = 4;
        /// <summary>
        /// Milliseconds of walking per animation frame; Update carries any time left over into the
        /// next frame.
        /// </summary>
        protected const float WALKING_TIME = 100;
        /// <summary>
        /// Only WALKING_ANIMATION advances frames in Update. STANDING_ANIMATION, being 0, is also
        /// reused as the frame number to reset to.
        /// </summary>
        public const int STANDING_ANIMATION = 0;
        public const int WALKING_ANIMATION = 1;
        public const int TOTAL_DIRECTIONS = 4;
        /// <summary>
        /// Move has no case for NO_DIRECTION or for any value outside 0–3, so such a call changes
        /// nothing and returns true.
        /// </summary>
        public const int NO_DIRECTION = -1;
        /// <summary>
        /// The direction values also serve as the sprite-sheet row and as the second index into
        /// sources, so they must stay within 0–3.
        /// </summary>
        public const int DIRECTION_UP = 0;
        public const int DIRECTION_RIGHT = 1;
        public const int DIRECTION_DOWN = 2;
        public const int DIRECTION_LEFT = 3;

        // Source Rectangles for Entity Graphics
        protected static Rectangle[,] sources;

        protected Texture2D agentSprite;
        /// <summary>
        /// Pixel-space collision box on the current map. The constructor leaves it empty at the
        /// origin, so subclasses set its position and size, as Train does.
        /// </summary>
        protected Rectangle mapBoundingBox;
        /// <summary>
        /// Pixel position on the map. Move changes it one pixel at a time together with
        /// mapBoundingBox, so the offset between the two never changes.
        /// </summary>
        protected Point mapPosition;
        /// <summary>
        /// Where Draw and GetPosition place the sprite. Move does not touch it, so it lags behind
        /// mapPosition until a subclass copies it over.
        /// </summary>
        protected Vector2 spritePosition;
        /// <summary>
        /// Fractional progress within the current pixel, which Move brings back into 0..1. The
        /// value 0.5 is the centred start and the value used after a block.
        /// </summary>
        protected float offsetX;
        protected float offsetY;
        /// <summary>
        /// One of the DIRECTION_* values; it selects the sprite row and the muzzle offset.
        /// </summary>
        protected int orientation;
        /// <summary>
        /// Muzzle offsets indexed by orientation, so each array needs TOTAL_DIRECTIONS entries.
        /// </summary>
        protected int[] muzzleX;
        protected int[] muzzleY;
        protected int animation;
        /// <summary>
        /// Column index into sources, from 0 to WALKING_FRAMES - 1.
        /// </summary>
        protected int animationFrame;
        /// <summary>
        /// Milliseconds collected toward the next walking frame.
        /// </summary>
        protected float animationTime;
        protected bool dead;
        /// <summary>
        /// When set, OffScreen tests a box extended 40 pixels upward.
        /// </summary>
        protected bool tall;

        /// <summary>
        /// Takes x and y in tile units and scales both by ENTITY_WIDTH, so (2, 3) starts at pixel
        /// (64, 96). The entity starts standing, facing down, with both offsets centred.
        /// </summary>
        public Entity(int x, int y, Texture2D sprite)
        {
            agentSprite = sprite;
            mapBoundingBox = new Rectangle();
            mapPosition = new Point(x * ENTITY_WIDTH, y * ENTITY_WIDTH);
            spritePosition = new Vector2();
            offsetX = 0.5f;
            offsetY = 0.5f;
            orientation = DIRECTION_DOWN;
            animation = STANDING_ANIMATION;
            animationFrame = 0;
            animationTime = 0;
            dead = false;
            tall = false;
        }

        /// <summary>
        /// Call this function before using any Entities
        /// </summary>
        public static void Initialize()
        {
            // Calculate source rectangles
            sources = new Rectangle[WALKING_FRAMES, TOTAL_DIRECTIONS];
            // Fills one rectangle per frame and direction: the frame picks the 32-pixel column and
            // the direction picks the 64-pixel row, so frame 2 facing left (3) is (64, 192, 32,
            // 64). The outer counter starts at STANDING_ANIMATION, which is 0.
            for (int standing = STANDING_ANIMATION; standing < TOTAL_DIRECTIONS; standing++)
            {
                for (int walkingFrame = 0; walkingFrame < WALKING_FRAMES; walkingFrame++)
                {
                    sources[walkingFrame, standing] = new Rectangle(
                        walkingFrame * ENTITY_WIDTH, 
                        standing * ENTITY_HEIGHT, 
                        ENTITY_WIDTH, 
                        ENTITY_HEIGHT);
                }
            }
        }

        /// <summary>
        /// Time collects only while walking, and each whole WALKING_TIME advances one frame. A
        /// standing entity keeps whatever frame and time it last had.
        /// </summary>
        public virtual void Update(GameTime gameTime)
        {
            // Increment Animation Frame
            if (animation == WALKING_ANIMATION)
            {
                animationTime += gameTime.ElapsedGameTime.Milliseconds;
                // This is a loop so that one long update can advance several frames. For example,
                // 80 ms stored plus 130 ms elapsed makes 210, which gives two frame steps and
                // leaves 10 ms.
                while (animationTime >= WALKING_TIME)
                {
                    animationTime -= WALKING_TIME;
                    animationFrame++;
                    if (animationFrame == WALKING_FRAMES)
                    {
                        // After frame 3 the animation wraps back to frame 0.
                        animationFrame = STANDING_ANIMATION;
                    }
                }
            }
        }

        public virtual void Draw(SpriteBatch spriteBatch)
        {
            // Depth grows with how far the entity's map Y lies below the camera, divided by 544.
            // For example, Y 400 with camera Y 128 gives 272 / 544 = 0.5. Only negative values,
            // for entities above the camera, are clamped.
            float layerDepth = (mapPosition.Y - Camera.GetPosition().Y) / 544.0f;
            if (layerDepth < 0.0f)
            {
                layerDepth = 0;
            }
            // Subtracting the camera position turns map pixels into screen pixels. The source
            // rectangle comes from the Initialize table, using the current frame and orientation.
            spriteBatch.Draw(this.agentSprite, spritePosition - Camera.GetPosition(),
                sources[animationFrame, orientation], Color.White, 0, Vector2.Zero, 1.0f, SpriteEffects.None, layerDepth);
        }

        /// <summary>
        /// Moves the entity in a direction
        /// </summary>
        /// <param name="direction">directional key code: ex- Character.GoUp</param>
        /// <param name="distance">amount to move in the specified direction</param>
        public virtual Boolean Move(int direction, float distance)
        {
            // Adds distance to the offset on the chosen axis. While that offset is outside 0..1,
            // it probes a one-pixel-thick line past the box's leading edge, then steps one pixel,
            // slides sideways around a corner, or stops. Each pass moves at most one pixel, so a
            // large distance is checked pixel by pixel. It returns false only when blocked.
            Map currentMap = World.GetCurrentMap();

            switch (direction)
            {
                // Go up
                case (DIRECTION_UP):
                    offsetY -= distance;
                    // A negative offsetY means the entity has crossed into the pixel above; each
                    // pass handles one pixel of that overshoot.
                    while (offsetY < 0)
                    {
                        // Probes the row just above the box across its full width. Vertical moves
                        // pass true as the fifth argument, and horizontal moves pass false.
                        int status = currentMap.Collides(
                            mapBoundingBox.Left,
                            mapBoundingBox.Top - 1,
                            mapBoundingBox.Right,
                            mapBoundingBox.Top - 1,
                            true,
                            false);

                        switch (status)
                        {
                            // Run into a wall
                            case (Map.TILE_BLOCKED):
                                // A wall throws away the rest of the distance, recentres both
                                // offsets and stops the walk animation. The pixels already moved
                                // are kept, and the method returns false.
                                offsetX = offsetY = 0.5f;
                                animation = STANDING_ANIMATION;
                                animationFrame = STANDING_ANIMATION;
                                return false;

                            // Run into the corner of a wall to the left
                            case (Map.TILE_CLEAR_DOWN):
                                // The overshoot, -offsetY, becomes a slide to the left. If offsetX
                                // can absorb it, the slide stays inside the current pixel;
                                // otherwise the entity steps one pixel left and the rest stays in
                                // offsetY. For example, from offsetX 0.3 and offsetY -0.5 this
                                // steps left, leaving offsetY -0.2 and offsetX 1; a second pass
                                // gives offsetX 0.8 and offsetY 0.
                                if (offsetX > -offsetY)
                                {
                                    offsetX += offsetY;
                                    offsetY = 0;
                                }
                                else
                                {
                                    mapPosition.X--;
                                    mapBoundingBox.X--;
                                    offsetY += offsetX;
                                    offsetX = 1;
                                }
                                break;

                            // Run into the corner of a wall to the right
                            case (Map.TILE_CLEAR_UP):
                                // Mirror of the previous case, sliding right: the room left is 1 -
                                // offsetX, and a step to the right resets offsetX to 0.
                                if (1 - offsetX > -offsetY)
                                {
                                    offsetX -= offsetY;
                                    offsetY = 0;
                                }
                                else
                                {
                                    mapPosition.X++;
                                    mapBoundingBox.X++;
                                    offsetY += 1 - offsetX;
                                    offsetX = 0;
                                }
                                break;

                            // Free to go up
                            case (Map.TILE_CLEAR):
                                // Open path: step one pixel up and pull offsetY back by one.
                                mapPosition.Y--;
                                mapBoundingBox.Y--;
                                offsetY++;
                                break;
                        }
                    }
                    break;

                // Go right
                case (DIRECTION_RIGHT):
                    offsetX += distance;
                    // The overshoot here is offsetX - 1, and the probe is the column just right of
                    // the box across its full height. TILE_CLEAR_DOWN turns the overshoot into
                    // upward movement and TILE_CLEAR_UP into downward movement.
                    while (offsetX > 1)
                    {
                        int status = currentMap.Collides(
                            mapBoundingBox.Right + 1,
                            mapBoundingBox.Top,
                            mapBoundingBox.Right + 1,
                            mapBoundingBox.Bottom,
                            false,
                            false);

                        switch (status)
                        {
                            // Run into a wall
                            case (Map.TILE_BLOCKED):
                                offsetX = offsetY = 0.5f;
                                animation = STANDING_ANIMATION;
                                animationFrame = STANDING_ANIMATION;
                                return false;

                            // Run into the corner of a wall above
                            case (Map.TILE_CLEAR_DOWN):
                                if (offsetY > offsetX - 1)
                                {
                                    offsetY -= offsetX - 1;
                                    offsetX = 1;
                                }
                                else
                                {
                                    mapPosition.Y--;
                                    mapBoundingBox.Y--;
                                    offsetX -= offsetY;
                                    offsetY = 1;
                                }
                                break;

                            // Run into the corner of a wall below
                            case (Map.TILE_CLEAR_UP):
                                if (1 - offsetY > offsetX - 1)
                                {
                                    offsetY += offsetX - 1;
                                    offsetX = 1;
                                }
                                else
                                {
                                    mapPosition.Y++;
                                    mapBoundingBox.Y++;
                                    offsetX -= 1 - offsetY;
                                    offsetY = 0;
                                }
                                break;

                            // Free to go right
                            case (Map.TILE_CLEAR):
                                mapPosition.X++;
                                mapBoundingBox.X++;
                                offsetX--;
                                break;
                        }
                    }
                    break;

                // Go down
                case (DIRECTION_DOWN):
                    offsetY += distance;
                    // Mirrors the upward case, with overshoot offsetY - 1 and the probe row just
                    // below the box. As with moving up, TILE_CLEAR_DOWN slides left and
                    // TILE_CLEAR_UP slides right.
                    while (offsetY > 1)
                    {
                        int status = currentMap.Collides(
                            mapBoundingBox.Left,
                            mapBoundingBox.Bottom + 1,
                            mapBoundingBox.Right,
                            mapBoundingBox.Bottom + 1,
                            true,
                            false);

                        switch (status)
                        {
                            // Run into a wall
                            case (Map.TILE_BLOCKED):
                                offsetX = offsetY = 0.5f;
                                animation = STANDING_ANIMATION;
                                animationFrame = STANDING_ANIMATION;
                                return false;

                            // Run into the corner of a wall to the left
                            case (Map.TILE_CLEAR_DOWN):
                                if (offsetX > offsetY - 1)
                                {
                                    offsetX -= offsetY - 1;
                                    offsetY = 1;
                                }
                                else
                                {
                                    mapPosition.X--;
                                    mapBoundingBox.X--;
                                    offsetY -= offsetX;
                                    offsetX = 1;
                                }
                                break;

                            // Run into the corner of a wall to the right
                            case (Map.TILE_CLEAR_UP):
                                if (1 - offsetX > offsetY - 1)
                                {
                                    offsetX += offsetY - 1;
                                    offsetY = 1;
                                }
                                else
                                {
                                    mapPosition.X++;
                                    mapBoundingBox.X++;
                                    offsetY -= 1 - offsetX;
                                    offsetX = 0;
                                }
                                break;

                            // Free to go down
                            case (Map.TILE_CLEAR):
                                mapPosition.Y++;
                                mapBoundingBox.Y++;
                                offsetY--;
                                break;
                        }
                    }
                    break;

                // Go left
                case (DIRECTION_LEFT):
                    offsetX -= distance;
                    // Mirrors the rightward case, with overshoot -offsetX and the probe column
                    // just left of the box. TILE_CLEAR_DOWN slides up and TILE_CLEAR_UP slides
                    // down.
                    while (offsetX < 0)
                    {
                        int status = currentMap.Collides(
                            mapBoundingBox.Left - 1,
                            mapBoundingBox.Top,
                            mapBoundingBox.Left - 1,
                            mapBoundingBox.Bottom,
                            false,
                            false);

                        switch (status)
                        {
                            // Run into a wall
                            case (Map.TILE_BLOCKED):
                                offsetX = offsetY = 0.5f;
                                animation = STANDING_ANIMATION;
                                animationFrame = STANDING_ANIMATION;
                                return false;

                            // Run into the corner of a wall above
                            case (Map.TILE_CLEAR_DOWN):
                                if (offsetY > -offsetX)
                                {
                                    offsetY += offsetX;
                                    offsetX = 0;
                                }
                                else
                                {
                                    mapPosition.Y--;
                                    mapBoundingBox.Y--;
                                    offsetX += offsetY;
                                    offsetY = 1;
                                }
                                break;

                            // Run into the corner of a wall below
                            case (Map.TILE_CLEAR_UP):
                                if (1 - offsetY > -offsetX)
                                {
                                    offsetY -= offsetX;
                                    offsetX = 0;
                                }
                                else
                                {
                                    mapPosition.Y++;
                                    mapBoundingBox.Y++;
                                    offsetX += 1 - offsetY;
                                    offsetY = 0;
                                }
                                break;

                            // Free to go left
                            case (Map.TILE_CLEAR):
                                mapPosition.X--;
                                mapBoundingBox.X--;
                                offsetX++;
                                break;
                        }
                    }
                    break;
            }
            // Reached once the offset is back in range, including when no whole pixel was crossed.
            return true;
        }

        public virtual void CenterCamera()
        {
            // Centres the camera on the sprite, that is, spritePosition plus half the frame size,
            // (16, 32).
            Camera.SetCamera(GetPosition() + new Vector2(ENTITY_WIDTH / 2, ENTITY_HEIGHT / 2));
        }

        public Vector2 GetPosition()
        {
            return spritePosition;
        }

        public int GetOrientation()
        {
            return orientation;
        }

        public int GetMuzzleX()
        {
            // Muzzle point in map pixels: mapPosition plus the offset for the current orientation.
            return mapPosition.X + muzzleX[orientation];
        }

        public int GetMuzzleY()
        {
            return mapPosition.Y + muzzleY[orientation];
        }

        /// <summary>
        /// Reports whether the Entity is located at the specified point on the map
        /// </summary>
        /// <param name="x">x map coodinate</param>
        /// <param name="y">y map coordinate</param>
        /// <returns>True if the point is inside the entity bounding box</returns>
        public Boolean Collides(int x, int y)
        {
            // Bounds are inclusive on all sides. XNA's Right is X + Width, so with X 10 and Width
            // 32 both x 10 and x 42 count as inside; Bottom works the same way.
            if (x < mapBoundingBox.Left) return false;
            if (x > mapBoundingBox.Right) return false;
            if (y > mapBoundingBox.Bottom) return false;
            if (y < mapBoundingBox.Top) return false;
            return true;
        }

        /// <summary>
        /// Reports whether the Entity has collided with the specified Entity
        /// </summary>
        /// <param name="entity">Specified Entity</param>
        /// <returns>True if the entities have collided</returns>
        public Boolean Collides(Entity entity)
        {
            // Rectangle.Intersects needs an overlapping area, so boxes that only share an edge are
            // not reported.
            return this.mapBoundingBox.Intersects(entity.GetBoundingBox());
        }

        public virtual Boolean OutOfBounds()
        {
            // Map size is in tiles and is scaled by ENTITY_WIDTH on both axes. A map 20 tiles wide
            // gives 640, and a box whose Right reaches 640 already counts as out.
            if (mapBoundingBox.Top < 0) return true;
            if (mapBoundingBox.Bottom >= World.GetCurrentMap().GetHeight() * ENTITY_WIDTH) return true;
            if (mapBoundingBox.Left < 0) return true;
            if (mapBoundingBox.Right >= World.GetCurrentMap().GetWidth() * ENTITY_WIDTH) return true;
            return false;
        }

        public Boolean OffScreen()
        {
            // HACK - Expanding tall objects
            if (tall)
            {
                // Grows the box 40 pixels upward for the camera test only. The restore below must
                // follow so that collision and bounds checks keep using the real box.
                mapBoundingBox.Y -= 40;
                mapBoundingBox.Height += 40;
            }
            Boolean offScreen = Camera.OffScreen(mapBoundingBox);
            if (tall)
            {
                mapBoundingBox.Y += 40;
                mapBoundingBox.Height -= 40;
            }
            return offScreen;
        }

        public Boolean Dead()
        {
            return dead;
        }

        public Rectangle GetBoundingBox()
        {
            return mapBoundingBox;
        }

        /// <summary>
        /// Default hooks for subclasses: the base versions do nothing, and the Boolean ones return
        /// false.
        /// </summary>
        public virtual Boolean Hurt(int direction, int damage)
        {
            return false;
        }

        public virtual void ChillOut()
        {
            
        }

        public virtual void RandomLocation()
        {

        }

        public virtual Boolean Activate(int x, int y)
        {
            return false;
        }

        public virtual Boolean CheckActivate(Entity entity)
        {
            return false;
        }

        /// <summary>
        /// Base damage is 1; Train overrides it with 3.
        /// </summary>
        public virtual int GetDamage()
        {
            return 1;
        }

        public virtual void BePeaceful()
        {

        }

        public virtual void Aggravate()
        {

        }
    }
}
