using System.Threading;
using System.Threading.Tasks;
using Briririx.DevControl.Common.Network;

namespace NordaLin.Model {
/// <summary>
/// Relays bytes both ways between the viewer and the server until one side ends.
/// </summary>
internal interface IVncExchangeLoops {
	Task Run(ISdcClientBase vnc, ISdcClientBase sdc, CancellationToken cancel);
}
}
