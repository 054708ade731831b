/*
 * Adds a per-column value filter to WPF DataGrid headers. Attach stores a FilterState on the grid
 * through a private attached property and gives each eligible column a header template with a
 * filter button. Clicking the button opens a popup listing the distinct display texts left over
 * after every other column's choice is applied. Picking an entry records a Choice and calls Apply.
 * Apply rewrites DataView.RowFilter for DataView sources and installs a chained predicate on other
 * collection views. ColumnReader finds a column's value path and formats values the way the cell
 * shows them, so list entries and match tests use the same text.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using MahApps.Metro.IconPacks;

namespace TorveNo
{
   public static class GridValueFilter
   {
      /// <summary>
      /// Apply sets this flag on every column it has a reader for, and the header icon's
      /// DataTrigger reads it to highlight the icon.
      /// </summary>
      public static readonly DependencyProperty IsFilteredProperty = DependencyProperty.RegisterAttached("IsFiltered", typeof(Boolean), typeof(GridValueFilter), new PropertyMetadata(false));
      /// <summary>
      /// Attach reads this flag only once, at the moment it is called; setting it afterwards does
      /// not detach a grid.
      /// </summary>
      public static readonly DependencyProperty IsOffProperty = DependencyProperty.RegisterAttached("IsOff", typeof(Boolean), typeof(GridValueFilter), new PropertyMetadata(false));
      /// <summary>
      /// A non-null value marks the grid as attached, so a second Attach call on the same grid
      /// returns without doing anything.
      /// </summary>
      private static readonly DependencyProperty StateProperty = DependencyProperty.RegisterAttached("GridValueFilterState", typeof(FilterState), typeof(GridValueFilter), new PropertyMetadata(null));
      public static Boolean GetIsFiltered(DependencyObject d) { return (Boolean)d.GetValue(IsFilteredProperty); }
      public static void SetIsFiltered(DependencyObject d, Boolean value) { d.SetValue(IsFilteredProperty, value); }
      public static Boolean GetIsOff(DependencyObject d) { return (Boolean)d.GetValue(IsOffProperty); }
      public static void SetIsOff(DependencyObject d, Boolean value) { d.SetValue(IsOffProperty, value); }

      /// <summary>
      /// When aDataViewBase is supplied, its result replaces the captured RowFilter as the base
      /// expression for DataView sources. The handlers added here are never removed. A Reset of the
      /// grid's items calls Reinstall, which reapplies the filter if the source's own filtering was
      /// replaced.
      /// </summary>
      public static void Attach(DataGrid aGrid, Func<String> aDataViewBase = null)
      {
         if (aGrid == null || aGrid.GetValue(StateProperty) != null || GetIsOff(aGrid))
            return;
         var lState = new FilterState(aGrid, aDataViewBase);
         aGrid.SetValue(StateProperty, lState);
         foreach (var c in aGrid.Columns)
            lState.AddFunnel(c);
         // A removed column loses its reader and its choice, and the filter is applied again only
         // if a choice was actually removed.
         aGrid.Columns.CollectionChanged += (s, e) =>
         {
            if (e.NewItems != null)
               foreach (DataGridColumn c in e.NewItems)
                  lState.AddFunnel(c);
            if (e.OldItems != null)
               foreach (DataGridColumn c in e.OldItems)
                  lState.Forget(c);
         };
         (aGrid.Items as INotifyCollectionChanged).CollectionChanged += (s, e) => { if (e.Action == NotifyCollectionChangedAction.Reset) lState.Reinstall(); };
      }
      /// <summary>
      /// Clear, HasFilter and Refresh do nothing, or return false, on a grid that was never
      /// attached.
      /// </summary>
      public static void Clear(DataGrid aGrid)
      {
         (aGrid?.GetValue(StateProperty) as FilterState)?.Clear();
      }
      public static Boolean HasFilter(DataGrid aGrid)
      {
         return (aGrid?.GetValue(StateProperty) as FilterState)?.HasFilter ?? false;
      }
      public static void Refresh(DataGrid aGrid)
      {
         (aGrid?.GetValue(StateProperty) as FilterState)?.Apply();
      }
      /// <summary>
      /// Walks a binding-style path over an item. The regex splits "Lines[2].Name" into "Lines",
      /// "[2]" and "Name". A null or DBNull value partway along yields null, and an empty path or
      /// "." returns the item itself.
      /// </summary>
      private static Object Eval(Object aItem, String aPath)
      {
         if (aItem == null || String.IsNullOrEmpty(aPath) || aPath == ".")
            return aItem;
         Object lResult = aItem;
         foreach (Match lPart in Regex.Matches(aPath, @"\[[^\]]*\]|[^.\[\]]+"))
         {
            if (lResult == null || lResult is DBNull) return null;
            String lSeg = lPart.Value;
            Boolean lIsIndex = lSeg.StartsWith("[");
            String lName = lIsIndex ? lSeg.Substring(1, lSeg.Length - 2) : lSeg;
            switch (lResult)
            {
               // For data rows, bracketed and dotted segments are treated alike as column names,
               // and a missing column gives null instead of throwing.
               case DataRowView row:
                  lResult = row.Row.Table.Columns.Contains(lName) ? row[lName] : null;
                  break;
               case DataRow row:
                  lResult = row.Table.Columns.Contains(lName) ? row[lName] : null;
                  break;
               // Dictionaries are consulted only for bracketed segments, and the bracket text is
               // used as a string key.
               case IDictionary dict when lIsIndex:
                  lResult = dict.Contains(lName) ? dict[lName] : null;
                  break;
               default:
                  if (lIsIndex)
                  {
                     try
                     {
                        // A string indexer is tried before an integer index into an IList, where
                        // an index out of range gives null. A failure or no match here makes the
                        // whole Eval return null, not just this segment.
                        PropertyInfo lIndexer = lResult.GetType().GetProperty("Item", new[] { typeof(String) });
                        if (lIndexer != null)
                        {
                           lResult = lIndexer.GetValue(lResult, new Object[] { lName });
                           break;
                        }
                        if (Int32.TryParse(lName, out Int32 lIndex) && lResult is IList lList)
                        {
                           lResult = lIndex >= 0 && lIndex < lList.Count ? lList[lIndex] : null;
                           break;
                        }
                     }
                     catch { }
                     return null;
                  }
                  Type lType = lResult.GetType();
                  // The cache is keyed by the type's full name plus the segment, with a
                  // case-insensitive lookup. A null PropertyInfo is cached too, so the
                  // TypeDescriptor fallback runs on every call for such names.
                  PropertyInfo lProp = _properties.GetOrAdd(lType.FullName + "|" + lName, k => lType.GetProperty(lName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase));
                  if (lProp != null)
                     lResult = lProp.GetValue(lResult, null);
                  else
                     lResult = TypeDescriptor.GetProperties(lResult).Find(lName, true)?.GetValue(lResult);
                  break;
            }
         }
         return lResult is DBNull ? null : lResult;
      }
      /// <summary>
      /// Uses the visual parent for Visual and Visual3D and the logical parent otherwise, so the
      /// walk can pass through elements that are not visuals.
      /// </summary>
      private static T FindParent<T>(DependencyObject d) where T : DependencyObject
      {
         while (d != null && !(d is T))
            d = d is Visual || d is System.Windows.Media.Media3D.Visual3D ? VisualTreeHelper.GetParent(d) : LogicalTreeHelper.GetParent(d);
         return d as T;
      }

      /// <summary>
      /// Holds one grid's filter state. _choices maps columns to the selected entry, and _readers
      /// maps columns to how their values are read. A choice whose column has no reader is skipped
      /// everywhere.
      /// </summary>
      private sealed class FilterState
      {
         private readonly DataGrid _grid;
         private readonly Func<String> _dataViewBase;
         /// <summary>
         /// Kept as one delegate instance so Apply and Reinstall can tell, by reference, whether
         /// the view's Filter is still this one.
         /// </summary>
         private readonly Predicate<Object> _mine;
         private ICollectionView _view;
         /// <summary>
         /// Holds the filter that was already on the view before this one. _mine chains it, so
         /// existing filtering still holds.
         /// </summary>
         private Predicate<Object> _base;
         /// <summary>
         /// _lastRowFilter is the RowFilter as Apply last wrote it. _capturedRowFilter is the
         /// outside expression seen when RowFilter differed from that value.
         /// </summary>
         private String _lastRowFilter, _capturedRowFilter;
         /// <summary>
         /// Setting Filter or RowFilter can raise an items Reset that leads back into Reinstall and
         /// Apply, and this flag stops that reentry.
         /// </summary>
         private Boolean _applying;
         private readonly Dictionary<DataGridColumn, Choice> _choices = new Dictionary<DataGridColumn, Choice>();
         private readonly Dictionary<DataGridColumn, ColumnReader> _readers = new Dictionary<DataGridColumn, ColumnReader>();
         public FilterState(DataGrid aGrid, Func<String> aDataViewBase)
         {
            _grid = aGrid;
            _dataViewBase = aDataViewBase;
            // Passing null as the excluded column makes every column's choice count.
            _mine = o => (_base == null || _base(o)) && Passes(o, null);
         }
         public Boolean HasFilter { get { return _choices.Count > 0; } }
         public void Forget(DataGridColumn c) { _readers.Remove(c); if (_choices.Remove(c)) Apply(); }
         public void AddFunnel(DataGridColumn c)
         {
            // No button is added, so the column cannot be filtered, when it already has a reader,
            // a custom header template, a locally set header style, a header that is not a
            // non-empty string, or no readable path.
            if (c == null || _readers.ContainsKey(c) || c.HeaderTemplate != null || c.ReadLocalValue(DataGridColumn.HeaderStyleProperty) != DependencyProperty.UnsetValue) return;
            if (!(c.Header is String lHeader) || String.IsNullOrEmpty(lHeader)) return;
            ColumnReader lReader = ColumnReader.For(c);
            if (lReader == null) return;
            _readers[c] = lReader;

            // The header becomes a DockPanel with the button docked right and the header text
            // filling the rest.
            var lRoot = new FrameworkElementFactory(typeof(DockPanel));
            lRoot.SetValue(DockPanel.LastChildFillProperty, true);
            var lButton = new FrameworkElementFactory(typeof(Button));
            lButton.SetValue(DockPanel.DockProperty, Dock.Right);
            lButton.SetValue(Button.FocusableProperty, false);
            lButton.SetValue(Button.CursorProperty, Cursors.Hand);
            lButton.SetValue(Button.MarginProperty, new Thickness(4, 0, -4, 0));
            lButton.SetValue(Button.PaddingProperty, new Thickness(2));
            lButton.SetValue(Button.VerticalAlignmentProperty, VerticalAlignment.Center);
            // The transparent Border template gives the icon a clickable area without the default
            // button chrome.
            var lTemplate = new ControlTemplate(typeof(Button));
            var lEdge = new FrameworkElementFactory(typeof(Border));
            lEdge.SetValue(Border.BackgroundProperty, Brushes.Transparent);
            lEdge.SetValue(Border.CornerRadiusProperty, new CornerRadius(3));
            lEdge.SetValue(Border.PaddingProperty, new TemplateBindingExtension(Button.PaddingProperty));
            lEdge.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
            lTemplate.VisualTree = lEdge;
            lButton.SetValue(Button.TemplateProperty, lTemplate);
            lButton.SetValue(Button.ToolTipProperty, T.Or("lblFilter", "Filter"));
            // Mouse-down is swallowed so the header does not start sorting or dragging. Mouse-up,
            // also handled, finds the enclosing column header and opens the list for its column.
            lButton.AddHandler(Button.PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler((s, e) => e.Handled = true));
            lButton.AddHandler(Button.PreviewMouseLeftButtonUpEvent, new MouseButtonEventHandler((s, e) =>
            {
               e.Handled = true;
               DataGridColumnHeader lHeader2 = FindParent<DataGridColumnHeader>(s as DependencyObject);
               if (lHeader2?.Column != null)
                  ShowList(lHeader2.Column, lHeader2);
            }));
            var lIcon = new FrameworkElementFactory(typeof(PackIconLucide));
            lIcon.SetValue(PackIconLucide.KindProperty, PackIconLucideKind.Filter);
            lIcon.SetValue(PackIconLucide.WidthProperty, 10d);
            lIcon.SetValue(PackIconLucide.HeightProperty, 10d);
            var lIconStyle = new Style(typeof(PackIconLucide));
            lIconStyle.Setters.Add(new Setter(PackIconLucide.ForegroundProperty, new DynamicResourceExtension("Text3")));
            lIconStyle.Setters.Add(new Setter(PackIconLucide.OpacityProperty, 0.55));
            // Binds to the IsFiltered value of the ancestor header's column. While it is true, the
            // icon switches to the Accent brush at full opacity.
            var lTrigger = new DataTrigger
            {
               Binding = new Binding
               {
                  Path = new PropertyPath("Column.(0)", IsFilteredProperty),
                  RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(DataGridColumnHeader), 1),
               },
               Value = true,
            };
            lTrigger.Setters.Add(new Setter(PackIconLucide.ForegroundProperty, new DynamicResourceExtension("Accent")));
            lTrigger.Setters.Add(new Setter(PackIconLucide.OpacityProperty, 1d));
            lIconStyle.Triggers.Add(lTrigger);
            lIcon.SetValue(PackIconLucide.StyleProperty, lIconStyle);
            lButton.AppendChild(lIcon);
            lRoot.AppendChild(lButton);

            var lText = new FrameworkElementFactory(typeof(TextBlock));
            // A Binding with no path shows the header's DataContext, which is the header string.
            lText.SetBinding(TextBlock.TextProperty, new Binding());
            lText.SetResourceReference(TextBlock.StyleProperty, "ExeGridHeaderText");
            lRoot.AppendChild(lText);

            c.HeaderTemplate = new DataTemplate { VisualTree = lRoot };
         }
         /// <summary>
         /// For DataView sources, only columns that map to a single table column can be listed,
         /// because their filtering must be written as a RowFilter expression.
         /// </summary>
         private void ShowList(DataGridColumn aColumn, FrameworkElement aAnchor)
         {
            if (!_readers.TryGetValue(aColumn, out ColumnReader lReader)) return;
            ICollectionView lView = CurrentView();
            if (lView == null) return;
            Boolean lSql = lView.SourceCollection is DataView;
            if (lSql && lReader.DataColumn == null) return;

            // Entries are distinct by formatted text under ordinal comparison. The first raw value
            // seen for each text is kept for sorting. A null value or an empty formatted text
            // counts as blank.
            var lValues = new Dictionary<String, Object>(StringComparer.Ordinal);
            Boolean lBlanks = false;
            try
            {
               foreach (Object item in RowsWithout(aColumn, lView))
               {
                  Object lRaw = lReader.Raw(item);
                  String lText = lRaw == null ? String.Empty : lReader.Format(lRaw);
                  if (lText.Length == 0)
                     lBlanks = true;
                  else if (!lValues.ContainsKey(lText))
                     lValues[lText] = lRaw;
               }
            }
            catch (Exception ex) { DebugLog.Warn("kolomfilter: " + ex.Message, "Search"); return; }

            // The no-filter entry always comes first.
            String lNone = "(" + T.Or("btnNoFilter", "Geen filter") + ")";
            String lFilled = "(" + T.Or("lblfilledin", "ingevuld") + ")";
            String lEmpty = "(" + T.Or("lblnotfilledin", "niet ingevuld") + ")";
            var lChoices = new List<String> { lNone };
            // Entries sort by raw value, then by text, so the integers 9 and 10 list as "9", "10"
            // rather than in string order, where "10" would come first.
            lChoices.AddRange(lValues.OrderBy(p => p.Value, RawComparer.Instance).ThenBy(p => p.Key, StringComparer.CurrentCultureIgnoreCase).Select(p => p.Key));
            // The filled and empty entries are offered only when both blank and non-blank values
            // are present.
            if (lBlanks && lValues.Count > 0) { lChoices.Add(lFilled); lChoices.Add(lEmpty); }

            _choices.TryGetValue(aColumn, out Choice lCurrent);
            // Preselects the current choice. A value choice whose text is no longer in the list
            // leaves nothing selected.
            String lSelected = lCurrent == null ? lNone : lCurrent.Kind == ChoiceKind.Filled ? lFilled : lCurrent.Kind == ChoiceKind.Empty ? lEmpty : lCurrent.Text;

            var lList = new ListBox
            {
               BorderThickness = new Thickness(0),
               Background = Brushes.Transparent,
               MaxHeight = 380,
               ItemsSource = lChoices,
            };
            ScrollViewer.SetHorizontalScrollBarVisibility(lList, ScrollBarVisibility.Disabled);
            // Virtualization keeps large value lists cheap to open.
            VirtualizingPanel.SetIsVirtualizing(lList, true);
            lList.SetResourceReference(Control.ForegroundProperty, "ExeFieldText");

            var lEdge = new Border
            {
               Margin = new Thickness(0, 0, 8, 10),
               CornerRadius = new CornerRadius(6),
               Padding = new Thickness(3),
               BorderThickness = new Thickness(1),
               MinWidth = Math.Max(160, aAnchor.ActualWidth),
               MaxWidth = 420,
               Child = lList,
               Effect = new System.Windows.Media.Effects.DropShadowEffect { BlurRadius = 10, ShadowDepth = 2, Direction = 270, Opacity = 0.16, Color = Colors.Black },
            };
            lEdge.SetResourceReference(Border.BackgroundProperty, "ExeFieldBg");
            lEdge.SetResourceReference(Border.BorderBrushProperty, "ExeFieldBorder");

            // StaysOpen false closes the popup on any click outside it, without changing the
            // filter.
            var lPopup = new Popup
            {
               PlacementTarget = aAnchor,
               Placement = PlacementMode.Bottom,
               AllowsTransparency = true,
               StaysOpen = false,
               Child = lEdge,
            };
            lList.PreviewMouseLeftButtonUp += (s, e) =>
            {
               // ContainerFromElement maps the clicked element to its ListBoxItem. Clicks on the
               // scrollbar or padding give null and are ignored.
               String lText = (ItemsControl.ContainerFromElement(lList, e.OriginalSource as DependencyObject) as ListBoxItem)?.DataContext as String;
               if (lText != null) Commit(lText);
            };
            lList.PreviewKeyDown += (s, e) =>
            {
               // Return commits the selected entry, and Escape closes the popup without any
               // change.
               if (e.Key == Key.Return) { Commit(lList.SelectedItem as String); e.Handled = true; }
               else if (e.Key == Key.Escape) { lPopup.IsOpen = false; e.Handled = true; }
            };
            // Selection, scrolling and focus wait for Opened so the list exists and keyboard use
            // works at once.
            lPopup.Opened += (s, e) => { lList.SelectedItem = lSelected; if (lList.SelectedItem != null) lList.ScrollIntoView(lList.SelectedItem); lList.Focus(); };
            lPopup.IsOpen = true;

            // Filled and Empty are recorded only when blanks existed. Any other text becomes a
            // value choice matched by exact text.
            void Commit(String aText)
            {
               lPopup.IsOpen = false;
               if (aText == null) return;
               if (aText == lNone)
                  _choices.Remove(aColumn);
               else if (aText == lFilled && lBlanks)
                  _choices[aColumn] = new Choice { Kind = ChoiceKind.Filled };
               else if (aText == lEmpty && lBlanks)
                  _choices[aColumn] = new Choice { Kind = ChoiceKind.Empty };
               else
                  _choices[aColumn] = new Choice { Kind = ChoiceKind.Value, Text = aText };
               Apply();
            }
         }
         /// <summary>
         /// With a DataView, rows come from a fresh DataView over the same table, using the base
         /// expression plus every other column's clause. If that expression is rejected, only the
         /// base is used. Other sources skip null items and the new-item placeholder and apply
         /// _base and the other choices.
         /// </summary>
         private IEnumerable<Object> RowsWithout(DataGridColumn aColumn, ICollectionView aView)
         {
            if (aView.SourceCollection is DataView lView)
            {
               String lRowFilter = Combine(RowFilterBase(lView), Clause(aColumn));
               DataView lDv;
               try { lDv = new DataView(lView.Table, lRowFilter, String.Empty, DataViewRowState.CurrentRows); }
               catch { lDv = new DataView(lView.Table, RowFilterBase(lView), String.Empty, DataViewRowState.CurrentRows); }
               foreach (DataRowView lRow in lDv)
                  yield return lRow;
               yield break;
            }
            foreach (Object item in aView.SourceCollection)
               if (item != null && !ReferenceEquals(item, CollectionView.NewItemPlaceholder) && (_base == null || _base(item)) && Passes(item, aColumn))
                  yield return item;
         }
         /// <summary>
         /// All choices must hold. For combo columns, a display text of "0" counts as empty, so a
         /// "0" entry fails Filled and passes Empty.
         /// </summary>
         private Boolean Passes(Object aItem, DataGridColumn aExcept)
         {
            foreach (KeyValuePair<DataGridColumn, Choice> lKv in _choices)
            {
               if (ReferenceEquals(lKv.Key, aExcept)) continue;
               if (!_readers.TryGetValue(lKv.Key, out ColumnReader lReader)) continue;
               String lText = lReader.Text(aItem);
               switch (lKv.Value.Kind)
               {
                  case ChoiceKind.Filled:
                     if (lText.Length == 0 || (lReader.Combo != null && lText == "0")) return false;
                     break;
                  case ChoiceKind.Empty:
                     if (lText.Length > 0 && (lReader.Combo == null || lText != "0")) return false;
                     break;
                  default:
                     // A value choice needs the formatted text to match exactly, case included.
                     if (!String.Equals(lText, lKv.Value.Text, StringComparison.Ordinal)) return false;
                     break;
               }
            }
            return true;
         }
         /// <summary>
         /// Uses the default view of ItemsSource, the same view the grid shows, so filters set here
         /// reach the grid.
         /// </summary>
         private ICollectionView CurrentView()
         {
            return _grid.ItemsSource == null ? null : CollectionViewSource.GetDefaultView(_grid.ItemsSource);
         }
         /// <summary>
         /// Runs after an items Reset and only while choices exist. A DataView is reapplied if its
         /// RowFilter is no longer what Apply wrote. Other views are reapplied if the view or its
         /// Filter was replaced.
         /// </summary>
         public void Reinstall()
         {
            if (_choices.Count == 0) return;
            ICollectionView lView = CurrentView();
            if (lView == null) return;
            if (lView.SourceCollection is DataView dv)
            {
               if (dv.RowFilter != _lastRowFilter) Apply();
            }
            else if (!ReferenceEquals(lView, _view) || lView.Filter != _mine)
            {
               Apply();
            }
         }
         public void Clear()
         {
            if (_choices.Count == 0) return;
            _choices.Clear();
            Apply();
         }
         /// <summary>
         /// For a DataView, writes the base combined with all clauses. If the expression is
         /// rejected, it logs, drops every choice and restores the base. The written value is
         /// stored so RowFilterBase can recognise it later.
         /// </summary>
         public void Apply()
         {
            if (_applying) return;
            _applying = true;
            try
            {
               ICollectionView lView = CurrentView();
               if ((lView?.SourceCollection as DataView) is DataView lDv)
               {
                  String lRowFilter = Combine(RowFilterBase(lDv), Clause(null));
                  try { lDv.RowFilter = lRowFilter; }
                  catch ( Exception ex)
                  {
                     DebugLog.Warn("kolomfilter: " + ex.Message, "Search");
                     _choices.Clear();
                     lDv.RowFilter = RowFilterBase(lDv);
                  }
                  _lastRowFilter = lDv.RowFilter;
               }
               else if (lView != null && lView.CanFilter)
               {
                  // A new view's existing filter becomes the base unless it is already _mine. On
                  // the same view, a Filter set from outside, other than _mine or the base,
                  // becomes the new base.
                  if (!ReferenceEquals(lView, _view))
                  {
                     _view = lView;
                     _base = lView.Filter == _mine ? null : lView.Filter;
                  }
                  else if (lView.Filter != _mine && lView.Filter != _base)
                  {
                     _base = lView.Filter;
                  }
                  // With no choices the base filter is restored. When _mine is already installed,
                  // Refresh re-runs it, because it reads _choices live.
                  Predicate<Object> lDesired = _choices.Count == 0 ? _base : _mine;
                  if (lView.Filter != lDesired)
                     lView.Filter = lDesired;
                  else if (_choices.Count > 0)
                     lView.Refresh();
               }
            }
            catch (Exception ex) { DebugLog.Warn("kolomfilter: " + ex.Message, "Search"); }
            finally { _applying = false; }
            // Runs even when Apply returns early from a reentrant call, keeping header icons in
            // step with _choices.
            foreach (DataGridColumn c in _readers.Keys)
               c.SetValue(IsFilteredProperty, _choices.ContainsKey(c));
         }
         /// <summary>
         /// The callback, when given, always wins. Otherwise a RowFilter that differs from what
         /// Apply last wrote was set from outside and becomes the new base. For example, "Active =
         /// 1" is captured, Apply writes "(Active = 1) AND (...)", and later calls see their own
         /// value and keep "Active = 1".
         /// </summary>
         private String RowFilterBase(DataView dv)
         {
            if (_dataViewBase != null)
               return _dataViewBase() ?? String.Empty;
            if (dv.RowFilter != _lastRowFilter)
               _capturedRowFilter = dv.RowFilter;
            return _capturedRowFilter ?? String.Empty;
         }
         /// <summary>
         /// Builds a RowFilter expression from the choices, skipping aExcept. lNorm turns a null
         /// into '' so that blank and empty compare the same.
         /// </summary>
         private String Clause(DataGridColumn aExcept)
         {
            var lParts = new List<String>();
            ICollectionView lView = CurrentView();
            foreach (KeyValuePair<DataGridColumn, Choice> lKv in _choices)
            {
               if (ReferenceEquals(lKv.Key, aExcept)) continue;
               if (!_readers.TryGetValue(lKv.Key, out ColumnReader lReader) || lReader.DataColumn == null) continue;
               // The column name is bracketed with any "]" escaped as "\]", so names containing
               // spaces still work.
               String lCol = "[" + lReader.DataColumn.Replace("]", "\\]") + "]";
               String lNorm = "ISNULL(CONVERT(" + lCol + ",'System.String'),'')";
               switch (lKv.Value.Kind)
               {
                  case ChoiceKind.Filled:
                     lParts.Add(lReader.Combo != null ? "(LEN(" + lNorm + ")>0 AND " + lNorm + " <> '0')" : "LEN(" + lNorm + ")>0");
                     break;
                  case ChoiceKind.Empty:
                     lParts.Add(lReader.Combo != null ? "(LEN(" + lNorm + ")=0 OR " + lNorm + " = '0')" : "LEN(" + lNorm + ")=0");
                     break;
                  default:
                     // A value choice holds display text, so the table is scanned for raw values
                     // that format to it. With StringFormat "0", the doubles 2.4 and 2 both show
                     // "2" and give "([Amount] = 2.4 OR [Amount] = 2)". The list stops at 200
                     // distinct literals.
                     var lValues = new List<String>();
                     if ((lView?.SourceCollection as DataView) is DataView lDv)
                     {
                        foreach (DataRow lRow in lDv.Table.Rows)
                        {
                           if (lRow.RowState == DataRowState.Deleted) continue;
                           if (!lDv.Table.Columns.Contains(lReader.DataColumn)) continue;
                           Object lVal = lRow[lReader.DataColumn];
                           if (lVal is DBNull) continue;
                           if (lReader.Format(lVal) != lKv.Value.Text) continue;
                           String lLit = Literal(lVal);
                           if (!lValues.Contains(lLit)) lValues.Add(lLit);
                           if (lValues.Count >= 200) break;
                        }
                     }
                     // When no row matches, "1 = 0" excludes every row instead of leaving the
                     // column unfiltered.
                     lParts.Add(lValues.Count == 0 ? "1 = 0" : "(" + String.Join(" OR ", lValues.Select(v => lCol + " = " + v)) + ")");
                     break;
               }
            }
            return String.Join(" AND ", lParts);
         }
         /// <summary>
         /// Writes a value as a DataView literal. DateTime goes between # marks in month-first
         /// invariant form, Boolean as true or false, and numbers in invariant culture. Anything
         /// else is quoted, with single quotes doubled.
         /// </summary>
         private static String Literal(Object v)
         {
            switch (v)
            {
               case DateTime d:
                  return "#" + d.ToString("MM/dd/yyyy HH:mm:ss.fffffff", System.Globalization.CultureInfo.InvariantCulture) + "#";
               case Boolean b:
                  return b ? "true" : "false";
               case Byte _: case Int16 _: case Int32 _: case Int64 _:
               case Decimal _: case Double _: case Single _:
                  return Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture);
               default:
                  return "'" + Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture).Replace("'", "''") + "'";
            }
         }
         /// <summary>
         /// An empty side is dropped. Otherwise both sides are wrapped in parentheses so an inner
         /// OR cannot bind across the AND.
         /// </summary>
         private static String Combine(String a, String b)
         {
            if (String.IsNullOrWhiteSpace(a)) return b ?? String.Empty;
            if (String.IsNullOrWhiteSpace(b)) return a;
            return "(" + a + ") AND (" + b + ")";
         }
      }
      private sealed class ColumnReader
      {
         public String Path;
         public Binding Binding;
         public DataGridComboBoxColumn Combo;
         /// <summary>
         /// Accepts only a single segment, optionally bracketed: "Name" gives "Name" and "[Order
         /// Date]" gives "Order Date", while "Customer.Name" gives null.
         /// </summary>
         public String DataColumn
         {
            get { return Path != null && Regex.IsMatch(Path, "^\\[?[^.\\[\\]]+\\]?$") ? Path.Trim('[', ']') : null; }
         }
         public Object Raw(Object aItem)
         {
            Object lVal = Eval(aItem, Path);
            return lVal is DBNull ? null : lVal;
         }
         public String Text(Object aItem)
         {
            return Format(Raw(aItem));
         }
         /// <summary>
         /// For combo columns, the stored value is matched by text against each item's
         /// SelectedValuePath value and the item's display member is returned, or empty if no item
         /// matches. Other columns go through the binding's converter and StringFormat, then
         /// Boolean, DateTime and trimmed-string rules. Any exception falls back to the raw value's
         /// text.
         /// </summary>
         public String Format(Object aRaw)
         {
            if (aRaw == null) return String.Empty;
            try
            {
               Object v = aRaw;
               if (Combo != null)
               {
                  v = null;
                  String lWanted = Convert.ToString(aRaw, System.Globalization.CultureInfo.InvariantCulture);
                  if (Combo.ItemsSource != null)
                     foreach (Object item in Combo.ItemsSource)
                        if (String.Equals(Convert.ToString(String.IsNullOrEmpty(Combo.SelectedValuePath) ? item : Eval(item, Combo.SelectedValuePath), System.Globalization.CultureInfo.InvariantCulture), lWanted, StringComparison.Ordinal))
                        {
                           v = String.IsNullOrEmpty(Combo.DisplayMemberPath) ? item : Eval(item, Combo.DisplayMemberPath);
                           break;
                        }
                  return v == null || v is DBNull ? String.Empty : Convert.ToString(v, System.Globalization.CultureInfo.CurrentCulture);
               }
               System.Globalization.CultureInfo lCulture = Binding?.ConverterCulture ?? System.Globalization.CultureInfo.CurrentCulture;
               if (Binding?.Converter != null)
                  v = Binding.Converter.Convert(v, typeof(String), Binding.ConverterParameter, lCulture);
               if (v == null || v is DBNull) return String.Empty;
               String lFmt = Binding?.StringFormat;
               if (!String.IsNullOrEmpty(lFmt))
                  return lFmt.Contains("{0") ? String.Format(lCulture, lFmt, v) : String.Format(lCulture, "{0:" + lFmt + "}", v);
               switch (v)
               {
                  case Boolean b: return b ? T.Or("lblYes", "Ja") : T.Or("lblNo", "Neen");
                  // Dates show without the time only when it is exactly midnight.
                  case DateTime d: return d.TimeOfDay == TimeSpan.Zero ? d.ToString("dd/MM/yyyy", lCulture) : d.ToString("dd/MM/yyyy HH:mm", lCulture);
                  case String s: return s.Trim();
               }
               return Convert.ToString(v, lCulture) ?? String.Empty;
            }
            catch { return Convert.ToString(aRaw, System.Globalization.CultureInfo.CurrentCulture) ?? String.Empty; }
         }
         /// <summary>
         /// Readers are chosen in this order: the combo binding, then the bound column's path (not
         /// "."), then SortMemberPath with no formatting, then the clipboard binding. Only a
         /// SelectedValueBinding turns on combo display lookup.
         /// </summary>
         public static ColumnReader For(DataGridColumn c)
         {
            if (c is DataGridComboBoxColumn lCombo)
            {
               Binding lBinding = (lCombo.SelectedValueBinding ?? lCombo.SelectedItemBinding) as Binding;
               String lPath = lBinding?.Path?.Path;
               if (String.IsNullOrEmpty(lPath)) return null;
               return new ColumnReader { Path = lPath, Combo = lCombo.SelectedValueBinding != null ? lCombo : null, Binding = lBinding };
            }
            if (c is DataGridBoundColumn lBound && lBound.Binding is Binding lB)
            {
               if (!String.IsNullOrEmpty(lB.Path?.Path) && lB.Path.Path != ".")
                  return new ColumnReader { Path = lB.Path.Path, Binding = lB };
            }
            if (!String.IsNullOrEmpty(c.SortMemberPath))
               return new ColumnReader { Path = c.SortMemberPath };
            if (c.ClipboardContentBinding is Binding lClip && !String.IsNullOrEmpty(lClip.Path?.Path) && lClip.Path.Path != ".")
               return new ColumnReader { Path = lClip.Path.Path, Binding = lClip };
            return null;
         }
      }
      /// <summary>
      /// Text is used only by Value choices.
      /// </summary>
      private enum ChoiceKind { Value, Filled, Empty }
      private sealed class Choice { public ChoiceKind Kind; public String Text; }
      /// <summary>
      /// Sorts nulls first. Values of the same comparable type are compared, with strings compared
      /// ignoring case in the current culture. Mixed types or a failed compare return 0, which
      /// leaves the order to the following text sort.
      /// </summary>
      private sealed class RawComparer : IComparer<Object>
      {
         public static readonly RawComparer Instance = new RawComparer();
         public Int32 Compare(Object x, Object y)
         {
            if (x == null || y == null)
               return x != null ? 1 : y != null ? -1 : 0;
            if (x.GetType() == y.GetType() && x is IComparable lComparable)
            {
               try { return x is String s ? String.Compare(s, (String)y, StringComparison.CurrentCultureIgnoreCase) : lComparable.CompareTo(y); }
               catch { return 0; }
            }
            return 0;
         }
      }
      /// <summary>
      /// Shared by all grids, and safe to use from several threads, because it is a
      /// ConcurrentDictionary.
      /// </summary>
      private static readonly ConcurrentDictionary<String, PropertyInfo> _properties = new ConcurrentDictionary<String, PropertyInfo>();
   }
}
