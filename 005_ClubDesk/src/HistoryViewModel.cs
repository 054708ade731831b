/*
 * Loads today's sales for the configured point of sale, or sample rows in preview, and shows them
 * through two client-side filters: payment method and employee. TxnVm is the per-row view model,
 * and its derived properties turn its status string into row opacity, badge text and flags.
 * HistoryViewModel keeps the full list in _all and rebuilds the filter option lists from it after
 * every load. It then copies the matching rows into Rows and raises change notifications for the
 * summary properties that are computed from Rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    public class TxnVm
    {
        public string Time { get; set; }
        public string Items { get; set; }
        public string Who { get; set; }       // online/web-order — null als niet van toepassing
        public string Emp { get; set; }       // kassa-naam (employee FullName)
        public string Method { get; set; }
        public decimal Amount { get; set; }

        // Details — gevuld door PosHistoryLoader (echte data); in de preview blijven ze leeg.
        public int BillId { get; set; }                 // 0 = geen bonnummer
        public string Status { get; set; }              // "" / "voided" / "refunded" / "partial" / "counterbook"
        public int PosSequenceId { get; set; }
        public int Quantity { get; set; }
        public int CounterbookedQuantity { get; set; }
        public bool CanCounterbook { get; set; }

        public string AmountFmt { get { return Currency.Fmt(Amount); } }

        // "#4821" of "" — de view heeft geen string-format-ondersteuning in bindings.
        public string BillNoFmt { get { return BillId > 0 ? ("#" + BillId) : ""; } }

        /// <summary>
        /// Any non-empty status counts here, including unrecognised values, which get an empty
        /// StatusLabel but are still dimmed by RowOpacity.
        /// </summary>
        public bool HasStatus { get { return !string.IsNullOrEmpty(Status); } }
        public bool IsVoided { get { return Status == "voided"; } }
        public bool IsCounterbook { get { return Status == "counterbook"; } }

        // Gedimd voor void/refund/partial — counterbook blijft volledig zichtbaar.
        public double RowOpacity { get { return HasStatus && !IsCounterbook ? 0.55 : 1; } }
        public string StatusLabel
        {
            get
            {
                switch (Status)
                {
                    case "voided":      return T.Get("LBLCANCELLED");
                    case "refunded":    return T.Get("lblRefunded");
                    case "partial":     return T.Get("lblPartlyRefunded");
                    case "counterbook": return T.Get("lblCounterbookBadge");
                    default:            return "";
                }
            }
        }
    }

    /// <summary>
    /// Geschiedenis — echte verkopen van vandaag voor deze kassa (PosHistoryLoader).
    /// Twee client-side filters op de geladen lijst (methode + medewerker).
    /// </summary>
    public class HistoryViewModel : ObservableObject
    {
        /// <summary>
        /// These sentinel values head each option list, and the filter compares the selection
        /// against them by value to mean no filtering.
        /// </summary>
        const string AllMethods = "Alle methodes";
        const string AllEmps = "Alle medewerkers";

        readonly ConnectedUser _cu;
        readonly int _posPointId;
        readonly bool _preview;
        List<TxnVm> _all = new List<TxnVm>();
        string _selectedMethod;
        string _selectedEmp;

        public ObservableCollection<TxnVm> Rows { get; } = new ObservableCollection<TxnVm>();

        public List<string> MethodOptions { get; private set; } = new List<string> { AllMethods };
        public List<string> EmpOptions { get; private set; } = new List<string> { AllEmps };

        public HistoryViewModel()
        {
            var app = System.Windows.Application.Current as App;
            _cu = app?.ConnectedUser;
            // Without an App instance or client settings the point of sale falls back to 1.
            // Preview mode is forced when there is no connected user, so Load never calls the real
            // loader with a null user.
            _posPointId = app?.ClientSettings?.PosPointId ?? 1;
            _preview = App.UiPreview || _cu == null;
            _selectedMethod = AllMethods;
            _selectedEmp = AllEmps;
            Load();
        }

        public void Load()
        {
            DebugLog.Method("pp " + _posPointId + " · method " + _selectedMethod + " · emp " + _selectedEmp);
            // If the loader throws, the assignment never happens and the previously loaded list is
            // kept. Because _all starts as an empty list, a failure on the first load leaves it
            // empty.
            try
            {
                _all = _preview
                    ? SampleData.History()
                    : PosHistoryLoader.LoadToday(_cu, _posPointId, DateTime.Today);
            }
            catch { _all = _all ?? new List<TxnVm>(); }
            // Options are rebuilt before filtering because RebuildOptions may reset a selection
            // that no longer occurs in the new data, and ApplyFilter must use the reset value.
            RebuildOptions();
            ApplyFilter();
        }

        void RebuildOptions()
        {
            DebugLog.Method("rows " + _all.Count);
            // "Alle"-entry vooraan + alleen werkelijk voorkomende waarden daarachter.
            List<string> methods = new List<string> { AllMethods };
            // Blank or whitespace values are left out of the options, so rows without a method or
            // employee are only reachable through the All entry.
            methods.AddRange(_all.Select(h => h.Method).Where(m => !string.IsNullOrWhiteSpace(m)).Distinct());
            MethodOptions = methods;

            List<string> emps = new List<string> { AllEmps };
            emps.AddRange(_all.Select(h => h.Emp).Where(e => !string.IsNullOrWhiteSpace(e)).Distinct());
            EmpOptions = emps;

            // The selections are reset on the fields rather than through the setters, so no extra
            // ApplyFilter runs here. The four notifications that follow let the bound lists pick
            // up both the new options and any reset selection.
            if (!methods.Contains(_selectedMethod)) _selectedMethod = AllMethods;
            if (!emps.Contains(_selectedEmp)) _selectedEmp = AllEmps;
            OnPropertyChanged("MethodOptions");
            OnPropertyChanged("EmpOptions");
            OnPropertyChanged("SelectedMethod");
            OnPropertyChanged("SelectedEmp");
        }

        public string SelectedMethod
        {
            get { return _selectedMethod; }
            // The filter is reapplied only when Set reports that the value changed, so choosing
            // the current entry again does nothing.
            set { if (Set(ref _selectedMethod, value)) ApplyFilter(); }
        }

        public string SelectedEmp
        {
            get { return _selectedEmp; }
            set { if (Set(ref _selectedEmp, value)) ApplyFilter(); }
        }

        public string CountLabel
        {
            get
            {
                // Voided/counterbook rijen zitten ook in Rows maar tellen niet mee als verkopen.
                int voided = Rows.Count(h => h.IsVoided);
                int corrected = Rows.Count(h => h.IsCounterbook);
                // Example: 10 rows with 2 voided and 1 counterbooked give "Vandaag · 7 verkopen ·
                // 2 geannuleerd", followed by the translated counterbooked text.
                string l = "Vandaag · " + (Rows.Count - voided - corrected) + " verkopen";
                if (voided > 0) l += " · " + voided + " geannuleerd";
                if (corrected > 0) l += " · " + T.Get("lblCounterbooked", corrected);
                return l;
            }
        }
        /// <summary>
        /// Voided rows are left out of the total, but counterbook rows are summed with their own
        /// amounts, unlike in the sale count above.
        /// </summary>
        public string TotalFmt { get { return Currency.Fmt(Rows.Where(h => !h.IsVoided).Sum(h => h.Amount)); } }
        public bool IsEmpty { get { return Rows.Count == 0; } }

        void ApplyFilter()
        {
            IEnumerable<TxnVm> src = _all;
            // Both filters combine as AND. The lazy query is enumerated once into Rows, right
            // here, before _all can change.
            if (_selectedMethod != AllMethods) src = src.Where(h => h.Method == _selectedMethod);
            if (_selectedEmp != AllEmps) src = src.Where(h => h.Emp == _selectedEmp);
            // Rows is cleared and refilled in place rather than replaced, so bindings keep the
            // same collection instance. The summary properties read Rows, so they are raised only
            // after it is filled.
            Rows.Clear();
            foreach (TxnVm r in src) Rows.Add(r);

            OnPropertyChanged("CountLabel");
            OnPropertyChanged("TotalFmt");
            OnPropertyChanged("IsEmpty");
        }
    }
}
