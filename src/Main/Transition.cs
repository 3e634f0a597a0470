/*
 * Runs one global screen fade and draws a drought wave effect. FadeIn and FadeOut set the state
 * and a countdown in milliseconds. Update subtracts elapsed time and returns to IDLE once the
 * countdown reaches zero. Draw passes the fade shader a transparency taken from the remaining
 * fraction and draws the render target full-screen through it. Draw and DrawDrought end the sprite
 * batch themselves, so the caller must have begun it, and LoadContent must run before either.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Deadweed.Main
{
    class Transition
    {
        public const int IDLE = 0;
        public const int FADE_IN = 1;
        public const int FADE_OUT = 2;

        private static Effect fadeEffect;
        private static Effect tintEffect;
		private static Effect waveEffect;
        
        private static int state;
        private static float transitionTime;
        private static float transitionMax;
        
        public static void Initialize()
        {
            state = 0;
        }

        public static void LoadContent(ContentManager contentManager)
        {
            fadeEffect = contentManager.Load<Effect>("Effects/Fade");
            tintEffect = contentManager.Load<Effect>("Effects/Tint");
			waveEffect = contentManager.Load<Effect>("Effects/Wave");
        }
        
        public static void Update(GameTime gameTime)
        {
            if (state == IDLE)
                return;

            transitionTime -= gameTime.ElapsedGameTime.Milliseconds;
            if (transitionTime <= 0)
                state = IDLE;
        }

        public static void Draw(SpriteBatch spriteBatch, RenderTarget2D renderTarget, int width, int height)
        {
            switch (state)
            {
                case IDLE:
                    break;
                case FADE_IN:
                    // Rises as time runs out: with 1000 ms set and 250 left, it is 1 - 0.25 =
                    // 0.75.
                    fadeEffect.Parameters["transparency"].SetValue(1 - transitionTime / transitionMax);

                    fadeEffect.Begin();
                    fadeEffect.CurrentTechnique.Passes[0].Begin();

                    spriteBatch.Draw(renderTarget.GetTexture(), new Rectangle(0, 0, width, height), Color.White);

                    // End comes inside the pass, so the queued sprite is submitted while the fade
                    // pass is active.
                    spriteBatch.End();

                    fadeEffect.CurrentTechnique.Passes[0].End();
                    fadeEffect.End();

                    break;
                case FADE_OUT:
                    // Falls as time runs out: with 250 of 1000 ms left, it is 0.25.
                    fadeEffect.Parameters["transparency"].SetValue(transitionTime / transitionMax);

                    fadeEffect.Begin();
                    fadeEffect.CurrentTechnique.Passes[0].Begin();

                    spriteBatch.Draw(renderTarget.GetTexture(), new Rectangle(0, 0, width, height), Color.White);

                    spriteBatch.End();
                    
                    fadeEffect.CurrentTechnique.Passes[0].End();
                    fadeEffect.End();
                    
                    break;
            }
        }
		
		public static void DrawDrought(SpriteBatch spriteBatch, GraphicsDeviceManager graphics, RenderTarget2D renderTarget, int width, int height, float transparency, float time)
        {
            // The tint colour is 1, 0.25, 0, and amplitude is the complement of transparency, so a
            // transparency of 0.2 gives an amplitude of 0.8.
            waveEffect.Parameters["red"].SetValue(1.00f);
            waveEffect.Parameters["green"].SetValue(0.25f);
            waveEffect.Parameters["blue"].SetValue(0.00f);
            waveEffect.Parameters["transparency"].SetValue(transparency);
            waveEffect.Parameters["time"].SetValue(time);
            waveEffect.Parameters["amplitude"].SetValue(1 - transparency);
            
            waveEffect.Begin();
            waveEffect.CurrentTechnique.Passes[0].Begin();
            
            spriteBatch.Draw(renderTarget.GetTexture(), new Rectangle(0, 0, width, height), Color.White);
            
            spriteBatch.End();
            
            waveEffect.CurrentTechnique.Passes[0].End();
            waveEffect.End();
		}

        /// <summary>
        /// Duration is in milliseconds, because Update subtracts milliseconds; a call restarts any
        /// transition already running.
        /// </summary>
        public static void FadeIn(float duration)
        {
            state = FADE_IN;
            transitionMax = transitionTime = duration;
        }

        public static void FadeOut(float duration)
        {
            state = FADE_OUT;
            transitionMax = transitionTime = duration;
        }

        /// <summary>
        /// Callers can wait for IDLE to learn that the fade has finished.
        /// </summary>
        public static int GetState()
        {
            return state;
        }
    }
}
