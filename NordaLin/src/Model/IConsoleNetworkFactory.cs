namespace NordaLin.Model {
internal interface IConsoleNetworkFactory {
	ISdcClient CreateSdcClient();
}
}
