/*
 * Describes a disposable TCP client whose connect, read and write calls all take a timeout and a
 * cancellation token. ReadAsync fills a caller's buffer range and returns bytes, while
 * ReadAllAsync needs no buffer.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Briririx.DevControl.Common.Network
{
    public interface ITcpClientHigh : IDisposable
    {
        string Name { get; }
        string EndPointInfo { get; }
        bool IsDisposed { get; }

        Task ConnectAsync(string host, int port, int timeout, CancellationToken cancel);
        void Close();
        Task<byte[]> ReadAllAsync(int timeout, CancellationToken cancel);
        Task<byte[]> ReadAsync(byte[] buffer, int offset, int len, int timeout, CancellationToken cancel);
        Task WriteAsync(byte[] bytes, int timeout, CancellationToken cancel);
        void TraceClient(string text, params object[] ps);
    }
}
