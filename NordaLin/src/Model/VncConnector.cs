namespace NordaLin.Model
{
    using System;
    using System.Net.Sockets;
    using System.Threading;
    using System.Threading.Tasks;
    using NLog;
    using Briririx.DevControl.Common.Misc;
    using Briririx.DevControl.Common.Network;
    using NordaLin.Misc;

    /// <inheritdoc />
    internal class VncConnector : IVncConnector
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        private readonly AppSettings _appSettings;
        private readonly IVncExchangeLoops _exchangeLoops;
        private readonly IVncNetworkFactory _networkFactory;
        private readonly object _cancelLock = new object();
        private CancellationTokenSource _cancelConnection;
        private ISdcClient _sdcClient;
        private IVncProxy _vncProxy;

        public VncConnector(
            AppSettings appSettings,
            IVncExchangeLoops exchangeLoops,
            IVncNetworkFactory networkFactory)
        {
            _appSettings = appSettings;
            _exchangeLoops = exchangeLoops;
            _networkFactory = networkFactory;
        }

        /// <inheritdoc />
        public event Action<Status> StatusChanged;

        /// <inheritdoc />
        public event Action AcceptingVncClient;

        /// <inheritdoc />
        public event Action<Exception> ExceptionCatched;

        /// <inheritdoc />
        public async Task ConnectToServerAsync()
        {
            // The exception is kept so that the final status can distinguish an occupied listening
            // port from other failures.
            Exception catchedException = null;

            try
            {
                _cancelConnection = new CancellationTokenSource();
                _sdcClient = _networkFactory.CreateSdcClient();
                _vncProxy = _networkFactory.CreateVncProxy();
                // The local port is bound before contacting the server, so a busy port fails at
                // once with AddressAlreadyInUse.
                _vncProxy.Start();

                _cancelConnection.Token.ThrowIfCancellationRequested();
                // Continuations then run on pool threads instead of the UI context.
                await new SynchronizationContextRemover();
                await ConnectToServerAsyncCore(_cancelConnection.Token);
            }
            catch (Exception exc)
            {
                NetworkExceptionLogger.Log(Log, exc, "Main");
                ExceptionCatched?.Invoke(exc);
                catchedException = exc;
            }
            finally
            {
                // Cleanup order: cancel pending I/O, close the server link, then release the local
                // port. The source is released under the lock that Stop cancels it under, so Stop
                // never sees it disposed.
                lock (_cancelLock)
                {
                    _cancelConnection?.Cancel();
                    _cancelConnection?.Dispose();
                    _cancelConnection = null;
                }
                _sdcClient?.Close();
                _vncProxy?.Stop();
                _sdcClient = null;
                _vncProxy = null;
            }

            SetFinalStatus(catchedException);
        }

        /// <summary>
        /// Unlike the console connector there is no state guard; calling this while idle does
        /// nothing because the source is null.
        /// </summary>
        public void Stop()
        {
            Log.Debug("Disconnecting from device: cancel connection");
            lock (_cancelLock) _cancelConnection?.Cancel();
        }

        private async Task ConnectToServerAsyncCore(CancellationToken cancel)
        {
            SetStatus(
                $"Подключение к серверу {_appSettings.ServerHost}:{_appSettings.ServerVncPort}");
            await _sdcClient.ConnectAsync(cancel);
            SetStatus(
                "Подключение успешно выполнено. Ожидание устройства...");

            var authInfo = AuthInfoFactory.Create(
                _appSettings.DevNum,
                _appSettings.DevPass);
            // Requires a CntSdcClient from the factory, otherwise the cast throws and is handled
            // as a failure.
            var rsp = (CntServerResponse)await _sdcClient.SendAuthInfo(authInfo, cancel);
            cancel.ThrowIfCancellationRequested();

            if (rsp.IsOk())
            {
                SetStatus("Устройство подключено, авторизация успешна.");
                SetStatus($"Подключитесь vnc-клиентом к порту {_appSettings.VncClientPort}", StatusLevel.Info);
                AcceptingVncClient?.Invoke();

                // Blocks until a local viewer connects or the connection is cancelled; the server
                // link stays open meanwhile.
                var vncClient = await _vncProxy.AcceptClient(cancel);
                SetStatus($"Vnc-клиент подключился: {vncClient.EndPointInfo}");
                SetStatus("Теперь вы можете удаленно управлять устройством.", StatusLevel.Success);

                await _exchangeLoops.Run(vncClient, _sdcClient, cancel);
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

        private void SetFinalStatus(Exception catchedException)
        {
            var socketEx = catchedException as SocketException;
            // Only a bind conflict on the viewer port gets its own message; all other errors end
            // with the generic one.
            if (socketEx != null && socketEx.SocketErrorCode == SocketError.AddressAlreadyInUse)
            {
                SetStatus("Порт для vnc-клиента занят! Задайте в настройках другой vnc порт.", StatusLevel.Error);
            }
            else
            {
                SetStatus("Соединение завершено", StatusLevel.Info);
            }
        }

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
