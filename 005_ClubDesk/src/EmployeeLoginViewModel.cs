/*
 * Drives an employee sign-in screen: it builds account rows, filters them by a search text, tracks
 * recently signed-in accounts and checks a password or numeric PIN for the selected employee. With
 * a connected user, the rows come from that user's active employees; without one, a fixed preview
 * list is used and no credentials are checked. Selecting a row clears the typed password and PIN
 * and picks the entry mode. Each password change or PIN key press tries an automatic sign-in, and
 * success sets Result, stores the employee on the connected user and raises SignedIn. In picker
 * mode, choosing a row sets Result and raises SignedIn with no credentials.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    /// <summary>
    /// Row model for a card reader: Kind picks one of two T.Get keys from IsContactless, and
    /// StatusText always uses the same key whatever the reader is doing.
    /// </summary>
    public class ReaderVm
    {
        public string Name { get; set; }
        public bool IsContactless { get; set; }
        public string Kind => T.Get(IsContactless ? "lblContactlessReader" : "lblContactReader");
        public string StatusText => T.Get("lblConnected");
    }

    public class EmployeeLoginViewModel : ObservableObject
    {
        private readonly ConnectedUser _user;
        private readonly bool _picker;
        /// <summary>
        /// LoadRecent counts an account as recent when it has a login within this many hours before
        /// the connected user's Now; for example, Now at 17:00 gives a cutoff of 09:00.
        /// </summary>
        private const int RecentHours = 8;
        /// <summary>
        /// Every account row, in load order; VisibleAccounts and RecentAccounts hold references to
        /// these same objects, so IsSelected set by Select shows in both lists.
        /// </summary>
        private readonly List<LoginAccountVm> _all = new List<LoginAccountVm>();
        public ObservableCollection<LoginAccountVm> VisibleAccounts { get; } = new ObservableCollection<LoginAccountVm>();
        public ObservableCollection<LoginAccountVm> RecentAccounts { get; } = new ObservableCollection<LoginAccountVm>();
        /// <summary>
        /// One entry per PIN dot, true where a digit has been typed; RefreshPin rebuilds it after
        /// every PIN change.
        /// </summary>
        public ObservableCollection<bool> Dots { get; } = new ObservableCollection<bool>();

        private string _search = string.Empty;
        private LoginAccountVm _selected;
        private int _accountColumns = 3;
        /// <summary>
        /// Either "password" or "pin"; IsPassword, IsPin, TryAutoSignIn and SignIn compare it by
        /// exact string.
        /// </summary>
        private string _mode = "password";
        private string _password = string.Empty;
        private string _pin = string.Empty;

        public ICommand SelectCommand { get; }
        public ICommand SwitchAccountCommand { get; }
        public ICommand UsePinCommand { get; }
        public ICommand UsePasswordCommand { get; }
        public ICommand PinKeyCommand { get; }
        public ICommand PinBackspaceCommand { get; }
        public ICommand PinClearCommand { get; }
        public ICommand SignInCommand { get; }

        public event Action SignedIn;
        public event Action ResetPasswordBox;

        public Employee Result { get; private set; }

        public EmployeeLoginViewModel(ConnectedUser user, bool aPickerMode = false)
        {
            _user = user;
            _picker = aPickerMode;
            // Rows must exist before LoadRecent runs, because it only matches logged-in ids
            // against _all.
            if (_user != null) LoadEmployees(); else LoadPreview();
            LoadRecent();
            SelectCommand = new RelayCommand(o => Select(o as LoginAccountVm));
            SwitchAccountCommand = new RelayCommand(() => Select(null));
            UsePinCommand = new RelayCommand(() => SetMode("pin"));
            UsePasswordCommand = new RelayCommand(() => SetMode("password"));
            PinKeyCommand = new RelayCommand(o => PinKey(o as string));
            PinBackspaceCommand = new RelayCommand(() =>
            {
                if (_pin.Length > 0) { _pin = _pin.Substring(0, _pin.Length - 1); RefreshPin(); ClearError(); }
            });
            PinClearCommand = new RelayCommand(() => { _pin = string.Empty; RefreshPin(); ClearError(); });
            SignInCommand = new RelayCommand(_ => SignIn());
            // First fill of VisibleAccounts; with the empty initial search it copies every row.
            ApplyFilter();
            RefreshPin();
            // In preview, command-line switches preselect an account (one whose name starts with a
            // fixed prefix, otherwise the first row) and can switch to PIN mode, so the screen
            // opens in that state.
            if (App.UiPreview)
            {
                var args = Environment.GetCommandLineArgs();
                if (args.Contains("--sel") || args.Contains("--pin"))
                    Select(_all.FirstOrDefault(a => a.Name?.StartsWith("Tom") == true) ?? _all.FirstOrDefault());
                if (args.Contains("--pin")) SetMode("pin");
            }
        }

        public string Search { get => _search; set { if (Set(ref _search, value)) ApplyFilter(); } }
        public bool NoResults => VisibleAccounts.Count == 0;
        /// <summary>
        /// The recent section hides as soon as any non-blank search text is typed, even if it still
        /// has entries.
        /// </summary>
        public bool HasRecent => RecentAccounts.Count > 0 && string.IsNullOrWhiteSpace(_search);
        public int AccountColumns { get => _accountColumns; set => Set(ref _accountColumns, value); }

        private void ApplyFilter()
        {
            DebugLog.Method("search '" + _search + "'");
            IEnumerable<LoginAccountVm> list = _all;
            if (!string.IsNullOrWhiteSpace(_search))
            {
                var q = _search.Trim();
                // Case-insensitive substring match on name or role; for example, the search "  bar
                // " is trimmed to "bar" and matches the role "Bar". A row whose name and role are
                // both null never matches.
                list = _all.Where(a => (a.Name?.IndexOf(q, StringComparison.OrdinalIgnoreCase) >= 0)
                                     || (a.Role?.IndexOf(q, StringComparison.OrdinalIgnoreCase) >= 0));
            }
            // The collection is cleared and refilled rather than replaced, so bindings keep the
            // same instance; NoResults and HasRecent are raised afterwards because both read it.
            VisibleAccounts.Clear();
            foreach (var a in list) VisibleAccounts.Add(a);
            OnPropertyChanged(nameof(NoResults));
            OnPropertyChanged(nameof(HasRecent));
        }

        private void LoadRecent()
        {
            DebugLog.Method();
            RecentAccounts.Clear();
            if (_user != null)
            {
                try
                {
                    // Logged-in ids are compared as strings with each row's Id; ids with no row,
                    // such as employees left out by LoadEmployees, are skipped, and a repeated id
                    // is added only once.
                    foreach (var id in _user.LoginFactory.GetEmployeeIdsLoggedInSince(_user.Now.AddHours(-RecentHours)))
                    {
                        var a = _all.FirstOrDefault(x => x.Id == id.ToString());
                        if (a != null && !RecentAccounts.Contains(a)) RecentAccounts.Add(a);
                    }
                }
                catch { /* geen logboek beschikbaar: lijst blijft leeg */ }
            }
            else if (App.UiPreview)
            {
                // Preview mode marks one sample account as recent so the section has content to
                // show.
                var a = _all.FirstOrDefault(x => x.Name?.StartsWith("Lotte") == true);
                if (a != null) RecentAccounts.Add(a);
            }
            OnPropertyChanged(nameof(HasRecent));
        }

        public LoginAccountVm Selected
        {
            get => _selected;
            // HasSelection and NoSelection are computed from _selected, so they are raised here
            // only when the selection actually changes.
            private set { if (Set(ref _selected, value)) { OnPropertyChanged(nameof(HasSelection)); OnPropertyChanged(nameof(NoSelection)); } }
        }
        public bool HasSelection => _selected != null;
        public bool NoSelection => _selected == null;

        private void Select(LoginAccountVm a)
        {
            DebugLog.Method("emp " + a?.Id + " · " + a?.Name);
            // Only the chosen row keeps IsSelected; passing null clears every row, which is how
            // SwitchAccountCommand goes back to the full list.
            foreach (var x in _all) x.IsSelected = (x == a);
            Selected = a;
            // In picker mode the chosen row becomes the result at once, without a password or PIN
            // and without touching CurrentEmployee.
            if (_picker && a != null)
            {
                Result = a.Employee;
                SignedIn?.Invoke();            // picker-stand: geen code nodig
                return;
            }
            Password = string.Empty; _pin = string.Empty; RefreshPin(); ClearError();
            // Employees with HasLoginCode start in PIN mode; all others, and no selection, start
            // in password mode. SetMode clears the entry again and raises ResetPasswordBox as
            // well.
            SetMode(a?.Employee != null && a.Employee.HasLoginCode ? "pin" : "password");
            ResetPasswordBox?.Invoke();
        }

        public bool IsPassword => _mode == "password";
        public bool IsPin => _mode == "pin";
        private void SetMode(string m)
        {
            DebugLog.Method("mode " + m);
            _mode = m; Password = string.Empty; _pin = string.Empty; RefreshPin(); ClearError();
            OnPropertyChanged(nameof(IsPassword)); OnPropertyChanged(nameof(IsPin));
            ResetPasswordBox?.Invoke();
        }

        public string Password
        {
            get => _password;
            // Only a real change clears the error and tries a sign-in, so typing the last correct
            // character completes the login without a button.
            set { if (Set(ref _password, value)) { ClearError(); TryAutoSignIn(); } }
        }
        private void PinKey(string d)
        {
            DebugLog.Method("len " + _pin.Length);
            // Null or empty key values are ignored; any other string is appended as given.
            if (string.IsNullOrEmpty(d)) return;    // niet-cijfer gefilterd in de view
            _pin += d; RefreshPin(); ClearError(); TryAutoSignIn();
        }
        private void RefreshPin()
        {
            Dots.Clear();
            // At least four dots are shown; for example, two digits give four dots with the first
            // two true, and six digits give six dots.
            int n = Math.Max(4, _pin.Length);
            for (int i = 0; i < n; i++) Dots.Add(i < _pin.Length);
        }

        public bool ErrorVisible { get => _errorVisible; set => Set(ref _errorVisible, value); }
        public string ErrorText { get => _errorText; set => Set(ref _errorText, value); }
        private bool _errorVisible;
        private string _errorText;
        /// <summary>
        /// Resets only while an error is showing, so ordinary keystrokes raise no extra property
        /// changes.
        /// </summary>
        private void ClearError() { if (ErrorVisible) { ErrorVisible = false; ErrorText = string.Empty; } }

        /// <summary>
        /// Meldt de medewerker automatisch aan zodra de ingetypte code klopt
        /// (wachtwoord, of pincode vanaf het 4e cijfer) — geen aparte knop nodig.
        /// </summary>
        private void TryAutoSignIn()
        {
            DebugLog.Method("emp " + _selected?.Id + " · mode " + _mode);
            // Nothing is tried in preview (no connected user), with no selection, or for a row
            // without an Employee.
            if (_user == null || _selected == null) return;
            Employee emp = _selected.Employee;
            if (emp == null) return;
            bool ok;
            try
            {
                if (_mode == "pin")
                {
                    // The PIN is checked from the fourth digit on and again on every later digit;
                    // for example, "0042" parses to 42. A PIN too long for int fails TryParse and
                    // is not accepted.
                    ok = _pin.Length >= 4 && int.TryParse(_pin, out int code) && emp.VerifyLoginCode(code);
                }
                else
                {
                    // The password check here passes owner -1 and AppType.UNKNOWN; SignIn then
                    // checks again with the employee's OwnerId and the machine name.
                    ok = _password.Length > 0 && emp.LoginEmployee(_password, -1, AppType.UNKNOWN, "", "", "7.0.0.90");
                }
            }
            catch { ok = false; }
            // An exception during the check counts as a failed attempt, so no error text appears
            // until the code is right.
            if (ok) SignIn();
        }

        private void SignIn()
        {
            DebugLog.Method("emp " + _selected?.Id + " · mode " + _mode);
            // Error texts show through ErrorText and ErrorVisible and are cleared by the next
            // keystroke, selection or mode change.
            if (_selected == null) { Error("Selecteer een account"); return; }
            // Without a connected user (preview), SignedIn is raised with no check and Result
            // stays unset.
            if (_user != null)
            {
                var emp = _selected.Employee;            // de échte medewerker uit de basis
                if (emp == null) { Error("Onbekend account"); return; }
                bool ok;
                try
                {
                    if (_mode == "pin")
                    {
                        // The PIN login passes the employee's own OwnerId and the connected user's
                        // ComputerName.
                        ok = int.TryParse(_pin, out int code)
                          && emp.LoginEmployeeCode(code, emp.OwnerId, AppType.BARTENDER, _user.ComputerName, "", "7.0.0.90");
                    }
                    else
                    {
                        ok = emp.LoginEmployee(_password ?? string.Empty, emp.OwnerId, AppType.BARTENDER, _user.ComputerName, "", "7.0.0.90");
                    }
                }
                catch { ok = false; }
                // A failure, including an exception, leaves CurrentEmployee and Result unchanged
                // and shows the text for the current mode.
                if (!ok) { Error(_mode == "pin" ? "Onjuiste pincode" : "Onjuist wachtwoord"); return; }
                _user.CurrentEmployee = emp;                       // rest van de app werkt met deze medewerker
                Result = emp;
            }
            SignedIn?.Invoke();
        }

        /// <summary>
        /// Aanmelding van een elders al gecontroleerde medewerker: dezelfde
        /// afloop als <see cref="SignIn"/>, alleen zonder wachtwoordcontrole.
        /// </summary>
        public void AdminSignIn(Employee emp)
        {
            DebugLog.Method("emp " + emp?.Id + " · " + emp?.FullName);
            // A null employee is ignored without showing any error.
            if (emp == null) return;
            if (_user != null) _user.CurrentEmployee = emp;
            Result = emp;
            SignedIn?.Invoke();
        }


        private void Error(string message) { ErrorText = message; ErrorVisible = true; }

        /// <summary>
        /// Toont een foutmelding voor een geweigerde scan.
        /// </summary>
        public void RejectScan(string message) => Error(message);

        /// <summary>Laadt de actieve medewerkers die dit scherm toont.</summary>
        private void LoadEmployees()
        {
            DebugLog.Method("picker " + _picker);
            // The counting runs only while DebugLog captures, because it enumerates the employees
            // twice more.
            if (DebugLog.Capturing && _user != null)
            {
                int actief = _user.Employees.Count(x => x.Active);
                int boekbaar = _user.Employees.Count(x => x.Active && SafeAllowBarTender(x));
                DebugLog.Info(actief + " actieve medewerkers · " + boekbaar
                              + " met AllowBarTender · dit scherm (" + (_picker ? "picker" : "login") + ") toont "
                              + (_picker ? actief : boekbaar), "Login");
            }
            // Picker mode lists every active employee; login mode also requires app access. Rows
            // are sorted by full name in the current culture, ignoring case.
            foreach (var e in _user.Employees.Where(x => x.Active && (_picker || SafeAllowBarTender(x)))
                                             .OrderBy(x => x.FullName, StringComparer.CurrentCultureIgnoreCase))
            {
                _all.Add(new LoginAccountVm
                {
                    Employee = e,
                    Id = e.Id.ToString(),
                    Name = e.FullName,
                    Role = RoleOf(e),
                    Initials = InitialsOf(e),
                    HasPhoto = e.HasImage
                });
            }
            // Photos load after all rows exist, so each row can show its initials until its photo
            // arrives.
            LoadPhotos();
        }

        /// <summary>
        /// De foto's worden los van de accountlijst op de achtergrond geladen.
        /// Alleen de gedecodeerde bitmaps gaan tussen threads; het zetten van de
        /// foto gebeurt op de UI-thread.
        /// </summary>
        private void LoadPhotos()
        {
            var lWithPhoto = _all.Where(a => a.HasPhoto && a.Employee != null).ToList();
            if (lWithPhoto.Count == 0) return;
            // The dispatcher of the calling thread is captured here, so each decoded photo is
            // assigned on that thread.
            var lDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            // Photos are decoded one after another on a pool thread; a failure for one account is
            // logged and the loop continues with the next.
            _ = System.Threading.Tasks.Task.Run(() =>
            {
                foreach (var lAccount in lWithPhoto)
                {
                    try
                    {
                        BitmapImage lPhoto = BitmapUtil.FromBytes(lAccount.Employee.ImageRaw, 400);
                        if (lPhoto != null)
                            lDispatcher.BeginInvoke((Action)(() => lAccount.Photo = lPhoto));
                    }
                    catch (Exception ex) { DebugLog.Warn("aanmelden: foto " + lAccount.Id + ": " + ex.Message, "Login"); }
                }
            });
        }

        /// <summary>
        /// Mag de medewerker deze app gebruiken?
        /// </summary>
        private static bool SafeAllowBarTender(Employee e) => EmployeeAccess.HasAppAccess(e);

        /// <summary>Omschrijving van de toegangsgroep van de medewerker.</summary>
        private static string RoleOf(Employee e)
        {
            // Any exception while reading the access group gives an empty role rather than failing
            // the whole load.
            try { return e.AccessGroupId is int id ? e.AccessGroup?.Description ?? string.Empty : string.Empty; }
            catch { return string.Empty; }
        }

        /// <summary>Initialen van de medewerker.</summary>
        private static string InitialsOf(Employee e)
        {
            // Stored initials take priority and are uppercased; otherwise they are derived from
            // the full name.
            if (!string.IsNullOrWhiteSpace(e.Initials)) return e.Initials.ToUpperInvariant();
            return Ini(e.FullName);
        }
        private static string Ini(string name)
        {
            if (string.IsNullOrWhiteSpace(name)) return "?";
            var p = name.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // A single word gives its first two characters, for example "bar" becomes "BA"; two or
            // more words give the first letter of each of the first two, for example "alpha beta"
            // becomes "AB".
            if (p.Length < 2) return name.Substring(0, Math.Min(2, name.Length)).ToUpperInvariant();
            return (p[0].Substring(0, 1) + p[1].Substring(0, 1)).ToUpperInvariant();
        }

        /// <summary>Voorbeeldaccounts voor de UI-preview.</summary>
        private void LoadPreview()
        {
            // Preview rows use the name as Id and have no Employee, so TryAutoSignIn and SignIn
            // never verify credentials for them.
            N("Jonas Verhaegen", "Receptie", true);
            N("Lotte Vermeulen", "Trainer", true);
            N("Sam De Backer", "Trainer", false);
            N("Nora El Amrani", "Onthaal", true);
            N("Tom Janssen", "Manager", true);
            N("Aya Haddad", "Trainer", false);
            N("Bram Wouters", "Bar", false);
            N("Inge Maes", "Receptie", true);
            N("Yusuf Öztürk", "Trainer", false);
            N("Charlotte Dubois", "Onthaal", true);
            N("Daan Peeters", "Bar", false);
            N("Fatima Cherif", "Receptie", true);
            N("Robbe Claeys", "Trainer", false);
            N("Elena Popescu", "Manager", true);
            N("Milan Jacobs", "Bar", false);
            N("Sara Willems", "Onthaal", true);
        }
        /// <summary>
        /// Adds one preview row; the bool only sets HasPhoto, and no photo is loaded for these rows
        /// because LoadPhotos runs only from LoadEmployees.
        /// </summary>
        private void N(string n, string r, bool p) => _all.Add(new LoginAccountVm { Id = n, Name = n, Role = r, Initials = Ini(n), HasPhoto = p });
    }
}
