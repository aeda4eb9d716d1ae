using Briririx.DevControl.Common.Network;

namespace NordaLin.Model {
/// <summary>
/// The local VNC viewer's connection.
/// </summary>
internal interface IVncClient : ISdcClientBase {
}
}
