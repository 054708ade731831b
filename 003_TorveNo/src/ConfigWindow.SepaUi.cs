/*
 * Builds the shared WPF pieces for the SEPA dialogs: buttons, text fields, date pickers, read-only
 * fields with a lock icon, labelled fields, column rows, cards and a progress bar. Most factories
 * create a control and attach a style or brush by resource key, so the look follows whatever
 * resources are loaded when the control is shown. The small parts are meant to be nested: Field
 * wraps a control in a label, Locked wraps a TextBox, and Columns, Card and PlainCard arrange
 * those fields. TotalCard and CreditorCard are ready-made cards built from these same parts. Fmt
 * and Money format text and amounts, and each has a fallback when the first attempt throws.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Drabezo.TorveNo.BusinessLayer;
using MahApps.Metro.IconPacks;

namespace TorveNo
{
	// Eén stijl voor alle SEPA-dialogen (batches, invorderingen, mandaten): dezelfde
	// knoppen, kaarten en velden als Configuratie.
	internal static class SepaUi
	{
		public static string Fmt( string aKey, string aFallback, params object[] aArgs )
		{
			// Only a FormatException is caught, for example a looked-up text whose placeholders do
			// not match aArgs. The retry then uses aFallback with the same arguments.
			try
			{
				return string.Format( T.Or( aKey, aFallback ), aArgs );
			}
			catch ( FormatException )
			{
				// Een afwijkende vertaaltekst valt terug op de Nederlandse samenstelling.
				return string.Format( aFallback, aArgs );
			}
		}

		// Geldbedragen via de gewone Money-regel, zodat valutateken en rondmethode klopt.
		public static string Money( ConnectedUser aUser, decimal aAmount )
		{
			// Any exception from RoundMoneyCurrency falls back to a euro sign and two decimals in
			// the current culture. For example, 1234.5 becomes "€ 1,234.50" under a culture that
			// groups with commas.
			try
			{
				return aUser.RoundMoneyCurrency( aAmount );
			}
			catch
			{
				return "€ " + aAmount.ToString( "N2" );
			}
		}

		public static Button PrimaryButton( string aText )
		{
			var lButton = new Button { Content = aText };
			lButton.SetResourceReference( FrameworkElement.StyleProperty, "ConfigPrimary" );
			return lButton;
		}

		public static Button TextButton( string aText )
		{
			return ConfigCode.TextButton( aText );
		}

		// Eén balk: knoppen links (de actie), samenvatting rechts – de vaste stijl van
		// Configuratie.
		public static DockPanel Bar( TextBlock aRight, params Button[] aButtons )
		{
			// The right-hand text is docked first, and the button stack is added last. With
			// LastChildFill the stack takes the remaining width on the left. If the order were
			// swapped, the summary text would fill the panel instead.
			var lPanel = new DockPanel { LastChildFill = true };
			if ( aRight != null )
			{
				aRight.VerticalAlignment = VerticalAlignment.Center;
				aRight.Margin = new Thickness( 16, 0, 0, 0 );
				DockPanel.SetDock( aRight, Dock.Right );
				lPanel.Children.Add( aRight );
			}
			var lButtons = new StackPanel { Orientation = Orientation.Horizontal };
			foreach ( var lButton in aButtons )
				lButtons.Children.Add( lButton );
			lPanel.Children.Add( lButtons );
			return lPanel;
		}

		// Gedempte tekst: grijs, meerdere regels mogen.
		public static TextBlock Muted( string aText = null )
		{
			var lBlock = new TextBlock
			{
				Text = aText ?? string.Empty,
				FontSize = 12,
				TextWrapping = TextWrapping.Wrap,
				VerticalAlignment = VerticalAlignment.Center
			};
			lBlock.SetResourceReference( TextBlock.ForegroundProperty, "CardGridMuted" );
			return lBlock;
		}

		public static TextBlock BigAmount()
		{
			var lAmount = new TextBlock
			{
				FontSize = 24,
				FontWeight = FontWeights.SemiBold,
				Margin = new Thickness( 0, 2, 0, 2 )
			};
			lAmount.SetResourceReference( TextBlock.ForegroundProperty, "CardGridText" );
			return lAmount;
		}

		public static TextBox Text()
		{
			var lBox = new TextBox();
			lBox.SetResourceReference( FrameworkElement.StyleProperty, "ConfigText" );
			return lBox;
		}

		// Alleen-lezen veld met rechts ruimte voor een slotje.
		public static TextBox ReadOnlyText()
		{
			var lBox = new TextBox
			{
				TextAlignment = TextAlignment.Left,
				Padding = new Thickness( 3, 0, 26, 0 ) // ruimte voor het rechterslotje
			};
			lBox.SetResourceReference( FrameworkElement.StyleProperty, "ConfigReadOnly" );
			return lBox;
		}

		public static DatePicker Date()
		{
			var lPicker = new DatePicker();
			lPicker.SetResourceReference( FrameworkElement.StyleProperty, "ConfigDate" );
			return lPicker;
		}

		// Veld met een slotje rechts om te tonen dat het niet te wijzigen is. Met aEmptyText
		// verschijnt die tekst zolang het veld leeg is.
		public static Grid Locked( TextBox aField, string aEmptyText = null )
		{
			var lGrid = new Grid();
			lGrid.Children.Add( aField );
			if ( !string.IsNullOrEmpty( aEmptyText ) )
			{
				var lHint = new TextBlock
				{
					Text = aEmptyText,
					FontSize = 13,
					VerticalAlignment = VerticalAlignment.Center,
					Margin = new Thickness( 8, 0, 26, 0 ),
					IsHitTestVisible = false
				};
				lHint.SetResourceReference( TextBlock.ForegroundProperty, "CardGridMuted" );
				// Clicks pass through the hint because IsHitTestVisible is false. The handler
				// keeps the hint visible only while the field is empty.
				aField.TextChanged += delegate { lHint.Visibility = string.IsNullOrEmpty( aField.Text ) ? Visibility.Visible : Visibility.Collapsed; };
				// This sets the starting state, because the field may already contain text before
				// any TextChanged event fires.
				lHint.Visibility = string.IsNullOrEmpty( aField.Text ) ? Visibility.Visible : Visibility.Collapsed;
				lGrid.Children.Add( lHint );
			}
			// The icon is right-aligned inside the same grid cell as the field, 9 units from its
			// edge. It ignores hit testing, so clicks still reach the TextBox.
			var lLock = new PackIconLucide
			{
				Kind = PackIconLucideKind.Lock,
				Width = 13,
				Height = 13,
				HorizontalAlignment = HorizontalAlignment.Right,
				VerticalAlignment = VerticalAlignment.Center,
				Margin = new Thickness( 0, 0, 9, 0 ),
				IsHitTestVisible = false
			};
			lLock.SetResourceReference( Control.ForegroundProperty, "CardGridMuted" );
			lGrid.Children.Add( lLock );
			lGrid.ToolTip = T.Or( "lblReadOnly", "Alleen-lezen" );
			return lGrid;
		}

		// Label boven een besturingsveld – de maat van Configuratie.
		public static StackPanel Field( string aLabel, UIElement aField )
		{
			var lPanel = new StackPanel();
			var lLabel = new TextBlock
			{
				Text = aLabel,
				FontSize = 12.5,
				FontWeight = FontWeights.SemiBold,
				Margin = new Thickness( 0, 0, 0, 4 )
			};
			lLabel.SetResourceReference( TextBlock.ForegroundProperty, "CardGridText" );
			lPanel.Children.Add( lLabel );
			lPanel.Children.Add( aField );
			return lPanel;
		}

		// Velden naast elkaar in hetzelfde kolomstramien, met een tussenruimte van 12.
		public static Grid Columns( GridLength[] aWidths, params UIElement[] aItems )
		{
			var lGrid = new Grid();
			// A fixed 12-unit spacer column goes before each item except the first, so item i
			// lands in column 2·i. For three items, the items sit in columns 0, 2 and 4 and the
			// spacers in 1 and 3. aWidths needs at least one entry per item.
			for ( var i = 0; i < aItems.Length; i++ )
			{
				if ( i > 0 )
					lGrid.ColumnDefinitions.Add( new ColumnDefinition { Width = new GridLength( 12 ) } );
				lGrid.ColumnDefinitions.Add( new ColumnDefinition { Width = aWidths[ i ] } );
				Grid.SetColumn( aItems[ i ], i * 2 );
				lGrid.Children.Add( aItems[ i ] );
			}
			return lGrid;
		}

		// Sectiekaartje met titel en opmerking – de vaste kaart van Configuratie.
		public static SettingsCard Card( string aTitle, UIElement aBody, string aNote = null )
		{
			return new SettingsCard
			{
				Title = aTitle,
				Note = aNote,
				Margin = new Thickness( 0, 0, 0, 12 ),
				Content = new Border { Padding = new Thickness( 16, 12, 16, 14 ), Child = aBody }
			};
		}

		// Eenvoudige kaart in datagridkleur, anders dan de gewone sectiekaart.
		public static Border PlainCard( UIElement aBody )
		{
			var lBorder = new Border
			{
				CornerRadius = new CornerRadius( 10 ),
				BorderThickness = new Thickness( 1 ),
				Padding = new Thickness( 16, 12, 16, 14 ),
				Margin = new Thickness( 0, 0, 0, 12 ),
				Child = aBody
			};
			lBorder.SetResourceReference( Border.BackgroundProperty, "CardGridRow" );
			lBorder.SetResourceReference( Border.BorderBrushProperty, "CardGridBorder" );
			return lBorder;
		}

		// Totaalkaart: het label “Te innen”, het bedrag, een toelichting en eventueel
		// een voortgangsbalk.
		public static Border TotalCard( TextBlock aAmount, TextBlock aSub, RatioBar aRatio )
		{
			var lStack = new StackPanel();
			lStack.Children.Add( Muted( T.Or( "lblSepaToCollect", "Te innen" ) ) );
			lStack.Children.Add( aAmount );
			lStack.Children.Add( aSub );
			// Without a RatioBar the card shows just the label, the amount and the note.
			if ( aRatio != null )
			{
				aRatio.Margin = new Thickness( 0, 10, 0, 0 );
				lStack.Children.Add( aRatio );
			}
			return PlainCard( lStack );
		}

		// Kaart met de gegevens van de schuldeiser, alleen-lezen: met aOneRow de drie
		// velden naast elkaar, anders onder elkaar.
		public static SettingsCard CreditorCard( TextBox aName, TextBox aCreditorId, TextBox aIban, bool aOneRow )
		{
			var lName = Field( T.Or( "lblcompanyname", "Bedrijf" ), Locked( aName ) );
			var lCreditorId = Field( T.Or( "lblcreditorid", "Creditor id" ), Locked( aCreditorId ) );
			var lIban = Field( T.Or( "lblAccountNumber", "IBAN" ), Locked( aIban ) );
			UIElement lBody;
			// In one row, the three fields share the width equally through three 1* columns.
			// Stacked, the second and third fields get a 10-unit top margin to separate them.
			if ( aOneRow )
			{
				var lStar = new GridLength( 1, GridUnitType.Star );
				lBody = Columns( new GridLength[] { lStar, lStar, lStar }, lName, lCreditorId, lIban );
			}
			else
			{
				lCreditorId.Margin = new Thickness( 0, 10, 0, 0 );
				lIban.Margin = new Thickness( 0, 10, 0, 0 );
				lBody = new StackPanel { Children = { lName, lCreditorId, lIban } };
			}
			return Card( T.Or( "lblSepaCreditor", "Schuldeiser" ), lBody,
				T.Or( "lblSepaCreditorNote", "Uit Clubinstellingen, hier alleen-lezen." ) );
		}

		// Een reden-chip: oranje bij een ontbrekende handtekening of "niet geïnd",
		// anders rood, zodat de kleur meteen waarschuwt.
		public static Border ReasonChip( string aReason )
		{
			string lReason = aReason ?? string.Empty;
			string lSignatureKey = T.Get( "msgSepaNoSignatureDate" );
			// Orange is chosen when the reason starts with the looked-up text for
			// msgSepaNoSignatureDate, contains "handtekening" or "signature", or starts with "Niet
			// geïnd". The first test is skipped when the looked-up text is empty or equals the key
			// name itself. Any other reason, including an empty one, gets the red chip.
			bool lOrange = ( !string.IsNullOrEmpty( lSignatureKey ) && lSignatureKey != "msgSepaNoSignatureDate"
					&& lReason.StartsWith( lSignatureKey, StringComparison.OrdinalIgnoreCase ) )
				|| lReason.IndexOf( "handtekening", StringComparison.OrdinalIgnoreCase ) >= 0
				|| lReason.IndexOf( "signature", StringComparison.OrdinalIgnoreCase ) >= 0
				|| lReason.StartsWith( "Niet geïnd", StringComparison.OrdinalIgnoreCase );
			var lText = new TextBlock { Text = lReason, TextTrimming = TextTrimming.CharacterEllipsis };
			// MaxWidth with character ellipsis shortens long reasons, and the tooltip keeps the
			// full text readable.
			var lBorder = new Border { Child = lText, MaxWidth = 170, ToolTip = lReason };
			lBorder.SetResourceReference( FrameworkElement.StyleProperty, lOrange ? "ChipOrange" : "ChipRed" );
			return lBorder;
		}

		// Voortgangsbalk: het gevulde deel toont de verhouding tussen 0 en 1.
		public sealed class RatioBar : Grid
		{
			/// <summary>
			/// The fill sits in this first column (the default column 0), while the track spans
			/// both columns. The share of width between the two star columns is therefore the
			/// ratio. At 0*, a new bar starts empty.
			/// </summary>
			private readonly ColumnDefinition _done = new ColumnDefinition { Width = new GridLength( 0, GridUnitType.Star ) };
			private readonly ColumnDefinition _rest = new ColumnDefinition { Width = new GridLength( 1, GridUnitType.Star ) };

			public RatioBar()
			{
				Height = 6;
				ColumnDefinitions.Add( _done );
				ColumnDefinitions.Add( _rest );
				var lTrack = new Border { CornerRadius = new CornerRadius( 3 ) };
				lTrack.SetResourceReference( Border.BackgroundProperty, "CardGridRowLine" );
				Grid.SetColumnSpan( lTrack, 2 );
				Children.Add( lTrack );
				var lFill = new Border { CornerRadius = new CornerRadius( 3 ) };
				lFill.SetResourceReference( Border.BackgroundProperty, "CardPrimary" );
				Children.Add( lFill );
			}

			public void SetRatio( double aRatio )
			{
				// NaN becomes 0, and the value is clamped to 0–1, so infinities become 0 or 1. For
				// example, 0.25 gives 0.25* and 0.75*, so the fill covers a quarter of the track;
				// 1.7 gives a full bar with 0* left.
				var lRatio = Math.Max( 0, Math.Min( 1, double.IsNaN( aRatio ) ? 0 : aRatio ) );
				_done.Width = new GridLength( lRatio, GridUnitType.Star );
				_rest.Width = new GridLength( 1 - lRatio, GridUnitType.Star );
			}
		}
	}
}
