using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Deadweed.Gameplay
{
	/*
	 *	Deadweed.Gameplay.Particle;
	 */
	class Particle
	{
		/*
		 *	Update particle.
		 */
		public virtual bool Update( GameTime gameTime )
		{
			// Returning true means the particle is finished and can be removed; the base particle
			// ends at once.
			return true;
		}

		/*
		 *	Draw particle.
		 */
		public virtual void Draw( SpriteBatch spriteBatch )
		{
			// do nothing
		}

		/*
		 *	Returns whether particle is smoke.
		 */
		public virtual bool IsSmoke()
		{
			return false;
		}
	}
}
