/*
 * Closes a Popup when the user presses a mouse button anywhere in the main window outside it. When
 * the popup opens, the behaviour hooks the main window's PreviewMouseDown. PreviewMouseDown
 * tunnels down from the window, so the press is seen before child controls can handle it. The hook
 * is removed when the popup closes or the behaviour detaches. Removing a handler that was never
 * added has no effect.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

namespace Club_BarTender_Wpf.Customs
{
  public class PopupOutsideClickBehavior : Behavior<Popup>
  {
    protected override void OnAttached()
    {
      base.OnAttached();
      AssociatedObject.Opened += OnPopupOpened;
      AssociatedObject.Closed += OnPopupClosed;
    }

    protected override void OnDetaching()
    {
      base.OnDetaching();
      AssociatedObject.Opened -= OnPopupOpened;
      AssociatedObject.Closed -= OnPopupClosed;
      UnregisterMouseDown();
    }

    private void OnPopupOpened(object sender, EventArgs e)
    {
      RegisterMouseDown();
    }

    private void OnPopupClosed(object sender, EventArgs e)
    {
      UnregisterMouseDown();
    }

    private void RegisterMouseDown()
    {
      Application.Current.MainWindow.PreviewMouseDown += OnMouseDownOutsidePopup;
    }

    private void UnregisterMouseDown()
    {
      Application.Current.MainWindow.PreviewMouseDown -= OnMouseDownOutsidePopup;
    }

    /// <summary>
    /// IsMouseOver is checked so that presses inside the popup's own content leave it open.
    /// </summary>
    private void OnMouseDownOutsidePopup(object sender, MouseButtonEventArgs e)
    {
      // Close only if the popup is open and the mouse is outside the popup.
      if (AssociatedObject.IsOpen && !AssociatedObject.IsMouseOver)
      {
        AssociatedObject.IsOpen = false; // Close the popup.
      }
    }
  }
}
