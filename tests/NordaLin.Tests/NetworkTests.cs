using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Briririx.DevControl.Common.Misc;
using Briririx.DevControl.Common.Network;
using Xunit;

namespace NordaLin.Tests
{
    public class NetworkTests
    {
        /// <summary>
        /// A client connected through TcpClientHigh and the raw socket that the listener accepted.
        /// </summary>
        private static async Task<(TcpClientHigh client, TcpClient peer)> ConnectPairAsync()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                var port = ((IPEndPoint) listener.LocalEndpoint).Port;
                var client = new TcpClientHigh(new TcpClientLow("Test", new TcpClient()),
                    new TcpClientHighSettings {LogParamClientName = "ClientName", ShouldLogReceivedBytes = true});
                var accept = listener.AcceptTcpClientAsync();
                await client.ConnectAsync("127.0.0.1", port, 5000, CancellationToken.None);
                return (client, await accept);
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public async Task IgnoreCancellationSwallowsOnlyCancellation()
        {
            await Task.CompletedTask.IgnoreCancellation();
            await Task.FromCanceled(new CancellationToken(true)).IgnoreCancellation();
            await Assert.ThrowsAsync<TimeoutException>(() => Task.FromException(new TimeoutException()).IgnoreCancellation());
        }

        [Fact]
        public async Task MessageSplitAcrossTwoWritesIsReadWhole()
        {
            var (client, peer) = await ConnectPairAsync();
            using (client)
            using (peer)
            {
                var bytes = MessageBin.ToBytes(new ConsoleCmdResponse {Text = "Привет\n", CurrentDir = "/tmp"});
                var read = new SdcMsgReader(client).ReadBodyAsync(5000, CancellationToken.None);
                await peer.GetStream().WriteAsync(bytes, 0, 3);
                await Task.Delay(100);
                await peer.GetStream().WriteAsync(bytes, 3, bytes.Length - 3);

                var rsp = MessageBin.FromBody<ConsoleCmdResponse>(await read);
                Assert.Equal("Привет\n", rsp.Text);
                Assert.Equal("/tmp", rsp.CurrentDir);
            }
        }

        [Fact]
        public async Task ReadEndsWithTimeoutCancelOrPeerClose()
        {
            var (client, peer) = await ConnectPairAsync();
            using (peer)
                await Assert.ThrowsAsync<NetworkTimeoutEx>(() => client.ReadAllAsync(200, CancellationToken.None));

            (client, peer) = await ConnectPairAsync();
            using (peer)
            using (var cancel = new CancellationTokenSource(200))
                await Assert.ThrowsAsync<NetworkOperationCancelledEx>(() => client.ReadAllAsync(10000, cancel.Token));

            (client, peer) = await ConnectPairAsync();
            peer.Close();
            await Assert.ThrowsAsync<ZeroBytesReceivedEx>(() => client.ReadAllAsync(5000, CancellationToken.None));
        }
    }
}
