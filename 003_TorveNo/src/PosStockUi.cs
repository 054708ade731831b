/*
 * Static helpers build the parts of POS dialog windows in WPF: window setup, a frame of title,
 * button bar, subtitle and content, styled buttons, KPI tiles, a search field, a single-selection
 * DataGrid and its column types. Most visuals get their look from named resources through
 * SetResourceReference, so they follow whatever resource dictionary is loaded at runtime. The
 * color and picture columns bind to a DataRowView field by indexer path and pass the cell value
 * through the two converter classes at the end, and the image converter reuses ToImage. Other
 * helpers load image files, validate numbers, build DataView row-filter text and walk the element
 * tree.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Markup;
using Microsoft.Win32;
using MahApps.Metro.IconPacks;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
	/// <summary>
	/// Gedeelde bouwstenen voor POS-dialogen: kanaalframe, look-and-feel uit Config.xaml, knoppen, grids en kolommen.
	/// </summary>
	internal static class PosStockUi
	{
		/// <summary>Konfigureert een POS-venster: eigenaar, afmetingen, look, icoon en Escape om te sluiten.</summary>
		public static void Setup( Window aWindow, Window aOwner, double aWidth, double aHeight,
				double aMinWidth, double aMinHeight, string aIcon = "pack://application:,,,/Resources/Settings/preferences.ico" )
		{
			aWindow.Owner = aOwner;
			aWindow.Width = aWidth;
			aWindow.Height = aHeight;
			aWindow.MinWidth = aMinWidth;
			aWindow.MinHeight = aMinHeight;
			// The window is centered on its owner only when one is passed; a null owner centers it
			// on the screen.
			aWindow.WindowStartupLocation = aOwner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
			aWindow.ShowInTaskbar = false;
			aWindow.UseLayoutRounding = true;
			PosConfigUi.ConfigWindowLook( aWindow );
			// Any failure while loading the icon is swallowed, so the window keeps its default
			// icon instead of failing setup.
			try { aWindow.Icon = AppIcons.Source( aIcon ); }
			catch { /* Icoon optioneel. */ }
			// PreviewKeyDown tunnels from the window down, so Escape closes the window even when a
			// focused child would handle that key itself; Handled stops further processing of the
			// key.
			aWindow.PreviewKeyDown += ( s, e ) => { if ( e.Key == Key.Escape ) { e.Handled = true; aWindow.Close(); } };
		}

		/// <summary>Titel uit de vensterbeschrijving, anders de fallback.</summary>
		public static string ScreenTitle( IScreenInfo aSource, string aFallback )
		{
			// A null source, an exception from the source, and a blank or whitespace title all
			// lead to the fallback.
			try
			{
				string lInfo = aSource != null ? aSource.ScreenTitle() : null;
				if ( !string.IsNullOrWhiteSpace( lInfo ) ) return lInfo;
			}
			catch { /* Info is optioneel. */ }
			return aFallback;
		}

		/// <summary>Kanaalframe: titel boven, knopbalk, subtitel onder, vulling.</summary>
		public static DockPanel Frame( string aTitle, UIElement aBar, IScreenInfo aSubtitleSource, UIElement aContent )
		{
			// DockPanel lays out docked children in the order they are added and lets the last
			// child fill the remaining space. The title goes first so it sits above the bar, the
			// subtitle is docked at the bottom, and the content is added last so it fills the
			// middle.
			DockPanel lRoot = new DockPanel { Margin = new Thickness( 12 ) };
			TextBlock lTitle = PosConfigUi.ConfigTitle( aTitle );
			DockPanel.SetDock( lTitle, Dock.Top );
			lRoot.Children.Add( lTitle );
			// Only a FrameworkElement has a Margin; any other UIElement is docked without spacing.
			if ( aBar is FrameworkElement lBarElement ) lBarElement.Margin = new Thickness( 0, 0, 0, 10 );
			DockPanel.SetDock( aBar, Dock.Top );
			lRoot.Children.Add( aBar );
			TextBlock lSubtitle = ConfigCode.Subtitle( aSubtitleSource );
			DockPanel.SetDock( lSubtitle, Dock.Bottom );
			lRoot.Children.Add( lSubtitle );
			lRoot.Children.Add( aContent );
			return lRoot;
		}

		public static Button SaveButton( string aKey, string aFallback )
		{
			return PosConfigUi.ConfigSave( T.Or( aKey, aFallback ), false );
		}

		public static Button BarButton( string aText, UIElement aIcon )
		{
			return PosConfigUi.ConfigBarButton( aText, aIcon );
		}
		/// <summary>Plus-knop in de knopbalk (toevoegen).</summary>
		public static Button AddButton()
		{
			return ConfigCode.Add( null, false );
		}

		/// <summary>Prullenmand-knop in de knopbalk (verwijderen).</summary>
		public static Button RemoveButton()
		{
			return ConfigCode.Delete();
		}

		/// <summary>Icoon-knopje voor tabellen; groen icoon voor Excel.</summary>
		public static Button IconButton( PackIconLucideKind aKind, string aToolTip, bool aExcel = false )
		{
			// Only when aExcel is true is a green brush passed; otherwise null is passed for the
			// icon brush.
			return ConfigCode.IconButton( aKind, aToolTip, aExcel ? ConfigCode.Green : null );
		}

		/// <summary>Kanaalknop met icoon en tekst (Config.xaml ConfigButton).</summary>
		public static Button TextIconButton( PackIconLucideKind aKind, string aText, Brush aIconBrush = null )
		{
			Button lButton = new Button();
			// A resource reference resolves the style dynamically, so a style swapped or loaded
			// later still applies to this button.
			lButton.SetResourceReference( FrameworkElement.StyleProperty, "ConfigButton" );
			StackPanel lStack = new StackPanel { Orientation = Orientation.Horizontal };
			PackIconLucide lIcon = new PackIconLucide { Kind = aKind };
			if ( aIconBrush != null ) lIcon.Foreground = aIconBrush;
			lStack.Children.Add( lIcon );
			lStack.Children.Add( new TextBlock { Text = aText, VerticalAlignment = VerticalAlignment.Center } );
			lButton.Content = lStack;
			return lButton;
		}

		/// <summary>Caption-tekstblok van een icoon-knop.</summary>
		public static TextBlock ButtonCaption( Button aButton )
		{
			// This fits buttons whose Content is a Panel, such as those from TextIconButton. It
			// returns the first TextBlock, or null when the content is not a panel or holds no
			// TextBlock.
			Panel lStack = aButton.Content as Panel;
			if ( lStack == null ) return null;
			return lStack.Children.OfType<TextBlock>().FirstOrDefault();
		}

		/// <summary>DataTemplate voor de opmaak van een celwaarde.</summary>
		public static DataTemplate CellTemplate( string aXaml )
		{
			// aXaml is inserted as raw markup, so any text value placed inside it should go
			// through Xml first. Both the WPF and the x: namespaces are declared so the fragment
			// can use elements and x: attributes without declaring them.
			return (DataTemplate) XamlReader.Parse(
					@"<DataTemplate xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' " +
					@"xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml'>" + aXaml + @"</DataTemplate>" );
		}

		/// <summary>XML-escape voor DataGrid-kolomtemplates uit XAML-strings.</summary>
		public static string Xml( string aText )
		{
			// SecurityElement.Escape replaces <, >, &, " and ' with entities, so "A & B" becomes
			// "A &amp; B"; null becomes the empty string.
			return System.Security.SecurityElement.Escape( aText ?? string.Empty );
		}

		/// <summary>KPI-tegel in kader-stijl: caption, waarde, optionele noot.</summary>
		public static Border KpiTile( string aCaption, TextBlock aValue, TextBlock aNote = null )
		{
			// The right margin of 10 spaces tiles apart when several are placed in a row.
			Border lTile = new Border { Padding = new Thickness( 14, 8, 14, 10 ), Margin = new Thickness( 0, 0, 10, 0 ) };
			lTile.SetResourceReference( FrameworkElement.StyleProperty, "KpiBox" );
			StackPanel lStack = new StackPanel();
			TextBlock lCaption = new TextBlock { Text = aCaption, FontSize = 12, Margin = new Thickness( 0, 0, 0, 2 ) };
			lCaption.SetResourceReference( FrameworkElement.StyleProperty, "KpiLabel" );
			lStack.Children.Add( lCaption );
			// The caller's value block is restyled in place, so the caller can keep its reference
			// and update the text later.
			aValue.SetResourceReference( FrameworkElement.StyleProperty, "KpiValue" );
			aValue.FontSize = 18;
			WrapPanel lRow = new WrapPanel();
			lRow.Children.Add( aValue );
			if ( aNote != null )
			{
				aNote.FontSize = 12;
				aNote.Margin = new Thickness( 6, 0, 0, 3 );
				aNote.VerticalAlignment = VerticalAlignment.Bottom;
				// Een afgekapte noot toont de volledige tekst als tooltip.
				aNote.TextTrimming = TextTrimming.CharacterEllipsis;
				// Binding the tooltip to the note's own Text keeps the tooltip in step when the
				// text changes.
				aNote.SetBinding( FrameworkElement.ToolTipProperty, new Binding( "Text" ) { RelativeSource = RelativeSource.Self } );
				aNote.SetResourceReference( TextBlock.ForegroundProperty, "CardGridMuted" );
				lRow.Children.Add( aNote );
			}
			lStack.Children.Add( lRow );
			lTile.Child = lStack;
			return lTile;
		}

		/// <summary>Zoekpil in de knopbalk met lens-icoon naast het zoekveld.</summary>
		public static Border SearchPill( TextBox aBox, double aWidth = 200 )
		{
			Border lPill = new Border { Width = aWidth, Height = 32, CornerRadius = new CornerRadius( 6 ),
					BorderThickness = new Thickness( 1 ), VerticalAlignment = VerticalAlignment.Center,
					Margin = new Thickness( 0, 0, 16, 0 ) };
			lPill.SetResourceReference( Border.BackgroundProperty, "CardGridRow" );
			lPill.SetResourceReference( Border.BorderBrushProperty, "CardToolBorder" );
			DockPanel lStack = new DockPanel { Margin = new Thickness( 10, 0, 8, 0 ) };
			PackIconLucide lLens = new PackIconLucide { Kind = PackIconLucideKind.Search, Width = 14, Height = 14,
					VerticalAlignment = VerticalAlignment.Center };
			lLens.SetResourceReference( Control.ForegroundProperty, "CardGridMuted" );
			lStack.Children.Add( lLens );
			// The text box loses its border and background so the pill's rounded border and
			// background show through. The caller's box is changed in place.
			aBox.BorderThickness = new Thickness( 0 );
			aBox.Background = Brushes.Transparent;
			aBox.VerticalContentAlignment = VerticalAlignment.Center;
			aBox.Margin = new Thickness( 6, 0, 0, 0 );
			aBox.ToolTip = T.Or( "BTNSEARCH", "Zoeken" );
			aBox.SetResourceReference( Control.ForegroundProperty, "CardGridText" );
			aBox.SetResourceReference( TextBoxBase.CaretBrushProperty, "CardGridText" );
			lStack.Children.Add( aBox );
			lPill.Child = lStack;
			return lPill;
		}

		public static TextBlock PickerLabel( string aText )
		{
			return ConfigCode.BarLabel( aText );
		}

		/// <summary>DataGrid in de kanaal-cardstijl (Config.xaml ExeCardGrid).</summary>
		public static DataGrid Grid()
		{
			DataGrid lGrid = new DataGrid();
			lGrid.SetResourceReference( FrameworkElement.StyleProperty, "ExeCardGrid" );
			lGrid.AutoGenerateColumns = false;
			lGrid.CanUserAddRows = false;
			lGrid.CanUserDeleteRows = false;
			// Single selection means at most one row is selected at a time.
			lGrid.SelectionMode = DataGridSelectionMode.Single;
			return lGrid;
		}

		/// <summary>Ronde kaart om een grid.</summary>
		public static Border GridCard( DataGrid aGrid )
		{
			return ConfigCode.GridCard( aGrid );
		}

		/// <summary>Numerieke kolom, rechts uitgelijnd, met optionele maximale lengte en opmaak.</summary>
		public static DataGridTextColumn NumberColumn( string aHeader, string aPath, double aWidth, int aMaxLength = 0,
				string aFormat = null, bool aReadOnly = false, bool aNullable = true )
		{
			// ElementStyle shapes the display TextBlock and EditingElementStyle shapes the TextBox
			// used while editing, so both stay right-aligned.
			Style lCell = new Style( typeof( TextBlock ) );
			lCell.Setters.Add( new Setter( TextBlock.TextAlignmentProperty, TextAlignment.Right ) );
			lCell.Setters.Add( new Setter( FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center ) );
			Style lEdit = new Style( typeof( TextBox ) );
			lEdit.Setters.Add( new Setter( TextBox.TextAlignmentProperty, TextAlignment.Right ) );
			// A MaxLength is set only for positive values; the default of 0 leaves input length
			// unlimited.
			if ( aMaxLength > 0 ) lEdit.Setters.Add( new Setter( TextBox.MaxLengthProperty, aMaxLength ) );
			Binding lBinding = new Binding( aPath ) { StringFormat = aFormat };
			// With aNullable, a null source value shows as an empty cell.
			if ( aNullable ) lBinding.TargetNullValue = string.Empty;
			// A read-only column also binds OneWay, so the binding never writes back to the
			// source.
			if ( aReadOnly ) lBinding.Mode = BindingMode.OneWay;
			return new DataGridTextColumn
			{
				Header = aHeader,
				Binding = lBinding,
				Width = aWidth,
				IsReadOnly = aReadOnly,
				ElementStyle = lCell,
				EditingElementStyle = lEdit
			};
		}

		/// <summary>Kolom met een kleurpastille die het kleurenpalet opent.</summary>
		public static DataGridTemplateColumn ColorColumn( string aHeader, string aField, double aWidth, Action<DataRowView, int> aPicked )
		{
			// A FrameworkElementFactory is used because the cell template has to build a new
			// button for every row.
			FrameworkElementFactory lPill = new FrameworkElementFactory( typeof( Button ), "pill" );
			lPill.SetValue( FrameworkElement.CursorProperty, Cursors.Hand );
			lPill.SetValue( FrameworkElement.FocusableProperty, false );
			lPill.SetValue( FrameworkElement.WidthProperty, 44.0 );
			lPill.SetValue( FrameworkElement.HeightProperty, 18.0 );
			lPill.SetValue( FrameworkElement.ToolTipProperty, aHeader );
			ControlTemplate lTemplate = new ControlTemplate( typeof( Button ) );
			FrameworkElementFactory lSwatch = new FrameworkElementFactory( typeof( Border ), "swatch" );
			lSwatch.SetValue( Border.CornerRadiusProperty, new CornerRadius( 9 ) );
			lSwatch.SetValue( Border.BorderThicknessProperty, new Thickness( 1 ) );
			lSwatch.SetResourceReference( Border.BorderBrushProperty, "CardToolBorder" );
			// The indexer path "[field]" reads the named column from the row's DataRowView, and
			// the converter turns the stored ARGB int into the pill's brush.
			lSwatch.SetBinding( Border.BackgroundProperty, new Binding( "[" + aField + "]" ) { Converter = new PosStockArgbBrush() } );
			lTemplate.VisualTree = lSwatch;
			lPill.SetValue( Control.TemplateProperty, lTemplate );
			lPill.AddHandler( Button.ClickEvent, new RoutedEventHandler( ( s, e ) =>
			{
				// The button's DataContext is the row item; a click on anything other than a
				// DataRowView does nothing.
				DataRowView lRow = ( s as FrameworkElement )?.DataContext as DataRowView;
				if ( lRow == null ) return;
				object lValue = lRow[ aField ];
				// A value that is not an int, such as DBNull, is passed to the palette as 0.
				int lArgb = lValue is int ? ( int ) lValue : 0;
				// The callback gets the row captured at click time together with the picked ARGB
				// value; a null aPicked makes the pick a no-op.
				ColorPalette.Show( s as UIElement, lArgb, false, true, argb => aPicked?.Invoke( lRow, argb ) );
			} ) );
			return new DataGridTemplateColumn { Header = aHeader,
					CellTemplate = new DataTemplate { VisualTree = lPill }, Width = aWidth };
		}

		/// <summary>Kolom met een artikelfoto (doorzichtige klik-knop); de klik roept de handler aan.</summary>
		public static DataGridTemplateColumn PictureColumn( string aHeader, string aField, double aWidth, Action<DataRowView> aClick )
		{
			FrameworkElementFactory lButton = new FrameworkElementFactory( typeof( Button ) );
			lButton.SetValue( FrameworkElement.CursorProperty, Cursors.Hand );
			lButton.SetValue( FrameworkElement.FocusableProperty, false );
			lButton.SetValue( FrameworkElement.ToolTipProperty, aHeader );
			ControlTemplate lTemplate = new ControlTemplate( typeof( Button ) );
			FrameworkElementFactory lBorder = new FrameworkElementFactory( typeof( Border ) );
			// A Transparent background, unlike a null one, is hit-testable, so clicks anywhere in
			// the padded cell reach the button and not only on image pixels.
			lBorder.SetValue( Border.BackgroundProperty, Brushes.Transparent );
			lBorder.SetValue( Border.PaddingProperty, new Thickness( 3 ) );
			FrameworkElementFactory lImage = new FrameworkElementFactory( typeof( Image ) );
			lImage.SetValue( Image.StretchProperty, Stretch.Uniform );
			// The converter decodes the stored bytes at a width of 200 pixels to keep grid
			// thumbnails light.
			lImage.SetBinding( Image.SourceProperty, new Binding( "[" + aField + "]" ) { Converter = new PosStockBytesToImage() } );
			lBorder.AppendChild( lImage );
			lTemplate.VisualTree = lBorder;
			lButton.SetValue( Control.TemplateProperty, lTemplate );
			lButton.AddHandler( Button.ClickEvent, new RoutedEventHandler( ( s, e ) =>
			{
				DataRowView lRow = ( s as FrameworkElement )?.DataContext as DataRowView;
				if ( lRow != null ) aClick?.Invoke( lRow );
			} ) );
			return new DataGridTemplateColumn { Header = aHeader,
					CellTemplate = new DataTemplate { VisualTree = lButton }, Width = aWidth };
		}

		/// <summary>Kiest een afbeeldingsbestand en snijdt het bij tot de gevraagde verhouding; retour pad of null.</summary>
		public static string PickPicture( Window aOwner, double? aAspect = null )
		{
			// The filter string holds description|pattern pairs, and FilterIndex is 1-based, so
			// the first pair is selected by default.
			OpenFileDialog lDialog = new OpenFileDialog
			{
				Filter = "Images|*.jpg;*.jpeg;*.png;*.bmp;*.gif;*.tif;*.tiff;*.webp;*.heic;*.heif;*.avif|*.*|*.*",
				FilterIndex = 1
			};
			// ShowDialog returns a nullable bool; cancel or close gives a null result.
			if ( lDialog.ShowDialog( aOwner ) != true ) return null;
			return RecordPhotoWindow.CropFile( aOwner, lDialog.FileName, aAspect );
		}

		public static System.Drawing.Image LoadImage( string aFile )
		{
			// The file is read once into memory so that the WPF fallback can decode the same bytes
			// without opening the file again.
			byte[] lBytes = File.ReadAllBytes( aFile );
			// The returned Bitmap is a new object that the caller owns and should dispose.
			try
			{
				// Klonen: de bron-stream moet na Decode gesloten kunnen worden.
				using ( MemoryStream lStream = new MemoryStream( lBytes ) )
				using ( System.Drawing.Image lSource = System.Drawing.Image.FromStream( lStream ) )
					return new System.Drawing.Bitmap( lSource );
			}
			catch ( Exception lEx ) when ( lEx is ArgumentException || lEx is OutOfMemoryException || lEx is System.Runtime.InteropServices.ExternalException )
			{
				// HEIC/AVIF: Windows Imaging decodeert, daarna opnieuw naar PNG encoden voor GDI+.
				using ( MemoryStream lInput = new MemoryStream( lBytes ) )
				{
					// OnLoad reads every pixel at once, so the input stream can be disposed right
					// after. If WPF cannot decode the data either, its exception reaches the
					// caller.
					BitmapFrame lFrame = BitmapFrame.Create( lInput, BitmapCreateOptions.None, BitmapCacheOption.OnLoad );
					PngBitmapEncoder lEncoder = new PngBitmapEncoder();
					lEncoder.Frames.Add( lFrame );
					using ( MemoryStream lPng = new MemoryStream() )
					{
						lEncoder.Save( lPng );
						// The PNG stream has to be rewound after saving, or GDI+ would read from
						// its end.
						lPng.Position = 0;
						using ( System.Drawing.Image lSource = System.Drawing.Image.FromStream( lPng ) )
							return new System.Drawing.Bitmap( lSource );
					}
				}
			}
		}

		public static ImageSource ToImage( byte[] aBytes, int aDecodeWidth = 0 )
		{
			// Null or empty bytes give null without trying to decode.
			if ( aBytes == null || aBytes.Length == 0 ) return null;
			try
			{
				BitmapImage lImage = new BitmapImage();
				using ( MemoryStream lStream = new MemoryStream( aBytes ) )
				{
					lImage.BeginInit();
					// OnLoad makes EndInit read the whole stream, which is needed because the
					// using block disposes the stream right after.
					lImage.CacheOption = BitmapCacheOption.OnLoad;
					// DecodePixelWidth decodes at a reduced size; with no height given, the height
					// scales to keep the aspect ratio.
					if ( aDecodeWidth > 0 ) lImage.DecodePixelWidth = aDecodeWidth;
					lImage.StreamSource = lStream;
					lImage.EndInit();
				}
				// Freezing makes the image immutable and usable from other threads than the one
				// that created it.
				lImage.Freeze();
				return lImage;
			}
			catch
			{
				// Any decode failure gives null, so a bound Image shows nothing instead of
				// throwing.
				return null;
			}
		}

		/// <summary>Alle tekens cijfers (optioneel minteken).</summary>
		public static bool IsDigits( string aText, bool aNegative )
		{
			// Empty text returns true because All holds for an empty sequence. char.IsDigit also
			// accepts Unicode decimal digits beyond 0 to 9.
			return aText.All( ch => char.IsDigit( ch ) || ( aNegative && ch == '-' ) );
		}

		/// <summary>Leeg of numeriek; true bij geldig.</summary>
		public static bool TryNumber( string aText, out int? aValue )
		{
			aValue = null;
			// Blank text counts as valid input and yields a null value.
			if ( string.IsNullOrWhiteSpace( aText ) ) return true;
			// NumberStyles.Integer allows surrounding whitespace and a leading sign in the current
			// culture. For example " 42 " gives 42, while "4.2" or a value beyond int.MaxValue
			// returns false.
			if ( int.TryParse( aText.Trim(), NumberStyles.Integer, CultureInfo.CurrentCulture, out int lValue ) )
			{
				aValue = lValue;
				return true;
			}
			return false;
		}

		/// <summary>Letterlijk zoekfilter: bevat, ontsnapt jokers en quotes.</summary>
		public static string LikeFilter( string aColumn, string aText )
		{
			// The result is for DataView and DataColumn expression syntax, where * and % are
			// wildcards and a character in brackets is taken literally. For example "50%" on
			// column Name gives Name like '*50[%]*'.
			StringBuilder lEscaped = new StringBuilder();
			foreach ( char lChar in aText )
			{
				if ( lChar == '*' || lChar == '%' || lChar == '[' || lChar == ']' )
				{
					lEscaped.Append( '[' ).Append( lChar ).Append( ']' );
				}
				else if ( lChar == '\'' )
				{
					// Doubling a single quote keeps it inside the string literal, so "O'Neil"
					// becomes O''Neil.
					lEscaped.Append( "''" );
				}
				else
				{
					lEscaped.Append( lChar );
				}
			}
			// The column name goes in unescaped, and the leading and trailing * turn the match
			// into "contains".
			return aColumn + " like '*" + lEscaped + "*'";
		}

		/// <summary>Eerste ouder van een type in de visuele en logische boom.</summary>
		public static TParent FindParent<TParent>( DependencyObject aChild ) where TParent : DependencyObject
		{
			// The search starts at aChild itself, so aChild is returned when it is already a
			// TParent.
			DependencyObject lCurrent = aChild;
			while ( lCurrent != null )
			{
				if ( lCurrent is TParent lParent ) return lParent;
				// Visuals climb the visual tree; other elements, such as content elements in text,
				// have no visual parent and climb the logical tree instead.
				lCurrent = ( lCurrent is Visual || lCurrent is System.Windows.Media.Media3D.Visual3D )
						? VisualTreeHelper.GetParent( lCurrent ) : LogicalTreeHelper.GetParent( lCurrent );
			}
			return null;
		}

		public static string Text( object aValue )
		{
			// Null and DBNull become empty text; other values are formatted in the current
			// culture, so a decimal 1.5 shows as "1,5" under a Dutch culture.
			return ( aValue == null || aValue is DBNull ) ? string.Empty : Convert.ToString( aValue, CultureInfo.CurrentCulture );
		}
	}

	/// <summary>Grid-pastille: ARGB-int naar een brush.</summary>
	internal sealed class PosStockArgbBrush : IValueConverter
	{
		public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
		{
			// An ARGB value of 0 or a value that is not an int is shown as a white pill instead of
			// being converted.
			if ( value is int lArgb && lArgb != 0 ) return ColorPalette.ToBrush( lArgb );
			return Brushes.White;
		}

		public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
		{
			// The conversion is display-only; DoNothing leaves the source untouched.
			return Binding.DoNothing;
		}
	}

	/// <summary>Grid-image: afbeeldingsbytes naar bron met decode-breedte.</summary>
	internal sealed class PosStockBytesToImage : IValueConverter
	{
		public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
		{
			// A value that is not a byte array, such as DBNull, becomes null through the as cast,
			// and ToImage then returns null.
			return PosStockUi.ToImage( value as byte[], 200 );
		}

		public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
		{
			return Binding.DoNothing;
		}
	}
}
