using System;
using System.Reflection;
using System.Windows;
using NordaLin.Model;
using NordaLin.View;

namespace NordaLin.Presentation
{
    internal class ViewFactory : IViewFactory
    {
        private MainView _mainView;

        /// <summary>
        /// Places the console window at the right edge of the main window; MainWindow() must have
        /// been called first, since _mainView is used here.
        /// </summary>
        public IConsoleView ConsoleView(ConsoleVM m)
        {
            var v = new ConsoleView
            {
                DataContext = m
            };
            v.WindowStartupLocation = WindowStartupLocation.Manual;
            v.Left = _mainView.Left + _mainView.ActualWidth;
            v.Top = _mainView.Top;
            // Closing the window disconnects the console through the view model.
            v.Closed += (s, e) => m.OnViewClosed();
            m.StateChanged += s =>
            {
                if (s == ConsoleConnectorState.Connected)
                {
                    // Gives keyboard focus to the command box once the connection is up.
                    v.txtCmd.Focus();    
                }
            };
            return v;
        }

        public ISettingsView SettingsView(SettingsVM m)
        {
            return new SettingsView
            {
                DataContext = m,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = _mainView
            };
        }

        public IOpenFileView OpenFileView() => new OpenFileView();
        /// <summary>
        /// Creates the main window once and caches it; the title shows a three-part assembly
        /// version.
        /// </summary>
        public IMainView MainWindow() => _mainView ?? (_mainView = new MainView
        {
            Title = $"Удаленное управление MPAY - {Assembly.GetExecutingAssembly().GetName().Version.ToString(3)}"
        });
    }
}
