using System;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Briririx.DevControl.Common.Misc;

namespace Briririx.DevControl.Common.Network
{
    /// <inheritdoc />
    public class TcpClientHigh : ITcpClientHigh
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        private const int ReadBufferSize = 64 * 1024;

        private readonly ITcpClientLow _tcp;
        private readonly TcpClientHighSettings _settings;

        public TcpClientHigh(ITcpClientLow tcp, TcpClientHighSettings settings)
        {
            _tcp = tcp;
            _settings = settings;
        }

        public string Name => _tcp.Name;
        public string EndPointInfo => _tcp.EndPointInfo;
        public bool IsDisposed => _tcp.IsDisposed;

        public Task ConnectAsync(string host, int port, int timeout, CancellationToken cancel)
        {
            return RunAsync(async c => { await _tcp.ConnectAsync(host, port); return 0; }, "Connect", timeout, cancel);
        }

        public void Close()
        {
            _tcp.Close();
        }

        public async Task<byte[]> ReadAllAsync(int timeout, CancellationToken cancel)
        {
            var buffer = new byte[Math.Max(_tcp.Available, ReadBufferSize)];
            return await ReadAsync(buffer, 0, buffer.Length, timeout, cancel);
        }

        public async Task<byte[]> ReadAsync(byte[] buffer, int offset, int len, int timeout, CancellationToken cancel)
        {
            var count = await RunAsync(async c =>
            {
                var n = await _tcp.ReadAsync(buffer, offset, len, c);
                if (n == 0)
                    throw new ZeroBytesReceivedEx($"{Name} {EndPointInfo}: connection closed by peer");
                return n;
            }, "Read", timeout, cancel);
            if (_settings.ShouldLogReceivedBytes)
                TraceClient("Received {Count}: {Bytes}", count, buffer.ToHex(offset, count));
            return buffer.SubBytes(offset, count);
        }

        public async Task WriteAsync(byte[] bytes, int timeout, CancellationToken cancel)
        {
            await RunAsync(async c => { await _tcp.WriteAsync(bytes, 0, bytes.Length, c); return 0; },
                "Write", timeout, cancel);
            if (_settings.ShouldLogSentBytes)
                TraceClient("Sent {Count}: {Bytes}", bytes.Length, bytes.ToHex());
        }

        public void TraceClient(string text, params object[] ps)
        {
            Log.Log(Log.Event(LogLevel.Trace, text, ps).Property(_settings.LogParamClientName, Name));
        }

        public void Dispose()
        {
            _tcp.Dispose();
        }

        /// <summary>
        /// Socket calls here ignore the token, so the connection is closed when the timeout or the
        /// cancel fires, which ends the pending call; its failure is then reported as either.
        /// </summary>
        private async Task<T> RunAsync<T>(Func<CancellationToken, Task<T>> op, string opName, int timeout,
            CancellationToken cancel)
        {
            using (var timeoutCts = cancel.SetTimeout(timeout))
            using (timeoutCts.Token.Register(Close))
            {
                try
                {
                    return await op(timeoutCts.Token);
                }
                catch (Exception e) when (timeoutCts.IsCancellationRequested)
                {
                    if (cancel.IsCancellationRequested)
                        throw new NetworkOperationCancelledEx($"{Name} {EndPointInfo}: {opName} cancelled", e);
                    throw new NetworkTimeoutEx($"{Name} {EndPointInfo}: {opName} timeout {timeout} ms", e);
                }
            }
        }
    }
}
