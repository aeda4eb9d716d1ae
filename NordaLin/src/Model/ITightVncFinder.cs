namespace NordaLin.Model {
/// <summary>
/// Finds the installed TightVNC viewer; an empty string when there is none.
/// </summary>
internal interface ITightVncFinder {
	string Find();
}
}
