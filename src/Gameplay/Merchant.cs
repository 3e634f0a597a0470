/*
 * Implements a merchant entity that can be activated to open a shop window, and that, when its
 * panic flag is set, alternates between walking, pausing to turn toward the farmer and firing
 * hostile bullets. The constructor and RandomLocation derive the collision box and sprite position
 * from mapPosition. Update handles blinking first, then knockback, which ends the frame early, and
 * only then the panic behaviour. Hurt and RandomLocation share one map tile: RandomLocation blocks
 * it when placing the merchant, and Hurt frees it through UnblockTile when the merchant dies.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Deadweed.Main;

namespace Deadweed.Gameplay
{
    class Merchant : Entity
    {
        /// <summary>
        /// Pixels moved per elapsed millisecond: 32 / 96 is about 0.333, so a 16 ms frame moves the
        /// merchant about 5.3 pixels.
        /// </summary>
        const float MERCHANT_WALKING_SPEED = 32.0f / 96;

        /// <summary>
        /// Millisecond ranges for Dice.GetInt, rolled each time a shot is fired: fightTime is the
        /// time until the next shot and pauseTime is how long the merchant stands before turning.
        /// </summary>
        const int MIN_FIGHT_TIME = 200;
        const int MAX_FIGHT_TIME = 3000;
        const int MIN_PAUSE_TIME = 500;
        const int MAX_PAUSE_TIME = 1200;
        /// <summary>
        /// KNOCKBACK_SPEED is pixels per millisecond while knocked back; BLINK_LENGTH is the
        /// milliseconds each blink step lasts, and BLINK_COUNT is the last step before blinking
        /// stops.
        /// </summary>
        const float KNOCKBACK_SPEED = 2.0f;
        const float KNOCKBACK_LENGTH = 15f;
        const float BLINK_LENGTH = 40f;
        const int BLINK_COUNT = 6;

        /// <summary>
        /// Four-entry offset tables handed to the base class as muzzleX and muzzleY; GetMuzzleX and
        /// GetMuzzleY are read from them when a bullet is spawned.
        /// </summary>
        static int[] farmerMuzzleX = { 16, 33, 16, -1 };
        static int[] farmerMuzzleY = { 31, 48, 65, 48 };
        /// <summary>
        /// Collision box relative to mapPosition: it starts 32 pixels below mapPosition and is 31
        /// by 31 pixels.
        /// </summary>
        static Rectangle merchantMapBox = new Rectangle(0, 32, 31, 31);

        /// <summary>
        /// Must be loaded through LoadContent before the first Merchant is built, because the
        /// constructor passes it to the base class.
        /// </summary>
        static Texture2D merchantSprite;

        /// <summary>
        /// Gates the whole walking and shooting branch of Update; the constructor sets it to false.
        /// </summary>
        bool panic;
        float fightTime;
        float pauseTime;

        /// <summary>
        /// NO_DIRECTION in knockbackDirection means no knockback is running; in blink it means no
        /// blinking, and any higher value is the current blink step.
        /// </summary>
        int knockbackDirection;
        float knockbackTime;
        float blinkTime;
        int blink;

        /// <summary>
        /// The bounding box and sprite position must be synced from mapPosition here. Later moves only resync
        /// them in the panic branch of Update.
        /// </summary>
        public Merchant(int x, int y, int direction)
            : base(x, y, merchantSprite)
        {
            this.mapBoundingBox.X = this.mapPosition.X + merchantMapBox.Left;
            this.mapBoundingBox.Y = this.mapPosition.Y + merchantMapBox.Top;
            this.mapBoundingBox.Width = merchantMapBox.Width;
            this.mapBoundingBox.Height = merchantMapBox.Height;

            this.spritePosition.X = this.mapPosition.X;
            this.spritePosition.Y = this.mapPosition.Y;

            this.orientation = direction;

            // Assigns the shared static arrays by reference, so every merchant reads the same
            // offset tables.
            this.muzzleX = farmerMuzzleX;
            this.muzzleY = farmerMuzzleY;

            this.panic = false;
            this.knockbackDirection = NO_DIRECTION;
            this.knockbackTime = 0;
            this.blink = NO_DIRECTION;

            this.tall = true;
        }

        public static void LoadContent(ContentManager contentManager)
        {
            merchantSprite = contentManager.Load<Texture2D>("Graphics/Merchant");
        }

        public override void Update(GameTime gameTime)
        {
            if (this.blink > NO_DIRECTION)
            {
                // Every BLINK_LENGTH (40) ms the step rises by one, and after step 6 it goes back
                // to NO_DIRECTION. Draw tints even steps red, so the sprite flashes.
                this.blinkTime -= gameTime.ElapsedGameTime.Milliseconds;

                if (this.blinkTime <= 0)
                {
                    this.blinkTime = BLINK_LENGTH;
                    ++this.blink;

                    if (this.blink > BLINK_COUNT)
                        this.blink = NO_DIRECTION;
                }
            }

            if (this.knockbackDirection != NO_DIRECTION)
            {
                // Knockback moves the merchant 2 pixels per elapsed millisecond and then returns,
                // so the panic logic and the box resync below are skipped for that frame.
                Move(this.knockbackDirection, gameTime.ElapsedGameTime.Milliseconds * KNOCKBACK_SPEED);
                this.knockbackTime = this.knockbackTime - gameTime.ElapsedGameTime.Milliseconds;

                if (this.knockbackTime <= 0)
                    this.knockbackDirection = NO_DIRECTION;

                return;
            }

            if (this.panic)
            {
                // The shot timer only runs once the pause is over, so a merchant never fires while
                // standing still.
                if (this.pauseTime <= 0)
                    this.fightTime -= gameTime.ElapsedGameTime.Milliseconds;

                // Fires only when the collision box lies fully inside the map. On a map 20 tiles
                // wide the limit is 640 pixels, so Right must be at most 639.
                if (this.fightTime <= 0 && 
                    this.mapBoundingBox.Left >= 0 && 
                    this.mapBoundingBox.Right < World.GetCurrentMap().GetWidth() * 32 &&
                    this.mapBoundingBox.Top >= 0 &&
                    this.mapBoundingBox.Bottom < World.GetCurrentMap().GetHeight() * 32)
                {
                    // Rolling a new pause here means the merchant stands still after every shot
                    // until pauseTime runs out.
                    this.fightTime = Dice.GetInt(MIN_FIGHT_TIME, MAX_FIGHT_TIME);
                    this.pauseTime = Dice.GetInt(MIN_PAUSE_TIME, MAX_PAUSE_TIME);

                    Sound.PlaySound(Sound.PISTOL_SOUND);

                    Bullet bullet;
                    int direction = 2;

                    // Turns the orientation into the bullet direction two steps further round: 0
                    // gives 2, 1 gives 3, 2 gives 0 and 3 gives 1. Any other value keeps the
                    // default of 2.
                    switch (orientation)
                    {
                        case 0:
                            direction = 2;
                            break;
                        case 1:
                            direction = 3;
                            break;
                        case 2:
                            direction = 0;
                            break;
                        case 3:
                            direction = 1;
                            break;
                    }

                    bullet = new Bullet(GetMuzzleX(), GetMuzzleY(), direction, false);

                    Gameplay.World.AddHostileBullet(bullet);
                }

                if (this.pauseTime > 0)
                {
                    this.pauseTime = this.pauseTime - gameTime.ElapsedGameTime.Milliseconds;

                    if (this.pauseTime <= 0)
                    {
                        // When the pause ends, the merchant turns left or right toward the
                        // farmer's X if the die roll is 0, or if the farmer's Y equals
                        // mapPosition.Y + 49. Otherwise it turns up or down toward the farmer's Y.
                        if (Dice.GetInt(0, 1) == 0 || World.GetFarmerY() == this.mapPosition.Y + 49)
                        {
                            if (World.GetFarmerX() > this.mapPosition.X + 33)
                                this.orientation = DIRECTION_RIGHT;
                            else
                                this.orientation = DIRECTION_LEFT;
                        }
                        else
                        {
                            if (World.GetFarmerY() > this.mapPosition.Y + 49)
                                this.orientation = DIRECTION_DOWN;
                            else
                                this.orientation = DIRECTION_UP;
                        }
                    }
                }
                else
                {
                    // Switches to the walking animation, starting at frame 1, only when Move
                    // returns true and the merchant was standing. An ongoing walk is left alone.
                    if (Move(this.orientation, gameTime.ElapsedGameTime.Milliseconds * MERCHANT_WALKING_SPEED) &&
                        this.animation == STANDING_ANIMATION)
                    {
                        this.animation = WALKING_ANIMATION;
                        this.animationFrame = 1;
                        this.animationTime = 0;
                    }
                }

                // Move changes only mapPosition, so the box and sprite position must be rebuilt
                // here, or collision and drawing would lag behind.
                this.mapBoundingBox.X = this.mapPosition.X + merchantMapBox.Left;
                this.mapBoundingBox.Y = this.mapPosition.Y + merchantMapBox.Top;

                this.spritePosition.X = this.mapPosition.X;
                this.spritePosition.Y = this.mapPosition.Y;

                // The merchant is marked dead once it is off screen or its box lies wholly outside
                // the map. For example, a Right of -1 means it has left past the left edge.
                if (OffScreen() ||
                    this.mapBoundingBox.Right < 0 ||
                    this.mapBoundingBox.Left >= World.GetCurrentMap().GetWidth() * 32 ||
                    this.mapBoundingBox.Bottom < 0 ||
                    this.mapBoundingBox.Top >= World.GetCurrentMap().GetHeight() * 32)
                {
                    this.dead = true;
                }
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Draw depth grows with the distance below the camera's top, at 544 pixels per unit of
            // depth. Positions above the camera are clamped to 0, and no upper clamp is applied.
            float depth = (this.mapPosition.Y - Camera.GetPosition().Y) / 544f;

            if (depth < 0f)
                depth = 0f;

            if (this.blink > NO_DIRECTION)
            {
                // Even blink steps draw red and odd steps draw white, giving an alternating flash
                // that lasts until Update resets blink.
                if (blink % 2 == 0)
                    spriteBatch.Draw(this.agentSprite, this.spritePosition - Camera.GetPosition(), sources[0, 0], Color.Red, 0f, Vector2.Zero, 1f, SpriteEffects.None, depth);
                else
                    spriteBatch.Draw(this.agentSprite, this.spritePosition - Camera.GetPosition(), sources[0, 0], Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, depth);
            }
            else
                spriteBatch.Draw(this.agentSprite, this.spritePosition - Camera.GetPosition(), sources[0, 0], Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, depth);
        }

        public override bool Activate(int x, int y)
        {
            // Returns true only when the point hits the merchant, and then adds a Weedman shop
            // window to the world.
            if (Collides(x, y))
            {
                World.AddShopWindow(new Menu.Weedman());
                return true;
            }

            return false;
        }

        public override bool Hurt(int direction, int damage)
        {
            // The early return keeps a dead merchant from granting infamy, gore and a pickup a
            // second time.
            if (this.dead)
                return false;

            World.GetDashboard().AddInfamy(50);

            for (int i = 0; i < 14; ++i)
                World.AddParticle(new Gore(this.mapPosition.X + 17, this.mapPosition.Y + 49));

            // Drops a dollar pickup at the same point the gore comes from, registered through
            // AddEnemy.
            World.AddEnemy(new Pickup(this.mapPosition.X + 16, this.mapPosition.Y + 49, Pickup.DOLLAR_PICKUP_TYPE));

            this.dead = true;
            // Frees the tile RandomLocation blocked. Both use the tile one row below mapPosition, so the two
            // must stay in step.
            UnblockTile();

            return true; // Can hurt.
        }

        public override void RandomLocation()
        {
            bool overlap;

            do
            {
                overlap = false;
                // Picks a tile with X between 1 and width - 8 and Y between 4 and height - 4, then
                // multiplies by 32 to get pixels. For example, tile (5, 7) becomes mapPosition
                // (160, 224), and tile (5, 8) is checked for blocking.
                this.mapPosition.X = Dice.GetInt(1, World.GetCurrentMap().GetWidth() - 8);
                this.mapPosition.Y = Dice.GetInt(4, World.GetCurrentMap().GetHeight() - 4);
                this.mapPosition.X *= 32;
                this.mapPosition.Y *= 32;

                this.mapBoundingBox.X = this.mapPosition.X + merchantMapBox.Left;
                this.mapBoundingBox.Y = this.mapPosition.Y + merchantMapBox.Top;

                // The sprite position is synced inside the loop because OffScreen in the loop
                // condition tests the freshly chosen spot.
                this.spritePosition.X = this.mapPosition.X;
                this.spritePosition.Y = this.mapPosition.Y;

                // Shifting by 5 divides by 32, giving the tile under the merchant's feet one row
                // below mapPosition.
                if (World.GetCurrentMap().IsBlocked(this.mapPosition.X >> 5, (this.mapPosition.Y >> 5) + 1))
                    overlap = true;
            }
            // Retries until the spot is both off screen and on an unblocked tile, so a new
            // merchant never appears in view.
            while (!OffScreen() ||
                overlap);

            // Claims the chosen tile so that nothing else is placed on it; UnblockTile releases
            // the same tile.
            World.BlockTile(this.mapPosition.X >> 5, (this.mapPosition.Y >> 5) + 1, 0, true);
        }

        /// <summary>
        /// Must run while mapPosition still matches the spot set by RandomLocation, or a different
        /// tile would be freed.
        /// </summary>
        public void UnblockTile()
        {
            World.BlockTile(this.mapPosition.X >> 5, (this.mapPosition.Y >> 5) + 1, 0, false);
        }
    }
}
