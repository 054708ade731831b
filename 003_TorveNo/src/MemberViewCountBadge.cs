/*
 * Provides one-way WPF value converters for member-screen tab captions and empty states;
 * ConvertBack returns Binding.DoNothing or null. One strips the parentheses from a count text. One
 * splits a "text (n)" caption into its text, its count or the count's visibility, chosen by the
 * converter parameter. The others show an element for a null, empty-string or zero-int value, or
 * only when every bound value is boolean true.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace TorveNo;

//--------------------------------------------------------------------------------------------------
/// <summary>Maakt uit "(4)" de tekst die in het tabbadje komt te staan: "4"</summary>
public sealed class MemberViewCountBadge : IValueConverter
{
	public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
	{
		// Non-strings become empty. The inner Trim removes any number of brackets at both ends,
		// and the last Trim removes spaces inside them: " ( 4 ) " gives "( 4 )", then " 4 ", then
		// "4".
		return (value as string ?? string.Empty).Trim().Trim('(', ')').Trim();
	}

	public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
	{
		return Binding.DoNothing;
	}
}
//--------------------------------------------------------------------------------------------------
/// <summary>Splitst "Bevoorrading (9)" in de tekst en de teller</summary>
public sealed class MemberViewTabCaptionPart : IValueConverter
{
	/// <summary>
	/// Group 1 lazily takes the text before the trailing count, and group 2 needs only digits in
	/// the closing brackets: "Bevoorrading (9)" gives "Bevoorrading" and "9", while "Kas (x)" does
	/// not match.
	/// </summary>
	private static readonly System.Text.RegularExpressions.Regex Count =
		new("^(.*?)\\s*\\((\\d+)\\)\\s*$");

	public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
	{
		string lCaption = value as string ?? string.Empty;
		System.Text.RegularExpressions.Match lMatch = Count.Match(lCaption);
		if (parameter is string lPart)
		{
			//"count": alleen de teller
			if (lPart == "count")
			{
				return lMatch.Success ? lMatch.Groups[2].Value : string.Empty;
			}
			//"hascount": zichtbaarheid van de teller
			if (lPart == "hascount")
			{
				return lMatch.Success ? Visibility.Visible : Visibility.Collapsed;
			}
		}
		// Without a parameter, or with an unknown one, returns the caption minus its count, or the
		// whole caption when there is no count.
		return lMatch.Success ? lMatch.Groups[1].Value : lCaption;
	}

	public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
	{
		return Binding.DoNothing;
	}
}
//--------------------------------------------------------------------------------------------------
/// <summary>Zichtbaarheid van de lege staat: tekst of getal leeg/nul</summary>
public sealed class MemberViewEmptyToVis : IValueConverter
{
	public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
	{
		// Only these three cases count as empty: a whitespace string, a long or double zero, or
		// any other type collapses the element.
		bool lEmpty = value == null
			|| (value is string lText && lText.Length == 0)
			|| (value is int lNumber && lNumber == 0);
		return lEmpty ? Visibility.Visible : Visibility.Collapsed;
	}

	public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
	{
		return Binding.DoNothing;
	}
}
//--------------------------------------------------------------------------------------------------
/// <summary>Alleen zichtbaar als elke waarde terug komt als True</summary>
public sealed class MemberViewAllToVis : IMultiValueConverter
{
	public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
	{
		// An empty array gives Visible, since All holds over no elements; a null array, a null
		// entry or a non-bool entry gives Collapsed.
		bool lAll = values != null && values.All(v => v is bool lOn && lOn);
		return lAll ? Visibility.Visible : Visibility.Collapsed;
	}

	public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
	{
		return null;
	}
}
