// Stand-in for Xceed.Wpf.Toolkit: the toolkit controls the programs' XAML uses, on the framework's own TextBox and ContentControl.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

[assembly: System.Windows.Markup.XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]
[assembly: System.Windows.Markup.XmlnsPrefix("http://schemas.xceed.com/wpf/xaml/toolkit", "xctk")]

namespace Xceed.Wpf.Toolkit
{
    /// <summary>A time of day typed as HH:mm; the Up and Down keys step it by MinuteIncrement.</summary>
    public class TimePicker : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(DateTime?), typeof(TimePicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((TimePicker)d).ShowValue()));

        public static readonly DependencyProperty MinuteIncrementProperty = DependencyProperty.Register(
            nameof(MinuteIncrement), typeof(int), typeof(TimePicker), new PropertyMetadata(1));

        public DateTime? Value
        {
            get => (DateTime?)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public int MinuteIncrement
        {
            get => (int)GetValue(MinuteIncrementProperty);
            set => SetValue(MinuteIncrementProperty, value);
        }

        private void ShowValue()
        {
            Text = Value?.ToString("HH:mm", CultureInfo.InvariantCulture) ?? string.Empty;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (e.Handled || Value == null || (e.Key != Key.Up && e.Key != Key.Down)) return;
            Value = Value.Value.AddMinutes(e.Key == Key.Up ? MinuteIncrement : -MinuteIncrement);
            e.Handled = true;
        }

        /// <summary>A typed time replaces the time of day of Value and keeps its date.</summary>
        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            if (IsReadOnly) return;
            if (TimeSpan.TryParse(Text, CultureInfo.InvariantCulture, out TimeSpan time) && time >= TimeSpan.Zero && time < TimeSpan.FromDays(1))
                Value = (Value ?? DateTime.Today).Date + time;
            else
                ShowValue();
        }
    }

    public enum SpinDirection
    {
        Increase,
        Decrease
    }

    public enum Location
    {
        Left,
        Right
    }

    public class SpinEventArgs : RoutedEventArgs
    {
        public SpinEventArgs(RoutedEvent routedEvent, SpinDirection direction) : base(routedEvent)
        {
            Direction = direction;
        }

        public SpinDirection Direction { get; }
    }

    /// <summary>Content that spins up or down with the mouse wheel or the Up and Down keys, raising Spin.</summary>
    public class ButtonSpinner : ContentControl
    {
        public static readonly RoutedEvent SpinEvent = EventManager.RegisterRoutedEvent(
            nameof(Spin), RoutingStrategy.Bubble, typeof(EventHandler<SpinEventArgs>), typeof(ButtonSpinner));

        public static readonly DependencyProperty AllowSpinProperty = DependencyProperty.Register(
            nameof(AllowSpin), typeof(bool), typeof(ButtonSpinner), new PropertyMetadata(true));

        public static readonly DependencyProperty ButtonSpinnerLocationProperty = DependencyProperty.Register(
            nameof(ButtonSpinnerLocation), typeof(Location), typeof(ButtonSpinner), new PropertyMetadata(Location.Right));

        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register(
            nameof(IsReadOnly), typeof(bool), typeof(ButtonSpinner), new PropertyMetadata(false));

        public ButtonSpinner()
        {
            Focusable = true;
        }

        public event EventHandler<SpinEventArgs> Spin
        {
            add => AddHandler(SpinEvent, value);
            remove => RemoveHandler(SpinEvent, value);
        }

        public bool AllowSpin
        {
            get => (bool)GetValue(AllowSpinProperty);
            set => SetValue(AllowSpinProperty, value);
        }

        public Location ButtonSpinnerLocation
        {
            get => (Location)GetValue(ButtonSpinnerLocationProperty);
            set => SetValue(ButtonSpinnerLocationProperty, value);
        }

        public bool IsReadOnly
        {
            get => (bool)GetValue(IsReadOnlyProperty);
            set => SetValue(IsReadOnlyProperty, value);
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            if (e.Handled || e.Delta == 0) return;
            e.Handled = RaiseSpin(e.Delta > 0 ? SpinDirection.Increase : SpinDirection.Decrease);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled || (e.Key != Key.Up && e.Key != Key.Down)) return;
            e.Handled = RaiseSpin(e.Key == Key.Up ? SpinDirection.Increase : SpinDirection.Decrease);
        }

        private bool RaiseSpin(SpinDirection aDirection)
        {
            if (!AllowSpin || IsReadOnly) return false;
            RaiseEvent(new SpinEventArgs(SpinEvent, aDirection));
            return true;
        }
    }

    /// <summary>
    /// Text typed into a mask: '0' takes a digit, any other mask character stands as it is and is
    /// filled in while typing. Value is the complete text converted to ValueDataType, else null.
    /// </summary>
    public class MaskedTextBox : TextBox
    {
        public static readonly DependencyProperty MaskProperty = DependencyProperty.Register(
            nameof(Mask), typeof(string), typeof(MaskedTextBox), new PropertyMetadata(string.Empty, (d, e) => ((MaskedTextBox)d).MaxLength = ((string)e.NewValue ?? string.Empty).Length));

        public static readonly DependencyProperty ValueDataTypeProperty = DependencyProperty.Register(
            nameof(ValueDataType), typeof(Type), typeof(MaskedTextBox), new PropertyMetadata(typeof(string)));

        public string Mask
        {
            get => (string)GetValue(MaskProperty);
            set => SetValue(MaskProperty, value);
        }

        public Type ValueDataType
        {
            get => (Type)GetValue(ValueDataTypeProperty);
            set => SetValue(ValueDataTypeProperty, value);
        }

        /// <summary>The text as ValueDataType once every position of the mask is filled; null before or when it does not convert.</summary>
        public object Value
        {
            get
            {
                string mask = Mask ?? string.Empty;
                if (Text.Length != mask.Length) return null;
                if (ValueDataType == null || ValueDataType == typeof(string)) return Text;
                try
                {
                    return TypeDescriptor.GetConverter(ValueDataType).ConvertFromString(null, CultureInfo.CurrentCulture, Text);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            string mask = Mask ?? string.Empty;
            if (mask.Length == 0 || string.IsNullOrEmpty(e.Text))
            {
                base.OnPreviewTextInput(e);
                return;
            }
            // Typing goes at the end: the mask's literals up to the next digit place are added
            // first, then the digit.
            string text = Text.Substring(0, Math.Min(Text.Length, CaretIndex));
            foreach (char c in e.Text)
            {
                while (text.Length < mask.Length && mask[text.Length] != '0') text += mask[text.Length];
                if (text.Length >= mask.Length || !char.IsDigit(c)) break;
                text += c;
            }
            e.Handled = true;
            if (text == Text) return;
            Text = text;
            CaretIndex = text.Length;
        }
    }
}
