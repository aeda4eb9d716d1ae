using System.Threading.Tasks;

namespace NordaLin.Model {
/// <summary>
/// Listens on the local port for the VNC viewer.
/// </summary>
internal interface IVncTcpListener {
	void Start();
	void Stop();
	Task<VncClient> AcceptAsync();
}
}
