/*
 * Wraps a TCP listener to accept one VNC client connection and stops the listener once accepting
 * ends. Cancellation aborts the wait.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace NordaLin.Model {
internal class VncProxy : IVncProxy {
	private static readonly NLog.Logger Log = NLog.LogManager.GetCurrentClassLogger();
	private readonly IVncTcpListener _tcp;
	private IVncClient _client;

	public VncProxy(IVncTcpListener tcp) {
		_tcp = tcp;
	}

	public void Start() {
		_tcp.Start();
	}

	public void Stop() {
		_tcp.Stop();
		_client?.Close();
	}

	public async Task<IVncClient> AcceptClient(CancellationToken cancel) {
		try {
			_client = await AcceptClientAsync(cancel);
		} finally {
			// Stops listening whether the accept succeeded, failed or was cancelled, so only one
			// client is taken.
			_tcp.Stop();
		}
		return _client;
	}

	private async Task<IVncClient> AcceptClientAsync(CancellationToken cancel) {
		// Cancelling calls Stop, which stops the listener so the pending accept fails. That
		// failure is rethrown as OperationCanceledException.
		using (cancel.Register(Stop)) {
			try {
				Log.Trace("Accepting client...");
				var client = await _tcp.AcceptAsync();
				Log.Debug($"Client connected {client.EndPointInfo}");
				return client;
			} catch (Exception) when (cancel.IsCancellationRequested) {
				throw new OperationCanceledException(
					"Cancellation was requested while accepting TCP client connection.", cancel);
			}
		}
	}
}
}
