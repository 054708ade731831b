/*
 * Loads a member into the screen's fields, checks the typed values, and writes them back, either
 * as a new member through the member factory or as an update of the loaded Member. It also handles
 * deletion, note stamping, e-mail suggestions and the tabs, which are read only when needed. Load
 * copies a Member into backing fields while _loading is raised, clears the red marks and the tab
 * grids, and then reads the current tab. Save runs CheckMandatory and, for a new member,
 * CheckDuplicate and a barcode check, then clears _dirty and hands off to AfterSave. Each tab is
 * read at most once per member through _loadedTabs, which ClearTabs empties on each load and
 * ReloadTab empties for a single tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLPos;
using Drabezo.TorveNo.Logon;

namespace TorveNo
{
    /// <summary>
    /// ViewModel of the member screen. One object holds the current member and
    /// everything typed on the screen, and exposes the data plus the actions:
    /// load, save, delete and the tabs.
    /// </summary>
    public partial class MemberViewModel : ObservableObject, IRecordPhoto
    {
        /// <summary>Fills the screen with a member. False when he does not exist.</summary>
        public bool Load(int aMemberId)
        {
            Member lMember;
            try
            {
                // An unknown number warns and returns false before any screen field changes. An
                // exception from the check or from the Member constructor is shown as a warning
                // and returns false in the same way.
                if (!_user.MemberFactory.ExistsId(aMemberId))
                {
                    Warn?.Invoke(T.Get("msgMemberNotFound", aMemberId.ToString(), "", ""));
                    return false;
                }

                lMember = new Member(_user, aMemberId, true, 1);
            }
            catch (Exception ex)
            {
                Warn?.Invoke(ex.Message);
                return false;
            }

            // An employee without access to the member's owning club is refused with a warning
            // naming that club. A failed club lookup only leaves the name empty; it does not stop
            // the refusal.
            if (Emp != null && !Emp.HasClubAccess(lMember.OwnerId))
            {
                string lOwner = string.Empty;
                try
                {
                    lOwner = _user.Clubs.FindByClubId(lMember.OwnerId)?.Description ?? string.Empty;
                }
                catch
                {
                }

                Warn?.Invoke(T.Get("msgNoAccessTo", lOwner, "", ""));
                return false;
            }

            // The member is added to the recent list only after both the existence check and the
            // access check have passed.
            RecentMembers.Add(lMember);

            // The flag stays raised while the fields are copied, and the finally lowers it even
            // when a step throws, so it never remains set after Load.
            _loading = true;
            try
            {
                _member = lMember;
                _blocked = lMember.Blocked;
                try
                {
                    // A failure to count child members is shown as 0 rather than aborting the
                    // load.
                    _childCount = lMember.CountChildMembers;
                }
                catch
                {
                    _childCount = 0;
                }

                IdText = lMember.Id.ToString();
                NationalId = lMember.NationalId ?? string.Empty;
                Barcode = lMember.Barcode ?? string.Empty;
                // The cached parent name is reset before ParentText changes. A parent number of 0
                // or less shows as an empty box.
                _parentNameFor = null;
                ParentText = lMember.ParentMemberId > 0 ? lMember.ParentMemberId.ToString() : string.Empty;

                FirstName = lMember.Firstname;
                LastName = lMember.Name;
                // Address and contact values go into the backing fields, and nulls become empty
                // strings, because HintMandatory, CheckMandatory and Save call Trim and Length on
                // them.
                _street = lMember.AddressLine ?? string.Empty;
                _zip = lMember.Zip ?? string.Empty;
                _city = lMember.City ?? string.Empty;
                _phone = lMember.TelephoneNumber ?? string.Empty;
                _mobile = lMember.MobileNumber ?? string.Empty;
                _email = lMember.EmailAddress ?? string.Empty;
                ZipCities = CitiesForZip(_zip);
                ZipUnknown = CityUnknown = false;
                Newsletter = lMember.NewsLetter;
                Gender = GenderFor(lMember.Gender);
                // A year of 1900 or earlier counts as no birth date. Save writes 1900-01-01 when
                // none is given, and its Year of 1900 is not greater than 1900, so the value reads
                // back as null.
                BirthDate = lMember.BirthDate.Year > 1900 ? lMember.BirthDate : (DateTime?)null;
                CreatedOn = lMember.CreatedOn;
                CreatedBy = lMember.CreatedBy ?? string.Empty;
                // The creator name is added to the choice list when it is missing, so the box can
                // show the stored value.
                if (!CreatedByNames.Contains(CreatedBy))
                    CreatedByNames.Add(CreatedBy);
                Counter = lMember.CountVisits.ToString();
                FillStatuses(lMember.StatusId);
                // A status id that is not in the list, including 0, falls back to the first
                // status. The club at the Club line below follows the same rule.
                Status = Statuses.FirstOrDefault(s => (int)s.Id == lMember.StatusId) ?? Statuses.FirstOrDefault();
                Language = LanguageFor(lMember.LanguageId);
                // With no stored country code, the current club's code is used, or an empty string
                // when there is no club.
                Country = !string.IsNullOrEmpty(lMember.CountryCode) ? lMember.CountryCode : (CurrentClub?.CountryCode ?? string.Empty);
                Club = Clubs.FirstOrDefault(c => (int)c.Id == lMember.OwnerId) ?? Clubs.FirstOrDefault();
                Note = lMember.Note ?? string.Empty;

                // Each info field gets its stored value matched against its options. A failure on
                // one field empties only that field. Every field starts hidden again.
                foreach (var lInfo in InfoFields)
                {
                    try
                    {
                        lInfo.Value = lInfo.MatchOption(lMember.InfoField(lInfo.Number));
                    }
                    catch
                    {
                        lInfo.Value = string.Empty;
                    }

                    lInfo.IsRevealed = false;
                }

                _infoHideEmpty = true;

                try
                {
                    // Bytes are kept only when the member has an image. Any failure while reading
                    // or converting them leaves both the bytes and the photo null.
                    _photoBytes = lMember.HasImage ? lMember.ImageRaw : null;
                    Photo = CheckInIcons.FromBytes(_photoBytes);
                }
                catch
                {
                    _photoBytes = null;
                    Photo = null;
                }

                // No picture is pending after a load, so the update path in Save writes no image
                // until a new one is set.
                _newPicture = null;
                _pictureChanged = false;

                // The red marks and the grids of the previous member are cleared, and the invoice
                // and bill counts are read for the captions, while _loading is still raised.
                ClearRed();
                ClearTabs();
                CountInvoicesForCaption();
                CountBillsForCaption();
                RefreshLinkedAccounts();
            }
            finally
            {
                _loading = false;
            }

            // These steps run after the flag is lowered. HintMandatory reads the freshly filled
            // backing fields, so it must follow the copy. LoadTab then reads the tab that was open
            // before.
            Clean();
            HintMandatory();
            RaiseAll();
            LoadTab(_currentTab);
            WarnZeroRecurrency();
            MemberShown?.Invoke();
            return true;
        }

        /// <summary>Marks the fields flagged with '2' in member_mandatory_fields red when they are empty.</summary>
        private void HintMandatory()
        {
            // Position i of the parameter string stands for one field, and here only '2' marks it.
            // Example "0120": position 2 is '2', so an empty last name turns red; position 1 is
            // '1', which counts only in CheckMandatory; for i of 4 or more the string is too
            // short, so those fields never turn red.
            string fields = Param("member_mandatory_fields");
            bool Hint(int i) => fields.Length > i && fields[i] == '2';
            FirstNameRed = Hint(1) && _firstName.Trim().Length == 0;
            LastNameRed = Hint(2) && _lastName.Trim().Length == 0;
            EmailRed = Hint(3) && _email.Trim().Length == 0;
            // The phone mark needs both the phone and the mobile to be empty; either number
            // satisfies it.
            PhoneRed = Hint(4) && _phone.Trim().Length == 0 && _mobile.Trim().Length == 0;
            BirthDateRed = Hint(5) && !_birthDate.HasValue;
            PhotoRed = Hint(6) && !HasPhoto;
            // No status, or a status with id 0, counts as missing.
            StatusRed = Hint(7) && ((int?)_status?.Id).GetValueOrDefault() == 0;
            StreetRed = Hint(8) && _street.Trim().Length == 0;
            ZipRed = Hint(9) && _zip.Trim().Length == 0;
            CityRed = Hint(10) && _city.Trim().Length == 0;
        }

        /// <summary>Reloads the member currently shown, throwing away unsaved edits.</summary>
        public void Refresh()
        {
            // The same id is loaded again only when a member is shown and LeaveMember returns
            // true.
            if (_member != null && LeaveMember())
                Load(_member.Id);
        }

        /// <summary>
        /// Saves the screen - it decides itself between a new member and an update.
        /// True when the data are down.
        /// </summary>
        public bool Save()
        {
            // lMember stays null for a brand-new member. It becomes a Member object when the typed
            // number already exists and the user agrees to overwrite it, so that case goes through
            // the update branch below.
            Member lMember = _member;
            if (lMember == null && _idText.Length > 0)
            {
                // a new member with an own number:
                int lId;
                // The typed number must parse as a positive int: "abc" or "0" lights IdRed and
                // stops the save.
                if (!int.TryParse(_idText, out lId) || lId <= 0)
                {
                    IdRed = true;
                    Warn?.Invoke(T.Get("msgNotAllFieldsFilledIn") + ": " + T.Get("lblmemberid"));
                    return false;
                }

                bool lTaken;
                try
                {
                    // An error in the existence check counts as a free number, so the save goes on
                    // as a new member.
                    lTaken = _user.MemberFactory.ExistsId(lId);
                }
                catch
                {
                    lTaken = false;
                }

                if (lTaken)
                {
                    // Without an Ask handler, or when the answer is no, the save stops quietly.
                    if (!(Ask?.Invoke(T.Get("msgOverwriteMember", lId.ToString(), "", "")) ?? false))
                        return false;
                    try
                    {
                        lMember = new Member(_user, lId, false, 0);
                    }
                    catch (Exception ex)
                    {
                        Warn?.Invoke(ex.Message);
                        return false;
                    }
                }
            }

            // The mandatory check runs after the number check, so a bad number is reported on its
            // own.
            if (!CheckMandatory())
                return false;

            // the mobile number is stored without separators:
            string lPhoneDigits = new string(_mobile.Where(ch => " .-/:_".IndexOf(ch) < 0).ToArray());

            // A missing status, or one with id 0 or lower, is stored as null.
            int? lStatusId = ((int?)_status?.Id).GetValueOrDefault() > 0 ? (int?)_status.Id : null;
            string lLanguageId = (string)_language?.Id ?? string.Empty;
            // With no club, or a club with id 0, the owner falls back to 1.
            int lOwnerId = (int?)_club?.Id ?? 1;
            if (lOwnerId == 0)
                lOwnerId = 1;
            // A missing gender is sent as the value -1 cast to GenderType.
            GenderType lGender = _gender?.Id is GenderType g ? g : (GenderType)(-1);
            // A missing birth date is stored as 1900-01-01, which Load reads back as no date.
            DateTime lBirthDate = _birthDate?.Date ?? new DateTime(1900, 1, 1);

            // There are thirty slots, all starting empty. Each info field fills slot Number-1, so
            // field numbers must lie between 1 and 30 or the indexing throws.
            string[] lInfo = new string[30];
            for (int i = 0; i < 30; i++) lInfo[i] = string.Empty;
            foreach (var f in InfoFields)
                lInfo[f.Number - 1] = f.MatchOption(f.Value);

            // switched-off info fields keep what is stored:
            if (lMember != null)
                for (int n = 1; n <= 30; n++)
                    if (FieldInactive(n))
                        try { lInfo[n - 1] = lMember.InfoField(n) ?? string.Empty; } catch { }

            int? lParentId = ParentId;

            string lNationalId = _nationalId.Trim();
            string lStreet = _street.Trim();
            string lZip = _zip.Trim();
            string lCity = _city.Trim();
            string lPhone = _phone.Trim();
            string lEmail = _email.Trim();
            // This tests _member, not lMember. When an existing number is overwritten, _member is
            // null, so the typed values are kept. When masked, even the mobile number stripped of
            // separators is replaced by the stored one.
            if (Masked && _member != null)
            {
                // masked contact fields keep what is stored:
                lStreet = _member.AddressLine;
                lZip = _member.Zip;
                lCity = _member.City;
                lPhone = _member.TelephoneNumber;
                lPhoneDigits = _member.MobileNumber;
                lEmail = _member.EmailAddress;
            }

            // The name key is taken before the save changes anything, and it is passed to
            // AfterSave.
            string lNameKey = SavedNameKey(lMember);

            int lSavedId;
            try
            {
                // For a new member, the rights, the duplicate-name check, the expired licence and
                // the barcode check can each stop the save before AddMember runs.
                if (lMember == null)
                {
                    if (!CanNew)
                    {
                        Warn?.Invoke(T.Get("lblNoEntrance"));
                        return false;
                    }

                    if (!CheckDuplicate())
                        return false;

                    // a new member enters a closed club?
                    if (CurrentClub?.LicenseExpired ?? false)
                    {
                        Warn?.Invoke(T.Get("msgLicenseExpired", CurrentClub.Description, CurrentClub.LicenseDate.ToLongDateString(), ""));
                        return false;
                    }

                    // a card number belongs to one member only:
                    var lUsed = _user.MemberFactory.BarcodeInUse(0, _barcode.Trim());
                    // An id of 0 excludes no member from the barcode search. A hit returns a text
                    // key and its argument, which are used for the warning.
                    if (lUsed != null)
                    {
                        Warn?.Invoke(T.Get(lUsed.Value.Item1, lUsed.Value.Item2, "", ""));
                        return false;
                    }

                    // A typed number is passed on. Otherwise null lets the factory choose one, and
                    // the ref hands back the id that was used.
                    int? lNewId = (_idText.Length > 0 && int.TryParse(_idText, out int lTypedId)) ? lTypedId : default(int?);
                    ReturnModel<Member> lResult = _user.MemberFactory.AddMember(
                        ref lNewId, _barcode.Trim(), _firstName.Trim(), _lastName.Trim(), lStreet, lZip, lCity,
                        lBirthDate, lPhone, lPhoneDigits, lEmail, _note, lLanguageId, lGender, _createdBy, lOwnerId,
                        lInfo, SafeNow(), lStatusId, lParentId, lNationalId, _country, _newsletter, _newPicture, false);

                    // A result that is not Ok shows its message and returns false, leaving _dirty
                    // and the picture flag as they were.
                    if (lResult.ReturnCode != ReturnCodes.Ok)
                    {
                        Warn?.Invoke(lResult.Message);
                        return false;
                    }

                    // The id of the created object wins. When there is none, the id returned
                    // through the ref is used, or 0.
                    lSavedId = lResult.BusinessObjectCreated?.Id ?? lNewId.GetValueOrDefault();
                    // The pending picture went in with the AddMember call, so the change flag is
                    // cleared.
                    _pictureChanged = false;
                }
                else
                {
                    // Either the update right or the card-change right is enough to continue.
                    if (!CanUpdate && !CanChangeCard)
                    {
                        Warn?.Invoke(T.Get("lblNoEntrance"));
                        return false;
                    }

                    // An expired licence only warns on an update, while it stops an add.
                    if (CurrentClub?.LicenseExpired ?? false)
                        Warn?.Invoke(T.Get("msgLicenseExpired", CurrentClub.Description, CurrentClub.LicenseDate.ToLongDateString(), ""));

                    // An empty barcode box saves the member number as the barcode. For example,
                    // member 1234 with an empty box saves "1234", and that value is checked
                    // against every member except 1234.
                    string lBarcode = _barcode.Trim().Length > 0 ? _barcode.Trim() : lMember.Id.ToString();
                    var lUsed = _user.MemberFactory.BarcodeInUse(lMember.Id, lBarcode);
                    if (lUsed != null)
                    {
                        Warn?.Invoke(T.Get(lUsed.Value.Item1, lUsed.Value.Item2, "", ""));
                        return false;
                    }

                    // Counter text that does not parse keeps the stored number of visits.
                    int lCounter = int.TryParse(_counter.Trim(), out int c) ? c : lMember.CountVisits;
                    // The day comes from the screen and the time of day from the stored value, so
                    // a new day picked for a record created at 14:30 still keeps 14:30.
                    DateTime lCreatedOn = _createdOn.HasValue ? _createdOn.Value.Date + lMember.CreatedOn.TimeOfDay : lMember.CreatedOn;
                    lMember.Update(_lastName.Trim(), _firstName.Trim(), lStreet, lCity, lZip, lBirthDate,
                        lPhone, lPhoneDigits, lEmail, _note, lGender, lBarcode, EmpName, lCreatedOn,
                        lCounter, lInfo, lStatusId, lLanguageId, lNationalId, lOwnerId, _newsletter, lParentId,
                        _createdBy, _country);
                    // The image is written only when it was changed since the load.
                    if (_pictureChanged)
                    {
                        lMember.Image = _newPicture;
                        lMember.UpdateImage();
                        _pictureChanged = false;
                    }

                    lSavedId = lMember.Id;
                }
            }
            catch (Exception ex)
            {
                // Any exception during the add or the update becomes a warning and the save
                // returns false.
                Warn?.Invoke(ex.Message);
                return false;
            }

            // _dirty is cleared only after success. AfterSave treats an overwritten existing
            // number as not new, because lMember was set for it.
            _dirty = false;
            AfterSave(lSavedId, lMember == null, lNameKey);

            return true;
        }
/// <summary>Is every "mandatory" field filled in? Lights them red when they are not.</summary>
        private bool CheckMandatory()
        {
            // Position i of the parameter string marks field i as required with '1'. The positions
            // read here are 0 for the id, 1 first name, 3 e-mail, 4 phone, 5 birth date, 6 photo,
            // 7 status, 8 street, 9 zip and 10 city. The last name is required whatever the string
            // holds.
            string fields = Param("member_mandatory_fields");
            bool Req(int i) => fields.Length > i && fields[i] == '1';
            List<string> lMissing = new List<string>();
            // Old marks are cleared first, so only the fields that fail now end up red.
            ClearRed();

            if (Req(5) && !_birthDate.HasValue)
            {
                BirthDateRed = true;
                lMissing.Add(T.Get("LBLDAYOFBIRTH"));
            }

            if (Req(6) && !HasPhoto)
            {
                PhotoRed = true;
                lMissing.Add(T.Get("LBLPHOTO"));
            }

            if (Req(7))
            {
                if (((int?)_status?.Id).GetValueOrDefault() == 0)
                {
                    StatusRed = true;
                    lMissing.Add(T.Get("lblstatus"));
                }
            }

            if (Req(4) && _phone.Trim().Length == 0 && _mobile.Trim().Length == 0)
            {
                PhoneRed = true;
                lMissing.Add(T.Get("LBLTELEPHONE"));
            }

            if (Req(3) && _email.Trim().Length == 0)
            {
                EmailRed = true;
                lMissing.Add(T.Get("lblemail"));
            }

            // Masked address fields are not checked, because Save keeps the stored values for
            // them.
            if (!Masked)
            {
                if (Req(8) && _street.Trim().Length == 0)
                {
                    StreetRed = true;
                    lMissing.Add(T.Or("lblstreetandnr", "Straat en nummer"));
                }

                if (Req(9) && _zip.Trim().Length == 0)
                {
                    ZipRed = true;
                    lMissing.Add(T.Or("lblzip", "Postcode"));
                }

                if (Req(10) && _city.Trim().Length == 0)
                {
                    CityRed = true;
                    lMissing.Add(T.Or("lblmunicipality", "Gemeente"));
                }
            }

            if (_lastName.Trim().Length == 0)
            {
                LastNameRed = true;
                lMissing.Add(T.Get("lblname"));
            }

            if (Req(1) && _firstName.Trim().Length == 0)
            {
                FirstNameRed = true;
                lMissing.Add(T.Get("lblfirstname"));
            }

            // An id is required only for a new member whose number box is empty.
            if (Req(0) && _member == null && _idText.Length == 0)
            {
                IdRed = true;
                lMissing.Add(T.Get("lblmemberid"));
            }

            // A mandatory info field fails when it is blank, or when it is a check field whose
            // value is not "1". A mandatory checkbox must therefore be ticked.
            foreach (var lInfo in InfoFields.Where(f => f.Mandatory && ((f.Value ?? string.Empty).Trim().Length == 0
                || (f.IsCheck && f.Value != "1"))))
            {
                lInfo.Red = true;
                lMissing.Add(lInfo.Caption);
            }

            if (lMissing.Count == 0)
                return true;

            FieldsMissing?.Invoke();
            // Distinct drops captions that repeat, for example two info fields with the same
            // caption.
            Warn?.Invoke(T.Get("msgNotAllFieldsFilledIn") + ": " + string.Join(", ", lMissing.Distinct()));
            return false;
        }

        /// <summary>
        /// Checks for a member of the same name when the preference add_member_check_duplicate asks for it;
        /// "2" narrows the check to this club. True to go on with the save.
        /// </summary>
        private bool CheckDuplicate()
        {
            // "0" skips the check. Any other value searches every club (club 0), except "2", which
            // limits the search to ClubId.
            string lMode = Param("add_member_check_duplicate");
            if (lMode == "0")
                return true;

            int? lExisting;
            try
            {
                lExisting = _user.MemberFactory.GetMemberIdBySameName(_lastName.Trim(), _firstName.Trim(), lMode == "2" ? ClubId : 0);
            }
            catch
            {
                // An error during the lookup counts as no match, so the save goes on.
                lExisting = null;
            }

            if (lExisting == null)
                return true;

            // Yes opens the existing member and stops the save, and no goes on with the save.
            // Cancel, or no handler at all (null), also stops, because null == false is false.
            bool? lAnswer = AskYesNoCancel?.Invoke(T.Get("msgDuplicateName", lExisting.Value.ToString(), "", ""));
            if (lAnswer == true)
            {
                // opens the existing member:
                ShellLinks.OpenMemberWindow?.Invoke(lExisting.Value, null);
                return false;
            }

            return lAnswer == false;
        }

        /// <summary>
        /// Checks whether the open screen holds changes, and asks about them. True to go on.
        /// </summary>
        public bool CheckChanged()
        {
            // The fee, suspend and test editors are checked first, and a false from any of them
            // stops everything.
            if (!CheckChangedSubs() || !CheckChangedSuspends() || !CheckChangedTests())
                return false;

            // An unchanged screen, or an employee who cannot edit, has nothing to ask about.
            if (!_dirty || !CanEdit)
                return true;

            // A blank new-member screen has nothing worth saving.
            if (_member == null && SummaryName.Length == 0 && _email.Length == 0 && _mobile.Length == 0 && _phone.Length == 0)
                return true;

            // On yes, the result of Save decides. On no, or without an Ask handler, the edits are
            // dropped through Clean and the caller goes on.
            if (Ask != null && Ask(T.Get("msgSaveChanges", _member?.FullName ?? T.Or("BTNNEWMEMBER", "Nieuw lid"), "", "")))
                return Save();

            Clean();
            return true;
        }

        /// <summary>Deletes the member after asking.</summary>
        public void Delete()
        {
            if (_member == null)
            {
                Warn?.Invoke(T.Get("msgPleaseSelectMember"));
                return;
            }

            // Only an explicit yes goes on; no or a missing handler returns.
            if (Ask?.Invoke(T.Get("msgAskRemoveMember") + Environment.NewLine + T.Get("msgAskDeleteContinue")) != true)
                return;

            try
            {
                // The employee is passed to the delete. A result that is not Ok, or an exception,
                // shows the message and leaves the screen as it is.
                ReturnModel lResult = _member.Delete(Emp);
                if (lResult.ReturnCode != ReturnCodes.Ok)
                {
                    Warn?.Invoke(lResult.Message);
                    return;
                }
            }
            catch (Exception ex)
            {
                Warn?.Invoke(ex.Message);
                return;
            }

            _dirty = false;
            Deleted?.Invoke();
        }

        /// <summary>Starts a dated line in the note: the date, then the initials of the employee between dashes.</summary>
        public void AppendNote()
        {
            // With initials "AB" the line is today's short date followed by " -AB- ". It becomes
            // the whole note when the note is empty, or else is added on a new line.
            string lLine = DateTime.Today.ToShortDateString() + " -" + (Emp?.Initials ?? string.Empty) + "- ";
            Note = _note.Length == 0 ? lLine : _note + Environment.NewLine + lLine;
        }

        /// <summary>Suggestions for the e-mail box: the known domains behind a typed at, else combinations of the name.</summary>
        public List<string> EmailSuggestions()
        {
            List<string> list = new List<string>();
            try
            {
                // behind an at: one address per known domain:
                if (_email.EndsWith("@"))
                {
                    foreach (string lDomain in _user.EmailDomains())
                        if (lDomain.Length > 4)
                            list.Add(_email + lDomain.TrimStart(new[] { '@' }));
                    return list;
                }

                if (_firstName.Trim().Length > 0 && _lastName.Trim().Length > 0)
                {
                    // Both parts are converted with MakeAnsi, lowercased and stripped of spaces,
                    // and then offered as first@, firstlast@ and first.last@.
                    string first = ClubUtilities.MakeAnsi(_firstName.Trim()).ToLowerInvariant().Replace(" ", "");
                    string last = ClubUtilities.MakeAnsi(_lastName.Trim()).ToLowerInvariant().Replace(" ", "");
                    list.Add(first + "@");
                    list.Add(first + last + "@");
                    list.Add(first + "." + last + "@");
                }
            }
            catch
            {
            }

            // An error along the way returns whatever suggestions were gathered before it.
            return list;
        }

        /// <summary>Id to read with the check-in: the barcode when there is one, else the member number.</summary>
        public string CheckInId => _member != null ? (_member.Barcode?.Length > 0 ? _member.Barcode : _member.Id.ToString()) : string.Empty;

        /// <summary>The fee tab: only for employees that may let members pay.</summary>
        public bool ShowSubs => Emp?.AllowMemberPay == true;

        /// <summary>The suspend tab: the employee's right and the club setting enable_member_suspends.</summary>
        public bool ShowSuspends => Emp?.AllowMemberSuspend == true && Param("enable_member_suspends") != "0";

        /// <summary>The membership part is shown when either the fees or the suspends are.</summary>
        public bool ShowMembership => ShowSubs || ShowSuspends;

        /// <summary>True while the suspend tab is the current one.</summary>
        public bool IsSuspendsShown => _currentTab == TabSuspends;

        /// <summary>Refreshes the filters and the segment state of the membership part.</summary>
        public void RaiseMembershipSegments()
        {
            // The suspend segment flag is raised here along with the filters.
            RaiseSubFilters();
            OnPropertyChanged("IsSuspendsShown");
        }

        /// <summary>The credit tab.</summary>
        public bool ShowCredit => Emp?.AllowMemberCredit == true && CurrentClub?.EnableMemberCredit == true;

        /// <summary>The open items tab.</summary>
        public bool ShowOpenItems => CurrentClub?.EnableMemberTableItems == true && Emp?.AllowPos == true;

        /// <summary>The invoices tab: the preference enable_member_invoices and the rights of the employee and the club.</summary>
        public bool ShowInvoices => Param("enable_member_invoices") == "1" && Emp?.AllowInvoices == true && CurrentClub?.AllowInvoices == true;

        /// <summary>The communication tab: the preference enable_member_communication.</summary>
        public bool ShowCommunication => Param("enable_member_communication") == "1";

        /// <summary>Starts the small tab with empty grids.</summary>
        private void ClearTabs()
        {
            // Emptying _loadedTabs makes every tab read again for the new member. The counts, the
            // balances and every caption and total text are reset and raised, so no figure from
            // the previous member stays on the screen.
            _loadedTabs.Clear();
            _subAdd = false;
            _subChanged = false;
            _subRow = null;
            ResetSuspendEditor();
            SubRows.Clear();
            PayRows.Clear();
            SuspendRows.Clear();
            CreditRows.Clear();
            OpenItemRows.Clear();
            InvoiceRows.Clear();
            CommunicationRows.Clear();
            BillRows.Clear();
            _subCounts = new int[4];
            _creditBalance = 0;
            _openTotal = 0;
            foreach (string name in new[] { "SubsCaption", "TurnCardsCaption", "OthersCaption", "CreditCaption", "OpenItemsCaption", "InvoicesCaption", "SelectedSubRow", "SelectedSuspendRow", "CreditTotalText", "InvoicesTotalText", "CommunicationCountText", "OpenItemsTotalText" })
                OnPropertyChanged(name);
            RaiseInvoiceFigures();
            RaiseCommunicationFigures();
            RaiseBillFigures();
            RaiseSubState();
            RaiseSuspendState();
            ClearTests();
        }

        /// <summary>Makes a tab the current one and reads it; the fees and the suspends are read together.</summary>
        public void LoadTab(string aTab)
        {
            // A null tab means the fee tab. Fees and suspends share one part of the screen, so
            // opening one also reads the other when that one is shown. For example, opening
            // suspends with ShowSubs true reads the fees first, then the suspends.
            _currentTab = aTab ?? TabSubs;
            if (_currentTab == TabSubs && ShowSuspends)
                ReadTab(TabSuspends);
            else if (_currentTab == TabSuspends && ShowSubs)
                ReadTab(TabSubs);
            ReadTab(_currentTab);
        }

        /// <summary>Reads a tab once per member.</summary>
        private void ReadTab(string aTab)
        {
            // Without a member, or when the tab was already read, nothing happens.
            if (_member == null || _loadedTabs.Contains(aTab))
                return;

            // The tab is marked before it is read, so a read that throws is not retried until
            // ReloadTab or the next load. An unknown tab name is marked but reads nothing.
            _loadedTabs.Add(aTab);
            try
            {
                switch (aTab)
                {
                    case TabSubs:
                        LoadSubs();
                        break;
                    case TabSuspends:
                        LoadSuspends();
                        break;
                    case TabCredit:
                        LoadCredit();
                        break;
                    case TabOpenItems:
                        LoadOpenItems();
                        break;
                    case TabInvoices:
                        LoadInvoices();
                        break;
                    case TabCommunication:
                        LoadCommunication();
                        break;
                    case TabBills:
                        LoadBills();
                        break;
                    case TabTests:
                        LoadTests(0);
                        break;
                }
            }
            catch (Exception ex)
            {
                Warn?.Invoke(ex.Message);
            }
        }

        /// <summary>Reads a tab again.</summary>
        private void ReloadTab(string aTab)
        {
            // Removing the mark first lets LoadTab read the tab again, along with the partner rule
            // for fees and suspends.
            _loadedTabs.Remove(aTab);
            LoadTab(aTab);
        }

        /// <summary>The credit caption carries the balance.</summary>
        public string CreditCaption
        {
            get
            {
                // A balance of 0, or a failure to read it, shows the plain caption without an
                // amount.
                decimal lBalance = 0;
                try
                {
                    lBalance = _member?.Credit ?? 0;
                }
                catch
                {
                }

                return lBalance == 0 ? T.Get("lblCredit") : T.Get("lblCredit") + " (" + KpiMoney(lBalance) + ")";
            }
        }
        #region Credit

        /// <summary>The amount to credit.</summary>
        public string CreditAmount
        {
            get => _creditAmount;
            // Null becomes an empty string, so the amount and note texts are never null.
            set => Set(ref _creditAmount, value ?? string.Empty);
        }

        /// <summary>The note typed with the credit.</summary>
        public string CreditNote
        {
            get => _creditNote;
            set => Set(ref _creditNote, value ?? string.Empty);
        }

        /// <summary>The pay option of the credit.</summary>
        public SearchChoice CreditPayMethod
        {
            get => _creditPay;
            set => Set(ref _creditPay, value);
        }

        /// <summary>Credit can be raised for a shown member by an employee with the credit right.</summary>
        public bool CanRaiseCredit => HasMember && CanEdit && Emp?.AllowMemberCredit == true;

        /// <summary>Reads the credit bookings of the member, newest first, with the running balance.</summary>
        private void LoadCredit()
        {
            CreditRows.Clear();
            // The credit is refreshed before the balance is read, so the caption and the rows
            // start from the current value.
            _member.RefreshCredit();
            _creditBalance = _member.Credit;
            OnPropertyChanged("CreditCaption");

            OnPropertyChanged("CreditTotalText");
            var lPayNames = SearchSources.Names(SearchSources.PayMethods(_user));
            // Rows go newest first, and each row shows the balance after its own booking. With a
            // balance of 50, a newest booking of 20 and an older one of 30, the rows show 50 and
            // then 30, and a pay id with no name shows an empty string.
            decimal lBalance = _creditBalance;
            foreach (MemberCredit c in new MemberCredits(_user, _member).Items.OrderByDescending(x => x.CreatedOn).ThenByDescending(x => x.Id))
            {
                CreditRows.Add(new MemberCreditRowVm
                {
                    CreatedOn = c.CreatedOn,
                    Amount = c.Amount,
                    PayMethod = lPayNames.TryGetValue(c.PayId, out var lPayName) ? lPayName : string.Empty,
                    Note = c.Note,
                    CreatedBy = c.CreatedBy,
                    OrderId = c.OrderNumber,
                    Kind = c.Kind,
                    Description = c.Description,
                    Balance = lBalance
                });
                lBalance -= c.Amount;
            }

            OnPropertyChanged("CreditBalanceText");
        }

        #endregion

        #region Open items

        /// <summary>
        /// Reads the open table items of the member and their total.
        /// </summary>
        private void LoadOpenItems()
        {
            // The selection is dropped before the rows are rebuilt, so it never points at a row
            // that no longer exists.
            SelectedOpenItem = null;
            OpenItemRows.Clear();
            _member.RefreshTableItems();
            foreach (STPOSTABLEITEMRow lRow in _member.TableItems)
            {
                PosTableLine lLine = PosTableLine.From(lRow);
                OpenItemRows.Add(new MemberOpenItemRowVm
                {
                    Row = lRow,
                    CreatedOn = lLine.CreatedOn,
                    Item = lLine.ItemName,
                    Quantity = lLine.Quantity,
                    Price = lLine.Amount,
                    CreatedBy = lLine.CreatedBy,
                    ValidDate = lRow.Isvalid_dateNull() ? (DateTime?)null : lRow.valid_date
                });
            }
            // The total is the sum of the Total of each row, and it is 0 when the member has no
            // open items.
            _openTotal = OpenItemRows.Sum(x => x.Total);

            OnPropertyChanged("OpenItemsCaption");
            OnPropertyChanged("OpenItemsTotalText");
        }

        #endregion

        #region Invoices

        /// <summary>Filter on the relation; a change reloads the invoices tab.</summary>
        public SearchChoice InvoiceRelation
        {
            get => _invoiceRelation;
            set
            {
                // A reload happens only when Set reports a change and a member is shown.
                if (Set(ref _invoiceRelation, value) && _member != null)
                    ReloadTab(TabInvoices);
            }
        }

        /// <summary>The tab caption with the number of invoices.</summary>
        public string InvoicesCaption => T.Get("lblinvoices") + (HasMember ? string.Format(" ({0})", _loadedTabs.Contains(TabInvoices) ? InvoiceRows.Count : _invoiceCount) : string.Empty);

        /// <summary>Counts the invoices a member has - the tab reloads them all, but the caption shows it while the tab is still empty.</summary>
        private void CountInvoicesForCaption()
        {
            // The count starts at 0 and stays there when no member is shown, when the tab is
            // hidden or when counting fails; a failure is only logged. InvoicesCaption uses this
            // count until the tab is read and the row count afterwards.
            _invoiceCount = 0;
            if (_member == null || !ShowInvoices)
                return;
            try
            {
                _invoiceCount = _user.InvoiceFactory.CountInvoices(_member.Id, ((int?)_invoiceRelation?.Id).GetValueOrDefault());
            }
            catch (Exception ex)
            {
                DebugLog.Warn("lid: aantal facturen: " + ex.Message, "Member");
            }

            OnPropertyChanged("InvoicesCaption");
        }

        #endregion
    }
}
