/*
 * Wraps one OpenFileDialog that picks a single existing file. Title and filter are set before
 * ShowDialog; only modal use works, because Show and Close throw.
 */
using Microsoft.Win32;
using NordaLin.Presentation;

namespace NordaLin.View
{
    class OpenFileView : IOpenFileView
    {
        private readonly OpenFileDialog _dlg = new OpenFileDialog
        {
            CheckFileExists = true,
            CheckPathExists = true,
            Multiselect = false
        };

        /// <summary>
        /// Setting Path only picks the folder the dialog opens in. Reading it returns the chosen
        /// file, which stays empty until a file is picked.
        /// </summary>
        public string Path
        {
            get { return _dlg.FileName; }
            set { _dlg.InitialDirectory = value; }
        }

        public void SetTitle(string title)
        {
            _dlg.Title = title;
        }

        public void SetFilter(string filter)
        {
            _dlg.Filter = filter;
        }

        public void Show()
        {
            throw new System.NotSupportedException();
        }

        public bool ShowDialog()
        {
            return _dlg.ShowDialog() ?? false;
        }

        public void Close()
        {
            throw new System.NotSupportedException();
        }
    }
}
