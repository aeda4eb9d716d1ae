using System;
using System.Threading.Tasks;

namespace NordaLin.Model {
/// <summary>
/// VNC tunnel session: connects and authorizes, waits for the local viewer, then relays bytes.
/// </summary>
internal interface IVncConnector {
	event Action<Status> StatusChanged;
	/// <summary>
	/// Raised when the viewer may connect to the local port.
	/// </summary>
	event Action AcceptingVncClient;
	event Action<Exception> ExceptionCatched;
	Task ConnectToServerAsync();
	void Stop();
}
}
