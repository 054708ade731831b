using System;
using System.Linq;

using static Drabezo.TorveNo.DataLayer.DLPos;

namespace TorveNo
{
    /// <summary>Een waardebon zoals hij in de lijst wordt getoond.</summary>
    public sealed class VoucherListItem : ObservableObject
    {
        private readonly Func<int, string> _article;
        private readonly DateTime _today;

        public VoucherListItem(STVOUCHERRow aRow, Func<int, string> aArticle, DateTime aToday)
        {
            Row = aRow;
            _article = aArticle;
            // The reference day is fixed here, so Status does not change at midnight until a new
            // item is created.
            _today = aToday;
        }

        public STVOUCHERRow Row
        {
            get;
        }

        /// <summary>Een gewiste of losgekoppelde rij kan niet meer gelezen
        /// worden.</summary>
        internal bool Live => Row.RowState != System.Data.DataRowState.Deleted && Row.RowState != System.Data.DataRowState.Detached;

        /// <summary>Het serienummer, of leeg als er geen is.</summary>
        public string Number => Live && !Row.Isvoucher_nbrNull() ? Row.voucher_nbr.ToString() : string.Empty;

        /// <summary>Het nummer opgedeeld in groepjes van vier, van links af
        /// geteld.</summary>
        public string NumberText => Group(Number);

        internal static string Group(string aNumber)
        {
            if (string.IsNullOrEmpty(aNumber))
            {
                // A dash is shown instead of an empty cell when there is no number.
                return "-";
            }
            System.Text.StringBuilder lResult = new System.Text.StringBuilder();
            for (int i = 0; i < aNumber.Length; i++)
            {
                // Groups are counted from the left, so a nine-digit number such as 123456789
                // becomes "1234 5678 9".
                if (i > 0 && i % 4 == 0)
                {
                    lResult.Append(' ');
                }
                lResult.Append(aNumber[i]);
            }
            return lResult.ToString();
        }

        /// <summary>Het artikel waarvoor deze waardebon geldt.</summary>
        public string ArticleText => Live && !Row.Isitem_idNull() ? _article(Row.item_id) : string.Empty;

        /// <summary>De geldigheidsperiode; een open begin of einde wordt
        /// weggelaten.</summary>
        public string ValidityText
        {
            get
            {
                if (!Live)
                {
                    return string.Empty;
                }
                DateTime? lFrom = !Row.IsNull("valid_from") ? (DateTime?) Row.valid_from : null;
                DateTime? lTo = !Row.IsNull("valid_to") ? (DateTime?) Row.valid_to : null;
                if (!lFrom.HasValue && !lTo.HasValue)
                {
                    return string.Empty;
                }
                if (!lFrom.HasValue)
                {
                    return "– " + lTo.Value.ToString("dd/MM/yyyy");
                }
                if (!lTo.HasValue)
                {
                    return lFrom.Value.ToString("dd/MM/yyyy") + " –";
                }
                // When both ends fall in the same year, the start shows only day and month; the
                // year is written once, at the end.
                return (lFrom.Value.Year == lTo.Value.Year ? lFrom.Value.ToString("dd/MM") : lFrom.Value.ToString("dd/MM/yyyy")) + " – " + lTo.Value.ToString("dd/MM/yyyy");
            }
        }

        /// <summary>Wanneer hij gebruikt is, of anders op welke dagen en hoe
        /// vaak hij gebruikt mag worden.</summary>
        public string UsageText
        {
            get
            {
                if (!Live)
                {
                    return string.Empty;
                }
                // A recorded use date takes the place of the day and usage text, even for
                // unlimited vouchers.
                if (!Row.Isused_onNull())
                {
                    return T.Or("lblUsedLower", "gebruikt") + " " + Row.used_on.ToString("dd/MM HH:mm");
                }
                bool lSingle = !Row.IsNull("single_use") && Row.single_use;
                return DaysText(Row) + " · " + (lSingle ? T.Or("lblSingleUseLower", "eenmalig") : T.Or("lblUnlimitedLower", "onbeperkt"));
            }
        }

        /// <summary>De korte dagnaam in de taal van de gebruiker.</summary>
        internal static string DayName(int aIndex)
        {
            // De cultuur begint bij zondag; index 0 is hier maandag.
            return (System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat.ShortestDayNames[(aIndex + 1) % 7] ?? string.Empty).ToLower();
        }

        /// <summary>De dagen waarop de bon geldt, met een korte vorm voor
        /// alle dagen, geen dagen, werkdagen en het weekend.</summary>
        internal static string DaysText(System.Data.DataRow aRow)
        {
            // Index 0 is Monday, following DayColumns. A null day column counts as not allowed.
            bool[] lOn = DayColumns.Select(c => !aRow.IsNull(c) && (bool) aRow[c]).ToArray();
            int lCount = lOn.Count(b => b);
            if (lCount == 7)
            {
                return T.Or("lblAllDaysLower", "alle dagen");
            }
            if (lCount == 0)
            {
                return T.Or("lblNoDaysLower", "geen dagen");
            }
            // The Monday–Friday short form applies only when exactly the five weekdays are set.
            // Monday to Friday plus Saturday (six days) falls through to the full list.
            if (lCount == 5 && lOn.Take(5).All(b => b))
            {
                return DayName(0) + "–" + DayName(4);
            }
            // The weekend short form needs exactly Saturday and Sunday and nothing else.
            if (lCount == 2 && lOn[5] && lOn[6])
            {
                return DayName(5) + "–" + DayName(6);
            }
            // Any other mix is listed day by day, for example Monday, Wednesday and Friday joined
            // by commas.
            return string.Join(", ", Enumerable.Range(0, 7).Where(i => lOn[i]).Select(DayName));
        }

        public VoucherStatus Status
        {
            get
            {
                if (!Live)
                {
                    // A deleted or detached row cannot be read, so it reports Valid rather than
                    // throwing on column access.
                    return VoucherStatus.Valid;
                }
                // Used is only reported for single-use vouchers; an unlimited voucher with a
                // used_on value keeps its date-based status.
                if (!Row.IsNull("single_use") && Row.single_use && !Row.Isused_onNull())
                {
                    return VoucherStatus.Used;
                }
                // Only the date part of valid_to is compared, so a voucher stays valid on its last
                // day when _today has no time part.
                if (!Row.IsNull("valid_to") && Row.valid_to.Date < _today)
                {
                    return VoucherStatus.Expired;
                }
                return VoucherStatus.Valid;
            }
        }

        public string StatusText => Status == VoucherStatus.Used
            ? T.Or("lblUsed", "Gebruikt")
            : Status == VoucherStatus.Expired
                ? T.Or("lblExpiredCoupon", "Verlopen")
                : T.Or("lblValid", "Geldig");

        /// <summary>De weekdagkolommen in volgorde, beginnend bij maandag.</summary>
        internal static readonly string[] DayColumns = { "monday", "tuesday", "wednesday", "thursday", "friday", "saturday", "sunday" };

        /// <summary>Meldt dat alle getoonde waarden opnieuw gelezen moeten
        /// worden.</summary>
        public void Refresh()
        {
            // These names must match the properties exactly. Status is listed as well because
            // StatusText is derived from it.
            foreach (string lName in new[] { nameof(Number), nameof(NumberText), nameof(ArticleText), nameof(ValidityText), nameof(UsageText), nameof(Status), nameof(StatusText) })
            {
                OnPropertyChanged(lName);
            }
        }
    }
}
