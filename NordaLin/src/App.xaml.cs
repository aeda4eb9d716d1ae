using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using NLog.Config;
using NLog.LayoutRenderers;
using Briririx.DevControl.Common.Misc;
using NordaLin.Misc;
using NordaLin.Model;
using NordaLin.Presentation;
using NordaLin.View;
using NLog;
using SynchronizationContext = System.Threading.SynchronizationContext;

namespace NordaLin
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	partial class App : IApp
	{
		private static Logger Log;
		private readonly ViewFactory _viewFactory = new ViewFactory();
		private readonly AppSettings _appSettings;
		private const string AppSettingsFileName = "AppSettings.json";

		/// <summary>
		/// Entry point. Will check (!) for console argument.
		/// </summary>
		/// <param name="args"></param>
		/// <remarks>
		/// WinExe application cannot display console.
		/// When application is started from command line and /Console /Out is specified,
		/// then output goes to command line, which is NOT what we want when running in shortcut,
		/// from start menu or using 'start' and /Realtime switch.
		/// </remarks>
		[SuppressMessage("System.Diagnostics.CodeAnalysis", "CA1303:Do not pass literals as localized parameters", 
			MessageId = "System.Windows.MessageBox.Show(System.String,System.String,System.Windows.MessageBoxButton,System.Windows.MessageBoxImage)")]
		[STAThread]
		public static void Main(string[] args)
		{
			try
			{
				// Only an exact, case-sensitive "-console" argument opens a console window.
				if (Array.IndexOf(args, "-console") >= 0)
				{
					// Note that console output will not be shown when debugging and running from VS.
					AllocConsole();
				}
				// SetupLogging must run before RunApp, because the App constructor loads settings
				// and writes to Log, which stays null until SetupLogging assigns it.
				SetupLogging();	// Logging very first!
				RunApp();
			}
			catch (Exception ex)
			{
				// The logger is fetched by name here because Log may still be null if the failure
				// happened before or inside SetupLogging.
				NLog.LogManager.GetLogger("Main").Fatal(ex);
				MessageBox.Show(ex.ToString(), "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
			}
		}
		[DllImport("kernel32.dll")]
		private static extern bool AllocConsole();

		private static void SetupLogging()
		{
			// Console output may be quoted string containing EOLNs.
			ConfigurationItemFactory.Default.ValueFormatter =
				new NLogValueFormatterNoQuotes(ConfigurationItemFactory.Default.ValueFormatter);
			// NLog layout with properties support. We use this for logging of device packages.
			LayoutRenderer.Register<PropertiesExcludingTemplateLayoutRenderer>(
				"props-excluding-template");
				
			Log = LogManager.GetCurrentClassLogger();	
			// Log without adding logger name, date timestamp
			LogManager.GetLogger("raw").Info(Environment.NewLine +
				string.Format("--- APP VER: {0} ---", "0.1.4"));
		}

		private static void RunApp()
		{
			var app = new App();
			// The window is created before Run and passed to it. OnStartup then reads it back
			// through MainWindow and casts it to MainView.
			var window = (Window)app._viewFactory.MainWindow();
			app.Run(window);
		}

		public App()
		{
			InitializeComponent();
			bool isNewAppSettings;
			// A missing settings file is written at once, so it exists from the first launch. Read
			// or parse errors propagate out of the constructor to the handler in Main.
			_appSettings = LoadAppSettings(AppSettingsFileName, out isNewAppSettings);
			if (isNewAppSettings)
				SaveAppSettings();
			// Applies to every UIElement: 30*1000 ms keeps tooltips up for 30 s. WPF throws if
			// metadata is overridden twice for the same type, so this must run only once.
			ToolTipService.ShowDurationProperty.OverrideMetadata(
				typeof (UIElement),
				new FrameworkPropertyMetadata(30*1000));	// ms
		}
		protected override void OnStartup(StartupEventArgs e)
		{
			base.OnStartup(e);

			// GUI context is always called in WPF main thread
			var guiContext = new GuiContext(SynchronizationContext.Current);

			var consoleConnector = new ConsoleConnector(_appSettings,
				new ConsoleExchangeLoop(_appSettings),
				new ConsoleNetworkFactory(_appSettings));
			var cmdHistory = new ConsoleCmdHistory(AppUtils.Path("ConsoleCmdHistory.txt"));
			var consoleVM = new ConsoleVM(_appSettings, consoleConnector, cmdHistory, _viewFactory, guiContext);
			
			var vncConnector = new VncConnector(_appSettings,
				new VncExchangeLoops(_appSettings),
				new VncNetworkFactory(_appSettings));
			
			var mainVM = new MainVM(new MainVM.Params(_appSettings, this, vncConnector, consoleVM, _viewFactory, guiContext));
			var mainView = (MainView)MainWindow;
			MainWindow.DataContext = mainVM;
			mainVM.VncStatusChanged += mainView.OnVncStatusChanged;
			mainVM.ConsoleStatusChanged += mainView.OnConsoleStatusChanged;
			
			// Migrate app settings
			new AppMigration(_appSettings, new TightVncFinder(), SaveAppSettings).Migrate(1);
		}
		
		protected override void OnExit(ExitEventArgs e)
		{
			base.OnExit(e);
			// Settings are written on every exit, so in-memory changes persist without an explicit
			// save.
			SaveAppSettings();
		}

		public void SaveAppSettings()
		{
			var json = Newtonsoft.Json.JsonConvert.SerializeObject(_appSettings, Newtonsoft.Json.Formatting.Indented);
			// The path is resolved through AppUtils.Path as in LoadAppSettings, so saving and
			// loading use the same file.
			System.IO.File.WriteAllText(AppUtils.Path(AppSettingsFileName), json);
		}

		private static AppSettings LoadAppSettings(string relativePath, out bool isNewSettings)
		{
			var path = AppUtils.Path(relativePath);
			AppSettings settings;
			var appExists = System.IO.File.Exists(path);
			// This is true only when the file is absent; an existing file is always deserialized.
			isNewSettings = !appExists;
			if (appExists)
			{
				settings = Newtonsoft.Json.JsonConvert.DeserializeObject<AppSettings>(System.IO.File.ReadAllText(path));
			}
			else
			{
				settings = new AppSettings();
			}
			var msg = settings.ToString();
			if (!appExists)
				msg = "New app settings created" + Environment.NewLine + msg;
			Log.Debug(msg);

			return settings;
		}
    }
}
