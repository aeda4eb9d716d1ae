/*
 * Describes a lower-level TCP client with no timeouts, where only reads and writes take a
 * cancellation token. ReadAsync returns a byte count, and Available reports how many bytes can be
 * read.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Briririx.DevControl.Common.Network
{
    public interface ITcpClientLow : IDisposable
    {
        string Name { get; }
        string EndPointInfo { get; }

        int Available { get; }
        bool IsDisposed { get; }
        Task ConnectAsync(string host, int port);
        void Close();
        Task<int> ReadAsync(byte[] buffer, int offset, int maxLen, CancellationToken cancel);
        Task WriteAsync(byte[] buffer, int offset, int maxLen, CancellationToken cancel);
    }
}
