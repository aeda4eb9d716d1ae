/*
 * Code-behind for the settings dialog. OK closes it with a true result only when the SettingsVM
 * data context validates, and the VNC auto-start checkbox enables or disables the client path and
 * arguments fields.
 */
using System.Windows.Controls;
using System.Windows;
using MahApps.Metro.Controls;
using NordaLin.Presentation;

namespace NordaLin.View
{
    /// <summary>
    /// Interaction logic for SettingsView.xaml
    /// </summary>
    partial class SettingsView : ISettingsView
    {
        public SettingsView()
        {
            InitializeComponent();
            lblVncClientPath.IsEnabled = false;
            txtVncClientPath.IsEnabled = false;
            lblVncClientArgs.IsEnabled = false;
            txtVncClientArgs.IsEnabled = false;
        }

        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            if (((SettingsVM)DataContext).Validate())
            {
                // Setting DialogResult closes the modal window; when validation fails, the dialog
                // stays open.
                DialogResult = true;
            }
        }

        private void OnVncAutoStartEnabled(object sender, RoutedEventArgs e)
        {
            // An indeterminate (null) checkbox state counts as unchecked.
            var isEnbl = ((CheckBox) e.Source).IsChecked ?? false;
            lblVncClientPath.IsEnabled = isEnbl;
            txtVncClientPath.IsEnabled = isEnbl;
            lblVncClientArgs.IsEnabled = isEnbl;
            txtVncClientArgs.IsEnabled = isEnbl;
        }
    }
}
