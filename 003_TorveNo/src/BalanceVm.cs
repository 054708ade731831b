/*
 * Exposes one shift balance DataRow as a bindable view-model. Getters read the typed columns and
 * turn DBNull into DateTime.MinValue, null or an empty string, and setters write back into the
 * same row. Every write that actually alters the row calls the callback given to the constructor.
 * PropertyChanged is raised for the edited property and also for the derived ones, such as
 * TimeText, DifferenceText, HasDifference and ShowOpenChip. Amount text is parsed in the current
 * culture, rounded to two decimals and shown again in N2 format.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;

namespace TorveNo
{
    /// <summary>Eén shift (balance) als view-model — synchroniseert met de DataRow.</summary>
    internal sealed class BalanceVm : INotifyPropertyChanged
    {
        /// <summary>
        /// The row is the only store for column-backed values and nothing is cached, so each getter
        /// reflects the row as it stands at that moment.
        /// </summary>
        private readonly DataRow _row;
        /// <summary>
        /// Set only by EditEnd and never cleared in this class; while it is true, the Open chip
        /// stays hidden even for a shift with no end time or end amount.
        /// </summary>
        private bool _editEnd;

        public BalanceVm(DataRow aRow, int aNumber, string aCurrency, Action aChanged)
        {
            _row = aRow;
            Number = aNumber;
            Currency = aCurrency;
            _changed = aChanged;
        }
        /// <summary>
        /// Called after each real write to the row by SetTimes, SetAmount or SetText, never when
        /// the value is unchanged; it may be null.
        /// </summary>
        private readonly Action _changed;

        public event PropertyChangedEventHandler PropertyChanged;

        public int Id
        {
            get { return Convert.ToInt32(_row["balance_id"], CultureInfo.InvariantCulture); }
        }

        /// <summary>Volgnummer van de shift op deze dag (1, 2, …).</summary>
        public int Number { get; private set; }

        /// <summary>Valuta die bij de bedragen getoond wordt.</summary>
        public string Currency { get; private set; }

        public string Title
        {
            get { return T.Or("lblShift", "Shift") + " " + Number.ToString(CultureInfo.CurrentCulture); }
        }

        /// <summary>Begintijd.</summary>
        public DateTime Start
        {
            // A missing start date reads as DateTime.MinValue, and SetTimes compares the new start
            // against that value.
            get { return _row["start_date"] is DateTime value ? value : DateTime.MinValue; }
        }

        /// <summary><c>null</c> = de shift is nog niet afgesloten.</summary>
        public DateTime? End
        {
            get { return _row["end_date"] is DateTime value ? value : (DateTime?)null; }
        }

        public string TimeText
        {
            get
            {
                // Example: a start of 22:00 with no end gives "22:00 →". An end of 06:15 on the
                // next day gives "22:00 → 06:15" followed by the end date in d MMM form in
                // brackets, while an end on the same day gets no date.
                string begin = Start.ToString("HH:mm", CultureInfo.CurrentCulture);
                if (End == null) return begin + " →";
                string eind = End.Value.ToString("HH:mm", CultureInfo.CurrentCulture);
                if (End.Value.Date != Start.Date)
                    eind += " (" + End.Value.ToString("d MMM", CultureInfo.CurrentCulture) + ")";
                return begin + " → " + eind;
            }
        }

        private decimal? StartAmount => Amount("start_amount");
        private decimal? EndAmount => Amount("end_amount");

        public string StartAmountText
        {
            get { return Format(StartAmount); }
            set { SetAmount("start_amount", value, nameof(StartAmountText)); }
        }

        public string EndAmountText
        {
            get { return Format(EndAmount); }
            set { SetAmount("end_amount", value, nameof(EndAmountText)); }
        }

        public string StartBy
        {
            get { return Text("start_created_by"); }
            set { SetText("start_created_by", value, nameof(StartBy)); }
        }

        public string EndBy
        {
            get { return Text("end_created_by"); }
            set { SetText("end_created_by", value, nameof(EndBy)); }
        }

        /// <summary>"Open" — zolang er geen einduur en geen eindbedrag is en het einde
        /// niet bewerkt wordt.</summary>
        public bool ShowOpenChip
        {
            get { return !_editEnd && End == null && EndAmount == null; }
        }

        /// <summary>
        /// Er is een verschil zodra zowel het beginbedrag als het eindbedrag ingevuld is.
        /// </summary>
        public bool HasDifference
        {
            get => StartAmount != null && EndAmount != null;
        }

        public string DifferenceText
        {
            get
            {
                if (!HasDifference) return string.Empty;
                // The difference is end minus start: a start of 100.00 and an end of 95.50 give
                // -4.50, shown as a minus sign, the currency and 4.50. Equal amounts get no sign
                // at all.
                decimal verschil = EndAmount.Value - StartAmount.Value;
                string teken = verschil > 0 ? "+ " : verschil < 0 ? "− " : string.Empty;
                return teken + Currency + " " + Math.Abs(verschil).ToString("N2", CultureInfo.CurrentCulture);
            }
        }

        public bool CanDelete
        {
            // Only a positive id counts as deletable; otherwise DeleteToolTip switches to the
            // save-first text.
            get { return Id > 0; }
        }

        public string DeleteToolTip
        {
            get
            {
                return CanDelete ? T.Or("btndelete", "Verwijderen")
                                 : T.Or("msgSaveBeforeDelete", "Eerst opslaan, dan kan deze shift verwijderd worden.");
            }
        }

        /// <summary>Einde bewerken: de Open-chip verdwijnt.</summary>
        public void EditEnd()
        {
            _editEnd = true;
            Raise(nameof(ShowOpenChip));
        }

        /// <summary>
        /// Begin- en eindtijd zetten; geeft <c>true</c> terug als er iets gewijzigd is.
        /// </summary>
        public bool SetTimes(DateTime aStart, DateTime? aEnd)
        {
            bool changed = false;
            // Each column is written only when it differs, and the notifications and the callback
            // fire once even when both columns changed.
            if (Start != aStart)
            {
                _row["start_date"] = aStart;
                changed = true;
            }
            if (End != aEnd)
            {
                // A null end clears the column with DBNull, so End reads null and the shift counts
                // as open again.
                _row["end_date"] = aEnd.HasValue ? (object)aEnd.Value : DBNull.Value;
                changed = true;
            }
            if (!changed) return false;
            // Only TimeText and ShowOpenChip are raised here; Start and End themselves get no
            // notification.
            Raise(nameof(TimeText));
            Raise(nameof(ShowOpenChip));
            _changed?.Invoke();
            return true;
        }

        private decimal? Amount(string aColumn)
        {
            return _row[aColumn] is decimal value ? value : (decimal?)null;
        }

        private string Text(string aColumn)
        {
            return _row[aColumn] as string ?? string.Empty;
        }

        private static string Format(decimal? aValue)
        {
            return aValue == null ? string.Empty
                                  : aValue.Value.ToString("N2", CultureInfo.CurrentCulture);
        }

        private void SetAmount(string aColumn, string aText, string aProperty)
        {
            string invoer = (aText ?? string.Empty).Trim();
            decimal? bedrag = null;
            if (invoer.Length > 0)
            {
                /*
                 * Met een komma als decimaalteken: een punt zonder komma is een decimaalteken,
                 * tenzij er precies drie cijfers achter staan (dan is het een duizendtal).
                 */
                if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ","
                    && invoer.Contains(".") && !invoer.Contains(",")
                    && invoer.Length - invoer.LastIndexOf('.') - 1 != 3)
                {
                    // Example in a comma culture: "12.5" has one digit after the point and becomes
                    // "12,5", while "1.250" has three digits and is passed to the parser
                    // unchanged.
                    invoer = invoer.Replace('.', ',');
                }

                if (!decimal.TryParse(invoer, NumberStyles.Number,
                                      CultureInfo.CurrentCulture, out decimal ingevuld))
                {
                    // Unparsable text leaves the row untouched, and raising the property makes a
                    // bound view read the stored amount again, so the typed text is replaced.
                    Raise(aProperty);
                    return;
                }
                // Rounding is away from zero: 2.005 becomes 2.01 and -2.005 becomes -2.01.
                bedrag = Math.Round(ingevuld, 2, MidpointRounding.AwayFromZero);
            }

            decimal? huidig = Amount(aColumn);
            // The row is written only when the stored and new amounts differ, with null and null
            // counting as equal, so retyping the same amount neither touches the row nor calls the
            // callback.
            if (!(huidig == null ? bedrag == null
                                 : huidig.Value == (bedrag ?? 0m) && bedrag != null))
            {
                _row[aColumn] = bedrag == null ? (object)DBNull.Value : bedrag.Value;
                _changed?.Invoke();
            }
            /* Ook zonder wijziging: de kassier typt "2,0" en wil "2,00" zien staan. */
            Raise(aProperty);
            // The difference and the Open chip depend on both amounts, so they are refreshed after
            // every edit.
            Raise(nameof(HasDifference));
            Raise(nameof(DifferenceText));
            Raise(nameof(ShowOpenChip));
        }

        private void SetText(string aColumn, string aValue, string aProperty)
        {
            string waarde = (aValue ?? string.Empty).Trim();
            if (waarde.Length > 50) waarde = waarde.Substring(0, 50);  /* created_by VARCHAR(50) */
            // The comparison uses the trimmed, truncated text, and Text reads DBNull as empty, so
            // clearing a column that is already DBNull writes nothing.
            if (Text(aColumn) == waarde) return;
            _row[aColumn] = waarde;
            _changed?.Invoke();
            Raise(aProperty);
        }

        private void Raise(string aProperty)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(aProperty));
        }
    }
}
