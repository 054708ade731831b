using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TorveNo
{
	/// <summary>
	/// Filters what someone may type into a date box, the digits and the date separators,
	/// and stops at ten characters.
	/// Pasting goes through the same check, a paste keeps only the allowed characters and is
	/// cut off at the room that is left.
	/// </summary>
	public static class DateInputFilter
	{
		/// <summary>
		/// Ten characters fit "dd.MM.yyyy" or "dd/MM/yyyy".
		/// </summary>
		private const int MaxDateLength = 10;

		public static readonly DependencyProperty IsEnabledProperty =
			DependencyProperty.RegisterAttached("IsEnabled", typeof(bool), typeof(DateInputFilter),
				new PropertyMetadata(false, OnIsEnabledChanged));

		public static bool GetIsEnabled(DependencyObject d) => (bool) d.GetValue(IsEnabledProperty);
		public static void SetIsEnabled(DependencyObject d, bool value) => d.SetValue(IsEnabledProperty, value);

		private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (!(d is TextBox wBox)) return;
			// Handlers are removed first so setting the property to true twice does not attach
			// them twice.
			wBox.PreviewTextInput -= Box_PreviewTextInput;
			wBox.PreviewKeyDown -= Box_PreviewKeyDown;
			DataObject.RemovePastingHandler(wBox, Box_Pasting);
			if (!(bool) e.NewValue) return;
			wBox.PreviewTextInput += Box_PreviewTextInput;
			wBox.PreviewKeyDown += Box_PreviewKeyDown;
			DataObject.AddPastingHandler(wBox, Box_Pasting);
		}

		/// <summary>Only digits, "/", "-", "." and the date separator of the culture.</summary>
		private static bool IsAllowed(char aChar)
		{
			if (char.IsDigit(aChar)) return true;
			// Any character of the culture separator counts, so a culture with another separator
			// still gets it.
			return aChar == '/' || aChar == '-' || aChar == '.' || System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.DateSeparator.IndexOf(aChar) >= 0;
		}

		/// <summary>What remains of a pasted text, only the allowed characters, in order.</summary>
		private static string Clean(string aText) => new string((aText ?? "").Where(IsAllowed).ToArray());

		/// <summary>How many characters still fit in the box.</summary>
		private static int Room(TextBox aBox) => MaxDateLength - (aBox.Text.Length - aBox.SelectionLength);

		private static void Box_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			var wBox = (TextBox) sender;
			// The whole input is refused when any character is not allowed or it does not fit; it
			// is never cut short here.
			e.Handled = e.Text.Any(c => !IsAllowed(c)) || e.Text.Length > Room(wBox);
		}

		private static void Box_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Space does not reach PreviewTextInput, so it is blocked here.
			if (e.Key == Key.Space) e.Handled = true;
		}

		/// <summary>
		/// Replaces the selection with the allowed part of the paste, cut off at the room that
		/// is left.
		/// </summary>
		private static void Box_Pasting(object sender, DataObjectPastingEventArgs e)
		{
			var wBox = (TextBox) sender;
			// The default paste is always cancelled; the text is inserted by hand below, or
			// dropped.
			e.CancelCommand();
			if (!e.DataObject.GetDataPresent(DataFormats.UnicodeText)) return;
			var wText = Clean(e.DataObject.GetData(DataFormats.UnicodeText) as string);
			// The selected text is replaced, so its length counts as free room. Example:
			// "01.02.2024" with "2024" selected leaves 4.
			var wRoom = Room(wBox);
			if (wRoom <= 0 || wText.Length == 0) return;
			if (wText.Length > wRoom) wText = wText.Substring(0, wRoom);
			wBox.SelectedText = wText;
			// Puts the caret after the inserted text, with nothing selected.
			wBox.CaretIndex = wBox.SelectionStart + wText.Length;
			wBox.SelectionLength = 0;
		}
	}
}
