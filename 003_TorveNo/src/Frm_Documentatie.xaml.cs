/*
 * Builds WPF elements in code for the configuration dialogs: buttons, separators, action bars,
 * tiles, text blocks, icons, chips, switches and a member header. Styles and brushes are attached
 * with SetResourceReference, so each one is looked up by resource key at runtime and follows later
 * changes to that resource, such as a theme switch. The three button factories all go through
 * Make, which sets the style, the content, the automation name and the click handler.
 * DocFuncConverter lets a binding use a delegate as its converter.
 */
using MahApps.Metro.IconPacks;
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Shapes;

namespace TorveNo
{
	/// <summary>
	/// Converter die via een lambda kan worden meegegeven.
	/// </summary>
	internal sealed class DocFuncConverter : IValueConverter
	{
		/// <summary>
		/// Applied to each source value in Convert; ConvertBack never calls it.
		/// </summary>
		private readonly Func<object, object> _convert;
		public DocFuncConverter(Func<object, object> aConvert) { this._convert = aConvert; }

		/// <summary>
		/// Only the value reaches the delegate; targetType, parameter and culture are ignored.
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
			=> this._convert(value);

		/// <summary>
		/// Binding.DoNothing tells the binding engine to leave the source unchanged, so even a
		/// two-way binding with this converter only flows from source to target.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
			=> System.Windows.Data.Binding.DoNothing;
	}

	/// <summary>Knoppen en sub-elementen voor de configuratie-dialogen: 
	/// gestyleerde knoppen met icoon, actie-balken en configuratie-tegels.</summary>
	internal static class DocDialogUi
	{
		/// <summary>Primaire actieknop.</summary>
		public static Button Primary(string aText, Action aClick) => Make("ConfigPrimary", null, aText, aClick);

		/// <summary>Gewone knop met optioneel icoon.</summary>
		public static Button Plain(string aText, Action aClick, PackIconLucideKind? aIcon = null) => Make("ConfigButton", aIcon, aText, aClick);

		/// <summary>Gevarenknop.</summary>
		public static Button Danger(string aText, Action aClick, PackIconLucideKind? aIcon = null) => Make("ConfigDanger", aIcon, aText, aClick);

		private static Button Make(string aStyle, PackIconLucideKind? aIcon, string aText, Action aClick)
		{
			var b = new Button();
			// The style key is a dynamic resource reference, so the style is resolved when the
			// button is in a tree that can see the key.
			b.SetResourceReference(FrameworkElement.StyleProperty, aStyle);
			var label = new TextBlock { Text = aText, VerticalAlignment = VerticalAlignment.Center };
			// Binding the label to the button's own Foreground makes the text follow whatever
			// colour the style or its triggers give the button, such as on hover or when disabled.
			label.SetBinding(TextBlock.ForegroundProperty, new Binding("Foreground") { Source = b });
			// With an icon, the content becomes a horizontal panel holding a 14 by 14 icon with a
			// 6 pixel gap, then the label.
			if (aIcon != null) {
				var sp = new StackPanel { Orientation = Orientation.Horizontal };
				sp.Children.Add(new PackIconLucide
				{
					Kind = aIcon.Value, Width = 14, Height = 14,
					Margin = new Thickness(0, 0, 6, 0), VerticalAlignment = VerticalAlignment.Center
				});
				sp.Children.Add(label);
				b.Content = sp;
			} else {
				b.Content = label;
			}
			// The automation name repeats the caption, so screen readers get the text even when
			// the content is a panel rather than a plain string.
			AutomationPropertiesName(b, aText);
			// A null action leaves the button without a Click handler, so the caller can attach
			// its own.
			if (aClick != null) b.Click += (s, e) => aClick();
			return b;
		}

		private static void AutomationPropertiesName(DependencyObject aElement, string aText)
		{
			AutomationProperties.SetName(aElement, aText);
		}

		/// <summary>Fijne scheidingslijn.</summary>
		public static Rectangle Separator()
		{
			var r = new Rectangle();
			r.SetResourceReference(FrameworkElement.StyleProperty, "ConfigSep");
			return r;
		}

		/// <summary>Horizontale actie-balk met de opgegeven elementen.</summary>
		public static StackPanel Bar(params UIElement[] aItems)
		{
			var sp = new StackPanel { Orientation = Orientation.Horizontal };
			// Null items are skipped, so callers can pass optional elements inline, for example
			// `cond ? btn : null`.
			foreach (var it in aItems) if (it != null) sp.Children.Add(it);
			return sp;
		}

		/// <summary>
		/// Configuratie-tegel: rij-achtergrond met rand en afgeronde hoeken.
		/// </summary>
		public static Border Tile(UIElement aChild, Thickness aPadding)
		{
			var b = new Border
			{
				BorderThickness = new Thickness(1),
				CornerRadius = new CornerRadius(10),
				Padding = aPadding,
				Child = aChild
			};
			// Background and border come from theme keys rather than fixed colours; only
			// thickness, radius and padding are set directly.
			b.SetResourceReference(Border.BackgroundProperty, "CardGridRow");
			b.SetResourceReference(Border.BorderBrushProperty, "CardGridBorder");
			return b;
		}

		/// <summary>Rustig hulptekstblok onder in een scherm/dialoog.</summary>
		public static TextBlock Help(string aText)
		{
			var t = new TextBlock
			{
				Text = aText,
				TextWrapping = TextWrapping.Wrap,
				Margin = new Thickness(0, 12, 0, 0)
			};
			t.SetResourceReference(FrameworkElement.StyleProperty, "ConfigNote");
			return t;
		}

		/// <summary>Secundaire tekst (datum, versie, metadata).</summary>
		public static TextBlock Muted(string aText, double aSize = 12.5)
		{
			var t = new TextBlock { Text = aText, FontSize = aSize, TextWrapping = TextWrapping.Wrap };
			t.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
			return t;
		}

		/// <summary>Hoofdtekst in een rij/tegel.</summary>
		public static TextBlock Title(string aText, double aSize = 13.5)
		{
			// Titles are cut off with an ellipsis instead of wrapping, unlike Muted and Help,
			// which wrap to extra lines.
			var t = new TextBlock { Text = aText, FontSize = aSize, FontWeight = FontWeights.SemiBold, TextTrimming = TextTrimming.CharacterEllipsis };
			t.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
			return t;
		}

		/// <summary>Discreet icoon in de gedempte kleur.</summary>
		public static PackIconLucide Icon(PackIconLucideKind aKind, double aSize = 16)
		{
			var i = new PackIconLucide { Kind = aKind, Width = aSize, Height = aSize, VerticalAlignment = VerticalAlignment.Center };
			i.SetResourceReference(Control.ForegroundProperty, "CardGridMuted");
			return i;
		}

		/// <summary>Kleine chip met tekst; aStyle is de resource-sleutel van de stijl.</summary>
		public static Border Chip(string aStyle, string aText)
		{
			// The inner TextBlock gets no style of its own; its look comes from the style set on
			// the Border under the caller's key.
			var b = new Border { Child = new TextBlock { Text = aText } };
			b.SetResourceReference(FrameworkElement.StyleProperty, aStyle);
			return b;
		}

		/// <summary>Aan/uit-toggle met beschrijving.</summary>
		public static CheckBox Switch(CheckBox aBox, string aText)
		{
			// Restyles the caller's box and replaces its Content with the label, then returns the
			// same instance, so the caller keeps the reference it uses to read IsChecked.
			aBox.SetResourceReference(FrameworkElement.StyleProperty, "ConfigSwitch");
			var t = new TextBlock { Text = aText, FontSize = 13 };
			t.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
			aBox.Content = t;
			return aBox;
		}

		/// <summary>
		/// Lidheader bovenaan een configuratie-dialoog, met optionele extra statusregel.
		/// </summary>
		public static MemberHeader Header(string aFullName, int aMemberId, string aSubText = null)
		 => new MemberHeader
		 {
			 FullName = aFullName,
			 MemberId = aMemberId,
			 SubText = aSubText,
			 Margin = new Thickness(0, 0, 0, 16)
		 };
	}
}
