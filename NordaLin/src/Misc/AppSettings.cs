using Briririx.DevControl.Common.Misc;

namespace NordaLin.Misc {
/// <summary>
/// Settings kept in AppSettings.json beside the exe. Timeouts are in seconds.
/// </summary>
internal class AppSettings {
	public string DevNum { get; set; } = string.Empty;
	public string DevPass { get; set; } = string.Empty;
	public string ServerHost { get; set; } = "localhost";
	public int ServerVncPort { get; set; } = 5910;
	public int ServerConsolePort { get; set; } = 5911;
	public int ConnectionTimeout_secs { get; set; } = 10;
	public int AuthInfoTimeout_secs { get; set; } = 30;
	public int VncDataTimeout_secs { get; set; } = 300;
	public int CmdDataTimeout_secs { get; set; } = 300;
	public int VncClientPort { get; set; } = 5900;
	public bool VncAutoStartEnabled { get; set; }
	public string VncClientPath { get; set; } = string.Empty;
	public string VncClientArgs { get; set; } = string.Empty;
	public bool VncShouldLogSentBytes { get; set; }
	public bool VncShouldLogReceivedBytes { get; set; }

	public override string ToString() {
		return JsonSer.ToJsonFormatted(this);
	}
}
}
