/*
 * Drives a hostile ranger on the map. Each frame Update runs one of three exclusive modes:
 * knockback after a hit, chasing and shooting at the farmer, or idle wandering. It then keeps the
 * collision box inside the map and decides whether to start a chase. A chase starts from Hurt,
 * from Aggravate, or, once the post-chase cooldown has run out while on screen, from high infamy
 * or a grudge. ChillOut ends a chase and starts that cooldown, while Shoot and SwitchUp turn the
 * ranger toward the farmer. LoadContent must run before the first ranger is built, because the
 * constructor hands the static sprite to the base class.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Deadweed.Gameplay
{
  class Ranger : Entity
  {
    /// <summary>
    /// Shared by every ranger and null until LoadContent runs.
    /// </summary>
    private static Texture2D rangerSprite;

    /// <summary>
    /// These are distances per elapsed millisecond: Update multiplies them by the frame's
    /// milliseconds before passing them to Move, so a 16 ms frame moves a running ranger about 5.3
    /// and a walking one about 2.1.
    /// </summary>
    private const float RANGER_WALKING_SPEED = 0.13157895F;
    private const float RANGER_RUNNING_SPEED = 0.33333334F;

    // Frame of damage animation.
    private const float KNOCKBACK_SPEED = 2F;
    /// <summary>
    /// Knockback moves 2 per millisecond for 15 milliseconds, about 30 in all.
    /// </summary>
    private const float KNOCKBACK_LENGTH = 15F;
    /// <summary>
    /// Each blink step lasts 40 ms and blink counts 0 through 6 before returning to -1, so the
    /// flashing runs about 280 ms, red on the even steps.
    /// </summary>
    private const float BLINK_LENGTH = 40F;
    private const int BLINK_COUNT = 6;

    // Length of cool off.
    private const float PURSUIT_COOLDOWN = 1200F;

    // Length of wander.
    private const int MINIMUM_BEAR_WANDER = 2000;
    /// <summary>
    /// Wander and shoot timer ranges in milliseconds, drawn inclusively through Dice.GetInt.
    /// </summary>
    private const int MAXIMUM_BEAR_WANDER = 4000;
    private const int MINIMUM_SHOOT = 600;
    private const int MAXIMUM_SHOOT = 1200;
    private const int MINIMUM_SWITCHUP = 500;
    private const int MAXIMUM_SWITCHUP = 1500;

    /// <summary>
    /// Muzzle offset tables handed to the base class as muzzleX and muzzleY in the constructor.
    /// </summary>
    private static int[] farmerMuzzleX = new int[4] { 16, 33, 16, -1 };
    private static int[] farmerMuzzleY = new int[4] { 31, 32, 65, 32 };
 
    /// <summary>
    /// Number of Gore particles spawned by the killing hit.
    /// </summary>
    public const int GORE_COUNT = 14;

    /// <summary>
    /// Collision box relative to the sprite origin; its Top of 28 is why the clamps below set mapPosition.Y
    /// to -28 at the upper edge.
    /// </summary>
    private static Rectangle rangerMapBox = new Rectangle(2, 28, 29, 31);

    /// <summary>
    /// Starts at 3; Hurt subtracts damage and kills at zero or below.
    /// </summary>
    private int health;
    /// <summary>
    /// Direction of the current knockback, or NO_DIRECTION when there is none; while it is set it
    /// overrides chasing and wandering in Update.
    /// </summary>
    private int knockbackDirection;
    private float knockbackTime;

    // Current damage animation.
    private float blinkTime;
    /// <summary>
    /// -1 means no blink; 0 to BLINK_COUNT index the current flash step, and Draw tints the even
    /// steps red.
    /// </summary>
    private int blink;

    // Only arises from taking damage.
    private bool pursuit;
    /// <summary>
    /// A chase begins in Hurt, in Aggravate, or in Update's closing check. The cooldown counts down
    /// only outside a chase and blocks that closing check until it reaches zero.
    /// </summary>
    private float pursuitCooldown;

    // Determines bear is wandering (no direction means inactive).
    private int wanderDirection;
    /// <summary>
    /// Milliseconds until the next coin flip between starting and stopping a wander.
    /// </summary>
    private float wanderTime;
    
    // Counts down to fire bullet.
    private float shootCooldown;
    private float switchUp;

    /// <summary>
    /// Set by Hurt and Aggravate and never cleared here; while it is set, the ranger re-enters a
    /// chase whenever its cooldown ends on screen, whatever the infamy.
    /// </summary>
    private bool grudge;

    /// <summary>
    /// Places the collision box at the sprite origin plus the rangerMapBox offsets and randomises
    /// the timers. The first shot delay is drawn from 0 to 1200 ms, so it can come sooner than
    /// later shots, which Shoot draws from 600 to 1200.
    /// </summary>
    public Ranger(int x, int y, int direction) : base(x, y, rangerSprite)
    {
      // Setup map collision box.
      mapBoundingBox.X = mapPosition.X + rangerMapBox.Left;
      mapBoundingBox.Y = mapPosition.Y + rangerMapBox.Top;
      mapBoundingBox.Width = rangerMapBox.Width;
      mapBoundingBox.Height = rangerMapBox.Height;

      tall = true;

      // Setup sprite position.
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
      grudge = false;
      pursuitCooldown = 0;

      wanderDirection = NO_DIRECTION;
      wanderTime = Deadweed.Main.Dice.GetInt(MINIMUM_BEAR_WANDER, MAXIMUM_BEAR_WANDER);

      shootCooldown = Deadweed.Main.Dice.GetInt(0, MAXIMUM_SHOOT);
      switchUp = Deadweed.Main.Dice.GetInt(MINIMUM_SWITCHUP, MAXIMUM_SWITCHUP);
    }

    public static void LoadContent(ContentManager contentManager)
    {
      rangerSprite = contentManager.Load<Texture2D>("Graphics/Ranger");
    }

    public override void Update(GameTime gameTime)
    {
      base.Update(gameTime);

      // Update sprite damage animation.
      if (blink > -1)
      {
        // Resets to a full step instead of carrying the leftover time, so a long frame stretches
        // the flashing.
        blinkTime -= gameTime.ElapsedGameTime.Milliseconds;
        if (blinkTime <= 0)
        {
          blinkTime = BLINK_LENGTH;
          blink++;
          if (blink > BLINK_COUNT) blink = -1;
        }
      }

      // Knockback takes priority: while it runs the ranger neither chases nor wanders, and the
      // chase resumes once knockbackTime reaches zero.
      if (knockbackDirection != NO_DIRECTION)
      {
        // Knock back from last gun hit.
        Move(knockbackDirection, gameTime.ElapsedGameTime.Milliseconds * KNOCKBACK_SPEED);

        knockbackTime -= gameTime.ElapsedGameTime.Milliseconds;
        if (knockbackTime <= 0)
          knockbackDirection = NO_DIRECTION;
      }
      else if (pursuit)
      {
        // Chase agent.
        if (CanShoot())
        {
          // Wait to aim before shooting.
          shootCooldown -= gameTime.ElapsedGameTime.Milliseconds;
          // shootCooldown only ticks while the ranger is lined up, so breaking alignment pauses
          // the countdown rather than resetting it.
          if (shootCooldown <= 0)
            Shoot();
        }

        // Runs along the current axis until the farmer is passed on it or the box reaches the map
        // edge, then turns crosswise toward the farmer. Going right with muzzle X at 200, a farmer
        // X below 184 triggers the turn, and a farmer Y more than 8 below the muzzle picks down.
        switch (orientation)
        {
          case DIRECTION_UP: // Going north.
            if (World.GetFarmerY() > GetMuzzleY() + 6 || mapBoundingBox.Top <= 0)
            {
              if (World.GetFarmerX() > GetMuzzleX() + 8)
                orientation = DIRECTION_RIGHT;
              else
                orientation = DIRECTION_LEFT;
            }
            break;

          case DIRECTION_RIGHT: // Going east.
            if (World.GetFarmerX() < GetMuzzleX() - 16 || mapBoundingBox.Right + 1 >= World.GetCurrentMap().GetWidth() * 32)
            {
              if (World.GetFarmerY() > GetMuzzleY() + 8)
                orientation = DIRECTION_DOWN;
              else
                orientation = DIRECTION_UP;
            }
            break;

          case DIRECTION_DOWN: // Going south.
            // Going down waits for a 28 margin before turning, wider than the other directions.
            if (World.GetFarmerY() < GetMuzzleY() - 28 || mapBoundingBox.Bottom + 1 >= World.GetCurrentMap().GetHeight() * 32)
            {
              if (World.GetFarmerX() > GetMuzzleX() + 8)
                orientation = DIRECTION_RIGHT;
              else
                orientation = DIRECTION_LEFT;
            }
            break;

          case DIRECTION_LEFT: // Going west.
            if (World.GetFarmerX() > GetMuzzleX() + 16 || mapBoundingBox.Left <= 0)
            {
              if (World.GetFarmerY() > GetMuzzleY() + 8)
                orientation = DIRECTION_DOWN;
              else
                orientation = DIRECTION_UP;
            }
            break;
        }

        // Stands still when lined up and the farmer, shifted by 16 and 48, lies within 200 of the
        // ranger's origin on both axes; a farmer 250 away on X keeps it running even when aligned.
        if (CanShoot() && Math.Abs(World.GetFarmerX() - 16 - mapPosition.X) < 200 && Math.Abs(World.GetFarmerY() - 48 - mapPosition.Y) < 200)
        {
          // Standing still to shoot!
          offsetX = offsetY = 0.5F;

          animation = 0;
          animationFrame = 0;
        }
        else if (Move(orientation, gameTime.ElapsedGameTime.Milliseconds * RANGER_RUNNING_SPEED))
        {
          // Player is being pursued by running bear.
          if (animation == 0)
          {
            // Restarts the walk cycle only when leaving the standing pose, so a running animation
            // is not reset every frame.
            animation = 1;
            animationFrame = 1;
            animationTime = 0;
          }
        }
        else
        {
          // When Move reports failure, the chase ends and the cooldown starts.
          ChillOut();
        }

        // A ranger that leaves the screen drops the chase even if it could still move.
        if (OffScreen())
        {
          ChillOut();
        }
      }
      else
      {
        // Cool off cycle.
        if (pursuitCooldown > 0)
          pursuitCooldown -= gameTime.ElapsedGameTime.Milliseconds;

        // Wander rolls happen only outside a chase. Each roll picks a new 2000 to 4000 ms
        // interval, then with even odds either starts walking in direction value 0 to 3 or stops
        // in the standing pose.
        wanderTime -= gameTime.ElapsedGameTime.Milliseconds;
        if (wanderTime <= 0)
        {
          wanderTime = Deadweed.Main.Dice.GetInt(MINIMUM_BEAR_WANDER, MAXIMUM_BEAR_WANDER);
          if (Deadweed.Main.Dice.GetInt(0, 1) == 0)
          {
            // Start waddle.
            orientation = wanderDirection = Deadweed.Main.Dice.GetInt(0, 3);
          }
          else
          {
            // Stop waddle.
            wanderDirection = NO_DIRECTION;

            if (animation == 1)
            {
              animation = 0;
              animationFrame = 0;

              offsetX = offsetY = 0.5F;
            }
          }
        }

        if (wanderDirection != NO_DIRECTION)
        {
          orientation = wanderDirection;
          if (Move(wanderDirection, gameTime.ElapsedGameTime.Milliseconds * RANGER_WALKING_SPEED))
          {
            if (animation == 0)
            {
              animation = 1;
              animationFrame = 1;
              animationTime = 0;
            }
          }
          else
          {
            if (!CanShoot())
              ChillOut();
          }
        }
      }

      // Update collision box and sprite position.
      mapBoundingBox.X = mapPosition.X + rangerMapBox.Left;
      // Box and sprite must follow this frame's movement before the edge checks below read them.
      mapBoundingBox.Y = mapPosition.Y + rangerMapBox.Top;
      
      spritePosition.X = mapPosition.X;
      spritePosition.Y = mapPosition.Y;

      // Insure bear is not touching enviornment.
      if (mapBoundingBox.Top < 0)
      {
        // The checks are chained with else, so only one edge is corrected per frame; a box past
        // both the top and left edges has its left side fixed on the next frame. Setting Y to -28
        // puts the box top exactly at 0.
        mapPosition.Y = -rangerMapBox.Top;

        animation = 0;
        animationFrame = 0;

        offsetX = offsetY = 0.5F;

        // Cancels wandering so the ranger does not keep walking into the edge.
        wanderDirection = NO_DIRECTION;

        mapBoundingBox.X = mapPosition.X + rangerMapBox.Left;
        mapBoundingBox.Y = mapPosition.Y + rangerMapBox.Top;

        spritePosition.X = mapPosition.X;
        spritePosition.Y = mapPosition.Y;
      }
      else if (mapBoundingBox.Bottom >= World.GetCurrentMap().GetHeight() * 32)
      {
        // With rangerMapBox.Bottom at 59, the box ends at the map height in pixels minus 1. For a
        // 20-tile map, mapPosition.Y becomes 580 and the box bottom is 639.
        mapPosition.Y = World.GetCurrentMap().GetHeight() * 32 - rangerMapBox.Bottom - 1;

        animation = 0;
        animationFrame = 0;

        offsetX = offsetY = 0.5F;

        wanderDirection = NO_DIRECTION;

        mapBoundingBox.X = mapPosition.X + rangerMapBox.Left;
        mapBoundingBox.Y = mapPosition.Y + rangerMapBox.Top;

        spritePosition.X = mapPosition.X;
        spritePosition.Y = mapPosition.Y;
      }
      else if (mapBoundingBox.Left < 0)
      {
        // Puts the box left side at 0, since rangerMapBox.Left is 2.
        mapPosition.X = -rangerMapBox.Left;

        animation = 0;
        animationFrame = 0;

        offsetX = offsetY = 0.5F;

        wanderDirection = NO_DIRECTION;

        mapBoundingBox.X = mapPosition.X + rangerMapBox.Left;
        mapBoundingBox.Y = mapPosition.Y + rangerMapBox.Top;

        spritePosition.X = mapPosition.X;
        spritePosition.Y = mapPosition.Y;
      }
      else if (mapBoundingBox.Right >= World.GetCurrentMap().GetWidth() * 32)
      {
        // rangerMapBox.Right is 31, so the box ends at the map width in pixels minus 1.
        mapPosition.X = World.GetCurrentMap().GetWidth() * 32 - rangerMapBox.Right - 1;

        animation = 0;
        animationFrame = 0;

        offsetX = offsetY = 0.5F;

        wanderDirection = NO_DIRECTION;

        mapBoundingBox.X = mapPosition.X + rangerMapBox.Left;
        mapBoundingBox.Y = mapPosition.Y + rangerMapBox.Top;

        spritePosition.X = mapPosition.X;
        spritePosition.Y = mapPosition.Y;
      }

      // Bears will not react if offscreen.
      if (!pursuit && !OffScreen() && pursuitCooldown <= 0)
      {
        // A chase restarts here only on screen with no cooldown left, and then only at infamy 300
        // or more or with a grudge; SwitchUp faces the farmer first.
        if (World.GetDashboard().GetInfamy() >= 300 || grudge)
        {
          pursuit = true;
          SwitchUp();
        }
      }
    }

    public override void Draw(SpriteBatch spriteBatch)
    {
      // Layer depth grows with distance below the camera top: 0 at the top and 0.5 at 272 down,
      // with positions above the view clamped to 0.
      float color = (mapPosition.Y - Camera.GetPosition().Y) / 544F;
      if (color < 0) color = 0;

      // Even blink steps draw the red-tinted frame instead of the normal one.
      if (blink > -1 && blink % 2 == 0)
      {
        spriteBatch.Draw(agentSprite, spritePosition - Camera.GetPosition(), sources[animationFrame, orientation],
          Color.Red, 0, Vector2.Zero, 1, SpriteEffects.None, color);
        return;
      }

      spriteBatch.Draw(agentSprite, spritePosition - Camera.GetPosition(), sources[animationFrame, orientation],
        Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, color);
    }

    /// <summary>
    /// Returns false for an already dead ranger and true otherwise. Every hit adds 25 infamy and
    /// sets grudge, and the killing hit adds another 25, so three hits of 1 on 3 health yield 100
    /// infamy in all.
    /// </summary>
    public override bool Hurt(int direction, int damage)
    {
      // Is already dead.
      if (dead) return (false);

      health -= damage;
      World.GetDashboard().AddInfamy(25);

      grudge = true;

      if (health <= 0)
      {
        // Was just killed.
        World.GetDashboard().AddInfamy(25);

        World.DecrementRanger();

        // Gore spawns at offset 17, 49 from the sprite origin, the same 49 vertical offset that
        // Hurt and Shoot compare against.
        for (int i = 0; i < GORE_COUNT; i++)
          World.AddParticle(new Gore(mapPosition.X + 17, mapPosition.Y + 49));

        // GetInt(0, 4) above 1 passes for 2, 3 or 4, a 3 in 5 chance, and only while the shotgun
        // tool quantity equals UNAVAILABLE_USES.
        if (Deadweed.Main.Dice.GetInt(0, 4) > 1 && World.GetDashboard().GetToolQuantity(Dashboard.SHOTGUN_TOOL) == Dashboard.UNAVAILABLE_USES)
          World.AddEnemy(new Pickup(mapPosition.X + 16, mapPosition.Y + 33, Pickup.SHOTGUN_PICKUP_TYPE));

        dead = true;
      }
      else
      {
        // Just took damage.
        knockbackDirection = direction;
        // Starts knockback along the hit direction and restarts the blink at step 0.
        knockbackTime = KNOCKBACK_LENGTH;

        blinkTime = BLINK_LENGTH;
        blink = 0;

        animation = 0;

        // Only a ranger not already chasing picks a new facing here; an ongoing chase keeps its
        // direction.
        if (!pursuit)
        {
          pursuit = true;

          // Faces the farmer on a random axis, falling back to the horizontal axis when the farmer
          // is level with the ranger's feet at mapPosition.Y + 49.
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

      return (true);
    }

    /// <summary>
    /// Does nothing outside a chase. Otherwise it ends the chase and starts the 1200 ms cooldown
    /// that Update's closing check waits on. The standing pose is set only when no wander is in
    /// progress, so a wandering ranger keeps its walk animation.
    /// </summary>
    public override void ChillOut()
    {
      if (pursuit)
      {
        pursuit = false;
        pursuitCooldown = PURSUIT_COOLDOWN;

        if (wanderDirection == NO_DIRECTION)
        {
          animation = 0;
          animationFrame = 0;

          offsetX = offsetY = 0.5F;
        }
      }
    }

    /// <summary>
    /// Rerolls positions until the ranger is off screen and none of the 2x2 tiles at the top-left
    /// of its box is blocked. A 29 by 31 box spans at most two tiles each way, so those four tiles
    /// cover it. The loop has no cap on attempts.
    /// </summary>
    public override void RandomLocation()
    {
      bool terrainConflict = false;
      do
      {
        terrainConflict = false;

        // X and Y range from 1 to four tiles short of the far edges; on a 20-tile map that is 1 to
        // 512.
        mapPosition.X = Deadweed.Main.Dice.GetInt(1, (World.GetCurrentMap().GetWidth() - 4) * 32);
        mapPosition.Y = Deadweed.Main.Dice.GetInt(1, (World.GetCurrentMap().GetHeight() - 4) * 32);

        // Setup map collision box.
        mapBoundingBox.X = mapPosition.X + rangerMapBox.Left;
        mapBoundingBox.Y = mapPosition.Y + rangerMapBox.Top;

        // Setup sprite position.
        spritePosition.X = mapPosition.X;
        spritePosition.Y = mapPosition.Y;

        // Shifting right by 5 divides by the 32-pixel tile size, so a box left side of 70 gives
        // tile 2.
        int x = mapBoundingBox.Left >> 5;
        int y = mapBoundingBox.Top >> 5;

        if (World.GetCurrentMap().IsBlocked(x, y) || World.GetCurrentMap().IsBlocked(x, y + 1) ||
            World.GetCurrentMap().IsBlocked(x + 1, y) || World.GetCurrentMap().IsBlocked(x + 1, y + 1))
          terrainConflict = true;

      } while (!OffScreen() || terrainConflict); // Don't start bear on screen.
    }
    
    // Is in range to shoot agent.
    private bool CanShoot()
    {
      // Aligned means the muzzle lies from 8 before to 6 after the farmer's coordinate across the
      // facing: facing up or down checks X, facing left or right checks Y. With farmer X at 100, a
      // muzzle X of 92 to 106 passes.
      switch (orientation)
      {
        case DIRECTION_UP: // Going north.
          if (GetMuzzleX() >= World.GetFarmerX() - 8 && GetMuzzleX() <= World.GetFarmerX() + 6)
            return (true);
          break;

        case DIRECTION_RIGHT: // Going east.
          if (GetMuzzleY() >= World.GetFarmerY() - 8 && GetMuzzleY() <= World.GetFarmerY() + 6)
            return (true);
          break;

        case DIRECTION_DOWN: // Going south.
          if (GetMuzzleX() >= World.GetFarmerX() - 8 && GetMuzzleX() <= World.GetFarmerX() + 6)
            return (true);
          break;

        case DIRECTION_LEFT: // Going west.
          if (GetMuzzleY() >= World.GetFarmerY() - 8 && GetMuzzleY() <= World.GetFarmerY() + 6)
            return (true);
          break;
      }

      return (false);
    }

    /// <summary>
    /// Re-aims on the axis where the muzzle is within 10 of the farmer, checking X first, and keeps
    /// the current facing if neither matches. It then fires three bullets, resets the timer to 600
    /// to 1200 ms, and ends the chase when GetInt(0, 2) gives 2, a 1 in 3 chance.
    /// </summary>
    private void Shoot()
    {
      if (GetMuzzleX() >= World.GetFarmerX() - 10 && GetMuzzleX() <= World.GetFarmerX() + 10)
      {
        // Aiming vertically.
        if (World.GetFarmerY() > mapPosition.Y + 49)
          orientation = DIRECTION_DOWN;
        else
          orientation = DIRECTION_UP;
      }
      else if (GetMuzzleY() >= World.GetFarmerY() - 10 && GetMuzzleY() <= World.GetFarmerY() + 10)
      {
        // Aiming horizontally.
        if (World.GetFarmerX() > mapPosition.X + 16)
          orientation = DIRECTION_RIGHT;
        else
          orientation = DIRECTION_LEFT;
      }

      Deadweed.Main.Sound.PlaySound(Deadweed.Main.Sound.SHOTGUN_SOUND);
      // The three bullets share origin and facing and differ only in the last argument.
      World.AddHostileBullet(new Bullet(GetMuzzleX(), GetMuzzleY(), orientation, false));
      World.AddHostileBullet(new Bullet(GetMuzzleX(), GetMuzzleY(), orientation, true));
      World.AddHostileBullet(new Bullet(GetMuzzleX(), GetMuzzleY(), orientation, true));

      // Reset shoot timer.
      shootCooldown = Deadweed.Main.Dice.GetInt(MINIMUM_SHOOT, MAXIMUM_SHOOT);

      // Sometimes run away after shooting.
      if (Deadweed.Main.Dice.GetInt(0, 2) == 2)
        ChillOut();
    }

    /// <summary>
    /// Faces along whichever axis the farmer is farther from the muzzle. A farmer at 100, 300 with
    /// the muzzle at 90, 120 gives 180 vertical against 10 horizontal, so vertical; with
    /// mapPosition.Y at 90, 300 - 48 = 252 is not below 90, so the ranger faces down.
    /// </summary>
    private void SwitchUp()
    {
      int verticalDistance = Math.Abs(World.GetFarmerY() - GetMuzzleY());
      int horizontalDistance = Math.Abs(World.GetFarmerX() - GetMuzzleX());

      if (verticalDistance > horizontalDistance)
      {
        // North and South.
        if (World.GetFarmerY() - 48 < mapPosition.Y)
          orientation = DIRECTION_UP;
        else
          orientation = DIRECTION_DOWN;
      }
      else
      {
        // East and West.
        if (World.GetFarmerX() - 16 < mapPosition.X)
          orientation = DIRECTION_LEFT;
        else
          orientation = DIRECTION_RIGHT;
      }

      // Reset switch up timer.
      switchUp = Deadweed.Main.Dice.GetInt(MINIMUM_SWITCHUP, MAXIMUM_SWITCHUP);
    }

    /// <summary>
    /// Unlike ChillOut, drops the chase without setting the cooldown or resetting the pose, so
    /// Update's closing check may restart the chase on the next frame if infamy or grudge allow.
    /// </summary>
    public override void BePeaceful()
    {
      pursuit = false;
    }

    /// <summary>
    /// Returns 1 only during a chase, so a wandering or cooled-off ranger deals none.
    /// </summary>
    public override int GetDamage()
    {
      if (pursuit)
        return (1);
      return (0);
    }

    /// <summary>
    /// Only an on-screen ranger is provoked; this skips the cooldown and leaves a lasting grudge.
    /// </summary>
    public override void Aggravate()
    {
      if (!OffScreen())
      {
        grudge = true;
        pursuit = true;
      }
    }
  }
}
