/*
 * Brings stored app settings up to a target migration version and records the last applied version
 * in a text file. Migrate reads that number, runs each missing step in order and writes the file
 * after each one, so a later run resumes after the last completed step.
 */
using System;
using System.IO;
using Briririx.DevControl.Common.Misc;
using NordaLin.Model;

namespace NordaLin.Misc {
internal class AppMigration {
	private static readonly NLog.Logger Log = NLog.LogManager.GetCurrentClassLogger();
	private readonly AppSettings _appSettings;
	private readonly ITightVncFinder _tightVncFinder;
	private readonly Action _saveAppSettings;

	public AppMigration(AppSettings appSettings, ITightVncFinder tightVncFinder, Action saveAppSettings) {
		_appSettings = appSettings;
		_tightVncFinder = tightVncFinder;
		_saveAppSettings = saveAppSettings;
	}

	public void Migrate(int lastVer = 1) {
		try {
			int curVer = ReadCurrentVer();
			if (curVer >= lastVer) {
				Log.Debug($"Migration not required: {curVer} >= {lastVer}");
				return;
			}
			Log.Debug($"Migration started: {curVer} < {lastVer}");
			// Example: the file holds 0 and lastVer is 1, so only step 1 runs. Versions other than
			// 1 only log a warning, but they are still recorded as done.
			for (int ver = curVer + 1; ver <= lastVer; ver++) {
				if (ver == 1)
					Migrate1();
				else
					Log.Warn($"Unsupported migration ver={ver}");
				WriteCurrentVer(ver);
			}
			Log.Debug("Migration completed");
		} catch (Exception e) {
			Log.Error(e, "Error while migrate");
		}
	}

	private void Migrate1() {
		string tightVncPath = _tightVncFinder.Find();
		if (!tightVncPath.IsNullOrEmpty())
			_appSettings.VncClientPath = tightVncPath;
		var optionsPath = AppUtils.Path("TightVncSettings.vnc");
		_appSettings.VncClientArgs = $"-optionsfile={optionsPath}";
		if (!tightVncPath.IsNullOrEmpty())
			_appSettings.VncAutoStartEnabled = true;
		Log.Debug("App settings changed:\r\n" + _appSettings);
		_saveAppSettings();
	}

	private static string MigrationVerPath() {
		return AppUtils.Path("AppMigration.txt");
	}

	private static int ReadCurrentVer() {
		var path = MigrationVerPath();
		int ver = 0;
		if (File.Exists(path))
			int.TryParse(File.ReadAllText(path), out ver);
		return ver;
	}

	private static void WriteCurrentVer(int ver) {
		File.WriteAllText(MigrationVerPath(), ver.ToString());
	}
}
}
