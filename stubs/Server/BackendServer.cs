// Stand-in for the game's backend host: starts the endpoints on 127.0.0.1 (in-process for tests,
// or from Program for a run) and hands back where it listens and the state it answers from.
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using BraroNia.Backend.Endpoints;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace BraroNia.Backend
{
    public sealed class BackendServer : IDisposable, IAsyncDisposable
    {
        private readonly WebApplication app;

        /// <summary>Where it listens, e.g. "http://127.0.0.1:5080" (no trailing slash).</summary>
        public string BaseUrl { get; }
        public int Port { get; }
        public BackendState State { get; }

        private BackendServer(WebApplication app, BackendState state)
        {
            this.app = app;
            State = state;
            var address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            Port = new Uri(address).Port;
            BaseUrl = "http://127.0.0.1:" + Port;
            state.Accounts.LegacyGatewayHost ??= BaseUrl;
        }

        /// <summary>Starts on 127.0.0.1:port (0: a free port) with the given state, or an empty one.</summary>
        public static BackendServer Start(int port = 0, BackendState state = null, LogLevel logLevel = LogLevel.Warning) =>
            Task.Run(() => StartAsync(port, state, logLevel)).GetAwaiter().GetResult();

        public static async Task<BackendServer> StartAsync(int port = 0, BackendState state = null, LogLevel logLevel = LogLevel.Warning)
        {
            state ??= new BackendState();
            var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.SetMinimumLevel(logLevel);
            builder.WebHost.ConfigureKestrel(options => options.Listen(IPAddress.Loopback, port));
            // Api.Player finds the sessions through it.
            builder.Services.AddSingleton(state);
            var app = builder.Build();

            // One Map call per service; later services add their own files under Endpoints/.
            CoreEndpoints.Map(app, state);
            UserAuthEndpoints.Map(app, state);
            UserProfileEndpoints.Map(app, state);
            MailEndpoints.Map(app, state);
            AgreementEndpoints.Map(app, state);
            ArenaEndpoints.Map(app, state);
            GameEndpoints.Map(app, state);
            CloudSaveEndpoints.Map(app, state);
            PayEndpoints.Map(app, state);

            await app.StartAsync().ConfigureAwait(false);
            return new BackendServer(app, state);
        }

        /// <summary>Completes when the host shuts down (Ctrl+C for a run, or StopAsync).</summary>
        public Task WaitForShutdownAsync() => app.WaitForShutdownAsync();

        public Task StopAsync() => app.StopAsync();

        public async ValueTask DisposeAsync()
        {
            await app.StopAsync().ConfigureAwait(false);
            await app.DisposeAsync().ConfigureAwait(false);
        }

        /// <summary>Runs off the caller's thread, so a caller's SynchronizationContext (the engine's main
        /// thread) that nobody pumps while it waits cannot hold the shutdown up.</summary>
        public void Dispose() => Task.Run(() => DisposeAsync().AsTask()).GetAwaiter().GetResult();
    }
}
