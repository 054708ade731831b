/*
 * Shows one calendar group as side-by-side columns, one per employee or one per room depending on
 * the group's EmployeeView flag, each listing today's calendar items as slot cards. On Loaded the
 * screen subscribes to the app's LanguageChanged event, sets translated labels, reads the items
 * once into _items and builds the columns. A language change rebuilds the labels and columns from
 * the same _items without querying again. BuildColumns picks the column set and filters items per
 * column, BuildColumn makes the header and scrollable card list, and BuildSlotCard chooses per
 * item between past, full and selectable. Unloaded removes the event handler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Kiosk.Screens;

public partial class CalendarGroupDetailScreen : UserControl
{
    /// <summary>
    /// Group passed to the constructor; it may be null, which gives an empty title and the empty
    /// state instead of columns.
    /// </summary>
    private readonly CalendarGroup? _group;

    // Vaste kleurcombinaties (achtergrond / titel / subtitel) per kolom:
    // cyaan, blauw, paars.
    private static readonly (Color Bg, Color Fg, Color Sub)[] ColumnPalette =
    {
        (Color.FromRgb(0xCF, 0xFA, 0xFE), Color.FromRgb(0x0F, 0x5F, 0x6E), Color.FromRgb(0x08, 0x91, 0xB2)),   // cyan
        (Color.FromRgb(0xDB, 0xEA, 0xFE), Color.FromRgb(0x1E, 0x3A, 0x8A), Color.FromRgb(0x25, 0x63, 0xEB)),   // blauw
        (Color.FromRgb(0xED, 0xE9, 0xFE), Color.FromRgb(0x4C, 0x1D, 0x95), Color.FromRgb(0x7C, 0x3A, 0xED)),   // paars
    };

    /// <summary>
    /// Today's items for the group, sorted by start time, shared by all columns; null until the
    /// first Loaded, and BuildColumns treats null as an empty list.
    /// </summary>
    private List<CalendarItem>? _items;

    public CalendarGroupDetailScreen(CalendarGroup? group)
    {
        InitializeComponent();
        // Bindings in the XAML resolve against the application object.
        DataContext = Application.Current;
        _group = group;

        // Subscribing on Loaded and unsubscribing on Unloaded keeps the application-wide event
        // from holding a reference to this screen after it leaves the visual tree.
        Loaded += OnLoaded;
        Unloaded += OnUnloaded;
    }

    private void OnLoaded(object? sender, RoutedEventArgs e)
    {
        ((App)Application.Current).LanguageChanged += OnLanguageChanged;
        ApplyTranslations();
        // Must run before BuildColumns, which filters _items; with _items still null every column
        // would show the no-activities message.
        LoadItems();
        BuildColumns();
    }

    private void OnUnloaded(object? sender, RoutedEventArgs e)
    {
        ((App)Application.Current).LanguageChanged -= OnLanguageChanged;
    }

    private void OnLanguageChanged(object? sender, EventArgs e)
    {
        // Only labels and columns are rebuilt; _items is not reloaded, so the item data stays as
        // it was at load time while header texts switch language.
        ApplyTranslations();
        BuildColumns();
    }

    private void ApplyTranslations()
    {
        var app = (App)Application.Current;
        HelpText.Text        = app.Translate("MNUHELP");
        BackPreviousText.Text = app.Translate("lblkioskBackToPrevious");

        if (_group != null)
        {
            // Uses the translation for the current culture and falls back to the untranslated
            // description when that translation is blank or whitespace.
            TitleText.Text = Fallback(_group.DescriptionTranslation(app.CultureId), _group.Description);
        }
        else
        {
            TitleText.Text = string.Empty;
        }

        // T falls back to the Dutch text when the key has no usable translation.
        EmptyStateText.Text = T("lblkioskNoColumns", "Geen locaties of medewerkers beschikbaar");
    }

    // Zoek-of-fallback-naar-Nederlands wanneer de vertaling ontbreekt.
    private static string T(string key, string fallback)
    {
        // A null, empty or whitespace translation counts as missing, e.g. T("lblFull", "Vol")
        // returns "Vol" when the key has no translation.
        var t = ((App)Application.Current).Translate(key);
        return string.IsNullOrWhiteSpace(t) ? fallback : t;
    }

    private void LoadItems()
    {
        var app = (App)Application.Current;
        // Without a group or a logged-in user nothing is queried; _items becomes an empty list so
        // each column later shows the no-activities message.
        if (_group == null || app.ConnectedUser == null)
        {
            _items = new List<CalendarItem>();
            return;
        }

        // Queries the group's items for today's date; the two boolean flags are passed as they
        // stand.
        var itemsCache = new CalendarItems(app.ConnectedUser, DateTime.Today,
                                          _group.Id, true, false);

        // Rows in the Deleted state are skipped because reading fields of a deleted DataRow
        // throws; each remaining row becomes a CalendarItem, sorted by StartTime so the per-column
        // Where in BuildColumns keeps chronological order.
        _items = itemsCache.GetAvailableData()
                           .AsEnumerable()
                           .Where(r => r.RowState != System.Data.DataRowState.Deleted)
                           .Select(r => new CalendarItem(app.ConnectedUser, r))
                           .OrderBy(ci => ci.StartTime)
                           .ToList();
    }

    private void BuildColumns()
    {
        // Clearing first lets a rebuild after a language change start from nothing; the empty
        // state is hidden and only shown again through ShowEmpty.
        ColumnsHost.Items.Clear();
        EmptyState.Visibility = Visibility.Collapsed;

        if (_group == null)
        {
            ShowEmpty();
            return;
        }

        var app  = (App)Application.Current;
        // Culture id used for the room name and subtitle translations below.
        var lang = app.CultureId;

        // Eén kolom per medewerker of lokaal, met de activiteiten gefilterd
        // op het id van die medewerker of dat lokaal.
        var columns = _group.EmployeeView
            ? _group.Employees
                    .Select(emp => (emp.Id, Name: emp.FullName, Sub: (string?)null, Image: (BaseImageEntity?)emp,
                                   Match: (Func<CalendarItem, bool>)(ci => ci.EmployeeId == emp.Id)))
                    .ToList()
            : _group.Rooms
                    .Select(rm => (rm.Id,
                                   Name: Fallback(rm.DescriptionTranslation(lang), rm.Description),
                                   Sub:  Fallback(rm.LongDescriptionTranslation(lang), rm.LongDescription),
                                   Image: (BaseImageEntity?)rm,
                                   Match: (Func<CalendarItem, bool>)(ci => ci.RoomId == rm.Id)))
                    .ToList();

        // An employee view group without employees, or a room view group without rooms, gets only
        // the empty state.
        if (columns.Count == 0)
        {
            ShowEmpty();
            return;
        }

        // Gelijkmatige verdeling van de agenda-kolommen over de beschikbare
        // breedte (evenveel ruimte per kolom, ongeacht het aantal).
        var factory = new FrameworkElementFactory(typeof(System.Windows.Controls.Primitives.UniformGrid));
        // One row with as many columns as entries gives each column the same width, e.g. three
        // rooms get a third of the width each; the panel is replaced on every build so the count
        // follows the current list.
        factory.SetValue(System.Windows.Controls.Primitives.UniformGrid.RowsProperty, 1);
        factory.SetValue(System.Windows.Controls.Primitives.UniformGrid.ColumnsProperty, columns.Count);
        ColumnsHost.ItemsPanel = new ItemsPanelTemplate(factory);

        var ci = 0;
        foreach (var col in columns)
        {
            // Each column gets the items whose EmployeeId or RoomId equals its id; an item
            // matching no column is shown nowhere.
            var items = _items?.Where(col.Match).ToList() ?? new List<CalendarItem>();
            // The palette cycles by index: column 0 is cyan, 1 blue, 2 purple, and column 3 wraps
            // back to cyan because 3 % 3 = 0.
            ColumnsHost.Items.Add(BuildColumn(col.Name, col.Sub, col.Image, items, ColumnPalette[ci % ColumnPalette.Length]));
            ci++;
        }
    }

    /// <summary>
    /// Example: an empty translation with original "Zaal 1" returns "Zaal 1".
    /// </summary>
    private static string Fallback(string translated, string original)
        => string.IsNullOrWhiteSpace(translated) ? original : translated;

    // Toont de lege-staat; de kolommen zijn dan al leeggemaakt.
    private void ShowEmpty()
    {
        EmptyState.Visibility = Visibility.Visible;
    }

    // Witte kolom met een gekleurde header (logo + naam + subtitel) en een
    // scrollbare lijst met slotkaarten.
    private UIElement BuildColumn(string name, string? sub, BaseImageEntity? imageEntity,
                                  List<CalendarItem> items, (Color Bg, Color Fg, Color Sub) pal)
    {
        // With LastChildFill the scroller, added after the top-docked header, takes all remaining
        // height.
        var board = new DockPanel
        {
            LastChildFill = true,
            Background = Brushes.White,
        };
        board.SetValue(Border.BorderBrushProperty, new SolidColorBrush(Color.FromRgb(0xE5, 0xE7, 0xEB)));

        // Gekleurde header met optioneel logo.
        var headerRow = new StackPanel { Orientation = Orientation.Horizontal };

        // Logo/afbeelding links van de tekst.
        var imageControl = TryBuildHeaderImage(imageEntity);
        // Without a usable image the header text starts at the left edge.
        if (imageControl != null)
            headerRow.Children.Add(imageControl);

        var headerText = new StackPanel { VerticalAlignment = VerticalAlignment.Center };
        // Ellipsis trimming keeps long names on one line in narrow columns.
        headerText.Children.Add(new TextBlock
        {
            Text         = name ?? string.Empty,
            FontSize     = 22d,
            FontWeight   = FontWeights.Black,
            Foreground   = new SolidColorBrush(pal.Fg),
            TextTrimming = TextTrimming.CharacterEllipsis,
        });
        // Subtitel (lange omschrijving) onder de naam, indien aanwezig.
        if (!string.IsNullOrWhiteSpace(sub))
        {
            headerText.Children.Add(new TextBlock
            {
                Text         = sub,
                FontSize     = 12d,
                FontWeight   = FontWeights.SemiBold,
                Foreground   = new SolidColorBrush(pal.Sub),
                Margin       = new Thickness(0, 2, 0, 0),
                TextWrapping = TextWrapping.Wrap,
            });
        }
        headerRow.Children.Add(headerText);

        // Only a bottom border, separating the header from the card list.
        var header = new Border
        {
            Background      = new SolidColorBrush(pal.Bg),
            BorderBrush     = new SolidColorBrush(Color.FromRgb(0xE5, 0xE7, 0xEB)),
            BorderThickness = new Thickness(0, 0, 0, 1),
            Padding         = new Thickness(24, 16, 24, 14),
            Child           = headerRow,
        };
        DockPanel.SetDock(header, Dock.Top);
        board.Children.Add(header);

        // Slotkaartjes per activiteit van deze medewerker/lokaal (gefilterd in
        // BuildColumns); bij geen → "Geen activiteiten meer vandaag".
        var slotHost = new StackPanel { Margin = new Thickness(16, 12, 16, 12) };
        // An empty list shows a centred message instead of cards.
        if (items.Count == 0)
        {
            slotHost.Children.Add(new TextBlock
            {
                Text              = T("lblnoactivitiesfound", "Geen activiteiten meer vandaag"),
                FontSize          = 13,
                FontWeight        = FontWeights.SemiBold,
                Foreground        = new SolidColorBrush(Color.FromRgb(0x9C, 0xA3, 0xAF)),
                HorizontalAlignment = HorizontalAlignment.Center,
                Margin            = new Thickness(0, 26, 0, 0),
                TextAlignment     = TextAlignment.Center,
                TextWrapping      = TextWrapping.Wrap,
            });
        }
        else
        {
            // Cards follow the start-time order from LoadItems.
            foreach (var ci in items)
                slotHost.Children.Add(BuildSlotCard(ci));
        }
        // Geef de kaartenlijst verdere verticale ruimte (vult de rest).
        var scroller = new ScrollViewer
        {
            VerticalScrollBarVisibility   = ScrollBarVisibility.Auto,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
            Content = slotHost,
        };
        // Horizontal scrolling is disabled so cards take the column width and long descriptions
        // get trimmed.
        board.Children.Add(scroller);

        // A one-pixel right border separates neighbouring columns.
        return new Border
        {
            BorderBrush     = new SolidColorBrush(Color.FromRgb(0xE5, 0xE7, 0xEB)),
            BorderThickness = new Thickness(0, 0, 1, 0),
            Child           = board,
        };
    }

    // Slotkaart: links het uur, in het midden de omschrijving (met een
    // "x vrij"-pil bij hoogstens 2 vrije plaatsen), rechts een status-pil
    // (voorbij/vol) of de donkerblauwe "Selecteren"-pil.
    private UIElement BuildSlotCard(CalendarItem ci)
    {
        // State is computed against the clock when the card is built; cards only change state when
        // the columns are rebuilt.
        var now     = DateTime.Now;
        var past    = ci.StartTime < now;
        // Example: MaxReservations 10 and BookedItems 8 give capLeft 2, so pair is true and a "2
        // vrij" pill appears; 10 and 10 give capLeft 0, so full is true.
        var capLeft = ci.MaxReservations - ci.BookedItems;
        // MaxReservations of 0 makes both full and pair false, so such a slot is selectable and
        // never shows a free-places pill.
        var full    = ci.MaxReservations > 0 && capLeft <= 0;
        var pair    = !full && ci.MaxReservations > 0 && capLeft > 0 && capLeft <= 2;

        var timeText = new TextBlock
        {
            Text              = ci.StartTime.ToString("HH:mm"),
            FontSize          = 22,
            FontWeight        = FontWeights.Black,
            Foreground        = new SolidColorBrush(past ? Color.FromRgb(0x9C, 0xA3, 0xAF)
                                                        : Color.FromRgb(0x11, 0x18, 0x27)),
            VerticalAlignment = VerticalAlignment.Center,
            Width             = 64,
        };
        DockPanel.SetDock(timeText, Dock.Left);

        // Rechts: status-pill (past/vol) of de blauwe actie-pil.
        UIElement rightEl;
        // Past is tested before full, so a past slot that is also full shows "Voorbij".
        if (past)
        {
            rightEl = BuildPill(T("lblkioskTimeslotPast", "Voorbij"),
                                bg: Color.FromRgb(0xF3, 0xF4, 0xF6), fg: Color.FromRgb(0x6B, 0x72, 0x80));
        }
        else if (full)
        {
            rightEl = BuildPill(T("lblFull", "Vol"),
                                bg: Color.FromRgb(0xFE, 0xE2, 0xE2), fg: Color.FromRgb(0xB9, 0x1C, 0x1C));
        }
        else
        {
            // Only slots that are neither past nor full get the select button.
            rightEl = BuildSelectButton(ci);
        }
        DockPanel.SetDock(rightEl, Dock.Right);

        // Omschrijving + optionele "x vrij"-pil in het midden.
        var mid = new StackPanel
        {
            Orientation         = Orientation.Horizontal,
            VerticalAlignment   = VerticalAlignment.Center,
            Margin              = new Thickness(14, 0, 14, 0),
        };
        if (!string.IsNullOrWhiteSpace(ci.Description))
        {
            mid.Children.Add(new TextBlock
            {
                Text         = ci.Description,
                FontSize     = 13,
                FontWeight   = FontWeights.Bold,
                Foreground   = new SolidColorBrush(past ? Color.FromRgb(0x9C, 0xA3, 0xAF)
                                                        : Color.FromRgb(0x37, 0x41, 0x51)),
                VerticalAlignment = VerticalAlignment.Center,
                TextTrimming = TextTrimming.CharacterEllipsis,
            });
        }
        // The free-places pill appears only on upcoming slots with one or two places left.
        if (!past && pair)
        {
            // Aantal vrije plaatsen, bv. "2 vrij".
            var freeLabel = $"{capLeft} {T("msgFree", "vrij")}";
            var freePill = BuildPill(freeLabel,
                                     bg: Color.FromRgb(0xFE, 0xF3, 0xC7), fg: Color.FromRgb(0xB4, 0x53, 0x09));
            freePill.Margin = new Thickness(8, 0, 0, 0);
            mid.Children.Add(freePill);
        }

        // Docking order matters: time on the left, status on the right, and mid is added last so
        // it fills the space between them.
        var row = new DockPanel { LastChildFill = true };
        row.Children.Add(timeText);
        row.Children.Add(rightEl);
        row.Children.Add(mid);

        // Past cards get a lighter border and reduced opacity so upcoming slots stand out.
        return new Border
        {
            Background      = Brushes.White,
            BorderBrush     = new SolidColorBrush(past ? Color.FromRgb(0xF3, 0xF4, 0xF6)
                                                        : Color.FromRgb(0xE5, 0xE7, 0xEB)),
            BorderThickness = new Thickness(2),
            CornerRadius    = new CornerRadius(14),
            Padding         = new Thickness(16, 12, 12, 12),
            Margin          = new Thickness(0, 0, 0, 8),
            Opacity         = past ? 0.55 : 1.0,
            Child           = row,
        };
    }

    private static UIElement? TryBuildHeaderImage(BaseImageEntity? entity)
    {
        // No image or HasImage false means no logo; the header then shows text only.
        if (entity == null || !entity.HasImage)
            return null;

        try
        {
            var raw = entity.ImageRaw;
            // Empty image data is treated the same as no image.
            if (raw == null || raw.Length == 0)
                return null;

            var bitmap = new BitmapImage();
            using (var stream = new MemoryStream(raw))
            {
                bitmap.BeginInit();
                // OnLoad decodes the whole image during EndInit, so the stream can be disposed
                // when the using block ends.
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.StreamSource = stream;
                bitmap.EndInit();
            }
            // Freezing makes the bitmap read-only, so it can be shared across threads and WPF need
            // not track it for changes.
            bitmap.Freeze();

            // The outer border draws the white rounded tile with a soft shadow; the inner border
            // draws the image as a rounded, cropped fill.
            return new Border
            {
                Width  = 56,
                Height = 56,
                CornerRadius = new CornerRadius(14),
                Background   = Brushes.White,
                Margin       = new Thickness(0, 0, 14, 0),
                VerticalAlignment = VerticalAlignment.Center,
                Effect = new DropShadowEffect
                {
                    Color     = Color.FromRgb(0, 0, 0),
                    BlurRadius = 6,
                    ShadowDepth = 1,
                    Opacity    = 0.10,
                },
                Child = new Border
                {
                    CornerRadius = new CornerRadius(12),
                    ClipToBounds = true,
                    Background   = new ImageBrush
                    {
                        ImageSource = bitmap,
                        Stretch     = Stretch.UniformToFill,
                    },
                },
            };
        }
        catch (Exception)
        {
            // Onleesbare afbeelding: gewoon de tekst zonder logo tonen.
            return null;
        }
    }

    // Status-pillen (vol / vrij / voorbij).
    private static Border BuildPill(string text, Color bg, Color fg)
        => new()
        {
            Background        = new SolidColorBrush(bg),
            CornerRadius      = new CornerRadius(14),
            Padding           = new Thickness(10, 4, 10, 4),
            VerticalAlignment = VerticalAlignment.Center,
            Child = new TextBlock
            {
                Text       = text,
                FontSize   = 11,
                FontWeight = FontWeights.ExtraBold,
                Foreground = new SolidColorBrush(fg),
            },
        };

    // Donkerblauwe "Selecteren ►"-pil rechts per vrij slot: pill-vorm
    // (CornerRadius 18, blauwe gloed), witte vette tekst + pijltje,
    // handcursor. Tag bevat het CalendarItem.
    private Border BuildSelectButton(CalendarItem ci)
    {
        // Tag carries the CalendarItem so a click handler can tell which slot was chosen.
        var btn = new Border
        {
            Background        = new SolidColorBrush(Color.FromRgb(0x25, 0x63, 0xEB)),
            CornerRadius      = new CornerRadius(18),
            Padding           = new Thickness(16, 9, 16, 9),
            Cursor            = System.Windows.Input.Cursors.Hand,
            VerticalAlignment = VerticalAlignment.Center,
            Tag               = ci,
        };
        // Shadow in the button's own colour gives it a glow rather than a grey shadow.
        btn.Effect = new DropShadowEffect
        {
            Color      = Color.FromRgb(0x25, 0x63, 0xEB),
            BlurRadius = 10,
            ShadowDepth = 2,
            Opacity    = 0.35,
        };

        var inner = new StackPanel { Orientation = Orientation.Horizontal };
        inner.Children.Add(new TextBlock
        {
            Text              = T("BTNSELECT", "Selecteren"),
            FontSize          = 13,
            FontWeight        = FontWeights.Black,
            Foreground        = Brushes.White,
            VerticalAlignment = VerticalAlignment.Center,
        });
        // Pijltje: kleine gestroke chevron-pijl (navigatie-richting).
        inner.Children.Add(new System.Windows.Shapes.Path
        {
            Width   = 13,
            Height  = 13,
            Stretch = System.Windows.Media.Stretch.Uniform,
            Stroke  = Brushes.White,
            StrokeThickness  = 2.5,
            StrokeStartLineCap = System.Windows.Media.PenLineCap.Round,
            StrokeLineJoin     = System.Windows.Media.PenLineJoin.Round,
            Fill    = Brushes.Transparent,
            Data    = System.Windows.Media.Geometry.Parse("M13.5,4.5 L21,12 M21,12 L13.5,19.5 M21,12 L3,12"),
            Margin  = new Thickness(8, 0, 0, 0),
        });
        btn.Child = inner;

        // Clicks go through MouseDown because a Border has no Click event.
        btn.MouseDown += SelectSlot_MouseDown;
        return btn;
    }

    // De klik wordt afgehandeld zonder verdere actie.
    private void SelectSlot_MouseDown(object sender, MouseButtonEventArgs e)
    {
        // Marking the event handled stops it from bubbling to the card and column.
        e.Handled = true;
    }

    private void Back_MouseDown(object sender, MouseButtonEventArgs e)
    {
        (Window.GetWindow(this) as MainWindow)?.NavigateBack();
        // Handled stops the same click from reaching parent elements after navigation.
        e.Handled = true;
    }

    private void Help_MouseDown(object sender, MouseButtonEventArgs e)
    {
        (Window.GetWindow(this) as MainWindow)?.Navigate(new HelpScreen());
        // As in Back_MouseDown, the event is marked handled after navigating.
        e.Handled = true;
    }
}
