/*
 * Drives a bandit enemy that wanders at random until it is hurt, then chases the farmer, turns to
 * line up with him and fires hostile bullets. Each Update runs the blink countdown and then
 * exactly one of knockback, pursuit or wandering. It then rebuilds the bounding box and sprite
 * position from mapPosition and clamps them inside the map. Hurt is the only shown place that sets
 * grudge, and with it pursuit, knockback and blinking. ChillOut ends pursuit and starts a
 * cooldown, after which Update resumes the chase if the bandit is on screen. LoadContent must run
 * before any Bandit is built, because the constructor indexes the static sprite array by type.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Deadweed.Gameplay {
    class Bandit : Entity {

        /// <summary>
        /// Muzzle offsets, four entries per axis, handed to the inherited muzzleX and muzzleY
        /// arrays in the constructor.
        /// </summary>
        private static int[] farmerMuzzleX = { 16, 33, 16, -1 };
        private static int[] farmerMuzzleY = { 31, 32, 65, 32 };
        /// <summary>
        /// Collision box relative to the sprite origin; mapBoundingBox is rebuilt from mapPosition plus this
        /// offset whenever mapPosition changes.
        /// </summary>
        private static Rectangle banditMapBox = new Rectangle(2, 28, 29, 31);
        /// <summary>
        /// Distance per elapsed millisecond passed to Move when walking. It is about 1/7, so a 16
        /// ms frame asks Move for roughly 2.3 units.
        /// </summary>
        private const float BANDIT_WALKING_SPEED = 0.14285715F;
        /// <summary>
        /// Knockback moves 2 units per millisecond for 15 ms of game time. With 16 ms frames the
        /// first frame already drives knockbackTime below zero, so a hit usually pushes the bandit
        /// one step of 32.
        /// </summary>
        private const float KNOCKBACK_SPEED = 2.0F;
        private const float KNOCKBACK_LENGTH = 15.0F;
        /// <summary>
        /// Blink phases 0 through BLINK_COUNT each last 40 ms. A hit therefore blinks for 7 × 40 =
        /// 280 ms, tinted red on the even phases 0, 2, 4 and 6.
        /// </summary>
        private const float BLINK_LENGTH = 40.0F;
        private const int BLINK_COUNT = 6;
        /// <summary>
        /// Milliseconds that ChillOut imposes before Update may put a grudge-holding bandit back
        /// into pursuit.
        /// </summary>
        private const float PURSUIT_COOLDOWN = 1200.0F;
        /// <summary>
        /// Range for the random delay between wander decisions; the delay is redrawn each time it
        /// runs out.
        /// </summary>
        private const int MINIMUM_BEAR_WANDER = 2000;
        private const int MAXIMUM_BEAR_WANDER = 4000;
        /// <summary>
        /// Range for the delay between shots. The constructor draws the first delay from 0 instead,
        /// so an early first shot is possible.
        /// </summary>
        private const int MINIMUM_SHOOT = 600;
        private const int MAXIMUM_SHOOT = 1100;
        private const int MINIMUM_SWITCHUP = 500;
        private const int MAXIMUM_SWITCHUP = 1500;
        /// <summary>
        /// Number of Gore particles spawned when the bandit dies.
        /// </summary>
        public const int GORE_COUNT = 14;
        public const int BANDIT_TYPE_COUNT = 6;

        /// <summary>
        /// Filled by LoadContent with one texture per bandit type.
        /// </summary>
        private static Texture2D[] banditSprite;

        /// <summary>
        /// Set on every hit and never cleared here. Without it, the check at the end of Update
        /// never starts pursuit, so an unhurt bandit only wanders.
        /// </summary>
        private bool grudge;
        /// <summary>
        /// Indexes banditSprite and is compared with the world's bounty type in Hurt.
        /// </summary>
        private int banditType;
        private int health;
        /// <summary>
        /// NO_DIRECTION when no knockback is running. While it is set, knockback overrides both
        /// pursuit and wandering.
        /// </summary>
        private int knockbackDirection;
        private float knockbackTime;
        private float blinkTime;
        /// <summary>
        /// -1 when not blinking; otherwise the current blink phase, from 0 to BLINK_COUNT.
        /// </summary>
        private int blink;
        /// <summary>
        /// True while chasing the farmer. It also makes GetDamage return 1 instead of 0.
        /// </summary>
        private bool pursuit;
        /// <summary>
        /// Counts down only while not pursuing. Automatic pursuit resumes only once it has reached
        /// zero or below.
        /// </summary>
        private float pursuitCooldown;
        /// <summary>
        /// NO_DIRECTION means standing still while not pursuing.
        /// </summary>
        private int wanderDirection;
        private float wanderTime;
        /// <summary>
        /// Counts down only in pursuit frames where CanShoot holds, so time spent out of line does
        /// not bring the next shot closer.
        /// </summary>
        private float shootCooldown;
        private float switchUp;

        /// <summary>
        /// Needs type in 0..BANDIT_TYPE_COUNT-1 and LoadContent already run. The box and sprite
        /// position are derived from mapPosition the same way Update rebuilds them each frame. The
        /// three random timers give bandits built together independent timing.
        /// </summary>
        public Bandit(int x, int y, int direction, int type)
            : base(x, y, banditSprite[type]) {

            banditType = type;
            grudge = false;
            mapBoundingBox.X = mapPosition.X + banditMapBox.Left;
            mapBoundingBox.Y = mapPosition.Y + banditMapBox.Top;
            mapBoundingBox.Width = banditMapBox.Width;
            mapBoundingBox.Height = banditMapBox.Height;
            tall = true;
            spritePosition.X = mapPosition.X;
            spritePosition.Y = mapPosition.Y;
            orientation = direction;
            muzzleX = farmerMuzzleX;
            muzzleY = farmerMuzzleY;
            health = 3;
            knockbackDirection = NO_DIRECTION;
            knockbackTime = 0;
            blink = -1;
            pursuit = false;
            pursuitCooldown = 0;
            wanderDirection = NO_DIRECTION;
            wanderTime = Main.Dice.GetInt(MINIMUM_BEAR_WANDER, MAXIMUM_BEAR_WANDER);
            shootCooldown = Main.Dice.GetInt(0, MAXIMUM_SHOOT);
            switchUp = Main.Dice.GetInt(MINIMUM_SWITCHUP, MAXIMUM_SWITCHUP);
        }

        /// <summary>
        /// Loads the six sprite sheets by fixed asset path and must be called before any Bandit
        /// constructor.
        /// </summary>
        public static void LoadContent(ContentManager contentManager) {

            banditSprite = new Texture2D[BANDIT_TYPE_COUNT];
            banditSprite[0] = contentManager.Load<Texture2D>("Graphics/Bandit0");
            banditSprite[1] = contentManager.Load<Texture2D>("Graphics/Bandit1");
            banditSprite[2] = contentManager.Load<Texture2D>("Graphics/Bandit2");
            banditSprite[3] = contentManager.Load<Texture2D>("Graphics/Bandit3");
            banditSprite[4] = contentManager.Load<Texture2D>("Graphics/Bandit4");
            banditSprite[5] = contentManager.Load<Texture2D>("Graphics/Bandit5");

        }

        public override void Update(GameTime gameTime) {

            base.Update(gameTime);

            // Update blinking when damaged.
            if (blink > -1) {
                // Each time blinkTime runs out the phase advances. After phase BLINK_COUNT it
                // returns to -1, and Draw stops tinting.
                blinkTime -= gameTime.ElapsedGameTime.Milliseconds;
                if (blinkTime <= 0.0F) {
                    blinkTime = BLINK_LENGTH;
                    blink++;
                    if (blink > BLINK_COUNT) {
                        blink = -1;
                    }
                }
            }

            // Knockback.
            if (knockbackDirection != NO_DIRECTION) {
                // Knockback moves at KNOCKBACK_SPEED whether or not Move succeeds, and ends once
                // knockbackTime reaches zero. No shooting or wandering happens meanwhile.
                Move(knockbackDirection, gameTime.ElapsedGameTime.Milliseconds * KNOCKBACK_SPEED);
                knockbackTime -= gameTime.ElapsedGameTime.Milliseconds;
                if (knockbackTime <= 0) {
                    knockbackDirection = NO_DIRECTION;
                }
            }
            else if (pursuit) {

                // The shot timer runs only while the bandit is lined up with the farmer. Shoot
                // fires once the timer reaches zero and redraws it.
                if (CanShoot()) {
                    shootCooldown -= gameTime.ElapsedGameTime.Milliseconds;
                    if (shootCooldown <= 0.0F) {
                        Shoot();
                    }
                }

                // Scan direction.
                switch (orientation) {
                    // Each case turns when the farmer has fallen behind the facing direction by a
                    // margin, or when the box has reached that map edge, and picks the
                    // perpendicular direction on the farmer's side. Example facing up: if the
                    // farmer's Y is more than 6 below the muzzle, or the box top is at 0, the
                    // bandit turns right when farmer X exceeds muzzle X by more than 8, else left.
                    case DIRECTION_UP: // Up
                        if (World.GetFarmerY() > GetMuzzleY() + 6 || mapBoundingBox.Top <= 0) {
                            if (World.GetFarmerX() > GetMuzzleX() + 8) {
                                orientation = DIRECTION_RIGHT;
                            }
                            else {
                                orientation = DIRECTION_LEFT;
                            }
                        }
                        break;
                    case DIRECTION_RIGHT: // Right
                        // Map size is in tiles, multiplied by 32 to get pixels. The right-edge
                        // test therefore fires when the box reaches the last pixel column.
                        if (World.GetFarmerX() < GetMuzzleX() - 16 || mapBoundingBox.Right + 1 >= World.GetCurrentMap().GetWidth() * 32) {
                            if (World.GetFarmerY() > GetMuzzleY() + 8) {
                                orientation = DIRECTION_DOWN;
                            }
                            else {
                                orientation = DIRECTION_UP;
                            }
                        }
                        break;
                    case DIRECTION_DOWN: // Down
                        if (World.GetFarmerY() < GetMuzzleY() - 28 || mapBoundingBox.Bottom + 1 >= World.GetCurrentMap().GetHeight() * 32) {
                            if (World.GetFarmerX() > GetMuzzleX() + 8) {
                                orientation = DIRECTION_RIGHT;
                            }
                            else {
                                orientation = DIRECTION_LEFT;
                            }
                        }
                        break;
                    case DIRECTION_LEFT: // Left
                        if (World.GetFarmerX() > GetMuzzleX() + 16 || mapBoundingBox.Left <= 0) {
                            if (World.GetFarmerY() > GetMuzzleY() + 8) {
                                orientation = DIRECTION_DOWN;
                            }
                            else {
                                orientation = DIRECTION_UP;
                            }
                        }
                        break;
                }

                // Stands still on the idle frame when already lined up and within 200 on both
                // axes. The distance is measured from mapPosition to the farmer's position less 16
                // and 48. Otherwise the bandit walks in its facing direction.
                if (CanShoot() && Math.Abs(World.GetFarmerX() - 16 - mapPosition.X) < 200 && Math.Abs(World.GetFarmerY() - 48 - mapPosition.Y) < 200) {
                    offsetX = offsetY = 0.5F;
                    animation = animationFrame = 0;
                }
                // Try to pursue farmer.
                else if (Move(orientation, gameTime.ElapsedGameTime.Milliseconds * BANDIT_WALKING_SPEED)) {
                    if (animation == 0) {
                        animation = animationFrame = 1;
                        animationTime = 0.0F;
                    }
                }
                // Direct approach failed.
                else {
                    ChillOut();
                }

                // Chill out.
                if (OffScreen()) {
                    // Leaving the screen ends pursuit in the same frame, after this frame's
                    // movement.
                    ChillOut();
                }

            }
            // Not in pursuit of farmer:
            else {

                // Work cooldown timers.
                if (pursuitCooldown > 0.0F) {
                    pursuitCooldown -= gameTime.ElapsedGameTime.Milliseconds;
                }

                // The wander timer only runs while not pursuing.
                wanderTime -= gameTime.ElapsedGameTime.Milliseconds;
                if (wanderTime <= 0.0F) {

                    // Reset the wander cooldown timer.
                    wanderTime = Main.Dice.GetInt(MINIMUM_BEAR_WANDER, MAXIMUM_BEAR_WANDER);

                    // Heads or tails for wandering.
                    if (Main.Dice.GetInt(0, 1) == 0) {
                        // Heads picks a new random direction and faces it at once. Tails stands
                        // still and, if walking, resets to idle frame 0.
                        orientation = wanderDirection = Main.Dice.GetInt(0, 3);
                    }
                    else {
                        wanderDirection = NO_DIRECTION;
                        if (animation == 1) {
                            animation = animationFrame = 0;
                            offsetX = offsetY = 0.5F;
                        }
                    }

                }

                if (wanderDirection != NO_DIRECTION) {

                    // Change orientation to wander diretion first.
                    orientation = wanderDirection;

                    // Try to walk in bear's current direction.
                    if (Move(wanderDirection, gameTime.ElapsedGameTime.Milliseconds * BANDIT_WALKING_SPEED)) {

                        // Ensure walking animation.
                        if (animation == 0) {
                            animation = animationFrame = 1;
                            animationTime = 0;
                        }

                    }
                    // Wander direction failed, stop wandering.
                    else if (!CanShoot()) {
                        ChillOut();
                    }

                }

            }

            // Update the map bounding box.
            mapBoundingBox.X = mapPosition.X + banditMapBox.Left;
            mapBoundingBox.Y = mapPosition.Y + banditMapBox.Top;
            spritePosition.X = mapPosition.X;
            spritePosition.Y = mapPosition.Y;

            // Check map borders bound for boundaries.
            if (mapBoundingBox.Top < 0) {
                // With banditMapBox.Top at 28, Y becomes -28, which puts the box top at exactly 0.
                mapPosition.Y = -banditMapBox.Top;
                animation = animationFrame = 0;
                offsetX = offsetY = 0.5F;
                wanderDirection = NO_DIRECTION;
                mapBoundingBox.X = mapPosition.X + banditMapBox.Left;
                mapBoundingBox.Y = mapPosition.Y + banditMapBox.Top;
                spritePosition.X = mapPosition.X;
                spritePosition.Y = mapPosition.Y;
            }
            else if (mapBoundingBox.Bottom >= World.GetCurrentMap().GetHeight() * 32) {
                mapPosition.Y = World.GetCurrentMap().GetHeight() * 32 - banditMapBox.Bottom - 1;
                animation = animationFrame = 0;
                offsetX = offsetY = 0.5F;
                wanderDirection = NO_DIRECTION;
                mapBoundingBox.X = mapPosition.X + banditMapBox.Left;
                mapBoundingBox.Y = mapPosition.Y + banditMapBox.Top;
                spritePosition.X = mapPosition.X;
                spritePosition.Y = mapPosition.Y;
            }
            else if (mapBoundingBox.Left < 0) {
                mapPosition.X = -banditMapBox.Left;
                animation = animationFrame = 0;
                offsetX = offsetY = 0.5F;
                wanderDirection = NO_DIRECTION;
                mapBoundingBox.X = mapPosition.X + banditMapBox.Left;
                mapBoundingBox.Y = mapPosition.Y + banditMapBox.Top;
                spritePosition.X = mapPosition.X;
                spritePosition.Y = mapPosition.Y;
            }
            else if (mapBoundingBox.Right >= World.GetCurrentMap().GetWidth() * 32) {
                // Example: a 20-tile map is 640 wide and banditMapBox.Right is 31, so X becomes
                // 640 - 31 - 1 = 608 and the box's right edge lands on 639.
                mapPosition.X = World.GetCurrentMap().GetWidth() * 32 - banditMapBox.Right - 1;
                animation = animationFrame = 0;
                offsetX = offsetY = 0.5F;
                wanderDirection = NO_DIRECTION;
                mapBoundingBox.X = mapPosition.X + banditMapBox.Left;
                mapBoundingBox.Y = mapPosition.Y + banditMapBox.Top;
                spritePosition.X = mapPosition.X;
                spritePosition.Y = mapPosition.Y;
            }

            // Resumes the chase only for a bandit that was hurt before, is on screen and whose
            // cooldown has run out. SwitchUp then faces the farmer along the axis with the larger
            // gap.
            if (!pursuit && !OffScreen() && pursuitCooldown <= 0.0F && grudge) {
                pursuit = true;
                SwitchUp();
            }

        }

        public override void Draw(SpriteBatch spriteBatch) {

            // Depth grows with the sprite's screen Y over a 544 span, so lower sprites get larger
            // layer depths. It is clamped at 0 for sprites above the camera, the bottom of XNA's
            // depth range.
            float depth = (mapPosition.Y - Camera.GetPosition().Y) / 544.0F;
            if (depth < 0.0F) {
                depth = 0.0F;
            }

            if (blink > -1) {
                // Even blink phases draw tinted red and odd ones untinted, which produces the
                // flashing after a hit.
                if (blink % 2 == 0) {
                    spriteBatch.Draw(agentSprite, spritePosition - Camera.GetPosition(), new Rectangle?(sources[animationFrame, orientation]), Color.Red, 0.0F, Vector2.Zero, 1.0F, SpriteEffects.None, depth);
                }
                else {
                    spriteBatch.Draw(agentSprite, spritePosition - Camera.GetPosition(), new Rectangle?(sources[animationFrame, orientation]), Color.White, 0.0F, Vector2.Zero, 1.0F, SpriteEffects.None, depth);
                }
            }
            else {
                spriteBatch.Draw(agentSprite, spritePosition - Camera.GetPosition(), new Rectangle?(sources[animationFrame, orientation]), Color.White, 0.0F, Vector2.Zero, 1.0F, SpriteEffects.None, depth);
            }

        }

        /// <summary>
        /// Returns false only when the bandit is already dead, so hits on a corpse change nothing;
        /// every other call returns true.
        /// </summary>
        public override bool Hurt(int direction, int damage) {

            if (dead) {
                return false;
            }

            grudge = true;
            health -= damage;

            // Each hit adds 10 infamy unless this bandit matches an active bounty. Example:
            // killing a non-bounty bandit with three 1-damage hits adds 10 + 10 + 10 + 12 = 42.
            if (banditType != World.GetBountyType() || !World.HasBounty()) {
                World.GetDashboard().AddInfamy(10);
            }

            // DEAD!
            if (health <= 0) {

                // Success for bounty hunters!
                if (banditType == World.GetBountyType() && World.HasBounty()) {
                    World.RedeemBounty();
                }
                else {
                    World.GetDashboard().AddInfamy(12);
                }

                // Spawn gore.
                for (int i = 0; i < GORE_COUNT; i++) {
                    World.AddParticle(new Gore(mapPosition.X + 17, mapPosition.Y + 49));
                }

                // Spawn a pickup.
                if (Main.Dice.GetInt(0, 4) > 1) {
                    if (Main.Dice.GetInt(0, 4) > 1) {
                        if (World.GetDashboard().GetToolQuantity(Dashboard.SHOTGUN_TOOL) == Dashboard.UNAVAILABLE_USES) {
                            World.AddEnemy(new Pickup(mapPosition.X + 16, mapPosition.Y + 33, Pickup.BULLET_PICKUP_TYPE));
                        }
                        else {
                            World.AddEnemy(new Pickup(mapPosition.X + 16, mapPosition.Y + 33, Pickup.SHELL_PICKUP_TYPE));
                        }
                    }
                    else {
                        World.AddEnemy(new Pickup(mapPosition.X + 16, mapPosition.Y + 33, Pickup.DOLLAR_PICKUP_TYPE));
                    }
                }

                // Once set, further Hurt calls return false at the top.
                dead = true;

            }
            else {

                // Knock this annoying bear back.
                knockbackDirection = direction;
                knockbackTime = KNOCKBACK_LENGTH;

                // Get a temporary fix of blinking eyes.
                blinkTime = BLINK_LENGTH;
                blink = 0;

                animation = 0;

                // WHOA! I'm pissed now - Hunt down the player!
                if (!pursuit) {
                    // Only a hit that starts a chase picks a facing; hits during pursuit keep the
                    // current orientation.
                    pursuit = true;
                    // Face sideways on a coin flip or when the farmer is level with the feet point
                    // (mapPosition.Y + 49); otherwise face up or down toward him.
                    if (Main.Dice.GetInt(0, 1) == 0 || World.GetFarmerY() == mapPosition.Y + 49) {
                        if (World.GetFarmerX() > mapPosition.X) {
                            orientation = DIRECTION_RIGHT;
                        }
                        else {
                            orientation = DIRECTION_LEFT;
                        }
                    }
                    else if (World.GetFarmerY() > mapPosition.Y + 49) {
                        orientation = DIRECTION_DOWN;
                    }
                    else {
                        orientation = DIRECTION_UP;
                    }
                }

            }

            return true;

        }

        /// <summary>
        /// Does nothing unless pursuing. The idle reset is skipped while a wander direction is set.
        /// </summary>
        public override void ChillOut() {

            if (!pursuit) {
                return;
            }

            pursuit = false;
            pursuitCooldown = PURSUIT_COOLDOWN;
            if (wanderDirection == NO_DIRECTION) {
                animation = 0;
                animationFrame = 0;
                offsetX = offsetY = 0.5F;
            }

        }

        /// <summary>
        /// Draws random spots until one is off screen with the four tiles under the box's top-left
        /// corner free; ends only if such a spot exists.
        /// </summary>
        public override void RandomLocation() {

            bool blocked;

            do {

                blocked = false;
                // Tile counts are reduced by 4 and scaled by 32, keeping the spot four tiles short
                // of the right and bottom map edges.
                mapPosition.X = Main.Dice.GetInt(1, (World.GetCurrentMap().GetWidth() - 4) * 32);
                mapPosition.Y = Main.Dice.GetInt(1, (World.GetCurrentMap().GetHeight() - 4) * 32);
                mapBoundingBox.X = mapPosition.X + banditMapBox.Left;
                mapBoundingBox.Y = mapPosition.Y + banditMapBox.Top;
                spritePosition.X = mapPosition.X;
                spritePosition.Y = mapPosition.Y;
                // Shifting by 5 divides by 32, giving the tile under the box's top-left corner.
                // For example, mapPosition.X 100 gives Left 102 and tile column 3.
                int xx = mapBoundingBox.Left >> 5;
                int yy = mapBoundingBox.Top >> 5;

                if (World.GetCurrentMap().IsBlocked(xx, yy) || World.GetCurrentMap().IsBlocked(xx, yy + 1) ||
                    World.GetCurrentMap().IsBlocked(xx + 1, yy) || World.GetCurrentMap().IsBlocked(xx + 1, yy + 1)) {
                    blocked = true;
                }

            } while (!OffScreen() || blocked);

        }

        /// <summary>
        /// Tests alignment only on the axis across the facing direction. Up or down compares muzzle
        /// X with farmer X within -8..+6, and left or right compares muzzle Y the same way. It does
        /// not check that the farmer is in front.
        /// </summary>
        private bool CanShoot() {

            switch (orientation) {
                case DIRECTION_UP:
                    if (GetMuzzleX() >= World.GetFarmerX() - 8 && GetMuzzleX() <= World.GetFarmerX() + 6) {
                        return true;
                    }
                    break;
                case DIRECTION_RIGHT:
                    if (GetMuzzleY() >= World.GetFarmerY() - 8 && GetMuzzleY() <= World.GetFarmerY() + 6) {
                        return true;
                    }
                    break;
                case DIRECTION_DOWN:
                    if (GetMuzzleX() >= World.GetFarmerX() - 8 && GetMuzzleX() <= World.GetFarmerX() + 6) {
                        return true;
                    }
                    break;
                case DIRECTION_LEFT:
                    if (GetMuzzleY() >= World.GetFarmerY() - 8 && GetMuzzleY() <= World.GetFarmerY() + 6) {
                        return true;
                    }
                    break;
            }

            return false;

        }

        private void Shoot() {

            // Before firing, re-faces the farmer if the muzzle is within 10 of him on X (vertical
            // shot, tested first) or on Y (horizontal shot); otherwise the current facing stays.
            // The bullet starts at the muzzle and travels in the resulting orientation.
            if (GetMuzzleX() >= World.GetFarmerX() - 10 && GetMuzzleX() <= World.GetFarmerX() + 10) {
                if (World.GetFarmerY() > mapPosition.Y + 49) {
                    orientation = DIRECTION_DOWN;
                }
                else {
                    orientation = DIRECTION_UP;
                }
            }
            else if (GetMuzzleY() >= World.GetFarmerY() - 10 && GetMuzzleY() <= World.GetFarmerY() + 10) {
                if (World.GetFarmerX() > mapPosition.X + 16) {
                    orientation = DIRECTION_RIGHT;
                }
                else {
                    orientation = DIRECTION_LEFT;
                }
            }

            Main.Sound.PlaySound(Main.Sound.PISTOL_SOUND);
            World.AddHostileBullet(new Bullet(GetMuzzleX(), GetMuzzleY(), orientation, false));
            // Later shots wait 600 to 1100 ms, and a die roll may then end the chase through
            // ChillOut.
            shootCooldown = Main.Dice.GetInt(MINIMUM_SHOOT, MAXIMUM_SHOOT);

            if (Main.Dice.GetInt(0, 2) == 2) {
                ChillOut();
            }

        }

        private void SwitchUp() {

            // Faces vertically when the farmer is farther away on Y than on X from the muzzle;
            // ties go horizontal. Example: gaps of 100 in Y and 30 in X face up if the farmer's Y
            // less 48 is above mapPosition.Y, else down.
            int diffY = Math.Abs(World.GetFarmerY() - GetMuzzleY());
            int diffX = Math.Abs(World.GetFarmerX() - GetMuzzleX());

            if (diffY > diffX) {
                if (World.GetFarmerY() - 48 < mapPosition.Y) {
                    orientation = DIRECTION_UP;
                }
                else {
                    orientation = DIRECTION_DOWN;
                }
            }
            else {
                if (World.GetFarmerX() - 16 < mapPosition.X) {
                    orientation = DIRECTION_LEFT;
                }
                else {
                    orientation = DIRECTION_RIGHT;
                }
            }

            switchUp = Main.Dice.GetInt(MINIMUM_SWITCHUP, MAXIMUM_SWITCHUP);

        }

        /// <summary>
        /// Clears pursuit without setting pursuitCooldown. A bandit with a grudge that is on screen
        /// and whose cooldown has expired therefore re-enters pursuit at the end of its next
        /// Update.
        /// </summary>
        public override void BePeaceful() {
            pursuit = false;
        }

        /// <summary>
        /// Only a pursuing bandit deals damage, one point.
        /// </summary>
        public override int GetDamage() {
            if (pursuit) {
                return 1;
            }
            return 0;
        }

    }
}
