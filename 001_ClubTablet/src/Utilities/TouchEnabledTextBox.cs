/*
 * Derives a text box that reports itself to UI automation through a generic framework element peer
 * rather than its own.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;

namespace ClubTablet.Utilities
{
    public class TouchEnabledTextBox : TextBox
    {
        private void TouchEnabledTextBox_GotTouchCapture(object sender, TouchEventArgs e)
        {
        }

        private void TouchEnabledTextBox_LostFocus(object sender, RoutedEventArgs eventArgs)
        {
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            // Automation clients therefore lose the value and text patterns that a text box peer
            // provides.
            return new FrameworkElementAutomationPeer(this);
        }
    }
}
