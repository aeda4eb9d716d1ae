using System;
using System.Windows.Input;
using System.Windows.Media;
using NLog;
using Briririx.DevControl.Common.Misc;
using NordaLin.Model;
using NordaLin.Misc;

namespace NordaLin.Presentation
{
    /// <summary>
    /// View model for the console window: connects through the console connector, sends one command
    /// at a time and keeps the accumulated output as a single string.
    /// </summary>
    class ConsoleVM : BaseVM, IConsoleVM
    {
        private static readonly NLog.Logger Log = NLog.LogManager.GetCurrentClassLogger();
        
        /// <summary>
        /// Prompt marker; the output always starts with it and each finished response ends with it,
        /// so the user sees where the next command begins.
        /// </summary>
        private const string Hash = "# ";

        private readonly AppSettings _appSettings;
        private readonly IConsoleConnector _connector;
        private readonly IViewFactory _vf;
        private readonly IGuiContext _guiContext;

        private IConsoleView _view;
        private bool _isConsoleCmdExecuting;
        private Brush _connectDisconnectForeground;
        private string _connectDisconnectText;
        private string _cmdText;
        private string _currentDir;
        private string _consoleOutput = Hash;
        
        public event Action<Status> StatusChanged;
        public event Action<ConsoleConnectorState> StateChanged;
        public event Func<bool> BeforeConnect;

        public ConsoleVM(AppSettings appSettings, IConsoleConnector connector, 
            IConsoleCmdHistory cmdHistory, IViewFactory vf, IGuiContext guiContext)
        {
            _appSettings = appSettings;
            _connector = connector;
            CmdHistory = cmdHistory;
            _vf = vf;
            _guiContext = guiContext;
            
            // Connector events are marshalled to the GUI context because the handlers update bound
            // properties and requery commands.
            _connector.StateChanged += s => _guiContext.Post(() => OnConnectorStateChanged(s));
            // Assumes StatusChanged has a subscriber; MainVM attaches one in its constructor.
            _connector.StatusChanged += s => _guiContext.Post(() => StatusChanged(s));
            _connector.CmdResponseReceived += cmdRsp => _guiContext.Post(() => OnCmdResponseReceived(cmdRsp));
            
            ConnectDisconnectCmd = new RelayCmd(ConnectDisconnectConsole);
            ExecuteCmd = new RelayCmd(ExecuteConsoleCmd, 
                () => !_isConsoleCmdExecuting && _connector.State == ConsoleConnectorState.Connected);
            ClearConsoleCmd = new RelayCmd(ClearConsole);
            
            // Runs the disconnected branch once so the button text and colour are set before any
            // connector event arrives.
            OnConnectorStateChanged(ConsoleConnectorState.Disconnected);
        }

        private void OnConnectorStateChanged(ConsoleConnectorState s)
        {
            ConnectDisconnectText = s == ConsoleConnectorState.Disconnected 
                ? "Подключить консоль" 
                : "Отключить консоль" ;
            ConnectDisconnectForeground = s == ConsoleConnectorState.Disconnected 
                ? Brushes.Black
                : Brushes.Brown;
            
            // Any state other than Connected clears the directory and the busy flag, so a dropped
            // connection never leaves ExecuteCmd disabled.
            if (s != ConsoleConnectorState.Connected)
            {
                CurrentDir = String.Empty;
                _isConsoleCmdExecuting = false;
            }

            // ExecuteCmd's CanExecute depends on connector state, which WPF does not observe, so a
            // requery is forced here.
            CommandManager.InvalidateRequerySuggested();
            StateChanged?.Invoke(s);
        }
        
        private void OnCmdResponseReceived(Briririx.DevControl.Common.Network.ConsoleCmdResponse cmdRsp)
        {
            // A response ends the single in-flight command and re-enables input.
            _isConsoleCmdExecuting = false;
            CurrentDir = cmdRsp.CurrentDir?.Trim();
            if (!cmdRsp.Text.IsNullOrEmpty())
            {
                ConsoleOutput += cmdRsp.Text;
                // Guarantees the prompt starts on a new line; for example "ok" becomes "ok\n# ".
                if (!cmdRsp.Text.EndsWith("\n"))
                {
                    ConsoleOutput += "\n";
                }
            }
            ConsoleOutput += Hash;
            CommandManager.InvalidateRequerySuggested();
        }
        
        public ICommand ConnectDisconnectCmd { get; }

        public Brush ConnectDisconnectForeground
        {
            get => _connectDisconnectForeground;
            set => SetProperty(ref _connectDisconnectForeground, value);
        }

        public string ConnectDisconnectText
        {
            get => _connectDisconnectText;
            set => SetProperty( ref _connectDisconnectText, value);
        }

        private void ConnectDisconnectConsole()
        {
            var c = _connector.State;
            // The Disconnecting state falls through both branches, so the button does nothing
            // then.
            if (c == ConsoleConnectorState.Disconnected) 
            {
                ConnectConsole();
            } 
            else if (c == ConsoleConnectorState.Connecting 
                     || c == ConsoleConnectorState.Connected)
            {
                DisconnectConsole();
            }
        }
        
        private async void ConnectConsole()
        {
            try
            {
                // BeforeConnect can veto the connection; MainVM uses it to validate serial number
                // and password.
                if (BeforeConnect != null && !BeforeConnect())
                {
                    return;
                }
                
                // The console window is created once and reused until it is closed, which resets
                // _view through OnViewClosed.
                if (_view == null) 
                {
                    _view = _vf.ConsoleView(this);
                    _view.Show();
                }

                Log.Debug("Connect to device started");
                await _connector.ConnectToServerAsync();

                Log.Debug("Connect to device finished");
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
        }
        
        private void DisconnectConsole()
        {
            _connector.Stop();
        }

        public ICommand ExecuteCmd { get; }
        
        public string CmdText
        {
            get => _cmdText;
            set => SetProperty(ref _cmdText,  value);
        }
        
        public string CurrentDir
        {
            get => _currentDir;
            set => SetProperty(ref _currentDir, value);
        }
        
        public string ConsoleOutput
        {
            get => _consoleOutput;
            set => SetProperty(ref _consoleOutput, value);
        }
        
        public IConsoleCmdHistory CmdHistory { get; }
        public ICommand ClearConsoleCmd { get; }
        
        private void ExecuteConsoleCmd()
        {
            try
            {
                // Repeats the CanExecute checks because Execute can be invoked without a fresh
                // CanExecute query.
                if (_connector.State != ConsoleConnectorState.Connected
                    || CmdText.IsNullOrEmpty() || _isConsoleCmdExecuting)
                {
                    return;
                }

                // Set before scheduling so a second Enter cannot queue another command before the
                // response arrives.
                _isConsoleCmdExecuting = true;
                CommandManager.InvalidateRequerySuggested();
                ConsoleOutput += CmdText + "\n";
                // PrepareCmdText reads CmdText, so it has to be called before CmdText is cleared
                // below.
                _connector.ScheduleCmd(new Briririx.DevControl.Common.Network.ConsoleCmd(PrepareCmdText()));
                CmdHistory.Add(CmdText);
                CmdText = String.Empty;
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
        }
        
        /// <summary>
        /// Rewrites commands that draw a full screen so they print once and exit instead of waiting
        /// for keyboard input.
        /// </summary>
        private string PrepareCmdText()
        {
            System.Text.RegularExpressions.Match cmdMatch(string cmdToFind)
                => System.Text.RegularExpressions.Regex.Match(CmdText, $"\\b{cmdToFind}\\b", 
                    System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            // Word-boundary match, so "htop" does not match "top" while "ps; top" does.
            var topCmdMatch = cmdMatch(cmdToFind: "top");
            if (topCmdMatch.Success)
            {
                // Inserts the flags just after the matched word; for example "top -d1" becomes
                // "top -b -n1 -d1".
                return CmdText.Insert(topCmdMatch.Index + "top".Length, " -b -n1");
            }

            var htopCmdMatch = cmdMatch(cmdToFind: "htop");
            // Skipped when the text already starts with "echo q", so the prefix is never added
            // twice.
            if (htopCmdMatch.Success && 
                !CmdText.StartsWith("echo q", StringComparison.OrdinalIgnoreCase))
            {
                return "echo q | " + CmdText;
            }

            return CmdText;
        }
        
        private void ClearConsole()
        {
            ConsoleOutput = Hash;
        }

        /// <summary>
        /// Called by the view when its window closes; the session ends together with the window.
        /// </summary>
        public void OnViewClosed()
        {
            _view = null;
            DisconnectConsole();
        }
    }
}
