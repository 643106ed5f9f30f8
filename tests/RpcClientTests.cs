/*
 * Tests RPCClient over plain HTTP against an in-process HttpListener. Binary calls post a NetPack
 * to /client_rpc and JSON calls post to the method's own path. The server records every request
 * and builds each reply from a callback given the request's index, so retry tests can fail the
 * first attempt and pass later ones. The tests check the bytes on the wire, the reply flag words,
 * retry counts, how errors surface, and how server override and safe DNS choose the address.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using BraroNia.RPC;
using ByteBuffer;
using Newtonsoft.Json.Linq;
using Xunit;

public class RpcClientTests
{
    /// <summary>
    /// The opcode every binary call sends; the first test reads it back from the posted packet.
    /// </summary>
    enum Rpc : ushort { Echo = 0x1234 }

    /// <summary>
    /// A bounded HTTP server on 127.0.0.1: answers each request with reply(index, request, body),
    /// records what it saw, and stops when disposed or after 30 seconds.
    /// </summary>
    sealed class Server : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        public readonly int Port;
        /// <summary>
        /// Filled under a lock on the listener's loop; tests read it only after the call has
        /// returned.
        /// </summary>
        public readonly List<(string Path, string Host, string ContentType, byte[] Body)> Seen = new();

        public Server(Func<int, byte[], (int Status, byte[] Body)> reply)
        {
            // Binding a TcpListener to port 0 lets the OS pick a free port; the listener is
            // stopped and the number is reused for the HttpListener.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            // HttpListener matches on the Host header, so both prefixes are needed: one for the
            // override address and one for the safe DNS test's localhost.
            listener.Prefixes.Add("http://localhost:" + Port + "/");
            listener.Start();
            // Stops the listener after 30 seconds even if a test never disposes it.
            Task.Delay(30000).ContinueWith(_ => Dispose());
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    var ctx = await listener.GetContextAsync();
                    var ms = new MemoryStream();
                    await ctx.Request.InputStream.CopyToAsync(ms);
                    int index;
                    lock (Seen)
                    {
                        // The index is taken under the same lock as the append, so the first
                        // request is 0, a first retry is 1, and so on.
                        index = Seen.Count;
                        Seen.Add((ctx.Request.Url.AbsolutePath, ctx.Request.Headers["Host"], ctx.Request.ContentType, ms.ToArray()));
                    }
                    var (status, body) = reply(index, ms.ToArray());
                    ctx.Response.StatusCode = status;
                    await ctx.Response.OutputStream.WriteAsync(body);
                    ctx.Response.Close();
                }
            });
        }

        public RPCClient.Builder Client() =>
            new RPCClient.Builder().WithServerOverride("127.0.0.1:" + Port).WithHttpTransport();

        public void Dispose()
        {
            if (listener.IsListening) listener.Stop();
        }
    }

    /// <summary>
    /// The string is written with a length prefix: the test reads a UInt32 length, then that many
    /// UTF-8 bytes. "héllo" is 6 bytes, because é takes two.
    /// </summary>
    static NetPack Request(NetPack p)
    {
        p.WriteUInt32(7);
        p.WriteString("héllo");
        return p;
    }

    static byte[] Packet(ushort opCode, int value)
    {
        var p = new NetPack(16) { OpCode = opCode };
        p.WriteInt32(value);
        // The 16-byte buffer can be longer than the packet, so only Size bytes are sent.
        return p.Buffer.Take((int)p.Size).ToArray();
    }

    /// <summary>
    /// Puts a 4-byte flag word in BitConverter's byte order in front of a reply body.
    /// </summary>
    static byte[] Concat(uint flag, byte[] rest) => BitConverter.GetBytes(flag).Concat(rest).ToArray();

    /// <summary>
    /// The 10-second limit makes a call that never completes fail the test instead of hanging it.
    /// </summary>
    static Task<NetPack> Call(RPCClient client) =>
        client.CallRpc(Rpc.Echo, p => Request(p)).WaitAsync(TimeSpan.FromSeconds(10));

    [Fact]
    public async Task BinaryCallSendsThePacketAndParsesTheReply()
    {
        using var server = new Server((i, body) => (200, Packet(9, -5)));
        var reply = await Call(server.Client().WithoutHttpRetry().Build());

        var sent = new NetPack(server.Seen[0].Body);
        Assert.Equal(("/client_rpc", "application/octet-stream"), (server.Seen[0].Path, server.Seen[0].ContentType));
        Assert.Equal((ushort)Rpc.Echo, sent.OpCode);
        // The packet's Size field must equal the whole posted body length.
        Assert.Equal((uint)server.Seen[0].Body.Length, sent.Size);
        Assert.Equal(7u, sent.ReadUInt32());
        Assert.Equal("héllo", Encoding.UTF8.GetString(sent.ReadBytes(sent.ReadUInt32())));
        Assert.Equal((ushort)9, reply.OpCode);
        Assert.Equal(-5, reply.ReadInt32());
    }

    [Fact]
    public async Task GzipMarkedReplyIsDecompressed()
    {
        var packet = Packet(3, 42);
        // The flag word comes before a compressed packet; the client unpacks it and the reply
        // reads back 42.
        using var server = new Server((i, body) => (200, Concat(0x80000000, ZipHelper.Compress(packet, 0, packet.Length))));
        var reply = await Call(server.Client().WithoutHttpRetry().Build());
        Assert.Equal(42, reply.ReadInt32());
    }

    [Fact]
    public async Task OfflineMarkedReplyGivesNull()
    {
        // This flag word makes the call return null, even though a valid packet follows it.
        using var server = new Server((i, body) => (200, Concat(0xffffffff, Packet(3, 42))));
        Assert.Null(await Call(server.Client().WithoutHttpRetry().Build()));
    }

    [Fact]
    public async Task JsonCallRoundTrips()
    {
        using var server = new Server((i, body) =>
        {
            var req = JObject.Parse(Encoding.UTF8.GetString(body));
            return (200, Encoding.UTF8.GetBytes("{\"Sum\":" + ((int)req["A"] + (int)req["B"]) + "}"));
        });
        var client = server.Client().WithoutHttpRetry().Build();
        var reply = await client.CallRpc<JObject, object>("Calc/Sum", new { A = 2, B = 3 });
        Assert.Equal(5, (int)reply["Sum"]);
        Assert.Equal(("/Calc/Sum", "application/json"), (server.Seen[0].Path, server.Seen[0].ContentType));
    }

    [Fact]
    public async Task FailingStatusIsRetriedWithTheSameBody()
    {
        // The first request gets 503 and the second gets 200, so exactly two requests arrive, and
        // both carry the same bytes.
        using var server = new Server((i, body) => i == 0 ? (503, new byte[0]) : (200, Packet(1, 1)));
        var reply = await Call(server.Client().WithHttpRetry(maxRetries: 2, baseDelayMs: 10).Build());
        Assert.Equal(1, reply.ReadInt32());
        Assert.Equal(2, server.Seen.Count);
        Assert.Equal(server.Seen[0].Body, server.Seen[1].Body);
    }

    [Fact]
    public async Task RetryGivesUpAfterMaxRetries()
    {
        // One first attempt plus maxRetries 2 makes 3 requests; the last status then surfaces in
        // the exception.
        using var server = new Server((i, body) => (500, Encoding.UTF8.GetBytes("down")));
        var client = server.Client().WithHttpRetry(maxRetries: 2, baseDelayMs: 1).Build();
        var ex = await Assert.ThrowsAsync<RPCHttpRequestException>(() => Call(client));
        Assert.Equal(HttpStatusCode.InternalServerError, ex.Status);
        Assert.Equal(3, server.Seen.Count);
    }

    [Fact]
    public async Task NonSuccessStatusSurfacesWithStatusAndBody()
    {
        // Without retry a 404 is sent once, and the exception carries both its status and its body
        // text.
        using var server = new Server((i, body) => (404, Encoding.UTF8.GetBytes("no such rpc")));
        var ex = await Assert.ThrowsAsync<RPCHttpRequestException>(() => Call(server.Client().WithoutHttpRetry().Build()));
        Assert.Equal((HttpStatusCode.NotFound, "no such rpc"), (ex.Status, ex.Body));
        Assert.Single(server.Seen);
    }

    [Fact]
    public async Task ServerOverrideSkipsResolutionAndKeepsTheHostOnHttp()
    {
        // Https with an IPv4 override would send the resolver's host as Host; on plain HTTP the
        // request goes to the override address with that address as Host.
        using var server = new Server((i, body) => (200, Packet(1, 1)));
        // The resolver address cannot be reached; the call still succeeds because the override
        // means it is never contacted.
        var client = server.Client().WithCustomResolveURL("http://resolver.invalid:1").WithoutHttpRetry().Build();
        await Call(client);
        Assert.Equal("127.0.0.1:" + server.Port, server.Seen[0].Host);
        Assert.Equal("http://127.0.0.1:" + server.Port, await client.GetServerAddress());
    }

    [Fact]
    public async Task SafeDnsConnectsThroughTheCustomConnectCallback()
    {
        // pdns answers nothing here, so "localhost" falls back to the system resolver.
        using var server = new Server((i, body) => (200, Packet(1, 77)));
        // WithServerOverride uses localhost here, so the address goes through the safe DNS
        // resolver, unlike the other tests.
        var client = new RPCClient.Builder().WithServerOverride("localhost:" + server.Port).WithHttpTransport()
            .WithSafeDNSResolver().WithoutHttpRetry().Build();
        Assert.Equal(77, (await Call(client)).ReadInt32());
    }
}
