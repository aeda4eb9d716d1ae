using System;
using System.Windows.Input;
using NLog;
using Briririx.DevControl.Common.Misc;
using NordaLin.Model;
using NordaLin.Misc;

namespace NordaLin.Presentation
{
    /// <summary>
    /// Dialog view model that holds editable copies of the connection, timeout and viewer settings.
    /// </summary>
    internal class SettingsVM : BaseVM
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        
        private readonly IViewFactory _viewFactory;
        private readonly ITightVncFinder _tightVncFinder;

        private string _serverHost;
        private string _serverHostError;

        private int _serverVncPort;
        private string _serverVncPortError;

        private int _serverConsolePort;
        private string _serverConsolePortError;

        private int _connectionTimeoutSecs;
        private string _connectionTimeoutError;

        private int _authInfoTimeoutSecs;
        private string _authInfoTimeoutError;

        private int _vncDataTimeoutSecs;
        private string _vncDataTimeoutError;

        private int _cmdDataTimeoutSecs;
        private string _cmdDataTimeoutError;

        private int _vncClientPort;
        private string _vncClientPortError;

        private string _vncClientPath;
        private string _vncClientArgs;

        private bool _vncShouldLogSentBytes;
        private bool _vncShouldLogReceivedBytes;
        
        private bool _vncAutoStartEnabled;        

        public SettingsVM(IViewFactory viewFactory, ITightVncFinder tightVncFinder)
        {
            _viewFactory = viewFactory;
            _tightVncFinder = tightVncFinder;
            ChooseVncClientPathCmd = new RelayCmd(ChooseVncPath);
            FindTightVncCmd = new RelayCmd(FindTightVnc);
        }

        /// <summary>
        /// Refreshes every error text on each call and returns true only when all fields pass.
        /// Ports must be 1–65535, the connection timeout at least 10 s and the other timeouts at
        /// least 30 s.
        /// </summary>
        public bool Validate()
        {
            // Only emptiness is checked; the host format is not validated.
            ServerHostError = ServerHost.IsNullOrEmpty()
                ? "Введите адрес сервера" 
                : string.Empty;

            ServerVncPortError = ServerVncPort < 1 || ServerVncPort > 65535
                ? "Введите порт сервера для vnc-обмена: от 1 до 65535" 
                : string.Empty;

            ServerConsolePortError = ServerConsolePort < 1 || ServerConsolePort > 65535
                ? "Введите порт сервера для консольного обмена: от 1 до 65535" 
                : string.Empty;

            ConnectionTimeoutError = ConnectionTimeout_secs < 10
                ? "Введите таймаут подключения не менее 10 секунд" 
                : string.Empty;

            AuthInfoTimeoutError = AuthInfoTimeout_secs < 30
                ? "Введите таймаут авторизации не менее 30 секунд." 
                : string.Empty;

            VncDataTimeoutError = VncDataTimeout_secs < 30 
                ? "Введите таймаут vnc-обмена не менее 30 секунд." 
                : string.Empty;

            CmdDataTimeoutError = CmdDataTimeout_secs < 30 
                ? "Введите таймаут консольного обмена не менее 30 секунд."
                : string.Empty;

            VncClientPortError = VncClientPort < 1 || VncClientPort > 65535
                ? "Введите vnc-порт для локального клиента vnc: от 1 до 65535."
                : string.Empty;

            return ServerHostError.IsNullOrEmpty()
                   && ServerVncPortError.IsNullOrEmpty()
                   && ServerConsolePortError.IsNullOrEmpty()
                   && ConnectionTimeoutError.IsNullOrEmpty()
                   && AuthInfoTimeoutError.IsNullOrEmpty()
                   && VncDataTimeoutError.IsNullOrEmpty()
                   && CmdDataTimeoutError.IsNullOrEmpty()
                   && VncClientPortError.IsNullOrEmpty();
        }

        public string ServerHost
        {
            get => _serverHost;
            set => SetProperty(ref _serverHost, value);
        }

        public string ServerHostError
        {
            get => _serverHostError;
            set => SetProperty( ref _serverHostError, value);
        }
        
        public int ServerVncPort
        {
            get => _serverVncPort; 
            set => SetProperty(ref _serverVncPort, value);
        }
        
        public string ServerVncPortError
        {
            get => _serverVncPortError;
            set => SetProperty(ref _serverVncPortError, value);
        }

        public int ServerConsolePort
        {
            get => _serverConsolePort;
            set => SetProperty( ref _serverConsolePort, value);
        }

        public string ServerConsolePortError
        {
            get => _serverConsolePortError; 
            set => SetProperty(ref _serverConsolePortError, value);
        }

        public int ConnectionTimeout_secs
        {
            get => _connectionTimeoutSecs; 
            set => SetProperty( ref _connectionTimeoutSecs, value);
        }

        public string ConnectionTimeoutError
        {
            get => _connectionTimeoutError; 
            set => SetProperty( ref _connectionTimeoutError, value);
        }

        public int AuthInfoTimeout_secs
        {
            get => _authInfoTimeoutSecs;
            set => SetProperty( ref _authInfoTimeoutSecs, value);
        }
        
        public string AuthInfoTimeoutError
        {
            get => _authInfoTimeoutError; 
            set => SetProperty( ref _authInfoTimeoutError, value);
        }

        public int VncDataTimeout_secs
        {
            get => _vncDataTimeoutSecs;
            set => SetProperty( ref _vncDataTimeoutSecs, value);
        }

        public string VncDataTimeoutError
        {
            get => _vncDataTimeoutError; 
            set => SetProperty( ref _vncDataTimeoutError, value);
        }

        public int CmdDataTimeout_secs
        {
            get => _cmdDataTimeoutSecs;
            set => SetProperty( ref _cmdDataTimeoutSecs, value);
        }

        public string CmdDataTimeoutError
        {
            get => _cmdDataTimeoutError; 
            set => SetProperty( ref _cmdDataTimeoutError, value);
        }

        public int VncClientPort
        {
            get => _vncClientPort; 
            set => SetProperty( ref _vncClientPort, value);
        }

        public string VncClientPortError
        {
            get => _vncClientPortError;
            set => SetProperty( ref _vncClientPortError, value);
        }

        public string VncClientPath
        {
            get => _vncClientPath;
            set => SetProperty( ref _vncClientPath, value);
        }

        public string VncClientArgs
        {
            get => _vncClientArgs;
            set => SetProperty( ref _vncClientArgs, value);
        }

        public bool VncShouldLogSentBytes
        {
            get => _vncShouldLogSentBytes;
            set => SetProperty( ref _vncShouldLogSentBytes, value);
        }

        public bool VncShouldLogReceivedBytes
        {
            get => _vncShouldLogReceivedBytes;
            set => SetProperty( ref _vncShouldLogReceivedBytes, value);
        }

        public bool VncAutoStartEnabled
        {
            get => _vncAutoStartEnabled;
            set => SetProperty( ref _vncAutoStartEnabled, value);
        }

        public ICommand ChooseVncClientPathCmd { get; }
        
        private void ChooseVncPath()
        {
            try
            {
                var v = _viewFactory.OpenFileView();
                v.Path = VncClientPath;
                v.SetTitle("Выберите файл для запуска vnc-клиента");
                v.SetFilter("Exe файлы (*.exe)|*.exe|Все файлы (*.*)|*.*");
                // The path changes only if the dialog is confirmed; cancelling keeps the previous
                // value.
                if (v.ShowDialog())
                {
                    VncClientPath = v.Path;
                }
            }
            catch (Exception e)
            {
                Log.Error(e, "Error while choosing vnc client path");
            }
        }

        public ICommand FindTightVncCmd { get; }

        private void FindTightVnc()
        {
            // An empty or null result leaves the current path unchanged.
            var path = _tightVncFinder.Find();
            if (!path.IsNullOrEmpty())
            {
                VncClientPath = path;
            }
        }
    }
}
