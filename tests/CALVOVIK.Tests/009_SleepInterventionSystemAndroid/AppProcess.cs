using System;
using System.Diagnostics;
using System.IO;

namespace CALVOVIK.Tests.App
{
    /// <summary>
    /// Runs the app as a user does: the launcher (stubs/Launcher) with its commands on standard input,
    /// its data in a folder of the test's own.
    /// </summary>
    public sealed class AppProcess : IDisposable
    {
        public string DataDir { get; } = Path.Combine(Path.GetTempPath(), "calvovik-test-" + Guid.NewGuid().ToString("N"));

        static string LauncherDll
        {
            get
            {
                var dir = new DirectoryInfo(AppContext.BaseDirectory);
                while (dir != null && !File.Exists(Path.Combine(dir.FullName, "CALVOVIK.sln")))
                    dir = dir.Parent;
                var configuration = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
                return Path.Combine(dir.FullName, "stubs", "Launcher", "bin", configuration, "net10.0", "Launcher.dll");
            }
        }

        /// <summary>Starts the launcher, feeds it the commands, returns what it printed and its exit code.</summary>
        public (string Output, int ExitCode) Run(string commands, params string[] args)
        {
            var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            start.ArgumentList.Add(LauncherDll);
            foreach (var arg in args)
                start.ArgumentList.Add(arg);
            start.Environment["CALVOVIK_DATA_DIR"] = DataDir;
            using var process = Process.Start(start);
            var error = process.StandardError.ReadToEndAsync();
            process.StandardInput.Write(commands);
            process.StandardInput.Close();
            var output = process.StandardOutput.ReadToEnd();
            if (!process.WaitForExit(60000))
                process.Kill();
            return (output + error.Result, process.ExitCode);
        }

        public void Dispose()
        {
            if (Directory.Exists(DataDir))
                Directory.Delete(DataDir, true);
        }
    }
}
