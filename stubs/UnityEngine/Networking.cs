// Stand-in for UnityEngine.Networking.UnityWebRequest: a real GET through .NET's HttpClient.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
            DataProcessingError
        }

        public string url { get; set; }
        public int timeout { get; set; }
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest { url = uri };

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation();
            Task.Run(async () =>
            {
                try
                {
                    using (var client = new HttpClient())
                    {
                        if (timeout > 0) client.Timeout = TimeSpan.FromSeconds(timeout);
                        using (var response = await client.SendAsync(new HttpRequestMessage(HttpMethod.Get, url)))
                        {
                            result = response.IsSuccessStatusCode ? Result.Success : Result.ProtocolError;
                            if (!response.IsSuccessStatusCode) error = "HTTP/1.1 " + (long)response.StatusCode;
                        }
                    }
                }
                catch (Exception e)
                {
                    result = Result.ConnectionError;
                    error = e.Message;
                }
                // Done runs on a thread-pool thread, so completed handlers run there too, where
                // Unity raises completed on the main thread.
                op.Done();
            });
            return op;
        }

        public void Dispose()
        {
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal void Done() => Complete();
    }
}

namespace UnityEngine
{
    /// <summary>Android's Java bridge is not on this machine: a class has no statics to hand out.</summary>
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public T GetStatic<T>(string fieldName) => default;
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
