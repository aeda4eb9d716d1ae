/*
 * Runs an action on the UI synchronization context: directly when already on it, otherwise queued
 * through Post without waiting.
 */
using System.Threading;

namespace NordaLin.Misc {
internal class GuiContext : IGuiContext {
	private readonly SynchronizationContext _uiSyncContext;

	public GuiContext(SynchronizationContext uiSyncContext) {
		_uiSyncContext = uiSyncContext;
	}

	public void Post(System.Action action) {
		if (_uiSyncContext != SynchronizationContext.Current) {
			_uiSyncContext.Post(_ => action(), null);
			return;
		}
		action();
	}
}
}
