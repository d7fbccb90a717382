// Stands in for the app's web backend (https://www.sleepcloud.example/): command-line start of the replacement server.
// The back office's part: --firmware VERSION FILE [--memo TEXT] [--force] publishes a firmware update at the start.
using System;
using System.IO;
using System.Threading.Tasks;

namespace CALVOVIK.Server
{
    public static class Program
    {
        public const string DefaultUrl = "http://127.0.0.1:5080";

        public static async Task<int> Main(string[] args)
        {
            string url = DefaultUrl, version = null, file = null, memo = "";
            bool force = false;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--urls" && i + 1 < args.Length) url = args[++i];
                else if (args[i].StartsWith("--urls=", StringComparison.Ordinal)) url = args[i].Substring(7);
                else if (args[i] == "--firmware" && i + 2 < args.Length) (version, file) = (args[++i], args[++i]);
                else if (args[i] == "--memo" && i + 1 < args.Length) memo = args[++i];
                else if (args[i] == "--force") force = true;
            }
            url = url.Split(';')[0];
            BackendServer server;
            try
            {
                var firmware = file == null ? null : File.ReadAllBytes(file);
                server = await BackendServer.StartAsync(url, Console.Out);
                if (firmware != null)
                {
                    UpdateRecord u;
                    lock (server.Store.Sync)
                        u = server.Store.Publish(new UpdateRecord { update_type = 1, version = version, memo = memo, is_force = force ? 1 : 0 },
                            server.BaseAddress, new[] { (Path.GetFileName(file), firmware) });
                    Console.WriteLine($"[Server] firmware {u.version} published{(force ? " (forced)" : "")}: {u.url}");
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
