using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace TorveNo
{
	/// <summary>
	/// Shows a picked date in the given pattern, "dd.MM.yyyy" and alike. Only the inner text box
	/// shows the pattern, the value behind the picker stays a date.
	/// The pattern is applied when the picker is loaded and when the date changes, once the picker
	/// has finished what it is doing, and never while the box has the keyboard focus.
	/// </summary>
	public static class DatePickerPattern
	{
		public static readonly DependencyProperty PatternProperty =
			DependencyProperty.RegisterAttached("Pattern", typeof(string), typeof(DatePickerPattern),
				new PropertyMetadata(null, OnPatternChanged));

		public static string GetPattern(DependencyObject d) => (string) d.GetValue(PatternProperty);
		public static void SetPattern(DependencyObject d, string value) => d.SetValue(PatternProperty, value);

		private static void OnPatternChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (!(d is DatePicker wPicker)) return;
			// Handlers are removed first so changing the pattern does not attach them again; a
			// null or empty pattern leaves them removed.
			wPicker.Loaded -= Picker_Changed;
			wPicker.SelectedDateChanged -= Picker_Changed;
			wPicker.IsKeyboardFocusWithinChanged -= Picker_FocusChanged;
			if (string.IsNullOrEmpty(e.NewValue as string)) return;
			wPicker.Loaded += Picker_Changed;
			wPicker.SelectedDateChanged += Picker_Changed;
			wPicker.IsKeyboardFocusWithinChanged += Picker_FocusChanged;
			// A picker that is already loaded gets the pattern at once, since Loaded will not fire
			// again.
			Apply(wPicker);
		}

		/// <summary>
		/// Deferred, because the picker writes its own text after the date change and would
		/// overwrite the pattern.
		/// </summary>
		private static void Picker_Changed(object sender, EventArgs e) => Later((DatePicker) sender);

		/// <summary>
		/// While the box has the focus it shows the culture's short date for typing, leaving the
		/// box gives the pattern back.
		/// </summary>
		private static void Picker_FocusChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			var wPicker = (DatePicker) sender;
			var wBox = TextBox(wPicker);
			if (wBox == null) return;
			if ((bool) e.NewValue)
			{
				if (wPicker.SelectedDate.HasValue)
					wBox.Text = wPicker.SelectedDate.Value.ToString("d", System.Globalization.CultureInfo.CurrentCulture);
			}
			else
				Later(wPicker);
		}

		/// <summary>After the picker finished what it is currently doing.</summary>
		private static void Later(DatePicker aPicker) =>
			aPicker.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, (Action) (() => Apply(aPicker)));

		private static void Apply(DatePicker aPicker)
		{
			var wPattern = GetPattern(aPicker);
			var wBox = TextBox(aPicker);
			// Leaves the text alone while the focus is in the box, so typing is not overwritten,
			// and when no date is picked.
			if (wBox == null || string.IsNullOrEmpty(wPattern) || aPicker.IsKeyboardFocusWithin || !aPicker.SelectedDate.HasValue) return;
			wBox.Text = aPicker.SelectedDate.Value.ToString(wPattern, System.Globalization.CultureInfo.CurrentCulture);
		}

		private static DatePickerTextBox TextBox(DatePicker aPicker) =>
			aPicker.Template?.FindName("PART_TextBox", aPicker) as DatePickerTextBox;
	}
}
