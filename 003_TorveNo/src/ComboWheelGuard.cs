using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace TorveNo
{
    // A closed ComboBox does not change its selection on a wheel tick; the tick is raised
    // again on the combo's visual parent instead. An open drop-down keeps the wheel, so the
    // list still scrolls.
    public static class ComboWheelGuard
    {
        public static void Register()
        {
            EventManager.RegisterClassHandler(
                typeof(ComboBox),
                UIElement.PreviewMouseWheelEvent,
                new MouseWheelEventHandler(Combo_PreviewMouseWheel));
        }

        private static void Combo_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (e.Handled || !(sender is ComboBox lCombo) || lCombo.IsDropDownOpen)
            {
                return;
            }

            // The combo's own wheel handling is stopped before any new selection is made.
            e.Handled = true;
            if (VisualTreeHelper.GetParent(lCombo) is UIElement lParent)
            {
                // A new event is raised because a handled event stops routing; with the combo as
                // source, a parent scroll viewer still scrolls the page.
                lParent.RaiseEvent(new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
                {
                    RoutedEvent = UIElement.MouseWheelEvent,
                    Source = lCombo
                });
            }
        }
    }
}
