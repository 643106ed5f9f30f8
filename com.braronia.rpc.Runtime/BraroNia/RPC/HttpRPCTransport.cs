/*
 * Sends RPC payloads as HTTP POST requests to one base URL and returns each response body as an
 * in-memory stream. The constructor builds one of two handler stacks. When SafeDNSResolver reports
 * the OS unsupported, it uses a plain HttpClientHandler. Otherwise it uses a
 * StandardSocketsHttpHandler whose connect callback can pick an address from SafeDNSResolver and
 * enlarge socket buffers. Either stack may be wrapped in HttpRetryHandler. Both Call overloads set
 * a content type and go through the timeout wrapper into realCall. realCall turns a cancelled
 * HttpRequestException into null, and the wrapper reports that null as TimeoutException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace BraroNia.RPC {
    /// <summary>
    /// Every request goes through the single HttpClient built in the constructor, so default
    /// headers and OverrideHost apply to all calls made through this instance.
    /// </summary>
    class HttpRPCTransport : RPCTransport {
        private readonly string serverURL;
        /// <summary>
        /// BaseAddress is set to serverURL at construction, and request paths are resolved against
        /// it as relative URIs.
        /// </summary>
        internal readonly HttpClient InternalClient;
        
        /// <summary>
        /// When it is not null or whitespace, this value replaces the Host header of each request,
        /// while the connection itself still targets the base URL's host.
        /// </summary>
        internal string OverrideHost { get; set; }

        /// <summary>
        /// Assigning this clears every default header, including any added earlier through
        /// AddHeader, and then adds the given pairs.
        /// </summary>
        internal Dictionary<string, string> CustomHeaders {
            set {
                InternalClient.DefaultRequestHeaders.Clear();
                foreach (KeyValuePair<string, string> kv in value) {
                    InternalClient.DefaultRequestHeaders.Add(kv.Key, kv.Value);
                }
            }
        }

        /// <summary>
        /// Adds to the existing default headers without clearing them first.
        /// </summary>
        internal void AddHeader(string key, string value) {
            InternalClient.DefaultRequestHeaders.Add(key, value);
        }

        private X509CertificateCollection clientCertificates;
        
        internal X509CertificateCollection ClientCertificates {
            set {
                clientCertificates = value;
            }
        }

        /// <summary>
        /// The proxy argument takes precedence over RPCClient.GlobalProxy, and with neither set no
        /// proxy is assigned. useCustomDNS matters only on the sockets-handler path. The TrustAll
        /// case leaves the handler's certificate settings unchanged.
        /// </summary>
        public HttpRPCTransport(string url, System.Net.IWebProxy proxy, bool useCustomDNS,
            RPCClient.CertificateValidationPolicy certPolicy, HttpRetryOptions retryOptions) {
            serverURL = url;
            System.Net.IWebProxy internalProxy = null;
            if (proxy != null) {
                internalProxy = proxy;
            } else if (RPCClient.GlobalProxy != null) {
                internalProxy = RPCClient.GlobalProxy;
            }
            // On this path useCustomDNS is ignored, and the constructor returns early so the
            // sockets-handler setup below never runs.
            if (!SafeDNSResolver.IsOSSupported()) {
                UnityEngine.Debug.Log("Turning off custom resolver due to compatibility issues");
                var httpClientHandler = new HttpClientHandler {
                    AutomaticDecompression = System.Net.DecompressionMethods.GZip | System.Net.DecompressionMethods.Deflate
                };
                
                if (internalProxy != null) {
                    httpClientHandler.Proxy = internalProxy;
                }
                
                switch (certPolicy) {
                    case RPCClient.CertificateValidationPolicy.TrustAll:
                        break;
                    case RPCClient.CertificateValidationPolicy.CheckCertificateRevocation:
                        httpClientHandler.CheckCertificateRevocationList = true;
                        break;
                    case RPCClient.CertificateValidationPolicy.ValidateBraroNiaHosts:
                    case RPCClient.CertificateValidationPolicy.Custom:
                        var cb = RPCClient.GetStrictBraroniaCertificateValidationCallback();
                        // The strict callback is fetched once, at construction. The lambda only
                        // adapts it to the handler's delegate type.
                        httpClientHandler.ServerCertificateCustomValidationCallback = (sender, certificate, chain, sslPolicyErrors) =>
                            cb(sender, certificate, chain, sslPolicyErrors);
                        break;
                }

                HttpMessageHandler innerHandler = httpClientHandler;
                // Wrap with retry handler if enabled
                if (retryOptions?.MaxRetries > 0) {
                    innerHandler = new HttpRetryHandler(httpClientHandler, retryOptions);
                }
                
                InternalClient = new HttpClient(innerHandler);
                InternalClient.BaseAddress = new Uri(serverURL);
                return;
            }
            
            StandardSocketsHttpHandler handler = new StandardSocketsHttpHandler();
            handler.AutomaticDecompression = System.Net.DecompressionMethods.GZip | System.Net.DecompressionMethods.Deflate;
            handler.EnableMultiBufferPumping = true;
            if (internalProxy != null) {
                handler.Proxy = internalProxy;
            }

            switch (certPolicy) {
                case RPCClient.CertificateValidationPolicy.TrustAll:
                    break;
                case RPCClient.CertificateValidationPolicy.CheckCertificateRevocation:
                    handler.SslOptions.CertificateRevocationCheckMode = X509RevocationMode.Online;
                    break;
                case RPCClient.CertificateValidationPolicy.ValidateBraroNiaHosts:
                case RPCClient.CertificateValidationPolicy.Custom:
                    handler.SslOptions.RemoteCertificateValidationCallback =
                        RPCClient.GetStrictBraroniaCertificateValidationCallback();
                    break;
            }
            
            if (useCustomDNS) {
                handler.ConnectCallback = SocketConnectCallback;
            }
            
            HttpMessageHandler socketsInnerHandler = handler;
            // Wrap with retry handler if enabled
            if (retryOptions?.MaxRetries > 0) {
                socketsInnerHandler = new HttpRetryHandler(handler, retryOptions);
            }
            
            InternalClient = new HttpClient(socketsInnerHandler);
            InternalClient.BaseAddress = new Uri(serverURL);
        }

        /// <summary>
        /// The payload is encoded as UTF-8 and sent as JSON. Because the await sits inside the
        /// using block, the MemoryStream lives until the request has finished.
        /// </summary>
        public override async Task<Stream> Call(string path, string payload, int timeoutMS) {
            using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(payload)))
                return await Call(path, "application/json", ms, timeoutMS)
                    .ConfigureAwait(false);
        }
        public override Task<Stream> Call(string path, Stream payload, int timeout) =>
            Call(path, "application/octet-stream", payload, timeout);

        /// <summary>
        /// A positive timeout is in milliseconds and cancels the token after that delay. A null
        /// result from realCall then means cancellation and becomes TimeoutException. With zero or
        /// a negative timeout, the request is sent with no token and a null check is never made.
        /// </summary>
        private async Task<Stream> Call(string path, string contentType, Stream payload, int timeout) {
            if (timeout > 0) {
                using (var cancelToken = new CancellationTokenSource(timeout)) {
                    var stream = await realCall(path, contentType, payload, cancelToken.Token);
                    if (stream == null) {
                        throw new TimeoutException("RPC timeout");
                    }
                    return stream;
                }
            }
            
            return await realCall(path, contentType, payload);
        }

        async Task<Stream> realCall(string path, string contentType, Stream payload,
            CancellationToken cancelToken = default(CancellationToken))
        {
            try
            {
                using (var request = new HttpRequestMessage())
                {
                    // The content reads the caller's stream from its current position through a
                    // 65536-byte buffer. Disposing the request disposes this content and the
                    // stream with it.
                    var content = new StreamContent(payload, 1024 * 64);
                    content.Headers.ContentType = MediaTypeHeaderValue.Parse(contentType);
                    request.Method = HttpMethod.Post;
                    request.Content = content;
                    // The path is resolved against BaseAddress by standard URI rules. With base
                    // path /api/, the path Call gives /api/Call. With base path /api and no
                    // trailing slash, the last segment is replaced, so the same path gives /Call.
                    request.RequestUri = new Uri(path, UriKind.Relative);

                    if (!string.IsNullOrWhiteSpace(OverrideHost))
                    {
                        request.Headers.Host = OverrideHost;
                    }

                    using (var response = await InternalClient.SendAsync(request, cancelToken).ConfigureAwait(false))
                    {
                        // Any non-success status becomes RPCHttpRequestException, which carries
                        // the status code and the body read as text.
                        if (!response.IsSuccessStatusCode)
                        {
                            var rpcHttpStatusCode = response.StatusCode;
                            var errorMessage = await response.Content.ReadAsStringAsync();
                            throw new RPCHttpRequestException(rpcHttpStatusCode, errorMessage);
                        }
                        
                        // The whole body is copied into memory before the response is disposed.
                        // That keeps the returned stream readable after the using block, and it is
                        // rewound to position 0.
                        var responseStream = new MemoryStream();
                        
                        await response.Content.CopyToAsync(responseStream);
                        responseStream.Seek(0, SeekOrigin.Begin);
                         
                        return responseStream;
                    }
                }
            }
            
            catch (HttpRequestException) when (cancelToken.IsCancellationRequested)
            {
                // This catch only matches when the token was cancelled. Without a timeout the
                // default token never cancels, so HttpRequestException propagates to the caller.
                return null; // timeout
            }
        }

        /// <summary>
        /// Keeps only the scheme, host and any non-default port of serverURL and drops the path and
        /// query.
        /// </summary>
        public override string GetServerAddress() {
            var uri = new Uri(serverURL);
            return uri.GetLeftPart(UriPartial.Authority);
        }

        /// <summary>
        /// Shared by every connect callback to choose among resolved addresses.
        /// </summary>
        static Random dnsPickerRand = new Random();

        /// <summary>
        /// Opens the TCP connection for the sockets handler and returns a NetworkStream that owns
        /// the connected socket.
        /// </summary>
        async static Task<Stream> SocketConnectCallback(
            SocketsHttpConnectionContext ctx, CancellationToken cancellationToken) {
            var args = new ConnectEventArgs();
            args.Initialize(cancellationToken);

            try {
                args.RemoteEndPoint = ctx.DnsEndPoint;

                // Empty hosts and IP literals skip resolution and connect to the DnsEndPoint as
                // given. The same happens when the resolver returns null or an empty array.
                if (!string.IsNullOrEmpty(ctx.DnsEndPoint.Host) && !System.Net.IPAddress.TryParse(ctx.DnsEndPoint.Host, out System.Net.IPAddress _)) {
                    var ips = await SafeDNSResolver.Resolve(ctx.DnsEndPoint.Host).ConfigureAwait(false);
                    if (ips != null && ips.Length != 0) {
                        // Random.Next() is never negative, so the modulo always gives a valid
                        // index. For example, with 3 addresses and Next() returning 10, idx is 1.
                        int idx = dnsPickerRand.Next() % ips.Length;
                        args.RemoteEndPoint = new System.Net.IPEndPoint(ips[idx], ctx.DnsEndPoint.Port);
                    }
                }

                // A true result means the connect is still pending. It is awaited while a token
                // registration cancels the attempt if the token fires. A false result means it
                // completed synchronously, and only SocketError needs checking.
                if (Socket.ConnectAsync(SocketType.Stream, ProtocolType.Tcp, args))
                {
                    using (cancellationToken.Register(s => Socket.CancelConnectAsync((ConnectEventArgs)s), args))
                    {
                        await args.Builder!.Task.ConfigureAwait(false);
                    }
                        
                }
                else if (args.SocketError != SocketError.Success)
                {
                    throw new SocketException((int)args.SocketError);
                }

                var socket = args.ConnectSocket!;
                // Turns off Nagle's algorithm so small writes are sent without waiting to
                // coalesce.
                socket.NoDelay = true;
                
                int customReceiveBufferSize = 2097152; // 2 MB in bytes 
                int customSendBufferSize = 524288; // 512 KB in bytes 
                
                UnityEngine.Debug.Log($"socket.ReceiveBufferSize: {socket.ReceiveBufferSize}");
                UnityEngine.Debug.Log($"socket.SendBufferSize: {socket.SendBufferSize}");
                    
                // Buffers are only ever raised: the receive buffer to 2097152 bytes (2 MiB) and
                // the send buffer to 524288 bytes (512 KiB). A socket that already reports larger
                // sizes keeps them.
                if (socket.ReceiveBufferSize < customReceiveBufferSize)
                {
                    socket.ReceiveBufferSize = customReceiveBufferSize;
                }
                if (socket.SendBufferSize < customSendBufferSize)
                {
                    socket.SendBufferSize = customSendBufferSize;
                }

                return new NetworkStream(socket, ownsSocket: true);
            }
            catch (Exception ex) {
                // An error that CancellationHelper treats as cancellation is rethrown as
                // OperationCanceledException. Anything else is wrapped in HttpRequestException
                // with the original as its inner exception.
                throw CancellationHelper.ShouldWrapInOperationCanceledException(ex, cancellationToken) ?
                    CancellationHelper.CreateOperationCanceledException(ex, cancellationToken) :
                    new HttpRequestException(ex.Message, ex);
            }
            finally {
                // This runs on every path. The socket stays open after success because the
                // returned NetworkStream owns it.
                args.Clear();
                args.Dispose();
            }
        }
    }
}
