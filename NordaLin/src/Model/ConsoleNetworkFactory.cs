namespace NordaLin.Model
{
    using Briririx.DevControl.Common.Network;
    using NordaLin.Misc;

    /// <inheritdoc />
    internal class ConsoleNetworkFactory : IConsoleNetworkFactory
    {
        private readonly AppSettings _appSettings;

        public ConsoleNetworkFactory(AppSettings appSettings)
        {
            _appSettings = appSettings;
        }

        /// <inheritdoc />
        public ISdcClient CreateSdcClient()
        {
            // Timeouts are converted from seconds to milliseconds, e.g. 5 becomes 5000.
            var settings = new CntSdcClient.Settings
            {
                Host = _appSettings.ServerHost,
                Port = _appSettings.ServerConsolePort,
                ConnectionTimeout = _appSettings.ConnectionTimeout_secs * 1000,
                AuthInfoTimeout = _appSettings.AuthInfoTimeout_secs * 1000
            };
            var tcpLow = new TcpClientLow("CntConsole", new System.Net.Sockets.TcpClient());
            // Byte logging is fixed off for console sessions, whatever the VNC logging settings
            // are.
            var tcpHigh = new TcpClientHigh(tcpLow, new TcpClientHighSettings
            {
                ShouldLogSentBytes = false,
                ShouldLogReceivedBytes = false,
                LogParamClientName = "ClientName"
            });
            var msgReader = new SdcMsgReader(tcpHigh);
            return new CntSdcClient(tcpHigh, msgReader, settings);
        }
    }
}
