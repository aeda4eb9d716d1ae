using System;
using System.IO;
using System.Windows.Input;
using System.Windows.Media;
using Briririx.DevControl.Common.Misc;
using NLog;
using NordaLin.Model;
using NordaLin.Misc;

namespace NordaLin.Presentation
{
    /// <summary>
    /// Main window view model: serial number and password input, VNC connect and disconnect,
    /// settings, and log access.
    /// </summary>
    internal class MainVM : BaseVM
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        
        public class Params
        {
            public AppSettings AppSettings { get; }
            public IApp App { get; }
            public IVncConnector VncConnector { get; }
            public IConsoleVM ConsoleVM { get; }
            public IViewFactory ViewFactory { get; }
            public IGuiContext GuiContext { get; }

            public Params(AppSettings appSettings, IApp app, IVncConnector vncConnector, IConsoleVM consoleVm, 
                IViewFactory viewFactory, IGuiContext guiContext)
            {
                AppSettings = appSettings;
                App = app;
                VncConnector = vncConnector;
                ConsoleVM = consoleVm;
                ViewFactory = viewFactory;
                GuiContext = guiContext;
            }
        }        

        public event Action<Status> VncStatusChanged;
        public event Action<Status> ConsoleStatusChanged;

        private readonly Params _params;
        /// <summary>
        /// Required length of the device serial number.
        /// </summary>
        private const int DevNumLen = 16;

        public IConsoleVM ConsoleVm => _params.ConsoleVM;
        private AppSettings AppSettings => _params.AppSettings;
        
        private VncConnectorState _state;
        private string _connectDisconnectVncText;
        private Brush _connectDisconnectVncForeground;
        private string _devNumInfo;
        private string _devNumError;
        private string _devPassError;

        public VncConnectorState State
        {
            get => _state;
            // Every state change also updates the button text and colour, so those never disagree
            // with State.
            private set
            {
                _state = value;
                ConnectDisconnectVncText = _state == VncConnectorState.Disconnected 
                    ? "Подключить vnc" 
                    : "Отключить vnc";
                ConnectDisconnectVncForeground = _state == VncConnectorState.Disconnected 
                    ? Brushes.Black
                    : Brushes.Brown;
            }
        }

        public MainVM(Params ps)
        {
            _params = ps;
            
            // Assumes VncStatusChanged has a subscriber when the connector raises it.
            _params.VncConnector.StatusChanged += s => _params.GuiContext.Post(() => VncStatusChanged(s));
            // Runs on the connector's thread; the viewer is launched on the GUI context and only
            // when auto-start is enabled.
            _params.VncConnector.AcceptingVncClient += () =>
            {
                if (_params.AppSettings.VncAutoStartEnabled)
                {
                    _params.GuiContext.Post(OnAcceptingVncClient);    
                }
            };
            
            // Forwards console status; ConsoleVM already posts it to the GUI context.
            ConsoleVm.StatusChanged += s => ConsoleStatusChanged(s);
            ConsoleVm.BeforeConnect += Validate;

            ConnectDisconnectVncCmd = new RelayCmd(ConnectDisconnectVnc);
            ShowSettingsCmd = new RelayCmd(ShowSettings);
            ShowLogCmd = new RelayCmd(ShowLog);
            ShowLogFolderCmd = new RelayCmd(ShowLogFolder);

            // Assigned through the setter so the button text and colour are initialised.
            State = VncConnectorState.Disconnected;
            
            // Fills DevNumInfo for a serial number restored from settings.
            OnDevNumChanged();
        }

        public ICommand ConnectDisconnectVncCmd { get; }
        public ICommand ShowSettingsCmd { get;  }
        public ICommand ShowLogCmd { get; }
        public ICommand ShowLogFolderCmd { get; }

        public string ConnectDisconnectVncText
        {
            get => _connectDisconnectVncText;
            set => SetProperty(ref _connectDisconnectVncText, value);
        }

        public Brush ConnectDisconnectVncForeground
        {
            get => _connectDisconnectVncForeground;
            set => SetProperty(ref _connectDisconnectVncForeground, value);
        }

        /// <summary>
        /// Stored straight into AppSettings, so the value persists when settings are saved.
        /// </summary>
        public string DevNum
        {
            get => AppSettings.DevNum;
            set
            {
                if (AppSettings.DevNum == value)
                {
                    return;
                }
                AppSettings.DevNum = value;
                OnPropertyChanged();
            }
        }

        public string DevNumInfo
        {
            get => _devNumInfo;
            set => SetProperty(ref _devNumInfo, value);
        }

        public string DevPass
        {
            get => AppSettings.DevPass;
            set
            {
                if (AppSettings.DevPass == value)
                {
                    return;
                }
                AppSettings.DevPass = value;
                OnPropertyChanged();
            }
        }

        public string DevNumError
        {
            get => _devNumError;
            set => SetProperty(ref _devNumError, value);
        }

        public string DevPassError
        {
            get => _devPassError;
            set => SetProperty(ref _devPassError, value);
        }

        private void ConnectDisconnectVnc()
        {
            // Connected and Disconnecting are not handled, so the button has no effect in those
            // states.
            switch (State)
            {
                case VncConnectorState.Disconnected:
                    ConnectVnc();
                    break;
                case VncConnectorState.Connecting:
                    DisconnectVnc();
                    break;
            }
        }
        
        private async void ConnectVnc()
        {
            if (!Validate())
            {
                return;
            }
            
            try
            {
                State = VncConnectorState.Connecting;

                Log.Debug("Connect to device started");

                // The await returns only when the session is over; the finally block then resets
                // State whether it ended normally or by exception.
                await _params.VncConnector.ConnectToServerAsync();
                Log.Debug("Connect to device finished");
                CommandManager.InvalidateRequerySuggested();
            }
            finally
            {
                // Because this is async void, an exception still escapes after this point and is
                // not caught in this method.
                State = VncConnectorState.Disconnected;   
            }
        }

        /// <summary>
        /// Shared by the VNC connect and the console BeforeConnect hook. It sets both error texts
        /// on every call so earlier messages are cleared.
        /// </summary>
        private bool Validate()
        {
            // A null or empty serial number counts as length 0, so it gives the "0 digits"
            // message.
            var userInputLen = DevNum.IsNullOrEmpty() ? 0 : DevNum.Length;
            DevNumError = userInputLen == DevNumLen
                ? String.Empty
                :   $"Вы ввели {userInputLen} цифр, а нужно - {DevNumLen}" 
                    + ".\r\nЗаводской номер можно узнать из настроек удаленного управления на устройстве";

            DevPassError = String.IsNullOrEmpty(DevPass) 
                ? "Введите пароль устройства: его можно узнать из настроек удаленного управления на устройстве" 
                : String.Empty;

            return DevNumError.IsNullOrEmpty() && DevPassError.IsNullOrEmpty();
        }
        
        private void DisconnectVnc()
        {
            Log.Debug("Disconnecting from device");
            // State stays Disconnecting until ConnectVnc's finally block runs when the session
            // ends.
            State = VncConnectorState.Disconnecting;
            _params.VncConnector.Stop();
        }

        private void ShowSettings()
        {
            // The dialog edits copies of the settings; they are written back only when it is
            // confirmed, so cancelling leaves AppSettings untouched.
            var vm = new SettingsVM(_params.ViewFactory, new TightVncFinder())
            {
                ServerHost = AppSettings.ServerHost,
                ServerVncPort = AppSettings.ServerVncPort,
                ServerConsolePort = AppSettings.ServerConsolePort,
                ConnectionTimeout_secs = AppSettings.ConnectionTimeout_secs,
                AuthInfoTimeout_secs = AppSettings.AuthInfoTimeout_secs,
                VncDataTimeout_secs = AppSettings.VncDataTimeout_secs,
                CmdDataTimeout_secs = AppSettings.CmdDataTimeout_secs,
                VncClientPort = AppSettings.VncClientPort,
                VncAutoStartEnabled = AppSettings.VncAutoStartEnabled,
                VncClientPath = AppSettings.VncClientPath,
                VncClientArgs = AppSettings.VncClientArgs,
                VncShouldLogSentBytes = AppSettings.VncShouldLogSentBytes,
                VncShouldLogReceivedBytes = AppSettings.VncShouldLogReceivedBytes
            };

            if (_params.ViewFactory.SettingsView(vm).ShowDialog())
            {
                AppSettings.ServerHost = vm.ServerHost;
                AppSettings.ServerVncPort = vm.ServerVncPort;
                AppSettings.ServerConsolePort = vm.ServerConsolePort;
                AppSettings.ConnectionTimeout_secs = vm.ConnectionTimeout_secs;
                AppSettings.AuthInfoTimeout_secs = vm.AuthInfoTimeout_secs;
                AppSettings.VncDataTimeout_secs = vm.VncDataTimeout_secs;
                AppSettings.CmdDataTimeout_secs = vm.CmdDataTimeout_secs;
                AppSettings.VncClientPort = vm.VncClientPort;
                AppSettings.VncAutoStartEnabled = vm.VncAutoStartEnabled;
                AppSettings.VncClientPath = vm.VncClientPath;
                AppSettings.VncClientArgs = vm.VncClientArgs;
                AppSettings.VncShouldLogSentBytes = vm.VncShouldLogSentBytes;
                AppSettings.VncShouldLogReceivedBytes = vm.VncShouldLogReceivedBytes;
                // Settings are persisted only after a confirmed dialog.
                _params.App.SaveAppSettings();
            }
        }

        private void OnAcceptingVncClient()
        {
            try
            {
                var path = _params.AppSettings.VncClientPath;
                // A missing or empty viewer path skips the launch silently; nothing is reported to
                // the user.
                if (path.IsNullOrEmpty())
                {
                    return;
                }

                if (!File.Exists(path))
                {
                    return;
                }

                var si = new System.Diagnostics.ProcessStartInfo(path, _params.AppSettings.VncClientArgs)
                {
                    WorkingDirectory = Path.GetDirectoryName(path)
                };
                System.Diagnostics.Process.Start(si);
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
        }
        
        private static void ShowLog()
        {
            try
            {
                var logPath = AppUtils.LogPath();
                if (!File.Exists(logPath))
                {
                    return;
                }

                // Opens the log file with the shell's associated program.
                System.Diagnostics.Process.Start(logPath);
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
        }

        private static void ShowLogFolder()
        {
            try
            {
                var logPath = AppUtils.LogPath();
                if (!File.Exists(logPath))
                {
                    return;
                }

                // Opens Explorer with the log file selected; the quotes keep paths with spaces
                // intact.
                System.Diagnostics.Process.Start("explorer.exe", $"/select, \"{logPath}\"");
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
        }

        /// <summary>
        /// Builds a length hint; for example 12 characters gives "12 &lt; 16" and exactly 16 gives
        /// an empty string.
        /// </summary>
        public void OnDevNumChanged()
        {
            if (DevNum.IsNullOrEmpty())
            {
                DevNumInfo = string.Empty;
                return;
            }
            
            var len = DevNum.Length;
            var dsc = len < DevNumLen ? "<" : len > DevNumLen ? ">" : "";
            DevNumInfo = len == DevNumLen ? "" : $"{len} {dsc} {DevNumLen}";
        }
    }
}
