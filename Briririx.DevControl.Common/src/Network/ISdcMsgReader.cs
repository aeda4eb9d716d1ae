/*
 * Reads a message body asynchronously within a timeout and cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Briririx.DevControl.Common.Network
{
    public interface ISdcMsgReader
    {
        Task<byte[]> ReadBodyAsync(int timeout, CancellationToken cancel);
    }
}
