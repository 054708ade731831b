/*
 * Manages sale records (leads): creating them with follow-up history, steps, notification mail,
 * client signals and automation events; deleting them; moving between ids; counting them by date,
 * status or result; and searching them with a filtered WHERE clause. Most members open a
 * connection or table adapter from the connected user, run one data-layer call and turn a null
 * result into a fallback value. Add is the central path, and AddReferral builds on it.
 * GetDataByQuery turns filter key/value pairs into SQL text for the search object, and
 * GetSalesByQuery wraps its rows in Sale objects. The static lock is shared by all instances in
 * the process, so their inserts run one at a time.
 */
using Drabezo.TorveNo.DataLayer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Mail;
using System.Resources;
using Drabezo.TorveNo.BusinessLayer.Automation;

namespace Drabezo.TorveNo.BusinessLayer.Sales
{
    public class SaleFactory : BusinessObject
    {
        /// <summary>
        /// Shared by every SaleFactory instance, so two concurrent Add calls in this process cannot
        /// interleave their insert and their last-id read.
        /// </summary>
        private static readonly object NewSaleLock  = new object();
        /// <summary>
        /// Returns true only when every character is a digit, comma, space or parenthesis, or a
        /// minus sign directly followed by a digit. For example, "(1, 2, -3)" passes, while "1;2",
        /// "-x" and a trailing "-" fail. Null, empty or whitespace-only input returns false.
        /// GetDataByQuery appends filter text to the WHERE clause unquoted only after it passes
        /// this check.
        /// </summary>
        private static bool            IsSafeIdList(string aValue)
        {
            if (string.IsNullOrWhiteSpace(aValue)) return false;
            for (var i = 0; i < aValue.Length; i++)
            {
                var c = aValue[i];
                // The look-ahead bound check keeps a trailing minus from reading past the end; a
                // minus that is not followed by a digit falls through to the next test and fails
                // it.
                if (c == '-' && i + 1 < aValue.Length && char.IsDigit(aValue[i + 1])) continue;
                if (!char.IsDigit(c) && c != ',' && c != ' ' && c != '(' && c != ')') return false;
            }

            return true;
        }

        public SaleFactory(ConnectedUser aConnectedUser)
        {
            this.ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// Asks the table adapter for the row with this id and treats zero returned rows as not
        /// found.
        /// </summary>
        public bool ExistsId(int aSaleId)
        {
            using (DLSalesTableAdapters.STSALETableAdapter lTableAdapter = this.TableAdapters.SaleTableAdapter)
            {
                if (lTableAdapter.GetDataById(aSaleId).Rows.Count == 0) return false;
            }

            return true;
        }

        /// <summary>
        /// Asks the data layer for the number of sales with the status's integer value and returns
        /// 0 when that call gives null.
        /// </summary>
        public int CountSales(SaleStatusType aStatus)
        {
            using (var lConnection = this.ConnectedUser.GetConnection())
            {
                int? lCount = DLLeads.CountSalesByStatus(lConnection, (int)aStatus);
                if (lCount != null) return lCount.Value;
            }

            return 0;
        }

        /// <summary>
        /// Loads the sale and passes the delete on to it. Any exception, including one thrown while
        /// the sale is loaded, is logged under "Delete" and turned into a false result instead of
        /// being rethrown.
        /// </summary>
        public bool Delete(int aSaleId, string aEmployee)
        {
            try
            {
                Sale lSale = new Sale(ConnectedUser, aSaleId);
                return lSale.Delete(aEmployee);
            }
            catch (Exception ex)
            {
                this.InsertLoggingError(ex, "Delete", "");
            }

            return false;
        }

        /// <summary>
        /// Inserts a new sale row and returns it reloaded as a Sale. Text fields are shortened
        /// first. The new id is read back under the static lock, then history and an optional first
        /// step are added. Notification mail follows, along with notice to an assigned employee, a
        /// client signal and an automation event. Optional arguments default to empty strings, so
        /// callers such as AddReferral can pass only part of them.
        /// </summary>
        public Sale Add(string aFirstname, string aLastname, string aStreet, string aCity, string aZip, DateTime? aBirthday, string aTelephoneNbr, string aMobileNbr,
                        string aEmailAddress, GenderType aGender, int aOwnerId, string aEmployee, string aRemarks, string aCampaign, Step aInitialStep = null,
                        bool aSendeMail = true, string aLangId = "", string aNationalId = "", int? aEmployeeId = default, string aLeadgainsId = "",
                        string aCountryCode = "")
        {
            // Each text argument goes through Truncate with its own limit: 50 for most fields, 100
            // for the employee name, 20 for the national id, 5 for the language id and 3 for the
            // country code.
            aFirstname     = Truncate(aFirstname,     50);
            aLastname      = Truncate(aLastname,      50);
            aStreet        = Truncate(aStreet,        50);
            aCity          = Truncate(aCity,          50);
            aZip           = Truncate(aZip,           50);
            aTelephoneNbr  = Truncate(aTelephoneNbr,  50);
            aMobileNbr     = Truncate(aMobileNbr,     50);
            aEmailAddress  = Truncate(aEmailAddress,  50);
            aEmployee      = Truncate(aEmployee,     100);
            aCampaign      = Truncate(aCampaign,      50);
            aLangId        = Truncate(aLangId,         5);
            aNationalId    = Truncate(aNationalId,    20);
            aLeadgainsId   = Truncate(aLeadgainsId,   50);
            aCountryCode   = Truncate(aCountryCode,    3);

            using (DLSalesTableAdapters.STSALETableAdapter lTableAdapter = this.TableAdapters.SaleTableAdapter)
            {
                int lId;

                // The insert and the last-id query must stay in this lock together. If they were
                // split, another Add in this process could insert between them, and this call
                // would build its Sale from the other row's id.
                lock (NewSaleLock)
                {
                    // The remaining columns are filled with fixed placeholders (nulls, empty
                    // strings, -1). The creation time comes from ConnectedUser.Now, and a second
                    // timestamp comes from the inherited Now.
                    lTableAdapter.Insert(aFirstname, aLastname, aStreet, aCity, aZip, aBirthday, aTelephoneNbr, aMobileNbr, aEmailAddress, (int)aGender,
                                         aOwnerId, aEmployee, ConnectedUser.Now, aRemarks, null, string.Empty, -1, null, null,
                                         "", "", null, aCampaign, "", string.Empty, aLangId, (byte[])null, (string)null, aNationalId, Now, aEmployeeId, aLeadgainsId,
                                         aCountryCode);
                    using (var lConnection = this.ConnectedUser.GetConnection())
                    {
                        // Value is read without a null check, so this relies on the just-inserted
                        // row making the last id non-null.
                        lId = DLLeads.SelectLastId(lConnection).Value;
                    }
                }

                Sale lSale = new Sale(this.ConnectedUser, lId);
                // The first history entry records the translated "makes prospect" label with the
                // new id as its reference.
                lSale.InsertHistory(aEmployee, Translate("btnmakesprospect"), string.Empty, lId.ToString());

                // The initial step uses automatic mail mode, and its result arguments are left
                // empty.
                if (aInitialStep != null)
                    lSale.InsertStep(aInitialStep, null, aEmployee, null, null, null, "", 0, false, MailMode.Auto);

                // This default subject and body are used only when no owner template exists. For
                // id 123, the subject is the translated new-lead label followed by " #123", and
                // the body has one "label: value" line each for id, name, e-mail, mobile and
                // remarks.
                string lSubject = Translate("lblNewLead") + string.Format(" #{0}", lSale.Id);
                string lContent = Translate("lblId") + ": " + lSale.Id                                      + Environment.NewLine;
                lContent += Translate("lblName")       + ": " + lSale.FullName                              + Environment.NewLine;
                lContent += Translate("LBLEMAIL")      + ": " + lSale.EmailAddress                          + Environment.NewLine;
                lContent += Translate("LBLMOBILE")     + ": " + lSale.MobileNumber                          + Environment.NewLine;
                lContent += Translate("lblExtraInfo")  + ": " + lSale.Remarks                               + Environment.NewLine;

                string lMailTo = "";
                string lMailToBcc = "";
                // The owner's "sale_send_mail" parameter picks the recipient. "0" leaves both
                // addresses empty, a value containing "@" is used as the address, and anything
                // else sends to the club owner's e-mail. The BCC is set only when
                // "sale_send_mail_bcc" contains "@".
                if (aSendeMail)
                {
                    if (GetParameterValue("sale_send_mail", aOwnerId) != "0")
                    {
                        if (GetParameterValue("sale_send_mail", aOwnerId).Contains("@"))
                        {
                            lMailTo = GetParameterValue("sale_send_mail", aOwnerId);
                        }
                        else
                        {
                            lMailTo = lSale.ClubOwner.Email;
                        }

                        if (GetParameterValue("sale_send_mail_bcc", aOwnerId).Contains("@"))
                        {
                            lMailToBcc = GetParameterValue("sale_send_mail_bcc", aOwnerId);
                        }
                    }
                    // The template lookup runs whenever mail is requested, even when the parameter
                    // is "0". In that case an existing template still sends through the sale with
                    // empty To and BCC addresses. The template's subject and body for the language
                    // replace the default text.
                    int lTemplateId = this.ConnectedUser.EmailTemplates.GetTemplateId("sale_send_mail_prospect", aLangId, false, aOwnerId);
                    if (this.ConnectedUser.EmailTemplates.Contains(lTemplateId))
                    {
                        Template lTemplate = this.ConnectedUser.EmailTemplates.FindById(lTemplateId);
                        lContent = lTemplate.GetMessageForLanguage(aLangId);
                        lSubject  = lTemplate.GetSubjectForLanguage(aLangId);
                        lSale.SendEmail(lSubject, lContent, "", null, "", null, lTemplateId, lMailTo, lMailToBcc);

                    }
                    else if (GetParameterValue("sale_send_mail", aOwnerId) != "0")
                    {
                        if (GetParameterValue("sale_send_mail", aOwnerId).Contains("@"))
                        {
                            this.ConnectedUser.OutboxFactory.Add(lSubject, lContent, GetParameterValue("sale_send_mail", aOwnerId), true, 0, aOwnerId, null, lSale.ClubOwner.Email, null, lId, null, null, "", lMailToBcc);
                        } 
                        else
                        {
                            lSale.ClubOwner.SendEMail(lSubject, lContent, "");
                        }
                    }
                }

                // A null employee id compares as false here, so only a positive id triggers the
                // assignment notice.
                if (aEmployeeId > 0)
                    lSale.NotifyAssignedEmployee(aEmployee);

                // raise event
                ConnectedUser.SignalClients("SALES", aOwnerId, lSale.Id);

                // fire automations
                AutomationEventHub.PublishLead(this.ConnectedUser, aOwnerId,
                                               AutomationTriggerType.NewLeadCreated,
                                               lSale.Id,
                                               new JObject { ["campaign"] = aCampaign ?? "" }.ToString(Formatting.None));

                return lSale;
            }
        }

        /// <summary>
        /// Creates a sale at the begin step through Add, with no mail sent and no address. The
        /// placeholder birthday is 1 January 1900, and the referring employee is both creator and
        /// assignee. The step is then advanced along the begin step's referral result, when such a
        /// result exists. Update is called last, after ReferralId and ProspectSource have been
        /// changed, with the employee's name.
        /// </summary>
        public Sale AddReferral(string     aFirstname, string     aLastname, string     aTelephoneNbr, string aMobileNbr, string aEmailAddress, GenderType aGender,
                                int        aOwnerId,   Employee aEmployee, string     aRemarks,      int?   aReferredBySaleId = null)
        {
            Step lStep = this.ConnectedUser.Steps.GetBegin();
            Sale lSale = Add(aFirstname, aLastname, "", "", "", new DateTime(1900, 1, 1), aTelephoneNbr, aMobileNbr, aEmailAddress, aGender, aOwnerId,
                             aEmployee.FullName, aRemarks, "", lStep, false, "", "", aEmployee.EmployeeId);
            if (aReferredBySaleId != null)
                lSale.ReferralId = aReferredBySaleId;

            // The null-conditional operator covers a missing begin step; a null step, or one with
            // no result of the referral result type, skips the whole result block.
            StepResult lResult = lStep?.Results.FirstOrDefault(r => r.ResultType == (int)SaleSourceType.Referral);
            if (lResult != null)
            {
                // The step just inserted by Add is expected to be the last one, and it receives
                // the referral result.
                SaleStep lSaleStep = lSale.GetLastSaleStep();
                if (lSaleStep != null)
                    lSale.UpdateStepResult(lSaleStep.Id, lResult, aEmployee);

                // The referral result's description becomes the prospect source, and a config item
                // is created under the employee's name when none exists yet.
                ConfigItem lConfigItem = this.ConnectedUser.SaleConfigItems.GetOrAddSource(lResult.Description, aEmployee.FullName);
                if (lConfigItem != null)
                    lSale.ProspectSource = lConfigItem.Description;

                // When the referral result names a next step that can be found, that step is
                // inserted. An unknown id is skipped quietly.
                if (lResult.NextStepId != null)
                {
                    Step lNextStep = this.ConnectedUser.Steps.FindById((int)lResult.NextStepId);
                    if (lNextStep != null)
                    {
                        lSale.InsertStep(lNextStep, null, aEmployee.FullName);
                    }
                }
            }

            lSale.Update(aEmployee.FullName);
            return lSale;
        }

        /// <summary>
        /// Builds a WHERE clause that matches last and first name exactly after upper-casing, with
        /// single quotes doubled inside the literals. Returns the id of the first row found, or
        /// null when there is none.
        /// </summary>
        public int? GetSalesIdBySameName(string aName, string aFirstName)
        {
            DLSaleSearch lSaleSearch = new DLSaleSearch(this.ConnectedUser.GetConnection());
            DLSales.STSALEDataTable       lDataTable  = new DLSales.STSALEDataTable();
            string                        lQueryString = "WHERE upper(lastname) = '" + aName.Replace("'", "''").ToUpper() + "' and upper(firstname) = '" + aFirstName.Replace("'", "''").ToUpper() + "'";

            lSaleSearch.FillByParms(lQueryString, lDataTable);
            foreach (DLSales.STSALERow row in lDataTable)
            {
                return row.sale_id;
            }

            return null;
        }

        /// <summary>
        /// Returns the id before aId as given by the data layer, or aId itself when there is none,
        /// so the caller stays on the current record at the start.
        /// </summary>
        public int SelectPreviousId(int aId)
        {
            int aReturnId = aId;

            using (var lConnection = this.ConnectedUser.GetConnection())
            {
                int? lId = DLLeads.SelectPreviousId(lConnection, aId);
                if (lId != null) aReturnId = lId.Value;
            }

            return aReturnId;
        }

        /// <summary>
        /// Mirror of SelectPreviousId: returns the following id, or aId unchanged at the end.
        /// </summary>
        public int SelectNextId(int aId)
        {
            int aReturnId = aId;

            using (var lConnection = this.ConnectedUser.GetConnection())
            {
                int? lId = (int?)DLLeads.SelectNextId(lConnection, aId);
                if (lId != null) aReturnId = (int)lId;
            }

            return aReturnId;
        }

        /// <summary>
        /// aId is only the fallback, returned when the data layer finds no last id, for example in
        /// an empty table.
        /// </summary>
        public int SelectLastId(int aId)
        {
            using (var lConnection = this.ConnectedUser.GetConnection())
            {
                int? lId = DLLeads.SelectLastId(lConnection);
                if (lId != null) return lId.Value;
            }

            return aId;
        }

        /// <summary>
        /// An owner id of 0 means all owners and uses the global last id. Returns 0 when no sale
        /// matches.
        /// </summary>
        public int SelectLastIdByOwner(int aOwnerId)
        {
            using (var lConnection = this.ConnectedUser.GetConnection())
            {
                int? id;
                if (aOwnerId == 0)
                {
                    id = DLLeads.SelectLastId(lConnection);
                }
                else
                {
                    id = (int?)DLLeads.SelectLastIdByOwner(lConnection, aOwnerId);
                }

                if (id != null) return id.Value;
            }

            return 0;
        }

        /// <summary>
        /// Wraps each row of today's new-leads query in a Sale. The last sale id and owner id are
        /// passed on unchanged to the adapter query.
        /// </summary>
        public List<Sale> SelectNewLeadsToday(int aLastSaleId, int aOwnerId = 0)
        {
            List<Sale>   tList    = new List<Sale>();

            using (DLSalesTableAdapters.STSALETableAdapter lTableAdapter = this.TableAdapters.SaleTableAdapter)
            {
                foreach (DLSales.STSALERow itemRow in lTableAdapter.GetDataByNewLeadsToday(aLastSaleId, aOwnerId).Rows)
                {
                    tList.Add(new Sale(this.ConnectedUser, itemRow));
                }
            }

            return tList;
        }

        /// <summary>
        /// Returns 0 instead of null when no first id exists.
        /// </summary>
        public int SelectFirstId()
        {
            using (var lConnection = this.ConnectedUser.GetConnection())
            {
                int? id = DLLeads.SelectFirstId(lConnection);
                if (id != null) return id.Value;
            }

            return 0;
        }

        /// <summary>
        /// Constraints are cleared before filling so that rows from the dashboard query cannot be
        /// rejected by the typed table's keys. The date passed is today minus aFinishedDays, so the
        /// default 0 passes today's date.
        /// </summary>
        public void LoadDashBoard(ref DLSales.STSALEDASHBOARDDataTable aSaleData, int aOwnerId, int aFinishedDays = 0, int aEmpId = 0)
        {
            aSaleData.Constraints.Clear();
            using (DLSalesTableAdapters.STSALEDASHBOARDTableAdapter lTableAdapter = this.TableAdapters.SalesDashboardTableAdapter)
            {
                lTableAdapter.Fill(aSaleData, aEmpId, aOwnerId, DateTime.Today.AddDays(-1 * aFinishedDays));
            }
        }

        /// <summary>
        /// Fills the caller's table with rows of the given status for one owner.
        /// </summary>
        public void LoadSteps(ref DLSales.STSALEDataTable aSaleData, SaleStatusType aStatus, int aOwnerId)
        {
            using (DLSalesTableAdapters.STSALETableAdapter lTableAdapter = this.TableAdapters.SaleTableAdapter)
            {
                lTableAdapter.FillByStatus(aSaleData, (int)aStatus, aOwnerId);
            }
        }

        /// <summary>
        /// The planned-today and planned-late queries both pass the Planned status themselves.
        /// Callers give only the owner.
        /// </summary>
        public void LoadStepPlannedToday(ref DLSales.STSALEDataTable aSaleData, int aOwnerId)
        {
            using (DLSalesTableAdapters.STSALETableAdapter lTableAdapter = this.TableAdapters.SaleTableAdapter)
            {
                lTableAdapter.FillByPlannedToday(aSaleData, (int)SaleStatusType.Planned, aOwnerId);
            }
        }

        public void LoadStepPlannedLate(ref DLSales.STSALEDataTable aSaleData, int aOwnerId)
        {
            using (DLSalesTableAdapters.STSALETableAdapter lTableAdapter = this.TableAdapters.SaleTableAdapter)
            {
                lTableAdapter.FillByPlannedLate(aSaleData, (int)SaleStatusType.Planned, aOwnerId);
            }
        }

        public void LoadStepsFinishedToday(ref DLSales.STSALEDataTable aSaleData, int aOwnerId)
        {
            using (DLSalesTableAdapters.STSALETableAdapter lTableAdapter = this.TableAdapters.SaleTableAdapter)
            {
                lTableAdapter.FillByFinishedToday(aSaleData, aOwnerId);
            }
        }

        /// <summary>
        /// Counts sales created between the two dates for an owner, with 0 in place of a null
        /// count.
        /// </summary>
        public int CountSales(DateTime aFrom, DateTime aTo, int aOwnerId)
        {
            using (var lConnection = this.ConnectedUser.GetConnection())
            {
                int? count = (int?)DLLeads.CountCreatedOn(lConnection, aFrom, aTo, aOwnerId);
                if (count != null) return count.Value;
            }

            return 0;
        }
        
        /// <summary>
        /// Note that the data-layer call takes the result type before the owner id, the reverse of
        /// this method's parameter order.
        /// </summary>
        public int CountByResultType(DateTime aFrom, DateTime aTo, int aOwnerId, int aResultType)
        {
            using (var lConnection = this.ConnectedUser.GetConnection())
            {
                int? count = (int?)DLLeadSteps.CountByResultType(lConnection, aFrom, aTo, aResultType, aOwnerId);
                if (count != null) return count.Value;
            }

            return 0;
        }

        /// <summary>
        /// The range runs from day 1 of the current month to its last day. AddMonths(1).AddDays(-1)
        /// adapts to month length, so a 30-day month gives day 1 to day 30.
        /// </summary>
        public int CountByResultTypeThisMonth(int aOwnerId, int aResultType)
        {
            DateTime lStartOfMonth = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            DateTime lEndOfMonth   = lStartOfMonth.AddMonths(1).AddDays(-1);

            return CountByResultType(lStartOfMonth, lEndOfMonth, aOwnerId, aResultType);
        }

        /// <summary>
        /// Steps back one month from the current month's first day and ends the day before the
        /// current month starts. In a 31-day current month after a 28-day one, the range is day 1
        /// to day 28 of the earlier month.
        /// </summary>
        public int CountByResultTypePreviousMonth(int aOwnerId, int aResultType)
        {
            DateTime lStartOfMonth = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            DateTime lPreviousMonth = lStartOfMonth.AddMonths(-1);
            DateTime lEndOfMonth = lPreviousMonth.AddMonths(1).AddDays(-1);

            return CountByResultType(lPreviousMonth, lEndOfMonth, aOwnerId, aResultType);
        }

        /// <summary>
        /// Same month range as CountByResultTypeThisMonth, applied to created sales.
        /// </summary>
        public int CountSalesThisMonth(int aOwnerId)
        {
            DateTime lStartOfMonth = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            DateTime lEndOfMonth   = lStartOfMonth.AddMonths(1).AddDays(-1);
            using (var lConnection = this.ConnectedUser.GetConnection())
            {
                int? count = (int?)DLLeads.CountCreatedOn(lConnection, lStartOfMonth, lEndOfMonth, aOwnerId);
                if (count != null) return count.Value;
            }

            return 0;
        }

        /// <summary>
        /// Same previous-month range as CountByResultTypePreviousMonth, applied to created sales.
        /// </summary>
        public int CountSalesPreviousMonth(int aOwnerId)
        {
            DateTime lStartOfMonth = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            DateTime lPreviousMonth = lStartOfMonth.AddMonths(-1);
            DateTime lEndOfMonth = lPreviousMonth.AddMonths(1).AddDays(-1);
            using (var lConnection = this.ConnectedUser.GetConnection())
            {
                int? count = (int?)DLLeads.CountCreatedOn(lConnection, lPreviousMonth, lEndOfMonth, aOwnerId);
                if (count != null) return count.Value;
            }

            return 0;
        }

        /// <summary>
        /// Both bounds are today's date, so whether today's sales are counted depends on how the
        /// data layer compares the range.
        /// </summary>
        public int CountSalesToday(int aOwnerId)
        {
            using (var lConnection = this.ConnectedUser.GetConnection())
            {
                int? count = (int?)DLLeads.CountCreatedOn(lConnection, DateTime.Today, DateTime.Today, aOwnerId);
                if (count != null) return count.Value;
            }

            return 0;
        }

        /// <summary>
        /// Numbers longer than 9 characters lose their country prefix and get a leading wildcard.
        /// The code drops 4 characters after "00" and 3 otherwise, so "0032471234567" and
        /// "+32471234567" both become "%471234567". Shorter numbers are trimmed and passed on as
        /// they are.
        /// </summary>
        public int? SelectIdByMobile(string aMobileNbr)
        {
            if (aMobileNbr.Length > 9)
            {
                if (aMobileNbr.StartsWith("00"))
                    aMobileNbr = "%" + aMobileNbr.Substring(4);
                else
                    aMobileNbr = "%" + aMobileNbr.Substring(3);
            }

            using (var lConnection = this.ConnectedUser.GetConnection())
            {
                return DLLeads.SelectSaleIdByMobile(lConnection, aMobileNbr.Trim());
            }
        }

        /// <summary>
        /// Null arguments become empty strings so that Trim can be called. Both values are trimmed
        /// before the combined lookup.
        /// </summary>
        public int? SelectIdByMobileAndEmail(string aMobileNbr, string aEmail)
        {
            if (aMobileNbr == null)
                aMobileNbr = string.Empty;
            if (aEmail == null)
                aEmail = string.Empty;
            using (var lConnection = this.ConnectedUser.GetConnection())
            {
                return DLLeads.SelectSaleIdByMobileNbrAndEmail(lConnection, aMobileNbr.Trim(), aEmail.Trim());
            }
        }

        /// <summary>
        /// Builds the search clause from "WHERE 0 = 0", so every filter can simply append " AND
        /// ...". Unknown keys, and filters whose value fails their check, add nothing. Text values
        /// have single quotes doubled and are wrapped in % wildcards. The two date filters are
        /// bound as parameters instead of literals, and results are always ordered by sale_id.
        /// </summary>
        public DLSales.STSALEDataTable GetDataByQuery(List<FilterKeyValueOperator> aFilters)
        {
            using (var lConnection = this.ConnectedUser.GetConnection())
            {
                using (DLSaleSearch lSaleSearch = new DLSaleSearch(lConnection))
                {
                    string QueryString = "WHERE 0 = 0";

                    if (aFilters != null)
                    {
                        foreach (var filter in aFilters)
                        {
                            if (filter.Key == "CREATEDONFROM")
                            {
                                if (filter.ValueDate != null)
                                {
                                    // The creation dates are compared as dates only, and the
                                    // operator comes from the filter, so FROM and TO can form a
                                    // range.
                                    lSaleSearch.AddCreatedOnParameter(filter.ValueDate.Value);
                                    QueryString += " AND CONVERT(date, created_on)  " + filter.GetOperator + " @created_on";
                                }
                            }
                            else if (filter.Key == "CREATEDONTO")
                            {
                                if (filter.ValueDate != null)
                                {
                                    lSaleSearch.AddCreatedOnParameter2(filter.ValueDate.Value);
                                    QueryString += " AND CONVERT(date, created_on)  " + filter.GetOperator + " @created_on2";
                                }
                            }
                            else if (filter.Key == "NAME")
                            {
                                // Matches "last first" and "first last" order under an accent- and
                                // case-insensitive collation, so a search for a full name in
                                // either order finds the row.
                                QueryString += " AND ((lastname + ' ' + firstname COLLATE Latin1_General_CI_AI Like '%" + filter.GetFilterValueString.Trim().Replace("'", "''") + "%' COLLATE Latin1_General_CI_AI) or (firstname + ' ' + lastname COLLATE Latin1_General_CI_AI Like '%" + filter.GetFilterValueString.Trim().Replace("'", "''") + "%' COLLATE Latin1_General_CI_AI)) ";
                            }
                            else if (filter.Key == "NAMEOREMAIL")
                            {
                                // Adds e-mail and whatever phone condition the helper builds from
                                // the raw value. The helper's text is placed inside the same OR
                                // group as the name tests.
                                var lNamePart = filter.GetFilterValueString.Trim().Replace("'", "''");
                                var lPhoneSql = SearchQueryUtil.PhoneFilterSql(filter.GetFilterValueString,
                                                                               "telephone_nbr", "mobile_nbr");
                                QueryString += " AND ((lastname + ' ' + firstname COLLATE Latin1_General_CI_AI Like '%" + lNamePart + "%' COLLATE Latin1_General_CI_AI) or (firstname + ' ' + lastname COLLATE Latin1_General_CI_AI Like '%" + lNamePart + "%' COLLATE Latin1_General_CI_AI) or (email_address Like '%" + lNamePart + "%')" + lPhoneSql + ") ";
                            }
                            else if (filter.Key == "CITY")
                            {
                                QueryString += " AND (city LIKE '%" + filter.GetFilterValueString.Replace("'", "''") + "%') ";
                            }
                            else if (filter.Key == "STREET")
                            {
                                QueryString += " AND (street LIKE '%" + filter.GetFilterValueString.Replace("'", "''") + "%') ";
                            }
                            else if (filter.Key == "ZIP")
                            {
                                QueryString += " AND (zip LIKE '%" + filter.GetFilterValueString.Replace("'", "''") + "%') ";
                            }
                            else if (filter.Key == "STATUS")
                            {
                                // An integer value gives an equality test. Otherwise only an In
                                // operator whose text passes IsSafeIdList is appended, for example
                                // "(1, 3)".
                                if (filter.ValueInteger != null)
                                {
                                    QueryString += String.Format(" AND sale_status = {0} ", filter.ValueInteger);
                                }
                                else if (filter.Operator == FilterOperatorType.In && IsSafeIdList(filter.GetFilterValueString))
                                {
                                    QueryString += " AND sale_status " + filter.GetOperator + " " + filter.GetFilterValueString;
                                }
                            }
                            else if (filter.Key == "RESULT")
                            {
                                if (filter.ValueInteger != null)
                                {
                                    QueryString += String.Format(" AND sale_result = {0} ", filter.ValueInteger);
                                }
                            }
                            else if (filter.Key == "CAMPAIGN")
                            {
                                QueryString += " AND (campaign " + filter.GetOperator + " '%" + filter.GetFilterValueString.Replace("'", "''") + "%') ";
                            }
                            else if (filter.Key == "EMAIL")
                            {
                                QueryString += " AND (email_address " + filter.GetOperator + " '%" + filter.GetFilterValueString.Replace("'", "''") + "%') ";
                            }
                            else if (filter.Key == "MOBILE")
                            {
                                QueryString += " AND (mobile_nbr " + filter.GetOperator + " '%" + filter.GetFilterValueString.Replace("'", "''") + "%') ";
                            }
                            else if (filter.Key == "TELEPHONE")
                            {
                                QueryString += " AND (TELEPHONE_NBR " + filter.GetOperator + " '%" + filter.GetFilterValueString.Replace("'", "''") + "%') ";
                            }
                            else if (filter.Key == "NOTE")
                            {
                                QueryString += " AND (remarks " + filter.GetOperator + " '%" + filter.GetFilterValueString.Replace("'", "''") + "%') ";
                            }
                            else if (filter.Key == "SOURCE")
                            {
                                // A Like filter matches when either the source or the sub-source
                                // contains the text. Any other operator requires both to match.
                                if (filter.Operator == FilterOperatorType.Like)
                                {
                                    QueryString += " AND (prospect_source " + filter.GetOperator + " '%" + filter.GetFilterValueString.Replace("'", "''") + "%' OR prospect_sub_source " + filter.GetOperator + " '%" + filter.GetFilterValueString.Replace("'", "''") + "%') ";
                                }
                                else
                                {
                                    QueryString += " AND (prospect_source " + filter.GetOperator + " '%" + filter.GetFilterValueString.Replace("'", "''") + "%' AND prospect_sub_source " + filter.GetOperator + " '%" + filter.GetFilterValueString.Replace("'", "''") + "%') ";
                                }
                            }
                            else if (filter.Key == "REASON")
                            {
                                // Same either/both rule as SOURCE, applied to the reason and
                                // sub-reason.
                                if (filter.Operator == FilterOperatorType.Like)
                                {
                                    QueryString += " AND (reason " + filter.GetOperator + " '%" + filter.GetFilterValueString.Replace("'", "''") + "%' OR sub_reason " + filter.GetOperator + " '%" + filter.GetFilterValueString.Replace("'", "''") + "%') ";
                                }
                                else
                                {
                                    QueryString += " AND (reason " + filter.GetOperator + " '%" + filter.GetFilterValueString.Replace("'", "''") + "%' AND sub_reason " + filter.GetOperator + " '%" + filter.GetFilterValueString.Replace("'", "''") + "%') ";
                                }
                            }
                            else if (filter.Key == "OWNERID" && IsSafeIdList(filter.GetFilterValueString))
                            {
                                QueryString += " AND OWNER_ID " + filter.GetOperator + " " + filter.GetFilterValueString;
                            }
                            else if (filter.Key == "EMPLOYEEID" && IsSafeIdList(filter.GetFilterValueString))
                            {
                                QueryString += " AND EMP_ID " + filter.GetOperator + " " + filter.GetFilterValueString;
                            }
                            else if (filter.Key == "CREATEDBY")
                            {
                                QueryString += " AND (CREATED_BY LIKE '%" + filter.GetFilterValueString.Replace("'", "''") + "%') ";
                            }
                        }
                    }

                    QueryString += " ORDER BY sale_id";

                    DLSales.STSALEDataTable lSaleData = new DLSales.STSALEDataTable();
                    lSaleSearch.FillByParms(QueryString, lSaleData);

                    return lSaleData;
                }
            }
        }

        /// <summary>
        /// Runs GetDataByQuery and wraps each row in a Sale, keeping the sale_id order.
        /// </summary>
        public List<Sale> GetSalesByQuery(List<FilterKeyValueOperator> aFilters)
        {
            DLSales.STSALEDataTable tData = GetDataByQuery(aFilters);
            List<Sale>              tList = new List<Sale>();

            foreach (DLSales.STSALERow tRow in tData)
            {
                Sale tSale = new Sale(this.ConnectedUser, tRow);
                tList.Add(tSale);
            }

            return tList;
        }

        /// <summary>
        /// Both bounds are cut to midnight and the upper one is moved a day forward. A from/to pair
        /// on the same day is therefore sent as that day's midnight and the next midnight. A result
        /// type of 0 is passed through as given.
        /// </summary>
        public DLSales.STSALESTEPREPORTDataTable GetDataStepsByQuery(DateTime from, DateTime to, int clubid, int resulttype = 0)
        {
            DLSales.STSALESTEPREPORTDataTable data = new DLSales.STSALESTEPREPORTDataTable();

            using (DLSalesTableAdapters.STSALESTEPREPORTTableAdapter tableAdapter = this.TableAdapters.SaleStepReportTableAdapter)
            {
                tableAdapter.FillByCreatedOn(data, from.Date, to.Date.AddDays(1), resulttype, clubid);
                return data;
            }
        }
        /// <summary>
        /// Maps the Created, Interrupted, Planned and Finished statuses to translated labels in the
        /// requested language. Any other status gets the generic "other" label.
        /// </summary>
        public string GetResultTypeDescription(SaleStatusType resultType, string langId)
        {
            if (resultType == SaleStatusType.Created) return Translate("lblNewLead", langId);
            if (resultType == SaleStatusType.Interrupted) return Translate("lblInterrupted", langId);
            if (resultType == SaleStatusType.Planned) return Translate("lblplanned", langId);
            if (resultType == SaleStatusType.Finished) return Translate("lblFinished", langId);
            return Translate("lblother", langId);
        }
    }
}
