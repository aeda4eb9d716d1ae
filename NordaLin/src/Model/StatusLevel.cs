namespace NordaLin.Model {
internal enum StatusLevel {
	Trace,
	Info,
	Warn,
	Error,
	Success
}
}
