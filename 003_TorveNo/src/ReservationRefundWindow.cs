using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// Refunds a reservation online, to the club balance or as a credit note. Optionally cancels the
    /// reservation or some of its places.
    /// </summary>
    internal sealed class ReservationRefundWindow : ConfigWindow
    {
        private readonly ConnectedUser _user;
        private readonly Reservation _reservation;
        private readonly RefundInfo _info;
        private readonly decimal _max;

        public bool Saved { get; private set; }

        private readonly TextBox _amount = new TextBox { Width = 140, HorizontalAlignment = HorizontalAlignment.Left };
        private readonly TextBlock _maxText = new TextBlock { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(10, 0, 0, 0), FontSize = 12.5 };
        private readonly CheckBox _full = new CheckBox();
        private readonly RadioButton _online = new RadioButton { GroupName = "refundroute" };
        private readonly RadioButton _clubBalance = new RadioButton { GroupName = "refundroute" };
        private readonly TextBlock _routeHelp = new TextBlock { TextWrapping = TextWrapping.Wrap, FontSize = 12.5, Margin = new Thickness(0, 6, 0, 0) };
        private readonly CheckBox _cancel = new CheckBox();
        private readonly TextBox _places = new TextBox { Width = 64 };
        private readonly ComboBox _reason = new ComboBox { Width = 300, HorizontalAlignment = HorizontalAlignment.Left, DisplayMemberPath = "description", SelectedValuePath = "cancel_type_id" };
        private readonly Button _refund = new Button();
        private readonly TextBlock _refundText = new TextBlock();
        private readonly StackPanel _placesPart = new StackPanel();

        private ReservationRefundWindow(Window aOwner, ConnectedUser aUser, Reservation aReservation, RefundInfo aInfo)
        {
            _user = aUser; _reservation = aReservation; _info = aInfo;
            Owner = aOwner;
            Title = MemberHeader.WindowTitle(T.Or("lblRefund", "Terugbetalen"), aInfo.Name);
            Width = 600; Height = 600; MinWidth = 520; MinHeight = 440;
            WindowStartupLocation = aOwner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
            try { Icon = AppIcons.Source("MemberReservations/Clockwise_arrow32.png"); } catch { }

            // Negative refundable amounts are floored to zero, so _max is never negative; Clamp
            // and the "nothing to refund" text both rely on that floor.
            _max = Math.Max(0, aInfo.Refundable);

            CommandBar = BuildCommandBar();
            ContentScrolls = false;
            Content = new ScrollViewer
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
                Focusable = false,
                Content = BuildContent()
            };

            _amount.Text = Money(_max);
            // The full switch starts on only when there is something to refund. With _max at 0 the
            // amount box stays editable but Clamp keeps the value at 0, so the refund button stays
            // disabled.
            _full.IsChecked = _max > 0;
            _online.IsEnabled = aInfo.CanOnline;
            _clubBalance.IsEnabled = aInfo.CanClubBalance;
            // Online wins when both routes are allowed. When neither is enabled, no radio is
            // checked, SelectedMethod stays null unless the club uses credit notes, and refunding
            // is blocked.
            if (_online.IsEnabled) _online.IsChecked = true;
            else if (_clubBalance.IsEnabled) _clubBalance.IsChecked = true;
            _routeHelp.Text = aInfo.CanOnline
                ? T.Or("lblMolliePreselected", "Mollie is voorgeselecteerd omdat de boeking online betaald is.")
                : aInfo.CanClubBalance
                    ? T.Or("lblNotPaidOnlineClubBalance", "Niet online betaald: het bedrag gaat naar het clubsaldo.")
                    : string.Empty;
            _routeHelp.Visibility = _routeHelp.Text.Length > 0 ? Visibility.Visible : Visibility.Collapsed;

            // Recomputes from FullAmount rather than _max so that a partial place cancellation
            // already set up gives a pro-rated full amount.
            _full.Checked += (s, e) => { _amount.Text = Money(FullAmount()); SetButtons(); };
            // Focus and SelectAll move the caret into the now-editable box so the user can type a
            // partial amount over the current value.
            _full.Unchecked += (s, e) => { SetButtons(); _amount.Focus(); _amount.SelectAll(); };
            _cancel.Checked += (s, e) => { FollowPlaces(); SetButtons(); };
            _cancel.Unchecked += (s, e) => { FollowPlaces(); SetButtons(); };
            // Changing the place count only matters while "full" is on; FollowPlaces then
            // refreshes the pro-rated amount.
            _places.TextChanged += (s, e) => FollowPlaces();
            _online.Checked += (s, e) => SetButtons();
            _clubBalance.Checked += (s, e) => SetButtons();
            _amount.TextChanged += (s, e) => SetButtons();
            // The filter rejects letters per keystroke only. Pasted text can still contain them,
            // and Dec then turns unparsable text into 0.
            _amount.PreviewTextInput += (s, e) => e.Handled = !e.Text.All(c => char.IsDigit(c) || c == ',' || c == '.');
            // The amount is normalised on leaving the box, for example 999 with _max 40 becomes
            // 40.00, and garbage becomes 0.
            _amount.LostFocus += (s, e) => _amount.Text = Money(Clamp(Dec(_amount.Text)));
            SetButtons();
            PreviewKeyDown += (s, e) => { if (e.Key == Key.Escape) { e.Handled = true; Close(); } };
        }

        public static bool ShowFor(Window aOwner, ConnectedUser aUser, Reservation aReservation)
        {
            if (aReservation == null) return false;
            // Every field is read before the window is built, so the constructor and BuildContent
            // work from plain values in RefundInfo.
            var w = new ReservationRefundWindow(aOwner, aUser, aReservation, Read(aUser, aReservation));
            w.ShowDialog();
            return w.Saved;
        }

        /// <summary>
        /// Each property is read in its own try, so one failing getter leaves its RefundInfo
        /// default (Quantity 1, empty strings, false, zero) and does not stop the others. Reasons
        /// stays null if loading fails, and the combo is then left without items.
        /// </summary>
        private static RefundInfo Read(ConnectedUser aUser, Reservation r)
        {
            var i = new RefundInfo();
            try { i.Name = r.FullName ?? string.Empty; } catch { }
            try { i.MemberId = r.MemberId; } catch { }
            try { i.Activity = r.Description ?? string.Empty; } catch { }
            try { i.Start = r.StartTime; } catch { }
            // Quantity is at least 1, so the pro-rating division in FullAmount can't divide by
            // zero.
            try { i.Quantity = Math.Max(1, r.Quantity); } catch { }
            try { i.Charged = r.AmountCharged ?? 0; } catch { }
            try { i.PaidOnline = r.WebOrderId.HasValue && r.WebOrderId.Value > 0; } catch { }
            try { i.Refundable = r.AmountRefundable; } catch { }
            try { i.CreditNote = r.RefundsAsCreditNote; } catch { }
            try { i.CanOnline = r.CanRefundOnline; } catch { }
            try { i.CanClubBalance = r.CanRefundToClubBalance; } catch { }
            try { i.IsRefundable = r.IsRefundable; } catch { }
            try { i.Reasons = aUser.CancelTypes.GetData(true).DefaultView; } catch (Exception ex) { DebugLog.Warn("terugbetalen: redenen: " + ex.Message, "Members"); }
            return i;
        }

        private UIElement BuildCommandBar()
        {
            var bar = new StackPanel { Orientation = Orientation.Horizontal };
            _refund.SetResourceReference(StyleProperty, "ConfigPrimary");
            _refund.Content = _refundText;
            AutomationProperties.SetAutomationId(_refund, "btnRefund");
            _refund.Click += (s, e) => Refund();
            bar.Children.Add(_refund);
            var cancel = new Button { Content = new TextBlock { Text = T.Or("btnCancel", "Annuleren") }, IsCancel = true };
            cancel.SetResourceReference(StyleProperty, "ConfigButton");
            AutomationProperties.SetAutomationId(cancel, "btnCancel");
            cancel.Click += (s, e) => Close();
            bar.Children.Add(cancel);
            return bar;
        }

        private UIElement BuildContent()
        {
            var stack = new StackPanel { MaxWidth = 640, HorizontalAlignment = HorizontalAlignment.Stretch };
            stack.Children.Add(new MemberHeader { FullName = _info.Name, MemberId = _info.MemberId, Margin = new Thickness(0, 0, 0, 10) });
            var head = Muted(HeadLine());
            head.Margin = new Thickness(0, 0, 0, 4);
            stack.Children.Add(head);

            stack.Children.Add(Label(T.Or("LBLAMOUNT", "Bedrag")));
            _amount.Style = MemberCoachWindow.UnitBoxStyle();
            _amount.Tag = CurrencySymbol();
            AutomationProperties.SetAutomationId(_amount, "txtAmount");
            _maxText.Text = _max > 0 ? T.Or("lblOf", "van") + " " + Currency(_max) : T.Or("msgNothingToRefund", "Niets meer terug te betalen");
            _maxText.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
            _full.SetResourceReference(StyleProperty, "ConfigSwitch");
            _full.Content = T.Or("lblFullRefundShort", "Volledig");
            _full.ToolTip = T.Or("lblfullrefund", "Volledig terugbetalen");
            AutomationProperties.SetAutomationId(_full, "chkFull");
            var amountRow = new DockPanel();
            DockPanel.SetDock(_full, Dock.Right);
            amountRow.Children.Add(_full);
            var left = new StackPanel { Orientation = Orientation.Horizontal };
            left.Children.Add(_amount);
            left.Children.Add(_maxText);
            amountRow.Children.Add(left);
            stack.Children.Add(amountRow);

            if (_info.CreditNote)
            {
                var note = Muted(T.Or("lblRefundAsCreditNote", "Deze club betaalt terug met een creditnota."));
                note.Margin = new Thickness(0, 14, 0, 0);
                stack.Children.Add(note);
            }
            else
            {
                stack.Children.Add(Label(T.Or("lblRefundVia", "Terugbetalen via")));
                var segments = new Border();
                segments.SetResourceReference(StyleProperty, "CompactSegments");
                var row = new StackPanel { Orientation = Orientation.Horizontal };
                foreach (var b in new[] { _online, _clubBalance })
                {
                    b.SetResourceReference(StyleProperty, "CompactSegment");
                    b.Height = 28;
                    b.FontSize = 12.667;
                    b.IsEnabledChanged += (s, e) => ((UIElement)s).Opacity = ((UIElement)s).IsEnabled ? 1 : 0.45;
                    row.Children.Add(b);
                }
                _online.Content = T.Or("lblMollie", "Mollie");
                _clubBalance.Content = T.Or("LBLCREDIT", "Clubsaldo");
                AutomationProperties.SetAutomationId(_online, "segMollie");
                AutomationProperties.SetAutomationId(_clubBalance, "segClubBalance");
                segments.Child = row;
                stack.Children.Add(segments);
                _routeHelp.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
                stack.Children.Add(_routeHelp);
            }

            var divider = new Border { BorderThickness = new Thickness(0, 1, 0, 0), Margin = new Thickness(0, 16, 0, 0) };
            divider.SetResourceReference(Border.BorderBrushProperty, "CardGridRowLine");
            stack.Children.Add(divider);

            _cancel.SetResourceReference(StyleProperty, "ConfigSwitch");
            AutomationProperties.SetAutomationId(_cancel, "chkCancelPlaces");
            var row2 = new SettingRow
            {
                Title = _info.Quantity > 1 ? T.Or("lblCancelPlaces", "Plaatsen annuleren") : T.Or("lblcancelreservation", "Reservatie annuleren"),
                Content = _cancel,
                IsFirst = true,
                Padding = new Thickness(0, 8, 0, 0),
                Dependent = BuildCancelPart()
            };
            // The reason and places panel is shown only while the cancel switch is on.
            row2.SetBinding(SettingRow.ShowDependentProperty, new Binding("IsChecked") { Source = _cancel });
            stack.Children.Add(row2);
            return stack;
        }

        private UIElement BuildCancelPart()
        {
            _places.SetResourceReference(StyleProperty, "ConfigNumber");
            _places.MaxLength = 3;
            _places.Text = _info.Quantity.ToString();
            AutomationProperties.SetAutomationId(_places, "txtPlaces");
            // Only digits can be typed, and MaxLength 3 caps the text. Out-of-range values are
            // still corrected later by ClampPlaces.
            _places.PreviewTextInput += (s, e) => e.Handled = !e.Text.All(char.IsDigit);
            _places.PreviewKeyDown += (s, e) =>
            {
                if (e.Key != Key.Up && e.Key != Key.Down) return;
                e.Handled = true;
                // Up and Down step the count within 1..Quantity; unparsable text steps from
                // Quantity, because Places falls back to it.
                _places.Text = ClampPlaces(Places + (e.Key == Key.Up ? 1 : -1)).ToString();
            };
            _places.LostFocus += (s, e) => _places.Text = ClampPlaces(Places).ToString();
            var placesRow = new StackPanel { Orientation = Orientation.Horizontal };
            placesRow.Children.Add(_places);
            var outOf = Muted(T.Or("lblOf", "van") + " " + _info.Quantity + " · " + T.Or("lblAllPlacesCancels", "alle plaatsen = reservatie annuleren"));
            outOf.VerticalAlignment = VerticalAlignment.Center;
            outOf.Margin = new Thickness(10, 0, 0, 0);
            placesRow.Children.Add(outOf);
            _placesPart.Children.Add(placesRow);
            // With a single place the count can't be chosen; cancelling then means the whole
            // reservation.
            if (_info.Quantity <= 1) _placesPart.Visibility = Visibility.Collapsed;

            var part = new StackPanel { Children = { _placesPart } };
            var reasonLabel = Label(T.Or("lblcancelReason", "Reden"));
            if (_info.Quantity <= 1) reasonLabel.Margin = new Thickness(0, 0, 0, 4);
            part.Children.Add(reasonLabel);
            _reason.SetResourceReference(StyleProperty, "ConfigCombo");
            AutomationProperties.SetAutomationId(_reason, "cmbReason");
            if (_info.Reasons != null) _reason.ItemsSource = _info.Reasons;
            part.Children.Add(_reason);
            return part;
        }

        private string HeadLine()
        {
            var bits = new List<string>();
            if (_info.Activity.Length > 0) bits.Add(_info.Activity);
            // DateTime.MinValue marks a start time that could not be read.
            if (_info.Start > DateTime.MinValue) bits.Add(_info.Start.ToString("ddd dd/MM/yyyy HH:mm", CultureInfo.CurrentCulture));
            if (_info.Quantity > 1) bits.Add(_info.Quantity + " " + ClubUtilities.ResolvePlural(T.Or("lblPlacesLower", "plaatsen"), _info.Quantity));
            if (_info.Charged > 0) bits.Add(T.Or("lblPaidLower", "betaald") + " " + Currency(_info.Charged) + (_info.PaidOnline ? " " + T.Or("lblOnlineLower", "online") : string.Empty));
            return string.Join(" · ", bits);
        }

        private static TextBlock Label(string aText)
        {
            return new TextBlock { Text = aText, FontSize = 12.667, FontWeight = FontWeights.SemiBold, Margin = new Thickness(0, 14, 0, 6) };
        }

        private static TextBlock Muted(string aText)
        {
            var t = new TextBlock { Text = aText, FontSize = 12.5, TextWrapping = TextWrapping.Wrap };
            t.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
            return t;
        }

        private ReservationRefundMethod? SelectedMethod
        {
            get
            {
                // Credit-note clubs show no route selector, so their method is fixed regardless of
                // the radio buttons.
                if (_info.CreditNote) return ReservationRefundMethod.CreditNote;
                if (_clubBalance.IsChecked == true) return ReservationRefundMethod.ClubBalance;
                if (_online.IsChecked == true) return ReservationRefundMethod.Online;
                return null;
            }
        }

        private void SetButtons()
        {
            var ok = _info.IsRefundable;
            _amount.IsEnabled = ok && _full.IsChecked != true;
            _full.IsEnabled = ok;
            _cancel.IsEnabled = ok;
            // Places and reason follow the cancel switch only. _cancel itself is disabled when the
            // reservation isn't refundable, so they can only be enabled when it is.
            _places.IsEnabled = _cancel.IsChecked == true;
            _reason.IsEnabled = _cancel.IsChecked == true;
            var amount = Clamp(Dec(_amount.Text));
            _refundText.Text = String.Format(T.Or("btnRefundAmount", "{0} terugbetalen"), Currency(amount));
            // The button needs a refundable reservation, a route and a positive amount after
            // clamping; Refund re-checks this state before acting.
            _refund.IsEnabled = ok && SelectedMethod.HasValue && amount > 0;
        }

        private void Refund()
        {
            if (!_refund.IsEnabled) return;
            var method = SelectedMethod;
            if (!method.HasValue) return;
            Mouse.OverrideCursor = Cursors.Wait;
            ReturnModel result;
            try
            {
                int? tariff = null;
                // A reason is passed only while cancelling and only for a positive integer id;
                // otherwise tariff stays null.
                if (_reason.IsEnabled) { var v = _reason.SelectedValue; if (v is int) { var t = (int)v; if (t > 0) tariff = t; } }
                // Zero places means no cancellation. A single-place reservation cancels its one
                // place without reading the places box.
                var quantity = _cancel.IsChecked == true
                    ? (_reservation.Quantity > 1 ? ClampPlaces(Places) : _reservation.Quantity)
                    : 0;
                // The amount is re-clamped here as well, because the text may not have passed
                // through LostFocus, for example when the button is used by keyboard.
                result = _reservation.Refund(Clamp(Dec(_amount.Text)), method.Value, quantity, tariff, _user.CurrentEmployee, 0);
            }
            catch (Exception ex)
            {
                // The cursor reset here happens before the warning dialog is shown, so the dialog
                // doesn't show a wait cursor; finally resets it again.
                Mouse.OverrideCursor = null;
                MessageDialog.Warn(this, ex.Message);
                return;
            }
            finally { Mouse.OverrideCursor = null; }
            MessageDialog.Info(this, result.Message);
            // On failure the window stays open for another attempt and Saved stays false.
            if (result.ReturnCode == ReturnCodes.Error) return;
            Saved = true;
            Close();
        }

        private int Places
        {
            get
            {
                int n;
                // Text that is empty or not a number counts as all places.
                return int.TryParse((_places.Text ?? string.Empty).Trim(), out n) ? n : _info.Quantity;
            }
        }

        private int ClampPlaces(int n) { return Math.Max(1, Math.Min(_info.Quantity, n)); }
        private decimal Clamp(decimal d) { return Math.Max(0, Math.Min(_max, d)); }

        private decimal FullAmount()
        {
            if (_cancel.IsChecked != true || _info.Quantity <= 1) return _max;
            var q = ClampPlaces(Places);
            if (q >= _info.Quantity) return _max;
            // The amount is pro-rated per place and rounded to cents, for example _max 30 over 4
            // places with 3 cancelled gives 30/4*3 = 22.50. Cancelling every place returns _max
            // exactly, avoiding rounding drift.
            return Clamp(Math.Round(_max / _info.Quantity * q, 2, MidpointRounding.AwayFromZero));
        }

        private void FollowPlaces()
        {
            if (_full.IsChecked == true) _amount.Text = Money(FullAmount());
        }

        private string Currency(decimal d)
        {
            // If the user's currency formatting fails, a euro sign with two decimals is used
            // instead.
            try { return _user.RoundMoneyCurrency(d); }
            catch { return "€ " + d.ToString("N2", CultureInfo.CurrentCulture); }
        }

        private string CurrencySymbol()
        {
            try { return Trends.GetCurrencySymbol(_user.Currency) ?? "€"; }
            catch { return "€"; }
        }

        private string Money(decimal d)
        {
            var decimals = 2;
            try { decimals = _user.NumberOfDecimals; } catch { }
            // Negative decimal counts are treated as 0, because Math.Round and the "F" format
            // would reject or misread them.
            var r = Math.Round(d, Math.Max(0, decimals));
            return r.ToString("F" + Math.Max(0, decimals).ToString(), CultureInfo.CurrentCulture);
        }

        private static decimal Dec(string aText)
        {
            decimal d;
            // Unparsable input becomes 0, which disables the refund button.
            return DecimalInput.TryParse(aText, out d) ? d : 0;
        }

        /// <summary>
        /// A snapshot of the reservation taken once when the window opens, with a default for every
        /// field in case its getter failed.
        /// </summary>
        private sealed class RefundInfo
        {
            public int MemberId;
            public string Name = string.Empty;
            public string Activity = string.Empty;
            public DateTime Start;
            public int Quantity = 1;
            public decimal Charged;
            public bool PaidOnline;
            public decimal Refundable;
            public bool CreditNote;
            public bool CanOnline;
            public bool CanClubBalance;
            public bool IsRefundable;
            public DataView Reasons;
        }
    }
}
