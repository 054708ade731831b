/*
 * Restricts what can be typed or pasted into a TextBox through the attached Mode property. Digits
 * are always allowed, plus ':' and '.' in Time mode and ',' and '.' in Amount mode. OnModeChanged
 * wires the text, key and paste handlers, which read the box's current mode on each event.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TorveNo
{
    public static class InputFilter
    {
        public static readonly DependencyProperty ModeProperty =
            DependencyProperty.RegisterAttached(
                "Mode", typeof(InputFilterMode), typeof(InputFilter),
                new PropertyMetadata(InputFilterMode.None, OnModeChanged));

        public static InputFilterMode GetMode(DependencyObject d) { return (InputFilterMode)d.GetValue(ModeProperty); }
        public static void SetMode(DependencyObject d, InputFilterMode value) { d.SetValue(ModeProperty, value); }

        static void OnModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextBox box = d as TextBox;
            if (box == null) return;

            // Handlers are always removed first, so a mode change never adds them twice; mode None
            // leaves them off.
            box.PreviewTextInput -= Box_PreviewTextInput;
            box.PreviewKeyDown -= Box_PreviewKeyDown;
            DataObject.RemovePastingHandler(box, Box_Pasting);

            if ((InputFilterMode)e.NewValue == InputFilterMode.None) return;

            box.PreviewTextInput += Box_PreviewTextInput;
            box.PreviewKeyDown += Box_PreviewKeyDown;
            DataObject.AddPastingHandler(box, Box_Pasting);
        }

        /// <summary>
        /// Example: in Amount, '5', ',' and '.' pass and ':' does not; in Time, ':' and '.' pass.
        /// An undefined enum value rejects everything except digits.
        /// </summary>
        public static bool Allowed(InputFilterMode aMode, char c)
        {
            if (char.IsDigit(c)) return true;

            switch (aMode)
            {
                case InputFilterMode.Time:
                    return c == ':' || c == '.';

                case InputFilterMode.Amount:
                    return c == ',' || c == '.';

                case InputFilterMode.None:
                    return true;

                default:
                    return false;
            }
        }

        static void Box_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // The mode is read from the box on each input, so a later mode change applies without
            // re-hooking.
            InputFilterMode lMode = GetMode(sender as DependencyObject);

            if (!e.Text.All(c => Allowed(lMode, c)))
            {
                e.Handled = true;
            }
        }

        static void Box_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The Space key is blocked at key level in every active mode.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        static void Box_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            InputFilterMode lMode = GetMode(sender as DependencyObject);

            string s = e.DataObject.GetDataPresent(DataFormats.UnicodeText)
                ? e.DataObject.GetData(DataFormats.UnicodeText) as string
                : null;

            // A paste is rejected as a whole, not filtered. Example: in Amount, ' 12,50 ' passes
            // and is pasted as '12,50', while '12 50' is cancelled because the inner space
            // survives Trim.
            if (s == null || !s.Trim().All(c => Allowed(lMode, c)))
            {
                e.CancelCommand();
                return;
            }

            // Surrounding whitespace is dropped by swapping in a new data object that holds the
            // trimmed text.
            if (s.Trim() != s)
            {
                var lFixed = new DataObject();
                lFixed.SetData(DataFormats.UnicodeText, s.Trim());
                e.DataObject = lFixed;
            }
        }
    }
}
