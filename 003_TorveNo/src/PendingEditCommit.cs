using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace TorveNo
{
    // While a value is being typed, the binding behind the focused field still holds the old
    // value. Before a button, a menu item or the Return key acts, the focused edit is
    // committed to its source, so the action works with the current value.
    public static class PendingEditCommit
    {
        public static void Register()
        {
            EventManager.RegisterClassHandler(
                typeof(ButtonBase),
                ButtonBase.ClickEvent,
                new RoutedEventHandler(Button_Click),
                handledEventsToo: true);
            EventManager.RegisterClassHandler(
                typeof(MenuItem),
                MenuItem.ClickEvent,
                new RoutedEventHandler(Button_Click),
                handledEventsToo: true);
            EventManager.RegisterClassHandler(
                typeof(Window),
                UIElement.PreviewKeyDownEvent,
                new KeyEventHandler(Window_PreviewKeyDown),
                handledEventsToo: true);
        }

        // Commits the typed text of a date picker.
        private static readonly System.Reflection.MethodInfo SetSelectedDateMethod = typeof(DatePicker).GetMethod(
            "SetSelectedDate", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null);

        private static void Button_Click(object sender, RoutedEventArgs e)
        {
            // Buttons inside a calendar select a date themselves.
            if (sender is DependencyObject lOrigin && FindAncestor<Calendar>(lOrigin) != null)
            {
                return;
            }

            Commit();
        }

        private static void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Both operands test the same key, so only Return commits here.
            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                Commit();
            }
        }

        public static void Commit()
        {
            try
            {
                if (!(Keyboard.FocusedElement is DependencyObject lFocused))
                {
                    return;
                }

                var lPicker = FindAncestor<DatePicker>(lFocused);
                if (lPicker != null)
                {
                    // The typed text of a date is parsed into SelectedDate.
                    SetSelectedDateMethod?.Invoke(lPicker, null);
                    return;
                }

                // Push the text of the focused text box to its source.
                if (lFocused is TextBox lBox)
                {
                    BindingOperations.GetBindingExpression(lBox, TextBox.TextProperty)?.UpdateSource();
                }
            }
            catch
            {
            }
        }

        // VisualTreeHelper refuses non-visual elements, so those are walked through the
        // logical tree.
        private static T FindAncestor<T>(DependencyObject aElement) where T : DependencyObject
        {
            for (DependencyObject lParent = aElement;
                lParent != null;
                lParent = !(lParent is Visual || lParent is System.Windows.Media.Media3D.Visual3D)
                    ? LogicalTreeHelper.GetParent(lParent)
                    : (VisualTreeHelper.GetParent(lParent)
                        ?? (lParent as FrameworkElement)?.TemplatedParent
                        ?? LogicalTreeHelper.GetParent(lParent)))
            {
                if (lParent is T lMatch)
                {
                    return lMatch;
                }
            }

            return null;
        }
    }
}
