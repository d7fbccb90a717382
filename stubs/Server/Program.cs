// Stands in for the app's web backend (https://www.sleepcloud.example/): command-line start of the replacement server.
using System;
using System.Threading.Tasks;

namespace CALVOVIK.Server
{
    public static class Program
    {
        public const string DefaultUrl = "http://127.0.0.1:5080";

        public static async Task<int> Main(string[] args)
        {
            string url = DefaultUrl;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--urls" && i + 1 < args.Length) url = args[++i];
                else if (args[i].StartsWith("--urls=", StringComparison.Ordinal)) url = args[i].Substring(7);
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
            await server.Stopping;   // Ctrl+C / SIGTERM
            await server.StopAsync();
            return 0;
        }
    }
}
