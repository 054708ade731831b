/*
 * Part of the member editing view model: it holds the backing fields for each tab and the
 * filtering, counting and caption logic for the invoices, information fields, suspensions and
 * communication tabs. Each list tab wraps its row collection in a ListCollectionView that is built
 * lazily, and whose filter reads a search string or kind field each time it runs. A setter that
 * changes that field refreshes the view and then raises change notifications by name for the
 * derived text properties, because those are computed on every read and not stored. Tab captions
 * add a row count only once the member exists and the tab's key is in _loadedTabs. Dialogs and
 * confirmations go through public delegate fields, and a null Ask is treated as consent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;
using System.Drawing;
using System.Windows.Interop;
using Drabezo.TorveNo;

namespace TorveNo {
     public partial class MemberViewModel : ObservableObject, IRecordPhoto {

        #region Tabs   

        /// <summary>
        /// Tab keys are checked against _loadedTabs to decide whether a tab's rows have been
        /// loaded, and so whether its caption may show a count.
        /// </summary>
        public const string TabBills = "bills";
        private ICollectionView _billsView;
        private int _billCount;
        public const string TabSubs = "subs";
        public const string TabSuspends = "suspends";
        public const string TabCredit = "credit";
        public const string TabOpenItems = "openitems";
        public const string TabInvoices = "invoices";
        public const string TabCommunication = "communication";

        #endregion Tabs
        #region Camera

        public System.Action CaptureCamera;

        bool _reloadAfterSave;

        #endregion Camera
        #region Payment breakdown

        MemberPayments _payLines;

        #endregion Payment breakdown
        #region Subscription types

        Member _subKeepKindFor;

        #endregion Subscription types
        #region Credit

        bool _creditDeduct;
        decimal _creditBalance;
        SearchChoice _creditPay;

        #endregion Credit
        #region Invoices

        ICollectionView _invoicesView;
        SearchChoice _invoiceRelation;
        int _invoiceCount;

        #endregion Invoices
        #region Open items

        MemberOpenItemRowVm _selectedOpenItem;
        decimal _openTotal;

        #endregion Open items
        #region Tests

        public const string TabTests = "tests";

        bool _testListsFilled;

        bool _testAdd;
        bool _testChanged;
        bool _testSync;

        SearchChoice _testType;
        MemberTestRowVm _testRow;

        DateTime? _testDate;

        #endregion Tests
        #region Information

        public const string TabInfo = "info";

        int _cntMails;
        int _cntAttachments;
        int _cntFingerPrints;
        int _cntReservations;
        int _cntFiles;
        int _cntTests;

        #endregion Information
        #region Suspensions

        /// <summary>
        /// The view supplies this chooser; it takes a prompt and candidate subscription rows and
        /// returns an int? so that null can mean no choice.
        /// </summary>
        public Func<string, List<MemberSubRowVm>, int?> ChooseSubscription;

        bool _suspAdd;
        bool _suspChanged;
        bool _suspSync;

        int _suspForSeq;

        MemberSuspendRowVm _suspRow;

        int _selectSuspAfterLoad;

        DateTime? _suspFrom;
        DateTime? _suspTo;
        SearchChoice _suspType;

        public Func<List<SuspendAlsoChoice>, List<SuspendAlsoChoice>> ChooseAlsoSuspend;

        #endregion Suspensions
        #region Subscriptions

        MemberSubRowVm _subRow;

        int _selectSeqAfterLoad;

        bool _subContracts;
        int _contractCount;

        bool _subAdd;
        bool _subChanged;
        bool _subSync;
        bool _subShowVisits;
        bool _payMethodRed;
        int _processCost2;
        int _processCost3;

        ICollectionView _subTypesView;

        SubTypeChoice _subTypeChoice;
        DateTime? _subBegin;
        DateTime? _subEnd;
        DateTime? _subAutoEnd;
        bool _subPeriodic;
        bool _subHasAutoEnd;
        SearchChoice _subPay;
        SearchChoice _subActionChoice;
        ClubAction _action;
        bool _actionRemoved;
        DateTime? _chainAfter;
        DateTime? _costBeginNext;
        DateTime? _costBeginFrom;
        string _beginNotice;
        string _parallelInfo;
        string _chainAfterText;

        public Func<List<SubOptionChoice>, List<SubOptionChoice>> ChooseOptions;

        public Func<Member, MemberSubscription, DateTime, string, MembershipStopRequest> SignStop;

        public Func<Coupon> AskVoucher;

        #endregion Subscriptions

        readonly ConnectedUser _user;
        readonly ClientSettings _settings;

        #region State

        Member _member;        // null while adding
        bool _loading;
        bool _dirty;
        List<int> _list;
        #endregion

        #region Member fields

        const string Mask = "*****";
        SearchChoice _gender;
        SearchChoice _language;
        SearchChoice _status;
        SearchChoice _club;
        DateTime? _birthDate;
        DateTime? _createdOn;
        bool _newsletter;
        bool _blocked;
        int? _parentNameFor;
        int _childCount;
        bool _zipUnknown;
        bool _cityUnknown;
        bool _streetRed;
        bool _zipRed;
        bool _cityRed;
        bool _firstNameRed;
        bool _lastNameRed;
        bool _emailRed;
        bool _phoneRed;
        bool _birthRed;
        bool _statusRed;
        bool _idRed;
        bool _photoRed;
        Image _newPicture;
        bool _pictureChanged;
        ImageSource _photo;
        byte[] _photoBytes;
        Member _retBadgeFor;
        bool _retClickable;
        RetentionStatusType? _retStatusOverride;
        MemberContractStatus _contractStatus;
        bool _contractStatusLoaded;
        decimal _dueRemainder;
        bool _dueRemainderLoaded;

        #endregion Member fields

        #region Confirmations

        /// <summary>
        /// When Ask is unassigned, ConfirmSuspendOverlap saves overlapping periods without asking.
        /// </summary>
        public Func<string, bool> Ask;
        public Func<string, bool?> AskYesNoCancel;
        public Action<string> Warn;
        public Action<string> Info;

        public Action<string> NotAvailable;

        #endregion

        /// <summary>
        /// Built once, on first read, over InvoiceRows. The filter casts each item to
        /// MemberInvoiceRowVm, so InvoiceRows must hold only such rows. It reads _invoiceSearch
        /// each time the view is refreshed rather than capturing it.
        /// </summary>
        public ICollectionView InvoicesView => _invoicesView ?? (_invoicesView = new ListCollectionView(InvoiceRows) { Filter = o => ((MemberInvoiceRowVm)o).Matches(_invoiceSearch) });
        /// <summary>
        /// Null becomes empty and the value is trimmed before Set compares it, so adding only
        /// spaces triggers no refresh. The view is refreshed before RaiseInvoiceFigures because the
        /// shown-row figures enumerate the refreshed view.
        /// </summary>
        public string InvoiceSearch { get => _invoiceSearch; set { if (Set(ref _invoiceSearch, (value ?? string.Empty).Trim())) { InvoicesView.Refresh(); RaiseInvoiceFigures(); } } }
        /// <summary>
        /// Copies the currently filtered rows on every read. If a search leaves 3 of 10 rows,
        /// InvoiceCountText, InvoiceTotalSumText and InvoiceRemainderSumText all describe those 3.
        /// </summary>
        MemberInvoiceRowVm[] ShownInvoices => InvoicesView.Cast<MemberInvoiceRowVm>().ToArray();
        /// <summary>
        /// Headline totals sum all InvoiceRows, not the filtered view, so they stay the same while
        /// searching.
        /// </summary>
        public string InvoicedTotalText => KpiMoney(InvoiceRows.Sum(r => r.Total));
        public string OpenRemainderText => KpiMoney(InvoiceRows.Sum(r => r.Remainder));
        string KpiMoney(decimal aAmount) { return CurrencyPrefix() + MemberInvoiceRowVm.Money(aAmount); }
        /// <summary>
        /// Maps the ISO code EUR to the euro sign and appends a space, so 'EUR' gives '€ ' and
        /// 'USD' gives 'USD '. With no user, no currency or any exception, there is no prefix.
        /// </summary>
        string CurrencyPrefix() { try { var c = _user?.Currency ?? string.Empty; if (c == "EUR") { c = "€"; } return c.Length > 0 ? c + " " : string.Empty; } catch { return string.Empty; } }
        /// <summary>
        /// Uses a half-cent tolerance so that a rounding residue such as 0.004 does not count as
        /// open. A negative remainder counts by its absolute value.
        /// </summary>
        public bool HasOpenRemainder => Math.Abs(InvoiceRows.Sum(r => r.Remainder)) >= 0.005M;
        /// <summary>
        /// An empty list shows a dash, since Max throws on an empty sequence.
        /// </summary>
        public string LastInvoiceText => InvoiceRows.Count == 0 ? "-" : InvoiceRows.Max(r => r.CreatedOn).ToString("dd/MM/yyyy");
        public bool HasShownInvoices => ShownInvoices.Length != 0;
        /// <summary>
        /// ResolvePlural picks the form for the count, and the {0} placeholder is then replaced as
        /// plain text.
        /// </summary>
        public string InvoiceCountText => ClubUtilities.ResolvePlural(T.Or("lblinvoicecount", "{0} facturen"), ShownInvoices.Length).Replace("{0}", ShownInvoices.Length.ToString());
        public string InvoiceTotalSumText => MemberInvoiceRowVm.Money(ShownInvoices.Sum(r => r.Total));
        public string InvoiceRemainderSumText => MemberInvoiceRowVm.Money(ShownInvoices.Sum(r => r.Remainder));
        /// <summary>
        /// Optional invoice columns appear when at least one row, whether filtered out or not, has
        /// a value.
        /// </summary>
        public bool ShowInvoiceCustomer => InvoiceRows.Any(r => !string.IsNullOrWhiteSpace(r.Customer));
        public bool ShowInvoiceCreatedBy => InvoiceRows.Any(r => !string.IsNullOrWhiteSpace(r.CreatedBy));
        public bool ShowInvoiceRefOurs => InvoiceRows.Any(r => !r.RefOursEmpty);
        public bool ShowInvoiceRefYours => InvoiceRows.Any(r => !r.RefYoursEmpty);

        /// <summary>
        /// These names must match the property names exactly because they are raised as strings.
        /// Call this after InvoiceRows or the search changes.
        /// </summary>
        void RaiseInvoiceFigures() { foreach (var p in new[] { "InvoicedTotalText", "OpenRemainderText", "HasOpenRemainder", "LastInvoiceText", "HasShownInvoices", "InvoiceCountText", "InvoiceTotalSumText", "InvoiceRemainderSumText", "ShowInvoiceCustomer", "ShowInvoiceCreatedBy", "ShowInvoiceRefOurs", "ShowInvoiceRefYours" }) { OnPropertyChanged(p); } }
        /// <summary>
        /// A field counts as mandatory exactly when its hint text is non-empty.
        /// </summary>
        public bool FirstNameMandatory => FirstNameHint.Length > 0;
        public bool LastNameMandatory => LastNameHint.Length > 0;
        public bool EmailMandatory => EmailHint.Length > 0;
        public bool PhoneMandatory => PhoneHint.Length > 0;
        public bool IsNewMember => _member == null;
        /// <summary>The id field stays empty ("automatisch") on a new member.</summary>
        public string MemberIdHint => _member != null ? string.Empty : T.Or("lblautomatic", "Automatisch");

        #region Info fields
        ICollectionView _infoFieldsView;

        /// <summary>
        /// Filtered by InfoFieldVisible; the search, expansion and hide-empty setters each refresh
        /// this view.
        /// </summary>
        public ICollectionView InfoFieldsView => _infoFieldsView
            ?? (_infoFieldsView = new ListCollectionView(InfoFields) { Filter = InfoFieldVisible });

        public string InfoFieldSearch { get => _infoFieldSearch; set { if (Set(ref _infoFieldSearch, (value ?? string.Empty).Trim())) { InfoFieldsView.Refresh(); RaiseInfoState(); } } }
        /// <summary>
        /// Exactly one field gets its own singular text; every other count, zero included, goes
        /// through ResolvePlural.
        /// </summary>
        public string InfoFieldsCountText => InfoFields.Count == 1 ? T.Or("lblonefield", "1 veld") : ClubUtilities.ResolvePlural(T.Or("lblfieldscount", "{0} velden"), InfoFields.Count).Replace("{0}", InfoFields.Count.ToString());
        /// <summary>
        /// The search box appears from 10 fields up.
        /// </summary>
        public bool ShowInfoFieldSearch => InfoFields.Count >= 10;
        public bool CanOpenFieldSettings => Emp?.AllowSettings ?? false;

        public void ReloadInfoFields()
        {
            // Snapshots the current values by field number before rebuilding, so user edits
            // survive a reload of the field definitions. Duplicate Number values would make
            // ToDictionary throw.
            var lKeep = InfoFields.ToDictionary(f => f.Number, f => f.Value);
            // Unhooks Dirty from the old instances before clearing, so the discarded fields can no
            // longer mark the member dirty.
            foreach (var lField in InfoFields) { lField.Changed -= Dirty; }
            InfoFields.Clear();
            FillInfoFields();
            // Values go back only onto fields whose number still exists. Fields that disappeared
            // lose their value, and new fields keep whatever FillInfoFields gave them.
            foreach (var lField in InfoFields) { if (lKeep.TryGetValue(lField.Number, out string lValue)) { lField.Value = lValue; } }
            foreach (var p in new[] { "HasInfoFields", "InfoFieldsCountText", "ShowInfoFieldSearch" }) { OnPropertyChanged(p); }
            RefreshInfoState();
        }
        #endregion Info fields

        public void RefreshTabVisibility()
        {
            // Raises each tab visibility property and the tests caption by name so that bindings
            // re-read them.
            foreach (var p in new[] { "ShowSubs", "ShowSuspends", "ShowMembership", "ShowCredit", "ShowOpenItems", "ShowTests", "ShowInvoices", "ShowCommunication", "ShowBills", "ShowPoints", "TestsCaption" }) { OnPropertyChanged(p); }
            // The bills caption count is fetched separately only while the bills tab has no loaded
            // rows.
            if (!_loadedTabs.Contains(TabBills)) { CountBillsForCaption(); }
        }

        /// <summary>
        /// Any source other than mobile app or web app falls to the member file label; an exception
        /// during lookup yields an empty string.
        /// </summary>
        static string SourceText(MemberSuspension aSuspension)
        {
            try
            {
                switch (aSuspension.Source)
                {
                    case MemberSuspension.SuspensionSource.MobileApp: return T.Or("lblMobileApp", "Mobiele app");
                    case MemberSuspension.SuspensionSource.WebApp: return T.Or("lblsourcewebapp", "Webapp");
                    default: return T.Or("lblsourcememberfile", "Ledenfiche");
                }
            }
            catch { return string.Empty; }
        }
        #region Suspend overlap

        public string SuspendOverlapText => _suspendOverlapText;
        public bool HasSuspendOverlap => _suspendOverlapText.Length > 0;
        public bool HasSuspendRows => SuspendRows.Count > 0;
        /// <summary>
        /// The count is shown only for an existing member whose suspensions tab has loaded, for
        /// example 'Bevriezingen (3)'.
        /// </summary>
        public string SuspendsTabCaption => T.Or("lblMpSuspensions", "Bevriezingen") + ((_member != null && _loadedTabs.Contains(TabSuspends)) ? string.Format(" ({0})", SuspendRows.Count) : string.Empty);

        /// <summary>
        /// Flags each suspension row that shares a day with another suspension and builds one
        /// message per set of suspensions overlapping together. OverlapDays yields pairs of a day
        /// and the suspensions active on that day.
        /// </summary>
        void MarkSuspendOverlaps()
        {
            var lMessages = new List<string>();
            try
            {
                var lGroups = _member.Suspensions.OverlapDays();
                // Every id that appears in any overlapping day is flagged.
                var lOverlapIds = new HashSet<int>(lGroups.SelectMany(d => d.Item2.Select(x => x.Id)));
                foreach (var lRow in SuspendRows) { lRow.Overlap = lOverlapIds.Contains(lRow.Id); }
                // Days are grouped by the descending, comma-joined id list, so all days where
                // suspensions 7 and 4 overlap form one group keyed '7, 4', and that key is printed
                // in the message.
                foreach (var lGroup in lGroups.GroupBy(d => string.Join(", ", d.Item2.Select(x => x.Id).OrderByDescending(x => x))))
                {
                    var lDates = lGroup.Select(d => d.Item1).OrderBy(d => d).ToList();
                    // A single day prints once; otherwise the earliest and latest days are joined
                    // by a dash, although the days in between need not be contiguous.
                    var lPeriod = lDates.Count == 1 ? lDates[0].ToString("dd/MM/yyyy") : lDates[0].ToString("dd/MM/yyyy") + " – " + lDates[lDates.Count - 1].ToString("dd/MM/yyyy");
                    // The days in a group share the same id set, so the first day's list gives the
                    // group's suspension count.
                    var lCount = lGroup.First().Item2.Count;
                    lMessages.Add(ClubUtilities.ResolvePlural(T.Or("msgsuspendoverlap", "{0} bevriezingen overlappen op {1} ({2})"), lCount).Replace("{0}", lCount.ToString()).Replace("{1}", lPeriod).Replace("{2}", lGroup.Key));
                }
            }
            catch { foreach (var lRow in SuspendRows) { lRow.Overlap = false; } }
            // With no messages the text is empty, which hides the overlap notice through
            // HasSuspendOverlap. On a failure above, the row flags were already cleared and the
            // list stays empty.
            _suspendOverlapText = lMessages.Count == 0 ? string.Empty : string.Join("; ", lMessages) + ". " + T.Or("msgsuspendoverlapcountonce", "Overlappende dagen tellen maar één keer.");
            // The year figures are raised here too, so the tab header stays in step after
            // suspensions change.
            foreach (var p in new[] { "SuspendOverlapText", "HasSuspendOverlap", "HasSuspendRows", "SuspendsTabCaption", "SuspendYearLabel", "SuspendYearValue" }) { OnPropertyChanged(p); }
        }
        #endregion Suspend overlap
        #region Suspension tab figures

        /// <summary>
        /// Uses SafeNow like SuspendYearValue, so the label and the value always refer to the same
        /// year.
        /// </summary>
        public string SuspendYearLabel => T.Or("lblfrozenin", "Bevroren in {0}").Replace("{0}", SafeNow().Year.ToString());

        public string SuspendYearValue
        {
            get
            {
                if (_member == null) { return string.Empty; }
                try
                {
                    var lYear = SafeNow().Year;
                    var lDays = _member.Suspensions.FrozenDaysIn(lYear);
                    var lCount = _member.Suspensions.CountIn(lYear);
                    // For example, 12 frozen days in 2 suspensions gives the translated,
                    // lower-cased '12 days  ·  2×'. Exactly one day uses the singular label.
                    return (lDays == 1 ? "1 " + T.Get("lblDay") : lDays.ToString() + " " + ClubUtilities.ResolvePlural(T.Get("lblDays"), lDays)).ToLower() + "  ·  " + lCount.ToString() + "×";
                }
                catch { return string.Empty; }
            }
        }

        /// <summary>
        /// Returns true to proceed with saving. aExcludeId keeps the suspension being edited out of
        /// its own overlap check. A failing lookup, no overlap or an unassigned Ask all allow the
        /// save without a prompt.
        /// </summary>
        bool ConfirmSuspendOverlap(DateTime aFrom, DateTime aTo, int aExcludeId)
        {
            List<MemberSuspension> lOverlapping;
            try { lOverlapping = _member.Suspensions.Overlapping(aFrom, aTo, aExcludeId); }
            catch { return true; }
            if (lOverlapping.Count == 0 || Ask == null) { return true; }
            // Each overlapping suspension is listed as its id followed by its single date or its
            // date range.
            var lList = string.Join(", ", lOverlapping.Select(o => o.Id.ToString() + " (" + (o.BeginDate.Date == o.EndDate.Date ? o.BeginDate.ToString("dd/MM/yyyy") : o.BeginDate.ToString("dd/MM/yyyy") + " – " + o.EndDate.ToString("dd/MM/yyyy")) + ")"));
            return Ask(T.Or("msgsuspendoverlapask", "Deze periode overlapt met bevriezing {0}. Toch opslaan?").Replace("{0}", lList));
        }
        #endregion Suspension tab figures

        #region Messages tab

        ICollectionView _communicationView;

        /// <summary>
        /// A row passes only if it matches both the selected kind and the search text.
        /// </summary>
        public ICollectionView CommunicationView => _communicationView
            ?? (_communicationView = new ListCollectionView(CommunicationRows) { Filter = o => ShowsKind((MemberCommunicationRowVm)o) && ((MemberCommunicationRowVm)o).Matches(_communicationSearch) });

        int _communicationKind;
        /// <summary>
        /// Values of _communicationKind; any other value makes ShowsKind hide every row.
        /// </summary>
        const int KindAll = 0, KindMail = 1, KindSms = 2, KindPush = 3;
        public string CommunicationSearch { get => _communicationSearch; set { if (Set(ref _communicationSearch, (value ?? string.Empty).Trim())) { CommunicationView.Refresh(); } } }
        bool ShowsKind(MemberCommunicationRowVm r)
        {
            switch (_communicationKind)
            {
                case KindAll: return true;
                case KindMail: return r.IsMail;
                case KindSms: return r.IsSms;
                case KindPush: return r.IsPush;
                default: return false;
            }
        }
        void SetKind(int aKind, bool aOn)
        {   // only the checked radio filters
            // Ignores unchecking and reselecting the current kind, so when a radio group switches
            // from Mail to Sms, the false sent to Mail does not alter the filter.
            if (!aOn || _communicationKind == aKind) { return; }
            _communicationKind = aKind;
            CommunicationView.Refresh();
            // All four are raised because both the previous and the new radio change state.
            foreach (var p in new[] { "IsCommunicationAll", "IsCommunicationMail", "IsCommunicationSms", "IsCommunicationPush" }) { OnPropertyChanged(p); }
        }
        public bool IsCommunicationAll { get => _communicationKind == KindAll; set => SetKind(KindAll, value); }
        public bool IsCommunicationMail { get => _communicationKind == KindMail; set => SetKind(KindMail, value); }
        public bool IsCommunicationSms { get => _communicationKind == KindSms; set => SetKind(KindSms, value); }
        public bool IsCommunicationPush { get => _communicationKind == KindPush; set => SetKind(KindPush, value); }

        /// <summary>
        /// Button counts cover all rows, whatever the kind filter or search.
        /// </summary>
        public string CommunicationAllText => T.Or("lblall", "Alle") + string.Format(" ({0})", CommunicationRows.Count);
        public string CommunicationMailText => T.Or("lblemail", "E-mail") + string.Format(" ({0})", CommunicationRows.Count(r => r.IsMail));
        public string CommunicationSmsText => T.Or("lblsms", "SMS") + string.Format(" ({0})", CommunicationRows.Count(r => r.IsSms));
        public string CommunicationPushText => T.Or("lblpush", "Push") + string.Format(" ({0})", CommunicationRows.Count(r => r.IsPush));
        public bool HasCommunicationPush => CommunicationRows.Any(r => r.IsPush);
        public string CommunicationCaption => T.Or("lblcommunication", "Communicatie") + ((_member != null && _loadedTabs.Contains(TabCommunication)) ? string.Format(" ({0})", CommunicationRows.Count) : string.Empty);
        public string CommunicationSummary
        {
            get
            {
                // Stays empty for a new member or until the communication tab has loaded.
                if (_member == null || !_loadedTabs.Contains(TabCommunication)) { return string.Empty; }
                var lCount = ClubUtilities.ResolvePlural(T.Or("lblmessagescount", "{0} berichten"), CommunicationRows.Count).Replace("{0}", CommunicationRows.Count.ToString());
                if (CommunicationRows.Count == 0) { return lCount; }
                // The latest message by date drives the last-contact text.
                var lLast = CommunicationRows.OrderByDescending(r => r.Date).First();
                var lDate = MemberCommunicationRowVm.DateMainText(lLast.Date, lLast.Today);
                if (lLast.Date.Date < lLast.Today.Date.AddDays(-1)) { lDate += " " + lLast.Date.ToString("HH:mm"); }   // older than yesterday → with the hour
                return lCount + "  ·  " + T.Or("lbllastcontact", "Laatste contact") + ": " + lDate.ToLower();
            }
        }
        /// <summary>
        /// Call after CommunicationRows changes; the refresh reapplies both filters before the
        /// counts and captions are re-read.
        /// </summary>
        void RaiseCommunicationFigures()
        {
            CommunicationView.Refresh();
            foreach (var p in new[] { "CommunicationAllText", "CommunicationMailText", "CommunicationSmsText", "CommunicationPushText", "HasCommunicationPush", "CommunicationCaption", "CommunicationSummary" }) { OnPropertyChanged(p); }
        }
        #endregion Messages tab

        #region Info field toggles
        bool _infoExpanded;
        /// <summary>
        /// With five or fewer fields all are shown, and the toggle and tools are hidden.
        /// </summary>
        public bool InfoFieldsAlwaysOpen => InfoFields.Count <= AlwaysOpenMax;
        public bool ShowInfoToggle => HasInfoFields && !InfoFieldsAlwaysOpen;
        public bool ShowInfoTools => !InfoFieldsAlwaysOpen;

        public bool InfoFieldsExpanded { get => _infoExpanded; set { if (Set(ref _infoExpanded, value)) { InfoFieldsView.Refresh(); RaiseInfoState(); } } }
        public const string PinnedParam = "member_fields_pinned";
        const int DefaultPinned = 3;
        const int AlwaysOpenMax = 5;
        /// <summary>
        /// Hiding empty fields applies only when the list is long enough to collapse, so with 4
        /// fields the setting is ignored.
        /// </summary>
        bool HideEmptyActive => _infoHideEmpty && !InfoFieldsAlwaysOpen;
        /// <summary>
        /// Changing the toggle refreshes the view so that InfoFieldVisible can apply it at once.
        /// </summary>
        public bool InfoHideEmpty { get => _infoHideEmpty; set { if (Set(ref _infoHideEmpty, value)) { InfoFieldsView.Refresh(); RaiseInfoState(); } } }
        #endregion Info field toggles
    }
}
