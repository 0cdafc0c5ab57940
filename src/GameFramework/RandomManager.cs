using System;

namespace MelraRel.Android.GameFramework
{
    /// <summary>
    /// The game's one random number generator.
    /// </summary>
    public static class RandomManager
    {
        private static readonly Random current = new Random();

        public static Random Current
        {
            get { return current; }
        }
    }
}
