// The example that does the engine's part: builds the scenes in code, runs the frame loop at 60 frames a
// second of wall time, and reads typed commands that stand for the player's screen, keyboard and mouse.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Player
{
    public static class Program
    {
        /// <summary>
        /// Returns 0 on quit or at the end of input. Exceptions from Frame, and command exceptions
        /// outside the listed kinds, leave Main.
        /// </summary>
        public static int Main(string[] args)
        {
            var game = new Game(Options.Parse(args));
            var lines = new BlockingCollection<string>();
            // The reader runs in the background, so a ReadLine still waiting does not keep the
            // process alive after the loop ends.
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    lines.Add(line);
                }

                // IsCompleted turns true only once adding is complete and every queued line has
                // been taken, so every line typed before end of input still runs.
                lines.CompleteAdding();
            }) { IsBackground = true };
            reader.Start();

            var clock = Stopwatch.StartNew();
            double next = 0;
            double waitUntil = 0;
            while (true)
            {
                // Command returns a wait in seconds. Until that time passes no line is taken, but
                // frames keep running; for example, a return of 2 delays the next command by two
                // seconds of frames.
                if (clock.Elapsed.TotalSeconds >= waitUntil)
                {
                    if (lines.IsCompleted)
                    {
                        break;
                    }

                    // At most one command is taken per frame.
                    if (lines.TryTake(out string line))
                    {
                        if (line.Trim() == "quit")
                        {
                            break;
                        }

                        try
                        {
                            waitUntil = clock.Elapsed.TotalSeconds + game.Command(line);
                        }
                        catch (Exception e) when (e is ArgumentException or InvalidOperationException or FormatException or IndexOutOfRangeException or KeyNotFoundException)
                        {
                            Console.WriteLine($"Command not done: {e.Message}");
                        }
                    }
                }

                // Targets are counted from the start rather than from the last frame, so after a
                // late frame the sleep turns non-positive and frames run back to back until they
                // catch up.
                next += Game.FrameTime;
                double sleep = next - clock.Elapsed.TotalSeconds;
                if (sleep > 0)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(sleep));
                }

                game.Frame();
            }

            return 0;
        }
    }
}
