// The City scene, built in code.
using System;

namespace Player
{
    public static partial class Scenes
    {
        private static void City()
        {
            throw new NotImplementedException("The City scene is being written.");
        }
    }
}
