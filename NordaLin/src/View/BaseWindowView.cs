/*
 * Lets MahApps Metro windows serve as IView by forwarding Show, Close and ShowDialog to the
 * window; a dialog closed with a null result reports false.
 */
using NordaLin.Presentation;
using MahApps.Metro.Controls;
using Briririx.DevControl.Common.Misc;

namespace NordaLin.View
{
    class BaseWindowView : MetroWindow, IView
    {
        void IView.Show()
        {
            this.Show();
        }

        bool IView.ShowDialog()
        {
            return ShowDialog() ?? false;
        }

        void IView.Close()
        {
            this.Close();
        }

        public BaseWindowView() {
        }
    }
}
