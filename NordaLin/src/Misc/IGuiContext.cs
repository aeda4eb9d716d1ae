namespace NordaLin.Misc {
/// <summary>
/// Runs actions on the GUI thread.
/// </summary>
internal interface IGuiContext {
	void Post(System.Action action);
}
}
