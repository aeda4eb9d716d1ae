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
    internal class ConsoleConnector : IConsoleConnector
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        private readonly AppSettings _appSettings;
        private readonly IConsoleExchangeLoop _exchangeLoop;
        private readonly IConsoleNetworkFactory _networkFactory;
        private readonly object _stateLock = new object();
        private CancellationTokenSource _cancelConnection;
        private ISdcClient _sdcClient;
        private ConsoleConnectorState _state;

        public ConsoleConnector(
            AppSettings appSettings,
            IConsoleExchangeLoop exchangeLoop,
            IConsoleNetworkFactory networkFactory)
        {
            _appSettings = appSettings;
            _exchangeLoop = exchangeLoop;
            _networkFactory = networkFactory;
            // The loop's responses are forwarded through this class's own event, invoked without a
            // null check, so a response that arrives before anyone subscribes to
            // CmdResponseReceived throws inside the loop.
            _exchangeLoop.CmdResponseReceived += c => CmdResponseReceived.Invoke(c);
            State = ConsoleConnectorState.Disconnected;
        }

        /// <inheritdoc />
        public event Action<Status> StatusChanged;

        public event Action<ConsoleCmdResponse> CmdResponseReceived;

        /// <inheritdoc />
        public event Action<ConsoleConnectorState> StateChanged;

        /// <inheritdoc />
        public event Action<Exception> ExceptionCatched;

        public async Task ConnectToServerAsync()
        {
            try
            {
                State = ConsoleConnectorState.Connecting;
                _sdcClient = _networkFactory.CreateSdcClient();
                _cancelConnection = new CancellationTokenSource();
                // Drops the caller's synchronization context so the rest of the connection runs on
                // pool threads instead of posting every continuation back to the UI thread.
                await new SynchronizationContextRemover();
                await ConnectToServerAsyncCore(_cancelConnection.Token);
            }
            catch (Exception exc)
            {
                NetworkExceptionLogger.Log(Log, exc, "Main");
                ExceptionCatched?.Invoke(exc);
            }
            finally
            {
                // Cleanup runs on success, failure and cancellation alike; the source is cancelled
                // before disposal so any registration still tied to its token fires first. It is
                // released under the lock that Stop cancels it under, so Stop never sees it disposed.
                lock (_stateLock)
                {
                    _cancelConnection?.Cancel();
                    _cancelConnection?.Dispose();
                    _cancelConnection = null;
                }
                _sdcClient?.Close();
                _sdcClient = null;
                // Every exit path ends in Disconnected, including a rejected password or a server
                // error reply, which return normally without throwing.
                State = ConsoleConnectorState.Disconnected;
                SetStatus("Соединение завершено", StatusLevel.Info);
            }
        }

        private async Task ConnectToServerAsyncCore(CancellationToken cancel)
        {
            SetStatus(
                $"Подключение к серверу {_appSettings.ServerHost}:{_appSettings.ServerConsolePort}");
            await _sdcClient.ConnectAsync(cancel);
            SetStatus(
                "Подключение успешно выполнено. Ожидание устройства...");

            var authInfo = AuthInfoFactory.Create(
                _appSettings.DevNum,
                _appSettings.DevPass);
            // The cast assumes the factory built a CntSdcClient; any other response type throws
            // InvalidCastException here, which is caught and logged like a network error.
            var rsp = (CntServerResponse)await _sdcClient.SendAuthInfo(authInfo, cancel);
            // Rechecks after the reply so that a Stop issued while the reply was arriving is not
            // reported as a successful authorization.
            cancel.ThrowIfCancellationRequested();

            if (rsp.IsOk())
            {
                SetStatus("Устройство подключено, авторизация успешна.");
                SetStatus("Теперь вы можете использовать консоль.", StatusLevel.Success);
                State = ConsoleConnectorState.Connected;

                // Runs until cancellation or a network failure; either way control reaches the
                // finally block in ConnectToServerAsync.
                await _exchangeLoop.Run(_sdcClient, cancel);
            }
            else if (rsp.Status == CntResponseStatus.AuthFailed)
            {
                SetStatus("Авторизация неуспешна: неверный пароль", StatusLevel.Warn);
            }
            else
            {
                SetStatus($"Ошибка. Ответ сервера: {rsp}", StatusLevel.Warn);
            }
        }

        /// <summary>
        /// Only Connecting or Connected can move to Disconnecting, cancelling the pending connect or
        /// the session; in any other state Stop does nothing.
        /// </summary>
        public void Stop()
        {
            bool shouldRaiseEvent = false;
            ConsoleConnectorState newState;

            lock (_stateLock)
            {
                // State is read and changed under the lock so that two concurrent Stop calls raise
                // StateChanged only once.
                var prevState = newState = _state;
                if (prevState == ConsoleConnectorState.Connecting ||
                    prevState == ConsoleConnectorState.Connected)
                {
                    Log.Debug("Disconnecting from device: cancel connection");
                    shouldRaiseEvent = true;
                    _state = newState = ConsoleConnectorState.Disconnecting;
                }
            }

            // The event is raised outside the lock so that handlers calling back into State cannot
            // deadlock or run while the lock is held. Cancelling comes after it, because the
            // cancellation may end the session on this thread and raise Disconnected, which must
            // be the last state raised. It runs under the lock, so the cleanup in
            // ConnectToServerAsync cannot dispose the source meanwhile.
            if (shouldRaiseEvent)
            {
                StateChanged?.Invoke(newState);
                lock (_stateLock) _cancelConnection?.Cancel();
            }
        }

        public void ScheduleCmd(ConsoleCmd cmd)
        {
            _exchangeLoop.ScheduleCmd(cmd);
        }

        /// <inheritdoc />
        public ConsoleConnectorState State
        {
            get
            {
                lock (_stateLock) return _state;
            }
            private set
            {
                // Only the assignment is locked; the event fires afterwards, so a handler may
                // observe a newer state than the value it received.
                lock (_stateLock) _state = value;
                StateChanged?.Invoke(value);
            }
        }

        /// <summary>
        /// Success and Trace have no NLog counterpart and fall through to Trace, so success
        /// messages are logged only at trace level.
        /// </summary>
        private static LogLevel GetNLogLevel(StatusLevel level)
        {
            switch (level)
            {
                case StatusLevel.Info:
                    return LogLevel.Info;
                case StatusLevel.Warn:
                    return LogLevel.Warn;
                case StatusLevel.Error:
                    return LogLevel.Error;
                default:
                    return LogLevel.Trace;
            }
        }

        private void SetStatus(string msg, StatusLevel lvl = StatusLevel.Trace)
        {
            var nlvl = GetNLogLevel(lvl);
            Log.Log(nlvl, msg);
            SetStatusNoLog(msg, lvl);
        }

        private void SetStatusNoLog(string msg, StatusLevel lvl = StatusLevel.Trace)
        {
            StatusChanged?.Invoke(new Status(msg, lvl));
        }
    }
}
