using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Media;
using Drabezo.Utilities.General;
using Drabezo.Utilities.SmartCard;

namespace TorveNo
{
    public partial class MemberViewModel : ObservableObject, IRecordPhoto
    {
        #region parent lid + gekoppelde accounts

        /// naam van het hoofdlid (leeg = geen hoofdlid) – gecachet per ouder-id
        public string ParentName
        {
            // The name is cached against the parent id it was loaded for, so the member lookup
            // runs again only when ParentId changes. A failed or missing lookup is cached as an
            // empty string too.
            get
            {
                // Without a parent id the result is empty, and the cache is left untouched.
                if (!ParentId.HasValue) return string.Empty;
                // This compares two nullable ints. Example: with ParentId 42 already loaded, a
                // second read returns the stored name without a new query.
                if (_parentNameFor == ParentId) return _parentName;
                try
                {
                    // ExistsId is checked first so that an unknown id gives an empty name without
                    // building a Member. Any exception from either call also gives an empty name.
                    _parentName = _user.MemberFactory.ExistsId(ParentId.Value)
                        ? (new Drabezo.TorveNo.BusinessLayer.Member(_user, ParentId.Value, false, 0).FullName ?? string.Empty)
                        : string.Empty;
                }
                catch { _parentName = string.Empty; }
                // This is recorded after both success and failure, so a broken id is not retried
                // until ParentId changes.
                _parentNameFor = ParentId;
                return _parentName;
            }
        }

        /// <summary>
        /// This depends on the resolved name, not on ParentId. A parent id that points to an
        /// unknown or nameless member therefore shows no link.
        /// </summary>
        public bool HasParentLink => ParentName.Length > 0;

        /// <summary>
        /// Example: parent 42 with a resolved name gives "Hoofdlid: &lt;name&gt; (42)", where the
        /// label comes from the translation or its fallback.
        /// </summary>
        public string ParentChipText => HasParentLink
            ? T.Or("lblmainmember", "Hoofdlid") + ": " + ParentName + " (" + ParentId + ")"
            : string.Empty;

        /// hoofdlid openen
        public void OpenParent()
        {
            // Without a parent id this does nothing.
            if (ParentId.HasValue) ShellLinks.OpenMember(ParentId.Value, null);
        }

        /// <summary>
        /// This is computed from the collection, so RefreshLinkedAccounts has to raise its change
        /// explicitly.
        /// </summary>
        public bool HasLinkedAccounts => LinkedAccounts.Count > 0;

        /// <summary>
        /// The list is cleared first, so a null member or a failing query leaves no accounts from a
        /// previous member. Parent links are filtered out because they are shown through the parent
        /// chip instead.
        /// </summary>
        public void RefreshLinkedAccounts()
        {
            LinkedAccounts.Clear();
            if (_member != null)
            {
                try
                {
                    foreach (var lRel in new Drabezo.TorveNo.BusinessLayer.MemberRelations(_user)
                        .GetRelations(_member.Id).Where(r => !r.IsParentLink))
                        LinkedAccounts.Add(new LinkedAccount
                        {
                            MemberId = lRel.MemberId,
                            Name = lRel.Name,
                            TypeText = RelationText(lRel.Type)
                        });
                }
                catch (Exception lEx) { DebugLog.Warn("gekoppelde accounts: " + lEx.Message, "Members"); }
            }
            // This is raised on every path, including a null member and a logged exception, so the
            // visibility of the accounts block always follows the cleared or refilled list.
            OnPropertyChanged(nameof(HasLinkedAccounts));
        }

        /// <summary>
        /// Maps a relation type to its translated label, with a Dutch fallback for each.
        /// </summary>
        private static string RelationText(Drabezo.TorveNo.BusinessLayer.MemberRelationType aType)
        {
            switch (aType)
            {
                case Drabezo.TorveNo.BusinessLayer.MemberRelationType.Child: return T.Or("lblMpRelChild", "Kind");
                case Drabezo.TorveNo.BusinessLayer.MemberRelationType.Parent: return T.Or("lblMpRelParent", "Ouder");
                case Drabezo.TorveNo.BusinessLayer.MemberRelationType.Partner: return T.Or("lblMpRelPartner", "Partner");
                case Drabezo.TorveNo.BusinessLayer.MemberRelationType.Employee: return T.Or("lblMpRelEmployee", "Werknemer");
                case Drabezo.TorveNo.BusinessLayer.MemberRelationType.Company: return T.Or("lblMpRelCompany", "Bedrijf");
                // Any relation type not listed above, including values added to the enum later, is
                // shown as "Overig".
                default: return T.Or("lblMpRelOther", "Overig");
            }
        }
        #endregion

        #region adreseigenschappen + validatie

        /// postcode → suggesties per postcode (meerdere gemeenten)
        public string Zip
        {
            // While masked, the getter returns the mask and the setter ignores input, so a masked
            // value can never overwrite the stored zip.
            get => Masked ? Mask : _zip;
            set
            {
                if (Masked) return;
                // Set returns false when the value is unchanged. In that case nothing below runs:
                // no lookup, no flag reset and no Dirty.
                if (!Set(ref _zip, value ?? string.Empty, nameof(Zip))) return;
                // Any real edit clears the red flag set by the save check.
                ZipRed = false;
                // While a member is loading or the form is being reset, the city lookup is
                // skipped, so the stored city is not replaced and the suggestions are not
                // recalculated.
                if (!_loading)
                {
                    // The result is an empty list for an empty zip, a zip with no known cities, or
                    // a failing lookup.
                    var lCities = CitiesForZip(_zip);
                    // An empty zip is never flagged as unknown. A lookup that throws gives an
                    // empty list, so it shows up here as an unknown zip.
                    ZipUnknown = _zip.Length > 0 && lCities.Count == 0;
                    // Only the first suggestion is compared. Example: zip 1000 with cities [A, B]
                    // and the current city "a" keeps "a", while any other current city becomes
                    // "A".
                    if (lCities.Count > 0 && !string.Equals(_city, lCities[0], StringComparison.OrdinalIgnoreCase))
                    {
                        // The field is written directly rather than through the City setter, which
                        // skips Capitalize and that setter's own Dirty call. Dirty is still called
                        // once at the end.
                        _city = lCities[0];
                        CityRed = false;
                        OnPropertyChanged(nameof(City));
                    }
                    // The suggestions are assigned after the city, and their setter also raises
                    // ZipCityCount.
                    ZipCities = lCities;
                }
                Dirty();
            }
        }

        public string City
        {
            get => Masked ? Mask : _city;
            set
            {
                if (Masked) return;
                // The stored value is Capitalize(value), and Set compares that result, not the raw
                // input. No city lookup happens here; CityValidated does that separately.
                if (Set(ref _city, Capitalize(value), nameof(City)))
                {
                    // zodra de stad wijzigt verdwijnt de rode markering
                    CityRed = false;
                    Dirty();
                }
            }
        }

        /// plaats valideren en bijbehorende postcode invullen
        public void CityValidated()
        {
            // An empty city is not checked and is never flagged unknown, which matches the empty-zip
            // rule in the Zip setter.
            if (Masked) return;
            if (_city.Length == 0) { CityUnknown = false; return; }
            try
            {
                // Only the typed city is trimmed, and matching ignores case. When several entries
                // share a name, the first one decides the zip.
                var lCity = _user.Cities.FirstOrDefault(c =>
                    string.Equals(c.Name, _city.Trim(), StringComparison.OrdinalIgnoreCase));
                // A city that is not found is flagged unknown, and the zip is left as it is.
                CityUnknown = lCity == null;
                // This goes through the Zip setter, so ZipRed is cleared and suggestions are
                // refreshed. That setter then replaces the city with the zip's first suggestion
                // unless it already matches it, ignoring case.
                if (lCity != null && _zip != lCity.Zip) Zip = lCity.Zip;     // bijbehorende postcode
            }
            catch { }
        }

        /// <summary>
        /// The input zip is trimmed, but the stored zip is compared exactly. Distinct removes
        /// repeated names, comparing case-sensitively.
        /// </summary>
        private List<string> CitiesForZip(string aZip)
        {
            if (string.IsNullOrWhiteSpace(aZip)) return new List<string>();
            try
            {
                return _user.Cities
                    .Where(c => c.Zip == aZip.Trim())
                    .Select(c => c.Name).Distinct().ToList();
            }
            catch { return new List<string>(); }
        }

        /// suggesties voor de huidige postcode
        public List<string> ZipCities
        {
            get => _zipCities;
            // CitiesForZip builds a new list on every call, so each assignment normally counts as
            // a change and refreshes the count badge.
            private set { if (Set(ref _zipCities, value, nameof(ZipCities))) OnPropertyChanged(nameof(ZipCityCount)); }
        }

        /// badge bij de postcode: aantal gemeenten die bij die postcode horen ([n]);
        /// leeg als er maar één gemeente is
        public string ZipCityCount => _zipCities.Count > 1 ? $"[{_zipCities.Count}]" : string.Empty;

        /// <summary>
        /// This flag and the four below notify only on a real change, then re-raise the derived
        /// error properties.
        /// </summary>
        public bool ZipUnknown
        {
            get => _zipUnknown;
            private set { if (Set(ref _zipUnknown, value, nameof(ZipUnknown))) RaiseAddressError(); }
        }

        public bool CityUnknown
        {
            get => _cityUnknown;
            private set { if (Set(ref _cityUnknown, value, nameof(CityUnknown))) RaiseAddressError(); }
        }

        /// <summary>
        /// True when any of the five address flags is set. Example: a known zip with an unknown
        /// city is still invalid.
        /// </summary>
        public bool AddressInvalid => _zipUnknown || _cityUnknown || _streetRed || _zipRed || _cityRed;

        public bool StreetRed
        {
            get => _streetRed;
            private set { if (Set(ref _streetRed, value, nameof(StreetRed))) RaiseAddressError(); }
        }

        public bool ZipRed
        {
            get => _zipRed;
            private set { if (Set(ref _zipRed, value, nameof(ZipRed))) RaiseAddressError(); }
        }

        public bool CityRed
        {
            get => _cityRed;
            private set { if (Set(ref _cityRed, value, nameof(CityRed))) RaiseAddressError(); }
        }

        /// postcode-vakje heeft rode rand (onbekend of ongeldig)
        public bool ZipError => _zipUnknown || _zipRed;

        /// plaats-vakje heeft rode rand (onbekend of ongeldig)
        public bool CityError => _cityUnknown || _cityRed;

        /// <summary>
        /// AddressInvalid, ZipError and CityError are computed and not stored, so every flag setter
        /// must call this to keep the red borders in step.
        /// </summary>
        private void RaiseAddressError()
        {
            OnPropertyChanged(nameof(AddressInvalid));
            OnPropertyChanged(nameof(ZipError));
            OnPropertyChanged(nameof(CityError));
        }
        #endregion

        #region rode markering (controle bij opslaan)

        /// <summary>
        /// These red flags notify only themselves. They are set by the save check and reset
        /// together by ClearRed.
        /// </summary>
        public bool FirstNameRed { get => _firstNameRed; private set => Set(ref _firstNameRed, value, nameof(FirstNameRed)); }
        public bool LastNameRed { get => _lastNameRed; private set => Set(ref _lastNameRed, value, nameof(LastNameRed)); }
        public bool EmailRed { get => _emailRed; private set => Set(ref _emailRed, value, nameof(EmailRed)); }
        public bool PhoneRed { get => _phoneRed; private set => Set(ref _phoneRed, value, nameof(PhoneRed)); }
        public bool BirthDateRed { get => _birthRed; private set => Set(ref _birthRed, value, nameof(BirthDateRed)); }
        public bool StatusRed { get => _statusRed; private set => Set(ref _statusRed, value, nameof(StatusRed)); }
        public bool IdRed { get => _idRed; private set => Set(ref _idRed, value, nameof(IdRed)); }
        /// <summary>
        /// PhotoRed is also cleared by the Photo setter whenever a different image is set.
        /// </summary>
        public bool PhotoRed { get => _photoRed; private set => Set(ref _photoRed, value, nameof(PhotoRed)); }
        #endregion

        #region foto

        public ImageSource Photo
        {
            get => _photo;
            // Setting the same image reference does nothing. Any other change clears PhotoRed and
            // refreshes both photo-dependent properties.
            private set { if (Set(ref _photo, value, nameof(Photo))) { PhotoRed = false; OnPropertyChanged(nameof(HasPhoto)); OnPropertyChanged(nameof(CanRemovePicture)); } }
        }

        public bool HasPhoto => _photo != null;

        /// foto wissen kan alleen als die bewerkbaar is
        public bool CanRemovePicture => CanEdit && HasPhoto;

        /// <summary>
        /// These are the raw bytes last passed to SetPicture. No change notification is raised for
        /// them.
        /// </summary>
        public byte[] PhotoBytes => _photoBytes;

        public string PhotoTitle => HeaderTitle;

        public bool CanEditPhoto => CanEdit;

        /// gekozen foto toepassen (nog niet in DB)
        public void SetPicture(System.Drawing.Image aImage, byte[] aBytes)
        {
            // The image and bytes are only kept in memory here. _pictureChanged marks that the
            // save path has a new picture to write.
            _newPicture = aImage;
            _pictureChanged = true;
            _photoBytes = aBytes;
            // Null bytes clear the displayed photo, and that still counts as a picture change
            // because the flag above is already set.
            Photo = aBytes == null ? null : CheckInIcons.FromBytes(aBytes);
            Dirty();
        }
        #endregion

        #region lezen

        /// <summary>
        /// A valid IBAN alone is not enough; an invalid (expired or cancelled) mandate counts as no
        /// account, and AccountAlert is then set instead.
        /// </summary>
        public bool HasAccount => _member != null && SafeCheckAccount(_member.IBAN)
                                  && _member.SepaMandateStatus != Drabezo.TorveNo.BusinessLayer.SepaStatusType.Invalid;

        /// <summary>
        /// This looks only at the mandate status, whatever the IBAN. An invalid mandate with a
        /// valid IBAN therefore gives HasAccount false and AccountAlert true.
        /// </summary>
        public bool AccountAlert => _member != null && (
            _member.SepaMandateStatus == Drabezo.TorveNo.BusinessLayer.SepaStatusType.Invalid);

        /// <summary>
        /// The IBAN is shown as stored, whether or not it passes the account check.
        /// </summary>
        public string AccountText => _member?.IBAN ?? string.Empty;

        public bool HasCompany => _member != null && !string.IsNullOrEmpty(_member.CompanyName);

        public string CompanyText => _member?.CompanyName ?? string.Empty;

        /// <summary>
        /// Any exception from the account check counts as an invalid account rather than reaching
        /// the binding.
        /// </summary>
        private static bool SafeCheckAccount(string a)
        {
            try { return Drabezo.TorveNo.BusinessLayer.ClubUtilities.CheckAccountNbr(a, false); } catch { return false; }
        }

        /// synchronisatie-iconen (eGym/polsbandjes/TGS)
        public string InterfacedText
        {
            // Tokens are collected in a fixed order: E, then P, then T. Example: E alone gives
            // "eGym", P alone gives "PS", E and T give "E|T", and none gives an empty string.
            get
            {
                if (_member == null) return string.Empty;
                var lTok = new System.Collections.Generic.List<string>();
                try
                {
                    // If reading a member property throws, the tokens collected so far are kept.
                    if (!string.IsNullOrEmpty(_member.InterfacedMemberId)) lTok.Add("E");
                    if (_member.SportMedNumber.HasValue) lTok.Add("P");
                    if (_member.TGSInterfaceStatus.HasValue) lTok.Add("T");
                }
                catch { }
                // Only a single token is spelled out, so multiple integrations stay short.
                if (lTok.Count == 1) return lTok[0] == "E" ? "eGym" : lTok[0] == "P" ? "PS" : "TGS";
                return string.Join("|", lTok);
            }
        }
        #endregion

        #region titelbalk/opschrift/status

        /// tabcaption
        public string TabCaption
        {
            get
            {
                if (_member == null) return T.Or("btnNewMember", "Nieuw lid");
                // A member without a name is shown by its id.
                return _member.FullName.Length > 0 ? _member.FullName : _member.Id.ToString();
            }
        }

        /// initialen voor de tabaanduiding (null bij nieuw lid → pijl-icoon)
        public string TabInitials => _member == null ? null : MemberHeader.MakeInitials(_member.FullName);

        /// lidnummer-blok (dikke zwarte pil)
        public string SummaryId => _member == null ? T.Or("lblnew", "Nieuw") : _member.Id.ToString();

        /// venstertitel
        public string WindowTitle
        {
            get
            {
                // Example for a blocked member 42: "<id label> 42 | <name> [<blocked label>]".
                // Unlike most texts here, these labels use T.Get, which has no fallback.
                if (_member == null) return T.Or("BTNNEWMEMBER", "Nieuw lid");
                return T.Get("lblMemberId") + " " + _member.Id + " | " + _member.FullName
                       + (_blocked ? " [" + T.Get("lblBlocked") + "]" : string.Empty);
            }
        }

        /// naam in balk (voornaam + achternaam)
        public string SummaryName => $"{_firstName} {_lastName}".Trim();

        public bool Blocked => _blocked;

        /// <summary>
        /// The block message is appended only when it is non-empty. Example: "Geblokkeerd:
        /// &lt;message&gt;".
        /// </summary>
        public string BlockedText => _blocked
            ? T.Or("lblBlocked", "Geblokkeerd") + (_member != null && _member.BlockMessage.Length > 0
                ? ": " + _member.BlockMessage : string.Empty)
            : string.Empty;

        /// retentiestatus als tekst
        public string RetentionText
        {
            get
            {
                try
                {
                    // New members show the "Nieuw" label. Otherwise the text for the effective
                    // status, which may be overridden, is fetched from _user. Any failure gives an
                    // empty string.
                    return _member == null ? T.Or("lblnew", "Nieuw")
                        : _user.RetentionStatus(EffectiveRetentionStatus, T.LanguageId);
                }
                catch { return string.Empty; }
            }
        }

        /// <summary>
        /// New members get a grey pill with white text. Existing members get the status colours.
        /// </summary>
        public System.Windows.Media.Brush RetentionBack => _member == null
            ? GreyDot : SafeRetentionPill().Item1;

        public System.Windows.Media.Brush RetentionFore => _member == null
            ? Brushes.White : SafeRetentionPill().Item2;

        /// <summary>
        /// If the colour lookup fails, the pill falls back to light grey with black text.
        /// </summary>
        private (System.Windows.Media.Brush, System.Windows.Media.Brush) SafeRetentionPill()
        {
            try { return SearchRowValues.RetentionPill(EffectiveRetentionStatus); }
            catch { return (Brushes.LightGray, Brushes.Black); }
        }

        /// retentiestatus, eventueel overschreven door de laatst toegepaste score
        private Drabezo.TorveNo.BusinessLayer.RetentionStatusType EffectiveRetentionStatus
        {
            get
            {
                // This must run first. After a member switch it clears an override left by the
                // previous member before the override is read.
                EnsureRetentionBadge();
                // This dereferences _member, so callers check for a new member first.
                return _retStatusOverride ?? _member.RetentionStatusId;
            }
        }

        /// retentie-score (badge on demand)
        public string RetentionScoreText { get { EnsureRetentionBadge(); return _retScore; } }

        /// badge is klikbaar (zelfde statussen als het rapport)
        public bool CanOpenRetention { get { EnsureRetentionBadge(); return _retClickable; } }

        /// <summary>
        /// A new member reports 0.
        /// </summary>
        public int RetentionMemberId => _member?.Id ?? 0;

        /// lazy: badge voor dit lid één keer ophalen (per lid gecachet)
        private void EnsureRetentionBadge()
        {
            // This compares object references. Reloading the same id as a new Member object
            // fetches the badge again, and two null members count as already done.
            if (_retBadgeFor == _member) return;
            _retBadgeFor = _member;
            // The override is cleared before filling, so the new member's badge is based on that
            // member's own status.
            _retStatusOverride = null;
            FillRetentionBadge();
        }
        #endregion

        #region notities

        private void FillRetentionBadge()
        {
            // The score and clickability are reset first, so every early return and every
            // exception leaves an empty badge that cannot be clicked.
            _retScore = string.Empty;
            _retClickable = false;
            if (_member == null) return;
            try
            {
                // alleen tonen als de functie aan staat
                if (!Drabezo.TorveNo.BusinessLayer.Retention.RetentionScoring.IsEnabled(_user, _member.OwnerId)) return;
                // A score applied from the detail window takes precedence over the stored status.
                var lSt = _retStatusOverride ?? _member.RetentionStatusId;
                // andere statussen → geen badge (net als het rapport: Low, Medium, High risk en Sleeping)
                if (lSt != Drabezo.TorveNo.BusinessLayer.RetentionStatusType.LowRisk
                    && lSt != Drabezo.TorveNo.BusinessLayer.RetentionStatusType.MediumRisk
                    && lSt != Drabezo.TorveNo.BusinessLayer.RetentionStatusType.HighRisk
                    && lSt != Drabezo.TorveNo.BusinessLayer.RetentionStatusType.Sleeping)
                    return;
                // Clickability is set before the badge is fetched, so a failing GetBadge leaves a
                // clickable badge with no score.
                _retClickable = true;
                // The tuple holds a nullable score and a notice flag. Example: (7, false) gives
                // "7", (7, true) gives the notice label, and (null, false) leaves the badge empty.
                var lB = new Drabezo.TorveNo.BusinessLayer.Retention.RetentionReport(_user).GetBadge(_member.Id);
                // A notice wins over the score.
                if (lB.Item2)
                    _retScore = T.Or("lblRetNotice", "Opzeg");
                else if (lB.Item1.HasValue)
                    _retScore = lB.Item1.Value.ToString();
            }
            catch (Exception lEx) { DebugLog.Warn("retention badge: " + lEx.Message, "Members"); }
        }

        /// score uit het detailvenster → score en status direct tonen
        public void ApplyRetentionScore(Drabezo.TorveNo.BusinessLayer.Retention.RetentionMemberScore aScore)
        {
            // Without a member or a score there is nothing to apply.
            if (_member == null || aScore == null) return;
            // This runs before the override is set. A member switch still pending would otherwise
            // be noticed later and wipe the override just written.
            EnsureRetentionBadge();
            // The score's numeric status is cast directly to the status enum.
            _retStatusOverride = (Drabezo.TorveNo.BusinessLayer.RetentionStatusType)aScore.Status;
            // The badge is rebuilt with the new status. RaiseState then re-notifies the retention
            // text, colours and score, and also reloads the contract and balance.
            FillRetentionBadge();
            RaiseState();
        }

        /// check-in-notitie (rode notitietekst in de header)
        public string CheckInMessage
        {
            // Any exception while reading the note gives an empty string.
            get { try { return _member?.CheckInMessage ?? string.Empty; } catch { return string.Empty; } }
        }

        /// kosten onder elkaar
        public string CostsText
        {
            get
            {
                // Each cost line is included only when it is available and non-empty. Example:
                // cost 1 and cost 3 filled give two lines, joined by the system newline.
                if (_member == null) return string.Empty;
                var lLines = new List<string>();
                if (_member.Cost1Available && _member.Cost1Text.Length > 0) lLines.Add(_member.Cost1Text);
                if (_member.Cost2Available && _member.Cost2Text.Length > 0) lLines.Add(_member.Cost2Text);
                if (_member.Cost3Available && _member.Cost3Text.Length > 0) lLines.Add(_member.Cost3Text);
                return string.Join(Environment.NewLine, lLines);
            }
        }

        /// knop "Notitie" verschijnt alleen als er iets te tonen is
        public bool HasCheckInMessage => CheckInMessage.Length > 0 || CostsText.Length > 0;
        #endregion

        #region contract + saldo

        /// contractstatus (actueel) – lazy + gecachet
        private Drabezo.TorveNo.BusinessLayer.MemberContractStatus ContractStatus
        {
            get
            {
                // The loaded flag is set before loading, so a failure is also cached, as null.
                // RaiseState clears the flag to force a reload.
                if (_contractStatusLoaded) return _contractStatus;
                _contractStatusLoaded = true;
                _contractStatus = null;
                if (_member == null) return null;
                try { _contractStatus = Drabezo.TorveNo.BusinessLayer.MemberContract.GetCurrentStatus(_user, _member); }
                catch (Exception lEx) { DebugLog.Warn("contract status: " + lEx.Message, "Members"); }
                return _contractStatus;
            }
        }

        /// openstaand saldo – lazy + gecachet (idem)
        private decimal DueRemainder
        {
            get
            {
                // This follows the same caching as ContractStatus. An unsaved member (id <= 0)
                // always has 0, and a failure is cached as 0.
                if (_dueRemainderLoaded) return _dueRemainder;
                _dueRemainderLoaded = true;
                _dueRemainder = 0m;
                if (_member == null || _member.Id <= 0) return 0m;
                try { _dueRemainder = _member.Subscriptions.DueRemainder(); }
                catch (Exception lEx) { DebugLog.Warn("open saldo: " + lEx.Message, "Members"); }
                return _dueRemainder;
            }
        }

        /// saldo zichtbaar (>= 0,005)
        public bool HasDueRemainder => DueRemainder >= 0.005m;

        /// <summary>
        /// The label is joined with the amount, which is formatted by KpiMoney.
        /// </summary>
        public string DueRemainderText =>
            T.Or("lblopenremainder", "Openstaand saldo") + " " + KpiMoney(DueRemainder);

        /// <summary>
        /// A missing status, whether for a new member or after a failed load, hides the contract
        /// line.
        /// </summary>
        public bool HasContractText => ContractStatus != null;

        /// contract loopt nog → groen, anders rood
        public bool ContractRunning => ContractStatus?.IsRunning == true;

        public string ContractText => ContractStatusText(ContractStatus);

        /// Loopt tot dd/MM/yyyy / Periode afgelopen sinds dd/MM/yyyy (incl. n d bevroren)
        internal static string ContractStatusText(Drabezo.TorveNo.BusinessLayer.MemberContractStatus s)
        {
            // The custom format's "/" is replaced by the current culture's date separator.
            // Example: a running contract with 5 suspended days gives "Contract loopt tot <date>
            // (incl. 5 d bevroren)".
            if (s == null) return string.Empty;
            var lEnd = s.EffectiveEndDate.ToString("dd/MM/yyyy");
            var lText = string.Format(s.IsRunning
                ? T.Or("lblContractRunsUntil", "Contract loopt tot {0}")
                : T.Or("lblContractPeriodEnded", "Contractperiode voorbij sinds {0}"), lEnd);
            if (s.SuspendedDays > 0)
                lText += $" ({string.Format(T.Or("lblContractInclSuspendedDays", "incl. {0} d bevroren"), s.SuspendedDays)})";
            return lText;
        }

        /// <summary>
        /// With suspended days, the tooltip shows the raw contract end plus those days, while the
        /// text shows the effective end date. Without them, it repeats ContractText. It is null
        /// when there is no status.
        /// </summary>
        public string ContractToolTip
        {
            get
            {
                var lSt = ContractStatus;
                if (lSt == null) return null;
                return lSt.SuspendedDays > 0
                    ? T.Or("lblRetContractEnd", "Einde contract") + ": " + lSt.ContractEndDate.ToString("dd/MM/yyyy")
                      + " + " + lSt.SuspendedDays + " d"
                    : ContractText;
            }
        }

        /// kleur check-in-knop = statuskleur; wit of transparant → null
        public System.Windows.Media.Brush CheckInBrush
        {
            // White, by full ARGB, or fully transparent gives no brush. Any other alpha is dropped
            // because FromRgb makes the colour opaque. A failure to read the colour is treated as
            // white.
            get
            {
                System.Drawing.Color lC;
                try { lC = _member?.CheckInColor ?? System.Drawing.Color.White; } catch { lC = System.Drawing.Color.White; }
                // wit of volledig transparant → geen kleur
                if (lC.ToArgb() == System.Drawing.Color.White.ToArgb() || lC.A == 0) return null;
                var lB = new System.Windows.Media.SolidColorBrush(
                    System.Windows.Media.Color.FromRgb(lC.R, lC.G, lC.B));
                // A frozen brush is immutable and can be shared safely by WPF, including across
                // threads.
                lB.Freeze();
                return lB;
            }
        }

        /// bevroren SolidColorBrush
        private static System.Windows.Media.Brush Frozen(System.Windows.Media.Color c)
        {
            var lB = new System.Windows.Media.SolidColorBrush(c);
            lB.Freeze();
            return lB;
        }

        /// statuspil in de titelbalk: nieuw → grijs, geblokkeerd → rood, anders statuskleur of groen
        public System.Windows.Media.Brush StatusBrush => _member == null
            ? GreyDot
            : (_blocked ? RedDot : (CheckInBrush ?? GreenDot));
        #endregion

        #region statusmeldingen

        /// meldt alle statuseigenschappen onder de titelbalk opnieuw
        private void RaiseState()
        {
            // The caches are cleared before notifying, so bindings that read the contract and
            // balance properties trigger a fresh load.
            _contractStatusLoaded = false;
            _dueRemainderLoaded = false;
            foreach (var lP in new[] { nameof(HasDueRemainder), nameof(DueRemainderText), nameof(TabCaption), nameof(SummaryId), nameof(StatusBrush),
                         nameof(Blocked), nameof(BlockedText),
                         nameof(RetentionText), nameof(RetentionBack), nameof(RetentionFore), nameof(RetentionScoreText), nameof(CanOpenRetention),
                         nameof(CheckInMessage), nameof(CostsText), nameof(HasCheckInMessage), nameof(CheckInBrush), nameof(CanCheckIn),
                         nameof(ContractText), nameof(ContractToolTip), nameof(HasContractText), nameof(ContractRunning) })
                OnPropertyChanged(lP);
            // After the header properties, the view-level state is refreshed, and StateChanged
            // fires last so listeners see the updated values.
            RaiseViewState();
            StateChanged?.Invoke();
        }
        #endregion

        #region laden / wissen

        /// alle bindende eigenschappen opnieuw melden
        private void RaiseAll()
        {
            // Every bound property is re-announced. This is needed because loading writes many
            // backing fields directly and bypasses their setters.
            foreach (var lP in new[]
            {
                nameof(HasMember), nameof(CanEdit), nameof(CanDelete), nameof(CanEditId),
                nameof(CanEditStatus), nameof(CanEditCreatedBy), nameof(CanEditClub),
                nameof(CanEditBirthDate), nameof(CanEditNationalId), nameof(CanEditParent),
                nameof(Masked), nameof(CanEditContact), nameof(LastVisitText),
                nameof(HasAccount), nameof(AccountAlert), nameof(AccountText),
                nameof(HasCompany), nameof(CompanyText),
                nameof(CanUnlinkBarcode), nameof(InterfacedText), nameof(IsBirthDay), nameof(ParentName),
                nameof(HasParentLink), nameof(ParentChipText), nameof(SummaryName), nameof(CanSendEmail),
                nameof(HasPhone), nameof(HasMobile), nameof(Street), nameof(Phone), nameof(Mobile), nameof(Email),
                nameof(Zip), nameof(City), nameof(ShowClearPhone), nameof(ShowIdCards), nameof(CanRaiseCredit),
                nameof(CanRemovePicture),
                nameof(ShowSubs), nameof(ShowSuspends), nameof(ShowMembership), nameof(ShowCredit),
                nameof(ShowOpenItems), nameof(ShowInvoices), nameof(ShowCommunication), nameof(ShowBills), nameof(ShowTests),
                nameof(LastVisitHeader), nameof(TabInitials), nameof(IsNewMember)
            })
                OnPropertyChanged(lP);
            RefreshInfoState();           // info-paneel + alert + notitie-kleur
            RaiseNav();
            // RaiseState runs last, so it also resets the contract and balance caches for the
            // newly shown member.
            RaiseState();                 // titelbalk + statuskleur + retentie
        }

        /// nieuw lid: blanco formulier
        public void New()
        {
            // While _loading is set, the Zip setter skips its city lookup. The finally block
            // clears the flag even if a reset step throws.
            _loading = true;
            try
            {
                _member = null;
                _blocked = false;
                _childCount = 0;
                FirstName = LastName = ParentText = Barcode = NationalId = IdText = Counter = Note = string.Empty;
                // The address and contact fields are written directly, which skips masking,
                // lookups and Dirty. RaiseAll announces them afterwards.
                _zip = _city = _street = _phone = _mobile = _email = string.Empty;
                Gender = GenderFor(SafeDefaultGender());
                BirthDate = null;
                // Only the date part is kept. If _user cannot supply the time, the local clock is
                // used.
                CreatedOn = SafeNow().Date;
                // The newsletter box starts checked only when this parameter is exactly "1".
                Newsletter = Param("newsletter_default") == "1";
                CreatedBy = EmpName;
                // The current employee is added to the choices when missing, so the selected
                // CreatedBy value has a matching entry.
                if (!CreatedByNames.Contains(EmpName)) CreatedByNames.Add(EmpName);
                // The statuses are filled for id 0 before the first one is chosen. An empty list
                // leaves Status null.
                FillStatuses(0);
                Status = Statuses.FirstOrDefault();
                Country = CurrentClub?.CountryCode ?? string.Empty;
                Language = LanguageFor(null);
                // The club matching ClubId is preferred, otherwise the first club.
                Club = Clubs.FirstOrDefault(c => (int)c.Id == ClubId) ?? Clubs.FirstOrDefault();
                foreach (var f in InfoFields) { f.Value = string.Empty; }
                _infoHideEmpty = false;
                // This goes through the Photo setter, so PhotoRed is cleared and HasPhoto and
                // CanRemovePicture are notified.
                Photo = null;
                _photoBytes = null;
                _newPicture = null;
                _pictureChanged = false;
                // The zip suggestions and unknown flags are cleared explicitly, because the Zip
                // setter was bypassed for the reset.
                ZipCities = new List<string>();
                ZipUnknown = CityUnknown = false;
                ClearRed();
                ClearTabs();
                // With _member now null, this only empties the list and notifies
                // HasLinkedAccounts.
                RefreshLinkedAccounts();
            }
            finally { _loading = false; }
            // This is set after loading ends. A blank form counts as unsaved, so the save state is
            // announced directly.
            _dirty = true;
            OnPropertyChanged(nameof(IsDirty));
            OnPropertyChanged(nameof(CanSave));
            RaiseAll();
            // MemberShown fires after all notifications, so handlers see a fully reset form.
            MemberShown?.Invoke();
        }

        /// rode markeringen terugzetten
        private void ClearRed()
        {
            // The three address flags go through setters that also re-raise AddressInvalid and the
            // field error borders.
            IdRed = StatusRed = BirthDateRed = PhoneRed = EmailRed = LastNameRed = FirstNameRed = PhotoRed = false;
            CityRed = ZipRed = StreetRed = false;
            foreach (var f in InfoFields) f.Red = false;
        }

        private Drabezo.TorveNo.BusinessLayer.GenderType SafeDefaultGender()
        {
            // If the user's default gender cannot be read, Male is used.
            try { return _user.DefaultGender; } catch { return Drabezo.TorveNo.BusinessLayer.GenderType.Male; }
        }

        private System.DateTime SafeNow()
        {
            try { return _user.Now; } catch { return DateTime.Now; }
        }

        /// geslacht-keuze bij een GenderType (anders de eerste)
        private SearchChoice GenderFor(Drabezo.TorveNo.BusinessLayer.GenderType g)
            => Genders.FirstOrDefault(x => (Drabezo.TorveNo.BusinessLayer.GenderType)x.Id == g) ?? Genders[0];

        /// <summary>
        /// The order of choice is: the requested id (ignoring case), then the language from the
        /// settings, then the first entry. In New the id is null, so the settings default decides.
        /// An empty list gives null.
        /// </summary>
        private SearchChoice LanguageFor(string aLangId)
        {
            string lDefault = null;
            try { lDefault = _settings?.Language; } catch { }
            return Languages.FirstOrDefault(l => string.Equals((string)l.Id, aLangId, StringComparison.OrdinalIgnoreCase))
                   ?? Languages.FirstOrDefault(l => string.Equals((string)l.Id, lDefault, StringComparison.OrdinalIgnoreCase))
                   ?? Languages.FirstOrDefault();
        }
        #endregion
    }
}
