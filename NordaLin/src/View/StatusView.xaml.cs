/*
 * Shows status messages as a coloured log in a rich text box. Each Status is added as one inline
 * to the document's first block, which is cast to Paragraph, and is coloured by its level. Once
 * the paragraph holds more than 100 inlines, the oldest are dropped.
 */
using System;
using System.Windows.Documents;
using System.Windows.Media;
using NordaLin.Model;
using UserControl = System.Windows.Controls.UserControl;

namespace NordaLin.View
{
	/// <summary>
	/// Interaction logic for StatusView.xaml
	/// </summary>
	partial class StatusView
	{
        /// <summary>
        /// Only the first message skips the leading newline, so the log doesn't start with a blank
        /// line.
        /// </summary>
        bool _isFirstLineInRtb = true;

        public StatusView()
        {
            InitializeComponent();
        }

        private static Brush GetStatusForeground(StatusLevel lvl)
        {
            switch (lvl)
            {
                case StatusLevel.Info:
                    return Brushes.Blue;
                case StatusLevel.Warn:
                    return Brushes.Magenta;
                case StatusLevel.Error:
                    return Brushes.Red;
                case StatusLevel.Success:
                    return Brushes.ForestGreen;
                default:
                    return Brushes.Black;
            }
        }

        public void OnStatusChanged(Status status)
        {
            var para = (Paragraph)rtbStatus.Document.Blocks.FirstBlock;
            var txt = status.Text;
            if (_isFirstLineInRtb)
            {
                _isFirstLineInRtb = false;
            }
            else
            {
                txt = Environment.NewLine + txt;
            }
            para.Inlines.Add(txt);
            para.Inlines.LastInline.Foreground = GetStatusForeground(status.Level);
            // Trims from the front: with 101 inlines, the first is removed and the newest 100
            // stay.
            while (para.Inlines.Count > 100)
                para.Inlines.Remove(para.Inlines.FirstInline);
            rtbStatus.ScrollToEnd();
        }
	}
}
