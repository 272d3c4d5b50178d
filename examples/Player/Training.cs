// The Training scene, built in code.
using System;

namespace Player
{
    public static partial class Scenes
    {
        private static void Training()
        {
            throw new NotImplementedException("The Training scene is being written.");
        }
    }
}
