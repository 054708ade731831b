/*
 * Shows one web order in a modal dialog. Open loads the Order, turns load failures into a warning,
 * and otherwise builds the window. The constructor calls Fill once. Fill builds the article and
 * payment row lists, binds them to the grids, and works out the totals and the balance state. It
 * also stores the member id, payment id and GUID in fields, which the click handlers later use to
 * open the member, copy values or open the payment dashboard. The article, payment and member-name
 * sections each catch and log their own errors, so the rest of the window is still filled.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;
using MahApps.Metro.IconPacks;

namespace TorveNo
{
    /// <summary>
    /// Het venster van een webbestelling: wat er besteld is (artikels, kaarten,
    /// resultaatsabonnementen …) en wat ingebracht (betalingen).
    /// </summary>
    public partial class WebOrderWindow : Window
    {
        /// <summary>
        /// Kept so Money can read the club currency and number of decimals on each call.
        /// </summary>
        private readonly ConnectedUser _user;
        /// <summary>
        /// Set by Fill; zero or less means a guest order, and Member_Click then does nothing.
        /// </summary>
        private int _memberId;
        /// <summary>
        /// Trimmed payment id from Fill. It stays empty when the order has none, so copying and
        /// opening the dashboard are skipped.
        /// </summary>
        private string _paymentId = string.Empty;
        private string _guid = string.Empty;

        /// <summary>
        /// Private, so Open is the only way in. Fill must run after InitializeComponent because it
        /// writes to the named controls.
        /// </summary>
        private WebOrderWindow(Window aOwner, ConnectedUser aUser, Order aOrder)
        {
            InitializeComponent();
            Owner = aOwner;
            _user = aUser;
            if (aOwner == null) WindowStartupLocation = WindowStartupLocation.CenterScreen;

            Fill(aUser, aOrder);

            // Escape closes the dialog; marking it handled keeps the key from reaching the focused
            // control.
            PreviewKeyDown += (s, e) => { if (e.Key == Key.Escape) { e.Handled = true; Close(); } };
        }

        /// <summary>Open het venster van een order.</summary>
        public static void Open(Window aOwner, ConnectedUser aUser, int aOrderId)
        {
            // A missing user or a non-positive id returns silently, without a message or a window.
            if (aUser == null || aOrderId <= 0) return;
            Order lOrder;
            try
            {
                // A BLException from loading is reported as "not found" with the id. Any other
                // exception shows its own message. In both cases no window opens.
                lOrder = new Order(aUser, aOrderId);
            }
            catch (BLException)
            {
                MessageDialog.Warn(aOwner, T.Get("msgNotFound", aOrderId.ToString(), "", ""));
                return;
            }
            catch (Exception lEx)
            {
                MessageDialog.Warn(aOwner, lEx.Message);
                return;
            }
            // ShowDialog blocks the caller until the window is closed.
            new WebOrderWindow(aOwner, aUser, lOrder).ShowDialog();
        }

        /// <summary>Een bedrag met valuta en het aantal decimalen van de club.</summary>
        private string Money(decimal aValue)
        {
            string lCurrency = string.Empty;
            int lDecimals = 2;
            // If reading the user settings throws, the values already set are kept. For example,
            // if the currency is read but the decimals throw, you get the currency with 2
            // decimals. With currency "EUR" and 2 decimals, 12.5 becomes "EUR 12.50", using the
            // current culture's separators.
            try { lCurrency = _user.Currency ?? string.Empty; lDecimals = _user.NumberOfDecimals; } catch { }
            return (lCurrency.Length > 0 ? lCurrency + " " : string.Empty)
                + aValue.ToString("N" + lDecimals.ToString(), CultureInfo.CurrentCulture);
        }

        private void Fill(ConnectedUser aUser, Order aOrder)
        {
            Title = T.Or("lblOrder", "Order") + " " + aOrder.Id.ToString();
            txtTitle.Text = T.Or("lblOrder", "Order") + " " + aOrder.Id.ToString();

            // ---------- De artikels / orderregels ----------

            List<ArticleRow> lArticles = new List<ArticleRow>();
            try
            {
                foreach (Drabezo.TorveNo.DataLayer.DLPos.STORDERITEMRow lItem in aOrder.GetData.Rows)
                {
                    // Deleted rows are skipped because reading the current values of a deleted
                    // DataRow throws.
                    if (lItem.RowState == System.Data.DataRowState.Deleted) continue;
                    // The column is read by name with "as string", so a DBNull value becomes an
                    // empty type.
                    string lType = lItem["item_type"] as string ?? string.Empty;
                    string lDescription = lItem.Isitem_descriptionNull() ? string.Empty : lItem.item_description;
                    ArticleRow lRow = new ArticleRow
                    {
                        ItemType = lType,
                        TypeText = OrderLabels.ItemTypeText(lType),
                        Icon = OrderLabels.ItemTypeIcon(lType),
                        Description = lDescription,
                        Name = lDescription,
                        Quantity = lItem.quantity,
                        Amount = lItem.IsamountNull() ? (decimal?)null : lItem.amount,
                        AmountText = lItem.IsamountNull() ? string.Empty : Money(lItem.amount),
                    };
                    // Een datum en tijd op het einde van de omschrijving
                    // ("Resultaatsabonnement Brons 18-6-2026 12:12") worden apart getoond.
                    Match lWhen = _trailingDate.Match(lDescription);
                    // Example: "Resultaatsabonnement Brons 18-6-2026 12:12" gives Name
                    // "Resultaatsabonnement Brons" and When "18/6/2026 12:12". A description that
                    // is only a date leaves an empty name, so the row keeps the full description
                    // and has no When.
                    if (lWhen.Success && lWhen.Groups["name"].Value.Trim().Length > 0)
                    {
                        lRow.Name = lWhen.Groups["name"].Value.Trim();
                        lRow.When = lWhen.Groups["date"].Value.Replace('-', '/') + " "
                            + lWhen.Groups["time"].Value;
                    }
                    lArticles.Add(lRow);
                }
            }
            catch (Exception lEx)
            {
                // On an error the rows collected so far are still bound, so the grid may show only
                // part of the order.
                DebugLog.Warn("webbestelling " + aOrder.Id.ToString() + ": artikels: "
                    + lEx.Message, "Pos");
            }
            gridArticles.ItemsSource = lArticles;

            // ---------- De betalingen ----------

            List<PaymentRow> lPayments = new List<PaymentRow>();
            try
            {
                // Each MemberPayment becomes one row. Its total feeds both the grid and the paid
                // sum further down.
                foreach (MemberPayment lPay in aOrder.Payments)
                {
                    lPayments.Add(new PaymentRow
                    {
                        Amount = lPay.TotalAmount,
                        AmountText = Money(lPay.TotalAmount),
                        PayMethod = lPay.PayMethodDescription,
                        Description = lPay.Description ?? string.Empty,
                        CreatedOn = lPay.CreatedOn,
                    });
                }
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("webbestelling " + aOrder.Id.ToString() + ": betalingen: "
                    + lEx.Message, "Pos");
            }
            gridPayments.ItemsSource = lPayments;

            // The tab headers show the row counts, e.g. "Artikels (3)".
            txtArticlesTab.Text = T.Or("lblarticles", "Artikels") + " (" + lArticles.Count.ToString() + ")";
            txtPaymentsTab.Text = T.Or("btnPays", "Betalingen") + " (" + lPayments.Count.ToString() + ")";

            // ---------- Status, bedrag, lid ----------

            string lStatusId = aOrder.Status ?? string.Empty;
            // The status group decides three things below: the paid word, the empty-state text and
            // the balance colour.
            OrderStatusGroup lGroup = OrderLabels.StatusGroup(lStatusId);
            txtStatus.Text = OrderLabels.StatusText(lStatusId);
            chipStatus.ToolTip = lStatusId;
            // SetResourceReference looks up the style key returned by StatusChip as a dynamic
            // resource.
            chipStatus.SetResourceReference(FrameworkElement.StyleProperty, OrderLabels.StatusChip(lStatusId));
            chipStatus.Padding = new Thickness(10, 2, 10, 3);
            chipStatus.Margin = new Thickness(12, 0, 0, 0);

            decimal lTotal = aOrder.Amount;
            // If rounding throws, the unrounded order amount is used.
            try { lTotal = aUser.RoundMoney(aOrder.Amount); } catch { }
            txtTotal.Text = Money(lTotal);
            txtPaidState.Text = lGroup == OrderStatusGroup.Paid
                ? T.Or("lblPaidLower", "betaald")
                : T.Or("lblNotPaidLower", "niet betaald");

            // In a custom format "/" is replaced by the culture's date separator, so it can print
            // as "-".
            runDate.Text = aOrder.CreatedOn.ToString("dd/MM/yyyy HH:mm", CultureInfo.CurrentCulture);

            _memberId = aOrder.MemberId;
            if (_memberId > 0)
            {
                string lName = string.Empty;
                try { lName = aOrder.Member?.FullName ?? string.Empty; }
                catch (Exception lEx)
                {
                    DebugLog.Warn("webbestelling " + aOrder.Id.ToString() + ": lid: " + lEx.Message, "Pos");
                }
                // With a known name you see the name plus the number. Without one you see just the
                // number, and the separate number run stays empty.
                runMember.Text = lName.Length > 0 ? lName : _memberId.ToString(CultureInfo.CurrentCulture);
                runMemberNr.Text = lName.Length > 0 ? " " + _memberId.ToString() : string.Empty;
                runGuest.Text = string.Empty;
            }
            else
            {
                // For a guest the link content is removed, so nothing clickable is left.
                lnkMember.Inlines.Clear();
                runGuest.Text = T.Or("lblGuest", "Gast");
                runMemberNr.Text = string.Empty;
            }

            string lSource = aOrder.CreatedBy ?? string.Empty;
            runSource.Text = OrderLabels.SourceText(lSource);
            // A blank source clears both the source text and its separator.
            if (lSource.Trim().Length == 0)
                runSourceSep.Text = runSource.Text = string.Empty;

            // ---------- BetaalID & GUID ----------

            _paymentId = (aOrder.PaymentId ?? string.Empty).Trim();
            // The "-" is only shown on screen; the field stays empty, so copying and the dashboard
            // link are skipped.
            txtId.Text = _paymentId.Length > 0 ? _paymentId : "-";
            // Mollie-link alleen bij een echt Mollie-nummer.
            lnkMollieBox.Visibility = _paymentId.StartsWith("tr_", StringComparison.OrdinalIgnoreCase)
                ? Visibility.Visible : Visibility.Collapsed;

            // The GUID is also used as the tooltip, so a long value can still be read in full.
            _guid = aOrder.Guid ?? string.Empty;
            txtGuid.Text = _guid;
            txtGuid.ToolTip = _guid;

            // ---------- Opmerkingen, totaalregels, leeg-staat ----------

            string lMemo = aOrder.Memo ?? string.Empty;
            txtMemo.Text = lMemo;
            // The memo row is hidden when the memo is blank or only whitespace.
            rowMemo.Visibility = lMemo.Trim().Length > 0 ? Visibility.Visible : Visibility.Collapsed;

            // Article rows without an amount count as 0 in the total.
            txtArticlesTotal.Text = Money(lArticles.Sum(a => a.Amount ?? 0));
            decimal lPaid = lPayments.Sum(p => p.Amount);

            // Zonder betalingen zegt de leeg-staat waarom.
            paymentsEmpty.Visibility = lPayments.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
            // The grid and the empty-state text swap places depending on whether there are
            // payments.
            gridPayments.Visibility = lPayments.Count == 0 ? Visibility.Collapsed : Visibility.Visible;
            // Failed puts the lower-cased status text into the message. Paid-without-payments and
            // waiting each get a fixed text.
            paymentsEmpty.Text = lGroup == OrderStatusGroup.Failed
                ? string.Format(T.Or("lblOrderNothingReceived", "Het order is {0}; er is niets ontvangen."),
                    OrderLabels.StatusText(lStatusId).ToLower())
                : lGroup == OrderStatusGroup.Paid
                    ? T.Or("lblOrderPaidNoBooking", "Het order is betaald, maar er is geen betaling op geboekt.")
                    : T.Or("lblOrderWaitingForPayment", "Wacht nog op de betaling.");

            txtBalance.Text = string.Format(T.Or("lblOrderTotalPaid", "Ordertotaal {0} · betaald {1}"),
                Money(lTotal), Money(lPaid));
            // Example: total 50 and paid 20 gives 30 open. An Open order shows "Nog te betalen" in
            // orange. Another unpaid group shows "Niet betaald" in muted colour. A Paid group, or
            // nothing left open, always shows fully paid in green.
            decimal lOpen = lTotal - lPaid;
            if (lGroup == OrderStatusGroup.Paid || lOpen <= 0)
            {
                txtBalanceState.Text = T.Or("lblFullyPaid", "Volledig betaald");
                txtBalanceState.SetResourceReference(TextBlock.ForegroundProperty, "ChipGreenText");
            }
            else if (lGroup == OrderStatusGroup.Open)
            {
                txtBalanceState.Text = string.Format(T.Or("lblStillToPay", "Nog te betalen {0}"), Money(lOpen));
                txtBalanceState.SetResourceReference(TextBlock.ForegroundProperty, "ChipOrangeText");
            }
            else
            {
                txtBalanceState.Text = string.Format(T.Or("lblNotPaidAmount", "Niet betaald {0}"), Money(lOpen));
                txtBalanceState.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
            }
        }

        /// <summary>Een datum en tijd op het einde van een omschrijving.</summary>
        private static readonly Regex _trailingDate = new Regex(
            @"^(?<name>.*?)[\s\-–]*(?<date>\d{1,2}-\d{1,2}-\d{4})\s+(?<time>\d{1,2}:\d{2})\s*$",
            RegexOptions.Compiled);

        /// <summary>
        /// The handler can fire while the XAML is still loading, before the pages exist; the guard
        /// skips those calls.
        /// </summary>
        private void Tab_Checked(object sender, RoutedEventArgs e)
        {
            if (!IsInitialized || pageArticles == null || pagePayments == null) return;
            // Any state other than the articles tab being checked shows the payments page.
            bool lArticles = tabArticles.IsChecked == true;
            pageArticles.Visibility = lArticles ? Visibility.Visible : Visibility.Collapsed;
            pagePayments.Visibility = lArticles ? Visibility.Collapsed : Visibility.Visible;
        }

        private void Member_Click(object sender, RoutedEventArgs e)
        {
            // Guest orders have no member to open.
            if (_memberId <= 0) return;
            // The window callback is used when it is set; otherwise the shell's plain member
            // opener is used.
            if (ShellLinks.OpenMemberWindow != null)
                ShellLinks.OpenMemberWindow(_memberId, null);
            else
                ShellLinks.OpenMember(_memberId, null);
        }

        /// <summary>
        /// Copies the payment id; nothing is copied when the order has no id.
        /// </summary>
        private void CopyId_Click(object sender, RoutedEventArgs e) => Copy(_paymentId);

        /// <summary>
        /// Copies the GUID; nothing is copied when it is blank.
        /// </summary>
        private void CopyGuid_Click(object sender, RoutedEventArgs e) => Copy(_guid);

        private void Copy(string aText)
        {
            // Blank text is ignored, so no label or timer appears.
            if (string.IsNullOrWhiteSpace(aText)) return;
            try
            {
                // Errors from the clipboard are only logged, and the copied label does not appear.
                Clipboard.SetText(aText);
                lblCopied.Text = T.Or("lblCopied", "Gekopieerd");
                // The label clears itself after three seconds; the timer stops on its first tick.
                var lTimer = new System.Windows.Threading.DispatcherTimer { Interval = TimeSpan.FromSeconds(3) };
                lTimer.Tick += (s, e) => { lTimer.Stop(); lblCopied.Text = string.Empty; };
                lTimer.Start();
            }
            catch (Exception lEx)
            {
                // The log line has no order id because this method only gets the text.
                DebugLog.Warn("webbestelling: kopiëren: " + lEx.Message, "Pos");
            }
        }

        private void OpenMollie_Click(object sender, RoutedEventArgs e)
        {
            // The dashboard button is only visible for ids starting with "tr_". This method itself
            // only checks that the id is not empty.
            if (_paymentId.Length == 0) return;
            try
            {
                // The id is escaped for use in the URL, and UseShellExecute lets the system open
                // the link in the default browser.
                Process.Start(new ProcessStartInfo("https://my.mollie.com/dashboard/payments/"
                    + Uri.EscapeDataString(_paymentId)) { UseShellExecute = true });
            }
            catch (Exception lEx)
            {
                // A failure to start the browser is shown to the user, with this window as owner.
                MessageDialog.Warn(this, lEx.Message);
            }
        }

        // ===========================================================
        //  De lijnen
        // ===========================================================

        /// <summary>Een lijn van de bestelling.</summary>
        public sealed class ArticleRow
        {
            /// <summary>
            /// Raw item type; TypeText and Icon come from it through OrderLabels.
            /// </summary>
            public string ItemType { get; set; }
            public string TypeText { get; set; }
            /// <summary>
            /// The icon is picked by OrderLabels.ItemTypeIcon from the item type.
            /// </summary>
            public PackIconLucideKind Icon { get; set; }
            /// <summary>
            /// The full description. Name starts as the same text and is shortened only when a
            /// trailing date is split off.
            /// </summary>
            public string Description { get; set; }
            /// <summary>De naam zonder de datum op het einde van de omschrijving.</summary>
            public string Name { get; set; }
            /// <summary>De datum en tijd uit de omschrijving, leeg = geen datum.</summary>
            public string When { get; set; }
            /// <summary>
            /// Lets the date part be hidden when the description had no trailing date.
            /// </summary>
            public System.Windows.Visibility WhenVisibility =>
                string.IsNullOrEmpty(When) ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
            /// <summary>
            /// Taken straight from the order item; not used in the total.
            /// </summary>
            public int Quantity { get; set; }
            /// <summary>
            /// Null when the database amount is null. AmountText is then empty, and the total
            /// counts it as 0.
            /// </summary>
            public decimal? Amount { get; set; }
            /// <summary>
            /// Already formatted by Money when the row is built.
            /// </summary>
            public string AmountText { get; set; }
        }

        /// <summary>Een ingebrachte betaling van de bestelling.</summary>
        public sealed class PaymentRow
        {
            /// <summary>
            /// Summed to get the paid amount in the balance line.
            /// </summary>
            public decimal Amount { get; set; }
            /// <summary>
            /// Formatted by Money with the club currency.
            /// </summary>
            public string AmountText { get; set; }
            /// <summary>
            /// Description of the payment method as given by the payment.
            /// </summary>
            public string PayMethod { get; set; }
            /// <summary>
            /// Never null; an empty string is stored when the payment has none.
            /// </summary>
            public string Description { get; set; }
            /// <summary>
            /// Creation time of the payment, shown in the payments grid.
            /// </summary>
            public DateTime CreatedOn { get; set; }
        }
    }
}
