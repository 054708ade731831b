/*
 * Drives a check-in desk screen: it turns a scanned or typed code into a member lookup, a check-in
 * or check-out, a result card, a row in today's list and a decision on whether the gate should
 * open. CheckIn is the central path. It first filters out article barcodes, the staff overrule
 * code, command words and single-use QR codes. It then loads a Member, lets that object perform
 * the check-in, fills the card through SetMemberInfo and SetResult, logs a row through
 * AddLoggingRow, picks a sound and signals the check-in point. The _member field is shared by the
 * card, CheckIn, the CheckOut overloads, ShowRemote and ShowMember, so the card shows whichever of
 * these last set it. Club parameters read through Param steer most choices, the view supplies
 * dialogs and side effects through the delegate properties, and the gate methods turn device
 * settings into a broadcast, an HTTP call or a local controller action.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using Newtonsoft.Json;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.Logon;

namespace TorveNo
{
    /// <summary>
    /// View model behind the check-in screen; Set from ObservableObject returns whether a value
    /// really changed, which the setters below use to persist toggles or notify dependent
    /// properties only on a real change.
    /// </summary>
    public class CheckInViewModel : ObservableObject
    {
        private readonly ConnectedUser _user;
        private readonly CheckInDesk _desk;
        private readonly ClientSettings _settings;
        /// <summary>
        /// Member on the card and subject of the last check-in, check-out or display; null when the
        /// card is empty. CurrentContractStatus caches against this exact object reference.
        /// </summary>
        private Member _member;
        /// <summary>
        /// True only while CheckInFromFile runs; passed to MustChooseSubscription so the
        /// subscription question can be forced for file check-ins.
        /// </summary>
        private bool _alwaysAskSub;
        /// <summary>
        /// Used twice: as the lower bound for AutoRefreshSeconds and as the window in seconds in
        /// which a repeated scan of the same member is ignored.
        /// </summary>
        private const int cMinAutoRefreshSeconds = 5;
        /// <summary>
        /// Together with _lastCheckInStamp this holds the last processed scan; the initial -1 and
        /// DateTime.MinValue mean the first scan can never fall inside the repeat window.
        /// </summary>
        private int _lastMemberId = -1;
        private DateTime _lastCheckInStamp = DateTime.MinValue;
        /// <summary>
        /// Text for ResultSource such as "via scanner" or "via app (QR)"; set at the start of
        /// CheckIn and ShowRemote and used by SetResult when no explicit source is passed.
        /// </summary>
        private string _scanSource = string.Empty;

        /// <summary>
        /// Yes/no question to the user; CheckIn treats a false answer as a refusal to check the
        /// member in a second time today.
        /// </summary>
        public Func<string, bool> Ask { get; set; }
        /// <summary>
        /// Shows the subscription choices and returns the chosen id, or null to abort the check-in
        /// without result.
        /// </summary>
        public Func<Member, List<CheckInSubChoice>, int?> ChooseSubscription { get; set; }
        /// <summary>
        /// Returns true when the member file was shown; CheckIn then plays no sound.
        /// </summary>
        public Func<Member, bool> ShowMemberFile { get; set; }
        /// <summary>
        /// Receives the error text of a failed automatic ticket print.
        /// </summary>
        public Action<string> Warn { get; set; }
        /// <summary>
        /// Called with the member id after a check-in in only-check mode, so the view can open that
        /// member.
        /// </summary>
        public Action<int> OpenMember { get; set; }
        /// <summary>
        /// Raised near the end of a completed, non-show-only CheckIn with the member that was
        /// processed.
        /// </summary>
        public event Action<Member> MemberCheckedIn;
        /// <summary>
        /// Raised with 1 for the overrule code, or with the employee id when an unknown code turns
        /// out to be an employee barcode.
        /// </summary>
        public event Action<int> EmployeeScanned;
        /// <summary>
        /// Raised from UpdateCount with the number of distinct people in Rows.
        /// </summary>
        public event Action<int> CountChanged;
        /// <summary>
        /// Barcode van een artikel? Ja? Dan verkoopt het scherm dit via de
        /// POS-kaart, nooit via het lidnummer. Zo vervuilt een artikelscan nooit
        /// de aanwezighedenlijst.
        /// </summary>
        public Func<string, bool> BarArticle { get; set; }
        /// <summary>
        /// Invoked by the command word IMPORTSMS typed or scanned into the input field; StartTester
        /// likewise by CHECKINTESTER.
        /// </summary>
        public Action OpenSmsImport { get; set; }
        public Action StartTester { get; set; }

        #region History / today list
        /// <summary>
        /// Today's list: rebuilt by LoadHistoryAsync, extended or updated by AddLoggingRow and
        /// AddHubCheckIn; UpdateCount derives every counter from it.
        /// </summary>
        public ObservableCollection<CheckInRowVm> Rows { get; } = new ObservableCollection<CheckInRowVm>();
        /// <summary>
        /// Cost lines of the member on the card, rebuilt by SetMemberInfo and emptied by ResetCard.
        /// </summary>
        public ObservableCollection<CheckInCostVm> Costs { get; } = new ObservableCollection<CheckInCostVm>();

        /// <summary>Van welk lid op dit moment de resultaatkaart getoond wordt; zonder lid is dit -1.</summary>
        public int CardMemberId { get; private set; } = -1;

        /// <summary>
        /// The three toggles are written to their backing fields, not through the properties, so
        /// loading them never triggers SaveParam or a settings write; ResetCard then puts the card
        /// in the ready state.
        /// </summary>
        public CheckInViewModel(ConnectedUser aUser, ClientSettings aSettings)
        {
            _user = aUser;
            _settings = aSettings;
            _desk = new CheckInDesk(aUser);
            _playSound = Param("checkin_silent") == "1";
            // OnlyCheck comes from local client settings rather than a club parameter; null
            // settings or any exception leave it off.
            try { _onlyCheck = _settings?.CheckInOnlyCheck ?? false; } catch { _onlyCheck = false; }
            _hideCode = Param("checkin_hide_code") == "1";
            ResetCard();
        }
        #endregion
        #region Access and gate
        /// <summary>
        /// May be null before login; ClubId then falls back to 0 and LoadHistoryAsync does nothing.
        /// </summary>
        public Club Club => _user.CurrentClub;
        private int ClubId => Club?.Id ?? 0;
        /// <summary>
        /// Only an employee with a positive id counts, so every Can* property below is false
        /// without a logged-in employee.
        /// </summary>
        private Employee Employee => _user.CurrentEmployee != null && _user.CurrentEmployee.Id > 0 ? _user.CurrentEmployee : null;

        /// <summary>Een klubparameter; een ontbrekende instelling is geen fout.</summary>
        private string Param(string aName)
        {
            // Both a missing value and a failing lookup read as an empty string, so a test such as
            // Param(x) == "1" treats an unset parameter as off.
            try { return _user.GetParameterValue(aName, ClubId) ?? string.Empty; }
            catch { return string.Empty; }
        }
        /// <summary>Het check-inpunt van dit toestel; zonder geldige instelling punt 3.</summary>
        public ClientDisplay Point
        {
            get
            {
                try
                {
                    int lId = _settings?.TorveNoDisplayId ?? 0;
                    // Example: TorveNoDisplayId 7 present in ClientDisplays gives point 7; id 7
                    // absent, or null settings giving 0, falls back to point 3; any exception
                    // gives null, which callers check before use.
                    return _user.ClientDisplays.Contains(lId) ? _user.ClientDisplays.FindById(lId) : _user.ClientDisplays.FindById(3);
                }
                catch
                {
                    return null;
                }
            }
        }
        public string Title
        {
            get
            {
                string lClubName = Club?.Description ?? string.Empty;
                var lPoint = Point;
                // A point whose description contains PLANNER, in any case, or no point at all
                // gives "club · check-in label"; otherwise the title is "club · point
                // description".
                return lPoint != null && !(lPoint.Description ?? string.Empty).ToUpper().Trim().Contains("PLANNER") ? lClubName + " · " + lPoint.Description : lClubName + " · " + T.Get("lblCheckIn");
            }
        }

        public bool CanSearchMember => Employee?.AllowMember ?? false;
        /// <summary>
        /// Settings need both the member right and the settings right.
        /// </summary>
        public bool CanSettings => (Employee?.AllowMember ?? false) && (Employee?.AllowSettings ?? false);
        public bool CanDelete => Employee?.AllowCheckInDelete ?? false;
        public bool CanShowVisits => Employee?.AllowCheckInSearch ?? false;
        public bool ShowOpenGate => Point?.ShowCheckInButton ?? false;
        public bool ShowOpenGateOut => Point?.ShowCheckOutButton ?? false;
        /// <summary>Of de uitcheck-kolom zelf getoond wordt; zonder uitcheckpunten telt de kolom niet mee.</summary>
        public bool ShowCheckOutColumn => Param("checkout_enabled") != "0";
        /// <summary>Of hier uitgecheckt wordt, niet enkel achteraf gecheckt.</summary>
        public bool UsesCheckOut => Param("checkout_enabled") == "1";
        /// <summary>Of de reserveringskolom getoond wordt; standaard uit.</summary>
        public bool ShowReservationsColumn => Param("checkin_show_reservations") == "1";

        /// <summary>Focus na elke scan terug naar het invoerveld.</summary>
        public bool AutoFocus => Param("checkin_auto_focus") == "1";

        /// <summary>Ververstermijn van het overzicht in seconden; 0 laat staan.</summary>
        public int AutoRefreshSeconds
        {
            get
            {
                // Example: "3" becomes 5 through the minimum below, "30" stays 30, and "", "abc",
                // "0" or "-2" give 0, meaning no automatic refresh.
                if (!int.TryParse(Param("checkin_club_refresh"), out int lSeconds) || lSeconds <= 0) 
                    return 0;
                return Math.Max(lSeconds, cMinAutoRefreshSeconds);
            }
        }

        /// <summary>Of de check-in via de API loopt.</summary>
        public bool CheckInViaApi => Param("torveno_checkin_via_api") == "1";

        /// <summary>Herevalueert alles waar <see cref="Club"/>, <see cref="Point"/> of <see cref="Employee"/> meespeelt, na inloggen.</summary>
        public void RefreshAccess()
        {
            // Raises a change for each listed property so bindings re-read values that depend on
            // the club, point or employee after a login.
            foreach (var lProperty in new[] { nameof(Club), nameof(Title), nameof(CanSearchMember), nameof(CanSettings), nameof(CanDelete),
                nameof(CanShowVisits), nameof(ShowOpenGate), nameof(ShowOpenGateOut), nameof(ShowCheckOutColumn), nameof(ShowReservationsColumn) })
                OnPropertyChanged(lProperty);
        }
        #endregion
        #region Input mode
        // De drie schakelaars in de balk.
        private bool _playSound, _onlyCheck, _hideCode;
        /// <summary>
        /// Persisted through SaveParam only when the value really changed.
        /// </summary>
        public bool PlaySound { get => _playSound; set { if (Set(ref _playSound, value)) SaveParam("checkin_silent", value); } }
        public bool OnlyCheck
        {
            get => _onlyCheck;
            // Stored in local client settings; a failing store is swallowed and the new value
            // stays in memory.
            set { if (Set(ref _onlyCheck, value)) try { if (_settings != null) _settings.CheckInOnlyCheck = value; } catch { } }
        }
        public bool HideCode { get => _hideCode; set { if (Set(ref _hideCode, value)) SaveParam("checkin_hide_code", value); } }

        /// <summary>
        /// Writes a boolean toggle as "1" or "0": when HasParameter finds no entry for club 0 it
        /// inserts one for club 0, otherwise it updates the value for the current club id.
        /// </summary>
        private void SaveParam(string aName, bool aOn)
        {
            try
            {
                // Ontbrekende parameter toevoegen, anders bijwerken.
                string lValue = aOn ? "1" : "0";
                int lClubId = ClubId;
                if (!_user.Parameters.HasParameter(aName, 0, false)) 
                    _user.Parameters.Insert(aName, lValue, 0, "", "", true);
                else 
                    _user.Parameters.Update(lValue, aName, string.Empty, lClubId);
            }
            catch (Exception lEx)
            {
                // The failure text replaces the status line; the toggle keeps its new value in
                // memory.
                Status = lEx.Message;
            }
        }
        #endregion
        #region Status and result card
        private string _status;
        public string Status { get => _status; set => Set(ref _status, value); }

        private ImageSource _statusIcon;
        /// <summary>Het pictogram naast de tekst, of niets bij een gewone melding.</summary>
        public ImageSource StatusIcon { get => _statusIcon; set => Set(ref _statusIcon, value); }

        private string _countText;
        /// <summary>Het aantal personen vandaag boven het lijstje.</summary>
        public string CountText { get => _countText; private set => Set(ref _countText, value); }

        /// <summary>Tellerkaartjes: het aantal personen vandaag, scans en geweigerde scans.</summary>
        private int _peopleCount, _scanCount, _refusedCount;
        public int PeopleCount { get => _peopleCount; private set => Set(ref _peopleCount, value); }
        public int ScanCount { get => _scanCount; private set => Set(ref _scanCount, value); }
        /// <summary>
        /// OnlyRefusedText embeds the count, so it is notified together with RefusedCount.
        /// </summary>
        public int RefusedCount { get => _refusedCount; private set { if (Set(ref _refusedCount, value)) OnPropertyChanged(nameof(OnlyRefusedText)); } }
        /// <summary>
        /// The plural is resolved on the people count, then {0} is filled with people and {1} with
        /// scans; UpdateCount raises its change because it has no setter of its own.
        /// </summary>
        public string TodaySummary => ClubUtilities.ResolvePlural(T.Or("lblCheckInTodaySummary", "Vandaag · {0} personen · {1} scans"), PeopleCount).Replace("{0}", PeopleCount.ToString()).Replace("{1}", ScanCount.ToString());
        /// <summary>
        /// Example with the default text: three refused rows give "Enkel geweigerd (3)".
        /// </summary>
        public string OnlyRefusedText => T.Or("lblCheckInOnlyRefused", "Enkel geweigerd ({0})").Replace("{0}", RefusedCount.ToString());
        private bool _onlyRefused;
        public bool OnlyRefused { get => _onlyRefused; set => Set(ref _onlyRefused, value); }

        private CheckInVisualState _resultState;

        public CheckInVisualState ResultState { get => _resultState; private set => Set(ref _resultState, value); }
        private string _resultWord;
        public string ResultWord { get => _resultWord; private set => Set(ref _resultWord, value); }
        private string _resultTime, _resultSource;
        public string ResultTime { get => _resultTime; private set => Set(ref _resultTime, value); }
        public string ResultSource { get => _resultSource; private set => Set(ref _resultSource, value); }

        /// <summary>
        /// Starts on the scan-line icon, which SetReady also uses for the ready state.
        /// </summary>
        private MahApps.Metro.IconPacks.PackIconLucideKind _resultIcon = MahApps.Metro.IconPacks.PackIconLucideKind.ScanLine;

        public MahApps.Metro.IconPacks.PackIconLucideKind ResultIcon { get => _resultIcon; private set => Set(ref _resultIcon, value); }

        private bool _isBirthday;

        public bool IsBirthday { get => _isBirthday; private set => Set(ref _isBirthday, value); }

        /// <summary>
        /// Neutral until SetMemberInfo derives the colour from the member's check-in result.
        /// </summary>
        private Brush _cardBrush = CheckInColors.Neutral;
        public Brush CardBrush { get => _cardBrush; private set => Set(ref _cardBrush, value); }
        #endregion
        #region Member card face
        private string _fullName, _ageText, _sub, _validUntil, _remainder, _credit, _note, _validUntilCaption;
        public string FullName { get => _fullName; private set => Set(ref _fullName, value); }
        public string AgeText { get => _ageText; private set => Set(ref _ageText, value); }
        public string Sub { get => _sub; private set => Set(ref _sub, value); }
        public string ValidUntil { get => _validUntil; private set => Set(ref _validUntil, value); }
        public string Remainder { get => _remainder; private set => Set(ref _remainder, value); }
        public string Credit { get => _credit; private set => Set(ref _credit, value); }
        /// <summary>
        /// HasNote depends on the note, so it is notified only when the note really changes.
        /// </summary>
        public string Note { get => _note; private set { if (Set(ref _note, value)) OnPropertyChanged(nameof(HasNote)); } }
        public bool HasNote => !string.IsNullOrWhiteSpace(_note);
        public string ValidUntilCaption { get => _validUntilCaption; private set => Set(ref _validUntilCaption, value); }
        private bool _contractRunning;
        /// <summary>
        /// Set only through ShowContractInValidUntil, so it follows the caption chosen there.
        /// </summary>
        public bool ContractRunning { get => _contractRunning; private set => Set(ref _contractRunning, value); }

        private bool _remainderRed, _creditRed;
        private ImageSource _presentIcon;
        private ImageSource _photo;
        private ImageSource _clubLogo;

        public bool RemainderRed { get => _remainderRed; private set => Set(ref _remainderRed, value); }
        public bool CreditRed { get => _creditRed; private set => Set(ref _creditRed, value); }

        public ImageSource PresentIcon { get => _presentIcon; private set => Set(ref _presentIcon, value); }

        /// <summary>De foto; zonder foto valt het kaartje terug op de initialen.</summary>
        public ImageSource Photo { get => _photo; private set { if (Set(ref _photo, value)) OnPropertyChanged(nameof(HasPhoto)); } }
        public bool HasPhoto => _photo != null;
        public ImageSource ClubLogo { get => _clubLogo; private set { if (Set(ref _clubLogo, value)) OnPropertyChanged(nameof(ClubLogoDark)); } }
        
        /// <summary>Of het klublogo donker is.</summary>
        public bool ClubLogoDark => DarkIcon.IsDark(_clubLogo);
        private bool _hasMember;

        /// <summary>Of de kaart een lid toont.</summary>
        public bool HasMember { get => _hasMember; private set => Set(ref _hasMember, value); }
        private string _metaText, _initials, _emptyTitle, _emptyText;
        public string MetaText { get => _metaText; private set => Set(ref _metaText, value); }
        public string Initials { get => _initials; private set => Set(ref _initials, value); }
        public string EmptyTitle { get => _emptyTitle; private set => Set(ref _emptyTitle, value); }
        public string EmptyText { get => _emptyText; private set => Set(ref _emptyText, value); }
        /// <summary>
        /// Open amount over all subscriptions of the card member, filled by SetMemberInfo and 0
        /// without a member; CheckIn also reads it to choose the balance sound.
        /// </summary>
        private decimal _remainderValue;
        #endregion
        #region Current check-in and contract status
        public Member CardMember => _member;

        /// <summary>
        /// One-entry cache of the contract status, keyed by the Member object reference; ResetCard
        /// clears it.
        /// </summary>
        private Member _contractStatusFor;
        private MemberContractStatus _contractStatus;
        /// <summary>
        /// Reloads only when _member is a different object than last time, so a new Member instance
        /// for the same person reloads too. A failed load is logged and cached as null, so it is
        /// not retried for that same object.
        /// </summary>
        private MemberContractStatus CurrentContractStatus()
        {
            if (_member == null) return null;
            if (!ReferenceEquals(_contractStatusFor, _member))
            {
                _contractStatusFor = _member;
                _contractStatus = null;
                try { _contractStatus = MemberContract.GetCurrentStatus(_user, _member); }
                catch (Exception lEx)
                {
                    // Een contract dat niet leest mag de incheck niet blokkeren.
                    DebugLog.Warn("contract status: " + lEx.Message, "CheckIn");
                }
            }
            return _contractStatus;
        }
        private string ValidUntilText()
        {
            var lContract = CurrentContractStatus();
            // Alleen een lopend contract heeft iets over een vroegtijdige intrekking te zeggen.
            var lRunning = lContract != null && (lContract.IsRunning || _member.SubscriptionValidUntilIsStandIn) ? lContract : null;
            // Also sets the caption and ContractRunning, so caption and text always come from the
            // same decision.
            ShowContractInValidUntil(lRunning);
            if (lRunning != null)
                return MemberViewModel.ContractStatusText(lRunning);
            // Without a counted contract this gives "Doorlopend" when
            // SubscriptionValidUntilIsStandIn is set, else the date formatted dd/MM/yyyy.
            return _member.SubscriptionValidUntilIsStandIn ? T.Or("lblValidOngoing", "Doorlopend") : _member.SubscriptionValidUntil.ToString("dd/MM/yyyy");
        }
        private void ShowContractInValidUntil(MemberContractStatus aContract)
        {
            ValidUntilCaption = aContract == null ? T.Or("LBLVALIDUNTIL", "Geldig tot") : T.Or("lblContract", "Contract");
            ContractRunning = aContract?.IsRunning ?? false;
        }

        /// <summary>
        /// Fills every card field from _member, so it must run after _member is loaded and its
        /// check-in result is known, because CardBrush and SetResult read mCheckinResult. Without a
        /// member only the remainder is zeroed and the other fields keep their values.
        /// </summary>
        private void SetMemberInfo()
        {
            if (_member == null)
            {
                // Geen lid; ook het bedrag mag niet meer op de kaart staan.
                _remainderValue = 0;
                return;
            }
            Costs.Clear();
            // Up to three cost lines, each added only when its Available flag is set.
            if (_member.Cost1Available) 
                Costs.Add(new CheckInCostVm { Text = _member.Cost1Text, Valid = _member.Cost1Valid });
            
            if (_member.Cost2Available) 
                Costs.Add(new CheckInCostVm { Text = _member.Cost2Text, Valid = _member.Cost2Valid });
            
            if (_member.Cost3Available) 
                Costs.Add(new CheckInCostVm { Text = _member.Cost3Text, Valid = _member.Cost3Valid });
            
            // A failing remainder calculation counts as 0, which also keeps RemainderRed off.
            try { _remainderValue = _member.get_GetRemainderAllSubscriptions(0); } 
                catch { _remainderValue = 0; }
            ValidUntil = ValidUntilText();
            CardMemberId = _member.MemberId;
            FullName = (_member.FullName ?? string.Empty).Trim();
            // Age is shown only from 1 to 100: age 34 gives "[34]", age 0 or 120 gives nothing.
            AgeText = _member.Age <= 100 && _member.Age > 0 ? "[" + _member.Age + "]" : string.Empty;
            string lCardNo = T.Or("lblCheckInMemberNo", "lid {0}").Replace("{0}", _member.MemberId.ToString());
            // With the default texts, member 1234 aged 34 gives "34 j · lid 1234"; outside the age
            // range only "lid 1234".
            MetaText = _member.Age <= 100 && _member.Age > 0
                ? ClubUtilities.ResolvePlural(T.Or("lblCheckInAgeShort", "{0} j"), _member.Age).Replace("{0}", _member.Age.ToString()) + " · " + lCardNo
                : lCardNo;
            Initials = MakeInitials(FullName);
            IsBirthday = _member.IsBirthDay;
            // The birthday gift icon takes precedence over the gender icon.
            PresentIcon = CheckInIcons.Get(_member.IsBirthDay ? "gift.png" : (_member.Male ? "man.png" : "woman.png"));
            Note = _member.Note;
            Remainder = _user.RoundMoneyCurrency(_remainderValue);
            Credit = _user.RoundMoneyCurrency(_member.Credit);
            Sub = string.IsNullOrWhiteSpace(_member.CurrentSub) ? "-" : _member.CurrentSub;
            // Elk bedrag kleiner dan nul krijgt rood, ook als het op 0,00 afrondt.
            CreditRed = _member.Credit < 0;
            // A remainder is money still owed, so it turns red when above zero, while credit turns
            // red below zero.
            RemainderRed = _remainderValue > 0;
            // A failing image conversion is logged and leaves no photo, so the card shows the
            // initials.
            try { Photo = CheckInIcons.FromBytes(_member.HasImage ? _member.ImageRaw : null); }
            catch (Exception lEx) { Photo = null; _user.InsertLoggingError(lEx, "SetMemberInfo", "D:\\Git\\wt-release-7090\\TorveNo\\Screens\\CheckIn\\CheckInViewModel.cs", 384); }
            HasMember = true;
            CardBrush = CheckInColors.Back(_member.mCheckinResult);
            // De statuskaart volgt het echte resultaat van het lid.
            SetResult(_member.mCheckinResult, _member.CheckInMessage);
            // Only a plain Success gets the accept icon; every other result clears it here.
            StatusIcon = _member.mCheckinResult == CheckInResultType.Success ? CheckInIcons.Get("Accept32.png") : null;
        }
        #endregion
        #region Visits, check-in, check-out and gate

        /// <summary>
        /// Splits on spaces and hyphens and takes the first letter of the first and last part:
        /// "anna van dijk" gives "AD", "Jean-Luc" gives "JL", "Bob" gives "B", and an empty name
        /// gives "?".
        /// </summary>
        private static string MakeInitials(string aName)
        {
            string[] lParts = (aName ?? string.Empty).Split(new[] { ' ', '-' }, StringSplitOptions.RemoveEmptyEntries);
            if (lParts.Length == 0) 
                return "?";
            
            string lResult = lParts[0].Substring(0, 1); 
            if (lParts.Length > 1) 
                lResult += lParts[lParts.Length - 1].Substring(0, 1); 
            return lResult.ToUpperInvariant();
        }
        /// <summary>De volledige lijst van vandaag.</summary>
        public async Task LoadHistoryAsync()
        {
            // A call made while a load is running is dropped, not queued, and nothing is loaded
            // without a club.
            if (_loading || Club == null)
                return;
            
            _loading = true;
            try
            {
                // The club id is read before Task.Run so the background work does not touch the
                // user object; Rows is changed only after the await, on the caller's context.
                int lClubId = ClubId;
                var lHistory = await Task.Run(() => _desk.GetToday(lClubId));
                // Rows is cleared only after GetToday succeeded, so on an error the old list stays
                // and only Status changes.
                Rows.Clear();
                foreach (var lItem in lHistory) 
                    Rows.Add(new CheckInRowVm(lItem));
                UpdateCount();
            }
            catch (Exception lEx)
            {
                Status = lEx.Message;
            }
            finally
            {
                _loading = false;
            }
        }
        private bool _loading;

        private void UpdateCount()
        {
            // People are counted by distinct PersonId while scans count every row: rows for
            // persons 5, 5 and 8 give 2 people and 3 scans.
            int lPeople = Rows.Select(r => r.PersonId).Distinct().Count();
            CountText = ClubUtilities.ResolvePlural(T.Get("lblCountCheckIns", lPeople, "", ""), lPeople);
            PeopleCount = lPeople;
            ScanCount = Rows.Count;
            RefusedCount = Rows.Count(r => r.IsRefused);
            OnPropertyChanged(nameof(TodaySummary));
            CountChanged?.Invoke(lPeople);
            RowsChanged?.Invoke();
        }

        public event Action RowsChanged;

        /// <summary>Voegt een scan aan de lijst toe, of werkt een bestaande rij met hetzelfde volgnummer bij.</summary>
        private void AddLoggingRow(int aMemberId, string aMessage, int aStatus, string aFullName, int aSeqNo, string aSubscription = "")
        {
            var lExisting = aSeqNo > 0 ? Rows.FirstOrDefault(r => r.SequenceNo == aSeqNo) : null;
            if (lExisting != null)
            {
                lExisting.Message = aMessage;
                lExisting.Status = aStatus;
                if (!string.IsNullOrEmpty(aSubscription))
                    lExisting.Subscription = aSubscription;

                UpdateCount();
                return;
            }
            string lPointText = string.Empty;
            var lPoint = Point;
            if (lPoint != null)
            {
                lPointText = "[" + lPoint.Description + "]";
                if (lPointText.Length > 50) lPointText = lPointText.Substring(0, 50);
            }
            Rows.Add(new CheckInRowVm(aSeqNo, aMemberId, aFullName, _user.Now, aMessage, aStatus, lPointText, aSubscription));
            UpdateCount();
        }

        /// <summary>
        /// Vult de kaart en de lijst, maakt het resultaat en bepaalt of de poort open moet.
        ///
        /// <para><paramref name="aShowOnly"/>: het lid verschijnt zonder inschrijving.</para>
        ///
        /// <para><paramref name="aCheckedOut"/>: of het lid bij deze scan uitgecheckt werd.</para>
        /// </summary>
        /// <returns>Of de poort open moet.</returns>
        public bool CheckIn(string aId, bool aShowOnly, out bool aCheckedOut, bool aCheckTimeBetween = false, bool aIsBarcode = false, bool aSendSignalR = false)
        {
            aCheckedOut = false;
            // A show-only call has no source text, so its result card shows no "via" line unless
            // the caller sets one.
            _scanSource = aShowOnly ? string.Empty : T.Or("lblCheckInViaScanner", "via scanner");
            string lSound = string.Empty;
            bool lShowFile = false, lGate = false, lHasResult = false;
            CheckInResultType lResult = CheckInResultType.Success;
            
            // Stays 0 unless a local row is logged; SignalCheckInPoint then looks up the sequence
            // number itself.
            int lLogSeqNo = 0; 
            StatusIcon = null;
            // Empty input returns without touching the card beyond clearing the status icon.
            if (string.IsNullOrEmpty(aId)) 
                return false;
            try
            {
                if (BarArticle != null && BarArticle(aId)) 
                    return false; //  Een artikel verkoopt het scherm over de POS-kaart; nooit lidscan of aanwezigheid.

                // Overrule-code van het personeel.
                string lOverrule = Param("overrule_code");
                // Compared exactly and case-sensitively; an empty parameter disables the overrule.
                // The result is the gate right of the logged-in employee, not of a scanned one.
                if (lOverrule.Length > 0 && aId == lOverrule) 
                {
                    EmployeeScanned?.Invoke(1);
                    CustomerDisplay.ShowEmployee(1); 
                    return _user.CurrentEmployee?.OpenGate ?? false;
                }
                // Command words are matched case-insensitively and each returns false without any
                // member lookup. The licence window is queued on the dispatcher, so it opens after
                // this scan has been handled.
                switch (aId.ToUpper())
                {
                    case "XMLINFO": Club.SendHeartbeat(); return false;
                    case "CLEANDB": Club.CleanDatabaseJob(); return false;
                    case "RESETRPI": GateSignal.Broadcast("RESTARTCLUBCHECKINAPP"); return false;
                    case "DATABASEJOB": Club.DailyDatabaseJob("CheckIn Manually", false); Status = "DailyDatabaseJob Executed"; return false;
                    case "IMPORTSMS": OpenSmsImport?.Invoke(); return false;
                    case "CHECKINTESTER": StartTester?.Invoke(); return false;
                    case "CLUBMEN#":
                    case "CLUBLICENSE#": Application.Current?.Dispatcher.BeginInvoke(new Action(() => LicenseMaintainWindow.ShowFor(null, _user))); return false;
                }
                // Matched exactly and case-sensitively, unlike the command words above.
                if (aId == "SubstractPointsReservationsNotPresent") 
                {
                    Club.SubstractPointsReservationsNotPresent(); 
                    return false;
                }
                bool lIsMemberDirect = false;
                // QR codes are looked up first; a found code skips Normalize entirely.
                var lCheckInCode = _desk.FindQrCode(aId);
                if (lCheckInCode != null)
                {
                    // Een code is eenmalig.
                    if (lCheckInCode.IsAlreadyUsed)
                    {
                        var lRefusedPoint = Point;
                        // The desk records the refusal and reports the member, name and sequence
                        // number; the row is logged as AlreadyCheckedIn and the card is reset,
                        // then titled with that name.
                        string lRefusedMessage = _desk.RefuseUsedQrCode(lCheckInCode, ClubId,
                            _settings?.TorveNoDisplayId ?? 0, lRefusedPoint?.Description,
                            Employee?.FullName, out int lRefusedMemberId, out string lRefusedName, out int lRefusedSeqNo);
                        AddLoggingRow(lRefusedMemberId, lRefusedMessage, (int)CheckInResultType.AlreadyCheckedIn,
                            lRefusedName, lRefusedSeqNo);
                        _member = null;
                        ResetCard();
                        EmptyTitle = (lRefusedName ?? string.Empty).Trim();
                        EmptyText = lRefusedMessage;
                        SetResult(CheckInResultType.AlreadyCheckedIn, lRefusedMessage,
                            aSource: T.Or("lblCheckInViaQr", "via app (QR)"));
                        StatusIcon = CheckInIcons.Get("stop_icon.png");
                        PlayFile(Param("checkin_sound_nok"));
                        CustomerDisplay.ShowRefused(lRefusedMessage);
                        return false;
                    }

                    lCheckInCode.SetUsed(); _scanSource = T.Or("lblCheckInViaQr", "via app (QR)");
                    // Only a member-type QR code replaces aId with its item id; any other type
                    // keeps the scanned text as the id.
                    if (lCheckInCode.QrType == QrCode.QrTypes.Member) 
                        aId = lCheckInCode.ItemId.ToString();
                   }
                else {
                    // Normalize returns the id to load and reports whether it is a direct
                    // identifier rather than a member number; aIsBarcode forces the direct lookup.
                    aId = _desk.Normalize(aId, ClubId, out lIsMemberDirect);
                    if (aIsBarcode) 
                        lIsMemberDirect = true; 
                }
                // A direct identifier is loaded by text; otherwise aId must be a member number,
                // and non-numeric text makes int.Parse throw, which the general catch shows as an
                // Error result.
                MemberLoader lLoader = lIsMemberDirect ? new MemberLoader(_user, 0, 0, aId) : new MemberLoader(_user, 0, int.Parse(aId), "");
                // Recalculation is on unless the parameter is "2"; it is passed to Member and also
                // gates the check-in point filter below.
                bool lRecalc = Param("checkin_sub_over_turnard_at_gate") != "2";
                _member = new Member(_user, lLoader, lRecalc, Point, ClubId);
                if (lRecalc && Param("checkin_open_gate_false_invisible") == "2") 
                    _member.FilterByCheckinPoint(Point);
                
                // Dezelfde persoon die kort na elkaar opnieuw gescand wordt, negeren.
                if (aCheckTimeBetween && _lastCheckInStamp.AddSeconds(cMinAutoRefreshSeconds) > DateTime.Now && _lastMemberId == _member.MemberId) 
                    return false;
                
                // Updated for every scan that reaches this point, show-only calls included, so any
                // display of a member restarts the repeat window.
                _lastMemberId = _member.MemberId; _lastCheckInStamp = DateTime.Now;
                // Checking out and the second-check-in question apply only to a real check-in.
                if (!OnlyCheck && !aShowOnly)
                {
                    // With checkout set to "1", a member already checked in is checked out
                    // instead. It returns true with aCheckedOut set, so AfterScan opens the exit;
                    // no sound, row or point signal follows.
                    if (Param("checkout_enabled") == "1" && _member.IsCheckedIn) 
                    { 
                        CheckOut(_member); 
                        aCheckedOut = true; 
                        SetMemberInfo(); 
                        SetResult(_member.mCheckinResult, T.Or("msgCheckedOutName", "{0} uitgecheckt").Replace("{0}", FullName), aWord: T.Or("lblCheckInOut", "Uitgecheckt"), aIcon: MahApps.Metro.IconPacks.PackIconLucideKind.LogOut, aState: CheckInVisualState.Neutral);
                        return true;
                    }
                    // Declining returns false before SetMemberInfo runs, so the card still shows
                    // the previous state.
                    if (Param("checkin_ask_2nd_time") == "1" && _member.IsCheckedIn && Ask != null && !Ask(T.Get("msgCheckinAgain"))) 
                        return false;
                }
                int lSubDescriptionId = 0;
                // When a subscription must be chosen, the customer display is told to send the
                // member to reception. A null choice aborts with false.
                if (!aShowOnly && _desk.MustChooseSubscription(_member, _alwaysAskSub, ClubId)) 
                {
                    CustomerDisplay.ShowGoToReception(_member.Firstname, _member.LanguageId);
                    // De keuze gebeurt op het ouderlid als dat er is.
                    Member lChoiceMember = _member.HasParentMemberId ? new Member(_user, _member.ParentMemberId.Value, true, 0) : _member;
                    int? lChosen = ChooseSubscription?.Invoke(lChoiceMember, _desk.SubscriptionChoices(lChoiceMember, ClubId, Point?.Id ?? 0, T.LanguageId));
                    if (lChosen == null) 
                        return false;
                    lSubDescriptionId = lChosen.Value;
                }
                // Member.CheckIn evaluates the member for this point; only-check mode and
                // show-only pass true as the first argument, and the returned result drives the
                // switch below.
                lResult = _member.CheckIn(OnlyCheck || aShowOnly, lSubDescriptionId, Point, Club, null, false, Employee?.FullName ?? string.Empty);
                if (aSendSignalR) 
                    _member.SendSignalRMessage(_member.CheckInMessage, _member.GetGreeting(), lResult == CheckInResultType.Success || _member.OpenGate ? MessageType.Information : MessageType.Warning);
                var lCheckInTicketPoint = Point; 
                // Reservation tickets print only for real check-ins at a point with
                // AutoPrintTicket.
                if (!aShowOnly && lCheckInTicketPoint?.AutoPrintTicket == true) CheckInTickets.PrintReservations(_user, _settings, lCheckInTicketPoint, _member);
                lHasResult = true;
                string lTableHint = string.Empty;
                // Open bar table items are listed after the hint text, for example "… 2 Cola, 1
                // Water", with the trailing comma removed.
                if (_member.TableItems.Rows.Count > 0) 
                {
                    // Open barrekeningen melden.
                    lTableHint = T.Get("msgPosTableItemsFound");
                    foreach (DLPos.STPOSTABLEITEMRow lTableItem in _member.TableItems) 
                        lTableHint += " " + lTableItem.quantity + " " + lTableItem.item_name + ",";
                    lTableHint = lTableHint.TrimEnd(',');
                    // With this parameter set, open bar items close the gate through OpenGate,
                    // which the final gate check reads.
                    if (Param("checkin_negative_bartables") == "1") _member.OpenGate = false;
                }
                // The card is filled only now, after the check-in and any bar-table change to
                // OpenGate.
                SetMemberInfo();
                try 
                { 
                    // A thrown error from the view is logged and ignored; lShowFile then stays
                    // false, so the sound can still play.
                    lShowFile = ShowMemberFile?.Invoke(_member) ?? false; 
                } 
                catch(Exception ex ) 
                { 
                    try
                    {
                        _user.InsertLoggingError(ex, "CheckIn", "D:\\Git\\wt-release-7090\\TorveNo\\Screens\\CheckIn\\CheckInViewModel.cs", 629);
                    }
                    catch
                    {
                        // Te negeren
                    }
                }

                // The ok sound is the default outside only-check mode; the switch and the checks
                // below can replace it.
                if (!OnlyCheck) lSound = Param("checkin_sound_ok");
                // Success and InGracePeriod set the gate flag, Blocked takes it from the member's
                // OpenGate, and NoSubScription and every other result leave it closed with the
                // refusal sound.
                switch (lResult)
                {
                    case CheckInResultType.NoSubScription:
                        ValidUntil = "-";
                        ShowContractInValidUntil(null);
                        Sub = T.Get("msgNoSubScription"); lSound = Param("checkin_sound_nok");
                        StatusIcon = CheckInIcons.Get("stop_icon.png");
                        break;
                    case CheckInResultType.Success:
                        lGate = true;
                        ValidUntil = ValidUntilText();
                        break;
                    case CheckInResultType.InGracePeriod:
                        lGate = true;
                        ValidUntil = ValidUntilText();
                        // Eigen geluid voor de gratieperiode.
                        if (Param("checkin_sound_graceperiod").Length > 0) lSound = Param("checkin_sound_graceperiod");
                        break;
                    case CheckInResultType.Blocked:
                        lSound = Param("checkin_sound_nok"); lGate = _member.OpenGate;
                        ValidUntil = ValidUntilText();
                        break;
                    default:
                        lSound = Param("checkin_sound_nok");
                        StatusIcon = CheckInIcons.Get("stop_icon.png");
                        break;
                }
                // Show-only stops here: no table hint, sound, row, events, ticket or point signal.
                if (aShowOnly) return false;
                // Appended after SetMemberInfo wrote the status, so the bar hint follows the
                // result message.
                if (lTableHint.Length > 0) Status += Environment.NewLine + lTableHint;
                // The birthday sound replaces whatever the result chose, a refusal sound included.
                if (_member.IsBirthDay) lSound = Param("checkin_sound_birthday");
                if (_member.Credit < 0 || _remainderValue > 0)
                {
                    // Een eigen geluid voor een openstaand saldo heeft voorrang.
                    if (File.Exists(Param("checkin_sound_remainder"))) 
                        lSound = Param("checkin_sound_remainder");
                    else if (File.Exists(Param("checkin_sound_credit")) && _member.Credit < 0) 
                        lSound = Param("checkin_sound_credit");
                }
                
                if (!OnlyCheck)
                {
                    // Only "0" logs a local row; any other value, an unset parameter included,
                    // reloads the whole list without awaiting, and a reload already running makes
                    // this one a no-op.
                    if (Param("multi_club_refresh_checkin") == "0")
                    {
                        // A failing lookup leaves the sequence number at 0, which appends a new
                        // row.
                        try { lLogSeqNo = _member.LastCheckInSequenceNoToday; } catch { }
                        AddLoggingRow(_member.Id, _member.CheckInMessage, (int)lResult, _member.FullName, lLogSeqNo);
                    }
                    else
                    {
                        // Multi-klub-omgeving: de volledige lijst opnieuw laden.
                        _ = LoadHistoryAsync();
                    }
                }
                MemberCheckedIn?.Invoke(_member);
                CustomerDisplay.ShowMember(_member);
                // In only-check mode the view is asked to open the member after the check.
                if (OnlyCheck) OpenMember?.Invoke(_member.MemberId);
            }
            catch (BLException lEx)
            {
                // The card member is cleared, so the automatic ticket and the point signal below
                // are skipped for this scan.
                _member = null;
                // Een onbekende code kan de barcode van een personeelslid zijn.
                int? lEmployeeId = null; 
                try { lEmployeeId = _desk.FindEmployeeIdByBarcode(aId); } catch { }
                if (lEmployeeId != null)
                {
                    EmployeeScanned?.Invoke(lEmployeeId.Value);
                    // An employee barcode raises EmployeeScanned and returns the gate right of the
                    // logged-in employee.
                    return _user.CurrentEmployee?.OpenGate ?? false;
                }
                if (lEx.ErrorCode == ReturnCodes.MemberNotFound) Status = T.Get("msgMemberNotFound", aId);
                // For an unknown member or UID the card is reset to a not-found face, the unknown
                // code is stored for the club and the customer display is told.
                if (lEx.ErrorCode == ReturnCodes.UIDNotFound || lEx.ErrorCode == ReturnCodes.MemberNotFound)
                {
                    // De echte "Niet gevonden": niet de ruwe BL-tekst maar een duidelijke kaart.
                    ResetCard();
                    EmptyTitle = T.Or("lblCheckInNotFound", "Niet gevonden");
                    EmptyText = T.Get("msgBarcodeNotFound", aId);
                    CardBrush = CheckInColors.Back(CheckInResultType.MemberNotFound);
                    SetResult(CheckInResultType.MemberNotFound, T.Get("msgBarcodeNotFound", aId));
                    try { _desk.StoreUnknownUid(aId, ClubId); } catch (Exception lStoreEx) { _user.InsertLoggingError(lStoreEx, "CheckIn", "D:\\Git\\wt-release-7090\\TorveNo\\Screens\\CheckIn\\CheckInViewModel.cs", 717); }
                    CustomerDisplay.ShowUnknownId();
                }
                else if (lEx.ErrorCode != ReturnCodes.MemberNotFound) 
                {
                    SetResult(CheckInResultType.Error, lEx.Message);
                }
                StatusIcon = CheckInIcons.Get("stop_icon.png");
                lSound = Param("checkin_sound_nok");
            }
            catch (Exception ex) 
            {
                // An unexpected error becomes an Error result and is logged; a sound chosen before
                // the error can still play below.
                SetResult(CheckInResultType.Error , ex.Message);
                try
                {
                    _user.InsertLoggingError(ex, "CheckIn", "D:\\Git\\wt-release-7090\\TorveNo\\Screens\\CheckIn\\CheckInViewModel.cs", 728);
                }
                catch
                {
                    // Degenererende logger; niet erger maken.
                }
            }

            // Plays only when a sound was chosen, the member file was not shown and PlaySound is
            // on.
            if (!lShowFile && !string.IsNullOrEmpty(lSound) && PlaySound) PlayFile(lSound);

            bool lPointAllowsPrint = false; try { lPointAllowsPrint = _settings?.CheckinAutoTicket ?? false; } catch { }
            // The automatic ticket needs a result from Member.CheckIn, the local CheckinAutoTicket
            // setting and a member; a returned error text goes to Warn.
            if (lHasResult && lPointAllowsPrint && _member != null)
            {
                string lPrintError = CheckInAutoTicket.Print(_user, _settings, Point, _member, lResult);
                if (!string.IsNullOrEmpty(lPrintError)) Warn?.Invoke(lPrintError);
            }
            // Poort open alleen als lid mag.
            if (lGate) 
                lGate = _member?.OpenGate ?? false;

            // Runs for every path that reaches here; it does nothing when _member is null.
            SignalCheckInPoint(lResult, lLogSeqNo);
            return lGate;
        }

        /// <summary>Check-in vanuit een bestand: altijd volledig inchecken en de abonnementskeuze volgens de parameter.</summary>
        public void CheckInFromFile(string aId)
        {
            bool lOnlyCheck = _onlyCheck; 
            _onlyCheck = false; 
            _alwaysAskSub = Param("checkin_open_gate_false_invisible") != "0";
            try
            { 
                _ = CheckIn(aId, false, out _); 
            }
            finally 
            { 
                _onlyCheck = lOnlyCheck; 
                _alwaysAskSub = false;
            }
        }
        #endregion
        #region Poll hit response

        /// <summary>
        /// Reloads today's list and shows the member of the last row in show-only mode, which adds
        /// no row and opens no gate; a negative member id is skipped.
        /// </summary>
        public async Task ReloadAndShowLastAsync()
        {
            await LoadHistoryAsync();
            if (Rows.Count == 0) 
                return;

            int lId = Rows[Rows.Count - 1].MemberId;
            if (lId >= 0) 
                CheckIn(lId.ToString(), true, out _);
        }
        #endregion
        #region Check-in location
        /// <summary>
        /// Sends the result of the card member to the check-in point as JSON in the background;
        /// nothing is sent without a member or point. A zero sequence number is looked up from the
        /// member, and any failure is logged and swallowed.
        /// </summary>
        private void SignalCheckInPoint(CheckInResultType aResult, int aSeqNo)
        {
            if (_member == null) 
                return;

            var lPoint = Point;
            if (lPoint == null) 
                return;
            
            try
            {
                if (aSeqNo == 0) 
                    try { aSeqNo = _member.LastCheckInSequenceNoToday; } catch { }
                
                var lModel = new Drabezo.TorveNo.BusinessLayer.BusinessModels.CheckInResultModel
                {
                    Id = _member.MemberId, Name = _member.Firstname, FullName = _member.FullNameANSI, OpenGate = _member.OpenGate,
                    CheckInMessage = _member.CheckInMessage, CheckInColor = _member.CheckInColor.ToArgb(), CheckInColorHex = System.Drawing.ColorTranslator.ToHtml(_member.CheckInColor),
                    ErrorMessage = aResult.ToString(), Type = "MEMBER", SequenceNo = aSeqNo, CheckInResultId = aResult, WelcomeText = _member.GetGreeting(), ImageHash = _member.ImageHash, 
                    ClubName = Club.Description, CheckInPointId = lPoint.Id
                };
                _user.ClientDisplays.SignalCheckinInBackground(JsonConvert.SerializeObject(lModel), lPoint.Id, ClubId);
            }
            catch (Exception lEx)
            {
                try{ _user.InsertLoggingError(lEx, "SignalCheckInPoint", "D:\\Git\\wt-release-7090\\TorveNo\\Screens\\CheckIn\\CheckInViewModel.cs", 805); } catch { }
            }
        }
        private static void PlayFile(string aPath) => CheckInSound.Play(aPath);
        #endregion
        #region Checkout
        /// <summary>
        /// After the member's own checkout, every row of that member in Rows without a checkout
        /// time is stamped with the same _user.Now value; rows already checked out are left alone.
        /// </summary>
        private void CheckOut(Member aMember)
        {
            aMember.CheckOut();
            DateTime lNow = _user.Now;
            foreach (var lRow in Rows.Where(r => r.MemberId == aMember.MemberId && !r.CheckOut.HasValue)) 
                lRow.CheckOut = lNow;
        }

        /// <summary>Uitchecken via het invoerveld: een lidnummer of zoekterm.</summary>
        public bool CheckOut(string aText)
        {
            int lMemberId = -1;
            if (int.TryParse(aText, NumberStyles.Integer, CultureInfo.InvariantCulture, out int lNumber)) 
                lMemberId = lNumber;
            else if (!string.IsNullOrEmpty(aText)) 
                lMemberId = _desk.FindMemberIdByName(aText, ClubId) ?? -1;
            
            return lMemberId > -1 && CheckOut(lMemberId);
        }

        /// <summary>
        /// Replaces _member with the freshly loaded member but does not refresh the card; any
        /// failure, loading included, shows a stop icon and not-found status and returns false.
        /// </summary>
        public bool CheckOut(int aMemberId)
        {
            try
            {
                _member = new Member(_user, aMemberId, true, 0);
                CheckOut(_member);
                return true;
            }
            catch(Exception) 
            {
                StatusIcon = CheckInIcons.Get("stop_icon.png");
                Status = T.Get("msgMemberNotFound", aMemberId);
                return false;
            }
        }
        /// <summary>Verwijdert de gekozen rijen en laadt de lijst opnieuw.</summary>
        public async Task DeleteAsync(IEnumerable<CheckInRowVm> aRows)
        {
            foreach (CheckInRowVm lRow in aRows.ToList()) 
            {
                try
                {
                    if (lRow.Source != null) 
                    { 
                        _desk.Delete(lRow.Source); 
                        continue; 
                    }
                    if (lRow.SequenceNo > 0)
                    {
                        var lCheckIns = new Drabezo.TorveNo.BusinessLayer.MemberCheckIns(_user);
                        lCheckIns.Delete(lRow.SequenceNo);
                    }
                }
                catch (Exception lEx) 
                { 
                    Status = lEx.Message; 
                }
            }
            await LoadHistoryAsync();
            if (Rows.Count == 0) 
            { 
                _member = null; 
                ResetCard(); 
            }
        }
        /// <summary>
        /// Clears every card field, the contract cache and the costs, reloads the club logo and
        /// ends in SetReady. It does not clear _member, so callers that want an empty card set it
        /// to null first.
        /// </summary>
        private void ResetCard()
        {
            FullName = string.Empty; MetaText = Initials = string.Empty; AgeText = string.Empty; Sub = string.Empty;
            ValidUntil = "-"; ShowContractInValidUntil(null); _contractStatusFor = null; _contractStatus = null; Credit = Note = string.Empty; Remainder = string.Empty;
            RemainderRed = CreditRed = false;
            IsBirthday = false; 
            PresentIcon = CheckInIcons.Get("unknown.png"); 
            Photo = null; 
            ClubLogo = CheckInIcons.FromBytes(ClubImage());
            Costs.Clear();
            CardBrush = CheckInColors.Neutral;
            CardMemberId = -1;
            HasMember = false;
            // Trailing dots, ellipsis and spaces are trimmed from the translated title.
            EmptyTitle = (T.Or("lblReadyToScan", "Klaar om te scannen") ?? string.Empty).TrimEnd('.', '…', ' ');
            EmptyText = T.Or("msgCheckInScanHelp", "Scan een lidkaart of QR-code, of typ een lidnummer of naam.");
            SetReady();
        }
        /// <summary>Het lege 'klaar om te scannen'-beeld.</summary>
        private void SetReady()
        {
            ResultState = CheckInVisualState.Ready;
            ResultWord = T.Or("lblCheckInReady", "Klaar");
            ResultIcon = MahApps.Metro.IconPacks.PackIconLucideKind.ScanLine; 
            ResultTime = ResultSource = string.Empty; Status = T.Or("lblCheckInWaiting", "Wacht op scan…");
            StatusIcon = null;
        }

        /// <summary>Visualisatie van het resultaat; toestand, woord en pictogram volgen het resultaat tenzij ze meegegeven worden.</summary>
        private void SetResult(CheckInResultType aResult, string aMessage, DateTime? aTime = null, string aSource = null,
            string aWord = null, MahApps.Metro.IconPacks.PackIconLucideKind? aIcon = null, CheckInVisualState? aState = null)
        { 
            ResultState = aState ?? CheckInVisual.State(aResult); 
            ResultWord = aWord ?? CheckInVisual.Word(aResult);
            ResultIcon = aIcon ?? CheckInVisual.Icon(aResult); 
            Status = aMessage ?? string.Empty;
            ResultTime = (aTime ?? _user.Now).ToString("HH:mm");
            ResultSource = aSource ?? _scanSource ?? string.Empty;
        }

        /// <summary>Het scherm zonder klant terug naar 'klaar om te scannen'.</summary>
        public void ShowReady()
        {
            _member = null;
            ResetCard();
        }
        /// <summary>
        /// Returns the club's own image bytes, or null without a club or image or on any error,
        /// which leaves the card without a logo.
        /// </summary>
        private byte[] ClubImage()
        {
            try
            {
                // Logo van de klub zelf.
                return Club != null && Club.HasImage ? Club.ImageRaw : null;
            }
            catch
            {
                return null;
            }
        }
        #endregion
        #region Recent history rows

        /// <summary>Toont een lid dat elders ingecheckt werd, met het meegegeven resultaat.</summary>
        public Member ShowRemote(int aMemberId, CheckInResultType aResult, string aMessage, bool aLight = false, string aSource = null)
        {
            if (aMemberId <= 0) 
                return null;

            try 
            {
                _scanSource = aSource ?? string.Empty;
                _member = aLight ? new Member(_user, aMemberId, false, 0) : new Member(_user, aMemberId, true, 0);
                _member.mCheckinResult = aResult; _member.CheckInMessage = aMessage;
                SetMemberInfo();
                return _member;
            }
            catch (Exception lEx) { _user.InsertLoggingError(lEx, "ShowRemote", "D:\\Git\\wt-release-7090\\TorveNo\\Screens\\CheckIn\\CheckInViewModel.cs", 884); return null; }
        }

        /// <summary>
        /// An existing row with the same sequence number only gets its message, status and, when
        /// given, subscription updated. A new row resolves its point text, is marked fresh, and for
        /// a positive member id also shows that member on the card with a "via point" source.
        /// </summary>
        public void AddHubCheckIn(int aMemberId, string aMessage, int aStatus, string aFullName, int aSeqNo, int aPointId, string aSubscription)
        {
            var lExisting = Rows.FirstOrDefault(r => r.SequenceNo == aSeqNo);
            if (lExisting != null) 
            { 
                lExisting.Message = aMessage; 
                lExisting.Status = aStatus; 
                if (!string.IsNullOrEmpty(aSubscription)) 
                    lExisting.Subscription = aSubscription; 
                
                UpdateCount(); 
                return; 
            }
            // Zonder punt valt de rij terug op het eigen punt.
            if (aPointId == 0)
            {
                // A missing point id falls back to this device's display id, or to 0 if settings
                // are unavailable.
                try { aPointId = _settings?.TorveNoDisplayId ?? 0; } catch { aPointId = 0; }
            }
            string lPoint = string.Empty;
            try
            {
                if (_user.ClientDisplays.Contains(aPointId))
                {
                    // Bracketed and cut to 50 characters like local rows; an unknown point or a
                    // failing lookup leaves the text empty.
                    lPoint = "[" + _user.ClientDisplays.FindById(aPointId).Description + "]";
                    if (lPoint.Length > 50) lPoint = lPoint.Substring(0, 50);
                }
            }
            catch { lPoint = string.Empty; }

            var lRow = new CheckInRowVm(aSeqNo, aMemberId, aFullName, _user.Now, aMessage, aStatus, lPoint, aSubscription); 
            Rows.Add(lRow);
            MarkFresh(lRow);
            if (aMemberId > 0)
                ShowRemote(aMemberId, (CheckInResultType)aStatus, aMessage, aSource: ViaPoint(lPoint));
            UpdateCount();
        }

        /// <summary>Toont het lid van een rij uit de lijst op de kaart.</summary>
        public void ShowMember(CheckInRowVm aRow)
        {
            if (aRow == null || aRow.MemberId < 0) 
                return;

            try
            {
                _ = CheckIn(aRow.MemberId.ToString(), true, out _);
                CardBrush = aRow.Back;
                SetResult((CheckInResultType)aRow.Status, aRow.Message, aRow.CheckIn, aSource: ViaPoint(aRow.LocationText));
            }
            catch { }
        }

        /// <summary>Markeert een nieuwe rij twee seconden als vers.</summary>
        public void MarkFresh(CheckInRowVm aRow)
        {
            if (aRow == null) 
                return;

            aRow.IsFresh = true;
            var lTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(2) };
            lTimer.Tick += (s, e) => { lTimer.Stop(); aRow.IsFresh = false; };
            lTimer.Start();
        }

        /// <summary>De tekst 'via punt' bij een scan, of leeg zonder punt.</summary>
        public static string ViaPoint(string aPoint)
        {
            string lPoint = (aPoint ?? string.Empty).Trim().TrimStart('[').TrimEnd(']').Trim();
            return lPoint.Length > 0 ? T.Or("lblCheckInVia", "via {0}").Replace("{0}", lPoint) : string.Empty;
        }
        #endregion
        #region Physical gate
        /// <summary>
        /// De open-poortknop van het toestel.
        /// </summary>
        public async Task OpenGateInAsync()
        {
            try
            {
                string lButton = _settings?.CheckInButton1DisplayId ?? string.Empty;
                string lHttp = string.Empty; try { lHttp = _settings?.CheckInButton1HttpCall ?? string.Empty; } catch { }
                if (int.TryParse(lButton, out _)) 
                {
                    GateSignal.Broadcast("OPENCHECKINPOINT " + lButton);
                }
                else if (lHttp.Length > 0) 
                {
                    // Eigen HTTP-aanroep.
                    await Task.Run(() => GateSignal.HttpGet(lHttp));
                }
                else if (TorveNo.Helpers.GateController.IoUnitInstalled || RelayControllerConfigured) 
                {
                    TorveNo.Helpers.GateController.OpenIn(string.Empty);
                }
                else 
                {
                    if (!string.IsNullOrEmpty(Point?.Tag))
                    {
                        GateSignal.Broadcast("OPENGATE " + Point.Tag);
                    }
                    else
                    {
                        GateSignal.Broadcast("OPENGATE");
                    }
                }

                if (Param("opengate_use_signalr") == "1" && Point != null) 
                {
                    _user.ClientDisplays.SignalCheckin("OPENGATE-" + Point.Id, Point.Id, ClubId);
                }
                if (_desk.LogGateOpened(Club, Point, Employee)) await LoadHistoryAsync();
            }
            catch (Exception ex)
            {
                Status = ex.Message;
            }
        }

        /// <summary>De uitgangspoort openen.</summary>
        public void OpenGateOut()
        {
            try
            {
                string lButton = _settings?.CheckInButton2DisplayId ?? string.Empty;
                var lPoint = Point;
                if (int.TryParse(lButton, out _))
                    GateSignal.Broadcast("OPENCHECKINPOINT " + lButton);
                else if (TorveNo.Helpers.GateController.IoUnitInstalled)
                    TorveNo.Helpers.GateController.OpenOut(string.Empty);
                else if (!string.IsNullOrEmpty(lPoint?.Tag))
                    GateSignal.Broadcast("OPENGATEOUT " + lPoint.Tag);
                else
                    GateSignal.Broadcast("OPENGATEOUT");

                if (Param("opengate_use_signalr") == "1" && lPoint != null) 
                {
                    _user.ClientDisplays.SignalCheckin("OPENGATEOUT-" + lPoint.Id, lPoint.Id, ClubId);
                }
            }
            catch (Exception ex)
            {
                Status = ex.Message;
            }
        }

        /// <summary>De poort na een scan openen: uitgang bij uitchecken, anders de ingang.</summary>
        public void AfterScan(bool aOpen, bool aCheckedOut)
        {
            if (!aOpen) 
                return;

            try
            {
                if (aCheckedOut)
                {
                    OpenGateOut();
                }
                else if ((_settings?.GateCheckIn ?? 0) > 0)
                {
                    if (TorveNo.Helpers.GateController.IoUnitInstalled)
                        TorveNo.Helpers.GateController.OpenIn(string.Empty);
                    else
                        GateSignal.Broadcast("OPENGATE");
                }
            }
            catch (Exception ex)
            {
                Status = ex.Message;
            }
        }

        /// <summary>Of een relaiscontroller op een COM-poort ingesteld is.</summary>
        private bool RelayControllerConfigured
        {
            get
            {
                // Any error reading the setting counts as no relay controller.
                try { return !string.IsNullOrWhiteSpace(_settings?.ComPortRelayController); }
                catch { return false; }
            }
        }
        #endregion
        #region Lookup helpers
        /// <summary>Lidnamen voor het automatisch aanvullen.</summary>
        public Task<List<string>> LoadNamesAsync()
        {
            int lClubId = ClubId;//Eerst id bepalen in main Thread dan stuurt data asynchroon om performance te verbeteren
            return Task.Run(() => 
            {
                try 
                {
                    var names = new List<string>(); 
                    foreach (System.Data.DataRow r in _desk.QuickPick(lClubId).Rows) 
                        if (!r.IsNull("fullname"))
                            names.Add(r.Field<string>("fullname"));
                    return names.Distinct().ToList();
                }
                catch 
                { 
                    return new List<string>(); 
                }
            });
        }

        /// <summary>Of de gescande code een personeelsbarcode is.</summary>
        public bool IsEmployeeBarcode(string aId)
        {
            try 
            { 
                return _user.Employees.FindByBarcode(aId) != null;
            }
            catch 
            { 
                return false; 
            }
        }
        #endregion
    }
}
