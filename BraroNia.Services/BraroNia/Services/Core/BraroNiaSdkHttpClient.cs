using System;
using BraroNia.RPC;

namespace BraroNia.Services.Core
{
    /// <summary>
    /// The RPC client of the game endpoint: its authority is the server override, its scheme
    /// picks the HTTP or HTTPS transport.
    /// </summary>
    public class BraroNiaSdkHttpClient
    {
        public RPCClient Client { get; }

        public BraroNiaSdkHttpClient(string endpoint, bool usePDns, RPCClient.CertificateValidationPolicy caPolicy)
        {
            var uri = new Uri(endpoint);
            var builder = new RPCClient.Builder()
                .WithServerOverride(uri.Authority)
                .WithCertificateValidationPolicy(caPolicy)
                .WithSafeDNSResolver(usePDns);
            if (uri.Scheme == Uri.UriSchemeHttps)
            {
                builder.WithHttpsTransport();
            }
            else
            {
                builder.WithHttpTransport();
            }

            Client = builder.Build();
        }
    }
}
