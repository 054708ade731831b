namespace TorveNo;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

///<summary>Klasse ConfigRecordList, zoek en kies in de lijst van een configuratiescherm</summary>
public class ConfigRecordList : Control
{
  /// <summary>
  /// Changing the title only refreshes the head line; the count in it comes from the current search
  /// text, not from the title.
  /// </summary>
  public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(nameof(Title), typeof(string), typeof(ConfigRecordList), new PropertyMetadata(string.Empty, (d, e) => ((ConfigRecordList)d).UpdateHead()));
  public static readonly DependencyProperty SearchHintProperty = DependencyProperty.Register(nameof(SearchHint), typeof(string), typeof(ConfigRecordList), new PropertyMetadata(string.Empty));
  public static readonly DependencyProperty EmptyTextProperty = DependencyProperty.Register(nameof(EmptyText), typeof(string), typeof(ConfigRecordList), new PropertyMetadata(string.Empty));
  public static readonly DependencyProperty FiltersProperty = DependencyProperty.Register(nameof(Filters), typeof(object), typeof(ConfigRecordList));
  public static readonly DependencyProperty FooterProperty = DependencyProperty.Register(nameof(Footer), typeof(object), typeof(ConfigRecordList));

  ///<summary>
  /// Constructor ConfigRecordList - maakt de ConfigRecordList aan met zijn stijl
  ///</summary>
  public ConfigRecordList()
  {
    // The look is taken from a resource reference, so the template with its PART_ names must come
    // from the "ConfigRecordListStyle" resource.
    SetResourceReference(StyleProperty, "ConfigRecordListStyle");
  }

  private TextBox _search;
  private ListBox _list;
  private TextBlock _head;
  private FrameworkElement _empty;
  private List<ConfigRecordListItem> _all = new List<ConfigRecordListItem>();
  private ConfigRecordListItem _new; // de voorgestelde nieuwe rij
  private int _selectedId;
  /// <summary>
  /// Set only while Rebuild assigns ItemsSource and SelectedItem, so those programmatic selection
  /// changes never reach Picked.
  /// </summary>
  private bool _quiet; // bij opbouwen geen Picked afvuren

  ///<summary>Eigenschap Title, de kop boven de lijst</summary>
  public string Title
  {
    get { return (string)GetValue(TitleProperty); }
    set { SetValue(TitleProperty, value); }
  }

  ///<summary>Eigenschap SearchHint</summary>
  public string SearchHint
  {
    get { return (string)GetValue(SearchHintProperty); }
    set { SetValue(SearchHintProperty, value); }
  }

  ///<summary>Eigenschap EmptyText, de tekst als de lijst leeg is</summary>
  public string EmptyText
  {
    get { return (string)GetValue(EmptyTextProperty); }
    set { SetValue(EmptyTextProperty, value); }
  }

  ///<summary>Eigenschap Filters</summary>
  public object Filters
  {
    get { return GetValue(FiltersProperty); }
    set { SetValue(FiltersProperty, value); }
  }

  ///<summary>Eigenschap Footer</summary>
  public object Footer
  {
    get { return GetValue(FooterProperty); }
    set { SetValue(FooterProperty, value); }
  }

  ///<summary>Event Picked, er wordt een rij gekozen</summary>
  public event Action<int> Picked;

  ///<summary>Eigenschap VisibleIds, de nu zichtbare id's in volgorde</summary>
  public List<int> VisibleIds => Visible().Select(i => i.Id).ToList();

  ///<summary>Methode OnApplyTemplate, koppel de delen uit de stijl</summary>
  ///<returns>Niets (void)</returns>
  public override void OnApplyTemplate()
  {
    base.OnApplyTemplate();
    // A new template can be applied more than once; handlers are first taken off the old parts so
    // one keystroke never triggers Rebuild twice.
    if (_search != null)
    {
      _search.TextChanged -= Search_TextChanged;
      _search.PreviewKeyDown -= Search_PreviewKeyDown;
    }
    if (_list != null)
    {
      _list.SelectionChanged -= List_SelectionChanged;
    }
    _search = GetTemplateChild("PART_Search") as TextBox;
    _list = GetTemplateChild("PART_List") as ListBox;
    _head = GetTemplateChild("PART_Head") as TextBlock;
    _empty = GetTemplateChild("PART_Empty") as FrameworkElement;
    if (_search != null)
    {
      _search.TextChanged += Search_TextChanged;
      _search.PreviewKeyDown += Search_PreviewKeyDown;
    }
    if (_list != null)
    {
      _list.SelectionChanged += List_SelectionChanged;
    }
    // Items given through SetItems before the template existed are shown here, since Rebuild
    // returns early while there is no list part.
    Rebuild();
  }

  ///<summary>Methode SetItems, vul de lijst</summary>
  ///<param name="aItems">de rijen</param>
  ///<param name="aSelectedId">die reeds gekozen is</param>
  ///<param name="aNewText">de voorgestelde nieuwe rij, uit met Nothing</param>
  ///<returns>Niets (void)</returns>
  public void SetItems(IEnumerable<ConfigRecordListItem> aItems, int aSelectedId, string aNewText = null)
  {
    // A null item set is treated as empty, so Visible and Rebuild never see null.
    _all = (aItems ?? Enumerable.Empty<ConfigRecordListItem>()).ToList();
    _new = aNewText != null
             ? new ConfigRecordListItem() { Id = 0, Name = aNewText, IsNew = true }
             : null;
    // A proposed new row takes the selection: it gets id 0 and stands selected, whatever
    // aSelectedId was.
    _selectedId = _new != null ? 0 : aSelectedId;
    Rebuild();
  }

  ///<summary>Methode Neighbour, de rij op afstand aStep in de zichtbare lijst van de gekozen</summary>
  ///<param name="aStep">+1 lager, -1 hoger</param>
  ///<returns>id, 0 als er niets ligt</returns>
  public int Neighbour(int aStep)
  {
    List<int> ids = VisibleIds;
    // With a proposed row or no valid selection there is no position; -1 makes a step down start
    // at the first visible row.
    int i = _new != null || _selectedId <= 0 ? -1 : ids.IndexOf(_selectedId);
    // Example: visible ids [4, 7, 9], selected 7, step +1 gives index 2 and id 9; step -1 from 4
    // gives index -1 and so 0.
    int j = i < 0 ? (aStep > 0 ? 0 : -1) : i + aStep;
    return j < 0 || j >= ids.Count ? 0 : ids[j];
  }

  ///<summary>Methode Visible, de op de zoekterm passende rijen</summary>
  ///<returns>de rijen</returns>
  private IEnumerable<ConfigRecordListItem> Visible()
  {
    // Leading and trailing spaces are ignored, so a query of only spaces shows every row.
    string q = (_search?.Text ?? string.Empty).Trim();
    return q.Length == 0 ? _all
                         : _all.Where(i => Contains(i.Name, q) || Contains(i.SubLine, q));
  }

  ///<summary>Methode Contains, bevat de tekst de zoekterm, ongeacht hoofdletters</summary>
  ///<param name="aText">de te doorzoeken tekst</param>
  ///<param name="aQuery">de zoekterm</param>
  ///<returns>True als hij bevat is</returns>
  private static bool Contains(string aText, string aQuery)
  {
    // Null or empty name or subline never matches, and matching ignores case under the current
    // culture.
    return !string.IsNullOrEmpty(aText) && aText.IndexOf(aQuery, StringComparison.CurrentCultureIgnoreCase) >= 0;
  }

  ///<summary>Methode Rebuild, vul de lijst uit de zoekterm opnieuw</summary>
  ///<returns>Niets (void)</returns>
  private void Rebuild()
  {
    if (_list == null) return;
    List<ConfigRecordListItem> show = Visible().ToList();
    if (_new != null)
    {
      // The proposed row always stands first and is not subject to the search, so it stays visible
      // while filtering.
      show.Insert(0, _new);
    }
    _quiet = true;
    try
    {
      _list.ItemsSource = show;
      // De gekozen rij blijft aangewezen
      ConfigRecordListItem pick = _new ?? show.FirstOrDefault(i => _selectedId > 0 && i.Id == _selectedId);
      _list.SelectedItem = pick;
      if (pick != null)
      {
        _list.ScrollIntoView(pick);
      }
    }
    finally
    {
      _quiet = false;
    }
    if (_empty != null)
    {
      // The empty notice counts the proposed row too, so it stays hidden while a new row is
      // offered.
      _empty.Visibility = show.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
    }
    UpdateHead();
  }

  ///<summary>Methode UpdateHead, de koplijn met het aantal</summary>
  ///<returns>Niets (void)</returns>
  private void UpdateHead()
  {
    if (_head == null) return;
    // The count leaves out the proposed row: with 3 matches plus a new row the head reads "TITLE
    // (3)".
    _head.Text = (Title ?? string.Empty).ToUpper() + " (" + Visible().Count().ToString() + ")";
  }

  ///<summary>Methode Search_TextChanged, de zoekterm volgt op het typen</summary>
  private void Search_TextChanged(object sender, TextChangedEventArgs e)
  {
    Rebuild();
  }

  ///<summary>Methode Search_PreviewKeyDown, Pijl-omlaag uit de zoekbalk haalt naar de lijst</summary>
  private void Search_PreviewKeyDown(object sender, KeyEventArgs e)
  {
    // Only Down is taken over; other keys keep their normal meaning in the search box.
    if (e.Key != Key.Down || _list.Items.Count == 0) return;
    e.Handled = true;
    // Without a selection focus goes to the first row; the container can be null when the row is
    // not yet generated, and then nothing gets focus.
    object pick = _list.SelectedItem ?? _list.Items[0];
    (_list.ItemContainerGenerator.ContainerFromItem(pick) as ListBoxItem)?.Focus();
  }

  ///<summary>Methode List_SelectionChanged, de buitenwereld krijgt de keuze iets later</summary>
  private void List_SelectionChanged(object sender, SelectionChangedEventArgs e)
  {
    if (_quiet) return;
    // The proposed row is never reported; only existing records raise Picked.
    if (!(_list.SelectedItem is ConfigRecordListItem item) || item.IsNew) return;
    // The id is copied now because the selection can change before the delayed call runs.
    int lId = item.Id;
    // Picked is raised at Input priority so the selection change, and the keystroke or click that
    // caused it, finish first.
    Dispatcher.BeginInvoke(new Action(() => Picked?.Invoke(lId)), System.Windows.Threading.DispatcherPriority.Input);
  }
}
