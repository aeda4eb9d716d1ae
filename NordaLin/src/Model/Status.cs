/*
 * Holds an immutable status message together with its level.
 */
namespace NordaLin.Model {
internal class Status {
	public Status(string text, StatusLevel level) {
		Text = text;
		Level = level;
	}

	public string Text { get; }

	public StatusLevel Level { get; }
}
}
