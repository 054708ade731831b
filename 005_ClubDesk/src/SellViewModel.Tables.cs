/*
 * Builds the extras printed on receipts and moves the cart to and from other places. Footer lines,
 * the access QR code, locker lines, the credit-button label and the logo are all read from club
 * parameters through SafeParam, so a missing or failing parameter becomes an empty string. Carts
 * can be parked in ParkedOrders and restored, or written as lines to a table or to the bar table
 * (id 1) as a member or staff tab. Table orders also get bar and kitchen tickets. Table and tab
 * lines can be loaded back into the cart and then deleted from the table. Outcomes reach the UI
 * through the Paid and Failed events, and the paths that empty the cart call Recalc so totals
 * follow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;

namespace Club_Desk
{
    /// <summary>Kassa / POS scherm (MVVM): winkelwagen, leden, tafels.</summary>
    public partial class SellViewModel : ObservableObject
    {
        /// <summary>
        /// Raised with a user-facing message once a sale, park or send has completed and the cart
        /// has been cleared.
        /// </summary>
        public event Action<string> Paid;
        /// <summary>
        /// Raised with a translated error text when a send or load could not be done; the cart is
        /// left as it was when the failure is detected before writing.
        /// </summary>
        public event Action<string> Failed;
        public event Action<int, Member> MembershipSold;

        /// <summary>Ticket-voettekst: de club-voettekst als die iets bevat,
        /// anders de parameter ticket_footer.</summary>
        internal static string[] TicketFooterLines(ConnectedUser cu)
        {
            string[] lines = SplitLines(cu?.CurrentClub?.TicketFooter);
            // The club footer wins only if at least one of its lines has visible text, so a footer
            // made only of blank lines falls back to the ticket_footer parameter.
            if (lines.Any(x => !string.IsNullOrWhiteSpace(x))) return lines;
            return SplitLines(SafeParam(cu, "ticket_footer"));
        }

        internal static string[] TicketFunctionFooter(ConnectedUser cu, int billId)
        {
            // The parameter holds the name of a SQL function that is called with the bill id and
            // returns the footer text.
            string fn = SafeParam(cu, "ticket_footer_function").Trim();
            // Returns no lines when there is no function configured, no saved bill (id 0 or less)
            // or no connection.
            if (fn.Length == 0 || billId <= 0 || cu == null) return new string[0];
            // The name may contain only letters, digits, underscore, dot and square brackets; any
            // other character skips the call with a warning.
            if (!Regex.IsMatch(fn, @"^[A-Za-z0-9_\.\[\]]+$")) {
                DebugLog.Warn($"ticket_footer_function '{fn}' genegeerd (ongeldige functienaam)", "Sell");
                return new string[0];
            }
            try {
                // The bill id is an int, so it is written into the statement as plain digits, e.g.
                // function f and bill 42 gives SELECT f(42). The returned text is split into
                // lines.
                return SplitLines(cu.ExecuteFormulaSQLString("SELECT " + fn + "(" + billId + ")"));
            } catch (Exception ex) {
                DebugLog.Warn($"ticket_footer_function mislukt: {ex.Message}", "Sell");
                return new string[0];
            }
        }

        /// <summary>Toegangs-QR voor het ticket-einde: "#van-tot-controle#"
        /// met nu en nu + print_ticket_qr_code_minutes (standaard 60) als
        /// yyyyMMddHHmm en hun som mod 97. Null als print_ticket_qr_code
        /// niet "1" is of bij een fout. Raw PNG-bytes.</summary>
        internal static byte[] TicketAccessQr(ConnectedUser cu)
        {
            if (cu == null || SafeParam(cu, "print_ticket_qr_code") != "1")
                return null;
            try {
                // Validity window in minutes, starting from now.
                int minutes = 60;
                // Zero, negative or non-numeric values keep the default of 60.
                if (int.TryParse(SafeParam(cu, "print_ticket_qr_code_minutes"), out int m) && m > 0) minutes = m;
                // Both timestamps are formatted as 12 digits and parsed as numbers, which a double
                // holds exactly.
                double a = double.Parse(DateTime.Now.ToString("yyyyMMddHHmm"));
                double b = double.Parse(DateTime.Now.AddMinutes(minutes).ToString("yyyyMMddHHmm"));
                // Check value is the sum of the two timestamps modulo 97, so it is always between
                // 0 and 96. F0 below prints all three without decimals.
                double s = (a + b) % 97;
                return ClubUtilities.GetQrImageRaw("#" + a.ToString("F0") + "-" + b.ToString("F0") + "-" + s.ToString("F0") + "#");
            } catch (Exception ex) {
                DebugLog.Warn($"toegangs-QR maken mislukt: {ex.Message}", "Sell");
                return null;
            }
        }

        /// <summary>Actieve kastjes/bandjes van het lid, voor op het ticket
        /// (alleen als ticket_show_locker_nbr "1" is).
        /// "Locker &lt;nummer&gt; · bandje &lt;nummer&gt;".</summary>
        internal static List<string> TicketLockerLines(ConnectedUser cu, int memberId)
        {
            var lines = new List<string>();
            // A missing connection or member id 0 or less gives an empty list, which prints
            // nothing.
            if (cu == null || memberId <= 0) return lines;
            if (SafeParam(cu, "ticket_show_locker_nbr") != "1") return lines;
            try {
                // Each chip row gives at most one line. A door of 12 with chip 5 gives "Locker 12
                // · bandje 5". Only a chip gives "bandje 5", and a row with neither is skipped.
                foreach (PosCheckinsLoader.ChipRow c in PosCheckinsLoader.LoadMemberChips(cu, memberId)) {
                    string part = null;
                    if (c.LockerDoor > 0) part = "Locker " + c.LockerDoor;
                    if (c.ChipId > 0) part = (part == null ? "" : part + " · ") + "bandje " + c.ChipId;
                    if (part != null) {
                        // A child name, when present, is appended in brackets so lockers of
                        // several children on one member can be told apart.
                        if (!string.IsNullOrWhiteSpace(c.ChildName)) part += " (" + c.ChildName.Trim() + ")";
                        lines.Add(part);
                    }
                }
            } catch (Exception ex) { DebugLog.Warn($"lockers voor ticket laden mislukt: {ex.Message}", "Sell"); }
            // The heading is added only when at least one locker line exists, so a member without
            // lockers adds nothing to the ticket.
            if (lines.Count > 0) lines.Insert(0, "Locker(s):");
            return lines;
        }

        /// <summary>Label voor de kredietknop (pos_credit_pay_id →
        /// PayMethods.Description), fallback "Clubsaldo".</summary>
        internal static string CreditPayLabel(ConnectedUser cu)
        {
            try {
                // The parameter must parse to a positive pay method id whose description is not
                // blank; otherwise, or on any error, the default label is used.
                if (int.TryParse(SafeParam(cu, "pos_credit_pay_id"), out int pid) && pid > 0) {
                    string d = cu.PayMethods?.FindById(pid)?.Description;
                    if (!string.IsNullOrWhiteSpace(d)) return d.Trim();
                }
            } catch { }
            return "Clubsaldo";
        }
        private static string SafeParam(ConnectedUser cu, string name)
        {
            // Turns a null connection, a null value or a failing lookup into an empty string, so
            // callers can compare and Trim without null checks.
            try { return cu?.GetParameterValue(name, 0) ?? string.Empty; } catch { return string.Empty; }
        }

        /// <summary>
        /// Splits on Windows and Unix line ends; "\r\n" is listed first so it counts as one break.
        /// "a\r\nb\n" gives "a", "b" and a trailing empty string. Null or empty gives an empty
        /// array.
        /// </summary>
        internal static string[] SplitLines(string s) { return string.IsNullOrEmpty(s) ? new string[0] : s.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None); }

        /// <summary>Logo voor de actieve ticket-layout, opgelost door
        /// TicketLayout.ResolveLogo.</summary>
        internal static void ApplyLogo(ReceiptModel m, ConnectedUser cu)
        {
            // Loads the active ticket layout on every call; callers that already hold a layout use
            // the other overload to avoid reloading it.
            ApplyLogo(m, cu, TicketLayout.Load(cu));
        }

        /// <summary>Overload met vooraf geladen layout.</summary>
        internal static void ApplyLogo(ReceiptModel m, ConnectedUser cu, TicketLayout layout)
        {
            // Without a receipt or layout the receipt keeps whatever logo fields it had.
            if (m == null || layout == null) return;
            try {
                string path; byte[] img; bool onTop; int pct;
                // The four receipt fields are assigned only after ResolveLogo returns, so if it
                // throws they all stay unchanged and the receipt prints without a new logo.
                layout.ResolveLogo(cu, out path, out img, out onTop, out pct);
                m.LogoPath = path;
                m.LogoImage = img;
                m.LogoOnTop = onTop;
                m.LogoWidthPct = pct;
            } catch { }
        }

        private static bool CanStepLine(CartLineVm l) => l != null && l.CanStep;

        private void PayUiOnly(string message)
        {
            DebugLog.Method(message, "PayUiOnly");
            // Resets before raising Paid, so handlers of Paid already see an empty cart and
            // cleared payment fields.
            ResetAfterSale();
            Paid?.Invoke(message);
        }

        // ------------------------------------------------------------------
        //  Reset na een afgesloten verkoop / parkeren
        // ------------------------------------------------------------------
        private void ResetAfterSale()
        {
            // Cart, cash, tender choice and coupons are cleared before ResetToDefault and Recalc,
            // so totals are recalculated on the empty state.
            Cart.Clear();
            CashReceived = "";
            foreach (var t in Tenders) t.IsSelected = false;
            SelectedTender = null;
            ClearCoupons();
            ResetToDefault();
            Recalc();
            // IsCash and PayGlyph depend on the tender selection cleared above, so the view is
            // told to refresh them.
            OnPropertyChanged(nameof(IsCash));
            OnPropertyChanged(nameof(PayGlyph));
        }

        // ------------------------------------------------------------------
        //  Geparkeerde bestellingen
        // ------------------------------------------------------------------
        public bool HasParked => ParkedOrders.Items.Count > 0;

        public int ParkedCount => ParkedOrders.Items.Count;

        /// <summary>
        /// Translated label filled with the current number of parked orders.
        /// </summary>
        public string ParkedLabel => T.Get("lblParkedCount", ParkedCount, "", "");

        public bool Park()
        {
            // Logged before the empty check, so an attempt with an empty cart is still traced.
            DebugLog.Method("member " + (_member?.MemberId ?? 0) + " · regels " + CartCount + " · " + Currency.Fmt(Total), "Park");
            // Returns false without changing anything when the cart has no items.
            if (!HasItems) return false;
            // ToList copies the cart and coupon collections into new lists, so clearing the cart
            // afterwards does not empty the parked order. The line objects themselves are shared.
            ParkedOrders.Items.Add(new ParkedOrder {
                Lines = Cart.ToList(),
                Member = _member,
                Customer = _customer,
                Coupons = SaleCoupons.ToList(),
                CouponRefs = _coupons.ToList(),
                ParkedAt = DateTime.Now,
                EmployeeName = _connectedUser?.CurrentEmployee?.FirstName ?? string.Empty
            });
            ResetAfterSale();
            // Parked count and label change, so the bound properties are raised after the reset.
            RaiseParked();
            return true;
        }

        public void Unpark(ParkedOrder aOrder)
        {
            DebugLog.Method("member " + (aOrder?.Member?.MemberId ?? 0) + " · regels " + (aOrder?.Count ?? 0), "Unpark");
            // The order is removed before anything else; if it is null or no longer in the list
            // nothing happens, so one parked order cannot be restored twice.
            if (aOrder == null || !ParkedOrders.Items.Remove(aOrder)) return;
            // A non-empty current cart is parked first, so switching between orders loses nothing;
            // the restored order is already out of the list at this point.
            if (HasItems) Park();
            foreach (CartLineVm line in aOrder.Lines) Cart.Add(line);
            // The member is set on the field directly, while Customer goes through its property;
            // ComputeOutstanding then uses the restored member.
            _member = aOrder.Member;
            Customer = aOrder.Customer;
            ComputeOutstanding();
            foreach (SaleCouponVm coupon in aOrder.Coupons) SaleCoupons.Add(coupon);
            // Coupon references are merged by key, and a restored entry overwrites one with the
            // same key.
            foreach (var kv in aOrder.CouponRefs) _coupons[kv.Key] = kv.Value;
            Recalc();
            // Coupons are recalculated after Recalc so they apply to the restored line totals.
            RecalcCoupons();
            RaiseParked();
        }

        private void RaiseParked()
        {
            OnPropertyChanged(nameof(HasParked));
            OnPropertyChanged(nameof(ParkedCount));
            OnPropertyChanged(nameof(ParkedLabel));
        }

        // ------------------------------------------------------------------
        //  Tafels en rekeningen (tabs)
        // ------------------------------------------------------------------
        public bool SendToTable(PosTable table, string label)
        {
            DebugLog.Method("table " + (table?.Id ?? 0) + " · " + label + " · " + Cart.Count + " regels", "SendToTable");
            // Voucher coupons attached to the sale must be removed before the order can go to a
            // table.
            if (SaleCoupons.Count > 0) {
                Failed?.Invoke(T.Get("msgRemoveVouchersBeforePark"));
                return false;
            }
            ConnectedUser cu = _connectedUser;
            if (cu == null || table == null || Cart.Count == 0) {
                Cart.Clear();
                CashReceived = string.Empty;
                Recalc();
                Paid?.Invoke(T.Get("msgOrderToTable", label ?? string.Empty, "", ""));
                return true;
            }
            try {
                // A club id of 0 or less stops the send before any line is written.
                int clubId = cu.CurrentClub?.Id ?? 0;
                if (clubId <= 0) {
                    Failed?.Invoke(T.Get("msgNoClubLoaded"));
                    return false;
                }
                string empName = cu.CurrentEmployee?.FullName ?? string.Empty;
                // A cart without a picked member is booked on the default member id.
                int memberId = _member?.MemberId ?? _defaultMemberId;
                int ticketSeq = 0;
                // If the next ticket sequence cannot be read, 0 is used and the lines still go to
                // the table.
                try { ticketSeq = table.GetNextTicketSequenceNo(); } catch { }
                // Lines are copied first because the same list is printed after the cart is
                // cleared.
                List<CartLineVm> lines = Cart.ToList();
                foreach (CartLineVm line in lines) {
                    if (line.IsCoupon) {
                        ParkCouponLine(cu, table, line, memberId, null, ticketSeq, clubId, empName);
                    } else {
                        // The billed item takes precedence over the product's item. The VAT below
                        // comes from the item when one exists, otherwise from the line.
                        PosItem item = line.BilledItem ?? line.Product?.Item;
                        int? paySeq = null;
                        if (line.PaySequenceNo > 0) paySeq = line.PaySequenceNo;
                        // The set id is passed only for reservation lines (CalId above 0 or a paid
                        // reservation); other lines send null.
                        table.AddItem(item?.Id ?? 0, line.Name, line.Qty, ParkAmount(line), memberId, empName,
                            item != null ? item.Vat1 : line.VatPercent, item?.RevenueId ?? 0, string.Empty, TableExtraInfo(line), clubId,
                            null, ticketSeq, string.Empty, null, paySeq, null,
                            TablePosSource(line), line.CalId > 0 || line.IsPaidReservation ? line.SetId : null, TableCalId(line));
                    }
                }
                // The table's items are reloaded after writing, before the tickets are printed.
                table.RefreshItems();
                PrintTableTickets(cu, table, label, lines);
                Cart.Clear();
                CashReceived = string.Empty;
                Recalc();
                // Without a label the message shows "T" followed by the table id.
                Paid?.Invoke(T.Get("msgOrderToTable", label ?? "T" + table.Id, "", ""));
                return true;
            } catch (Exception ex) {
                // On an exception the cart is not cleared, so the order stays at the till.
                Failed?.Invoke(T.Get("msgToTableFailed", ex.Message, "", ""));
                return false;
            }
        }

        public bool SendToMemberTab()
        {
            DebugLog.Method("member " + (_member?.MemberId ?? _defaultMemberId) + " · " + Cart.Count + " regels", "SendToMemberTab");
            // The Paid message uses the customer name, or "klant" when there is none.
            string name = Customer?.Name ?? "klant";
            if (!SendToBarTab(_member?.MemberId ?? _defaultMemberId, null, name)) return false;
            // Only after a successful send is the member selection put back to the default member.
            ResetToDefault();
            return true;
        }

        public bool SendToStaffTab(Employee staff)
        {
            DebugLog.Method("emp " + (staff?.Id ?? 0) + " · " + staff?.FullName + " · " + Cart.Count + " regels", "SendToStaffTab");
            // With a connection a staff member is required; without one the call continues with a
            // null employee id.
            if (staff == null && _connectedUser != null) return false;
            // Staff tabs carry member id 0 and the employee id, which LoadTab later matches on.
            return SendToBarTab(0, staff?.Id, staff?.FullName ?? "personeel");
        }

        private bool SendToBarTab(int memberId, int? empId, string label)
        {
            DebugLog.Method("member " + memberId + " · emp " + empId + " · " + label + " · " + Cart.Count + " regels", "SendToBarTab");
            // Coupons already applied to the sale must be removed before the cart can go on a tab.
            if (SaleCoupons.Count > 0) {
                Failed?.Invoke(T.Get("msgRemoveVouchersBeforeBill"));
                return false;
            }
            ConnectedUser cu = _connectedUser;
            if (cu == null || Cart.Count == 0) {
                Cart.Clear();
                CashReceived = string.Empty;
                Recalc();
                Paid?.Invoke("Bestelling op rekening van " + label);
                return true;
            }
            try {
                // Tabs are always kept as lines on the pos table with id 1; without it nothing is
                // written.
                PosTable bar = cu.PosTables?.FindById(1);
                if (bar == null) {
                    Failed?.Invoke(T.Get("msgBarTableNotFound"));
                    return false;
                }
                int clubId = cu.CurrentClub?.Id ?? 0;
                if (clubId <= 0) {
                    Failed?.Invoke(T.Get("msgNoClubLoaded"));
                    return false;
                }
                string empName = cu.CurrentEmployee?.FullName ?? string.Empty;
                foreach (CartLineVm line in Cart.ToList()) {
                    if (line.IsCoupon) {
                        // Tab lines get ticket sequence 0 and carry the employee id, unlike table
                        // orders.
                        ParkCouponLine(cu, bar, line, memberId, empId, 0, clubId, empName);
                    } else {
                        PosItem item = line.BilledItem ?? line.Product?.Item;
                        int? paySeq = null;
                        if (line.PaySequenceNo > 0) paySeq = line.PaySequenceNo;
                        bar.AddItem(item?.Id ?? 0, line.Name, line.Qty, ParkAmount(line), memberId, empName,
                            item != null ? item.Vat1 : line.VatPercent, item?.RevenueId ?? 0, string.Empty, TableExtraInfo(line), clubId,
                            empId, 0, string.Empty, null, paySeq, null,
                            TablePosSource(line), line.CalId > 0 || line.IsPaidReservation ? line.SetId : null, TableCalId(line));
                    }
                }
                // The bar table is activated when needed and saved before its items are reloaded.
                if (!bar.Active) bar.Active = true;
                bar.Update();
                bar.RefreshItems();
                Cart.Clear();
                CashReceived = string.Empty;
                Recalc();
                Paid?.Invoke("Bestelling op rekening van " + label);
                return true;
            } catch (Exception ex) {
                Failed?.Invoke(T.Get("msgPutOnBillFailed", ex.Message, "", ""));
                return false;
            }
        }

        /// <summary>Bar-ticket op de bar-printer en per product-printer een
        /// keukenbon. Afdrukfouten blokkeren de bestelling niet.</summary>
        private void PrintTableTickets(ConnectedUser cu, PosTable table, string label, List<CartLineVm> lines)
        {
            DebugLog.Method("table " + (table?.Id ?? 0) + " · " + label + " · " + (lines?.Count ?? 0) + " regels", "PrintTableTickets");
            try {
                var settings = (Application.Current as App)?.ClientSettings;
                // Without client settings or a configured bar printer, no bar ticket is printed,
                // but kitchen tickets still are.
                string barPrinter = settings?.BarTicketPrinter ?? string.Empty;
                string title = !string.IsNullOrWhiteSpace(label) ? label : "Tafel " + table.Id;
                // An unreadable copy count falls back to 1; a value of 0 or less turns the bar
                // ticket off.
                if (!int.TryParse(cu.GetParameterValue("bar_print_table_tickets_nbr", 0), out int copies)) copies = 1;
                // When the settings do not say otherwise, bartender printing counts as on.
                if (barPrinter.Length > 0 && copies > 0 && (settings?.BartenderPrint ?? true)) {
                    var receipt = new ReceiptModel {
                        PrinterName = barPrinter,
                        Copies = copies,
                        Currency = cu.Currency,
                        When = DateTime.Now,
                        Title = title,
                        SubTitle = "Bestelling",
                        EmployeeFirstName = cu.CurrentEmployee?.FirstName ?? string.Empty
                    };
                    decimal total = 0m;
                    int qty = 0;
                    foreach (CartLineVm line in lines) {
                        receipt.Lines.Add(new ReceiptLineModel {
                            Quantity = line.Qty,
                            Name = line.Name,
                            Total = cu.RoundMoney(line.LineTotal),
                            VatPercent = line.VatPercent
                        });
                        // Line totals are summed unrounded and rounded once, so the printed total
                        // can differ by a cent from the sum of the rounded line amounts.
                        total += line.LineTotal;
                        qty += line.Qty;
                    }
                    receipt.TotalQuantity = qty;
                    receipt.TotalAmount = cu.RoundMoney(total);
                    ApplyLogo(receipt, cu);
                    // A failing print is ignored so the order on the table stays in place.
                    try { ReceiptPrinter.Print(receipt); } catch { }
                }

                // Lines are grouped per product printer. Lines without a printer, or whose printer
                // matches the bar printer (ignoring case), are left out, since the bar ticket
                // already lists them.
                var byPrinter = new Dictionary<string, List<CartLineVm>>();
                foreach (CartLineVm line in lines) {
                    string printer = line.Product?.Item?.Printer ?? string.Empty;
                    if (!string.IsNullOrWhiteSpace(printer) && !string.Equals(printer, barPrinter, StringComparison.OrdinalIgnoreCase)) {
                        // Dictionary keys compare with case, so printer names that differ only in
                        // case form separate groups. For example, two lines on K1 and one on the
                        // bar printer give one kitchen ticket with two lines.
                        if (!byPrinter.TryGetValue(printer, out List<CartLineVm> group)) {
                            group = new List<CartLineVm>();
                            byPrinter[printer] = group;
                        }
                        group.Add(line);
                    }
                }
                foreach (var kv in byPrinter) {
                    var kitchen = new ReceiptModel {
                        PrinterName = kv.Key,
                        Currency = cu.Currency,
                        When = DateTime.Now,
                        IsKitchen = true,
                        Title = title,
                        SubTitle = "— KEUKEN —"
                    };
                    foreach (CartLineVm line in kv.Value)
                        kitchen.Lines.Add(new ReceiptLineModel { Quantity = line.Qty, Name = line.Name });
                    try { ReceiptPrinter.Print(kitchen); } catch { }
                }
            } catch { }
        }

        public void LoadTableOrder(PosTable table)
        {
            DebugLog.Method("table " + (table?.Id ?? 0), "LoadTableOrder");
            ConnectedUser cu = _connectedUser;
            if (table == null || cu == null) return;
            try {
                int memberId = 0;
                // Every table line is added to the cart; the member of the last line that has one
                // decides which member is picked afterwards.
                foreach (PosTableLine line in table.GetLines()) {
                    AddCartLineFromTable(cu, line);
                    if (line.MemberId > 0) memberId = line.MemberId;
                }
                Recalc();
                // The default member is never picked, so a walk-in cart stays on the default
                // member.
                if (memberId > 0 && memberId != _defaultMemberId) PickMember(memberId);
                Employee emp = cu.CurrentEmployee;
                // Table lines are deleted only when an employee is logged on, and after they are
                // in the cart; without one, or when the delete fails, they stay on the table.
                if (emp != null) {
                    try { table.DeleteItems(emp, "Tafel naar kassa"); } catch { }
                }
            } catch (Exception ex) {
                Failed?.Invoke(T.Get("msgLoadTableFailed", ex.Message, "", ""));
            }
        }

        /// <summary>Abonnementslijn op de rekening die al (op een cent na)
        /// betaald is.</summary>
        private bool IsSettledSubscriptionLine(ConnectedUser cu, PosTableLine ln)
        {
            // Only lines linked to a subscription payment (sequence above 0) can count as settled.
            int paySeq = ln?.PaySequenceNo ?? 0;
            if (paySeq <= 0) return false;
            decimal? open = SubscriptionOpenAmount(cu, paySeq);
            // An open amount of 0.01 or less counts as paid. When the amount cannot be read
            // (null), the line is treated as not paid and is charged again.
            bool settled = open.HasValue && open.Value <= 0.01m;
            if (settled)
                DebugLog.Info("abo " + paySeq + " op de rekening is al betaald: niet opnieuw aangerekend", "Sell");
            return settled;
        }

        public static decimal? SubscriptionOpenAmount(ConnectedUser cu, int paySeq)
        {
            if (cu == null || paySeq <= 0) return null;
            try {
                // The open amount is the subscription's Remainder; any failure while loading it is
                // logged and returns null.
                return new MemberSubscription(cu, paySeq, (Member)null).Remainder;
            } catch (Exception ex) {
                DebugLog.Warn("abo " + paySeq + " nakijken mislukt: " + ex.Message, "Sell");
                return null;
            }
        }

        public int LoadTabSubscriptions(int memberId)
        {
            DebugLog.Method("member " + memberId, "LoadTabSubscriptions");
            ConnectedUser cu = _connectedUser;
            // Nothing is loaded without a connection, for member id 0 or less, or for the default
            // member.
            if (cu == null || memberId <= 0 || memberId == _defaultMemberId) return 0;
            PosTable bar;
            try { bar = cu.PosTables?.FindById(1); } catch { return 0; }
            if (bar == null) return 0;
            int added = 0;
            Employee emp = cu.CurrentEmployee;
            // An employee is needed to delete the bar lines, so without one nothing is loaded and
            // 0 is returned.
            if (emp == null) return 0;
            try {
                bar.RefreshItems();
                // Only subscription lines of this member are taken from the bar tab.
                foreach (PosTableLine ln in bar.GetLines().Where(l => l.MemberId == memberId && l.PaySequenceNo > 0)) {
                    // A subscription already in the cart is skipped and its bar line is left
                    // alone, so it is not charged twice.
                    if (Cart.Any(c => c.PaySequenceNo == ln.PaySequenceNo)) continue;
                    // Paid subscriptions are not added but are still deleted from the bar below,
                    // so they disappear from the tab.
                    if (!IsSettledSubscriptionLine(cu, ln)) {
                        AddCartLineFromTable(cu, ln);
                        added++;
                    }
                    try {
                        bar.DeleteItem(ln.SequenceNo, ln.ItemName, emp, false);
                    } catch (Exception ex) {
                        DebugLog.Warn("taplijn " + ln.SequenceNo + " weghalen mislukt: " + ex.Message, "Sell");
                    }
                }
                // Returns the number of lines added; totals are recalculated only when that number
                // is not zero.
                if (added > 0) Recalc();
            } catch (Exception ex) {
                Failed?.Invoke(T.Get("msgLoadTabFailed", ex.Message, "", ""));
            }
            return added;
        }

        public void LoadTab(int memberId, int? empId)
        {
            DebugLog.Method("member " + memberId + " · emp " + empId, "LoadTab");
            ConnectedUser cu = _connectedUser;
            if (cu == null) return;
            PosTable bar;
            try { bar = cu.PosTables?.FindById(1); } catch { return; }
            if (bar == null) return;
            try {
                foreach (PosTableLine line in bar.GetLines()) {
                    // With an employee id, every line of that employee matches whatever its member
                    // is. Without one, lines match only when they have no employee and belong to
                    // the given member.
                    bool match = empId.HasValue
                        ? line.EmpId == empId.Value
                        : !line.EmpId.HasValue && line.MemberId == memberId;
                    if (match && !IsSettledSubscriptionLine(cu, line)) AddCartLineFromTable(cu, line);
                }
                Recalc();
                // A member is picked only for member tabs and never for the default member.
                if (!empId.HasValue && memberId > 0 && memberId != _defaultMemberId) PickMember(memberId);
                Employee emp = cu.CurrentEmployee;
                if (emp != null) {
                    int clubId = cu.CurrentClub?.Id ?? 0;
                    try {
                        // Staff tabs are deleted by employee id and member tabs by member id and
                        // club. Failures are ignored, so the lines may stay on the bar.
                        if (empId.HasValue) bar.DeleteEmpId(empId.Value, emp, "Tab naar kassa", true);
                        else bar.DeleteMemberId(memberId, emp, "Tab naar kassa", clubId);
                    } catch { }
                }
            } catch (Exception ex) {
                Failed?.Invoke(T.Get("msgLoadTabFailed", ex.Message, "", ""));
            }
        }

        private static string TablePosSource(CartLineVm l)
        {
            // A calendar id takes precedence, so a line with both a CalId and the paid flag is
            // sent as "RESERVATION". Lines that are neither get null.
            if (l.CalId > 0) return "RESERVATION";
            return l.IsPaidReservation ? "RESERVATION_PAID" : null;
        }

        private static int? TableCalId(CartLineVm l)
        {
            // Mirrors TablePosSource: the line's CalId first, then the paid reservation's calendar
            // id, otherwise null.
            if (l.CalId > 0) return l.CalId;
            if (l.IsPaidReservation) return l.PaidReservationCalId;
            return null;
        }

    }
}
