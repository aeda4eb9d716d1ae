/*
 * Describes a disposable client that is named, closeable and reports its endpoint. Its reads,
 * writes and message-body reads each take a timeout and a cancellation token. TraceClient takes
 * text plus format arguments.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Briririx.DevControl.Common.Network
{
    public interface ISdcClientBase : IDisposable
    {
        string Name { get; }
        string EndPointInfo { get; }
        bool IsDisposed { get; }
        void Close();
        Task<byte[]> ReadAllAsync(int timeout, CancellationToken cancel);
        Task WriteAsync(byte[] bytes, int timeout, CancellationToken cancel);
        Task<byte[]> ReadMsgBodyAsync(int timeout, CancellationToken cancel);
        void TraceClient(string text, params object[] ps);
    }
}
