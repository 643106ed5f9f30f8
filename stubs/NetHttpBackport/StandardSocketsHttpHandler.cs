// Stands in for the third-party StandardSocketsHttpHandler backport: hands every request on to .NET's own SocketsHttpHandler.
using System.IO;
using System.Net.Security;
using System.Threading;
using System.Threading.Tasks;

namespace System.Net.Http
{
    public class StandardSocketsHttpHandler : HttpMessageHandler
    {
        readonly SocketsHttpHandler inner = new SocketsHttpHandler();
        readonly HttpMessageInvoker invoker;
        Func<SocketsHttpConnectionContext, CancellationToken, Task<Stream>> connectCallback;

        public StandardSocketsHttpHandler()
        {
            invoker = new HttpMessageInvoker(inner, disposeHandler: false);
        }

        public DecompressionMethods AutomaticDecompression
        {
            get { return inner.AutomaticDecompression; }
            set { inner.AutomaticDecompression = value; }
        }

        /// <summary>
        /// A tuning switch of the backport; accepted, with no effect here.
        /// </summary>
        public bool EnableMultiBufferPumping { get; set; }

        public IWebProxy Proxy
        {
            get { return inner.Proxy; }
            set { inner.Proxy = value; }
        }

        public SslClientAuthenticationOptions SslOptions
        {
            get { return inner.SslOptions; }
            set { inner.SslOptions = value; }
        }

        /// <summary>
        /// Opens the stream of each new connection in place of the default connect. The context
        /// is .NET's own SocketsHttpConnectionContext (it carries the DnsEndPoint the backport's did).
        /// </summary>
        public Func<SocketsHttpConnectionContext, CancellationToken, Task<Stream>> ConnectCallback
        {
            get { return connectCallback; }
            set
            {
                connectCallback = value;
                if (value == null)
                {
                    inner.ConnectCallback = null;
                }
                else
                {
                    inner.ConnectCallback = (context, token) => new ValueTask<Stream>(value(context, token));
                }
            }
        }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            return invoker.SendAsync(request, cancellationToken);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                invoker.Dispose();
                inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
