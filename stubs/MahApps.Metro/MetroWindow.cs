// Stand-in for the MahApps.Metro package, which no package registry here serves: only the window
// class that the views derive from, as a plain WPF window, and the XAML namespace they use for it.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]

namespace MahApps.Metro.Controls
{
    public class MetroWindow : System.Windows.Window
    {
    }
}
