/*
 * Console host that loads the first scene and then loops. Each pass advances the engine one frame
 * by the real elapsed time, then runs the queued player commands through Player and
 * EngineHost.keysHeld. A background thread moves stdin lines into a blocking collection, so the
 * frame loop never blocks on input. "wait" pauses command handling while frames keep running. The
 * program ends on "quit", or once input has closed, the queue is empty and any wait has passed.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using com.priravo.game;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The start: runs the game's frames in real time and reads the player's lines.
    /// Arguments: the first scene (login, login2, test), then settings:
    /// --web URL (http://127.0.0.1:18080/), --game HOST:PORT (127.0.0.1:19090).
    /// </summary>
    public static class Program
    {
        private const string HELP = "commands: show | type OBJECT TEXT | click OBJECT METHOD [ARG] | key KEY down|up | wait SECONDS | quit";

        public static void Main(string[] args)
        {
            // The first argument is the scene unless it starts with "--"; with no such argument
            // the scene is "login".
            string scene = args.Length > 0 && !args[0].StartsWith("--") ? args[0] : "login";
            // The bound i + 1 < args.Length ensures every option read here has a following value.
            // A trailing option with no value is ignored.
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--web") GameConfig.WEB_ROOT = args[i + 1];
                if (args[i] == "--game")
                {
                    // The text before the colon becomes the host, and the text after it is parsed
                    // as the port number.
                    GameConfig.GAME_HOST = args[i + 1].Split(':')[0];
                    GameConfig.GAME_PORT = int.Parse(args[i + 1].Split(':')[1]);
                }
            }
            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) lines.Add(line);
                // Marks the end of input, so IsCompleted can become true once the queue is
                // drained.
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            Console.WriteLine(HELP);
            // Scenes.start installs the scene builder and loads the first scene before the first
            // Frame call.
            Scenes.start(scene);
            var clock = Stopwatch.StartNew();
            double last = 0, waitUntil = 0;
            while (true)
            {
                double now = clock.Elapsed.TotalSeconds;
                // The delta is the seconds since the previous pass, so the first frame gets
                // roughly the time since the stopwatch started.
                EngineHost.Frame((float)(now - last));
                last = now;
                string line;
                // Commands are held while a wait is pending. For example, "wait 2" at now = 10
                // sets waitUntil to 12. Since now is unchanged within this pass, the remaining
                // lines stay queued until a pass at 12 s or later.
                while (now >= waitUntil && lines.TryTake(out line))
                {
                    // Splits on spaces and drops empty words. type and click rejoin the trailing
                    // words with single spaces, so repeated spaces inside the text collapse.
                    string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    if (w.Length == 0) continue;
                    Console.WriteLine("> " + line.Trim());
                    if (w[0] == "quit") return;
                    try
                    {
                        // A command with too few words throws when indexing w, and the catch below
                        // prints it.
                        if (w[0] == "wait") waitUntil = now + double.Parse(w[1]);
                        else if (w[0] == "show") Console.WriteLine(Player.show());
                        else if (w[0] == "type") Player.type(w[1], string.Join(" ", w.Skip(2)));
                        else if (w[0] == "click") Player.click(w[1], w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null);
                        else if (w[0] == "key" && w[2] == "down") EngineHost.keysHeld.Add(Enum.Parse<KeyCode>(w[1]));
                        else if (w[0] == "key") EngineHost.keysHeld.Remove(Enum.Parse<KeyCode>(w[1]));
                        else Console.WriteLine(HELP);
                    }
                    catch (Exception e)
                    {
                        // Printing the inner exception shows the message from inside a method
                        // called by click, rather than the reflection wrapper's message.
                        Console.WriteLine("error: " + (e.InnerException ?? e).Message);
                    }
                }
                // IsCompleted is true only after CompleteAdding and once the queue is empty.
                if (lines.IsCompleted && now >= waitUntil) return;
                // The 20 ms sleep keeps the loop to at most about 50 passes per second.
                Thread.Sleep(20);
            }
        }
    }
}
