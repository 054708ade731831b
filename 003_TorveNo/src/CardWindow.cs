/*
 * Builds a borderless, transparent window whose only visible part is a rounded card with a soft
 * shadow, for subclasses to fill with their own content. The layout nests like this: the root grid
 * keeps a 24 px margin and stacks the shadow under the card. The card holds a footer band and a
 * padded inner area. The inner area docks the header, divider and footer and lets the body fill
 * the rest. Subclasses fill it through the Body, Footer, FooterBand and Subtitle properties,
 * restyle it with UseCardDialogStyle and SetHeaderTile, and veto Escape by overriding OnEscape.
 * Colours are dynamic resource references by key, so a theme dictionary swap repaints the card
 * without rebuilding it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace TorveNo
{
    /// <summary>Basis-hostvenster met de gemeenschappelijke "Card"-opmaak van de mockup:
    /// afgeronde kaart met zachte schaduw, hoofd (titel + ondertitel + sluitknop), inhoud en een optionele voetstrook op oppervlak-2.</summary>
    public class CardWindow : Window
    {
        /// <summary>
        /// The shadow is a separate border behind the card with the same background and radius, so
        /// the drop-shadow effect is applied to that empty border and not to the card's own text
        /// and controls.
        /// </summary>
        readonly Border _shadow, _card, _inner; readonly Grid _header = new Grid();
        readonly ContentControl _body = new ContentControl { Focusable = false }, _footer = new ContentControl { Focusable = false };
        readonly TextBlock _subtitle = new TextBlock();
        /// <summary>
        /// The divider is a 1 px line with 14 px above and below. The band stays collapsed until
        /// FooterBand is given content.
        /// </summary>
        readonly Border _divider = new Border { Height = 1, Margin = new Thickness(0, 14, 0, 14) }, _band = new Border { BorderThickness = new Thickness(0, 1, 0, 0), Padding = new Thickness(22, 12, 22, 12), Visibility = Visibility.Collapsed };

        protected CardWindow(Window aOwner, string aTitle, string aSubtitle, ImageSource aPicture = null, double aPictureWidth = 64, double aPictureHeight = 64, double aWidth = 620)
        {
            Owner = aOwner;
            Title = aTitle;
            WindowStyle = System.Windows.WindowStyle.None;
            // Transparency needs WindowStyle None in WPF. With a transparent background, only the
            // card and its shadow are drawn, not a window frame.
            AllowsTransparency = true;
            Background = Brushes.Transparent;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            // Only the height follows the content. The width stays fixed, and OnRenderSizeChanged
            // re-centres the window when the height changes.
            SizeToContent = SizeToContent.Height;
            // Adds room for the root grid's 24 px margin on each side, so the card itself gets
            // aWidth: 620 gives a 668 px window.
            Width = aWidth + 48;
            WindowStartupLocation = aOwner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
            UseLayoutRounding = true;
            // Display-tekstweergave voor scherpere tekst.
            TextOptions.SetTextFormattingMode(this, TextFormattingMode.Display);
            FontFamily = new FontFamily("Segoe UI");
            SetResourceReference(TextElement.ForegroundProperty, "Text");

            var root = new Grid { Margin = new Thickness(24) };
            _shadow = new Border { CornerRadius = new CornerRadius(16), Effect = new DropShadowEffect { BlurRadius = 32, ShadowDepth = 3, Opacity = 0.25, Color = Colors.Black } };
            _shadow.SetResourceReference(Border.BackgroundProperty, "BgElev");
            root.Children.Add(_shadow);
            _card = new Border { CornerRadius = new CornerRadius(16), BorderThickness = new Thickness(1) };
            _card.SetResourceReference(Border.BackgroundProperty, "BgElev");
            _card.SetResourceReference(Border.BorderBrushProperty, "Border");
            root.Children.Add(_card);

            // The band is added first and docked at the bottom, so the inner border, as the last
            // child, fills what is left above it.
            var shell = new DockPanel { LastChildFill = true };
            _band.SetResourceReference(Border.BackgroundProperty, "CardFooterBg");
            _band.SetResourceReference(Border.BorderBrushProperty, "Border");
            DockPanel.SetDock(_band, Dock.Bottom);
            shell.Children.Add(_band);
            _inner = new Border { Padding = new Thickness(26, 22, 26, 22) };
            shell.Children.Add(_inner);
            _card.Child = shell;

            var stack = new DockPanel { LastChildFill = true };
            _inner.Child = stack;

            // Hoofd
            _header.Background = Brushes.Transparent;
            _header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            _header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            _header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            // The picture gets no column and so lands in column 0, the column SetHeaderTile later
            // clears and refills.
            if (aPicture != null)
            {
                var pic = new System.Windows.Controls.Image { Source = aPicture, Width = aPictureWidth, Height = aPictureHeight, Stretch = Stretch.Uniform, Margin = new Thickness(0, 0, 16, 0), VerticalAlignment = VerticalAlignment.Top };
                RenderOptions.SetBitmapScalingMode(pic, System.Windows.Media.BitmapScalingMode.HighQuality);
                _header.Children.Add(pic);
            }
            var titles = new StackPanel { VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(0, 2, 0, 0) };
            Grid.SetColumn(titles, 1);
            titles.Children.Add(new TextBlock { Text = aTitle, FontSize = 20, FontWeight = FontWeights.Bold, TextTrimming = TextTrimming.CharacterEllipsis });
            _subtitle.Text = aSubtitle ?? string.Empty;
            _subtitle.FontSize = 11.5;
            _subtitle.Margin = new Thickness(0, 3, 0, 0);
            _subtitle.TextWrapping = TextWrapping.Wrap;
            _subtitle.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
            _subtitle.Visibility = string.IsNullOrEmpty(aSubtitle) ? Visibility.Collapsed : Visibility.Visible;
            titles.Children.Add(_subtitle);
            _header.Children.Add(titles);
            var close = CloseButton();
            Grid.SetColumn(close, 2);
            _header.Children.Add(close);
            // DragMove throws when the left button is no longer down, so that exception is
            // swallowed. The transparent header background makes its empty areas hit-testable, so
            // the whole header works as a drag handle.
            _header.MouseLeftButtonDown += (s, e) => { try { DragMove(); } catch { } };
            DockPanel.SetDock(_header, Dock.Top);
            stack.Children.Add(_header);

            _divider.SetResourceReference(Border.BackgroundProperty, "Border");
            DockPanel.SetDock(_divider, Dock.Top);
            stack.Children.Add(_divider);

            // The footer is docked before the body is added, because a DockPanel with
            // LastChildFill lets only its last child take the remaining space.
            DockPanel.SetDock(_footer, Dock.Bottom);
            _footer.Visibility = Visibility.Collapsed;
            stack.Children.Add(_footer);

            stack.Children.Add(_body);
            Content = root;

            // PreviewKeyDown tunnels from the window down, so Escape is seen here before a focused
            // child can handle it. The window closes only if OnEscape agrees.
            PreviewKeyDown += (s, e) => { if (e.Key == Key.Escape && OnEscape()) { e.Handled = true; Close(); } };
        }

        protected UIElement Body { get => _body.Content as UIElement; set => _body.Content = value; }

        protected UIElement Footer
        {
            get => _footer.Content as UIElement;
            // Setting null collapses the footer again, so no empty strip stays reserved.
            set { _footer.Content = value; _footer.Visibility = value == null ? Visibility.Collapsed : Visibility.Visible; }
        }

        /// <summary>Modale dialoogkaart: kleine radius (14) en standaardruimte van 22 px — in plaats van de standaard "Card" 16/26.</summary>
        protected void UseCardDialogStyle()
        {
            _shadow.CornerRadius = new CornerRadius(14);
            _card.CornerRadius = new CornerRadius(14);
            _inner.Padding = new Thickness(22);
            // A radius of 13 is the card's 14 minus its 1 px border, so the band's bottom corners
            // fit inside the card's rounded border.
            _band.CornerRadius = new CornerRadius(0, 0, 13, 13);   // onderaan afgeronde voetstrook in de kaart
        }

        /// <summary>De voetstrook onderaan de kaart; verborgen zolang er geen inhoud is.</summary>
        protected UIElement FooterBand { get => _band.Child; set { _band.Child = value; _band.Visibility = value == null ? Visibility.Collapsed : Visibility.Visible; } }

        /// <summary>Vult de kolom van het kaart-icoon met een eigen element, standaard op een tegeltje.</summary>
        protected void SetHeaderTile(UIElement aContent, bool aPlain = false)
        {
            // Removes whatever sits in column 0 (the constructor's picture or an earlier tile), so
            // repeated calls replace it. ToList copies the matches first, because removing from
            // the live children collection while enumerating it would throw.
            foreach (var c in _header.Children.OfType<UIElement>().Where(c => Grid.GetColumn(c) == 0).ToList()) _header.Children.Remove(c);
            var b = new Border { Width = 52, Height = 52, CornerRadius = new CornerRadius(12), Margin = new Thickness(0, 0, 16, 0), VerticalAlignment = VerticalAlignment.Top, Child = aContent };
            if (!aPlain) b.SetResourceReference(Border.BackgroundProperty, "AccentSoft"); else RoundedClip.SetRadius(b, 12);  // zonder tegeltje: de inhoud bijsnijden op dezelfde afgeronde rand
            _header.Children.Add(b);
        }

        protected string Subtitle
        {
            get => _subtitle.Text;
            // Empty or null collapses the line, so no 3 px gap is left under the title.
            set { _subtitle.Text = value ?? string.Empty; _subtitle.Visibility = string.IsNullOrEmpty(value) ? Visibility.Collapsed : Visibility.Visible; }
        }

        /// <summary>Houdt de kaart bij een hoogtewijziging verticaal gecentreerd en binnen het werkbereik van het scherm.</summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo aInfo)
        {
            base.OnRenderSizeChanged(aInfo);
            // Skips the first layout (previous height 0), width-only changes, changes before the
            // window is loaded, and an unset Top.
            if (!IsLoaded || !aInfo.HeightChanged || aInfo.PreviousSize.Height <= 0 || double.IsNaN(Top)) return;
            try
            {
                // Moves the window up by half the growth so it grows around its centre: a height
                // going from 400 to 500 moves Top up by 50.
                var top = Top - (aInfo.NewSize.Height - aInfo.PreviousSize.Height) / 2;
                // The working area is in device pixels. Dividing by the vertical DPI scale
                // converts it to WPF units before it is compared with Top.
                var area = System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(this).Handle).WorkingArea;
                var dpi = VisualTreeHelper.GetDpi(this).DpiScaleY;
                double areaTop = area.Top / dpi, areaBottom = area.Bottom / dpi;
                // The ±24 lets the transparent margin stick out past the working area while the
                // visible card edge meets it. Max runs last, so the top edge wins when the window
                // is taller than the area: area 0–1040 and height 1200 give min −136, then max
                // −24.
                top = Math.Min(top, areaBottom - aInfo.NewSize.Height + 24);
                Top = Math.Max(top, areaTop - 24);            // binnen het werkbereik, met de marge eromheen
            }
            catch { }
        }

        /// <summary>
        /// Returning false keeps the window open on Escape and leaves the key unhandled.
        /// </summary>
        protected virtual bool OnEscape() => true;

        Button CloseButton()
        {
            // Not focusable, so clicking close does not take focus away from an input field.
            var b = new Button { Width = 30, Height = 30, Cursor = Cursors.Hand, Focusable = false, VerticalAlignment = VerticalAlignment.Top, ToolTip = T.Or("btnClose", "Sluiten") };
            var tpl = new ControlTemplate(typeof(Button));
            var bd = new FrameworkElementFactory(typeof(Border), "bd"); bd.SetValue(Border.CornerRadiusProperty, new CornerRadius(8)); bd.SetValue(Border.BackgroundProperty, Brushes.Transparent);
            var x = new FrameworkElementFactory(typeof(TextBlock)); x.SetValue(TextBlock.TextProperty, "✕"); x.SetValue(TextBlock.FontSizeProperty, 13d); x.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center); x.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center); x.SetResourceReference(TextBlock.ForegroundProperty, "Text3"); bd.AppendChild(x);
            tpl.VisualTree = bd;
            var t = new Trigger { Property = IsMouseOverProperty, Value = true };
            // The setter targets the template's border by its name "bd" and swaps in the
            // SurfaceHover resource while the mouse is over the button.
            t.Setters.Add(new Setter(Border.BackgroundProperty, new DynamicResourceExtension("SurfaceHover"), "bd"));
            tpl.Triggers.Add(t);
            b.Template = tpl;
            b.Click += (s, e) => Close();
            return b;
        }

        /// <summary>Veldrij: label links (gedempt), besturingselement rechts.</summary>
        protected static Grid Row(string aCaption, UIElement aValue, double aCaptionWidth = 150, double aTop = 0)
        {
            // The 10 px bottom margin spaces consecutive rows. aTop adds extra space above a row
            // that starts a new group.
            var g = new Grid { Margin = new Thickness(0, aTop, 0, 10) };
            g.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(aCaptionWidth) });
            g.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            var l = new TextBlock { Text = aCaption, TextAlignment = TextAlignment.Right, Margin = new Thickness(0, 0, 12, 0), VerticalAlignment = VerticalAlignment.Center, FontSize = 12.5 };
            l.SetResourceReference(TextBlock.ForegroundProperty, "Text2");
            g.Children.Add(l);
            // Sets the column directly on the passed element, which must not already have a
            // parent, or adding it to the grid throws.
            Grid.SetColumn(aValue, 1);
            g.Children.Add(aValue);
            return g;
        }

        protected static Button DialogButton(string aText, RoutedEventHandler aClick, bool aPrimary = false)
        {
            var b = new Button { Margin = new Thickness(8, 0, 0, 0), Content = aText };
            b.SetResourceReference(FrameworkElement.StyleProperty, aPrimary ? "ExeAccentButton" : "ExeCancelButton");
            if (aClick != null) b.Click += aClick;
            return b;
        }

        /// <summary>PNG-bron laden en bevriezen; null als de bron niet te laden is.</summary>
        protected static ImageSource Png(string aPath)
        {
            // Freezing makes the image immutable and shareable. Any failure, including a null
            // result whose Freeze call throws, ends in the catch and returns null.
            try { var s = AppIcons.Source(aPath, null); s.Freeze(); return s; }
            catch { return null; }
        }
    }
}
