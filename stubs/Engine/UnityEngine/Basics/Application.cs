// Stand-in for the engine's Application (UnityEngine): how the program was started and where it keeps data.
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Facts about the running player. The example sets them from its start command.
    /// </summary>
    public static class Application
    {
        /// <summary>
        /// True for a run with no window (a server). Set by the example from its --batchmode option.
        /// </summary>
        public static bool isBatchMode { get; set; }

        /// <summary>
        /// False: the example runs as a desktop player (keyboard and mouse, no touches).
        /// A test may set it to run the touch paths.
        /// </summary>
        public static bool isMobilePlatform { get; set; }

        /// <summary>
        /// The folder for data that lasts between runs: "data" under the working folder unless set.
        /// </summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "data");
    }
}
