// Stand-in for the engine's Screen (UnityEngine): the size of the player's screen in pixels.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1920;
    }
}
