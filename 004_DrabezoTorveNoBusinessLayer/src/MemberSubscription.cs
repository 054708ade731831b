/*
 * Wraps one member pay row, which can be a subscription, visit card or cost line, and exposes its
 * amounts, dates and state as properties that read and write the in-memory typed row, while the
 * methods persist changes through table adapters, data-layer helpers and inline SQL and write most
 * changes to the pay history table. Payments flow through AddPayment, which lowers the remainder,
 * splits the paid amount over at most two VAT rates using the line's options, writes a POS line
 * and then triggers mails, automation events and loyalty points. Stopping, auto-extending and
 * end-date changes walk the member's other lines with the same subscription id through
 * Member.Subscriptions, so that loaded list has to match the database before these calls. Options,
 * suspension paylines, the member, the contract and the next-period line are loaded lazily and
 * cached on the instance, and methods that change them reset the cache or leave the row to be
 * refreshed by the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.BusinessLayer.Automation;
using Drabezo.TorveNo.BusinessLayer.Engagement;
using Drabezo.TorveNo.BusinessLayer.General.Mail;
using static Drabezo.TorveNo.DataLayer.DLMember;



namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Represents a row from the member pay table
    /// </summary>
    public class MemberSubscription : BusinessObject
    {
        /// <summary>
        /// Lazily filled option list for this pay sequence; null means "not loaded yet". It is set
        /// by the Options getter or PreloadOptions and set back to null by the option delete
        /// methods and RecalculateOptions so the next read goes back to the database.
        /// </summary>
        private List<MemberOption> mOptions;
        /// <summary>
        /// The typed row behind every property. The reference is readonly but its columns are not,
        /// so property setters change it in memory only; the Update* methods write to the database
        /// first and then copy the new values into this row.
        /// </summary>
        public readonly STMEMBERPAYRow _row;
        /// <summary>
        /// Owner of the line, either handed in by a constructor or loaded on first use by the
        /// Member property; lines created from this one reuse it so the member is not loaded again.
        /// </summary>
        private Member mMember;
        /// <summary>
        /// Cached contract returned by Contract(); InsertContract and DeleteContract reset it to
        /// null so the next call reloads it.
        /// </summary>
        private MemberContract mContract;
        /// <summary>
        /// Cached result of NextPeriodSubscription; it can legitimately be null, which is why a
        /// separate loaded flag is kept.
        /// </summary>
        private MemberSubscription mNextPeriodSubscription;
        /// <summary>
        /// Set once the next-period lookup has run, so a lookup that found nothing is not repeated
        /// on every read.
        /// </summary>
        private bool mNextPeriodSubscriptionLoaded;
        #region " Public properties "
        /// <summary>
        /// Suspension paylines of this pay sequence, loaded once by SuspensionPaylines and then
        /// kept for the life of the instance.
        /// </summary>
        private STMEMBERSUSPENDPAYDataTable _paylines;
        /// <summary>
        /// Number of pay sequences sent in one options query by PreloadOptions; 4500 ids, for
        /// example, are read in three calls of 2000, 2000 and 500.
        /// </summary>
        private const int OptionsPreloadChunkSize = 2000;

        /// <summary>
        /// The MemberSubscriptionId is the Pay Sequence number
        /// </summary>
        public int Id => _row.pay_sequence;
        /// <summary>
        /// The member id for the owner of the subscription
        /// </summary>
        public int MemberId => _row.member_id;
        /// <summary>
        /// The owner (club) id of the subscription line
        /// </summary>
        public int OwnerId => _row.owner_id;
        /// <summary>
        /// The total amount to pay of the subscription (amount + prorata + options - action_discount)
        /// </summary>
        public decimal TotalAmount => SubscriptionAmount + ProRataAmount + OptionsAmount - ActionDiscount;
        /// <summary>
        /// Created by (employee)
        /// </summary>
        public string Employee => _row.Iscreated_byNull() ? string.Empty : _row.created_by;

        /// <summary>
        /// The date this record was last modified
        /// </summary>
        public DateTime LastModifiedOn => _row.last_modified_on;
        /// <summary>
        /// The date of creation of the subscription
        /// </summary>
        public DateTime CreatedOn => _row.created_on;
        /// <summary>
        /// The person that created the record
        /// </summary>
        public string CreatedBy => _row.Iscreated_byNull() ? string.Empty : _row.created_by;

        /// <summary>
        /// Returns the subscriptions type (0=not set, 1=subscription, 2=visits limited subscription, 3=cost)
        /// </summary>
        public SubType SubscriptionType => (SubType)_row.sub_type;

        /// <summary>
        /// Returns the Pay method (not paymethod)
        /// </summary>
        public PayMethod PayMethod => this.ConnectedUser.PayMethods.FindById(PayMethodId);

        /// <summary>
        /// Resolves the subscription definition from the connected user's cached list by sub_id.
        /// Several members below check the result for null before use, while others dereference it
        /// directly and expect a definition to exist.
        /// </summary>
        public Subscription Subscription => this.ConnectedUser.Subscriptions.FindSubscriptionById(_row.sub_id);

        /// <summary>
        /// Fullname of the bank account owner
        /// </summary>
        public string FullName => _row.Isfull_nameNull() ? string.Empty : _row.full_name;

        /// <summary>
        /// With bank providers this is the bank company
        /// </summary>
        public string BankCompany => _row.Isfin_companyNull() ? string.Empty : _row.fin_company;

        /// <summary>
        /// With bank providers this is the bank account number
        /// </summary>
        public string AccountNumber => _row.Isfin_account_nbrNull() ? string.Empty : _row.fin_account_nbr;

        /// <summary>
        /// With bank providers this is the mandate id
        /// </summary>
        public string MandateId => _row.Isfin_dom_nbrNull() ? string.Empty : _row.fin_dom_nbr;

        /// <summary>
        /// With bank providers this is the VAT number
        /// </summary>
        public string VatNumber => _row.Isfin_vat_nbrNull() ? string.Empty : _row.fin_vat_nbr;

        /// <summary>
        /// The timespan of the subscription
        /// </summary>
        public TimeSpan Duration => EndDate.Value.Date.AddDays(1).Subtract(BeginDate.Date);
        /// <summary>
        /// Whole days covered by the line, counting both the begin and the end day because Duration
        /// adds one day to the end date: a line from 1 March to 31 March gives 31. Reading it on a
        /// line without an end date throws, since Duration reads EndDate.Value.
        /// </summary>
        public int DurationDays => (int)Duration.TotalDays;

        /// <summary>
        /// the id of a bill, can be null if not invoiced
        /// </summary>
        public int? InvoiceId => _row.Isinvoice_idNull() ? (int?)null : _row.invoice_id;

        /// <summary>
        /// A non-null value marks a hidden line. The exact timestamp also matters:
        /// UnhideFollowUpLines matches follow-up lines that were hidden in the same second.
        /// </summary>
        public DateTime? Deleted => _row.IsdeletedNull() ? (DateTime?)null : _row.deleted;

        /// <summary>
        /// True when the underlying row is detached or deleted
        /// </summary>
        public bool IsRowRemoved => _row.RowState == DataRowState.Detached || _row.RowState == DataRowState.Deleted;
        #endregion
        #region " Constructors "
        /// <summary>
        /// Takes over a subscription record
        /// </summary>
        public MemberSubscription(ConnectedUser aConnectedUser, STMEMBERPAYRow aRow, Member aMember = null)
        {
            // Takes over an already loaded row without a database round trip; when no member is
            // given, the Member property loads it on first use.
            this.ConnectedUser = aConnectedUser;
            _row = aRow;
            mMember = aMember;
        }

        /// <summary>
        /// Loads  a subscription record on PaySequence
        /// </summary>
        public MemberSubscription(ConnectedUser aConnectedUser, int aPaySequence, Member aMember = null)
        {
            this.ConnectedUser = aConnectedUser;
            STMEMBERPAYDataTable data = new DLMember.STMEMBERPAYDataTable();
            using (STMEMBERPAYTableAdapter adap = this.TableAdapters.MemberPayTableAdapter)
            {
                // Loads the single row for the pay sequence into a fresh table; an unknown
                // sequence throws MemberSubscriptionNotFound, so callers never receive an instance
                // without a row.
                adap.FillByPaySequence(data, aPaySequence);
                if (data.Rows.Count == 0)
                {
                    throw new BLException(ReturnCodes.MemberSubscriptionNotFound);
                }
                mMember = aMember;
                _row = (STMEMBERPAYRow)data.Rows[0];
            }
        }

        /// <summary>
        /// Loads a line by its pay reference and takes the first returned row when several match;
        /// the member is left unset and is loaded lazily by the Member property.
        /// </summary>
        public MemberSubscription(ConnectedUser aConnectedUser, string aReference)
        {
            this.ConnectedUser = aConnectedUser;
            using (var adap = this.TableAdapters.MemberPayTableAdapter)
            {
                var data = adap.GetDataByRef(aReference);
                if (data.Rows.Count == 0)
                {
                    throw new BLException(ReturnCodes.MemberSubscriptionNotFoundByRef);
                }
                _row = (STMEMBERPAYRow)data.Rows[0];
            }
        }

        /// <summary>
        /// The setter only changes the in-memory row; UpdateSubscriptionType is the member that
        /// writes a new sub id to the database and logs it.
        /// </summary>
        public int SubscriptionId
        {
            get { return _row.sub_id; }
            set { _row.sub_id = value; }
        }

        /// <summary>
        /// The setter is in-memory only; UpdateSubscription uses it to put the row back to its
        /// original database value before comparing old and new begin dates.
        /// </summary>
        public DateTime BeginDate
        {
            get { return _row.sub_begin; }
            set { _row.sub_begin = value; }
        }

        /// <summary>
        /// A null pay_type reads as NoType; any stored number is cast to the enum as is, so values
        /// without a named member pass through unchanged.
        /// </summary>
        public SubscriptionLineType SubscriptionLineType
        {
            get
            {
                if (!_row.Ispay_typeNull())
                {
                    return (SubscriptionLineType)_row.pay_type;
                }

                return SubscriptionLineType.NoType;
            }
            set { _row.pay_type = (int)value; }
        }

        /// <summary>
        /// Loaded on the first call and cached in _paylines; suspensions added or removed later are
        /// not seen by this instance.
        /// </summary>
        public STMEMBERSUSPENDPAYDataTable SuspensionPaylines()
        {
            if (_paylines == null)
            {
                using (STMEMBERSUSPENDPAYTableAdapter adap = this.TableAdapters.MemberSUSPENDpayTableAdapter)
                {
                    _paylines = adap.GetDataByPaySequence(this.Id);
                }
            }

            return _paylines;
        }

        /// <summary>
        /// Reading this property triggers the suspension payline load when it has not happened yet.
        /// </summary>
        public bool HasSuspensionPaylines => SuspensionPaylines().Count > 0;

        /// <summary>
        /// Joins member id, pay sequence and employee id with semicolons before encryption, so
        /// member 12, sequence 345 and employee 7 become "12;345;7"; the result is meant to be
        /// carried in a URL.
        /// </summary>
        public string EncryptedId(int employeeId)
        {
            // Encrypt member id, pay sequence and employee id to query string
            string strToEncrypt = $"{MemberId};{Id};{employeeId}";
            return ClubUtilities.UrlEncryptDataRSA("<RSA_KEY_XML_PLACEHOLDER>", strToEncrypt);
        }

        /// <summary>
        /// Picks the base URL from the global web_contractbaseurl parameter and falls back to the
        /// club's base URL for this owner. When both are empty it returns an empty string, which
        /// SendContractSignMail and SendContractSignSms treat as the "no URL" error.
        /// </summary>
        public string ContractSignUrl(int aEmployeeId)
        {
            var baseUrl = GetParameterValue("web_contractbaseurl", 0);
            if (string.IsNullOrEmpty(baseUrl))
            {
                baseUrl = this.ConnectedUser.GetBaseUrlCore(OwnerId, true);
            }
            if (string.IsNullOrEmpty(baseUrl))
            {
                return string.Empty;
            }
            // Trailing slashes are trimmed so a configured base ending in "/" does not produce a
            // double slash before the registration path.
            return baseUrl.TrimEnd('/') + "/registration/contract/" + EncryptedId(aEmployeeId);
        }

        /// <summary>
        /// Sends the contract sign URL by email, using the configured e-mail template when present.
        /// </summary>
        public bool SendContractSignMail(int aEmployeeId, out string aErrorId)
        {
            // Checks run in order, e-mail address first and URL second; the first failing check
            // sets a resource key in aErrorId and returns false without sending anything.
            aErrorId = null;
            var member = Member;
            if (!member.HasValidEmail)
            {
                aErrorId = "msgInvalidEmail";
                return false;
            }

            var url = ContractSignUrl(aEmployeeId);
            if (url.Length == 0)
            {
                aErrorId = "msgNoContractSignUrl";
                return false;
            }

            // A template id above zero means a contract mail template exists for the member's
            // language and this owner; zero or less falls through to the plain mail at the end.
            var templateId = this.ConnectedUser.EmailTemplates.GetTemplateId("contract_mail_id", member.LanguageId, true, OwnerId);
            if (templateId > 0)
            {
                var template = new Template(this.ConnectedUser, templateId);
                var body = template.GetMessageForLanguage(member.LanguageId);
                // The placeholder is first normalised to upper case, and then the @-wrapped form
                // is stripped, so "[contract_sign_url]", "@[contract_sign_url]@" and
                // "[CONTRACT_SIGN_URL]" all end up replaced by the URL in the next step.
                body = body.Replace("[contract_sign_url]", "[CONTRACT_SIGN_URL]");
                body = body.Replace("@[CONTRACT_SIGN_URL]@", "[CONTRACT_SIGN_URL]");
                body = body.Replace("[CONTRACT_SIGN_URL]", url);
                List<EmailAttachment> attachments = null;
                var subject = template.GetSubjectForLanguage(member.LanguageId);
                // Queues the mail in the outbox with a saved copy, tagged with the member, the
                // member's owner and the template id, and then refreshes the outbox view of the
                // connected user.
                this.ConnectedUser.OutboxFactory.Add(subject, body, member.EmailAddress, ref attachments, this.ConnectedUser.ComputerName, SaveCopy: true, MemberId: MemberId, OwnerId: member.OwnerId, EmailId: templateId);
                this.ConnectedUser.RefreshMyTorveNo("OUTBOX");
                return true;
            }

            // Without a template the translated "contract" label is the subject and the bare URL
            // is the body.
            member.SendEmail(member.Translate("lblcontract"), url);
            return true;
        }

        /// <summary>
        /// Sends the contract sign URL in a text message.
        /// </summary>
        public bool SendContractSignSms(int aEmployeeId, out string aErrorId)
        {
            // Checks the SMS provider, the mobile number and the URL in that order; the first
            // failure sets its resource key in aErrorId and returns false.
            aErrorId = null;
            if (!this.ConnectedUser.HasSMSProvider)
            {
                aErrorId = "msgNoSmsProvider";
                return false;
            }

            if (!Member.HasValidMobileNbr)
            {
                aErrorId = "msgInvalidMobile";
                return false;
            }

            var url = ContractSignUrl(aEmployeeId);
            if (url.Length == 0)
            {
                aErrorId = "msgNoContractSignUrl";
                return false;
            }

            // The text message body is the URL alone; the outbox view is refreshed afterwards, as
            // in the mail path.
            Member.SendSMS(url, "");
            this.ConnectedUser.RefreshMyTorveNo("OUTBOX");
            return true;
        }

        /// <summary>
        /// Notifies the given employee that the member signed, falling back to the sales employee
        /// of the line; when neither exists the call does nothing.
        /// </summary>
        public void NotifyContractSigned(Employee aEmployee)
        {
            if (aEmployee == null)
            {
                aEmployee = SalesEmployee;
            }

            if (aEmployee == null)
            {
                return;
            }

            // The notification carries this pay sequence as reference, the member id as payload
            // and a date thirty days from today.
            this.ConnectedUser.NotificationFactory.AddEmployee(aEmployee, aEmployee.Translate("msgContractSignedBy", Member.FullName), aEmployee.Translate("lblcontract"), DateTime.Today.AddDays(30), aReferenceId: Id, aType: Notifications.NotificationType.Contract, Payload: MemberId.ToString());
        }

        /// <summary>
        /// Null when the line has no sales employee id or a value of zero or less; otherwise the
        /// employee is looked up in the connected user's cached list.
        /// </summary>
        public Employee SalesEmployee
        {
            get
            {
                if (_row.Issales_emp_idNull() || _row.sales_emp_id <= 0)
                {
                    return null;
                }

                return this.ConnectedUser.Employees.FindById(_row.sales_emp_id);
            }
        }

        /// <summary>
        /// Sends one GET request to the club website to signal a contract for this line. Nothing
        /// happens when no base URL is set for owner 0, and any exception is logged instead of
        /// thrown, so callers can fire and forget.
        /// </summary>
        public async Task SendSignalRContract(int clubId, Employee employee)
        {
            string contractId;

            try
            {
                if (this.ConnectedUser.GetBaseUrlCore(0, true).Length == 0)
                {
                    return;
                }

                contractId = EncryptedId(employee.Id);
                // The request carries the web interface token, the computer name and the encrypted
                // line id built with the given employee's id.
                var url = this.ConnectedUser.GetBaseUrlCore(clubId, true) +
                           $"/Messaging/SignalContract?token={this.GetParameterValue("web_interface_token", 0)}&from={this.ConnectedUser.ComputerName}&id={contractId}";
                // The owner argument is the club id only when more than one club is active; with a
                // single active club it is sent as 0.
                if (this.ConnectedUser.Clubs.ActiveCount > 1)
                {
                    url += $"&owner={clubId}";
                }
                else
                {
                    url += $"&owner={0}";
                }

                using (var clientnew = new HttpClient())
                {
                    clientnew.BaseAddress = new Uri(this.ConnectedUser.GetBaseUrlCore(0, true));
                    var response = await clientnew.GetAsync(url);
                    if (response.IsSuccessStatusCode)
                    {
                        var task = response.Content.ReadAsStringAsync();
                        task.Wait();
                        var result = task.Result;
                    }
                    else
                    {
                        var content = response.Content.ReadAsStringAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                InsertLoggingError(ex, "SendSignalRContract", "");
            }
        }

        /// <summary>
        /// Keeps open POS table lines of this pay sequence in step with what is still owed: a
        /// remainder of 0.01 or less deletes them, a larger remainder caps them, for example at
        /// 25.00 when 25.00 is still open. Errors are logged and not rethrown, so a payment that
        /// calls this still completes.
        /// </summary>
        public void SyncOpenTabLines()
        {
            try
            {
                using (var conn = this.ConnectedUser.GetConnection())
                {
                    if (Remainder <= 0.01M)
                    {
                        DLPosTableItems.DeleteBySubscription(conn, Id);
                    }
                    else
                    {
                        DLPosTableItems.CapAmountBySubscription(conn, Id, Remainder);
                    }
                }
            }
            catch (Exception ex)
            {
                InsertLoggingError(ex, true, "SyncOpenTabLines", $"pay_sequence {Id}");
            }
        }

        /// <summary>
        /// Deletion is only restricted when the member parameter check_delete_sub is "1"; then the
        /// database function for this pay sequence is called and any non-empty result blocks the
        /// delete.
        /// </summary>
        public bool CanBeDeleted()
        {
            // When deleting a line, it can only be deleted if there is no subscription before
            // with a date smaller than this date that is not paid
            var checkDeleteSub = Member.GetParameterValue("check_delete_sub");
            if (checkDeleteSub == "1")
            {
                checkDeleteSub = $"dbo.pre_check_delete_sub({Id})";
                try
                {
                    using (SqlConnection conn = this.ConnectedUser.GetConnection())
                    {
                        using (SqlCommand cmd = new SqlCommand("SELECT " + checkDeleteSub, conn))
                        {
                            // Convert.ToString turns a null or DBNull result into an empty string,
                            // which counts as "no objection".
                            var ret = Convert.ToString(cmd.ExecuteScalar());
                            if (ret.Length > 0)
                            {
                                return false;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // A failing check is logged and the method falls through to true, so an error
                    // in the check allows the delete.
                    InsertLoggingError(e, true, checkDeleteSub);
                }
            }
            return true;
        }

        /// <summary>
        /// Writes the invoice id to the database first and then to the row, so InvoiceId reflects
        /// it without a reload.
        /// </summary>
        public void SetInvoiced(int aInvoiceId)
        {
            using (STMEMBERPAYTableAdapter adap = this.ConnectedUser.TableAdapters.MemberPayTableAdapter)
            {
                adap.SetInvoiced(aInvoiceId, Id);
                _row.invoice_id = aInvoiceId;
            }
        }

        /// <summary>
        /// Active when the line started on or before today and either has no end date or ends today
        /// or later; a line from 1 to 31 March is active on 31 March and not on 1 April.
        /// </summary>
        public bool IsActive => BeginDate <= Now.Date && _row.Issub_endNull() ||
                                (BeginDate <= Now.Date && EndDate >= Now.Date);

        /// <summary>
        /// Both values are rounded with the club's money rounding before comparing; the line
        /// qualifies when it has a positive total and a positive remainder no larger than that
        /// total, so a total of 50 with 20 open qualifies, while 0 open or a negative remainder
        /// does not.
        /// </summary>
        public bool CanBeUsedForProrataSuspension
        {
            get
            {
                var lTotalAmount = this.ConnectedUser.RoundMoney(TotalAmount);
                var lRemainder = this.ConnectedUser.RoundMoney(Remainder);
                return lTotalAmount > decimal.Zero && lRemainder > decimal.Zero && lRemainder <= lTotalAmount;
            }
        }

        /// <summary>
        /// Assigning null clears the sub_end column in the row; a value is copied as is, time part
        /// included.
        /// </summary>
        public DateTime? EndDate
        {
            get { return _row.Issub_endNull() ? null : (DateTime?)_row.sub_end; }
            set
            {
                if (!value.HasValue)
                {
                    _row.Setsub_endNull();
                    return;
                }
                
                _row.sub_end = value.Value;
            }
        }

        /// <summary>
        /// A negative PayPeriodMonths stands for a period counted in weeks (RunAutoExtend
        /// multiplies it by -7 days), and such a line starts a full period on a Monday; monthly
        /// periods start a full period on the first of the month. Without a subscription definition
        /// the answer is false.
        /// </summary>
        public bool StartsFullPeriod
        {
            get
            {
                var sub = Subscription;
                if (sub == null)
                {
                    return false;
                }

                if (sub.PayPeriodMonths < 0)
                {
                    return BeginDate.DayOfWeek == DayOfWeek.Monday;
                }

                return BeginDate.Day == 1;
            }
        }

        /// <summary>
        /// True for the short first line of a pro rata subscription when the owner's pro_rata_type
        /// parameter is "2": the line has an end date, a zero base amount and a positive pro rata
        /// amount, and the subscription is pro rata and not a cost. Such a line is followed by a
        /// separate line for the first full period, which NextPeriodSubscription finds.
        /// </summary>
        public bool IsProRataType2RemainderLine
        {
            get
            {
                if (!EndDate.HasValue || SubscriptionAmount != 0M || ProRataAmount <= 0M)
                {
                    return false;
                }

                var sub = Subscription;
                if (sub == null || !sub.ProRata || sub.SubscriptionType == SubType.Cost)
                {
                    return false;
                }

                return GetParameterValue("pro_rata_type", OwnerId) == "2";
            }
        }

        /// <summary>
        /// Finds the first full-period line that follows a pro rata type 2 remainder line; for any
        /// other line it stays null. The result is cached together with a loaded flag.
        /// </summary>
        public MemberSubscription NextPeriodSubscription
        {
            get
            {
                if (mNextPeriodSubscriptionLoaded)
                {
                    return mNextPeriodSubscription;
                }

                // The flag is set before querying, so if the lookup throws, later reads return
                // null instead of retrying.
                mNextPeriodSubscriptionLoaded = true;
                if (IsProRataType2RemainderLine)
                {
                    // A hidden remainder line is paired with a hidden follow-up line, which the
                    // normal adapter query would not return.
                    if (Deleted.HasValue)
                    {
                        mNextPeriodSubscription = GetHiddenNextPeriodSubscription();
                    }
                    else
                    {
                        using (var adap = this.TableAdapters.MemberPayTableAdapter)
                        {
                            // Looks for the member's line of the same subscription that begins the
                            // day after this line ends; for a remainder line ending 31 March that
                            // is a line starting 1 April, and the first row returned is used.
                            var data = adap.GetDataByMemberIdStartSubId(MemberId, EndDate.Value.AddDays(1), SubscriptionId);
                            if (data.Rows.Count > 0)
                            {
                                mNextPeriodSubscription = new MemberSubscription(this.ConnectedUser, (STMEMBERPAYRow)data.Rows[0], mMember);
                            }
                        }
                    }
                }

                return mNextPeriodSubscription;
            }
        }

        /// <summary>
        /// Returns the lowest hidden pay sequence above this one for the same member and
        /// subscription that begins the day after this line ends, or null when there is none. Only
        /// called for lines with an end date.
        /// </summary>
        private MemberSubscription GetHiddenNextPeriodSubscription()
        {
            using (var conn = this.ConnectedUser.GetConnection())
            using (var cmd = new SqlCommand(@"
SELECT TOP 1 pay_sequence
FROM Member.STMEMBERPAY
WHERE member_id = @member_id
  AND sub_id = @sub_id
  AND sub_begin = @sub_begin
  AND pay_sequence > @pay_sequence
  AND deleted IS NOT NULL
ORDER BY pay_sequence", conn))
            {
                cmd.Parameters.AddWithValue("@member_id", MemberId);
                cmd.Parameters.AddWithValue("@sub_id", SubscriptionId);
                cmd.Parameters.AddWithValue("@sub_begin", EndDate.Value.AddDays(1));
                cmd.Parameters.AddWithValue("@pay_sequence", Id);
                var result = cmd.ExecuteScalar();
                if (result == null || result == DBNull.Value)
                {
                    return null;
                }

                return new MemberSubscription(this.ConnectedUser, Convert.ToInt32(result), mMember);
            }
        }

        /// <summary>
        /// Lists up to aTop visible lines of real members (member id above zero) with the member's
        /// name, the subscription description and the begin date. An owner of 0 means all owners;
        /// lines whose subscription uses the given contract html id come first, then everything
        /// newest pay sequence first. An empty contract id gives no preference because the ordering
        /// case also demands a non-empty value.
        /// </summary>
        public static List<(int PaySequence, string MemberName, string Description, DateTime BeginDate)> RecentLines(
            ConnectedUser aConnectedUser,
            int aOwnerId,
            string aContractHtmlId,
            int aTop)
        {
            var result = new List<(int, string, string, DateTime)>();
            using (var conn = aConnectedUser.GetConnection())
            using (var cmd = new SqlCommand(@"
SELECT TOP (@top)
       p.pay_sequence,
       LTRIM(RTRIM(ISNULL(m.surname, '') + ' ' + ISNULL(m.name, ''))),
       ISNULL(s.description, ''),
       p.sub_begin
FROM Member.STMEMBERPAY p
JOIN Member.STMEMBER m ON m.member_id = p.member_id
JOIN Member.STSUB s ON s.sub_id = p.sub_id
WHERE p.deleted IS NULL
  AND p.member_id > 0
  AND (@owner = 0 OR p.owner_id = @owner)
ORDER BY CASE
            WHEN ISNULL(s.contract_html, '') = @contract AND @contract <> '' THEN 0
            ELSE 1
         END,
         p.pay_sequence DESC", conn))
            {
                cmd.CommandTimeout = 30;
                // TOP gets at least 1, so a requested count of 0 or less still returns one row.
                cmd.Parameters.AddWithValue("@top", Math.Max(1, aTop));
                cmd.Parameters.AddWithValue("@owner", aOwnerId);
                cmd.Parameters.AddWithValue("@contract", aContractHtmlId ?? string.Empty);
                using (var rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        // The name and description columns are wrapped in ISNULL in the query, so
                        // GetString does not meet a null there.
                        result.Add((
                            rdr.GetInt32(0),
                            rdr.GetString(1),
                            rdr.GetString(2),
                            rdr.GetDateTime(3)));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Begin of the period the line bills for: its own begin date when it starts a full period,
        /// otherwise the begin of the next-period line when there is one. A monthly line starting
        /// 15 March followed by a line from 1 April gives 1 April.
        /// </summary>
        public DateTime PeriodStartDate => StartsFullPeriod ? BeginDate : (NextPeriodSubscription?.BeginDate ?? BeginDate);

        /// <summary>
        /// Matching end of that period, with the same fallback to the line's own end date when no
        /// next-period line is found.
        /// </summary>
        public DateTime? PeriodEndDate => StartsFullPeriod ? EndDate : (NextPeriodSubscription?.EndDate ?? EndDate);

        /// <summary>
        /// Fixed date at which automatic extension stops; null means extension has no end.
        /// Assigning null clears the column in the row only.
        /// </summary>
        public DateTime? AutoEndDate
        {
            get { return _row.Isauto_endNull() ? null : (DateTime?)_row.auto_end; }
            set
            {
                if (!value.HasValue)
                {
                    _row.Setauto_endNull();
                    return;
                }

                _row.auto_end = value.Value;
            }
        }

        /// <summary>
        /// The amount to pay of the subscription (without options)
        /// </summary>
        public decimal SubscriptionAmount
        {
            // A null amount reads as zero; TotalAmount, PaidAmount and the payment logic all build
            // on this value.
            get { return _row.IsamountNull() ? decimal.Zero :  _row.amount; }
            set { _row.amount = value; }
        }

        /// <summary>
        /// A null discount reads as zero; TotalAmount subtracts it, so changing it changes the
        /// total as well.
        /// </summary>
        public decimal ActionDiscount
        {
            get { return _row.Isaction_discountNull() ? decimal.Zero : _row.action_discount; }
            set { _row.action_discount = value; }
        }



        /// <summary>
        /// When true, the subscription is automaticly extended after it's end date
        /// </summary>
        public bool AutoExtend
        {
            // Read directly without a null check, so the column is expected to always hold a
            // value.
            get { return _row.auto_extend; }
            set { _row.auto_extend = value; }
        }

        /// <summary>
        /// When true, the subscription has not automatic extension to a fixed end date (cancel button then visible)
        /// </summary>
        public bool ShowStop => AutoExtend && EndDate.HasValue && Subscription.MemberStop && (!AutoEndDate.HasValue || AutoEndDate.Value > EndDate.Value);
        /// <summary>
        /// Builds the answer shown for a member's stop request. The unpaid webshop check comes
        /// first, the contract-end check only runs when that passes, and success returns the
        /// confirmation question with the stop end date while leaving the return code at its
        /// default.
        /// </summary>
        public ReturnModel ShowStopMessage
        {
            get
            {
                var retModel = new ReturnModel();
                // With the member_stopsubscription_with_remainder parameter enabled, any unpaid
                // webshop item up to the computed stop end date blocks the stop.
                if (GetParameterValue("member_stopsubscription_with_remainder", OwnerId) != "0" &&
                    Member.UnpaidWebshopCountUntil(ShowStopEndDate) > 0)
                {
                    retModel.Message = this.Member.Translate("msgStopSubscriptionWithRemainder");
                    retModel.ReturnCode = ReturnCodes.Error;
                }
                else
                {
                    // With the member_stopsubscription_before_contract_end parameter enabled, a
                    // first stoppable date after today blocks the stop and returns that date in
                    // dd/MM/yyyy form.
                    if (GetParameterValue("member_stopsubscription_before_contract_end", OwnerId) != "0")
                    {
                        var lFirstStoppableDate = FirstStoppableDate;
                        if (lFirstStoppableDate > this.ConnectedUser.Today)
                        {
                            retModel.Message = Member.Translate("msgStopSubscriptionBeforeContractEnd",
                                lFirstStoppableDate.ToString("dd/MM/yyyy"));
                            retModel.ReturnCode = ReturnCodes.Error;
                            return retModel;
                        }
                    }

                    var lSubscription = Subscription.CommercialDescription(Member.LanguageId);
                    retModel.Message = Member.Translate("msgSubscriptionStopQuestion", lSubscription,
                        ShowStopEndDate.ToString("dd/MM/yyyy"));
                }

                return retModel;
            }
        }

        /// <summary>
        /// The date a stop would end on: ContractStopEndDate pushed forward over directly following
        /// lines of this subscription that are already partly or fully paid.
        /// </summary>
        public DateTime ShowStopEndDate => ExtendToLastPaidLine(ContractStopEndDate);

        /// <summary>
        /// Contract end of this subscription chain, plus suspended days when the global
        /// member_stopsubscription_add_suspensions parameter is not "0".
        /// </summary>
        private DateTime FirstStoppableDate =>
            ContractEndWithSuspensions(GetParameterValue("member_stopsubscription_add_suspensions", 0) != "0");

        /// <summary>
        /// Returns true when an employee without price change rights changes only the amount or pro rata of this line.
        /// </summary>
        public bool StaffPriceChangeRefused(Employee aEmployee, decimal aAmount, decimal aProRata, DateTime aBeginDate,
            bool aAutoExtend, int aActionId)
        {
            // Returns true only when an employee without the price change right changes nothing
            // but money: begin date, auto extend and action must match the current line while the
            // rounded amount or pro rata differs. Amount 40 to 35 with all else equal is refused;
            // the same change together with a new begin date is not refused here.
            if (aEmployee == null || aEmployee.AllowMemberSubChangePrice)
            {
                return false;
            }

            if (BeginDate.Date != aBeginDate.Date)
            {
                return false;
            }

            if (AutoExtend != aAutoExtend)
            {
                return false;
            }

            if (ActionId != aActionId)
            {
                return false;
            }

            return ConnectedUser.RoundMoney(SubscriptionAmount) != ConnectedUser.RoundMoney(aAmount) ||
                   ConnectedUser.RoundMoney(ProRataAmount) != ConnectedUser.RoundMoney(aProRata);
        }

        /// <summary>
        /// Employees without free stop rights cannot set the automatic end before
        /// the contract end (including any suspensions). Returns a refusal message or null.
        /// </summary>
        public string StaffStopRefusal(Employee aEmployee, DateTime aAutoEndDate)
        {
            // Refusals only apply to an employee without the free stop right and to subscriptions
            // with a contract duration; in every other case the result is null.
            if (aEmployee == null || aEmployee.AllowMemberSubFreeStop)
            {
                return null;
            }

            var sub = Subscription;
            if (sub == null || !sub.ContractDurationQuantity.HasValue)
            {
                return null;
            }

            // Keeping the same automatic end date is always allowed
            if (AutoEndDate.HasValue && AutoEndDate.Value.Date == aAutoEndDate.Date)
            {
                return null;
            }

            // The contract end is measured from the first start date of the member's run of this
            // subscription, extended with suspended days.
            var start = Member.Subscriptions.FirstStartdate(this);
            var contractEnd = ContractEndWithSuspensions(true);
            // When the subscription's contract does not end on the last day of its term for that
            // start, the limit is moved one day earlier.
            if (!sub.ContractEndIsLastDay(start))
            {
                contractEnd = contractEnd.AddDays(-1);
            }

            // An automatic end on or after the contract end is allowed; with a contract end of 30
            // June, 15 June is refused with a message naming 30/06 and 30 June itself passes.
            if (aAutoEndDate.Date >= contractEnd.Date)
            {
                return null;
            }

            return Member.Translate("msgStopSubscriptionBeforeContractEnd", contractEnd.ToString("dd/MM/yyyy"));
        }

        /// <summary>
        /// Computes the contract end from the first start date of this subscription run and, when
        /// asked, adds the suspended days found on the member's lines of the same subscription
        /// within that window. Each suspension payline loads its suspension separately, so lines
        /// with many suspensions cost one load per payline.
        /// </summary>
        private DateTime ContractEndWithSuspensions(bool aAddSuspensions)
        {
            var lSubBegin = Member.Subscriptions.FirstStartdate(this);
            var lContractEndDate = Subscription.CalculateContractEndDate(lSubBegin);
            if (aAddSuspensions)
            {
                var lSuspendedDays = 0;
                foreach (MemberSubscription lSub in Member.Subscriptions.Items)
                {
                    // A line without an end date fails the end date comparison, because a lifted
                    // comparison with null is false, so only closed lines inside the contract
                    // window are scanned.
                    if (lSub.SubscriptionId == SubscriptionId && lSub.BeginDate >= lSubBegin && lSub.EndDate <= lContractEndDate)
                    {
                        foreach (var lMemberSub in lSub.SuspensionPaylines())
                        {
                            MemberSuspension lMemberSuspension = new MemberSuspension(this.ConnectedUser, lMemberSub.suspend_sequence);
                            if (lMemberSuspension.BeginDate >= lSubBegin && lMemberSuspension.EndDate <= lContractEndDate)
                            {
                                if (lMemberSuspension.BeginDate > lContractEndDate)
                                {
                                    // Do nothing
                                    // This should not happen
                                    // End of contract is limited to contract end, so nothing extra has to be done
                                }
                                else
                                {
                                    // A suspension fully inside the contract counts inclusively: 1
                                    // to 10 May adds 10 days.
                                    lSuspendedDays += (int)(lMemberSuspension.EndDate - lMemberSuspension.BeginDate).TotalDays + 1;
                                }
                            }
                            else if (lMemberSuspension.BeginDate < lContractEndDate && lMemberSuspension.EndDate > lContractEndDate)
                            {
                                // A suspension that runs past the contract end counts only up to
                                // and including that end: contract end 30 June and a suspension
                                // from 25 June to 10 July adds 6 days.
                                lSuspendedDays += (int)(lContractEndDate - lMemberSuspension.BeginDate).TotalDays + 1;
                            }
                        }
                    }
                }

                // The total suspended days move the contract end forward, for example 16 days turn
                // 30 June into 16 July.
                lContractEndDate = lContractEndDate.AddDays(lSuspendedDays);
            }

            return lContractEndDate;
        }

        /// <summary>
        /// The end date of a stop request, based on the first stoppable date and the stop day parameter.
        /// </summary>
        private DateTime ContractStopEndDate
        {
            get
            {
                // Stop day of the month from member_stopsubscription_day; zero or less means there
                // is no cut-off day in the month.
                var lStopDay = GetParameterValueNumeric("member_stopsubscription_day", OwnerId);

                // Without an end date, or with an end date before the first stoppable date, start from the first stoppable date
                var lFirstStoppableDate = FirstStoppableDate;
                // First case: the line has no end date or ends on or before the first stoppable
                // date, so the stop is based on the first stoppable date.
                if (EndDate == null || EndDate <= lFirstStoppableDate)
                {
                    // Past the cut-off day the stop moves a month: a first stoppable date of 20
                    // May with stop day 15 becomes 20 June, and the stop end is the day before, 19
                    // June.
                    if (lStopDay > 0 && lFirstStoppableDate.Day > lStopDay)
                    {
                        lFirstStoppableDate = lFirstStoppableDate.AddMonths(1);
                    }

                    var lContractStopEndDate = lFirstStoppableDate.AddDays(-1);
                    // When a closed line of the same subscription covers that stop end, the stop
                    // snaps to that line's end, so 19 June inside a line from 1 to 30 June gives
                    // 30 June and a paid period is not cut short.
                    foreach (MemberSubscription lSub in Member.Subscriptions.Items)
                    {
                        if (lSub.SubscriptionId == SubscriptionId &&
                            lSub.EndDate != null &&
                            lSub.BeginDate <= lContractStopEndDate &&
                            lSub.EndDate.Value >= lContractStopEndDate)
                        {
                            return lSub.EndDate == null ? lContractStopEndDate : lSub.EndDate.Value;
                        }
                    }

                    return lContractStopEndDate;
                }

                // So there is an end date, this would be the first allowable stop date
                if (EndDate == null)
                {
                    return DateTime.Today;
                }

                // Second case: the line ends after the first stoppable date, so its own end date
                // is the starting point, moved a month when today is past the stop day; 31 May
                // becomes 30 June because AddMonths clamps to the month's last day.
                var lAutoStopEnd = EndDate.Value;
                if (lStopDay > 0)
                {
                    if (this.ConnectedUser.Today.Day > lStopDay)
                    {
                        lAutoStopEnd = lAutoStopEnd.AddMonths(1);
                    }
                }

                // Same snapping as above: a covering closed line of this subscription gives its
                // end date, otherwise the computed date is returned.
                foreach (MemberSubscription lSub in Member.Subscriptions.Items)
                {
                    if (lSub.SubscriptionId == SubscriptionId &&
                        lSub.EndDate != null &&
                        lSub.BeginDate <= lAutoStopEnd &&
                        lSub.EndDate.Value >= lAutoStopEnd)
                    {
                        return lSub.EndDate == null ? lAutoStopEnd : lSub.EndDate.Value;
                    }
                }

                return lAutoStopEnd;
            }
        }

        /// <summary>
        /// Repeatedly moves the end date to the end of a line of this subscription that starts the
        /// day after it, ends later and has something paid. With a stop end of 30 June, a paid July
        /// line gives 31 July, and an unpaid August line then stops the walk. Each extension moves
        /// the date strictly later, so the loop ends.
        /// </summary>
        private DateTime ExtendToLastPaidLine(DateTime aEndDate)
        {
            var endDate = aEndDate;
            bool extended;
            do
            {
                extended = false;
                foreach (var row in Member.Subscriptions.Items)
                {
                    if (row.SubscriptionId != SubscriptionId || !row.EndDate.HasValue)
                    {
                        continue;
                    }

                    if (row.BeginDate.Date == endDate.Date.AddDays(1) &&
                        row.EndDate.Value.Date > endDate.Date &&
                        row.SubscriptionAmount - row.Remainder > 0M)
                    {
                        endDate = row.EndDate.Value;
                        extended = true;
                        // After every extension the scan restarts from the top of the list, so the
                        // order of lines in the member's list does not matter.
                        break;
                    }
                }
            } while (extended);

            return endDate;
        }

        /// <summary>
        /// Performs the stop: refuses when unpaid webshop items remain, sets the automatic end of
        /// each line covering the stop date, deletes lines beyond, publishes a cancellation event
        /// and sends the confirmation mail. No contract-end check is made here, unlike
        /// ShowStopMessage.
        /// </summary>
        public ReturnModel ExecuteStop()
        {
            var retModel = new ReturnModel();

            // Read once and reused, because ShowStopEndDate walks the member's line list and would
            // give a different answer after the deletes below.
            var lStopEndDate = ShowStopEndDate;

            if (GetParameterValue("member_stopsubscription_with_remainder", OwnerId) != "0" &&
                Member.UnpaidWebshopCountUntil(lStopEndDate) > 0)
            {
                retModel.Message = this.Member.Translate("msgStopSubscriptionWithRemainder");
                retModel.ReturnCode = ReturnCodes.Error;
                return retModel;
            }

            foreach (MemberSubscription lSub in Member.Subscriptions.Items)
            {
                if (lSub.SubscriptionId == SubscriptionId &&
                    lSub.EndDate != null &&
                    lSub.BeginDate <= lStopEndDate &&
                    lSub.EndDate.Value >= lStopEndDate)
                {
                    if (lSub.EndDate == null)
                    {
                        lSub.UpdateAutoEndDate(lStopEndDate, Member.FullName);
                    }
                    else
                    {
                        // The covering line gets its own end date as automatic end, which for a
                        // line from 1 to 30 June is 30 June even when the stop date falls in
                        // mid-June.
                        lSub.UpdateAutoEndDate(lSub.EndDate.Value, Member.FullName);
                    }
                }
            }

            // Passes this subscription id, this line's begin date and the stop end date to the
            // list's DeleteFutureLines, then refreshes the list so later reads no longer see the
            // removed lines.
            Member.Subscriptions.DeleteFutureLines(SubscriptionId, BeginDate, lStopEndDate, Member.FullName);
            Member.Subscriptions.Refresh();

            retModel.Message = Member.Translate("msgSubscriptionStopped", Subscription.Description, lStopEndDate.ToString("dd/MM/yyyy"));

            // Add automation hook - subscription stopped
            AutomationEventHub.PublishMembershipCancelledOnce(this.ConnectedUser, OwnerId, MemberId, SubscriptionId, Id, lStopEndDate);

            // Send the stop confirmation e-mail when a template is configured
            var lMailTemplateId = GetParameterValueNumeric("member_stopsubscription_mail_id");
            // The confirmation mail is only sent when the member has a valid address and the
            // configured template id is above zero and exists; both subject and body get the
            // description and the stop date in dd/MM/yyyy form.
            if (Member.HasValidEmail && lMailTemplateId > 0 && this.ConnectedUser.EmailTemplates.Contains(lMailTemplateId))
            {
                Template lMailTemplate = this.ConnectedUser.EmailTemplates.FindById(lMailTemplateId);
                var lMailBody = lMailTemplate.GetMessageForLanguage(Member.LanguageId);
                var lMailSubject = lMailTemplate.GetSubjectForLanguage(Member.LanguageId);
                // Replace tokens for both subject and message body
                lMailSubject = lMailSubject.Replace("[SUBSCRIPTIONSTOP]", Subscription.Description);
                lMailSubject = lMailSubject.Replace("[SUBSCRIPTIONSTOPDATE]", lStopEndDate.ToString("dd/MM/yyyy"));
                lMailSubject = lMailSubject.Replace("[MEMBERSUB]", Subscription.Description);
                lMailBody = lMailBody.Replace("[SUBSCRIPTIONSTOP]", Subscription.Description);
                lMailBody = lMailBody.Replace("[SUBSCRIPTIONSTOPDATE]", lStopEndDate.ToString("dd/MM/yyyy"));
                lMailBody = lMailBody.Replace("[MEMBERSUB]", Subscription.Description);
                Member.SendEmail(lMailSubject, lMailBody, "", templateId: lMailTemplateId, systemMessage: true, systemEmail: Member.Owner.Email);
            }

            return retModel;
        }

        /// <summary>
        /// A null pro rata reads as zero; the setter is in-memory only.
        /// </summary>
        public decimal ProRataAmount
        {
            get { return _row.Ispro_rataNull() ? decimal.Zero :  _row.pro_rata; }
            set { _row.pro_rata = value;}
        }

        /// <summary>
        /// A null options amount reads as zero; the setter is in-memory only.
        /// </summary>
        public decimal OptionsAmount
        {
            get { return _row.Isoptions_amountNull() ? decimal.Zero : _row.options_amount; }
            set { _row.options_amount = value; }
        }

        public int ActionId
        {
            // A null action id reads as 0, so callers test for "has an action" with a value above
            // zero.
            get { return _row.Isaction_idNull() ? 0 : _row.action_id; }
            set { _row.action_id = value; }
        }

        /// <summary>
        /// Applies a discount action to this line, returns true when the discount was applied
        /// </summary>
        public bool ApplyAction(ClubAction aAction)
        {
            // Checks run in order: the action must be valid for the member's birthday today, a
            // cost line needs the action linked to its subscription, and a settled line is
            // refused. Only then does the action's subscription scope decide.
            if (!aAction.IsValidForMemberBirthday(this.MemberId, this.Now))
            {
                return false;
            }

            if (this.SubscriptionType == SubType.Cost && !this.Subscription.ActionCodeLinked(aAction))
            {
                return false;
            }

            if (IsSettled)
            {
                return false;
            }

            if (aAction.ValidAllSubscriptions || this.Subscription.ActionCodeValid(aAction, MemberId))
            {
                // Swapping one action for another is only allowed while nothing is paid; the old
                // discount is first returned to the remainder and set to zero, so TotalAmount
                // below is the undiscounted total again (amount 60 with an old discount of 10 goes
                // from 50 back to 60).
                if (this.ActionId > 0)
                {
                    if (this.PaidAmount > 0M)
                    {
                        return false;
                    }

                    this.Remainder += this.ActionDiscount;
                    this.ActionDiscount = 0M;
                }

                // The discount is capped at what is still open and never goes below zero: a
                // computed discount of 15 on a remainder of 60 leaves 45, while on a remainder of
                // 10 it is cut to 10 and leaves 0.
                var lDiscount = Math.Min(aAction.CalculateDiscount(this.TotalAmount, this), Math.Max(0M, this.Remainder));
                this.Remainder -= lDiscount;
                this.ActionDiscount = lDiscount;
                this.ActionId = aAction.Id;

                // Remainder, action id and discount are written together with the current time, so
                // database and row agree after the call.
                using (var conn = this.ConnectedUser.GetConnection())
                {
                    DLMemberSubscriptions.UpdateActionDiscount(
                        conn,
                        Remainder,
                        ActionId,
                        ActionDiscount,
                        Now,
                        Id);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the amount that is paid up to now on this subscription line
        /// </summary>
        public decimal PaidAmount => this.ConnectedUser.RoundMoney(TotalAmount - Remainder);

        /// <summary>
        /// Returns true if nothing remains to be paid
        /// </summary>
        public bool IsSettled => Remainder < decimal.Zero || (Remainder == decimal.Zero && TotalAmount > decimal.Zero);

        /// <summary>
        /// Builds the text of an invoice line. A subscription invoice description wins and gets its
        /// [BEGIN] and [END] placeholders filled in dd-MM-yyyy form, with [END] empty on an open
        /// line.
        /// </summary>
        public string InvoiceLineText(string aDetailsType, string aShortText=null)
        {
            var lSubscription = this.Subscription;
            var lInvoiceDescription = lSubscription?.InvoiceDescription ?? string.Empty;
            if (lInvoiceDescription.Length > 0)
            {
                return lInvoiceDescription.Replace("[BEGIN]", BeginDate.ToString("dd-MM-yyyy"))
                    .Replace("[END]", EndDate.HasValue ? EndDate.Value.ToString("dd-MM-yyyy") : string.Empty);
            }
            var lSubscriptionDescription = lSubscription?.Description ?? string.Empty;

            // Details type "1" asks for the short form: the given short text, or the plain
            // description when none is given.
            if (aDetailsType == "1")
            {
                return aShortText ?? lSubscriptionDescription;
            }

            // Default form: description, begin date, the translated "to" plus the end date when
            // there is one, and the translated reference label followed by the pay sequence.
            var lInvoiceText = lSubscriptionDescription + ": " + BeginDate.ToString("dd-MM-yyyy");
            if (EndDate.HasValue)
            {
                lInvoiceText = lInvoiceText + " " + Translate("LBLTO") + " " + EndDate.Value.ToString("dd-MM-yyyy");
            }

            return lInvoiceText + $". {Translate("lblRef")} {Id}";
        }

        /// <summary>
        /// Takes the action off an unpaid line: the discount goes back into the remainder, both
        /// action columns become null (so ActionId reads 0 and ActionDiscount reads 0), and the new
        /// values are written. Lines with something paid or without an action are left alone and
        /// return false.
        /// </summary>
        public bool RemoveAction()
        {
            if (this.ActionId <= 0)
            {
                return false;
            }

            if (this.PaidAmount > 0M)
            {
                return false;
            }

            this.Remainder += this.ActionDiscount;
            this._row.Setaction_discountNull();
            this._row.Setaction_idNull();

            using (
                    var conn = this.ConnectedUser.GetConnection()
                    )
            {
                DLMemberSubscriptions.UpdateActionDiscount(
                    conn,
                    this.Remainder,
                    null,
                    null,
                    this.Now,
                    Id);
            }

            // Rewrites the reference with the current time after the action change.
            this.UpdateRef();
            return true;
        }

        /// <summary>
        /// The remainder of the options cannot be higher than the remainder
        /// </summary>
        public decimal OptionsRemainder
        {
            // When the column is null, the options share of the remainder is derived in proportion
            // and stored in the row: options 20 on a total of 100 with 50 open gives 10. A zero
            // total gives 0 to avoid dividing by zero. Reading the property therefore changes the
            // row.
            get
            {
                if (_row.Isoptions_remainderNull())
                {
                    if (this.TotalAmount == 0M)
                    {
                        _row.options_remainder = decimal.Zero;
                    }
                    else
                    {
                        _row.options_remainder = OptionsAmount * (Remainder / this.TotalAmount);
                    }
                }

                // The options part can never exceed the whole remainder; with 8 open and a stored
                // options remainder of 10, the row is lowered to 8.
                if (_row.options_remainder > Remainder)
                {
                    _row.options_remainder = Remainder;
                }
                return _row.options_remainder;
            }

        }

        public decimal Remainder
        {
            // A null remainder reads as zero, and a positive amount below one cent also reads as
            // zero (0.004 gives 0), so rounding leftovers do not keep a line open. Negative
            // values, meaning overpaid, pass through unchanged.
            get
            {
                if (_row.IsremainderNull())
                {
                    return decimal.Zero;
                }
                if (_row.remainder > decimal.Zero && _row.remainder < Convert.ToDecimal(0.01))
                {
                    return decimal.Zero;
                }
                
                return _row.remainder;
            }
            set { _row.remainder = value; }
        }

        /// <summary>
        /// The pay ref is a unique ref of a subscription, it can be changed but it should stay unique
        /// </summary>
        public string Reference
        {
            // Empty when null; the setter cuts the value to 50 characters. Nothing here checks
            // that the reference is unique.
            get { return _row.Ispay_refNull() ? string.Empty : _row.pay_ref; }
            set { _row.pay_ref = BusinessObject.Truncate(value, 50); }
        }

        public string Note
        {
            // Empty when null; the setter cuts the value to 255 characters, the same limit
            // UpdateSubscription applies.
            get { return _row.Ispay_noteNull() ? string.Empty : _row.pay_note; }
            set { _row.pay_note = BusinessObject.Truncate(value, 255); }
        }

        public int PayMethodId
        {
            get
            {
                // A negative pay_id reads as 0, so callers see "no pay method" instead of a
                // negative id.
                if (_row.pay_id < 0)
                {
                    return 0;
                }

                return _row.pay_id;
            }
            set { _row.pay_id = value; }
        }

        public int? ContractId
        {
            // Null when the line is not linked to a contract.
            get { return _row.Iscontract_idNull() ? (int?)null : _row.contract_id; }
            set { _row.contract_id = value.Value; }
        }

        /// <summary>
        /// Loaded on first read with one query for this pay sequence and kept afterwards; changes
        /// made through other instances are not seen until the cache is reset.
        /// </summary>
        public List<MemberOption> Options
        {
            get
            {
                if (mOptions == null)
                {
                    mOptions = new List<MemberOption>();
                    using (STMEMBERPAYOPTIONTableAdapter adap = this.ConnectedUser.TableAdapters.MemberPayoptionTableAdapter)
                    {
                        foreach (STMEMBERPAYOPTIONRow row in adap.GetData(this.Id))
                        {
                            mOptions.Add(new MemberOption(this.ConnectedUser, row));
                        }
                    }
                }

                return mOptions;
            }
        }

        /// <summary>
        /// Fills the options cache of many lines with a few batched queries instead of one query
        /// per line. Null entries and lines that already have options are skipped, and lines
        /// without any option rows get an empty list, which marks them as loaded.
        /// </summary>
        public static void PreloadOptions(ConnectedUser aConnectedUser, IEnumerable<MemberSubscription> aSubscriptions)
        {
            var optionsBySubscriptionId = new Dictionary<int, List<MemberOption>>();
            var subscriptionsWithoutOptions = new List<MemberSubscription>();
            foreach (var subscription in aSubscriptions)
            {
                if (subscription == null || subscription.mOptions != null)
                {
                    continue;
                }

                subscriptionsWithoutOptions.Add(subscription);
                // Several instances for the same pay sequence share one bucket, so their options
                // are read only once.
                if (!optionsBySubscriptionId.ContainsKey(subscription.Id))
                {
                    optionsBySubscriptionId[subscription.Id] = new List<MemberOption>();
                }
            }

            if (optionsBySubscriptionId.Count == 0)
            {
                return;
            }

            var subscriptionIds = optionsBySubscriptionId.Keys.ToList();
            using (var adap = aConnectedUser.TableAdapters.MemberPayoptionTableAdapter)
            {
                for (int i = 0; i < subscriptionIds.Count; i += OptionsPreloadChunkSize)
                {
                    var chunk = subscriptionIds.GetRange(i, Math.Min(OptionsPreloadChunkSize, subscriptionIds.Count - i));
                    // Each batch passes its ids as one comma-separated string; rows for a pay
                    // sequence that was not asked for are ignored.
                    foreach (STMEMBERPAYOPTIONRow row in adap.GetDataByPaySequences(string.Join(",", chunk)))
                    {
                        if (optionsBySubscriptionId.TryGetValue(row.pay_sequence_no, out var options))
                        {
                            options.Add(new MemberOption(aConnectedUser, row));
                        }
                    }
                }
            }

            foreach (var subscription in subscriptionsWithoutOptions)
            {
                // Every instance gets its own copy of the list, so changing one instance's options
                // does not change another instance's list.
                subscription.mOptions = optionsBySubscriptionId[subscription.Id].ToList();
            }
        }

        public bool HasOption(int id)
        {
            foreach (MemberOption o in Options)
            {
                if (o.OptionId == id)
                {
                    return true;
                }
            }
            return false;
        }

       /// <summary>
       /// Inserts one option row and returns 0. Without the recalculation flag neither the cached
       /// Options list nor the line's options amount and remainder change; with it,
       /// RecalculateOptions reloads the options and updates the totals in the database.
       /// </summary>
       public int AddOption(decimal aAmount, int aOptionId, string aCreatedBy, bool aRecalulateTotalOptionsAmount = false)
        {
            using (STMEMBERPAYOPTIONTableAdapter adap = this.TableAdapters.MemberPayoptionTableAdapter)
            {
                adap.Insert(Id, aOptionId, null, aAmount, Now, aCreatedBy);
                if (aRecalulateTotalOptionsAmount)
                {
                    this.RecalculateOptions();
                }
                return 0;
             }
        }

        /// <summary>
        /// Removes every option row, then RecalculateOptions writes the database totals for a line
        /// without options. The in-memory row is adjusted afterwards here: options 20 with a
        /// remainder of 80 leave a row remainder of 60.
        /// </summary>
        public int DeleteOptions()
        {
            using (var conn = this.ConnectedUser.GetConnection())
            {
               DLMemberSubscriptionOptions.DeleteByPaySequenceNo(
                   conn,
                   this.Id);
            }

            mOptions = null;

            // The old options amount is captured before recalculation because the in-memory row is
            // what RecalculateOptions reads.
            decimal lOptionsAmount = OptionsAmount;
            RecalculateOptions();
            _row.remainder = Remainder - lOptionsAmount;
            // The options fields are only zeroed when the options remainder equals the old options
            // amount, meaning no option part had been paid yet.
            if (OptionsRemainder - lOptionsAmount == 0.0M)
            {
                _row.options_amount = 00.0M;
                _row.options_remainder = 0.0M;
            }
            return 0;
        }

        /// <summary>
        /// Deletes one option and recomputes the database totals; the in-memory row keeps its
        /// previous amounts until the line is reloaded.
        /// </summary>
        public int DeleteOption(int optionid)
        {
            using (var conn = this.ConnectedUser.GetConnection())
            {
                DLMemberSubscriptionOptions.DeleteOption(
                    conn,
                    this.Id,
                    optionid);
            }

            mOptions = null;

            RecalculateOptions();
            return 0;
        }

        /// <summary>
        /// Sums the subscription amounts of the reloaded options and shifts the options remainder
        /// and the remainder by the change in options total. Options 20 with an options remainder
        /// of 20 and a remainder of 80, replaced by options worth 30, give 30 and 90. Only the
        /// database is written; the in-memory row is not updated.
        /// </summary>
        private void RecalculateOptions()
        {
            mOptions = null; // Force a reload of the options collection
            decimal lOptionValues = decimal.Zero;
            foreach (MemberOption lOption in Options)
            {
                if (lOption.HasSubscriptionAmount)
                {
                    lOptionValues += lOption.SubscriptionAmount;
                }
            }
            decimal lprevOptionsAmount = OptionsAmount;
            decimal lOptionsRemainder = OptionsRemainder - lprevOptionsAmount + lOptionValues;

            using (STMEMBERPAYTableAdapter adap = this.TableAdapters.MemberPayTableAdapter)
            {

                adap.UpdateOptionsAmount( lOptionValues, lOptionsRemainder, Id);
                adap.UpdateRemainder( Remainder - lprevOptionsAmount + lOptionValues, lOptionsRemainder, Now, Id);
            }
        }

        /// <summary>
        /// The total amount of visits the subscription holds
        /// </summary>
        public int? MaxVisits => _row.Ismax_visitsNull() ? (int?)null : _row.max_visits;

        /// <summary>
        /// the amount of visits left ( or credits left in case of yield management)
        /// </summary>
        public int? MaxVisitsLeft
        {
            // Null means the line does not count visits; the setter takes .Value, so it expects a
            // value.
            get { return _row.Ismax_visits_leftNull() ? (int?)null : _row.max_visits_left; }
            set { _row.max_visits_left = value.Value; }
        }

        /// <summary>
        /// Returns <c>true</c> if the line holds visits: visit cards, and
        /// memberships with visits whose subscription has period credits.
        /// </summary>
        public bool HoldsVisits
        {
            // Visit cards always hold visits; an ordinary subscription only does when it has a
            // maximum and its subscription uses period credits for this owner.
            get
            {
                if (SubscriptionType == SubType.VisitsLimited)
                {
                    return true;
                }

                if (SubscriptionType == SubType.Subscription && MaxVisits.HasValue)
                {
                    return Subscription.HasPeriodCredits(OwnerId);
                }

                return false;
            }
        }
        #endregion

        #region " Public methods that act on member subscriptions "
        #region " (Un)delete operations  "

        /// <summary>
        /// Delete this member pay record
        ///   - Calls the member subscriptions delete function which relies upon the deleted field for resolving a member's subscriptions
        /// </summary>
        public ReturnModel Delete(string aEmployee)
        {
            // Deletion goes through a fresh MemberSubscriptions list for this member, which
            // resolves the member's lines using the deleted field, as described above.
            MemberSubscriptions memberSubscriptions = new MemberSubscriptions(this.ConnectedUser, this.Member);
            return memberSubscriptions.Delete(this.Id, aEmployee, this.OwnerId);
        }

        /// <summary>
        /// Remove a hidden line of a subscription that was sold in the webshop and is still awaiting payment.
        /// Also removes the hidden follow-up line of the next period.
        /// </summary>
        /// <returns>True when the line was removed; false when it is not hidden or is linked to an order.</returns>
        public bool DiscardUnpaidWebshopLine(string aDeletedBy)
        {
            // Only hidden lines can be discarded; a visible line returns false straight away.
            if (!Deleted.HasValue)
            {
                return false;
            }

            // A line referenced by an order item of type UNPAIDSUBSCRIPTION belongs to an order
            // and is kept.
            using (var conn = this.ConnectedUser.GetConnection())
            using (var cmd = new SqlCommand(
                       @"SELECT COUNT(*) FROM Pos.STORDERITEM oi
                         JOIN Pos.STORDER o ON o.order_id = oi.order_id
                         WHERE oi.item_id = @pay_sequence AND oi.item_type = 'UNPAIDSUBSCRIPTION'",
                       conn))
            {
                cmd.Parameters.AddWithValue("@pay_sequence", Id);
                if ((int)cmd.ExecuteScalar() > 0)
                {
                    return false;
                }
            }

            // The follow-up line is resolved before this line is deleted, and it is only deleted
            // when it is hidden as well, so a visible follow-up line survives.
            var nextLine = NextPeriodSubscription;
            Delete(aDeletedBy);
            if (nextLine != null && nextLine.Deleted.HasValue)
            {
                nextLine.Delete(aDeletedBy);
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Pays whatever is still open, with this line's owner passed on as the owner of the
        /// payment.
        /// </summary>
        public void SetPaid(PayMethod aPayMethod, int aClubId, string aEmployee, DateTime aPOSDate, string aNote = "",
            int? aBatchId = null, string aHistoryType = "", int? aCouponId = null, int? aOrderId = null, int aBillId = 0)
        {
            AddPayment(aPayMethod, OwnerId, aEmployee, Remainder, aPOSDate, aNote, aBatchId, aHistoryType, aCouponId: aCouponId, aOrderId: aOrderId, aBillId: aBillId);
        }

        /// <summary>
        /// Reverses everything paid so far with one negative payment of total minus remainder; when
        /// nothing is paid the call does nothing.
        /// </summary>
        public void SetUnPaid(PayMethod aPayMethod, int aClubId, string aEmployee, string aNote = "", int? aBatchId = null, string aHistoryType = "", int aBillId = 0, DateTime? posdate = null)
        {
            var lTotalpaid = TotalAmount - Remainder;
            if (lTotalpaid == 0)
            {
                return;
            }

            // With no date given, the reversal is dated now but never before the latest positive
            // payment on this line: if that was logged tomorrow, the reversal takes tomorrow's
            // timestamp.
            DateTime lUnpaidDate = posdate ?? Now;
            if (!posdate.HasValue)
            {
                var lLastPaidDate = GetLastPaidPosDate();
                if (lLastPaidDate.HasValue && lLastPaidDate.Value > lUnpaidDate)
                {
                    lUnpaidDate = lLastPaidDate.Value;
                }
            }

            AddPayment(aPayMethod, OwnerId, aEmployee, -1 * lTotalpaid, lUnpaidDate, aNote, aBatchId, aHistoryType, null, false, null, null, 0, null, aBillId);
        }

        /// <summary>
        /// Returns the creation time of the most recent positive POS amount on this pay sequence,
        /// or null when there is none.
        /// </summary>
        private DateTime? GetLastPaidPosDate()
        {
            using (var conn = this.ConnectedUser.GetConnection())
            using (var cmd = new SqlCommand(
                @"SELECT MAX(created_on) FROM Member.STMEMBERPOS WHERE sub_pay_sequence = @pay_sequence AND amount > 0",
                conn))
            {
                cmd.Parameters.AddWithValue("@pay_sequence", Id);
                var result = cmd.ExecuteScalar();
                return result == null || result == DBNull.Value ? (DateTime?)null : (DateTime)result;
            }
        }

        #region ” Employee sale mail ”

        /// <summary>
        /// Returns true when a sale-confirmation e-mail should be sent for this subscription.
        /// </summary>
        public static bool HasSaleMail(ConnectedUser aConnectedUser, int aSubscriptionId, int aOwnerId)
        {
            // The sale mail is configured as a semicolon list of subscription ids in
            // subscription_sale_mail_sub_ids. Spaces are removed and the list is wrapped in
            // semicolons so an id matches whole: "5; 12;30" becomes ";5;12;30;", which contains
            // ";12;" but not ";2;".
            if (aConnectedUser == null || aSubscriptionId <= 0)
            {
                return false;
            }

            var ids = (aConnectedUser.GetParameterValue("subscription_sale_mail_sub_ids", aOwnerId) ?? string.Empty).Replace(" ", string.Empty);
            if (!(";" + ids + ";").Contains(";" + aSubscriptionId + ";"))
            {
                return false;
            }

            // A configured id also needs a sale mail template for the connected user's culture and
            // this owner.
            return aConnectedUser.EmailTemplates.GetTemplateId("subscription_sale_mail_id", aConnectedUser.CultureId, false, aOwnerId) > 0;
        }

        /// <summary>
        /// Sends the sale-confirmation e-mail when it is configured for this subscription.
        /// </summary>
        public void SendSaleMail()
        {
            // Sends the sale confirmation when configured; any exception is logged, so a failing
            // mail does not break the payment that triggered it.
            try
            {
                if (!HasSaleMail(this.ConnectedUser, this.SubscriptionId, OwnerId))
                {
                    return;
                }

                var member = Member;
                if (member == null || !member.HasValidEmail)
                {
                    return;
                }

                var langId = member.LanguageId;
                // The template is looked up again in the member's own language, which can differ
                // from the culture checked in HasSaleMail.
                var templateId = this.ConnectedUser.EmailTemplates.GetTemplateId("subscription_sale_mail_id", langId, false, OwnerId);
                if (templateId <= 0)
                {
                    return;
                }

                var template = this.ConnectedUser.EmailTemplates.FindById(templateId);
                var subject = FillSaleTokens(template.GetSubjectForLanguage(langId), langId);
                var body = FillSaleTokens(template.GetMessageForLanguage(langId), langId);
                member.SendEmail(subject, body, "", null, "", null, OwnerId, true, "", templateId);
            }
            catch (Exception ex)
            {
                InsertLoggingError(ex, "SendSaleMail", "");
            }
        }

        /// <summary>
        /// Fills the sale mail tokens; a null or empty text comes back as an empty string. Begin
        /// and end dates use dd/MM/yyyy, an open line gives an empty end, and visits left are empty
        /// when the line does not count visits.
        /// </summary>
        private string FillSaleTokens(string aText, string aLanguage)
        {
            if (string.IsNullOrEmpty(aText))
            {
                return aText ?? string.Empty;
            }

            var begin = BeginDate.ToString("dd/MM/yyyy");
            var end = EndDate.HasValue ? EndDate.Value.ToString("dd/MM/yyyy") : string.Empty;
            return aText
                .Replace("[MEMBERSUB]", this.Subscription?.DescriptionTranslation(aLanguage) ?? string.Empty)
                .Replace("[MEMBERSUBVALIDSTART]", begin)
                .Replace("[MEMBERSUBSTARTDATE]", begin)
                .Replace("[MEMBERSUBVALIDUNTIL]", end)
                .Replace("[MEMBERSUBENDDATE]", end)
                .Replace("[MEMBERVISITSLEFT]", MaxVisitsLeft.HasValue ? MaxVisitsLeft.Value.ToString() : string.Empty)
                .Replace("[VISITSLEFT]", MaxVisitsLeft.HasValue ? MaxVisitsLeft.Value.ToString() : string.Empty);
        }
        #endregion

        /// <summary>
        /// Books one payment, or a reversal when the amount is negative, on this line. A zero
        /// amount returns null without writing anything. Unless aOnlyAdd is set the remainder is
        /// lowered, history is logged and follow-up actions run; in every case a POS line is
        /// written with its VAT split, and the split is returned.
        /// </summary>
        public SubscriptionVatSplit AddPayment(PayMethod aPayMethod, int aOwnerId, string aEmployee,
            decimal aPaidAmount, DateTime aPOSDate, string aNote = "",
            int? aBatchId = null, string aHistoryType = "", DateTime? aPlannedBankDate = null, bool aOnlyAdd = false, int? aCouponId = null, int? aOrderId = null, int aPosPointId = 0, int? aTransactionId = null, int aBillId = 0, int? aCreditSequence = null)
        {

            if (aPaidAmount == decimal.Zero)
            {
                return null;
            }

            // The POS line counts as revenue when the subscription is revenue, unless the pay
            // method is not revenue.
            bool lLineIsRevenue = Subscription.Revenue;
            int lPayMethodId = 0;
            if (aPayMethod != null)
            {
                if (!aPayMethod.IsRevenue)
                {
                    lLineIsRevenue = false;
                }
                lPayMethodId = aPayMethod.Id;
            }

            decimal? lVatAdditionalAmount = null;
            decimal? lVat1 = null;
            decimal? lVatAdditionalAmount2 = null;
            decimal? lVat2 = null;
            decimal lOptionsAmount = decimal.Zero;

            decimal lOptionsTotInclVat = decimal.Zero;
            // The options are only loaded when the line has an options amount or options
            // remainder.
            if (OptionsAmount != 0M || OptionsRemainder != 0M) {
                foreach (var o in Options)
                {
                    lOptionsTotInclVat += o.Amount;
                }
            }

            // lValue is the fraction of each option's full price that this payment covers. With
            // options total 20, options remainder 10, remainder 50 and a payment of 25, it is
            // 10/20 × 25/50 = 0.25, so 5 of the payment belongs to the options.
            if (lOptionsTotInclVat != decimal.Zero)
            {
                decimal lValue = decimal.Zero;
                // When either the options remainder or the remainder is zero, the fraction starts
                // from the options amount; a negative payment on a line with nothing open flips
                // the sign so the options part is reversed too.
                if (OptionsRemainder == decimal.Zero || Remainder == decimal.Zero)
                {
                    lValue = OptionsAmount / lOptionsTotInclVat;
                    if (Remainder != decimal.Zero)
                    {
                        lValue = lValue * aPaidAmount / Remainder;
                    }
                    else if (aPaidAmount < decimal.Zero)
                    {
                        lValue = lValue * -1;
                    }
                }
                else
                {
                    lValue = OptionsRemainder / lOptionsTotInclVat;
                    lValue = lValue * aPaidAmount / Remainder;
                }
                // Option parts are grouped by VAT rate: the first option's rate becomes rate 1, a
                // later option with another rate fills rate 2, and options matching an existing
                // rate are added to it.
                foreach (MemberOption lOption in Options)
                {
                    var lVat = Subscription.get_GetOptionVat(lOption.OptionId, OwnerId);
                    if (lVatAdditionalAmount == null && lVatAdditionalAmount2 == null)
                    {
                        lVatAdditionalAmount = lOption.Amount * lValue;
                        lVat1 = lVat;
                        lOptionsAmount += lOption.Amount * lValue;
                    }
                    else if (lVatAdditionalAmount != null && lVat1 == lVat)
                    {
                        lVatAdditionalAmount = lVatAdditionalAmount + (lOption.Amount * lValue);
                        lOptionsAmount += lOption.Amount * lValue;
                    }
                    else if (lVatAdditionalAmount2 == null || lVat2 == lVat)
                    {
                        if (lVatAdditionalAmount2 == null)
                        {
                            lVatAdditionalAmount2 = decimal.Zero;
                        }

                        lVatAdditionalAmount2 = lVatAdditionalAmount2 + (lOption.Amount * lValue);
                        lVat2 = lVat;
                        lOptionsAmount += lOption.Amount * lValue;
                    }
                }

            }
            else if (OptionsAmount != decimal.Zero)
            {
                // When the options have no amounts but the line has an options amount, the whole
                // options amount is booked at the first option's VAT rate; with no option rows the
                // loop body does not run and nothing is booked.
                foreach (MemberOption lOption in Options)
                {
                    var lVat = Subscription.get_GetOptionVat(lOption.OptionId, OwnerId);
                    lVatAdditionalAmount = OptionsAmount;
                    lVat1 = lVat;
                    lOptionsAmount += OptionsAmount;
                    break;
                }

                
            }

            // Still something to pay
            if (string.IsNullOrEmpty(aHistoryType ?? string.Empty))
            {
                aHistoryType = this.ConnectedUser.LanguageResources.Translate("lblremainder");
            }

            if (!aOnlyAdd)
            {
                // The remainder before the payment is kept so the paid transition can be detected
                // below.
                var tRemainder = this.Remainder;
                using (var adap = this.TableAdapters.MemberPayhistoryTableAdapter)
                {
                    adap.InsertLog(
                        MemberId,
                        aEmployee,
                        Id,
                        aHistoryType,
                        this.ConnectedUser.RoundMoneyCurrency(Remainder),
                        this.ConnectedUser.RoundMoneyCurrency(Remainder - aPaidAmount),
                        OwnerId,
                        Now);

                    // The options remainder is lowered first, while OptionsRemainder still caps
                    // against the old remainder, and then the remainder itself; the database is
                    // updated right after.
                    _row.options_remainder = OptionsRemainder - lOptionsAmount;
                    _row.remainder = Remainder - aPaidAmount;
                    using (var tableAdapter = this.TableAdapters.MemberPayTableAdapter)
                    {
                        tableAdapter.UpdateRemainder(Remainder, OptionsRemainder, Now, Id);
                        if (aPaidAmount > decimal.Zero)
                        {
                            // Only positive payments shrink or remove open POS table lines.
                            SyncOpenTabLines();
                        }
                        // InvoicePaid is published for every positive payment that leaves 0.01 or
                        // less open, including an extra payment on a line that was already
                        // settled.
                        if (aPaidAmount > decimal.Zero && Remainder <= 0.01M)
                        {
                            AutomationEventHub.Publish(
                                ConnectedUser,
                                OwnerId,
                                AutomationTriggerType.InvoicePaid,
                                MemberId,
                                $"{{\"subId\":{SubscriptionId},\"sequence\":{Id}}}");
                        }

                        // The sale mail and the referral check only run on the transition from
                        // open to paid: a remainder of 40 paid with 40 triggers them, while an
                        // extra 5 on a line already at 0 does not.
                        if (aPaidAmount > decimal.Zero && tRemainder > 0.01M && Remainder <= 0.01M)
                        {
                            SendSaleMail();
                            if (new EngagementService(ConnectedUser).IsEnabled(OwnerId))
                            {
                                new ReferralService(ConnectedUser).CheckMember(MemberId);
                            }
                        }
                    }
                }
            }
            decimal? vatAdditionalAmount;

            decimal? vatAdditionalAmount2 = null;

            decimal? vat2 = null;

            // When the subscription has a second cost VAT amount, the non-option part of the
            // payment is split by the subscription's default VAT shares: with 80 of 100 at rate 1
            // and 20 at rate 2, a payment of 50 gives 40 and 10. Otherwise the whole non-option
            // part goes to rate 1.
            if (Subscription.DefaultCostVat2.HasValue && Subscription.DefaultCostVat2 != decimal.Zero)
            {
                decimal vat1Calc = decimal.One;
                decimal vat2Calc = decimal.One;

                if (Subscription.DefaultCostTotal != decimal.Zero)
                {
                    vat1Calc = (decimal)(Subscription.DefaultCostVat1 / Subscription.DefaultCostTotal);
                    vat2Calc = (decimal)(Subscription.DefaultCostVat2 / Subscription.DefaultCostTotal);
                }
                
                vatAdditionalAmount = vat1Calc * (aPaidAmount - lOptionsAmount);
                vatAdditionalAmount2 = vat2Calc * (aPaidAmount - lOptionsAmount);
                vat2 = Subscription.Vat2;
            }
            else
            {
                vatAdditionalAmount = aPaidAmount - lOptionsAmount;
            }

            // The option groups are merged into the base split: an option rate equal to the
            // subscription's Vat1 joins amount 1, one equal to Vat2 joins amount 2, and another
            // rate becomes rate 2 only when no second rate exists yet.
            if (lOptionsAmount != decimal.Zero)
            {
                if (lVat1 != null)
                {
                    if (lVat1 == Subscription.Vat1)
                    {
                        vatAdditionalAmount = vatAdditionalAmount + lVatAdditionalAmount;
                    }
                    else if (lVat1 == Subscription.Vat2)
                    {
                        if (vatAdditionalAmount2 == null)
                        {
                            vatAdditionalAmount2 = decimal.Zero;
                        }

                        vatAdditionalAmount2 = vatAdditionalAmount2 + lVatAdditionalAmount;
                        vat2 = Subscription.Vat2;
                    }
                    else if (vat2 == null)
                    {
                        if (vatAdditionalAmount2 == null)
                        {
                            vatAdditionalAmount2 = decimal.Zero;
                            vat2 = decimal.Zero;
                        }

                        vat2 = lVat1;
                        vatAdditionalAmount2 = vatAdditionalAmount2 + lVatAdditionalAmount;
                    }
                }

                if (lVat2 != null)
                {
                    if (lVat2 == Subscription.Vat1)
                    {
                        vatAdditionalAmount = vatAdditionalAmount + lVatAdditionalAmount2;
                    }
                    else if (lVat2 == Subscription.Vat2)
                    {
                        if (vatAdditionalAmount2 == null)
                        {
                            vatAdditionalAmount2 = decimal.Zero;
                        }

                        vat2 = Subscription.Vat2;
                        vatAdditionalAmount2 = vatAdditionalAmount2 + lVatAdditionalAmount2;
                    }
                    else if (vat2 == null)
                    {
                        if (vatAdditionalAmount2 == null)
                        {
                            vatAdditionalAmount2 = decimal.Zero;
                            vat2 = decimal.Zero;
                        }

                        vat2 = lVat2;
                        vatAdditionalAmount2 = vatAdditionalAmount2 + lVatAdditionalAmount2;
                    }
                }

            }

            // Makes sure the payment belongs to a bill, creating or reusing one as BillFactory
            // decides, and the returned id is stored on the POS line.
            aBillId = this.ConnectedUser.BillFactory.EnsureBillForLine(aBillId, MemberId, aPosPointId, aOwnerId, aEmployee, aPaidAmount, lPayMethodId, aPOSDate);

            using (var pos = this.TableAdapters.MemberPosTableAdapter)
            {
                pos.InsertItem(
                    MemberId,
                    aPaidAmount,
                    aPOSDate,
                    aCreditSequence,
                    lPayMethodId,
                    aPosPointId,
                    0,
                    Subscription.Description,
                    1,
                    aNote,
                    aEmployee,
                    lLineIsRevenue,
                    Id,
                    Subscription.RevenueId,
                    Subscription.Vat1,
                    string.Empty,
                    aOwnerId,
                    aBatchId,
                    null,
                    aPlannedBankDate,
                    null,
                    vatAdditionalAmount,
                    vatAdditionalAmount2,
                    vat2,
                    null,
                    null,
                    aOrderId,
                    aCouponId,
                    null,
                    aTransactionId,
                    aBillId,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null);


                if (!aOnlyAdd)
                {
                    // Loyalty points are only given for a real payment, not for aOnlyAdd bookings;
                    // the member's token cache is refreshed in both cases.
                    this.Member.AddPointsForSubscriptionPayment(aPaidAmount, Subscription.Description, aEmployee);
                }
                this.Member.RefreshTokenCaching();

                // The returned split reports nulls as zero, so a payment without a second rate
                // shows Amount2 and Vat2 as 0.
                SubscriptionVatSplit pdf = new SubscriptionVatSplit { Amount1 = vatAdditionalAmount ?? 0, Vat1 = Subscription.Vat1 ?? 0, Amount2 = vatAdditionalAmount2 ?? 0, Vat2 = vat2 ?? 0 };

                return pdf;
            }
        }

        public DLMember.STMEMBERPAYHISTORYDataTable GetHistory()
        {
            using (var adap = this.TableAdapters.MemberPayhistoryTableAdapter)
            {
                return adap.GetData(Id);
            }
        }

        /// <summary>
        /// An empty chargeback id returns false; otherwise it counts purchases on this line whose
        /// note matches the id.
        /// </summary>
        public bool HasChargebackPayment(string aChargebackId)
        {
            if (string.IsNullOrEmpty(aChargebackId))
            {
                return false;
            }

            using (var conn = this.ConnectedUser.GetConnection())
            {
                var lCount = DLMemberPurchases.CountBySubAndNote(conn, Id, aChargebackId);
                return lCount > 0;
            }
        }

        public List<MemberPayment> Payments()
        {
            List<MemberPayment> retVal = new List<MemberPayment>();
            // Copies the loaded payments of this pay sequence into a new list.
            MemberPayments lList = new MemberPayments(this.ConnectedUser, Id);
            foreach (MemberPayment p in lList.Items)
            {
                retVal.Add(p);
            }

            return retVal;
        }

        public Member Member
        {
            get
            {
                // The member is loaded once on first use and then shared by every member method of
                // this line.
                if (mMember == null)
                {
                    mMember = new Member(this.ConnectedUser, this.MemberId, false, 0);
                }
                return mMember;
            }
        }

        public void UpdateRef(string aCreatedBy="")
        {
            using (
                    var conn = this.ConnectedUser.GetConnection()
                    )
            {
                // Writes the current Reference together with the current time to the database.
                DLMemberSubscriptions.UpdateRef(
                    conn,
                    Reference,
                    Now,
                    Id);
            }
        }

        /// <summary>
        /// Negative ids are ignored, and so are coupon pay methods, which cannot become a line's
        /// pay method; 0 is accepted and clears the pay method. The row is changed first and then
        /// written.
        /// </summary>
        public void UpdatePayMethodId(int aPayMethodId)
        {
            if (aPayMethodId < 0)
            {
                return;
            }

            if (aPayMethodId > 0)
            {
                if (this.ConnectedUser.PayMethods.FindById(aPayMethodId)?.IsCoupon ?? false)
                {
                    return;
                }
            }
            
            _row.pay_id = aPayMethodId;
            using (STMEMBERPAYTableAdapter adap = this.TableAdapters.MemberPayTableAdapter)
            {
                adap.UpdatePayId(PayMethodId, this.Id);
            }
        }

        /// <summary>
        /// Changes the automatic end date, logs the change in history, writes it, carries it over
        /// to following lines of an auto-extending run and publishes a cancellation event when a
        /// stop is newly set.
        /// </summary>
        public void UpdateAutoEndDate(DateTime? aAutoEndDate, string aUpdatedBy)
        {
            var lFieldDescription = Translate("lblenddate");
            // A cancellation is a new automatic end on an auto-extending line that had none; this
            // is worked out before the row changes, because AutoEndDate reads the row.
            var lTriggerCancellation = aAutoEndDate.HasValue && !AutoEndDate.HasValue && AutoExtend;

            // History is only written when the date actually changes (compared as dates, ignoring
            // time), in one of three forms: cleared, newly set, or changed from one date to
            // another.
            if ((aAutoEndDate.HasValue && !AutoEndDate.HasValue) || (!aAutoEndDate.HasValue && AutoEndDate.HasValue) || (aAutoEndDate.HasValue && AutoEndDate.HasValue && aAutoEndDate.Value.Date != AutoEndDate.Value.Date))
            {
                using (var adap = this.TableAdapters.MemberPayhistoryTableAdapter)
                {
                    if (!aAutoEndDate.HasValue)
                    {
                        adap.InsertLog(Member.MemberId, aUpdatedBy, Id, lFieldDescription, AutoEndDate.Value.Date.ToShortDateString(), "", OwnerId, Now);
                    }
                    else if (!AutoEndDate.HasValue)
                    {
                        adap.InsertLog(Member.MemberId, aUpdatedBy, Id, lFieldDescription, "", aAutoEndDate.Value.Date.ToShortDateString(), OwnerId, Now);
                    }
                    else
                    {
                        adap.InsertLog(Member.MemberId, aUpdatedBy, Id, lFieldDescription, AutoEndDate.Value.Date.ToShortDateString(), aAutoEndDate.Value.Date.ToShortDateString(), OwnerId, Now);
                    }
                }
            }

            // The old value is kept for FollowEndDateInLaterLines, which uses it to recognise
            // lines that carried the old stop.
            var lOldAutoEnd = AutoEndDate;
            if (aAutoEndDate.HasValue)
            {
                _row.auto_end = aAutoEndDate.Value;
            }
            else
            {
                _row.Setauto_endNull();
            }

            using (var conn = this.ConnectedUser.GetConnection())
            {
                DLMemberSubscriptions.UpdateAutoEnd(
                    conn,
                    aAutoEndDate,
                    Now,
                    Id);
            }

            if (AutoExtend)
            {
                FollowEndDateInLaterLines(lOldAutoEnd, aAutoEndDate);
            }

            // Publish automation event for subscription cancellation (auto-end date set)
            if (lTriggerCancellation)
            {
                AutomationEventHub.PublishMembershipCancelledOnce(this.ConnectedUser, OwnerId, MemberId, SubscriptionId, Id, aAutoEndDate.Value.Date);
            }
        }

        /// <summary>
        /// Same row and database write as UpdateAutoEndDate but without history, propagation or
        /// events; used when a stop is copied onto following lines.
        /// </summary>
        public void SetAutoEndWithoutLog(DateTime? aAutoEndDate)
        {
            if (aAutoEndDate.HasValue)
            {
                _row.auto_end = aAutoEndDate.Value;
            }
            else
            {
                _row.Setauto_endNull();
            }

            using (var conn = this.ConnectedUser.GetConnection())
            {
                DLMemberSubscriptions.UpdateAutoEnd(
                    conn,
                    aAutoEndDate,
                    Now,
                    Id);
            }
        }

        /// <summary>
        /// Walks forward through the run of visible, auto-extending lines of this subscription,
        /// each beginning the day after the current end, and gives them the new automatic end. The
        /// walk stops when no such line exists or the next one does not end later. Errors are
        /// logged, not thrown.
        /// </summary>
        private void FollowEndDateInLaterLines(DateTime? aOldAutoEnd, DateTime? aNewAutoEnd)
        {
            var lOldAutoEndDate = aOldAutoEnd?.Date;
            var lNewAutoEndDate = aNewAutoEnd?.Date;
            if (lOldAutoEndDate == lNewAutoEndDate)
            {
                return;
            }

            try
            {
                var lCurrentLineEnd = EndDate;
                bool lExtended;
                do
                {
                    lExtended = false;
                    if (!lCurrentLineEnd.HasValue)
                    {
                        break;
                    }

                    foreach (MemberSubscription lLine in Member.Subscriptions.Items)
                    {
                        if (lLine.Id == Id || lLine.SubscriptionId != SubscriptionId || lLine.Deleted.HasValue || !lLine.AutoExtend)
                        {
                            continue;
                        }

                        if (lLine.BeginDate.Date != lCurrentLineEnd.Value.Date.AddDays(1))
                        {
                            continue;
                        }

                        var lFollowingAutoEnd = lLine.AutoEndDate?.Date;
                        // A following line takes the new date when it carried the old one, or when
                        // the new date is earlier than its own or it had none; a line already
                        // stopping earlier than the new date keeps its own stop.
                        var lFollowsCurrentStop = (lFollowingAutoEnd == lOldAutoEndDate) ||
                                                   (aNewAutoEnd.HasValue && (!lFollowingAutoEnd.HasValue || lFollowingAutoEnd.Value > aNewAutoEnd.Value.Date));
                        if (lFollowsCurrentStop)
                        {
                            lLine.SetAutoEndWithoutLog(aNewAutoEnd?.Date);
                        }

                        if (lLine.EndDate.HasValue && lLine.EndDate.Value.Date > lCurrentLineEnd.Value.Date)
                        {
                            lCurrentLineEnd = lLine.EndDate;
                            lExtended = true;
                        }

                        // Only the first matching line in list order is followed per step; the
                        // loop then continues from that line's end.
                        break;
                    }
                } while (lExtended);
            }
            catch (Exception ex)
            {
                InsertLoggingError(ex, "FollowEndDateInLaterLines", "");
            }
        }

        /// <summary>
        /// Deletes lines that fall after a stop that was moved earlier. It does nothing unless the
        /// line auto-extends and has an automatic end, and nothing when the old stop was on or
        /// before the new one.
        /// </summary>
        public void RemoveLinesAfterNewEndDate(DateTime? aOldAutoEnd, string aUpdatedBy)
        {
            if (!AutoExtend || !AutoEndDate.HasValue)
            {
                return;
            }

            if (aOldAutoEnd.HasValue && aOldAutoEnd.Value.Date <= AutoEndDate.Value.Date)
            {
                return;
            }

            // The list is refreshed first so DeleteFutureLines works on the database state,
            // including lines added by other instances.
            Member.Subscriptions.Refresh();
            Member.Subscriptions.DeleteFutureLines(SubscriptionId, BeginDate, AutoEndDate.Value.Date, aUpdatedBy);
        }

        public void UpdateAmount(decimal aAmount, decimal aOptionsAmount, decimal aProRataAmount, string aUpdatedBy, string aReason, int aOwnerId)
        {
            // Each changed amount shifts the remainder by its difference: base amount 50 to 55
            // with 20 open gives 25.
            decimal lNewRemainder = Remainder + (aAmount - SubscriptionAmount) + (aOptionsAmount - OptionsAmount) + (aProRataAmount - ProRataAmount);
            decimal lNewOptionsRemainder = OptionsRemainder + (aOptionsAmount - OptionsAmount);
            // Positive leftovers below 0.03 are treated as zero, so small rounding gaps do not
            // leave a line open; the double conversion is only used for these comparisons.
            if (Convert.ToDouble(lNewOptionsRemainder) > 0d && Convert.ToDouble(lNewOptionsRemainder) < 0.03d)
            {
                lNewOptionsRemainder = 0;
            }

            if (Convert.ToDouble(lNewRemainder) > 0d && Convert.ToDouble(lNewRemainder) < 0.03d)
            {
                lNewRemainder = 0;
            }

            // The options remainder is capped at the new options amount.
            if (lNewOptionsRemainder > aOptionsAmount)
            {
                lNewOptionsRemainder = aOptionsAmount;
            }

            using (STMEMBERPAYTableAdapter adap = this.TableAdapters.MemberPayTableAdapter)
            {
                using (
                        var conn = this.ConnectedUser.GetConnection()
                        )
                {
                    DLMemberSubscriptions.UpdateAmountProRataRemainder(
                        conn,
                        aAmount,
                        aProRataAmount,
                        lNewRemainder,
                        Id);
                }

                adap.UpdateOptionsAmount(aOptionsAmount, lNewOptionsRemainder, Id);
                adap.UpdateRemainder(lNewRemainder, lNewOptionsRemainder, this.Now, Id);

                var lHistoryDescription = (Translate("lblamount") + " " + aReason).Trim();

                // History compares against the row values still loaded, which is why the row is
                // only updated at the end. Amount and pro rata changes are logged; options changes
                // are not.
                if (aAmount != this.SubscriptionAmount)
                {
                    using (var lMemberPayhistory = this.TableAdapters.MemberPayhistoryTableAdapter)
                    {
                        lMemberPayhistory.InsertLog(
                                Member.MemberId, aUpdatedBy, Id, lHistoryDescription, this.ConnectedUser.RoundMoneyCurrency(SubscriptionAmount), this.ConnectedUser.RoundMoneyCurrency(aAmount), aOwnerId, Now);
                    }
                }

                if (aProRataAmount != ProRataAmount)
                {
                    lHistoryDescription = (Translate("LBLPRORATA") + " " + aReason).Trim();
                    using (var lMemberPayhistory = this.TableAdapters.MemberPayhistoryTableAdapter)
                    {
                        lMemberPayhistory.InsertLog(
                                Member.MemberId, aUpdatedBy, Id, lHistoryDescription, this.ConnectedUser.RoundMoneyCurrency(ProRataAmount), this.ConnectedUser.RoundMoneyCurrency(aProRataAmount), aOwnerId, Now);
                    }
                }

                // The row takes the new values last, after the database writes and the history
                // entries that needed the old ones.
                this._row.amount = aAmount;
                this._row.pro_rata = aProRataAmount;
                this._row.options_amount = aOptionsAmount;
                _row.options_remainder = lNewOptionsRemainder;
                _row.remainder = lNewRemainder;
            }
        }

        /// <summary>
        /// Reads a column as it was last loaded or accepted, ignoring in-memory edits; DBNull
        /// becomes null. A row without an original version, such as a newly added one, throws here.
        /// </summary>
        private DateTime? GetOriginalPropertyDate(string aField)
        {
            return (_row[aField, DataRowVersion.Original] == DBNull.Value) ? (DateTime?)null : Convert.ToDateTime(_row[aField, DataRowVersion.Original]);
        }

        /// <summary>
        /// Update all usefull data of the subsctiption, writes to history when data has changed.
        /// </summary>
        public ReturnModel UpdateSubscription(decimal aAmount, decimal aOptions, decimal aProRata, DateTime aBeginDate, DateTime? aEndDate, string aNote, string aReference,
            int aPayMethodId, string aUpdatedBy, bool aAutoExtend, DateTime? aAutoEndDate, int? aMaxVisitsLeft = null, decimal? aDiscountAmount = null, int? aDiscountActionId = null,
            string aLanguageId="")
        {

            // Note and reference are cut to their column limits (255 and 50) before anything is
            // compared or written.
            if (aNote?.Length > 255)
            {
                aNote = aNote.Substring(0, 255);
            }

            if (aReference?.Length > 50)
            {
                aReference = aReference.Substring(0, 50);
            }

            if (aPayMethodId < 0)
            {
                return new ReturnModel(Translate("lblinvalidinput", aLanguageId), ReturnCodes.Error);
            }

            // An end date before the begin date is refused; an end date in 2100 or later is
            // refused as invalid input.
            if (aEndDate.HasValue && aBeginDate > aEndDate.Value)
            {
                return new ReturnModel("Enddate should be equal to or later than startdate or should be empty", ReturnCodes.Error);
            }
            if (aEndDate != null)
            {
                if (aEndDate.Value.Year >= 2100)
                {
                    return new ReturnModel(Translate("lblinvalidinput", aLanguageId), ReturnCodes.Error);
                }
            }

            {
                // No discount given counts as zero. The new remainder shifts by every amount
                // difference and goes down by the rise in discount: 30 open, amount 60 to 70 and
                // discount 0 to 5 give 35.
                decimal lDiscount = 0;
                if (aDiscountAmount.HasValue)
                {
                    lDiscount = aDiscountAmount.Value;
                }

                var lRemainder = ConnectedUser.RoundMoney(Remainder + (aAmount - SubscriptionAmount) + (aProRata - ProRataAmount) + (aOptions - OptionsAmount) - (lDiscount-ActionDiscount));
                
                
                
                decimal lNewOptionsRemainder = ConnectedUser.RoundMoney(OptionsRemainder + (aOptions - OptionsAmount));

                aAmount = ConnectedUser.RoundMoney(aAmount);
                var lFieldDescription = Translate("lblenddate");

                // Puts the automatic end back to the value stored in the database, so the history
                // below compares the new value with what was saved and not with an unsaved
                // in-memory change.
                AutoEndDate = GetOriginalPropertyDate("auto_end");

                using (var adap = this.TableAdapters.MemberPayTableAdapter)
                {
                    using (var adapHistory = this.TableAdapters.MemberPayhistoryTableAdapter)
                    {
                        if (aAutoEndDate.HasValue && !AutoEndDate.HasValue)
                        {
                            adapHistory.InsertLog(Member.MemberId, aUpdatedBy, Id, lFieldDescription, "", aAutoEndDate.Value.Date.ToShortDateString(), OwnerId, Now);
                        }
                        else if (!aAutoEndDate.HasValue && AutoEndDate.HasValue)
                        {
                            adapHistory.InsertLog(Member.MemberId, aUpdatedBy, Id, lFieldDescription, AutoEndDate.Value.Date.ToShortDateString(), "", OwnerId, Now);
                        }
                        else if (aAutoEndDate.HasValue && AutoEndDate.HasValue)
                        {
                            if (aAutoEndDate.Value.Date != AutoEndDate.Value.Date)
                            {
                                adapHistory.InsertLog(Member.MemberId, aUpdatedBy, Id, lFieldDescription, AutoEndDate.Value.Date.ToShortDateString(), aAutoEndDate.Value.Date.ToShortDateString(), OwnerId, Now);
                            }
                        }




                        // The update is written before the history entries; without a visits value
                        // the visits argument is null.
                        if (!aMaxVisitsLeft.HasValue)
                        {
                            adap.UpdatePay(aAmount, aProRata, aBeginDate, aEndDate, aNote, aReference, aPayMethodId, Now, null, lRemainder, aAutoExtend, aAutoEndDate, aOptions, lNewOptionsRemainder, aDiscountAmount, aDiscountActionId, Id);
                        }
                        else
                        {
                            adap.UpdatePay(aAmount, aProRata, aBeginDate, aEndDate, aNote, aReference, aPayMethodId, Now, aMaxVisitsLeft, lRemainder, aAutoExtend, aAutoEndDate, aOptions, lNewOptionsRemainder, aDiscountAmount, aDiscountActionId, Id);
                            // A change of visits left is only logged when the line had a value
                            // before.
                            if (MaxVisitsLeft.HasValue &&
                                aMaxVisitsLeft != MaxVisitsLeft)
                            {
                                lFieldDescription = Translate("lblvisitsleft");
                                adapHistory.InsertLog(
                                        MemberId, aUpdatedBy, Id, lFieldDescription, MaxVisitsLeft.ToString(), Convert.ToString(aMaxVisitsLeft), OwnerId, Now);
                            }
                        }

                        // Money compares at two decimals so differences smaller than a cent are
                        // not logged.
                        if (Math.Round(aAmount, 2) != Math.Round(SubscriptionAmount, 2))
                        {
                            lFieldDescription = Translate("lblamount");
                            adapHistory.InsertLog(
                                    MemberId, aUpdatedBy, Id, lFieldDescription, this.ConnectedUser.RoundMoneyCurrency(SubscriptionAmount), this.ConnectedUser.RoundMoneyCurrency(aAmount), OwnerId, Now);
                        }

                        if (Math.Round(aOptions, 2) != Math.Round(OptionsAmount, 2))
                        {
                            lFieldDescription = Translate("lbloptions");
                            adapHistory.InsertLog(
                                    MemberId, aUpdatedBy, Id, lFieldDescription, this.ConnectedUser.RoundMoneyCurrency(OptionsAmount), this.ConnectedUser.RoundMoneyCurrency(aOptions), OwnerId, Now);
                        }

                        if (Math.Round(aProRata, 2) != Math.Round(ProRataAmount, 2))
                        {
                            lFieldDescription = Translate("lblprorata");
                            adapHistory.InsertLog(
                                     MemberId, aUpdatedBy, Id, lFieldDescription, this.ConnectedUser.RoundMoneyCurrency(ProRataAmount), this.ConnectedUser.RoundMoneyCurrency(aProRata), OwnerId, Now);
                        }

                        // Begin and end date are reset to their original values before comparing,
                        // for the same reason as the automatic end above.
                        this.BeginDate = GetOriginalPropertyDate("sub_begin").Value;
                        if (aBeginDate.Date != this.BeginDate.Date)
                        {
                            lFieldDescription = Translate("lblbegin");
                            adapHistory.InsertLog(
                                    MemberId, aUpdatedBy, Id, lFieldDescription, BeginDate.ToString("dd/MM/yyyy"), aBeginDate.ToString("dd/MM/yyyy"), OwnerId, Now);
                        }

                        this.EndDate = GetOriginalPropertyDate("sub_end");
                        if (aEndDate.HasValue)
                        {
                            lFieldDescription = Translate("lblend");
                            if (!this.EndDate.HasValue)
                            {
                                adapHistory.InsertLog(
                                        MemberId, aUpdatedBy, Id, lFieldDescription, string.Empty, aEndDate.Value.ToString("dd/MM/yyyy"), OwnerId, Now);
                            }
                            else if (aEndDate.Value.Date != EndDate.Value.Date)
                            {
                                adapHistory.InsertLog(
                                        MemberId, aUpdatedBy, Id, lFieldDescription, EndDate.Value.ToShortDateString(), aEndDate.Value.ToString("dd/MM/yyyy"), OwnerId, Now);
                            }
                        }
                        else if (EndDate.HasValue)
                        {
                            lFieldDescription = Translate("lblend");
                            adapHistory.InsertLog(
                                    MemberId, aUpdatedBy, Id, lFieldDescription, EndDate.Value.ToString("dd/MM/yyyy"), string.Empty, OwnerId, Now);
                        }

                        // Differences in spaces alone are not logged, although the new note is
                        // still saved.
                        if (aNote != null && aNote.Replace(" ", "") != Note.Replace(" ", ""))
                        {
                            lFieldDescription = Translate("lblnote");
                            adapHistory.InsertLog(
                                    MemberId, aUpdatedBy, Id, lFieldDescription, Note, aNote.ToString(), OwnerId, Now);
                        }

                        if (aReference != null && (aReference ?? "") != (Reference ?? ""))
                        {
                            lFieldDescription = Translate("lblref");
                            adapHistory.InsertLog(
                                    MemberId, aUpdatedBy, Id, lFieldDescription, Reference, aReference.ToString(), OwnerId, Now);
                        }

                        // Both pay method descriptions are looked up so the history shows names
                        // instead of ids.
                        if (aPayMethodId != PayMethodId)
                        {
                            lFieldDescription = Translate("lblpayway");
                            string lPayWayLog;
                            string lLogPayWayValueNew;
                                
                            using (
                                    var conn = this.ConnectedUser.GetConnection()
                                    )
                            {
                                lPayWayLog = DLPayMethods.GetDescription(
                                                                            conn,
                                                                            PayMethodId);

                                lLogPayWayValueNew = DLPayMethods.GetDescription(
                                                                                    conn,
                                                                                    aPayMethodId);
                            }

                            adapHistory.InsertLog(
                                MemberId, 
                                aUpdatedBy, 
                                Id, 
                                lFieldDescription, 
                                lPayWayLog,
                                lLogPayWayValueNew, 
                                OwnerId, 
                                Now);
                        }

                        if (Math.Round(lRemainder, 2) != Math.Round(Remainder, 2))
                        {
                            lFieldDescription = Translate("lblremainder");
                            adapHistory.InsertLog(
                                    MemberId, aUpdatedBy, Id, lFieldDescription, this.ConnectedUser.RoundMoneyCurrency(Remainder), this.ConnectedUser.RoundMoneyCurrency(lRemainder), OwnerId, Now);
                        }

                        // An auto-extend change is logged under the "the pay" label with the cash
                        // and periodic labels as old and new values, swapped depending on the
                        // direction.
                        if (aAutoExtend != AutoExtend)
                        {
                            lFieldDescription = Translate("lblPeriodic");
                            string lPaymentTypeDescriptionNew = Translate("lblContant");
                            string lMemberSubTypeDescription = Translate("lblThePay");
                            if (aAutoExtend)
                            {
                                adapHistory.InsertLog(
                                        MemberId, aUpdatedBy, Id, lMemberSubTypeDescription, lPaymentTypeDescriptionNew, lFieldDescription, OwnerId, Now);
                            }
                            else
                            {
                                adapHistory.InsertLog(
                                        MemberId, aUpdatedBy, Id, lMemberSubTypeDescription, lFieldDescription, lPaymentTypeDescriptionNew, OwnerId, Now);
                            }
                        }
                    }
                }

                // The row follows the database values only after every write and history entry has
                // run.
                _row.amount = aAmount;
                _row.pro_rata = aProRata;
                _row.options_amount = aOptions;
                _row.sub_begin = aBeginDate;
                if (aEndDate.HasValue)
                {
                    _row.sub_end = aEndDate.Value;
                }
                else
                {
                    _row.Setsub_endNull();
                }

                _row.options_remainder = lNewOptionsRemainder;
                _row.pay_note = aNote;
                _row.pay_ref = aReference;
                _row.pay_id = aPayMethodId;
                _row.remainder = lRemainder;
                _row.auto_extend = aAutoExtend;

                // The old action id is kept so the action is only marked as used when a different
                // action with an id above zero is set.
                var lOldDiscountActionId = ActionId;
                if (aDiscountActionId.HasValue)
                {
                    _row.action_id = aDiscountActionId.Value;
                }
                else
                {
                    _row.Setaction_idNull();
                }

                if (aDiscountAmount.HasValue)
                {
                    _row.action_discount = aDiscountAmount.Value;
                }
                else
                {
                    _row.Setaction_discountNull();
                }

                // Because of the reset at the start, this holds the stored automatic end, which
                // FollowEndDateInLaterLines needs as the old value.
                var oldAutoEnd = AutoEndDate;
                if (aAutoEndDate.HasValue)
                {
                    _row.auto_end = aAutoEndDate.Value;
                }
                else
                {
                    _row.Setauto_endNull();
                }

                if (aAutoExtend)
                {
                    FollowEndDateInLaterLines(oldAutoEnd, aAutoEndDate);
                }

                // Without a visits value both visits columns are cleared in the row.
                if (!aMaxVisitsLeft.HasValue)
                {
                    _row.Setmax_visits_leftNull();
                    _row.Setmax_visitsNull();
                }
                else
                {
                    _row.max_visits_left = aMaxVisitsLeft.Value;
                }

                if (aDiscountActionId.HasValue &&
                    aDiscountActionId.Value > 0 &&
                    aDiscountActionId.Value != lOldDiscountActionId)
                {
                    var lAction = ConnectedUser.Actions.FindById(aDiscountActionId.Value);
                    lAction?.SetUsedOn(MemberId);
                }

                // Retention status is recomputed because amounts, dates or extension may have
                // changed it.
                Member.SetRetentionStatus();

                return new ReturnModel();
            }
        }

        /// <summary>
        /// Writes the new visits count, publishes a low-visits event when the count goes down, and
        /// restores the end date when an empty card (0 or less) gets visits again; with no previous
        /// count the comparison is false and no restore happens.
        /// </summary>
        public void UpdateMaxVisitsLeft(int aVisits)
        {
            var previousVisitsLeft = this.MaxVisitsLeft;

            using (
                    var conn = this.ConnectedUser.GetConnection()
                    )
            {
                DLMemberSubscriptions.UpdateVisitsLeft(
                    conn,
                    aVisits,
                    this.Now,
                    Id);
            }

            this.MaxVisitsLeft = aVisits;
            PublishVisitsLeft(previousVisitsLeft, aVisits);
            if (previousVisitsLeft <= 0 && aVisits > 0)
            {
                UndoEndDateOfEmptyTurnCard();
            }

        }

        /// <summary>
        /// When a fully used turn card was, once, delivered with an end date (because its usage had pushed the holder
        /// past it at checkin), and that card is now topped up again, brings back the end date it had before that moment.
        /// </summary>
        private void UndoEndDateOfEmptyTurnCard()
        {
            // Only applies to visit cards with an end date. The history holds the entry written
            // when the card's end date was set at check-in; its old value is brought back and a
            // reverse entry is written under the same name, so the two can be paired later.
            if (!EndDate.HasValue || SubscriptionType != SubType.VisitsLimited)
            {
                return;
            }

            try
            {

                // Most recent end date this line got handed over at.
                string lLoggedDate;
                // The latest entry whose new value equals the current end date in dd/MM/yyyy form
                // (SQL style 103) is the one that set it.
                using (var conn = this.ConnectedUser.GetConnection())
                using (var cmd = new SqlCommand(
                           @"SELECT TOP 1 old_value FROM Member.STMEMBERPAYHISTORY
                             WHERE pay_sequence_no = @pay_sequence AND emp_name = 'sp_set_enddate_turncards'
                               AND new_value = CONVERT(varchar, @sub_end, 103) ORDER BY logged_on DESC",
                           conn))
                {
                    cmd.Parameters.AddWithValue("@pay_sequence", this.Id);
                    cmd.Parameters.AddWithValue("@sub_end", EndDate.Value.Date);
                    // No matching entry, or a null old value, gives null and leaves the end date
                    // alone.
                    lLoggedDate = cmd.ExecuteScalar() as string;
                }

                if (lLoggedDate == null)
                {
                    return;
                }

                DateTime? lRestored = null;
                DateTime lParsed = default;
                // "-" in the log means the card had no end date, so the end date is cleared; any
                // other value must parse as dd/MM/yyyy, or nothing changes.
                if (lLoggedDate != "-" &&
                    !(DateTime.TryParseExact(lLoggedDate, "dd/MM/yyyy", CultureInfo.InvariantCulture,
                         DateTimeStyles.None, out lParsed)))
                {
                    return;
                }
                else if (lLoggedDate != "-")
                {
                    lRestored = lParsed;
                }

                var lFromDate = EndDate.Value.ToString("dd/MM/yyyy");
                
                using (var adap = this.TableAdapters.MemberPayTableAdapter)
                {
                    adap.UpdateSubEnd(lRestored, this.Now, this.Id);
                    this.EndDate = lRestored;
                    using (var adapHistory = this.TableAdapters.MemberPayhistoryTableAdapter)
                    {
                        // Logged as the mirror image: an end of 12/05 cleared back to "-" logs
                        // 12/05 as old and "-" as new.
                        adapHistory.InsertLog(this.MemberId, "sp_set_enddate_turncards", this.Id, Translate("lblenddate"),
                            lFromDate, lRestored?.ToString("dd/MM/yyyy") ?? "-", this.OwnerId, this.Now);
                    }
                }
            }
            catch (Exception ex)
            {
                InsertLoggingError(ex, "UndoEndDateOfEmptyTurnCard", $"pay_sequence {Id}");
            }
        }

        private void PublishVisitsLeft(int? aBefore, int aAfter)
        {
            PublishVisitsLeft(ConnectedUser, OwnerId, MemberId, SubscriptionId, aBefore, aAfter);
        }

        /// <summary>
        /// Publishes VisitsLeftLow only when a known count goes down: 5 to 4 sends
        /// {"from":5,"to":4,"subId":…}, while an equal or higher count or an unknown previous count
        /// sends nothing.
        /// </summary>
        internal static void PublishVisitsLeft(ConnectedUser aConnectedUser, int aOwnerId, int aMemberId, int aSubId, int? aBefore, int aAfter)
        {
            if (!aBefore.HasValue || aAfter >= aBefore.Value)
            {
                return;
            }

            AutomationEventHub.Publish(
                aConnectedUser,
                aOwnerId,
                AutomationTriggerType.VisitsLeftLow,
                aMemberId,
                $"{{\"from\":{aBefore.Value},\"to\":{aAfter},\"subId\":{aSubId}}}");
        }

        /// <summary>
        /// The new sub id is written to the database first; the history entry still reads the old
        /// description because Subscription resolves through the row, which only takes the new id
        /// at the end.
        /// </summary>
        public void UpdateSubscriptionType(Subscription aNewSubscription, string aUpdatedBy)
        {

            string lFieldDescription;
            
            using (
                    var conn = this.ConnectedUser.GetConnection()
                    )
            {
                DLMemberSubscriptions.UpdateSubId(
                    conn,
                    aNewSubscription.Id,
                    Id);
            }

            if (aNewSubscription.Id != SubscriptionId)
            {
                lFieldDescription = Translate("lbltype");
                using (var adapHistory = this.TableAdapters.MemberPayhistoryTableAdapter)
                {
                    adapHistory.InsertLog(
                            MemberId, aUpdatedBy, Id, lFieldDescription, Subscription.Description, aNewSubscription.Description, OwnerId, Now);
                }
            }

            _row.sub_id = aNewSubscription.Id;
            Member.SetRetentionStatus();
        }

        /// <summary>
        /// Replaces any existing contract, inserts the new one and links this line to it through
        /// UpdateContractId, which is given the contract id, this pay sequence, the member and the
        /// subscription id.
        /// </summary>
        public void InsertContract(DateTime aStartDate, DateTime aStopDate, string aCreatedBy, byte[] aContractPdf = null, string aFilename = "")
        {
            if (ContractId.HasValue)
            {
                DeleteContract();
            }

            using (STMEMBERCONTRACTTableAdapter lTableAdaptor = TableAdapters.MemberContractTableAdapter)
            {
                using (var conn = this.ConnectedUser.GetConnection())
                {
                    lTableAdaptor.Insert(MemberId, OwnerId, aStartDate, aStopDate, Now, aCreatedBy, aContractPdf, aFilename);
                    // The new id is taken as the member's most recent contract id right after the
                    // insert.
                    ContractId = DLMemberContracts.SelectLastContractId(conn, MemberId);
                    
                    using (
                            var innerConn = this.ConnectedUser.GetConnection()
                            )
                    {
                        DLMemberSubscriptions.UpdateContractId(
                            innerConn,
                            ContractId,
                            Id,
                            MemberId,
                            SubscriptionId);
                    }
                }
            }

            mContract = null;
        }

        /// <summary>
        /// Deletes the linked contract, if any, and then clears the contract id through
        /// ClearContractId for this member, with the cached contract reset.
        /// </summary>
        public void DeleteContract()
        {
            if (ContractId.HasValue == true)
            {
                using (
                        var conn = this.ConnectedUser.GetConnection()
                        )
                {
                    DLMemberContracts.DeleteContract(
                        conn,
                        ContractId.Value);
                }
            }
            mContract = null;
            using (
                    var conn = this.ConnectedUser.GetConnection()
                    )
            {
                DLMemberSubscriptions.ClearContractId(
                    conn,
                    ContractId,
                    MemberId);
            }
        }

        /// <summary>
        /// Null when the line has no contract id or the contract row is missing; a missing row is
        /// not cached, so the next call queries again.
        /// </summary>
        public MemberContract Contract()
        {
            if (!ContractId.HasValue)
            {
               return null;
            }
            if (mContract == null)
            {
                STMEMBERCONTRACTDataTable data = new STMEMBERCONTRACTDataTable();
                using (STMEMBERCONTRACTTableAdapter adap = this.TableAdapters.MemberContractTableAdapter)
                {
                    adap.FillById(data, ContractId.Value);

                    if (data.Rows.Count == 0)
                    {
                        return null;
                    }

                    mContract = new MemberContract(this.ConnectedUser, (STMEMBERCONTRACTRow)data.Rows[0]);
                }
            }

            return mContract;
        }

        public Tuple<bool, string> CheckBeforeMemberPayUpdate(int aSubId)
        {
            try
            {
                
                string lCheckMessage = "";
               
                //return false if the message is an error

                if ((GetParameterValue("pre_function_memberpay", 0)).Length > 0)
                {
                    using (SqlConnection conn = this.ConnectedUser.GetConnection())
                    using (SqlCommand cmd = new SqlCommand(GetParameterValue("pre_function_memberpay", 0), conn))
                    {
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.Clear();
                        cmd.Parameters.Add(new SqlParameter("@member_id", SqlDbType.Int, 16, ParameterDirection.Input,
                            0, 0, "", DataRowVersion.Current, false, this.MemberId, "", "", ""));
                        cmd.Parameters.Add(new SqlParameter("@sub_id", SqlDbType.Int, 16, ParameterDirection.Input, 0, 0,
                            "", DataRowVersion.Current, false, aSubId, "", "", ""));
                        cmd.Parameters.Add(new SqlParameter("@pay_sequence", SqlDbType.Int, 16, ParameterDirection.Input,
                            0, 0, "", DataRowVersion.Current, false, this.Id, "", "", ""));
                        cmd.Parameters.Add(new SqlParameter("@return", SqlDbType.Int, 16, ParameterDirection.InputOutput,
                            0, 0, "", DataRowVersion.Current, false, 0, "", "", ""));
                        // The message parameter is an input/output varchar of 2048 characters.
                        cmd.Parameters.Add(new SqlParameter("@message", SqlDbType.VarChar, 2048,
                            ParameterDirection.InputOutput, false, 16, 16, "message", DataRowVersion.Current, ""));
                        cmd.ExecuteNonQuery();
                        if (cmd.Parameters["@return"].Value.ToString() == "1")
                        {
                            if (cmd.Parameters["@message"].Value.ToString().Length > 0)
                            {
                                lCheckMessage = cmd.Parameters["@message"].Value.ToString();
                            }
                            return Tuple.Create(false, lCheckMessage);
                           
                        }
                        else
                        {
                            if (cmd.Parameters["@message"].Value.ToString().Length > 0)
                            {
                                lCheckMessage = cmd.Parameters["@message"].Value.ToString();
                            }
                        }
                        cmd.Parameters.Clear();
                    }
                }
                return Tuple.Create(true, lCheckMessage);
            }
            catch (Exception ex)
            {
                return Tuple.Create(false, ex.Message);  
            }
            
        }

        /// <summary>
        /// Delegates removing unpaid lines to DeleteUnpaidBefore for this member, pay sequence and
        /// subscription; the return value is always 0.
        /// </summary>
        public int DeleteDoubleUnpaidSubscriptions(string aCreatedBy)
        {
            using (
                    var conn = this.ConnectedUser.GetConnection()
                    )
            {
                DLMemberSubscriptions.DeleteUnpaidBefore(
                    conn,
                    MemberId,
                    Id,
                    SubscriptionId,
                    aCreatedBy);
            }

            return 0;
        }

        /// <summary>
        /// Hides or unhides the line in the database and in the row. Hiding stamps a date, now by
        /// default.
        /// </summary>
        public void MarkForRemoval(bool deleted, DateTime? date = null)
        {
            if (deleted)
            {
                // Without a date, the line is hidden as of now, in the database and in the row.
                date ??= this.Now;
                using (var conn = this.ConnectedUser.GetConnection())
                {
                    DLMemberSubscriptions.UpdateDeleted(conn, date, this.Id);
                }

                _row.deleted = date.Value;
                return;
            }

            // Remembers whether the line was hidden, because the follow-up unhiding and the
            // purchase event depend on it.
            var wasDeleted = !_row.IsdeletedNull();

            using (var conn = this.ConnectedUser.GetConnection())
            {
                DLMemberSubscriptions.UpdateDeleted(conn, null, this.Id);
            }

            if (wasDeleted && EndDate.HasValue)
            {
                // Runs before the row's deleted value is cleared, because that timestamp
                // identifies follow-up lines hidden together with this one.
                UnhideFollowUpLines(_row.deleted, EndDate.Value);
            }

            _row.SetdeletedNull();
            this.Member.SetRetentionStatus();

            // Publishes once, for the earliest line of this membership only.
            if (wasDeleted && Subscription != null && Subscription.SubscriptionType != SubType.Cost)
            {
                // Unhiding a non-cost line counts as a purchase and publishes the matching
                // automation event.
                AutomationEventHub.PublishMembershipPurchasedOnce(ConnectedUser, OwnerId, MemberId, SubscriptionId, Id, true);
            }
        }

        /// <summary>
        /// Unhides the member's later lines of this subscription that start after this line's end
        /// and were hidden in the same second, such as a full-period line hidden together with its
        /// pro rata line.
        /// </summary>
        private void UnhideFollowUpLines(DateTime aDeleted, DateTime aEndDate)
        {
            using (var conn = this.ConnectedUser.GetConnection())
            using (var cmd = new SqlCommand(
                       @"UPDATE Member.STMEMBERPAY SET deleted = NULL
                         WHERE member_id = @member_id AND sub_id = @sub_id AND pay_sequence > @pay_sequence
                           AND DATEDIFF_BIG(second, deleted, @deleted) = 0 AND sub_begin > @sub_end",
                       conn))
            {
                cmd.Parameters.AddWithValue("@member_id", MemberId);
                cmd.Parameters.AddWithValue("@sub_id", SubscriptionId);
                cmd.Parameters.AddWithValue("@pay_sequence", Id);
                cmd.Parameters.AddWithValue("@deleted", aDeleted);
                cmd.Parameters.AddWithValue("@sub_end", aEndDate);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// For a single-use subscription, any other visible line of the same subscription for this
        /// member refuses the payment with SubscriptionSingleUse; other subscriptions always pass.
        /// </summary>
        public ReturnModel CheckSingleUseBeforePayment()
        {
            if (Subscription == null || !Subscription.SingleUse)
            {
                return new ReturnModel();
            }

            using (var conn = this.ConnectedUser.GetConnection())
            using (var cmd = new SqlCommand(
                       @"SELECT COUNT(*) FROM Member.STMEMBERPAY
                         WHERE member_id = @member_id AND sub_id = @sub_id AND pay_sequence <> @pay_sequence AND deleted IS NULL",
                       conn))
            {
                cmd.Parameters.AddWithValue("@member_id", MemberId);
                cmd.Parameters.AddWithValue("@sub_id", SubscriptionId);
                cmd.Parameters.AddWithValue("@pay_sequence", Id);
                if ((int)cmd.ExecuteScalar() == 0)
                {
                    return new ReturnModel();
                }

                return new ReturnModel(Member.Translate("chkSingleUse"), ReturnCodes.SubscriptionSingleUse);
            }
        }

        /// <summary>
        /// Removes the option rows and the cache but, unlike DeleteOptions, leaves the line's
        /// amounts and remainder as they are.
        /// </summary>
        public void DeleteAllOptions()
        {
            using (var conn = this.ConnectedUser.GetConnection())
            {
                DLMemberSubscriptionOptions.DeleteByPaySequenceNo(conn, Id);
            }

            this.mOptions = null;
        }

        /// <summary>
        /// Fills subscription tokens in a text in the member's language, or in the given language.
        /// An empty text returns an empty string.
        /// </summary>
        public string ReplaceWithSubscriptionInfo(string lString, Employee employee = null, string overruledLangId="")
        {
            if (string.IsNullOrEmpty(lString))
                return string.Empty;
            var lLangId = this.Member.LanguageId;
            if (!string.IsNullOrEmpty(overruledLangId))
            {
                lLangId = overruledLangId;
            }
            
            var lCulture = GetContractCulture(lLangId);
            var lOriginalCulture = Thread.CurrentThread.CurrentCulture;
            // For a hidden non-cost line, [MEMBERLASTSUB…] tokens should describe the next-period
            // line, so the member's last subscription row is replaced for the duration of the
            // call.
            var lUseNextPeriod = Deleted.HasValue && SubscriptionType != SubType.Cost && lString.Contains("[MEMBERLASTSUB");
            STMEMBERPAYRow lOverruledLastSubscription = null;
            if (lUseNextPeriod)
            {
                lOverruledLastSubscription = Member.OverruleLastSubscriptionRow((NextPeriodSubscription ?? this)._row);
            }

            // The thread culture is switched so numbers and dates follow the contract language,
            // and the finally block restores both the culture and the last subscription row even
            // when replacement throws.
            try
            {
                if (lCulture != null)
                {
                    Thread.CurrentThread.CurrentCulture = lCulture;
                }

                return ReplaceWithSubscriptionInfoInCulture(lString, employee, lLangId);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = lOriginalCulture;
                if (lUseNextPeriod)
                {
                    Member.OverruleLastSubscriptionRow(lOverruledLastSubscription);
                }
            }
        }

        /// <summary>
        /// Returns the culture that matches the contract language (or the club culture when no language is given),
        /// or null to keep the current culture.
        /// </summary>
        private System.Globalization.CultureInfo GetContractCulture(string aLangId)
        {
            // An empty language falls back to the club_culture parameter. NL, FR, DE and EN map to
            // fixed cultures; any other value returns null and keeps the current culture. With
            // nl-BE, an amount of 12.5 is printed as "12,5".
            var lLangId = string.IsNullOrEmpty(aLangId) ? GetParameterValue("club_culture", OwnerId) : aLangId;
            switch ((lLangId ?? string.Empty).ToUpperInvariant())
            {
                case "NL":
                    return System.Globalization.CultureInfo.GetCultureInfo("nl-BE");
                case "FR":
                    return System.Globalization.CultureInfo.GetCultureInfo("fr-BE");
                case "DE":
                    return System.Globalization.CultureInfo.GetCultureInfo("de-DE");
                case "EN":
                    return System.Globalization.CultureInfo.GetCultureInfo("en-US");                default:
                    return null;
            }
        }

        /// <summary>
        /// Replaces the subscription tokens one after another. Each token is only replaced for the
        /// branches shown, so a token not covered for this line type stays in the text.
        /// </summary>
        private string ReplaceWithSubscriptionInfoInCulture(string lString, Employee employee, string lLangId)
        {
            lString = lString.Replace("[MEMBERSUB]", this.Subscription.Description);
            if (SubscriptionType == SubType.Subscription)
            {
                lString = lString.Replace("[MEMBERSUBTYPE]",Translate("lblSubscription", lLangId));
            }
            else if (SubscriptionType == SubType.VisitsLimited)
            {
                lString = lString.Replace("[MEMBERSUBTYPE]",Translate("lblTurnCard", lLangId));
            }
            else if (SubscriptionType == SubType.Cost)
            {
                lString = lString.Replace("[MEMBERSUBTYPE]",Translate("lblcost", lLangId));
            }

            decimal lNorm;
            // The pay period token is weeks for negative period values, months otherwise, and
            // "prepaid" when the subscription has no pay period.
            if (Subscription.HasPayPeriod)
            {
                if (Subscription.PayPeriodMonths < 0)
                {
                    lString = lString.Replace("[SUBPAYMENTPERIOD]",
                        Translate("lblweeks", lLangId));
                }
                else
                {
                    lString = lString.Replace("[SUBPAYMENTPERIOD]",
                        Translate("lblmonths", lLangId));
                }


            }
            else
                lString = lString.Replace("[SUBPAYMENTPERIOD]",
                    Translate("lblPrepaid", lLangId));

            if (Subscription.HasContractPeriod)
            {
                lString = lString.Replace("[MEMBERSUBCONTRACTMONTHS]", Subscription.ContractDurationQuantity.ToString());
                lString = lString.Replace("[MEMBERSUBCONTRACTQUANTITY]",
                    Subscription.ContractDurationQuantity.ToString());
                lString = lString.Replace("[MEMBERSUBCONTRACTUNIT]",
                    Translate(Subscription.ContractDurationUnitTranslationKey, lLangId));
                lString = lString.Replace("[MEMBERSUBCONTRACTDURATION]",
                    Subscription.ContractDurationQuantity.ToString() + " " +
                    Translate(Subscription.ContractDurationUnitTranslationKey, lLangId));
                // The contract total is the status price times the number of payments in the
                // contract: 30 a month over 12 payments gives 360. Without a contract period the
                // contract tokens become "/" and the total is the status price, or the default
                // cost total for members without a status.
                lNorm = Subscription.GetAmountByStatus(Member.StatusId, true) *
                        Subscription.GetNumberOfPaymentsForContract();
                lString = lString.Replace("[MEMBERSUBCONTRACTMONTHSTOTAL]", this.ConnectedUser.RoundMoney(lNorm).ToString());
            }
            else
            {
                lString = lString.Replace("[MEMBERSUBCONTRACTMONTHS]", "/");
                lString = lString.Replace("[MEMBERSUBCONTRACTQUANTITY]", "/");
                lString = lString.Replace("[MEMBERSUBCONTRACTUNIT]", "/");
                lString = lString.Replace("[MEMBERSUBCONTRACTDURATION]", "/");
                if (Member.StatusId > 0)
                {
                    lNorm = Subscription.GetAmountByStatus(Member.StatusId, true);
                }
                else
                {
                    lNorm = Subscription.DefaultCostTotal;
                }

                lString = lString.Replace("[MEMBERSUBCONTRACTMONTHSTOTAL]", this.ConnectedUser.RoundMoney(lNorm).ToString());
            }

            if (Member.StatusId > 0)
            {
                lNorm = Subscription.GetAmountByStatus(Member.StatusId, Subscription.HasContractPeriod);
            }
            else
            {
                lNorm = Subscription.DefaultCostTotal;
            }

            lString = lString.Replace("[MEMBERSUBCONTRACTTOTAL]", this.ConnectedUser.RoundMoney(lNorm).ToString());
            lString = lString.Replace("[MEMBERSUBSTARTDATE]", BeginDate.ToString("dd/MM/yyyy"));
            lString = lString.Replace("[MEMBERSUBVALIDSTART]", BeginDate.ToString("dd/MM/yyyy"));
            if (EndDate.HasValue)
            {
                lString = lString.Replace("[MEMBERSUBENDDATE]", EndDate.Value.ToString("dd/MM/yyyy"));
                lString = lString.Replace("[MEMBERSUBVALIDUNTIL]", EndDate.Value.ToString("dd/MM/yyyy"));
            }
            else
            {
                lString = lString.Replace("[MEMBERSUBENDDATE]", "-");
                lString = lString.Replace("[MEMBERSUBVALIDUNTIL]", "-");
            }

            decimal lAmountPeriod = SubscriptionAmount;
            lString = lString.Replace("[MEMBERSUBAMOUNT]", this.ConnectedUser.RoundMoney(lAmountPeriod).ToString());

            // The period tokens are only worked out when the text uses one of them, because they
            // need the next-period lookup.
            if (lString.Contains("[MEMBERSUBAMOUNTPERIOD]") ||
                lString.Contains("[MEMBERSUBPERIODTOTAL]") ||
                lString.Contains("[MEMBERSUBPERIODSTART]") ||
                lString.Contains("[MEMBERSUBPERIODEND]"))
            {
                var lPeriodSubscription = NextPeriodSubscription ?? this;
                lAmountPeriod = lPeriodSubscription.SubscriptionAmount;
                // A pro rata type 2 remainder line without a follow-up line that starts mid-period
                // shows the subscription's status price as the period amount instead of its zero
                // base amount.
                if (lPeriodSubscription == this && lAmountPeriod == 0m && !StartsFullPeriod)
                {
                    var lSubscription = Subscription;
                    if (lSubscription != null && lSubscription.ProRata &&
                        lSubscription.SubscriptionType != SubType.Cost &&
                        GetParameterValue("pro_rata_type", OwnerId) == "2")
                    {
                        lAmountPeriod = lSubscription.GetAmountByStatus(Member.StatusId, AutoExtend);
                    }
                }

                // The period total is the period line's base amount plus options minus discount,
                // independently of the period amount worked out above.
                lString = lString.Replace("[MEMBERSUBPERIODTOTAL]",
                    ConnectedUser.RoundMoney(lPeriodSubscription.SubscriptionAmount + lPeriodSubscription.OptionsAmount - lPeriodSubscription.ActionDiscount).ToString());
                lString = lString.Replace("[MEMBERSUBPERIODSTART]", PeriodStartDate.ToString("dd/MM/yyyy"));
                lString = lString.Replace("[MEMBERSUBPERIODEND]", PeriodEndDate.HasValue ? PeriodEndDate.Value.ToString("dd/MM/yyyy") : "-");
            }

            // Outside the block above, the period amount stays the line's own base amount.
            lString = lString.Replace("[MEMBERSUBAMOUNTPERIOD]",
                    this.ConnectedUser.RoundMoney(lAmountPeriod).ToString());
            lString = lString.Replace("[MEMBERSUBPRORATAAMOUNT]", this.ConnectedUser.RoundMoney(ProRataAmount).ToString());
            lString = lString.Replace("[MEMBERSUBOPTIONAMOUNT]", this.ConnectedUser.RoundMoney(OptionsAmount).ToString());
            lString = lString.Replace("[MEMBERSUBOPTIONSAMOUNT]", this.ConnectedUser.RoundMoney(OptionsAmount).ToString());
            lString = lString.Replace("[MEMBERSUBTOTALAMOUNT]", this.ConnectedUser.RoundMoney(TotalAmount).ToString());
            lString = lString.Replace("[MEMBERSUBNOTE]", this.Subscription.Note);

            // Non-cost lines fill the member's cost texts from this subscription; cost lines only
            // fill the cost texts still empty from the member's last subscription.
            if (SubscriptionType != SubType.Cost && this.Subscription != null)
            {
                this.Member.SetCostTexts(SubscriptionId);
            }
            else
            {
                if (this.Member.LastSubscriptionId > 0 && this.Member.Cost1 == string.Empty)
                {
                    this.Member.SetCost1Texts(this.Member.LastSubscriptionId);
                }

                if (this.Member.LastSubscriptionId > 0 && this.Member.Cost2 == string.Empty)
                {
                    this.Member.SetCost2Texts(this.Member.LastSubscriptionId);
                }

                if (this.Member.LastSubscriptionId > 0 && this.Member.Cost3 == string.Empty)
                {
                    this.Member.SetCost3Texts(this.Member.LastSubscriptionId);
                }
            }

            lString = lString.Replace("[MEMBERCOST1AMOUNT]", this.ConnectedUser.RoundMoney(Member.Cost1Amount).ToString());
            lString = lString.Replace("[MEMBERCOST2AMOUNT]", this.ConnectedUser.RoundMoney(Member.Cost2Amount).ToString());
            lString = lString.Replace("[MEMBERCOST3AMOUNT]", this.ConnectedUser.RoundMoney(Member.Cost3Amount).ToString());

            // The pay way token is the pay method description when the id is known, otherwise
            // empty.
            if (this.PayMethodId > 0 && this.ConnectedUser.PayMethods.Contains(this.PayMethodId))
            {
                lString = lString.Replace("[MEMBERSUBPAYWAY]", this.ConnectedUser.PayMethods.FindById(this.PayMethodId).Description);
            }
            else
            {
                lString = lString.Replace("[MEMBERSUBPAYWAY]", "");
            }

            lString = lString.Replace("[MEMBERSUBREMAINDER]", this.ConnectedUser.RoundMoney(Remainder).ToString());
            lString = lString.Replace("[MEMBERSUBTOTALWITHCOSTSAMOUNT]", this.ConnectedUser.RoundMoney(TotalAmount + Member.Cost1Amount + Member.Cost2Amount + Member.Cost3Amount).ToString());
            string lOptions = "";
            // Option descriptions are joined with ", " and used for both option tokens.
            foreach (MemberOption o in Options)
            {
                if (lOptions.Length == 0)
                    lOptions = o.Description;
                else
                    lOptions = lOptions + ", " + o.Description;
            }

            lString = lString.Replace("[MEMBERSUBOPTIONS]", lOptions);
            lString = lString.Replace("[ONLINEPURCHASEOPTIONS]", lOptions);
            lString = lString.Replace("[MEMBERLASTSUBAMOUNT]", this.ConnectedUser.RoundMoney(Member.LastSubscriptionAmount).ToString());
            
            // Member tokens are replaced last, after all subscription tokens.
            lString = this.Member.ReplaceWithMemberInfo(lString, employee);
            return lString;
        }

        /// <summary>
        /// Returns a subscription status description
        /// </summary>
        public string StatusMessage(string langid)
        {

            // Builds the status text in the given language; lines other than subscriptions and
            // visit cards return an empty string.
            var lCulture = GetCultureInfo(langid);
            var lAlways = Translate("lblAlways", langid);
            var status = string.Empty;
            if (_row.sub_type == (int)SubType.Subscription)
            {
                // Subscriptions: an open end reads as always valid, auto-extend without a stop as
                // ongoing, and otherwise the "valid until" text gets the days left from today and
                // the end date, which is the automatic end on an auto-extending line.
                if (_row.Issub_endNull())
                {
                    status += Translate("msgSubAlwaysValid", langid);
                }
                else
                {
                    var lifetime = TimeSpan.FromDays(0);
                    lifetime = _row.sub_end.Date.Subtract(DateTime.Today);
                    var lValidUntil = Translate("msgSubValidUntil", langid);
                    if (_row.auto_extend && _row.Isauto_endNull())
                    {
                        status += Translate("msgSubOngoingValid", langid);
                    }
                    else
                    {
                        if (_row.auto_extend && !_row.Isauto_endNull())
                        {
                            status += string.Format(lValidUntil, lifetime.TotalDays.ToString(), _row.auto_end.ToString("d MMMM yyyy", lCulture));
                        }
                        else
                        {
                            status += string.Format(lValidUntil, lifetime.TotalDays.ToString(), _row.sub_end.ToString("d MMMM yyyy", lCulture));
                        }
                    }

                    // A line starting in the future gets "from" plus its begin date appended.
                    if (_row.sub_begin > System.DateTime.Today)
                        status = status + " (" + Translate("OPFROM", langid) + " " + _row.sub_begin.ToString("d MMMM yyyy", lCulture) + ")";
                }

            }
            else if (_row.sub_type == (int)SubType.VisitsLimited)
            {
                var isCreditBased = (this.Subscription.TurncardType == TurnCardType.Credits);
                // A null visits left is set to 0 in the row before use, so reading the status
                // changes the row.
                if (_row.Ismax_visits_leftNull())
                {
                    _row.max_visits_left = 0;
                }

                // Credit-based cards use credit wording and other cards use visit wording, each
                // with separate texts for 0, 1 and more.
                if (isCreditBased)
                {
                    if (_row.max_visits_left == 0)
                    {
                        status = Translate("msgNoCreditsLeft", langid);
                    }
                    else if (_row.max_visits_left == 1)
                    {
                        status = Translate("msg1CreditLeftShort", langid);
                    }
                    else
                    {
                        status = Translate("msgCreditsLeftShort", langid, _row.max_visits_left.ToString(), "", "", "");
                    }

                }
                else
                {
                    if (_row.max_visits_left == 0)
                    {
                        status = Translate("msgNoVisitsLeft", langid);
                    }
                    else if (_row.max_visits_left == 1)
                    {
                        status = Translate("msg1VisitLeftShort", langid);
                    }
                    else
                    {
                        status = Translate("msgVisitsLeftShort", langid, _row.max_visits_left.ToString(), "", "", "");
                    }
                }

                // With visits left, an open-ended card adds "always", a card starting later adds
                // its start date, and otherwise the text is replaced by the visits-left text with
                // the end date.
                if (_row.max_visits_left != 0)
                {
                    if (_row.Issub_endNull())
                        status = status + " (" + lAlways + ")";
                    else if (_row.sub_begin > System.DateTime.Today)
                    {
                        status = status + " " + Translate("OPFROM", langid).ToLower() + " " + _row.sub_begin.ToString("d MMMM yyyy", lCulture);
                    }
                    else
                    {
                        var lEndDate = _row.sub_end.ToString("d MMMM yyyy", lCulture);
                        status = Translate("msgVisitsLeft", langid, _row.max_visits_left.ToString(), lEndDate, "", "");
                    }
                }
            }

            return status;

        }

        /// <summary>
        /// Takes visits off a visit card and returns whether it worked. Zero quantity, other line
        /// types, an unknown count or too few visits left return false without writing anything.
        /// </summary>
        public bool SubstractVisits(int aQuantity, bool aUpdateEndDateWhenEmpty, string aEmployee)
        {
            if (aQuantity == 0 || !(MaxVisitsLeft != null &&
                                    this.Subscription.SubscriptionType == SubType.VisitsLimited &&
                                    MaxVisitsLeft >= aQuantity))
                return false;

            using (var adap = this.TableAdapters.MemberPayTableAdapter)
            {
                using (var conn = this.ConnectedUser.GetConnection())
                {
                    // The database decrement reports the new count; null means it did not happen
                    // and nothing else is changed.
                    var newMaxVistisLeft = DLMemberSubscriptions.SubstractVisitsWhenLeft(conn, aQuantity, this.Now, Id);
                    if (!newMaxVistisLeft.HasValue)
                    {
                        return false;
                    }

                    // The old count is rebuilt as new plus quantity for the log and the event: 3
                    // left minus 1 logs "3" to "2".
                    var tRemainingVisit = newMaxVistisLeft.Value + aQuantity;
                    var visitsLeftOld = tRemainingVisit.ToString();
                    var lFieldDescription = Translate("lblvisitsleft");
                    aEmployee = BusinessObject.Truncate(aEmployee, 50);

                    MaxVisitsLeft = newMaxVistisLeft.Value;
                    PublishVisitsLeft((int?)tRemainingVisit, MaxVisitsLeft.Value);

                    using (var rowMemberPayhistory = TableAdapters.MemberPayhistoryTableAdapter)
                    {
                        rowMemberPayhistory.InsertLog(
                            MemberId, aEmployee, Id, lFieldDescription, visitsLeftOld, MaxVisitsLeft.Value.ToString(), OwnerId, this.Now);
                    }

                    // When the card is empty and asked to, its end date becomes today, both in the
                    // database and in the row.
                    if (MaxVisitsLeft == 0)
                    {
                        if (aUpdateEndDateWhenEmpty)
                        {
                            adap.UpdateSubEnd(Now.Date, Now, Id);
                            EndDate = Now.Date;
                        }
                    }
                }
            }

            Member.RefreshTokenCaching();
            return true;
        }

        /// <summary>
        /// Status wording for visit cards only (credit or visit texts for 0, 1 or more); other
        /// lines give an empty string.
        /// </summary>
        public string GetStatusDescription
        {
            get
            {
                string lStatus = string.Empty;

                if (this.Subscription.SubscriptionType == SubType.VisitsLimited)
                {
                    if (this.Subscription.TurncardType == TurnCardType.Credits)
                    {
                        if (MaxVisitsLeft == 0)
                        {
                            lStatus = this.Member.Translate("msgNoCreditsLeft");
                        }
                        else if (MaxVisitsLeft == 1)
                        {
                            lStatus = this.Member.Translate("msg1CreditLeftShort");
                        }
                        else
                        {
                            lStatus = this.Member.Translate("msgCreditsLeftShort", MaxVisitsLeft.Value, "", "");
                        }
                    }
                    else
                    {
                        if (MaxVisitsLeft == 0)
                        {
                            lStatus = this.Member.Translate("msgNoVisitsLeft");
                        }
                        else if (MaxVisitsLeft == 1)
                        {
                            lStatus = this.Member.Translate("msg1VisitLeftShort");
                        }
                        else
                        {
                            lStatus = this.Member.Translate("msgVisitsLeftShort", MaxVisitsLeft.Value, "", "");
                        }
                    }
                }
                return lStatus;
            }
        }

        /// <summary>
        /// Counts this line's check-ins in the current window of a "maximum visits per period"
        /// rule, or returns 0 when the rule is not configured. The window depends on the unit and
        /// quantity of the rule and is measured around today, not around the line's begin date.
        /// </summary>
        public int CountVisitsInLimitedDurationPeriod()
        {
            if (!Subscription.HasMaximumVisits ||
                !Subscription.HasLimitedDurationUnit ||
                !Subscription.HasLimitedQuantity)
            {
                return 0;
            }

            DateTime lStartDate = BeginDate;
            DateTime lEndDate = lStartDate;
            if (Subscription.LimitedDurationUnit == TimeTypes.Type.Days)
            {
                // Days: a quantity of 1 is today to tomorrow; larger quantities count back that
                // many days from today.
                if (Subscription.LimitedQuantity == 1)
                {
                    lEndDate = DateTime.Today.AddDays(1);
                    lStartDate = DateTime.Today;
                }
                else
                {
                    lEndDate = DateTime.Today;
                    var lAddDays = Subscription.LimitedQuantity * -1;
                    lStartDate = lEndDate.AddDays(lAddDays.Value);
                }
            }
            else if (Subscription.LimitedDurationUnit == TimeTypes.Type.Weeks)
            {
                // Weeks: from the start of the week (N−1) weeks back up to yesterday.
                var lFirstDateInPreviousWeek = ClubUtilities.FirstDateInWeek(DateTime.Today);
                var lAddDays = (Subscription.LimitedQuantity - 1) * -7;
                lStartDate = lFirstDateInPreviousWeek.AddDays(lAddDays.Value);
                lEndDate = DateTime.Today.AddDays(-1);
            }
            else if (Subscription.LimitedDurationUnit == TimeTypes.Type.Months)
            {
                int lPeriodMonths = Subscription.LimitedQuantity.Value;
                    
                // Months: a quantity of 1 is the first of this month to the first of next month; 3
                // on 15 May counts from 1 March up to today.
                if (lPeriodMonths == 1)
                {
                    lStartDate = DateTime.Today.AddDays(-1 * DateTime.Today.Day).AddDays(1);
                    lEndDate = lStartDate.AddMonths(lPeriodMonths);
                }
                else
                {
                    lStartDate = DateTime.Today.AddMonths(-1 * (lPeriodMonths - 1))
                        .AddDays(-1 * DateTime.Today.AddMonths(-1 * (lPeriodMonths - 1)).Day).AddDays(1);
                    lEndDate = DateTime.Today;
                }
            }
            else if (Subscription.LimitedDurationUnit == TimeTypes.Type.Years)
            {
                // Years: from 1 January of this year for the configured number of years.
                lStartDate = new DateTime(DateTime.Today.Year, 1, 1);
                lEndDate = lStartDate.AddYears(Subscription.LimitedQuantity.Value);
            }

            using (var conn = this.ConnectedUser.GetConnection())
            {
                return Convert.ToInt32(DLMemberCheckIns.CountMemberIdPayId(conn, lStartDate.Date, lEndDate.Date, MemberId, Id));
            }
        }

        /// <summary>
        /// Refuses a check-in when the period's count has reached the maximum, unless the member
        /// already checked in on this line today, so a second check-in on the same day is not
        /// blocked.
        /// </summary>
        public ReturnModel CheckLimitedDurationPeriodCheckIn()
        {
            var lRetModel = new ReturnModel();
            
            if (!Subscription.HasMaximumVisits ||
                !Subscription.HasLimitedDurationUnit ||
                !Subscription.HasLimitedQuantity)
            {
                return lRetModel;
            }

            int lCount = CountVisitsInLimitedDurationPeriod();
            
            if (lCount >= Subscription.MaximumVisits && !HasVisitToday())
            {
                lRetModel.ReturnCode = ReturnCodes.Error;
                lRetModel.Message = Subscription.LimitedDurationCheckInMessage(Member.LanguageId);
            }
                

            return lRetModel;
        }

        private bool HasVisitToday()
        {
            using (var conn = this.ConnectedUser.GetConnection())
            {
                return Convert.ToInt32(DLMemberCheckIns.CountMemberIdPayId(conn, DateTime.Today, DateTime.Today, MemberId, Id))>0;
            }
        }

        /// <summary>
        /// Creates the follow-up lines for real; PreviewAutoExtend runs the same logic and only
        /// collects the periods it would create.
        /// </summary>
        public ReturnModel AutoExtendSubscription(Employee employee)
        {
            return RunAutoExtend(employee, null);
        }

        public ReturnModel PreviewAutoExtend(Employee employee, out List<(DateTime Begin, DateTime End)> aPeriods)
        {
            aPeriods = new List<(DateTime, DateTime)>();
            return RunAutoExtend(employee, aPeriods);
        }

        /// <summary>
        /// Extends an auto-extending line by adding lines period after period up to a horizon.
        /// aDryRun collects the periods instead of writing them and skips the member refresh at the
        /// end. Exceptions are returned as a ReturnModel instead of thrown.
        /// </summary>
        private ReturnModel RunAutoExtend(Employee employee, List<(DateTime Begin, DateTime End)> aDryRun)
        {
            DateTime lStartDate;
            DateTime lEndDate;
            try
            {
                if (!employee.AllowMemberPay)
                {
                    return ReturnModelNoAccessEmployee;
                }

                var retModel = new ReturnModel();
                // Refuses lines that do not auto-extend, subscriptions without a pay period, lines
                // without an end date, and lines whose automatic end is on or before their end
                // date.
                if (!AutoExtend ||
                    !this.Subscription.PayPeriodMonths.HasValue ||
                    !EndDate.HasValue ||
                    (AutoEndDate.HasValue && AutoEndDate.Value <= EndDate.Value))
                {
                    retModel.ReturnCode = ReturnCodes.Error;
                    retModel.Message = Translate("msgCannotAutoExtend");
                    return retModel;
                }

                decimal lAmount = SubscriptionAmount;
                // A pro rata type 2 remainder line hands over to its auto-extending next-period
                // line; without one it extends itself at the subscription's base amount instead of
                // its own zero amount.
                if (IsProRataType2RemainderLine)
                {
                    var lNextSubscription = NextPeriodSubscription;
                    if (lNextSubscription != null && lNextSubscription.AutoExtend)
                    {
                        return lNextSubscription.RunAutoExtend(employee, aDryRun);
                    }

                    lAmount = Subscription.get_Amount();
                }

                // when no pay id is specified, use the one of the prolonged pay_id
                int lpayid = GetParameterValueNumeric("auto_extend_pay_id");
                if (lpayid < 0 && Subscription.PayMethodId.HasValue && Subscription.PayMethodId.Value > 0)
                {
                    lpayid = Subscription.PayMethodId.Value;
                }
                else if (lpayid == 0)
                {
                    lpayid = PayMethodId;
                }

                int lSameBookingInterval =
                    GetParameterValueNumeric("auto_extend_subscription_months", OwnerId);


                lStartDate = BeginDate;
                lEndDate = EndDate.Value;
                // With a negative auto_extend_subscription_months, a non-zero
                // auto_extend_pay_id_week replaces the pay method, resolved by the same rules.
                if (lSameBookingInterval < 0 && GetParameterValueNumeric("auto_extend_pay_id_week", 0) != 0)
                {
                    lpayid = GetParameterValueNumeric("auto_extend_pay_id_week", 0);

                    if (lpayid < 0 && Subscription.PayMethodId.HasValue &&
                        Subscription.PayMethodId.Value > 0)
                    {
                        lpayid = Subscription.PayMethodId.Value;
                    }
                    else if (lpayid == 0)
                    {
                        lpayid = PayMethodId;
                    }
                }

                if (lpayid < 0)
                {
                    lpayid = 0;
                }

                // The current options and their amounts are copied so every new line gets the same
                // options.
                var lMemberOptions = new MemberOptions(OptionsAmount);
                if (Options != null)
                {
                    foreach (var lOption in Options)
                    {
                        lMemberOptions.AddOption(lOption.OptionId, lOption.Amount);
                    }
                }

                var lLoopCount = 0;
                // The horizon is one month from today, or the configured number of months, and
                // never later than the automatic end.
                var lExtendToDate = DateTime.Today.AddMonths(1);
                // Each allow_multi_* parameter selects how duplicates are detected: when the flag
                // is set only lines of the same subscription block a period, otherwise any line of
                // the same type does.
                var lOneSubscriptionAllowed = GetParameterValue("allow_multi_subs") == "1";
                var lOneTurnCardAllowed = GetParameterValue("allow_multi_turns") == "1";
                var lOneCostAllowed = GetParameterValue("allow_multi_costs") != "0";
                if (lSameBookingInterval > 0)
                {
                    lExtendToDate = DateTime.Today.AddMonths(lSameBookingInterval);
                }

                if (AutoEndDate.HasValue && AutoEndDate.Value < lExtendToDate)
                {
                    lExtendToDate = AutoEndDate.Value;
                }

                // Each pass takes the period after the current end: negative values are weeks (−2
                // gives 14 days), others months, so an end of 31 Jan with a monthly period gives 1
                // Feb to the last day of February. The loop stops once a period end reaches the
                // horizon or after 101 passes.
                do
                {
                    lLoopCount++;
                    lStartDate = lEndDate.AddDays(1);
                    if (this.Subscription.PayPeriodMonths.Value < 0)
                    {
                        lEndDate = lStartDate.AddDays(-7 * this.Subscription.PayPeriodMonths.Value)
                            .AddDays(-1);
                    }
                    else
                    {
                        lEndDate = lStartDate.AddMonths(this.Subscription.PayPeriodMonths.Value)
                            .AddDays(-1);
                    }

                    // A visible free suspension line of this subscription that starts on the
                    // period start and ends before the period end shortens the period to its end
                    // and creates no line; its automatic end can also pull the horizon in.
                    var lStopLineForPeriod = Member.Subscriptions.Items.FirstOrDefault(m =>
                        m.SubscriptionLineType == SubscriptionLineType.SuspensionAddFreeLine &&
                        !m.Deleted.HasValue && m.SubscriptionId == SubscriptionId && m.BeginDate.Date == lStartDate.Date &&
                        m.EndDate.HasValue && m.EndDate.Value.Date < lEndDate.Date);

                    if (lStopLineForPeriod != null)
                    {
                        lEndDate = lStopLineForPeriod.EndDate.Value.Date;
                        if (lStopLineForPeriod.AutoEndDate.HasValue && lStopLineForPeriod.AutoEndDate.Value < lExtendToDate)
                        {
                            lExtendToDate = lStopLineForPeriod.AutoEndDate.Value.Date;
                            // The new horizon is also put in this line's AutoEndDate in memory, so
                            // the lines created afterwards carry it.
                            AutoEndDate = lExtendToDate;
                        }
                    }
                    else
                    {
                        // with number of pays for one subscription
                        bool lCreateSubscription = true;
                        // An existing line inside the period window (begin on or after the start,
                        // end on or before the end) blocks creation; a line without an end date
                        // never blocks, since the lifted comparison is false.
                        foreach (MemberSubscription lMemsub in Member.Subscriptions.Items)
                        {
                            if (SubscriptionType == SubType.Subscription)
                            {
                                if (lOneSubscriptionAllowed)
                                {
                                    // if subscription id is equal, check if period is the same too
                                    if (lMemsub.SubscriptionId == this.SubscriptionId &&
                                        lMemsub.BeginDate >= lStartDate &&
                                        lMemsub.EndDate <= lEndDate)
                                    {
                                        lCreateSubscription = false;
                                        if (lMemsub.AutoEndDate.HasValue &&
                                            lMemsub.AutoEndDate.Value < lExtendToDate)
                                        {
                                            lExtendToDate = lMemsub.AutoEndDate.Value.Date;
                                            AutoEndDate = lExtendToDate;
                                        }

                                        break;
                                    }
                                }
                                else
                                {
                                    // don't demand that the new subscription has the same id, because number of subs are overall per member (not subtype)
                                    if (lMemsub.SubscriptionType == SubType.Subscription &&
                                        lMemsub.BeginDate >= lStartDate &&
                                        lMemsub.EndDate <= lEndDate)
                                    {
                                        lCreateSubscription = false;
                                        if (lMemsub.AutoEndDate.HasValue &&
                                            lMemsub.AutoEndDate.Value < lExtendToDate)
                                        {
                                            lExtendToDate = lMemsub.AutoEndDate.Value.Date;
                                            AutoEndDate = lExtendToDate;
                                        }

                                        break;
                                    }
                                }
                            }

                            // with number of pays for one turn card
                            if (SubscriptionType == SubType.VisitsLimited)
                            {
                                if (lOneTurnCardAllowed)
                                {
                                    if (lMemsub.SubscriptionId == this.SubscriptionId &&
                                        lMemsub.BeginDate >= lStartDate &&
                                        lMemsub.EndDate <= lEndDate)
                                    {
                                        lCreateSubscription = false;
                                        if (lMemsub.AutoEndDate.HasValue &&
                                            lMemsub.AutoEndDate.Value < lExtendToDate)
                                        {
                                            lExtendToDate = lMemsub.AutoEndDate.Value.Date;
                                            AutoEndDate = lExtendToDate;
                                        }

                                        break;
                                    }
                                }
                                else
                                {
                                    if (lMemsub.SubscriptionType == SubType.VisitsLimited &&
                                        lMemsub.BeginDate >= lStartDate &&
                                        lMemsub.EndDate <= lEndDate)
                                    {
                                        lCreateSubscription = false;
                                        if (lMemsub.AutoEndDate.HasValue &&
                                            lMemsub.AutoEndDate.Value < lExtendToDate)
                                        {
                                            lExtendToDate = lMemsub.AutoEndDate.Value.Date;
                                            AutoEndDate = lExtendToDate;
                                        }

                                        break;
                                    }
                                }
                            }

                            // with number of pays for one cost line
                            if (SubscriptionType == SubType.Cost)
                            {
                                if (lOneCostAllowed)
                                {
                                    if (lMemsub.SubscriptionId == this.SubscriptionId &&
                                        lMemsub.BeginDate >= lStartDate &&
                                        lMemsub.EndDate <= lEndDate)
                                    {
                                        lCreateSubscription = false;
                                        if (lMemsub.AutoEndDate.HasValue &&
                                            lMemsub.AutoEndDate.Value < lExtendToDate)
                                        {
                                            lExtendToDate = lMemsub.AutoEndDate.Value.Date;
                                            AutoEndDate = lExtendToDate;
                                        }

                                        break;
                                    }
                                }
                                else
                                {
                                    if (lMemsub.SubscriptionType == SubType.Cost &&
                                        lMemsub.BeginDate >= lStartDate &&
                                        lMemsub.EndDate <= lEndDate)
                                    {
                                        lCreateSubscription = false;
                                        if (lMemsub.AutoEndDate.HasValue &&
                                            lMemsub.AutoEndDate.Value < lExtendToDate)
                                        {
                                            lExtendToDate = lMemsub.AutoEndDate.Value.Date;
                                            AutoEndDate = lExtendToDate;
                                        }

                                        break;
                                    }
                                }
                            }
                        }

                        if (lCreateSubscription && aDryRun != null)
                        {
                            aDryRun.Add((lStartDate.Date, lEndDate.Date));
                        }
                        else if (lCreateSubscription)
                        {
                            // The price steps may change the amount for this start date, and the
                            // result is carried into the next period as its starting amount.
                            lAmount = new SubscriptionPriceSteps(ConnectedUser).PriceFor(
                                MemberId, SubscriptionId, lStartDate.Date, lAmount);
                            using (var adap = this.TableAdapters.MemberPayTableAdapter)
                            {
                                using (
                                        var conn = this.ConnectedUser.GetConnection()
                                        )
                                {
                                    // Inserts the new line with this line's subscription, owner,
                                    // visits (reset to the maximum), auto extend set and the
                                    // current automatic end, with the options total included in
                                    // its amounts.
                                    var lMemberPaySequence = adap.InsertPayReturnId(
                                            MemberId,
                                            SubscriptionId,
                                            lAmount,
                                            0, // option amount
                                            lStartDate.Date,
                                            lEndDate.Date,
                                            string.Empty, // pay note
                                            Now, //pay timestamp
                                            string.Empty, // pay reference
                                            lpayid,
                                            Now, // time last changed
                                            MaxVisits, // max visits
                                            MaxVisits, // max visits left
                                            employee.FullName,
                                            lAmount + lMemberOptions.TotalAmount,
                                            true,
                                            (int)Subscription.SubscriptionType,
                                            AutoEndDate,
                                            OwnerId,
                                            lMemberOptions.TotalAmount,
                                            lMemberOptions.TotalAmount, // remainder
                                            null, // batchid
                                            null, // pay via batch
                                            null, // planned bank date
                                            null, // cancellation subid
                                            3 //BeginJob
                                        );
                                    // Options are added without recalculation because the inserted
                                    // amounts already include them, and the contract link is
                                    // copied to the new line.
                                    if (ContractId.HasValue || (lMemberOptions.MemberOptionsChoose != null && lMemberOptions.MemberOptionsChoose.Count > 0))
                                    {
                                        if (lMemberOptions.MemberOptionsChoose != null && lMemberOptions.MemberOptionsChoose.Count > 0)
                                        {
                                            MemberSubscription lsub = new MemberSubscription(this.ConnectedUser, Convert.ToInt32(lMemberPaySequence), mMember);
                                            foreach (MemberOptionChoose lOption in lMemberOptions.MemberOptionsChoose)
                                            {
                                                lsub.AddOption(lOption.Amount,lOption.OptionId,employee.FullName,false);
                                            }
                                        }

                                        if (ContractId.HasValue)
                                        {
                                            DLMemberSubscriptions.UpdateContractId(
                                                conn,
                                                ContractId,
                                                Convert.ToInt32(lMemberPaySequence),
                                                MemberId,
                                                SubscriptionId);
                                        }
                                    }

                                    // Lets recurring actions carry from this line onto the new
                                    // one.
                                    Actions.ApplyRecurring(
                                        this.ConnectedUser,
                                        this.Id,
                                        Convert.ToInt32(lMemberPaySequence)
                                    );
                                    
                                }
                            }
                        }
                    }
                } while (lEndDate < lExtendToDate && lLoopCount <= 100);

                if (aDryRun != null)
                {
                    return retModel;
                }

                // Drops the member's cached line list so it is reloaded, then runs check-in,
                // retention and token refresh against the new lines.
                Member.Subscriptions = null;
                Member.CheckIn(true);
                Member.SetRetentionStatus();
                Member.RefreshTokenCaching();
                return retModel;
            }
            catch (Exception ex)
            {
                return new ReturnModel(ex);
            }
        }
        #endregion
    }
}
