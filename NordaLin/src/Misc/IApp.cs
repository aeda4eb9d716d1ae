namespace NordaLin.Misc {
internal interface IApp {
	void SaveAppSettings();
}
}
