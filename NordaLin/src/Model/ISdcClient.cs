using System.Threading;
using System.Threading.Tasks;
using Briririx.DevControl.Common.Network;

namespace NordaLin.Model {
/// <summary>
/// Client of the server: connect and authorization, then console commands or raw VNC data.
/// </summary>
public interface ISdcClient : ISdcClientBase {
	Task ConnectAsync(CancellationToken cancel);
	Task<ServerResponse> SendAuthInfo(AuthInfo authInfo, CancellationToken cancel);
	Task WriteConsoleCmdAsync(ConsoleCmd cmd, int timeout, CancellationToken cancel);
	Task<ConsoleCmdResponse> ReadConsoleCmdResponseAsync(int timeout, CancellationToken cancel);
}
}
