/*
 * Wraps one shared Random, created by Initialize, to give inclusive-range integers and random
 * signs.
 */
using System;

namespace Deadweed.Main
{
  static class Dice
  {
    public static Random randomSeed;

    public static void Initialize()
    {
      // Set up random number generator seed.
      randomSeed = new Random();
    }

    /// <summary>
    /// Both bounds are inclusive: GetInt(0, 4) calls Next(5), giving 0 to 4.
    /// </summary>
    public static int GetInt(int minimum, int maximum)
    {
      return (randomSeed.Next(maximum - minimum + 1) + minimum);
    }

    public static int GetPolarity()
    {
      if (randomSeed.Next(2) == 1)
        return (1);
      return (-1);
    }
  }
}
