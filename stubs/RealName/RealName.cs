// Stand-in for the real-name verification / anti-addiction library (BraroNia.RealName), a separate
// library that BraroNiaService.AddRealNameIntegration only constructs and hands on. It keeps what it
// is handed; ServerTimePoller syncs its server time through the function it is given, once when it
// is given one (the library's automatic sync), keeping the last time that answered.
using System;
using System.Net.Http;

namespace BraroNia.RealName.Client
{
    public class RealNameClient
    {
        public RealNameClient(HttpClient httpClient, string gatewayUrl)
        {
            HttpClient = httpClient;
            GatewayUrl = gatewayUrl;
        }

        public HttpClient HttpClient { get; }
        public string GatewayUrl { get; }
    }

    public class AntiAddictionClient
    {
        public AntiAddictionClient(RealNameClient realNameClient)
        {
            RealNameClient = realNameClient;
        }

        public RealNameClient RealNameClient { get; }
    }
}

namespace BraroNia.RealName.Utils
{
    public static class ServerTimePoller
    {
        static Func<IObservable<DateTimeOffset>> syncFunc;

        /// <summary>The server time of the last sync that answered; null before one has.</summary>
        public static DateTimeOffset? ServerTime { get; private set; }

        /// <summary>Keeps the function and syncs through it; a failed sync keeps the last time.</summary>
        public static void SetAutoSyncServerTimeFunc(Func<IObservable<DateTimeOffset>> func)
        {
            syncFunc = func;
            syncFunc?.Invoke().Subscribe(new SyncObserver());
        }

        sealed class SyncObserver : IObserver<DateTimeOffset>
        {
            public void OnNext(DateTimeOffset value) => ServerTime = value;

            public void OnError(Exception error)
            {
            }

            public void OnCompleted()
            {
            }
        }
    }
}
