using System.Threading;
using System.Threading.Tasks;

namespace Briririx.DevControl.Common.Network
{
    /// <inheritdoc />
    public class SdcClientBase : ISdcClientBase
    {
        private readonly ITcpClientHigh _tcp;
        private readonly ISdcMsgReader _msgReader;

        public SdcClientBase(ITcpClientHigh tcp, ISdcMsgReader msgReader)
        {
            _tcp = tcp;
            _msgReader = msgReader;
        }

        public string Name => _tcp.Name;
        public string EndPointInfo => _tcp.EndPointInfo;
        public bool IsDisposed => _tcp.IsDisposed;

        public Task ConnectAsync(string host, int port, int timeout, CancellationToken cancel)
        {
            return _tcp.ConnectAsync(host, port, timeout, cancel);
        }

        public void Close()
        {
            _tcp.Close();
        }

        public Task<byte[]> ReadAllAsync(int timeout, CancellationToken cancel)
        {
            return _tcp.ReadAllAsync(timeout, cancel);
        }

        public Task WriteAsync(byte[] bytes, int timeout, CancellationToken cancel)
        {
            return _tcp.WriteAsync(bytes, timeout, cancel);
        }

        public Task<byte[]> ReadMsgBodyAsync(int timeout, CancellationToken cancel)
        {
            return _msgReader.ReadBodyAsync(timeout, cancel);
        }

        public void TraceClient(string text, params object[] ps)
        {
            _tcp.TraceClient(text, ps);
        }

        public void Dispose()
        {
            _tcp.Dispose();
        }
    }
}
