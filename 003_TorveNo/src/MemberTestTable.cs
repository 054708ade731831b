/*
 * Turns stored member test measurements into rows and cells ready for display on a test card.
 * MemberTestRowVm.From copies a MemberTest into a row and wraps each lookup that can throw in its
 * own try block. FillCells then builds one MemberTestCell and one raw value per field key, and
 * compares each number with the previous row to set an up or down trend. MemberTestField holds the
 * caption, visibility, width and value of one card field. SearchGridPrintOptions is a plain bag of
 * settings for printing a search grid.
 */
using Drabezo.TorveNo.BusinessLayer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorveNo {
    // Eén veld in de testkaart: caption, zichtbaarheid, kolombreedte en waarde.
    public class MemberTestField : ObservableObject {
        private string _caption = "", _value = "";
        private bool _visible;
        private double _width = double.NaN;
        public event Action Changed;
        public int Number { get; set; }
        public bool IsText { get; set; }
        /// <summary>
        /// Text fields take two columns in the card and all other fields take one.
        /// </summary>
        public int Span { get { return IsText ? 2 : 1; } }
        public string Key { get; set; }

        public string Caption {
            get { return _caption; }
            private set { Set(ref _caption, value, nameof(Caption)); }
        }
        public bool Visible {
            get { return _visible; }
            private set { Set(ref _visible, value, nameof(Visible)); }
        }
        // Kolombreedte; NaN = niet ingesteld.
        public double Width {
            get { return _width; }
            private set { Set(ref _width, value, nameof(Width)); }
        }
        public string Value {
            get { return _value; }
            // A null value is stored as an empty string, and Changed fires only when Set reports
            // that the stored value actually changed.
            set { if (Set(ref _value, value ?? "", nameof(Value))) Changed?.Invoke(); }
        }

        /// <summary>
        /// Visibility follows from the trimmed caption, so a null or whitespace caption hides the
        /// field, while " Gewicht " is stored as "Gewicht" and shown; when no width is passed,
        /// Width goes back to NaN.
        /// </summary>
        internal void SetCaption(string aCaption, double aWidth = double.NaN) {
            Caption = (aCaption ?? string.Empty).Trim();
            Visible = Caption.Length > 0;
            Width = aWidth;
        }

        // Zet de waarde zonder Changed te melden.
        internal void SetValue(string aValue) {
            // Writes the backing field directly, which bypasses Set and so never raises Changed,
            // but still sends the Value property notification.
            _value = aValue ?? string.Empty;
            OnPropertyChanged(nameof(Value));
        }
    }

    // Eén testmeting van een member, klaar voor weergave in de kaart.
    public class MemberTestRowVm {
        public MemberTest Test { get; set; }
        public int Id { get; set; }
        public string Note { get; set; }
        public decimal Length { get; set; }
        public decimal Weight { get; set; }
        public decimal BMI { get; set; }
        public decimal Fat { get; set; }
        public int MetabolicAge { get; set; }
        public decimal VisceralFat { get; set; }
        public decimal Fluid { get; set; }
        public decimal Muscle { get; set; }
        public decimal VO2Max { get; set; }
        public DateTime CreatedOn { get; set; }
        public string Employee { get; set; }
        public bool HasPdf { get; set; }
        /// <summary>
        /// Twenty extra numeric values and five info texts; From and FillCells use these same
        /// counts when they copy and read them.
        /// </summary>
        public decimal[] Num { get; set; } = new decimal[20];
        public string[] Info { get; set; } = new string[5];

        // De cellen en waarden per veld voor de kaart, gevuld door FillCells.
        public Dictionary<string, MemberTestCell> Cell { get; } = new Dictionary<string, MemberTestCell>();
        public Dictionary<string, object> Val { get; } = new Dictionary<string, object>();
        public string TypeName { get; private set; } = string.Empty;

        public string EmployeeText { get { return string.IsNullOrWhiteSpace(Employee) ? "-" : Employee; } }
        public bool EmployeeEmpty { get { return string.IsNullOrWhiteSpace(Employee); } }
        public string NoteText { get { return string.IsNullOrWhiteSpace(Note) ? "-" : Note; } }
        public bool NoteEmpty { get { return string.IsNullOrWhiteSpace(Note); } }

        // Alle getalvelden van de meting; staat ze op nul, dan ontbreekt de waarde.
        private IEnumerable<KeyValuePair<string, decimal>> Numbers() {
            yield return new KeyValuePair<string, decimal>("weight", Weight);
            yield return new KeyValuePair<string, decimal>("bmi", BMI);
            yield return new KeyValuePair<string, decimal>("fat", Fat);
            yield return new KeyValuePair<string, decimal>("vo2max", VO2Max);
            yield return new KeyValuePair<string, decimal>("visceral", VisceralFat);
            yield return new KeyValuePair<string, decimal>("fluid", Fluid);
            yield return new KeyValuePair<string, decimal>("muscle", Muscle);
            yield return new KeyValuePair<string, decimal>("metage", MetabolicAge);
            yield return new KeyValuePair<string, decimal>("length", Length);
            // The extra numbers get the keys num1 to num20, so index 0 maps to "num1".
            for (int i = 0; i < 20; i++) yield return new KeyValuePair<string, decimal>("num" + (i + 1), Num[i]);
        }

        // Voor elke kolom de waarde en het pijltje: leeg als het getal 0 is,
        // +1/-1 voor stijging/daling t.o.v. de vorige meting (0 telt niet).
        // Tegelijk worden Cell en Val gevuld: de infovelden als tekst, de getallen numeriek.
        internal void FillCells(MemberTestRowVm aPrevious, string aTypeName) {
            TypeName = aTypeName ?? string.Empty;
            Cell.Clear();
            Val.Clear();
            // Builds a lookup of the previous row's numbers by field key; it stays null when there
            // is no previous row, and then no trend is set.
            Dictionary<string, decimal> lPrev = aPrevious == null ? null : aPrevious.Numbers().ToDictionary(n => n.Key, n => n.Value);
            foreach (KeyValuePair<string, decimal> lNum in Numbers()) {
                string lField = lNum.Key;
                decimal lNumber = lNum.Value;
                // A zero counts as missing, so 0 shows "-", while 72.5 shows as "72.5" in the
                // current culture with at most two decimals.
                MemberTestCell lCell = new MemberTestCell { Empty = lNumber == 0, Text = lNumber == 0 ? "-" : lNumber.ToString("0.##", System.Globalization.CultureInfo.CurrentCulture) };
                decimal lOld;
                // A trend is set only when both values are nonzero and they differ; for example, a
                // previous 80 and a current 78.4 give Trend -1 and a tip showing 80.
                if (!lCell.Empty && lPrev != null && lPrev.TryGetValue(lField, out lOld) && lOld != 0 && lOld != lNumber) { lCell.Trend = lNumber > lOld ? 1 : -1; lCell.TrendTip = T.Or("lblprevioustest", "Vorige test") + ": " + lOld.ToString("0.##", System.Globalization.CultureInfo.CurrentCulture); }
                Cell[lField] = lCell;
                // A missing value is stored as null rather than 0, so consumers of Val can tell
                // that it is absent.
                Val[lField] = lCell.Empty ? null : (object)lNumber;
            }
            // Infovelden: tekst; leeg is een streepje.
            for (int i = 0; i < 5; i++) {
                string lRaw = (Info[i] ?? string.Empty).Trim();
                Cell["info" + (i + 1)] = new MemberTestCell { IsText = true, Empty = lRaw.Length == 0, Text = lRaw.Length == 0 ? "-" : lRaw };
                Val["info" + (i + 1)] = lRaw.Length == 0 ? null : (object)lRaw;
            }
        }

        internal static MemberTestRowVm From(MemberTest t) {
            string lDevice = string.Empty;
            // Any exception while reading DeviceString leaves the string empty, and HasPdf then
            // becomes false.
            try { lDevice = t.DeviceString ?? string.Empty; } catch { }
            // HasPdf is true only when the device string both starts with "{" and ends with "}".
            MemberTestRowVm aRow = new MemberTestRowVm {
                Test = t, Id = t.Id, Note = t.Note ?? string.Empty,
                Length = t.Length, Weight = t.Weight, BMI = t.BMI, Fat = t.Fat,
                MetabolicAge = t.MetabolicAge, VisceralFat = t.VisceralFat, Fluid = t.Fluid, Muscle = t.Muscle, VO2Max = t.VO2Max,
                CreatedOn = t.CreatedOn, Employee = t.CreatedBy ?? string.Empty,
                HasPdf = lDevice.StartsWith("{") && lDevice.EndsWith("}")
            };
            try {
                List<decimal> lNumbers = t.GetNumerics();
                // Copies at most 20 values; positions the source does not fill stay 0 and later
                // show as empty. An exception leaves the values already copied in place.
                for (int i = 0; i < 20 && i < lNumbers.Count; i++) aRow.Num[i] = lNumbers[i];
            } catch { }
            try {
                List<string> lInfos = t.GetInfos();
                // A null info text becomes an empty string, which FillCells then shows as "-".
                for (int i = 0; i < 5 && i < lInfos.Count; i++) aRow.Info[i] = lInfos[i] ?? string.Empty;
            } catch { }
            return aRow;
        }
    }

    // Een cel van een testrij voor de kaart: leeg (streepje), getal met optionele pijl, of opmerkingentekst.
    public class MemberTestCell {
        public bool IsText { get; set; }
        /// <summary>
        /// The defaults describe an empty cell: a dash with no trend.
        /// </summary>
        public bool Empty { get; set; } = true;
        public string Text { get; set; } = "-";
        public int Trend { get; set; }
        public string TrendTip { get; set; }
    }

    // Opties voor het afdrukken van een zoekrooster.
    internal sealed class SearchGridPrintOptions {
        public string DocumentName;
        public System.Func<object, int, string> RowNumber;
        public System.Func<object, string> Marker;
        public System.Func<object, System.Nullable<System.Drawing.Color>> RowColor;
        public bool RowNumbers = true;
        public string TotalText;
        public System.Func<object, object> GroupKey;
        public System.Func<object, string> GroupTitle;
        public int LinesPerRow = 1;
        public bool Table = false;
        public System.Collections.Generic.IList<string> InfoLines;
    }
}
