using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
  #region Period selection

  // A search period: either a named period (today, this week, ...) or one
  // carrying FROM/TO dates (before / since / on / between).  Range() turns
  // the selection into the actual dates to search.
  public class PeriodSelection : ObservableObject
  {
    #region Construction

    public PeriodSelection(SearchPeriod aDefault = SearchPeriod.None)
    {
      Default = aDefault;
      _period = aDefault;
    }

    #endregion

    #region Properties

    // Restored by Reset().
    public SearchPeriod Default { get; set; }

    private SearchPeriod _period;
    public SearchPeriod Period
    {
      get { return _period; }
      set
      {
        // HasRange and IsSingleDate derive from Period, so they are raised only when Period really
        // changed.
        if (Set(ref _period, value))
        {
          OnPropertyChanged("HasRange");
          OnPropertyChanged("IsSingleDate");
        }
      }
    }

    private DateTime? _from = DateTime.Today;
    public DateTime? From { get { return _from; } set { Set(ref _from, value); } }

    private DateTime? _to = DateTime.Today;
    public DateTime? To { get { return _to; } set { Set(ref _to, value); } }

    // The calendar month used by SearchPeriod.Month, kept between 1 and 12.
    // By default it is taken in the current year (a January or February chosen
    // in November or December means next year); with MonthLooksBack a month
    // later than the current one means last year.
    private int _month = DateTime.Today.Month;
    public int Month { get { return _month; } set { Set(ref _month, Math.Max(1, Math.Min(12, value))); } }

    public bool MonthLooksBack { get; set; }

    // True when the period takes a From/To range.
    public bool HasRange
    {
      get
      {
        return _period != SearchPeriod.None
          && _period != SearchPeriod.Expired
          && _period != SearchPeriod.Separator;
      }
    }

    // True for the one-date periods, which only use From.
    public bool IsSingleDate { get { return _period == SearchPeriod.Before || _period == SearchPeriod.Since || _period == SearchPeriod.OnDate; } }

    #endregion

    #region Extent

    // The dates covered by the selection; the open-ended periods use MinDate
    // and MaxDate.
    public (DateTime From, DateTime To) Range()
    {
      DateTime lToday = DateTime.Today;
      // A cleared picker leaves From or To null; today stands in so Range() never fails on an
      // empty date.
      DateTime lFrom = (_from ?? lToday).Date;
      DateTime lTo = (_to ?? lToday).Date;
      switch (_period)
      {
        case SearchPeriod.Yesterday: return (lToday.AddDays(-1), lToday.AddDays(-1));
        case SearchPeriod.ThisWeek:
          // DayOfWeek counts Sunday as 0, so adding 6 mod 7 gives days since Monday: a Sunday
          // steps back 6 days, a Wednesday 2, and a Monday 0.
          DateTime lMonday = lToday.AddDays(-(((int) lToday.DayOfWeek + 6) % 7));
          return (lMonday, lMonday.AddDays(6));
        case SearchPeriod.ThisMonth:
          DateTime lFirst = new DateTime(lToday.Year, lToday.Month, 1);
          // First of next month minus one day gives the last day, whatever the month's length or a
          // leap year.
          return (lFirst, lFirst.AddMonths(1).AddDays(-1));
        case SearchPeriod.LastMonth:
          DateTime lPrevious = new DateTime(lToday.Year, lToday.Month, 1).AddMonths(-1);
          return (lPrevious, lPrevious.AddMonths(1).AddDays(-1));
        case SearchPeriod.Month:
          int lYear = lToday.Year;
          if (MonthLooksBack)
          {
            // Looking back, a month after the current one is last year's: in March, picking May
            // gives May of the year before.
            if (Month > lToday.Month) lYear--;
          }
          else if (lToday.Month > 10 && Month <= 2) lYear++;
          // Month is clamped to 1..12 by its setter, so this date is always valid.
          DateTime lWanted = new DateTime(lYear, Month, 1);
          return (lWanted, lWanted.AddMonths(1).AddDays(-1));
        case SearchPeriod.ThisYear: return (new DateTime(lToday.Year, 1, 1), new DateTime(lToday.Year, 12, 31));
        // Before excludes the chosen date itself: From of the 10th ends the range on the 9th.
        case SearchPeriod.Before: return (MinDate, lFrom.AddDays(-1));
        case SearchPeriod.Since: return (lFrom, MaxDate);
        case SearchPeriod.OnDate: return (lFrom, lFrom);
        case SearchPeriod.Custom: return (lFrom, lTo);
        // None, Today and any other period fall back to today alone.
        default: return (lToday, lToday);
      }
    }

    /// <summary>
    /// Selects the open-ended period starting at the given date.
    /// </summary>
    public void SetSince(DateTime aFrom)
    {
      From = aFrom;
      Period = SearchPeriod.Since;
    }

    // The bounds used for the open-ended periods.
    public static readonly DateTime MinDate = new DateTime(1900, 1, 1);
    public static readonly DateTime MaxDate = new DateTime(2100, 12, 31);

    #endregion

    #region Mutation

    /// <summary>
    /// Copies another selection in place instead of making callers juggle a
    /// reference, which would leave any binding on Period / From / To pointing
    /// at a different instance
    /// </summary>
    public void CopyFrom(PeriodSelection aOther)
    {
      if (aOther == null || ReferenceEquals(aOther, this))
      {
        return;
      }
      From = aOther.From;
      To = aOther.To;
      Month = aOther.Month;
      // Period goes last so listeners reacting to its change already see the copied dates and
      // month.
      Period = aOther.Period;
    }

    public void Reset()
    {
      To = DateTime.Today;
      From = DateTime.Today;
      Month = DateTime.Today.Month;
      // Period is set last, after the dates and month, for the same reason as in CopyFrom.
      Period = Default;
    }

    #endregion
  }

  /// <summary>
  /// A compact selector for a PeriodSelection: one combo with the periods,
  /// with date pickers or a month list shown only when the chosen period
  /// needs them.
  /// </summary>
  public class PeriodFilter : StackPanel
  {
    #region Fields

    public readonly static DependencyProperty SelectionProperty = DependencyProperty.Register
    (
      "Selection",
      typeof(PeriodSelection),
      typeof(PeriodFilter),
      new PropertyMetadata((d, e) => ((PeriodFilter) d).Attach((PeriodSelection) e.OldValue, (PeriodSelection) e.NewValue))
    );

    private readonly ComboBox _combo = new ComboBox { Width = 150 };
    private readonly DatePicker _from = new DatePicker { Width = 190, Margin = new Thickness(6, 0, 0, 0) };
    private readonly TextBlock _toLabel = new TextBlock { Width = 32, TextAlignment = TextAlignment.Center, VerticalAlignment = VerticalAlignment.Center, FontSize = 12 };
    private readonly DatePicker _to = new DatePicker { Width = 190 };
    private readonly ComboBox _months = new ComboBox { Width = 190, Margin = new Thickness(6, 0, 0, 0), Visibility = Visibility.Collapsed };
    private readonly List<SearchPeriod> _choices = new List<SearchPeriod>();
    private SearchPeriod _last;
    private bool _syncing;

    #endregion

    #region Properties

    public PeriodSelection Selection
    {
      get { return (PeriodSelection) GetValue(SelectionProperty); }
      set { SetValue(SelectionProperty, value); }
    }

    /// <summary>
    /// Whether "no period" belongs in the list.
    /// </summary>
    public bool Optional { get; set; }

    /// <summary>
    /// Whether the "this year" choice is offered.
    /// </summary>
    public bool IncludeThisYear { get; set; }

    /// <summary>
    /// Whether the "expired" choice is offered.
    /// </summary>
    public bool IncludeExpired { get; set; }

    /// <summary>
    /// Picking one calendar month, in addition to the rest.
    /// </summary>
    public bool IncludeMonth { get; set; }

    /// <summary>
    /// The text of the single-month choice; the translated "month" when not set.
    /// </summary>
    public string MonthChoiceText { get; set; }

    #endregion

    #region Constructor

    public PeriodFilter()
    {
      Orientation = Orientation.Horizontal;
      _combo.SetResourceReference(FrameworkElement.StyleProperty, "ExeComboBox");
      _combo.Margin = new Thickness(0);
      _from.SetResourceReference(FrameworkElement.StyleProperty, "ExeDatePicker");
      _to.SetResourceReference(FrameworkElement.StyleProperty, "ExeDatePicker");
      _months.SetResourceReference(FrameworkElement.StyleProperty, "ExeComboBox");
      _toLabel.SetResourceReference(TextBlock.ForegroundProperty, "ExeSubtleText");
      Children.Add(_combo);
      Children.Add(_from);
      Children.Add(_toLabel);
      Children.Add(_to);
      Children.Add(_months);

      _months.SelectionChanged += (s, e) =>
      {
        // _syncing is set while the model is pushed into the controls, so these handlers don't
        // write the same values back and loop.
        if (_syncing || Selection == null || _months.SelectedIndex < 0)
        {
          return;
        }
        // Items are the twelve months in order, so index 0 is January, month 1.
        Selection.Month = _months.SelectedIndex + 1;
      };

      _combo.SelectionChanged += (s, e) => ComboChanged();
      _from.SelectedDateChanged += (s, e) => { if (!_syncing && Selection != null) Selection.From = _from.SelectedDate; };
      _to.SelectedDateChanged += (s, e) => { if (!_syncing && Selection != null) Selection.To = _to.SelectedDate; };

      // The choices are filled once loaded, when the Include* settings are known.
      Loaded += (s, e) =>
      {
        if (Selection == null)
        {
          Selection = new PeriodSelection(Optional ? SearchPeriod.None : SearchPeriod.Today);
        }
        // Loaded can fire again when the control is reattached; filling only once keeps the list
        // from doubling.
        if (_choices.Count == 0)
        {
          Fill();
        }
      };
    }

    #endregion

    #region Methods

    // Separator is a label, not a choice: picking it restores the previous
    // choice.
    private void Fill()
    {
      // Adding the first item selects nothing yet, but any combo change during the fill is ignored
      // while _syncing is set.
      _syncing = true;
      if (Optional)
      {
        Add(string.Empty, SearchPeriod.None);
      }
      Add(T.Or("lblToday", "Vandaag"), SearchPeriod.Today);
      Add(T.Or("lblyesterday", "Gisteren"), SearchPeriod.Yesterday);
      Add(T.Or("lblthisweek", "Deze week"), SearchPeriod.ThisWeek);
      Add(T.Or("lblthismonth", "Deze maand"), SearchPeriod.ThisMonth);
      Add(T.Or("lbllastmonth", "Vorige maand"), SearchPeriod.LastMonth);
      if (IncludeThisYear)
      {
        Add(T.Or("lblthisyear", "Dit jaar"), SearchPeriod.ThisYear);
      }
      if (IncludeMonth)
      {
        Add(MonthChoiceText ?? T.Or("lblmonth", "Maand"), SearchPeriod.Month);
        for (int lMonth = 1; lMonth <= 12; lMonth++)
        {
          // Month names follow the current culture; the year only makes a valid date.
          _months.Items.Add(new DateTime(DateTime.Today.Year, lMonth, 1).ToString("MMMM"));
        }
      }
      Add("────────────", SearchPeriod.Separator);
      Add(T.Or("OpBefore", "Voor"), SearchPeriod.Before);
      Add(T.Or("OpFrom", "Vanaf"), SearchPeriod.Since);
      Add(T.Or("OpEquals", "Gelijk aan"), SearchPeriod.OnDate);
      Add(T.Or("lblPeriod", "Periode"), SearchPeriod.Custom);
      if (IncludeExpired)
      {
        Add(T.Or("lblexpired", "Vervallen"), SearchPeriod.Expired);
      }
      _toLabel.Text = T.Or("lblto", "t/m");
      _syncing = false;
      // The model may already have been attached before the choices existed, when FromModel
      // returned early.
      FromModel();
    }

    private void Add(string aText, SearchPeriod aPeriod)
    {
      _combo.Items.Add(aText);
      _choices.Add(aPeriod);
    }

    #endregion

    #region Selection

    #region "Attach"

    private void Attach(PeriodSelection aOld, PeriodSelection aNew)
    {
      if (aOld != null)
      {
        aOld.PropertyChanged -= Model_PropertyChanged;
      }
      if (aNew != null)
      {
        aNew.PropertyChanged += Model_PropertyChanged;
      }
      FromModel();
    }

    private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      FromModel();
    }

    private void FromModel()
    {
      PeriodSelection lModel = Selection;
      // Before Fill runs there is nothing to index into, so pushing is deferred until Fill calls
      // this.
      if (lModel == null || _choices.Count == 0)
      {
        return;
      }
      _syncing = true;
      try
      {
        int lIndex = _choices.IndexOf(lModel.Period);
        // A period not offered by this filter, such as Expired when it is left out, shows the
        // first choice instead.
        _combo.SelectedIndex = lIndex >= 0 ? lIndex : 0;
        _from.SelectedDate = lModel.From;
        _to.SelectedDate = lModel.To;
        if (_months.Items.Count > 0)
        {
          // Only filled when IncludeMonth is set; an empty list would reject any index.
          _months.SelectedIndex = lModel.Month - 1;
        }
        ShowDates(lModel.Period);
        // Read back from the combo, not the model, so the fallback to the first choice is what a
        // separator pick returns to.
        _last = _choices[_combo.SelectedIndex];
      }
      finally
      {
        _syncing = false;
      }
    }

    private void ComboChanged()
    {
      if (_syncing || Selection == null || _combo.SelectedIndex < 0)
      {
        return;
      }
      SearchPeriod lPeriod = _choices[_combo.SelectedIndex];
      if (lPeriod == SearchPeriod.Separator)
      {
        _syncing = true;
        // Restoring the previous choice goes through SelectionChanged again, so _syncing keeps it
        // from being treated as a new pick.
        _combo.SelectedIndex = Math.Max(0, _choices.IndexOf(_last));
        _syncing = false;
        return;
      }
      _last = lPeriod;
      Selection.Period = lPeriod;
    }

    // The pickers appear only for the periods that take dates, the month list
    // only for the single-month period.
    private void ShowDates(SearchPeriod aPeriod)
    {
      bool lRange = aPeriod == SearchPeriod.Custom;
      bool lSingle = aPeriod == SearchPeriod.Before || aPeriod == SearchPeriod.Since || aPeriod == SearchPeriod.OnDate;
      _from.Visibility = lRange || lSingle ? Visibility.Visible : Visibility.Collapsed;
      _toLabel.Visibility = _to.Visibility = lRange ? Visibility.Visible : Visibility.Collapsed;
      _months.Visibility = aPeriod == SearchPeriod.Month ? Visibility.Visible : Visibility.Collapsed;
    }

    #endregion

    #endregion
  }

  #endregion

  #region Search column behaviour

  /// <summary>
  /// Makes a search grid number its rows and restore and store its column
  /// layout per user.
  /// </summary>
  public static class SearchColumns
  {
    #region Dependency properties

    public readonly static DependencyProperty KeyProperty;

    /// <summary>
    /// The row header style, built once and shared by all grids.
    /// </summary>
    private static Style _rowNumberStyle;

    #endregion

    #region Members

    public static string GetKey(DependencyObject d)
    {
      return (string) d.GetValue(KeyProperty);
    }

    public static void SetKey(DependencyObject d, string value)
    {
      d.SetValue(KeyProperty, value);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Attaches column layout handling to a grid.
    ///
    /// Only columns with a Key take part, so unkeyed ones are left untouched.
    /// </summary>
    // Also numbers the rows, with HeadersVisibility.All so the row headers show.
    public static void Attach(DataGrid aGrid, ViewType aView, ConnectedUser aUser, bool aRowNumbers = true)
    {
      if (aGrid == null)
      {
        return;
      }

      if (aRowNumbers)
      {
        aGrid.HeadersVisibility = DataGridHeadersVisibility.All;
        aGrid.RowHeaderWidth = 48;
        // Row numbers are one-based and set on each row as it is realised; they follow the row's
        // index in the view.
        aGrid.LoadingRow += (s, e) => e.Row.Header = (e.Row.GetIndex() + 1).ToString();
        aGrid.RowHeaderStyle = RowNumberStyle();
      }

      if (aView == ViewType.NoLayout || aUser == null)
      {
        return;
      }

      // Visibility is captured before the saved layout is applied, so "restore defaults" returns
      // to the visibility the grid was declared with.
      var lDefaults = aGrid.Columns.Where(x => GetKey(x) != null).ToDictionary(x => x, x => x.Visibility);
      // Restore the saved layout.  A stored layout that cannot be read is ignored.
      try
      {
        foreach (LayoutColumn lColumn in aUser.LayoutColumns.FindById(aView))
        {
          DataGridColumn lGrid = aGrid.Columns.FirstOrDefault(x => GetKey(x) == lColumn.HeaderName);
          if (lGrid == null)
          {
            continue;
          }

          lGrid.Visibility = lColumn.Visible ? Visibility.Visible : Visibility.Collapsed;
          // Widths of 10 or less are passed over, and star columns keep their proportional sizing.
          if (lColumn.Width > 10 && !lGrid.Width.IsStar)
          {
            lGrid.Width = new DataGridLength(lColumn.Width);
          }
        }
      }
      catch
      {
      }

      // Widths recorded now are the baseline; only a later difference of half a pixel or more
      // counts as a resize to store.
      var lWidths = aGrid.Columns.Where(x => GetKey(x) != null)
        .ToDictionary(x => x, x => x.ActualWidth);

      void Save()
      {
        // Nothing is stored before the grid is loaded or when the employee is not allowed
        // settings; the menu clicks get the settings check in SearchColumns.Save.
        if (!aGrid.IsLoaded || aUser.CurrentEmployee?.AllowSettings != true)
        {
          return;
        }
        foreach (DataGridColumn lColumn in aGrid.Columns.Where(x => GetKey(x) != null))
        {
          // A column missing from the baseline is always stored once and then tracked.
          if (!lWidths.TryGetValue(lColumn, out double lWidth) || Math.Abs(lWidth - lColumn.ActualWidth) >= 0.5)
          {
            lWidths[lColumn] = lColumn.ActualWidth;
            SearchColumns.Save(aUser, aView, lColumn);
          }
        }
      }
      void SaveLater()
      {
        // Deferred so ActualWidth is settled.
        aGrid.Dispatcher.BeginInvoke(new Action(Save), System.Windows.Threading.DispatcherPriority.Background);
      }
      bool HeaderMenu(UIElement aTarget, PlacementMode aPlacement)
      {
        var lMenu = new ContextMenu { StaysOpen = true };
        var lItems = new List<MenuItem>();
        foreach (DataGridColumn lColumn in aGrid.Columns.Where(x => GetKey(x) != null))
        {
          // Columns without a plain string header can't be named in the menu and are skipped.
          string lHeader = lColumn.Header as string;
          if (string.IsNullOrEmpty(lHeader))
          {
            continue;
          }
          var lItem = new MenuItem
          {
            Header = lHeader,
            IsCheckable = true,
            IsChecked = lColumn.Visibility == Visibility.Visible,
            StaysOpenOnClick = true,
            Tag = lColumn
          };
          lItem.Click += (s, e) =>
          {
            lColumn.Visibility = lItem.IsChecked ? Visibility.Visible : Visibility.Collapsed;
            // Visibility changes are stored at once, unlike resizes, which go through the width
            // comparison.
            SearchColumns.Save(aUser, aView, lColumn);
          };
          lItems.Add(lItem);
          lMenu.Items.Add(lItem);
        }
        if (lMenu.Items.Count == 0)
        {
          return false;
        }
        lMenu.Items.Add(new Separator());
        var lRestore = new MenuItem { Header = T.Or("lblDefaultColumns", "Standaardkolommen herstellen") };
        lRestore.Click += (s, e) =>
        {
          foreach (MenuItem lItem in lItems)
          {
            var lColumn = (DataGridColumn) lItem.Tag;
            // Only columns whose visibility differs from the declared one are changed and stored.
            if (lDefaults.TryGetValue(lColumn, out Visibility lVisibility) && lColumn.Visibility != lVisibility)
            {
              lColumn.Visibility = lVisibility;
              lItem.IsChecked = lVisibility == Visibility.Visible;
              SearchColumns.Save(aUser, aView, lColumn);
            }
          }
        };
        lMenu.Items.Add(lRestore);
        lMenu.PlacementTarget = aTarget;
        lMenu.Placement = aPlacement;
        lMenu.IsOpen = true;
        return true;
      }
      // Registered with handledEventsToo, since the column header handles the gripper's drag
      // itself.
      aGrid.AddHandler(System.Windows.Controls.Primitives.Thumb.DragCompletedEvent, new System.Windows.Controls.Primitives.DragCompletedEventHandler((s, e) => SaveLater()), true);
      // Also registered for handled events, as the header gripper marks its double-click handled.
      aGrid.AddHandler(Control.MouseDoubleClickEvent, new MouseButtonEventHandler((s, e) =>
      {
        // A double-click on a header gripper auto-fits the column - no drag
        // completes, so the resize would otherwise go unstored.
        DependencyObject lSource = e.OriginalSource as DependencyObject;
        // Only double-clicks inside a Thumb, the resize gripper, count; other double-clicks are
        // left alone.
        if (lSource == null || FindParent<System.Windows.Controls.Primitives.Thumb>(lSource) == null)
        {
          return;
        }
        SaveLater();
      }), true);

      // The widths are seeded again once the grid is loaded, so the sizes it
      // actually renders with are not mistaken for a user resize.
      aGrid.Loaded += (s, e) =>
      {
        // ToList copies the keys because the loop writes to the dictionary it would otherwise
        // enumerate.
        foreach (DataGridColumn lColumn in lWidths.Keys.ToList())
        {
          lWidths[lColumn] = lColumn.ActualWidth;
        }
      };

      // A right click on a column header opens a menu at the cursor to show or
      // hide columns, or to restore the default set.
      aGrid.PreviewMouseRightButtonUp += (s, e) =>
      {
        // Right clicks on cells or rows keep their normal behaviour.
        if (FindParent<DataGridColumnHeader>(e.OriginalSource as DependencyObject) == null)
        {
          return;
        }
        if (HeaderMenu(aGrid, PlacementMode.MousePoint))
        {
          // Handled only when a menu opened; a grid with no titled keyed columns lets the click
          // through.
          e.Handled = true;
        }
      };
    }

    private static void Save(ConnectedUser aUser, ViewType aView, DataGridColumn aColumn)
    {
      // The layout is shared by all employees and stored only for those allowed settings.
      if (aUser.CurrentEmployee?.AllowSettings != true)
      {
        return;
      }
      try
      {
        // Widths are stored truncated to whole pixels.
        aUser.LayoutColumns.UpdateColumn(aView, GetKey(aColumn), (int) aColumn.ActualWidth, aColumn.Visibility == Visibility.Visible);
      }
      catch
      {
      }
    }

    /// <summary>
    /// The style of the row number headers.
    /// </summary>
    private static Style RowNumberStyle()
    {
      // Built once and shared; the dynamic resources still resolve per grid, so theme changes
      // apply.
      if (_rowNumberStyle != null)
      {
        return _rowNumberStyle;
      }
      var lStyle = new Style(typeof(DataGridRowHeader))
      {
        Setters =
        {
          // Same tones as the cells
          new Setter(Control.BackgroundProperty, new DynamicResourceExtension("GridHeader")),
          new Setter(Control.ForegroundProperty, new DynamicResourceExtension("GridText")),
          new Setter(Control.BorderBrushProperty, new DynamicResourceExtension("GridLine")),
          new Setter(Control.BorderThicknessProperty, new Thickness(0, 0, 1, 1)),
          new Setter(Control.PaddingProperty, new Thickness(8, 0, 0, 0)),
          new Setter(Control.FontSizeProperty, 10.667)
        }
      };
      _rowNumberStyle = lStyle;
      return lStyle;
    }

    private static T FindParent<T>(DependencyObject aChild) where T : DependencyObject
    {
      while (aChild != null && !(aChild is T))
      {
        // Visual parents are followed where they exist; content elements such as runs only have a
        // logical parent.
        aChild = aChild is Visual || aChild is System.Windows.Media.Media3D.Visual3D
          ? System.Windows.Media.VisualTreeHelper.GetParent(aChild)
          : LogicalTreeHelper.GetParent(aChild);
      }
      return aChild as T;
    }

    #endregion

    #region Static constructor

    static SearchColumns()
    {
      KeyProperty = DependencyProperty.RegisterAttached("Key", typeof(string), typeof(SearchColumns), new PropertyMetadata(null));
    }

    #endregion
  }

  #endregion

  #region Multi-select filter

  /// <summary>
  /// One choice of a multi-select filter.
  /// </summary>
  public class MultiSelectItem : ObservableObject
  {
    #region Fields

    private bool _checked;
    #endregion

    #region Constructor

    public MultiSelectItem()
    {
    }

    #endregion

    #region Properties

    public object Id { get; set; }

    public string Text { get; set; }

    public bool Inactive { get; set; }

    /// <summary>
    /// Whether the choice can currently be checked.
    /// </summary>
    public Func<bool> Available { get; set; }

    /// <summary>
    /// The reason a disabled check is disabled, for its tooltip.
    /// </summary>
    public string UnavailableHint { get; set; }

    public bool IsChecked
    {
      get { return _checked; }
      set { Set(ref _checked, value); }
    }

    #endregion
  }

  #endregion
}
