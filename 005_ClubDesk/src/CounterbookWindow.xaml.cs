/*
 * Reverses a sold line, or all open lines of its bill, by booking an explicit counter entry
 * through the payment factory instead of deleting the sale. The static Open checks the user and
 * the undo right, loads the bill model and shows the dialog modally. The constructor builds the
 * reason chips and refund tiles and preselects a refund method. Each user action updates _qty,
 * _wholeBill or _refund and then calls Refresh, which redraws the screen and decides whether
 * Confirm is enabled. Confirm_Click sends the request, prints a negative ticket, may open the cash
 * drawer and closes with DialogResult true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    /// <summary>
    /// Tegenboeken: een verkochte regel (of de open regels van de hele bon) wordt niet gewist
    /// maar met een expliciete tegenboeking teruggedraaid. Eén scherm met een scope-toggle
    /// (deze regel · hele bon). De *terugbetaal-betaalwijze* is vrij te kiezen — standaard de
    /// wijze van de originele verkoop.
    /// </summary>
    public partial class CounterbookWindow : Window
    {
        private readonly ConnectedUser _cu;
        private readonly CounterbookBillModel _bill;
        private readonly CounterbookLineModel _line;
        private readonly int _posPointId;
        /// <summary>
        /// Id of the first bill payment with a positive CouponId, or 0; it decides whether a coupon
        /// tile is offered and is only sent as RefundCouponId when the coupon tile is chosen.
        /// </summary>
        private readonly int _couponId;

        /// <summary>
        /// Maps each tile button to its tender, so a click handler can find the tender from the
        /// sender; the keys are also the full set of tiles to uncheck.
        /// </summary>
        private readonly Dictionary<ToggleButton, TenderVm> _tiles = new Dictionary<ToggleButton, TenderVm>();
        private readonly List<ToggleButton> _reasonChips = new List<ToggleButton>();
        /// <summary>
        /// Chosen refund method; stays null only when no tile could be preset, which keeps Confirm
        /// disabled.
        /// </summary>
        private TenderVm? _refund;
        /// <summary>
        /// Units to reverse in single-line scope, kept between 1 and the line's RemainingQuantity
        /// by Minus_Click and Plus_Click; ignored in whole-bill scope.
        /// </summary>
        private int _qty = 1;
        private bool _wholeBill;      // toggle-scope: false = deze regel, true = hele bon
        /// <summary>
        /// True while the counterbook call runs; blocks a second Confirm, disables the button in
        /// Refresh and stops Escape from closing the dialog.
        /// </summary>
        private bool _busy;

        /// <summary>Het aangemaakte tegenboek; valt null bij annuleren.</summary>
        public CounterbookResult? Result { get; private set; }

        /// <summary>Opent het tegenboek-scherm voor de door de bediening aangewezen verkoopregel.
        /// Valt null bij annuleren. Controleert vooraf het recht en of er iets tegen te boeken valt.</summary>
        public static CounterbookResult? Open(Window? owner, int posSequenceId)
        {
            DebugLog.Method("seq " + posSequenceId, "Open");

            App? app = System.Windows.Application.Current as App;
            ConnectedUser? cu = app?.ConnectedUser;
            // In UI preview or without a connected user there is nothing to book against, so only
            // a message is shown and no window opens.
            if (App.UiPreview || cu == null)
            {
                ConfirmWindow.Info(owner, T.Get("lblCounterbook"), T.Get("msgReverseNotAvailable"), "OK");
                return null;
            }
            Employee? me = cu.CurrentEmployee;
            if (me == null || !me.AllowBarUndo)
            {
                // zelfde recht als "corrigeren na afrekenen"
                ConfirmWindow.Info(owner, T.Get("lblCounterbook"), T.Get("msgCounterbookNotAllowed"), "OK", "\uF083");
                return null;
            }

            CounterbookBillModel bill;
            // The club id falls back to 0 when no club is selected; any load error is shown to the
            // user and Open returns null.
            try { bill = cu.PaymentFactory.GetCounterbookBill(posSequenceId, cu.CurrentClub?.Id ?? 0); }
            catch (Exception ex)
            {
                DebugLog.Warn("tegenboek-bon laden mislukt: " + ex.Message, "Counterbook");
                ConfirmWindow.Info(owner, T.Get("lblCounterbook"), T.Get("msgCounterbookFailed", ex.Message), "OK", "\uF083");
                return null;
            }
            CounterbookLineModel line = bill.SourceLine;
            // SourceLine is the line for the given sequence id; a missing line or one with
            // CanCounterbook false ends here with a message.
            if (line == null || !line.CanCounterbook)
            {
                // er blijft niets open staan om tegen te boeken
                ConfirmWindow.Info(owner, T.Get("lblCounterbook"), T.Get("msgNothingToCounterbook"), "OK", "\uF083");
                return null;
            }

            // Uses the configured POS point, or 1 when the app has no client settings.
            int posPoint = app!.ClientSettings?.PosPointId ?? 1;
            CounterbookWindow win = new CounterbookWindow(cu, bill, posPoint);
            // Owner is only set when the given window is visible.
            if (owner != null && owner.IsVisible) win.Owner = owner;
            // Result is returned only when the dialog closed with true, which only happens after a
            // successful call in Confirm_Click.
            return win.ShowDialog() == true ? win.Result : null;
        }

        /// <summary>Korte omschrijving van een tegenboeking: onderdeel, bedrag en terugbetaalwijze.</summary>
        public static string Describe(CounterbookResult? r)
        {
            if (r == null) return string.Empty;
            ConnectedUser? cu = (System.Windows.Application.Current as App)?.ConnectedUser;
            // A refund to club credit gets a fixed label; otherwise the pay method description is
            // looked up by RefundPayId, or empty when there is no connected user.
            string via = r.RefundToCredit ? "Clubsaldo" : (cu?.PayMethods?.SafeDescription(r.RefundPayId) ?? string.Empty);
            return T.Get("msgCounterbookDone", r.ItemText, Currency.Fmt(r.Amount), via);
        }

        private CounterbookWindow(ConnectedUser cu, CounterbookBillModel bill, int posPointId)
        {
            // Must run before any named control is touched below.
            InitializeComponent();
            _cu = cu;
            _bill = bill;
            _line = bill.SourceLine;
            _posPointId = posPointId;
            // Worked example: payments with CouponId 0 and 17 give 17; no coupon payment gives 0.
            _couponId = bill.Payments.FirstOrDefault(p => p.CouponId > 0)?.CouponId ?? 0;

            // The bill number part is only appended when BillId is positive.
            lblSub.Text = (bill.MemberName ?? string.Empty) + (bill.BillId > 0 ? " · " + T.Get("lblBillNr", bill.BillId) : string.Empty);

            // toggle-scope alleen bij een *echte* bon met meerdere open regels; anders is
            // "hele bon" hetzelfde als de ene regel (of er is geen bon) — toggle verbergen
            bool wholeBillScope = (bill.BillId > 0) && bill.OpenLines.Count() > 1;
            pnlScope.Visibility = wholeBillScope ? Visibility.Visible : Visibility.Collapsed;
            tglBill.Content = T.Get("lblWholeBill") + " " + T.Get("lblBillNr", bill.BillId);

            // vaste redenen als keuzeknoppen;
            // vrij typen vervangt en haalt de vinkjes weg (er kan er maar één zijn)
            foreach (string key in FixedReasonKeys)
            {
                ToggleButton chip = new ToggleButton
                {
                    Content = T.Get(key),
                    Style = (Style)FindResource("Choice"),
                    Margin = new Thickness(0, 0, 8, 8)
                };
                // All chips share Reason_Click, which keeps at most one chip checked.
                chip.Click += Reason_Click;
                _reasonChips.Add(chip);
                pnlReasons.Children.Add(chip);
            }
            // BuildTiles must come before Refresh, because Refresh reads _refund for the terminal
            // hint and the Confirm state.
            BuildTiles();
            Refresh();
        }

        /// <summary>
        /// Translation keys; the translated text becomes the chip Content, which SelectedReason
        /// returns as the reason.
        /// </summary>
        private static readonly string[] FixedReasonKeys = { "lblWrongItem", "lblnotagreed", "lblWrongPayMethod" };

        /// <summary>Terugbetaal-betaalwijzen zoals bij verkopen, zonder de winkel-master, zonder
        /// coupon als de bon er geen heeft en zonder club-saldo bij een niet-member.
        /// Standaard geselecteerd: credit als de regel met credit betaald is, anders de wijze van
        /// de verkoopregel, anders de eerste.</summary>
        private void BuildTiles()
        {
            // A MemberId of 0 or less counts as no member, which hides the club credit tile.
            bool noMember = _bill.MemberId <= 0;
            List<TenderVm> tenders;
            try { tenders = SellViewModel.BuildTenders(_cu); }
            catch (Exception ex)
            {
                DebugLog.Warn("betaalwijzen laden mislukt: " + ex.Message, "Counterbook");
                // On a load error no tiles are built, so _refund stays null and Confirm stays
                // disabled.
                tenders = new List<TenderVm>();
            }
            foreach (TenderVm t in tenders)
            {
                if (t.IsShopMaster) continue;                       // winkel-master
                if (t.IsCoupon && _couponId <= 0) continue;         // coupon alleen als de bon er een heeft
                if (t.IsCredit && noMember) continue;               // geen club-saldo zonder member
                ToggleButton tile = new ToggleButton
                {
                    Content = t.Name,
                    Tag = t.Glyph,
                    Style = (Style)FindResource("Choice"),
                    Margin = new Thickness(0, 0, 8, 8)
                };
                tile.Click += Tile_Click;
                _tiles[tile] = t;
                pnlTiles.Children.Add(tile);
            }
            // standaard: credit als de regel met credit betaald is, anders de wijze van de verkoop
            TenderVm? preset = null;
            // Credit is only preset if the credit tile survived the filter; for a line paid with
            // credit on a non-member bill this falls back to the first tile.
            if (_line.PaidWithCredit)
                preset = _tiles.Values.FirstOrDefault(t => t.IsCredit);
            else
            {
                CounterbookPaymentModel? orig = _bill.Payments.FirstOrDefault(p => p.PayId == _line.PayId);
                // Example: the line's PayId 3 has a bill payment with CouponId 17, so the coupon
                // tile wins; without that, the plain tile with PayId 3 is used.
                if (orig != null && orig.CouponId > 0)
                    preset = _tiles.Values.FirstOrDefault(t => t.IsCoupon);
                // The ?? keeps a coupon preset; only when none was found is the plain tile with
                // the line's PayId looked up.
                preset = preset ?? _tiles.Values.FirstOrDefault(t => !t.IsCredit && !t.IsCoupon && t.PayId == _line.PayId);
            }
            // Last fallback is the first tile; with no tiles the preset stays null.
            preset = preset ?? _tiles.Values.FirstOrDefault();
            foreach (var kv in _tiles)
            {
                // ReferenceEquals matches the exact tender object, so at most one tile is checked
                // and _refund is only set when a preset exists.
                if (ReferenceEquals(kv.Value, preset)) { kv.Key.IsChecked = true; _refund = preset; }
            }
        }

        private void Tile_Click(object sender, RoutedEventArgs e)
        {
            // Clicks from anything that is not a known tile are ignored.
            if (!(sender is ToggleButton clicked) || !_tiles.TryGetValue(clicked, out TenderVm? tender)) return;
            // Acts like a radio group: the clicked tile is checked again even if the toggle just
            // unchecked itself, so a tile cannot be deselected.
            foreach (var kv in _tiles) kv.Key.IsChecked = ReferenceEquals(kv.Key, clicked);
            _refund = tender;
            DebugLog.Ui("terugbetaalwijze " + tender.Name, "Counterbook");
            Refresh();
        }

        private void Scope_Click(object sender, RoutedEventArgs e)
        {
            // Both scope toggles share this handler; any sender other than tglBill selects
            // single-line scope, and Refresh re-syncs both toggles.
            _wholeBill = ReferenceEquals(sender, tglBill);
            Refresh();
        }

        private void Minus_Click(object sender, RoutedEventArgs e) { if (_qty > 1) { _qty--; Refresh(); } }
        /// <summary>
        /// Example: with RemainingQuantity 3, _qty can move between 1 and 3.
        /// </summary>
        private void Plus_Click(object sender, RoutedEventArgs e) { if (_qty < _line.RemainingQuantity) { _qty++; Refresh(); } }

        // reden = vaste rij OF vrij typen, nooit mengen
        private void Reason_Click(object sender, RoutedEventArgs e)
        {
            var clicked = sender as ToggleButton;
            foreach (var c in _reasonChips) if (!ReferenceEquals(c, clicked)) c.IsChecked = false;
            // Clearing the text fires Reason_TextChanged, whose empty-text early return leaves the
            // newly checked chip checked.
            if (clicked != null && clicked.IsChecked == true) txtReason.Text = string.Empty;
            bdReason.ClearValue(Border.BorderBrushProperty);
            // Restores the normal border after Confirm_Click marked it red for a missing reason.
            bdReason.SetResourceReference(Border.BorderBrushProperty, "Border");
        }

        private void Reason_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Without this return, clearing the text from Reason_Click would uncheck the chip that
            // was just chosen.
            if (txtReason.Text.Length == 0) return;
            foreach (var c in _reasonChips) c.IsChecked = false;
            bdReason.SetResourceReference(Border.BorderBrushProperty, "Border");
        }

        private string SelectedReason()
        {
            // Typed text wins over a chip; whitespace-only text counts as empty, and with nothing
            // chosen the result is an empty string.
            string d = (txtReason.Text ?? string.Empty).Trim();
            if (d.Length > 0) return d;
            return (_reasonChips.FirstOrDefault(c => c.IsChecked == true)?.Content as string) ?? string.Empty;
        }

        /// <summary>
        /// Whole-bill scope refunds the bill's OpenAmount; otherwise the line model prices the
        /// chosen number of units.
        /// </summary>
        private decimal RefundAmount() => _wholeBill ? _bill.OpenAmount : _line.AmountFor(_qty);

        private void Refresh()
        {
            // Keeps both scope toggles and the two panels in line with _wholeBill whichever one
            // was clicked.
            tglItem.IsChecked = !_wholeBill;
            tglBill.IsChecked = _wholeBill;
            pnlItem.Visibility = _wholeBill ? Visibility.Collapsed : Visibility.Visible;
            lstLines.Visibility = _wholeBill ? Visibility.Visible : Visibility.Collapsed;

            if (_wholeBill)
            {
                lstLines.ItemsSource = _bill.OpenLines.Select(l => new LineRow
                {
                    Text = (l.IsSplitRecord ? string.Empty : l.RemainingQuantity + "× ") + l.ItemName,
                    AmountFmt = Currency.Fmt(l.RemainingAmount)
                }).ToList();
            }
            else
            {
                lblItem.Text = _line.ItemName;
                // The quantity stepper only appears for a non-split line with more than one unit
                // left.
                bool showQty = !_line.IsSplitRecord && _line.RemainingQuantity > 1;
                pnlQty.Visibility = showQty ? Visibility.Visible : Visibility.Collapsed;
                lblQty.Text = _qty.ToString();
                btnMinus.IsEnabled = _qty > 1;
                btnPlus.IsEnabled = _qty < _line.RemainingQuantity;
                lblItemAmount.Text = Currency.Fmt(_line.AmountFor(_qty));
            }

            lblTotal.Text = Currency.Fmt(RefundAmount());
            // The terminal hint shows when the chosen refund tender has SendTerminal set.
            lblTerminalHint.Visibility = (_refund != null && _refund.SendTerminal) ? Visibility.Visible : Visibility.Collapsed;
            // Needs not busy, a chosen tender and a non-zero amount; a negative amount counts as
            // non-zero.
            btnConfirm.IsEnabled = !_busy && _refund != null && RefundAmount() != 0m;
        }

        private void Confirm_Click(object sender, RoutedEventArgs e)
        {
            if (_busy) return;
            string reason = SelectedReason();
            // An empty reason marks the border red, focuses the text box and sends nothing.
            if (reason.Length == 0)
            {
                bdReason.SetResourceReference(Border.BorderBrushProperty, "Bad");
                txtReason.Focus();
                return;
            }
            if (_refund == null) return;

            Employee? me = _cu.CurrentEmployee;
            CounterbookRequest req = new CounterbookRequest
            {
                RefundToCredit = _refund.IsCredit,
                RefundPayId = _refund.PayId,
                RefundCouponId = _refund.IsCoupon ? _couponId : 0,
                Reason = reason,
                EmployeeName = me?.FullName ?? string.Empty,
                OwnerId = _cu.CurrentClub?.Id ?? 0,
                PosPointId = _posPointId
            };
            if (_wholeBill)
            {
                // Each pair is (PosSequenceId, quantity): whole-bill scope sends every open line
                // with all its remaining units, e.g. three open lines give three pairs.
                foreach (CounterbookLineModel l in _bill.OpenLines)
                    req.Lines.Add(new KeyValuePair<int, int>(l.PosSequenceId, l.RemainingQuantity));
            }
            else req.Lines.Add(new KeyValuePair<int, int>(_line.PosSequenceId, _qty));

            DebugLog.Ui("TEGENBOEKEN " + (_wholeBill ? "hele bon #" + _bill.BillId : _qty + "× " + _line.ItemName)
                + " · " + Currency.Fmt(RefundAmount()) + " via " + _refund.Name + " · reden: " + reason, "Counterbook");

            // Disabled before the call; on failure both are restored so the user can retry with
            // the dialog still open.
            _busy = true;
            btnConfirm.IsEnabled = false;
            try
            {
                Result = _cu.PaymentFactory.Counterbook(req);
            }
            catch (Exception ex)
            {
                DebugLog.Warn("tegenboeken mislukt: " + ex.Message, "Counterbook");
                _busy = false;
                btnConfirm.IsEnabled = true;
                ConfirmWindow.Info(this, T.Get("lblCounterbook"), T.Get("msgCounterbookFailed", ex.Message), "OK", "\uF083");
                return;
            }
            DebugLog.Info("tegengeboekt: bon #" + Result.BillId + " · " + Result.ItemText
                + " · " + Currency.Fmt(Result.Amount), "Counterbook");

            // Printing and the drawer only run after a successful booking, and their failures are
            // only logged; the dialog still closes with true.
            TryPrintTicket(Result);
            if (_refund.OpensDrawer)
            {
                // A false return and an exception from CashDrawer.Open are both only logged.
                try { if (!CashDrawer.Open(out string info)) DebugLog.Warn("lade openen mislukt: " + info, "Counterbook"); }
                catch (Exception ex) { DebugLog.Warn("lade openen mislukt: " + ex.Message, "Counterbook"); }
            }
            // Closes the dialog so Open returns Result.
            DialogResult = true;
        }

        /// <summary>Retourbonnetje in dezelfde strook-layout als een verkoop (ReceiptPrinter),
        /// maar met negatieve bedragen. Zonder geconfigureerde printer stil overslaan;
        /// mislukken kost het tegenboeken niks.</summary>
        private void TryPrintTicket(CounterbookResult r)
        {
            // The whole body is guarded, so no printing error reaches Confirm_Click.
            try
            {
                string printer = ((System.Windows.Application.Current as App)?.ClientSettings?.BarTicketPrinter) ?? string.Empty;
                // With no ticket printer configured, nothing is printed.
                if (printer.Length == 0) return;
                Employee? me = _cu.CurrentEmployee;
                ReceiptModel receipt = new ReceiptModel
                {
                    PrinterName = printer,
                    Currency = _cu.Currency,
                    When = DateTime.Now,
                    Title = T.Get("lblRefundTicket") + " " + (_cu.PosPoints?.FindById(_posPointId)?.Description ?? string.Empty),
                    HeaderLines = SellViewModel.TicketHeaderLines(_cu),
                    FooterLines = SellViewModel.TicketFooterLines(_cu),
                    EmployeeFirstName = me?.FirstName ?? string.Empty,
                    PayMethodName = _refund?.Name ?? string.Empty,
                    TotalAmount = -1m * r.Amount,
                    BillId = r.BillId
                };
                // Customer fields are only filled for a real member (MemberId above 0).
                if (r.MemberId > 0) { receipt.CustomerName = r.MemberName ?? string.Empty; receipt.CustomerId = r.MemberId; }
                foreach (CounterbookLineModel l in r.Lines)
                {
                    receipt.Lines.Add(new ReceiptLineModel { Quantity = -1 * l.Quantity, Name = l.ItemName, Total = -1m * l.Amount, VatPercent = l.Vat });
                    // Each line adds its negated quantity, e.g. lines of 2 and 1 add -3 in total.
                    receipt.TotalQuantity += -1 * l.Quantity;
                }
                SellViewModel.ApplyLogo(receipt, _cu);
                // A false return from Print is logged with its error text.
                if (!ReceiptPrinter.Print(receipt, out string error))
                    DebugLog.Warn("terugbetaalticket niet afgedrukt: " + error, "Counterbook");
            }
            catch (Exception ex) { DebugLog.Warn("terugbetaalticket mislukt: " + ex.Message, "Counterbook"); }
        }

        /// <summary>
        /// Closing with false makes Open return null.
        /// </summary>
        private void Cancel_Click(object sender, RoutedEventArgs e) => DialogResult = false;

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Escape is ignored while the counterbook call runs.
            if (e.Key == System.Windows.Input.Key.Escape && !_busy)
            {
                DialogResult = false;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Row shape bound by lstLines in whole-bill scope: item text and formatted remaining
        /// amount.
        /// </summary>
        private class LineRow
        {
            public string Text { get; set; } = string.Empty;
            public string AmountFmt { get; set; } = string.Empty;
        }
    }
}
