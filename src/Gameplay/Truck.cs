/*
 * A parked farm vehicle that starts as a sack and is upgraded in place to a carriage or a truck as
 * World.GetVehicle() advances; activating it opens the market window. The same upgrade steps run
 * in the constructor and at the top of every Update. Each step is guarded by vehicleType, so it
 * shifts the vehicle only once, and a sack can become a truck in a single pass. While the farmer's
 * fade state is -2 the player drives the vehicle left and right, and reaching the left screen edge
 * with cash starts an automatic drive off-screen to cash in and back. Initialize and LoadContent
 * must run before Draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace Deadweed.Gameplay
{
    class Truck : Entity
    {
        private static Rectangle sackSource = new Rectangle(32, 0, 32, 32);
        private static Rectangle sackMapBox = new Rectangle(0, 0, 31, 31);
        private static Rectangle carriageMapBox = new Rectangle(0, 0, 127, 31);
        private static Rectangle truckMapBox = new Rectangle(0, 0, 159, 31);
        //*****************************************************************
        private static Texture2D[] vehicleSprite;
        private static Rectangle[] carriageSource;
        private static Rectangle[] truckSource;
        /// <summary>
        /// Pixel width and per-millisecond speed divisor, both indexed by vehicleType. In a 16 ms
        /// frame the truck covers 16 / 3 ≈ 5.3 px and the carriage 16 / 5 = 3.2 px.
        /// </summary>
        private static int[] vehicleWidth = { 0, 128, 180 };
        private static float[] speedMod = { 0, 5, 3 };
        
        //*****************************************************************
        private int vehicleType;
        /// <summary>
        /// Parked sprite X. It is the right-hand limit for driving and the point where the
        /// automatic return stops, and each upgrade resets it.
        /// </summary>
        private int initialX;
        /// <summary>
        /// Drive mode: 0 for player control, -1 for driving left off-screen to cash in, 1 for
        /// driving back to initialX.
        /// </summary>
        private int autoWalk;

        
        //*****************************************************************
        public Truck(int x, int y) : base (x, y, null)
        {
            // Starts with the sack's 31x31 collision box at the map position.
            mapBoundingBox.X = mapPosition.X + sackMapBox.Left;
            mapBoundingBox.Y = mapPosition.Y + sackMapBox.Top;
            mapBoundingBox.Width = sackMapBox.Width;
            mapBoundingBox.Height = sackMapBox.Height;
            
            spritePosition.X = mapPosition.X;
            spritePosition.Y = mapPosition.Y;
            initialX = (int)spritePosition.X;

            // Blocks the given tile under the parked sack.
            World.BlockTile(x, y, 1, true);
            
            vehicleType = 0;
            autoWalk = 0;
            animation = 1;
            
            // Carriage upgrade: moves the anchor 96 px, or three 32-px tiles, left so the 127-px
            // box extends leftward from the sack spot. It also raises the sprite 32 px for the
            // taller graphic.
            if (vehicleType < 1 && World.GetVehicle() >= World.CARRIAGE_VEHICLE)
            {
                mapPosition.X -= 96;
                mapBoundingBox.X = mapPosition.X + carriageMapBox.Left;
                mapBoundingBox.Y = mapPosition.Y + carriageMapBox.Top;
                mapBoundingBox.Width = carriageMapBox.Width;
                mapBoundingBox.Height = carriageMapBox.Height;
                 
                spritePosition.X = mapPosition.X - 3;
                spritePosition.Y = mapPosition.Y - 32;
                initialX = (int)spritePosition.X;
                
                vehicleType = World.CARRIAGE_VEHICLE;
                
                // Shifting right by 5 divides the pixel X by 32 to get a tile column; this blocks
                // the three columns under the carriage.
                World.BlockTile(mapPosition.X >> 5, mapPosition.Y >> 5, 1, true);
                World.BlockTile( (mapPosition.X >> 5) + 1, mapPosition.Y >> 5, 1, true);
                World.BlockTile( (mapPosition.X >> 5) + 2, mapPosition.Y >> 5, 1, true);
            }
            
            // Truck upgrade. It runs after the carriage step, so from a sack the anchor moves 96 +
            // 32 = 128 px left in total, and vehicleType < 2 keeps it from shifting again.
            if (vehicleType < 2 && World.GetVehicle() == World.TRUCK_VEHICLE)
            {
                mapPosition.X -= 32;
                mapBoundingBox.X = mapPosition.X + truckMapBox.Left;
                mapBoundingBox.Y = mapPosition.Y + truckMapBox.Top;
                mapBoundingBox.Width = truckMapBox.Width;
                mapBoundingBox.Height = truckMapBox.Height;
                 
                spritePosition.X = mapPosition.X - 8;
                spritePosition.Y = mapPosition.Y - 48;
                initialX = (int)spritePosition.X;
                
                vehicleType = World.TRUCK_VEHICLE;
                
                World.BlockTile(mapPosition.X >> 5, mapPosition.Y >> 5, 1, true);
                // Sets the terrain five columns right of the new anchor to 14.
                World.GetCurrentMap().SetTerrain( (mapPosition.X >> 5) + 5, mapPosition.Y >> 5, 14);
            }
        }
        
        
        //*****************************************************************
        public static void Initialize()
        {
            // Animation frames sit side by side in each sheet, so truck frame 2 starts at x = 360.
            carriageSource = new Rectangle[4];
            for (int i = 0; i < 4; i++)
            {
                carriageSource[i] = new Rectangle(i * 128, 0, 128, 64);
            }
            
            truckSource = new Rectangle[4];
            for (int i = 0; i < 4; i++)
            {
                truckSource[i] = new Rectangle(i * 180, 0, 180, 80);
            }
        }


        //*****************************************************************
        public static void LoadContent(ContentManager contentManager)
        {
            vehicleSprite = new Texture2D[2];
            vehicleSprite[0] = contentManager.Load<Texture2D>("Graphics/Carriage");
            vehicleSprite[1] = contentManager.Load<Texture2D>("Graphics/Truck");
        }
        
        
        //*****************************************************************
        public override void Update(GameTime gameTime)
        {
            // The upgrade checks repeat every frame, so a change in World.GetVehicle() is applied
            // to this entity while it is live.
            if (vehicleType < 1 && World.GetVehicle() >= World.CARRIAGE_VEHICLE)
            {
                mapPosition.X -= 96;
                mapBoundingBox.X = mapPosition.X + carriageMapBox.Left;
                mapBoundingBox.Y = mapPosition.Y + carriageMapBox.Top;
                mapBoundingBox.Width = carriageMapBox.Width;
                mapBoundingBox.Height = carriageMapBox.Height;
                 
                spritePosition.X = mapPosition.X - 3;
                spritePosition.Y = mapPosition.Y - 32;
                initialX = (int)spritePosition.X;
                
                vehicleType = World.CARRIAGE_VEHICLE;
                
                World.BlockTile(mapPosition.X >> 5, mapPosition.Y >> 5, 1, true);
                World.BlockTile( (mapPosition.X >> 5) + 1, mapPosition.Y >> 5, 1, true);
                World.BlockTile( (mapPosition.X >> 5) + 2, mapPosition.Y >> 5, 1, true);
            }
            
            if (vehicleType < 2 && World.GetVehicle() == World.TRUCK_VEHICLE)
            {
                mapPosition.X -= 32;
                mapBoundingBox.X = mapPosition.X + truckMapBox.Left;
                mapBoundingBox.Y = mapPosition.Y + truckMapBox.Top;
                mapBoundingBox.Width = truckMapBox.Width;
                mapBoundingBox.Height = truckMapBox.Height;
                 
                spritePosition.X = mapPosition.X - 8;
                spritePosition.Y = mapPosition.Y - 48;
                initialX = (int)spritePosition.X;
                
                vehicleType = World.TRUCK_VEHICLE;
                
                World.BlockTile(mapPosition.X >> 5, mapPosition.Y >> 5, 1, true);
                World.GetCurrentMap().SetTerrain( (mapPosition.X >> 5) + 5, mapPosition.Y >> 5, 14);
            }

            // Driving only happens while the farmer's fade state is -2. Otherwise the vehicle
            // stays where it is.
            if (World.GetFarmer().GetFade() == -2)
            {
                if (autoWalk == -1)
                {
                    base.Update(gameTime);
                    spritePosition.X -= gameTime.ElapsedGameTime.Milliseconds / speedMod[vehicleType];
                    // The off-screen test: the sprite X must pass the camera's left tile edge by
                    // the full vehicle width, so a truck must get 180 px beyond it.
                    if (spritePosition.X < Camera.GetTileX() * 32 - vehicleWidth[vehicleType])
                    {
                    	// Cashes in once, then switches to the return drive.
                    	Main.Sound.PlaySound(Main.Sound.CASH_SOUND);
                        World.GetDashboard().CashIn(false);
                        autoWalk = 1;
                    }          
                }        
                else if (autoWalk == 1)
                {
                    base.Update(gameTime);
                    spritePosition.X += gameTime.ElapsedGameTime.Milliseconds / speedMod[vehicleType];
                    // The return drive ends by snapping to initialX, fading the farmer in and
                    // resetting the multiplier to 1.
                    if (spritePosition.X >= initialX)
                    {
                        spritePosition.X = initialX;
                        autoWalk = 0;
                        animationFrame = 0;
                        World.GetFarmer().FadeIn();
                        World.SetMultiplier(1);
                    }          
                }
                else
                {
                    // At the parked spot, action or use cancels driving and hands control back to
                    // the farmer. The early return skips the movement code below.
                    if (Main.Control.GetPressed() == Main.Control.ACTION_KEY || Main.Control.GetPressed() == Main.Control.USE_KEY)
                    {
                        if (spritePosition.X >= initialX)
                        {
                            Main.Sound.PlaySound(Main.Sound.CANCEL_SOUND);
                            World.GetFarmer().FadeIn();
                            World.SetMultiplier(1);
                            return;
                        }
                    }
                    
                    // Direction 3 drives left and 1 drives right. base.Update is called only on
                    // frames that move, and any other direction holds frame 0.
                    switch (Main.Control.GetDirection())
                    {
                        case 3:
                            base.Update(gameTime);
                            spritePosition.X -= gameTime.ElapsedGameTime.Milliseconds / speedMod[vehicleType];
                            
                            break;
                        case 1:
                            base.Update(gameTime);
                            spritePosition.X += gameTime.ElapsedGameTime.Milliseconds / speedMod[vehicleType];
                            
                            break;
                        default:
                            animationFrame = 0;
                            
                            break;
                    }
                    
                    // Clamps at the parked spot, so the player can never drive right of it.
                    if (spritePosition.X >= initialX)
                    {
                        spritePosition.X = initialX;
                        animationFrame = 0;
                    }
                    
                    // Within 4 px of the camera's left edge, having cash starts the automatic
                    // cash-in drive. Without cash, the sprite is pinned to the edge.
                    if (spritePosition.X < Camera.GetTileX() * 32 + 4 && autoWalk == 0)
                    {
                        if (World.GetDashboard().GetCash(false) > 0)
                        {
                            autoWalk = -1;
                        }
                        else
                        {
                            animationFrame = 0;
                            spritePosition.X = Camera.GetTileX() * 32;
                        }
                    }
                }
            }
        }
        
        
        //*****************************************************************
        public override void Draw(SpriteBatch spriteBatch)
        {
            float depth;
        
            // Picks the sprite from World.GetVehicle() rather than vehicleType. The depth offsets
            // of 16, 20 and 48 differ per vehicle, and each depth is floored at 0.
            switch (World.GetVehicle())
            {
                case World.NO_VEHICLE:
                    depth = (mapPosition.Y - Camera.GetPosition().Y - 16) / 544f;
                    if (depth < 0)
                    {
                        depth = 0;
                    }
            
                    // The sack is drawn from the shared obstacle sheet at source (32, 0).
                    spriteBatch.Draw(Obstacle.GetSprite(), spritePosition - Camera.GetPosition(), sackSource, Color.White, 0, Vector2.Zero, 1.0f, SpriteEffects.None, depth);

                    break;
                case World.CARRIAGE_VEHICLE:
                    depth = (mapPosition.Y - Camera.GetPosition().Y - 20) / 544f;
                    if (depth < 0)
                    {
                        depth = 0;
                    }
            
                    // animationFrame indexes a four-frame array, so it must stay between 0 and 3.
                    spriteBatch.Draw(vehicleSprite[0], spritePosition - Camera.GetPosition(), carriageSource[animationFrame], Color.White, 0, Vector2.Zero, 1.0f, SpriteEffects.None, depth);

                    break;
                case World.TRUCK_VEHICLE:
                    depth = (mapPosition.Y - Camera.GetPosition().Y - 48) / 544f;
                    if (depth < 0)
                    {
                        depth = 0;
                    }

                    spriteBatch.Draw(vehicleSprite[1], spritePosition - Camera.GetPosition(), truckSource[animationFrame], Color.White, 0, Vector2.Zero, 1.0f, SpriteEffects.None, depth);

                    break;
            }
        }
        
        
        //*****************************************************************
        public override bool Activate(int x, int y)
        {
            // Opens the market when the point hits the collision box, and returns whether it did.
            if (Collides(x, y))
            {
                World.AddShopWindow(new Menu.Market());
                return true;
            }
            
            return false;
        }
    }
}
