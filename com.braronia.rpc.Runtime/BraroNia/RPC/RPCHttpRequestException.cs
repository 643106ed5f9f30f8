using System.Net;
using System.Net.Http;

namespace BraroNia.RPC
{
    /// <summary>
    /// A reply with a non-success status, with the status and the body as text.
    /// </summary>
    public class RPCHttpRequestException : HttpRequestException
    {
        public HttpStatusCode Status { get; }

        public string Body { get; }

        public RPCHttpRequestException(HttpStatusCode status, string body)
            : base("RPC request failed with HTTP " + (int)status + " (" + status + "): " + body)
        {
            Status = status;
            Body = body;
        }
    }
}
