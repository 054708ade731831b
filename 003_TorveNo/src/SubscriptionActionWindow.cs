/*
 * Runs an editor window for discount actions, where one action table is shown as four lists (promo
 * codes, activities, articles, multi-activities) by changing the view's row filter. Each edit goes
 * straight into the selected DataRow through WPF bindings. The table's ColumnChanged handler then
 * applies the cross-column rules, updates the save button that doubles as the dirty flag, and
 * redraws the chips in the detail header. A list selection calls ShowDetail, which sets the form's
 * DataContext and picks the discount kind; SetFilterView rebuilds the filter after any type, state
 * or search change and tries to keep the current row selected. Nothing reaches the database until
 * Persist calls Update, from the save button, Ctrl+S or the close prompt; target and use counts
 * per action are cached and re-read only after the dialog that changes them reports a save.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLMember;
using ConfigForm = TorveNo.ConfigForm;

namespace TorveNo
{
  // Acties onder de Abonnementen-sectie. Mét het lijsttype als wissel, want de vier onderdelen
  // (actiecodes, activiteiten, artikels, multi-activiteiten) gebruiken dezelfde tabel.
  internal sealed class SubscriptionActionWindow : ConfigWindow
  {
    /// <summary>
    /// Set to true once Persist has written the table and never reset, so a caller can learn after
    /// closing that at least one save happened, even if later changes were discarded.
    /// </summary>
    public bool Saved { get; private set; }

    /// <summary>
    /// Indexes into _types. The article and multi-activity lists are indexes 2 and 3 and appear as
    /// plain numbers in SetFilterView.
    /// </summary>
    private const int ViewCodes = 0;
    private const int ViewActivities = 1;

    // Doelen per actie: het aantal artikels en activiteiten.
    private Dictionary<int, (int Articles, int Activities)> _targetCounts = new Dictionary<int, (int, int)>();
    // Aantal keer gebruikt, per actie.
    private Dictionary<int, int> _useCounts = new Dictionary<int, int>();

    /// <summary>
    /// Supplies the employee name for new rows, today's date, the decimal count for money fields
    /// and the cached Actions that Persist clears.
    /// </summary>
    private readonly ConnectedUser _user;
    /// <summary>
    /// Owns the table edited here; loading, AddNew, Update and the target lookup all go through it.
    /// </summary>
    private readonly Actions _actions;
    /// <summary>
    /// The one table behind all four lists; its DefaultView is the list's source and carries the
    /// row filter.
    /// </summary>
    private STACTIONDataTable _table;

    /// <summary>
    /// Shared converter for the money and integer fields, built with the user's number of decimals.
    /// </summary>
    private MemberConfigCellConverter _cells;
    /// <summary>
    /// Items for the activity combo box; it stays null when loading fails, which leaves the combo
    /// empty instead of stopping the window.
    /// </summary>
    private DataView _activities;

    // Toolbalk
    private Button _save;
    /// <summary>
    /// Enabled only while ShowDetail shows a live row.
    /// </summary>
    private Button _remove;

    // De filters
    private RadioButton[] _types;
    /// <summary>
    /// Both state segments share one radio group, and checking either one re-runs SetFilterView.
    /// </summary>
    private RadioButton _onlyActive;
    private RadioButton _everything;
    private TextBox _search;

    // De lijst en het detail
    private TextBlock _listHead;
    private ListBox _list;
    /// <summary>
    /// Holds the whole card stack; its DataContext is the selected DataRowView and its Visibility
    /// also drives the scroll viewer around it.
    /// </summary>
    private FrameworkElement _detail;
    /// <summary>
    /// Shown in place of the detail whenever no live row is selected.
    /// </summary>
    private TextBlock _empty;

    // De kop
    private TextBlock _headName;
    private Border _headChip;
    private TextBlock _headChipText;
    private TextBlock _headBy;

    private TextBox _name;
    /// <summary>
    /// These rows and the two cards below are hidden or shown by SetFilterView according to the
    /// list type: some belong to promo codes only, the activity row to activities only.
    /// </summary>
    private SettingRow _promoRow;
    private SettingRow _activityRow;
    private SettingRow _proRataRow;
    private SettingRow _reservationRow;
    private SettingRow _daysRow;
    private SettingRow _birthdayRow;

    // De kaarten die alleen bij de actiecodes getoond worden.
    private SettingsCard _targetsCard;
    private SettingsCard _usageCard;
    private RadioButton _percent;
    private RadioButton _fixed;
    private RadioButton _price;
    /// <summary>
    /// Not bound when built: BindDiscount points it at the discount column that matches the chosen
    /// kind.
    /// </summary>
    private TextBox _discount;

    // De chips
    private TextBlock _targetsChip;
    private TextBlock _birthdayChip;
    private TextBlock _usesChip;
    private TextBlock _usesLast;
    private Border _usesChipBorder;
    private TextBox _maxUses;

    // De huidige rij
    private DataRowView _current;
    /// <summary>
    /// Set while Table_ColumnChanged writes its own corrections, so the ColumnChanged events those
    /// writes raise return at once instead of re-running the rules.
    /// </summary>
    private bool _applying;
    /// <summary>
    /// Set during Persist, so any column change raised while the table is updated skips the rules
    /// and the dirty refresh.
    /// </summary>
    private bool _saving;
    // Tijdens het opbouwen van het detail (`DataContext` zetten, kortingssoort prikken) komt er ook
    // `ColumnChanged`. Dan ruimen we niets op: dat gebeurt aan het eind.
    private bool _showing;
    /// <summary>
    /// Lets Window_Closing pass without a question once Save or the prompt has already decided.
    /// </summary>
    private bool _closeConfirmed;

    // De kortingssoort is geen kolom maar hoort in drie, één per soort. Dezelfde volgorde als de
    // segmenten hieronder.
    private static readonly string[] DiscountColumns = { "discount_amount", "fixed_amount", "fixed_price" };
    /// <summary>
    /// Indexes into DiscountColumns, in the same order as the _percent, _fixed and _price segments.
    /// </summary>
    private const int DiscountPercent = 0;
    private const int DiscountFixed = 1;
    private const int DiscountPrice = 2;

    /// <summary>
    /// Loads the table and the target counts before any control exists, so the first ShowDetail
    /// already has counts to show. Title and subtitle lookups may fail: the fallback title stays
    /// and no subtitle note is added.
    /// </summary>
    public SubscriptionActionWindow(Window aOwner, ConnectedUser aUser) {
      _user = aUser;
      _actions = new Actions(aUser);
      _table = _actions.GetData;
      _cells = new MemberConfigCellConverter(aUser.NumberOfDecimals);
      try {
        // A failing activity load is only logged; _activities then stays null.
        _activities = aUser.Activities.GetData(false).DefaultView;
      }
      catch (Exception lEx) {
        DebugLog.Warn("acties: activiteiten: " + lEx.Message, "Actions");
      }
      ReadTargetCounts();
      Title = T.Or("lblactions", "Acties");
      try {
        string lTitle = _actions.ScreenTitle();
        if (!string.IsNullOrWhiteSpace(lTitle))
          Title = lTitle;
      }
      catch {
      }
      Owner = aOwner;
      // Without an owner there is nothing to centre on, so the window centres on the screen.
      if (aOwner == null)
        WindowStartupLocation = WindowStartupLocation.CenterScreen;
      string lSubtitle = null;
      try {
        lSubtitle = _actions.ScreenSubtitle();
      }
      catch {
      }
      Init(lSubtitle);
    }

    /// <summary>
    /// Builds the bars and content first, because SetFilterView and SetButtons read controls that
    /// only exist afterwards; the ColumnChanged handler is attached once the list is bound.
    /// </summary>
    private void Init(string aSubtitle) {
      // The preferred size is clamped to the work area: on a work area of 1280 by 720 the window
      // becomes 1280 wide and 720 high, while its minimum stays 960 by 560.
      Width = Math.Min(1320, SystemParameters.WorkArea.Width);
      Height = Math.Min(820, SystemParameters.WorkArea.Height);
      MinWidth = 960;
      MinHeight = 560;
      Icon = MemberConfigUi.Png("Menu/coupon.png");
      ContentScrolls = false;
      CommandBar = BuildCommandBar();
      RecordBar = BuildFilterBar();
      Content = Build(aSubtitle);
      _list.ItemsSource = _table.DefaultView;
      // Every bound edit arrives here as ColumnChanged, which makes Table_ColumnChanged the single
      // place where rules, dirty state and chips are refreshed.
      _table.ColumnChanged += Table_ColumnChanged;
      // Applies the initial filter and selects the first matching row, which also shows its
      // detail.
      SetFilterView();
      SetButtons();
      // Detached on close so the table stops calling into a closed window.
      Closed += (s, e) => _table.ColumnChanged -= Table_ColumnChanged;
      Closing += Window_Closing;
      // Esc sluit het venster, behalve wanneer die uit een open keuzelijst komt.
      PreviewKeyDown += (s, e) => {
        // Esc from an open drop-down belongs to that drop-down: the handler returns without
        // marking the key handled and the window stays open.
        if (e.Key != Key.Escape || Keyboard.FocusedElement is ComboBoxItem)
          return;
        ComboBox lCombo = e.OriginalSource as ComboBox;
        if (lCombo != null && lCombo.IsDropDownOpen)
          return;
        e.Handled = true;
        Close();
      };
      // Ctrl+S is het opslaan — maar alleen wanneer er ook iets op te slaan valt (de knop is uit bij een schone
      // vorm).
      SaveRequested += () => {
        if (_save.IsEnabled)
          Save();
      };
      AddRequested += Add;
      // Previous and next move the list selection by one row; Step decides what happens at either
      // end.
      PreviousRequested += () => Step(-1);
      NextRequested += () => Step(1);
    }

    /// <summary>
    /// Empty when there is no user or employee, so AddNew gets a string in every case.
    /// </summary>
    private string Employee { get { return _user?.CurrentEmployee?.FullName ?? string.Empty; } }
    /// <summary>
    /// Expiry and the active filter use the user's clock when there is a user, otherwise the
    /// machine's date.
    /// </summary>
    private DateTime Today { get { return _user == null ? DateTime.Today : _user.Now.Date; } }

    // In welke lijst we zitten: de index van het aangevinkte lijsttype.
    private int View { get { return _types == null ? ViewCodes : Math.Max(0, Array.FindIndex(_types, r => r.IsChecked == true)); } }

    /// <summary>
    /// Gives the template part named body the grid header background, if the template has such a
    /// part.
    /// </summary>
    public override void OnApplyTemplate() {
      base.OnApplyTemplate();
      Border lBody = GetTemplateChild("body") as Border;
      if (lBody != null)
        lBody.SetResourceReference(Border.BackgroundProperty, "CardGridHeader");
    }

    /// <summary>
    /// Save closes the window only after a successful write; Cancel goes through Window_Closing,
    /// which asks about unsaved changes.
    /// </summary>
    private UIElement BuildCommandBar() {
      var lBar = new StackPanel { Orientation = Orientation.Horizontal };
      _save = ConfigCode.Primary("btnSaveAndClose", "Opslaan en sluiten");
      _save.Click += (s, e) => Save();
      lBar.Children.Add(_save);
      Button lCancel = ConfigCode.TextButton(T.Or("btnCancel", "Annuleren"));
      lCancel.Click += (s, e) => Close();
      lBar.Children.Add(lCancel);
      lBar.Children.Add(ConfigCode.Sep());
      Button lAdd = ConfigCode.Add(T.Or("BtnAdd", "Toevoegen"), true);
      lAdd.Click += (s, e) => Add();
      lBar.Children.Add(lAdd);
      _remove = ConfigCode.Delete();
      _remove.Click += (s, e) => Remove();
      lBar.Children.Add(_remove);
      return lBar;
    }

    // De wissel en de twee filters op de tweede lijn. De actieve filter staat standaard al aan: waar je
    // naartoe werkt is bijna altijd iets wat nu loopt.
    private UIElement BuildFilterBar() {
      var lPanel = new DockPanel { LastChildFill = false };

      // Both segments are checked before their handlers are attached and _list is still null here,
      // so no filter runs until Init calls SetFilterView itself.
      _onlyActive = Segment("actionactive", T.Or("lblonlyactive", "Enkel actief"));
      _everything = Segment("actionactive", T.Or("btnNoFilter", "Alles"));
      _onlyActive.IsChecked = true;
      _onlyActive.Checked += (s, e) => SetFilterView();
      _everything.Checked += (s, e) => SetFilterView();
      Border lStates = Segments(_onlyActive, _everything);
      // Docked right, while the type label and segments that follow dock left, so the two groups
      // sit at opposite ends of the bar.
      DockPanel.SetDock(lStates, Dock.Right);
      lPanel.Children.Add(lStates);

      TextBlock lTypeLabel = ConfigCode.BarLabel(T.Or("lblType", "Type"));
      DockPanel.SetDock(lTypeLabel, Dock.Left);
      lPanel.Children.Add(lTypeLabel);
      // The order of these buttons is the view index used everywhere else: 0 codes, 1 activities,
      // 2 articles, 3 multi-activities.
      _types = new[] {
        Segment("actiontype", T.Or("lblactioncodes", "Actiecodes")),
        Segment("actiontype", T.Or("LBLPLANNERPROGRAMS", "Activiteiten")),
        Segment("actiontype", T.Or("lblArticles", "Artikels")),
        Segment("actiontype", T.Or("lblmultiactivities", "Multi-activiteiten")),
      };
      _types[ViewCodes].IsChecked = true;
      foreach (RadioButton lType in _types)
        lType.Checked += (s, e) => SetFilterView();
      Border lTypes = Segments(_types);
      DockPanel.SetDock(lTypes, Dock.Left);
      lPanel.Children.Add(lTypes);
      return lPanel;
    }

    /// <summary>
    /// GroupName makes buttons with the same group mutually exclusive even when they live in
    /// separate panels.
    /// </summary>
    private static RadioButton Segment(string aGroup, string aText) {
      var lButton = new RadioButton { GroupName = aGroup, Content = aText, Focusable = true };
      lButton.SetResourceReference(FrameworkElement.StyleProperty, "CompactSegment");
      return lButton;
    }

    private static Border Segments(params RadioButton[] aSegments) {
      var lPanel = new StackPanel { Orientation = Orientation.Horizontal };
      foreach (RadioButton lSegment in aSegments)
        lPanel.Children.Add(lSegment);
      var lBorder = new Border { Child = lPanel };
      lBorder.SetResourceReference(FrameworkElement.StyleProperty, "CompactSegments");
      return lBorder;
    }

    // Lijst links, formulier rechts. Hier is de lijst niet alleen de ingang: in dit scherm heb je hem
    // de hele tijd zichtbaar, omdat je wisselt tussen de soorten terwijl je een aanbieding maakt.
    private UIElement Build(string aSubtitle) {
      var lRoot = new DockPanel();
      if (!string.IsNullOrWhiteSpace(aSubtitle)) {
        TextBlock lNote = ConfigCode.Note(aSubtitle);
        lNote.FontSize = 12;
        lNote.Margin = new Thickness(0, 0, 0, 10);
        DockPanel.SetDock(lNote, Dock.Top);
        lRoot.Children.Add(lNote);
      }

      var lGrid = new Grid();
      // A fixed 280-pixel list, a 16-pixel gap, and the remaining width for the detail.
      lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(280) });
      lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(16) });
      lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
      lGrid.Children.Add(BuildList());

      var lDetailHost = new Grid();
      Grid.SetColumn(lDetailHost, 2);
      _empty = ConfigCode.Note(T.Or("lblNoActionSelected", "Kies een actie in de lijst of klik op Toevoegen."));
      _empty.HorizontalAlignment = HorizontalAlignment.Center;
      _empty.VerticalAlignment = VerticalAlignment.Center;
      lDetailHost.Children.Add(_empty);
      var lScroll = new ScrollViewer {
        VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
        HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
        Focusable = false
      };
      _detail = BuildDetail();
      lScroll.Content = _detail;
      lDetailHost.Children.Add(lScroll);
      // The scroll viewer copies the detail's Visibility, so collapsing _detail also hides its
      // scroll area and leaves _empty visible underneath in the same cell.
      lScroll.SetBinding(VisibilityProperty, new Binding("Visibility") { Source = _detail });

      lGrid.Children.Add(lDetailHost);
      lRoot.Children.Add(lGrid);
      return lRoot;
    }

    // Zoekveld, een kop met het aantal van deze soort, de lijst en een voetnoot.
    private UIElement BuildList() {
      var lBorder = new Border { BorderThickness = new Thickness(1), CornerRadius = new CornerRadius(10) };
      lBorder.SetResourceReference(Border.BackgroundProperty, "CardGridRow");
      lBorder.SetResourceReference(Border.BorderBrushProperty, "CardGridBorder");
      RoundedClip.SetRadius(lBorder, 10);

      var lPanel = new DockPanel();
      _search = new TextBox { Tag = T.Or("lblSearchDots", "Zoeken…"), Margin = new Thickness(12, 12, 12, 8) };
      _search.SetResourceReference(FrameworkElement.StyleProperty, "CardSearchBox");
      // Each keystroke in the search box re-filters the view.
      _search.TextChanged += (s, e) => SetFilterView();
      DockPanel.SetDock(_search, Dock.Top);
      lPanel.Children.Add(_search);

      _listHead = new TextBlock { FontSize = 11, FontWeight = FontWeights.Bold, Margin = new Thickness(14, 6, 14, 6) };
      _listHead.SetResourceReference(TextBlock.ForegroundProperty, "CardGridHeaderText");
      DockPanel.SetDock(_listHead, Dock.Top);
      lPanel.Children.Add(_listHead);

      var lFoot = new Border { BorderThickness = new Thickness(0, 1, 0, 0), Padding = new Thickness(14, 9, 14, 9) };
      lFoot.SetResourceReference(Border.BorderBrushProperty, "CardGridRowLine");
      TextBlock lFootText = ConfigCode.Note(T.Or("lblExpiredIsGrey", "Verlopen = grijs"));
      lFootText.FontSize = 12;
      lFoot.Child = lFootText;
      DockPanel.SetDock(lFoot, Dock.Bottom);
      lPanel.Children.Add(lFoot);

      _list = new ListBox {
        BorderThickness = new Thickness(0),
        Background = Brushes.Transparent,
        ItemContainerStyle = ItemStyle(),
        ItemTemplate = ItemTemplate()
      };
      ScrollViewer.SetHorizontalScrollBarVisibility(_list, ScrollBarVisibility.Disabled);
      _list.BorderBrush = Brushes.Transparent;
      // Only a DataRowView selection shows a detail; when the selection is cleared, the callers
      // that clear it call ShowDetail(null) themselves.
      _list.SelectionChanged += (s, e) => {
        if (_list.SelectedItem is DataRowView lRow)
          ShowDetail(lRow);
      };
      lPanel.Children.Add(_list);

      lBorder.Child = lPanel;
      return lBorder;
    }

    /// <summary>
    /// Replaces the item template with a row that has a bottom line and a 3-pixel bar on the left;
    /// the bar takes the primary colour when selected, and hover only changes the background.
    /// </summary>
    private static Style ItemStyle() {
      return new Style(typeof(ListBoxItem)) {
        Setters = {
          new Setter(FrameworkElement.FocusVisualStyleProperty, null),
          new Setter(FrameworkElement.CursorProperty, Cursors.Hand),
          new Setter(Control.TemplateProperty, (ControlTemplate)System.Windows.Markup.XamlReader.Parse(
            "<ControlTemplate xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' " +
            "TargetType='ListBoxItem'>" +
            "<Border x:Name='b' xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml' Background='Transparent' "
            + "BorderBrush='{DynamicResource CardGridRowLine}' BorderThickness='0,0,0,1'>"
            + "<DockPanel>"
            + "<Border x:Name='bar' DockPanel.Dock='Left' Width='3' Background='Transparent' />"
            + "<ContentPresenter Margin='11,9,12,9' />"
            + "</DockPanel></Border>"
            + "<ControlTemplate.Triggers>"
            + "<Trigger Property='IsMouseOver' Value='True'><Setter TargetName='b' Property='Background' Value='{DynamicResource CardGridHeader}' /></Trigger>"
            + "<Trigger Property='IsSelected' Value='True'>"
            + "<Setter TargetName='b' Property='Background' Value='{DynamicResource CardGridSelect}' />"
            + "<Setter TargetName='bar' Property='Background' Value='{DynamicResource CardPrimary}' />"
            + "</Trigger>"
            + "</ControlTemplate.Triggers></ControlTemplate>"))
        }
      };
    }

    // Een icoon volgens het soort korting, daarnaast de naam en de samenvatting.
    private DataTemplate ItemTemplate() {
      // Each bound value comes from RowBinding in a different mode, so one converter class drives
      // the opacity, icon colour, icon, name and summary of an item.
      var lRoot = new FrameworkElementFactory(typeof(DockPanel));
      lRoot.SetBinding(OpacityProperty, RowBinding("opacity"));

      var lIconBox = new FrameworkElementFactory(typeof(Border));
      lIconBox.SetValue(DockPanel.DockProperty, Dock.Left);
      lIconBox.SetValue(WidthProperty, 30d);
      lIconBox.SetValue(HeightProperty, 30d);
      lIconBox.SetValue(Border.CornerRadiusProperty, new CornerRadius(7));
      lIconBox.SetValue(MarginProperty, new Thickness(0, 1, 10, 0));
      lIconBox.SetValue(VerticalAlignmentProperty, VerticalAlignment.Top);
      // Tag receives the kind string (eur, cake or pct) that the triggers of IconBoxStyle match
      // on.
      lIconBox.SetBinding(TagProperty, RowBinding("kind"));
      lIconBox.SetValue(StyleProperty, IconBoxStyle());
      var lIcon = new FrameworkElementFactory(typeof(MahApps.Metro.IconPacks.PackIconLucide));
      lIcon.SetValue(WidthProperty, 15d);
      lIcon.SetValue(HeightProperty, 15d);
      lIcon.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
      lIcon.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
      lIcon.SetBinding(MahApps.Metro.IconPacks.PackIconLucide.KindProperty, RowBinding("icon"));
      lIconBox.AppendChild(lIcon);
      lRoot.AppendChild(lIconBox);

      var lStack = new FrameworkElementFactory(typeof(StackPanel));
      var lName = new FrameworkElementFactory(typeof(TextBlock));
      lName.SetValue(TextBlock.FontSizeProperty, 13d);
      lName.SetValue(TextBlock.FontWeightProperty, FontWeights.SemiBold);
      lName.SetValue(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis);
      lName.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
      lName.SetBinding(TextBlock.TextProperty, RowBinding("name"));
      lStack.AppendChild(lName);
      var lSub = new FrameworkElementFactory(typeof(TextBlock));
      lSub.SetValue(TextBlock.FontSizeProperty, 11.5d);
      lSub.SetValue(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis);
      lSub.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
      lSub.SetBinding(TextBlock.TextProperty, RowBinding("sub"));
      lStack.AppendChild(lSub);
      lRoot.AppendChild(lStack);

      return new DataTemplate { VisualTree = lRoot };
    }

    // Standaard blauw; via [Tag] groen voor een korting in geld en oranje voor een verjaardag.
    private static Style IconBoxStyle() {
      // Only eur and cake have triggers; pct keeps the blue default.
      var lStyle = new Style(typeof(Border));
      lStyle.Setters.Add(new Setter(Border.BackgroundProperty, new DynamicResourceExtension("ChipBlueBg")));
      lStyle.Setters.Add(new Setter(TextElement.ForegroundProperty, new DynamicResourceExtension("ChipBlueText")));
      var lPairs = new[] { ("eur", "ChipGreenBg", "ChipGreenText"), ("cake", "ChipOrangeBg", "ChipOrangeText") };
      foreach (var lPair in lPairs) {
        var lTrig = new Trigger { Property = FrameworkElement.TagProperty, Value = lPair.Item1 };
        lTrig.Setters.Add(new Setter(Border.BackgroundProperty, new DynamicResourceExtension(lPair.Item2)));
        lTrig.Setters.Add(new Setter(TextElement.ForegroundProperty, new DynamicResourceExtension(lPair.Item3)));
        lStyle.Triggers.Add(lTrig);
      }
      return lStyle;
    }

    // Eén binding per modus. De kolommen erbij zijn die waarvan de samenvatting en het icoon afhangen: zodra
    // een ervan wijzigt, wordt de weergave opnieuw berekend.
    private MultiBinding RowBinding(string aMode) {
      // The converter reads everything from the row in the first binding; the column bindings only
      // make WPF re-run it when one of them changes. An edited column missing from this list would
      // leave the item stale until it is rebuilt.
      var lBinding = new MultiBinding { Converter = new RowConverter(this, aMode) };
      lBinding.Bindings.Add(new Binding()); // de rij, om te kijken of hij nog leeft
      foreach (string lKey in new[] { "action_name", "promo_code", "discount_amount", "fixed_amount", "fixed_price", "birthday_mode", "valid_from", "valid_to", "client_active", "web_active", "set_id" })
        lBinding.Bindings.Add(new Binding(lKey));
      return lBinding;
    }

    /// <summary>
    /// One instance per mode; it holds the window because the summary and expiry check use the
    /// window's current view and date.
    /// </summary>
    private sealed class RowConverter : System.Windows.Data.IMultiValueConverter
    {
      private readonly SubscriptionActionWindow _window;
      private readonly string _mode;
      public RowConverter(SubscriptionActionWindow aWindow, string aMode) { _window = aWindow; _mode = aMode; }
      public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
        // Only the first value is used, as a DataRowView whose Row is read directly.
        DataRow lRow = values != null && values.Length > 0 ? (values[0] as DataRowView)?.Row : null;
        // A deleted row can't be read by column, so a deleted or detached row yields placeholders
        // instead of field values.
        bool lLive = lRow != null && lRow.RowState != DataRowState.Deleted && lRow.RowState != DataRowState.Detached;
        switch (_mode) {
          case "name": {
            string lName = lLive ? lRow["action_name"] as string : null;
            // A new row without a name shows the label for a new action, both in the list and in
            // the detail header.
            return string.IsNullOrWhiteSpace(lName) ? T.Or("lblNewAction", "Nieuwe actie") : lName;
          }
          case "sub":
            return lLive ? _window.Summary(lRow) : string.Empty;
          case "opacity":
            // Expired rows are drawn at half opacity, which is what the footnote under the list
            // refers to.
            return lLive && _window.IsExpired(lRow) ? 0.5d : 1d;
          case "kind":
          case "icon": {
            // eur = vast bedrag, cake = verjaardag, andere: korting in procenten.
            string lMode = lLive && (lRow["birthday_mode"] is byte lB && lB > 0)
              ? "cake"
              : lLive && lRow["fixed_amount"] is decimal ? "eur" : "pct";
            // Birthday wins over money: a row with birthday_mode 1 and a fixed_amount gets cake.
            // Any other row gets pct. The kind mode returns the string for the style trigger; the
            // icon mode maps the same choice to a Lucide icon kind.
            return _mode == "kind" ? (object)lMode
              : lMode == "cake" ? MahApps.Metro.IconPacks.PackIconLucideKind.Cake
              : lMode == "eur" ? MahApps.Metro.IconPacks.PackIconLucideKind.BadgeEuro
              : MahApps.Metro.IconPacks.PackIconLucideKind.Percent;
          }
          default:
            return null;
        }
      }
      /// <summary>
      /// One-way only: every target of this converter is a read-only display.
      /// </summary>
      public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) { return null; }
    }

    // Een kop met naam, status en maker; daaronder de kaarten.
    private FrameworkElement BuildDetail() {
      var lStack = new StackPanel { Margin = new Thickness(0, 0, 4, 8) };

      var lHeader = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(2, 0, 0, 12) };
      _headName = new TextBlock {
        FontSize = 17, FontWeight = FontWeights.SemiBold, VerticalAlignment = VerticalAlignment.Center,
        MaxWidth = 520, TextTrimming = TextTrimming.CharacterEllipsis
      };
      _headName.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
      // Uses the same converter as the list item, so the header also shows the fallback for an
      // unnamed row and follows each keystroke.
      _headName.SetBinding(TextBlock.TextProperty, RowBinding("name"));
      lHeader.Children.Add(_headName);
      _headChipText = new TextBlock();
      _headChip = new Border { Child = _headChipText, Margin = new Thickness(12, 0, 0, 0) };
      lHeader.Children.Add(_headChip);
      _headBy = ConfigCode.Note(null);
      _headBy.FontSize = 12;
      _headBy.Margin = new Thickness(12, 0, 0, 0);
      lHeader.Children.Add(_headBy);
      lStack.Children.Add(lHeader);

      // Twee kolommen: links de code en voor wie hij geldt, rechts de beperkingen.
      var lColumns = new SettingsColumns { TwoColumnWidth = 820 };
      lColumns.Children.Add(Card(SettingsColumn.Left, T.Or("lblAction", "Actie"),   ActionCard()));
      lColumns.Children.Add(Card(SettingsColumn.Left, T.Or("lblDiscount", "Korting"), DiscountCard()));
      // The targets and usage cards are kept in fields because SetFilterView hides them outside
      // the codes list.
      _targetsCard = Card(SettingsColumn.Left, T.Or("lblAppliesTo", "Geldt voor"), TargetsCard());
      lColumns.Children.Add(_targetsCard);
      lColumns.Children.Add(Card(SettingsColumn.Right, T.Or("lblValidity", "Geldigheid"),  ValidityCard()));
      _usageCard = Card(SettingsColumn.Right, T.Or("lblUsage", "Gebruik"), UsageCard());
      lColumns.Children.Add(_usageCard);

      lStack.Children.Add(lColumns);
      return lStack;
    }

    private static SettingsCard Card(SettingsColumn aColumn, string aTitle, UIElement aContent) {
      var lCard = new SettingsCard { Title = aTitle, Content = aContent };
      SettingsColumns.SetColumn(lCard, aColumn);
      return lCard;
    }

    private static SettingRow Row(string aTitle, string aHelp, object aControl, bool aFirst = false) {
      return new SettingRow { Title = aTitle, Help = aHelp, Content = aControl, IsFirst = aFirst };
    }

    private static StackPanel Line(params UIElement[] aChildren) {
      var lPanel = new StackPanel { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Center };
      foreach (UIElement lChild in aChildren)
        lPanel.Children.Add(lChild);
      return lPanel;
    }

    /// <summary>
    /// Text fields convert DBNull to and from text; numeric fields go through _cells with aKind
    /// (money or int) as parameter. Without aLive the column is updated on lost focus only, which
    /// is why CommitFocused runs before saving, switching or filtering.
    /// </summary>
    private TextBox Field(string aField, double aWidth, int aMaxLength, string aKind = null, string aSuffix = null, bool aLive = false) {
      var lBox = new TextBox { Width = aWidth, MaxLength = aMaxLength };
      lBox.SetResourceReference(FrameworkElement.StyleProperty, aKind == null ? "ConfigText" : "ConfigNumber");
      if (aSuffix != null)
        ConfigForm.SetSuffix(lBox, aSuffix);
      var lBinding = new Binding(aField) { UpdateSourceTrigger = aLive ? UpdateSourceTrigger.PropertyChanged : UpdateSourceTrigger.LostFocus };
      if (aKind != null) {
        lBinding.Converter = _cells;
        lBinding.ConverterParameter = aKind;
      }
      else {
        lBinding.Converter = DbNullConverter.Text;
      }
      lBox.SetBinding(TextBox.TextProperty, lBinding);
      return lBox;
    }

    private static DatePicker Date(string aField) {
      var lPicker = new DatePicker { Width = 140 };
      lPicker.SetResourceReference(FrameworkElement.StyleProperty, "ConfigDate");
      lPicker.SetBinding(DatePicker.SelectedDateProperty, new Binding(aField) { Converter = DbNullConverter.Value });
      return lPicker;
    }

    private static CheckBox Switch(string aField, string aText = null) {
      var lToggle = new CheckBox { Content = aText };
      lToggle.SetResourceReference(FrameworkElement.StyleProperty, "ConfigSwitch");
      lToggle.SetBinding(ToggleButton.IsCheckedProperty, new Binding(aField) { Converter = DbNullConverter.Bool });
      return lToggle;
    }

    // Een knopje achter de rij: [Instellen …] opent een dialoog.
    private static Button SetupButton(string aText, RoutedEventHandler aClick) {
      var lButton = new Button { Content = aText, Margin = new Thickness(10, 0, 0, 0) };
      lButton.SetResourceReference(FrameworkElement.StyleProperty, "ConfigSetupButton");
      lButton.Click += aClick;
      return lButton;
    }

    /// <summary>
    /// Returns the border for layout and hands the inner text block back through aText: callers
    /// restyle the border and set the text on the block.
    /// </summary>
    private static Border Chip(string aStyle, out TextBlock aText) {
      aText = new TextBlock();
      var lBorder = new Border { Child = aText };
      lBorder.SetResourceReference(FrameworkElement.StyleProperty, aStyle);
      return lBorder;
    }

    private UIElement ActionCard() {
      var lStack = new StackPanel();

      // The name is the only field bound live, at most 50 characters, so the list and header
      // follow as it is typed.
      _name = Field("action_name", 250, 50, null, null, true);
      _name.FontWeight = FontWeights.SemiBold;
      Button lTranslate = ConfigCode.IconButton(MahApps.Metro.IconPacks.PackIconLucideKind.Languages, T.Or("lblTranslateCaption", "Vertalen"));
      lTranslate.Margin = new Thickness(6, 0, 0, 0);
      lTranslate.Click += (s, e) => Translate();
      lStack.Children.Add(Row(T.Or("lblDescription", "Omschrijving"), null, Line(_name, lTranslate), aFirst: true));

      TextBox lPromo = Field("promo_code", 200, 250);
      lPromo.FontFamily = new FontFamily("Consolas, Segoe UI");
      _promoRow = Row(T.Or("lblpromocode", "Promocode"), null, lPromo);
      lStack.Children.Add(_promoRow);

      // Both display and value use set_id, so the combo shows and stores the id itself.
      var lActivity = new ComboBox {
        Width = 250, ItemsSource = _activities,
        SelectedValuePath = "set_id", DisplayMemberPath = "set_id"
      };
      lActivity.SetResourceReference(FrameworkElement.StyleProperty, "ConfigCombo");
      lActivity.SetBinding(Selector.SelectedValueProperty,
        new Binding("set_id") { Converter = DbNullConverter.Value });
      _activityRow = Row(T.Or("lblActivity", "Activiteit"), null, lActivity);
      lStack.Children.Add(_activityRow);

      CheckBox lWeb = Switch("web_active", "Online");
      lWeb.Margin = new Thickness(18, 0, 0, 0);
      lStack.Children.Add(Row(T.Or("lblChannels", "Kanalen"), null, Line(Switch("client_active", "TorveNo"), lWeb)));
      return lStack;
    }

    // De kortingssoort is wederzijds uitsluitend maar de tabel kent drie kolommen; het getal ernaast is
    // gebonden aan de kolom van de gekozen soort (DiscountKind_Checked).
    private UIElement DiscountCard() {
      // The three kind segments use their own radio group, separate from the groups in the filter
      // bar.
      var lStack = new StackPanel();

      _percent = Segment("actiondiscount", T.Or("lblDiscountPercent", "Korting %"));
      _fixed = Segment("actiondiscount", T.Or("lblFixedAmount", "Vast bedrag"));
      _price = Segment("actiondiscount", T.Or("lblActionPromoPrice", "Actieprijs"));
      // Each segment moves the current amount to its own column; ShowDetail suppresses this while
      // it sets the segment itself.
      _percent.Checked += (s, e) => DiscountKind_Checked(DiscountPercent);
      _fixed.Checked += (s, e) => DiscountKind_Checked(DiscountFixed);
      _price.Checked += (s, e) => DiscountKind_Checked(DiscountPrice);

      // Left unbound here; ShowDetail calls BindDiscount once it knows the kind.
      _discount = new TextBox { Width = 100, Margin = new Thickness(10, 0, 0, 0), MaxLength = 12 };
      _discount.SetResourceReference(FrameworkElement.StyleProperty, "ConfigNumber");

      lStack.Children.Add(Row(T.Or("lblDiscountKind", "Soort"), T.Or("lblDiscountKindHelp", "het ene wist het andere · max. 100 %"), Line(Segments(_percent, _fixed, _price), _discount), aFirst: true));

      // Pro rata is a money field with a euro suffix and is shown in the codes list only.
      _proRataRow = Row(T.Or("lblProrata", "Pro rata"), null, Field("pro_rata_amount", 110, 12, "money", "€"));
      lStack.Children.Add(_proRataRow);
      return lStack;
    }

    /// <summary>
    /// The restriction chip shows counts from _targetCounts; changing the targets needs a saved
    /// action, see ChooseItems.
    /// </summary>
    private UIElement TargetsCard() {
      var lStack = new StackPanel();

      lStack.Children.Add(Row(T.Or("lblValidallsubs", "Alle abonnementen"), null, Switch("valid_all"), aFirst: true));
      lStack.Children.Add(Row(T.Or("TABARTICLES", "Artikels"), T.Or("lblValidAllArticlesHelp", "korting op alle artikels"), Switch("valid_all_articles")));
      Border lChip = Chip("ChipNeutral", out _targetsChip);
      lStack.Children.Add(Row(T.Or("lblRestrictTo", "Beperken tot"), T.Or("lblEmptyIsAll", "leeg = alles"), Line(lChip, SetupButton(T.Or("lbledit", "Bewerken") + " ›", (s, e) => ChooseItems()))));
      return lStack;
    }

    private UIElement ValidityCard() {
      var lStack = new StackPanel();

      TextBlock lFrom = new TextBlock {
        Text = T.Or("lblEnd", "Einde"), Margin = new Thickness(12, 0, 8, 0), VerticalAlignment = VerticalAlignment.Center, FontSize = 13
      };
      lFrom.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
      lStack.Children.Add(Row(T.Or("lblBegin", "Begin"), null, Line(Date("valid_from"), lFrom, Date("valid_to")), aFirst: true));

      TextBlock lTill = new TextBlock {
        Text = T.Or("lblTill", "tot"), Margin = new Thickness(12, 0, 8, 0), VerticalAlignment = VerticalAlignment.Center, FontSize = 13
      };
      lTill.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
      _reservationRow = Row(T.Or("lblreservationfrom", "Reservatie van"), null, Line(Date("booked_from"), lTill, Date("booked_to")));
      lStack.Children.Add(_reservationRow);

      var lDays = new StackPanel { Orientation = Orientation.Horizontal };
      Style lDayStyle = DayChipStyle();
      // Loop index i binds to lNames[i], so index 0 is Monday and 6 is Sunday; the label comes
      // from VoucherListItem.DayName with the same index.
      string[] lNames = { "monday", "tuesday", "wednesday", "thursday", "friday", "saturday", "sunday" };
      for (int lDay = 0; lDay < 7; lDay++) {
        string lField = lNames[lDay];
        var lDayButton = new ToggleButton { Content = VoucherListItem.DayName(lDay), Style = lDayStyle };
        lDayButton.SetBinding(ToggleButton.IsCheckedProperty, new Binding(lField) { Converter = DbNullConverter.Bool });
        lDays.Children.Add(lDayButton);
      }
      _daysRow = Row(T.Or("lblDays", "Dagen"), null, lDays);
      lStack.Children.Add(_daysRow);

      Border lChip = Chip("ChipNeutral", out _birthdayChip);
      _birthdayRow = Row(T.Or("LBLBIRTHDAY", "Verjaardag"), null, Line(lChip, SetupButton(T.Or("lblSetup", "Instellen") + " ›", (s, e) => EditBirthday())));
      lStack.Children.Add(_birthdayRow);
      return lStack;
    }

    // Zeven ronde knopjes in een rij: de klassieke dagen-picker. Niet de segmenten hierboven: die zijn
    // wederzijds uitsluitend; hier staat elke dag apart aan of uit.
    private static Style DayChipStyle() {
      // Each day toggles on its own; hover and checked only change brushes and weight, and a
      // disabled button fades to 60 percent.
      return new Style(typeof(ToggleButton)) {
        Setters = {
          new Setter(FrameworkElement.WidthProperty, 36d),
          new Setter(FrameworkElement.HeightProperty, 28d),
          new Setter(FrameworkElement.MarginProperty, new Thickness(0, 0, 5, 0)),
          new Setter(FrameworkElement.CursorProperty, Cursors.Hand),
          new Setter(FrameworkElement.FocusVisualStyleProperty, null),
          new Setter(Control.FontSizeProperty, 12d),
          new Setter(Control.TemplateProperty, (ControlTemplate)System.Windows.Markup.XamlReader.Parse(
            "<ControlTemplate xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' "
            + "xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml' TargetType='ToggleButton'>"
            + "<Border x:Name='b' CornerRadius='6' Background='{DynamicResource CardGridRow}' "
            + "BorderBrush='{DynamicResource CardToolBorder}' BorderThickness='1'>"
            + "<TextBlock x:Name='t' Text='{TemplateBinding Content}' FontSize='{TemplateBinding FontSize}' "
            + "Foreground='{DynamicResource CardGridMuted}' HorizontalAlignment='Center' VerticalAlignment='Center' />"
            + "</Border><ControlTemplate.Triggers>"
            + "<Trigger Property='IsMouseOver' Value='True'><Setter TargetName='b' Property='Background' "
            + "Value='{DynamicResource CardGridSelect}' /></Trigger>"
            + "<Trigger Property='IsChecked' Value='True'>"
            + "<Setter TargetName='b' Property='Background' Value='{DynamicResource CardPrimary}' />"
            + "<Setter TargetName='b' Property='BorderBrush' Value='{DynamicResource CardPrimary}' />"
            + "<Setter TargetName='t' Property='Foreground' Value='White' />"
            + "<Setter TargetName='t' Property='FontWeight' Value='SemiBold' />"
            + "</Trigger>"
            + "<Trigger Property='IsEnabled' Value='False'><Setter TargetName='b' Property='Opacity' Value='0.6' /></Trigger>"
            + "</ControlTemplate.Triggers></ControlTemplate>"))
        }
      };
    }

    private UIElement UsageCard() {
      var lStack = new StackPanel();

      lStack.Children.Add(Row(T.Or("lblsingleuse", "Eenmalig"), T.Or("lblPerMember", "per lid"), Switch("single_use"), aFirst: true));
      _maxUses = Field("max_uses", 110, 6, "int");
      // Typed text that MemberConfigUi.IsDigits rejects is marked handled and does not reach the
      // box.
      _maxUses.PreviewTextInput += (s, e) => { if (!MemberConfigUi.IsDigits(e.Text)) e.Handled = true; };
      lStack.Children.Add(Row(T.Or("lblmaxnumber", "Max. aantal"), T.Or("lblMaxUsesHelp", "leeg = onbeperkt · wist Eenmalig"), _maxUses));

      // Three characters at most for the person counts, with the same digit check as the maximum.
      TextBox lMin = Field("min_persons", 60, 3, "int"), lMax = Field("max_persons", 60, 3, "int");
      lMin.PreviewTextInput += (s, e) => { if (!MemberConfigUi.IsDigits(e.Text)) e.Handled = true; };
      lMax.PreviewTextInput += (s, e) => { if (!MemberConfigUi.IsDigits(e.Text)) e.Handled = true; };
      TextBlock lMinLabel = new TextBlock { Text = T.Or("LBLMIN", "Min."), Margin = new Thickness(0, 0, 8, 0), VerticalAlignment = VerticalAlignment.Center, FontSize = 13 };
      lMinLabel.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
      TextBlock lMaxLabel = new TextBlock { Text = T.Or("lblMax", "Max."), Margin = new Thickness(12, 0, 8, 0), VerticalAlignment = VerticalAlignment.Center, FontSize = 13 };
      lMaxLabel.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
      lStack.Children.Add(Row(T.Or("lblNbrPersons", "Aantal personen"), T.Or("msgActionPersonsHelp", "min. = vanaf zoveel personen · max. = zoveel plaatsen krijgen de korting"), Line(lMinLabel, lMin, lMaxLabel, lMax)));

      lStack.Children.Add(Row(T.Or("lblActionLinkEnabled", "Toepasbaar via link"), T.Or("msgActionLinkEnabledHelp", "?promocode=CODE achter de link van de boekingswizard"), Switch("link_enabled")));

      // The chip starts green; RefreshDerived switches it to neutral when the action has no uses.
      _usesChipBorder = Chip("ChipGreen", out _usesChip);
      _usesLast = ConfigCode.Note(null);
      _usesLast.FontSize = 12;
      _usesLast.Margin = new Thickness(10, 0, 0, 0);
      lStack.Children.Add(Row(T.Or("lblUsed", "Gebruikt"), null, Line(_usesChipBorder, _usesLast, SetupButton(T.Or("lblViewCaption", "Bekijken") + " ›", (s, e) => ShowUses()))));
      return lStack;
    }

    #region Filters

    /// <summary>
    /// Builds one RowFilter from the list type, the optional active test and the search term; each
    /// part also keeps rows with action_id below 1, so rows without a positive id stay visible in
    /// every list. Afterwards it sets the visibility of rows and cards for the view, updates the
    /// count, and selects the previous row if it still passes, otherwise the first.
    /// </summary>
    private void SetFilterView() {
      if (_list == null || _table == null)
        return;
      // The text being typed is committed first, so it is in the row before the filter might hide
      // that row.
      CommitFocused();
      DataRow lKeep = _current?.Row;
      int lView = View;
      string lFilter;
      switch (lView) {
        // An activity action is one with a set_id; articles use item_id and multi-activities
        // multi_set_id.
        case ViewActivities: lFilter = "(set_id IS NOT NULL OR action_id < 1)"; break;
        case 2: lFilter = "(item_id IS NOT NULL OR action_id < 1)"; break;
        case 3: lFilter = "(multi_set_id IS NOT NULL OR action_id < 1)"; break;
        // Promo codes are the rows with none of the three target ids.
        default: lFilter = "((set_id IS NULL AND item_id IS NULL AND multi_set_id IS NULL) OR action_id < 1)"; break;
      }
      if (_onlyActive.IsChecked == true) {
        // DataView expressions take date literals between # in month/day/year order, hence the
        // invariant culture. A row counts as active when at least one channel is on and valid_to
        // is empty or not before today.
        lFilter += string.Format(System.Globalization.CultureInfo.InvariantCulture,
          " AND (((client_active = true OR web_active = true) AND (valid_to IS NULL OR valid_to >= #{0:MM/dd/yyyy}#)) OR action_id < 1)", Today);
      }
      string lWord = (_search.Text ?? string.Empty).Trim();
      if (lWord.Length > 0) {
        // The term is escaped by LikeValue and matched anywhere inside the name or the promo code.
        string lValue = LikeValue(lWord);
        lFilter += " AND (action_name LIKE '*" + lValue + "*' OR promo_code LIKE '*" + lValue + "*')";
      }
      try {
        // A filter the view rejects is only logged; the steps below still run.
        _table.DefaultView.RowFilter = lFilter;
      }
      catch (Exception lEx) {
        DebugLog.Warn("acties: filter: " + lEx.Message, "Actions");
      }
      bool lCodes = lView == ViewCodes;
      bool lPrograms = lView == ViewActivities;
      Visibility lEur = lCodes ? Visibility.Visible : Visibility.Collapsed;
      // Promo code, pro rata, targets, birthday and usage belong to promo codes only.
      foreach (UIElement lShow in new UIElement[] { _promoRow, _proRataRow, _targetsCard, _birthdayRow, _usageCard })
        lShow.Visibility = lEur;
      _activityRow.Visibility = lPrograms ? Visibility.Visible : Visibility.Collapsed;
      // Reservation dates and weekdays apply to codes and activities, not to articles or
      // multi-activities.
      Visibility lValidity = (lCodes || lPrograms) ? Visibility.Visible : Visibility.Collapsed;
      _reservationRow.Visibility = lValidity;
      _daysRow.Visibility = lValidity;

      SetListHead();
      var lRows = _table.DefaultView.Cast<DataRowView>().ToList();
      // Falls back to the first row when the previous row no longer passes, and to null when
      // nothing does.
      DataRowView lSelected = lRows.FirstOrDefault(r => r.Row == lKeep) ?? lRows.FirstOrDefault();
      _list.SelectedItem = lSelected;
      // A null selection does not reach ShowDetail through the selection handler, so the empty
      // state is shown here.
      if (lSelected == null) {
        ShowDetail(null);
        return;
      }
      _list.ScrollIntoView(lSelected);
      // Skipped when the row is already current, so the detail is not rebuilt twice after the
      // selection handler ran.
      if (!ReferenceEquals(lSelected, _current))
        ShowDetail(lSelected);
    }

    /// <summary>
    /// Escapes a term for a LIKE pattern in a DataView filter: *, %, [ and ] are wrapped in
    /// brackets so they match literally, and a single quote is doubled so it can't end the string
    /// literal. For example 50%* becomes 50[%][*] and d'Or becomes d''Or.
    /// </summary>
    private static string LikeValue(string aText) {
      var lText = new StringBuilder();
      for (int lIndex = 0; lIndex < aText.Length; lIndex++) {
        char lChar = aText[lIndex];
        if (lChar == '*' || lChar == '%' || lChar == '[' || lChar == ']')
          lText.Append('[').Append(lChar).Append(']');
        else if (lChar == '\'')
          lText.Append("''");
        else
          lText.Append(lChar);
      }
      return lText.ToString();
    }

    // Het totaal van deze soort, niet van de hele tabel.
    private void SetListHead() {
      // Takes the label of the checked type button and the count of the filtered view, so the
      // number follows type, state and search together.
      string lWhat = _types[View].Content as string ?? string.Empty;
      _listHead.Text = string.Format("{0} ({1})", lWhat.ToUpper(), _table.DefaultView.Count);
    }

    /// <summary>
    /// With no selection any step goes to the first row; otherwise a step past either end does
    /// nothing. With rows 0 to 4 and row 4 selected, Step(1) asks for 5 and the selection stays.
    /// </summary>
    private void Step(int aDelta) {
      int lIndex = _list.SelectedIndex < 0 ? 0 : _list.SelectedIndex + aDelta;
      if (lIndex < 0 || lIndex >= _list.Items.Count)
        return;
      _list.SelectedIndex = lIndex;
      _list.ScrollIntoView(_list.SelectedItem);
    }

    /// <summary>
    /// Commits the focused box into the old row before switching, then shows the form only for a
    /// live row. The discount kind is read from the column that holds a decimal, checked as fixed
    /// amount, then fixed price, else percent; _showing keeps the resulting Checked event from
    /// moving amounts between columns.
    /// </summary>
    private void ShowDetail(DataRowView aRow) {
      CommitFocused();
      _current = aRow;
      bool lShow = aRow != null && aRow.Row.RowState != DataRowState.Deleted && aRow.Row.RowState != DataRowState.Detached;
      _detail.Visibility = lShow ? Visibility.Visible : Visibility.Collapsed;
      _empty.Visibility = lShow ? Visibility.Collapsed : Visibility.Visible;
      _remove.IsEnabled = lShow;
      if (!lShow) {
        _detail.DataContext = null;
        return;
      }
      _showing = true;
      try {
        // Setting DataContext rebinds every field of the form to this row.
        _detail.DataContext = aRow;
        int lKind = aRow.Row["fixed_amount"] is decimal ? DiscountFixed
          : aRow.Row["fixed_price"] is decimal ? DiscountPrice : DiscountPercent;
        (lKind == DiscountPrice ? _price : lKind == DiscountFixed ? _fixed : _percent).IsChecked = true;
        // Called directly because checking a segment that is already checked raises no Checked
        // event, and _showing blocks the handler anyway.
        BindDiscount(lKind);
        RefreshDerived();
      }
      finally {
        _showing = false;
      }
    }

    // De statuschip en de maker in de kop, en de chips voor doelen, verjaardag en gebruik.
    private void RefreshDerived() {
      // The status is chosen in order: expired, then inactive when neither channel is on, then
      // planned when valid_from is after today, else active. A row with web_active on and
      // valid_from tomorrow is planned; once past its valid_to it is expired whatever its
      // channels.
      if (_current == null || _current.Row.RowState == DataRowState.Deleted || _current.Row.RowState == DataRowState.Detached)
        return;
      DataRow lRow = _current.Row;
      string lStyle, lState;
      if (IsExpired(lRow)) {
        lStyle = "ChipGrey";
        lState = T.Or("lblexpired", "Verlopen");
      }
      else if (!(lRow["client_active"] is bool b1 && b1) && !(lRow["web_active"] is bool b2 && b2)) {
        lStyle = "ChipOrange";
        lState = T.Or("lblInactive", "Niet actief");
      }
      else if (lRow["valid_from"] is DateTime lFrom && lFrom.Date > Today) {
        lStyle = "ChipBlue";
        lState = T.Or("lblplanned", "Gepland");
      }
      else {
        lStyle = "ChipGreen";
        lState = T.Or("lblActive", "Actief");
      }
      _headChip.SetResourceReference(FrameworkElement.StyleProperty, lStyle);
      _headChipText.Text = lState;
      // The creator line stays empty when created_by is blank.
      string lBy = lRow["created_by"] as string;
      _headBy.Text = string.IsNullOrWhiteSpace(lBy) ? string.Empty : T.Or("lblcreatedby", "Aangemaakt door") + " " + lBy;

      // A row without a stored id gets 0, so its target chip reads everything and the use chip
      // shows a dash.
      int lId = SavedId(_current);
      // Both counts come from the same cached entry; two articles and one activity produce 2
      // artikels · 1 activiteit, with the singular word for a count of 1.
      int lCount = lId > 0 && _targetCounts.TryGetValue(lId, out (int Articles, int Activities) lUses) ? lUses.Articles : 0;
      int lCount1 = lId > 0 && _targetCounts.TryGetValue(lId, out lUses) ? lUses.Activities : 0;
      var lParts = new List<string>();
      if (lCount > 0)
        lParts.Add(string.Format("{0} {1}", lCount, lCount == 1 ? T.Or("lblArticleLower", "artikel") : T.Or("lblArticlesLower", "artikels")));
      if (lCount1 > 0)
        lParts.Add(string.Format("{0} {1}", lCount1, lCount1 == 1 ? T.Or("lblActivityLower", "activiteit") : T.Or("lblActivitiesLower", "activiteiten")));
      _targetsChip.Text = lParts.Count > 0 ? string.Join(" · ", lParts) : T.Or("lblEverything", "alles");
      _birthdayChip.Text = BirthdayCaption(lRow);

      int lUses1 = UseCount(lId);
      if (lUses1 > 0) {
        _usesChipBorder.SetResourceReference(FrameworkElement.StyleProperty, "ChipGreen");
        _usesChip.Text = string.Format("{0} {1}", lUses1, T.Or("lblTimesLower", "keer"));
      }
      else {
        _usesChipBorder.SetResourceReference(FrameworkElement.StyleProperty, "ChipNeutral");
        // A saved action without uses reads not yet; a row without a stored id has no uses to
        // count.
        _usesChip.Text = lId > 0 ? T.Or("lblNotUsed", "nog niet") : "-";
      }
      // Last use in the current culture's general date and short time format, or nothing when
      // used_on is empty.
      _usesLast.Text = lRow["used_on"] is DateTime lUsed ? T.Or("lblLastLower", "laatst") + " " + lUsed.ToString("g", CultureInfo.CurrentCulture) : string.Empty;
    }

    /// <summary>
    /// An action expires the day after valid_to: a valid_to equal to today still counts as valid,
    /// and an empty valid_to never expires.
    /// </summary>
    private bool IsExpired(DataRow r) { return r["valid_to"] is DateTime to && to.Date < Today; }

    /// <summary>
    /// Looks up the use count once per action id and caches it, including the 0 stored after a
    /// failed lookup; ShowUses removes the entry so the next call queries again.
    /// </summary>
    private int UseCount(int aId) {
      if (aId <= 0)
        return 0;
      if (_useCounts.TryGetValue(aId, out int lCount))
        return lCount;
      try {
        lCount = new ClubAction(_user, aId).UseCount;
      }
      catch (Exception lEx) {
        DebugLog.Warn("acties: gebruik tellen: " + lEx.Message, "Actions");
        lCount = 0;
      }
      _useCounts[aId] = lCount;
      return lCount;
    }

    /// <summary>
    /// Groups targets by action id and counts article and activity targets per group. On failure
    /// the previous dictionary stays, so the chips keep older counts rather than dropping to zero.
    /// </summary>
    private void ReadTargetCounts() {
      try {
        _targetCounts = _actions.GetTargetsByAction().ToDictionary(
          g => g.Key,
          g => (g.Count(t => t.Item1 == ActionTargetType.Article),
                g.Count(t => t.Item1 == ActionTargetType.Activity)));
      }
      catch (Exception lEx) {
        DebugLog.Warn("acties: doelen tellen: " + lEx.Message, "Actions");
      }
    }

    // De verjaardag heeft een modus en een dagenvenster; het venster wordt alleen getoond als het niet 0-0 is.
    private static string BirthdayCaption(DataRow r) {
      // A missing or non-byte mode counts as 0, and missing day windows as 0.
      byte lMode = r["birthday_mode"] is byte mode ? mode : (byte)0;
      int lBefore = r["birthday_days_before"] is int before ? before : 0;
      int lAfter = r["birthday_days_after"] is int after ? after : 0;
      switch ((ActionBirthdayMode)lMode) {
        case ActionBirthdayMode.Day:
          // The window is added only when it differs from 0-0; with 2 days before and 3 after the
          // caption ends in −2 / +3.
          return lBefore == 0 && lAfter == 0 ? T.Or("lblbirthdayday", "Op de verjaardag") : string.Format("{0} −{1} / +{2}", T.Or("lblbirthdayday", "Op de verjaardag"), lBefore, lAfter);
        case ActionBirthdayMode.Week:
          return T.Or("lblbirthdayweek", "In de week van de verjaardag");
        case ActionBirthdayMode.Month:
          return T.Or("lblbirthdaymonth", "In de maand van de verjaardag");
        // Mode 0 or any other value outside the three modes shows a dash.
        default:
          return "-";
      }
    }

    // De samenvatting in de lijst: de code of activiteit, de korting en een eventuele verjaardag.
    private string Summary(DataRow r) {
      // An expired row shows only the expired word, without code or discount.
      if (IsExpired(r))
        return T.Or("lblExpiredLower", "verlopen");
      var lParts = new List<string>();
      // Uses the window's current view, so the promo code appears only in the codes list and the
      // set id only in the activities list.
      int lKind = View;
      if (lKind == ViewCodes && r["promo_code"] is string lCode && lCode.Trim().Length > 0)
        lParts.Add(lCode.Trim());
      if (lKind == ViewActivities && r["set_id"] is string lSet && lSet.Length > 0)
        lParts.Add(lSet);
      CultureInfo lFormat = CultureInfo.CurrentCulture;
      // Only one discount is shown, percent first; a percent above 100 is shown as 100, and 12.5
      // shows as −12.5 % with the culture's decimal separator.
      if (r["discount_amount"] is decimal lPct)
        lParts.Add("−" + Math.Min(100m, lPct).ToString("0.##", lFormat) + " %");
      else if (r["fixed_amount"] is decimal lAmount)
        lParts.Add("− € " + lAmount.ToString("N" + Math.Max(0, _user?.NumberOfDecimals ?? 2), lFormat));
      else if (r["fixed_price"] is decimal lPrice)
        lParts.Add(T.Or("lblActionPromoPrice", "Actieprijs").ToLower() + " € " + lPrice.ToString("N" + Math.Max(0, _user?.NumberOfDecimals ?? 2), lFormat));
      if (r["birthday_mode"] is byte lMode && lMode > 0)
        lParts.Add(T.Or("lblBirthdayLower", "verjaardag"));
      return string.Join(" · ", lParts);
    }

    #endregion

    #region Opslaan, toevoegen, verwijderen

    /// <summary>
    /// The save button doubles as the dirty flag: Ctrl+S and the close prompt both read its
    /// IsEnabled.
    /// </summary>
    private void SetButtons() {
      _save.IsEnabled = ConfigChanges.HasRealChanges(_table);
      RecordState = _save.IsEnabled ? ConfigRecordState.Dirty : ConfigRecordState.Saved;
    }

    private void MarkEdited() {
      SetButtons();
    }

    /// <summary>
    /// Most fields write their column on lost focus; this pushes the focused box's text into the
    /// row now, so saving, switching rows, filtering or closing see what was typed. Other focused
    /// controls are left alone.
    /// </summary>
    private static void CommitFocused() {
      FrameworkElement lFocused = Keyboard.FocusedElement as FrameworkElement;
      (lFocused as TextBox)?.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
    }

    // De doelkolom hangt van de soort af; het formaat blijft gelijk.
    private void BindDiscount(int aKind) {
      // Percent gets a % suffix and both money kinds a € suffix; all three use the money format.
      ConfigForm.SetSuffix(_discount, aKind == DiscountPercent ? "%" : "€");
      // Replacing the binding detaches the box from the column of the previous kind.
      _discount.SetBinding(TextBox.TextProperty, new Binding(DiscountColumns[aKind]) { Converter = _cells, ConverterParameter = "money" });
    }

    // Het bestaande getal verhuist naar de kolom van de nieuwe soort: wie wisselt hoeft het niet opnieuw te typen.
    private void DiscountKind_Checked(int aKind) {
      // Ignored while ShowDetail sets the segment, so showing a row never writes to it.
      if (_showing || _current == null)
        return;
      CommitFocused();
      DataRow lRow = _current.Row;
      // Takes the first decimal among the three columns in DiscountColumns order; after the rules
      // below, at most one of them should hold a value.
      object lAmount = DiscountColumns.Select(c => lRow[c]).FirstOrDefault(v => v is decimal);
      // Rebound first, so the box shows the new column once the value lands in it.
      BindDiscount(aKind);
      // Writing the new column raises ColumnChanged, whose rules clear the other two; switching a
      // 15 percent discount to fixed amount leaves fixed_amount 15 and discount_amount empty.
      if (lAmount is decimal)
        lRow[DiscountColumns[aKind]] = lAmount;
    }

    // Regels die de tabel anders als fout zou melden: einde niet vóór begin, één kortingssoort (max. 100 %)
    // en Eenmalig tegenover een maximum aantal.
    private void Table_ColumnChanged(object sender, DataColumnChangeEventArgs e) {
      // Corrections written below raise ColumnChanged again; _applying makes those nested calls
      // return at once, so only the outer call reaches MarkEdited and RefreshDerived.
      if (_applying || _saving || e.Row.RowState == DataRowState.Deleted)
        return;
      _applying = true;
      try {
        DataRow lRow = e.Row;
        // A valid_to before valid_from is moved up to valid_from; this check runs on any column
        // change, not only on the dates.
        if (lRow["valid_from"] is DateTime lFrom && lRow["valid_to"] is DateTime lTo && lTo < lFrom)
          lRow["valid_to"] = lFrom;
        switch (e.Column.ColumnName) {
          case "discount_amount":
            // Setting one discount kind clears the other two, and a percent above 100 is stored as
            // 100, so 150 becomes 100.
            if (lRow["discount_amount"] is decimal lPct) {
              lRow["fixed_amount"] = DBNull.Value;
              lRow["fixed_price"] = DBNull.Value;
              if (lPct > 100)
                lRow["discount_amount"] = 100m;
            }
            break;
          case "fixed_amount":
            if (lRow["fixed_amount"] is decimal) {
              lRow["discount_amount"] = DBNull.Value;
              lRow["fixed_price"] = DBNull.Value;
            }
            break;
          case "fixed_price":
            if (lRow["fixed_price"] is decimal) {
              lRow["discount_amount"] = DBNull.Value;
              lRow["fixed_amount"] = DBNull.Value;
            }
            break;
          case "single_use":
            // Single use and a maximum exclude each other: turning single use on clears max_uses,
            // and entering a maximum turns single use off.
            if (lRow["single_use"] is bool lOne && lOne && lRow["max_uses"] != DBNull.Value)
              lRow["max_uses"] = DBNull.Value;
            break;
          case "max_uses":
            if (lRow["max_uses"] is int)
              lRow["single_use"] = false;
            break;
        }
      }
      catch (Exception lEx) {
        // A failing correction is logged; the edit that caused it stays in the row.
        DebugLog.Warn("acties: regels: " + lEx.Message, "Actions");
      }
      finally {
        _applying = false;
      }
      MarkEdited();
      // Only the shown row has chips to redraw; list items update through their own bindings.
      if (_current != null && ReferenceEquals(e.Row, _current.Row))
        RefreshDerived();
    }

    // Slaat op en sluit alleen als het opslaan lukt; een mislukking houdt het venster open met een melding.
    private void Save() {
      if (!Persist())
        return;
      // Set before Close so Window_Closing does not ask again.
      _closeConfirmed = true;
      Close();
    }

    // Wegschrijven zonder het venster te sluiten. `False` bij een databasefout.
    private bool Persist() {
      // The focused field is committed first so its text is part of the update.
      CommitFocused();
      // Keeps the column rules and the dirty refresh out of any column change raised during
      // Update.
      _saving = true;
      try {
        _actions.Update();
      }
      catch (Exception lEx) {
        DebugLog.Warn("acties: opslaan: " + lEx, "Actions");
        // The message is shown here; returning false lets Save and Window_Closing keep the window
        // open.
        MessageDialog.Warn(this, lEx.Message);
        return false;
      }
      finally {
        _saving = false;
      }
      _user.Actions = null;     // de volgende `user.Actions` leest opnieuw
      _user.RefreshMyTorveNo("ACTION");
      Saved = true;
      return true;
    }

    // Sluiten met open wijzigingen: eerst de focus afronden, dan vragen of er opgeslagen moet worden.
    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
      // Already decided by Save or by an earlier pass through this handler.
      if (_closeConfirmed)
        return;
      // Committing the focused box may raise ColumnChanged and enable the save button, so this
      // must come before the IsEnabled check.
      CommitFocused();
      if (!_save.IsEnabled)
        return;
      // Three outcomes: null cancels closing, true saves first and closes only when that succeeds,
      // false closes without saving.
      bool? lAnswer = MessageDialog.AskChoice(this, T.Or("msgSaveChanges", "Wijzigingen opslaan?"), null, T.Or("btnSave", "Opslaan"), T.Or("btnDontSave", "Niet opslaan"));
      if (lAnswer == null) { // annuleren
        e.Cancel = true;
        return;
      }
      if (lAnswer == true) {
        if (!Persist()) { // niet geslaagd: form open laten
          e.Cancel = true;
          return;
        }
      }
      _closeConfirmed = true;
    }

    /// <summary>
    /// Appends a row through AddNew with the employee as creator and selects it; the new row is
    /// taken as the last row of the table.
    /// </summary>
    private void Add() {
      try {
        CommitFocused();
        _actions.AddNew(Employee);
        DataRow lRow = _table.Rows[_table.Rows.Count - 1];
        SetListHead();
        // When the new row does not pass the current filter it has no view item, and the selection
        // and detail stay as they were.
        DataRowView lAdded = _table.DefaultView.Cast<DataRowView>().FirstOrDefault(v => v.Row == lRow);
        if (lAdded != null) {
          _list.SelectedItem = lAdded;
          _list.ScrollIntoView(lAdded);
        }
        MarkEdited();
        // De focus pas zetten nadat het detail opgebouwd is.
        Dispatcher.BeginInvoke(new Action(() => {
          // Queued at Input priority, so it runs after the selection has rebuilt the detail and
          // the name box is bound to the new row.
          _name.Focus();
          _name.SelectAll();
        }), DispatcherPriority.Input);
      }
      catch (Exception lEx) {
        DebugLog.Warn("acties: toevoegen: " + lEx, "Actions");
        MessageDialog.Warn(this, lEx.Message);
      }
    }

    /// <summary>
    /// Refuses when nothing live is selected or when a stored action is still linked to a
    /// subscription; otherwise it deletes and selects a neighbour.
    /// </summary>
    private void Remove() {
      try {
        CommitFocused();
        STACTIONRow lRow = _current?.Row as STACTIONRow;
        if (lRow == null || lRow.RowState == DataRowState.Deleted)
          return;
        // Niet verwijderen zolang een abonnement naar de actie verwijst.
        if (lRow.action_id > 0 && new ClubAction(_user, lRow).GetSubscriptionLinks().Count > 0) {
          MessageDialog.Warn(this, T.Get("mskSubInUseCannotDelete"));
          return;
        }
        // The index is kept so the row that moves into its place is selected; deleting the last of
        // four rows, index 3, selects index 2.
        int lIndex = Math.Max(0, _list.SelectedIndex);
        // A stored row is marked for deletion at the next Update and leaves the default view; a
        // row added in this session is removed from the table at once.
        lRow.Delete();
        MarkEdited();
        SetListHead();
        if (_list.Items.Count > 0) {
          _list.SelectedIndex = Math.Min(lIndex, _list.Items.Count - 1);
          ShowDetail(_list.SelectedItem as DataRowView);
        }
        else {
          ShowDetail(null);
        }
      }
      catch (Exception lEx) {
        DebugLog.Warn("acties: verwijderen: " + lEx, "Actions");
        MessageDialog.Warn(this, lEx.Message);
      }
    }

    #endregion

    /// <summary>
    /// Returns the stored action id, or 0 for a row that has none in the database yet: added,
    /// detached, deleted, or with an id of 0 or below. Translation, uses and targets all depend on
    /// it.
    /// </summary>
    private static int SavedId(DataRowView aRow) {
      STACTIONRow r = aRow?.Row as STACTIONRow;
      if (r == null || r.RowState == DataRowState.Added || r.RowState == DataRowState.Detached || r.RowState == DataRowState.Deleted || r.action_id <= 0)
        return 0;
      return r.action_id;
    }

    // De vertaalknop: alleen voor een opgeslagen actie.
    private void Translate() {
      // Both checks give an informational message instead of opening the translation window.
      if (_current == null) {
        MessageDialog.Info(this, T.Or("msgSelectRow", "Selecteer eerst een rij."));
        return;
      }
      if (SavedId(_current) <= 0) {
        MessageDialog.Info(this, T.Or("msgSaveFirst", "Sla eerst op."));
        return;
      }
      try {
        TranslationWindow.ShowFor(this, _user, new ClubAction(_user, (STACTIONRow)_current.Row));
      }
      catch (Exception lEx) {
        DebugLog.Warn("acties: vertalen: " + lEx, "Actions");
        MessageDialog.Warn(this, lEx.Message);
      }
    }

    // Toont het gebruik van een opgeslagen actie.
    private void ShowUses() {
      // Uses are recorded against a stored id, so a new row must be saved first.
      int lId = SavedId(_current);
      if (lId <= 0) {
        MessageDialog.Info(this, T.Or("msgSaveFirst", "Sla eerst op."));
        return;
      }
      try {
        var lWindow = new SubscriptionActionUsesWindow(this, _user, lId);
        lWindow.ShowDialog();
        // Opgeslagen betekent: er is iets verwijderd, dus het aantal op de chip is niet meer goed.
        if (lWindow.Saved) {
          // Removing the cache entry makes UseCount query again inside RefreshDerived.
          _useCounts.Remove(lId);
          RefreshDerived();
        }
      }
      catch (Exception lEx) {
        DebugLog.Warn("acties: gebruik: " + lEx, "Actions");
        MessageDialog.Warn(this, lEx.Message);
      }
    }

    // De verjaardagsinstellingen van de huidige rij in een dialoog.
    private void EditBirthday() {
      // Needs no stored id: the dialog receives the row itself.
      CommitFocused();
      STACTIONRow lRow = _current?.Row as STACTIONRow;
      if (lRow == null)
        return;
      var lDialog = new SubscriptionActionBirthdayWindow(this, _user, lRow);
      // Either outcome may have changed birthday columns, so the dirty state and chips are
      // refreshed.
      if (lDialog.ShowDialog() == true || lDialog.SavedOnClose) {
        MarkEdited();
        RefreshDerived();
      }
    }

    // Doelartikels en -activiteiten kiezen; alleen voor een opgeslagen actie.
    private void ChooseItems() {
      // Targets are kept per action id, so a new row must be saved first.
      int lId = SavedId(_current);
      if (lId <= 0) {
        MessageDialog.Info(this, T.Or("msgSaveFirst", "Sla eerst op."));
        return;
      }
      try {
        var lWindow = new SubscriptionActionItemsWindow(this, _user, new ClubAction(_user, lId));
        lWindow.ShowDialog();
        if (lWindow.Saved) {
          // Re-reads the counts of all actions, not just this one, before redrawing the chip.
          ReadTargetCounts();
          RefreshDerived();
        }
      }
      catch (Exception lEx) {
        DebugLog.Warn("acties: doelen: " + lEx, "Actions");
        MessageDialog.Warn(this, lEx.Message);
      }
    }
  }
}
