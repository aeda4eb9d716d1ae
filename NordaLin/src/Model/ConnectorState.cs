namespace NordaLin.Model {
internal enum ConsoleConnectorState {
	Disconnected,
	Connecting,
	Connected,
	Disconnecting
}

internal enum VncConnectorState {
	Disconnected,
	Connecting,
	Connected,
	Disconnecting
}
}
