using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace CALVOVIK.Tests.App
{
    /// <summary>
    /// Runs the app as a user does: the launcher (stubs/Launcher) with its commands on standard input,
    /// its data in a folder of the test's own, its backend at <see cref="ApiUri"/> when given.
    /// </summary>
    public sealed class AppProcess : IDisposable
    {
        public string DataDir { get; }

        /// <param name="dataDir">The data folder of an earlier run, to start the app again on it.</param>
        public AppProcess(string dataDir = null)
        {
            DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "calvovik-test-" + Guid.NewGuid().ToString("N"));
        }

        public string ApiUri { get; set; }

        /// <summary>The readings files of the bands in range (CALVOVIK_BANDS), ':'-separated.</summary>
        public string Bands { get; set; }

        private Process _process;
        private readonly BlockingCollection<string> _lines = new BlockingCollection<string>();

        /// <summary>The repository's folder (the one with CALVOVIK.sln).</summary>
        public static string Root
        {
            get
            {
                var dir = new DirectoryInfo(AppContext.BaseDirectory);
                while (dir != null && !File.Exists(Path.Combine(dir.FullName, "CALVOVIK.sln")))
                    dir = dir.Parent;
                return dir.FullName;
            }
        }

        static string LauncherDll
        {
            get
            {
                var configuration = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
                return Path.Combine(Root, "stubs", "Launcher", "bin", configuration, "net10.0", "Launcher.dll");
            }
        }

        /// <summary>Starts the launcher and returns what it printed until it went quiet.</summary>
        public string Start(params string[] args)
        {
            var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            start.ArgumentList.Add(LauncherDll);
            foreach (var arg in args)
                start.ArgumentList.Add(arg);
            start.Environment["CALVOVIK_DATA_DIR"] = DataDir;
            if (ApiUri != null)
                start.Environment["CALVOVIK_API_URI"] = ApiUri;
            if (Bands != null)
                start.Environment["CALVOVIK_BANDS"] = Bands;
            _process = Process.Start(start);
            _process.OutputDataReceived += (s, e) => { if (e.Data != null) _lines.Add(e.Data); };
            _process.ErrorDataReceived += (s, e) => { if (e.Data != null) _lines.Add(e.Data); };
            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();
            return Read(TimeSpan.FromSeconds(3));
        }

        /// <summary>Sends one command line and returns what the app printed until it went quiet.</summary>
        public string Send(string command)
        {
            _process.StandardInput.WriteLine(command);
            _process.StandardInput.Flush();
            return Read(TimeSpan.FromSeconds(1.5));
        }

        /// <summary>Sends quit and returns the exit code.</summary>
        public int Quit()
        {
            _process.StandardInput.WriteLine("quit");
            _process.StandardInput.Close();
            if (!_process.WaitForExit(30000))
                _process.Kill();
            return _process.ExitCode;
        }

        /// <summary>Starts the launcher, feeds it all the commands, returns what it printed and its exit code.</summary>
        public (string Output, int ExitCode) Run(string commands, params string[] args)
        {
            var output = new StringBuilder(Start(args));
            foreach (var command in commands.Split('\n', StringSplitOptions.RemoveEmptyEntries))
            {
                if (command == "quit")
                    break;
                output.Append(Send(command));
            }
            return (output.ToString(), Quit());
        }

        /// <summary>Reads until the app has printed the page (or asks a question), then nothing for <paramref name="quiet"/>,
        /// and shows no loading indicator.</summary>
        private string Read(TimeSpan quiet)
        {
            var output = new StringBuilder();
            var loading = false;
            var printed = false;
            var deadline = DateTime.UtcNow + TimeSpan.FromSeconds(30);
            while (DateTime.UtcNow < deadline)
            {
                if (_lines.TryTake(out var line, quiet))
                {
                    output.AppendLine(line);
                    if (line.StartsWith("» [loading"))
                        loading = !line.StartsWith("» [loading done]");
                    else if (line.StartsWith("? "))
                        (loading, printed) = (false, true); // the app waits for the answer
                    else if (Regex.IsMatch(line, @"^\w+Page\b"))
                        printed = true;
                }
                else if (!loading && (printed || _process.HasExited))
                    break;
            }
            return output.ToString();
        }

        /// <summary>The printed line that holds the text (the last one when printed more than once).</summary>
        public static string Line(string output, string text) =>
            Array.FindLast(output.Split('\n'), l => l.Contains(text));

        public void Dispose()
        {
            if (_process != null && !_process.HasExited)
                _process.Kill();
            _process?.Dispose();
            if (Directory.Exists(DataDir))
                Directory.Delete(DataDir, true);
        }
    }
}
