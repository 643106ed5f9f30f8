/*
 * Builds an RPC client whose transport is created in the background. The Builder either takes an
 * override address or asks a resolve endpoint for one, then wraps it in an HTTP or HTTPS transport
 * and hands the pending task to RPCClient. Every RPCClient call first awaits that one shared task,
 * so calls made before resolution finishes simply wait for it. A call either packs a binary
 * NetPack whose opcode comes from an enum value, or serializes a request object as JSON; binary
 * replies are decoded by RPCTransport from a leading flag. Static helpers supply a certificate
 * validation callback that tolerates expiry-only chain errors and checks certain hosts against
 * listed thumbprints.
 */
using System;
using System.Collections.Generic;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Net;
using System.Net.Http;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using ByteBuffer;
using UnityEngine;
using Newtonsoft.Json;

namespace BraroNia.RPC
{
    /// <summary>
    /// Client facade over an RPCTransport that is still being resolved; instances come only from
    /// Builder.Build or a subclass, because both constructors are protected.
    /// </summary>
    public class RPCClient
    {
        /// <summary>
        /// The Builder only stores this value and passes it unchanged to HttpRPCTransport.
        /// </summary>
        public enum CertificateValidationPolicy
        {
            /// <summary>
            /// Trust all certificates
            /// </summary>
            TrustAll,
            /// <summary>
            /// Ignore certificate errors caused by certificate expiration
            /// </summary>
            Loose,
            /// <summary>
            /// Specify trusted CA certificate hash, with stronger checks
            /// </summary>
            ValidateBraroNiaHosts,
            /// <summary>
            /// The platform's validation, with the revocation status of each certificate checked online
            /// </summary>
            CheckCertificateRevocation,
            /// <summary>
            /// The SDK's own validation callback, the same strict checks as ValidateBraroNiaHosts
            /// </summary>
            Custom
        }

        /// <summary>
        /// Fluent configuration; each With/Add method sets one field and returns the same builder.
        /// Fields are read when MakeTransport runs, and most of them only after the resolve request
        /// completes, so the builder should not be changed after Build.
        /// </summary>
        public class Builder
        {
            /// <summary>
            /// Used whenever no custom resolve URL is set, both for the address lookup and for
            /// OverrideHost on HTTPS.
            /// </summary>
            static readonly string DefaultResolveURL = "https://game.braronia.com:17233";
            string resolveURL;
            /// <summary>
            /// When non-null, this address is used as given and no resolve request is made.
            /// </summary>
            string serverOverride;
            string game = string.Empty;
            TransportType transportType;
            /// <summary>
            /// Stays null until WithClientCertificates is first called, so an HTTPS transport may
            /// receive a null collection.
            /// </summary>
            X509Certificate2Collection clientCertificates;
            Dictionary<string, string> customHeaders = new Dictionary<string, string>();
            /// <summary>
            /// The default is Loose, but calling WithCertificateValidationPolicy() with no argument
            /// switches to ValidateBraroNiaHosts, because that is the parameter's default.
            /// </summary>
            CertificateValidationPolicy certificateValidationPolicy = CertificateValidationPolicy.Loose;
            System.Net.IWebProxy proxy;
            bool useSafeDNS;
            HttpRetryOptions httpRetryOptions = new HttpRetryOptions();

            /// <summary>
            /// Returns at once; MakeTransport runs on its own, and its task, whose result may be
            /// null, becomes the client's shared transport.
            /// </summary>
            public RPCClient Build()
            {
                return new RPCClient(MakeTransport());
            }

            /// <summary>
            /// If this function is called, the server's address will be set directly to the specified url instead of resolved from game giver server.
            /// It is recommended to only use this for  debugging purposes.
            /// </summary>
            /// <param name="url">url the specific server instance to be used.</param>
            public Builder WithServerOverride(string url)
            {
                this.serverOverride = url;
                return this;
            }

            /// <summary>
            /// Sets the game giver url that will be used to resolve the server instance.
            /// </summary>
            /// <param name="resolveURL">the url used to resolve the server instance.</param>
            public Builder WithCustomResolveURL(string resolveURL)
            {
                this.resolveURL = resolveURL;
                return this;
            }

            public Builder WithGame(string game)
            {
                this.game = game;
                return this;
            }

            public Builder AddHeader(string name, string value)
            {
                // Dictionary.Add throws ArgumentException if a header with the same name was
                // already added.
                this.customHeaders.Add(name, value);
                return this;
            }

            /// <summary>
            /// Specify which protocol the game channel uses.
            /// </summary>
            public Builder WithTransport(TransportType type)
            {
                this.transportType = type;
                return this;
            }
            /// <summary>
            /// Use HTTP POST transport. Request and response bodies are binary (application/octet-stream).
            /// </summary>
            public Builder WithHttpTransport()
            {
                return WithTransport(TransportType.Http);
            }

            /// <summary>
            /// Use HTTPS POST transport. Request and response bodies are binary (application/octet-stream).
            /// </summary>
            public Builder WithHttpsTransport()
            {
                return WithTransport(TransportType.Https);
            }

            /// <summary>
            /// Expects certificate data that was gzip-compressed and then base64-encoded. Invalid
            /// base64 throws FormatException, and each call adds one more certificate to the same
            /// collection.
            /// </summary>
            public Builder WithClientCertificates(string certDataBase64, string password)
            {
                if (clientCertificates == null)
                {
                    clientCertificates = new X509Certificate2Collection();
                }
                var binData = Convert.FromBase64String(certDataBase64);

                using (var newStream = new MemoryStream(binData))
                {
                    using (var outputStream = new MemoryStream())
                    {
                        // The gzip stream is disposed before ToArray reads outputStream, so all
                        // decompressed bytes have been copied by then.
                        using (var decompresStream = new GZipStream(newStream, CompressionMode.Decompress))
                            decompresStream.CopyTo(outputStream);

                        binData = outputStream.ToArray();
                    }
                }

                // The decompressed bytes and the password go straight to the X509Certificate2
                // constructor, which throws if they cannot be loaded.
                clientCertificates.Add(new X509Certificate2(binData, password));

                return this;
            }

            /// <summary>
            /// Specify type of certificate validation policy.
            /// </summary>
            /// <param name="policy">
            /// TrustAll policy will trust every certificate.
            /// Loose policy will allow certificate expiration.
            /// ValidateBraroNiaHosts policy will never trust expired root certificates and validate hierarchically back to known CA certificates.
            /// </param>
            public Builder WithCertificateValidationPolicy(CertificateValidationPolicy policy = CertificateValidationPolicy.ValidateBraroNiaHosts)
            {
                this.certificateValidationPolicy = policy;
                return this;
            }

            public Builder WithSafeDNSResolver(bool safeDns = true)
            {
                this.useSafeDNS = safeDns;
                return this;
            }

            public Builder WithProxy(System.Net.IWebProxy proxy)
            {
                this.proxy = proxy;
                return this;
            }

            public Builder WithHttpRetryOptions(HttpRetryOptions options)
            {
                // Passing null disables retries instead of falling back to the default options.
                this.httpRetryOptions = options ?? new HttpRetryOptions { MaxRetries = 0 };
                return this;
            }

            public Builder WithHttpRetry(
                int maxRetries = 3,
                HttpRetryBackoffStrategy backoffStrategy = HttpRetryBackoffStrategy.Exponential,
                int baseDelayMs = 150,
                int maxDelayMs = 2000,
                float jitterRatio = 0.2f)
            {
                // Negative counts and delays are clamped to zero, so WithHttpRetry(-1) gives
                // MaxRetries 0. jitterRatio is passed through unclamped.
                this.httpRetryOptions = new HttpRetryOptions
                {
                    MaxRetries = Math.Max(0, maxRetries),
                    BackoffStrategy = backoffStrategy,
                    BaseDelay = TimeSpan.FromMilliseconds(Math.Max(0, baseDelayMs)),
                    MaxDelay = TimeSpan.FromMilliseconds(Math.Max(0, maxDelayMs)),
                    JitterRatio = jitterRatio,
                    RespectRetryAfterHeader = true
                };
                return this;
            }

            public Builder WithoutHttpRetry()
            {
                this.httpRetryOptions = new HttpRetryOptions { MaxRetries = 0 };
                return this;
            }

            /// <summary>
            /// Produces the transport that every RPCClient call awaits. A null result means there
            /// is no usable server, either because resolution failed or because the transport type
            /// is unknown.
            /// </summary>
            private async Task<RPCTransport> MakeTransport()
            {
                // ConfigureAwait(false) lets the rest of this method run on a pool thread rather
                // than the caller's context.
                var serverAddress = serverOverride ?? await this.ResolveServerAddress().ConfigureAwait(false);

                // An empty or blank address, including the null returned by a failed resolve,
                // gives a null transport; IsReady then reports false.
                if (string.IsNullOrWhiteSpace(serverAddress))
                {
                    return null;
                }

                switch (transportType)
                {
                    case TransportType.Http:
                        return new HttpRPCTransport("http://" + serverAddress + "/", proxy, useSafeDNS, certificateValidationPolicy, httpRetryOptions) { CustomHeaders = customHeaders };
                    case TransportType.Https:
                        var transport = new HttpRPCTransport("https://" + serverAddress + "/", proxy, useSafeDNS, certificateValidationPolicy, httpRetryOptions)
                        {
                            CustomHeaders = customHeaders,
                            ClientCertificates = clientCertificates
                        };

                        if (IsValidIPv4Endpoint(serverAddress))
                        {
                            Uri url = new Uri(resolveURL ?? DefaultResolveURL);
                            transport.OverrideHost = url.Host;
                        }
                        return transport;
                    default:
                        return null;
                }
            }

            /// <summary>
            /// Asks the resolve endpoint for the game's server address. Any exception, whether
            /// network, parsing or HTTP error, ends in the catch and yields null.
            /// </summary>
            private async Task<string> ResolveServerAddress()
            {
                try
                {
                    // The game value is appended without URL escaping.
                    var request = System.Net.WebRequest.CreateHttp((resolveURL ?? DefaultResolveURL) + "/addr?game=" + game);
                    var response = await request.GetResponseAsync().ConfigureAwait(false);
                    using (var stream = new System.IO.StreamReader(response.GetResponseStream()))
                    {
                        var result = stream.ReadToEnd();

                        if (transportType == TransportType.Https)
                        {
                            if (!string.IsNullOrWhiteSpace(result) && result.Contains(":"))
                            {
                                var parts = result.Split(':');

                                // Only the first two colon-separated parts are used. A non-numeric
                                // port throws, and the catch below turns that into null.
                                var port = ushort.Parse(parts[1]);
                                port += 10000;

                                return string.Format("{0}:{1}", parts[0], port);
                            }
                            else
                            {
                                return null;
                            }
                        }

                        return result;
                    }
                }
                catch (Exception) { }

                // Reached only after an exception has been swallowed.
                return null;
            }

            private bool IsValidIPv4Endpoint(string ipString)
            {
                if (string.IsNullOrWhiteSpace(ipString))
                    return false;

                string[] addressParts = ipString.Split(':');
                if (addressParts.Length > 2)
                {
                    return false;
                }

                if (addressParts.Length == 2)
                {
                    if (!ushort.TryParse(addressParts[1], out ushort _))
                        return false;
                }

                return IPAddress.TryParse(addressParts[0], out IPAddress address) &&
                    address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork;
            }
        }
        public static System.Net.IWebProxy GlobalProxy;

        /// <summary>
        /// Keeps the unfinished transport task, so the constructor never blocks.
        /// </summary>
        protected RPCClient(Task<RPCTransport> t)
        {
            this.transport = t;
        }

        protected RPCClient(RPCTransport t)
        {
            // Wraps an existing transport in a completed task, so it follows the same await path.
            this.transport = Task.FromResult(t);
        }

        /// <summary>
        /// install global strict braronia certificate validation callback
        /// </summary>
        public static void InstallGlobalStrictBraroniaCertificateValidation()
        {
            // Replaces the process-wide ServicePointManager callback, which then applies to every
            // connection that uses it, not only this client's.
            System.Net.ServicePointManager.ServerCertificateValidationCallback = GetStrictBraroniaCertificateValidationCallback();
        }

        public static RemoteCertificateValidationCallback GetStrictBraroniaCertificateValidationCallback()
        {
            return (sender, cert, chain, sslPolicyErrors) =>
            {
                // A certificate is accepted only if both the chain check and the host pinning
                // check pass.
                if (CheckCertificateChain(sslPolicyErrors, chain) && CheckHost(chain, sender))
                {
                    return true;
                }

                return false;
            };
        }
        /// <summary>
        /// The same delegate shape both writes request parameters into a NetPack and reads the
        /// response out of one.
        /// </summary>
        public delegate void ParseParam(NetPack buf);

        /// <summary>
        /// Contain list of trusted root CA certificate thumbprints
        /// </summary>
        static readonly HashSet<string> TrustedRootCertHashes = new HashSet<string>()
        {
            "9E99A48A9960B14926BB7F3B02E22DA2B0AB7280",
            "925A8F8D2C6D04E0665F596AFF22D863E8256F3F",
            "AD7E1C28B064EF8F6003402014C3D0E3370EB58A",
            "594F2DD10352C2360138EE35AA906F973AA30BD3",
            "EC4191D1F357BD539483286FA67FD219143D2611",
            "933C6DDEE95C9C41A40F9F50493D82BE03AD87BF",
            "CABD2A79A1076A31F21D253635CB039D4329A5E8",
            "BDB1B93CD5978D45C6261455F8DB95C75AD153AF",
            "B8FB05664499509659A0C8F081816C473824AD1D",
            "FB20FA8A6A93B375F054814F9E00273EA51A6138",
            "A8985D3A65E5E5C4B2D7D66D40C6DD2FB19C5436",
            "0EE52A5EE86FB949FCFC00BD2642D8FEB435D8D4",
            "CBFE9EB43B3B37FE0DFBC4C2EB2D4E07D08BD8E8",
            "DF3C24F9BFD666761B268073FE06D1CC8D4F82A4",
            "8BF7F178A745A11BAC6AE5B586FC1838EADCB2CF",
            "5FB7EE0633E259DBAD0C4C9AE6D38F1A61C7DC25",
            "F34DDECF3EA10BD2E2F6308ED1CE537B093578B3",
            "B1BC968BD4F49D622AA89A81F2150152A41D829C",
            "0BBFAB97059595E8D1EC48E89EB8657C0E5AAE71",
            "7DF1C5F3C9469A05BF61D564C5202F20EEE07210",
            "5A0FF7FAA281C344B05E1DEFF0ECDD72A434E1AA",
            "57F1A47C5BC0677B70A092572ED8C9285BDBEEAA",
            "AD98F9F3E47D753B65D482B3A45217BB6EF5E438",
            "2B18947A6A9FC7764FD8B5FB18A863B0C6DAC24F",
            "D1EB23A46D17D68FD92564C2F1F1601764D8E349",
            "D89E3BD43D5D909B47A18977AA9D5CE36CEE184C",
            "2B8F1B57330DBBA2D07A6C51F70EE90DDAB9AD8E",
            "8DA7F965EC5EFC37910F1C6E59FDC1CC6A6EDE16",
            "5A8CEF45D7A69859767A8C8B4496B578CF474B1A",
            "0D44DD8C3C8C1A1A58756481E90F2E2AFFB3D26E",
            "F6108407D6F8BB67980CC2E244C2EBAE1CEF63BE",
            "06B25927C42A721631C1EFD9431E648FA62E1E39",
            "EF5F2F209EF0CF4F72DBC37BC72D0F64607AE806",
            "2D95B685579E358CD8D7B3A50186A5B08D8DE0E4",
            "51F56DDE866FE3C6EDC4828E83FFFD93EB230AEF"
        };

        /// <summary>
        /// Contain list of trusted intermediate certificate thumbprints
        /// </summary>
        static readonly HashSet<string> TrustedIntermediateCertCertHashes = new HashSet<string>()
        {
            "C81A8BD1F9CF6D84C525F378CA1D3F8C30770E34",
            "0056A58C2BB5FB1FE1F6AA670E5C667678C2BD49",
        };

        /// <summary>
        /// Contain list of root certificates that although are trusted root CAs, have been expired
        /// </summary>
        static readonly HashSet<string> ExpiredTrustedRootCertX3Hashes = new HashSet<string>()
        {
            "DAC9024F54D8F6DF94935FB1732638CA6AD77C13",
            "27569466A96936FF0389FCEC77BB3A473097318A",
            "D122AD52DC8660BBCA4BA7E8D4D5AB2459BB6A7D",
        };

        /// <summary>
        /// No policy errors means accept. If the only error is a chain error and the chain's only
        /// status is NotTimeValid, accept only when every element is inside its validity window or
        /// is listed in ExpiredTrustedRootCertX3Hashes. Any other combination, such as a name
        /// mismatch, is rejected.
        /// </summary>
        private static bool CheckCertificateChain(SslPolicyErrors sslPolicyErrors, X509Chain chain)
        {
            if (sslPolicyErrors == SslPolicyErrors.None)
            {
                return true;
            }

            if(sslPolicyErrors == SslPolicyErrors.RemoteCertificateChainErrors)
            {
                // A null ChainStatus makes the ?. comparison false, so the chain counts as
                // failing.
                bool isChainContainsOnlyOneElement = chain.ChainStatus?.Length == 1 && chain.ChainStatus[0].Status == X509ChainStatusFlags.NotTimeValid;
                bool isChainElementIsValid = chain.ChainElements?.Count > 0;
                bool isCertificateExpiredOnlyError = isChainContainsOnlyOneElement && isChainElementIsValid;

                /////////////////////////////////////////////
                // Detect certificate expiration, and make exceptions for Root CA which already known 
                if (isChainContainsOnlyOneElement && isChainElementIsValid)
                {
                    foreach (X509ChainElement chainElement in chain.ChainElements)
                    {
                        bool isExpiredRootCertificate = false;

                        var currentCert = chainElement.Certificate;

                        // Both bounds are strict, so a VerificationTime equal to NotBefore or
                        // NotAfter counts as out of range.
                        bool isInRange = currentCert.NotBefore < chain.ChainPolicy.VerificationTime
                            && chain.ChainPolicy.VerificationTime < currentCert.NotAfter;

                        if (!isInRange)
                        {
                            isExpiredRootCertificate = ExpiredTrustedRootCertX3Hashes.Contains(currentCert.Thumbprint);
                        }

                        // A single element that is out of range and not listed turns the result
                        // false for the whole chain.
                        isCertificateExpiredOnlyError &= isInRange || isExpiredRootCertificate;
                    }
                }

                return isCertificateExpiredOnlyError;
            }

            return false;
        }

        /// <summary>
        /// Takes the host from an HttpWebRequest sender or from a string sender. Any other sender
        /// leaves the host empty, so it fails the domain test below and is accepted.
        /// </summary>
        private static bool CheckHost(X509Chain chain, object sender)
        {
            string host = "";
            HttpWebRequest request = sender as HttpWebRequest;
            if (request != null)
            {
                host = request.RequestUri.Host;
            }
            else
            {
                string addr = sender as string;
                if (addr != null)
                {
                    host = addr;
                }
            }

            /////////////////////////////////////////////
            // Hosts NOT under braronia.com will not be checked for certificate
            if (host == "braronia.com" || host.EndsWith(".braronia.com")
                || host == "services.example" || host.EndsWith(".services.example"))
            {
                // For the listed domains, chains with fewer than two elements are always rejected.
                if (chain.ChainElements.Count >= 2)
                {
                    // check if root cert thumbprint is trusted, from end to start
                    for (int i = chain.ChainElements.Count - 1; i >= 0; --i)
                    {
                        // Walks from the root end downward. Any element in TrustedRootCertHashes
                        // accepts the chain. A listed expired root accepts it only when the
                        // element just below the root, at Count-2, is a trusted root.
                        var chainElement = chain.ChainElements[i];
                        if (TrustedRootCertHashes.Contains(chainElement.Certificate.Thumbprint))
                        {
                            return true;
                        }

                        // validate expired root cert, but the signature still valid
                        if (ExpiredTrustedRootCertX3Hashes.Contains(chainElement.Certificate.Thumbprint)
                                && TrustedRootCertHashes.Contains(chain.ChainElements[chain.ChainElements.Count - 2].Certificate.Thumbprint))
                        {
                            return true;
                        }
                    }

                    // check if there is intermediate cert exists and cert thumbprint is trusted
                    if (chain.ChainElements.Count >= 3)
                    {
                        // When no root matched, a chain of three or more elements depends only on
                        // the element just below the root being a trusted intermediate.
                        // Two-element chains fall through, are logged and rejected.
                        var chainElement = chain.ChainElements[chain.ChainElements.Count - 2];
                        return TrustedIntermediateCertCertHashes.Contains(chainElement.Certificate.Thumbprint);
                    }

                    var rootCertElement = chain.ChainElements[chain.ChainElements.Count - 1];
                    Debug.Log("Root Cert(" + rootCertElement.Certificate.Subject + "): " + rootCertElement.Certificate.Thumbprint + ", host: " + host);
                }
                Debug.Log(string.Format("Root Cert:false, ChainElements.Count:{0} host: {1}", chain.ChainElements.Count, host));
                return false;
            }

            // Hosts outside the listed domains are not pinned; only CheckCertificateChain applies
            // to them.
            return true;
        }
        /// <summary>
        /// Shared by every call; all requests await this same task rather than resolving again.
        /// </summary>
        private Task<RPCTransport> transport;

        /// <summary>
        /// Waits until a connection is established. This is not required for normal use, since
        /// all async requests will implicitly wait until a connection is established.
        /// </summary>
        public void WaitTilReady()
        {
            // Blocks the calling thread until resolution ends. If MakeTransport threw, the
            // exception is rethrown wrapped in an AggregateException.
            transport.Wait();
        }

        /// <summary>
        /// Checks whether a connection has already been established.
        /// </summary>
        public bool IsReady()
        {
            // A faulted task or a null transport both give false, and reading Result here never
            // blocks because the status is checked first.
            return transport.Status == System.Threading.Tasks.TaskStatus.RanToCompletion && transport.Result != null;
        }

        /// <summary>
        /// Returns the address of the server used by the transport, waiting until the transport is resolved.
        /// </summary>
        public async Task<string> GetServerAddress()
        {
            // Gives null when resolution produced no transport.
            return (await transport)?.GetServerAddress();
        }

        /// <summary>
        /// Retrieve the underlying HttpClient instance.
        /// Errors if not using HTTP protocol.
        /// </summary>
        public System.Net.Http.HttpClient AsHttpClient()
        {
            // Result blocks until resolved. The cast throws InvalidCastException for a transport
            // that is not HttpRPCTransport.
            HttpRPCTransport http = (HttpRPCTransport)transport.Result;
            return http.InternalClient;
        }

        /// <summary>
        /// Call an RPC by its signature and the packaging functions
        /// </summary>
        /// <param name="rid">RPC signature</param>
        /// <param name="func">RPC calling parameter packaging function</param>
        /// <param name="callback">RPC response data unpacking function</param>
        public void CallRpc<T>(T rid, ParseParam func, ParseParam callback) where T : System.Enum
        {
            // Captures the caller's synchronization context when it has one, such as Unity's main
            // thread, so the callback runs there rather than on a pool thread.
            TaskScheduler scheduler = System.Threading.SynchronizationContext.Current != null
                        ? TaskScheduler.FromCurrentSynchronizationContext()
                        : TaskScheduler.Current;

            // Transport errors are already logged by CallRpcIgnoreError and come back as a null
            // result, so the callback is skipped. Exceptions thrown by the callback itself are
            // logged and not rethrown.
            CallRpcIgnoreError(rid, func).ContinueWith(pack =>
            {
                try
                {
                    if (callback != null && pack.Result != null)
                    {
                        callback(pack.Result);
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogError("rpc callback error: " + ex.ToString());
                }
            }, scheduler);
        }

        /// <summary>
        /// Call an RPC by its signature and the packaging functions
        /// </summary>
        /// <param name="rid">RPC signature</param>
        /// <param name="func">RPC calling parameter packaging function</param>
        public async Task<NetPack> CallRpcIgnoreError<T>(T rid, ParseParam func) where T : System.Enum
        {
            try
            {
                // Resolves to the two-argument overload, because the candidate without an optional
                // parameter wins. Every failure becomes null, the same value an offline reply
                // decodes to.
                return await CallRpc(rid, func);
            }
            catch (Exception ex)
            {
                Debug.LogError("rpc error: " + ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Call an RPC by its signature and the packaging functions
        /// </summary>
        /// <param name="rid">RPC signature</param>
        /// <param name="func">RPC calling parameter packaging function</param>
        public async Task<NetPack> CallRpc<T>(T rid, ParseParam func, int timeOutMs = -1) where T : System.Enum
        {
            // The opcode is written before func runs, so func only adds parameters. An enum value
            // outside ushort range makes Convert.ToUInt16 throw OverflowException.
            NetPack pack = new NetPack(128);
            pack.OpCode = Convert.ToUInt16(rid);
            func(pack);

            // The transport is awaited first. A null transport makes the await throw
            // NullReferenceException.
            return await (await transport)?.CallRpc(pack, timeOutMs);
        }

        /// <summary>
        /// Call an RPC by its signature and the packaging functions
        /// </summary>
        /// <param name="rid">RPC signature</param>
        /// <param name="func">RPC calling parameter packaging function</param>
        public async Task<NetPack> CallRpc<T>(T rid, ParseParam func) where T : System.Enum
        {
            NetPack pack = new NetPack(128);
            pack.OpCode = Convert.ToUInt16(rid);
            func(pack);

            return await (await transport)?.CallRpc(pack);
        }

        /// <summary>
        /// Call an RPC by its signature and the packaging functions
        /// </summary>
        /// <param name="api">RPC signature</param>
        /// <param name="requestObject">RPC request object, serialized as JSON</param>
        public async Task<U> CallRpc<U, T>(string api, T requestObject, TimeSpan timeout)
        {
            //use JSON format to transfer data
            var transport = await this.transport.ConfigureAwait(false);
            // Uses the awaited local transport, which shadows the field. A null transport throws
            // when Call is invoked.
            var payload = JsonConvert.SerializeObject(requestObject);

            //call the rpc
            var stream = await transport.Call(api, payload, (int)timeout.TotalMilliseconds - 1).ConfigureAwait(false);
            // The reply stream is deserialized straight into U. The timeout passed above is
            // TotalMilliseconds minus one, so the TimeSpan.Zero from the two-argument overload
            // becomes -1, the transport's default, and 5 seconds becomes 4999.
            var serializer = new JsonSerializer();
            using (var jsonStream = new StreamReader(stream))
            using (var jsonReader = new JsonTextReader(jsonStream))
            {
                return serializer.Deserialize<U>(jsonReader);
            }
        }

        public Task<U> CallRpc<U, T>(string api, T requestObject)
        {
            return CallRpc<U, T>(api, requestObject, TimeSpan.Zero);
        }

        /// <summary>
        /// As async void, this returns before the header is added once the transport resolves. The
        /// NotImplementedException for a non-HTTP or null transport is raised on the
        /// synchronization context and is not returned to the caller.
        /// </summary>
        public async void Header(string name, string value)
        {
            HttpRPCTransport transport = await this.transport.ConfigureAwait(false) as HttpRPCTransport;
            if (transport == null)
            {
                throw new NotImplementedException("setting header not supported");
            }

            transport.AddHeader(name, value);
        }
        /// <summary>
        /// Http is the zero value, so a builder with no transport chosen uses plain HTTP.
        /// </summary>
        public enum TransportType
        {
            Http,
            Https,
        };
    }

    /// <summary>
    /// Subclasses provide the raw Call methods and the address. The base class adds the binary
    /// NetPack round trip over the "client_rpc" path and decodes replies by their leading flag.
    /// </summary>
    public abstract class RPCTransport
    {
        /// <summary>
        /// Call an RPC with a packed request
        /// </summary>
        /// <param name="payload">packed RPC request</param>
        public async Task<NetPack> CallRpc(NetPack payload)
        {
            // Only the first Size bytes of the pack's buffer are sent. The whole reply is then
            // copied into memory before decoding.
            using (MemoryStream memStream = new MemoryStream(payload.Buffer, 0, (int)payload.Size))
            {
                var outStream = await this.Call("client_rpc", memStream).ConfigureAwait(false);
                using (MemoryStream ms = new MemoryStream())
                {
                    await outStream.CopyToAsync(ms).ConfigureAwait(false);

                    byte[] data = ms.ToArray();
                    return _Decompress(data);
                }
            }

        }

        /// <summary>
        /// Call an RPC with a packed request and a timeout
        /// </summary>
        /// <param name="payload">packed RPC request</param>
        /// <param name="timeOutMs">timeout in milliseconds</param>
        public async Task<NetPack> CallRpc(NetPack payload, int timeOutMs = -1)
        {
            // Same as the overload above, except timeOutMs is passed to Call; -1 is the default.
            using (MemoryStream memStream = new MemoryStream(payload.Buffer, 0, (int)payload.Size))
            {
                Stream outStream = await this.Call("client_rpc", memStream, timeOutMs).ConfigureAwait(false);
                using (MemoryStream ms = new MemoryStream())
                {
                    await outStream.CopyToAsync(ms).ConfigureAwait(false);

                    byte[] data = ms.ToArray();
                    return _Decompress(data);
                }
            }

        }

        /// <summary>
        /// Reads the first four bytes as a UInt32 in the machine's byte order. 0x80000000 means the
        /// rest is gzip data for ZipHelper, and 0xFFFFFFFF logs and returns null. Any other value,
        /// or a buffer shorter than four bytes, is wrapped whole, flag bytes included.
        /// </summary>
        protected NetPack _Decompress(byte[] buf)
        {
            if (buf.Length >= 4)
            {
                var flag = BitConverter.ToUInt32(buf, 0);
                if (0x80000000 == flag) // gzip
                {
                    return new NetPack(ZipHelper.Decompress(buf, 4, buf.Length - 4));
                }
                else if (0xffffffff == flag) // offline
                {
                    Debug.LogError("...ReLogin...");
                    return null;
                }
            }
            return new NetPack(buf);
        }

        /// <summary>
        /// The string overload carries JSON payloads, while the Stream overload carries packed
        /// binary requests.
        /// </summary>
        public abstract Task<Stream> Call(string path, string payload, int timeoutMS = -1);
        public abstract Task<Stream> Call(string path, Stream payload, int timeoutMS = -1);
        public abstract string GetServerAddress();
    }
}
