/*
 * A modal dialog for employees with the undo right to counterbook some or all open lines of one
 * bill, with per-line quantities, a required reason and a refund payment method. Open checks the
 * right and the selected sequence ids, loads the bill from the first id through the user's
 * PaymentFactory, verifies every id is on that bill and that something is still open, and then
 * shows the window. The constructor builds the line grid, the reason and refund combo boxes and
 * the footer. Every checkbox, quantity or refund change calls Refresh, which recomputes amounts,
 * the total, the hint and the confirm button. Confirm validates the input, sends a
 * CounterbookRequest and stores the Result that Open reads after ShowDialog returns.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer;
using MahApps.Metro.IconPacks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TorveNo
{
    /// <summary>
    /// Only the static Open method creates this window, because the constructor is private and
    /// expects a bill that Open has already validated.
    /// </summary>
    public sealed class CounterbookWindow : CardWindow
    {
        #region Data

        //  tegenboeken: openstaande lijnen kunnen gedeeltelijk worden
        //  geselecteerd, de reden is verplicht en er wordt altijd op
        //  vandaag geboekt.
        private readonly ConnectedUser _user;
        /// <summary>
        /// The bill loaded by Open: its Lines feed the grid, and its Payments feed both the gift
        /// voucher refund option and the original payment hint.
        /// </summary>
        private readonly CounterbookBillModel _bill;
        /// <summary>
        /// Holds one entry per non-counterbook line of the bill, in grid order. LinesGrid fills it
        /// during construction, and Total, Refresh, OriginalMethod and Confirm all read it.
        /// </summary>
        private readonly List<LineInput> _inputs = new List<LineInput>();
        /// <summary>
        /// The box is editable, so the reason can be a preset or free text; Confirm reads its Text,
        /// trims it and cuts it to 200 characters.
        /// </summary>
        private readonly ComboBox _reason = new ComboBox { IsEditable = true, Width = 300, HorizontalAlignment = HorizontalAlignment.Left };
        /// <summary>
        /// Item 0 is a placeholder with PayId -1, which the Picked property treats as no choice, so
        /// confirming stays disabled until a real method is selected.
        /// </summary>
        private readonly ComboBox _refund = new ComboBox { Width = 300, HorizontalAlignment = HorizontalAlignment.Left };
        /// <summary>
        /// Refresh collapses this hint whenever its text is empty.
        /// </summary>
        private readonly TextBlock _refundHint = new TextBlock { FontSize = 11.5, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 4, 0, 0) };
        private readonly TextBlock _total = new TextBlock { FontSize = 15, FontWeight = FontWeights.SemiBold, VerticalAlignment = VerticalAlignment.Center };
        /// <summary>
        /// Stays null until the footer is built; Refresh checks for null because it can run before
        /// this assignment.
        /// </summary>
        private Button _confirm;

        //  Hieraan herkent de aanroeper of er iets is tegengeboekt: op null
        //  is de gebruiker afgebroken.
        public CounterbookResult Result { get; private set; }

        /// <summary>
        /// Describes one refund choice. ToCredit marks the club balance, CouponId a gift voucher
        /// from the bill's payments, and Terminal a method whose money goes back on the terminal,
        /// which Refresh only announces in the hint.
        /// </summary>
        private sealed class RefundOption
        {
            public string Text { get; set; }
            public int PayId { get; set; }
            public bool ToCredit { get; set; }
            public int CouponId { get; set; }
            public bool Terminal { get; set; }

            /// <summary>
            /// The combo box shows items through ToString, so Text is what the user sees.
            /// </summary>
            public override string ToString()
            {
                return Text;
            }
        }

        /// <summary>
        /// Ties a bill line to its controls. Quantity is null when the line has no editable
        /// quantity, and Qty then falls back to the open quantity.
        /// </summary>
        private sealed class LineInput
        {
            public CounterbookLineModel Line;
            public CheckBox Check;
            public TextBox Quantity;
            public TextBlock Amount;

            //  1..openstaand aantal. Splitrecords zijn 0: niets met hen kiezen.
            public int Qty
            {
                // Example with 5 open: "9" gives 5, "0" or "-2" gives 1, "abc" or an empty box
                // gives 5, and a split record always gives 0.
                get
                {
                    if (Line.IsSplitRecord)
                        return 0;
                    if (Quantity == null)
                        return Line.RemainingQuantity;
                    if (!int.TryParse(Quantity.Text, NumberStyles.Integer, CultureInfo.CurrentCulture, out int lValue))
                        return Line.RemainingQuantity;
                    return Math.Min(Math.Max(1, lValue), Line.RemainingQuantity);
                }
            }

            public bool Picked
            {
                // The line must also allow counterbooking, so a checked but disabled checkbox
                // never counts.
                get { return Check.IsChecked == true && Line.CanCounterbook; }
            }

            public decimal RefundAmount
            {
                // Unpicked lines add 0 to the total.
                get { return Picked ? Line.AmountFor(Qty) : 0M; }
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// aPicked holds the sequence ids the caller selected; open lines among them start checked.
        /// </summary>
        private CounterbookWindow(Window aOwner, ConnectedUser aUser, CounterbookBillModel aBill,
                ISet<int> aPicked)
            : base(aOwner, T.Or("lblCounterbook", "Tegenboeken"), null, null, 64, 64, 640)
        {
            _user = aUser;
            _bill = aBill;

            // Takes the earliest real sale time on the bill and ignores MinValue placeholders;
            // with no such time it stays MinValue.
            DateTime lSoldOn = aBill.Lines.Where(l => l.CreatedOn > DateTime.MinValue)
                                          .Select(l => l.CreatedOn).DefaultIfEmpty(DateTime.MinValue).Min();
            // Joins the member name and the bill number with its date, dropping blank parts; the
            // bill part appears only when BillId is above 0.
            Subtitle = string.Join(" · ", new[]
                                          {
                                              aBill.MemberName,
                                              aBill.BillId > 0 ? string.Format(T.Or("lblBillNrOn", "Rekening {0} van {1}"), aBill.BillId, lSoldOn.ToString("dd/MM/yyyy HH:mm")) : null
                                          }.Where(s => !string.IsNullOrWhiteSpace(s)));

            PackIconLucide lIcon = new PackIconLucide { Kind = PackIconLucideKind.MinusCircle, Width = 24, Height = 24,
                HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
            lIcon.SetResourceReference(Control.ForegroundProperty, "Accent");
            SetHeaderTile(lIcon, false);

            StackPanel lBody = new StackPanel();
            lBody.Children.Add(Caption(T.Or("lblCounterbookWhat", "Wat tegenboeken")));
            lBody.Children.Add(LinesGrid(aPicked));

            _reason.SetResourceReference(FrameworkElement.StyleProperty, "ExeComboBox");
            // Adds the preset reasons. Any other text can still be typed because the box is
            // editable.
            foreach (string lKey in new[] { "lblWrongItem", "lblnotagreed", "lblWrongPayMethod" })
                _reason.Items.Add(T.Or(lKey, lKey == "lblWrongItem" ? "Verkeerd artikel" : lKey == "lblnotagreed" ? "Niet akkoord" : "Verkeerde betaalwijze"));
            _reason.Items.Add(T.Or("lblAlreadyPaidOnline", "Al online betaald"));

            StackPanel lDetails = new StackPanel { Margin = new Thickness(0, 14, 0, 0) };
            lDetails.Children.Add(Row(T.Or("lblReason", "Reden"), _reason));
            _refund.SetResourceReference(FrameworkElement.StyleProperty, "ExeComboBox");
            _refund.Items.Add(new RefundOption { Text = T.Or("lblChoosePayMethod", "Kies een betaalwijze"), PayId = -1 });
            foreach (RefundOption lOption in RefundOptions())
                _refund.Items.Add(lOption);
            // The selection is set before the SelectionChanged handler is attached, so no Refresh
            // runs here.
            _refund.SelectedIndex = 0;
            _refund.SelectionChanged += (s, e) => Refresh();
            _refundHint.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
            StackPanel lRefundHolder = new StackPanel();
            lRefundHolder.Children.Add(_refund);
            lRefundHolder.Children.Add(_refundHint);
            lDetails.Children.Add(Row(T.Or("lblRefundVia", "Terugbetalen via"), lRefundHolder));
            lBody.Children.Add(lDetails);

            DockPanel lSummary = new DockPanel { Margin = new Thickness(0, 6, 0, 0) };
            TextBlock lBookedToday = new TextBlock { FontSize = 11.5, VerticalAlignment = VerticalAlignment.Center, TextWrapping = TextWrapping.Wrap,
                Text = string.Format(T.Or("msgCounterbookBookedToday", "Geboekt op vandaag ({0}); de dag van de verkoop blijft ongewijzigd."),
                                     DateTime.Today.ToString("dd/MM/yyyy")) };
            lBookedToday.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
            // _total must be added before lBookedToday: in a DockPanel the last child fills the
            // remaining space, so the date note takes the width left of the total.
            DockPanel.SetDock(_total, Dock.Right);
            lSummary.Children.Add(_total);
            lSummary.Children.Add(lBookedToday);
            lBody.Children.Add(lSummary);
            Body = lBody;

            StackPanel lButtons = new StackPanel { Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 16, 0, 0) };
            lButtons.Children.Add(DialogButton(T.Or("btnCancel", "Annuleren"), delegate { Close(); }));
            // Assigned before the final Refresh so the button's enabled state is set from the
            // start.
            _confirm = DialogButton(T.Or("lblCounterbook", "Tegenboeken"), delegate { Confirm(); }, true);
            lButtons.Children.Add(_confirm);
            Footer = lButtons;

            Loaded += delegate { _reason.Focus(); };
            // Fills the line amounts, the total and the hint, and sets the confirm state for the
            // initial checks. The handlers were attached only after the initial values, so this is
            // the first refresh.
            Refresh();
        }
        #endregion

        #region Properties

        private RefundOption Picked
        {
            // Returns null both for the placeholder (PayId -1) and for an empty selection, because
            // a null lOption makes the lifted comparison false.
            get { RefundOption lOption = _refund.SelectedItem as RefundOption; return lOption?.PayId >= 0 ? lOption : null; }
        }

        private decimal Total
        {
            // Sums the unrounded line amounts and rounds once, so the total can differ from the
            // sum of the rounded line amounts shown.
            get { return _user.RoundMoney(_inputs.Sum(i => i.RefundAmount)); }
        }
        #endregion
        #region Public methods

        /// <summary>
        /// Returns true only when a counterbooking call returned a non-null Result. Every failed
        /// check warns the user and returns false without showing the window.
        /// </summary>
        public static bool Open(Window aOwner, ConnectedUser aUser, IList<int> aPosSequenceIds)
        {
            if (aUser == null)
                return false;
            if (aUser.CurrentEmployee?.AllowBarUndo != true)
            {
                MessageDialog.Warn(aOwner, T.Or("msgCounterbookNotAllowed", "Je hebt geen recht om verkopen tegen te boeken."));
                return false;
            }

            // Drops ids of 0 or less and duplicates, and treats a null list as empty.
            List<int> lSequenceIds = aPosSequenceIds?.Where(i => i > 0).Distinct().ToList() ?? new List<int>();
            if (lSequenceIds.Count == 0)
            {
                MessageDialog.Warn(aOwner, T.Or("msgCounterbookPickSale", "Selecteer de verkooplijn(en) die je wilt tegenboeken."));
                return false;
            }

            CounterbookBillModel lBill;
            try
            {
                // Only the first id loads the bill, and 0 is passed when there is no current club;
                // the check below catches ids that belong to other bills.
                lBill = aUser.PaymentFactory.GetCounterbookBill(lSequenceIds[0], aUser.CurrentClub?.Id ?? 0);
            }
            catch (Exception ex)
            {
                DebugLog.Warn("tegenboeken: rekening laden mislukt: " + ex.Message, "Counterbook");
                MessageDialog.Warn(aOwner, ex.Message);
                return false;
            }

            //  De geselecteerde lijnen moeten op de aangeklikte rekening
            //  staan: een lijn van een andere periode erbij zou anders het
            //  getoonde bedrag en het geboekte bedrag doen uiteenlopen.
            HashSet<int> lOnBill = new HashSet<int>(lBill.Lines.Select(l => l.PosSequenceId));
            if (lSequenceIds.Any(i => !lOnBill.Contains(i)))
            {
                MessageDialog.Warn(aOwner, T.Or("msgCounterbookOneBill", "De geselecteerde lijnen staan op verschillende rekeningen. Boek per rekening tegen."));
                return false;
            }
            // Stops when no line is open, for example when everything on the bill is already
            // counterbooked.
            if (!lBill.OpenLines.Any())
            {
                MessageDialog.Warn(aOwner, T.Or("msgNothingToCounterbook", "Op deze rekening kan niets meer tegengeboekt worden (al tegengeboekt, een tegenboeking, of een abonnement of reservatie)."));
                return false;
            }

            // The ids go in as a set so the grid can pre-check lines with Contains.
            CounterbookWindow lWindow = new CounterbookWindow(aOwner, aUser, lBill, new HashSet<int>(lSequenceIds));
            lWindow.ShowDialog();
            return lWindow.Result != null;
        }
        #endregion
        #region Methods

        private static TextBlock Caption(string aText)
        {
            TextBlock lTitle = new TextBlock { Text = aText, FontSize = 12.5, FontWeight = FontWeights.SemiBold, Margin = new Thickness(0, 0, 0, 6) };
            lTitle.SetResourceReference(TextBlock.ForegroundProperty, "Text2");
            return lTitle;
        }

        /// <summary>
        /// Builds three columns: a star-sized checkbox with the line name, an auto-sized quantity,
        /// and a fixed 110-pixel amount. Counterbook lines are left out, and every other line gets
        /// a row and a LineInput, including lines that cannot be counterbooked.
        /// </summary>
        private UIElement LinesGrid(ISet<int> aPicked)
        {
            Grid lGrid = new Grid();
            lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(110) });

            int lRow = 0;
            foreach (CounterbookLineModel lLine in _bill.Lines.Where(x => !x.IsCounterbook))
            {
                lGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                LineInput lInput = new LineInput { Line = lLine };

                string lName = (lLine.IsSplitRecord ? string.Empty : lLine.Quantity + " x ")
                             + (string.IsNullOrWhiteSpace(lLine.ItemName) ? "#" + lLine.PosSequenceId : lLine.ItemName);
                string lNotOpen = NotOpenReason(lLine);
                if (lNotOpen.Length > 0)
                    lName += "  (" + lNotOpen + ")";
                // Lines that cannot be counterbooked are shown disabled and unchecked, even when
                // the caller selected them.
                lInput.Check = new CheckBox
                {
                    Content = lName,
                    IsEnabled = lLine.CanCounterbook,
                    IsChecked = lLine.CanCounterbook && aPicked.Contains(lLine.PosSequenceId),
                    VerticalAlignment = VerticalAlignment.Center,
                    Margin = new Thickness(0, 3, 12, 3)
                };
                // Attached after IsChecked is set, so building the grid does not trigger a Refresh
                // per line.
                lInput.Check.Checked += delegate { Refresh(); };
                lInput.Check.Unchecked += delegate { Refresh(); };
                Grid.SetRow(lInput.Check, lRow);
                lGrid.Children.Add(lInput.Check);

                //  Aantal: vooraf ingevuld met het openstaande deel.
                if (lLine.CanCounterbook && !lLine.IsSplitRecord && lLine.RemainingQuantity > 1)
                {
                    StackPanel lQtyPanel = new StackPanel { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Center };
                    lInput.Quantity = new TextBox { Width = 46, Text = lLine.RemainingQuantity.ToString(), HorizontalContentAlignment = HorizontalAlignment.Right };
                    lInput.Quantity.SetResourceReference(FrameworkElement.StyleProperty, "ExeTextBox");
                    lInput.Quantity.TextChanged += delegate { Refresh(); };
                    lQtyPanel.Children.Add(lInput.Quantity);
                    TextBlock lOf = new TextBlock { Text = " / " + lLine.RemainingQuantity, VerticalAlignment = VerticalAlignment.Center };
                    lOf.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
                    lQtyPanel.Children.Add(lOf);
                    Grid.SetRow(lQtyPanel, lRow);
                    Grid.SetColumn(lQtyPanel, 1);
                    lGrid.Children.Add(lQtyPanel);
                }

                // Refresh fills the text; lines that cannot be counterbooked get the muted colour.
                lInput.Amount = new TextBlock { TextAlignment = TextAlignment.Right, VerticalAlignment = VerticalAlignment.Center };
                if (!lLine.CanCounterbook)
                    lInput.Amount.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
                Grid.SetRow(lInput.Amount, lRow);
                Grid.SetColumn(lInput.Amount, 2);
                lGrid.Children.Add(lInput.Amount);

                _inputs.Add(lInput);
                lRow++;
            }

            return lGrid;
        }

        //  Waarom een regel niet openstaat, in mensentaal achter de lijn.
        private static string NotOpenReason(CounterbookLineModel aLine)
        {
            // For open lines the note is empty unless part is already counterbooked. Otherwise the
            // checks run in order (subscription, reservation, external), with "al tegengeboekt" as
            // the fallback.
            if (aLine.CanCounterbook)
                return aLine.CounterbookedQuantity > 0
                    ? string.Format(T.Or("lblCounterbookedPartly", "{0} al tegengeboekt"), aLine.CounterbookedQuantity)
                    : string.Empty;
            if (aLine.IsSubscription)
                return T.Or("lblCounterbookViaSubscription", "abonnement: via de betalingen van het lid");
            if (aLine.IsReservation)
                return T.Or("lblCounterbookViaReservation", "reservatie: via de planner");
            if (aLine.IsExternal)
                return T.Or("lblCounterbookViaUnitouch", "Unitouch-kassa");
            return T.Or("lblCounterbooked2", "al tegengeboekt");
        }

        //  Alle betaalmiddelen van de club, met Clubsaldo als het lid eraan
        //  hangt, en de cadeaubon waarmee betaald werd.
        private List<RefundOption> RefundOptions()
        {
            // Methods are sorted by description, case-insensitively in the current culture. Null
            // entries, coupon methods, methods without access to the current club and
            // reservation-terminal methods are skipped.
            List<RefundOption> lOptions = new List<RefundOption>();
            int lClubId = _user.CurrentClub?.Id ?? 0;
            try
            {
                foreach (PayMethod lPay in _user.PayMethods.Cast<PayMethod>().OrderBy(p => p.Description, StringComparer.CurrentCultureIgnoreCase))
                {
                    if (lPay == null || lPay.IsCoupon || !lPay.HasClubAccess(lClubId) || lPay.TerminalType == PayMethod.TerminalTypes.Reservations)
                        continue;
                    lOptions.Add(new RefundOption { Text = lPay.Description, PayId = lPay.Id, Terminal = lPay.SendTerminal });
                }
            }
            catch (Exception ex)
            {
                // If reading the methods fails, the error is logged and the options gathered so
                // far are kept, so the club balance and voucher options can still be added.
                DebugLog.Warn("tegenboeken: betaalwijzen laden mislukt: " + ex.Message, "Counterbook");
            }

            // Club balance is offered only when the bill has a member; it uses the user's
            // CreditPurchasePayId and sets ToCredit.
            if (_bill.MemberId > 0)
                lOptions.Add(new RefundOption { Text = T.Or("lblClubBalance", "Clubsaldo"), PayId = _user.CreditPurchasePayId, ToCredit = true });

            // Only the first payment that has a coupon becomes a voucher option.
            CounterbookPaymentModel lCoupon = _bill.Payments.FirstOrDefault(p => p.CouponId > 0);
            if (lCoupon != null)
                lOptions.Add(new RefundOption { Text = T.Or("lblGiftVoucher", "Cadeaubon") + " " + lCoupon.CouponId, PayId = lCoupon.PayId, CouponId = lCoupon.CouponId });

            return lOptions;
        }

        //  De betaalwijze(s) van de regel(s) in beeld: enkel hints, geen
        //  keuze - een bedrag kan in twee betaalmiddelen deels zijn betaald.
        private string OriginalMethod()
        {
            // The hint follows the picked lines; when none are picked, it describes all open
            // lines.
            List<CounterbookLineModel> lLines = _inputs.Where(i => i.Picked).Select(i => i.Line).ToList();
            if (lLines.Count == 0)
                lLines = _bill.OpenLines.ToList();
            List<string> lPayments = new List<string>();
            foreach (CounterbookLineModel lLine in lLines)
            {
                string lName;
                if (lLine.PaidWithCredit)
                    lName = T.Or("lblClubBalance", "Clubsaldo");
                else
                {
                    // A voucher is matched to the line by PayId, so the line shows the voucher
                    // number instead of the plain method name.
                    CounterbookPaymentModel lCoupon = _bill.Payments.FirstOrDefault(p => p.PayId == lLine.PayId && p.CouponId > 0);
                    lName = lCoupon == null
                          ? _user.PayMethods?.SafeDescription(lLine.PayId) ?? string.Empty
                          : T.Or("lblGiftVoucher", "Cadeaubon") + " " + lCoupon.CouponId;
                }
                // Names are deduplicated in first-seen order. Example: two cash lines and one club
                // balance line give "cash, Clubsaldo".
                if (lName.Length > 0 && !lPayments.Contains(lName))
                    lPayments.Add(lName);
            }
            return string.Join(", ", lPayments);
        }

        private void Refresh()
        {
            // An open line shows AmountFor its current quantity even when unchecked, while a
            // closed line shows its full Amount.
            foreach (LineInput lInput in _inputs)
                lInput.Amount.Text = _user.RoundMoneyCurrency(lInput.Line.CanCounterbook ? lInput.Line.AmountFor(lInput.Qty) : lInput.Line.Amount);
            _total.Text = _user.RoundMoneyCurrency(Total);

            RefundOption lRefund = Picked;
            string lHint = OriginalMethod();
            string lText = lHint.Length > 0 ? string.Format(T.Or("lblOriginallyPaidWith", "Oorspronkelijk betaald met {0}."), lHint) : string.Empty;
            // For a terminal method, the note about paying back on the terminal is appended after
            // the original payment hint.
            if (lRefund?.Terminal == true)
                lText += (lText.Length > 0 ? " " : string.Empty) + T.Or("msgRefundOnTerminal", "Betaal zelf terug op de terminal: hier wordt enkel de tegenboeking geboekt.");
            _refundHint.Text = lText;
            _refundHint.Visibility = lText.Length > 0 ? Visibility.Visible : Visibility.Collapsed;
            // Confirming needs a real refund option and a nonzero total.
            if (_confirm != null) _confirm.IsEnabled = lRefund != null && Total != 0;
        }

        private void Confirm()
        {
            // Checks run in order (reason, refund method, picked lines), and each failure stops
            // before anything is booked.
            string lReason = (_reason.Text ?? string.Empty).Trim();
            if (lReason.Length == 0)
            {
                MessageDialog.Warn(this, T.Or("msgCounterbookReasonRequired", "Geef een reden op."));
                _reason.Focus();
                return;
            }
            RefundOption lRefund = Picked;
            if (lRefund == null)
            {
                MessageDialog.Warn(this, T.Or("msgCounterbookPickRefund", "Kies hoe er terugbetaald wordt."));
                _refund.Focus();
                return;
            }

            List<LineInput> lPicked = _inputs.Where(i => i.Picked).ToList();
            // Returns silently, because the confirm button is already disabled in this state.
            if (lPicked.Count == 0 || Total == 0)
                return;

            CounterbookRequest lRequest = new CounterbookRequest
            {
                RefundToCredit = lRefund.ToCredit,
                RefundPayId = lRefund.PayId,
                RefundCouponId = lRefund.CouponId,
                Reason = lReason.Length > 200 ? lReason.Substring(0, 200) : lReason,
                EmployeeName = _user.CurrentEmployee?.FullName ?? string.Empty,
                OwnerId = _user.CurrentClub?.Id ?? 0,
                PosPointId = 0
            };
            // Each picked line is sent as its sequence id paired with the chosen quantity.
            foreach (LineInput lInput in lPicked)
                lRequest.Lines.Add(new KeyValuePair<int, int>(lInput.Line.PosSequenceId, lInput.Qty));

            DebugLog.Ui("TEGENBOEKEN rekening #" + _bill.BillId + " · "
                + string.Join(", ", lPicked.Select(i => i.Qty + "x " + i.Line.ItemName)) + " · "
                + _user.RoundMoneyCurrency(Total) + " via " + lRefund.Text + " · reden: " + lReason, "Counterbook");
            // The wait cursor is cleared in finally, even when the call throws.
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // On an exception the window stays open and Result keeps its earlier value, so the
                // user can retry or cancel.
                Result = _user.PaymentFactory.Counterbook(lRequest);
            }
            catch (Exception ex)
            {
                DebugLog.Warn("tegenboeken mislukt: " + ex.Message, "Counterbook");
                MessageDialog.Warn(this, T.Or("lblCounterbook", "Tegenboeken"), ex.Message);
                return;
            }
            finally { Mouse.OverrideCursor = null; }
            // Closing happens only after the call returned, so Open sees the stored Result.
            Close();
        }

        #endregion
    }
}
