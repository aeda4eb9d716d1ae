namespace Briririx.DevControl.Common.Network
{
    public class TcpClientHighSettings
    {
        /// <summary>
        /// Name of the log event property that carries the client's name.
        /// </summary>
        public string LogParamClientName { get; set; }
        public bool ShouldLogSentBytes { get; set; }
        public bool ShouldLogReceivedBytes { get; set; }
    }
}
