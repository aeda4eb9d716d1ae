namespace NordaLin.Model {
internal interface IVncNetworkFactory {
	ISdcClient CreateSdcClient();
	IVncProxy CreateVncProxy();
}
}
