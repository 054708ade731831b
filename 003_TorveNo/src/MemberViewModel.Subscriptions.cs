/*
 * Keeps the subscription tab's editable fields and recomputes the values derived from them: end
 * date, period text, pro rata amount, action discount, total, paid amount and remainder. Each
 * public setter stores its value through Set and, only when _subSync is false, passes a follow-up
 * handler to SubRun. Handlers such as PriceChanged, PaidChanged and PayTypeChanged write back
 * through the same setters and mostly end in Recalc, which keeps paid plus remainder equal to
 * price + options + pro rata − discount. SubTypeChosen is the entry point after a subscription is
 * picked: it sets the begin date first, because the end date, pro rata and actions are all
 * computed from _subBegin.
 */
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace TorveNo
{
    public partial class MemberViewModel
    {
        // In dit deel worden de velden uit het 'Subscriptions'-tabblad van het VM bijgehouden, samen met
        // een paar afgeleide waarden: de einddatum (uit abonnement + startdatum berekend), de ProRata
        // en de korting van de actie.

        public bool SubHasEnd
        {
            get { return _subHasEnd; }
            set
            {
                // SubPeriodText reads _subHasEnd, so it is notified here. Switching the end date
                // on or off then fills in an end date or forces prepaid through EndCheckChanged.
                if (Set(ref _subHasEnd, value, "SubHasEnd"))
                {
                    OnPropertyChanged("SubPeriodText");
                    if (!_subSync) SubRun(EndCheckChanged);
                }
            }
        }

        public DateTime? SubEnd
        {
            get { return _subEnd; }
            set
            {
                // Clearing the end date to null stores it but triggers no EndChanged; only a real
                // date clamps against the begin date and recomputes pro rata and discount.
                if (Set(ref _subEnd, value, "SubEnd") && !_subSync && value.HasValue) SubRun(EndChanged);
            }
        }

        // 0 = vooruitbetaald, 1 = op afrekening
        public int SubPayTypeIndex
        {
            get { return _subPeriodic ? 1 : 0; }
            set
            {
                // Any index other than 1 counts as prepaid, so a value of 5 behaves like 0.
                bool lPeriodic = value == 1;
                if (_subPeriodic == lPeriodic) return;
                _subPeriodic = lPeriodic;
                OnPropertyChanged("SubPayTypeIndex");
                // ShowAutoEnd mirrors _subPeriodic and must be re-notified whenever the pay type
                // flips.
                OnPropertyChanged("ShowAutoEnd");
                if (!_subSync) SubRun(PayTypeChanged);
            }
        }

        public bool ShowAutoEnd { get { return _subPeriodic; } }

        public bool SubHasAutoEnd
        {
            get { return _subHasAutoEnd; }
            set { if (Set(ref _subHasAutoEnd, value, "SubHasAutoEnd")) SubDirty(); }
        }

        public DateTime? SubAutoEnd
        {
            get { return _subAutoEnd; }
            set { if (Set(ref _subAutoEnd, value, "SubAutoEnd")) SubDirty(); }
        }

        public string SubPrice
        {
            get { return _subPrice; }
            set
            {
                // A null price is stored as an empty string, which Dec reads as 0 in every sum.
                if (Set(ref _subPrice, value ?? "", "SubPrice") && !_subSync) SubRun(PriceChanged);
            }
        }

        public string SubOptions
        {
            get { return _subOptions; }
            set
            {
                if (Set(ref _subOptions, value ?? "", "SubOptions") && !_subSync) SubRun(() => Recalc(false));
            }
        }

        public string SubProRata
        {
            get { return _subProRata; }
            set
            {
                if (Set(ref _subProRata, value ?? "", "SubProRata") && !_subSync) SubRun(() => Recalc(false));
            }
        }

        public string SubDiscount
        {
            get { return _subDiscount; }
            // Only set internally by the action logic. A null becomes "0", not "", so the discount
            // always parses as a number.
            private set { Set(ref _subDiscount, value ?? "0", "SubDiscount"); }
        }

        public string SubPaid
        {
            get { return _subPaid; }
            set
            {
                if (Set(ref _subPaid, value ?? "", "SubPaid") && !_subSync) SubRun(PaidChanged);
            }
        }

        public string SubRemainder
        {
            get { return _subRemainder; }
            set
            {
                // The three flags below are derived from _subRemainder and are re-notified on
                // every change. Recalc(true) keeps the typed remainder and recomputes paid from
                // it.
                if (Set(ref _subRemainder, value ?? "", "SubRemainder"))
                {
                    OnPropertyChanged("SubRemainderRed");
                    OnPropertyChanged("SubFullyPaid");
                    OnPropertyChanged("SubHasOpen");
                    if (!_subSync) SubRun(() => Recalc(true));
                }
            }
        }

        public bool SubFullyPaid
        {
            // Paid counts only on an existing subscription, not while adding one, and only if the
            // paid amount is non-zero and the remainder is not flagged.
            get { return SubEditorOn && !_subAdd && !SubRemainderRed && Dec(_subPaid) != 0; }
        }

        public bool SubHasOpen
        {
            // Example: a remainder of "12,50" or "12.50" (whatever DecimalInput accepts) gives
            // true when editing an existing subscription; "0", a negative amount or unparseable
            // text gives false.
            get { return SubEditorOn && !_subAdd && Dec(_subRemainder) > 0; }
        }

        public SearchChoice SubPayMethod
        {
            get { return _subPay; }
            set
            {
                if (Set(ref _subPay, value, "SubPayMethod"))
                {
                    // Picking any pay method clears the missing-method flag that SetSubPaid may
                    // have raised.
                    PayMethodRed = false;
                    if (!_subSync) SubRun(PayMethodChanged);
                }
            }
        }

        public string SubRef
        {
            get { return _subRef; }
            set { if (Set(ref _subRef, value ?? "", "SubRef")) SubDirty(); }
        }

        public string SubNote
        {
            get { return _subNote; }
            set { if (Set(ref _subNote, value ?? "", "SubNote")) SubDirty(); }
        }

        // datum en initialen van de medewerker achteraan de notitie toevoegen
        public void AppendSubNote()
        {
            // The stamp is today's short date followed by the employee initials between dashes,
            // for example a date then " -AB- ". Without an employee the dashes stay with nothing
            // between them.
            string lStamp = DateTime.Today.ToShortDateString() + " -" + (Emp?.Initials ?? string.Empty) + "- ";
            // An empty note becomes just the stamp; otherwise the stamp goes on a new line after
            // the existing text.
            SubNote = _subNote.Length == 0 ? lStamp : _subNote + Environment.NewLine + lStamp;
        }

        public string SubVisits
        {
            get { return _subVisits; }
            set { if (Set(ref _subVisits, value ?? "", "SubVisits")) SubDirty(); }
        }

        public SearchChoice SubActionChoice
        {
            get { return _subActionChoice; }
            set
            {
                if (Set(ref _subActionChoice, value, "SubActionChoice") && !_subSync) SubRun(ActionPicked);
            }
        }

        public string SubTotal
        {
            get
            {
                // Same formula as Recalc. The total is recomputed from the text fields on every
                // read rather than stored.
                decimal lTotal = Dec(_subPrice) + Dec(_subOptions) + Dec(_subProRata) - Dec(_subDiscount);
                try
                {
                    // Rounding through the user and prefixing the currency may throw. The fallback
                    // shows Money's fixed two-decimal format without a prefix.
                    string lPrefix = CurrencyPrefix();
                    decimal lRounded = _user.RoundMoney(lTotal);
                    return lPrefix + lRounded.ToString();
                }
                catch
                {
                    return Money(lTotal);
                }
            }
        }

        // afronding via de gebruiker, anders op 2 decimalen
        private decimal Round(decimal d) { try { return _user.RoundMoney(d); } catch { return Math.Round(d, 2); } }
        /// <summary>
        /// Format "0.00" always gives two decimals, so 7 becomes "7.00" with the decimal separator
        /// of Cul.
        /// </summary>
        private string Money(decimal d) { return Round(d).ToString("0.00", Cul); }

        private static decimal Dec(string aText)
        {
            decimal d;
            // Empty, null or unparseable text counts as 0, so a half-typed amount never breaks a
            // sum.
            return TryDec(aText, out d) ? d : 0;
        }
        private static bool IsNum(string aText)
        {
            decimal d; return TryDec(aText, out d);
        }
        private static bool TryDec(string aText, out decimal aValue)
        {
            return DecimalInput.TryParse(aText, out aValue);
        }

        // de gekozen betaalwijze (0 = geen)
        private int PayId { get { return _subPay?.Id as int? ?? 0; } }
        /// <summary>
        /// Non-numeric visit text counts as 0.
        /// </summary>
        private int SubVisitsValue { get { int i; return int.TryParse(_subVisits, out i) ? i : 0; } }

        // de periode van het gekozen abonnement als tekst
        public string SubPeriodText
        {
            get
            {
                // Empty while the editor is off or no begin date is known.
                if (!SubEditorOn || !_subBegin.HasValue) return string.Empty;
                if (!_subHasEnd || !_subEnd.HasValue) return T.Get("msgSubNoEndDate");
                // The end date is inclusive, so one day is added. For example, 1 Jan to 14 Jan
                // becomes 1 Jan to 15 Jan, which is 14 days.
                DateTime lBegin = _subBegin.Value.Date, lEnd = _subEnd.Value.Date.AddDays(1);
                // minder dan een volledige maand: in weken of dagen tonen
                int lMonths = ClubUtilities.CompleteMonthsBetween(lBegin, lEnd);
                // Rounding the total days absorbs fractional days, such as a daylight-saving hour.
                int lDays = (int)Math.Round(lEnd.Subtract(lBegin).TotalDays);
                // Under one complete month, exact multiples of 7 up to 28 are shown as weeks.
                // Example: 14 days gives "2" plus the plural weeks label; 10 days stays "10" plus
                // the days label, and exactly 1 day uses the singular label.
                if (lMonths == 0)
                {
                    if (lDays == 7) return "1 " + T.Get("lblWeek");
                    if (lDays == 14 || lDays == 21 || lDays == 28)
                        return (lDays / 7) + " " + ClubUtilities.ResolvePlural(T.Get("lblWeeks"), lDays / 7);
                    return lDays != 1
                        ? lDays + " " + ClubUtilities.ResolvePlural(T.Get("lblDays"), lDays)
                        : "1 " + T.Get("lblDay");
                }
                // From one month upward, years, months and days are listed separately and joined
                // with commas. Zero parts are left out, so 1 year and 3 days gives two parts.
                ClubUtilities.DateTimeSpan lS = ClubUtilities.DateTimeSpan.CompareDates(lBegin, lEnd);
                List<string> lParts = new List<string>();
                if (lS.Years > 0) lParts.Add(lS.Years + " " + ClubUtilities.ResolvePlural(T.Get(lS.Years == 1 ? "lblyear" : "lblyears"), lS.Years));
                if (lS.Months > 0) lParts.Add(lS.Months + " " + ClubUtilities.ResolvePlural(T.Get(lS.Months == 1 ? "lblmonth" : "lblmonths"), lS.Months));
                if (lS.Days > 0) lParts.Add(lS.Days + " " + ClubUtilities.ResolvePlural(T.Get(lS.Days == 1 ? "lblDay" : "lblDays"), lS.Days));
                return string.Join(", ", lParts);
            }
        }

        // totaal herberekenen: prijs + opties + ProRata − korting; daarna betaald of openstaand bijwerken
        private void Recalc(bool aRemainderAdjusted)
        {
            decimal lTotal = Dec(_subPrice) + Dec(_subOptions) + Dec(_subProRata) - Dec(_subDiscount);
            // Once something is paid, or the remainder was edited directly, the remainder is kept
            // and paid absorbs the difference. Example: total 100 and remainder 30 give paid
            // "70.00".
            if (Dec(_subPaid) != 0 || aRemainderAdjusted)
                SubPaid = Money(lTotal - Dec(_subRemainder));
            else
            {
                // Nothing paid yet, so the whole total is left open. Example: total 100 gives paid
                // "0" and remainder "100.00".
                SubPaid = "0";
                SubRemainder = Money(lTotal);
            }
            OnPropertyChanged("SubTotal");
            OnPropertyChanged("SubThePayCaption");
            OnPropertyChanged("SubMonthExVatText");
        }

        private void PriceChanged()
        {
            // Actions can depend on the subscription and price, so they are reloaded first, which
            // resets the discount before the totals are computed.
            LoadActions();
            Decimal total = Dec(_subPrice) + Dec(_subOptions) + Dec(_subProRata) - Dec(_subDiscount);
            // Only while nothing is paid does the remainder follow the new total; otherwise Recalc
            // keeps the remainder and adjusts paid.
            if (Dec(_subPaid) == 0)
                SubRemainder = Money(total);
            Recalc(false);
        }

        private void SetPrice(decimal aPrice)
        {
            SubPrice = Money(aPrice);
            PriceChanged();
        }

        private void PaidChanged()
        {
            decimal lPrice = Dec(_subPrice);
            decimal lTotal = lPrice + Dec(_subOptions) + Dec(_subProRata) - Dec(_subDiscount);
            decimal lPaid = Dec(_subPaid);
            // Example: total 50 and 60 typed as paid give paid "50.00" and remainder "0.00". With
            // a price of 0 or less there is no cap, and the remainder can become negative.
            if (lPrice > 0 && lPaid > lTotal)                    // niet meer betalen dan het totaal
            {
                SubPaid = Money(lTotal);
                lPaid = lTotal;
            }
            SubRemainder = Money(lTotal - lPaid);
            OnPropertyChanged("SubTotal");
        }

        // bij een betaalwijze met onmiddellijke betaling wordt het openstaande saldo op 0 gezet
        private void PayMethodChanged()
        {
            // Without a chosen pay method (Id 0 or not an int) nothing changes. A lookup error is
            // treated as no method found.
            if (PayId <= 0) return;
            PayMethod lPay = null;
            try { lPay = _user.PayMethods.FindById(PayId); } catch { }
            if (lPay != null && lPay.Immediate)
            {
                SubRemainder = "0";
                Recalc(true);
            }
        }

        public void SetSubPaid()    // het volledige bedrag als betaald invullen
        {
            // Runs through SubRun so the remainder setter and Recalc(true) make paid equal the
            // whole total.
            SubRun(delegate { SubRemainder = "0"; Recalc(true); });
            // When a pay method is required by the club parameter and none is chosen, the pay
            // method field is flagged.
            if (PayId == 0 && Param("member_mandatory_pay_type") == "1") PayMethodRed = true;
        }

        // de begindatum van een nieuw abonnement: aansluitend op een lopend contract van hetzelfde
        // abonnement, anders vandaag; een lopend contract van een ander abonnement geeft de
        // datum 'na het huidige'
        private void SetBeginDateCurrentPayment()
        {
            Subscription lSub = CurrentSub;
            // _costBeginNext is consumed on every call, so a suggested begin for cost entries
            // applies at most once.
            _chainAfter = null;
            DateTime? lNextBegin = _costBeginNext;
            _costBeginNext = null;
            if (lSub == null || _member == null) return;
            DateTime lToday = DateTime.Today;
            DateTime? lCurFromDate = null, lOtherMaxEnd = null;
            if (lSub.SubscriptionType == SubType.Subscription)
            {
            // Only subscription-type rows that are not deleted and have not ended before today are
            // considered. A missing end counts as DateTime.MaxValue, meaning open-ended. For the
            // same subscription the latest end is kept; for any other subscription its own latest
            // end is kept.
            foreach (DLMember.STMEMBERPAYRow r in _member.Subscriptions.GetData)
            {
                if (r.RowState == DataRowState.Deleted || r.sub_type != (int)SubType.Subscription) continue;
                DateTime lEnd = r.Issub_endNull() ? DateTime.MaxValue.Date : r.sub_end.Date;
                if (lEnd < lToday) continue;
                if (r.sub_id == lSub.Id)
                {
                    if (!lCurFromDate.HasValue || lEnd > lCurFromDate.Value) lCurFromDate = lEnd;
                }
                else if (!lOtherMaxEnd.HasValue || lEnd > lOtherMaxEnd.Value) lOtherMaxEnd = lEnd;
            }
            }
            // Example: the same subscription running until 31 Mar gives a begin of 1 Apr. An
            // open-ended one (end is MaxValue) starts today without an end date instead.
            if (lCurFromDate.HasValue && lCurFromDate.Value != DateTime.MaxValue.Date)    // directe overgang
                SubBegin = lCurFromDate.Value.AddDays(1);
            else if (lCurFromDate.HasValue)                                 // open-einde-contract
            {
                SubBegin = lToday;
                SubHasEnd = false;
            }
            else if (lSub.SubscriptionType == SubType.Cost && lNextBegin.HasValue)
                SubBegin = lNextBegin.Value.Date;
            else SubBegin = lToday;
            // ketening achter een ander abonnement: daarna begint het nieuwe
            if (!lCurFromDate.HasValue && lOtherMaxEnd.HasValue && lOtherMaxEnd.Value != DateTime.MaxValue.Date)
                _chainAfter = lOtherMaxEnd.Value.AddDays(1);
        }
        /// <summary>
        /// These notices are shown only while a new subscription is being added.
        /// </summary>
        public string SubBeginNotice { get { return _subAdd ? _beginNotice : null; } }
        public string SubParallelInfo { get { return _subAdd ? _parallelInfo : null; } }
        public string SubChainAfterText { get { return _subAdd ? _chainAfterText : null; } }

        public void StartAfterCurrent() { if (_chainAfter.HasValue) SubBegin = _chainAfter.Value; }

        private void UpdateBeginNotices()
        {
            string lNotice = null, lParallel = null, lChainNote = null;
            Subscription lSub = CurrentSub;
            // All three notices are cleared unless a new subscription with a begin date is being
            // added.
            if (_subAdd && lSub != null && _subBegin.HasValue)
            {
                DateTime lBeginDate = _subBegin.Value.Date;
                if (lBeginDate < DateTime.Today)
                {
                    // The fixed-start message is used only when the fixed start date includes a
                    // year and equals the chosen begin date; any other past begin date gets the
                    // general message.
                    lNotice = lSub.FixedStartDateHasYear && lSub.FixedStartDate.HasValue && lSub.FixedStartDate.Value.Date == lBeginDate
                        ? T.Or("msgMpFixedStartPast", "De vaste startdatum van {0} ({1}) ligt in het verleden.")
                              .Replace("{0}", lSub.Description).Replace("{1}", lBeginDate.ToString("dd/MM/yyyy"))
                        : T.Or("msgMpBeginInPast", "De startdatum ligt in het verleden.");
                }
                // een ander contract dat in dezelfde periode loopt
                if (lSub.SubscriptionType == SubType.Subscription && _member != null)
                {
                    // Without an end date the new contract counts as running forever.
                    DateTime lEnd = (_subHasEnd && _subEnd.HasValue) ? _subEnd.Value.Date : DateTime.MaxValue.Date;
                    DLMember.STMEMBERPAYRow lOther = null;
                    DateTime lOtherEnd = DateTime.MinValue;
                    foreach (DLMember.STMEMBERPAYRow r in _member.Subscriptions.GetData)
                    {
                        if (r.RowState == DataRowState.Deleted || r.sub_type != (int)SubType.Subscription || r.sub_id == lSub.Id) continue;
                        DateTime lOEnd = r.Issub_endNull() ? DateTime.MaxValue.Date : r.sub_end.Date;
                        // A row overlaps unless it ends before the new begin date or starts after
                        // the new end. Among overlapping rows, the one with the latest end wins,
                        // and on equal ends the first one found is kept.
                        if (lBeginDate > lOEnd || lEnd < r.sub_begin.Date || lOEnd <= lOtherEnd) continue;
                        lOther = r; lOtherEnd = lOEnd;
                    }
                    if (lOther != null)
                        lParallel = lOtherEnd == DateTime.MaxValue.Date
                            ? T.Or("msgMpRunsNextToOpen", "Loopt naast {0}, zonder einddatum").Replace("{0}", SubName(lOther.sub_id))
                            : T.Or("msgMpRunsNextTo", "Loopt naast {0} tot {1}").Replace("{0}", SubName(lOther.sub_id)).Replace("{1}", lOtherEnd.ToString("dd/MM/yyyy"));
                }
                // de begindatumkeuze ('na het huidige'): alleen tonen als het ander is dan de gesuggereerde datum
                if (_chainAfter.HasValue && !lSub.FixedStartDate.HasValue && lBeginDate != _chainAfter.Value.Date)
                    lChainNote = T.Or("lblMpStartAfterCurrent", "Na het huidige abonnement: vanaf {0}").Replace("{0}", _chainAfter.Value.ToString("dd/MM/yyyy"));
            }
            // The fields are stored first and then notified, because the public getters read them.
            _beginNotice = lNotice; _parallelInfo = lParallel; _chainAfterText = lChainNote;
            OnPropertyChanged("SubBeginNotice"); OnPropertyChanged("SubParallelInfo"); OnPropertyChanged("SubChainAfterText");
        }

        private void SetEndDate()
        {
            Subscription lSub = CurrentSub;
            // Without a subscription, the end date simply equals the begin date.
            if (lSub == null) { SubEnd = _subBegin; return; }
            // Periodic and prepaid use different end-date calculations on the subscription. No
            // result means there is no end, which also forces prepaid.
            DateTime? lEnd = _subPeriodic
                ? lSub.CalculateEndDate(_subBegin ?? DateTime.Today, ClubId)
                : lSub.CalculatePrepaidEndDate(_subBegin ?? DateTime.Today, ClubId);
            if (lEnd.HasValue) { SubHasEnd = true; SubEnd = lEnd.Value; }
            else                NoEndDate();
        }

        // zonder einddatum vervalt de afrekening: het abonnement wordt vooruitbetaald
        private void NoEndDate()
        {
            SubHasEnd = false;
            // Only a periodic subscription needs switching, because billing on account requires an
            // end date.
            if (_subPeriodic)
            {
                SubPayTypeIndex = 0;
                PayTypeChanged();
            }
        }

        private void SetAutoEnd()
        {
            Subscription lSub = CurrentSub;
            if (lSub == null) return;
            DateTime? lAuto = lSub.CalculateAutoEndDate(_subBegin ?? DateTime.Today);
            // The auto end flag follows whether a date was computed; an earlier date is kept when
            // none was computed.
            SubHasAutoEnd = lAuto.HasValue;
            if (lAuto.HasValue) SubAutoEnd = lAuto.Value;
        }

        // na het kiezen van een nieuw abonnement
        private void SubTypeChosen()
        {
            // Must run first: the begin date it sets feeds every end-date, pro rata and action
            // step below.
            SetBeginDateCurrentPayment();
            Subscription lSub = CurrentSub;
            if (lSub == null) return;
            _subShowVisits = lSub.SubscriptionType == SubType.VisitsLimited;
            // This flag is stored, and any unit other than months, years or Always also switches
            // to prepaid at once.
            _payTypeAllowed = lSub.DurationUnit == TimeTypes.Type.Months
                           || lSub.DurationUnit == TimeTypes.Type.Years
                           || lSub.DurationUnit == TimeTypes.Type.Always;
            // Periodic billing is only allowed for durations in months, years or Always. Any other
            // unit is forced to prepaid.
            if (!_payTypeAllowed) SubPayTypeIndex = 0;

            // The price is taken for the member's status and for whether the subscription bills
            // per pay period.
            decimal lPrice = lSub.GetAmountByStatus(_member.StatusId, lSub.HasPayPeriod);
            SubPrice      = Money(lPrice);
            SubPayMethod  = PayChoice(lSub.PayMethodId.GetValueOrDefault());
            // A missing or negative maximum gives "0" visits.
            SubVisits     = lSub.MaximumVisits.HasValue && lSub.MaximumVisits >= 0 ? lSub.MaximumVisits.Value.ToString() : "0";

            if (lSub.DurationUnit == TimeTypes.Type.Always)
            {
                SubPaid = "0";
                // For Always subscriptions, an immediate pay method sets the remainder to 0 right
                // away.
                if (IsImmediate()) SubRemainder = "0";
                if (lSub.HasPayPeriod) SubHasEnd = true;
                else { NoEndDate(); PriceChanged(); UpdateBeginNotices(); return; }
            }
            else SubHasEnd = true;

            if (lSub.HasPayPeriod)                                      // op afrekening
            {
                SubHasEnd = true;
                // If no end date can be computed, the begin date is used as the end.
                SubEnd = lSub.CalculateEndDate(_subBegin ?? DateTime.Today, ClubId) ?? _subBegin;
                SubPayTypeIndex = 1;
                if (lSub.DurationUnit == TimeTypes.Type.Always) SubHasAutoEnd = false;
                else                                            SetAutoEnd();
            }
            else                                                        // vooruitbetaald
            {
                SubPayTypeIndex = 0;
                SetEndDate();
            }

            if (lSub.ProRata)
            {
                // A begin on the first of the month resets the full price, except for weekly
                // billing (PayPeriodMonths −4), before the pro rata is computed from lPrice.
                if (!(lSub.HasPayPeriod && lSub.PayPeriodMonths == -4) && (_subBegin ?? DateTime.Today).Day == 1)
                    SubPrice = Money(lPrice);
                CalculateProRata(lPrice);
            }
            else SubProRata = string.Empty;

            if (lSub.FixedStartDate.HasValue)
            {
                // A fixed start overrides the begin date computed above. BeginChanged then
                // recomputes end, pro rata, actions and notices from it.
                SubBegin = lSub.FixedStartDate.Value;
                BeginChanged();
                if (lSub.HasPayPeriod && _subPeriodic && lSub.DurationUnit != TimeTypes.Type.Always) SetAutoEnd();
            }
            if (lSub.FixedEndDate.HasValue)
            {
                // The fixed end's month and day are placed in the current year, with the day
                // clamped to the month. Example: 29 Feb in a non-leap year becomes 28 Feb.
                DateTime lEnd = new DateTime(DateTime.Today.Year, lSub.FixedEndDate.Value.Month, Math.Min(lSub.FixedEndDate.Value.Day, DateTime.DaysInMonth(DateTime.Today.Year, lSub.FixedEndDate.Value.Month)));
                // If that date falls before the begin date, the end moves to the same date next
                // year.
                if (lEnd < (_subBegin ?? DateTime.Today)) lEnd = lEnd.AddYears(1);
                SubEnd = lEnd;
                EndChanged();
            }
            SubPaid = "0";                          // een nieuw abonnement is altijd nog niet betaald
            PaidChanged();
            // With an immediate pay method, the whole total counts as paid right away.
            if (IsImmediate()) { SubRemainder = "0"; Recalc(true); }
            LoadActions();
            UpdateBeginNotices();
        }

        private bool IsImmediate()
        {
            if (PayId <= 0) return false;
            // A lookup error, or a method that cannot be found, counts as not immediate.
            try { return _user.PayMethods.FindById(PayId)?.Immediate ?? false; } catch { return false; }
        }

        private void BeginChanged()
        {
            // einde vóór de begindatum: einde wordt de begindatum
            if (_subEnd.HasValue && _subBegin.HasValue && _subEnd.Value.Date < _subBegin.Value.Date) SubEnd = _subBegin.Value.Date;
            Subscription lSub = CurrentSub;
            if (lSub != null)
            {
                DateTime lBegin = _subBegin ?? DateTime.Today;
                // Without pro rata, the end is recomputed only when the current end lies after
                // today. An end that has already passed, or no end at all, is left as it is.
                if (!lSub.ProRata)
                {
                    if ((_subEnd ?? DateTime.MinValue).Date > DateTime.Today) SetEndDate();
                }
                else if (lBegin.Month != DateTime.Today.Month
                    || (lSub.HasPayPeriod && lSub.PayPeriodMonths == -4))
                    SetEndDate();
                if (lSub.DurationUnit != TimeTypes.Type.Always && lSub.HasPayPeriod) SetAutoEnd();
            }
            // Passing 0 makes CalculateProRata take the status price as the cost.
            CalculateProRata(0);
            LoadActions();
            UpdateBeginNotices();
        }

        private void EndChanged()
        {
            // einde vóór de begindatum: einde wordt de begindatum
            if (_subEnd.HasValue && _subBegin.HasValue && _subEnd.Value.Date < _subBegin.Value.Date) SubEnd = _subBegin.Value.Date;
            CalculateProRata(0);
            // A new end date can change which discount applies, so the discount is recalculated
            // after the pro rata.
            RecalculateDiscount();
            UpdateBeginNotices();
        }

        // Enddatum-toggle
        private void EndCheckChanged()
        {
            if (_subHasEnd)
            {
                Subscription lSub = CurrentSub;
                // Switching the end date on fills in the computed end, or the begin date when none
                // can be computed.
                if (lSub != null) SubEnd = lSub.CalculateEndDate(_subBegin ?? DateTime.Today, ClubId) ?? _subBegin;
            }
            else if (_subPeriodic)
            {
                SubPayTypeIndex = 0;    // zonder einddatum geen afrekening → vooruit-betaald
                PayTypeChanged();
            }
            UpdateBeginNotices();
        }

        private void PayTypeChanged()
        {
            Subscription lSub = CurrentSub;
            if (lSub == null || _member == null) return;
            // The price depends on the pay type, so it is reloaded for the member's status. Paid
            // is then reset so the remainder equals the new total.
            SetPrice(lSub.GetAmountByStatus(_member.StatusId, _subPeriodic));
            SubPaid = "0";
            PaidChanged();
            if (_subPeriodic)
            {
                if (lSub.DurationUnit == TimeTypes.Type.Always) SubHasAutoEnd = false;
                else if (lSub.HasPayPeriod)                     SetAutoEnd();
                // Periodic billing needs an end date, so one is switched on and filled in.
                if (!_subHasEnd) { SubHasEnd = true; EndCheckChanged(); }
            }
            else
            {
                SubHasAutoEnd = false;
                SetEndDate();
            }
            if (lSub.ProRata)
            {
                // The end date is recomputed before the pro rata, because CalculateProRata
                // compares the end date with the partial period.
                SetEndDate();       // de ProRata is afhankelijk van de einddatum
                CalculateProRata(0);
            }
            else SubProRata = string.Empty;
            Recalc(false);
        }

        private void CalculateProRata(decimal aAmount)
        {
            Subscription lSub = CurrentSub;
            if (lSub == null || _member == null) return;
            if (!lSub.ProRata) { SubProRata = string.Empty; return; }
            // An action with a fixed pro rata amount replaces the calculation entirely.
            if (_action != null && _action.ProRataAmount.HasValue)      // de vaste ProRata van de actie
            {
                SubProRata = _action.ProRataAmount.Value.ToString(Cul);
                Recalc(false);
                return;
            }
            DateTime lBegin = _subBegin ?? DateTime.Today;
            decimal lCost = 0;
            if (lSub.HasDefaultCost)
                lCost = aAmount != 0 ? aAmount : lSub.GetAmountByStatus(_member.StatusId, _subPeriodic);
            int lMonthDays = DateTime.DaysInMonth(lBegin.Year, lBegin.Month);
            int lDays;
            // lDays is the length of the partial first period. Weekly example: a Wednesday (3)
            // gives 7 − 3 + 1 = 5 days, a Sunday gives 1 and a Monday gives 0. Monthly example:
            // the 10th of a 30-day month gives 30 − 10 + 1 = 21 days.
            if (lSub.HasPayPeriod && lSub.PayPeriodMonths == -4)
                lDays = lBegin.DayOfWeek == DayOfWeek.Monday ? 0 : lBegin.DayOfWeek == DayOfWeek.Sunday ? 1 : 7 - (int)lBegin.DayOfWeek + 1;
            else
                lDays = lMonthDays - lBegin.Day + 1;
            // Options are added to the pro rata cost unless the club disables this. With
            // pro_rata_type "2", they are then cleared from the options field.
            if (Param("disable_prorata_options") != "1" && IsNum(_subOptions))
            {
                lCost += Dec(_subOptions);
                if (Param("pro_rata_type") == "2") SubOptions = "0";
            }
            SubProRata = Money(lSub.CalculateProRata(lBegin, lCost));

            decimal lPrice = Dec(_subPrice);
            // If the end date falls exactly on the last day of that partial period, the pro rata
            // covers everything and the price drops to 0. Example: a begin on 10 Jun with an end
            // on 30 Jun. A begin on the 1st with no price restores the status price.
            if (lBegin.Day > 1 && (_subEnd ?? DateTime.MinValue).Date == lBegin.Date.AddDays(lDays - 1))
                SetPrice(0);
            else if (lBegin.Day == 1 && lPrice == 0)
                SetPrice(lSub.GetAmountByStatus(_member.StatusId, _subPeriodic));
            Recalc(false);
        }

        // de acties bij het abonnement laden: bij een nieuw abonnement de eerste die automatisch
        // geldt, anders de actie die al op het abonnement staat
        private void LoadActions()
        {
            // The reset below is skipped as well, so the discount stays as it was.
            if (_actionRemoved) return;    // de gebruiker heeft de actie verwijderd: niets bijvullen
            Subscription lSub = CurrentSub;
            if (lSub == null) return;
            SubDiscount = "0"; _action = null;
            List<ClubAction> lActions = new List<ClubAction>();

            DateTime lBegin = _subBegin ?? DateTime.Today;
            // A birth date with a year of 1900 or earlier is treated as unknown.
            DateTime? lBirth = (_member != null && _member.BirthDate.Year > 1900) ? (DateTime?)_member.BirthDate : null;

            try
            {
                if (_subAdd)
                {
                    lActions = _user.Actions.GetActions(lSub.Id, lBegin, ClubId, false, lBirth);
                    // A new subscription gets the first action that applies automatically for this
                    // birth date and begin date, or none.
                    _action = lActions.FirstOrDefault(a => a.CanApplyAutomatically(lBirth, lBegin));
                }
                else if (_subRow != null && _subRow.ActionId > 0)
                {
                    _action = _user.Actions.FindById(_subRow.ActionId);
                    lActions = _user.Actions.GetActions(lSub.Id, lBegin, ClubId, false, lBirth);
                    // The action already on the row is put first in the list when it is no longer
                    // offered, so it can still be shown.
                    if (_action != null && !lActions.Any(a => a.Id == _action.Id))
                        lActions.Insert(0, _action);
                }
            }
            catch { }
            FillActionChoices(lActions);
            RecalculateDiscount();
        }
    }
}
