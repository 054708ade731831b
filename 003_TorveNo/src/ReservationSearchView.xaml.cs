/*
 * Builds the reservation search screen, with a chart of the results, member, order and invoice
 * links in the grid, and actions that delete, invoice or message the selected reservations. The
 * view model's Rows collection feeds both the member filter registration and the chart. The chart
 * is redrawn when its mode changes, when the control loads, and after row changes, which are
 * merged into one queued redraw. The control listens for row changes only while it is loaded.
 * Actions that change data rerun the search when their window returns true.
 */
using Drabezo.TorveNo.BusinessLayer;

using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using CalendarItem = Drabezo.TorveNo.BusinessLayer.CalendarItem;

namespace TorveNo
{
    public partial class ReservationSearchView : UserControl
    {
        private readonly ConnectedUser _user;
        private readonly ReservationSearchViewModel _vm;
        /// <summary>
        /// True from the moment a chart redraw is queued until RefreshChart runs, and while it is
        /// set further row changes queue nothing.
        /// </summary>
        private bool _chartPending;

        public ReservationSearchView(ConnectedUser aUser)
        {
            InitializeComponent();
            _user = aUser;

            screen.RowMenu = m => RowMenu(m, aUser);

            // Each delegate finds its owner window when it is called, not here in the constructor.
            _vm = new ReservationSearchViewModel(aUser)
            {
                Ask = text => MessageDialog.Ask(Window.GetWindow(this), text),
                Warn = text => MessageDialog.Warn(Window.GetWindow(this), text),
                AskReturnVisits = text => ReservationDeleteQuestion.Ask(Window.GetWindow(this), text),
            };
            DataContext = _vm;
            // Invoicing needs both the employee's right and a club that allows invoices, and a
            // null employee or club leaves the button disabled.
            btnCreateInvoice.IsEnabled = aUser.CurrentEmployee?.AllowInvoiceUpdate == true
                                          && aUser.CurrentClub?.AllowInvoices == true;

            SearchFilterOnFilter.Register(aUser, SearchMemberSource.Reservations, _vm.Rows, r => r.MemberId);

            chart.SetModes(SearchChartData.ReservationModes());
            // A mode change redraws at once, without going through the queue.
            chart.ModeChanged += RefreshChart;
            Loaded += (s, e) =>
            {
                // Removing the handler before adding it keeps a single subscription when Loaded
                // fires again after an unload.
                _vm.Rows.CollectionChanged -= Rows_CollectionChanged;
                _vm.Rows.CollectionChanged += Rows_CollectionChanged;
                // Redrawing on load picks up row changes made while the handler was detached.
                RefreshChart();
            };
            // Detaching on unload stops the view model's collection from calling into this view
            // while it is unloaded.
            Unloaded += (s, e) => _vm.Rows.CollectionChanged -= Rows_CollectionChanged;
        }

        // Meerdere wijzigingen samendrukken tot één vernieuwing van de grafiek.
        private void Rows_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (_chartPending)
            {
                return;
            }

            _chartPending = true;
            // A search that adds 200 rows one by one raises 200 events but queues only one redraw,
            // which runs at Background priority after pending higher-priority work.
            Dispatcher.BeginInvoke(DispatcherPriority.Background, (System.Action)RefreshChart);
        }

        private void RefreshChart()
        {
            // The flag is cleared before filling so that changes arriving from here on queue a new
            // redraw.
            _chartPending = false;
            SearchChartData.FillReservations(chart.Chart, _vm.Rows, chart.Mode);
        }

        // Print van het resultaat.
        private void Print_Click(object sender, RoutedEventArgs e)
        {
            SearchGridPrint.Print(Window.GetWindow(this), T.Get("lblReservations"),
                screen.Results as DataGrid, null,
                new SearchGridPrintOptions
                {
                    DocumentName = T.Get("lblReservations"),

                    Marker = item => item is ReservationSearchRow r ? (r.Present ? "X" : (r.LogType == 9 ? "R" : null)) : null,
                });
        }

        private void Digits_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Input is rejected when any typed character is not a digit, and empty text passes.
            e.Handled = !e.Text.All(char.IsDigit);
        }

        private void Member_Click(object sender, MouseButtonEventArgs e)
        {
            // The pattern requires a non-null MemberId above zero.
            if (((sender as FrameworkElement)?.DataContext as ReservationSearchRow)?.MemberId is int m && m > 0)
            {
                e.Handled = true;
                ShellLinks.OpenMember(m);
            }
        }

        private void Order_Click(object sender, MouseButtonEventArgs e)
        {
            if ((((sender as FrameworkElement)?.DataContext as ReservationSearchRow)?.OrderId ?? 0) <= 0)
            {
                return;
            }

            e.Handled = true;
            // The direct casts and the ! operator rely on the check above, which showed that the
            // DataContext is a row with a positive OrderId.
            WebOrderWindow.Open(Window.GetWindow(this), _user, ((ReservationSearchRow)((FrameworkElement)sender).DataContext).OrderId!.Value);
        }

        private void Invoice_Click(object sender, MouseButtonEventArgs e)
        {
            if (((sender as FrameworkElement)?.DataContext as ReservationSearchRow)?.InvoiceId is int id && id > 0)
            {
                e.Handled = true;
                // Nothing happens when no OpenInvoice handler is set, and the list holds distinct
                // invoice ids in order of first appearance: InvoiceIds 12, null, 12, 15 give 12,
                // 15.
                ShellLinks.OpenInvoice?.Invoke(id, _vm.Rows.Where(x => x.InvoiceId > 0).Select(x => x.InvoiceId!.Value).Distinct().ToList());
            }
        }

        private void Row_Open(object aRow)
        {
            ReservationSearchRow? r = aRow as ReservationSearchRow;
            // Rows are opened by CalId, which goes to the CalendarItem constructor, and rows
            // without a positive CalId are ignored.
            if (r == null || r.CalId <= 0) return;

            Window owner = Window.GetWindow(this);
            try
            {
                ActivityWindow.Open(owner, _user, new CalendarItem(_user, r.CalId));
            }
            catch (System.Exception ex)
            {
                MessageDialog.Warn(owner, ex.Message);
            }
        }

        // Verwijderen van de selectie.
        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            _vm.Delete(screen.Selected<ReservationSearchRow>());
        }

        private void Message_Click(object sender, RoutedEventArgs e)
        {
            // A function is passed instead of a list, so the selection is read whenever the menu
            // calls it, and rows without a member are skipped.
            SearchMessageMenu.Show(btnMessage, _user, () => screen.Selected<ReservationSearchRow>().Where(r => r.MemberId != null).Select(r => r.MemberId!.Value));
        }

        // Factuur van de selectie — onder de knop én in het rechtsklik-menu.
        private void CreateInvoice_Click(object sender, RoutedEventArgs e)
        {
            CreateInvoice();
        }

        private void CreateInvoice()
        {
            if (InvoiceCreate.ForReservations(Window.GetWindow(this), _user, screen.Selected<ReservationSearchRow>()))
            {
                screen.SearchNow();
            }
        }

        // Het rechtsklik-menu op een rij.
        private void RowMenu(SearchRowMenu m, ConnectedUser u)
        {
            Employee? emp = u.CurrentEmployee;

            // Removal from the row menu requires AllowPlannerUpdate.
            m.Item("lblRemoveRes", "Reservatie verwijderen", "Search/remove_event32.png", () => _vm.Delete(screen.Selected<ReservationSearchRow>()),
               emp?.AllowPlannerUpdate == true);

            // Factuur van de selectie — zoals de factuurknop, mits de club facturen toelaat.
            m.Item("msgmakeinvoiceofselectedlines", "Factuur van de geselecteerde lijnen", "Invoices/invoice.png", CreateInvoice,
               emp?.AllowInvoiceUpdate == true && u.CurrentClub?.AllowInvoices == true);

            m.Separator();

            // SMS and e-mail turn a missing MemberId into 0, while the notification item filters
            // such rows out. SMS follows AllowSms, and e-mail gets no enable flag.
            m.Item("lblSendSMS", "SMS versturen", "Sales/SMS3.png", () => MessageComposer.ToMembers(Window.GetWindow(this), u,
                screen.Selected<ReservationSearchRow>().Select(r => r.MemberId ?? 0), MessageKind.Sms), emp?.AllowSms == true);
            m.Item("lblSendEmail", "E-mail versturen", "Sales/New_message.png", () => MessageComposer.ToMembers(
                Window.GetWindow(this), u, screen.Selected<ReservationSearchRow>().Select(r => r.MemberId ?? 0), MessageKind.Email));
            m.Item("lblsendnotification", "Notificatie versturen", "Sales/cp_app_2.png", () => PushMessageWindow.ForMembers(
                Window.GetWindow(this), u, screen.Selected<ReservationSearchRow>().Where(r => r.MemberId != null).Select(r => r.MemberId!.Value)));
        }
    }
}
