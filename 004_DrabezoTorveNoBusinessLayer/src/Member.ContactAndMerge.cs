/*
 * Keeps a member's contact details in step with the database and merges a duplicate member into
 * this one. Most update methods follow the same order: compare the old and new value with null
 * treated as empty, write the history log while the property still holds the old value, then
 * assign the new value and refresh token caching. Merge checks the ids, loads the other member and
 * calls MergeInto. MergeInto moves every member_id reference in a single SQL transaction, then
 * copies missing data field by field, moves the credit, and deletes or marks the old member. The
 * rest of the file covers row-backed properties and credit bookkeeping.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.BusinessLayer.Integrations.Unitouch;


namespace Drabezo.TorveNo.BusinessLayer
{	
	public partial class Member : BaseImageEntity, IImageEntity
	{
        /// <summary>
        /// Null in the row maps to null here. Setting a value records it in the row, but the
        /// database call stores the current time rather than the given value.
        /// </summary>
        public DateTime? EMailValidated
          {
            get
            {
                if (!_row.Isemail_validatedNull())
                    return _row.email_validated;
                return null;
            }
            set
            {
                if (value == null)
                {
                _row.Setemail_validatedNull();
                ConnectedUser.WithConnection(cn => DLMembers.UpdateEmailValidated(cn, null, MemberId));
                }
                else
                {
                    _row.email_validated = (DateTime)value;
                ConnectedUser.WithConnection(cn => DLMembers.UpdateEmailValidated(cn, Now, MemberId));
            }
        }
        }

        /// <summary>
        /// Appending "" makes a null and an empty address compare as equal, so switching between
        /// them writes nothing and logs nothing.
        /// </summary>
        public void UpdateEmailAddress(string aEmailAddress, string aUpdatedBy)
        {
            if (EmailAddress + "" !=  aEmailAddress + "")
            {
                ConnectedUser.WithConnection(cn => DLMembers.UpdateEmail(cn, aEmailAddress, Now, MemberId));
                using var history = TableAdapters.MemberHistoryTableAdapter;
                // The history entry must be written before the assignment below, because it reads
                // EmailAddress as the old value.
                history.InsertLog(MemberId, aUpdatedBy, Translate("lblEmail"), EmailAddress, aEmailAddress, OwnerId, Now);
                EmailAddress = aEmailAddress;
                // A new address starts out unvalidated, but only the in-memory row is reset here.
                _row.Setemail_validatedNull();
                // Only update failed bounces, in case they're valid now. We won't update bounces on purpose!
                if (HasValidEmail)
                {
                    using (var outBox = TableAdapters.OutBoxTableAdapter)
                    {
                        // HasValidEmail is evaluated after the new address is assigned. Outbox
                        // items that failed under the old address are pointed at the new one.
                        outBox.UpdateFailedwithNewEmail(EmailAddress, Id);
                    }
                }
                RefreshTokenCaching();
            }
        }

        public void AddHistoryLog(string aUpdatedBy, string aField, string aOldValue, string aNewValue)
        {
            using var history = TableAdapters.MemberHistoryTableAdapter;
            history.InsertLog(MemberId, aUpdatedBy, aField, aOldValue, aNewValue, OwnerId, Now);
        }

        public List<MemberTag> GetTags()
        {
            return new MemberTags(ConnectedUser).GetForMember(OwnerId, MemberId);
        }
        public bool AddTag(string aTag, Employee aEmployee)
        {
            return new MemberTags(ConnectedUser).Add(new[] { MemberId }, aTag, aEmployee) > 0;
        }
        public bool RemoveTag(string aTag, Employee aEmployee)
        {
            return new MemberTags(ConnectedUser).Remove(new[] { MemberId }, aTag, aEmployee) > 0;
        }

        /// <summary>
        /// Works like UpdateEmailAddress, except the database write goes through Adapter and the
        /// mobile validation date is cleared in the row.
        /// </summary>
        public void UpdateMobile(string aMobile, string aUpdatedBy)
        {
            if (MobileNumber + "" != aMobile + "")
            {
                Adapter.UpdateMobile(aMobile, Now, MemberId);
                {
                    using var history = TableAdapters.MemberHistoryTableAdapter;
                    history.InsertLog(MemberId, aUpdatedBy, Translate("lblMobile"), MobileNumber, aMobile,
                        OwnerId,
                        Now);
                    MobileNumber = aMobile;
                    _row.Setmobile_validatedNull();
                    RefreshTokenCaching();
                }
            } 
        }

        /// <summary>
        /// The database update runs inside the history adapter's using block, so both use the same
        /// lifetime. TelephoneNumber still holds the old value when it is logged.
        /// </summary>
        public void UpdatePhoneNbr(string aPhone, string aUpdatedBy)
        {
            if (TelephoneNumber + "" != aPhone + "")
            {

                using (var history = TableAdapters.MemberHistoryTableAdapter)
                {
                    ConnectedUser.WithConnection(cn => DLMembers.UpdateTelephoneNbr(cn, aPhone, Now, MemberId));
                    history.InsertLog(MemberId, aUpdatedBy, Translate("LBLTELEPHONE"), TelephoneNumber, aPhone,
                                      OwnerId,
                                      Now);
                    TelephoneNumber = aPhone;
                    RefreshTokenCaching();
                }
            }
        }

        /// <summary>
        /// Each of the three fields is compared and logged on its own, and only the properties are
        /// assigned. Update is called once, and only when at least one field differed. Example: a
        /// call with a new city and the same address and zip logs one line and calls Update once.
        /// </summary>
        public void UpdateAddress(string aAddress, string aCity, string aZip, string aUpdatedBy)
        {
            bool lChanged = false;
            using (var history = TableAdapters.MemberHistoryTableAdapter)
            {
                if ((aAddress + "") != (AddressLine + ""))
                {
                    history.InsertLog(MemberId, aUpdatedBy, Translate("lbladdress"), AddressLine,
                        aAddress,
                        OwnerId,
                        Now);
                    AddressLine = aAddress;
                    lChanged = true;
                }
                if ((aCity + "") != (City + ""))
                {
                    history.InsertLog(MemberId, aUpdatedBy, Translate("lblcity"), City, aCity,
                        OwnerId,
                        Now);
                    City = aCity;
                    lChanged = true;
                }

                if ((aZip + "") != (Zip + ""))
                {
                    history.InsertLog(MemberId, aUpdatedBy, Translate("lblzip"), Zip, aZip,
                        OwnerId,
                        Now);
                    Zip = aZip;
                    lChanged = true;
                }
                if (lChanged)
                {
                    Update(aUpdatedBy);
                }
            }
        }

        /// <summary>
        /// Unlike the address method, Update is called even when the date is unchanged. History
        /// stores both dates in their short date form.
        /// </summary>
        public void UpdateBirthDate(DateTime aBirthday, string aUpdatedBy)
        {
            if (BirthDate != aBirthday)
            {
                using var history = TableAdapters.MemberHistoryTableAdapter;
                history.InsertLog(MemberId, aUpdatedBy, Translate("LBLBIRTHDAY"), BirthDate.ToShortDateString(),
                                  aBirthday.ToShortDateString(),
                                  OwnerId, Now);
                BirthDate = aBirthday;
            }
            Update(aUpdatedBy);
        }

        /// <summary>
        /// Voegt een ander lid samen met dit lid.
        /// De gegevens worden samengelegd, alle verwijzingen worden op dit lid gezet
        /// en het samen te voegen lid wordt verwijderd.
        /// </summary>
        public ReturnModel Merge(int aMemberId, string aUpdatedBy)
        {
            // The checks run in a fixed order. Zero on either side is an error, a negative id is
            // "not found", and the same id is also reported as MemberNotFound.
            if (aMemberId == 0 || MemberId == 0)
            {
                return new ReturnModel(MergeText("msgMergeMemberZero", "Lid 0 kan niet samengevoegd worden."), ReturnCodes.Error);
            }

            if (aMemberId < 0)
            {
                return new ReturnModel(MergeText("msgMemberNotFound", "Lid {0} niet gevonden.", aMemberId.ToString()), ReturnCodes.MemberNotFound);
            }

            if (aMemberId == MemberId)
            {
                return new ReturnModel(MergeText("msgMergeSameMember", "Een klant kan niet met zichzelf samengevoegd worden."), ReturnCodes.MemberNotFound);
            }

            Member lOther;
            try
            {
                // The constructor signals an unknown id by throwing BLException, which is turned
                // into a not-found result instead of being rethrown.
                lOther = new Member(ConnectedUser, aMemberId);
            }
            catch (BLException)
            {
                return new ReturnModel(MergeText("msgMemberNotFound", "Lid {0} niet gevonden.", aMemberId.ToString()), ReturnCodes.MemberNotFound);
            }

            try
            {
                // Any exception from the merge is logged and returned in the result with the
                // exception attached. The finally block disposes the other member on both success
                // and failure.
                MergeInto(lOther, aUpdatedBy);
            }
            catch (Exception e)
            {
                InsertLoggingWarning($"Merge: klant #{aMemberId} samenvoegen met #{MemberId} mislukt: {e.Message}", nameof(Merge));
                return new ReturnModel(MergeText("msgMergeFailed", "Samenvoegen mislukt: {0}", e.Message), ReturnCodes.Error)
                {
                    Exception = e,
                };
            }
            finally
            {
                lOther.Dispose();
            }

            // On success IdCreated is the surviving member's id and Count is 1.
            return new ReturnModel(MergeText("msgCustomersMergedInto", "Klanten samengevoegd tot {0}", FullName), ReturnCodes.Success)
            {
                IdCreated = MemberId,
                Count = 1,
            };
        }

        /// <summary>
        /// The translated text is used when it is not blank, otherwise the Dutch fallback.
        /// string.Format runs only when an argument is given. Example: key "msgMemberNotFound" with
        /// no translation and argument "12" gives "Lid 12 niet gevonden."
        /// </summary>
        private string MergeText(string aKey, string aFallback, string aArg = "")
        {
            string lText = Translate(aKey);
            if (string.IsNullOrWhiteSpace(lText))
            {
                lText = aFallback;
            }

            return aArg.Length == 0 ? lText : string.Format(lText, aArg);
        }

        /// <summary>Naam/voornaam: het beter opgemaakte van twee varianten (hoofdletters).</summary>
        private static bool IsBetterCased(string aCandidate, string aCurrent)
        {
            // A blank candidate never wins. Otherwise the candidate wins only when the current
            // value has no uppercase letter and the candidate has one. Example: "Jansen" beats
            // "jansen", but "JANSEN" does not beat "Jansen".
            if (aCandidate.Trim().Length == 0)
            {
                return false;
            }

            return !HasUpperCase(aCurrent) && HasUpperCase(aCandidate);
        }

        /// <summary>
        /// char.IsUpper is Unicode-aware, so accented capitals count too.
        /// </summary>
        private static bool HasUpperCase(string aText)
        {
            foreach (char lChar in aText)
            {
                if (char.IsUpper(lChar))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>Voegt een badge toe aan dit lid, indien die barcode nog niet bekend is.</summary>
        private void AddMergedCard(string aBarcode)
        {
            try
            {
                using var adapter = TableAdapters.MemberBarcodeTableAdapter;
                // The lookup is by barcode alone, so a barcode already stored for any member is
                // skipped and no duplicate row is inserted.
                if (adapter.GetDataByBarcode(aBarcode).Rows.Count > 0)
                {
                    return;
                }

                adapter.Insert(MemberId, aBarcode, 0, null);
            }
            catch (Exception e)
            {
                // Failures are only logged, so a badge that cannot be added does not abort a merge
                // that has already been committed.
                InsertLoggingWarning($"Merge: kaart {aBarcode} toevoegen aan lid #{MemberId} mislukt: {e.Message}", nameof(AddMergedCard));
            }
        }

        /// <summary>
        /// Voegt het andere lid in dit lid: alle member_id-verwijzingen worden via SQL naar dit lid verplaatst,
        /// daarna worden de gegevens samengelegd en wordt het andere lid verwijderd.
        /// </summary>
        private void MergeInto(Member aOther, string aUpdatedBy)
        {
            // All values of the other member are captured before the SQL batch, which rewrites its
            // references.
            int lOtherId = aOther.MemberId;
            decimal lCredit = aOther.Credit;
            string lTargetId = MemberId.ToString();
            string lOtherIdText = lOtherId.ToString();
            string lOtherBarcode = aOther.Barcode.Trim();
            // The other barcode is taken over when this member has none or only the generated
            // default, which is the idcard_barcode_prefix parameter followed by this member's id.
            // Example: prefix "C" and id 42 give "C42".
            bool lUseOtherBarcode = lOtherBarcode.Length > 0 && (Barcode.Trim().Length == 0 ||
                                                                Barcode.Trim() == GetParameterValue("idcard_barcode_prefix", OwnerId) + lTargetId);
            // With XACT_ABORT ON, any failing statement rolls back the whole transaction, so
            // references are either all moved or none are.
            var lSql = new System.Text.StringBuilder("SET XACT_ABORT ON; BEGIN TRAN;");
            string[] lTables = {
                "Pos.STBILL", "Pos.STINVOICE", "Pos.STINVOICEHISTORY", "Pos.STPOSTABLEITEM", "Pos.STCOUPON", "Pos.STORDER",
                "Pos.STSALESORDER", "Pos.STSALESORDERHISTORY", "Pos.STSTOCKITEM", "Pos.STTRANSACTION",
                "Member.STMEMBERPOS", "Member.STMEMBERPAY", "Member.STMEMBERPAYHISTORY", "Member.STMEMBERCONTRACT", "Member.STMEMBERSUSPEND",
                "Member.STMEMBERSUSPENDHISTORY", "Member.STMEMBERPOINTS", "Member.STACTIONUSE", "Member.STMEMBERFILE", "Member.STMEMBERATTACHMENT",
                "Member.STMEMBERBARCODE", "Member.STMEMBERFINGERPRINT", "Member.STMEMBERLOG", "Member.STMEMBERMESSAGE", "Member.STMEMBERTEST",
                "Member.STMEMBERSET", "Member.STMEMBERHISTORY", "General.STLOGIN", "General.STTOKEN", "Member.STMEMBERCREDIT", "Member.STMEMBERSETWAIT",
                "Member.STBANKBATCHLINE", "Member.STCONTACTOPTOUT", "Member.STFEED", "Member.STFEEDLIKE", "Planner.STRESERVATION",
                "Planner.STCALENDARHISTORY", "Planner.STSETRATING", "Planner.STINBOX", "Planner.STOUTBOX", "Planner.STSENTITEMS",
                "Fitness.STMEMBERSCHEME", "Employee.STEMPTASK", "General.STNOTIFICATION", "General.STTRIALLEAD", "Sales.STCALENDARITEM", "Sales.STSALE",
                "Sales.STSALESTEP", "Automation.STAGENTTHREAD", "Automation.STAUTOMATIONRUN", "Automation.STAUTOMATIONTRIGGERQUEUE",
            };
            foreach (string lTable in lTables)
            {
                // COL_LENGTH skips tables that lack a member_id column. Wrapping the UPDATE in
                // EXEC keeps it from being compiled against a table where that column is missing.
                // Both ids are integers written into the text directly.
                lSql.Append($"IF COL_LENGTH('{lTable}','member_id') IS NOT NULL EXEC('UPDATE {lTable} SET member_id={lTargetId} WHERE member_id={lOtherIdText}');");
            }

            // lidspecifieke tabellen met mogelijke unieke indexen: pas overnemen als het doel dat niet al heeft.
            string[][] lUniqueTables = {
                new[] { "Employee.STEMPMEMBER", "emp_id" },
                new[] { "Member.STMEMBERTAG", "owner_id", "tag" },
                new[] { "Member.STMEMBERSETTINGS", "setting_type" },
                new[] { "Member.STMEMBERCHIP", "chip_id", "child_member_id" },
                new[] { "Member.STMEMBERLINK", "linked_member_id" },
                new[] { "Member.STMEMBERBADGE", "barcode" },
            };
            // For tables that may have unique keys, a row moves only when the target has no row
            // with the same key columns. Rows that clash stay on the other member. Example: for
            // Member.STMEMBERTAG the condition built is "x.owner_id=t.owner_id AND x.tag=t.tag".
            foreach (string[] lTableConfig in lUniqueTables)
            {
                var lEquals = new System.Text.StringBuilder();
                var lColumnChecks = new System.Text.StringBuilder($"COL_LENGTH('{lTableConfig[0]}','member_id') IS NOT NULL");
                for (int i = 1; i < lTableConfig.Length; i++)
                {
                    // The AND separator is added only after the first column, so a single-column
                    // entry produces one plain equality.
                    lEquals.Append(lEquals.Length == 0 ? string.Empty : " AND ").Append($"x.{lTableConfig[i]}=t.{lTableConfig[i]}");
                    lColumnChecks.Append($" AND COL_LENGTH('{lTableConfig[0]}','{lTableConfig[i]}') IS NOT NULL");
                }
                lSql.Append($"IF {lColumnChecks} EXEC('UPDATE t SET member_id={lTargetId} FROM {lTableConfig[0]} t WHERE t.member_id={lOtherIdText} " +
                            $"AND NOT EXISTS (SELECT 1 FROM {lTableConfig[0]} x WHERE x.member_id={lTargetId} AND {lEquals})');");
            }

            // Kolommen die naar leden verwijzen zonder eigen member_id-kolom.
            lSql.Append($"IF COL_LENGTH('Member.STMEMBERLOG','child_member_id') IS NOT NULL EXEC('UPDATE Member.STMEMBERLOG SET child_member_id={lTargetId} WHERE child_member_id={lOtherIdText}');");
            lSql.Append($"IF COL_LENGTH('Pos.STORDERITEM','child_member_id') IS NOT NULL EXEC('UPDATE Pos.STORDERITEM SET child_member_id={lTargetId} WHERE child_member_id={lOtherIdText}');");
            // Links pointing at the other member are redirected to the target, unless the linking
            // member already links the target.
            lSql.Append($"IF COL_LENGTH('Member.STMEMBERLINK','linked_member_id') IS NOT NULL EXEC('UPDATE t SET linked_member_id={lTargetId} FROM Member.STMEMBERLINK t " +
                        $"WHERE t.linked_member_id={lOtherIdText} AND NOT EXISTS (SELECT 1 FROM Member.STMEMBERLINK x WHERE x.member_id=t.member_id AND x.linked_member_id={lTargetId})');");
            lSql.Append($"IF COL_LENGTH('Member.STMEMBER','parent_member_id') IS NOT NULL EXEC('UPDATE Member.STMEMBER SET parent_member_id={lTargetId} WHERE parent_member_id={lOtherIdText}');");
            lSql.Append("COMMIT;");
            // The whole batch, ending in COMMIT, runs as one command. If it throws, nothing below
            // runs and Merge reports the failure.
            ConnectedUser.ExecuteSQL(lSql.ToString(), true);

            // The other member's barcode is renamed and saved after the SQL batch, so a failed
            // batch leaves it untouched, and before this member takes it, so the same barcode
            // never exists on two members at once.
            if (lOtherBarcode.Length > 0)
            {
                // Barcode van het andere lid vrijmaken, zodat die aan dit lid gegeven kan worden.
                aOther.Barcode = $"MERGED-{lOtherId}";
                // Saving the rename before the target takes the barcode means the same code is
                // never stored on both members.
                aOther.Update(aUpdatedBy);
            }

            if (lCredit != 0)
            {
                // Credit is moved as two opposite adjustments in the database, and the in-memory
                // values are updated to match. Example: a balance of 12.50 on the other member
                // adds 12.50 here and subtracts 12.50 there.
                Adapter.RaiseCredit(lCredit, MemberId);
                Adapter.RaiseCredit(-1 * lCredit, lOtherId);
                Credit += lCredit;
                aOther.Credit = 0;
                AddHistoryLog(aUpdatedBy, "Clubsaldo", $"Klant #{lOtherId}: {lCredit:0.00}", $"Klant #{MemberId}");
            }

            // A blank name is always filled from the other member. Otherwise the other name wins
            // only if it is better cased.
            if (Name.Trim().Length == 0 && aOther.Name.Trim().Length > 0)
            {
                Name = aOther.Name;
            }
            else if (IsBetterCased(aOther.Name, Name))
            {
                Name = aOther.Name;
            }

            if (Firstname.Trim().Length == 0 && aOther.Firstname.Trim().Length > 0)
            {
                Firstname = aOther.Firstname;
            }
            else if (IsBetterCased(aOther.Firstname, Firstname))
            {
                Firstname = aOther.Firstname;
            }
            // An address shorter than 2 characters counts as missing. Address, city and zip are
            // then copied together so they stay consistent.
            if (AddressLine.Trim().Length < 2 && aOther.AddressLine.Trim().Length > 0)
            {
                AddressLine = aOther.AddressLine;
                City = aOther.City;
                Zip = aOther.Zip;
            }
            // An address without "@" counts as missing, and so do phone numbers of up to 2
            // characters. A mobile number under 4 characters is replaced only by one longer than
            // 4.
            if (!EmailAddress.Contains("@") && aOther.EmailAddress.Contains("@"))
            {
                EmailAddress = aOther.EmailAddress;
            }
            if (TelephoneNumber.Length <= 2 && aOther.TelephoneNumber.Length > 2)
            {
                TelephoneNumber = aOther.TelephoneNumber;
            }
            if (MobileNumber.Length < 4 && aOther.MobileNumber.Length > 4)
            {
                MobileNumber = aOther.MobileNumber;
            }
            if (NationalId.Length == 0 && aOther.NationalId.Length > 0)
            {
                NationalId = aOther.NationalId;
            }
            if (StatusId == 0 && aOther.StatusId > 0)
            {
                StatusId = aOther.StatusId;
            }
            // The BirthDate getter returns DateTime.MinValue for null, so any year up to 1900 is
            // treated as not set.
            if (BirthDate.Year <= 1900 && aOther.BirthDate.Year > 1900)
            {
                BirthDate = aOther.BirthDate;
            }
            if (CountryCode.Length == 0 && aOther.CountryCode.Length > 0)
            {
                CountryCode = aOther.CountryCode;
            }
            // When both members have notes they are joined with a blank line between them.
            if (Note.Trim().Length == 0)
            {
                Note = aOther.Note;
            }
            else if (aOther.Note.Trim().Length > 0)
            {
                Note = Note + Environment.NewLine + Environment.NewLine + aOther.Note;
            }
            // Each Info field is copied only when empty here. If the other field is empty too, the
            // assignment changes nothing.
            if (Info1.Length == 0)
            {
                Info1 = aOther.Info1;
            }
            if (Info2.Length == 0)
            {
                Info2 = aOther.Info2;
            }
            if (Info3.Length == 0)
            {
                Info3 = aOther.Info3;
            }
            if (Info4.Length == 0)
            {
                Info4 = aOther.Info4;
            }
            if (Info5.Length == 0)
            {
                Info5 = aOther.Info5;
            }
            if (Info6.Length == 0)
            {
                Info6 = aOther.Info6;
            }
            if (Info7.Length == 0)
            {
                Info7 = aOther.Info7;
            }
            if (Info8.Length == 0)
            {
                Info8 = aOther.Info8;
            }
            if (Info9.Length == 0)
            {
                Info9 = aOther.Info9;
            }
            if (Info10.Length == 0)
            {
                Info10 = aOther.Info10;
            }

            // Visit counts are added together rather than taking the larger one.
            CountVisits += aOther.CountVisits;

            // This is true when the other member was created later, or at the same time with a
            // higher id. The other image is used when this member has none, or when the other
            // member is the newer one.
            bool lTargetIsOlder = aOther.CreatedOn > CreatedOn ||
                                  (aOther.CreatedOn == CreatedOn && lOtherId > MemberId);
            // The image is read before the other member is deleted.
            Image lOtherImage = aOther.HasImage && (!HasImage || lTargetIsOlder) ? aOther.Image : null;

            // De barcode van het andere lid wordt overgenomen als dit lid geen of enkel de standaard barcode heeft.
            if (lUseOtherBarcode)
            {
                Barcode = lOtherBarcode;
            }

            bool lDeleted = false;
            try
            {
                // Delete can return false or throw. Both cases lead to marking the old record
                // below instead of aborting the merge.
                lDeleted = aOther.Delete(aUpdatedBy);
            }
            catch (Exception e)
            {
                InsertLoggingWarning($"Merge: oud lid #{lOtherId} verwijderen mislukt: {e.Message}", nameof(MergeInto));
            }

            if (!lDeleted)
            {
                // Het verwijderen kan mislukken: het oude lid markeren en zijn saldo vernieuwen.
                try
                {
                    // RefreshCredit picks up the balance after the credit was subtracted above.
                    // The national id is cleared and the name and note get a merge marker.
                    aOther.RefreshCredit();
                    aOther.NationalId = string.Empty;
                    aOther.Name = ("[SAMENGEVOEGD] " + aOther.Name).Trim();
                    aOther.Note = ($"Samengevoegd met klant #{MemberId} op {Now:dd/MM/yyyy}." + Environment.NewLine + aOther.Note).Trim();
                    aOther.Update(aUpdatedBy);
                }
                catch (Exception e)
                {
                    InsertLoggingWarning($"Merge: oud lid #{lOtherId} markeren mislukt: {e.Message}", nameof(MergeInto));
                }
            }

            // Update saves all the field changes made above. RefreshCredit then reloads the stored
            // balance into the row.
            Update(aUpdatedBy);
            RefreshCredit();

            // A barcode that was not taken over as the main barcode is kept as an extra badge on
            // this member.
            if (lOtherBarcode.Length > 0 && !lUseOtherBarcode)
            {
                AddMergedCard(lOtherBarcode);
            }

            if (aOther.LastVisit > LastVisit)
            {
                LastVisit = aOther.LastVisit;
                // The last visit only moves forward and is written straight to the database.
                ConnectedUser.WithConnection(cn => DLMembers.UpdatelastVisit(cn, aOther.LastVisit, MemberId));
            }

            if (IBAN.Length == 0 && aOther.IBAN.Length > 0)
            {
                // SEPA and company data are copied only when missing here, and they go through
                // their own update methods.
                UpdateSepa(aOther.SepaMandateId, aOther.IBAN, aOther.BIC, aOther.SepaAmendment,
                           aOther.SepaSignatureDate, false, aUpdatedBy, -1);
            }
            if (CompanyName.Trim().Length == 0 && aOther.CompanyName.Trim().Length > 0)
            {
                UpdateCompanyData(aOther.CompanyName, aOther.CompanyVAT, aOther.CompanyAddress,
                                  aOther.CompanyZip, aOther.CompanyCity, aOther.CompanyEmail, aUpdatedBy, "");
            }
            // Blocking is carried over, but an existing block here is never lifted.
            if (aOther.Blocked && !Blocked)
            {
                UpdateBlocked(true, aOther.BlockMessage, aUpdatedBy);
            }
            if (lOtherImage != null)
            {
                Image = lOtherImage;
                UpdateImage();
            }

            AddHistoryLog(aUpdatedBy, "Samenvoegen", $"Klant #{lOtherId}", $"Klant #{MemberId}");
            // Chip sync is queued last, after all references and data point at the surviving
            // member.
            UnitouchService.QueueChipSync(ConnectedUser, MemberId);
        }

        public string TelephoneNumber
			{
            // Null reads as empty, and values longer than 50 characters are cut off on write.
            get => _row.Istelephone_nbrNull() ? string.Empty : _row.telephone_nbr;
			set => _row.telephone_nbr = Truncate(value,50);
			}

        public int StatusId
			{
            get => _row.Isstatus_idNull() ? 0 : _row.status_id;
			set => _row.status_id = value;
			}

        public RetentionStatusType RetentionStatusId
		{
            // A null retention status reads as Inactive.
            get => _row.Isretention_status_idNull() ? RetentionStatusType.Inactive : (RetentionStatusType) _row.retention_status_id;
			set => _row.retention_status_id = (int)value;
			}
        public string RetentionStatus(string aLangId)
	    {
            return ConnectedUser.RetentionStatus(RetentionStatusId, aLangId );
			
			}
        public Color RetentionStatusColor
	    {
            get => Colors.GetColorRetention(RetentionStatusId);
        }
        public string RetentionStatusColorHtml
		{
            get => ColorTranslator.ToHtml(RetentionStatusColor);
		}
        /// <summary>
        /// Explicitly set Status
        /// </summary>
        public void SetRetentionStatus()
        {
            // Asks the member factory to compute the status and stores it only in the row.
            _row.retention_status_id  = (int) ConnectedUser.MemberFactory.SetRetentionStatus(MemberId); 
        }

        public static string RetentionBadgeColorForWeb(RetentionStatusType RetentionStatus)
{
    return "status_badge ret-status";
}


public static string RetentionBadgeStyleForWeb(RetentionStatusType RetentionStatus)
{
    return Colors.GetRetentionBadgeColors(RetentionStatus).ToCssVars();
}

        public string LanguageId
			{
            // The stored language is used only when it is exactly 2 characters long; otherwise the
            // connected user's culture is used. The setter accepts up to 5 characters, which the
            // getter then ignores.
            get => (_row.Islang_idNull() || _row.lang_id.Length != 2) ? ConnectedUser.CultureId : _row.lang_id;
			set => _row.lang_id = Truncate(value,5);
			}
        public DateTime LastVisit
		    {
            get => _row.last_visit;
			set => _row.last_visit = value;
			}

        /// <summary>
        /// Present compares the date part of the last visit with today's date.
        /// </summary>
        public bool Present => LastVisit.Date == DateTime.Today;

        /// <summary>
        /// A null modification date reads as today.
        /// </summary>
        public DateTime LastModified => _row.Islast_modifiedNull() ? DateTime.Today : _row.last_modified;

        public int LastModifiedTimeStamp => (_row.Islast_modifiedNull() ? 0 : Convert.ToInt32(_row.last_modified.ToString("Hmsss")));

        public DateTime BirthDate
		    {
            // Null reads as DateTime.MinValue, which the merge code treats as an unknown birth
            // date.
            get => _row.IsbirthdayNull() ? DateTime.MinValue.Date : _row.birthday;
			set => _row.birthday = value;
			}
        
        public string Barcode
		    {
            get => _row.barcode;
			set => _row.barcode = Truncate(value,50);
			}

        public QrCode GetQrCode(string aCreatedBy, DateTime? aValidUntil = null, int? aPosItemId = null)
        {
            // Unless a date is passed, the code is valid from one day ago until one day from now.
            bool lQrCodeSingleUse = GetParameterValue("qr_code_single_use") == "1";
            if (aValidUntil == null) aValidUntil = Now.AddDays(1);

            if (GetParameterValue("qr_code_extra_logging") == "1")
            {
                ConnectedUser.InsertLoggingInformation($"Member {this.Id} | CreatedBy {aCreatedBy} | SingleUse {lQrCodeSingleUse}");
            }
            return ConnectedUser.QrCodeFactory.Add(QrCode.QrTypes.Member, MemberId, aCreatedBy, lQrCodeSingleUse, Now.AddDays(-1), (DateTime)aValidUntil, aPosItemId) ;
        }

        /// <summary>
        /// Replaces 0 with 3 and 1 with 7, then multiplies every digit in "2345789" found in the
        /// text, and returns early once the product passes 10000000. Example: barcode "12" and id 5
        /// give "#MEMBERUID72#MEMBERID5", so 7*2*5=70.
        /// </summary>
        public int CalculateBarcodeCheckSum()
        {
            int lCheckSum = 1;
            string lString = $"#MEMBERUID{Barcode}#MEMBERID{MemberId}".Replace("0" , "3").Replace("1" , "7");
            string lPrimes = "2345789";
            char[] lArray = lString.ToCharArray();
            foreach (char lXChar in lArray)
            {
              
                if (lPrimes.IndexOf(lXChar) != -1)
                {
                    lCheckSum *= Convert.ToInt32(lXChar.ToString());
                    if (lCheckSum > 10000000) return lCheckSum;
                }
            }
            return lCheckSum;
        }

        /// <summary>
        /// A null or empty national id means false.
        /// </summary>
        public bool HasNationalId => !_row.Isnational_idNull() && _row.national_id.Length > 0;

        public string NationalId
		    {
            get => _row.Isnational_idNull() ? string.Empty : _row.national_id;
			set => _row.national_id = Truncate(value,20);
			}
        public DateTime CreatedOn
		    {
            get => _row.created_on;
			set => _row.created_on = value;
			}
        public string CreatedBy
		    {
            get => _row.Iscreated_byNull() ? string.Empty : _row.created_by;
			set => _row.created_by = Truncate(value,50);
			}
        public bool Male
		    {
            // Male and Gender share the male column. Male is true only for the value 1.
            get => _row.male == 1;
			set => _row.male = value ? 1 : 0;
			}

        public GenderType Gender
		    {
            get => (GenderType) _row.male;
			set => _row.male = (int)value;
			}

				
        /// <summary>
        /// Minutes are padded to two digits and ":00" is dropped, so whole hours show without
        /// minutes. Example: if the abbreviation is "u", 9:00 to 17:30 gives "9u - 17u:30".
        /// </summary>
        private string FormatDate(DateTime aDateFrom, DateTime aDateTo)
        {
            string lMinFrom = aDateFrom.Minute < 10 ? "0" + aDateFrom.Minute.ToString() : aDateFrom.Minute.ToString();
            string lMinTo = aDateTo.Minute < 10 ? "0" + aDateTo.Minute.ToString() : aDateTo.Minute.ToString();
            return aDateFrom.Hour + Translate("msgHoursAbbrevation")  + (":" + lMinFrom).Replace(":00","") + " - " +
                   aDateTo.Hour + Translate("msgHoursAbbrevation") +
                   (":" + lMinTo).Replace(":00","");

        }

        public decimal Credit
		    {
            // The value is rounded when read, while the raw value is stored.
            get => ConnectedUser.RoundMoneyNoRule(_row.credit);
			set => _row.credit = value;
			}
        
        public int Points
        {
            get => _row.points;
            set => _row.points = value;
        }

        public int SubstractCredit(decimal aCredit, string aNote, string aCreatedBy, int aPosPointId, int aOwnerId, int? aSetSequenceNo = null)
        {
            // Passes the amount on to AddCredit with its sign flipped.
            return AddCredit(-1 * aCredit, null, aNote, aCreatedBy, aPosPointId, aOwnerId, null, aSetSequenceNo);
        }

        public int NegativeCreditLimit(int aOwnerId)
        {
            // A missing, unparsable or non-positive parameter gives a limit of 0, meaning no
            // negative balance is allowed.
            return int.TryParse(GetParameterValue("bartender_min_negative_credit", aOwnerId), out int lLimit) && lLimit > 0 ? lLimit : 0;
        }

        public bool CreditMovementAllowed(decimal aAmount, int aOwnerId)
        {
            // Deposits are always allowed. Example: credit 5 with a limit of 10 allows -12, which
            // leaves -7, but refuses -20, which would leave -15.
            return aAmount >= 0 || Credit + aAmount >= -NegativeCreditLimit(aOwnerId);
        }

        public void RefreshCredit()
        {
            // The row is left unchanged when the database returns no value.
            decimal? lCredit = ConnectedUser.WithConnection(cn => DLMembers.GetCredit(cn, MemberId));
            if (lCredit.HasValue)
            {
                _row.credit = lCredit.Value;
            }
        }

        public static decimal CreditLinesBalanceChange(ConnectedUser aConnectedUser, IEnumerable<int> aCreditSequenceIds)
        {
            // Null arguments, ids of 0 or below, and ids that do not match exactly one row add
            // nothing. The result is minus the sum of the found amounts. Example: lines of 10 and
            // -3 give -7.
            if (aConnectedUser == null || aCreditSequenceIds == null)
            {
                return 0;
            }

            decimal lRemove = 0;
            using var adapter = aConnectedUser.TableAdapters.MemberCreditTableAdapter;
            foreach (int lCreditSequenceId in aCreditSequenceIds)
            {
                if (lCreditSequenceId <= 0)
                {
                    continue;
                }

                var lTable = adapter.GetDataBySequenceNo(lCreditSequenceId);
                if (lTable.Rows.Count == 1)
                {
                    var lRow = (DLMember.STMEMBERCREDITRow)lTable.Rows[0];
                    if (!lRow.IsamountNull())
                    {
                        lRemove -= lRow.amount;
                    }
                }
            }

            return lRemove;
        }

        public bool DeleteCreditLine(int aCreditSequenceId)
        {
            if (aCreditSequenceId <= 0)
            {
                return false;
            }

            using var adapter = TableAdapters.MemberCreditTableAdapter;
            var lTable = adapter.GetDataBySequenceNo(aCreditSequenceId);
            if (lTable.Rows.Count != 1)
            {
                return false;
            }

            var lOldRow = (DLMember.STMEMBERCREDITRow)lTable.Rows[0];
            // Only a line that belongs to this member may be deleted. Otherwise the method returns
            // false and nothing changes.
            if (lOldRow.Ismember_idNull() || lOldRow.member_id != MemberId)
            {
                return false;
            }

            decimal lOldAmount = lOldRow.IsamountNull() ? 0 : lOldRow.amount;
            adapter.DeleteCredit(aCreditSequenceId);

            if (lOldAmount != 0)
            {
                // Reverses the deleted amount in the stored balance and in the row. Example:
                // deleting a line of 4 lowers the credit by 4.
                Adapter.RaiseCredit(-1 * lOldAmount, MemberId);
                Credit -= lOldAmount;
            }

            RefreshTokenCaching();
            return true;
        }
	}
}
