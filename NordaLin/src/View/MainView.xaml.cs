/*
 * Code-behind for the main window. It labels two embedded status views and passes VNC and console
 * status updates to them, and it tells the MainVM data context when the device-number text
 * changes. Of the IView members, Show and Close forward to the window, while ShowDialog throws, so
 * this window can only be shown modeless.
 */
using System.Windows.Controls;
using MahApps.Metro.Controls;
using NordaLin.Model;
using NordaLin.Presentation;

namespace NordaLin.View
{
    /// <summary>
    /// Interaction logic for MainView.xaml
    /// </summary>
    partial class MainView : IMainView
    {
        public MainView()
        {
            InitializeComponent();
            vncStatus.grpStatus.Header = "Статус подключения vnc";
            consoleStatus.grpStatus.Header = "Статус подключения консоли";
        }

        public void OnVncStatusChanged(Status status)
        {
            vncStatus.OnStatusChanged(status);
        }

        public void OnConsoleStatusChanged(Status status)
        {
            consoleStatus.OnStatusChanged(status);
        }

        bool IView.ShowDialog()
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// The null-conditional skips the call while DataContext is still null.
        /// </summary>
        private void OnDevNumTextChanged(object sender, TextChangedEventArgs e)
        {
            ((MainVM)DataContext)?.OnDevNumChanged();
        }

        void IView.Show()
        {
            Show();
        }

        void IView.Close()
        {
            Close();
        }
    }
}
