// Stands in for the app's web backend (https://www.sleepcloud.example/): command-line start of the replacement server.
// The back office's part: --firmware VERSION FILE or --app-update VERSION FILE, each followed by [--memo TEXT] [--force],
// publishes a firmware or app update at the start.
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
            var updates = new List<(UpdateRecord update, string file)>();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--urls" && i + 1 < args.Length) url = args[++i];
                else if (args[i].StartsWith("--urls=", StringComparison.Ordinal)) url = args[i].Substring(7);
                else if ((args[i] == "--firmware" || args[i] == "--app-update") && i + 2 < args.Length)
                    updates.Add((new UpdateRecord { update_type = args[i] == "--firmware" ? 1 : 0, version = args[++i], memo = "" }, args[++i]));
                else if (args[i] == "--memo" && i + 1 < args.Length && updates.Count > 0) updates[^1].update.memo = args[++i];
                else if (args[i] == "--force" && updates.Count > 0) updates[^1].update.is_force = 1;
            }
            url = url.Split(';')[0];
            BackendServer server;
            try
            {
                server = await BackendServer.StartAsync(url, Console.Out);
                foreach (var (u, file) in updates)
                {
                    lock (server.Store.Sync) server.Store.Publish(u, server.BaseAddress, new[] { (Path.GetFileName(file), File.ReadAllBytes(file)) });
                    Console.WriteLine($"[Server] {(u.update_type == 1 ? "firmware" : "app update")} {u.version} published{(u.is_force == 1 ? " (forced)" : "")}: {u.url}");
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("[Server] cannot start: " + e.Message);
                return 1;
            }
            await server.Stopping;   // Ctrl+C / SIGTERM
            await server.StopAsync();
            return 0;
        }
    }
}
