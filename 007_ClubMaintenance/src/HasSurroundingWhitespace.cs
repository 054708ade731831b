/*
 * A one-way converter that gives true when a non-empty string has leading or trailing whitespace,
 * false for anything else; converting back does nothing.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace ClubMaintenance {
  public class HasSurroundingWhitespace : IValueConverter {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
      string lText = value as string;
      return lText != null && lText.Length > 0 && lText != lText.Trim();
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
      return Binding.DoNothing;
    }
  }
}
