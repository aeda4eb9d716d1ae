namespace NordaLin.Model
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using NLog;

    using Briririx.DevControl.Common.Misc;
    using Briririx.DevControl.Common.Network;
    using NordaLin.Misc;

    /// <inheritdoc />
    internal class ConsoleExchangeLoop : IConsoleExchangeLoop
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        private readonly AppSettings _appSettings;
        private TaskCompletionSource<ConsoleCmd> _cmdSource;


        public ConsoleExchangeLoop(
            AppSettings appSettings)
        {
            _appSettings = appSettings;
        }

        /// <inheritdoc />
        public event Action CmdAwating;

        /// <inheritdoc />
        public event Action<ConsoleCmdResponse> CmdResponseReceived;

        /// <inheritdoc />
        public async Task Run(ISdcClient sdcClient, CancellationToken cancel)
        {
            try
            {
                // Settings are in seconds and the network calls take milliseconds, e.g. 10 s
                // becomes 10000.
                int timeout = _appSettings.CmdDataTimeout_secs * 1000;
                while (!cancel.IsCancellationRequested)
                {
                    // A fresh completion source per cycle; ScheduleCmd only completes the current
                    // one, so a command scheduled between cycles or before Run starts is silently
                    // dropped.
                    _cmdSource = new TaskCompletionSource<ConsoleCmd>();

                    ConsoleCmd cmd;
                    // Cancellation completes the wait as cancelled, so awaiting the task throws
                    // TaskCanceledException instead of hanging.
                    using (cancel.Register(() => { _cmdSource.TrySetCanceled(); }))
                    using (cancel.SetTimeout(timeout))
                    {
                        Log.Trace("Awaiting cmd...");
                        CmdAwating?.Invoke();
                        cmd = await _cmdSource.Task;
                        // Also covers a cancellation that lands just after a command was supplied,
                        // so that command is not sent.
                        cancel.ThrowIfCancellationRequested();
                    }

                    Log.Trace($"Cmd awaited: {cmd}");

                    await sdcClient.WriteConsoleCmdAsync(cmd, timeout, cancel);
                    var rsp = await sdcClient.ReadConsoleCmdResponseAsync(timeout, cancel);
                    CmdResponseReceived?.Invoke(rsp);
                }
            }
            finally
            {
                if (_cmdSource != null && !_cmdSource.Task.IsCompleted)
                {
                    Log.Warn("Cmd source task isn't completed before return out of exchange loop");
                }

                // Clearing makes ScheduleCmd a no-op once the loop has exited.
                _cmdSource = null;
            }
        }

        public void ScheduleCmd(ConsoleCmd cmd)
        {
            // TrySetResult ignores a second command within the same cycle; only the first is sent.
            _cmdSource?.TrySetResult(cmd);
        }
    }
}
