// Stand-in for the Unity engine: the player (frame loop at 50 frames a second) and its console on standard input.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public static class UnityPlayer
    {
        // Console commands: key = first word of the line, value gets the rest of the line (trimmed).
        public static readonly Dictionary<string, Action<string>> Commands = new Dictionary<string, Action<string>>(StringComparer.OrdinalIgnoreCase);

        static readonly ConcurrentQueue<string> input = new ConcurrentQueue<string>();
        static readonly object printLock = new object();
        static volatile bool inputEnded;
        static int mainThread;
        static volatile bool quitRequested;
        static float waitUntil;
        static string waitLevel;
        static float waitLevelDeadline;

        static UnityPlayer()
        {
            Commands["wait"] = Wait;
            Commands["quit"] = rest => quitRequested = true;
        }

        public static int Main(string[] args)
        {
            mainThread = Environment.CurrentManagedThreadId;
            Console.OutputEncoding = new UTF8Encoding(false);
            // WARBOTS_SCENES names another table (tests use it to point _Start at their own server port).
            Scenes.ReadTable(Environment.GetEnvironmentVariable("WARBOTS_SCENES") ?? Path.Combine(AppContext.BaseDirectory, "Scenes.txt"));
            var reader = new Thread(ReadInput) { IsBackground = true, Name = "console input" };
            reader.Start();
            Scenes.LoadFirst(args.Length > 0 ? args[0] : null);
            double next = Time.realtimeSinceStartup;
            while (!quitRequested)
            {
                RunCommands();
                if (quitRequested)
                {
                    break;
                }
                Time.NextFrame();
                Engine.RunFrame();
                next += 0.02;
                double delay = next - Time.realtimeSinceStartup;
                if (delay > 0)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(delay));
                }
                else if (delay < -0.25)
                {
                    next = Time.realtimeSinceStartup;
                }
            }
            Engine.ForEachBehaviour(mb => Engine.Send(mb, "OnApplicationQuit"));
            foreach (GameObject go in Engine.Live.ToArray())
            {
                if (!go.destroyed && go.transform.parentT == null)
                {
                    Engine.DestroyNow(go);
                }
            }
            Console.Out.Flush();
            Environment.Exit(0);
            return 0;
        }

        // Every GameObject in the scene (active or not), in creation order; prefab assets are not in the scene.
        public static GameObject[] LiveObjects()
        {
            return Engine.Live.FindAll(g => !g.destroyed).ToArray();
        }

        // "Root/Child/Leaf".
        // Root/Child/Leaf; a name that several siblings share gets its place among them, e.g. Item(Clone)[2].
        public static string PathOf(GameObject go)
        {
            var sb = new StringBuilder();
            for (Transform t = go.transform; t != null; t = t.parentT)
            {
                sb.Insert(0, (t.parentT != null ? "/" : "") + NameInPath(t));
            }
            return sb.ToString();
        }

        static string NameInPath(Transform t)
        {
            if (t.parentT == null)
            {
                return t.gameObject.name;
            }
            int place = 0, same = 0;
            foreach (Transform sibling in t.parentT.children)
            {
                if (sibling.gameObject.name == t.gameObject.name && !sibling.gameObject.destroyed)
                {
                    same++;
                    if (sibling == t)
                    {
                        place = same;
                    }
                }
            }
            return same > 1 ? t.gameObject.name + "[" + place + "]" : t.gameObject.name;
        }

        // One line to standard output, whole and flushed (safe from any thread).
        public static void Print(string line)
        {
            lock (printLock)
            {
                Console.Out.WriteLine(line);
                Console.Out.Flush();
            }
        }

        // Unity hands the log callback only the main thread's messages.
        internal static bool OnMainThread
        {
            get { return mainThread == 0 || mainThread == Environment.CurrentManagedThreadId; }
        }

        internal static void RequestQuit()
        {
            quitRequested = true;
        }

        static void ReadInput()
        {
            try
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    input.Enqueue(line);
                }
            }
            catch (IOException)
            {
            }
            inputEnded = true;
        }

        // Runs queued commands between frames until a `wait` holds them back. When piped input ends,
        // the player quits once every command before the end has run (a terminal's end of input does not).
        static void RunCommands()
        {
            while (!quitRequested)
            {
                float now = Time.realtimeSinceStartup;
                if (now < waitUntil)
                {
                    return;
                }
                if (waitLevel != null)
                {
                    if (Scenes.LoadedSince.Contains(waitLevel))
                    {
                        // One more frame, so that the level's scripts have started before the next command.
                        waitLevel = null;
                        return;
                    }
                    else if (now > waitLevelDeadline)
                    {
                        Print("wait " + waitLevel + ": timed out after 30 s (loaded level: '" + Scenes.LoadedName + "')");
                        waitLevel = null;
                    }
                    else
                    {
                        return;
                    }
                }
                bool ended = inputEnded;
                if (!input.TryDequeue(out string line))
                {
                    if (ended && Console.IsInputRedirected)
                    {
                        quitRequested = true;
                    }
                    return;
                }
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                Print("> " + line);
                int space = line.IndexOfAny(new[] { ' ', '\t' });
                string word = space < 0 ? line : line.Substring(0, space);
                string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
                if (Commands.TryGetValue(word, out Action<string> command))
                {
                    try
                    {
                        command(rest);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
                else
                {
                    Print("Unknown command: " + word);
                }
            }
        }

        static void Wait(string rest)
        {
            if (rest.Length == 0)
            {
                Print("wait: give SECONDS or a LEVEL name");
            }
            else if (float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
            {
                waitUntil = Time.realtimeSinceStartup + seconds;
            }
            else
            {
                waitLevel = rest;
                waitLevelDeadline = Time.realtimeSinceStartup + 30f;
            }
        }
    }
}
