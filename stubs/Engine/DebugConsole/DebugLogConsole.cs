// Stand-in for IngameDebugConsole's DebugLogConsole (the in-game debug console).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace IngameDebugConsole
{
    /// <summary>
    /// Keeps named commands that each take one argument, and runs a typed line against them,
    /// writing every message to standard output with Console.WriteLine; the real IngameDebugConsole
    /// reports through Unity's log and its in-game console window instead.
    /// </summary>
    public static class DebugLogConsole
    {
        private sealed class Command
        {
            public string Name;
            public string Description;
            public Type ParameterType;
            public Action<object> Run;
        }

        private static readonly object Sync = new object();

        private static readonly Dictionary<string, Command> Commands =
            new Dictionary<string, Command>(StringComparer.OrdinalIgnoreCase);

        public static void AddCommand<T>(string command, string description, Action<T> method)
        {
            if (string.IsNullOrWhiteSpace(command))
            {
                throw new ArgumentException("A console command needs a name.", nameof(command));
            }

            if (method == null)
            {
                throw new ArgumentNullException(nameof(method));
            }

            Command entry = new Command
            {
                Name = command.Trim(),
                Description = description,
                ParameterType = typeof(T),
                Run = argument => method((T)argument)
            };

            lock (Sync)
            {
                Commands[entry.Name] = entry;
            }
        }

        /// <summary>
        /// Runs a typed line such as "SetServer Moscow": the first word names the command, the rest
        /// is its argument; a failure is reported on the console and gives false.
        /// </summary>
        public static bool ExecuteCommand(string line)
        {
            string text = line == null ? "" : line.Trim();
            if (text.Length == 0)
            {
                Console.WriteLine("Console: no command given.");
                return false;
            }

            int split = IndexOfWhiteSpace(text);
            string name = split < 0 ? text : text.Substring(0, split);
            string argumentText = split < 0 ? "" : text.Substring(split + 1).Trim();

            Command command;
            List<Command> known;
            lock (Sync)
            {
                Commands.TryGetValue(name, out command);
                known = new List<Command>(Commands.Values);
            }

            if (command == null)
            {
                Console.WriteLine($"Console: unknown command \"{name}\".");
                foreach (Command entry in known)
                {
                    Console.WriteLine($"  {entry.Name} ({entry.ParameterType.Name}): {entry.Description}");
                }

                return false;
            }

            if (argumentText.Length == 0)
            {
                Console.WriteLine($"Console: {command.Name} needs an argument ({command.ParameterType.Name}).");
                return false;
            }

            object argument;
            if (!TryConvert(argumentText, command.ParameterType, out argument))
            {
                Console.WriteLine($"Console: \"{argumentText}\" is not a {command.ParameterType.Name} for {command.Name}.");
                return false;
            }

            try
            {
                command.Run(argument);
            }
            catch (Exception exception)
            {
                Console.WriteLine($"Console: {command.Name} failed: {exception}");
                return false;
            }

            return true;
        }

        private static int IndexOfWhiteSpace(string text)
        {
            for (int i = 0; i < text.Length; i++)
            {
                if (char.IsWhiteSpace(text[i]))
                {
                    return i;
                }
            }

            return -1;
        }

        private static bool TryConvert(string text, Type type, out object value)
        {
            if (type == typeof(string))
            {
                value = text;
                return true;
            }

            try
            {
                value = Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception exception) when (exception is FormatException || exception is InvalidCastException || exception is OverflowException)
            {
                value = null;
                return false;
            }
        }
    }
}
