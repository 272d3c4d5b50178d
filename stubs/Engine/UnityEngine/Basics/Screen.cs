// Stand-in for the engine's Screen (UnityEngine): the size of the player's screen in pixels.
namespace UnityEngine
{
    /// <summary>
    /// The screen the example stands for: 1920 by 1080 unless the example sets another size.
    /// </summary>
    public static class Screen
    {
        public static int width { get; set; } = 1920;

        public static int height { get; set; } = 1080;
    }
}
