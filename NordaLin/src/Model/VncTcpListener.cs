namespace NordaLin.Model
{
    using System.Net;
    using System.Net.Sockets;
    using System.Threading.Tasks;
    using NLog;
    using Briririx.DevControl.Common.Network;

    /// <inheritdoc />
    internal class VncTcpListener : IVncTcpListener
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        private readonly TcpClientHighSettings _clientSettings;
        /// <summary>
        /// Kept only for logging.
        /// </summary>
        private readonly int _port;
        private readonly TcpListener _tcp;
        private bool _isStarted;

        public VncTcpListener(int port, TcpClientHighSettings settings)
        {
            _port = port;
            _clientSettings = settings;
            // Listens on all interfaces, not just loopback, so other machines can reach the viewer
            // port.
            _tcp = new TcpListener(IPAddress.Any, port);
        }

        public void Start()
        {
            Log.Info($"Start listening for vnc client, port={_port}");
            // The flag is set before Start, so if binding throws, a later Stop still calls
            // TcpListener.Stop.
            _isStarted = true;
            _tcp.Start();
        }

        /// <summary>
        /// Safe to call repeatedly or before Start; only the first call after Start stops the
        /// listener.
        /// </summary>
        public void Stop()
        {
            if (!_isStarted)
            {
                return;
            }

            Log.Debug("Stopping vnc tcp listener");
            _tcp.Stop();
            _isStarted = false;
        }

        public async Task<VncClient> AcceptAsync()
        {
            // Takes no cancellation token, so a pending accept ends only when the listener is
            // stopped.
            var tcpClient = await _tcp.AcceptTcpClientAsync();

            var tcpHigh = new TcpClientHigh(new TcpClientLow("Vnc", tcpClient), _clientSettings);
            var msgReader = new SdcMsgReader(tcpHigh);
            return new VncClient(tcpHigh, msgReader);
        }
    }
}
