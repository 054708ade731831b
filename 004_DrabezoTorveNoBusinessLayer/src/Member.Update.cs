/*
 * Keeps a member's stored details in step with edited values and writes a translated history entry
 * for each field that changed. Update first saves every column in one adapter call, then compares
 * each field with the row's original value, logs the change and sets the in-memory row. It ends
 * with AcceptChanges, so those original values must still be in place while the comparisons run.
 * The remaining members read or write single row columns, build and send an encrypted invitation
 * link, and derive weight, length and calendar settings. Most setters change the in-memory row and
 * the database together.
 */
using Drabezo.TorveNo.BusinessLayer.General.Mail;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Text;

namespace Drabezo.TorveNo.BusinessLayer
{

    public partial class Member : BaseImageEntity, IImageEntity, IEntity
    {


        /// <summary>
        /// Takes the full edited state of the member in one call. aCountVisits, aUpdatedBy and the
        /// gender label are used only for history and the visit counter. All other values go to the
        /// UpdateSimple write and the per-field comparisons that follow.
        /// </summary>
        public void Update(string aName, string aFirstName,
                           string aStreet, string aCity, string aZip, DateTime aBirthday,
                           string aTelephone, string aMobile, string aEmail,
                           string aNote, GenderType aGender, string aBarcode,
                           string aUpdatedBy, DateTime aCreatedOn, int aCountVisits,
                           string[] aInfo, int? aStatusId, string aLanguageId,
                           string aNationalId, int aOwnerId, bool aNewsletter, int? aParentMemberId,
                           string aCreatedBy, string aCountryCode)
        {
            // Every history entry below goes through this one adapter, which is disposed when the
            // update ends.
            using (STMEMBERHISTORYTableAdapter tblmemberhistory = TableAdapters.MemberHistoryTableAdapter)
            {
                // Info values are copied into a fixed 30-slot array, so the positional _info[0] to
                // _info[29] arguments never go out of range. For example, an aInfo of length 5
                // fills slots 0–4 and leaves slots 5–29 null. Elements past the 30th are dropped.
                string[] _info = new string[30];//30 fields adapt if necessary
                if (aInfo != null)
                {
                    // Math.Min limits the copy to whichever array is shorter, so neither a short
                    // nor a long aInfo throws.
                    Array.Copy(aInfo, _info, Math.Min(aInfo.Length, _info.Length));
                }
                // Any birthday earlier than SqlDateTime.MinValue (1 January 1753) becomes null,
                // because SQL Server datetime cannot store it. For example, an unset
                // DateTime.MinValue is written as a null birthday and not rejected.
                DateTime? __birthdate = aBirthday < SqlDateTime.MinValue.Value ? null : (DateTime?)aBirthday;
                // All columns are saved here in one statement, before any history is logged. The
                // current blocked-until date is passed back unchanged, and Now stamps the write.
                Adapter.UpdateSimple(aName, aFirstName, aStreet, aCity, aZip, __birthdate, aTelephone, aMobile, aEmail, aNote, (int)aGender, aBarcode, aCreatedOn, ReservationsBlockedEndDate,
                                     _info[0], _info[1], _info[2], _info[3], _info[4],
                                     aStatusId, aLanguageId, aNationalId, aOwnerId, aNewsletter, aParentMemberId,
                                     _info[5], _info[6], _info[7], _info[8], _info[9], _info[10], _info[11], _info[12], _info[13], _info[14],
                                     _info[15], _info[16], _info[17], _info[18], _info[19], _info[20], _info[21], _info[22], _info[23], _info[24],
                                     _info[25], _info[26], _info[27], _info[28], _info[29],
                                     aCreatedBy, aCountryCode, Now, MemberId);
                //insert history rows
                if (CountVisits != aCountVisits)
                {
                    // The visit count is written through a separate data-layer call rather than
                    // UpdateSimple. The in-memory CountVisits is not reassigned here.
                    ConnectedUser.WithConnection((cn) => DLMembers.UpdateCountVisits(cn, aCountVisits, MemberId));

                    // History entries carry a translated label, the user who made the change, old
                    // and new values as text, the owner and the time.
                    string _history = Translate("LBLNUMBERVISITS");
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, _history, CountVisits.ToString(), aCountVisits.ToString(), OwnerId, Now);

                }

                // Each text field is compared after mapping null to the empty string. A change
                // from null to "" is therefore not logged, while a change from "" to "A" is.
                string sOldProp = GetOriginalProperty("country_code");
                if ((sOldProp ?? "") != (aCountryCode ?? ""))
                {
                    string _hist = Translate("lblcountry");
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, _hist, sOldProp, aCountryCode, OwnerId, Now);
                    // The in-memory row is set only when the value differs. Unchanged fields keep
                    // their current row value.
                    CountryCode = aCountryCode;
                }


                // Convert.ToInt32 turns a null original owner into 0, so a member with no stored
                // owner always counts as changed unless aOwnerId is 0.
                if (Convert.ToInt32(GetOriginalProperty("owner")) != aOwnerId)
                {
                    // Changing the owner is left to UpdateClubOwner and is not logged here.
                    UpdateClubOwner(aOwnerId, aUpdatedBy);
                }



                sOldProp = GetOriginalProperty("name");
                if ((sOldProp ?? "") != (aName ?? ""))
                {
                    string sHist = Translate("lblname");
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldProp, aName, OwnerId, Now);
                    Name = aName;
                }

                sOldProp = GetOriginalProperty("created_by");
                if ((sOldProp ?? "") != (aCreatedBy ?? ""))
                {
                    string sHist = Translate("lblEmployee");
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldProp, aCreatedBy, OwnerId, Now);
                    CreatedBy = aCreatedBy;
                }

                sOldProp = GetOriginalProperty("surname");
                if ((sOldProp ?? "") != (aFirstName ?? ""))
                {
                    string sHist = Translate("lblfirstname");
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldProp, aFirstName, OwnerId, Now);
                    Firstname = aFirstName;
                }

                sOldProp = GetOriginalProperty("street");
                if ((sOldProp ?? "") != (aStreet ?? ""))
                {
                    string sHist = Translate("lblstreet");
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldProp, aStreet, OwnerId, Now);
                    AddressLine = aStreet;
                }

                sOldProp = GetOriginalProperty("city");
                if ((sOldProp ?? "") != (aCity ?? ""))
                {
                    string sHist = Translate("lblCity");
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldProp, aCity, OwnerId, Now);
                    City = aCity;
                }

                sOldProp = GetOriginalProperty("zip");
                if ((sOldProp ?? "") != (aZip ?? ""))
                {
                    string sHist = Translate("lblZip");
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldProp, aZip, OwnerId, Now);
                    Zip = aZip;
                }

                // When the original birthday is missing, oldDate is compared against
                // DateTime.MinValue.Date, which a null new birthday also maps to. So clearing an
                // already empty birthday logs nothing.
                DateTime oldDate = GetOriginalPropertyDate("birthday");
                DateTime newDate = __birthdate ?? DateTime.MinValue.Date;
                if (oldDate != newDate)
                {
                    string sHist = Translate("LBLBIRTHDAY");
                    // Both dates are logged in short-date form. A null birthday therefore shows as
                    // the short form of DateTime.MinValue.
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, oldDate.ToShortDateString(), newDate.ToShortDateString(), OwnerId, Now);
                    if (__birthdate != null)
                    {
                        BirthDate = __birthdate.Value;
                    }
                    else
                    {
                        // A null new birthday clears the column rather than storing a minimum
                        // date.
                        _row.SetbirthdayNull();
                    }
                }

                oldDate = GetOriginalPropertyDate("created_on");
                // Only the date part is compared, so a creation time that differs within the same
                // day neither logs nor updates CreatedOn.
                if (oldDate.Date != aCreatedOn.Date)
                {
                    string sHist = Translate("LBLMemberSince");
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, oldDate.ToShortDateString(), aCreatedOn.ToShortDateString(), OwnerId, Now);
                    CreatedOn = aCreatedOn;
                }

                sOldProp = GetOriginalProperty("telephone_nbr");
                if ((sOldProp ?? "") != (aTelephone ?? ""))
                {
                    string sHist = Translate("lbltelephone");
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldProp, aTelephone, OwnerId, Now);
                    TelephoneNumber = aTelephone;
                }

                sOldProp = GetOriginalProperty("mobile_nbr");
                if ((sOldProp ?? "") != (aMobile ?? ""))
                {
                    string sHist = Translate("lblMobile");
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldProp, aMobile, OwnerId, Now);
                    MobileNumber = aMobile;
                    // A new mobile number clears its validated flag, so validation must run again
                    // for the new number.
                    MobileNumberValidated = null;
                }

                sOldProp = GetOriginalProperty("email_address");
                if ((sOldProp ?? "") != (aEmail ?? ""))
                {
                    string sHist = Translate("lblEmail");
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldProp, aEmail, OwnerId, Now);
                    EmailAddress = aEmail;
                    // The validated flag is also cleared for a new address. When the new address
                    // passes HasValidEmail, the outbox adapter gets the new address and Id, both
                    // read back after the assignment above.
                    EMailValidated = null;
                    if (HasValidEmail)
                    {
                        using (STOUTBOXTableAdapter tbloutbox = TableAdapters.OutBoxTableAdapter)
                        {
                            tbloutbox.UpdateFailedwithNewEmail(EmailAddress, Id);
                        }
                    }
                }

                sOldProp = GetOriginalProperty("note");
                if ((sOldProp ?? "") != (aNote ?? ""))
                {
                    string sHist = Translate("lblnote");
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldProp, aNote, OwnerId, Now);
                    Note = aNote;
                }

                sOldProp = GetOriginalProperty("barcode");
                if ((sOldProp ?? "") != (aBarcode ?? ""))
                {
                    string sHist = Translate("lblbarcode");
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldProp, aBarcode, OwnerId, Now);
                    Barcode = aBarcode;
                }

                // Info fields are compared the same way as the text fields above. The history
                // label comes from the configurable parameter member_fields_N_text rather than
                // from a translation, so the log shows the configured field caption.
                sOldProp = GetOriginalProperty("info_1");
                if ((sOldProp ?? "") != (_info[0] ?? ""))
                {
                    // The slot index and the parameter number are offset by one: _info[0] matches
                    // info_1 and member_fields_1_text, up to _info[29] with info_30.
                    string sHist = GetParameterValue("member_fields_1_text", -1);
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldProp, _info[0], OwnerId, Now);
                    Info1 = _info[0];
                }

                sOldProp = GetOriginalProperty("info_2");
                if ((sOldProp ?? "") != (_info[1] ?? ""))
                {
                    string sHist = GetParameterValue("member_fields_2_text", -1);
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldProp, _info[1], OwnerId, Now);
                    Info2 = _info[1];
                }

                sOldProp = GetOriginalProperty("info_3");
                if ((sOldProp ?? "") != (_info[2] ?? ""))
                {
                    string sHist = GetParameterValue("member_fields_3_text", -1);
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldProp, _info[2], OwnerId, Now);
                    Info3 = _info[2];
                }

                sOldProp = GetOriginalProperty("info_4");
                if ((sOldProp ?? "") != (_info[3] ?? ""))
                {
                    string sHist = GetParameterValue("member_fields_4_text", -1);
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldProp, _info[3], OwnerId, Now);
                    Info4 = _info[3];
                }

                sOldProp = GetOriginalProperty("info_5");
                if ((sOldProp ?? "") != (_info[4] ?? ""))
                {
                    string sHist = GetParameterValue("member_fields_5_text", -1);
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldProp, _info[4], OwnerId, Now);
                    Info5 = _info[4];
                }

                sOldProp = GetOriginalProperty("info_6");
                if ((sOldProp ?? "") != (_info[5] ?? ""))
                {
                    string sHist = GetParameterValue("member_fields_6_text", -1);
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldProp, _info[5], OwnerId, Now);
                    Info6 = _info[5];
                }

                sOldProp = GetOriginalProperty("info_7");
                if ((sOldProp ?? "") != (_info[6] ?? ""))
                {
                    string sHist = GetParameterValue("member_fields_7_text", -1);
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldProp, _info[6], OwnerId, Now);
                    Info7 = _info[6];
                }

                sOldProp = GetOriginalProperty("info_8");
                if ((sOldProp ?? "") != (_info[7] ?? ""))
                {
                    string sHist = GetParameterValue("member_fields_8_text", -1);
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldProp, _info[7], OwnerId, Now);
                    Info8 = _info[7];
                }

                sOldProp = GetOriginalProperty("info_9");
                if ((sOldProp ?? "") != (_info[8] ?? ""))
                {
                    string sHist = GetParameterValue("member_fields_9_text", -1);
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldProp, _info[8], OwnerId, Now);
                    Info9 = _info[8];
                }

                sOldProp = GetOriginalProperty("info_10");
                if ((sOldProp ?? "") != (_info[9] ?? ""))
                {
                    string sHist = GetParameterValue("member_fields_10_text", -1);
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldProp, _info[9], OwnerId, Now);
                    Info10 = _info[9];
                }

                sOldProp = GetOriginalProperty("info_11");
                if ((sOldProp ?? "") != (_info[10] ?? ""))
                {
                    string sHist = GetParameterValue("member_fields_11_text", -1);
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldProp, _info[10], OwnerId, Now);
                    Info11 = _info[10];
                }

                sOldProp = GetOriginalProperty("info_12");
                if ((sOldProp ?? "") != (_info[11] ?? ""))
                {
                    string sHist = GetParameterValue("member_fields_12_text", -1);
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldProp, _info[11], OwnerId, Now);
                    Info12 = _info[11];
                }

                sOldProp = GetOriginalProperty("info_13");
                if ((sOldProp ?? "") != (_info[12] ?? ""))
                {
                    string sHist = GetParameterValue("member_fields_13_text", -1);
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldProp, _info[12], OwnerId, Now);
                    Info13 = _info[12];
                }

                sOldProp = GetOriginalProperty("info_14");
                if ((sOldProp ?? "") != (_info[13] ?? ""))
                {
                    string sHist = GetParameterValue("member_fields_14_text", -1);
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldProp, _info[13], OwnerId, Now);
                    Info14 = _info[13];
                }

                sOldProp = GetOriginalProperty("info_15");
                if ((sOldProp ?? "") != (_info[14] ?? ""))
                {
                    string sHist = GetParameterValue("member_fields_15_text", -1);
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldProp, _info[14], OwnerId, Now);
                    Info15 = _info[14];
                }

                sOldProp = GetOriginalProperty("info_16");
                if ((sOldProp ?? "") != (_info[15] ?? ""))
                {
                    string sHist = GetParameterValue("member_fields_16_text", -1);
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldProp, _info[15], OwnerId, Now);
                    Info16 = _info[15];
                }

                sOldProp = GetOriginalProperty("info_17");
                if ((sOldProp ?? "") != (_info[16] ?? ""))
                {
                    string sHist = GetParameterValue("member_fields_17_text", -1);
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldProp, _info[16], OwnerId, Now);
                    Info17 = _info[16];
                }

                sOldProp = GetOriginalProperty("info_18");
                if ((sOldProp ?? "") != (_info[17] ?? ""))
                {
                    string sHist = GetParameterValue("member_fields_18_text", -1);
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldProp, _info[17], OwnerId, Now);
                    Info18 = _info[17];
                }

                sOldProp = GetOriginalProperty("info_19");
                if ((sOldProp ?? "") != (_info[18] ?? ""))
                {
                    string sHist = GetParameterValue("member_fields_19_text", -1);
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldProp, _info[18], OwnerId, Now);
                    Info19 = _info[18];
                }

                sOldProp = GetOriginalProperty("info_20");
                if ((sOldProp ?? "") != (_info[19] ?? ""))
                {
                    string sHist = GetParameterValue("member_fields_20_text", -1);
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldProp, _info[19], OwnerId, Now);
                    Info20 = _info[19];
                }

                sOldProp = GetOriginalProperty("info_21");
                if ((sOldProp ?? "") != (_info[20] ?? ""))
                {
                    string sHist = GetParameterValue("member_fields_21_text", -1);
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldProp, _info[20], OwnerId, Now);
                    Info21 = _info[20];
                }

                sOldProp = GetOriginalProperty("info_22");
                if ((sOldProp ?? "") != (_info[21] ?? ""))
                {
                    string sHist = GetParameterValue("member_fields_22_text", -1);
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldProp, _info[21], OwnerId, Now);
                    Info22 = _info[21];
                }

                sOldProp = GetOriginalProperty("info_23");
                if ((sOldProp ?? "") != (_info[22] ?? ""))
                {
                    string sHist = GetParameterValue("member_fields_23_text", -1);
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldProp, _info[22], OwnerId, Now);
                    Info23 = _info[22];
                }

                sOldProp = GetOriginalProperty("info_24");
                if ((sOldProp ?? "") != (_info[23] ?? ""))
                {
                    string sHist = GetParameterValue("member_fields_24_text", -1);
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldProp, _info[23], OwnerId, Now);
                    Info24 = _info[23];
                }

                sOldProp = GetOriginalProperty("info_25");
                if ((sOldProp ?? "") != (_info[24] ?? ""))
                {
                    string sHist = GetParameterValue("member_fields_25_text", -1);
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldProp, _info[24], OwnerId, Now);
                    Info25 = _info[24];
                }

                sOldProp = GetOriginalProperty("info_26");
                if ((sOldProp ?? "") != (_info[25] ?? ""))
                {
                    string sHist = GetParameterValue("member_fields_26_text", -1);
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldProp, _info[25], OwnerId, Now);
                    Info26 = _info[25];
                }

                sOldProp = GetOriginalProperty("info_27");
                if ((sOldProp ?? "") != (_info[26] ?? ""))
                {
                    string sHist = GetParameterValue("member_fields_27_text", -1);
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldProp, _info[26], OwnerId, Now);
                    Info27 = _info[26];
                }

                sOldProp = GetOriginalProperty("info_28");
                if ((sOldProp ?? "") != (_info[27] ?? ""))
                {
                    string sHist = GetParameterValue("member_fields_28_text", -1);
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldProp, _info[27], OwnerId, Now);
                    Info28 = _info[27];
                }

                sOldProp = GetOriginalProperty("info_29");
                if ((sOldProp ?? "") != (_info[28] ?? ""))
                {
                    string sHist = GetParameterValue("member_fields_29_text", -1);
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldProp, _info[28], OwnerId, Now);
                    Info29 = _info[28];
                }

                sOldProp = GetOriginalProperty("info_30");
                if ((sOldProp ?? "") != (_info[29] ?? ""))
                {
                    string sHist = GetParameterValue("member_fields_30_text", -1);
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldProp, _info[29], OwnerId, Now);
                    Info30 = _info[29];
                }


                // The newsletter flag is logged with bool.ToString, so entries read "True" or
                // "False".
                bool bOldProp = GetOriginalPropertyBool("newsletter");
                if (bOldProp != aNewsletter)
                {
                    string sHist = Translate("lblnewsletter");
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, bOldProp.ToString(), aNewsletter.ToString(), OwnerId, Now);
                    NewsLetter = aNewsletter;
                }

                sOldProp = GetOriginalProperty("lang_id");
                if ((sOldProp ?? "") != (aLanguageId ?? ""))
                {
                    string sHist = Translate("lbllanguage");
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldProp, aLanguageId, OwnerId, Now);
                    LanguageId = aLanguageId;
                }

                // A missing or empty original status counts as 0, and a null aStatusId also counts
                // as 0. Moving from no status to a null status is therefore not a change.
                string sOldStatusId = GetOriginalProperty("status_id");
                int status = string.IsNullOrEmpty(sOldStatusId) ? 0 : Convert.ToInt32(sOldStatusId);
                int statusid = aStatusId ?? 0;
                if (status != statusid)
                {
                    // Descriptions are looked up only for ids above 0. An id with no matching
                    // status logs as an empty string, not as the number.
                    string sOldStatus = (status > 0 ? ConnectedUser.Statusses.FindById(status)?.Description : null) ?? string.Empty;
                    string sNewStatus = (statusid > 0 ? ConnectedUser.Statusses.FindById(statusid)?.Description : null) ?? string.Empty;
                    string sHist = Translate("lblStatus");
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldStatus.Trim(), sNewStatus.Trim(), OwnerId, Now);

                }
                // Assigned on every update, whether or not the status changed.
                StatusId = statusid; //after log

                sOldProp = GetOriginalProperty("male");
                // The gender is compared as the text of its integer value against the stored
                // original.
                if (sOldProp != ((int)aGender).ToString())
                {
                    string sHist = Translate("btnsex");
                    string sOld;
                    // The old value is mapped from the raw stored text: "0", "1" and "2" get their
                    // own labels, and anything else, including null, shows as unknown.
                    if (sOldProp == "0")
                        sOld = Translate("chkfemale");
                    else if (sOldProp == "1")
                        sOld = Translate("chkmale");
                    else if (sOldProp == "2")
                        sOld = Translate("lblothers");
                    else
                        sOld = Translate("lblUnknown");

                    string sNew;
                    // The new value is mapped from the enum: Unknown, Female and Male get their
                    // labels, and every other value is logged as unknown.
                    if (aGender == GenderType.Unknown)
                        sNew = Translate("lblUnknown");
                    else if (aGender == GenderType.Female)
                        sNew = Translate("chkfemale");
                    else if (aGender == GenderType.Male)
                        sNew = Translate("chkmale");
                    else
                        sNew = Translate("lblUnknown");
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOld, sNew, OwnerId, Now);
                    Gender = aGender;
                }

                sOldProp = GetOriginalProperty("parent_member_id");
                // IsNum on the stored text decides whether an old parent existed. The three
                // branches log a changed, removed or added parent. When neither an old nor a new
                // parent exists, nothing is logged.
                bool oldIsNum = IsNum(sOldProp);
                // For example, an old "42" with a new 42 logs nothing, and an old "42" with a new
                // 43 logs "42" to "43".
                if (oldIsNum && (aParentMemberId != null))
                {
                    string newId = aParentMemberId.Value.ToString();
                    if (sOldProp != newId)
                    {
                        string sHist = Translate("lblParentMemberId");
                        tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldProp, newId, OwnerId, Now);
                    }
                }
                else if (oldIsNum && (aParentMemberId == null))//parent had been removed
                {
                    string sHist = Translate("lblParentMemberId");
                    string newId = string.Empty;
                    // The removed parent is logged with an empty new value.
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldProp, newId, OwnerId, Now);
                }
                else if (!oldIsNum && (aParentMemberId != null))//parent has been added
                {
                    string sHist = Translate("lblParentMemberId");
                    string newId = aParentMemberId.Value.ToString();
                    tblmemberhistory.InsertLog(MemberId, aUpdatedBy, sHist, sOldProp, newId, OwnerId, Now);
                }

                // Unlike the other fields, the parent is written to the row on every update: set
                // when given and cleared when null.
                if (aParentMemberId != null)
                {
                    ParentMemberId = aParentMemberId;
                }
                else
                {
                    _row.Setparent_member_idNull();
                }



                // After the assignments above, the original barcode is compared with the current
                // Barcode, with null treated as empty. When they differ, the barcode is read back
                // from the database and overwrites the row value whenever one is returned.
                if (GetOriginalProperty("barcode") != (Barcode ?? string.Empty)) 
                {
                    string recentBarcode = ConnectedUser.WithConnection((cn) => DLMembers.GetBarcode(cn, MemberId));
                    if (recentBarcode != null) 
                    {
                        _row.barcode = recentBarcode;
                    }
                }



                // In ADO.NET, AcceptChanges turns the current row values into the original ones.
                // Calling it last means the GetOriginalProperty comparisons above still saw the
                // values from before this update, and the next Update compares against what was
                // saved now.
                _row.AcceptChanges();
                // Runs only after the row has been accepted, so it sees the updated values.
                RefreshTokenCaching();
            }
        }

        /// <summary>
        /// The block counts through its end day. An end date of today returns true, yesterday
        /// returns false, and a null end date returns false.
        /// </summary>
        public bool IsReservationBlocked
        {
            get { if (!_row.Isblock_reservations_endNull() && _row.block_reservations_end >= DateTime.Today) return true; return false; }
        }

        public DateTime? ReservationsBlockedEndDate
        {
            // Only the date part is returned, so the time of day never affects comparisons.
            get { if (_row.Isblock_reservations_endNull()) return null; return _row.block_reservations_end.Date; }
            // The setter writes to the database right away, separately from Update. A value with a
            // time is cut to its date both in the row and in the database.
            set
            {
                if (value is null)
                {
                    // Clearing the block writes null to the database and sets the in-memory row
                    // to null, so the getter returns null.
                    _row.Setblock_reservations_endNull();
                    ConnectedUser.WithConnection((cn) => DLMembers.UpdateBlockedUntil(cn, null, MemberId));
                }
                else
                {
                    _row.block_reservations_end = value.Value.Date;
                    ConnectedUser.WithConnection((cn) => DLMembers.UpdateBlockedUntil(cn, value.Value.Date, MemberId));
                }
            }
        }

        public string Message
        {
            get { return _row.message; }
            set { _row.message = value; }
        }

        public DateTime? MessageEndDate
        {
            // A null column reads as null. Setting null clears the column, in memory only.
            get { if (_row.Ismessage_endNull()) return null; return _row.message_end; }
            set { if (value.HasValue) { _row.message_end = value.Value; } else _row.Setmessage_endNull(); }
        }


        public InviteStatusTypes InviteStatus
        {
            // A null column maps to None. Any stored integer is cast straight to the enum.
            get { if (_row.Isonline_statusNull()) return InviteStatusTypes.None; return (InviteStatusTypes)_row.online_status; }
        }

        /// <summary>
        /// Sets the in-memory status and last web session, then stores the status. The data-layer
        /// call passes only the status and the member id.
        /// </summary>
        public void SetInviteStatus(InviteStatusTypes aInviteStatus)
        {

            _row.online_status = (int)aInviteStatus;
            _row.last_web_session = Now;
            ConnectedUser.WithConnection((cn) => DLMembers.UpdateOnlineStatus(cn, (int)aInviteStatus, MemberId));
            // The first login stamps the activation time. Later logins leave the existing stamp
            // alone, because the null check runs before SetInviteActivated.
            if (aInviteStatus == InviteStatusTypes.LoggedIn)
            {
                if (this.InviteActivated == null)
                {
                    SetInviteActivated();
                }
            }
        }

        public DateTime? InviteActivated
        {
            get { if (_row.Isonline_activatedNull()) return null; return _row.online_activated; }
        }

        public void SetInviteActivated()
        {
            // The row and the database each take their own read of Now.
            _row.online_activated = Now;
            ConnectedUser.WithConnection((cn) => DLMembers.UpdateOnlineActivated(cn, Now, MemberId));
        }

        /// <summary>
        /// Builds an invitation link whose id parameter is an RSA-encrypted token. The token is
        /// made of the member id, the literal MEMBER, the current Unix time in seconds and the
        /// member Guid, joined with '#'.
        /// </summary>
        public string InviteUrl(int aOwnerId = 0)
        {
            var publicKeyXml = "<RSAKeyValue>RSA_KEY_PLACEHOLDER</RSAKeyValue>";
            byte[] encryptedBytes;
            // The provider is disposed right after encrypting. Only the encrypted bytes leave the
            // block.
            using (var rsa = new System.Security.Cryptography.RSACryptoServiceProvider())
            {
                rsa.FromXmlString(publicKeyXml);

                // The timestamp lets the receiving side tell how old the link is, measured in
                // whole seconds.
                long timestamp = new DateTimeOffset(ConnectedUser.Now).ToUnixTimeSeconds();
                string raw = $"{MemberId}#{"MEMBER"}#{timestamp}#{Guid}";

                // Passing false selects PKCS#1 v1.5 padding instead of OAEP, so the receiving side
                // must decrypt with the same padding.
                encryptedBytes = rsa.Encrypt(Encoding.UTF8.GetBytes(raw), false);
            }
            // An aOwnerId of 0 means the base URL of the member's own owner is used. Any other
            // value uses that club's base URL.
            string sUrl = aOwnerId == 0 ? ConnectedUser.GetBaseUrlCore(OwnerId, true) : ConnectedUser.GetBaseUrlCore(aOwnerId, true);
            // Avoids a double slash: a base ending in "/" gets "client/..." appended, and any
            // other base gets "/client/...". The base must not be empty, because the last
            // character is read.
            if (Convert.ToString(sUrl[sUrl.Length - 1]) == "/")
                return sUrl + "client/member/invite?id=" + ClubUtilities.EncodeURL(encryptedBytes);
            return sUrl + "/client/member/invite?id=" + ClubUtilities.EncodeURL(encryptedBytes);
        }
        /// <summary>
        /// Sends an invitation mail through the outbox and marks the member as invited. It returns
        /// a translated message either way, so callers show the text rather than catch errors.
        /// </summary>
        public string Invite(Club aClub = null)
        {
            if (!this.HasValidEmail)
            {
                // Nothing is queued and the invite status is unchanged when the address fails
                // HasValidEmail.
                return Translate("msgInvalidEmail");
            }
            else
            {
                string sSubject;
                string sBody;
                List<EmailAttachment> aAttachments = null;
                // Club fallback order: the explicit argument, then the member's owner, then the
                // club with id 0.
                Club club = aClub ?? this.Owner ?? ConnectedUser.Clubs.FindByClubId(0);
                // A missing, unsaved (Id 0) or inactive club is replaced by the first active club,
                // and the member is moved to that club. If no club is active, the original club is
                // kept, and a missing club counts as the unsaved one (Id 0).
                if (club == null || club.Id == 0 || !club.Active) //use first active club
                {
                    if (ConnectedUser.Clubs.GetFirstActiveClub != null)
                    {
                        club = ConnectedUser.Clubs.GetFirstActiveClub;
                        // Passing an empty string as the updating user moves the member's
                        // ownership without naming who made the change.
                        UpdateClubOwner(club.Id, "");
                    }
                }

                // The mail source is picked in this order: the template whose id is in
                // invite_pwd_mail_id, then the one in online_pwd_mail_id, then a built-in HTML
                // mail. A parameter that does not parse as an integer falls through to the next
                // choice.
                if (int.TryParse(GetParameterValue("invite_pwd_mail_id", club.Id), out int mailid1))
                {
                    Template template = new Template(ConnectedUser, mailid1);
                    // Subject and body come from the template in the member's language.
                    sSubject = template.GetSubjectForLanguage(this.LanguageId);
                    sBody = template.GetMessageForLanguage(this.LanguageId);
                }
                else if (int.TryParse(GetParameterValue("online_pwd_mail_id", club.Id), out int mailid))
                {
                    Template template = new Template(ConnectedUser, mailid);
                    sSubject = template.GetSubjectForLanguage(this.LanguageId);
                    sBody = template.GetMessageForLanguage(this.LanguageId);
                }
                else
                {
                    // The built-in mail embeds InviteUrl for the chosen club, so the link uses
                    // that club's base URL rather than the member's owner.
                    sSubject = Translate("lblinvitationLogonMember", club.Description);
                    sBody = club.HtmlEmail(club.Description, this.Firstname, Translate("lblinvitationtext", club.Description),
                                           Translate("lblcompleteinvitation"), this.InviteUrl(club.Id));
                }

                // The outbox entry uses the club's address as sender and is tied to the member and
                // club ids. The attachment list stays null because no attachments are added.
                ConnectedUser.OutboxFactory.Add(sSubject, sBody, this.EmailAddress, ref aAttachments, ComputerName, true, MemberId, club.Id,
                                        FromAddress: club.Email);
                // The status is set only after the mail has been queued.
                SetInviteStatus(InviteStatusTypes.Invited);
                return Translate("msgInviteSent", this.Firstname, this.EmailAddressScrambled);
            }
        }


        /// <summary>
        /// Every read opens a connection and queries the last known weight. It returns 0 when none
        /// is recorded, so callers should cache the value rather than read it in loops.
        /// </summary>
        public decimal Weight
        {
            get
            {
                using (SqlConnection cn = ConnectedUser.GetConnection())
                {
                    decimal? weight = DLMemberTests.SelectLastKnownWeight(cn, Id);
                    return weight ?? decimal.Zero;
                }
            }
        }

        public int Length
        {
            get
            {
                // A null length reads as 0.
                if (!_row.IslengthNull()) return _row.length;
                return 0;
            }
        }

        /// <summary>
        /// Saves a new length and, only when it differs, recalculates and saves the BMI of each of
        /// the member's tests.
        /// </summary>
        public void UpdateLength(int aLength)
        {
            bool bChange = false;
            // The change must be detected before the row is updated at the end, because Length
            // reads the row.
            if (this.Length != aLength)
            {
                bChange = true;
            }
            // The database write happens even when the length is unchanged, which refreshes its
            // update time.
            this.Adapter.UpdateLength(aLength, Now, MemberId);
            if (bChange)
            {
                foreach (var test in new MemberTests(ConnectedUser, this.MemberId))
                {
                    // Each test recomputes its BMI from the new length and is saved one at a time.
                    test.UpdateBMI(aLength);
                    test.Update();
                }
            }
            // The row is updated last, so the comparison above used the old value.
            _row.length = aLength;
        }

        public string WebshopId
        {
            get
            {
                // A null webshop id reads as an empty string.
                if (!_row.Iswebshop_idNull()) return _row.webshop_id;
                return string.Empty;
            }
        }

        public void UpdateWebshopId(string aWebshopId)
        {
            // The row and the database are set together, with no comparison against the old value.
            _row.webshop_id = aWebshopId;
            this.Adapter.UpdateWebshopId(aWebshopId, Now, MemberId);
        }

        public string Settings
        {
            get
            {
                // Null settings read as an empty string.
                if (!_row.IssettingsNull()) return _row.settings;
                return string.Empty;
            }
        }
        /// <summary>
        /// The first character of the settings string holds this flag, with "1" meaning on. Missing
        /// settings get a default string whose first character is "0", so the getter returns false.
        /// The getter sets this default on the row but does not save it.
        /// </summary>
        public bool AutoSaveReservationInCalendar
        {
            get
            {
                if (this.Settings.Length < 1) _row.settings = "0100000000";
                return _row.settings.Substring(0, 1) == "1";
            }
            set
            {
                if (this.Settings.Length < 1) _row.settings = "0100000000";
                string sSetting = "0";
                if (value == true) sSetting = "1";
                // Only the first character is replaced and the rest of the string is kept. For
                // example, "0100000000" set to true becomes "1100000000". The whole string is then
                // saved.
                _row.settings = sSetting + _row.settings.Substring(1);
                ConnectedUser.WithConnection((cn) => DLMembers.UpdateSettings(cn, _row.settings, Id));
            }
        }
    }
}
