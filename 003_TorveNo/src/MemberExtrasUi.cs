/*
 * Builds themed WPF elements in code: dialog windows, bar buttons, icons, data grids with their
 * columns, card tabs, and a helper that walks up the element tree. Styles and brushes are mostly
 * bound with SetResourceReference, so they are looked up by key and follow later changes to those
 * resources. A caller typically takes the owner from ActiveOwner, passes it to InitWindow, then
 * fills the window with controls from the other factories. The class keeps no state, so each call
 * creates new elements. Png feeds every image helper and returns null on any failure, so those
 * helpers must cope with a missing image.
 */
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using MahApps.Metro.IconPacks;

namespace TorveNo
{
    internal static class MemberExtrasUi
    {
        // Parent van de nieuwe window = wie focus heeft (anders de main window). Zo opent Member
        // Extras over de Member-window ipv erachter.
        public static Window ActiveOwner()
        {
            Application app = Application.Current;
            // Without a running Application there is no window list, so no owner can be found.
            if (app == null) { return null; }
            // The first active window wins. If none is active, MainWindow is used, which can
            // itself be null.
            return app.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive) ?? app.MainWindow;
        }

        // PNG via AppIcons. Kapot pad → null (graceful).
        public static ImageSource Png(string aPath)
        {
            // Any exception from AppIcons.Source or Freeze is swallowed and turned into null.
            // Freezing makes the image unchangeable so it can be shared.
            try
            {
                ImageSource s = AppIcons.Source(aPath);
                s.Freeze();
                return s;
            }
            catch { return null; }
        }

        // Standaard venster over de thema-resources: Esc sluit, gecentreerd t.o.v. parent,
        // basis-lettertypografie. `aIcon` zet ook het titelbalk-icoon.
        public static void InitWindow(Window w, Window aOwner, string aTitle, string aIcon, double aWidth, double aHeight, double aMinWidth, double aMinHeight)
        {
            w.Owner = aOwner;
            w.Title = aTitle;
            w.Width = aWidth;
            w.Height = aHeight;
            w.MinWidth = aMinWidth;
            w.MinHeight = aMinHeight;
            // CenterOwner needs an owner. Without one, the window falls back to the centre of the
            // screen.
            w.WindowStartupLocation = aOwner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
            w.ShowInTaskbar = false;
            w.UseLayoutRounding = true;
            w.FontFamily = new FontFamily("Segoe UI");
            TextOptions.SetTextFormattingMode(w, TextFormattingMode.Display);
            // These are dynamic references, so a theme that replaces "Bg" or "Text" also recolours
            // windows that are already open. The foreground is set through TextElement so child
            // text inherits it.
            w.SetResourceReference(Control.BackgroundProperty, "Bg");
            w.SetResourceReference(TextElement.ForegroundProperty, "Text");
            // A null path or a failed load leaves the default window icon in place.
            ImageSource icon = aIcon != null ? Png(aIcon) : null;
            if (icon != null)
            {
                w.Icon = icon;
            }
            // PreviewKeyDown tunnels, so the window sees Escape before the focused child does.
            // Marking it handled keeps the later KeyDown from reaching ordinary handlers.
            w.PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.Escape)
                {
                    e.Handled = true;
                    w.Close();
                }
            };
        }

        // Screen-titel.
        public static TextBlock ScreenTitle(string aText)
        {
            TextBlock tb = new TextBlock { Text = aText, Margin = new Thickness(0, 0, 0, 8) };
            tb.SetResourceReference(FrameworkElement.StyleProperty, "ExeScreenTitle");
            return tb;
        }

        // Platte knop in de topbar: icoon + label.
        public static Button BarButton(string aText, UIElement aIcon)
        {
            Button b = new Button { Margin = new Thickness(0, 0, 6, 0) };
            b.SetResourceReference(FrameworkElement.StyleProperty, "ExeFlatButton");
            StackPanel sp = new StackPanel { Orientation = Orientation.Horizontal };
            // Margin and alignment can only be set on a FrameworkElement. Any other UIElement is
            // added unchanged, and a null icon gives a button with only a label.
            if (aIcon is FrameworkElement ico)
            {
                ico.Margin = new Thickness(0, 0, 7, 0);
                ico.VerticalAlignment = VerticalAlignment.Center;
            }
            if (aIcon != null)
            {
                sp.Children.Add(aIcon);
            }
            sp.Children.Add(new TextBlock { Text = aText, VerticalAlignment = VerticalAlignment.Center });
            b.Content = sp;
            return b;
        }

        // Compacte verversknop op de `ExeBarIconGlyph`-stijl.
        public static Button RefreshButton()
        {
            PackIconLucide glyph = new PackIconLucide { Kind = PackIconLucideKind.RefreshCw };
            glyph.SetResourceReference(FrameworkElement.StyleProperty, "ExeBarIconGlyph");
            string label = T.Or("lblreload", "Vernieuwen");
            Button b = new Button
            {
                Content = glyph,
                Width = 36,
                Padding = new Thickness(0),
                Margin = new Thickness(0, 0, 6, 0),
                ToolTip = label
            };
            // The glyph gets no size of its own here; its look comes from ExeBarIconGlyph, and the
            // button is kept square-ish by the fixed Width of 36.
            b.SetResourceReference(FrameworkElement.StyleProperty, "ExeFlatButton");
            // Tooltip ≠ accessibility-naam: zet de naam expliciet (WCAG 4.1.2).
            AutomationProperties.SetName(b, label);
            RefreshSpin.SetOnClick(glyph, true);
            return b;
        }

        // Groen plus-icoon.
        public static UIElement AddIcon()
        {
            // The colour is fixed in code rather than taken from a resource, so this icon keeps
            // its colour when the theme changes.
            return new PackIconLucide { Kind = PackIconLucideKind.Plus, Width = 16, Height = 16, Foreground = new SolidColorBrush(Color.FromRgb(0x16, 0xa3, 0x4a)) };
        }

        // Verwijder-symbool op de `ExeDeleteIcon`-stijl.
        public static UIElement DeleteIcon()
        {
            Path p = new Path();
            // No Data is set on the Path, so its shape must come from the ExeDeleteIcon style;
            // otherwise it draws nothing.
            p.SetResourceReference(FrameworkElement.StyleProperty, "ExeDeleteIcon");
            return p;
        }

        // PNG-icoon op vaste 16px.
        public static UIElement ImageIcon(string aPath)
        {
            // If Png returns null, the Image still takes up its 16 by 16 space, so rows of icons
            // stay aligned.
            return new Image { Source = Png(aPath), Width = 16, Height = 16, Stretch = Stretch.Uniform };
        }

        // Opslaan-knop op de `ExeSaveButton`-stijl.
        public static Button SaveButton(string aText)
        {
            Button b = new Button { Content = aText, Margin = new Thickness(0, 0, 16, 0) };
            b.SetResourceReference(FrameworkElement.StyleProperty, "ExeSaveButton");
            return b;
        }

        // Toolbar-label.
        public static TextBlock BarLabel(string aText, Thickness aMargin)
        {
            TextBlock tb = new TextBlock { Text = aText, Margin = aMargin, VerticalAlignment = VerticalAlignment.Center, FontSize = 12.5 };
            tb.SetResourceReference(TextBlock.ForegroundProperty, "Text2");
            return tb;
        }

        // Ondertitel (subtieler dan de titel), gedeelde thema-stijl.
        public static TextBlock Subtitle(Thickness aMargin)
        {
            TextBlock tb = new TextBlock { Margin = aMargin, VerticalAlignment = VerticalAlignment.Center };
            tb.SetResourceReference(FrameworkElement.StyleProperty, "ExeScreenSubtitle");
            return tb;
        }

        // DataGrid op de gedeelde thema-look (ExeDataGrid).
        public static DataGrid Grid(bool aReadOnly, DataGridSelectionMode aSelection)
        {
            DataGrid dg = new DataGrid();
            dg.SetResourceReference(FrameworkElement.StyleProperty, "ExeDataGrid");
            // Columns must be added by the caller. The user can neither add nor delete rows in the
            // grid.
            dg.AutoGenerateColumns = false;
            dg.CanUserAddRows = false;
            dg.CanUserDeleteRows = false;
            dg.IsReadOnly = aReadOnly;
            dg.SelectionMode = aSelection;
            return dg;
        }

        // Kaart-Border rond de grid, stijl `ExeGridCard`.
        public static Border GridCard(DataGrid aGrid)
        {
            Border card = new Border { Child = aGrid };
            card.SetResourceReference(FrameworkElement.StyleProperty, "ExeGridCard");
            return card;
        }

        // Tekst-kolom met binding; aWidth 0 = rekbaar (Star).
        public static DataGridTextColumn TextColumn(string aHeader, string aPath, double aWidth, string aFormat = null, bool aRight = false)
        {
            // Columns are always read-only, even in an editable grid. Example: aWidth 120 gives a
            // fixed 120 px column. aWidth 0 gives a Star column that fills the remaining width,
            // with the minimum set below.
            DataGridTextColumn col = new DataGridTextColumn
            {
                Header = aHeader,
                Binding = new Binding(aPath) { StringFormat = aFormat },
                IsReadOnly = true,
                Width = aWidth > 0 ? new DataGridLength(aWidth) : new DataGridLength(1, DataGridLengthUnitType.Star)
            };
            if (aWidth <= 0)
            {
                col.MinWidth = 160;
            }
            if (aRight)
            {
                // ElementStyle styles the display TextBlock. Since the column never edits, no
                // editing style is needed.
                Style style = new Style(typeof(TextBlock));
                style.Setters.Add(new Setter(TextBlock.TextAlignmentProperty, TextAlignment.Right));
                col.ElementStyle = style;
            }
            return col;
        }

        // Link-kolom (klik → aClick). SortMemberPath = aPath, zodat op de gebonden waarde gesorteerd wordt.
        // Rechts-uitgelijnd.
        public static DataGridTemplateColumn MemberLinkColumn(string aHeader, string aPath, MouseButtonEventHandler aClick)
        {
            FrameworkElementFactory tb = new FrameworkElementFactory(typeof(TextBlock));
            tb.SetBinding(TextBlock.TextProperty, new Binding(aPath));
            // TryFindResource geeft null als de resource ontbreekt.
            tb.SetValue(FrameworkElement.StyleProperty, Application.Current?.TryFindResource("ExeGridLinkText"));
            tb.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right);
            // The handler is attached to every TextBlock the template creates. In the handler, the
            // clicked element's DataContext is that row's item.
            tb.AddHandler(FrameworkElement.MouseLeftButtonUpEvent, aClick);
            return new DataGridTemplateColumn
            {
                Header = aHeader,
                CellTemplate = new DataTemplate { VisualTree = tb },
                Width = 80,
                SortMemberPath = aPath,
                IsReadOnly = true
            };
        }

        // Card-tab (radio + icoon + label + badge). aCount = badge-TextBlock.
        public static RadioButton Tab(string aGroup, string aIcon, string aCaption, out TextBlock aCount)
        {
            // A local NaN means Auto width, so the tab sizes to its content. A local value also
            // overrides a width set in the style.
            RadioButton rb = new RadioButton { GroupName = aGroup, Width = double.NaN };
            rb.SetResourceReference(FrameworkElement.StyleProperty, "ExeCardTab");

            StackPanel sp = new StackPanel { Orientation = Orientation.Horizontal };
            sp.Children.Add(new Image { Source = Png(aIcon), Width = 18, Height = 18, Margin = new Thickness(0, 0, 7, 0), VerticalAlignment = VerticalAlignment.Center });
            TextBlock l = new TextBlock { Text = aCaption, VerticalAlignment = VerticalAlignment.Center };
            // The caption binds to the nearest RadioButton's Foreground and FontWeight. This lets
            // style triggers, such as one for the checked state, restyle the label as well.
            l.SetBinding(TextBlock.ForegroundProperty, new Binding("Foreground") { RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(RadioButton), 1) });
            l.SetBinding(TextBlock.FontWeightProperty, new Binding("FontWeight") { RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(RadioButton), 1) });
            sp.Children.Add(l);

            Border badge = new Border();
            badge.SetResourceReference(FrameworkElement.StyleProperty, "ExeTabBadge");
            // The badge starts at "0". The caller keeps the returned TextBlock and updates its
            // Text to show the count.
            aCount = new TextBlock { Text = "0" };
            aCount.SetResourceReference(FrameworkElement.StyleProperty, "ExeTabBadgeText");
            badge.Child = aCount;
            sp.Children.Add(badge);

            rb.Content = sp;
            return rb;
        }

        /// <summary>
        /// The walk starts at aChild itself, so an element that is already a T is returned. It
        /// follows the visual parent for Visuals and the logical parent otherwise, for example for
        /// text elements. It returns null once the top of the tree is reached with no match.
        /// </summary>
        public static T FindParent<T>(DependencyObject aChild) where T : DependencyObject
        {
            DependencyObject p = aChild;
            while (p != null)
            {
                if (p is T match)
                {
                    return match;
                }
                p = p is System.Windows.Media.Visual ? System.Windows.Media.VisualTreeHelper.GetParent(p) : LogicalTreeHelper.GetParent(p);
            }
            return null;
        }
    }
}
