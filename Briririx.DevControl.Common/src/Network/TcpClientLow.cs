using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace Briririx.DevControl.Common.Network
{
    /// <summary>
    /// Plain socket calls over a TcpClient, connected here or already accepted by a listener.
    /// </summary>
    public class TcpClientLow : ITcpClientLow
    {
        private readonly TcpClient _tcp;

        public TcpClientLow(string name, TcpClient tcp)
        {
            Name = name;
            _tcp = tcp;
            if (tcp.Connected)
                EndPointInfo = tcp.Client.RemoteEndPoint.ToString();
        }

        public string Name { get; }
        public string EndPointInfo { get; private set; } = string.Empty;
        public int Available => _tcp.Available;
        public bool IsDisposed { get; private set; }

        public Task ConnectAsync(string host, int port)
        {
            EndPointInfo = $"{host}:{port}";
            return _tcp.ConnectAsync(host, port);
        }

        public void Close()
        {
            IsDisposed = true;
            _tcp.Close();
        }

        public Task<int> ReadAsync(byte[] buffer, int offset, int maxLen, CancellationToken cancel)
        {
            return _tcp.GetStream().ReadAsync(buffer, offset, maxLen, cancel);
        }

        public Task WriteAsync(byte[] buffer, int offset, int maxLen, CancellationToken cancel)
        {
            return _tcp.GetStream().WriteAsync(buffer, offset, maxLen, cancel);
        }

        public void Dispose()
        {
            Close();
        }
    }
}
