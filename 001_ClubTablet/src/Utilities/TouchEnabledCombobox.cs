/*
 * Derives a combo box that refuses keyboard focus at the preview stage and reports itself to UI
 * automation through a generic framework element peer.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;

namespace ClubTablet.Utilities
{
    public class TouchEnabledCombobox : ComboBox
    {
        public TouchEnabledCombobox()
        {
            this.PreviewGotKeyboardFocus += TouchEnabledCombobox_PreviewGotKeyboardFocus;
            this.PreviewTouchUp += TouchEnabledCombobox_PreviewTouchUp;
        }

        private void TouchEnabledCombobox_PreviewTouchUp(object sender, TouchEventArgs e)
        {
        }

        private void TouchEnabledCombobox_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Handling the preview event cancels the focus change, so the control never takes
            // keyboard focus.
            e.Handled = true;
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            // Automation clients see a plain framework element instead of the combo box's own
            // peer.
            return new FrameworkElementAutomationPeer(this);
        }
    }
}
