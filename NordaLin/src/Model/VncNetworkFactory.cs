namespace NordaLin.Model
{
    using Briririx.DevControl.Common.Network;
    using NordaLin.Misc;

    /// <inheritdoc />
    internal class VncNetworkFactory : IVncNetworkFactory
    {
        private readonly AppSettings _appSettings;

        public VncNetworkFactory(AppSettings appSettings)
        {
            _appSettings = appSettings;
        }

        /// <inheritdoc />
        public ISdcClient CreateSdcClient()
        {
            var sdcSettings = new CntSdcClient.Settings
            {
                Host = _appSettings.ServerHost,
                Port = _appSettings.ServerVncPort,
                ConnectionTimeout = _appSettings.ConnectionTimeout_secs * 1000,
                AuthInfoTimeout = _appSettings.AuthInfoTimeout_secs * 1000
            };
            // A new TcpClient on every call, so each session gets its own socket.
            var tcpLow = new TcpClientLow("Cnt", new System.Net.Sockets.TcpClient());
            // The same byte-logging settings are shared by the server link and the local viewer
            // connection.
            var tcpHigh = new TcpClientHigh(tcpLow, CreateTcpSettings(_appSettings));
            var msgReader = new SdcMsgReader(tcpHigh);
            return new CntSdcClient(tcpHigh, msgReader, sdcSettings);
        }

        public IVncProxy CreateVncProxy()
        {
            // Binding happens only when the proxy is started, not here.
            return new VncProxy(new VncTcpListener(_appSettings.VncClientPort, CreateTcpSettings(_appSettings)));
        }

        private static TcpClientHighSettings CreateTcpSettings(AppSettings appSettings)
        {
            return new TcpClientHighSettings
            {
                LogParamClientName = "ClientName",
                ShouldLogSentBytes = appSettings.VncShouldLogSentBytes,
                ShouldLogReceivedBytes = appSettings.VncShouldLogReceivedBytes
            };
        }
    }
}
