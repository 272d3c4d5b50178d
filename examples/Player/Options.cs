// The start options of the example, over the settings file config.json.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Player
{
    public class Options
    {
        public string BaseURL;
        public string GameServerName;
        public string TokenOverride;
        public string BuildType;
        public bool BatchMode;
        public string DataPath;
        public string Scene = "Boot";

        /// <summary>
        /// Reads config.json beside the executable as the defaults, then lets command-line pairs
        /// override them. For example, "--scene Sumo --batchmode" gives Scene "Sumo" and BatchMode
        /// true, with every other field as the file set it.
        /// </summary>
        public static Options Parse(string[] args)
        {
            string settings = Path.Combine(AppContext.BaseDirectory, "config.json");
            var options = JsonConvert.DeserializeObject<Options>(File.ReadAllText(settings));
            var values = new Dictionary<string, string>();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--batchmode")
                {
                    // This is the only option that takes no value, and it can turn BatchMode on
                    // but never off.
                    options.BatchMode = true;
                }
                else if (args[i].StartsWith("--") && i + 1 < args.Length)
                {
                    // The pre-increment consumes the value so the loop does not read it as a name.
                    // A repeated name keeps its last value, and a name not read below is accepted
                    // and dropped.
                    values[args[i]] = args[++i];
                }
                else
                {
                    // This is reached for a bare word, and for a "--" name that comes last with no
                    // value after it.
                    throw new ArgumentException($"Unknown option {args[i]}");
                }
            }

            // An option absent from the arguments keeps what config.json gave.
            options.BaseURL = values.GetValueOrDefault("--url", options.BaseURL);
            options.TokenOverride = values.GetValueOrDefault("--token", options.TokenOverride);
            options.BuildType = values.GetValueOrDefault("--build", options.BuildType);
            options.DataPath = values.GetValueOrDefault("--data", options.DataPath);
            options.Scene = values.GetValueOrDefault("--scene", options.Scene);
            return options;
        }
    }
}
