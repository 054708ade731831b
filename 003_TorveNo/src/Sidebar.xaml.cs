/*
 * Value converters for the sidebar templates. They turn one or more bound values into text or into
 * Visible or Collapsed. Missing or non-bool inputs count as false throughout.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace TorveNo;

/// <summary>
/// Converters voor de sidebar: hoofdletters en zichtbaarheid van badges,
/// stippen en groepen.
/// </summary>
public static class SidebarConverters
{
    public static readonly IValueConverter Upper = new UpperConverter();

    /// <summary>Badge zichtbaar als er iets is en de sidebar niet ingeklapt is.</summary>
    public static readonly IMultiValueConverter BadgeVisible =
        new MultiBool((b, collapsed) => b && !collapsed);

    /// <summary>Stip zichtbaar als er iets is en de sidebar ingeklapt is.</summary>
    public static readonly IMultiValueConverter DotVisible =
        new MultiBool((b, collapsed) => b & collapsed);

    public static readonly IMultiValueConverter GroupItemsVisible =
        new MultiBool((groupClosed, collapsed) => !groupClosed | collapsed);

    /// <summary>
    /// Visible only when the first value is true and the second and third are false or missing.
    /// </summary>
    public static readonly IMultiValueConverter GroupFilterVisible = new AllTrue(true, false, false);

    /// <summary>Zichtbaar als elke waarde gelijk is aan de verwachte bool.</summary>
    private sealed class AllTrue : IMultiValueConverter
    {
        private readonly bool[] _expected;
        public AllTrue(params bool[] aExpected) => _expected = aExpected;

        public object Convert(object[] values, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
        {
            // Only the expected positions are checked; extra values are ignored and missing ones
            // count as false.
            for (var i = 0; i < _expected.Length; i++)
            {
                var lValue = i < values.Length && values[i] is bool b && b;
                if (lValue != _expected[i])
                    return Visibility.Collapsed;
            }
            return Visibility.Visible;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object? parameter, System.Globalization.CultureInfo culture)
            => throw new NotSupportedException();
    }

    private sealed class UpperConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
            => (value as string)?.ToUpper(culture) ?? string.Empty;

        public object ConvertBack(object value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
            => Binding.DoNothing;
    }

    /// <summary>Twee bools (ontbrekend = false) → zichtbaar volgens de regel.</summary>
    private sealed class MultiBool : IMultiValueConverter
    {
        private readonly Func<bool, bool, bool> _rule;
        public MultiBool(Func<bool, bool, bool> aRule) => _rule = aRule;

        public object Convert(object[] values, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
        {
            // Two values are read; a missing or non-bool entry becomes false before the rule runs.
            var lFirst = values.Length > 0 && values[0] is bool b0 && b0;
            var lSecond = values.Length > 1 && values[1] is bool b1 && b1;
            return _rule(lFirst, lSecond) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object? parameter, System.Globalization.CultureInfo culture)
            => throw new NotSupportedException();
    }
}
