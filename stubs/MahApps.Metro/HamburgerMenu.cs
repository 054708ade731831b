// Stand-in for MahApps.Metro.Controls: the hamburger menu is the framework's ContentControl with the pane width the callers read.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]
[assembly: XmlnsPrefix("http://metro.mahapps.com/winfx/xaml/controls", "mah")]

namespace MahApps.Metro.Controls
{
    /// <summary>A menu pane beside its content.</summary>
    public class HamburgerMenu : ContentControl
    {
        public static readonly DependencyProperty OpenPaneLengthProperty = DependencyProperty.Register(
            nameof(OpenPaneLength), typeof(double), typeof(HamburgerMenu), new FrameworkPropertyMetadata(240.0));

        /// <summary>The width of the pane when open.</summary>
        public double OpenPaneLength
        {
            get => (double)GetValue(OpenPaneLengthProperty);
            set => SetValue(OpenPaneLengthProperty, value);
        }
    }
}
