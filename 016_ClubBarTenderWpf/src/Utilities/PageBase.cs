using System.Windows.Controls;

namespace Club_BarTender_Wpf.Utilities
{
    /// <summary>
    /// Base of the pages shown in the main window's frame.
    /// </summary>
    public class PageBase : Page
    {
    }
}
