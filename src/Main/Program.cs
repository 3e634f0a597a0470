using System;

namespace Deadweed.Main
{
#if WINDOWS || XBOX

	/*
	 *	Main program class.
	 */
	static class Program
	{
		/**
		 *	Main game entry point
		 */
		static void Main( string[] args )
		{
			try
			{
				// start game
				using ( Game game = new Game() )
				{
					game.Run();
				}
			}
			catch( Exception e )
			{
				// print exception
				System.Windows.Forms.MessageBox.Show( e.ToString() );
			}
		}
	}

#endif
}
