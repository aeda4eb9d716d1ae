using System;

namespace NordaLin.Misc {
internal static class AppUtils {
	/// <summary>
	/// A file in the AppDomain's base folder, beside the exe.
	/// </summary>
	public static string Path(string relative) {
		return System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, relative);
	}

	/// <summary>
	/// The file that the file target of NLog.config writes.
	/// </summary>
	public static string LogPath() {
		return Path("NordaLin.log");
	}
}
}
