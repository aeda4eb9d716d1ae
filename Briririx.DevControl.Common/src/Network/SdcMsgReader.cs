using System;
using System.Threading;
using System.Threading.Tasks;

namespace Briririx.DevControl.Common.Network
{
    /// <inheritdoc />
    public class SdcMsgReader : ISdcMsgReader
    {
        private readonly ITcpClientHigh _tcp;

        public SdcMsgReader(ITcpClientHigh tcp)
        {
            _tcp = tcp;
        }

        /// <summary>
        /// Reads the 4-byte little-endian body length, then the body, each read bounded by timeout.
        /// </summary>
        public async Task<byte[]> ReadBodyAsync(int timeout, CancellationToken cancel)
        {
            var header = await ReadExactlyAsync(MessageBin.HeaderLen, timeout, cancel);
            return await ReadExactlyAsync(BitConverter.ToInt32(header, 0), timeout, cancel);
        }

        private async Task<byte[]> ReadExactlyAsync(int len, int timeout, CancellationToken cancel)
        {
            var buffer = new byte[len];
            for (var offset = 0; offset < len;)
                offset += (await _tcp.ReadAsync(buffer, offset, len - offset, timeout, cancel)).Length;
            return buffer;
        }
    }
}
