/*
 * Builds a modal drill-down window for a sales dashboard figure from DataTables that the report
 * queries return. The static entry points first add display columns to the tables (names,
 * initials, references, formatted amounts or durations). They then construct the window, store the
 * filter with SetFilter, draw the header chips and add tabs through AddTab, whose column builders
 * assemble cell XAML strings from the small template helpers. Each tab keeps its own grid,
 * DataView and empty state. The shared search box, through a debounce timer, rewrites the
 * RowFilter of every view, after which Refresh and UpdateFooter repaint counts, empty states and
 * the footer of the open tab. Print and Excel act on the tab returned by Active, and their title
 * and info lines come from the same stored filter fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo {
	// The rows behind one figure of the sales dashboard. The header shows the heading with chips for the day or
	// period, the employees and the source. Below it, one tab per kind of row, each with its own count and columns;
	// the window opens on the first. One search box narrows every tab through the view's RowFilter while typing.
	// The open tab can be printed through SearchGridPrint.Print or exported to Excel.
	internal sealed class SalesDrilldownWindow : Window {
		/// <summary>
		/// Everything one tab needs after it is built: the strip button with its count badge, the
		/// card in the page area, the grid and the view it is bound to, and the text pieces that
		/// Refresh and UpdateFooter redraw when the search changes.
		/// </summary>
		private sealed class Tab {
			public string Name;
			public RadioButton Button;
			public Border Badge;
			public TextBlock BadgeText;
			public FrameworkElement Panel;
			public DataGrid Grid;
			public DataView View;
			/// <summary>
			/// Comma-separated column names with no spaces, because Filter splits on ',' alone;
			/// names that are not columns of the table are skipped there.
			/// </summary>
			public string FilterColumns;
			public EmptyState Empty;
			public string EmptySentence;
			/// <summary>
			/// Computes the footer from the view, so its totals cover only rows that pass the
			/// current search; null leaves the footer empty.
			/// </summary>
			public Func<DataView, string> Footer;
			/// <summary>
			/// Shown at the bottom right only while the tab has at least one visible row.
			/// </summary>
			public string Hint;
		}

		private readonly string _heading;
		/// <summary>
		/// Tabs in the order they were added; the first one is checked on creation and Active falls
		/// back to it.
		/// </summary>
		private readonly List<Tab> _tabList = new List<Tab>();
		private readonly StackPanel _tabStrip = new StackPanel() { Orientation = Orientation.Horizontal };
		/// <summary>
		/// All tab cards are stacked in this one Grid cell; AddTab and ShowTab collapse every card
		/// but the open one.
		/// </summary>
		private readonly Grid _pages = new Grid();
		private readonly WrapPanel _chips = new WrapPanel() { Margin = new Thickness(0, 6, 0, 0) };
		private readonly TextBox _search = new TextBox() { Width = 250, Margin = new Thickness(0, 0, 8, 0) };
		private readonly TextBlock _footer = new TextBlock() { VerticalAlignment = VerticalAlignment.Center };
		private readonly TextBlock _hint = new TextBlock() { VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Right };
		/// <summary>
		/// Each keystroke restarts this timer, so Filter runs once, 200 ms after the last change,
		/// instead of on every character.
		/// </summary>
		private readonly System.Windows.Threading.DispatcherTimer _debounce = new System.Windows.Threading.DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(200) };
		private ConnectedUser _user;
		/// <summary>
		/// Set when the figure is a single day; without it the chips and print lines show the range
		/// _from to _to.
		/// </summary>
		private DateTime? _day;
		private DateTime _from;
		/// <summary>
		/// Exclusive end of the range: the last day shown anywhere is _to minus one day.
		/// </summary>
		private DateTime _to;
		private List<int> _clubIds = new List<int>();
		private List<int> _employeeIds = new List<int>();
		/// <summary>
		/// Passed to the print options; BuildLeads sets it to 2, PlannedHours keeps 1.
		/// </summary>
		private int _linesPerRow = 1;
		/// <summary>
		/// When true, PrintTitle appends the open tab's name to the print and Excel title; only
		/// BuildLeads sets it.
		/// </summary>
		private bool _tabInTitle = false;

		/// <summary>
		/// Cell text takes the foreground of its DataGridRow, so selected or hovered rows recolour
		/// their text; this attribute string is spliced into the cell XAML below.
		/// </summary>
		private const string Plain = "Foreground='{Binding Foreground, RelativeSource={RelativeSource AncestorType=DataGridRow}}' VerticalAlignment='Center' TextTrimming='CharacterEllipsis'";
		private const string Muted = "Foreground='{DynamicResource CardGridMuted}' VerticalAlignment='Center' TextTrimming='CharacterEllipsis'";

		/// <summary>
		/// Builds only the fixed frame: header with title, chips and tools, tab strip under a rule,
		/// page area and footer. Chips and tabs are added afterwards by the static factory methods.
		/// </summary>
		private SalesDrilldownWindow(Window aOwner, string aHeading, string aColumn) {
			_heading = aHeading;
			Owner = aOwner;
			// With heading "Leads" and column "Week 3" the title is "Leads · Week 3 · TorveNo";
			// PrintTitle strips the trailing " · TorveNo" again.
			Title = string.IsNullOrWhiteSpace(aColumn) ? aHeading + " · TorveNo" : aHeading + " · " + aColumn + " · TorveNo";
			this.Width = 1100;
			this.Height = 640;
			this.MinWidth = 820;
			this.MinHeight = 480;
			WindowStartupLocation = WindowStartupLocation.CenterOwner;
			ShowInTaskbar = false;
			this.SetResourceReference(BackgroundProperty, "Bg");
			this.FontFamily = new FontFamily("Segoe UI");

			_search.SetResourceReference(StyleProperty, "CardSearchBox");
			_search.Tag = T.Or("lblSearchInResults", "Zoeken in resultaten…");
			_search.TextChanged += (s, e) => { _debounce.Stop(); _debounce.Start(); };
			// The tick stops the timer before filtering, so one pause in typing gives exactly one
			// Filter call.
			_debounce.Tick += (s, e) => { _debounce.Stop(); Filter(); };
			// Print and Excel sit next to the search box and act on the open tab.
			Border lPrint = OutputGroup.Create(() => Print(), null, () => Excel(), 28);
			lPrint.Margin = new Thickness(0);
			StackPanel lTools = new StackPanel() { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(16, 0, 0, 0) };
			lTools.Children.Add(_search);
			lTools.Children.Add(lPrint);

			TextBlock lTitle = new TextBlock() { Text = aHeading, FontSize = 19, FontWeight = FontWeights.SemiBold, TextTrimming = TextTrimming.CharacterEllipsis };
			lTitle.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
			StackPanel lTitleCol = new StackPanel();
			lTitleCol.Children.Add(lTitle);
			lTitleCol.Children.Add(_chips);
			DockPanel lHeader = new DockPanel() { Margin = new Thickness(0, 0, 0, 12) };
			// The tools are added before the title column, so the DockPanel's last child, the
			// title, fills the remaining width and is the part that gets trimmed.
			DockPanel.SetDock(lTools, Dock.Right);
			lHeader.Children.Add(lTools);
			lHeader.Children.Add(lTitleCol);

			// The line under the tab strip; each tab button has a bottom margin of -1 so it sits
			// on this line.
			Border lRule = new Border() { BorderThickness = new Thickness(0, 0, 0, 1), Margin = new Thickness(0, 0, 0, 12), Child = _tabStrip };
			lRule.SetResourceReference(Border.BorderBrushProperty, "CardGridBorder");

			_footer.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
			_footer.FontSize = 12.5;
			_hint.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
			_hint.FontSize = 12;
			DockPanel lBottom = new DockPanel() { Margin = new Thickness(2, 10, 2, 0) };
			DockPanel.SetDock(_hint, Dock.Right);
			lBottom.Children.Add(_hint);
			lBottom.Children.Add(_footer);

			// The page area is added last, so it receives the space left after the header, the
			// rule and the footer.
			DockPanel lShell = new DockPanel() { Margin = new Thickness(24, 18, 24, 14) };
			DockPanel.SetDock(lHeader, Dock.Top);
			DockPanel.SetDock(lRule, Dock.Top);
			DockPanel.SetDock(lBottom, Dock.Bottom);
			lShell.Children.Add(lHeader);
			lShell.Children.Add(lRule);
			lShell.Children.Add(lBottom);
			lShell.Children.Add(_pages);
			this.Content = lShell;
			this.Loaded += (s, e) => _search.Focus();
		}

		private static Button ToolButton(MahApps.Metro.IconPacks.PackIconLucideKind aKind, string aText, Brush aIconBrush) {
			Button lButton = new Button();
			lButton.SetResourceReference(StyleProperty, "CardToolButton");
			lButton.Height = 32;
			StackPanel lPanel = new StackPanel() { Orientation = Orientation.Horizontal };
			MahApps.Metro.IconPacks.PackIconLucide lIcon = new MahApps.Metro.IconPacks.PackIconLucide() { Kind = aKind };
			if (aIconBrush != null) {
				lIcon.Foreground = aIconBrush;
			}
			lPanel.Children.Add(lIcon);
			lPanel.Children.Add(new TextBlock() { Text = aText });
			lButton.Content = lPanel;
			return lButton;
		}

		/// <summary>
		/// Blank text adds no chip at all, which is how BuildChips leaves out empty values; aAccent
		/// picks the blue style used for the first chip.
		/// </summary>
		private void AddChip(MahApps.Metro.IconPacks.PackIconLucideKind? aIcon, string aText, bool aAccent = false, string aToolTip = null) {
			if (string.IsNullOrWhiteSpace(aText)) {
				return;
			}
			Border lChip = new Border() { Margin = new Thickness(0, 0, 6, 4), Padding = new Thickness(9, 2, 10, 3), ToolTip = aToolTip };
			lChip.SetResourceReference(StyleProperty, aAccent ? "ChipBlue" : "ChipGrey");
			StackPanel lPanel = new StackPanel() { Orientation = Orientation.Horizontal };
			if (aIcon.HasValue) {
				lPanel.Children.Add(new MahApps.Metro.IconPacks.PackIconLucide() { Kind = aIcon.Value, Width = 12, Height = 12, Margin = new Thickness(0, 0, 5, 0), VerticalAlignment = VerticalAlignment.Center });
			}
			lPanel.Children.Add(new TextBlock() { Text = aText });
			lChip.Child = lPanel;
			_chips.Children.Add(lChip);
		}

		/// <summary>
		/// Reads the day, range, user and employee ids, so SetFilter must run first. The first chip
		/// is the day or, for a period, the dashboard column; then the date range when there is no
		/// single day, then the employees, then the source when one is given.
		/// </summary>
		private void BuildChips(string aColumn, string aSource) {
			AddChip(null, _day.HasValue ? _day.Value.ToString("dd/MM/yyyy") : aColumn, true);
			// The range end is exclusive: a _to on the first of the next month shows the last day
			// of the month.
			DateTime lLast = _to.AddDays(-1);
			if (!_day.HasValue) {
				AddChip(MahApps.Metro.IconPacks.PackIconLucideKind.Calendar, _from.ToString("dd/MM/yyyy") + " – " + lLast.ToString("dd/MM/yyyy"));
			}
			List<string> lEmployees = EmployeeNames();
			// No resolved names gives the all-employees chip; ids that could not be found count as
			// not chosen here.
			if (lEmployees.Count == 0) {
				AddChip(MahApps.Metro.IconPacks.PackIconLucideKind.UserRound, T.Or("lblAllEmployees", "Alle medewerkers"));
			} else if (lEmployees.Count == 1) {
				AddChip(MahApps.Metro.IconPacks.PackIconLucideKind.UserRound, lEmployees[0]);
			} else {
				// Several names: the chip shows the count in the resolved plural text, and its
				// tooltip lists every name, one per line.
				AddChip(MahApps.Metro.IconPacks.PackIconLucideKind.Users, string.Format(ClubUtilities.ResolvePlural(T.Or("lblNEmployees", "{0} medewerkers"), lEmployees.Count), lEmployees.Count), false, string.Join(Environment.NewLine, lEmployees));
			}
			if (!string.IsNullOrWhiteSpace(aSource)) {
				AddChip(MahApps.Metro.IconPacks.PackIconLucideKind.Filter, T.Or("lblSalesSource", "Bron") + ": " + aSource);
			}
		}

		/// <summary>
		/// Turns the chosen employee ids into display names, keeping their order; ids that cannot
		/// be found are left out.
		/// </summary>
		private List<string> EmployeeNames() {
			List<string> lNames = new List<string>();
			foreach (int lEmployeeId in _employeeIds) {
				try {
					// With a null _user no lookup runs and the id adds no name; a lookup that
					// throws skips only that id.
					Employee lEmployee = _user?.Employees.FindById(lEmployeeId);
					if (lEmployee != null) {
						// FullName is preferred; a blank FullName falls back to Name.
						lNames.Add(string.IsNullOrWhiteSpace(lEmployee.FullName) ? lEmployee.Name : lEmployee.FullName);
					}
				} catch {
				}
			}
			return lNames;
		}

		/// <summary>
		/// Builds one tab and registers it. aColumns adds the grid's columns before the view is
		/// bound; aOpen, when given, opens a row on double click or Enter. Refresh sets the badge
		/// and empty state right away, and only the first tab added is checked, which through its
		/// Checked handler shows it and fills the footer.
		/// </summary>
		private Tab AddTab(string aName, MahApps.Metro.IconPacks.PackIconLucideKind aIcon, DataTable aData,
				string aFilterColumns, Action<DataGrid> aColumns, string aEmptyTitle, string aEmptySentence,
				Func<DataView, string> aFooter, string aHint, Action<DataRowView> aOpen) {
			Tab lTab = new Tab();
			lTab.Name = aName;
			lTab.FilterColumns = aFilterColumns;
			lTab.EmptySentence = aEmptySentence;
			lTab.Footer = aFooter;
			lTab.Hint = aHint;

			DataGrid lGrid = new DataGrid() { IsReadOnly = true, SelectionMode = DataGridSelectionMode.Single };
			lGrid.SetResourceReference(StyleProperty, "ExeCardGrid");
			lGrid.SetResourceReference(DataGrid.AlternatingRowBackgroundProperty, "GridRow");
			lGrid.RowHeight = 44;
			lGrid.ColumnHeaderHeight = 32;
			// Without horizontal scrolling the star-sized columns share the grid's width.
			lGrid.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
			// Each grid gets its own header style instance from HeaderStyle.
			lGrid.ColumnHeaderStyle = HeaderStyle();
			aColumns(lGrid);

			// The grid shows the table's DefaultView, so the RowFilter that Filter sets on it
			// narrows the grid and changes the tab's count and footer together.
			lTab.View = aData.DefaultView;
			lGrid.ItemsSource = lTab.View;
			if (aOpen != null) {
				lGrid.MouseDoubleClick += (s, e) => {
					DependencyObject lSource = e.OriginalSource as DependencyObject;
					if (lSource == null) {
						return;
					}
					// Walks up from the clicked element to its row; a double click on a column
					// header or empty area finds no row and opens nothing.
					DataGridRow lGridRow = FindRow(lSource);
					DataRowView lRow = lGridRow == null ? null : lGridRow.Item as DataRowView;
					if (lRow != null) {
						aOpen(lRow);
					}
				};
				// Enter on the selected row, like the double click: a keyboard user gets there without the mouse.
				lGrid.PreviewKeyDown += (s, e) => {
					// Handled is set so the grid does not also treat Enter as its own navigation
					// key after the row is opened.
					if (e.Key == Key.Return && (lGrid.SelectedItem is DataRowView lRow)) {
						e.Handled = true;
						aOpen(lRow);
					}
				};
			}
			lTab.Grid = lGrid;
			// The empty-state panel for this tab, with its own icon, title and sentence.
			EmptyState lEmpty = EmptyState.Create(aIcon, aEmptyTitle, aEmptySentence);
			lTab.Empty = lEmpty;

			// Grid and empty state share one cell; Refresh makes one of them visible and hides the
			// other.
			Grid lBody = new Grid();
			lBody.Children.Add(lGrid);
			lBody.Children.Add(lEmpty);
			Border lCard = new Border() { Child = lBody };
			lCard.SetResourceReference(StyleProperty, "ExeCardGridCard");
			lTab.Panel = lCard;
			_pages.Children.Add(lCard);

			lTab.BadgeText = new TextBlock() { FontSize = 11, FontWeight = FontWeights.SemiBold, VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center };
			lTab.Badge = new Border() { CornerRadius = new CornerRadius(8), MinWidth = 18, Height = 16, Padding = new Thickness(5, 0, 5, 0), Margin = new Thickness(7, 1, 0, 0), Child = lTab.BadgeText, VerticalAlignment = VerticalAlignment.Center };

			StackPanel lLabel = new StackPanel() { Orientation = Orientation.Horizontal };
			MahApps.Metro.IconPacks.PackIconLucide lIcon = new MahApps.Metro.IconPacks.PackIconLucide() { Kind = aIcon, Width = 15, Height = 15, Margin = new Thickness(0, 0, 7, 0), VerticalAlignment = VerticalAlignment.Center };
			// The icon colour follows the radio button's foreground, so it changes with the
			// checked style of the tab.
			lIcon.SetBinding(MahApps.Metro.IconPacks.PackIconLucide.ForegroundProperty, new Binding("Foreground") { RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(RadioButton), 1) });
			TextBlock lText = new TextBlock() { Text = aName };
			lText.SetResourceReference(StyleProperty, "RecordTabText");
			lLabel.Children.Add(lIcon);
			lLabel.Children.Add(lText);
			lLabel.Children.Add(lTab.Badge);
			// The group name includes this window's hash code, so it differs from the group name
			// in any other drilldown window.
			lTab.Button = new RadioButton() { Content = lLabel, GroupName = "drilldown" + this.GetHashCode(), Height = 40, Margin = new Thickness(0, 0, 8, -1) };
			lTab.Button.SetResourceReference(StyleProperty, "RecordTab");
			// Checking a tab shows it; the tab that loses the check only repaints its badge,
			// because ShowTab of the new tab already collapsed its card.
			lTab.Button.Checked += (s, e) => ShowTab(lTab);
			lTab.Button.Unchecked += (s, e) => PaintBadge(lTab);
			_tabStrip.Children.Add(lTab.Button);
			_tabList.Add(lTab);
			// Refresh runs before the tab can be checked, so the badge text exists when ShowTab
			// paints it.
			Refresh(lTab);
			// Only the first tab is checked; every later card starts collapsed so the first stays
			// the visible one.
			if (_tabList.Count == 1) {
				lTab.Button.IsChecked = true;
			} else {
				lCard.Visibility = Visibility.Collapsed;
			}
			return lTab;
		}

		/// <summary>
		/// Climbs visual parents, or logical parents for elements that are not visuals, such as a
		/// Run inside a cell's TextBlock, until a DataGridRow or the top is reached; returns null
		/// when there is no row above.
		/// </summary>
		private static DataGridRow FindRow(DependencyObject aDependencyObject) {
			while (aDependencyObject != null && !(aDependencyObject is DataGridRow)) {
				aDependencyObject = aDependencyObject is Visual || aDependencyObject is System.Windows.Media.Media3D.Visual3D ? VisualTreeHelper.GetParent(aDependencyObject) : LogicalTreeHelper.GetParent(aDependencyObject);
			}
			return aDependencyObject as DataGridRow;
		}

		/// <summary>
		/// The checked tab, or the first tab when none is checked; null only while no tab has been
		/// added.
		/// </summary>
		private Tab Active { get { return _tabList.FirstOrDefault(t => t.Button.IsChecked == true) ?? _tabList.FirstOrDefault(); } }

		/// <summary>
		/// Shows only aTab's card, then repaints its badge and the footer for it.
		/// </summary>
		private void ShowTab(Tab aTab) {
			foreach (Tab lTab in _tabList) {
				lTab.Panel.Visibility = lTab == aTab ? Visibility.Visible : Visibility.Collapsed;
			}
			PaintBadge(aTab);
			UpdateFooter();
		}

		/// <summary>
		/// A checked tab gets an accent badge with text on accent; any other tab gets the grey chip
		/// colours.
		/// </summary>
		private static void PaintBadge(Tab aTab) {
			bool lChecked = aTab.Button.IsChecked == true;
			aTab.Badge.SetResourceReference(Border.BackgroundProperty, lChecked ? "Accent" : "ChipGreyBg");
			aTab.BadgeText.SetResourceReference(TextBlock.ForegroundProperty, lChecked ? "OnAccent" : "CardGridHeaderText");
		}

		/// <summary>
		/// Counts the rows the view shows after the current RowFilter, not the rows of the table.
		/// </summary>
		private void Refresh(Tab aTab) {
			int lCount = aTab.View.Count;
			aTab.BadgeText.Text = lCount.ToString(CultureInfo.CurrentCulture);
			PaintBadge(aTab);
			aTab.Empty.Visibility = lCount == 0 ? Visibility.Visible : Visibility.Collapsed;
			// Hidden keeps the grid's size and layout in place while the empty state covers it.
			aTab.Grid.Visibility = lCount == 0 ? Visibility.Hidden : Visibility.Visible;
			// For example, a table with 12 rows of which none match "xyz" says nothing was found
			// for xyz; a table with no rows keeps EmptySentence even during a search.
			string lSearch = _search.Text.Trim();
			// A tab without any rows keeps its own sentence; a tab emptied by the search says that nothing
			// matched the search text.
			aTab.Empty.Text = lCount == 0 && lSearch.Length > 0 && aTab.View.Table.Rows.Count > 0
				? string.Format(T.Or("msgNothingFoundFor", "Niets gevonden voor “{0}”."), lSearch)
				: aTab.EmptySentence;
		}

		/// <summary>
		/// Writes the footer and hint of the open tab only; other tabs update theirs when they are
		/// shown.
		/// </summary>
		private void UpdateFooter() {
			Tab lTab = Active;
			if (lTab == null) {
				return;
			}
			// A tab without a footer function clears the footer text.
			_footer.Text = lTab.Footer?.Invoke(lTab.View) ?? string.Empty;
			_hint.Text = lTab.View.Count > 0 ? lTab.Hint ?? string.Empty : string.Empty;
		}

		// The column headers, shown in capitals.
		private static Style HeaderStyle() {
			// When the application has no ExeCardGridHeader style the new style simply has no
			// base.
			Style lBase = Application.Current.TryFindResource("ExeCardGridHeader") as Style;
			Style lStyle = new Style(typeof(DataGridColumnHeader), lBase);
			FrameworkElementFactory lText = new FrameworkElementFactory(typeof(TextBlock));
			// A binding without a path takes the header content itself, which the converter turns
			// into capitals.
			lText.SetBinding(TextBlock.TextProperty, new Binding() { Converter = UpperConverter.Instance });
			lText.SetValue(TextBlock.FontSizeProperty, 11.0);
			lText.SetValue(TextBlock.FontWeightProperty, FontWeights.SemiBold);
			lText.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
			lText.SetValue(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis);
			// The header text uses the column header's foreground, so header styles that change it
			// still apply.
			lText.SetBinding(TextBlock.ForegroundProperty, new Binding("Foreground") { RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(DataGridColumnHeader), 1) });
			lStyle.Setters.Add(new Setter(ContentControl.ContentTemplateProperty, new DataTemplate() { VisualTree = lText }));
			lStyle.Setters.Add(new Setter(Control.PaddingProperty, new Thickness(12, 0, 12, 0)));
			return lStyle;
		}

		/// <summary>
		/// Upper-cases header content with the culture the binding passes in; ConvertBack returns
		/// Binding.DoNothing, so nothing flows back.
		/// </summary>
		private sealed class UpperConverter : IValueConverter {
			public readonly static UpperConverter Instance = new UpperConverter();
			public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
				return Upper(value)?.ToUpper(culture);
			}
			public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
				return Binding.DoNothing;
			}
			/// <summary>
			/// Non-string values go through Convert.ToString before being upper-cased.
			/// </summary>
			private static string Upper(object v) {
				return v as string ?? System.Convert.ToString(v);
			}
		}

		/// <summary>
		/// Returns the text through PosStockUi.Xml; OpenColumn uses it for the tooltip it puts into
		/// an XAML attribute.
		/// </summary>
		private static string X(string aText) {
			return PosStockUi.Xml(aText);
		}

		// aStars is a star weight, or minus a fixed width in pixels; aCellXaml is the cell body. aValueColumn is the
		// column the cell is sorted on and the value that goes to the clipboard; without it the column can't be sorted.
		private static DataGridTemplateColumn Column(string aHeader, double aStars, string aCellXaml, string aValueColumn, double aMinWidth = 60, bool aRight = false) {
			// aStars 1.5 gives a 1.5* column with aMinWidth as its minimum; aStars -36 gives a
			// fixed 36 pixel column.
			DataGridTemplateColumn lColumn = new DataGridTemplateColumn() {
				Header = aHeader,
				Width = aStars > 0 ? new DataGridLength(aStars, DataGridLengthUnitType.Star) : new DataGridLength(-aStars),
				MinWidth = aStars > 0 ? aMinWidth : -aStars,
				CellTemplate = PosStockUi.CellTemplate(aCellXaml),
				SortMemberPath = aValueColumn,
				CanUserSort = aValueColumn != null
			};
			if (aValueColumn != null) {
				// The indexer path "[name]" reads that column from the DataRowView, so copying
				// gives the raw value, not the cell's formatted text.
				lColumn.ClipboardContentBinding = new Binding("[" + aValueColumn + "]");
			}
			if (aRight) {
				// Right-aligned header text for columns whose cells are right-aligned.
				lColumn.HeaderStyle = RightHeader();
			}
			return lColumn;
		}

		/// <summary>
		/// Builds a new header style on a fresh HeaderStyle and only adds right alignment of the
		/// header content.
		/// </summary>
		private static Style RightHeader() {
			return new Style(typeof(DataGridColumnHeader), HeaderStyle()) { Setters = { new Setter(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Right) } };
		}

		/// <summary>
		/// The column name is placed inside the binding path, so it must not contain ] or quote
		/// characters. The tooltip repeats the value so trimmed text can be read in full.
		/// </summary>
		private static string TextCell(string aColumn, bool aRight = false) {
			return "<TextBlock Text='{Binding [" + aColumn + "], Mode=OneWay}' ToolTip='{Binding [" + aColumn + "], Mode=OneWay}' " + Plain + (aRight ? " HorizontalAlignment='Right'" : "") + " />";
		}

		/// <summary>
		/// Date then time from the same column: the date in the row colour, a space, and the time
		/// as HH:mm in the muted colour.
		/// </summary>
		private static string DateTimeCell(string aColumn) {
			return "<TextBlock " + Plain + "><Run Text='{Binding [" + aColumn + "], Mode=OneWay, StringFormat=dd/MM/yyyy}' /><Run Text=' ' /><Run Text='{Binding [" + aColumn + "], Mode=OneWay, StringFormat=HH:mm}' Foreground='{DynamicResource CardGridMuted}' /></TextBlock>";
		}

		/// <summary>
		/// A two-line cell: the name in the CardLink style over a small muted reference line;
		/// sorting and copying use the name column, with a minimum width of 140.
		/// </summary>
		private static DataGridTemplateColumn LinkColumn(string aHeader, double aStars, string aNameColumn, string aRefColumn, string aIdColumn, Action<DataRowView> aOpen) {
			DataGridTemplateColumn lColumn = Column(aHeader, aStars, "<StackPanel VerticalAlignment='Center'><TextBlock Text='{Binding [" + aNameColumn + "], Mode=OneWay}' ToolTip='{Binding [" + aNameColumn + "], Mode=OneWay}' Style='{DynamicResource CardLink}' FontWeight='SemiBold' /><TextBlock Text='{Binding [" + aRefColumn + "], Mode=OneWay}' FontSize='11' Foreground='{DynamicResource CardGridMuted}' VerticalAlignment='Center' TextTrimming='CharacterEllipsis' /></StackPanel>", aNameColumn, 140);
			// The cell style makes a click on the name text open the row.
			lColumn.CellStyle = LinkCellStyle(aOpen);
			return lColumn;
		}

		// The click is taken at the cell and opens the row only when it lands on the link text.
		private static Style LinkCellStyle(Action<DataRowView> aOpen) {
			// Takes the cell style that the ExeCardGrid grid style sets, so link cells keep the
			// grid's cell look; null when the style or its CellStyle setter is missing.
			Style lBase = Application.Current.TryFindResource("ExeCardGrid") as Style;
			Style lCellBase = lBase == null ? null : lBase.Setters.OfType<Setter>().FirstOrDefault(x => x.Property == DataGrid.CellStyleProperty)?.Value as Style;
			return new Style(typeof(DataGridCell), lCellBase) { Setters = { new EventSetter(UIElement.PreviewMouseLeftButtonUpEvent, (MouseButtonEventHandler) delegate(object o, MouseButtonEventArgs e) {
				TextBlock lText = e.OriginalSource as TextBlock;
				// Style is compared by reference with the CardLink resource, so only the name
				// TextBlock qualifies; clicks on the reference line or on cell padding fall
				// through to the grid.
				if (lText != null && lText.Style == Application.Current.TryFindResource("CardLink")) {
					DataRowView lRow = (o as FrameworkElement)?.DataContext as DataRowView;
					if (lRow != null) {
						// Handled keeps the grid from also acting on this click.
						e.Handled = true;
						aOpen(lRow);
					}
				}
			} ) } };
		}

		// A narrow column with an open icon: a click anywhere in the cell opens the row.
		private static DataGridTemplateColumn OpenColumn(string aToolTip, Action<DataRowView> aOpen) {
			// Fixed 36 pixel column with no value column, so it cannot be sorted and copies
			// nothing; the icon turns to the accent colour while the row is hovered.
			DataGridTemplateColumn lColumn = Column(string.Empty, -36, "<Border Background='Transparent' Cursor='Hand' HorizontalAlignment='Center' VerticalAlignment='Center' Padding='2' ToolTip='" + X(aToolTip) + "'><ip:PackIconLucide xmlns:ip='http://metro.mahapps.com/winfx/xaml/iconpacks' Kind='ExternalLink' Width='15' Height='15'><ip:PackIconLucide.Style><Style TargetType='ip:PackIconLucide'><Setter Property='Foreground' Value='{DynamicResource CardGridBorder}' /><Style.Triggers><DataTrigger Binding='{Binding IsMouseOver, RelativeSource={RelativeSource AncestorType=DataGridRow}}' Value='True'><Setter Property='Foreground' Value='{DynamicResource Accent}' /></DataTrigger></Style.Triggers></Style></ip:PackIconLucide.Style></ip:PackIconLucide></Border>", null, 60, false);
			lColumn.CanUserResize = false;
			Style lBase = LinkCellStyle(aOpen);
			// Based on LinkCellStyle's base rather than on LinkCellStyle itself, so the text-only
			// click check does not apply and the handler below is the only one.
			Style lCell = new Style(typeof(DataGridCell), lBase.BasedOn);
			// No cell padding, so the centred icon stays within the narrow fixed width.
			lCell.Setters.Add(new Setter(Control.PaddingProperty, new Thickness(0)));
			lCell.Setters.Add(new EventSetter(UIElement.PreviewMouseLeftButtonUpEvent, (MouseButtonEventHandler) delegate(object o, MouseButtonEventArgs e) {
				DataRowView lRow = (o as FrameworkElement)?.DataContext as DataRowView;
				if (lRow != null) {
					e.Handled = true;
					aOpen(lRow);
				}
			}));
			lColumn.CellStyle = lCell;
			return lColumn;
		}

		/// <summary>
		/// A round badge with the initials column next to the name column, which carries the full
		/// name as tooltip.
		/// </summary>
		private static string EmployeeCell(string aNameColumn, string aInitialsColumn) {
			return "<StackPanel Orientation='Horizontal' VerticalAlignment='Center'><Border Width='24' Height='24' CornerRadius='12' Background='{DynamicResource ChipBlueBg}' Margin='0,0,8,0'><TextBlock Text='{Binding [" + aInitialsColumn + "], Mode=OneWay}' FontSize='10' FontWeight='SemiBold' Foreground='{DynamicResource ChipBlueText}' HorizontalAlignment='Center' VerticalAlignment='Center' /></Border><TextBlock Text='{Binding [" + aNameColumn + "], Mode=OneWay}' ToolTip='{Binding [" + aNameColumn + "], Mode=OneWay}' " + Plain + " /></StackPanel>";
		}

		/// <summary>
		/// A chip in style aStyle, hidden through EmptyToCollapsed when its value is blank; with
		/// aIconColumn the icon kind is bound to that column's text, such as the enum names
		/// BuildLeads stores in _source_icon.
		/// </summary>
		private static string ChipCell(string aColumn, string aStyle, string aIconColumn = null, string aToolTipColumn = null) {
			// The converter is found by the name "SalesDrilldownWindow.EmptyToCollapsed" in the
			// TorveNo assembly inside this string, so renaming that field or class breaks these
			// cells when the XAML is parsed.
			return "<Border Style='{DynamicResource " + aStyle + "}' Padding='8,2,9,3'" + (aToolTipColumn != null ? " ToolTip='{Binding [" + aToolTipColumn + "], Mode=OneWay}'" : "") + "><Border.Visibility><Binding Path='[" + aColumn + "]' Mode='OneWay'><Binding.Converter><x:Static Member='TorveNo:SalesDrilldownWindow.EmptyToCollapsed' xmlns:TorveNo='clr-namespace:TorveNo;assembly=TorveNo' /></Binding.Converter></Binding></Border.Visibility><StackPanel Orientation='Horizontal'>" + (aIconColumn == null ? "" : "<ip:PackIconLucide xmlns:ip='http://metro.mahapps.com/winfx/xaml/iconpacks' Kind='{Binding [" + aIconColumn + "], Mode=OneWay}' Width='12' Height='12' Margin='0,0,5,0' VerticalAlignment='Center' />") + "<TextBlock Text='{Binding [" + aColumn + "], Mode=OneWay}' TextTrimming='CharacterEllipsis' /></StackPanel></Border>";
		}

		/// <summary>
		/// Filters every tab, not only the open one, so each badge shows its own matching count.
		/// </summary>
		private void Filter() {
			// Escapes the text for a DataView LIKE pattern: a quote is doubled and [, * and % are
			// wrapped in brackets so they match literally; "50%" becomes "50[%]".
			string lText = _search.Text.Trim().Replace("'", "''").Replace("[", "[[]").Replace("*", "[*]").Replace("%", "[%]");
			foreach (Tab lTab in _tabList) {
				if (lText.Length == 0) {
					lTab.View.RowFilter = string.Empty;
				} else {
					// One condition per existing column, such as CONVERT([lead_name],
					// System.String) LIKE '*abc*', so non-text columns are searched through their
					// string form.
					IEnumerable<string> lConditions = lTab.FilterColumns.Split(',').Where(c => lTab.View.Table.Columns.Contains(c)).Select(c => "CONVERT([" + c + "], System.String) LIKE '*" + lText + "*'");
					try {
						// When no listed column exists the joined filter is empty and the tab
						// shows all its rows.
						lTab.View.RowFilter = string.Join(" OR ", lConditions);
					} catch {
					}
				}
				// Each tab is refreshed even when its filter assignment threw.
				Refresh(lTab);
			}
			UpdateFooter();
		}

		/// <summary>
		/// Exports the open tab's grid; a failure is shown to the user as a warning with the
		/// exception's message.
		/// </summary>
		private void Excel() {
			DataGrid lGrid = Active?.Grid;
			if (lGrid == null) {
				return;
			}
			try {
				ExcelExport.Save(this, lGrid, PrintTitle(), (Application.Current as App)?.ClientSettings, "Drilldown");
			} catch (Exception lException) {
				MessageDialog.Warn(this, lException.Message);
			}
		}

		// The window title without the program name, followed by the open tab's name when the tab belongs in the title.
		private string PrintTitle() {
			// "Leads · Week 3 · TorveNo" becomes "Leads · Week 3", and with _tabInTitle and the
			// steps tab open, "Leads · Week 3 - Processtappen".
			string lHeading = Title.EndsWith(" · TorveNo") ? Title.Substring(0, Title.Length - " · TorveNo".Length) : Title;
			string lTab = Active?.Name;
			return _tabInTitle && !string.IsNullOrWhiteSpace(lTab) ? lHeading + " - " + lTab : lHeading;
		}

		/// <summary>
		/// Prints the open tab's grid as a table with the title and the filter lines above it;
		/// nothing happens when no tab exists.
		/// </summary>
		private void Print() {
			DataGrid lGrid = Active?.Grid;
			if (lGrid == null) {
				return;
			}
			string lTitle = PrintTitle();
			// The document name equals the title; row numbers are off and LinesPerRow comes from
			// _linesPerRow.
			SearchGridPrint.Print(this, lTitle, lGrid, null, new SearchGridPrintOptions() { DocumentName = lTitle, Table = true, RowNumbers = false, InfoLines = FilterInfoLines(), LinesPerRow = _linesPerRow });
		}

		// The period or the day on one line, the clubs on the next, and the employees when any were chosen.
		private List<string> FilterInfoLines() {
			// The print lines use dd-MM-yyyy, while the header chips use dd/MM/yyyy.
			List<string> lInfoLines = new List<string>();
			if (_day.HasValue) {
				lInfoLines.Add(T.Get("lbldate") + ": " + _day.Value.ToString("dd-MM-yyyy"));
			} else {
				// The exclusive end is shown as its previous day, like in the chips.
				lInfoLines.Add(T.Get("lbldate") + ": " + _from.ToString("dd-MM-yyyy") + " - " + _to.AddDays(-1).ToString("dd-MM-yyyy"));
			}
			List<string> lClubNames = new List<string>();
			foreach (int lClubId in _clubIds) {
				try {
					Club lClub = _user?.Clubs.FindByClubId(lClubId);
					if (lClub != null) {
						lClubNames.Add(lClub.Description);
					}
				} catch {
				}
			}
			// When no club id resolves, the line says all clubs.
			lInfoLines.Add(T.Get("lblClubs") + ": " + (lClubNames.Count > 0 ? string.Join(", ", lClubNames) : T.Get("lblAll")));
			// The employee line is added only when at least one chosen employee has a name.
			List<string> lEmployeeNames = EmployeeNames();
			if (lEmployeeNames.Count > 0) {
				lInfoLines.Add(T.Get("lblemployee") + ": " + string.Join(", ", lEmployeeNames));
			}
			return lInfoLines;
		}

		/// <summary>
		/// Stores the filter for the chips and print lines; null club or employee lists become
		/// empty lists, which mean all.
		/// </summary>
		private void SetFilter(ConnectedUser aUser, DateTime? aDay, DateTime aFrom, DateTime aTo, List<int> aClubs, List<int> aEmployees) {
			_user = aUser;
			_day = aDay;
			_from = aFrom;
			_to = aTo;
			_clubIds = aClubs ?? new List<int>();
			_employeeIds = aEmployees ?? new List<int>();
		}

		/// <summary>
		/// Adds the name and initials columns if missing, then fills them from the employee id of
		/// each row. The columns are added even when the id column is absent, so the cell bindings
		/// still find them.
		/// </summary>
		private static void Resolve(ConnectedUser aUser, DataTable aData, string aIdColumn, string aNameColumn, string aInitialsColumn) {
			if (!aData.Columns.Contains(aNameColumn)) {
				aData.Columns.Add(aNameColumn, typeof(string));
			}
			if (!aData.Columns.Contains(aInitialsColumn)) {
				aData.Columns.Add(aInitialsColumn, typeof(string));
			}
			if (!aData.Columns.Contains(aIdColumn)) {
				return;
			}
			foreach (DataRow lRow in aData.Rows) {
				// Rows without an employee id keep empty name and initials.
				if (lRow[aIdColumn] == DBNull.Value) {
					continue;
				}
				try {
					// An id that is not found gives an empty name, and its initials are made from
					// that empty name.
					string lName = aUser.Employees.FindById(Convert.ToInt32(lRow[aIdColumn]))?.FullName ?? string.Empty;
					lRow[aNameColumn] = lName;
					lRow[aInitialsColumn] = MemberHeader.MakeInitials(lName);
				} catch {
				}
			}
		}

		/// <summary>
		/// Adds a string column, or aType, only when no column of that name exists yet.
		/// </summary>
		private static void AddColumn(DataTable aData, string aName, Type aType = null) {
			if (!aData.Columns.Contains(aName)) {
				aData.Columns.Add(aName, aType ?? typeof(string));
			}
		}

		// An icon for the lead's origin, guessed from words in the source text; anything else gets the default icon.
		private static MahApps.Metro.IconPacks.PackIconLucideKind SourceIcon(string aSource) {
			// The first matching test wins: "Website chat" gets Bot because bot and chat are
			// tested before web.
			string l = (aSource ?? string.Empty).ToLowerInvariant();
			if (l.Contains("bot") || l.Contains("chat")) return MahApps.Metro.IconPacks.PackIconLucideKind.Bot;
			if (l.Contains("facebook") || l.Contains("instagram") || l.Contains("meta") || l.Contains("social") || l.Contains("tiktok")) return MahApps.Metro.IconPacks.PackIconLucideKind.Share2;
			if (l.Contains("web") || l.Contains("site") || l.Contains("google") || l.Contains("online")) return MahApps.Metro.IconPacks.PackIconLucideKind.Globe;
			if (l.Contains("tel") || l.Contains("phone") || l.Contains("gebeld") || l.Contains("call")) return MahApps.Metro.IconPacks.PackIconLucideKind.Phone;
			if (l.Contains("mail")) return MahApps.Metro.IconPacks.PackIconLucideKind.Mail;
			if (l.Contains("walk") || l.Contains("balie") || l.Contains("binnen") || l.Contains("passant")) return MahApps.Metro.IconPacks.PackIconLucideKind.Store;
			if (l.Contains("refer") || l.Contains("vriend") || l.Contains("buddy") || l.Contains("member")) return MahApps.Metro.IconPacks.PackIconLucideKind.UserRoundPlus;
			return MahApps.Metro.IconPacks.PackIconLucideKind.Tag;
		}

		/// <summary>
		/// Count, a space and the lower-cased label: 1 gives "1 lead", 3 gives "3 " followed by the
		/// resolved plural form of the many text.
		/// </summary>
		private static string Plural(int n, string aOneKey, string aOne, string aManyKey, string aMany) {
			return n.ToString(CultureInfo.CurrentCulture) + " " + (n == 1 ? T.Or(aOneKey, aOne) : ClubUtilities.ResolvePlural(T.Or(aManyKey, aMany), n)).ToLower(CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Opens the lead whose id is sale_id, with a one-item list of ids; a row without sale_id
		/// opens nothing.
		/// </summary>
		private static void OpenLead(DataRowView aRow) {
			if (aRow["sale_id"] == DBNull.Value) {
				return;
			}
			int lLeadId = Convert.ToInt32(aRow["sale_id"]);
			// Nothing happens when no OpenLeadWindow handler is set.
			ShellLinks.OpenLeadWindow?.Invoke(lLeadId, new List<int>() { lLeadId });
		}

		/// <summary>
		/// Opens the member from member_id the same way; a row without member_id opens nothing.
		/// </summary>
		private static void OpenMember(DataRowView aRow) {
			if (aRow["member_id"] == DBNull.Value) {
				return;
			}
			int lMemberId = Convert.ToInt32(aRow["member_id"]);
			ShellLinks.OpenMemberWindow?.Invoke(lMemberId, new List<int>() { lMemberId });
		}

		/// <summary>
		/// Public so the ChipCell XAML can reach it by name through x:Static.
		/// </summary>
		public static readonly IValueConverter EmptyToCollapsed = new EmptyConverter();

		private sealed class EmptyConverter : IValueConverter {
			public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
				// Null, DBNull and values whose text is empty or whitespace collapse the element;
				// any other value shows it.
				return value == null || value is DBNull || string.IsNullOrWhiteSpace(System.Convert.ToString(value)) ? Visibility.Collapsed : Visibility.Visible;
			}
			public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
				return Binding.DoNothing;
			}
		}

		// The process steps behind a figure of the sales dashboard, next to the members those leads became.
		public static void Leads(Window aOwner, ConnectedUser aUser, int aParent, int? aDrill, DateTime? aDay, DateTime aFrom, DateTime aTo, List<int> aClubs, List<int> aEmployees, string aHeading, string aColumn, string aProspectSource) {
			// Both queries get the same filter arguments, so steps and members cover the same
			// figure.
			Drabezo.TorveNo.BusinessLayer.Sales.SalesReports lReports = new Drabezo.TorveNo.BusinessLayer.Sales.SalesReports(aUser);
			DataTable lSteps = lReports.GetLeadsDrilldown(aParent, aDrill, aDay, aFrom, aTo, aClubs, aEmployees, aProspectSource);
			DataTable lMembers = lReports.GetInscriptionsDrilldown(aParent, aDrill, aDay, aFrom, aTo, aClubs, aEmployees, aProspectSource);
			// ShowDialog keeps the call open until the window is closed.
			BuildLeads(aOwner, aUser, lSteps, lMembers, aDay, aFrom, aTo, aClubs, aEmployees, aHeading, aColumn, aProspectSource).ShowDialog();
		}

		// Builds the leads window around tables that were already read.
		internal static SalesDrilldownWindow BuildLeads(Window aOwner, ConnectedUser aUser, DataTable lSteps, DataTable lMembers, DateTime? aDay, DateTime aFrom, DateTime aTo, List<int> aClubs, List<int> aEmployees, string aHeading, string aColumn, string aProspectSource) {
			// Employee names come from the employee who finished each step.
			Resolve(aUser, lSteps, "finished_by_emp_id", "_employee_name", "_employee_initials");
			AddColumn(lSteps, "_source");
			AddColumn(lSteps, "_source_icon");
			AddColumn(lSteps, "_lead_ref");
			string lLeadWord = T.Or("lblLead", "Lead");
			foreach (DataRow lRow in lSteps.Rows) {
				string lKind = lSteps.Columns.Contains("sales_source") ? Convert.ToString(lRow["sales_source"]) : string.Empty;
				string lOrigin = lSteps.Columns.Contains("sales_sub_source") ? Convert.ToString(lRow["sales_sub_source"]) : string.Empty;
				// Kind "Web" with origin "Google" gives "Web Google"; when only one of them is
				// filled, that one is used alone.
				lRow["_source"] = string.IsNullOrWhiteSpace(lOrigin) ? lKind : string.IsNullOrWhiteSpace(lKind) ? lOrigin : lKind + " " + lOrigin;
				// The icon is chosen from kind and origin together and stored as the enum name,
				// which ChipCell binds to the icon kind.
				lRow["_source_icon"] = SourceIcon(lKind + " " + lOrigin).ToString();
				if (lSteps.Columns.Contains("sale_id") && lRow["sale_id"] != DBNull.Value) {
					// A sale_id of 12 gives "Lead 12", or the translated lead word; the search
					// includes this column.
					lRow["_lead_ref"] = lLeadWord + " " + lRow["sale_id"]?.ToString();
				}
			}
			AddColumn(lMembers, "_member_ref");
			AddColumn(lMembers, "_amount");
			string lMemberWord = T.Or("lblMember", "Lid");
			foreach (DataRow lRow in lMembers.Rows) {
				if (lMembers.Columns.Contains("member_id") && lRow["member_id"] != DBNull.Value) {
					lRow["_member_ref"] = lMemberWord + " " + lRow["member_id"]?.ToString();
				}
				if (lMembers.Columns.Contains("subscription_amount") && lRow["subscription_amount"] != DBNull.Value) {
					// The amount column is shown as formatted text, while its grid column sorts
					// and copies on the raw subscription_amount.
					lRow["_amount"] = "€ " + Convert.ToDecimal(lRow["subscription_amount"]).ToString("N2", CultureInfo.CurrentCulture);
				}
			}

			SalesDrilldownWindow lWindow = new SalesDrilldownWindow(aOwner, aHeading, aColumn);
			// SetFilter must run before BuildChips, which reads the stored filter.
			lWindow.SetFilter(aUser, aDay, aFrom, aTo, aClubs, aEmployees);
			lWindow.BuildChips(aColumn, aProspectSource);
			lWindow._tabInTitle = true;
			// Two lines per printed row for this window, passed on by Print.
			lWindow._linesPerRow = 2;

			string lOpenLead = T.Or("lblOpenLead", "Lead openen");
			// The search covers names, source, step, result, employee and both the raw lead id and
			// the "Lead 12" reference.
			lWindow.AddTab(T.Or("lblProcessSteps", "Processtappen"), MahApps.Metro.IconPacks.PackIconLucideKind.Phone, lSteps, "lead_name,_source,step_description,result_description,_employee_name,sale_id,_lead_ref",
				g => {
					g.Columns.Add(Column(T.Or("LBLDATE", "Datum"), 1.1, DateTimeCell("finished_date"), "finished_date", 120));
					g.Columns.Add(LinkColumn(lLeadWord, 1.5, "lead_name", "_lead_ref", "sale_id", OpenLead));
					g.Columns.Add(Column(T.Or("lblSalesSource", "Bron"), 1.3, ChipCell("_source", "ChipGrey", "_source_icon", "_source"), "_source", 110));
					g.Columns.Add(Column(T.Or("lblProcessStep", "Processtap"), 1.9, TextCell("step_description"), "step_description", 140));
					g.Columns.Add(Column(T.Or("lblresult", "Resultaat"), 1.4, ChipCell("result_description", "ChipGreen", null, "result_description"), "result_description", 110));
					g.Columns.Add(Column(T.Or("lblStaffMember", "Personeelslid"), 1.5, EmployeeCell("_employee_name", "_employee_initials"), "_employee_name", 130));
					g.Columns.Add(OpenColumn(lOpenLead, OpenLead));
				},
				T.Or("lblNoProcessSteps", "Geen processtappen"), T.Or("msgNoProcessStepsPeriod", "Er werden geen processtappen afgewerkt in deze periode."),
				v => {
					// Counts distinct leads among the visible steps: five steps on two leads give
					// "5 processtappen · 2 leads" with the default texts.
					int lLeads = v.Cast<DataRowView>().Where(r => r["sale_id"] != DBNull.Value).Select(r => Convert.ToInt32(r["sale_id"])).Distinct().Count();
					return Plural(v.Count, "lblProcessStep", "processtap", "lblProcessSteps", "processtappen") + " · " + Plural(lLeads, "lblLead", "lead", "lblLeads", "leads");
				},
				T.Or("lblDrilldownOpenLeadHint", "Dubbelklik of ↗ = lead openen"), OpenLead);

			string lOpenMember = T.Or("lblOpenMember", "Lid openen");
			// The search covers member name, subscription, member id and the member reference.
			lWindow.AddTab(T.Or("lblLinkedMembers", "Gekoppelde leden"), MahApps.Metro.IconPacks.PackIconLucideKind.IdCard, lMembers, "member_name,subscription_description,member_id,_member_ref",
				g => {
					g.Columns.Add(LinkColumn(lMemberWord, 1.6, "member_name", "_member_ref", "member_id", OpenMember));
					g.Columns.Add(Column(T.Or("lblsubscription", "Abonnement"), 2.2, TextCell("subscription_description"), "subscription_description", 160));
					g.Columns.Add(Column(T.Or("lblBegin", "Begin"), 0.9, "<TextBlock Text='{Binding [subscription_begin], Mode=OneWay, StringFormat=dd/MM/yyyy}' " + Plain + " />", "subscription_begin", 100));
					g.Columns.Add(Column(T.Or("lblAmount", "Bedrag"), 0.9, TextCell("_amount", true), "subscription_amount", 100, true));
					g.Columns.Add(OpenColumn(lOpenMember, OpenMember));
				},
				T.Or("lblNoLinkedMembers", "Geen gekoppelde leden"), T.Or("msgNoLinkedMembersPeriod", "Geen van deze leads werd al lid in deze periode."),
				v => {
					// Sums the raw amounts of visible rows; rows without an amount add nothing.
					decimal lRevenue = 0;
					foreach (DataRowView lRow in v) {
						if (lRow["subscription_amount"] != DBNull.Value) {
							lRevenue += Convert.ToDecimal(lRow["subscription_amount"]);
						}
					}
					return Plural(v.Count, "lblLinkedMember", "gekoppeld lid", "lblLinkedMembers", "gekoppelde leden") + " · " + T.Or("lblEstimatedRevenue", "Geschatte opbrengst") + ": € " + lRevenue.ToString("N2", CultureInfo.CurrentCulture);
				},
				T.Or("lblDrilldownOpenMemberHint", "Dubbelklik of ↗ = lid openen"), OpenMember);
			return lWindow;
		}

		/// <summary>
		/// One tab of planned shifts, with no source chip, no hint and no open action.
		/// </summary>
		public static void PlannedHours(Window aOwner, ConnectedUser aUser, DateTime? aDay, DateTime aFrom, DateTime aTo, List<int> aClubs, List<int> aEmployees, string aHeading, string aColumn) {
			DataTable lTable = new Drabezo.TorveNo.BusinessLayer.Sales.SalesReports(aUser).GetPlannedHoursDrilldown(aDay, aFrom, aTo, aClubs, aEmployees);
			Resolve(aUser, lTable, "emp_id", "_employee_name", "_employee_initials");
			AddColumn(lTable, "_hours");
			AddColumn(lTable, "_minutes", typeof(double));
			foreach (DataRow lRow in lTable.Rows) {
				try {
					// Start 09:00 and stop 17:30 give 8:30 and 510 minutes; a row whose dates do
					// not convert keeps both columns empty.
					TimeSpan lLength = Convert.ToDateTime(lRow["stop_date"]) - Convert.ToDateTime(lRow["start_date"]);
					// Hours come from TotalHours, so a length over a day shows as, for example,
					// 26:15.
					lRow["_hours"] = string.Format("{0}:{1:D2}", (int) lLength.TotalHours, lLength.Minutes);
					// The numeric minutes feed the footer total, which cannot add the text column.
					lRow["_minutes"] = lLength.TotalMinutes;
				} catch {
				}
			}
			SalesDrilldownWindow lWindow = new SalesDrilldownWindow(aOwner, aHeading, aColumn);
			lWindow.SetFilter(aUser, aDay, aFrom, aTo, aClubs, aEmployees);
			lWindow.BuildChips(aColumn, null);
			// The search covers the employee name and the description only.
			lWindow.AddTab(T.Or("lblPlannedHours", "Geplande uren"), MahApps.Metro.IconPacks.PackIconLucideKind.Clock, lTable, "_employee_name,description",
				g => {
					g.Columns.Add(Column(T.Or("lblStaffMember", "Personeelslid"), 1.6, EmployeeCell("_employee_name", "_employee_initials"), "_employee_name", 140));
					g.Columns.Add(Column(T.Or("lblFrom", "Van"), 1.1, DateTimeCell("start_date"), "start_date", 120));
					g.Columns.Add(Column(T.Or("lblTo", "Tot"), 1.1, DateTimeCell("stop_date"), "stop_date", 120));
					g.Columns.Add(Column(T.Or("lblDuration", "Duur"), 0.6, TextCell("_hours", true), "_hours", 70, true));
					g.Columns.Add(Column(T.Or("lblDescription", "Omschrijving"), 2.2, TextCell("description"), "description", 140));
				},
				T.Or("lblNoPlannedHours", "Geen geplande uren"), T.Or("msgNoPlannedHoursPeriod", "Er zijn geen uren gepland in deze periode."),
				v => {
					double lMinutes = 0;
					foreach (DataRowView lRow in v) {
						if (lRow["_minutes"] != DBNull.Value) {
							lMinutes += Convert.ToDouble(lRow["_minutes"]);
						}
					}
					TimeSpan lTotal = TimeSpan.FromMinutes(lMinutes);
					// Visible shifts of 510 and 480 minutes give a total of 990 minutes, shown as
					// "16:30".
					return Plural(v.Count, "lblShift", "dienst", "lblShifts", "diensten") + " · " + string.Format("{0}:{1:D2}", (int) lTotal.TotalHours, lTotal.Minutes);
				},
				null, null);
			// Opened modally; returns when the window is closed.
			lWindow.ShowDialog();
		}
	}
}
