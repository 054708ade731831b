using System;
using System.Collections.Generic;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
  /// <summary>
  /// A document to create. The RELATION is the numbering series, STATUS the stage.
  /// </summary>
  public class InvoiceDraft
  {
    public InvoiceType Type { get; set; }

    /// <summary>The numbering series (RELATION_ID).</summary>
    public int RelationId { get; set; }

    /// <summary>The club the document belongs to.</summary>
    public int OwnerId { get; set; }

    /// <summary>The member, or -1 when there is none.</summary>
    public int MemberId { get; set; } = -1;

    public string Customer { get; set; }

    public string Street { get; set; }
    public string Zip { get; set; }
    public string City { get; set; }

    public string CountryCode { get; set; }
    public string VatNumber { get; set; }
    public string Email { get; set; }

    public string Note { get; set; }

    public string RefOurs { get; set; }
    public string RefYours { get; set; }

    /// <summary>The document date.</summary>
    public DateTime ValidFrom { get; set; }

    /// <summary>The term for payment. It is not the document date.</summary>
    public DateTime ValidTo { get; set; }

    /// <summary>
    /// Null: the active initial status is taken.
    /// </summary>
    public int? StatusId { get; set; }

    public List<InvoiceDraftLine> Lines { get; set; } = new List<InvoiceDraftLine>();
  }

  /// <summary>
  /// One line. Empty quantity and empty unit price make it a title line.
  /// </summary>
  public class InvoiceDraftLine
  {
    public string Description { get; set; }

    public decimal? Quantity { get; set; }
    public decimal? UnitPriceExVat { get; set; }

    /// <summary>Null: 0%.</summary>
    public decimal? VatPercentage { get; set; }

    public int? ReductionPercentage { get; set; }

    public string ShortCode { get; set; }
    public string GlAccount { get; set; }
  }

  /// <summary>
  /// Writes a document through <see cref="InvoiceFactory"/>.
  /// </summary>
  public class InvoiceWriter : BusinessObject
  {
    /// <summary>
    /// The maximum number of lines on a document.
    /// </summary>
    public const int MaxLines = 50;

    /// <param name="aConnectedUser">The user the logging and transactions belong to.</param>
    public InvoiceWriter(ConnectedUser aConnectedUser)
    {
      ConnectedUser = aConnectedUser;
    }

    /// <summary>
    /// The active numbering series that take the given document type and that sit in the club.
    /// </summary>
    public List<InvoiceRelation> SeriesFor(InvoiceType aType, int aOwnerId, Employee aEmployee)
    {
      return ConnectedUser.InvoiceRelations
        .Where(r => r.Active && Accepts(r, aType) && r.HasClubAccess(aOwnerId, aEmployee))
        .OrderBy(r => r.Id)
        .ToList();
    }

    /// <summary>
    /// The relation flag for a document type.
    /// </summary>
    public static bool Accepts(InvoiceRelation aRelation, InvoiceType aType)
    {
      switch (aType)
      {
        case InvoiceType.Invoice:     return aRelation.InvoiceType;
        case InvoiceType.CreditNote:  return aRelation.CreditNoteType;
        case InvoiceType.Quote:       return aRelation.QuoteType;
        case InvoiceType.Proforma:    return aRelation.ProformaType;
        case InvoiceType.SelfBilling: return aRelation.SelfBillingType;
        default:                      return aRelation.OthersType;
      }
    }

    /// <summary>
    /// Draft for a credit note against an invoice: customer, member and owner carried over, prices,
    /// VAT, reduction and account numbers per line. Numbering and status are left open.
    /// </summary>
    public InvoiceDraft CreditDraftFor(Invoice aSource)
    {
      InvoiceDraft result = new InvoiceDraft
      {
        Type = InvoiceType.CreditNote,
        OwnerId = aSource.OwnerId,
        MemberId = aSource.MemberId > 0 ? aSource.MemberId : -1,
        Customer = aSource.Customer,
        Street = aSource.Street,
        Zip = aSource.Zip,
        City = aSource.City,
        CountryCode = aSource.CountryCode,
        VatNumber = aSource.VatNumber,
        Email = aSource.Email
      };

      foreach (InvoiceLine line in aSource.Lines)
      {
        result.Lines.Add(new InvoiceDraftLine
        {
          Description = line.Description,
          Quantity = line.HasQuantity ? (decimal?)line.Quantity : null,
          UnitPriceExVat = line.HasUnitPrice ? (decimal?)line.UnitPriceExVat : null,
          VatPercentage = line.HasVat ? (decimal?)line.VatPerc : null,
          ReductionPercentage = line.ReductionPerc,
          ShortCode = line.ShortCode,
          GlAccount = line.GLAccount
        });
      }

      return result;
    }

    /// <summary>
    /// Next id, new invoice with all lines, loaded back from the database and returned
    /// (null plus aError on failure).
    /// </summary>
    /// <remarks>
    /// ExistsId goes first so a taken number costs a query, not a failed insert; the
    /// catch-and-retry is the net for the race between the two.
    /// </remarks>
    public Invoice Create(InvoiceDraft aDraft, string aCreatedBy, out string aError)
    {
      aError = null;
      // The checks run before any number is taken, so an invalid draft never uses up a document
      // number. Only the first failure is reported.
      if (string.IsNullOrWhiteSpace(aDraft.Customer))
      {
        return Fail("A customer name is required.", out aError);
      }
      if (!ConnectedUser.InvoiceRelations.Contains(aDraft.RelationId))
      {
        return Fail(string.Format("Numbering series {0} does not exist.", aDraft.RelationId), out aError);
      }

      // FindById is safe to call here because Contains has just confirmed the series exists.
      InvoiceRelation series = ConnectedUser.InvoiceRelations.FindById(aDraft.RelationId);
      if (!series.Active)
      {
        return Fail("Numbering series '" + series.Description + "' is not active.", out aError);
      }
      if (!Accepts(series, aDraft.Type))
      {
        return Fail("Numbering series '" + series.Description + "' does not take documents of this type.", out aError);
      }
      if (aDraft.MemberId < 0 && series.MandatoryMemberId)
      {
        return Fail("Numbering series '" + series.Description + "' needs a member on every document.", out aError);
      }
      if (ConnectedUser.Clubs.FindByClubId(aDraft.OwnerId) == null)
      {
        return Fail(string.Format("Club {0} does not exist.", aDraft.OwnerId), out aError);
      }
      if (aDraft.Lines.Count == 0 || aDraft.Lines.Count > MaxLines)
      {
        return Fail(string.Format("A document needs 1 to {0} lines.", MaxLines), out aError);
      }
      // A line with only a quantity or only a price counts here; the missing part is filled in
      // with a default when the lines are written.
      if (!aDraft.Lines.Any(l => l.Quantity.HasValue || l.UnitPriceExVat.HasValue))
      {
        return Fail("At least one line needs a quantity and a price.", out aError);
      }
      foreach (InvoiceDraftLine proposed in aDraft.Lines)
      {
        if (proposed.ReductionPercentage.HasValue && (proposed.ReductionPercentage.Value < 0 || proposed.ReductionPercentage.Value > 100))
        {
          return Fail("A reduction is between 0 and 100 percent.", out aError);
        }
        if (proposed.VatPercentage.HasValue && (proposed.VatPercentage.Value < 0 || proposed.VatPercentage.Value > 100))
        {
          return Fail("A VAT rate is between 0 and 100 percent.", out aError);
        }
      }
      // Only the dates are compared, so a due date on the same day as the document date is allowed
      // whatever the times.
      if (aDraft.ValidTo.Date < aDraft.ValidFrom.Date)
      {
        return Fail("The due date cannot be before the document date.", out aError);
      }

      InvoiceStatus initialStatus = ConnectedUser.InvoiceStatusses.FirstOrDefault(s => s.IsInitial && s.Active);
      // Order of choice: the draft's own status, then the active initial status, then 1.
      int statusId = aDraft.StatusId ?? initialStatus?.Id ?? 1;

      // Falling back to status 1 is refused only when the series requires a status.
      if (aDraft.StatusId == null && initialStatus == null && series.MandatoryStatus)
      {
        return Fail("Numbering series '" + series.Description + "' needs a status and this club has no start status; create this document in TorveNo.", out aError);
      }

      InvoiceFactory factory = new InvoiceFactory(ConnectedUser, aDraft.RelationId);
      string template = series.DefaultTemplate ?? string.Empty;

      Invoice result = null;
      // At most three numbers are tried. If a number is already taken, the loop moves on without
      // calling Add and still uses up an attempt.
      for (int attempt = 0; attempt < 3 && result == null; attempt++)
      {
        int id = factory.GetNextId();
        if (factory.ExistsId(id)) // taken already
        {
          continue;
        }

        try
        {
          result = factory.Add(
            id,
            statusId,
            aDraft.Customer.Trim(),
            aDraft.Customer.Trim(),
            aDraft.Street ?? string.Empty,
            aDraft.Zip ?? string.Empty,
            aDraft.City ?? string.Empty,
            aDraft.VatNumber ?? string.Empty,
            aDraft.Note ?? string.Empty,
            aDraft.ValidFrom.Date,
            aDraft.ValidTo.Date,
            aCreatedBy,
            aDraft.RefOurs ?? string.Empty,
            aDraft.RefYours ?? string.Empty,
            0m,
            0m,
            0m,
            aDraft.Email ?? string.Empty,
            template,
            aDraft.CountryCode ?? string.Empty,
            aDraft.MemberId,
            aDraft.Type,
            aDraft.OwnerId);
        }
        catch (Exception) when (attempt < 2 && factory.ExistsId(id))
        {
          // Someone beat us to the number between the query above and the insert. Go around.
        }
      }
      if (result == null)
      {
        return Fail("No free document number in numbering series '" + series.Description + "'.", out aError);
      }

      foreach (InvoiceDraftLine proposed in aDraft.Lines)
      {
        string description = proposed.Description ?? string.Empty;
        if (!proposed.Quantity.HasValue && !proposed.UnitPriceExVat.HasValue)
        {
          if (description.Length > 0) // a blank line with no text is dropped, not turned into a title line
          {
            result.InsertNote(description);
          }
          continue;
        }

        // Missing values get defaults: price 0, VAT 0, quantity 1, reduction 0. For example, a
        // line with only a price of 25 becomes 1 × 25 at 0% VAT.
        result.InsertLine(
          proposed.UnitPriceExVat ?? 0m,
          proposed.VatPercentage ?? 0m,
          proposed.Quantity ?? 1m,
          description,
          proposed.ShortCode ?? string.Empty,
          proposed.ReductionPercentage ?? 0,
          proposed.GlAccount ?? string.Empty);
      }
      // The document is added with totals of zero, so the totals must be recalculated from the
      // lines before the update.
      result.RecalculateTotals();
      result.Update(aCreatedBy);

      // Returned loaded from the database as well, so the caller sees what got stored, not the draft.
      return new Invoice(ConnectedUser, result.Id);
    }

    /// <summary>
    /// Books a payment on the invoice, recalculates its totals and returns it loaded from the database.
    /// </summary>
    public Invoice RegisterPayment(Invoice aInvoice, decimal aAmount, int aPayMethodId, string aNote, string aCreatedBy)
    {
      // The payment is added to the given instance, so that instance is changed as well as the
      // returned one, which is freshly loaded.
      aInvoice.InsertPayment(aCreatedBy, aAmount, aNote ?? string.Empty, aPayMethodId, null);
      aInvoice.RecalculateTotals();
      aInvoice.Update(aCreatedBy);

      return new Invoice(ConnectedUser, aInvoice.Id);
    }

    private static Invoice Fail(string aMessage, out string aError)
    {
      aError = aMessage;
      return null;
    }
  }
}
