namespace NordaLin.Model
{
    using System.Threading;
    using System.Threading.Tasks;
    using NLog;
    using Briririx.DevControl.Common.Network;

    /// <summary>
    /// Adds connect, authorization and console command calls on top of the base message transport;
    /// subclasses decide how a reply body is parsed.
    /// </summary>
    public abstract class SdcClient : SdcClientBase, ISdcClient
    {
        private readonly Logger Log;
        protected readonly Settings _settings;

        protected SdcClient(ITcpClientHigh tcp, ISdcMsgReader msgReader, Settings settings)
            : base(tcp, msgReader)
        {
            // The logger is named after the connection, so each link logs under its own name.
            Log = LogManager.GetLogger(tcp.Name);
            _settings = settings;
        }

        protected abstract ServerResponse GetResponse(byte[] body);

        public class Settings
        {
            public string Host;
            public int Port;
            /// <summary>
            /// Default timeouts in milliseconds, used when a factory does not override them.
            /// </summary>
            public int ConnectionTimeout = 5000;
            public int AuthInfoTimeout = 5000;
        }

        public async Task ConnectAsync(CancellationToken cancel)
        {
            Debug("Connecting");
            await base.ConnectAsync(_settings.Host, _settings.Port, _settings.ConnectionTimeout, cancel);
            Debug("Connected successfully");
        }

        public async Task<ServerResponse> SendAuthInfo(AuthInfo authInfo, CancellationToken cancel)
        {
            Debug($"Sending auth info: {authInfo}");
            var reqBytes = MessageBin.ToBytes(authInfo);
            // The same timeout bounds both the send and the read of the reply, each applied
            // separately.
            await WriteAsync(reqBytes, _settings.AuthInfoTimeout, cancel);
            // Prevents waiting for a reply once cancellation has been requested after the write.
            cancel.ThrowIfCancellationRequested();

            Debug("Receiving response");
            var rsp = await ReceiveRspAsync(_settings.AuthInfoTimeout, cancel);
            Debug($"Received response: {rsp}");

            return rsp;
        }

        public Task WriteConsoleCmdAsync(ConsoleCmd cmd, int timeout, CancellationToken cancel)
        {
            return ConsoleSdcClientExtensions.WriteConsoleCmdAsync(this, cmd, timeout, cancel);
        }

        public Task<ConsoleCmdResponse> ReadConsoleCmdResponseAsync(int timeout, CancellationToken cancel)
        {
            return ConsoleSdcClientExtensions.ReadConsoleCmdResponseAsync(this, timeout, cancel);
        }

        private async Task<ServerResponse> ReceiveRspAsync(int timeout, CancellationToken cancel)
        {
            var rspBody = await ReadMsgBodyAsync(timeout, cancel);
            return GetResponse(rspBody);
        }

        private void Debug(string text)
        {
            Log.Debug($"{_settings.Host}:{_settings.Port} {text}");
        }
    }
}
