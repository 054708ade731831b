/*
 * Maintains the pay methods in a master-detail window: a searchable list on the left and edit
 * cards on the right. Selecting a row runs ShowSelected, which copies the PayMethod into the
 * inputs while _loading is set. Each later input change runs DetailChanged, which writes every
 * input back into that same PayMethod, refreshes its list item and the head, and marks the window
 * dirty. Save checks that every description is filled, calls _pays.Update, then reloads the club
 * mapping and rebinds the list on the same id. Add, Remove and the picture actions also mark the
 * window dirty, and closing with unsaved edits first asks whether to save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using MahApps.Metro.IconPacks;

namespace TorveNo
{
    /// <summary>
    /// Config window for pay methods; it uses the base class's CommandBar, ContentScrolls,
    /// RecordState, SaveRequested and AddRequested members to plug into the shared window frame.
    /// </summary>
    internal sealed class PayMethodWindow : ConfigWindow
    {
        /// <summary>
        /// Supplies PayMethods, Clubs and PayClubs, and is passed on to the clubs dialog.
        /// </summary>
        private readonly ConnectedUser _user;
        /// <summary>
        /// The collection every edit writes into; Save calls Update on it and the Closed handler
        /// calls Refresh on it.
        /// </summary>
        private readonly PayMethods _pays;

        // ---- widgets ----
        private ListBox _list;
        /// <summary>
        /// Filter text for the list; Add and the Save validation clear it so the row they select
        /// cannot be hidden by the filter.
        /// </summary>
        private TextBox _search;
        /// <summary>
        /// Shows the title plus the total number of items, not the number left after filtering.
        /// </summary>
        private TextBlock _listHead;
        /// <summary>
        /// _save is enabled by MarkEdited and disabled after a successful Save; the SaveRequested
        /// hook only saves while it is enabled.
        /// </summary>
        private Button _save, _remove;

        /// <summary>
        /// The scroll viewer holding all cards; ShowSelected collapses it and shows _empty instead
        /// when no row is selected.
        /// </summary>
        private FrameworkElement _detail;
        /// <summary>
        /// Placeholder text shown in place of the detail cards when no row is selected.
        /// </summary>
        private TextBlock _empty;

        /// <summary>
        /// Its child is rebuilt on every ShowHead call, holding either the glyph or the picture.
        /// </summary>
        private Border _headIcon;
        private TextBlock _headName, _headNr;
        /// <summary>
        /// Shown only when the pay method has at least one club and more than one club name is
        /// known.
        /// </summary>
        private Border _clubsChip;
        private TextBlock _clubsChipText;

        /// <summary>
        /// _sequence accepts digits only, through the typing and paste handlers in
        /// BuildGeneralCard.
        /// </summary>
        private TextBox _description, _sequence;
        /// <summary>
        /// One switch per boolean of PayMethod; ShowSelected and DetailChanged map them in both
        /// directions, so a new switch needs a line in each of those methods.
        /// </summary>
        private CheckBox _memberAdmin, _bar, _terminal, _drawer, _ticket, _popup, _checkBalance, _coupon, _received, _revenue, _immediate;

        /// <summary>
        /// Clicking the tile adjusts the picture when one is present and opens the file picker
        /// otherwise.
        /// </summary>
        private Border _previewTile;
        private Image _previewImage;
        private PackIconLucide _previewGlyph;
        private TextBlock _previewText;
        /// <summary>
        /// Enabled only when the current item has a picture; the tile click reads
        /// _pictureRemove.IsEnabled as "has a picture".
        /// </summary>
        private Button _pictureRemove, _pictureAdjust;

        /// <summary>
        /// Collapsed by ShowClubs unless more than one club name is known.
        /// </summary>
        private SettingsCard _clubsCard;
        private TextBlock _clubsText, _clubsSaveFirst;
        private Button _clubsButton;

        // owner_id → clubnaam.
        private Dictionary<int, string> _clubNames = new Dictionary<int, string>();
        /// <summary>
        /// pay_id → owner_ids marked for that pay method; a missing key means no club is marked,
        /// which ShowClubs displays as all clubs.
        /// </summary>
        private Dictionary<int, List<int>> _payClubs = new Dictionary<int, List<int>>();

        /// <summary>
        /// Wrappers built by Bind around _pays.Items; this list is the ListBox source, and the
        /// filter works on its default view.
        /// </summary>
        private List<PayMethodListItem> _items = new List<PayMethodListItem>();
        /// <summary>
        /// True while ShowSelected fills the inputs, so the change events they raise neither write
        /// back nor mark the window dirty.
        /// </summary>
        private bool _loading;
        /// <summary>
        /// Set by MarkEdited and cleared by a successful Save; Window_Closing asks its question
        /// only while this is true.
        /// </summary>
        private bool _edited;
        /// <summary>
        /// Set just before the second Close after a save from the closing prompt, so Window_Closing
        /// lets that close pass without asking again.
        /// </summary>
        private bool _saving;
        // Opgeslagen.
        public bool Saved { get; private set; }

        /// <summary>
        /// The order matters: BuildUi creates every widget, LoadClubs fills the club maps, and only
        /// then can Bind select a row, because ShowSelected touches the widgets and _clubNames.
        /// </summary>
        public PayMethodWindow(Window aOwner, ConnectedUser aUser)
        {
            _user = aUser;
            _pays = aUser.PayMethods;
            Owner = aOwner;
            // Without an owner the window is centred on the screen instead.
            if (aOwner == null)
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            try
            {
                // If the icon cannot be loaded, the exception is swallowed and the window opens
                // without an icon.
                Icon = AppIcons.Source("Settings/credit_cards_32.png");
            }
            catch
            {
                // Geen icoon bij het venster is geen reden om niet te openen.
            }

            // Titel uit de code (ScreenTitle: ActTitle of Description).
            Title = T.Or("LBLMAINTAINPAYMETHODS", "Betaalwijzen");
            // The default title is kept unless ScreenTitle returns a non-blank text; an exception
            // from it also keeps the default.
            try
            {
                string screenTitle = _pays.ScreenTitle();
                if (!string.IsNullOrWhiteSpace(screenTitle))
                {
                    Title = screenTitle;
                }
            }
            catch
            {
                // Geen titel uit de code is geen reden om niet te openen.
            }

            // Builds the command bar and the content before any data is shown.
            BuildUi();
            LoadClubs();
            // Selects the item whose Id is 0, or the first item when no item has that Id.
            Bind(0);

            // Opslaan / toevoegen via de hoofdknoppen.
            SaveRequested += () => { if (_save.IsEnabled) Save(); };
            // The save hook above only saves while _save is enabled, so the main save button does
            // nothing when no change was made; Add is hooked with no such check.
            AddRequested += Add;

            // This handler may cancel the close to ask about unsaved edits.
            Closing += Window_Closing;
            // Refreshes _pays once the window is gone, whether or not anything was saved; an
            // exception is only logged.
            Closed += (s, e) =>
            {
                try { _pays.Refresh(); }
                catch (Exception ex) { DebugLog.Warn("betaalwijzen: verversen: " + ex.Message, "Pos"); }
            };
            // Escape calls Close, which still raises Closing, so the unsaved-edit prompt appears
            // as well.
            PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.Escape)
                {
                    e.Handled = true;
                    Close();
                }
            };
        }

        /// <summary>
        /// Colours the template part named "body" with the CardGridHeader resource, if the template
        /// has such a part.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (GetTemplateChild("body") is Border body)
            {
                body.SetResourceReference(Border.BackgroundProperty, "CardGridHeader");
            }
        }

        // ---- opbouw ------------------------------------------------------------------

        private void BuildUi()
        {
            Width = 1240;
            Height = 860;
            MinWidth = 940;
            MinHeight = 560;
            // Switched off because the detail has its own ScrollViewer and the list scrolls
            // itself.
            ContentScrolls = false;
            CommandBar = BuildCommandBar();
            Content = Build();
        }

        /// <summary>
        /// Bar order: save, separator, add, remove; _save and _remove are kept in fields so their
        /// enabled state can follow the data.
        /// </summary>
        private UIElement BuildCommandBar()
        {
            StackPanel bar = new StackPanel { Orientation = Orientation.Horizontal };

            _save = ConfigCode.Primary("btnSave", "Opslaan");
            _save.Click += (s, e) => Save();
            bar.Children.Add(_save);
            bar.Children.Add(ConfigCode.Sep());

            // Nieuwe rij.
            Button addBtn = ConfigCode.Add();
            addBtn.Click += (s, e) => Add();
            bar.Children.Add(addBtn);

            // Rij verwijderen.
            _remove = ConfigCode.Delete();
            _remove.Click += (s, e) => Remove();
            bar.Children.Add(_remove);

            return bar;
        }

        /// <summary>
        /// A subtitle docked on top, then a grid with a 270-wide list column, a 16-wide gap and a
        /// detail column that takes the rest.
        /// </summary>
        private UIElement Build()
        {
            DockPanel root = new DockPanel();

            // The subtitle text comes from a lambda, and the null-conditional keeps it from
            // throwing while _pays is null.
            TextBlock sub = PosConfigUi.Subtitle(() => _pays?.ScreenSubtitle());
            sub.Margin = new Thickness(2, 0, 2, 10);
            DockPanel.SetDock(sub, Dock.Top);
            root.Children.Add(sub);

            Grid main = new Grid();
            main.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(270) });
            main.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(16) });
            main.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            // BuildMaster goes into column 0 by default; the detail is placed explicitly in column
            // 2 after the gap.
            main.Children.Add(BuildMaster());
            UIElement detail = BuildDetail();
            Grid.SetColumn(detail, 2);
            main.Children.Add(detail);

            root.Children.Add(main);
            return root;
        }

        // ---- Lijst (links) -----------------------------------------------------------

        private UIElement BuildMaster()
        {
            // Rounded panel holding the search pill, the count header and the list, stacked in a
            // DockPanel with the list filling the rest.
            Border panel = new Border
            {
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(10),
            };
            panel.SetResourceReference(Border.BackgroundProperty, "CardGridRow");
            panel.SetResourceReference(Border.BorderBrushProperty, "CardGridBorder");
            RoundedClip.SetRadius(panel, 10);

            DockPanel dock = new DockPanel();

            _search = new TextBox();
            Border pill = PosStockUi.SearchPill(_search);
            pill.HorizontalAlignment = HorizontalAlignment.Stretch;
            pill.Margin = new Thickness(12, 12, 12, 4);
            // Every change of the search text re-applies the filter to the list view.
            _search.TextChanged += (s, e) => ApplyFilter();
            DockPanel.SetDock(pill, Dock.Top);
            dock.Children.Add(pill);

            _listHead = new TextBlock
            {
                FontSize = 11,
                FontWeight = FontWeights.Bold,
                Margin = new Thickness(14, 10, 14, 6),
            };
            _listHead.SetResourceReference(TextBlock.ForegroundProperty, "CardGridHeaderText");
            DockPanel.SetDock(_listHead, Dock.Top);
            dock.Children.Add(_listHead);

            _list = new ListBox
            {
                BorderThickness = new Thickness(0),
                Background = Brushes.Transparent,
                ItemContainerStyle = ItemStyle(),
                ItemTemplate = ItemTemplate(),
            };
            // With horizontal scrolling off, long names and summaries are cut with the template's
            // ellipsis instead of widening the row.
            ScrollViewer.SetHorizontalScrollBarVisibility(_list, ScrollBarVisibility.Disabled);
            // A selection change is the only route, besides Bind, that fills the detail.
            _list.SelectionChanged += List_SelectionChanged;
            dock.Children.Add(_list);

            panel.Child = dock;
            return panel;
        }

        // Witte rijen, primaire bar + lichte kaart op de gekozen rij.
        private static Style ItemStyle()
        {
            // Row style: a bottom line, a hover background, and on selection a coloured
            // background, a 3-wide primary bar on the left and semibold text.
            const string xaml =
                "<Style TargetType='ListBoxItem' xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml'>"
                + "<Setter Property='FocusVisualStyle' Value='{x:Null}' />"
                + "<Setter Property='Cursor' Value='Hand' />"
                + "<Setter Property='Template'>"
                + "<Setter.Value>"
                + "<ControlTemplate TargetType='ListBoxItem'>"
                + "<Border x:Name='b' Background='Transparent' BorderBrush='{DynamicResource CardGridRowLine}' BorderThickness='0,0,0,1'>"
                + "<DockPanel><Border x:Name='bar' DockPanel.Dock='Left' Width='3' Background='Transparent' />"
                + "<ContentPresenter Margin='11,8,12,8' /></DockPanel>"
                + "</Border>"
                + "<ControlTemplate.Triggers>"
                + "<Trigger Property='IsMouseOver' Value='True'><Setter TargetName='b' Property='Background' Value='{DynamicResource CardGridHeader}' /></Trigger>"
                + "<Trigger Property='IsSelected' Value='True'>"
                + "<Setter TargetName='b' Property='Background' Value='{DynamicResource CardGridSelect}' />"
                + "<Setter TargetName='bar' Property='Background' Value='{DynamicResource CardPrimary}' />"
                + "<Setter Property='FontWeight' Value='SemiBold' />"
                + "</Trigger>"
                + "</ControlTemplate.Triggers>"
                + "</ControlTemplate>"
                + "</Setter.Value>"
                + "</Setter>"
                + "</Style>";
            // Parsed at run time; every call builds a new Style object.
            return (Style)System.Windows.Markup.XamlReader.Parse(xaml);
        }

        /// <summary>
        /// Binds Glyph, Picture, Name, Summary and HasPicture of PayMethodListItem; the glyph and
        /// the image share one Grid cell, and the glyph is collapsed when HasPicture is true.
        /// </summary>
        private static DataTemplate ItemTemplate()
        {
            const string xaml =
                "<DockPanel xmlns:ip='http://metro.mahapps.com/winfx/xaml/iconpacks'>"
                + "<Border DockPanel.Dock='Left' Width='34' Height='34' CornerRadius='8' Margin='0,0,10,0' Background='{DynamicResource ChipBlueBg}' VerticalAlignment='Center'>"
                + "<Grid><ip:PackIconLucide x:Name='g' Kind='{Binding Glyph}' Width='16' Height='16' HorizontalAlignment='Center' VerticalAlignment='Center' Foreground='{DynamicResource ChipBlueText}' /><Image Source='{Binding Picture}' Stretch='Uniform' Margin='3' /></Grid>"
                + "</Border>"
                + "<StackPanel VerticalAlignment='Center'>"
                + "<TextBlock Text='{Binding Name}' FontSize='13' Foreground='{DynamicResource CardGridText}' TextTrimming='CharacterEllipsis' />"
                + "<TextBlock Text='{Binding Summary}' FontSize='11.5' FontWeight='Normal' Foreground='{DynamicResource CardGridMuted}' TextTrimming='CharacterEllipsis' />"
                + "</StackPanel>"
                + "</DockPanel>"
                + "<DataTemplate.Triggers>"
                + "<DataTrigger Binding='{Binding HasPicture}' Value='True'>"
                + "<Setter TargetName='g' Property='Visibility' Value='Collapsed' />"
                + "</DataTrigger>"
                + "</DataTemplate.Triggers>";
            // The fragment is handed to PosStockUi.CellTemplate as it stands, without a
            // DataTemplate wrapper.
            return PosStockUi.CellTemplate(xaml);
        }

        // ---- Detail (rechts) ---------------------------------------------------------

        private UIElement BuildDetail()
        {
            // _empty and the scroll viewer sit in the same Grid cell, and ShowSelected makes
            // exactly one of them visible.
            Grid holder = new Grid();

            _empty = new TextBlock
            {
                Text = T.Or("msgSelectRow", "Selecteer eerst een rij."),
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                FontSize = 13,
            };
            _empty.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
            holder.Children.Add(_empty);

            ScrollViewer scroll = new ScrollViewer
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
                Focusable = false,
            };
            // The head comes first, then a two-column area: the flexible left column holds the
            // setting cards and the fixed 230-wide right column holds the button and club cards.
            StackPanel body = new StackPanel { Margin = new Thickness(0, 0, 4, 8) };
            body.Children.Add(BuildHead());

            Grid content = new Grid();
            content.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            content.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(12) });
            content.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(230) });

            StackPanel left = new StackPanel();
            left.Children.Add(BuildGeneralCard());
            left.Children.Add(BuildUsedInCard());
            left.Children.Add(BuildPosCard());
            left.Children.Add(BuildAccountingCard());
            content.Children.Add(left);

            StackPanel right = new StackPanel();
            right.Children.Add(BuildButtonCard());
            right.Children.Add(BuildClubsCard());
            Grid.SetColumn(right, 2);
            content.Children.Add(right);

            body.Children.Add(content);
            scroll.Content = body;
            _detail = scroll;
            holder.Children.Add(scroll);
            return holder;
        }

        // Koptekst: pictogram (of afbeelding), naam, "Nr. n" en rechtsboven het aantal clubs.
        private UIElement BuildHead()
        {
            // LastChildFill is false so the club chip, docked right, stays in the right corner and
            // the name is not stretched.
            DockPanel head = new DockPanel { Margin = new Thickness(0, 0, 0, 12), LastChildFill = false };
            _headIcon = new Border { Width = 36, Height = 36, CornerRadius = new CornerRadius(8), Margin = new Thickness(0, 0, 12, 0) };
            _headIcon.SetResourceReference(Border.BackgroundProperty, "ChipBlueBg");
            head.Children.Add(_headIcon);
            _headName = new TextBlock { FontSize = 17, FontWeight = FontWeights.SemiBold, VerticalAlignment = VerticalAlignment.Center };
            _headName.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
            head.Children.Add(_headName);
            _headNr = new TextBlock { FontSize = 12, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(10, 3, 0, 0) };
            _headNr.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
            head.Children.Add(_headNr);
            // "2 clubs" staat rechts boven.
            _clubsChipText = new TextBlock();
            // The chip text is filled by ShowClubs, for example "2 clubs".
            _clubsChip = new Border { Child = _clubsChipText, VerticalAlignment = VerticalAlignment.Center };
            _clubsChip.SetResourceReference(StyleProperty, "ChipBlue");
            DockPanel.SetDock(_clubsChip, Dock.Right);
            head.Children.Add(_clubsChip);
            return head;
        }

        /// <summary>
        /// Wraps content in a SettingsCard with a 12 bottom margin so the cards are spaced evenly.
        /// </summary>
        private static SettingsCard Card(string aTitle, object aContent, string aNote = null)
        {
            return new SettingsCard { Title = aTitle, Note = aNote, Content = aContent, Margin = new Thickness(0, 0, 0, 12) };
        }

        /// <summary>
        /// Two rows with a 10-high gap row between them: description in row 0 and sequence in row
        /// 2; labels go in the 140-wide column.
        /// </summary>
        private UIElement BuildGeneralCard()
        {
            Grid general = new Grid { Margin = new Thickness(16, 12, 16, 14) };
            general.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(140) });
            general.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            general.RowDefinitions.Add(new RowDefinition());
            general.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10) });
            general.RowDefinitions.Add(new RowDefinition());

            // Omschrijving (verplicht) en Volgorde op twee regels.
            TextBlock descLbl = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
            descLbl.SetResourceReference(StyleProperty, "ConfigLabelMain");
            descLbl.HorizontalAlignment = HorizontalAlignment.Left;
            descLbl.Inlines.Add(new Run(T.Or("lblDescription", "Omschrijving")));
            // Marks the description as required; Save rejects any pay method whose description is
            // null or empty.
            Run req = new Run(" *");
            req.SetResourceReference(StyleProperty, "ConfigRequired");
            descLbl.Inlines.Add(req);
            general.Children.Add(descLbl);

            // Input is capped at 50 characters.
            _description = new TextBox { MaxLength = 50 };
            _description.SetResourceReference(StyleProperty, "ConfigText");
            // Each keystroke writes the whole detail back through DetailChanged.
            _description.TextChanged += (s, e) => DetailChanged();
            Grid.SetColumn(_description, 1);
            general.Children.Add(_description);

            TextBlock seqLbl = new TextBlock { Text = T.Or("LBLORDER", "Volgorde") };
            seqLbl.SetResourceReference(StyleProperty, "ConfigLabel");
            seqLbl.HorizontalAlignment = HorizontalAlignment.Left;
            Grid.SetRow(seqLbl, 2);
            general.Children.Add(seqLbl);

            // At most 9 digits, so the largest value, 999999999, stays below int.MaxValue
            // (2147483647) and every digit-only text parses in DetailChanged.
            _sequence = new TextBox { MaxLength = 9, Width = 90, HorizontalAlignment = HorizontalAlignment.Left };
            _sequence.SetResourceReference(StyleProperty, "ConfigNumber");
            // Blocks typed text that is not all digits; "-" or "1a" is rejected, "42" is accepted.
            _sequence.PreviewTextInput += (s, e) => e.Handled = !e.Text.All(char.IsDigit);
            // Cancels a paste unless the clipboard holds a string of digits only; non-text data is
            // cancelled too, while an empty string passes because All is true on an empty
            // sequence.
            DataObject.AddPastingHandler(_sequence, (s, e) =>
            {
                string pasted = e.DataObject.GetData(typeof(string)) as string;
                if (pasted == null || !pasted.All(char.IsDigit))
                {
                    e.CancelCommand();
                }
            });
            // The sequence, like the description, writes back on every change.
            _sequence.TextChanged += (s, e) => DetailChanged();
            Grid.SetRow(_sequence, 2);
            Grid.SetColumn(_sequence, 1);
            general.Children.Add(_sequence);

            return Card(T.Or("lblGeneral", "Algemeen"), general);
        }

        /// <summary>
        /// Builds a switch with a title and an optional muted help line; both Checked and Unchecked
        /// go to DetailChanged, so a toggle in either direction is written back.
        /// </summary>
        private CheckBox Switch(string aTitle, string aHelp = null)
        {
            StackPanel content = new StackPanel();
            TextBlock title = new TextBlock { Text = aTitle, FontSize = 13, TextWrapping = TextWrapping.Wrap };
            title.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
            content.Children.Add(title);
            if (!string.IsNullOrEmpty(aHelp))
            {
                TextBlock help = new TextBlock { Text = aHelp, FontSize = 12, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 1, 0, 0) };
                help.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
                content.Children.Add(help);
            }
            CheckBox box = new CheckBox
            {
                Content = content,
                Margin = new Thickness(0, 0, 16, 12),
                VerticalAlignment = VerticalAlignment.Top,
            };
            box.SetResourceReference(StyleProperty, "ConfigSwitch");
            box.Checked += (s, e) => DetailChanged();
            box.Unchecked += (s, e) => DetailChanged();
            return box;
        }

        /// <summary>
        /// Lays the switches out in two columns; for example, the seven POS switches fill four rows
        /// with the last cell empty.
        /// </summary>
        private static UIElement Switches(params CheckBox[] aSwitches)
        {
            UniformGrid grid = new UniformGrid { Columns = 2, Margin = new Thickness(16, 14, 8, 2) };
            foreach (CheckBox box in aSwitches)
            {
                grid.Children.Add(box);
            }
            return grid;
        }

        /// <summary>
        /// Where the pay method can be used: member administration and the bar module.
        /// </summary>
        private UIElement BuildUsedInCard()
        {
            _memberAdmin = Switch(T.Or("lblMemberadmin", "Ledenadministratie"));
            _bar = Switch(T.Or("lblBarmodule", "Barmodule"));
            return Card(T.Or("lblPayUsedIn", "Gebruiken in"), Switches(_memberAdmin, _bar));
        }

        /// <summary>
        /// Behaviour at the till; the help lines explain terminal, pop-up and the received amount.
        /// </summary>
        private UIElement BuildPosCard()
        {
            _terminal = Switch(T.Or("lblTerminal", "Terminal"), T.Or("lblPayTerminalHelp", "Bedrag naar de betaalterminal"));
            _drawer = Switch(T.Or("lblPayOpenDrawer", "Lade openen"));
            _ticket = Switch(T.Or("lblautomaticprint", "Ticket afdrukken"));
            _popup = Switch(T.Or("lblpopup", "Pop-up"), T.Or("lblPayPopupHelp", "Vraagt een opmerking bij het afrekenen"));
            _checkBalance = Switch(T.Or("lblPayCheckBalance", "Saldo controleren"));
            _coupon = Switch(T.Or("lblcoupon", "Bon"));
            _received = Switch(T.Or("lblreceived", "Ontvangen"), T.Or("lblPayReceivedHelp", "Vraagt het ontvangen bedrag (wisselgeld)"));
            return Card(T.Or("lblPayAtThePos", "Aan de kassa"), Switches(_terminal, _drawer, _ticket, _popup, _checkBalance, _coupon, _received));
        }

        /// <summary>
        /// Revenue counting and immediate (automatic) payment.
        /// </summary>
        private UIElement BuildAccountingCard()
        {
            _revenue = Switch(T.Or("lblrevenue", "Omzet"), T.Or("lblcountsinrevenue", "Telt mee in omzet"));
            _immediate = Switch(T.Or("lblAutopayment", "Automatische betaling"), T.Or("lblPayImmediateHelp", "Abonnement staat meteen volledig betaald"));
            return Card(T.Or("lblPayAccounting", "Boekhouding"), Switches(_revenue, _immediate));
        }

        /// <summary>
        /// Preview tile plus choose, adjust and remove buttons; ShowHead keeps the tile and the
        /// button states in step with the selected item.
        /// </summary>
        private UIElement BuildButtonCard()
        {
            StackPanel panel = new StackPanel { Margin = new Thickness(16, 14, 16, 14) };

            _previewTile = new Border
            {
                Height = 92,
                CornerRadius = new CornerRadius(10),
                BorderThickness = new Thickness(1),
                Padding = new Thickness(8),
            };
            _previewTile.SetResourceReference(Border.BackgroundProperty, "CardGridRow");
            _previewTile.SetResourceReference(Border.BorderBrushProperty, "CardToolBorder");
            StackPanel tile = new StackPanel { VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center };
            Grid icon = new Grid { Height = 34, Margin = new Thickness(0, 0, 0, 6) };
            _previewGlyph = new PackIconLucide { Width = 24, Height = 24, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
            _previewGlyph.SetResourceReference(Control.ForegroundProperty, "CardGridMuted");
            icon.Children.Add(_previewGlyph);
            _previewImage = new Image { Stretch = Stretch.Uniform, MaxHeight = 34, MaxWidth = 60 };
            icon.Children.Add(_previewImage);
            tile.Children.Add(icon);
            _previewText = new TextBlock { FontSize = 13, FontWeight = FontWeights.SemiBold, TextAlignment = TextAlignment.Center, TextTrimming = TextTrimming.CharacterEllipsis };
            _previewText.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
            tile.Children.Add(_previewText);
            _previewTile.Child = tile;
            _previewTile.Cursor = Cursors.Hand;
            // A picture is present exactly when _pictureRemove is enabled, so the click adjusts
            // the existing picture or else opens the file picker.
            _previewTile.MouseLeftButtonUp += (s, e) =>
            {
                if (_pictureRemove.IsEnabled)
                {
                    AdjustPicture();
                }
                else
                {
                    PickPicture();
                }
            };
            panel.Children.Add(_previewTile);

            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 10, 0, 0) };
            // Choose always opens the file picker, also when a picture is already present, and the
            // new picture replaces the old one.
            Button chooseBtn = ConfigCode.TextButton(T.Or("lblChoose", "Kiezen"));
            chooseBtn.Margin = new Thickness(0, 0, 6, 0);
            chooseBtn.Click += (s, e) => PickPicture();
            buttons.Children.Add(chooseBtn);
            _pictureAdjust = ConfigCode.IconButton(PackIconLucideKind.Crop, T.Or("lblAdjustImage", "Afbeelding aanpassen"));
            _pictureAdjust.Margin = new Thickness(0, 0, 6, 0);
            _pictureAdjust.Click += (s, e) => AdjustPicture();
            buttons.Children.Add(_pictureAdjust);
            _pictureRemove = ConfigCode.IconButton(PackIconLucideKind.Trash2, T.Or("BTNREMOVEPICTURE", "Afbeelding verwijderen"));
            _pictureRemove.Click += (s, e) => RemovePicture();
            buttons.Children.Add(_pictureRemove);
            panel.Children.Add(buttons);

            return Card(T.Or("lblPayPosButton", "Knop aan de kassa"), panel);
        }

        /// <summary>
        /// Shows the chosen clubs, a button that opens the clubs dialog, and a hint shown when the
        /// row is not saved yet.
        /// </summary>
        private UIElement BuildClubsCard()
        {
            StackPanel panel = new StackPanel { Margin = new Thickness(16, 12, 16, 14) };
            _clubsText = new TextBlock { FontSize = 12.5, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 10) };
            _clubsText.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
            panel.Children.Add(_clubsText);
            _clubsButton = ConfigCode.TextButton(T.Or("btnChooseClubs", "Clubs kiezen") + " ›");
            _clubsButton.HorizontalAlignment = HorizontalAlignment.Left;
            _clubsButton.Click += (s, e) => Clubs();
            panel.Children.Add(_clubsButton);
            // Collapsed here; ShowClubs shows it for rows that are not saved yet.
            _clubsSaveFirst = new TextBlock
            {
                Text = T.Or("msgSaveFirst", "Sla eerst op."),
                FontSize = 12,
                Margin = new Thickness(0, 6, 0, 0),
                Visibility = Visibility.Collapsed,
            };
            _clubsSaveFirst.SetResourceReference(TextBlock.ForegroundProperty, "ChipOrangeText");
            panel.Children.Add(_clubsSaveFirst);

            _clubsCard = Card(T.Or("lblClubs", "Clubs"), panel);
            return _clubsCard;
        }

        // ---- Data --------------------------------------------------------------------

        // De clubmapping (PAYOWNER): naam per owner_id + welke owners per betaalwijze.
        private void LoadClubs()
        {
            // Fresh dictionaries on every call, so an owner or mapping removed since the last load
            // does not linger.
            _clubNames = new Dictionary<int, string>();
            _payClubs = new Dictionary<int, List<int>>();
            try
            {
                // Skips deleted rows and rows without an owner; when two rows share an owner, the
                // later name wins.
                foreach (DataRow row in _user.Clubs.GetData().Rows)
                {
                    if (row.RowState == DataRowState.Deleted || row["owner"] == DBNull.Value)
                    {
                        continue;
                    }
                    // The key is the owner number, converted with Convert.ToInt32.
                    _clubNames[Convert.ToInt32(row["owner"])] = Convert.ToString(row["name"]);
                }
            }
            catch (Exception ex)
            {
                DebugLog.Warn("betaalwijzen: clubs: " + ex.Message, "Pos");
            }
            // A separate try, so a failure reading the club names still lets the per-pay-method
            // mapping load, and the other way round.
            try
            {
                // Groups the non-deleted mapping rows by pay_id; each row adds its owner_id, so a
                // repeated row would be counted twice.
                foreach (STPAYOWNERRow row in _user.PayClubs)
                {
                    if (row.RowState == DataRowState.Deleted)
                    {
                        continue;
                    }
                    // Creates the owner list on the first row seen for a pay method.
                    if (!_payClubs.TryGetValue(row.pay_id, out List<int> owners))
                    {
                        _payClubs[row.pay_id] = owners = new List<int>();
                    }
                    owners.Add(row.owner_id);
                }
            }
            catch (Exception ex)
            {
                DebugLog.Warn("betaalwijzen: clubs per betaalwijze: " + ex.Message, "Pos");
            }
        }

        /// <summary>
        /// Rebuilds the wrappers from _pays.Items and selects by id; for example, Bind(7) reselects
        /// pay method 7 if it still exists, and otherwise the first item.
        /// </summary>
        private void Bind(int aSelectId)
        {
            // New wrapper objects each time, so list rows always reflect the records as they are
            // now.
            _items = _pays.Items.Select(p => new PayMethodListItem(p)).ToList();
            _list.ItemsSource = _items;
            ApplyFilter();
            // Falls back to the first item, or null when the list is empty.
            PayMethodListItem first = _items.FirstOrDefault(i => i.Pay.Id == aSelectId) ?? _items.FirstOrDefault();
            _list.SelectedItem = first;
            if (first != null)
            {
                _list.ScrollIntoView(first);
            }
            // Called directly so the detail is refreshed even when setting SelectedItem raises no
            // SelectionChanged, for example when an empty list leaves the selection null.
            ShowSelected();
        }

        // De lijst zelf filteren op de zoektekst.
        private void ApplyFilter()
        {
            // The search text is trimmed, so "  kaart " searches for "kaart"; a null text box
            // counts as empty.
            string find = (_search?.Text ?? string.Empty).Trim();
            // The filter goes on the default view of the item list; a null filter shows every row.
            ICollectionView view = CollectionViewSource.GetDefaultView(_list.ItemsSource);
            if (view != null)
            {
                view.Filter = find.Length == 0 ? (Predicate<object>)null : o =>
                {
                    PayMethodListItem item = o as PayMethodListItem;
                    // Case-insensitive substring match on Name using the current culture; an item
                    // whose Name is null only matches an empty search.
                    return item != null && (item.Name ?? string.Empty).IndexOf(find, StringComparison.CurrentCultureIgnoreCase) >= 0;
                };
            }
            // The count is _items.Count, the total and not the filtered number, shown in upper
            // case.
            _listHead.Text = (T.Or("LBLMAINTAINPAYMETHODS", "Betaalwijzen") + " (" + _items.Count + ")").ToUpper();
        }

        // De betaalwijze van de gekozen rij.
        private PayMethod Current => (_list.SelectedItem as PayMethodListItem)?.Pay;

        // Korte omschrijving voor in de lijst: de gekozen onderdelen.
        internal static string SummaryOf(PayMethod aPay)
        {
            // Joins the labels of the set flags with " · "; for example, bar, terminal and drawer
            // give "Bar · terminal · lade", and no flags give an empty string. PrintTicket,
            // ShowNote, AskReceived and IsRevenue are not part of it.
            List<string> parts = new List<string>();
            if (aPay.ShowMemberSub)
            {
                parts.Add(T.Or("lblMembers", "Leden"));
            }
            if (aPay.UsedInBar)
            {
                parts.Add(T.Or("lblPaySumBar", "Bar"));
            }
            if (aPay.SendTerminal)
            {
                parts.Add(T.Or("lblPaySumTerminal", "terminal"));
            }
            if (aPay.OpenDrawer)
            {
                parts.Add(T.Or("lblPaySumDrawer", "lade"));
            }
            if (aPay.CheckRemainder)
            {
                parts.Add(T.Or("lblPaySumBalance", "saldo"));
            }
            if (aPay.IsCoupon)
            {
                parts.Add(T.Or("lblPaySumCoupon", "bon"));
            }
            if (aPay.Immediate)
            {
                parts.Add(T.Or("lblPaySumAutomatic", "automatisch"));
            }
            return string.Join(" · ", parts);
        }

        // Pictogram in de lijst: het soort betaling.
        internal static PackIconLucideKind GlyphOf(PayMethod aPay)
        {
            // The first matching flag wins in this order; for example, a coupon that also uses the
            // terminal gets the gift glyph. With no flag set, the credit-card glyph is used.
            if (aPay.IsCoupon)
            {
                return PackIconLucideKind.Gift;
            }
            if (aPay.CheckRemainder)
            {
                return PackIconLucideKind.Wallet;
            }
            if (aPay.SendTerminal)
            {
                return PackIconLucideKind.CreditCard;
            }
            if (aPay.OpenDrawer)
            {
                return PackIconLucideKind.Banknote;
            }
            if (aPay.Immediate)
            {
                return PackIconLucideKind.Infinity;
            }
            return PackIconLucideKind.CreditCard;
        }

        private void List_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Any change of selection, including a change to none, refreshes the detail.
            ShowSelected();
        }

        private void ShowSelected()
        {
            PayMethod pay = Current;
            // Remove is enabled only while a row is selected.
            _remove.IsEnabled = pay != null;
            _detail.Visibility = pay == null ? Visibility.Collapsed : Visibility.Visible;
            _empty.Visibility = pay == null ? Visibility.Visible : Visibility.Collapsed;
            if (pay == null)
            {
                return;
            }
            // Without this flag, setting _description.Text would fire DetailChanged and copy the
            // other inputs, still showing the previous row, into the new record.
            _loading = true;
            try
            {
                _description.Text = pay.Description;
                // A missing sequence becomes an empty box; the invariant culture keeps the digits
                // free of group separators, so the digit-only filter never meets one.
                _sequence.Text = pay.SequenceNbr?.ToString(CultureInfo.InvariantCulture) ?? string.Empty;
                _memberAdmin.IsChecked = pay.ShowMemberSub;
                _bar.IsChecked = pay.UsedInBar;
                _terminal.IsChecked = pay.SendTerminal;
                _drawer.IsChecked = pay.OpenDrawer;
                _ticket.IsChecked = pay.PrintTicket;
                _popup.IsChecked = pay.ShowNote;
                _checkBalance.IsChecked = pay.CheckRemainder;
                _coupon.IsChecked = pay.IsCoupon;
                _received.IsChecked = pay.AskReceived;
                _revenue.IsChecked = pay.IsRevenue;
                _immediate.IsChecked = pay.Immediate;

                ShowHead();
                ShowClubs();
            }
            finally
            {
                // Reset in finally so an exception while filling cannot leave all later input
                // ignored.
                _loading = false;
            }
        }

        // Koptegel, voorbeeldtegel en afbeeldingsknoppen.
        private void ShowHead()
        {
            // Fills the head, the preview tile and the picture buttons from the selected item.
            PayMethodListItem item = _list.SelectedItem as PayMethodListItem;
            PayMethod pay = item?.Pay;
            if (pay == null)
            {
                return;
            }
            // A blank description is shown as "-" in the head, and through _previewText on the
            // tile as well.
            _headName.Text = string.IsNullOrWhiteSpace(pay.Description) ? "-" : pay.Description;
            _headNr.Text = T.Or("lblnbr", "Nr.") + " " + pay.Id;

            // A new icon grid on every call, holding the picture when there is one and the glyph
            // otherwise.
            Grid icon = new Grid();
            PackIconLucide glyph = new PackIconLucide
            {
                Kind = item.Glyph,
                Width = 18,
                Height = 18,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
            };
            glyph.SetResourceReference(Control.ForegroundProperty, "ChipBlueText");
            if (item.Picture == null)
            {
                icon.Children.Add(glyph);
            }
            else
            {
                icon.Children.Add(new Image { Source = item.Picture, Stretch = Stretch.Uniform, Margin = new Thickness(4) });
            }
            _headIcon.Child = icon;

            _previewText.Text = _headName.Text;
            _previewImage.Source = item.Picture;
            _previewGlyph.Kind = item.Glyph;
            _previewGlyph.Visibility = item.Picture == null ? Visibility.Visible : Visibility.Collapsed;
            // Remove and adjust are only possible when there is a picture, and both follow the
            // same state.
            _pictureRemove.IsEnabled = item.Picture != null;
            _pictureAdjust.IsEnabled = _pictureRemove.IsEnabled;
            // Sets the tile's hover badge according to whether a picture is present.
            RecordPhoto.SetHoverBadge(_previewTile, _pictureRemove.IsEnabled);
        }

        // Nog niet opgeslagen (rij toegevoegd): eerst opslaan.
        private bool IsNew(PayMethod aPay)
        {
            // A row counts as new when its STPAY row is still in the Added state, that is, not yet
            // written by Update.
            try
            {
                STPAYDataTable table = _pays.GetData(false) as STPAYDataTable;
                // A missing table or row gives a null RowState, which is not Added, so such a row
                // counts as saved; an exception also returns false.
                return table?.FindBypay_id(aPay.Id)?.RowState == DataRowState.Added;
            }
            catch
            {
                return false;
            }
        }

        // De clubs van de betaalwijze; de kaart en het aantal in de kop alleen bij meer
        // dan één club in totaal.
        private void ShowClubs()
        {
            // Fills the clubs card and the head chip for the current pay method.
            PayMethod pay = Current;
            if (pay == null)
            {
                return;
            }
            // With one known club or none, the whole clubs card is hidden.
            _clubsCard.Visibility = _clubNames.Count > 1 ? Visibility.Visible : Visibility.Collapsed;
            // A missing key leaves owners null, which counts as zero clubs.
            _payClubs.TryGetValue(pay.Id, out List<int> owners);
            int count = owners?.Count ?? 0;
            // The chip needs both a marked club and more than one known club.
            _clubsChip.Visibility = count > 0 && _clubNames.Count > 1 ? Visibility.Visible : Visibility.Collapsed;
            // The count plus the singular or plural word in lower case, for example "2 clubs" for
            // a count of 2.
            _clubsChipText.Text = count + " " + ClubUtilities.ResolvePlural(T.Or("lblclubs", "clubs"), count).ToLower();
            // Geen gemarkeerde club = voor alle clubs.
            _clubsText.Text = count == 0
                ? T.Or("lblAllClubs", "Alle clubs")
                : string.Join(", ", owners.Select(o => _clubNames.TryGetValue(o, out string name) ? name : o.ToString(CultureInfo.InvariantCulture)));
            // Unsaved rows get a disabled clubs button and the save-first hint in its place.
            bool empty = IsNew(pay);
            _clubsButton.IsEnabled = !empty;
            _clubsSaveFirst.Visibility = empty ? Visibility.Visible : Visibility.Collapsed;
        }

        // ---- Invoer > data -----------------------------------------------------------

        // Eén handler voor alle invoer: de record bijwerken en de kop opfrissen;
        // Save() controleert.
        private void DetailChanged()
        {
            // Ignores the change events raised while ShowSelected fills the inputs.
            if (_loading)
            {
                return;
            }
            PayMethodListItem item = _list.SelectedItem as PayMethodListItem;
            PayMethod pay = item?.Pay;
            if (pay == null)
            {
                return;
            }
            // Writes every input back on each change, not only the one that changed; a null text
            // becomes an empty description.
            pay.Description = _description.Text ?? string.Empty;
            // A blank box clears the sequence; text that does not parse leaves the old value in
            // place.
            if (string.IsNullOrWhiteSpace(_sequence.Text))
            {
                pay.SequenceNbr = null;
            }
            else if (int.TryParse(_sequence.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int sequence))
            {
                pay.SequenceNbr = sequence;
            }
            // IsChecked is nullable; == true maps both false and null to false.
            pay.ShowMemberSub = _memberAdmin.IsChecked == true;
            pay.UsedInBar = _bar.IsChecked == true;
            pay.SendTerminal = _terminal.IsChecked == true;
            pay.OpenDrawer = _drawer.IsChecked == true;
            pay.PrintTicket = _ticket.IsChecked == true;
            pay.ShowNote = _popup.IsChecked == true;
            pay.CheckRemainder = _checkBalance.IsChecked == true;
            pay.IsCoupon = _coupon.IsChecked == true;
            pay.AskReceived = _received.IsChecked == true;
            pay.IsRevenue = _revenue.IsChecked == true;
            pay.Immediate = _immediate.IsChecked == true;

            // Refresh updates the list row's summary and glyph; ShowHead updates the head and the
            // preview.
            item.Refresh();
            ShowHead();
            MarkEdited();
        }

        /// <summary>
        /// The one place that marks unsaved changes: it sets the closing prompt flag, the save
        /// button and the base window's record state.
        /// </summary>
        private void MarkEdited()
        {
            _edited = true;
            _save.IsEnabled = true;
            RecordState = ConfigRecordState.Dirty;
        }

        // ---- Opslaan -----------------------------------------------------------------

        private bool Save()
        {
            // Checks every pay method, including rows hidden by the filter; only null or empty
            // descriptions fail.
            if (_pays.Any(p => string.IsNullOrEmpty(p.Description)))
            {
                MessageDialog.Warn(this, T.Get("msgNotAllFieldsFilledIn"));
                // Clears the filter so the first invalid row is visible, selects it (which fills
                // the detail) and puts focus in the description box.
                PayMethodListItem invalid = _items.FirstOrDefault(i => string.IsNullOrEmpty(i.Pay.Description));
                if (invalid != null)
                {
                    _search.Text = string.Empty;
                    _list.SelectedItem = invalid;
                    _description.Focus();
                }
                return false;
            }
            // The id is read before Update because Bind rebuilds every wrapper and the selection
            // has to be found again by id.
            int selected = Current?.Id ?? 0;
            // The wait cursor is reset in both catch and finally, so it is gone before the error
            // dialog appears.
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // On success, Saved tells the caller that at least one save went through.
                _pays.Update();
                Saved = true;
            }
            catch (Exception ex)
            {
                Mouse.OverrideCursor = null;
                DebugLog.Warn("betaalwijzen: opslaan: " + ex, "Pos");
                MessageDialog.Warn(this, ex.Message);
                return false;
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }

            // Clears the dirty state only after Update succeeded; a failed save leaves the window
            // dirty.
            _edited = false;
            _save.IsEnabled = false;
            RecordState = ConfigRecordState.None;
            // The club mapping is reloaded before Bind, so the ShowClubs call inside Bind sees the
            // saved data and the save-first hint clears for rows that were new.
            LoadClubs();
            Bind(selected);
            return true;
        }

        // ---- Wijziging > nieuw (rij toevoegen) ----------------------------------------

        private void Add()
        {
            // Adds a new record, clears the filter so the new row is visible, selects it by id and
            // marks the window dirty.
            try
            {
                PayMethod pay = _pays.AddNew();
                _search.Text = string.Empty;
                Bind(pay.Id);
                MarkEdited();
                // Gekozen rij → cursor in de omschrijving: vanaf hier wordt de rij ingetypt.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Runs at Input priority, after the selection change and layout, so focus and
                    // the text selection land in the new row's description box.
                    _description.Focus();
                    _description.SelectAll();
                }), System.Windows.Threading.DispatcherPriority.Input);
            }
            catch (Exception ex)
            {
                DebugLog.Warn("betaalwijzen: toevoegen: " + ex, "Pos");
                MessageDialog.Warn(this, ex.Message);
            }
        }

        // ---- Wijziging > verwijderen (rij verwijderen) --------------------------------

        private void Remove()
        {
            // Deletes the selected pay method; when there is no selection, an info message is
            // shown instead.
            try
            {
                PayMethod pay = Current;
                if (pay == null)
                {
                    MessageDialog.Info(this, T.Or("msgSelectRow", "Selecteer eerst een rij."));
                    return;
                }

                // A false result means the pay method could not be deleted, and the in-use message
                // is shown.
                if (_pays.Delete(pay.Id))
                {
                    // Selects the last remaining pay method; with none left the id is 0, Bind
                    // selects nothing and the detail is hidden.
                    PayMethod last = _pays.Items.LastOrDefault();
                    Bind(last?.Id ?? 0);
                    MarkEdited();
                }
                else
                {
                    MessageDialog.Warn(this, T.Get("mskSubInUseCannotDelete"));
                }
            }
            catch (Exception ex)
            {
                DebugLog.Warn("betaalwijzen: verwijderen: " + ex, "Pos");
                MessageDialog.Warn(this, ex.Message);
            }
        }

        // ---- Clubs (per betaalwijze) --------------------------------------------------

        private void Clubs()
        {
            // Opens the clubs dialog for the selected pay method; ShowClubs disables the button
            // for unsaved rows.
            PayMethod pay = Current;
            if (pay == null)
            {
                return;
            }
            PayMethodClubsWindow dialog;
            try
            {
                // If creating the dialog throws, the error is logged and shown, and nothing else
                // happens.
                dialog = new PayMethodClubsWindow(this, _user, pay.Id);
            }
            catch (Exception ex)
            {
                DebugLog.Warn("betaalwijzen: clubs: " + ex.Message, "Pos");
                MessageDialog.Warn(this, ex.Message);
                return;
            }
            // Modal; afterwards the mapping is reloaded and the card redrawn whatever the dialog's
            // result.
            dialog.ShowDialog();
            LoadClubs();
            ShowClubs();
        }

        // ---- Afbeelding ---------------------------------------------------------------

        private void PickPicture()
        {
            // File, then crop, then resize; cancelling at either dialog leaves the record
            // untouched.
            PayMethodListItem item = _list.SelectedItem as PayMethodListItem;
            if (item == null)
            {
                return;
            }
            // One filter entry that covers all listed image extensions.
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog
            {
                Filter = "Image Files|*.jpg;*.jpeg;*.png;*.gif;*.tif;*.tiff;*.bmp;*.webp;*.heic;*.heif;*.avif",
                FilterIndex = 1,
            };
            if (dlg.ShowDialog(this) != true)
            {
                return;
            }
            // A null result means the crop was cancelled.
            string cropped = RecordPhotoWindow.CropFile(this, dlg.FileName);
            if (cropped == null)
            {
                return;
            }
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // The cropped file is loaded and resized to fit within a square of ImageMaxSize,
                // then stored on the record.
                item.Pay.Image = ClubUtilities.ResizeImage(PosConfigUi.LoadImage(cropped), new System.Drawing.Size(PayMethod.ImageMaxSize, PayMethod.ImageMaxSize), true);
            }
            catch (Exception ex)
            {
                Mouse.OverrideCursor = null;
                MessageDialog.Warn(this, ex.Message);
                return;
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
            // The list row, head and preview show the new picture, and the window becomes dirty.
            item.Refresh();
            ShowHead();
            MarkEdited();
        }

        private void AdjustPicture()
        {
            PayMethodListItem item = _list.SelectedItem as PayMethodListItem;
            // Does nothing unless the selected record already has an image.
            if (item?.Pay.Image == null)
            {
                return;
            }
            // Re-crops from the stored image; null means the crop was cancelled.
            System.Drawing.Image adjusted = RecordPhotoWindow.CropImage(this, item.Pay.Image);
            if (adjusted == null)
            {
                return;
            }
            // Resized to the same square bound as a newly chosen picture.
            item.Pay.Image = ClubUtilities.ResizeImage(adjusted, new System.Drawing.Size(PayMethod.ImageMaxSize, PayMethod.ImageMaxSize), true);
            item.Refresh();
            ShowHead();
            MarkEdited();
        }

        private void RemovePicture()
        {
            PayMethodListItem item = _list.SelectedItem as PayMethodListItem;
            if (item == null)
            {
                return;
            }
            // Clearing the image makes ShowHead fall back to the glyph and disable adjust and
            // remove.
            item.Pay.Image = null;
            item.Refresh();
            ShowHead();
            MarkEdited();
        }

        // ---- Venster sluiten ----------------------------------------------------------

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Closes without asking when nothing was edited, or when this is the close that
            // follows a save from the prompt.
            if (_saving || !_edited)
            {
                return;
            }
            // A null answer cancels the close, true saves first, and false lets the window close
            // without saving.
            bool? answer = MessageDialog.AskChoice(this, T.Or("msgSaveChanges", "Wijzigingen opslaan?"), null,
                T.Or("btnSave", "Opslaan"), T.Or("btnDontSave", "Niet opslaan"));
            if (answer == null)
            {
                // The user cancelled, so the window stays open with its edits.
                e.Cancel = true;
                return;
            }
            if (answer == true)
            {
                // This close is cancelled, and Save runs afterwards through the dispatcher; a
                // failed save leaves the window open with its edits.
                e.Cancel = true;
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (!Save())
                    {
                        return;
                    }
                    // Marks the next Close as the one after saving, so Window_Closing lets it
                    // through.
                    _saving = true;
                    Close();
                }), System.Windows.Threading.DispatcherPriority.Input);
            }
        }
    }
}
