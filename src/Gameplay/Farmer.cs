using System.Linq;
using Deadweed.Main;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Deadweed.Gameplay
{
	/// <summary>
	/// Protagonist.
	/// </summary>
	class Farmer : Entity
	{
		//offsets to the origin of the entity bounding box, for each orientation - starting from the left
		private static Rectangle farmerMapBox = new Rectangle(5, 37, 23, 21);
		/// <summary>
		/// Muzzle offsets from the sprite origin, indexed by orientation starting from the left, as
		/// the comment above says.
		/// </summary>
		private static int[] farmerMuzzleX = {16, 29, 16, 4};
		private static int[] farmerMuzzleY = {36, 40, 58, 40};

		private static Texture2D farmerSprite;

		/// <summary>
		/// At 60 frames a second about 16 ms pass per frame, so this gives about 2.7 pixels a
		/// frame, or 10 pixels a second.
		/// </summary>
		private const float WALKING_SPEED = 10/60f; //in pixels per millisecond
		/// <summary>
		/// 2 pixels per millisecond for 15 ms, so one hit pushes the farmer about 30 pixels.
		/// </summary>
		private const float KNOCKBACK_SPEED = 2;
		private const float KNOCKBACK_LENGTH = 15f;
		private const float INVULNERABLE_TIME = 800f;

		private const float BLINK_LENGTH = 25f;
		private const int BLINK_COUNT = 10;

		private const int FADE_TIME = 500; //1000f is a second

		private int knockbackDirection;
		private float knockbackTime;
		private float invulnerable;
		private float blinkTime;
		private int blink;

        private int autoWalk; //direction walked automatically when leaving the map; -1 for none
		/// <summary>
		/// fadeStatus -2 means the fade-out has finished and World still has to act on it; time
		/// stops advancing in that state.
		/// </summary>
		private int fadeStatus; //0 fade = draw; -1 fade = do not draw
		private int fadeTime; //500 fade = draw; 0 fade = do not draw

		public Farmer(int x, int y, int direction) : base(x, y, farmerSprite)
		{
            mapPosition.X = x;
            mapPosition.Y = y;
            mapBoundingBox.X = mapPosition.X + farmerMapBox.Left;
            mapBoundingBox.Y = mapPosition.Y + farmerMapBox.Top;
            mapBoundingBox.Width = farmerMapBox.Width;
            mapBoundingBox.Height = farmerMapBox.Height;

			spritePosition.X = mapPosition.X;
			spritePosition.Y = mapPosition.Y;
			orientation = direction;

			knockbackDirection = NO_DIRECTION;
			knockbackTime = 0;
			
			invulnerable = 0;
			blink = -1;

            autoWalk = -1;

            muzzleX = farmerMuzzleX;
            muzzleY = farmerMuzzleY;

            tall = true;

            fadeStatus = 0;
            fadeTime = FADE_TIME;
		}

		public static void LoadContent(ContentManager contentManager)
		{
			farmerSprite = contentManager.Load<Texture2D>("Graphics/Farmer");
		}

		public override void Update(GameTime gameTime)
		{
			base.Update(gameTime);

            //fade
            if (fadeStatus != 0)
            {
                // fadeTime moves by fadeStatus times the frame's milliseconds, so it goes up when
                // fading in and down when fading out.
                if (fadeStatus != -2) //has faded but not set yet, so set in World
                {
                    fadeTime += fadeStatus*gameTime.ElapsedGameTime.Milliseconds;
                }

                //for switching
                if (fadeStatus == -1 && fadeTime <= 0)
                {
                    fadeStatus = -2;
                    return;
                }

                //for spawning
                if (fadeStatus == 1 && fadeTime >= FADE_TIME)
                {
                    fadeStatus = 0;
                }
                // While fading, input, blinking and edge checks are all skipped.
                return;
            }

			//blink
			if (blink > -1)
			{
				blinkTime -= gameTime.ElapsedGameTime.Milliseconds;
				if (blinkTime <= 0)
				{
					blinkTime = BLINK_LENGTH;
					blink++;
					if (blink > BLINK_COUNT)
					{
						blink = -1;
					}
				}
			}

			//auto-walking to another map
			if (autoWalk == 0)
			{
				Move(Control.UP_KEY, gameTime.ElapsedGameTime.Milliseconds*WALKING_SPEED);
				//if going back to the main town, stop walking after the transition is done
				if (Transition.GetState() == 0)
				{
					World.SwitchMap(-1, mapPosition.X);
				}
				return;
			}
			if (autoWalk == 2)
			{
				Move(Control.DOWN_KEY, gameTime.ElapsedGameTime.Milliseconds*WALKING_SPEED);
				//if going back to the main town, stop walking after the transition is done
				if (Transition.GetState() == 0)
				{
					World.SwitchMap(1, mapPosition.X);
				}
				return;
			}
            if (autoWalk == 3)
            {
                Move(Control.LEFT_KEY, gameTime.ElapsedGameTime.Milliseconds*WALKING_SPEED);
                if (Transition.GetState() == 0)
                {
                    World.RecordLastY(mapPosition.Y);
                    // 666 and 69 are passed to World.SwitchMap as markers for the left and right
                    // exits; World decides what they mean.
                    World.SwitchMap(666, 666);
                }
                return;
            }

            if (autoWalk == 1)
            {
                Move(Control.RIGHT_KEY, gameTime.ElapsedGameTime.Milliseconds * WALKING_SPEED);
                if (Transition.GetState() == 0)
                {
                    World.SwitchMap(69, 69);
                }
                return;
            }

			//if hit
			if (knockbackDirection != NO_DIRECTION)
			{
				Move(knockbackDirection, gameTime.ElapsedGameTime.Milliseconds*KNOCKBACK_SPEED);
				knockbackTime -= gameTime.ElapsedGameTime.Milliseconds;
				if (knockbackTime <= 0)
				{
					knockbackDirection = NO_DIRECTION;
				}
			}
			else
			{
				if (invulnerable > 0)
				{
					invulnerable -= gameTime.ElapsedGameTime.Milliseconds;
				}

				//get player input and do stuff accordingly
				switch (Control.GetDirection())
				{
					case Control.UP_KEY:
						World.SetMultiplier(1);
						orientation = Control.UP_KEY;
						if (Move(Control.UP_KEY, gameTime.ElapsedGameTime.Milliseconds*WALKING_SPEED)) //if player moves
						{
							if (animation == STANDING_ANIMATION)
							{
								animation = WALKING_ANIMATION;
								animationFrame = 1; //game starts on frame 0, thus the next frame is 1
								animationTime = 0f;
							}
						}
						//else player stays still
						break;

					case Control.RIGHT_KEY:
						World.SetMultiplier(1);
						orientation = Control.RIGHT_KEY;
						if (Move(Control.RIGHT_KEY, gameTime.ElapsedGameTime.Milliseconds*WALKING_SPEED)) //if player moves
						{
							if (animation == STANDING_ANIMATION)
							{
								animation = WALKING_ANIMATION;
								animationFrame = 1; //game starts on frame 0, thus the next frame is 1
								animationTime = 0f;
							}
						}
						//else player stays still
						break;

					case Control.DOWN_KEY:
						World.SetMultiplier(1);
						orientation = Control.DOWN_KEY;
						if (Move(Control.DOWN_KEY, gameTime.ElapsedGameTime.Milliseconds*WALKING_SPEED)) //if player moves
						{
							if (animation == STANDING_ANIMATION)
							{
								animation = WALKING_ANIMATION;
								animationFrame = 1; //game starts on frame 0, thus the next frame is 1
								animationTime = 0f;
							}
						}
						//else player stays still
						break;

					case Control.LEFT_KEY:
						World.SetMultiplier(1);
						orientation = Control.LEFT_KEY;
						if (Move(Control.LEFT_KEY, gameTime.ElapsedGameTime.Milliseconds*WALKING_SPEED)) //if player moves
						{
							if (animation == STANDING_ANIMATION)
							{
								animation = WALKING_ANIMATION;
								animationFrame = 1; //game starts on frame 0, thus the next frame is 1
								animationTime = 0f;
							}
						}
						//else player stays still
						break;

					case -1: //no input
						offsetX = 0.5f;
						offsetY = 0.5f;
						animation = STANDING_ANIMATION;
						animationFrame = 0; //standing animation only has a single frame to show
						break;

				}
			}

			//knocked back players also get here, so that they're affected by collision detection
			//needed standard code to update position where you're stood now
			mapBoundingBox.X = mapPosition.X + farmerMapBox.Left;
			mapBoundingBox.Y = mapPosition.Y + farmerMapBox.Top;
			spritePosition.X = mapPosition.X;
			spritePosition.Y = mapPosition.Y;

			//if player is off the screen, switch to a new map
			//edge of current map = height * 32
			if (mapBoundingBox.Top < 0 && World.GetCurrentMapType() != Map.ROAD_MAP)
			{
				autoWalk = 0;
                Transition.FadeOut(FADE_TIME);
				return;
			}
            if (mapBoundingBox.Bottom >= World.GetCurrentMap().GetHeight() * 32 && World.GetCurrentMapType() != Map.ROAD_MAP)
            {
				autoWalk = 2;
                Transition.FadeOut(FADE_TIME);
				return;
            }
            if (mapBoundingBox.Left < 0 && World.GetCurrentMapType() != Map.ROAD_MAP)
            {
                autoWalk = 3;
                Transition.FadeOut(FADE_TIME);
                return;
            }

            if (mapBoundingBox.Right >= World.GetCurrentMap().GetWidth() * 32 && World.GetCurrentMapType() == Map.ROAD_MAP)
            {
                autoWalk = 1;
                Transition.FadeOut(FADE_TIME);
                return;
            }

		}

		public override void Draw(SpriteBatch spriteBatch)
		{
            if (fadeStatus != 0)
            {
                // The depth is the screen Y divided by 544 and clamped at 0, so farther-down
                // sprites draw on top. It matches the sort key used while fading.
                float depth = (mapPosition.Y - Camera.GetPosition().Y) / 544f;
                if (depth < 0)
                {
                    depth = 0;
                }
                // Alpha follows fadeTime over 500; for example 250 ms gives 0.5.
                spriteBatch.Draw(agentSprite, spritePosition - Camera.GetPosition(), sources[animationFrame, orientation], new Color(1, 1, 1, fadeTime / 500f), 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, depth);
                return;
            }
			if (blink > -1)
			{
				if (blink % 2 == 0)
				{
					base.Draw(spriteBatch);
				}
			}
			else
			{
				base.Draw(spriteBatch);
			}
		}

		public override bool Hurt(int direction, int damage)
		{
			// A zero-damage hit returns false, with no knockback and no invulnerability.
			if (damage == 0)
			{
				return false;
			}
			// Hits within INVULNERABLE_TIME (800 ms) of the last one are ignored. The timer only
			// counts down after the knockback ends.
			if (invulnerable <= 0)
			{
				World.GetDashboard().AddHealth(-damage);
				if (direction != NO_DIRECTION)
				{
					knockbackDirection = direction;
					knockbackTime = KNOCKBACK_LENGTH;
				}
				blinkTime = BLINK_LENGTH;
				blink = 0;
				animation = STANDING_ANIMATION;

				invulnerable = INVULNERABLE_TIME;

				if (World.GetDashboard().YouAreDead() == 2) //the character died so the game reset
				{
					Sound.PlaySound(Sound.DEATH_SOUND);
                    for (int i = 0; i < 14; i++ )
                    {
                        World.AddParticle(new Gore(mapPosition.X + 17, mapPosition.Y + 48));
                    }
					// On death the farmer is moved far off the map so nothing else can touch or
					// hit him while the game resets.
					mapPosition.X = -1000;
					mapPosition.Y = -1000;
					mapBoundingBox.X = mapPosition.X + farmerMapBox.Left;
					mapBoundingBox.Y = mapPosition.Y + farmerMapBox.Top;
					spritePosition.X = mapPosition.X;
					spritePosition.Y = mapPosition.Y;
				}
				else
				{
					Sound.PlaySound(Sound.HURT_SOUND);
				}

				return true;
			}
			return false;
		}

		public override bool CheckActivate(Entity entity)
		{
			if (entity != null)
			{
				switch (orientation)
				{
					case DIRECTION_UP:
						if (entity.Activate(GetMuzzleX(), GetMuzzleY()))
						{
							return true;
						}
						if (entity.Activate(GetMuzzleX()-11, GetMuzzleY()))
						{
							return true;
						}
						if (entity.Activate(GetMuzzleX()+10, GetMuzzleY()))
						{
							return true;
						}
						break;

					case DIRECTION_RIGHT:
						if (entity.Activate(GetMuzzleX(), GetMuzzleY()))
						{
							return true;
						}
						if (entity.Activate(GetMuzzleX(), GetMuzzleY()-10))
						{
							return true;
						}
						if (entity.Activate(GetMuzzleX(), GetMuzzleY()+11))
						{
							return true;
						}
						break;

					case DIRECTION_DOWN:
						if (entity.Activate(GetMuzzleX(), GetMuzzleY()))
						{
							return true;
						}
						if (entity.Activate(GetMuzzleX(), GetMuzzleY()-11))
						{
							return true;
						}
						if (entity.Activate(GetMuzzleX(), GetMuzzleY()+11))
						{
							return true;
						}
						break;

					case DIRECTION_LEFT:
						if (entity.Activate(GetMuzzleX(), GetMuzzleY()))
						{
							return true;
						}
						if (entity.Activate(GetMuzzleX()-11, GetMuzzleY()))
						{
							return true;
						}
						if (entity.Activate(GetMuzzleX()+11, GetMuzzleY()))
						{
							return true;
						}
						break;
				}
			}
			else
			{
				switch (orientation)
				{
					case DIRECTION_UP:
						if (World.GetCurrentMap().Activate(GetMuzzleX(), GetMuzzleY()))
						{
							return true;
						}
						if (World.GetCurrentMap().Activate(GetMuzzleX() - 11, GetMuzzleY()))
						{
							return true;
						}
						if (World.GetCurrentMap().Activate(GetMuzzleX() + 10, GetMuzzleY()))
						{
							return true;
						}
						break;

					case DIRECTION_RIGHT:
						if (World.GetCurrentMap().Activate(GetMuzzleX(), GetMuzzleY()))
						{
							return true;
						}
						if (World.GetCurrentMap().Activate(GetMuzzleX(), GetMuzzleY() - 10))
						{
							return true;
						}
						if (World.GetCurrentMap().Activate(GetMuzzleX(), GetMuzzleY() + 11))
						{
							return true;
						}
						break;

					case DIRECTION_DOWN:
						if (World.GetCurrentMap().Activate(GetMuzzleX(), GetMuzzleY()))
						{
							return true;
						}
						if (World.GetCurrentMap().Activate(GetMuzzleX(), GetMuzzleY() - 11))
						{
							return true;
						}
						if (World.GetCurrentMap().Activate(GetMuzzleX(), GetMuzzleY() + 11))
						{
							return true;
						}
						break;

					case DIRECTION_LEFT:
						if (World.GetCurrentMap().Activate(GetMuzzleX(), GetMuzzleY()))
						{
							return true;
						}
						if (World.GetCurrentMap().Activate(GetMuzzleX() - 11, GetMuzzleY()))
						{
							return true;
						}
						if (World.GetCurrentMap().Activate(GetMuzzleX() + 11, GetMuzzleY()))
						{
							return true;
						}
						break;
				}
			}
			return false;
		}

		public void FadeOut()
		{
			fadeStatus = -1;
			fadeTime = FADE_TIME;
		}

		public void FadeIn()
		{
			fadeStatus = 1;
			fadeTime = 0;
		}

		public int GetFade()
		{
			return fadeStatus;
		}

		/// <summary>
		/// The incoming x is treated as a centre; the farmer's origin goes 16 pixels to its left.
		/// Only mapPosition.X changes here; the boxes catch up on the next Update.
		/// </summary>
		public void SetX(int x)
		{
			mapPosition.X = x - 16;
		}
	}
}
