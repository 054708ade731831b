/*
 * Builds the calendar-activity search screen on a shared search control and a view model, and ties
 * its dialogs, row menu and toolbar actions to the connected user's permissions. The constructor
 * gives the view model delegates for questions and warnings and gives the search control a
 * row-menu builder. The handlers read the current selection from that control and pass it to the
 * view model or to other windows. Opening, bulk editing and printing all work on CalendarSearchRow
 * items, and a bulk edit that returns true reruns the search so the grid shows the changes.
 */
using Drabezo.TorveNo.BusinessLayer;

using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using CalendarItem = Drabezo.TorveNo.BusinessLayer.CalendarItem;

namespace TorveNo
{
    // Zoekscherm voor de activiteiten: openen, verwijderen, afdrukken en bulkbewerkingen.
    public partial class CalendarSearchView : UserControl
    {
        private readonly ConnectedUser _user;
        private readonly CalendarSearchViewModel _vm;

        public CalendarSearchView(ConnectedUser aUser)
        {
            InitializeComponent();
            _user = aUser;

            screen.RowMenu = m => RowMenu(m, aUser);

            // The dialog delegates call Window.GetWindow each time they run, because during
            // construction the control is not yet in a window and no owner would be found.
            _vm = new CalendarSearchViewModel(aUser)
            {
                Ask = text => MessageDialog.Ask(Window.GetWindow(this), text),
                Warn = text => MessageDialog.Warn(Window.GetWindow(this), text),
            };
            DataContext = _vm;

            // A null employee counts as no permission, and the row menu's bulk item checks the
            // same flag.
            btnBulk.IsEnabled = aUser.CurrentEmployee?.AllowPlannerUpdate == true;
        }

        private void Row_Open(object aRow)
        {
            CalendarSearchRow? r = aRow as CalendarSearchRow;
            // Anything that is not a calendar row, or a row without a positive Id, is ignored.
            if (r == null || r.Id <= 0) return;

            Window owner = Window.GetWindow(this);
            // Loading the item or opening the window may throw, and the message is then shown as a
            // warning instead of escaping the handler.
            try
            {
                ActivityWindow.Open(owner, _user, new CalendarItem(_user, r.Id));
            }
            catch (System.Exception ex)
            {
                MessageDialog.Warn(owner, ex.Message);
            }
        }

        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            _vm.Delete(screen.Selected<CalendarSearchRow>());
        }

        private void NotBuilt_Click(object sender, RoutedEventArgs e)
        {
            // The button's Tag is passed on when it is a string, otherwise an empty string.
            ShellLinks.Notice((sender as FrameworkElement)?.Tag as string ?? string.Empty);
        }

        // Print — het resultaat of het personeel.
        private void Print_Click(object sender, RoutedEventArgs e)
        {
            // Het menu hangt aan de knop zelf.
            ContextMenu menu = new ContextMenu { PlacementTarget = btnPrint, Placement = PlacementMode.Bottom };

            // A new menu with these two items is built on every click and opened below the print
            // button.
            MenuItem results = new MenuItem { Header = T.Or("btnPrint", "Afdrukken"), Icon = AppIcons.Element("Printer", 15) };
            results.Click += (s, a) => PrintList();

            MenuItem staff = new MenuItem { Header = T.Or("BTNEMPLOYEES", "Personeel"), Icon = AppIcons.Element("Users", 15) };
            staff.Click += (s, a) => PrintEmployees();

            menu.Items.Add(results);
            menu.Items.Add(staff);
            menu.IsOpen = true;
        }

        private void PrintList()
        {
            // No explicit row list is passed here, unlike PrintEmployees, which supplies its own
            // sorted rows.
            SearchGridPrint.Print(Window.GetWindow(this), T.Get("lblResults"), screen.Results as DataGrid, null,
                new SearchGridPrintOptions { DocumentName = T.Get("lblCalendarItems") });
        }

        // Het resultaat gegroepeerd per medewerker.
        private void PrintEmployees()
        {
            if (!(screen.Results is DataGrid grid))
            {
                return;
            }

            // Sorting by EmployeeId puts each employee's rows next to each other, matching
            // GroupKey: EmployeeIds 7, 3, 7 become 3, 7, 7, giving two groups.
            System.Collections.Generic.List<CalendarSearchRow> rows =
                grid.Items.OfType<CalendarSearchRow>().OrderBy(r => r.EmployeeId).ToList();

            SearchGridPrint.Print(Window.GetWindow(this), T.Get("BTNEMPLOYEES"), grid, rows,
                new SearchGridPrintOptions
                {
                    DocumentName = T.Get("BTNEMPLOYEES"),
                    GroupKey = o => (o as CalendarSearchRow)?.EmployeeId ?? 0,
                    GroupTitle = o =>
                    {
                        int id = (o as CalendarSearchRow)?.EmployeeId ?? 0;
                        // Rows without a positive employee id, unknown ids and lookup errors all
                        // yield an empty title, so one bad row does not stop the print.
                        try { return id <= 0 ? string.Empty : _user.Employees.FindById(id)?.FullName ?? string.Empty; }
                        catch { return string.Empty; }
                    },
                });
        }

        private void Bulk_Click(object sender, RoutedEventArgs e)
        {
            Bulk();
        }

        // Bulkbewerking van de selectie.
        private void Bulk()
        {
            // The search is rerun only when the bulk window returns true.
            if (CalendarBulkUpdateWindow.Open(Window.GetWindow(this), _user, screen.Selected<CalendarSearchRow>()))
            {
                screen.SearchNow();
            }
        }

        private void RowMenu(SearchRowMenu m, ConnectedUser u)
        {
            Employee? e = u.CurrentEmployee;
            // Removal needs AllowPlannerDelete, while bulk edits need AllowPlannerUpdate.
            m.Item("btnRemove", "Verwijder", "Search/remove_event32.png", () => _vm.Delete(screen.Selected<CalendarSearchRow>()),
                e?.AllowPlannerDelete == true);

            m.Item("lblbulkoperations", "Bulkbewerkingen", "Sidebar/memberedit.png", Bulk, e?.AllowPlannerUpdate == true);
        }
    }
}
