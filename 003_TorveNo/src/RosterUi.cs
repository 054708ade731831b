/*
 * Builds the WPF pieces of the roster planner in code: colour lookups, entry chips and grid block
 * looks, avatars, buttons, input fields and a weekday toggle row. Most elements take their colours
 * through resource references by key, so they follow later resource changes. Look instead resolves
 * colours once into fixed Color values for the planner grid. KindColors is the shared step that
 * maps an entry's kind, conflict and pending flags to three resource keys, and both Look and Chip
 * use it. The stripe brushes, the link template and the day-chip template are built on first use,
 * stored in static fields and reused afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace TorveNo;

/// <summary>
/// Bouwstenen voor de roosterplanner in de grijze-kaart-taal van de Exe-omgeving.
/// De kleuren komen zoveel mogelijk uit de Exe-resources.
/// </summary>
internal static class RosterUi
{
	/// <summary>De Exe-kleur (geen `?`-reference) voor codebehind.</summary>
	public static Brush Res(string aKey, Brush aFallback = null)
	{
		// Looks the key up in the application resources. A missing application, a missing key or a
		// non-brush value falls through to aFallback, and without one to gray, so the result is
		// never null.
		return Application.Current?.TryFindResource(aKey) as Brush ?? aFallback ?? Brushes.Gray;
	}

	public static Color ResColor(string aKey, Color aFallback)
	{
		// Res is called without a fallback, so a missing key yields the solid gray default and
		// therefore gray here. aFallback is returned only when the resource is a brush other than
		// a SolidColorBrush.
		if (Res(aKey) is SolidColorBrush b) return b.Color;
		return aFallback;
	}

	/// <summary>De kleuren per soort als Exe-resource-sleutels.</summary>
	public static void KindColors(RosterEntry e, out string aFill, out string aBorder, out string aText)
	{
		// Each kind picks its fill, border and text keys. The default branch covers plain shifts
		// and any other kind; its border switches to the sick-text key when Conflict is set.
		switch (e.Kind)
		{
			case RosterKind.Leave: aFill = "RosterLeaveBg"; aBorder = "RosterLeaveBorder"; aText = "RosterLeaveText"; break;
			case RosterKind.Sick: aFill = "RosterSickBg"; aBorder = "RosterSickBorder"; aText = "RosterSickText"; break;
			case RosterKind.OrphanBreak: aFill = "ChipOrangeBg"; aBorder = "RosterLeaveBorder"; aText = "RosterLeaveText"; break;
			case RosterKind.Memo: aFill = "RosterMemoBg"; aBorder = "RosterMemoBorder"; aText = "RosterMemoText"; break;
			default: aFill = "RosterShiftBg"; aBorder = e.Conflict ? "RosterSickText" : "RosterShiftBorder"; aText = "RosterShiftText"; break;
		}
		// A pending absence keeps its kind's border and text keys but takes the memo fill, so only
		// the fill differs from the non-pending look.
		if (e.IsAbsence && e.Pending)
		{
			aFill = "RosterMemoBg";
		}
	}

	/// <summary>Het rooster-blok als uitdrukkingsblok van het grid.</summary>
	public static PlannerBlockLook Look(RosterEntry e)
	{
		KindColors(e, out var fill, out var border, out var text);
		// Colours are resolved here into Color values, unlike Chip, which keeps live resource
		// references; a later resource change shows only in a newly built look. Memo entries get
		// no sub text, and every other kind passes Sub through.
		var look = new PlannerBlockLook
		{
			Fill = ResColor(fill, Colors.White),
			Border = ResColor(border, Colors.Gray),
			Text = ResColor(text, Colors.Black),
			SubText = e.Kind == RosterKind.Shift ? e.Sub : e.Kind == RosterKind.Memo ? string.Empty : e.Sub,
			Glyph = e.Glyph,
			GlyphBeforeTitle = e.Kind == RosterKind.Memo || e.Kind == RosterKind.OrphanBreak,
			// Een verzoek en een werkonderbreking krijgen een stippelrand.
			Dashed = e.Pending || e.Kind == RosterKind.OrphanBreak,
			Striped = e.NotBookable,
			// Een memo is geen afspraak: de neutrale grijze visiebalk.
			LeftStripe = e.Kind == RosterKind.Memo ? ResColor("RosterMemoStripe", Colors.Gray) : (Color?)null,
			ToolTip = e.ToolTip
		};
		// De pauzes staan op de balk de pauze-kleur.
		if (e.Kind == RosterKind.Shift)
		{
			// Each break of a shift is copied as a (Start, End) tuple into Zones. Other kinds get
			// no zones, even if they carry breaks.
			foreach (var lBreak in e.Breaks)
			{
				look.Zones.Add(Tuple.Create(lBreak.Start, lBreak.End));
			}
		}
		return look;
	}

	/// <summary>
	/// Cached frozen stripe brushes, one per variant. Each field stays null until StripeBrush first
	/// asks for that variant.
	/// </summary>
	private static Brush _stripes;
	private static Brush _stripesDark;

	/// <summary>
	/// Schuine strepen, eenmalig getekend en opgevroren. De licht-variant voor een
	/// licht blok, de donkere voor een donker blok.
	/// </summary>
	public static Brush StripeBrush(bool aDark = false)
	{
		// Each variant is built once and then returned from its cache field.
		if (!aDark && _stripes != null) return _stripes;
		if (aDark && _stripesDark != null) return _stripesDark;
		var lGroup = new DrawingGroup();
		// A transparent 14×14 square gives the drawing the full tile extent, so the stripe figures
		// keep their place in the tile instead of the brush being fitted to the figures' own
		// bounds.
		lGroup.Children.Add(new GeometryDrawing(Brushes.Transparent, null, new RectangleGeometry(new Rect(0, 0, 14, 14))));
		var lGeo = new StreamGeometry();
		using (var lCtx = lGeo.Open())
		{
			// The first figure fills the band between x+y=7 and x+y=14; the second fills the
			// corner above x+y=21. Repeated every 14 pixels, these line up into diagonal stripes
			// of equal width and gap.
			lCtx.BeginFigure(new Point(0, 7), true, true);
			lCtx.LineTo(new Point(7, 0), false, false);
			lCtx.LineTo(new Point(14, 0), false, false);
			lCtx.LineTo(new Point(0, 14), false, false);
			lCtx.BeginFigure(new Point(7, 14), true, true);
			lCtx.LineTo(new Point(14, 7), false, false);
			lCtx.LineTo(new Point(14, 14), false, false);
		}
		lGeo.Freeze();
		// The light variant uses white at alpha 140; the dark variant uses a faint white at alpha
		// 26.
		lGroup.Children.Add(new GeometryDrawing(new SolidColorBrush(Color.FromArgb((byte)(aDark ? 26 : 140), 255, 255, 255)), null, lGeo));
		var lBrush = new DrawingBrush(lGroup)
		{
			TileMode = TileMode.Tile,
			Viewport = new Rect(0, 0, 14, 14),
			ViewportUnits = BrushMappingMode.Absolute,
			Stretch = Stretch.None
		};
		// Frozen so that the one cached instance can be shared by every element that uses it.
		lBrush.Freeze();
		// Stores the new brush in the matching cache field and returns it.
		return aDark ? _stripesDark = lBrush : _stripes = lBrush;
	}

	/// <summary>De chip als Exe-UIElement, gekleurd op resources.</summary>
	public static Border Chip(RosterEntry e, bool aCompact = false)
	{
		KindColors(e, out var fill, out var border, out var text);
		// Tag carries the entry so that handlers on the chip can get it back. A conflict gets a
		// 1.5 border, and a memo gets 10 left padding to make room for its 3-pixel stripe.
		var border_ = new Border
		{
			CornerRadius = new CornerRadius(6),
			BorderThickness = new Thickness(e.Conflict ? 1.5 : 1),
			Padding = new Thickness(e.Kind == RosterKind.Memo ? 10 : 8, 4, 6, 5),
			Margin = new Thickness(0, 0, 0, 4),
			ToolTip = e.ToolTip,
			Tag = e,
			SnapsToDevicePixels = true
		};
		// Resource references rather than resolved colours, so the chip follows a later change of
		// these keys.
		border_.SetResourceReference(Border.BackgroundProperty, fill);
		border_.SetResourceReference(Border.BorderBrushProperty, border);
		if (e.Pending || e.Kind == RosterKind.OrphanBreak)
		{
			// Pending entries and orphan breaks lose the solid border; the dashed rectangle added
			// near the end draws their outline instead.
			border_.BorderThickness = new Thickness(0);
		}

		var lGrid = new Grid();

		if (e.NotBookable)
		{
			// De schuine strepen komen over het hele blok; het streeppatroon past
			// zich aan op een donkere kleur.
			var lBg = Res(fill) is SolidColorBrush s ? s.Color : Colors.White;
			// Weighted luminance of the fill, where below 128 counts as dark. For example, pure
			// red (255,0,0) gives 76.5 and takes the dark stripe variant.
			var lOn = lBg.R * 0.3 + lBg.G * 0.59 + lBg.B * 0.11 < 128;
			// The negative margins cancel the non-memo padding (8,4,6,5) so the stripes reach the
			// border edge. The rectangle is not hit-test visible, so clicks pass through to the
			// chip.
			var lStripe = new Rectangle
			{
				Fill = StripeBrush(lOn),
				IsHitTestVisible = false,
				RadiusX = 5,
				RadiusY = 5,
				Margin = new Thickness(-8, -4, -6, -5)
			};
			lGrid.Children.Add(lStripe);
		}
		if (e.Kind == RosterKind.Memo)
		{
			// The -10 left margin cancels the memo padding of 10, so the stripe sits against the
			// left edge, rounded to match the corner.
			var lStripe = new Border
			{
				Width = 3,
				HorizontalAlignment = HorizontalAlignment.Left,
				Margin = new Thickness(-10, -4, 0, -5),
				CornerRadius = new CornerRadius(5, 0, 0, 5)
			};
			lStripe.SetResourceReference(Border.BackgroundProperty, "RosterMemoStripe");
			lGrid.Children.Add(lStripe);
		}

		var lStack = new StackPanel();
		var lTop = new DockPanel { LastChildFill = true };
		// Memos and orphan breaks put the glyph before the title, matching GlyphBeforeTitle in
		// Look. Other kinds dock it on the right, in the sick-text colour when Conflict is set.
		var lPrefix = e.Kind == RosterKind.Memo || e.Kind == RosterKind.OrphanBreak;
		if (!string.IsNullOrEmpty(e.Glyph) && !lPrefix)
		{
			var lG = new TextBlock { Text = e.Glyph, FontSize = 12, FontWeight = FontWeights.Bold, Margin = new Thickness(4, 0, 0, 0) };
			lG.SetResourceReference(TextBlock.ForegroundProperty, e.Conflict ? "RosterSickText" : text);
			DockPanel.SetDock(lG, Dock.Right);
			lTop.Children.Add(lG);
		}
		// The title is added last, so LastChildFill gives it the remaining width and trims it with
		// an ellipsis.
		var lTitle = new TextBlock { Text = (lPrefix ? e.Glyph + " " : string.Empty) + e.Title, FontSize = 12.5, FontWeight = FontWeights.SemiBold, TextTrimming = TextTrimming.CharacterEllipsis };
		lTitle.SetResourceReference(TextBlock.ForegroundProperty, text);
		lTop.Children.Add(lTitle);
		lStack.Children.Add(lTop);

		var lSub = e.Sub;
		// Compact chips drop the sub line and show only the title row.
		if (!aCompact && !string.IsNullOrEmpty(lSub))
		{
			var lS = new TextBlock { Text = lSub, FontSize = 11, TextTrimming = TextTrimming.CharacterEllipsis, Margin = new Thickness(0, 1, 0, 0), Opacity = 0.9 };
			lS.SetResourceReference(TextBlock.ForegroundProperty, text);
			lStack.Children.Add(lS);
		}
		lGrid.Children.Add(lStack);

		// Added after the content so the dashed outline is drawn on top. The stroke uses the
		// sick-text key for sick entries and the leave-text key for every other kind.
		if (e.Pending || e.Kind == RosterKind.OrphanBreak)
		{
			// Stippel-omranding los getekend: een Border draagt geen stippellijn.
			var lDash = new Rectangle
			{
				RadiusX = 6,
				RadiusY = 6,
				StrokeThickness = 1.3,
				StrokeDashArray = new DoubleCollection { 3, 2 },
				IsHitTestVisible = false,
				Margin = new Thickness(-8, -4, -6, -5)
			};
			lDash.SetResourceReference(Shape.StrokeProperty, e.Kind == RosterKind.Sick ? "RosterSickText" : "RosterLeaveText");
			lGrid.Children.Add(lDash);
		}

		border_.Child = lGrid;
		return border_;
	}

	/// <summary>Een medewerker in de rooster-taal: foto of initialen.</summary>
	public static FrameworkElement Avatar(RosterPerson p, double aSize = 34)
	{
		// A corner radius of half the size turns the square into a circle.
		var lBorder = new Border { Width = aSize, Height = aSize, CornerRadius = new CornerRadius(aSize / 2), VerticalAlignment = VerticalAlignment.Center };
		// A photo fills the circle, and the method returns without adding initials.
		if (p?.Photo != null)
		{
			lBorder.Background = new ImageBrush(p.Photo) { Stretch = Stretch.UniformToFill };
			return lBorder;
		}
		lBorder.SetResourceReference(Border.BackgroundProperty, "ChipBlueBg");
		// A null person or null Initials shows a question mark. The font is 34% of the size, about
		// 11.6 at the default 34.
		var lText = new TextBlock { Text = p?.Initials ?? "?", FontSize = aSize * 0.34, FontWeight = FontWeights.SemiBold, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
		lText.SetResourceReference(TextBlock.ForegroundProperty, "ChipBlueText");
		lBorder.Child = lText;
		return lBorder;
	}

	/// <summary>Overlappende avatars met een rand (de inzet op een staf-balk).</summary>
	public static FrameworkElement AvatarStack(IEnumerable<RosterPerson> aPeople)
	{
		var lStack = new StackPanel { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Center };
		int lIdx = 0;
		// Only the first three people are drawn; any further people are dropped without a counter.
		foreach (var lPerson in aPeople.Take(3))
		{
			var lAvatar = Avatar(lPerson, 22);
			// Every avatar after the first overlaps the previous one by 6 pixels.
			lAvatar.Margin = new Thickness(lIdx == 0 ? 0 : -6, 0, 0, 0);
			// The overlap margin moves from the avatar to its ring, so the ring's 1.5 border in
			// the BgElev colour separates the overlapping faces.
			var lRing = new Border { CornerRadius = new CornerRadius(12), BorderThickness = new Thickness(1.5), Child = lAvatar, Margin = lAvatar.Margin };
			lAvatar.Margin = new Thickness(0);
			lRing.SetResourceReference(Border.BorderBrushProperty, "BgElev");
			lStack.Children.Add(lRing);
			lIdx++;
		}
		return lStack;
	}

	/// <summary>Een kleine tekst in de kaart-taal.</summary>
	public static TextBlock Label(string aText, double aSize = 12.5, bool aBold = false, string aBrush = "CardGridText")
	{
		var t = new TextBlock { Text = aText, FontSize = aSize, FontWeight = aBold ? FontWeights.SemiBold : FontWeights.Normal, TextTrimming = TextTrimming.CharacterEllipsis, VerticalAlignment = VerticalAlignment.Center };
		t.SetResourceReference(TextBlock.ForegroundProperty, aBrush);
		return t;
	}

	/// <summary>Gedempte tekst (secundair, inzetregels).</summary>
	public static TextBlock Muted(string aText, double aSize = 11.5) => Label(aText, aSize, false, "CardGridMuted");

	/// <summary>De veldlabel boven een invulveld.</summary>
	public static TextBlock FieldLabel(string aText)
	{
		var t = Label(aText, 12.5, true);
		t.Margin = new Thickness(0, 0, 0, 5);
		return t;
	}

	/// <summary>Een primaire knop (opslaan).</summary>
	public static Button Primary(string aText, RoutedEventHandler aClick)
	{
		var b = new Button { MinWidth = 0 };
		// The content is a white semibold TextBlock whose colour is fixed and does not follow
		// resources.
		SetPrimaryText(b, aText);
		b.SetResourceReference(Button.StyleProperty, "CardPrimaryButton");
		b.Height = 34;
		b.Focusable = true;
		if (aClick != null) b.Click += aClick;
		return b;
	}

	/// <summary>De primaire-knop-tekst (ook na een Opslaan/Opgeslagen-wissel).</summary>
	public static void SetPrimaryText(Button b, string aText)
	{
		b.Content = new TextBlock { Text = aText, Foreground = Brushes.White, FontWeight = FontWeights.SemiBold, VerticalAlignment = VerticalAlignment.Center };
	}

	/// <summary>Opslaan versus Opgeslagen (geen knop zonder iets te doen).</summary>
	public static void SetPrimaryState(Button b, string aText, bool aEnabled)
	{
		b.IsEnabled = aEnabled;
		// A disabled button switches to the tool style with plain string content, which drops the
		// fixed white text. Enabling it again restores both.
		b.SetResourceReference(Button.StyleProperty, aEnabled ? "CardPrimaryButton" : "CardToolButton");
		if (aEnabled)
		{
			// De stijl hoort bij de primaire knop.
			SetPrimaryText(b, aText);
		}
		else
		{
			b.Content = aText;
		}
	}

	/// <summary>Een danger-knop (Afkeuren).</summary>
	public static Button Danger(string aText, RoutedEventHandler aClick)
	{
		var b = Primary(aText, aClick);
		// Puts a red brush under the CardPrimary key in the button's own resources. Lookups made
		// from the button and its template find this entry before the application-level one.
		b.Resources["CardPrimary"] = new SolidColorBrush(Color.FromRgb(198, 48, 48));
		return b;
	}

	/// <summary>Een neutrale knop in de balk: icoon en label.</summary>
	public static Button Tool(string aText, RoutedEventHandler aClick, string aIcon = null)
	{
		var b = new Button { Height = 34 };
		b.SetResourceReference(Button.StyleProperty, "CardToolButton");
		if (string.IsNullOrEmpty(aIcon))
		{
			b.Content = aText;
		}
		else
		{
			var lPanel = new StackPanel { Orientation = Orientation.Horizontal };
			var lIcon = RecordMenu.Icon(aIcon);
			// The gap between icon and text is added only when there is text, so an icon-only
			// button has no trailing space.
			lIcon.Margin = new Thickness(0, 0, string.IsNullOrEmpty(aText) ? 0 : 6, 0);
			lPanel.Children.Add(lIcon);
			if (!string.IsNullOrEmpty(aText))
			{
				lPanel.Children.Add(new TextBlock { Text = aText, VerticalAlignment = VerticalAlignment.Center });
			}
			b.Content = lPanel;
		}
		if (aClick != null) b.Click += aClick;
		return b;
	}

	/// <summary>Een tekst-actie in een blok (+ Stukje toevoegen): onderstreept bij hover.</summary>
	public static Button Link(string aText, RoutedEventHandler aClick, string aBrush = "CardGridLink")
	{
		var t = new TextBlock { Text = aText, FontSize = 12.5 };
		t.SetResourceReference(TextBlock.ForegroundProperty, aBrush);
		var b = new Button
		{
			Content = t,
			Cursor = Cursors.Hand,
			Focusable = false,
			Background = Brushes.Transparent,
			BorderThickness = new Thickness(0),
			Padding = new Thickness(0)
		};
		// The template holds only a ContentPresenter, so no button chrome is drawn around the
		// text.
		b.Template = LinkTemplate();
		// The hover underline is switched on and off in code on the captured TextBlock.
		b.MouseEnter += delegate { t.TextDecorations = TextDecorations.Underline; };
		b.MouseLeave += delegate { t.TextDecorations = null; };
		if (aClick != null) b.Click += aClick;
		return b;
	}

	private static ControlTemplate _linkTemplate;

	private static ControlTemplate LinkTemplate()
	{
		// Built once and shared by every link button.
		if (_linkTemplate != null) return _linkTemplate;
		var lBorder = new FrameworkElementFactory(typeof(ContentPresenter));
		lBorder.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
		_linkTemplate = new ControlTemplate(typeof(Button)) { VisualTree = lBorder };
		return _linkTemplate;
	}

	/// <summary>De scheidingslijn tussen twee knoppen in de balk.</summary>
	public static Rectangle ToolSep()
	{
		var r = new Rectangle();
		r.SetResourceReference(FrameworkElement.StyleProperty, "CardToolSep");
		return r;
	}

	/// <summary>De gegroepeerde segmentknopjes (Weekrooster | Verlofoverzicht).</summary>
	public static Border Segments(IList<string> aTexts, int aSelected, Action<int> aChanged, out List<RadioButton> aButtons)
	{
		var lBorder = new Border();
		lBorder.SetResourceReference(Border.StyleProperty, "CardSegments");
		var lStack = new StackPanel { Orientation = Orientation.Horizontal };
		// A fresh group name per call keeps the radio buttons of two segment rows from unchecking
		// each other.
		var lGroup = "seg" + Guid.NewGuid().ToString("N");
		var lList = new List<RadioButton>();
		for (int i = 0; i < aTexts.Count; i++)
		{
			// IsChecked is set before Checked is hooked, so building the row does not call
			// aChanged. An out-of-range aSelected leaves every segment unchecked.
			var r = new RadioButton { Content = aTexts[i], GroupName = lGroup, IsChecked = i == aSelected };
			r.SetResourceReference(Button.StyleProperty, "CardSegment");
			if (i == 0) r.BorderThickness = new Thickness(0);
			// A copy per iteration; without it, each handler would see the loop variable after the
			// loop ends, equal to aTexts.Count.
			int lIndex = i;
			r.Checked += delegate { aChanged?.Invoke(lIndex); };
			lList.Add(r);
			lStack.Children.Add(r);
		}
		lBorder.Child = lStack;
		aButtons = lList;
		return lBorder;
	}

	/// <summary>Het tijd-kiesvakje: hh:mm, pijltjes en scroll met stappen van een kwartier.</summary>
	public static TextBox TimeBox(TimeSpan aValue, double aWidth = 78)
	{
		// MaxLength 5 fits exactly hh:mm.
		var b = new TextBox
		{
			Width = aWidth,
			Text = Fmt(aValue),
			HorizontalContentAlignment = HorizontalAlignment.Right,
			MaxLength = 5
		};
		b.SetResourceReference(Button.StyleProperty, "ExeTextBox");
		b.Margin = new Thickness(0);
		InputFilter.SetMode(b, InputFilterMode.Time);

		void Step(int aMinutes)
		{
			// Text that cannot be parsed steps from midnight.
			var lCurrent = ParseTime(b.Text) ?? TimeSpan.Zero;
			// Afronden op het dichtstbijzijnde kwartier, zodat 08:07 op pijltjes-omhoog
			// naar 08:15 gaat en niet naar 08:07 + 15 = 08:22.
			double lTotal = Math.Round(lCurrent.TotalMinutes / 15) * 15 + aMinutes;
			// Wraps below midnight: 00:00 down gives -15, which becomes 1425, or 23:45. Exactly
			// 1440 is kept and shows as 24:00; one more step up gives 1455, which wraps to 00:15.
			if (lTotal < 0) lTotal += 1440;
			if (lTotal > 1440) lTotal -= 1440;
			b.Text = Fmt(TimeSpan.FromMinutes(lTotal));
			// Puts the caret at the end after the text is replaced.
			b.CaretIndex = b.Text.Length;
		}

		b.PreviewKeyDown += delegate(object s, KeyEventArgs e)
		{
			// Handled stops the arrow keys from reaching the text box's own caret handling.
			if (e.Key == Key.Up) { Step(15); e.Handled = true; }
			else if (e.Key == Key.Down) { Step(-15); e.Handled = true; }
		};
		b.MouseWheel += delegate(object s, MouseWheelEventArgs e)
		{
			// Alleen met focus scrollen, niet bij het langs de lijst scrollen.
			if (b.IsKeyboardFocusWithin)
			{
				// A positive delta adds a quarter and a negative one subtracts a quarter, whatever
				// the size of the wheel delta.
				Step(e.Delta > 0 ? 15 : -15);
				e.Handled = true;
			}
		};
		b.LostFocus += delegate
		{
			// Valid input is normalised on leaving, so 830 becomes 08:30; invalid text is left as
			// typed.
			var lParsed = ParseTime(b.Text);
			if (lParsed != null) b.Text = Fmt(lParsed.Value);
		};
		return b;
	}

	/// <summary>hh:mm, met 24:00 voor einde van de dag.</summary>
	public static string Fmt(TimeSpan t) => t.TotalMinutes >= 1440 ? "24:00" : ((int)t.TotalHours).ToString("00") + ":" + t.Minutes.ToString("00");

	/// <summary>
	/// Tijd uit het kiesvakje: "08:30", "8.30", "830", "8u30" of "0830". Lukt het
	/// niet, dan is het ongeldig. 24:00 is het einde van de dag.
	/// </summary>
	public static TimeSpan? ParseTime(string aText)
	{
		// Dots and the letters u and h become colons, so 8.30, 8u30 and 8h30 all parse like 8:30.
		// Null text behaves like empty text.
		var t = (aText ?? string.Empty).Trim().Replace('.', ':').Replace('u', ':').Replace('h', ':');
		if (t.Length == 0)
		{
			return null;
		}
		// Minutes default to 0 for input that gives only hours.
		int lUur, lMin = 0;
		if (t.Contains(":"))
		{
			// Only the first two parts count: 8:30:15 gives 08:30, and 8: with an empty minute
			// part gives 08:00.
			var lDelen = t.Split(':');
			if (!int.TryParse(lDelen[0], out lUur))
			{
				return null;
			}
			if (lDelen.Length > 1 && lDelen[1].Length > 0 && !int.TryParse(lDelen[1], out lMin))
			{
				return null;
			}
		}
		else
		{
			if (!int.TryParse(t, out var lNr))
			{
				return null;
			}
			// Without a separator, one or two digits are hours (9 gives 09:00). Longer numbers
			// split at the hundreds: 830 gives 08:30, 0830 parses to 830 and also gives 08:30, and
			// 1245 gives 12:45.
			if (t.Length <= 2)
			{
				lUur = lNr;
			}
			else
			{
				lUur = lNr / 100;
				lMin = lNr % 100;
			}
		}
		// Hour 24 is allowed only with 0 minutes, as end of day. So 24:30, 860 (8:60) and negative
		// numbers all give null.
		if (lUur < 0 || lUur > 24 || lMin < 0 || lMin > 59 || (lUur == 24 && lMin > 0))
		{
			return null;
		}
		// 24:00 becomes a one-day TimeSpan, which Fmt shows again as 24:00.
		return new TimeSpan(lUur, lMin, 0);
	}

	/// <summary>De Exe-kaart van rapportage: grijze CardGridRow met afgeronde hoeken en rand.</summary>
	public static Border Card(UIElement aChild, Thickness? aPadding = null)
	{
		var b = new Border
		{
			CornerRadius = new CornerRadius(8),
			BorderThickness = new Thickness(1),
			Padding = aPadding ?? new Thickness(14, 12, 14, 12),
			Child = aChild
		};
		b.SetResourceReference(Border.BackgroundProperty, "CardGridRow");
		b.SetResourceReference(Border.BorderBrushProperty, "CardGridBorder");
		return b;
	}

	/// <summary>
	/// Het regel-blok op AccentSoft. Geeft de tekst-TextBlocks terug, zodat de
	/// aanroeper ze kan vullen.
	/// </summary>
	public static Border Summary(out TextBlock aTitle, out TextBlock aText)
	{
		var lStack = new StackPanel();
		// Both text blocks start empty and wrap; the caller fills them through the out parameters.
		aTitle = Label(string.Empty, 13, true);
		aTitle.TextWrapping = TextWrapping.Wrap;
		aText = Muted(string.Empty, 12);
		aText.TextWrapping = TextWrapping.Wrap;
		aText.Margin = new Thickness(0, 2, 0, 0);
		lStack.Children.Add(aTitle);
		lStack.Children.Add(aText);
		var lBorder = new Border { CornerRadius = new CornerRadius(8), Padding = new Thickness(14, 10, 14, 10), Child = lStack };
		lBorder.SetResourceReference(Border.BackgroundProperty, "AccentSoft");
		return lBorder;
	}

	/// <summary>Een signaalblok met een optionele rand.</summary>
	public static Border Notice(UIElement aContent, string aBg, string aBorder = null)
	{
		// The border thickness is 1 only when a border key is given; otherwise no border brush is
		// set at all.
		var b = new Border { CornerRadius = new CornerRadius(8), Padding = new Thickness(12, 8, 12, 8), Child = aContent, BorderThickness = new Thickness(aBorder != null ? 1 : 0) };
		b.SetResourceReference(Border.BackgroundProperty, aBg);
		if (aBorder != null)
		{
			b.SetResourceReference(Border.BorderBrushProperty, aBorder);
		}
		return b;
	}

	/// <summary>Een keuzerondje als kaart: rand en vulling volgen de keuze.</summary>
	public static Border RadioCard(string aGroup, string aTitle, string aText, bool aDanger, out RadioButton aRadio)
	{
		// The radio itself is not focusable; releasing the left mouse button anywhere on the card
		// checks it.
		var lRadio = new RadioButton { GroupName = aGroup, VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(0, 2, 8, 0), Focusable = false };
		var lStack = new StackPanel();
		var lTitle = Label(aTitle, 13, true, aDanger ? "ChipRedText" : "CardGridText");
		lStack.Children.Add(lTitle);
		if (!string.IsNullOrEmpty(aText))
		{
			var lSub = Muted(aText, 12);
			lSub.TextWrapping = TextWrapping.Wrap;
			lStack.Children.Add(lSub);
		}
		var lRow = new DockPanel();
		DockPanel.SetDock(lRadio, Dock.Left);
		lRow.Children.Add(lRadio);
		lRow.Children.Add(lStack);
		var lBorder = new Border { CornerRadius = new CornerRadius(8), BorderThickness = new Thickness(1), Padding = new Thickness(12, 10, 12, 10), Margin = new Thickness(0, 0, 0, 8), Child = lRow, Cursor = Cursors.Hand };

		// Border colour, thickness and background follow IsChecked. lSync is called once directly
		// for the initial state and again on every Checked or Unchecked.
		void lSync()
		{
			bool lOn = lRadio.IsChecked == true;
			lBorder.SetResourceReference(Border.BorderBrushProperty, lOn ? "CardPrimary" : "CardGridBorder");
			lBorder.BorderThickness = new Thickness(lOn ? 1.5 : 1);
			lBorder.SetResourceReference(Border.BackgroundProperty, lOn ? "AccentSoft" : "CardGridRow");
		}
		lRadio.Checked += delegate { lSync(); };
		lRadio.Unchecked += delegate { lSync(); };
		lBorder.MouseLeftButtonUp += delegate { lRadio.IsChecked = true; };
		lSync();
		aRadio = lRadio;
		return lBorder;
	}

	/// <summary>De datumkiezer in de Exe-taal.</summary>
	public static DatePicker DateBox(DateTime aDate, double aWidth = 150)
	{
		var d = new DatePicker { SelectedDate = aDate, Width = aWidth };
		d.SetResourceReference(Button.StyleProperty, "ExeDatePicker");
		// Weeks start on Monday, in the same order as the day chips.
		d.FirstDayOfWeek = DayOfWeek.Monday;
		return d;
	}

	/// <summary>De vervolgkeuze in de Exe-taal.</summary>
	public static ComboBox Combo(double aWidth = double.NaN)
	{
		// A NaN width leaves the combo box to size itself automatically.
		var c = new ComboBox { Width = aWidth };
		c.SetResourceReference(Button.StyleProperty, "ExeComboBox");
		c.Margin = new Thickness(0);
		return c;
	}

	/// <summary>Het invoerveld in de Exe-taal.</summary>
	public static TextBox TextField(string aText = "", string aPlaceholder = null)
	{
		// Null text becomes empty, and a placeholder is set only when one is given.
		var t = new TextBox { Text = aText ?? string.Empty };
		t.SetResourceReference(Button.StyleProperty, "ExeTextBox");
		t.Margin = new Thickness(0);
		if (!string.IsNullOrEmpty(aPlaceholder))
		{
			Placeholder.Set(t, aPlaceholder);
		}
		return t;
	}

	/// <summary>Het vinkje in de Exe-taal.</summary>
	public static CheckBox Check(string aText, bool aChecked = false)
	{
		var c = new CheckBox { Content = aText, IsChecked = aChecked, VerticalContentAlignment = VerticalAlignment.Center };
		c.SetResourceReference(Button.StyleProperty, "ExeCheckBox");
		return c;
	}

	/// <summary>De instellingen-schakelaar in de Exe-taal.</summary>
	public static CheckBox Switch(string aText, bool aChecked)
	{
		var c = new CheckBox { Content = aText, IsChecked = aChecked };
		c.SetResourceReference(Button.StyleProperty, "ConfigSwitch");
		return c;
	}

	/// <summary>De prullenbak-knop (CardIconToolButton).</summary>
	public static Button Trash(RoutedEventHandler aClick, string aTip = null)
	{
		var b = new Button { Width = 30, Height = 30, ToolTip = aTip ?? T.Or("btnRemove", "Verwijderen") };
		b.SetResourceReference(Button.StyleProperty, "CardIconToolButton");
		b.Margin = new Thickness(6, 0, 0, 0);
		b.Content = RecordMenu.Icon("Trash2");
		b.Click += aClick;
		return b;
	}

	/// <summary>
	/// De ploegdagen-velden als rijtje knopjes (ma t/m zo): niets te onthouden en
	/// geen "format: 1-7". `Markup.XamlReader.Parse` maakt ze uit één sjabloon,
	/// inclusief de gevulde toestand.
	/// </summary>
	public sealed class DayChips : StackPanel
	{
		/// <summary>
		/// Seven toggles, from index 0 for Monday to 6 for Sunday; the public day numbers are the
		/// index plus 1.
		/// </summary>
		private readonly ToggleButton[] _days = new ToggleButton[7];
		/// <summary>
		/// Parsed template shared by every DayChips instance, built on first use.
		/// </summary>
		private static ControlTemplate _template;

		public DayChips()
		{
			Orientation = Orientation.Horizontal;
			// The labels come from the days of the current week starting on Monday, so the short
			// names run in Monday-to-Sunday order.
			var lMonday = RosterFormat.MondayOf(DateTime.Today);
			for (int i = 0; i < 7; i++)
			{
				var lDay = new ToggleButton
				{
					Content = RosterFormat.DayShort(lMonday.AddDays(i)),
					Width = 40,
					Height = 30,
					Margin = new Thickness(0, 0, 6, 0),
					Cursor = Cursors.Hand,
					Focusable = false
				};
				// Every toggle uses the one cached template.
				lDay.Template = ChipTemplate();
				// Alleen op een echte klik geeft een wijziging, niet op Set().
				lDay.Checked += (_, _) => Changed?.Invoke();
				lDay.Unchecked += (_, _) => Changed?.Invoke();
				_days[i] = lDay;
				Children.Add(lDay);
			}
		}

		/// <summary>De aangevinkte dagen, 1 (ma) t/m 7 (zo).</summary>
		public List<int> Selected => Enumerable.Range(0, 7).Where(i => _days[i].IsChecked == true).Select(i => i + 1).ToList();

		/// <summary>Zet de keuze zonder een gebruikerswijziging te melden.</summary>
		public void Set(IEnumerable<int> aDays, bool aNotify = false)
		{
			// Null means no days; numbers outside 1 to 7 match no toggle and are ignored.
			var lWanted = new HashSet<int>(aDays ?? Enumerable.Empty<int>());
			var lSaved = Changed;
			// Without aNotify, the Changed handlers are detached while the toggles are set, so
			// Checked and Unchecked report nothing. The handlers are restored afterwards.
			if (!aNotify) Changed = null;
			for (int i = 0; i < 7; i++)
			{
				_days[i].IsChecked = lWanted.Contains(i + 1);
			}
			Changed = lSaved;
		}

		/// <summary>Vangt een echte klik, niet elke overschakeling per code.</summary>
		public event Action Changed;

		/// <summary>Blokkeert de opgegeven dagen, behalve als ze aangevinkt zijn.</summary>
		public void Lock(IEnumerable<int> aDays)
		{
			// Null locks nothing, so every day becomes enabled again. The result depends on the
			// current checks, so Lock belongs after Set; a locked day that the user then unchecks
			// stays enabled until Lock runs again.
			var lWanted = new HashSet<int>(aDays ?? Enumerable.Empty<int>());
			for (int i = 0; i < 7; i++)
			{
				// Aangevinkt blijft bruikbaar.
				_days[i].IsEnabled = !lWanted.Contains(i + 1) || _days[i].IsChecked == true;
			}
		}

		private static ControlTemplate ChipTemplate()
		{
			if (_template != null) return _template;
			// The default namespace is the WPF presentation namespace, and the Border declares the
			// x namespace that x:Name needs. The DynamicResource references keep the colours
			// following resource changes.
			var lXaml =
				"<ControlTemplate xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' TargetType='ToggleButton'>" +
				"<Border x:Name='b' xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml' CornerRadius='8' BorderThickness='1' Background='{DynamicResource CardGridRow}' BorderBrush='{DynamicResource CardToolBorder}'>" +
				"<TextBlock x:Name='t' Text='{TemplateBinding Content}' FontSize='12.5' HorizontalAlignment='Center' VerticalAlignment='Center' Foreground='{DynamicResource CardToolText}' />" +
				"</Border>" +
				// Gevuld in de primaire kleur, en gedempt als het knopje uitgeschakeld is.
				"<ControlTemplate.Triggers>" +
				"<Trigger Property='IsChecked' Value='True'><Setter TargetName='b' Property='Background' Value='{DynamicResource CardPrimary}' /><Setter TargetName='b' Property='BorderBrush' Value='{DynamicResource CardPrimary}' /><Setter TargetName='t' Property='Foreground' Value='White' /><Setter TargetName='t' Property='FontWeight' Value='SemiBold' /></Trigger>" +
				"<Trigger Property='IsEnabled' Value='False'><Setter TargetName='b' Property='Opacity' Value='0.4' /></Trigger>" +
				"</ControlTemplate.Triggers>" +
				"</ControlTemplate>";
			// Parsed once and cached in the static field for all later toggles.
			return _template = (ControlTemplate)System.Windows.Markup.XamlReader.Parse(lXaml);
		}
	}
}
