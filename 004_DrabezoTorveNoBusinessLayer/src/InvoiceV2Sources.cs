/*
 * Builds invoice drafts from three kinds of source records (memberships, at membership or
 * payment-line level, sales positions, and calendar reservations) and turns their VAT-inclusive
 * amounts into ex-VAT invoice lines. Each From method loads its sources and rejects any that
 * already sit on another draft via ThrowWhenOnDraft. It then starts a draft with NewDraft, adds
 * lines through AddLine and hands off to Create. Create saves the draft and, in one SQL
 * transaction, writes pre-payments, source links and the remainder, deleting the draft again if
 * that fails. Link later reads those links for a finalized invoice and stamps each source, while
 * Release drops the links of a draft.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
  /// <summary>
  /// Turns memberships, sales lines and calendar reservations into invoice-v2 drafts with a
  /// source link. <see cref="Link"/> stamps the real invoice onto the sources on finalize;
  /// <see cref="Release"/> removes the source links of a draft.
  /// </summary>
  public class InvoiceV2Sources : BusinessObject
  {
    /// <summary>
    /// Source type codes that Create writes to Pos.STINVOICESOURCE.source_type and that Link
    /// switches on; ThrowWhenOnDraft treats sub and subline as one group.
    /// </summary>
    public const string Subscription = "sub";
    public const string SubscriptionLine = "subline";
    public const string Sale = "pos";
    public const string Reservation = "set";

    /// <summary>
    /// mDrafts saves and deletes drafts and supplies the default relation; mStore runs the raw
    /// queries on the source link table.
    /// </summary>
    private readonly InvoiceDrafts mDrafts;
    private readonly InvoiceV2Store mStore;

    public InvoiceV2Sources(ConnectedUser aConnectedUser)
    {
      ConnectedUser = aConnectedUser;
      mDrafts = new InvoiceDrafts(aConnectedUser);
      mStore = new InvoiceV2Store(aConnectedUser);
    }

    /// <summary>
    /// Returns the ids of the existing invoices that the memberships in <paramref name="aPaySequences"/>
    /// or their payment lines are already on. Nothing is saved here.
    /// </summary>
    /// <param name="aStampLines">Subline-level invoicing also checks the membership's own line link.</param>
    public List<int> AlreadyInvoiced(IEnumerable<int> aPaySequences, bool aStampLines)
    {
      // An invoice id is collected only when it is positive and the invoice factory still finds
      // it, so links to removed invoices are ignored; duplicates across memberships are dropped on
      // return.
      List<int> lInvoices = new List<int>();
      foreach (int lPaySequence in aPaySequences.Distinct().ToList())
      {
        MemberSubscription lSubscription = new MemberSubscription(ConnectedUser, lPaySequence);

        // The membership's own invoice link is checked only in subline mode, because only there
        // does Link stamp the membership itself.
        if (aStampLines && lSubscription.InvoiceId.HasValue && lSubscription.InvoiceId.Value > 0
          && ConnectedUser.InvoiceFactory.ExistsId(lSubscription.InvoiceId.Value))
        {
          lInvoices.Add(lSubscription.InvoiceId.Value);
        }

        foreach (MemberPayment lPayment in lSubscription.Payments())
        {
          if (lPayment.InvoiceId.HasValue && lPayment.InvoiceId.Value > 0
            && ConnectedUser.InvoiceFactory.ExistsId(lPayment.InvoiceId.Value))
          {
            lInvoices.Add(lPayment.InvoiceId.Value);
          }
        }
      }

      return lInvoices.Distinct().ToList();
    }

    /// <summary>
    /// Invoice lines per subscription (the membership's own price split over its vat rates, plus its options).
    /// </summary>
    public InvoiceDraftSaved FromSubscriptions(int? aMemberId, IEnumerable<int> aPaySequences,
      bool aStampLines, int aOwnerId, Employee aEmployee)
    {
      List<MemberSubscription> lSubscriptions = aPaySequences.Distinct()
        .Select(lSequence => new MemberSubscription(ConnectedUser, lSequence)).ToList();
      if (lSubscriptions.Count == 0)
        throw new BLException(ReturnCodes.Error, Translate("msgNoRowsSelected"));

      // A member id of zero or more wins; otherwise the first membership's member is used, and
      // every selected membership lands on that one member's draft.
      Member lMember = new Member(ConnectedUser, aMemberId.HasValue && aMemberId.Value >= 0 ? aMemberId.Value : lSubscriptions[0].MemberId);
      ThrowWhenOnDraft(aStampLines ? SubscriptionLine : Subscription, lSubscriptions.Select(lSubscription => lSubscription.Id));

      // Without an explicit owner, the first membership's owner decides the draft's owner,
      // relation and due date.
      int lOwnerId = aOwnerId > 0 ? aOwnerId : lSubscriptions[0].OwnerId;
      InvoiceDraftModel lDraft = NewDraft(lMember, lOwnerId, aEmployee);

      List<MemberPayment> lPayments = new List<MemberPayment>();
      string lDetailsType = GetParameterValue("invoice_add_memberpay_details_type");

      foreach (MemberSubscription lSubscription in lSubscriptions)
      {
        Subscription lProduct = lSubscription.Subscription;
        string lText = lSubscription.InvoiceLineText(lDetailsType);

        // The line count before this membership lets the zero-price check further down see whether
        // it produced any line.
        int lLineCount = lDraft.Lines.Count;
        decimal lTotal = lSubscription.TotalAmount;
        // lFraction is the share of the total not taken by options, e.g. total 120 with options 20
        // gives 100/120 ≈ 0.833; a zero total yields 0 instead of dividing by zero.
        decimal lFraction = lTotal != 0 ? (lTotal - lSubscription.OptionsAmount) / lTotal : 0;

        decimal lVat1 = lProduct.Vat1 ?? 0;
        decimal lCostTotal = lProduct.DefaultCostTotal;
        if (lCostTotal != 0)
        {
          // With a cost split, each VAT rate gets the ex-VAT total times its cost share times
          // lFraction, e.g. total 121 at 21% gives 100, and a 60 of 100 share with fraction 1
          // gives a 60 line at 21%.
          AddLine(lDraft, AmountExVat(lTotal, lVat1) * ((lProduct.DefaultCostVat1 ?? 0) / lCostTotal) * lFraction, lText, lVat1);
          if (lProduct.Vat2.HasValue)
            AddLine(lDraft, AmountExVat(lTotal, lProduct.Vat2.Value) * ((lProduct.DefaultCostVat2 ?? 0) / lCostTotal) * lFraction, lText, lProduct.Vat2.Value);
        }
        else
        {
          // Without a cost split, the non-option share of the total goes on one line at the first
          // VAT rate.
          AddLine(lDraft, AmountExVat(lTotal, lVat1) * lFraction, lProduct.Description, lVat1);
        }

        // Each option's ex-VAT amount is scaled by OptionsAmount over the sum of the option
        // amounts, so the option lines add up to the membership's OptionsAmount: options of 10 and
        // 30 with OptionsAmount 20 are both halved.
        decimal lOptionsAmount = lSubscription.Options.Sum(lOption => lOption.Amount);
        if (lOptionsAmount != 0)
        {
          foreach (MemberOption lOption in lSubscription.Options)
          {
            // The VAT of an option depends on the option and the membership's owner, so options on
            // one membership can carry different rates.
            decimal lOptionVat = lProduct.get_GetOptionVat(lOption.OptionId, lSubscription.OwnerId);
            AddLine(lDraft, AmountExVat(lOption.Amount, lOptionVat) * (lSubscription.OptionsAmount / lOptionsAmount), lOption.Description, lOptionVat);
          }
        }

        // Zero-priced memberships still need a line to source.
        if (lDraft.Lines.Count == lLineCount)
          lDraft.Lines.Add(Line(0, lProduct.Description, lVat1, 1));

        // The membership's payments are passed to Create as pre-payments, which reduce the draft's
        // remainder.
        lPayments.AddRange(lSubscription.Payments());
      }

      // The source type follows aStampLines, and that is what decides in Link whether the
      // membership itself gets stamped.
      return Create(lDraft, aEmployee, aStampLines ? SubscriptionLine : Subscription,
        lSubscriptions.Select(lSubscription => lSubscription.Id),
        lPayments.Select(lPayment => (lPayment.TotalAmount, lPayment.PayMethodId, lPayment.CreatedOn, lPayment.CreatedBy)));
    }

    /// <summary>
    /// One line per sales position.
    /// </summary>
    public InvoiceDraftSaved FromSales(IEnumerable<int> aPosSequences, int? aMemberId, int aOwnerId, Employee aEmployee)
    {
      List<MemberPayment> lPositions = aPosSequences.Distinct().Select(id => new MemberPayment(ConnectedUser, id)).ToList();
      if (lPositions.Count == 0)
        throw new BLException(ReturnCodes.Error, Translate("msgNoRowsSelected"));

      // One already invoiced position aborts the whole batch, and the message names its invoice.
      MemberPayment lAlreadyInvoiced = lPositions.FirstOrDefault(lLine => lLine.IsInvoiced);
      if (lAlreadyInvoiced != null)
        throw new BLException(ReturnCodes.PosLineInvoiced, Tx("msgposlineinvoicedreadonly",
          "Deze verkooplijn(en) staan op factuur {0} en kunnen niet meer gewijzigd of verwijderd worden. Verwijder eerst de factuur.",
          lAlreadyInvoiced.InvoiceId));

      ThrowWhenOnDraft(Sale, lPositions.Select(lLine => lLine.Id));

      int lOwnerId = aOwnerId > 0 ? aOwnerId : lPositions[0].OwnerId;
      // The member comes from the argument when given, otherwise from the first position.
      InvoiceDraftModel lDraft = NewDraft(new Member(ConnectedUser, aMemberId ?? lPositions[0].MemberId), lOwnerId, aEmployee);
      string lDetailsType = GetParameterValue("invoice_add_memberpay_details_type");
      // Dates are appended to non-membership sale texts only when the parameter is exactly "1".
      bool lIncludeDate = GetParameterValue("invoice_pos_details_type") == "1";
      // Texts are looked up per sale-line id; positions without an entry keep their own
      // description.
      Dictionary<int, string> lSalesLineTexts = Activity.InvoiceTextsForSaleLines(ConnectedUser, lPositions.Select(lLine => lLine.Id));
      foreach (MemberPayment lLine in lPositions)
      {
        // A zero quantity counts as 1 so that the per-unit division below never divides by zero.
        int lQuantity = lLine.Quantity == 0 ? 1 : lLine.Quantity;
        string lText;
        if (!lSalesLineTexts.TryGetValue(lLine.Id, out lText))
          lText = lLine.Description;
        if (lLine.HasPaySequenceId)
        {
          // Membership sale: the text comes from the membership.
          lText = new MemberSubscription(ConnectedUser, lLine.PaySequenceId).InvoiceLineText(lDetailsType, lText);
        }
        else if (!lLine.HasPaySequenceId && lIncludeDate)
        {
          lText = lText + ": " + lLine.CreatedOn.ToString("dd-MM-yyyy");
        }

        // One line per component, shared with the invoice-time pricing.
        List<PriceSubsidyInvoiceLine> lComponents = ConnectedUser.PriceSubsidies.InvoiceLinesForPosLine(lLine.Id, lLine.Description, lOwnerId);
        foreach (PriceSubsidyInvoiceLine lComponent in lComponents)
          AddLine(lDraft, lComponent.UnitPriceExVat, lComponent.Description, lComponent.Vat, lComponent.Quantity);

        // Amount1 is used at Vat1 when non-zero; otherwise the whole TotalAmount goes in at 0%
        // VAT, e.g. Amount1 0 and total 50 give 50 at 0%.
        decimal lNetAmount = lLine.Amount1 != 0 ? lLine.Amount1 : lLine.TotalAmount;
        decimal lNetVat = lLine.Amount1 != 0 ? lLine.Vat1 : 0;
        // The per-unit ex-VAT price is kept even at zero, e.g. net 121 at 21% over quantity 2
        // gives 100/2 = 50; identical lines are merged only when the position had no components.
        AddLine(lDraft, AmountExVat(lNetAmount, lNetVat) / lQuantity, lText, lNetVat, lQuantity, lComponents.Count == 0, true);
        // A non-zero Amount2 adds a second line at Vat2, always merged with an identical earlier
        // line.
        if (lLine.Amount2 != 0)
          AddLine(lDraft, AmountExVat(lLine.Amount2, lLine.Vat2) / lQuantity, lText, lLine.Vat2, lQuantity, true, true);
      }

      return Create(lDraft, aEmployee, Sale, lPositions.Select(lLine => lLine.Id),
        lPositions.Select(lLine => (lLine.TotalAmount, lLine.PayMethodId, lLine.CreatedOn, lLine.CreatedBy)));
    }

    /// <summary>
    /// One line per priced calendar reservation, with its cost price.
    /// </summary>
    public InvoiceDraftSaved FromReservations(IEnumerable<int> aReservationIds, int aOwnerId, Employee aEmployee)
    {
      List<Reservation> lReservations = aReservationIds.Distinct().Select(id => new Reservation(ConnectedUser, id)).ToList();
      if (lReservations.Count == 0)
        throw new BLException(ReturnCodes.Error, Translate("msgNoRowsSelected"));

      ThrowWhenOnDraft(Reservation, lReservations.Select(r => r.Id));

      // Without an explicit owner, the first reservation's calendar group owner is used, or 0 when
      // it has no group.
      int lOwnerId = aOwnerId > 0 ? aOwnerId : lReservations[0].CalendarGroup?.OwnerId ?? 0;
      InvoiceDraftModel lDraft = NewDraft(new Member(ConnectedUser, lReservations[0].MemberId), lOwnerId, aEmployee);

      // Reservations without a cost price are skipped silently; if none remain priced, the check
      // after the loop throws.
      foreach (Reservation lReservation in lReservations.Where(r => r.CostPrice.HasValue))
      {
        // Quantity is at least 1, for the same division reason as with sales positions.
        int lQuantity = Math.Max(1, lReservation.Quantity);
        CalendarItem lItem = lReservation.CalendarItem;
        string lName = Activity.InvoiceTextForSet(ConnectedUser, lItem?.SetId, lReservation.CalendarId);
        // The set's invoice text is preferred over the reservation description, and the start time
        // is always appended.
        string lText = (lName.Length > 0 ? lName : lReservation.Description) + " " + lReservation.StartTime.ToString("dd/MM/yyyy H:mm");
        // VAT comes from the item's program, or 0 when there is no item or program.
        decimal lVat = lItem != null && lItem.HasProgram ? lItem.Program.Vat : 0;

        List<PriceSubsidyInvoiceLine> lComponents = ConnectedUser.PriceSubsidies.InvoiceLinesForReservation(lReservation, lOwnerId);
        foreach (PriceSubsidyInvoiceLine lComponent in lComponents)
          AddLine(lDraft, lComponent.UnitPriceExVat, lComponent.Description, lComponent.Vat, lComponent.Quantity);

        AddLine(lDraft, AmountExVat(lReservation.CostPrice.Value, lVat) / lQuantity, lText, lVat, lQuantity, lComponents.Count == 0, true);
      }

      if (lDraft.Lines.Count == 0)
        throw new BLException(ReturnCodes.Error, Tx("msgInvoiceV2NoPricedReservations", "De gekozen reservaties hebben geen prijs."));

      // Reservations carry no pre-payments, so only source links and the remainder are written.
      return Create(lDraft, aEmployee, Reservation, lReservations.Select(r => r.Id),
        Array.Empty<(decimal, int, DateTime, string)>());
    }

    private InvoiceDraftModel NewDraft(Member aMember, int aOwnerId, Employee aEmployee)
    {
      // An invoice-type draft dated today, with the owner's default relation and due date;
      // ApplyCustomer then copies the member's customer details onto it.
      InvoiceDraftModel lDraft = new InvoiceDraftModel
      {
        DocType = (int)InvoiceType.Invoice,
        OwnerId = aOwnerId,
        RelationId = mDrafts.DefaultRelationId(InvoiceType.Invoice, aOwnerId, aEmployee),
        Date = Now.Date,
        DueDate = InvoiceV2.DefaultDueDate(ConnectedUser, aOwnerId, Now.Date),
        CreatedBy = aEmployee?.FullName ?? string.Empty
      };
      InvoiceDrafts.ApplyCustomer(lDraft, aMember);

      return lDraft;
    }

    /// <summary>
    /// Saves the draft, attaches sources (and pre-payments) and recomputes the remainder.
    /// A failure removes the freshly created draft again — never leave an empty draft behind.
    /// </summary>
    private InvoiceDraftSaved Create(InvoiceDraftModel aDraft, Employee aEmployee, string aType,
      IEnumerable<int> aSourceIds, IEnumerable<(decimal Amount, int PayMethodId, DateTime CreatedOn, string CreatedBy)> aPayments)
    {
      // The draft is saved before and outside the transaction, so a rollback cannot undo it; that
      // is why the catch deletes it explicitly.
      InvoiceDraftSaved lCreated = mDrafts.Save(aDraft, aEmployee);
      using (SqlConnection lConnection = new SqlConnection(ConnectedUser.ConnectionString))
      {
        lConnection.Open();
        using (SqlTransaction lTransaction = lConnection.BeginTransaction())
        {
          try
          {
            // Pre-payments count only when their pay method is revenue.
            foreach (var lPayment in aPayments.Where(p => p.Amount != 0 && CountsAsPayment(p.PayMethodId)))
            {
              using (SqlCommand lCommand = new SqlCommand(@"INSERT INTO Pos.STINVOICEPAYMENT (invoice_id, created_on, created_by, amount, note, pay_id)
                    VALUES (@id, @on, @by, @amount, '', @pay)", lConnection, lTransaction))
              {
                lCommand.Parameters.AddWithValue("@id", lCreated.Id);
                // A payment without a creation date is booked at the current time.
                lCommand.Parameters.AddWithValue("@on", lPayment.CreatedOn == default(DateTime) ? Now : lPayment.CreatedOn);
                // The creator name is cut to 100 characters before it is stored.
                lCommand.Parameters.AddWithValue("@by", Truncate(lPayment.CreatedBy ?? string.Empty, 100));
                lCommand.Parameters.AddWithValue("@amount", lPayment.Amount);
                lCommand.Parameters.AddWithValue("@pay", lPayment.PayMethodId);
                lCommand.ExecuteNonQuery();
              }
            }

            // One link row per distinct source id, all with the same type; Link and Release find
            // them by the draft's invoice id.
            foreach (int lSourceId in aSourceIds.Distinct())
            {
              using (SqlCommand lCommand = new SqlCommand(
                "INSERT INTO Pos.STINVOICESOURCE (invoice_id, source_type, source_id) VALUES (@id, @type, @source)",
                lConnection, lTransaction))
              {
                lCommand.Parameters.AddWithValue("@id", lCreated.Id);
                lCommand.Parameters.AddWithValue("@type", aType);
                lCommand.Parameters.AddWithValue("@source", lSourceId);
                lCommand.ExecuteNonQuery();
              }
            }

            // Remainder is the invoice amount minus all its payments, with ISNULL giving the full
            // amount when there are none, e.g. amount 200 and payments of 50 leave 150.
            using (SqlCommand lCommand = new SqlCommand(@"UPDATE i SET remainder = i.amount - ISNULL((SELECT SUM(amount) FROM Pos.STINVOICEPAYMENT WHERE invoice_id = i.invoice_id), 0)
                FROM Pos.STINVOICE i WHERE i.invoice_id = @id", lConnection, lTransaction))
            {
              lCommand.Parameters.AddWithValue("@id", lCreated.Id);
              lCommand.ExecuteNonQuery();
            }

            lTransaction.Commit();
          }
          catch
          {
            // Rollback undoes the payment and link rows, the draft is deleted so no half-linked
            // draft remains, and the original exception is rethrown.
            lTransaction.Rollback();
            mDrafts.DeleteDraft(lCreated.Id, aEmployee);
            throw;
          }

          return lCreated;
        }
      }
    }

    /// <summary>A source may sit on only one draft at a time — re-running the collect dialog must not double it.</summary>
    private void ThrowWhenOnDraft(string aType, IEnumerable<int> aSourceIds)
    {
      // Both membership types are checked together, so a membership cannot sit on one draft as sub
      // and on another as subline.
      string lTypes = aType == Subscription || aType == SubscriptionLine ? "'sub','subline'" : "'" + aType + "'";
      string lIds = string.Join(",", aSourceIds.Distinct());
      // No ids means nothing to check, which also avoids an empty IN list.
      if (lIds.Length == 0)
        return;

      // Rows with invoice_id below zero are the draft links; the first hit's draft_ref becomes the
      // draft number in the message.
      using (DataSet lSet = mStore.Fill(String.Format(@"SELECT TOP 1 i.draft_ref FROM Pos.STINVOICESOURCE s JOIN Pos.STINVOICE i ON i.invoice_id = s.invoice_id
            WHERE s.invoice_id < 0 AND s.source_type IN ({0}) AND s.source_id IN ({1})", lTypes, lIds)))
      {
        if (lSet.Tables[0].Rows.Count > 0)
          throw new BLException(ReturnCodes.Error,
            Tx("msgInvoiceV2SourceOnDraft", "Dit staat al op concept {0}. Werk dat concept af of verwijder het eerst.",
              InvoiceV2.DraftNumber(Convert.ToInt32(lSet.Tables[0].Rows[0]["draft_ref"]))));
      }
    }

    /// <summary>prijs = basis + basis*btw, dus basis = prijs - prijs*btw/(btw+100).</summary>
    private static decimal AmountExVat(decimal aAmount, decimal aVat)
    {
      // Strips the VAT from an inclusive amount, e.g. 121 at 21 gives 121 - 121*21/121 = 100, and
      // 0% returns the amount unchanged.
      return aAmount - aAmount * aVat / (aVat + 100);
    }

    private static InvoiceV2Line Line(decimal aUnitExVat, string aText, decimal aVat, decimal aQuantity)
    {
      // Lines store the VAT-inclusive unit price, so 100 ex VAT at 21% becomes 121 and AmountExVat
      // reverses it.
      return new InvoiceV2Line
      {
        Name = aText ?? string.Empty,
        Quantity = aQuantity,
        PriceIncl = aUnitExVat * (100 + aVat) / 100,
        Vat = aVat,
        Discount = 0
      };
    }

    // Zero-priced lines are skipped unless aKeepZero is set.
    private static void AddLine(InvoiceDraftModel aDraft, decimal aUnitExVat, string aText, decimal aVat, decimal aQuantity = 1, bool aSumDoubles = false, bool aKeepZero = false)
    {
      // aKeepZero lets main sale and reservation lines appear at zero price while zero component
      // lines are dropped.
      if (aUnitExVat == 0 && !aKeepZero)
        return;

      if (aSumDoubles)
      {
        // A match needs the same text and VAT and the same ex-VAT price, recovered from PriceIncl
        // and rounded to two decimals; on a match only the quantity grows.
        InvoiceV2Line lExisting = aDraft.Lines.FirstOrDefault(lLine =>
          lLine.Name == (aText ?? string.Empty) && lLine.Vat == aVat
          && Math.Round((lLine.PriceIncl ?? 0) * 100 / (100 + aVat), 2) == Math.Round(aUnitExVat, 2));
        if (lExisting != null)
        {
          lExisting.Quantity += aQuantity;
          return;
        }
      }

      aDraft.Lines.Add(Line(aUnitExVat, aText, aVat, aQuantity));
    }

    private bool CountsAsPayment(int aPayMethodId)
    {
      // Pay method 0 counts as a payment; an unknown method or a failing lookup does not.
      if (aPayMethodId == 0)
        return true;
      try
      {
        return ConnectedUser.PayMethods.FindById(aPayMethodId)?.IsRevenue ?? false;
      }
      catch
      {
        return false;
      }
    }

    /// <summary>Stamps the real invoice onto the sources of a finalized draft.</summary>
    /// <param name="aPosPointId">The POS point the operator is working from (0 when unknown), for the transactie point.</param>
    public void Link(int aInvoiceId, Employee aEmployee, int aPosPointId = 0)
    {
      // Links are read for the given invoice id; with none there is nothing to stamp.
      using (DataSet lSet = mStore.Fill("SELECT source_type, source_id FROM Pos.STINVOICESOURCE WHERE invoice_id = @id", ("@id", aInvoiceId)))
      {
        if (lSet.Tables[0].Rows.Count == 0)
          return;

        // Unbooking happens only when the parameter parses to a non-zero pay method id.
        bool lUnbook = int.TryParse(GetParameterValue("invoice_pay_id_unbook"), out int lUnbookPayId) && lUnbookPayId != 0;
        string lBy = aEmployee?.FullName ?? string.Empty;

        foreach (DataRow lRow in lSet.Tables[0].Rows)
        {
          string lType = Convert.ToString(lRow["source_type"]);
          int lSourceId = Convert.ToInt32(lRow["source_id"]);
          try
          {
            switch (lType)
            {
              case Subscription:
              case SubscriptionLine:
                MemberSubscription lSubscription = new MemberSubscription(ConnectedUser, lSourceId);
                // Only subline links stamp the membership itself; both membership types stamp
                // every payment.
                if (lType == SubscriptionLine)
                  lSubscription.SetInvoiced(aInvoiceId);

                decimal lInvoiced = 0;
                // Every payment is stamped and its total summed, e.g. payments of 30 and 20 give
                // 50 invoiced.
                foreach (MemberPayment lPayment in lSubscription.Payments())
                {
                  lPayment.SetInvoiced(aInvoiceId);
                  lInvoiced += lPayment.TotalAmount;
                }

                // Book the invoiced amount back with the unbook pay method.
                if (lUnbook && lInvoiced != 0)
                  lSubscription.AddPayment(ConnectedUser.PayMethods.FindById(lUnbookPayId), lSubscription.OwnerId, lBy,
                    (-1) * lInvoiced, Now, Translate("lblInvoice") + " " + aInvoiceId, null, "", null, true,
                    null, null, aPosPointId, null, default, null);
                break;
              case Sale:
                new MemberPayment(ConnectedUser, lSourceId).SetInvoiced(aInvoiceId);
                break;
              case Reservation:
                new Reservation(ConnectedUser, lSourceId).SetInvoiced(aInvoiceId);
                break;
            }
          }
          catch (Exception lEx)
          {
            // Each source is handled on its own: a failure is logged and the loop goes on, and
            // sources already stamped stay stamped.
            ConnectedUser.InsertLoggingError(lEx, "InvoiceV2Sources.Link " + lType + " " + lSourceId.ToString());
          }
        }
      }
    }

    /// <summary>Removes the source links of a draft.</summary>
    public void Release(int aDraftId)
    {
      // Only draft ids are released; for any other id the links stay in place.
      if (!InvoiceV2.IsDraftId(aDraftId))
        return;

      mStore.Execute("DELETE FROM Pos.STINVOICESOURCE WHERE invoice_id = @id", ("@id", aDraftId));
    }

    private string Tx(string aKey, string aFallback, params object[] aArgs)
    {
      string lText = Translate(aKey);
      // The fallback text is used when the translation is empty or just returns the key, and
      // formatting happens only when arguments are passed.
      if (string.IsNullOrEmpty(lText) || lText == aKey)
        lText = aFallback;
      return aArgs.Length == 0 ? lText : String.Format(lText, aArgs);
    }
  }
}
