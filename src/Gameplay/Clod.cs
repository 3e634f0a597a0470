/*
 * A dirt clod particle thrown upward with random sideways and upward speed, pulled down by its own
 * gravity until it falls past a random landing height, then fading out where it stopped.
 * LoadContent must run before any Draw, because every clod shares one static sprite. Movement
 * advances once per Update call and is not scaled by elapsed time. Only the fade counts real
 * milliseconds, and Update returns true once that fade has run out.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace Deadweed.Gameplay
{
    class Clod : Particle
    {
        private const int CLOD_SIZE = 6;
        private const int MAX_VELOCITY_X = 3;
        private const int MIN_VELOCITY_Y = 6;
        private const int MAX_VELOCITY_Y = 30;
        private const int MAX_OFFSET_Y = 48;
        private const int MIN_GRAVITY = 1;
        private const int MAX_GRAVITY = 5;
        /// <summary>
        /// Fade length in milliseconds after landing. Draw divides the time left by it for alpha,
        /// so 100 ms left gives half opacity.
        /// </summary>
        private const float REMAIN_TIME = 200;
        
        private static Rectangle clodSource = new Rectangle(0, 0, CLOD_SIZE, CLOD_SIZE);
        //************************************************************
        private static Texture2D clodSprite;
        
        //************************************************************
        private Vector2 position;
        private Vector2 velocity;
        private Vector2 gravity;
        /// <summary>
        /// Landing height: the clod stops on the first downward step that ends below this Y.
        /// </summary>
        private float destinationY;
        private float remainTime;
        private bool dead;


        //*****************************************************************
        public Clod(int x, int y)
        {
            position = new Vector2(x, y);
            
            // One roll picks the horizontal direction and others pick the speeds. The Y speed is
            // negated so the clod starts by rising, since screen Y grows downward.
            if (Main.Dice.GetInt(0, 1) == 0)
            {
                velocity = new Vector2(Main.Dice.GetInt(0, MAX_VELOCITY_X), -Main.Dice.GetInt(MIN_VELOCITY_Y, MAX_VELOCITY_Y));
            }
            else
            {
                velocity = new Vector2(-Main.Dice.GetInt(0, MAX_VELOCITY_X), -Main.Dice.GetInt(MIN_VELOCITY_Y, MAX_VELOCITY_Y));
            }
            
            // The rolled integer is halved, so a roll of 3 adds 1.5 to the downward speed on each
            // update.
            gravity = new Vector2(0, Main.Dice.GetInt(MIN_GRAVITY, MAX_GRAVITY) / 2f);
            
            // The landing Y may lie up to MAX_OFFSET_Y above or below the spawn point. When it
            // lies above, the clod stops soon after its apex.
            if (Main.Dice.GetInt(0, 1) == 0)
            {
                destinationY = y + Main.Dice.GetInt(0, MAX_OFFSET_Y);
            }
            else
            {
                destinationY = y - Main.Dice.GetInt(0, MAX_OFFSET_Y);
            }
            
            remainTime = REMAIN_TIME;
            dead = false;
        }
        
        
        //*****************************************************************
        public static void LoadContent(ContentManager contentManager)
        {
            clodSprite = contentManager.Load<Texture2D>("Graphics/Clod");
        }


        //*****************************************************************
        public override bool Update(GameTime gameTime)
        {
            if (dead)
            {
                remainTime -= gameTime.ElapsedGameTime.Milliseconds;
                if (remainTime <= 0)
                {
                    return true;
                }
            }
            else
            {
                // Moves before accelerating: with speed -6 and gravity 2.5 the steps are -6, -3.5,
                // -1, then +1.5.
                position += velocity;
                velocity += gravity;
                // Requiring downward speed keeps a clod from landing while it is still rising past
                // destinationY.
                if (position.Y > destinationY && velocity.Y > 0)
                {
                    velocity = gravity = Vector2.Zero;
                    dead = true;
                }
            }
            
            return false;
        }
        
        
        //*****************************************************************
        public override void Draw(SpriteBatch spriteBatch)
        {
            // Depth is the screen Y minus 58, divided by 544 and floored at 0. A clod 330 px below
            // the camera gets 272 / 544 = 0.5.
            float depth = (position.Y - Camera.GetPosition().Y - 58) / 544f;
            if (depth < 0)
            {
                depth = 0;
            }
            
            if (dead)
            {
                spriteBatch.Draw(clodSprite, position - Camera.GetPosition(), clodSource, new Color(1f, 1f, 1f, remainTime / REMAIN_TIME), 0, Vector2.Zero, 1.0f, SpriteEffects.None, depth);
            }
            else
            {
                spriteBatch.Draw(clodSprite, position - Camera.GetPosition(), clodSource, Color.White, 0, Vector2.Zero, 1.0f, SpriteEffects.None, depth);
            }
        }
    }
}
