/*
 * Runs a WPF employee sign-in screen. It builds a name-sorted roster of club-listed employees as
 * tiles, filters them by search text, and shows employees who signed in recently in their own row.
 * Selecting a tile clears any credential and picks PIN or password entry by whether the employee
 * has a login code. Each entered digit and each password change tries verification, and a match
 * starts the sign-in. All sign-in paths go through RunBusy, which shows an overlay and then runs
 * the credential check, access check and clock-in on the dispatcher; on success the employee
 * becomes Result and SignedIn is raised.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
	// One account tile (initials + role + optional photo).
	public class LoginAccountVm : ObservableObject
	{
		public Employee Employee { get; set; }
		/// <summary>
		/// Id holds the employee id as text, and LoadRecent finds recent employees by comparing
		/// against the string form of their ids.
		/// </summary>
		public string Id { get; set; }
		public string Name { get; set; }
		public string Role { get; set; }
		public string Initials { get; set; }
		/// <summary>
		/// HasPhoto marks the tiles LoadPhotos decodes an image for; Photo stays null until that
		/// image arrives, so ShowPhoto is false in the meantime.
		/// </summary>
		public bool HasPhoto { get; set; }
		ImageSource _photo;
		/// <summary>
		/// ShowPhoto is derived from _photo and has no setter, so it is notified here whenever
		/// Photo changes.
		/// </summary>
		public ImageSource Photo { get { return _photo; } set { if (Set(ref _photo, value, "Photo")) OnPropertyChanged("ShowPhoto"); } }
		public bool ShowPhoto { get { return _photo != null; } }
		bool _isSelected;
		public bool IsSelected { get { return _isSelected; } set { Set(ref _isSelected, value, "IsSelected"); } }
	}

	// Account picker + PIN/password + on-screen keypad. Opens the chosen employee's
	// shift: credentials -> access check -> clock in.
	public class EmployeeLoginViewModel : ObservableObject
	{
		/// <summary>
		/// May be null; then no roster or recent list loads, and TryAutoSignIn and SignIn do
		/// nothing beyond the selection check.
		/// </summary>
		readonly ConnectedUser _user;
		/// <summary>
		/// Recent window: employees signed in during the 8 hours before _user.Now.
		/// </summary>
		const int RecentHours = 8;

		/// <summary>
		/// Set only in FinishSignIn, after the access check and clock-in have both succeeded.
		/// </summary>
		public Employee Result { get; private set; }
		public ICommand SelectCommand { get; }
		public ICommand SwitchAccountCommand { get; }
		public ICommand UsePinCommand { get; }
		public ICommand UsePasswordCommand { get; }
		public ICommand PinKeyCommand { get; }
		public ICommand PinBackspaceCommand { get; }
		public ICommand PinClearCommand { get; }
		public ICommand SignInCommand { get; }
		public event Action SignedIn;
		/// <summary>
		/// Raised on every selection or mode change so the view can clear its own password input.
		/// </summary>
		public event Action ResetPasswordBox;

		Club Club { get { return _user?.CurrentClub; } }
		/// <summary>
		/// Falls back to 0 when there is no user or no current club.
		/// </summary>
		int ClubId { get { return _user?.CurrentClub?.Id ?? 0; } }

		/// <summary>
		/// Full roster; VisibleAccounts and RecentAccounts hold the same LoginAccountVm instances,
		/// so IsSelected set through _all shows in both lists.
		/// </summary>
		readonly List<LoginAccountVm> _all = new List<LoginAccountVm>();
		public ObservableCollection<LoginAccountVm> VisibleAccounts { get; } = new ObservableCollection<LoginAccountVm>();
		public ObservableCollection<LoginAccountVm> RecentAccounts { get; } = new ObservableCollection<LoginAccountVm>();
		/// <summary>
		/// One entry per PIN placeholder, true where a digit has been entered.
		/// </summary>
		public ObservableCollection<bool> Dots { get; } = new ObservableCollection<bool>();

		string _search = string.Empty;
		public string Search { get { return _search; } set { if (Set(ref _search, value, "Search")) ApplyFilter(); } }
		public bool NoResults { get { return VisibleAccounts.Count == 0; } }
		/// <summary>
		/// The recent row is hidden while any non-blank search text is present.
		/// </summary>
		public bool HasRecent { get { return RecentAccounts.Count > 0 && string.IsNullOrWhiteSpace(_search); } }

		int _accountColumns = 3;
		public int AccountColumns { get { return _accountColumns; } set { Set(ref _accountColumns, value, "AccountColumns"); } }

		/// <summary>
		/// Either "password" or "pin"; Select switches it per employee.
		/// </summary>
		string _mode = "password";
		string _password = string.Empty;
		string _pin = string.Empty;

		public EmployeeLoginViewModel(ConnectedUser user)
		{
			_user = user;
			// The roster must load before LoadRecent, because recent ids are resolved against
			// _all.
			if (_user != null) LoadEmployees();
			LoadRecent();
			SelectCommand = new RelayCommand(o => Select(o as LoginAccountVm));
			SwitchAccountCommand = new RelayCommand(() => Select(null));
			UsePinCommand = new RelayCommand(() => SetMode("pin"));
			UsePasswordCommand = new RelayCommand(() => SetMode("password"));
			PinKeyCommand = new RelayCommand(o => PinKey(o as string));
			// Backspace on an empty PIN changes nothing; unlike PinKey, it does not try an
			// automatic sign-in.
			PinBackspaceCommand = new RelayCommand(() => { if (_pin.Length > 0) { _pin = _pin.Substring(0, _pin.Length - 1); RefreshPin(); ClearError(); } });
			PinClearCommand = new RelayCommand(() => { _pin = string.Empty; RefreshPin(); ClearError(); });
			SignInCommand = new RelayCommand(_ => SignIn());
			// With an empty search, VisibleAccounts receives the whole roster; RefreshPin draws
			// four empty dots.
			ApplyFilter();
			RefreshPin();
		}

		// Search on name or role.
		void ApplyFilter()
		{
			IEnumerable<LoginAccountVm> src = _all;
			if (!string.IsNullOrWhiteSpace(_search))
			{
				// Case-insensitive substring match on name or role, so "bar" matches a role of
				// "Barman".
				string q = _search.Trim();
				src = _all.Where(a => (a.Name != null && a.Name.IndexOf(q, StringComparison.OrdinalIgnoreCase) >= 0)
					|| (a.Role != null && a.Role.IndexOf(q, StringComparison.OrdinalIgnoreCase) >= 0));
			}
			// VisibleAccounts is rebuilt in full, and NoResults and HasRecent are notified because
			// they read this collection and the search text.
			VisibleAccounts.Clear();
			foreach (LoginAccountVm a in src) VisibleAccounts.Add(a);
			OnPropertyChanged("NoResults"); OnPropertyChanged("HasRecent");
		}

		// Employees logged in within the last RecentHours, intersected with the roster.
		void LoadRecent()
		{
			RecentAccounts.Clear();
			if (_user != null)
			{
				try
				{
					// A null result is treated as no ids. Ids missing from the roster are skipped,
					// duplicates are added once, and the order of the returned ids is kept.
					var ids = _user.LoginFactory.GetEmployeeIdsLoggedInSince(_user.Now.AddHours(-RecentHours)) ?? new List<int>();
					foreach (int id in ids)
					{
						LoginAccountVm a = _all.FirstOrDefault(x => x.Id == id.ToString());
						if (a != null && !RecentAccounts.Contains(a)) RecentAccounts.Add(a);
					}
				}
				catch { /* roster just renders empty; never block sign-in */ }
			}
			OnPropertyChanged("HasRecent");
		}

		LoginAccountVm _selected;
		public LoginAccountVm Selected { get { return _selected; } private set { if (Set(ref _selected, value, "Selected")) { OnPropertyChanged("HasSelection"); OnPropertyChanged("NoSelection"); } } }
		public bool HasSelection { get { return _selected != null; } }
		public bool NoSelection { get { return _selected == null; } }

		void Select(LoginAccountVm a)
		{
			// Only the tile equal by reference to a is marked; passing null clears every mark.
			foreach (LoginAccountVm x in _all) x.IsSelected = ReferenceEquals(x, a);
			Selected = a;
			Password = string.Empty; _pin = string.Empty; RefreshPin(); ClearError();
			// PIN mode only when the employee has a login code, otherwise password, which is also
			// used for a null selection.
			SetMode(a?.Employee != null && a.Employee.HasLoginCode ? "pin" : "password");
			if (ResetPasswordBox != null) ResetPasswordBox();
			// No credential at all: sign in with no prompt.
			Employee lEmp = a?.Employee;
			// An employee with neither a password nor a login code signs in straight from the tile
			// tap, with the access check still applied.
			if (lEmp != null && !lEmp.HasPassword && !lEmp.HasLoginCode)
				CompleteSignIn(lEmp);
		}

		// IsPin/IsPassword drive the keypad + password box UI.
		string _signingInText = string.Empty;
		public bool IsPassword { get { return _mode == "password"; } }
		public bool IsPin { get { return _mode == "pin"; } }
		/// <summary>
		/// Both credentials are wiped on each mode change, so nothing typed carries across modes.
		/// </summary>
		void SetMode(string m) { _mode = m; Password = string.Empty; _pin = string.Empty; RefreshPin(); ClearError(); OnPropertyChanged("IsPassword"); OnPropertyChanged("IsPin"); if (ResetPasswordBox != null) ResetPasswordBox(); }

		public string Password { get { return _password; } set { if (Set(ref _password, value, "Password")) { ClearError(); TryAutoSignIn(); } } }
		/// <summary>
		/// Null or empty keys are ignored. Digits are appended with no length limit, and
		/// non-numeric text fails int.TryParse later.
		/// </summary>
		void PinKey(string d) { if (string.IsNullOrEmpty(d)) return; _pin += d; RefreshPin(); ClearError(); TryAutoSignIn(); }
		/// <summary>
		/// n is max(4, length): two digits give true, true, false, false; six digits give six true
		/// dots.
		/// </summary>
		void RefreshPin() { Dots.Clear(); int n = Math.Max(4, _pin.Length); for (int i = 0; i < n; i++) Dots.Add(i < _pin.Length); }

		bool _errorVisible;
		string _errorText;
		public bool ErrorVisible { get { return _errorVisible; } set { Set(ref _errorVisible, value, "ErrorVisible"); } }
		public string ErrorText { get { return _errorText; } set { Set(ref _errorText, value, "ErrorText"); } }
		/// <summary>
		/// Clears only when an error is showing, which avoids needless notifications on every
		/// keystroke.
		/// </summary>
		void ClearError() { if (ErrorVisible) { ErrorVisible = false; ErrorText = string.Empty; } }

		// Auto-submit once the credential verifies (PIN from 4 digits / non-empty password).
		void TryAutoSignIn()
		{
			if (_user == null || _selected == null) return;
			Employee emp = _selected.Employee; if (emp == null) return;
			bool ok;
			// Any exception during verification counts as a failed check, so typing never throws.
			try
			{
				if (_mode == "pin")
				{
					int code;
					// Needs at least four characters that parse as an int. For example, "0123" is
					// checked as 123, and a value beyond int range fails to parse.
					ok = _pin.Length >= 4 && int.TryParse(_pin, out code) && emp.VerifyLoginCode(code);
				}
				else
				{
					ok = _password.Length > 0 && emp.LoginEmployee(_password, -1, AppType.TORVENO, "", "", "7.0.0.90");
				}
			}
			catch { ok = false; }
			// A match runs the full SignIn, which checks the credential again through the login
			// call for the club.
			if (ok) SignIn();
		}

		// The busy overlay shows before the blocking DB work; the work itself runs on the
		// UI thread.
		public string SigningInText { get { return _signingInText; } private set { Set(ref _signingInText, value, "SigningInText"); } }

		// Employees without any credential: the tile tap is the sign-in.
		void CompleteSignIn(Employee e)
		{
			// Ignored while another sign-in is running.
			if (IsSigningIn) return;
			RunBusy(e, () => { ReleaseNoteWindow.AdminSession = false; return FinishSignIn(e, true); });
		}

		void SignIn()
		{
			if (IsSigningIn) return;
			if (_selected == null) { Error(T.Get("msgPleaseSelectAnyAccount")); return; }
			if (_user == null) return;
			Employee e = _selected.Employee; if (e == null) { Error("Onbekend account"); return; }
			RunBusy(e, () =>
			{
				ReleaseNoteWindow.AdminSession = false;
				bool ok;
				try
				{
					if (_mode == "pin")
					{
						// Unlike TryAutoSignIn, this path does not require four digits, so a
						// shorter PIN can be submitted explicitly.
						int code; ok = int.TryParse(_pin, out code) && e.LoginEmployeeCode(code, ClubId, AppType.BARTENDER, _user.ComputerName, "", "7.0.0.90");
					}
					else
					{
						ok = e.LoginEmployee(_password ?? string.Empty, ClubId, AppType.BARTENDER, _user.ComputerName, "", "7.0.0.90");
					}
				}
				catch { ok = false; }
				// Returning false lets RunBusy reset IsSigningIn so the user can retry.
				if (!ok) { Error(_mode == "pin" ? "Onjuiste pincode" : "Onjuist wachtwoord"); return false; }
				return FinishSignIn(e, true);
			});
		}

		/// <summary>
		/// Steps run in a fixed order: access check (optional), clock-in, current employee and
		/// Result, SignedIn, then EmployeeSignIn.Raise with the clock warning. Any failure shows an
		/// error and returns false with Result unchanged.
		/// </summary>
		bool FinishSignIn(Employee e, bool aCheckAccess)
		{
			string accessWarning;
			if (aCheckAccess)
			{
				string lError = EmployeeAccess.SignInError(e, Club);
				if (lError != null) { Error(lError); return false; }
			}
			if (!EmployeeSignIn.Clock(_user, e, out accessWarning)) { Error(T.Or("msgError", "Fout")); return false; }
			if (_user != null) _user.CurrentEmployee = e;
			Result = e;
			if (SignedIn != null) SignedIn();
			EmployeeSignIn.Raise(e, accessWarning);
			return true;
		}

		// Admin mode: no access checks, admin flag set first.
		public void AdminSignIn(Employee emp)
		{
			if (emp == null || IsSigningIn) return;
			// Admin path: AdminSession is set to true and the access check is skipped.
			RunBusy(emp, () => { ReleaseNoteWindow.AdminSession = true; return FinishSignIn(emp, false); });
		}

		bool _isSigningIn;
		public bool IsSigningIn { get { return _isSigningIn; } private set { Set(ref _isSigningIn, value, "IsSigningIn"); } }

		// Shows the overlay, lets it paint, switches to the wait cursor and only then runs
		// the blocking work (synchronously, on the UI thread).
		void RunBusy(Employee e, Func<bool> aWork)
		{
			// "{0}" is replaced with the full name, and with an empty string when no employee is
			// given.
			SigningInText = T.Or("msgsigningin", "Aanmelden als {0}…").Replace("{0}", e != null ? e.FullName : string.Empty);
			IsSigningIn = true;
			Mouse.OverrideCursor = Cursors.Wait;
			Dispatcher lDispatcher = Dispatcher.CurrentDispatcher;
			// Queued at Background priority so the overlay and wait cursor render before the
			// blocking work runs on this same thread.
			lDispatcher.BeginInvoke(new Action(() =>
			{
				bool lOk = false;
				try { lOk = aWork(); }
				catch (Exception ex) { DebugLog.Warn("aanmelden: " + ex, "Login"); Error(ex.Message); }
				finally
				{
					// After success IsSigningIn stays true, so further sign-in attempts remain
					// blocked.
					if (!lOk) IsSigningIn = false;
					// Return the cursor once WPF has settled.
					lDispatcher.BeginInvoke(new Action(() => Mouse.OverrideCursor = null), DispatcherPriority.ApplicationIdle);
				}
			}), DispatcherPriority.Background);
		}

		void Error(string message) { ErrorText = message; ErrorVisible = true; }

		// Roster = employees listed for this club, sorted by name.
		void LoadEmployees()
		{
			// Only employees that IsListed accepts for this club, ordered by full name with
			// culture-aware, case-insensitive comparison.
			foreach (Employee emp in _user.Employees.Where(x => EmployeeAccess.IsListed(x, ClubId)).OrderBy(x => x.FullName, StringComparer.CurrentCultureIgnoreCase))
			{
				_all.Add(new LoginAccountVm
				{
					Employee = emp,
					Id = emp.Id.ToString(),
					Name = emp.FullName,
					Role = RoleOf(emp),
					Initials = InitialsOf(emp),
					HasPhoto = emp.HasImage
				});
			}
			LoadPhotos();
		}

		// Thumbnails off the critical path: decoded on a background thread and assigned
		// back on the UI thread.
		void LoadPhotos()
		{
			var lWithPhoto = _all.Where(a => a.HasPhoto && a.Employee != null).ToList();
			// No background task is started when no tile has a photo.
			if (lWithPhoto.Count == 0) return;
			Dispatcher lDispatcher = Dispatcher.CurrentDispatcher;
			System.Threading.Tasks.Task.Run(() =>
			{
				foreach (LoginAccountVm a in lWithPhoto)
				{
					try
					{
						ImageSource lSource = CheckInIcons.FromBytes(a.Employee.ImageRaw);
						// The image is assigned through the captured UI dispatcher; a null result
						// leaves the tile on its initials.
						if (lSource != null) lDispatcher.BeginInvoke(new Action(() => a.Photo = lSource));
					}
					catch (Exception ex)
					{
						// A failed decode is logged per employee, and the loop continues with the
						// rest.
						DebugLog.Warn("aanmelden: foto " + a.Id + ": " + ex.Message, "Login");
					}
				}
			});
		}

		static string RoleOf(Employee e)
		{
			// Empty when there is no access group, no description, or the lookup throws.
			try { return e.AccessGroupId.HasValue ? (e.AccessGroup?.Description ?? string.Empty) : string.Empty; }
			catch { return string.Empty; }
		}

		static string InitialsOf(Employee e)
		{
			// Stored initials win and are upper-cased; otherwise they are derived from the full
			// name.
			if (!string.IsNullOrWhiteSpace(e.Initials)) return e.Initials.ToUpperInvariant();
			return Ini(e.FullName);
		}

		static string Ini(string name)
		{
			if (string.IsNullOrWhiteSpace(name)) return "?";
			string[] p = name.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			// "jan de vries" gives "JD", "anna" gives "AN", "x" gives "X", and a blank name gives
			// "?".
			if (p.Length < 2) return name.Substring(0, Math.Min(2, name.Length)).ToUpperInvariant();
			return (p[0].Substring(0, 1) + p[1].Substring(0, 1)).ToUpperInvariant();
		}
	}
}
