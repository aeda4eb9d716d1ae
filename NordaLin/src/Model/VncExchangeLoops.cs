namespace NordaLin.Model
{
    using System.Threading;
    using System.Threading.Tasks;
    using NLog;
    using Briririx.DevControl.Common.Network;
    using NordaLin.Misc;

    /// <inheritdoc />
    internal class VncExchangeLoops : IVncExchangeLoops
    {
        private static readonly Logger Log = LogManager.GetLogger("VncLoops");

        private readonly AppSettings _appSettings;

        public VncExchangeLoops(AppSettings settings)
        {
            _appSettings = settings;
        }

        /// <inheritdoc />
        public async Task Run(ISdcClientBase vnc, ISdcClientBase sdc, CancellationToken cancel)
        {
            Log.Info($"Vnc {vnc.EndPointInfo} <-> Sdc {sdc.EndPointInfo}");

            // A linked source lets one direction stop the other without cancelling the caller's
            // token.
            var cancelLoop = CancellationTokenSource.CreateLinkedTokenSource(cancel);
            try
            {
                var vncSdc = RunDataExchangeLoop(vnc, sdc, cancelLoop.Token);
                var sdcVnc = RunDataExchangeLoop(sdc, vnc, cancelLoop.Token);
                var completedLoopTask = await Task.WhenAny(vncSdc, sdcVnc);
                Log.Trace(completedLoopTask == vncSdc ? "Vnc to sdc loop completed" : "Sdc to vnc loop completed");
                // One side finishing, even normally, ends the whole session.
                cancelLoop.Cancel();

                var allLoopsTask = Task.WhenAll(vncSdc, sdcVnc);
                try
                {
                    Log.Trace("Waiting for completion all loops...");
                    await allLoopsTask;
                    Log.Debug("All loops completed");
                }
                catch (System.Exception)
                {
                    Log.Debug("All loops completed (with exception)");
                    if (allLoopsTask.Exception != null)
                    {
                        // Rethrows the aggregate so that every loop's failure reaches the caller,
                        // not only the first one.
                        throw allLoopsTask.Exception;
                    }

                    throw;
                }
            }
            finally
            {
                cancelLoop.Cancel();
                cancelLoop.Dispose();
            }
        }

        private async Task RunDataExchangeLoop(ISdcClientBase from, ISdcClientBase to, CancellationToken cancel)
        {
            // Seconds to milliseconds, e.g. 30 becomes 30000.
            int timeout = _appSettings.VncDataTimeout_secs * 1000;
            while (!cancel.IsCancellationRequested)
            {
                var data = await from.ReadAllAsync(timeout, cancel);
                await to.WriteAsync(data, timeout, cancel);
            }
        }
    }
}
