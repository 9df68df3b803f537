using System.Diagnostics;
using System.Text;

namespace Warbots.Tests
{
    // Runs the built program as a player would: a console script on standard input, the log read back
    // from standard output. Each run gets its own user data folder unless one is handed in.
    internal static class Player
    {
        // On the Hangar level: "Scout" built from the warehouse's parts as a player would (a new account holds one robot),
        // a gun at K, and put back into the hangar list.
        public const string BuildScout = "click HangarNewController/WarbotListController/Container/E #0\nwait 0.5\n"
            + "type HangarNewController/ConfirmNewWarbot/Input Scout\nclick HangarNewController/ConfirmNewWarbot/Accept\nwait 2\n"
            + "click DetailTab/Shasis/PrefabModuleInfo(Clone)\nwait 1\nclick WAREHOUSE_WHEEL\nwait 1\n" + Fit + "[2]\n" + Install
            + "click DetailTab/Body/PrefabModuleInfo(Clone)\nwait 1\n" + Fit + "[3]\n" + Install
            + "click DetailTab/LeftHand/PrefabModuleInfo(Clone)\nwait 1\n" + Fit + "[2]\n" + Install
            + "click DetailTab/RightHand/PrefabModuleInfo(Clone)\nwait 1\n" + Fit + "[2]\n" + Install
            + "click DetailTab/Scaner/PrefabModuleInfo(Clone)\nwait 1\n" + Fit + "[2]\n" + Install
            + "click WeaponTabButton\nwait 0.5\nclick WeaponTab/LeftDown/PrefabModuleInfo(Clone)\nwait 1\nclick WAREHOUSE_MACHINE_GUNS\nwait 1\n" + Fit + "[2]\n" + Install
            + "click WarbotInfoController/CompleteButton\nwait 2\n";

        // The warehouse list's first entry is the empty part.
        private const string Fit = "click HangarNewController/WarehouseHangarNewController/Modules/Container/ModuleInfoPrefab(Clone)";
        private const string Install = "click HangarNewController/WarehouseHangarNewController/InstallBtn\nwait 1.5\n";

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
