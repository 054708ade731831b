/*
 * Hosts the sales board: a kanban of lead columns bound to a view model that the constructor
 * creates. Size changes, the visible column count and each column's empty flag all lead to
 * FitBoard, which sizes the board against the scroll viewer and asks the panel to measure again.
 * The filter menus are built fresh on each click from the view model's lists. Card, external-link
 * and "all" clicks raise events carrying the sale id and the ids of the card's column, so the host
 * can do the opening.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;

namespace TorveNo
{
    public partial class SalesDashboardView : System.Windows.Controls.UserControl
    {
        public event Action<string> NotAvailable;

        // A lead card's detail page / its own window (opened from a search).
        public event Action<int, List<int>> OpenLead;
        public event Action<int, List<int>> OpenLeadWindow;

        // "alle" -> the column's sales in the member search (a global fetch).
        public event Action<int, Employee> OpenSearch;

        private readonly SalesDashboardViewModel _vm;
        private readonly ClientSettings _settings;

        public SalesDashboardView(ConnectedUser aUser, ClientSettings aSettings)
        {
            InitializeComponent();

            _settings = aSettings;
            _vm = new SalesDashboardViewModel(aUser, aSettings);
            DataContext = _vm;

            // The board fills the area: equal columns when they fit, all columns
            // scroll sideways when they don't (no per-pane vertical scroll).
            boardScroll.SizeChanged += (s, e) => FitBoard();
            _vm.PropertyChanged +=
                (s, e) =>
                {
                    if (e.PropertyName == nameof(SalesDashboardViewModel.VisibleColumnCount))
                        FitBoard();
                };
            // Only the columns present at construction are subscribed; a column that empties or
            // fills again refits the board, since MinWidthFor takes each visible column's empty
            // flag.
            foreach (LeadColumnVm v in _vm.Columns)
            {
                v.PropertyChanged +=
                    (s, e) =>
                    {
                        if (e.PropertyName == nameof(LeadColumnVm.IsEmpty))
                            FitBoard();
                    };
            }
        }

        public Task RefreshAsync() => _vm.RefreshAsync();

        private void FitBoard()
        {
            double lMin = KanbanPanel.MinWidthFor(_vm.Columns.Where(lc => lc.Visible).Select(lc => lc.IsEmpty));
            // With a viewport of 1000 by 700 and a minimum of 1200, the width becomes 1200. That
            // is more than 0.5 past the viewport, so the height drops by the horizontal scrollbar
            // height and leaves room for the scrollbar without a vertical scroll.
            board.Width = System.Math.Max(lMin, boardScroll.ActualWidth);
            board.Height = System.Math.Max(0.0, boardScroll.ActualHeight
                                       - (board.Width > boardScroll.ActualWidth + 0.5 ? SystemParameters.HorizontalScrollBarHeight : 0.0));

            // Let the panel re-measure when the window resizes.
            KanbanPanel lPanel = VisualTreeHelper.GetChildrenCount(board) > 0 ? FindPanel(board) : null;
            lPanel?.InvalidateMeasure();
        }

        private static KanbanPanel FindPanel(DependencyObject d)
        {
            // A depth-first search that returns the first KanbanPanel found at or below the given
            // element, or null.
            if (d is KanbanPanel lPanel)
                return lPanel;

            for (int lI = 0; lI < VisualTreeHelper.GetChildrenCount(d); lI++)
            {
                KanbanPanel lChild = FindPanel(VisualTreeHelper.GetChild(d, lI));
                if (lChild != null)
                    return lChild;
            }

            return null;
        }

        /// <summary>
        /// This handler is async void, so it has no caller to pass errors back to.
        /// </summary>
        private async void Refresh_Click(object sender, RoutedEventArgs e) => await _vm.RefreshAsync();

        // Filter door alle verkopers: "Iedereen" or een specifieke (gekende) verkoper.
        private void EmployeeFilter_Click(object sender, RoutedEventArgs e)
        {
            ContextMenu lMenu = new ContextMenu { PlacementTarget = btnEmployeeFilter, Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom };

            // The menu is rebuilt on every click, so its check marks follow the current selection
            // and the current employee list.
            MenuItem lAll = new MenuItem { Header = T.Or("lbleveryone", "Iedereen"), IsCheckable = true, IsChecked = _vm.SelectedEmployee == null };
            lAll.Click += async (s, a) => await _vm.SelectEmployeeAsync(null);
            lMenu.Items.Add(lAll);

            lMenu.Items.Add(new Separator());

            foreach (LeadEmployeeVm v in _vm.Employees)
            {
                System.Windows.Controls.MenuItem lItem = new System.Windows.Controls.MenuItem { Header = v.Name, IsCheckable = true };
                lItem.IsChecked = _vm.SelectedEmployee?.Id == v.Employee?.Id;

                // The employee's photo as the menu icon (falls back to the plain checkmark).
                if (v.Photo != null && !lItem.IsChecked)
                {
                    lItem.Icon = new System.Windows.Shapes.Ellipse
                    {
                        Width = 20,
                        Height = 20,
                        Fill = new System.Windows.Media.ImageBrush(v.Photo) { Stretch = System.Windows.Media.Stretch.UniformToFill },
                    };
                }

                // Copied into a local so that each item's handler selects its own employee.
                Employee lEmp = v.Employee;
                lItem.Click += async (s, a) => await _vm.SelectEmployeeAsync(lEmp);
                lMenu.Items.Add(lItem);
            }

            lMenu.IsOpen = true;
        }

        // Filter door bron: "Alle" or een specifieke (gekende) SalesSource.
        private void SourceFilter_Click(object sender, RoutedEventArgs e)
        {
            ContextMenu lMenu = new ContextMenu { PlacementTarget = btnSourceFilter, Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom };

            MenuItem lAll = new MenuItem { Header = T.Or("lblall", "Alle"), IsCheckable = true, IsChecked = _vm.SelectedSource == null };
            lAll.Click += (s, a) => _vm.SelectSource(null);
            lMenu.Items.Add(lAll);

            // The separator appears only when there are sources to list below it.
            if (_vm.Sources.Count > 0)
                lMenu.Items.Add(new Separator());

            foreach (string lS in _vm.Sources)
            {
                // Matching ignores case, so the selected source still checks its item when only
                // the casing differs.
                MenuItem lItem = new MenuItem { Header = lS, IsCheckable = true, IsChecked = string.Equals(_vm.SelectedSource, lS, StringComparison.OrdinalIgnoreCase) };
                string lSource = lS;
                lItem.Click += (s, a) => _vm.SelectSource(lSource);
                lMenu.Items.Add(lItem);
            }

            lMenu.IsOpen = true;
        }

        // Configure columns (an admin: title, on/off, move). Applied live on save.
        private async void Settings_Click(object sender, RoutedEventArgs e)
        {
            // Columns are applied and the board refreshed only when the dialog reports a save.
            if (SalesDashboardSettingsWindow.Edit(Window.GetWindow(this), _settings))
            {
                _vm.ApplyColumnSettings();
                await _vm.RefreshAsync(); // an enabled stage may now have no prefetched detail page
            }
        }

        private void Card_Click(object sender, MouseButtonEventArgs e)
        {
            if (((sender as FrameworkElement)?.DataContext) is LeadCardVm lCard)
            {
                // The id list comes from the column holding the card, found by ColumnIds.
                OpenLead?.Invoke(lCard.SaleId, ColumnIds(sender as DependencyObject, lCard));
            }
        }

        private void External_Click(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true; // not the card / the open-search handlers
            if (((sender as FrameworkElement)?.DataContext) is LeadCardVm lCard)
            {
                OpenLeadWindow?.Invoke(lCard.SaleId, ColumnIds(sender as DependencyObject, lCard));
            }
        }

        private void All_Click(object sender, RoutedEventArgs e)
        {
            if (((sender as FrameworkElement)?.DataContext) is LeadColumnVm lColumn)
            {
                // A null SelectedEmployee, which is the everyone filter, is passed on unchanged.
                OpenSearch?.Invoke(lColumn.SearchStatus, _vm.SelectedEmployee);
            }
        }

        // The ids of the column the (clicked) card belongs to, in dashboard order.
        private static List<int> ColumnIds(DependencyObject aFrom, LeadCardVm aCard)
        {
            // Walks up the visual tree from the clicked element to the first element whose
            // DataContext is a column, and returns that column's SaleIds.
            for (DependencyObject lD = aFrom; lD != null; lD = VisualTreeHelper.GetParent(lD))
            {
                if (lD is FrameworkElement lFe && lFe.DataContext is LeadColumnVm lColumn)
                    return lColumn.SaleIds;
            }

            // When no column is found above the element, the list holds only the clicked card's
            // id.
            return new List<int> { aCard.SaleId };
        }
    }// SalesDashboardView
}
