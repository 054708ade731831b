/*
 * Drives the sales order Kanban board. BuildColumns creates one column per active status that the
 * workstation has not hidden. RefreshAsync loads the last twelve months of orders on a worker
 * thread, and Populate then sorts them into those columns as cards. The Search property pushes its
 * text into every column's filter, and Populate passes the same text, so a reload keeps the
 * filter. CanMove and Move handle drag-and-drop: a card may only go to a status that the status
 * list offers as a next step from its current one, and Move confirms the change, sets the status
 * and creates an invoice when the target status asks for one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;
using DataLayer = Drabezo.TorveNo.DataLayer;

namespace TorveNo
{
    /// <summary>
    /// Verkooporders als Kanban-bord: een kolom per actieve, niet verborgen verkooporderstatus.
    /// Laadt de orders via GetDataByQuery.
    /// </summary>
    public sealed class OrdersDashboardViewModel : ObservableObject
    {
        /// <summary>
        /// Orders created more than this many months before today are never requested, whatever the
        /// closed-days setting.
        /// </summary>
        private const int LoadMonthsBack = 12;

        public ObservableCollection<OrdersDashboardColumn> Columns { get; } = new ObservableCollection<OrdersDashboardColumn>();

        private readonly ConnectedUser _user;
        private readonly ClientSettings _settings;
        /// <summary>
        /// Guards against overlapping refreshes. It is kept apart from IsBusy, which exists for the
        /// view.
        /// </summary>
        private bool _loading;

        public OrdersDashboardViewModel(ConnectedUser aUser, ClientSettings aSettings)
        {
            _user = aUser;
            _settings = aSettings;
            // Columns exist after construction but stay empty until RefreshAsync fills them.
            BuildColumns();
        }

        private string _greeting;
        public string Greeting { get => _greeting; private set => Set(ref _greeting, value); }

        private bool _busy;
        public bool IsBusy { get => _busy; private set => Set(ref _busy, value); }

        private string _error;
        public string Error { get => _error; private set => Set(ref _error, value); }

        private string _helpClosed;
        public string HelpClosedText { get => _helpClosed; private set => Set(ref _helpClosed, value); }

        private string _search = string.Empty;
        public string Search
        {
            get => _search;
            set
            {
                // Null is stored as empty text, and every column is refiltered only when Set
                // reports a change.
                if (Set(ref _search, value ?? string.Empty))
                    foreach (OrdersDashboardColumn lColumn in Columns)
                        lColumn.ApplyFilter(_search);
            }
        }

        /// <summary>Statussen die het werkstation verborgen heeft.</summary>
        public static HashSet<int> HiddenStatuses(ClientSettings aSettings)
        {
            HashSet<int> lResult = new HashSet<int>();
            string lCsv = string.Empty;
            // A missing settings object or a failing read gives an empty string, so nothing is
            // hidden.
            try { lCsv = aSettings?.OrdersDashboardHiddenStatuses ?? string.Empty; } catch { }
            // Parts that do not parse are skipped, so "3, 7,,x" gives {3, 7} and an empty string
            // gives an empty set.
            foreach (string lPart in lCsv.Split(','))
                if (int.TryParse(lPart.Trim(), out int lId))
                    lResult.Add(lId);
            return lResult;
        }

        public static List<SalesOrderStatus> ActiveStatuses(ConnectedUser aUser)
        {
            try
            {
                // Sorting by id fixes the column order, both on the board and in the settings
                // dialog.
                return aUser.SalesOrderStatusses.Where(s => s.Active).OrderBy(s => s.Id).ToList();
            }
            catch (Exception lEx)
            {
                // After logging, an empty list is returned, so the board shows no columns instead
                // of throwing.
                DebugLog.Warn("orderdashboard: statussen: " + lEx.Message, "Pos");
                return new List<SalesOrderStatus>();
            }
        }

        public void BuildColumns()
        {
            HashSet<int> lHidden = HiddenStatuses(_settings);
            int lClosedDays = ClosedDays;

            // Clearing drops the old columns and their cards, so the new columns stay empty until
            // the next RefreshAsync.
            Columns.Clear();
            foreach (SalesOrderStatus lStatus in ActiveStatuses(_user).Where(s => !lHidden.Contains(s.Id)))
            {
                Color lColor = SalesOrderColors.Of(lStatus).Color;
                OrdersDashboardColumn lColumn = new OrdersDashboardColumn
                {
                    Status = lStatus,
                    Title = lStatus.Description,
                    IsClosed = lStatus.IsReadyOnly,
                    ClosedDaysText = lStatus.IsReadyOnly && lClosedDays > 0 ? $"{lClosedDays} d" : null,
                    Accent = SalesOrderColors.Frozen(lColor),
                    AccentFade = Frozen(new LinearGradientBrush(lColor, Color.FromArgb(0, lColor.R, lColor.G, lColor.B), 0.0)),
                    AccentTint = SalesOrderColors.Frozen(Color.FromArgb(38, lColor.R, lColor.G, lColor.B)),
                    EmptyTitle = lStatus.Description,
                    EmptySubtitle = T.Or("lblnoordersfound", "Geen orders"),
                };
                Columns.Add(lColumn);
            }
            // The help line appears only when at least one column shows a day pill. The text goes
            // through ResolvePlural with the day count, and {0} is then replaced by the number.
            HelpClosedText = Columns.Any(c => c.ClosedDaysText != null)
                ? ClubUtilities.ResolvePlural(T.Or("lblOrderBoardClosedHelp", "= afgesloten status: enkel de orders van de laatste {0} dagen."), lClosedDays).Replace("{0}", lClosedDays.ToString())
                : null;
        }

        private int ClosedDays
        {
            // Read failures fall back to 0, which turns off the cutoff for closed columns.
            get { try { return _settings?.OrdersDashboardClosedDays ?? 0; } catch { return 0; } }
        }

        /// <summary>
        /// Freezing makes the brush read-only, so WPF can skip change tracking and share it across
        /// threads.
        /// </summary>
        private static Brush Frozen(Brush b) { b.Freeze(); return b; }

        public async Task RefreshAsync()
        {
            // Without a current employee nothing is queried, and a refresh that arrives while one
            // is running is ignored rather than queued.
            if (_loading || _user?.CurrentEmployee == null)
                return;
            _loading = true;
            IsBusy = true;
            Error = null;
            try
            {
                // If the greeting fails it becomes empty, and the load goes on.
                try { Greeting = _user.CurrentEmployee.GetGreeting(false); }
                catch { Greeting = string.Empty; }

                Club lClub = _user.CurrentClub;
                Employee lEmployee = _user.CurrentEmployee;
                // Only orders created after today minus LoadMonthsBack months are requested from
                // the query.
                List<FilterKeyValueOperator> lFilters = new List<FilterKeyValueOperator> { new FilterKeyValueOperator("CREATEDONFROM", DateTime.Today.AddMonths(-LoadMonthsBack), FilterOperatorType.GreaterThan) };
                // The query runs on a thread-pool thread. After the await, Populate continues on
                // the caller's context, which must be the UI thread for the observable
                // collections.
                DataLayer.DLPos.STSALESORDERDataTable lOrders = await Task.Run(() => _user.SalesOrderFactory.GetDataByQuery(lClub, lEmployee, lFilters, false));
                // A null result leaves the current cards as they are, and the finally block still
                // resets both flags.
                if (lOrders == null)
                    return;
                Populate(lOrders);
            }
            catch (Exception lEx)
            {
                // The message reaches the view through Error. Failures while logging are
                // swallowed, so they cannot replace the original error.
                Error = lEx.Message;
                try { _user.InsertLoggingError(lEx); } catch { }
            }
            finally
            {
                // Resetting in finally keeps a failed load from blocking later refreshes.
                _loading = false;
                IsBusy = false;
            }
        }

        private void Populate(DataLayer.DLPos.STSALESORDERDataTable aOrders)
        {
            // Rows marked deleted are left out, because reading their fields would throw.
            List<DataLayer.DLPos.STSALESORDERRow> lAll = aOrders.Rows.Cast<DataLayer.DLPos.STSALESORDERRow>().Where(r => r.RowState != DataRowState.Deleted).ToList();
            int lClosedDays = ClosedDays;
            // With 30 days, closed columns keep only orders whose last status change, or creation
            // date if there is none, falls on or after the date 30 days before today.
            DateTime lClosedFrom = DateTime.Today.AddDays(-lClosedDays);

            foreach (OrdersDashboardColumn lColumn in Columns)
            {
                // Orders with no status, or with a status that has no column, are dropped.
                var lInColumn = lAll.Where(r => !r.IsNull("order_status_id") && r.order_status_id == lColumn.StatusId);
                if (lColumn.IsClosed && lClosedDays > 0)
                    lInColumn = lInColumn.Where(r => (r.IsNull("last_status_change") ? Created(r) : r.last_status_change) >= lClosedFrom);
                // Cards are sorted newest first by creation date, and the current search text is
                // passed so filtering survives a reload.
                lColumn.SetAll(lInColumn.OrderByDescending(Created).Select(Card).ToList(), _search);
            }
        }

        /// <summary>
        /// A missing creation date counts as today, so that order sorts as newest and always passes
        /// the closed cutoff.
        /// </summary>
        private static DateTime Created(DataLayer.DLPos.STSALESORDERRow r) => r.IsNull("created_on") ? DateTime.Today : r.created_on;

        private OrdersDashboardCard Card(DataLayer.DLPos.STSALESORDERRow r)
        {
            string lName = string.Empty;
            // The code checks that the fullname column exists before reading it. An empty name
            // falls back to "Order" plus the id.
            if (r.Table.Columns.Contains("fullname") && !r.IsNull("fullname"))
                lName = r["fullname"].ToString().Trim();
            if (lName.Length == 0)
                lName = $"Order {r.salesorder_id}";

            string lAmount = string.Empty;
            if (!r.IsNull("total_amount"))
            {
                // If currency formatting throws, the amount falls back to the N2 number format of
                // the current culture.
                try { lAmount = _user.RoundMoneyNoRuleCurrency((decimal)r["total_amount"]); }
                catch { lAmount = ((decimal)r["total_amount"]).ToString("N2"); }
            }
            // Gives "#1234 · 50.00", or only "#1234" when the order has no amount.
            string lSubtitle = lAmount.Length > 0 ? $"#{r.salesorder_id} · {lAmount}" : $"#{r.salesorder_id}";

            DateTime lCreated = Created(r);
            return new OrdersDashboardCard
            {
                OrderId = r.salesorder_id,
                Name = lName,
                Subtitle = lSubtitle,
                PillText = Age(lCreated),
                CreatedText = lCreated.ToString("dd/MM/yyyy HH:mm"),
            };
        }

        public static string Age(DateTime aCreated)
        {
            // Age is truncated to whole units: minutes under an hour, hours under a day, days
            // otherwise. So 90 minutes gives "1 u" and 50 hours gives "2 d", and a creation time
            // in the future shows as "0 min" because of Math.Max.
            TimeSpan lSpan = DateTime.Now - aCreated;
            if (lSpan.TotalHours < 1)
                return $"{Math.Max(0, (int)lSpan.TotalMinutes)} min";
            if (lSpan.TotalDays < 1)
                return $"{(int)lSpan.TotalHours} u";
            return $"{(int)lSpan.TotalDays} d";
        }

        /// <summary>Of de kaart naar deze kolom mag: enkel aansluitend in de keten.</summary>
        public bool CanMove(OrdersDashboardCard aCard, OrdersDashboardColumn aTarget)
        {
            OrdersDashboardColumn lFrom = aCard?.Column;
            if (lFrom == null || aTarget == null)
                return false;
            int lCurrent = lFrom.StatusId;
            int lNext = aTarget.StatusId;
            // Ids of 0 or below mean no status, and a drop on the card's own column is refused.
            if (lCurrent <= 0 || lNext <= 0 || lCurrent == lNext)
                return false;
            try
            {
                // The allowed targets come from the next-status rule of the status list for the
                // current id; any exception counts as not allowed.
                return _user.SalesOrderStatusses.GetNextStatuses(lCurrent).Any(s => s.Id == lNext);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>Statuswijzigen zoals in het overzicht: bevestigen, status zetten, factuur
        /// aanmaken als de nieuwe status dat vraagt.</summary>
        public void Move(OrdersDashboardCard aCard, OrdersDashboardColumn aTarget, Func<string, bool> aAsk, Action<string> aInfo, Action<string> aWarn)
        {
            // Move repeats the CanMove check, so it also refuses when it is called directly.
            if (aCard == null || aCard.OrderId <= 0 || !CanMove(aCard, aTarget))
                return;
            SalesOrderStatus lStatus = aTarget.Status;
            // aAsk receives the confirmation text with {0} filled in; an answer of false cancels
            // without any change.
            if (lStatus == null || !aAsk(T.Or("msgasksalesorderstatus", "Ben je zeker dat je naar status {0} wil gaan?").Replace("{0}", lStatus.Description)))
                return;
            string lEmployee = _user.CurrentEmployee?.FullName ?? string.Empty;
            try
            {
                // The order is loaded again by id. Move changes no column or card, so the board
                // shows the new status only after another RefreshAsync.
                SalesOrder lOrder = new SalesOrder(_user, aCard.OrderId);
                lOrder.SetStatus(lStatus, lEmployee);
                if (lStatus.CreateIvoice)
                {
                    InvoiceFactory lFactory = _user.InvoiceFactory;
                    lFactory.RelationId = 1;
                    Invoice lInvoice = lFactory.Add(lOrder, lEmployee);
                    // The info message is sent only when an invoice was created; a plain status
                    // change reports nothing.
                    aInfo(T.Or("msgsalesorderstatusinvoiced", "De status van de verkooporder is gewijzigd naar {0} en factuur {1} werd aangemaakt.").Replace("{0}", lStatus.Description).Replace("{1}", lInvoice.Id.ToString()));
                }
            }
            catch (Exception lEx)
            {
                // If SetStatus succeeded and invoicing then failed, the new status stays in place;
                // the error goes to aWarn and to the log.
                aWarn(lEx.Message);
                try { _user.InsertLoggingError(lEx); } catch { }
            }
        }
    }
}
