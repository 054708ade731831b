/*
 * Turns existing contract data into draft invoice lines and payments. Subscriptions, POS sales,
 * bill payments and reservations each have an Add method that strips VAT, builds a description and
 * appends to the Lines and Payments lists. InvoicePosSource maps both kinds of POS row into one
 * shape, so AddMemberPos handles them alike. AddLine can merge a new line into an identical
 * earlier one by adding the quantities. OwnerId is shared state: AddMemberSubscriptions may set
 * it, and the subsidy lookups for POS lines and reservations read it, so the order of the Add
 * calls matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.Utilities.General;

namespace TorveNo
{
    /// <summary>DataLayer-onafhankelijke POS-regel (STMEMBERPOS of PosSearchRow).</summary>
    public sealed class InvoicePosSource
    {
        public int SequenceId { get; set; }
        public int? MemberId { get; set; }
        public string ItemName { get; set; }
        public int Quantity { get; set; }
        public decimal Amount { get; set; }
        /// <summary>
        /// Amount1 with Vat and Amount2 with Vat2 are two VAT-inclusive parts of a sale.
        /// AddMemberPos prefers Amount1 over Amount and adds Amount2 as an extra line.
        /// </summary>
        public decimal? Amount1 { get; set; }
        public decimal? Vat { get; set; }
        public decimal? Amount2 { get; set; }
        public decimal? Vat2 { get; set; }
        public int? SubPaySequence { get; set; }
        public DateTime CreatedOn { get; set; }
        public int? PayId { get; set; }
        public string CreatedBy { get; set; }

        /// <summary>
        /// A missing quantity counts as 1, and a fractional one is truncated by the int cast, so
        /// 2.7 becomes 2. Missing texts become empty and a missing date becomes DateTime.MinValue.
        /// </summary>
        public static InvoicePosSource From(PosSearchRow r)
        {
            return new InvoicePosSource
            {
                SequenceId = r.SequenceId,
                MemberId = r.MemberId,
                ItemName = r.ItemName ?? string.Empty,
                Quantity = (int)(r.Quantity ?? 1m),
                Amount = r.Amount,
                Amount1 = r.Amount1,
                Vat = r.Vat,
                Amount2 = r.Amount2,
                Vat2 = r.Vat2,
                SubPaySequence = r.SubPaySequence,
                CreatedOn = r.CreatedOn ?? DateTime.MinValue,
                PayId = r.PayId,
                CreatedBy = r.CreatedBy ?? string.Empty
            };
        }

        /// <summary>
        /// Each nullable column is checked with its Is...Null method first, because reading a null
        /// column of a typed DataSet row throws; the quantity is read directly.
        /// </summary>
        public static InvoicePosSource From(Drabezo.TorveNo.DataLayer.DLMember.STMEMBERPOSRow r)
        {
            return new InvoicePosSource
            {
                SequenceId = r.pos_sequence_id,
                MemberId = r.Ismember_idNull() ? (int?)null : r.member_id,
                ItemName = r.Isitem_nameNull() ? string.Empty : r.item_name,
                Quantity = r.quantity,
                Amount = r.IsamountNull() ? 0m : r.amount,
                Amount1 = r.Isamount1Null() ? (decimal?)null : r.amount1,
                Vat = r.IsvatNull() ? (decimal?)null : r.vat,
                Amount2 = r.Isamount2Null() ? (decimal?)null : r.amount2,
                Vat2 = r.Isvat2Null() ? (decimal?)null : r.vat2,
                SubPaySequence = r.Issub_pay_sequenceNull() ? (int?)null : r.sub_pay_sequence,
                CreatedOn = r.Iscreated_onNull() ? DateTime.MinValue : r.created_on,
                PayId = r.Ispay_idNull() ? (int?)null : r.pay_id,
                CreatedBy = r.Iscreated_byNull() ? string.Empty : r.created_by
            };
        }
    }

    /// <summary>
    /// Verzamelt factuurregels en -betalingen uit bestaande contractdata (POS, subscriptions, bills,
    /// reservaties). Géén DataLayer-afhankelijkheid (POS-regels komen via <see cref="InvoicePosSource"/>).
    /// </summary>
    public sealed class InvoicePrefill
    {
        private readonly ConnectedUser _user;

        public List<InvoicePrefillLine> Lines { get; } = new List<InvoicePrefillLine>();
        public List<InvoicePrefillPayment> Payments { get; } = new List<InvoicePrefillPayment>();

        public InvoicePrefill(ConnectedUser aUser, Member aMember)
        {
            _user = aUser;
            Member = aMember;
        }

        public Member Member { get; set; }
        public InvoiceRelation Relation { get; set; }
        /// <summary>
        /// Taken from a subscription's owner when there is no current club. The subsidy lookups use
        /// it before ClubId, so it affects only POS lines and reservations added after the
        /// subscriptions.
        /// </summary>
        public int? OwnerId { get; set; }
        public string RefOurs { get; set; }

        /// <summary>
        /// 0 when there is no user or no current club.
        /// </summary>
        private int ClubId => _user?.CurrentClub?.Id ?? 0;

        /// <summary>
        /// A missing parameter or a failed lookup yields an empty string, so callers can compare
        /// against values such as "1" without null checks.
        /// </summary>
        private string Param(string aName)
        {
            try { return _user.GetParameterValue(aName, ClubId) ?? string.Empty; }
            catch { return string.Empty; }
        }

        /// <summary>
        /// Strips VAT from a VAT-inclusive amount at a percentage rate: 121 at 21 gives 121 −
        /// 121×21/121 = 100. AddMemberPos and AddReservations repeat this formula inline.
        /// </summary>
        private static decimal AmountExVat(decimal aAmount, decimal aVat)
        {
            return aAmount - aAmount * aVat / (aVat + 100m);
        }

        /// <summary>Voegt een regel toe; optioneel samenvoegen bij identieke tekst/prijs/btw.</summary>
        public void AddLine(decimal aAmount, string aDescription, decimal? aVat, decimal aQuantity = 1m, bool aSumDoubles = false)
        {
            // A missing VAT rate is stored as 0 and compared as 0 when merging.
            var lVat = aVat ?? 0m;
            if (aSumDoubles)
            {
                // Prices match when they agree after rounding to cents. So 10.004 and 10.001
                // merge, and the first line keeps its own unit price and only gains quantity.
                var lExisting = Lines.FirstOrDefault(l =>
                    (l.Description ?? string.Empty) == (aDescription ?? string.Empty) &&
                    Math.Abs(Math.Round(l.UnitPrice, 2) - Math.Round(aAmount, 2)) < 0.005m &&
                    l.Vat == lVat);
                if (lExisting != null)
                {
                    lExisting.Quantity += aQuantity;
                    return;
                }
            }
            Lines.Add(new InvoicePrefillLine
            {
                Description = aDescription ?? string.Empty,
                UnitPrice = aAmount,
                Vat = lVat,
                Quantity = aQuantity
            });
        }

        public void AddPayment(decimal aAmount, int aPayMethodId, DateTime aCreatedOn, string aCreatedBy, string aNote = "")
        {
            Payments.Add(new InvoicePrefillPayment
            {
                Amount = aAmount,
                PayMethodId = aPayMethodId,
                CreatedOn = aCreatedOn,
                CreatedBy = aCreatedBy ?? string.Empty,
                Note = aNote ?? string.Empty
            });
        }

        /// <summary>Betaalwijze 0 en opbrengstwijzen tellen als betaling.</summary>
        private bool CountsAsPayment(int aPayMethodId)
        {
            // Method 0 counts as a payment. Otherwise only a known method flagged as revenue
            // counts, and a failed lookup counts as no payment.
            if (aPayMethodId == 0) return true;
            try { return _user.PayMethods.FindById(aPayMethodId)?.IsRevenue ?? false; }
            catch { return false; }
        }

        public void AddMemberSubscriptions(IEnumerable<MemberSubscription> aSubscriptions)
        {
            foreach (var lSub in aSubscriptions)
            {
                var lSubscription = lSub.Subscription;
                // With no current club, each subscription's owner id is taken in turn, and the
                // last one wins.
                if (ClubId == 0)
                {
                    OwnerId = lSub.OwnerId;
                }
                var lDescription = lSub.InvoiceLineText(Param("invoice_add_memberpay_details_type"));
                var lTotal = lSub.TotalAmount;
                // The ratio is the share of the base without options: a total of 150 with 30 in
                // options gives 0.8. A zero total gives 0 and therefore no base lines.
                var lRatio = lTotal != 0 ? (lTotal - lSub.OptionsAmount) / lTotal : 0;
                var lVat1 = lSubscription.Vat1 ?? 0;
                var lDefaultCostTotal = lSubscription.DefaultCostTotal;
                // With a second VAT rate, the base is split over two lines by the default cost
                // shares. A total of 121 at 21%, with DefaultCostVat1 75 of DefaultCostTotal 100
                // and ratio 1, gives a line of 75 at 21%.
                if (lSubscription.Vat2 != null && lDefaultCostTotal != 0)
                {
                    var lVat1Amount = AmountExVat(lTotal, lVat1) * ((lSubscription.DefaultCostVat1 ?? 0) / lDefaultCostTotal) * lRatio;
                    if (lVat1Amount != 0)
                    {
                        AddLine(lVat1Amount, lDescription, lVat1);
                    }
                    var lVat2Amount = AmountExVat(lTotal, lSubscription.Vat2.GetValueOrDefault()) * ((lSubscription.DefaultCostVat2 ?? 0) / lDefaultCostTotal) * lRatio;
                    if (lVat2Amount != 0)
                    {
                        AddLine(lVat2Amount, lDescription, lSubscription.Vat2);
                    }
                }
                else if (lDefaultCostTotal != 0)
                {
                    var lAmount = AmountExVat(lTotal, lVat1) * ((lSubscription.DefaultCostVat1 ?? 0) / lDefaultCostTotal) * lRatio;
                    if (lAmount != 0)
                    {
                        AddLine(lAmount, lDescription, lVat1);
                    }
                }
                else
                {
                    // Without default costs there is no split ratio, so the base share of the total
                    // goes on one line under the subscription description; options get their own lines.
                    var lAmount = AmountExVat(lTotal, lVat1) * lRatio;
                    if (lAmount != 0)
                    {
                        AddLine(lAmount, lSubscription.Description, lVat1);
                    }
                }

                // Options share OptionsAmount in proportion to their own amounts, after VAT is
                // stripped at each option's rate. Options of 10 and 30 with OptionsAmount 20 are
                // each scaled by 20/40; a zero sum adds no option lines.
                var lOptions = lSub.Options ?? new List<MemberOption>();
                var lOptionsSum = lOptions.Sum(o => o.Amount);
                if (lOptionsSum != 0)
                {
                    foreach (var lOption in lOptions)
                    {
                        var lVat = lSubscription.get_GetOptionVat(lOption.OptionId, lSub.OwnerId);
                        var lAmount = AmountExVat(lOption.Amount, lVat) * (lSub.OptionsAmount / lOptionsSum);
                        AddLine(lAmount, lOption.Option?.Description ?? string.Empty, lVat);
                    }
                }

                // Only payments whose method counts as a payment are copied, each with its full
                // amount.
                foreach (var lPayment in lSub.Payments())
                {
                    if (CountsAsPayment(lPayment.PayMethodId))
                    {
                        AddPayment(lPayment.TotalAmount, lPayment.PayMethodId, lPayment.CreatedOn, lPayment.CreatedBy);
                    }
                }
            }
        }

        public void AddMemberPos(IEnumerable<InvoicePosSource> aLines, bool aAddPayments = true)
        {
            var lDescriptionType = Param("invoice_add_memberpay_details_type");
            var lAddPosDates = Param("invoice_pos_details_type") == "1";

            var lLines = aLines.ToList();
            // The invoice texts for all rows are fetched in one call, keyed by sequence id; a row
            // without one falls back to its item name.
            var lInvoiceTextByLine = Activity.InvoiceTextsForSaleLines(_user, lLines.Select(r => r.SequenceId));

            foreach (var lRow in lLines)
            {
                // Rows without a member are skipped entirely, payment included.
                if (lRow.MemberId == null)
                {
                    continue;
                }
                // A zero quantity is treated as 1, so the per-unit division below cannot divide by
                // zero.
                var lQuantity = lRow.Quantity == 0 ? 1 : lRow.Quantity;
                string lText;
                if (!lInvoiceTextByLine.TryGetValue(lRow.SequenceId, out lText))
                {
                    lText = lRow.ItemName ?? string.Empty;
                }
                // Rows linked to a subscription take the subscription's line text. Other rows get
                // their sale date appended only when the POS details parameter is "1".
                if (lRow.SubPaySequence != null && lRow.SubPaySequence.Value > 0)
                {
                    lText = new MemberSubscription(_user, lRow.SubPaySequence.Value).InvoiceLineText(lDescriptionType, lText);
                }
                else if (lAddPosDates)
                {
                    lText += ": " + lRow.CreatedOn.Date.ToString("dd-MM-yyyy");
                }

                decimal lAmount;
                decimal lVat = 0m;
                // Amount1 with its VAT is used when present; otherwise the plain Amount is taken
                // at VAT 0, so nothing is stripped. Amount1 60.50 at 21 gives 50, which with
                // quantity 2 becomes a unit price of 25.
                if (lRow.Amount1 != null)
                {
                    lAmount = lRow.Amount1.Value;
                    lVat = lRow.Vat ?? 0m;
                }
                else
                {
                    lAmount = lRow.Amount;
                }
                if (lVat != 0)
                {
                    lAmount -= lVat * lAmount / (100m + lVat);
                }

                // Subsidy lines are added before the main line and never merged. The main line
                // merges with an identical earlier line only when the row has no subsidy lines.
                var lSubsidy = _user.PriceSubsidies.InvoiceLinesForPosLine(
                    lRow.SequenceId, lRow.ItemName, OwnerId ?? ClubId);
                foreach (var lSubLine in lSubsidy)
                {
                    AddLine(lSubLine.UnitPriceExVat, lSubLine.Description, lSubLine.Vat, lSubLine.Quantity, false);
                }

                AddLine(lAmount / lQuantity, lText, lVat, lQuantity, lSubsidy.Count == 0);

                // A positive second part becomes its own line with the same text at the second
                // rate, and it always merges with an identical line.
                if (lRow.Amount2 != null && lRow.Amount2.Value > 0)
                {
                    lAmount = lRow.Amount2.Value;
                    lVat = lRow.Vat2 ?? 0m;
                    if (lVat != 0)
                    {
                        lAmount -= lVat * lAmount / (100m + lVat);
                    }
                    AddLine(lAmount / lQuantity, lText, lVat, lQuantity, true);
                }

                if (aAddPayments)
                {
                    // The payment uses the row's full Amount, not the ex-VAT figures. A missing
                    // pay id counts as method 0 and therefore as a payment.
                    var lPayId = lRow.PayId ?? 0;
                    if (CountsAsPayment(lPayId))
                    {
                        AddPayment(lRow.Amount, lPayId, lRow.CreatedOn, lRow.CreatedBy);
                    }
                }
            }
        }

        public void AddBillPayments(Bill aBill, decimal aInvoiceTotal)
        {
            // The bill decides which payments belong to an invoice of this total; they are copied
            // as given, without the revenue check.
            foreach (var lPayment in aBill.GetInvoicePayments(aInvoiceTotal))
            {
                AddPayment(lPayment.Amount, lPayment.PayMethodId, lPayment.CreatedOn, lPayment.CreatedBy, lPayment.Note);
            }
        }

        public void AddReservations(IEnumerable<int> aReservationIds)
        {
            foreach (var lId in aReservationIds)
            {
                var lReservation = new Reservation(_user, lId);
                // A reservation without a cost price adds no line.
                if (lReservation.CostPrice == null)
                {
                    continue;
                }

                var lQuantity = lReservation.Quantity;
                var lItemRef = lReservation.Description + " " + lReservation.StartTime.ToString("dd/MM/yyyy H:mm");

                var lAmount = lReservation.CostPrice.Value;
                decimal lVat = 0m;
                // VAT comes from the calendar item's program when there is one; otherwise it is 0
                // and the cost price is used as it is.
                var lCalendarItem = lReservation.CalendarItem;
                if (lCalendarItem != null && lCalendarItem.HasProgram)
                {
                    lVat = lCalendarItem.Program.Vat;
                }
                if (lVat != 0)
                {
                    lAmount -= lVat * lAmount / (100m + lVat);
                }

                var lSubsidy = _user.PriceSubsidies.InvoiceLinesForReservation(lReservation, OwnerId ?? ClubId);
                foreach (var lSubLine in lSubsidy)
                {
                    AddLine(lSubLine.UnitPriceExVat, lSubLine.Description, lSubLine.Vat, lSubLine.Quantity, false);
                }

                // The ex-VAT cost price is spread over the quantity as the unit price, and merging
                // happens only when there are no subsidy lines.
                AddLine(lAmount / lQuantity, lItemRef, lVat, lQuantity, lSubsidy.Count == 0);
            }
        }
    }
}
