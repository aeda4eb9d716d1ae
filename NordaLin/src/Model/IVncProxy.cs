using System.Threading;
using System.Threading.Tasks;

namespace NordaLin.Model {
internal interface IVncProxy {
	void Start();
	void Stop();
	Task<IVncClient> AcceptClient(CancellationToken cancel);
}
}
