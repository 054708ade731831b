/*
 * Derives a date picker that rejects keyboard focus during the preview pass and reports itself to
 * UI automation through a generic framework element peer.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;

namespace ClubTablet.Utilities
{
    public class TouchEnabledDatePicker : DatePicker
    {
        public TouchEnabledDatePicker()
        {
            this.PreviewGotKeyboardFocus += TouchEnabledDatePicker_PreviewGotKeyboardFocus;
            this.PreviewTouchUp += TouchEnabledDatePicker_PreviewTouchUp;
        }

        private void TouchEnabledDatePicker_PreviewTouchUp(object sender, TouchEventArgs e)
        {
        }

        private void TouchEnabledDatePicker_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Marking this preview handled cancels the pending focus change, so the picker never
            // takes keyboard focus.
            e.Handled = true;
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            // This replaces the date picker's own automation peer with a generic element peer.
            return new FrameworkElementAutomationPeer(this);
        }
    }
}
