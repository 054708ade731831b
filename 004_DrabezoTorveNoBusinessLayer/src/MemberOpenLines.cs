using System;
using System.Collections.Generic;
using System.Linq;
using static Drabezo.TorveNo.DataLayer.DLMember;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// All the subscriptions of a member that still have something to pay. The lines are read
    /// fresh from the database on construction and on <see cref="Refresh"/>.
    /// </summary>
    public class MemberOpenLines : BusinessObject
    {
        private readonly Member mMember;

        public List<MemberOpenLine> Lines { get; } = new List<MemberOpenLine>();

        public MemberOpenLines(ConnectedUser aConnectedUser, Member aMember)
        {
            ConnectedUser = aConnectedUser;
            mMember = aMember;
            // The lines are loaded at construction, so a new instance already holds the member's
            // open lines.
            Refresh();
        }

        public void Refresh()
        {
            Lines.Clear();
            STMEMBERPAYDataTable lTable = new STMEMBERPAYDataTable();
            using (STMEMBERPAYTableAdapter lAdapter = TableAdapters.MemberPayTableAdapter)
            {
                lAdapter.FillByMemberIdWithRemainder(lTable, mMember.MemberId);
                DateTime lToday = Now.Date;
                foreach (STMEMBERPAYRow lRow in lTable)
                {
                    Lines.Add(new MemberOpenLine(ConnectedUser, lRow, mMember)
                    {
                        // Subscriptions that have begun are selected by default.
                        Selected = lRow.sub_begin.Date <= lToday
                    });
                }
            }
        }

        /// <summary>What a payment of everything that is selected would ask for in total.</summary>
        public decimal SelectedRemainder => Lines.Where(l => l.Selected).Sum(l => l.Remainder);

        /// <summary>
        /// Pays the amount over the selected subscriptions, smallest remainder first, each line its
        /// own remainder at most. The whole payment is one bill.
        /// A subscription that must not be updated now is skipped, not paid.
        /// </summary>
        public MemberOpenLinesPayment Pay(decimal aAmount, int aPayId, int aClubId, string aEmployee,
                                          int aPosPointId, string aNote = "", int? aCouponId = null,
                                          int? aTransactionId = null, DateTime? aPlannedBankDate = null)
        {
            var lResult = new MemberOpenLinesPayment();
            decimal lSelected = SelectedRemainder;
            // An amount over the selected total is cut back, so no line is paid more than its
            // remainder.
            if (aAmount > lSelected)
            {
                aAmount = lSelected;
            }
            if (aAmount == decimal.Zero)
            {
                return lResult;
            }

            // What each line gets.
            List<(MemberOpenLine Line, decimal Amount)> lPlanned = Plan(aAmount, lResult);
            decimal lTotal = lPlanned.Sum(p => p.Amount);
            // Nothing is booked when every line with an amount was refused.
            if (lPlanned.Count == 0 || lTotal <= decimal.Zero)
            {
                return lResult;
            }

            // A club id of 0 books the payment for the member's owner.
            int lForClub = aClubId == 0 ? mMember.OwnerId : aClubId;
            PayMethod lPayMethod = ConnectedUser.PayMethods.FindById(aPayId);

            // A payment with club credit takes the credit first; if the payment then fails, the
            // part that was not booked goes back to the credit.
            int? lCreditSequence = null;
            Bill lBill;
            try
            {
                // A pay id of -1 means club credit: the credit is taken first as a negative entry
                // for the full total.
                if (aPayId == -1)
                {
                    string lDescription = string.Join(", ", lPlanned.Select(p => p.Line.Description + " " + Translate("lblFrom") + " " + p.Line.Begin.ToShortDateString() + (p.Line.End.HasValue ? " " + Translate("lblTo") + " " + p.Line.End.Value.ToShortDateString() : string.Empty)));
                    if (lDescription.Length > 250)
                    {
                        lDescription = lDescription.Substring(0, 250);
                    }
                    lCreditSequence = mMember.AddCredit(decimal.MinusOne * lTotal, null, lDescription, aEmployee, aPosPointId, aClubId, null, null);
                }

                // One bill holds the whole total, with one item for its full amount; each line
                // then books its part against it.
                lBill = ConnectedUser.BillFactory.AddNewBill(lTotal, mMember.MemberId, aPosPointId, aClubId, aEmployee);
                lResult.BillId = lBill.Id;
                lBill.InsertItem(lBill.Amount, aEmployee, 0, Now.Date, null, string.Empty, aClubId, null);

                foreach ((MemberOpenLine lLine, decimal lAmount) in lPlanned)
                {
                    MemberSubscription lSubscription = lLine.Subscription;
                    // AddPayment books this line's part of the payment on the bill.
                    var lSalesBookVatSplit = lSubscription.AddPayment(lPayMethod, lForClub, aEmployee, lAmount, Now, aNote, null, string.Empty, aPlannedBankDate, false, aCouponId, null, aPosPointId, aTransactionId, lBill.Id, lCreditSequence);
                    lResult.Paid += lAmount;
                    lResult.PaidLines++;
                    lResult.Lines.Add(new MemberOpenLinePaid { Line = lLine, Amount = lAmount, VatSplit = lSalesBookVatSplit });
                    // The pay method the payment was made with is now the one the subscription uses.
                    lLine.Subscription.UpdatePayMethodId(aPayId);
                }
            }
            catch (Exception lException)
            {
                lResult.Error = lException.Message;
                // What is left unpaid of the club credit that was taken goes back - whether the
                // bill was never made or could not be booked once it was.
                decimal lReturn = lTotal - lResult.Paid;
                // If AddCredit failed while taking the credit, lCreditSequence is still null and
                // nothing is given back.
                if (lCreditSequence != null && lReturn > decimal.Zero)
                {
                    try
                    {
                        string lReason = Translate("lblcancelled") + ": " + lException.Message;
                        mMember.AddCredit(lReturn, null, lReason.Length > 250 ? lReason.Substring(0, 250) : lReason, aEmployee, aPosPointId, aClubId, null, null);
                        lResult.CreditReturned = lReturn;
                    }
                    catch (Exception lReturnException)
                    {
                        // The money is out of the credit and in no booking - it has to be put back by hand.
                        lResult.CreditNotReturned = lReturn;
                        try
                        {
                            InsertLoggingError(string.Format("MemberOpenLines.Pay member {0}: club credit {1} taken, not booked and not returned: {2}", mMember.MemberId, lReturn, lReturnException.Message), "Pay");
                        }
                        catch { }
                    }
                }
                try
                {
                    InsertLoggingError(string.Format("MemberOpenLines.Pay member {0}: {1} of {2} booked (bill {3}): {4}", mMember.MemberId, lResult.Paid, lTotal, lResult.BillId, lException.Message), "Pay");
                }
                catch
                {
                    // Logging must never cover up the reason the payment broke.
                }
            }

            // Everything is true only when the full selected total was paid, not just the amount
            // asked.
            lResult.Everything = (lResult.Error == null && lResult.Paid == lSelected);
            return lResult;
        }

        /// <summary>
        /// What a payment of the selected lines would cover, without booking anything. Lines that must
        /// not be updated now are left unpaid, exactly as in <see cref="Pay"/>, and named in
        /// <see cref="MemberOpenLinesPayment.Messages"/>.
        /// </summary>
        public MemberOpenLinesPayment Check(decimal aAmount)
        {
            var lResult = new MemberOpenLinesPayment();
            decimal lSelected = SelectedRemainder;
            if (aAmount > lSelected)
            {
                aAmount = lSelected;
            }
            if (aAmount == decimal.Zero)
            {
                return lResult;
            }
            // Plan is run without booking, so Check and Pay refuse the same lines.
            decimal lTotal = Plan(aAmount, lResult).Sum(p => p.Amount);
            lResult.Paid = lTotal > decimal.Zero ? lTotal : decimal.Zero;
            return lResult;
        }

        /// <summary>
        /// What a payment of the selected lines would cover, smallest remainder first. Lines that
        /// <see cref="MemberSubscription.CheckBeforeMemberPayUpdate"/> refuses are left unpaid and put in
        /// <see cref="MemberOpenLinesPayment.Refused"/>, with the reason in
        /// <see cref="MemberOpenLinesPayment.Messages"/>.
        /// </summary>
        private List<(MemberOpenLine Line, decimal Amount)> Plan(decimal aAmount, MemberOpenLinesPayment aResult)
        {
            var lPlanned = new List<(MemberOpenLine Line, decimal Amount)>();
            decimal lLeft = aAmount;
            // Smallest remainder first, so a short amount pays off as many lines as it can.
            // Example: 50 over remainders 20, 30 and 40 pays 20 and 30 and leaves 40 open.
            foreach (MemberOpenLine lLine in Lines.Where(l => l.Selected).OrderBy(l => l.Remainder))
            {
                decimal lAmount = (lLeft >= lLine.Remainder) ? lLine.Remainder : lLeft;
                // The amount is taken off before the refusal check, so a refused line's share is
                // not passed on to the next line and the total paid comes out less.
                lLeft -= lAmount;
                if (lAmount == decimal.Zero)
                {
                    continue;
                }
                Tuple<bool, string> lNotNow = lLine.Subscription.CheckBeforeMemberPayUpdate(lLine.Subscription.SubscriptionId);
                if (!lNotNow.Item1)
                {
                    aResult.Refused.Add(lLine);
                    if (!string.IsNullOrEmpty(lNotNow.Item2))
                    {
                        aResult.Messages.Add(lNotNow.Item2);
                    }
                    continue;
                }
                lPlanned.Add((lLine, lAmount));
            }
            return lPlanned;
        }
    }

    /// <summary>
    /// One subscription with something still to pay.
    /// </summary>
    public class MemberOpenLine
    {
        public MemberOpenLine(ConnectedUser aConnectedUser, STMEMBERPAYRow aRow, Member aMember)
        {
            Subscription = new MemberSubscription(aConnectedUser, aRow, aMember);
            try
            {
                // A subscription that is not found gives an empty description.
                Description = aConnectedUser.Subscriptions.FindSubscriptionById(aRow.sub_id)?.Description ?? string.Empty;
            }
            catch
            {
                // A missing description must not stop the line from being paid.
                Description = string.Empty;
            }
        }

        public MemberSubscription Subscription { get; }
        public bool Selected { get; set; }

        public string Description { get; }
        public int PaySequence => Subscription.Id;
        public decimal Amount => Subscription.SubscriptionAmount;
        public decimal Options => Subscription._row.Isoptions_amountNull() ? decimal.Zero : Subscription._row.options_amount;
        public decimal ProRata => Subscription.ProRataAmount;
        public decimal Discount => Subscription._row.Isaction_discountNull() ? decimal.Zero : Subscription._row.action_discount;
        public decimal Remainder => Subscription._row.remainder;
        public DateTime Begin => Subscription.BeginDate;
        public DateTime? End => Subscription.EndDate;
    }

    public class MemberOpenLinesPayment
    {
        public decimal Paid { get; set; }
        public bool Everything { get; set; }
        public int PaidLines { get; set; }
        public string Error { get; set; }
        /// <summary>The bill the payment was booked on, 0 when nothing was paid.</summary>
        public int BillId { get; set; }
        /// <summary>
        /// The part of the club credit that was taken for the payment but went back because it
        /// could not be booked.
        /// </summary>
        public decimal CreditReturned { get; set; }
        /// <summary>
        /// The part of the club credit that was taken for the payment, could not be booked and
        /// could not be put back either - it has to be set right by hand.
        /// </summary>
        public decimal CreditNotReturned { get; set; }
        public List<MemberOpenLinePaid> Lines { get; } = new List<MemberOpenLinePaid>();
        /// <summary>Why a selected line was left unpaid.</summary>
        public List<string> Messages { get; } = new List<string>();
        /// <summary>The selected lines that were left unpaid.</summary>
        public List<MemberOpenLine> Refused { get; } = new List<MemberOpenLine>();
    }

    public class MemberOpenLinePaid
    {
        public MemberOpenLine Line { get; set; }
        public decimal Amount { get; set; }
        /// <summary>The VAT split of the part of the payment that belongs to this subscription, as
        /// returned by the payment booking.</summary>
        public SubscriptionVatSplit VatSplit { get; set; }
    }
}
