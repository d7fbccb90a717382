// Stand-in for the part of Android that starts the app: builds the launch Intent (an optional deep link
// on the command line), starts MainActivity on the main thread, then shows the app as text and takes
// commands from standard input (see README): tap, type, pick, back, run, go, wait, screen, quit.
// `run` and `go` stand in for the callers that no view provides: a view model's command, a page by name.
// The bands in range (stubs/Band) come from CALVOVIK_BANDS: readings files separated by ':', one band each.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Input;
using Android.Content;
using CALVOVIK.Droid;
using Prism.Navigation;
using Xamarin.Forms.Platform.Text;

namespace Launcher
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var code = Run(args);
            Environment.Exit(code);     // as Android ends the app's process: the threads that the app left running end too
            return code;
        }

        static int Run(string[] args)
        {
            ActivitySource.AddActivityListener(HttpRequests);
            try
            {
                foreach (var band in Band.SimulatedBand.FromSetting(Environment.GetEnvironmentVariable("CALVOVIK_BANDS")))
                    Plugin.BLE.CrossBluetoothLE.SimulatedPeripherals.Add(band);
            }
            catch (Exception e) when (e is IOException || e is FormatException || e is UnauthorizedAccessException)
            {
                Console.Error.WriteLine("CALVOVIK_BANDS: " + e.Message);
                return 1;
            }
            var intent = args.Length > 0
                ? new Intent(Intent.ActionView, Android.Net.Uri.Parse(args[0]))
                : new Intent(Android.App.Application.Context, typeof(MainActivity));
            MainThread.Run(() => Android.App.Application.Context.StartActivity(intent));
            TextRenderer.Print();

            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    lines.Add(line);
                    MainThread.Wake();
                }
                lines.CompleteAdding();
                MainThread.Wake();
            }) { IsBackground = true }.Start();

            while (true)
            {
                var line = NextLine(lines);
                if (line == null)
                    return 0;
                if (TextConsole.TryAnswer(line))
                {
                    Settle();
                    if (!TextConsole.HasPendingQuestion)
                        TextRenderer.Print();
                    continue;
                }
                if (!Execute(line.Trim()))
                    return 0;
                Settle();
                if (!TextConsole.HasPendingQuestion)
                    TextRenderer.Print();
            }
        }

        static int _requests;

        /// <summary>Counts the app's HTTP requests under way (System.Net.Http's activities).</summary>
        static readonly ActivityListener HttpRequests = new ActivityListener
        {
            ShouldListenTo = source => source.Name == "System.Net.Http",
            Sample = (ref ActivityCreationOptions<ActivityContext> options) => ActivitySamplingResult.AllData,
            ActivityStarted = _ => Interlocked.Increment(ref _requests),
            ActivityStopped = _ => { Interlocked.Decrement(ref _requests); MainThread.Wake(); },
        };

        /// <summary>Runs the app until it is quiet and no HTTP request is under way (at most 15 s for those),
        /// so that a command's page is printed with the replies that it waits for.</summary>
        static void Settle()
        {
            var end = DateTime.UtcNow.AddSeconds(15);
            MainThread.RunUntilIdle();
            while (Volatile.Read(ref _requests) > 0 && DateTime.UtcNow < end)
            {
                MainThread.RunUntil(() => Volatile.Read(ref _requests) == 0, end - DateTime.UtcNow);
                MainThread.RunUntilIdle();
            }
        }

        /// <summary>
        /// Runs the app until the next input line (null at the end of input); when work finishing in the
        /// meantime (a reply from the network, a timer) has put another page on screen, prints it.
        /// </summary>
        static string NextLine(BlockingCollection<string> lines)
        {
            var page = TextRenderer.CurrentPage;
            string line = null;
            while (!MainThread.RunUntil(() => lines.TryTake(out line) || lines.IsCompleted, TimeSpan.FromMilliseconds(300)))
            {
                if (TextRenderer.CurrentPage != page && !TextConsole.HasPendingQuestion)
                {
                    TextRenderer.Print();
                    page = TextRenderer.CurrentPage;
                }
            }
            return line;
        }

        /// <summary>Runs one command on the main thread; false for quit.</summary>
        static bool Execute(string line)
        {
            var parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
                return true;
            string arg(int i) => parts.Length > i ? parts[i] : string.Empty;
            string rest = line.Length > parts[0].Length ? line.Substring(parts[0].Length).Trim() : string.Empty;
            bool done = true;
            switch (parts[0])
            {
                case "quit":
                    return false;
                case "screen":
                    return true;
                case "wait":
                    MainThread.RunFor(TimeSpan.FromSeconds(double.TryParse(arg(1), out var s) ? s : 1));
                    return true;
                case "tap":
                    MainThread.Run(() => done = TextRenderer.Tap(rest));
                    break;
                case "type":
                    MainThread.Run(() => done = TextRenderer.Type(arg(1), arg(2)));
                    break;
                case "pick":
                    MainThread.Run(() => done = TextRenderer.Pick(arg(1), arg(2)));
                    break;
                case "back":
                    MainThread.Run(async () => done = await TextRenderer.BackAsync());
                    break;
                case "run":
                    MainThread.Run(() => done = Run(arg(1), parts.Length > 2 ? parts[2] : null));
                    break;
                case "go":
                    MainThread.Run(async () => done = await GoAsync(arg(1)));
                    break;
                default:
                    Console.WriteLine("commands: tap NAME|TEXT, type NAME TEXT, pick NAME ITEM, back, run COMMAND [PARAMETER], go PAGE, wait SECONDS, screen, quit");
                    return true;
            }
            if (!done)
                Console.WriteLine($"! nothing to {line}");
            return true;
        }

        /// <summary>Executes the command of that name of the current page's view model (with the parameter a web page or list would pass).</summary>
        static bool Run(string name, string parameter)
        {
            var viewModel = TextRenderer.CurrentPage?.BindingContext;
            if (viewModel?.GetType().GetProperty(name)?.GetValue(viewModel) is not ICommand command || !command.CanExecute(parameter))
                return false;
            command.Execute(parameter);
            return true;
        }

        /// <summary>Navigates to the page of that name with the current page's view model's navigation service.</summary>
        static async System.Threading.Tasks.Task<bool> GoAsync(string page)
        {
            var viewModel = TextRenderer.CurrentPage?.BindingContext;
            if (viewModel?.GetType().GetProperty("NavigationService")?.GetValue(viewModel) is not INavigationService navigation)
                return false;
            var result = await navigation.NavigateAsync(page);
            if (result.Exception != null)
                Console.WriteLine("! " + result.Exception.Message);
            return result.Success;
        }
    }
}
