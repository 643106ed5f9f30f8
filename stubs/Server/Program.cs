// Stand-in for the game's backend as a process: `dotnet run --project stubs/Server [-- --port N] [--seed file.json]`.
// The port defaults to $BRARONIA_BACKEND_PORT, else 5080; the seed file fills the state (BackendState.ApplySeed).
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace BraroNia.Backend
{
    public static class Program
    {
        public static async Task<int> Main(string[] args)
        {
            var port = int.TryParse(Environment.GetEnvironmentVariable("BRARONIA_BACKEND_PORT"), out var envPort) ? envPort : 5080;
            string seed = null;
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length && int.TryParse(args[i + 1], out var argPort)) { port = argPort; i++; }
                else if (args[i] == "--seed" && i + 1 < args.Length) { seed = args[++i]; }
                else { Console.Error.WriteLine("usage: BraroNia.Backend [--port N] [--seed file.json]"); return 2; }
            }

            var state = new BackendState();
            if (seed != null) state.LoadSeed(seed);

            await using var server = await BackendServer.StartAsync(port, state, LogLevel.Information);
            Console.WriteLine("Backend stand-in listening on " + server.BaseUrl);
            await server.WaitForShutdownAsync();
            return 0;
        }
    }
}
