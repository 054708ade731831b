using System;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    /// <summary>
    /// Abonnement-keuze. Toont de lidmaatschapsrij zoals ze op een fiche onderaan staat: Begin (bewerkbare datepicker;
    /// vergrendeld op een sub met vaste start), Einde (verborgen zonder einddatum; vergrendeld bij een vaste einddatum)
    /// + Prijs-knop, en optioneel (alleen bij de juiste sub-eigenschappen getoond) Vervaldatum, Pro rata,
    /// Actie-korting en Beurten.
    ///
    /// Eind- en vervaldatum worden meteen bij het openen en bij elke wijziging van de begindatum berekend.
    /// </summary>
    public partial class SubConfigWindow : Window
    {
        /// <summary>
        /// Null only in theory: the constructor dereferences sub straight away, so every other
        /// member treats it as set.
        /// </summary>
        private readonly Subscription? _sub;
        private readonly Member? _member;
        private readonly int _clubId;

        // working values, driven by NumPad / steppers
        private decimal _price;
        private decimal _prorata;
        private decimal _actionDiscount;     // >0 wanneer een actie op de begindatum deze sub treft
        private string? _actionName;
        /// <summary>
        /// -1 means the sub is not visit-based; only SubType.VisitsLimited subs hold a real count here.
        /// </summary>
        private int _visits = -1;

        public decimal Price { get; private set; }
        public decimal Prorata   { get; private set; }
        public DateTime Begin    { get; private set; }
        public DateTime? End     { get; private set; }
        public DateTime? AutoEnd { get; private set; }     // vervaldatum (HasPayPeriod)
        /// <summary>
        /// Stays -1 unless Ok_Click ran, so callers should read the properties only after
        /// ShowDialog returned true.
        /// </summary>
        public int Visits        { get; private set; } = -1;

        public SubConfigWindow(Subscription? sub, Member? member, int clubId, decimal initialPrice)
        {
            InitializeComponent();
            _sub = sub;
            _member = member;
            _clubId = clubId;

            lblSubName.Text = sub!.Description;

            // Begin: vaste startdatum wint altijd; anders vandaag.
            var begin = FixedStart() ?? DateTime.Today;
            dpBegin.SelectedDate = begin;
            // The picker is locked exactly when a fixed start exists, so the begin date can only
            // differ from that start if none is set.
            dpBegin.IsEnabled = FixedStart() == null;
            if (!dpBegin.IsEnabled) dpBegin.ToolTip = T.Get("msgFixedStartDate");

            // A caller price of zero or less falls back to the status price, which may itself be 0
            // when the lookup throws.
            _price = initialPrice > 0 ? initialPrice : SafePrice();
            _visits = sub.SubscriptionType == SubType.VisitsLimited ? sub.MaximumVisits.GetValueOrDefault() : -1;

            // Toon optionele rijen alleen bij passende eigenschappen — geen lege labels getoond.
            rowAutoEnd.Visibility  = sub.HasPayPeriod ? Visibility.Visible : Visibility.Collapsed;
            rowProrata.Visibility  = sub.ProRata ? Visibility.Visible : Visibility.Collapsed;
            rowVisits.Visibility   = sub.SubscriptionType == SubType.VisitsLimited ? Visibility.Visible : Visibility.Collapsed;

            // Runs before the handler is attached, so the initial fill does not trigger a second
            // recompute.
            Recompute(begin);
            dpBegin.SelectedDateChanged += (_, _) =>
            {
                if (dpBegin.SelectedDate != null) Recompute(dpBegin.SelectedDate.Value);
            };
        }

        private DateTime? FixedStart()
        {
            // The wrappers swallow any exception from the sub and treat it as "no fixed date",
            // which lets the window still open.
            try { return _sub?.FixedStartDate; } catch { return null; }
        }

        private DateTime? FixedEnd()
        {
            try { return _sub?.FixedEndDate; } catch { return null; }
        }

        private decimal SafePrice()
        {
            // A member without a status, or no member at all, is priced with status 0.
            try { return _sub!.GetAmountByStatus(_member?.StatusId ?? 0, _sub.HasPayPeriod); }
            catch { return 0m; }
        }

        /// <summary>Herbereken einddatum, vervaldatum, pro rata én actie-korting voor de opgegeven begindatum.</summary>
        private void Recompute(DateTime begin)
        {
            DebugLog.Method($"sub {_sub?.Id} · begin {begin:dd/MM/yyyy} · {Currency.Fmt(_price)}");
            // End: a fixed end-date wins and is locked; otherwise compute from sub.
            DateTime? end;
            var fixedEnd = FixedEnd();
            if (fixedEnd != null)
            {
                end = fixedEnd;
                dpEnd.IsEnabled = false;   // fixed end-dates are not editable
            }
            else
            {
                end = SafeEnd(begin);
                dpEnd.IsEnabled = true;
            }

            // With no fixed end and a failed or empty calculation the end row hides and End is
            // returned as null.
            rowEnd.Visibility = end.HasValue ? Visibility.Visible : Visibility.Collapsed;
            dpEnd.SelectedDate = end;
            dpEnd.ToolTip = dpEnd.IsEnabled ? null : "Vaste einddatum — niet wijzigbaar";

            if (_sub!.HasPayPeriod)
            {
                // On failure the previous vervaldatum stays in the picker, so it can belong to an
                // older begin date.
                try { dpAutoEnd.SelectedDate = _sub.CalculateAutoEndDate(begin); }
                catch { /* nothing — admin can still pick one */ }
            }

            // Reset first, so a failed or disabled calculation leaves 0 and not a stale value from
            // the previous begin date.
            _prorata = 0m;
            if (_sub.ProRata)
            {
                try { _prorata = _sub.CalculateProRata(begin, _price); } catch { }
            }

            UpdateLabels();
        }

        private DateTime? SafeEnd(DateTime begin)
        {
            try { return _sub!.CalculateEndDate(begin, _clubId); } catch { return null; }
        }

        /// <summary>Haal de korting op die een actie op de begindatum voor deze sub geeft (0 = geen). Bewaart de naam van de actie.</summary>
        private void RefreshDiscount()
        {
            if (_sub == null || _member == null) return;
            // Cleared before the lookup, so any failure or non-positive discount shows no discount
            // rather than the last one.
            _actionDiscount = 0m;
            _actionName = null;
            try
            {
                var begin = dpBegin.SelectedDate ?? DateTime.Today;
                SellViewModel.GetSubscriptionAction(
                    (Application.Current as App)?.ConnectedUser,
                    _sub.Id, begin, _price,
                    out var discount, out _, out var name);
                if (discount != null && discount.Value > 0)
                {
                    _actionDiscount = discount.Value;
                    _actionName = name;
                }
            }
            catch { /* geen actie of geen verbinding — korting blijft 0 */ }
        }

        private void UpdateLabels()
        {
            // Every label refresh queries the action again with the current price and begin date,
            // so a price change can alter the discount.
            RefreshDiscount();
            lblPrice.Text   = Currency.Fmt(_price);
            lblProrata.Text = Currency.Fmt(_prorata);
            lblVisits.Text  = _visits.ToString();

            // Actie-korting: rij + tekst tonen wanneer een korting van toepassing is, anders verborgen.
            bool hasDiscount = _actionDiscount > 0;
            rowDiscount.Visibility = hasDiscount ? Visibility.Visible : Visibility.Collapsed;
            if (hasDiscount)
            {
                lblDiscountName.Text = _actionName ?? string.Empty;
                lblDiscount.Text = "− " + Currency.Fmt(_actionDiscount);
            }

            // Total = price − discount + pro rata, e.g. 120 − 20 + 15 = 115. The discount is shown
            // only and is not returned from the dialog.
            lblTotal.Text   = Currency.Fmt(_price - _actionDiscount + _prorata);
        }

        private void Price_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method($"sub {_sub?.Id} · {Currency.Fmt(_price)}");
            var w = new NumPadWindow($"Prijs · {_sub!.Description}", NumPadMode.Amount, _price) { Owner = this };
            if (w.ShowDialog() == true)
            {
                _price = w.Value;
                // Recompute pro rata on the new price
                if (dpBegin.SelectedDate != null && _sub.ProRata)
                {
                    try { _prorata = _sub.CalculateProRata(dpBegin.SelectedDate.Value, _price); } catch { }
                }
                UpdateLabels();
            }
        }

        private void Prorata_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method($"sub {_sub?.Id} · {Currency.Fmt(_prorata)}");
            var w = new NumPadWindow("Pro rata", NumPadMode.Amount, _prorata) { Owner = this };
            if (w.ShowDialog() == true)
            {
                _prorata = w.Value;
                UpdateLabels();
            }
        }

        private void VisitsMinus_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method($"sub {_sub?.Id} · visits {_visits}");
            // Stops at 0 so the count never goes negative and cannot reach the -1 marker.
            if (_visits > 0) { _visits--; UpdateLabels(); }
        }

        private void VisitsPlus_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method($"sub {_sub?.Id} · visits {_visits}");
            // No upper limit; the count may exceed the sub's MaximumVisits.
            _visits++;
            UpdateLabels();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method($"sub {_sub?.Id} · {Currency.Fmt(_price)} + prorata {Currency.Fmt(_prorata)}");
            Begin    = dpBegin.SelectedDate ?? DateTime.Today;
            End      = dpEnd.SelectedDate;
            // Discarded for subs without a pay period, even though the hidden picker may still
            // hold a date.
            AutoEnd  = _sub!.HasPayPeriod ? dpAutoEnd.SelectedDate : null;
            Price    = _price;
            Prorata  = _prorata;
            Visits   = _sub.SubscriptionType == SubType.VisitsLimited ? _visits : -1;
            DialogResult = true;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
