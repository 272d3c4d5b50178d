// Stand-in for the engine's Application (UnityEngine): how the program was started and where it keeps data.
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Set by the example from its start command (--batchmode for a server run).
    /// </summary>
    public static class Application
    {
        public static bool isBatchMode { get; set; }

        public static bool isMobilePlatform { get; set; }

        public static string persistentDataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "data");
    }
}
