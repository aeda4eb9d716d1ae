using System;
using System.Threading.Tasks;
using Briririx.DevControl.Common.Network;

namespace NordaLin.Model {
/// <summary>
/// Remote console session: connects and authorizes, then sends scheduled commands until stopped.
/// </summary>
internal interface IConsoleConnector {
	event Action<Status> StatusChanged;
	event Action<ConsoleCmdResponse> CmdResponseReceived;
	event Action<ConsoleConnectorState> StateChanged;
	event Action<Exception> ExceptionCatched;
	ConsoleConnectorState State { get; }
	Task ConnectToServerAsync();
	void Stop();
	void ScheduleCmd(ConsoleCmd cmd);
}
}
