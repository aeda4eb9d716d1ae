using System;
using System.Threading;
using System.Threading.Tasks;
using Briririx.DevControl.Common.Network;

namespace NordaLin.Model {
/// <summary>
/// Sends each scheduled command and reports its response, until cancelled.
/// </summary>
internal interface IConsoleExchangeLoop {
	event Action CmdAwating;
	event Action<ConsoleCmdResponse> CmdResponseReceived;
	Task Run(ISdcClient sdcClient, CancellationToken cancel);
	void ScheduleCmd(ConsoleCmd cmd);
}
}
