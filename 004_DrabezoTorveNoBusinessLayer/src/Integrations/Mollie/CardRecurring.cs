using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Drabezo.TorveNo.BusinessLayer.API.Models.Mollie;
using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;
using Mollie.Api.Client;
using Mollie.Api.Models;
using Mollie.Api.Models.Payment.Request;
using Mollie.Api.Models.Payment.Response;
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer.Integrations.Mollie
{
    /// <summary>
    /// Recurring card payments through Mollie: the cards members keep on file (STCARDMANDATE) and
    /// the charges of their open subscriptions on those cards (STCARDCHARGE), run by the MollieCard
    /// pay job.
    /// </summary>
    public class CardRecurring : BusinessObject
    {
        public CardRecurring(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>The pay method card charges are booked under (parameter mollie_card_pay_id); 0 when card payments are not set up.</summary>
        public int CardPayId
        {
            get
            {
                return ConnectedUser.Parameters.IsParameterNumeric("mollie_card_pay_id", 0)
                    ? ConnectedUser.Parameters.GetParameterValueNumeric("mollie_card_pay_id", 0)
                    : 0;
            }
        }

        /// <summary>The member's valid card, the default one first; null when there is none.</summary>
        public CardMandate GetActiveMandate(int aMemberId)
        {
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(@"SELECT TOP 1 id, member_id, owner_id, customer_id, mandate_id, brand, last4, holder, expiry, status, is_default, created_on, expiry_warned
FROM Member.STCARDMANDATE WHERE member_id = @member_id AND status = @status AND (expiry IS NULL OR expiry >= @today)
ORDER BY is_default DESC, created_on DESC", lConnection))
            {
                lCommand.Parameters.AddWithValue("@member_id", aMemberId);
                lCommand.Parameters.AddWithValue("@status", (byte)CardMandateStatus.Valid);
                lCommand.Parameters.AddWithValue("@today", ConnectedUser.Today);
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    if (!lReader.Read())
                        return null;
                    return new CardMandate
                    {
                        Id = Convert.ToInt32(lReader["id"]),
                        MemberId = Convert.ToInt32(lReader["member_id"]),
                        OwnerId = Convert.ToInt32(lReader["owner_id"]),
                        CustomerId = lReader["customer_id"] as string ?? string.Empty,
                        MandateId = lReader["mandate_id"] as string ?? string.Empty,
                        Brand = lReader["brand"] as string ?? string.Empty,
                        Last4 = lReader["last4"] as string ?? string.Empty,
                        Holder = lReader["holder"] as string ?? string.Empty,
                        Expiry = lReader["expiry"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(lReader["expiry"]),
                        Status = (CardMandateStatus)Convert.ToByte(lReader["status"]),
                        IsDefault = Convert.ToBoolean(lReader["is_default"]),
                        CreatedOn = Convert.ToDateTime(lReader["created_on"]),
                        ExpiryWarned = Convert.ToByte(lReader["expiry_warned"])
                    };
                }
            }
        }

        /// <summary>
        /// The member's card charges that are still to be paid: planned, notified or failed, on a
        /// subscription line with something left to pay.
        /// </summary>
        public List<CardChargeRow> OpenMemberCardLines(int aMemberId)
        {
            var lResult = new List<CardChargeRow>();
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(@"SELECT c.id, c.pay_sequence, c.member_id, c.owner_id, c.mandate_row_id, c.amount, c.charge_date, c.notified_on, c.attempt, c.retry_on, c.payment_id, c.status, c.failure_reason
FROM Member.STCARDCHARGE c JOIN Member.STMEMBERPAY p ON p.pay_sequence = c.pay_sequence
WHERE c.member_id = @member_id AND c.status IN (@planned, @notified, @failed) AND p.remainder > 0
ORDER BY c.charge_date", lConnection))
            {
                lCommand.Parameters.AddWithValue("@member_id", aMemberId);
                lCommand.Parameters.AddWithValue("@planned", (byte)CardChargeStatus.Planned);
                lCommand.Parameters.AddWithValue("@notified", (byte)CardChargeStatus.Notified);
                lCommand.Parameters.AddWithValue("@failed", (byte)CardChargeStatus.Failed);
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                        lResult.Add(ReadCharge(lReader));
                }
            }
            return lResult;
        }

        /// <summary>
        /// The link that brings the member to pay the open card charges of the location, or to put
        /// another card on file; empty when the member has none open there.
        /// </summary>
        public string SwitchLink(Member aMember, int aOwnerId)
        {
            if (!OpenMemberCardLines(aMember.MemberId).Exists(c => aOwnerId <= 0 || c.OwnerId == aOwnerId))
                return string.Empty;
            return aMember.CardSwitchUrl(aOwnerId);
        }

        /// <summary>
        /// Charges every open subscription line of the job on the member's card: each line gets its
        /// charge row, a recurring payment is asked for, and a line whose payment is accepted is
        /// booked paid under the card pay method. A refused charge is tried again three days later.
        /// Returns the report of the run; empty when nothing was charged or tried.
        /// </summary>
        public async Task<string> RunJobAsync(PayJob aPayJob, string aInterfaceName)
        {
            int lCardPayId = CardPayId;
            if (lCardPayId <= 0)
            {
                InsertLoggingWarning("No card pay method (mollie_card_pay_id) set", "CardRecurring.RunJobAsync");
                return string.Empty;
            }
            PayMethod lPayMethod = ConnectedUser.PayMethods.FindById(lCardPayId);
            var lClient = new PaymentClient(ConnectedUser.GetParameterValue("webshop_api_key", aPayJob.OwnerId));
            var lReport = new List<string>();
            decimal lTotal = 0;
            foreach (DLMember.STMEMBERPAYRow lRow in aPayJob.GetMemberSubscriptions)
            {
                if (lRow.IsremainderNull() || lRow.remainder < 0.01m)
                    continue;
                CardMandate lMandate = GetActiveMandate(lRow.member_id);
                if (lMandate == null)
                    continue;
                var lSubscription = new MemberSubscription(ConnectedUser, lRow.pay_sequence);
                CardChargeRow lCharge = GetOrAddCharge(lSubscription, lMandate);
                if (lCharge.Status == CardChargeStatus.Failed && lCharge.RetryOn.HasValue && lCharge.RetryOn.Value > Now)
                    continue;

                string lDescription = string.Format("{0} [{1:dd-MM-yy}{2}]", lSubscription.Subscription?.Description ?? aPayJob.Description, lSubscription.BeginDate,
                    lSubscription.EndDate.HasValue ? string.Format(" - {0:dd-MM-yy}", lSubscription.EndDate.Value) : string.Empty);
                var lRequest = new PaymentRequest
                {
                    Amount = new Amount(global::Mollie.Api.Models.Currency.EUR, lSubscription.Remainder),
                    Description = lDescription,
                    CustomerId = lMandate.CustomerId,
                    MandateId = lMandate.MandateId,
                    SequenceType = "recurring",
                    WebhookUrl = ConnectedUser.GetBaseUrlCore(aPayJob.OwnerId, true) + "/api/v1/purchase/order-paid-webhook",
                    Metadata = JsonConvert.SerializeObject(new PayJobWebOrder { Guid = "MEMBERSUBSCRIPTION", Id = lSubscription.Id })
                };
                string lLine = string.Format("{0}\t{1}\t{2}\t{3}", lSubscription.FullName, lMandate.Label, lDescription, ConnectedUser.RoundMoneyNoRuleCurrency(lSubscription.Remainder));
                try
                {
                    PaymentResponse lResponse;
                    // One key per line, amount and attempt: a retry after a lost answer gets the
                    // same payment back instead of a second charge.
                    using (lClient.WithIdempotencyKey(string.Format("card-{0}-{1:0.00}-{2}", lSubscription.Id, lSubscription.Remainder, lCharge.Attempt)))
                        lResponse = await lClient.CreatePaymentAsync(lRequest);
                    if (lResponse.Status == "pending" || lResponse.Status == "paid")
                    {
                        decimal lAmount = lSubscription.Remainder;
                        lSubscription.Reference = lResponse.Id;
                        lSubscription.UpdateRef(aInterfaceName);
                        lSubscription.SetPaid(lPayMethod, lSubscription.OwnerId, aInterfaceName, Now, lMandate.Label);
                        UpdateCharge(lCharge.Id, lResponse.Status == "paid" ? CardChargeStatus.Paid : CardChargeStatus.Submitted, lResponse.Id, lCharge.Attempt + 1, null, string.Empty);
                        lTotal += lAmount;
                    }
                    else
                    {
                        UpdateCharge(lCharge.Id, CardChargeStatus.Failed, lResponse.Id, lCharge.Attempt + 1, ConnectedUser.Today.AddDays(3), lResponse.Status);
                    }
                    lReport.Add(lLine + "\t" + lResponse.Status);
                }
                catch (Exception ex)
                {
                    UpdateCharge(lCharge.Id, CardChargeStatus.Failed, lCharge.PaymentId, lCharge.Attempt + 1, ConnectedUser.Today.AddDays(3), ex.Message);
                    lReport.Add(lLine + "\t" + ex.Message);
                }
            }
            if (lReport.Count == 0)
                return string.Empty;
            return "Card charges " + aPayJob.Description + Environment.NewLine
                + Translate("lblTotal") + ": " + ConnectedUser.RoundMoneyNoRuleCurrency(lTotal) + Environment.NewLine
                + "------------------------------------------------------------" + Environment.NewLine
                + string.Join(Environment.NewLine, lReport);
        }

        /// <summary>The open charge row of the subscription line, added (planned today) when it has none.</summary>
        private CardChargeRow GetOrAddCharge(MemberSubscription aSubscription, CardMandate aMandate)
        {
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {
                using (SqlCommand lCommand = new SqlCommand(@"SELECT TOP 1 id, pay_sequence, member_id, owner_id, mandate_row_id, amount, charge_date, notified_on, attempt, retry_on, payment_id, status, failure_reason
FROM Member.STCARDCHARGE WHERE pay_sequence = @pay_sequence AND status IN (@planned, @notified, @failed) ORDER BY id DESC", lConnection))
                {
                    lCommand.Parameters.AddWithValue("@pay_sequence", aSubscription.Id);
                    lCommand.Parameters.AddWithValue("@planned", (byte)CardChargeStatus.Planned);
                    lCommand.Parameters.AddWithValue("@notified", (byte)CardChargeStatus.Notified);
                    lCommand.Parameters.AddWithValue("@failed", (byte)CardChargeStatus.Failed);
                    using (SqlDataReader lReader = lCommand.ExecuteReader())
                    {
                        if (lReader.Read())
                            return ReadCharge(lReader);
                    }
                }
                using (SqlCommand lCommand = new SqlCommand(@"INSERT INTO Member.STCARDCHARGE (pay_sequence, member_id, owner_id, mandate_row_id, amount, charge_date, attempt, status)
VALUES (@pay_sequence, @member_id, @owner_id, @mandate_row_id, @amount, @charge_date, 0, @status);
SELECT CAST(SCOPE_IDENTITY() AS int);", lConnection))
                {
                    lCommand.Parameters.AddWithValue("@pay_sequence", aSubscription.Id);
                    lCommand.Parameters.AddWithValue("@member_id", aSubscription.MemberId);
                    lCommand.Parameters.AddWithValue("@owner_id", aSubscription.OwnerId);
                    lCommand.Parameters.AddWithValue("@mandate_row_id", aMandate.Id);
                    lCommand.Parameters.AddWithValue("@amount", aSubscription.Remainder);
                    lCommand.Parameters.AddWithValue("@charge_date", ConnectedUser.Today);
                    lCommand.Parameters.AddWithValue("@status", (byte)CardChargeStatus.Planned);
                    return new CardChargeRow
                    {
                        Id = Convert.ToInt32(lCommand.ExecuteScalar()),
                        PaySequence = aSubscription.Id,
                        MemberId = aSubscription.MemberId,
                        OwnerId = aSubscription.OwnerId,
                        MandateRowId = aMandate.Id,
                        Amount = aSubscription.Remainder,
                        ChargeDate = ConnectedUser.Today,
                        Status = CardChargeStatus.Planned
                    };
                }
            }
        }

        private void UpdateCharge(int aId, CardChargeStatus aStatus, string aPaymentId, int aAttempt, DateTime? aRetryOn, string aFailureReason)
        {
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(@"UPDATE Member.STCARDCHARGE SET status = @status, payment_id = @payment_id, attempt = @attempt, retry_on = @retry_on, failure_reason = @failure_reason
WHERE id = @id", lConnection))
            {
                lCommand.Parameters.AddWithValue("@status", (byte)aStatus);
                lCommand.Parameters.AddWithValue("@payment_id", (object)aPaymentId ?? DBNull.Value);
                lCommand.Parameters.AddWithValue("@attempt", (byte)Math.Min(aAttempt, byte.MaxValue));
                lCommand.Parameters.AddWithValue("@retry_on", (object)aRetryOn ?? DBNull.Value);
                lCommand.Parameters.AddWithValue("@failure_reason", (object)aFailureReason ?? DBNull.Value);
                lCommand.Parameters.AddWithValue("@id", aId);
                lCommand.ExecuteNonQuery();
            }
        }

        private static CardChargeRow ReadCharge(SqlDataReader aReader)
        {
            return new CardChargeRow
            {
                Id = Convert.ToInt32(aReader["id"]),
                PaySequence = Convert.ToInt32(aReader["pay_sequence"]),
                MemberId = Convert.ToInt32(aReader["member_id"]),
                OwnerId = Convert.ToInt32(aReader["owner_id"]),
                MandateRowId = aReader["mandate_row_id"] == DBNull.Value ? (int?)null : Convert.ToInt32(aReader["mandate_row_id"]),
                Amount = Convert.ToDecimal(aReader["amount"]),
                ChargeDate = Convert.ToDateTime(aReader["charge_date"]),
                NotifiedOn = aReader["notified_on"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(aReader["notified_on"]),
                Attempt = Convert.ToByte(aReader["attempt"]),
                RetryOn = aReader["retry_on"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(aReader["retry_on"]),
                PaymentId = aReader["payment_id"] as string ?? string.Empty,
                Status = (CardChargeStatus)Convert.ToByte(aReader["status"]),
                FailureReason = aReader["failure_reason"] as string ?? string.Empty
            };
        }
    }
}
