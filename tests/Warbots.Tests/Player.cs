using System.Diagnostics;
using System.Text;

namespace Warbots.Tests
{
    // Runs the built program as a player would: a console script on standard input, the log read back
    // from standard output. Each run gets its own user data folder unless one is handed in.
    internal static class Player
    {
        // The port of the server stand-in that _Start connects to; 0 keeps the table's own.
        public static int ServerPort;

        public static string NewHome()
        {
            return Directory.CreateTempSubdirectory("warbots-").FullName;
        }

        public static string Run(string script, string home = null, string level = null, int seconds = 120, string startup = null, Action<string> onLine = null)
        {
            string bin = AppContext.BaseDirectory.TrimEnd('/');
            string framework = System.IO.Path.GetFileName(bin);
            string configuration = System.IO.Path.GetFileName(System.IO.Path.GetDirectoryName(bin));
            string root = bin;
            while (!File.Exists(System.IO.Path.Combine(root, "Warbots.csproj")))
            {
                root = System.IO.Path.GetDirectoryName(root);
            }
            string dir = System.IO.Path.Combine(root, "bin", configuration, framework);
            var psi = new ProcessStartInfo("dotnet")
            {
                WorkingDirectory = dir,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            psi.ArgumentList.Add(System.IO.Path.Combine(dir, "Warbots.dll"));
            if (level != null)
            {
                psi.ArgumentList.Add(level);
            }
            psi.Environment["XDG_DATA_HOME"] = home ?? NewHome();
            // The scene table's own copy, with _Start's Startup pointed at the test's server and given the startup values.
            string scenes = System.IO.Path.Combine(NewHome(), "Scenes.txt");
            File.WriteAllText(scenes, File.ReadAllText(System.IO.Path.Combine(dir, "Scenes.txt"))
                .Replace("Startup(", "Startup(" + (ServerPort != 0 ? "Port=" + ServerPort + ", " : "") + (startup != null ? startup + ", " : "")));
            psi.Environment["WARBOTS_SCENES"] = scenes;
            var output = new StringBuilder();
            using var process = new Process { StartInfo = psi };
            // onLine sees each line of standard output as it comes (a test may act on the server meanwhile).
            process.OutputDataReceived += (s, e) => { if (e.Data != null) { lock (output) output.AppendLine(e.Data); onLine?.Invoke(e.Data); } };
            process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            process.StandardInput.Write(script.Replace("\r", ""));
            process.StandardInput.Close();
            if (!process.WaitForExit(seconds * 1000))
            {
                process.Kill(true);
                lock (output) output.AppendLine("(timed out)");
            }
            process.WaitForExit();
            lock (output)
            {
                return output.ToString();
            }
        }
    }
}
