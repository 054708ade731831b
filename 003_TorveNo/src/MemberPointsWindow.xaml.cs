/*
 * Shows a modal dialog where staff view a member's points balance, book manual additions or
 * deductions with a note, turn points into credit at the club's configured rate, and delete lines
 * from the points log. The static Open builds a MemberPointsViewModel, shows the window modally
 * and reports whether credit was raised. The window copies the grid's selection into the view
 * model's SelectedRows and answers its FocusRequested event by focusing a text box. The view model
 * holds the balance, rate and currency and reads the log through MemberPoints. After a successful
 * booking, and after any confirmed conversion attempt, Reload rereads both the log and the
 * member's Points.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    public partial class MemberPointsWindow : Window
    {
        /// <summary>
        /// Forwarded from the view model so Open can read it after ShowDialog returns.
        /// </summary>
        public bool CreditRaised { get { return _vm.CreditRaised; } }

        /// <summary>
        /// Returns false without showing anything when the user or member is null. Otherwise it
        /// blocks until the dialog closes and returns true only if a conversion in this session
        /// completed both its points and credit steps. A null owner falls back to
        /// MemberExtrasUi.ActiveOwner().
        /// </summary>
        public static bool Open(Window aOwner, ConnectedUser aUser, Member aMember, ImageSource aPhoto = null)
        {
            if (aUser == null || aMember == null) return false;
            var window = new MemberPointsWindow(aOwner ?? MemberExtrasUi.ActiveOwner(), new MemberPointsViewModel(aUser, aMember, aPhoto));
            window.ShowDialog();
            return window.CreditRaised;
        }

        private readonly MemberPointsViewModel _vm;

        /// <summary>
        /// Private, so windows are built only through Open; InitializeComponent must run before
        /// txtPoints, txtConvert or grid are touched.
        /// </summary>
        private MemberPointsWindow(Window aOwner, MemberPointsViewModel aVm)
        {
            InitializeComponent();
            _vm = aVm;

            MemberExtrasUi.InitWindow(this, aOwner, T.Get("lblPoints") + " " + aVm.Name, "Search/Clubs32.png", 1100, 720, 960, 560);
            this.SetResourceReference(Control.BackgroundProperty, "CardGridHeader");
            // The view model parents its confirmation and warning dialogs to this window through
            // Owner.
            aVm.Owner = this;
            // FocusRequested(false) targets the points box and FocusRequested(true) targets the
            // convert box; SelectAll lets the next keystroke replace the old text.
            aVm.FocusRequested += FocusField;
            DataContext = aVm;
            // The grid's selection is what the delete command and the selected count read.
            grid.SelectionChanged += (s, e) => { foreach (var r in e.RemovedItems) aVm.SelectedRows.Remove(r); foreach (var r in e.AddedItems) aVm.SelectedRows.Add(r); };

            // Focus waits for Loaded because the box cannot take keyboard focus before the window
            // is shown.
            Loaded += delegate { txtPoints.Focus(); };
        }

        private void FocusField(bool aConvert)
        {
            var box = aConvert ? txtConvert : txtPoints;
            box.Focus();
            box.SelectAll();
        }

        // Aantallen: enkel cijfers.
        private void Digits_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Blocks typed text containing any non-digit, so minus signs, separators and spaces
            // never enter; the sign of a booking comes from IsSubtract instead.
            e.Handled = !e.Text.All(char.IsDigit);
        }

        /// <summary>
        /// Pastes bypass PreviewTextInput, so they are checked here. Non-text data, or text with a
        /// non-digit after trimming, cancels the paste; surrounding whitespace is allowed because
        /// Parse trims it.
        /// </summary>
        private void Digits_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            string text = e.DataObject.GetDataPresent(DataFormats.UnicodeText) ? e.DataObject.GetData(DataFormats.UnicodeText) as string : null;
            if (text == null || !text.Trim().All(char.IsDigit)) e.CancelCommand();
        }

    }

    /// <summary>
    /// Ledenpunten: saldo, toevoegen / aftrekken (met notitie), omzetten in krediet en
    /// het logboek. Richt zich naar de factor punten = 1 krediet van de club.
    /// </summary>
    internal sealed class MemberPointsViewModel : ObservableObject
    {
        /// <summary>
        /// Creates the four commands; the public constructor chains here. Convert and All are
        /// enabled only while the factor is positive, and Delete only while rows are selected. All
        /// fills the convert box with the balance clamped at zero, so a negative balance gives "0".
        /// </summary>
        private MemberPointsViewModel()
        {
            BookCommand = new RelayCommand(Book, null);
            ConvertCommand = new RelayCommand(Convert, () => CanConvert);
            AllCommand = new RelayCommand(() => ConvertText = Math.Max(0, _balance).ToString(CultureInfo.InvariantCulture), () => CanConvert);
            DeleteCommand = new RelayCommand(Remove, () => SelectedRows.Count > 0);
            // SelectedText is recomputed on every selection change.
            SelectedRows.CollectionChanged += delegate { OnPropertyChanged("SelectedText"); };
        }

        public event Action<bool> FocusRequested;
        public ObservableCollection<MemberPointsRow> Rows { get; } = new ObservableCollection<MemberPointsRow>();
        /// <summary>
        /// Typed as object because the grid hands over untyped items; Remove filters them with
        /// OfType.
        /// </summary>
        public ObservableCollection<object> SelectedRows { get; } = new ObservableCollection<object>();
        public Window Owner { get; set; }
        public bool CreditRaised { get; private set; }

        private readonly ConnectedUser _user;
        private readonly Member _member;
        private int _balance;
        /// <summary>
        /// Points that make one unit of credit; zero or less disables conversion.
        /// </summary>
        private int _factor;
        private string _currency = string.Empty;
        private bool _isSubtract;
        private bool _pointsError;
        private bool _convertError;
        private string _pointsText = string.Empty;
        private string _memo = string.Empty;
        private string _convertText = string.Empty;
        public string Name { get; private set; } = string.Empty;
        public string MemberText { get; private set; } = string.Empty;
        public string Initials { get; private set; } = string.Empty;

        /// <summary>
        /// The rate comes from the club's "member_points_credit_value_1" parameter. A missing,
        /// blank or non-numeric value leaves the factor at 0, and an exception is logged and also
        /// leaves 0. A failing Currency read gives an empty currency, so Money omits the prefix.
        /// </summary>
        public MemberPointsViewModel(ConnectedUser aUser, Member aMember, ImageSource aPhoto) : this()
        {
            _user = aUser;
            _member = aMember;
            int factor = 0;
            try { int.TryParse((aUser.GetParameterValue("member_points_credit_value_1", ClubId) ?? string.Empty).Trim(), out factor); }
            catch (Exception exc) { DebugLog.Warn("punten: omrekenwaarde: " + exc.Message, "Member"); }
            string currency = string.Empty;
            try { currency = aUser.Currency ?? string.Empty; } catch { }

            // LoadRows runs here, before the window sets Owner, so a load error in this first read
            // shows its warning without an owner.
            Fill(aMember.FullName, aMember.Id, aMember.Points, factor, currency, aPhoto, LoadRows());
        }

        private void Fill(string aName, int aMemberId, int aBalance, int aFactor, string aCurrency,
            ImageSource aPhoto, IEnumerable<MemberPointsRow> aRows)
        {
            Name = aName ?? string.Empty;
            MemberText = T.Or("lblMemberWord", "Lid") + " " + aMemberId;
            Initials = MakeInitials(Name);
            Photo = aPhoto;
            _factor = aFactor;
            _currency = aCurrency ?? string.Empty;
            SetRows(aRows);
            // SetBalance runs last so its notifications see the final factor and currency.
            SetBalance(aBalance);
        }

        public ImageSource Photo { get; private set; }
        public bool HasPhoto { get { return Photo != null; } }

        public string BalanceText { get { return Number(_balance); } }
        /// <summary>
        /// Example with an empty currency: balance 250 and factor 100 give Credit 2.5, shown as "≈
        /// 2.50 krediet".
        /// </summary>
        public string BalanceCreditText { get { return "≈ " + Money(Credit(_balance)) + " " + T.Or("lblCreditWord", "krediet"); } }
        public bool CanConvert { get { return _factor > 0; } }
        public string RateText { get { return string.Format(T.Or("lblPointsRateHelp", "{0} punten = {1} · het krediet komt op de ledenfiche."), Number(_factor), Money(1)); } }
        public string AllText { get { return T.Or("lblAllPoints", "Alles") + " (" + Number(Math.Max(0, _balance)) + ")"; } }

        /// <summary>
        /// Raises change notifications for every property derived from _balance; a new derived
        /// property must be added here or it will go stale.
        /// </summary>
        private void SetBalance(int aBalance)
        {
            _balance = aBalance;
            OnPropertyChanged("BalanceText");
            OnPropertyChanged("BalanceCreditText");
            OnPropertyChanged("AllText");
            OnPropertyChanged("NewBalanceText");
            OnPropertyChanged("ConvertOverBalance");
        }

        public bool IsSubtract
        {
            get { return _isSubtract; }
            // Set returns true only on a real change, and only then are IsAdd and the preview
            // refreshed.
            set { if (Set(ref _isSubtract, value)) { OnPropertyChanged("IsAdd"); OnPropertyChanged("NewBalanceText"); } }
        }
        /// <summary>
        /// Mirror of IsSubtract for a second binding; setting either one updates both.
        /// </summary>
        public bool IsAdd { get { return !_isSubtract; } set { IsSubtract = !value; } }

        public string PointsText
        {
            get { return _pointsText; }
            // Typing clears the error flag raised by an empty booking.
            set { if (Set(ref _pointsText, value ?? string.Empty)) { PointsError = false; OnPropertyChanged("HasPoints"); OnPropertyChanged("NewBalanceText"); } }
        }
        public string Memo
        {
            get { return _memo; }
            set { if (Set(ref _memo, value ?? string.Empty)) OnPropertyChanged("HasMemo"); }
        }
        public bool HasMemo { get { return _memo.Length > 0; } }
        public bool PointsError { get { return _pointsError; } set { Set(ref _pointsError, value); } }
        public bool HasPoints { get { return Parse(_pointsText) > 0; } }
        /// <summary>
        /// Preview: balance 120, subtract and "30" give 90. Empty or unparsable text counts as 0,
        /// so the preview equals the balance.
        /// </summary>
        public string NewBalanceText { get { return Number(_balance + (_isSubtract ? -1 : 1) * Parse(_pointsText)); } }

        public ICommand BookCommand { get; private set; }

        /// <summary>
        /// An amount of 0 (empty, "0" or beyond int range) clears the box, flags the error and
        /// refocuses without booking. On an exception the inputs stay for a retry. On success the
        /// inputs are cleared and the data reloaded.
        /// </summary>
        private void Book()
        {
            int amount = Parse(_pointsText);
            if (amount == 0)
            {
                PointsText = string.Empty; PointsError = true;
                if (FocusRequested != null) FocusRequested(false);
                return;
            }
            if (_isSubtract) amount = -amount;
            try
            {
                // Every manual booking uses PointsManualyAdded and records the current employee's
                // name.
                _member.AddPoints(amount, Drabezo.TorveNo.BusinessLayer.PointsType.PointsManualyAdded, _memo, Employee);
            }
            catch (Exception exc) { DebugLog.Warn("punten: toevoegen: " + exc, "Member"); MessageDialog.Warn(Owner, exc.Message); return; }

            PointsText = string.Empty;
            Memo = string.Empty;
            PointsError = false;
            // The balance is reread from _member.Points rather than adjusted locally.
            Reload();
            if (FocusRequested != null) FocusRequested(false);
        }

        public string ConvertText
        {
            get { return _convertText; }
            // Changing the amount clears the error and refreshes the credit preview and the
            // over-balance flag.
            set { if (Set(ref _convertText, value ?? string.Empty)) { ConvertError = false; OnPropertyChanged("HasConvert"); OnPropertyChanged("ConvertCreditText"); OnPropertyChanged("ConvertOverBalance"); } }
        }
        public bool ConvertError { get { return _convertError; } set { Set(ref _convertError, value); } }
        public bool HasConvert { get { return CanConvert && Parse(_convertText) > 0; } }
        public string ConvertCreditText { get { return Money(Credit(Parse(_convertText))); } }
        /// <summary>
        /// Display only; Convert does not read this flag.
        /// </summary>
        public bool ConvertOverBalance { get { return HasConvert && Parse(_convertText) > _balance; } }

        public ICommand ConvertCommand { get; private set; }
        public ICommand AllCommand { get; private set; }

        /// <summary>
        /// Converts in two steps: deducts the points, then adds the credit, booking the points back
        /// if the credit step throws. The user must confirm the credit amount first.
        /// </summary>
        private void Convert()
        {
            int amount = Parse(_convertText);
            if (amount == 0)
            {
                ConvertText = string.Empty; ConvertError = true;
                if (FocusRequested != null) FocusRequested(true);
                return;
            }
            // Guards a call made while no rate is set, where Credit would return 0.
            if (_factor <= 0) return;
            decimal credit = Credit(amount);
            // The confirmation text joins the credit and _user.Currency with no space between
            // them.
            if (!MessageDialog.Ask(Owner, T.Get("msgWarning"), T.Get("msgRaiseCreditOf", _member.FullName, credit + _user.Currency, ""))) return;

            // Read once so the deduction, the credit and any rollback record the same employee.
            string employee = Employee;
            string amountText = amount.ToString(CultureInfo.InvariantCulture);
            try
            {
                _member.AddPoints(-1 * amount, Drabezo.TorveNo.BusinessLayer.PointsType.PointsManualyAdded, T.Get("BTNRAISECREDIT") + ": " + amountText + " " + ClubUtilities.ResolvePlural(T.Get("lblpoints"), amount), employee);
                // If adding the credit fails, the points taken off are booked back.
                try { _member.AddCredit(credit, null, amountText + " " + ClubUtilities.ResolvePlural(T.Get("lblpoints"), amount), employee, 0, ClubId); }
                catch { _member.AddPoints(amount, Drabezo.TorveNo.BusinessLayer.PointsType.PointsManualyAdded, T.Get("BTNRAISECREDIT") + ": " + amountText + " " + ClubUtilities.ResolvePlural(T.Get("lblpoints"), amount), employee); throw; }
                // Set only when both steps succeed, and never reset, so one success makes Open
                // return true.
                CreditRaised = true;
            }
            catch (Exception exc) { DebugLog.Warn("punten: omzetten in krediet: " + exc, "Member"); MessageDialog.Warn(Owner, exc.Message); }

            // Runs after success and failure alike, so the display shows whatever was stored,
            // including a deduction and its rollback.
            ConvertText = string.Empty;
            Reload();
        }

        public ICommand DeleteCommand { get; private set; }

        public bool IsEmpty { get { return Rows.Count == 0; } }
        /// <summary>
        /// ResolvePlural picks the wording for the count and string.Format then inserts the count.
        /// </summary>
        public string LinesText { get { return Rows.Count > 0 ? string.Format(ClubUtilities.ResolvePlural(T.Or("lblLinesNewestFirst", "{0} lijnen · nieuwste eerst"), Rows.Count), Rows.Count) : string.Empty; } }
        public string SelectedText { get { return SelectedRows.Count > 0 ? string.Format(ClubUtilities.ResolvePlural(T.Or("lblNSelected", "{0} geselecteerd"), SelectedRows.Count), SelectedRows.Count) : string.Empty; } }

        /// <summary>
        /// Refills the existing collection instead of replacing it, so bindings keep the same
        /// instance.
        /// </summary>
        private void SetRows(IEnumerable<MemberPointsRow> aRows)
        {
            Rows.Clear();
            foreach (var row in aRows) Rows.Add(row);
            OnPropertyChanged("IsEmpty");
            OnPropertyChanged("LinesText");
        }

        /// <summary>
        /// Deletes only log entries; _balance is not touched. Deletes are queued on a fresh
        /// MemberPoints and committed by Update, and local rows are removed only after Update
        /// succeeds, so on failure the grid still shows every row.
        /// </summary>
        private void Remove()
        {
            var rows = SelectedRows.OfType<MemberPointsRow>().ToList();
            if (rows.Count == 0) return;
            if (!MessageDialog.Ask(Owner, T.Get("msgAskDelRecords"), T.Or("lblPointsBalanceUnchanged", "Het saldo wordt niet aangepast."))) return;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                var collection = new MemberPoints(_user, _member.Id);
                foreach (var row in rows) collection.Delete(row.Id);
                collection.Update();
                // Removing the rows also makes the grid drop them from its selection, which
                // empties SelectedRows through SelectionChanged.
                foreach (var row in rows) Rows.Remove(row);
                OnPropertyChanged("IsEmpty");
                OnPropertyChanged("LinesText");
            }
            catch (Exception exc) { Mouse.OverrideCursor = null; DebugLog.Warn("punten: verwijderen: " + exc, "Member"); MessageDialog.Warn(Owner, exc.Message); }
            finally { Mouse.OverrideCursor = null; }
        }

        private void Reload()
        {
            SetRows(LoadRows());
            SetBalance(_member.Points);
        }

        /// <summary>
        /// On an exception the warning is shown and the rows read before the failure are returned,
        /// possibly none. A default CreatedOn becomes null and null texts become empty strings.
        /// </summary>
        private List<MemberPointsRow> LoadRows()
        {
            var rows = new List<MemberPointsRow>();
            try
            {
                foreach (var entry in new MemberPoints(_user, _member.Id).Items)
                {
                    rows.Add(new MemberPointsRow
                    {
                        Id = entry.Id,
                        Type = entry.PointsType,
                        TypeText = TypeText(entry.PointsType),
                        Before = entry.BeforePoints,
                        Change = entry.ChangePoints,
                        After = entry.AfterPoints,
                        CreatedOn = entry.CreatedOn == default(DateTime) ? new DateTime?() : entry.CreatedOn,
                        CreatedBy = entry.CreatedBy ?? string.Empty,
                        Note = entry.Note ?? string.Empty
                    });
                }
            }
            catch (Exception exc) { DebugLog.Warn("punten: laden: " + exc, "Member"); MessageDialog.Warn(Owner, exc.Message); }
            return rows;
        }

        /// <summary>
        /// Any type not listed yields an empty string.
        /// </summary>
        internal static string TypeText(PointsType aType)
        {
            switch (aType)
            {
                case PointsType.PointsManualyAdded:          return T.Get("lblmanual");
                case PointsType.PointsViaCheckin:         return T.Get("lblcheckin");
                case PointsType.PointsViaPOSItem:       return T.Get("Bartender");
                case PointsType.PointsViaReservation:     return T.Get("lblreservations");
                case PointsType.PointsViaSubscription:    return T.Get("lblsubscription");
            }
            return string.Empty;
        }

        /// <summary>
        /// 0 when there is no user or current club.
        /// </summary>
        private int ClubId { get { return _user?.CurrentClub?.Id ?? 0; } }
        private string Employee { get { return _user?.CurrentEmployee?.FullName ?? string.Empty; } }

        /// <summary>
        /// The division runs in double and is rounded to two decimals with Math.Round's default
        /// midpoint-to-even rule: 5 points at factor 8 give 0.625, which becomes 0.62.
        /// </summary>
        private decimal Credit(int aPoints)
        {
            return _factor > 0 ? (decimal)Math.Round((double)aPoints / _factor, 2) : 0;
        }

        private static int Parse(string aText)
        {
            int value;
            // NumberStyles.None admits no sign, separator or inner whitespace, so "-5" or "1,000"
            // give 0, as does a value beyond int range.
            return int.TryParse((aText ?? string.Empty).Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        /// <summary>
        /// Group separators follow the current culture, e.g. 12345 becomes "12,345" under en-US.
        /// </summary>
        internal static string Number(int aValue) { return aValue.ToString("N0", CultureInfo.CurrentCulture); }

        private string Money(decimal aValue)
        {
            return (_currency.Length > 0 ? _currency + " " : string.Empty) + aValue.ToString("N2", CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Splits on spaces only and takes the first letters of the first and last parts: "anne de
        /// vries" gives "AV", a single word gives one letter.
        /// </summary>
        private static string MakeInitials(string aName)
        {
            string[] parts = (aName ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return string.Empty;
            string initial = parts[0].Substring(0, 1);
            string last = parts.Length > 1 ? parts[parts.Length - 1].Substring(0, 1) : string.Empty;
            return (initial + last).ToUpper();
        }
    }
}
