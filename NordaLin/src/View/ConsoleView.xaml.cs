/*
 * Keeps the console output box scrolled to its newest text, at creation and after every text
 * change, and moves focus back to the command box after each button click.
 */
using System.Windows.Controls;
using MahApps.Metro.Controls;
using NordaLin.Presentation;

namespace NordaLin.View
{
    /// <summary>
    /// Interaction logic for ConsoleView.xaml
    /// </summary>
    partial class ConsoleView : IConsoleView
    {
        public ConsoleView()
        {
            InitializeComponent();
            txtOutput.TextChanged += (s, e) => txtOutput.ScrollToEnd();
            txtOutput.ScrollToEnd();
            btnCmdExec.Click += (s, e) => txtCmd.Focus();
        }
    }
}
