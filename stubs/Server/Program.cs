// Stands in for the app's web backend (https://www.sleepcloud.example/): command-line start of the replacement server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace CALVOVIK.Server
{
    public static class Program
    {
        public const string DefaultUrl = "http://127.0.0.1:5080";

        public static async Task<int> Main(string[] args)
        {
            string url = DefaultUrl;
            var appUpdates = new List<(UpdateRecord update, string file)>();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--urls" && i + 1 < args.Length) url = args[++i];
                else if (args[i].StartsWith("--urls=", StringComparison.Ordinal)) url = args[i].Substring(7);
                // --app-update VERSION FILE [MEMO] (--forced-app-update: is_force 1): an app update of that file, served here
                else if ((args[i] == "--app-update" || args[i] == "--forced-app-update") && i + 2 < args.Length)
                    appUpdates.Add((new UpdateRecord { is_force = args[i] == "--app-update" ? 0 : 1, version = args[++i] }, args[++i]));
                else if (appUpdates.Count > 0 && appUpdates[^1].update.memo == null && !args[i].StartsWith("--", StringComparison.Ordinal))
                    appUpdates[^1].update.memo = args[i];
            }
            url = url.Split(';')[0];
            BackendServer server;
            try
            {
                server = await BackendServer.StartAsync(url, Console.Out);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("[Server] cannot start: " + e.Message);
                return 1;
            }
            foreach (var (u, file) in appUpdates)
            {
                u.memo ??= "";
                lock (server.Store.Sync) server.Store.Publish(u, server.BaseAddress, new[] { (Path.GetFileName(file), File.ReadAllBytes(file)) });
                Console.WriteLine($"[Server] app update {u.version}{(u.is_force == 1 ? " (forced)" : "")}: {u.url}");
            }
            await server.Stopping;   // Ctrl+C / SIGTERM
            await server.StopAsync();
            return 0;
        }
    }
}
