// The Sumo scene, built in code.
using System;

namespace Player
{
    public static partial class Scenes
    {
        private static void Sumo()
        {
            throw new NotImplementedException("The Sumo scene is being written.");
        }
    }
}
