using System.Threading;
using System.Threading.Tasks;

namespace Briririx.DevControl.Common.Network
{
    /// <summary>
    /// Console exchange: one framed message each way.
    /// </summary>
    public static class ConsoleSdcClientExtensions
    {
        public static Task WriteConsoleCmdAsync(this ISdcClientBase client, ConsoleCmd cmd, int timeout,
            CancellationToken cancel)
        {
            return client.WriteAsync(MessageBin.ToBytes(cmd), timeout, cancel);
        }

        public static async Task<ConsoleCmdResponse> ReadConsoleCmdResponseAsync(this ISdcClientBase client,
            int timeout, CancellationToken cancel)
        {
            return MessageBin.FromBody<ConsoleCmdResponse>(await client.ReadMsgBodyAsync(timeout, cancel));
        }
    }
}
