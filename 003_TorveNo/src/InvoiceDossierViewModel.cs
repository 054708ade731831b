/*
 * Edits one invoice relation (a dossier) for binding in a WPF view: InvoiceDossierItem wraps a
 * single DataRow, and InvoiceDossierClub is one checkable club row inside it. Simple fields read
 * the row through Str and Flag and write it through SetRow, which goes through Changed to raise
 * PropertyChanged and then Edited. The reminder schedule and the club list are loaded lazily and
 * only once, by EnsureReminders and EnsureClubs; callers must run these before binding those
 * sections, because loading assigns fields directly and raises no events. Edits there set
 * RemindersDirty or ClubsDirty, and ReminderJson writes the schedule back with the same ranges
 * used when reading. After a save, MarkSaved clears the dirty flags and AfterSave drops the cached
 * number and in-use answer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Windows.Media;

namespace TorveNo
{
    /// <summary>Eén club in de werkruimte van een dossier.</summary>
    public sealed class InvoiceDossierClub : INotifyPropertyChanged
    {
        public int OwnerId { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// The setter raises PropertyChanged only on a real change; InvoiceDossierItem subscribes
        /// to it to mark the club choice dirty.
        /// </summary>
        private bool _included;
        /// <summary>Of deze club bij dit dossier hoort.</summary>
        public bool Included { get { return _included; } set { if (_included != value) { _included = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Included))); } } }
        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// Een dossier (factuurrelatie) als werkruimte: de eigenschappen, het rappelschema én
    /// de clubs bij het dossier.
    /// </summary>
    public sealed class InvoiceDossierItem : INotifyPropertyChanged
    {
        private readonly ConnectedUser _user;
        private readonly DataRow _row;
        /// <summary>
        /// The reminder flag passed to the constructor; ShowRemindersPill reports it until
        /// EnsureReminders has read the real schedule.
        /// </summary>
        private readonly bool _remindersOnStored;
        private bool _remindersLoaded;
        private bool _clubsLoaded;
        /// <summary>
        /// Null means the relation has not been asked yet; AfterSave resets it so the next read
        /// asks again.
        /// </summary>
        private bool? _inUse;
        /// <summary>
        /// Cached result of NextNumber, holding either the number or an error message; null means
        /// it has not been computed yet.
        /// </summary>
        private string _nextNumber;
        // rappelschema
        private bool _reminderEnabled;
        /// <summary>
        /// Stays 3 until EnsureReminders runs, so DaysCaption and Day2On/Day3On show all three
        /// reminders before loading.
        /// </summary>
        private int _reminderCount = 3;
        /// <summary>
        /// Schedule values are kept as text so edit boxes can hold any input; they are clamped only
        /// when read in EnsureReminders and when written in ReminderJson. Cc and Bcc start empty
        /// rather than null, so ReminderJson can Trim them even before loading.
        /// </summary>
        private string _day1, _day2, _day3, _gap, _maxAge, _term, _minAmount, _maxPerRun, _cc = string.Empty, _bcc = string.Empty;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>Bij elke wijziging — voor een titelbalk met “nog niet bewaard”.</summary>
        public event Action<InvoiceDossierItem, string> Edited;

        public InvoiceDossierItem(ConnectedUser aUser, DataRow aRow, bool aRemindersOn)
        {
            _user = aUser;
            _row = aRow;
            _remindersOnStored = aRemindersOn;
        }

        /// <summary>
        /// Parses relation_id with the invariant culture; DBNull (which converts to an empty
        /// string) or any non-numeric text gives 0, and the rest of the class treats Id &lt;= 0 as
        /// a relation that is not stored yet.
        /// </summary>
        public static int IdOf(DataRow aRow) { return int.TryParse(Convert.ToString(aRow["relation_id"], CultureInfo.InvariantCulture), out int lId) ? lId : 0; }
        public int Id { get { return IdOf(_row); } }
        /// <summary>Of dit dossier is verwijderd.</summary>
        public bool Removed { get; set; }

        /// <summary>
        /// DBNull reads as an empty string, so the string properties never return null.
        /// </summary>
        private string Str(string aColumn) { return _row[aColumn] == DBNull.Value ? string.Empty : Convert.ToString(_row[aColumn], CultureInfo.InvariantCulture); }
        /// <summary>
        /// Only a boxed true counts; DBNull or a value of any other type reads as false.
        /// </summary>
        private bool Flag(string aColumn) { return _row[aColumn] is bool lB && lB; }
        /// <summary>
        /// Compares against the stored value with null mapped to DBNull, so assigning the same
        /// value leaves the row state alone and raises no events.
        /// </summary>
        private void SetRow(string aColumn, object aValue, [System.Runtime.CompilerServices.CallerMemberName] string aProperty = null)
        {
            if (Equals(_row[aColumn], aValue ?? DBNull.Value)) return;
            _row[aColumn] = aValue ?? DBNull.Value;
            Changed(aProperty);
        }
        /// <summary>
        /// Raises the main name, then each extra name in order, and finally Edited once.
        /// </summary>
        private void Changed(string aProperty, params string[] aAlso)
        {
            Raise(aProperty);
            foreach (string lAlso in aAlso) Raise(lAlso);
            Edited?.Invoke(this, aProperty);
        }
        private void Raise(string aProperty) { PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(aProperty)); }

        // ---------- velden ----------
        public string Name { get { return Str("description"); } set { SetRow("description", value ?? string.Empty, nameof(Name)); Raise(nameof(DisplayName)); } }
        /// <summary>
        /// A blank or whitespace-only name falls back to a label; otherwise the trimmed name is
        /// shown.
        /// </summary>
        public string DisplayName { get { return string.IsNullOrWhiteSpace(Name) ? T.Or("lblNoName", "(zonder naam)") : Name.Trim(); } }
        public bool Active { get { return Flag("active"); } set { SetRow("active", value, nameof(Active)); } }
        public string NumberFormat { get { return Str("invoice_nbr_format"); } set { SetRow("invoice_nbr_format", value ?? string.Empty, nameof(NumberFormat)); } }
        public bool MandatoryStatus { get { return Flag("mand_status"); } set { SetRow("mand_status", value, nameof(MandatoryStatus)); } }
        public bool MandatoryMemberId { get { return Flag("mand_member_id"); } set { SetRow("mand_member_id", value, nameof(MandatoryMemberId)); } }
        public string HeaderText { get { return Str("invoice_header_text"); } set { SetRow("invoice_header_text", value ?? string.Empty, nameof(HeaderText)); } }
        public string Note { get { return Str("note"); } set { SetRow("note", value ?? string.Empty, nameof(Note)); } }
        public string FooterText { get { return Str("invoice_footer_text"); } set { SetRow("invoice_footer_text", value ?? string.Empty, nameof(FooterText)); } }
        /// <summary>
        /// Every document-type setter also raises TypesLine, and does so even when SetRow found
        /// nothing to change.
        /// </summary>
        public bool InvoiceType { get { return Flag("invoice_type"); } set { SetRow("invoice_type", value, nameof(InvoiceType)); Raise(nameof(TypesLine)); } }
        public bool CreditNoteType { get { return Flag("creditnote_type"); } set { SetRow("creditnote_type", value, nameof(CreditNoteType)); Raise(nameof(TypesLine)); } }
        public bool ProformaType { get { return Flag("proforma_type"); } set { SetRow("proforma_type", value, nameof(ProformaType)); Raise(nameof(TypesLine)); } }
        public bool QuoteType { get { return Flag("quote_type"); } set { SetRow("quote_type", value, nameof(QuoteType)); Raise(nameof(TypesLine)); } }
        public bool SelfBillingType { get { return Flag("self_billing_type"); } set { SetRow("self_billing_type", value, nameof(SelfBillingType)); Raise(nameof(TypesLine)); } }
        public bool OthersType { get { return Flag("others_type"); } set { SetRow("others_type", value, nameof(OthersType)); Raise(nameof(TypesLine)); } }
        /// <summary>
        /// Lists the labels of the flags that are set, in a fixed order, joined by " · ". For
        /// example, with InvoiceType and QuoteType set it gives two labels joined once; with no
        /// flag set it gives a single "no types" label.
        /// </summary>
        public string TypesLine
        {
            get
            {
                var lList = new List<string>();
                if (InvoiceType) lList.Add(T.Or("lblInvoice", "Factuur"));
                if (CreditNoteType) lList.Add(T.Or("lblcreditnote", "Creditnota"));
                if (ProformaType) lList.Add(T.Or("lblProformaInvoice", "Pro-formafactuur"));
                if (QuoteType) lList.Add(T.Or("lblquote", "Offerte"));
                if (SelfBillingType) lList.Add(T.Or("lblselfbillinginvoice", "Self-billing factuur"));
                if (OthersType) lList.Add(T.Or("lblothers", "Andere"));
                return lList.Count == 0 ? T.Or("lblNoDocumentTypes", "Geen documenttypes") : string.Join(" · ", lList);
            }
        }
        /// <summary>
        /// An empty array is stored as DBNull, so HasLogo and LogoImage treat it as no logo; both
        /// are raised after every assignment.
        /// </summary>
        public byte[] Logo { get { return _row["logo"] as byte[]; } set { SetRow("logo", value != null && value.Length > 0 ? value : null, nameof(Logo)); Raise(nameof(LogoImage)); Raise(nameof(HasLogo)); } }
        public bool HasLogo { get { return Logo != null && Logo.Length > 0; } }
        /// <summary>Het logo als afbeelding.</summary>
        public ImageSource LogoImage
        {
            get
            {
                var lData = Logo;
                if (lData == null || lData.Length == 0) return null;
                try
                {
                    var lImage = new System.Windows.Media.Imaging.BitmapImage();
                    using (var lStream = new MemoryStream(lData))
                    {
                        lImage.BeginInit();
                        // OnLoad decodes the whole image during EndInit, which lets the stream be
                        // disposed when the using block closes.
                        lImage.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                        // Decodes scaled to 112 pixels high, with the width following the aspect
                        // ratio, so a large logo is not held at full size.
                        lImage.DecodePixelHeight = 112;
                        lImage.StreamSource = lStream;
                        lImage.EndInit();
                    }
                    // Freezing makes the image read-only and usable from other threads; any decode
                    // failure above returns null instead of an image.
                    lImage.Freeze();
                    return lImage;
                }
                catch { return null; }
            }
        }

        /// <summary>
        /// Of de numeratie is gewijzigd ten opzichte van de bewaarde waarde.
        /// </summary>
        public bool NumberFormatChanged
        {
            get
            {
                // Only a Modified row has an Original version to compare against, so an added,
                // never-saved row always reports false here.
                return _row.RowState == System.Data.DataRowState.Modified && _row.HasVersion(System.Data.DataRowVersion.Original)
                    && !Equals(_row["invoice_nbr_format", System.Data.DataRowVersion.Original], _row["invoice_nbr_format", System.Data.DataRowVersion.Current]);
            }
        }

        // ---------- nummer en gebruik ----------
        /// <summary>Het <em>volgende</em> documentnummer, of de foutmelding als dat niet lukt.</summary>
        public string NextNumber()
        {
            // Computed once per save cycle; AfterSave clears it.
            if (_nextNumber != null) return _nextNumber;
            // If the call throws, the exception text is cached and returned in place of a number.
            try { _nextNumber = new InvoiceFactory(_user, Id).GetNextId().ToString(CultureInfo.InvariantCulture); }
            catch (Exception lEx) { DebugLog.Warn("dossiers: volgend nummer: " + lEx.Message, "Invoice"); _nextNumber = lEx.Message; }
            return _nextNumber;
        }

        public bool IsInUse
        {
            get
            {
                // An unsaved relation is never looked up and reports not in use.
                if (Id <= 0) return false;
                if (_inUse == null)
                {
                    // A failed lookup is logged and cached as false.
                    try { _inUse = new InvoiceRelation(_user, Id).IsInUse; }
                    catch (Exception lEx) { DebugLog.Warn("dossiers: in gebruik: " + lEx.Message, "Invoice"); _inUse = false; }
                }
                return _inUse.Value;
            }
        }

        // ---------- rappelschema ----------
        /// <summary>Of het rappelschema is gewijzigd sinds het laden.</summary>
        public bool RemindersDirty { get; private set; }
        /// <summary>Het rappel-pilletje op de dossierrij.</summary>
        public bool ShowRemindersPill { get { return _remindersLoaded ? _reminderEnabled : _remindersOnStored; } }

        /// <summary>
        /// Assigns only when the value differs, then sets RemindersDirty and goes through Changed,
        /// so Edited fires as well.
        /// </summary>
        private void SetReminder<TValue>(ref TValue aField, TValue aValue, [System.Runtime.CompilerServices.CallerMemberName] string aProperty = null)
        {
            if (EqualityComparer<TValue>.Default.Equals(aField, aValue)) return;
            aField = aValue;
            RemindersDirty = true;
            Changed(aProperty);
        }

        /// <summary>Laadt het rappelschema van het dossier (één keer).</summary>
        public void EnsureReminders()
        {
            if (_remindersLoaded) return;
            JObject lConfig = null;
            if (Id > 0)
            {
                try
                {
                    string lText = new InvoiceRelation(_user, Id).ReminderConfig;
                    // A missing or blank config leaves lConfig null; a parse error is logged, and
                    // either way every field below falls back to its default.
                    if (!string.IsNullOrWhiteSpace(lText)) lConfig = JObject.Parse(lText);
                }
                catch (Exception lEx) { DebugLog.Warn("rappels: config lezen: " + lEx.Message, "Invoice"); }
            }
            lConfig = lConfig ?? new JObject();

            // An absent or null "enabled" key means reminders are off.
            _reminderEnabled = lConfig.Value<bool?>("enabled") ?? false;
            // Clamped to 1..3; for example, a stored 5 becomes 3 and a stored 0 becomes 1.
            _reminderCount = Math.Max(1, Math.Min(3, GetInt(lConfig, "reminders", 3)));
            // Num clamps and formats as invariant text; for example, a stored day1 of 500 becomes
            // "365", and a missing key gives "7".
            _day1 = Num(GetInt(lConfig, "day1", 7), 1, 365);
            _day2 = Num(GetInt(lConfig, "day2", 14), 1, 365);
            _day3 = Num(GetInt(lConfig, "day3", 21), 1, 365);
            _gap = Num(GetInt(lConfig, "gapDays", 5), 0, 90);
            _maxAge = Num(GetInt(lConfig, "maxAgeDays", 90), 1, 3650);
            _term = Num(GetInt(lConfig, "paymentTermDays", 14), 0, 365);
            _minAmount = Num(GetInt(lConfig, "minAmount", 0), 0, 1000000);
            int lDefaultPerRun = 1;
            // The per-run default comes from a user parameter; a non-numeric value or any
            // exception leaves it at 1.
            try { lDefaultPerRun = int.TryParse(_user.GetParameterValue("reminder_max_per_run", 0), out int lParam) ? lParam : 1; } catch { }
            _maxPerRun = Num(GetInt(lConfig, "maxPerRun", lDefaultPerRun), 0, 9999);
            _cc = lConfig.Value<string>("cc") ?? string.Empty;
            _bcc = lConfig.Value<string>("bcc") ?? string.Empty;
            _remindersLoaded = true;
            // The fields above were set directly, so no PropertyChanged was raised and the
            // schedule starts clean.
            RemindersDirty = false;
        }

        /// <summary>Het schema als JSON.</summary>
        public string ReminderJson()
        {
            // Val reparses each text and clamps it to the same ranges as loading. For example,
            // day1 "abc" gives 1, gapDays "-3" gives 0, and maxAgeDays "99999999999" parses as a
            // long and gives 3650 without overflowing int. A field that was never loaded (null)
            // gives its minimum.
            var lConfig = new JObject
            {
                ["enabled"] = _reminderEnabled,
                ["reminders"] = _reminderCount,
                ["day1"] = Val(_day1, 1, 365),
                ["day2"] = Val(_day2, 1, 365),
                ["day3"] = Val(_day3, 1, 365),
                ["gapDays"] = Val(_gap, 0, 90),
                ["maxAgeDays"] = Val(_maxAge, 1, 3650),
                ["paymentTermDays"] = Val(_term, 0, 365),
                ["minAmount"] = Val(_minAmount, 0, 1000000),
                ["maxPerRun"] = Val(_maxPerRun, 0, 9999)
            };
            // Cc and Bcc are written trimmed, and only when they are not blank; otherwise the key
            // is left out.
            if (_cc.Trim().Length > 0) lConfig["cc"] = _cc.Trim();
            if (_bcc.Trim().Length > 0) lConfig["bcc"] = _bcc.Trim();
            return lConfig.ToString(Newtonsoft.Json.Formatting.None);
        }

        public int ReminderCount
        {
            get { return _reminderCount; }
            // The value is clamped before the comparison, so setting 7 when the count is already 3
            // changes nothing; the dependent properties are raised either way.
            set { SetReminder(ref _reminderCount, Math.Max(1, Math.Min(3, value))); Raise(nameof(Day2On)); Raise(nameof(Day3On)); Raise(nameof(DaysCaption)); }
        }
        /// <summary>
        /// The pill follows the edited flag once the schedule is loaded, so it is raised here too.
        /// </summary>
        public bool ReminderEnabled { get { return _reminderEnabled; } set { SetReminder(ref _reminderEnabled, value); Raise(nameof(ShowRemindersPill)); } }
        /// <summary>
        /// For example, a count of 2 gives Day2On true and Day3On false.
        /// </summary>
        public bool Day2On { get { return _reminderCount >= 2; } }
        public bool Day3On { get { return _reminderCount >= 3; } }
        /// <summary>“1e / 2e / 3e rappel”, volgens het aantal rappels.</summary>
        public string DaysCaption { get { return string.Join(" / ", new[] { T.Or("lblFirstShort", "1e"), T.Or("lblSecondShort", "2e"), T.Or("lblThirdShort", "3e") }.Take(_reminderCount)) + " " + T.Or("lblReminderLower", "rappel"); } }
        public string Day1 { get { return _day1; } set { SetReminder(ref _day1, value); } }
        public string Day2 { get { return _day2; } set { SetReminder(ref _day2, value); } }
        public string Day3 { get { return _day3; } set { SetReminder(ref _day3, value); } }
        public string GapDays { get { return _gap; } set { SetReminder(ref _gap, value); } }
        public string MaxAgeDays { get { return _maxAge; } set { SetReminder(ref _maxAge, value); } }
        public string PaymentTermDays { get { return _term; } set { SetReminder(ref _term, value); } }
        public string MinAmount { get { return _minAmount; } set { SetReminder(ref _minAmount, value); } }
        public string MaxPerRun { get { return _maxPerRun; } set { SetReminder(ref _maxPerRun, value); } }
        public string DaysUnit { get { return T.Or("lblAutomationUnit_days", "dagen"); } }

        // Cc/Bcc
        public string Cc { get { return _cc; } set { SetReminder(ref _cc, value ?? string.Empty); Raise(nameof(CcInvalid)); Raise(nameof(CcError)); } }
        public string Bcc { get { return _bcc; } set { SetReminder(ref _bcc, value ?? string.Empty); Raise(nameof(BccInvalid)); Raise(nameof(BccError)); } }
        public bool CcInvalid { get { return BadAddress(_cc) != null; } }
        public bool BccInvalid { get { return BadAddress(_bcc) != null; } }
        public string CcError { get { return AddressError(_cc); } }
        public string BccError { get { return AddressError(_bcc); } }

        private static string BadAddress(string aList) => (aList ?? string.Empty).Split(';').Select(lItem => lItem.Trim()).FirstOrDefault(lItem => lItem.Length > 0 && !lItem.Contains("@"));
        private static string AddressError(string aList)
        {
            var lBad = BadAddress(aList);
            // The error message quotes the first offending entry only.
            return lBad == null ? null : $"'{lBad}' {T.Or("msgReminderInvalidAddress", "is geen geldig e-mailadres (scheid meerdere adressen met ; ).")}";
        }
        /// <summary>
        /// Clamps to [aMin, aMax] and returns invariant text.
        /// </summary>
        private static string Num(int aValue, int aMin, int aMax) { return Math.Max(aMin, Math.Min(aMax, aValue)).ToString(CultureInfo.InvariantCulture); }
        /// <summary>
        /// Parses the token's text; a fraction such as 7.5, or a non-numeric value, falls back to
        /// aDefault.
        /// </summary>
        private static int GetInt(JObject aObj, string aKey, int aDefault) { return aObj[aKey] != null && int.TryParse(aObj[aKey].ToString(), out int lV) ? lV : aDefault; }
        /// <summary>
        /// Null, blank or unparseable text gives aMin, not the default used when loading.
        /// </summary>
        private static int Val(string aText, int aMin, int aMax)
        { long lV = long.TryParse(aText?.Trim(), System.Globalization.NumberStyles.Integer, CultureInfo.InvariantCulture, out long lParsed) ? lParsed : aMin; return (int)Math.Max(aMin, Math.Min(aMax, lV)); }

        // ---------- clubs bij het dossier ----------
        /// <summary>Alle clubs, met een vinkje bij de clubs die bij dit dossier horen.</summary>
        public ObservableCollection<InvoiceDossierClub> Clubs { get; } = new ObservableCollection<InvoiceDossierClub>();
        /// <summary>Of de clubkeuze is gewijzigd sinds het laden.</summary>
        public bool ClubsDirty { get; private set; }

        /// <summary>
        /// Assigned directly in EnsureClubs, so loading it raises nothing.
        /// </summary>
        private bool _onlyChosen;
        /// <summary>Alleen de aangevinkte clubs.</summary>
        public bool OnlyChosenClubs
        {
            get { return _onlyChosen; }
            // Toggling marks the club choice dirty and refreshes the summary through Changed.
            set { if (_onlyChosen != value) { _onlyChosen = value; ClubsDirty = true; Changed(nameof(OnlyChosenClubs), nameof(ClubsSummary)); } }
        }
        /// <summary>“3 / 10 clubs” — het aantal gekozen clubs.</summary>
        public string ClubsSummary
        {
            get
            {
                // Counts the ticked clubs; for example, 3 ticked out of 10 gives "3 / 10" followed
                // by the plural word resolved for 10.
                var lCount = Clubs.Count(lC => lC.Included);
                return lCount == 0 ? T.Or("lblNoClubChosen", "Nog geen club gekozen") : lCount + " / " + Clubs.Count + " " + ClubUtilities.ResolvePlural(T.Or("lblClubsLower", "clubs"), Clubs.Count);
            }
        }
        /// <summary>
        /// Called for any property change of any club, which here only comes from Included.
        /// </summary>
        private void ClubsTicked() { ClubsDirty = true; Changed(nameof(Clubs), nameof(ClubsSummary)); }

        public void EnsureClubs()
        {
            if (_clubsLoaded) return;
            // Owner ids of the clubs already linked to this relation; it stays empty for an
            // unsaved relation.
            var lInDossier = new HashSet<int>();
            if (Id > 0)
            {
                try
                {
                    // If reading fails, the error is logged and the set stays as it is, so those
                    // clubs are shown unticked.
                    foreach (DataRow lClub in new InvoiceRelation(_user, Id).Clubs.Rows)
                        if (int.TryParse(Convert.ToString(lClub["owner_id"], CultureInfo.InvariantCulture), out int lOwner)) lInDossier.Add(lOwner);
                }
                catch (Exception lEx) { DebugLog.Warn("dossier-clubs: lezen: " + lEx.Message, "Invoice"); }
            }
            try
            {
                foreach (DataRow lRow in _user.Clubs.GetData(false).Rows)
                {
                    if (lRow.RowState == DataRowState.Deleted) continue;   // een verwijderde club
                    if (!int.TryParse(Convert.ToString(lRow["owner"], CultureInfo.InvariantCulture), out int lOwner)) continue;   // een club zonder eigenaar
                    // Included is set in the initializer, before the handler below is attached, so
                    // loading does not mark the choice dirty.
                    var lClub = new InvoiceDossierClub { OwnerId = lOwner, Name = Convert.ToString(lRow["name"], CultureInfo.InvariantCulture)?.Trim(), Included = lInDossier.Contains(lOwner) };
                    lClub.PropertyChanged += (_, __) => ClubsTicked();
                    Clubs.Add(lClub);
                }
            }
            catch (Exception lEx) { DebugLog.Warn("dossier-clubs: clubs: " + lEx.Message, "Invoice"); }
            // "Only chosen clubs" starts on when the relation already has clubs.
            _onlyChosen = lInDossier.Count > 0;
            _clubsLoaded = true;
            // The flag is reset because ticking clubs during loading must not count as an edit.
            ClubsDirty = false;
        }

        /// <summary>Een nieuw dossier: het rappelschema en de clubs met hun standaardwaarden.</summary>
        public void LoadNewDefaults() { EnsureReminders(); EnsureClubs(); }

        /// <summary>
        /// Clears only the two dirty flags; the DataRow's own row state is not touched.
        /// </summary>
        public void MarkSaved() { RemindersDirty = false; ClubsDirty = false; }

        /// <summary>Na het opslaan: nieuw nummer, nieuwe samenvatting.</summary>
        public void AfterSave() { _nextNumber = null; _inUse = null; Raise(nameof(Id)); }
    }
}
