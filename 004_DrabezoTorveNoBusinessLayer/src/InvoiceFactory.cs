namespace Drabezo.TorveNo.BusinessLayer
{
   using System.Collections.Generic;
   using Drabezo.TorveNo.DataLayer;
    using System;
    using System.Linq;
   using System.Text;
   using System.Text.RegularExpressions;
   using System.Threading.Tasks;

    public class InvoiceFactory : BusinessObject
    {

      /// <summary>
      /// Set on invoices that build of an online webshop order.
      /// </summary>
      public const string OnlineOrderCreatedBy = "WebShop";

      /// <summary>
      /// Set on invoices that are sent by the nightly auto-send batch.
      /// </summary>
      public const string AutoSendBy = "AutoSend";

      public int RelationId { get; set; }

        public InvoiceRelation Relation => new InvoiceRelation(ConnectedUser, RelationId);

      /// <summary>
      /// Finds an invoice by its structured (OGM) communication.
      /// </summary>
      /// <param name="aReference">The reference as printed on the invoice</param>
      /// <returns>The invoice id, or null</returns>
      public int? FindByReference(string aReference)
      {
         using Microsoft.Data.SqlClient.SqlConnection lConnection = ConnectedUser.GetConnection();
         return DataLayer.DLInvoices.FindByStructuredMsg(lConnection, aReference);
      }

      /// <summary>
      /// Finds an invoice that has an invoice line with the given description.
      /// Used to find the sales order that belongs to an account invoice.
      /// </summary>
      /// <param name="aDescription">The invoice line description (the sales order name)</param>
      /// <returns>The invoice id, or null</returns>
      public int? FindByLine(string aDescription)
      {
         using Microsoft.Data.SqlClient.SqlConnection lConnection = ConnectedUser.GetConnection();
         return DataLayer.DLInvoices.FindInvoiceByLineDescription(lConnection, aDescription);
      }


      public InvoiceFactory(ConnectedUser aConnectedUser)
      {
          ConnectedUser = aConnectedUser;
      }
      
      public List<Invoice> GetByStatus(int aStatus)
      {
         using (var lTableAdapter = TableAdapters.InvoiceTableAdapter)
         {
            return lTableAdapter.GetDataByStatus(RelationId, aStatus).Select(r => new Invoice(ConnectedUser, r)).ToList();
         }

      }

      /// <summary>
      /// Reads the numeric part of a key sequence (an invoice number or a member number).
      /// Hyphens and other characters typed by the user are ignored.
      /// </summary>
      private static long? ParseInvoiceIdFilter(string aValue)
      {
         if (string.IsNullOrWhiteSpace(aValue))
            return null;

         // All non-digits are dropped, so "2024-0001" gives 20240001; nothing left, or too many
         // digits for a long, gives null.
         return long.TryParse(new string(aValue.Where(char.IsDigit).ToArray()), out long lResult) ? lResult : (long?)null;
      }

      /// <summary>
      /// Only figures, commas, spaces and parentheses are allowed in lists that are
      /// interpolated in an ad-hoc filter. Those are already validated as integers.
      /// </summary>
      private static bool IsSafeIdList(string aValue)
      {
         if (string.IsNullOrWhiteSpace(aValue))
            return false;

         for (int i = 0; i < aValue.Length; i++)
         {
            char lChar = aValue[i];
            // A minus sign is only allowed straight before a digit, so negative ids pass and a
            // bare "-" does not.
            if (lChar == '-' && i + 1 < aValue.Length && char.IsDigit(aValue[i + 1]))
               continue;
            // The result is put into SQL text as is, so only these characters may appear.
            if (!char.IsDigit(lChar) && lChar != ',' && lChar != ' ' && lChar != '(' && lChar != ')')
               return false;
         }
         return true;
      }


      public InvoiceFactory(ConnectedUser aConnectedUser, int aRelationId)
      {
          ConnectedUser = aConnectedUser;
          RelationId = aRelationId;
      }
      
      /// <summary>
      /// OwnerId must name a known club; the structured message and a history log entry are written
      /// for every invoice created here.
      /// </summary>
      public Invoice Add(int aInvoiceId, int aStatus, string aCustomer, string aClientName, string aStreet, string aZip, string aCity, string aVatNumber, string aNote, DateTime aValidFrom, DateTime aValidTo, string aCreatedBy, string RefOurs, string RefYours, decimal aAmount, decimal aRemainder, decimal aVATAmount, string aEmail, string aTemplate, string aCountryCode, int aMemberId = -1, InvoiceType InvoiceType = InvoiceType.Invoice,int OwnerId = 0)
      {
         Club lOwner = ConnectedUser.Clubs.FindByClubId(OwnerId);
         // Both a non-positive id and an unknown club are rejected before anything is written.
         if (OwnerId <= 0 || lOwner == null)
            throw new BLException(ReturnCodes.OwnerMandatory); // OwnerId is mandatory

         // The structured message is derived from the invoice id, so it can be stored up front.
         string lStructuredMsg = ClubUtilities.CalculatedStructuredMsg(aInvoiceId);

         // An invoice, quote or proforma never keeps a credit note template.
         aTemplate = ResolveTemplateForType(aTemplate, InvoiceType);

           int? MemberId;
         
         // A negative member id stores NULL; the history log below uses 0 instead.
         if (aMemberId < 0) { MemberId = null; } else { MemberId= aMemberId; }
         using (var lInvoiceTableAdapter = TableAdapters.InvoiceTableAdapter)
         {

            lInvoiceTableAdapter.InsertInvoice(aInvoiceId, aCustomer, aStreet, aCity, aZip, aVatNumber, aNote, aValidFrom, aValidTo, aCreatedBy, RefOurs, RefYours, aAmount, aRemainder, aStatus, RelationId, MemberId, aClientName, aVATAmount, aEmail, aTemplate, aCountryCode, lStructuredMsg, Now, (int)InvoiceType, OwnerId, lOwner.CompanyId);

         }

         //InsertLog

         MemberId = aMemberId > 0 ? aMemberId : 0;
         string lContext;
         switch (InvoiceType)
         {
            case InvoiceType.CreditNote:
               lContext = Translate("lblcreditnote");
               break;
            case InvoiceType.Quote:
               lContext = Translate("lblquote");
               break;
            case InvoiceType.Proforma:
               lContext = Translate("lblProformaInvoice");
               break;
            case InvoiceType.Invoice:
               lContext = Translate("lblinvoice");
               break;
            case InvoiceType.SelfBilling:
               lContext = Translate("lblselfbillinginvoice");
               break;
            default:
               lContext = Translate("lblOthers");
               break;
         }

         using (Microsoft.Data.SqlClient.SqlConnection lConnection = ConnectedUser.GetConnection())
         {
            // The history entry is written on its own connection after the insert; a failure here
            // leaves the invoice without a log line.
            DataLayer.DLInvoiceHistory.InsertLog(lConnection, aInvoiceId, aCreatedBy,
               lContext, "", aInvoiceId.ToString(),
               Now, MemberId.Value);
         }
      
         return new Invoice(ConnectedUser, aInvoiceId);
      }

      /// <summary>
      /// Creates a sales invoice for an online webshop order.
      /// The sale lines of the order become invoice lines, the bill payments
      /// become invoice payments and the bill is linked to the invoice.
      /// </summary>
      /// <param name="aOrder">The online order</param>
      /// <param name="aBill">The member sale linked to the order</param>
      /// <param name="aRequest">The confirmed customer data</param>
      /// <param name="aCreatedBy">Audit user</param>
      /// <returns>The created invoice, or null without sellable lines or when no invoice could be created</returns>
      public Invoice AddForOnlineOrder(Order aOrder, Bill aBill, OrderInvoiceRequest aRequest, string aCreatedBy)
      {
         if (aOrder == null || aBill == null || aRequest == null || aBill.IsInvoiced)
            return null;

         int lOwnerId = aOrder.OwnerId;
         // Sale lines without a member are left off the invoice.
         List<DLMember.STMEMBERPOSRow> lRows = aBill.SaleLineRows.Where(r => !r.Ismember_idNull()).ToList();
         if (lRows.Count == 0)
            return null;

         // The webshop invoice relation and the initial status live on the club.
         RelationId = int.TryParse(GetParameterValue("web_invoice_relation_id", lOwnerId), out int lConfiguredRelation) && lConfiguredRelation > 0
            ? lConfiguredRelation : 1;
         int lStatusId = 0;
         // The configured status is only used when it exists; otherwise the first active initial
         // status is taken, or 0 when there is none.
         if (int.TryParse(GetParameterValue("webshop_invoice_status_id", lOwnerId), out int lConfiguredStatus)
            && ConnectedUser.InvoiceStatusses.Contains(lConfiguredStatus))
            lStatusId = lConfiguredStatus;
         else
            lStatusId = ConnectedUser.InvoiceStatusses.Items.FirstOrDefault(s => s.IsInitial && s.Active)?.Id ?? 0;

         // Club parameters that decide the details shown on the invoice lines.
         string lMemberPayDetailsType = GetParameterValue("invoice_add_memberpay_details_type", lOwnerId);
         bool lPosDetailsOnLine = GetParameterValue("invoice_pos_details_type", lOwnerId) == "1";

         // Lines with the same description, unit price and VAT rate are merged,
         // their quantities are added up.
         List<(string Description, decimal UnitPrice, decimal Vat, decimal Quantity)> lLines =
            new List<(string Description, decimal UnitPrice, decimal Vat, decimal Quantity)>();
         void AddLine(string aDescription, decimal aUnitPrice, decimal aVat, decimal aQuantity)
         {
            // Unit prices are compared at two decimals, so 10.004 and 10.001 merge into one line.
            int lFound = lLines.FindIndex(dt => dt.Description == aDescription
               && Math.Abs(Math.Round(dt.UnitPrice, 2) - Math.Round(aUnitPrice, 2)) < 0.005m
               && dt.Vat == aVat);
            if (lFound >= 0)
               lLines[lFound] = (aDescription, lLines[lFound].UnitPrice, aVat, lLines[lFound].Quantity + aQuantity);
            else
               lLines.Add((aDescription, aUnitPrice, aVat, aQuantity));
         }

         // Invoice texts of the sale lines; sales without one fall back to the POS item name.
         Dictionary<int, string> lInvoiceTexts = Activity.InvoiceTextsForSaleLines(ConnectedUser, lRows.Select(r => r.pos_sequence_id));
         decimal lOrderTotal = 0m;
         foreach (DLMember.STMEMBERPOSRow lRow in lRows)
         {
            decimal lAmount = lRow.IsamountNull() ? 0m : lRow.amount;
            // The order total adds up the full line amounts and is later passed to pick the bill
            // payments.
            lOrderTotal += lAmount;
            // A quantity of 0 is treated as one seat so the division below never divides by zero.
            int lSeats = lRow.quantity == 0 ? 1 : lRow.quantity;
            string lDescription = lInvoiceTexts.TryGetValue(lRow.pos_sequence_id, out string lInvoiceText) ? lInvoiceText : (lRow.Isitem_nameNull() ? string.Empty : lRow.item_name);
            if (!lRow.Issub_pay_sequenceNull() && lRow.sub_pay_sequence > 0)
               lDescription = new MemberSubscription(ConnectedUser, lRow.sub_pay_sequence).InvoiceLineText(lMemberPayDetailsType, lDescription);
            else if (lPosDetailsOnLine && !lRow.Iscreated_onNull())
               lDescription += ": " + lRow.created_on.ToString("dd-MM-yyyy");

            // amount1 is the VAT-inclusive first part; without it the whole line amount is used,
            // with no VAT.
            decimal lUnitInclVat = lRow.Isamount1Null() ? lAmount : lRow.amount1;
            decimal lVat = lRow.Isamount1Null() || lRow.IsvatNull() ? 0m : lRow.vat;
            if (lVat != 0m)
               lUnitInclVat -= lVat * lUnitInclVat / (100m + lVat);
            // The unit price is per seat: 100 for 4 seats becomes 25 with quantity 4.
            AddLine(lDescription, lUnitInclVat / lSeats, lVat, lSeats);

            // amount2/vat2 is a second part of the line with its own VAT rate.
            if (!lRow.Isamount2Null() && lRow.amount2 > 0m)
            {
               lUnitInclVat = lRow.amount2;
               lVat = lRow.Isvat2Null() ? 0m : lRow.vat2;
               if (lVat != 0m)
                  lUnitInclVat -= lVat * lUnitInclVat / (100m + lVat);
               AddLine(lDescription, lUnitInclVat / lSeats, lVat, lSeats);
            }
         }

         Member lCheckoutMember = aOrder.Member;
         // When the invoice goes to a company, the member's own name is kept as their reference.
         string lFicheName = lCheckoutMember != null && !string.Equals(aRequest.CompanyName, lCheckoutMember.FullName, StringComparison.OrdinalIgnoreCase)
            ? lCheckoutMember.FullName : string.Empty;
         // An empty requested e-mail falls back to the member's address, and an empty string when
         // there is no member.
         string lInvoiceEmail = aRequest.Email.Length > 0 ? aRequest.Email : lCheckoutMember?.EmailAddress ?? string.Empty;
         string lCountryCode = aRequest.VatCountryCode.Length > 0 ? aRequest.VatCountryCode : lCheckoutMember?.CountryCode ?? string.Empty;
         // Any country code that is not two letters is replaced by BE.
         if (lCountryCode.Length != 2)
            lCountryCode = "BE";

         string lTemplateText = string.Empty;
         // Reading the relation template may throw; the invoice is then created without a
         // template.
         try
         {
            lTemplateText = Relation?.DefaultTemplate ?? string.Empty;
         }
         catch
         {
         }

         Invoice lCreatedInvoice = null;
         // Up to three ids are tried, because GetNextId does not reserve its id and another
         // session may insert the same one first.
         for (int lTry = 0; lTry < 3 && lCreatedInvoice == null; lTry++)
         {
            int lInvoiceId = GetNextId();
            // An id that already exists is skipped and a new one is computed on the next try.
            if (ExistsId(lInvoiceId))
               continue;
            try
            {
               lCreatedInvoice = Add(
                  aInvoiceId: lInvoiceId,
                  aStatus: lStatusId,
                  aCustomer: aRequest.CompanyName,
                  aClientName: aRequest.CompanyName,
                  aStreet: aRequest.Address,
                  aZip: aRequest.Zip,
                  aCity: aRequest.City,
                  aVatNumber: aRequest.VatNumber,
                  aNote: string.Empty,
                  aValidFrom: Now.Date,
                  aValidTo: Now.Date,
                  aCreatedBy: aCreatedBy,
                  RefOurs: "Bon Nr. " + aBill.Id.ToString(),
                  RefYours: lFicheName,
                  aAmount: 0m,
                  aRemainder: 0m,
                  aVATAmount: 0m,
                  aEmail: lInvoiceEmail,
                  aTemplate: lTemplateText,
                  aCountryCode: lCountryCode,
                  aMemberId: lCheckoutMember?.MemberId ?? -1,
                  InvoiceType: InvoiceType.Invoice,
                  OwnerId: lOwnerId);
            }
            catch (Exception) when (lTry < 2 && ExistsId(lInvoiceId))
            {
            }
         }

         // After three taken ids no invoice is created and the order stays uninvoiced.
         if (lCreatedInvoice == null)
            return null;

         foreach ((string Description, decimal UnitPrice, decimal Vat, decimal Quantity) lLine in lLines)
         {
            lCreatedInvoice.InsertLine(
               aUnitPrice: lLine.UnitPrice,
               aVat: lLine.Vat,
               aQuantity: lLine.Quantity,
               aDescription: lLine.Description,
               aShortCode: string.Empty,
               reductionPerc: 0);
         }

         // Totals are recalculated after the lines so the payments below are set against the real
         // amount.
         lCreatedInvoice.RecalculateTotals();
         lCreatedInvoice.Update(aCreatedBy);

         // Bill payments are copied to the invoice
         foreach (BillInvoicePayment lPayment in aBill.GetInvoicePayments(lOrderTotal))
         {
            lCreatedInvoice.InsertPayment(lPayment.CreatedBy, lPayment.Amount, lPayment.Note, lPayment.PayMethodId, lPayment.CreatedOn);
         }
         // Reload the invoice so the totals include the payments.
         lCreatedInvoice = new Invoice(ConnectedUser, lCreatedInvoice.Id);
         lCreatedInvoice.RecalculateTotals();
         lCreatedInvoice.Update(aCreatedBy);

         // Linking marks the bill as invoiced, so a second call for the same bill returns null at
         // the start.
         aBill.LinkToInvoice(lCreatedInvoice.Id);

         // Peppol delivers its own PDF, so the e-mail is only queued when Peppol will not send.
         if (!WillSendViaPeppol(lCreatedInvoice))
            QueueInvoiceMail(lCreatedInvoice, OnlineOrderCreatedBy, aOrder.Id);

         return lCreatedInvoice;
      }

      /// <summary>
      /// True when the created invoice will be delivered over Peppol, which then
      /// sends the official PDF within seconds.
      /// </summary>
      private bool WillSendViaPeppol(Invoice aInvoice)
      {
         try
         {
            // An unknown or non-positive status id means no auto-send configuration, so Peppol is
            // not assumed.
            InvoiceStatus lStatus = aInvoice.StatusId > 0 && ConnectedUser.InvoiceStatusses.Contains(aInvoice.StatusId)
               ? ConnectedUser.InvoiceStatusses.FindById(aInvoice.StatusId)
               : null;
            return lStatus != null
               && lStatus.AutoSend
               && ConnectedUser.Clubs.HasPeppolClubs
               && aInvoice.IsPeppolValid.ReturnCode == ReturnCodes.Success;
         }
         catch (Exception e)
         {
            // Any failure counts as no Peppol, which lets the caller fall back to e-mail.
            ConnectedUser.InsertLoggingError(e, "InvoiceFactory.WillSendViaPeppol");
            return false;
         }
      }

      /// <summary>
      /// The invoice status linked to an invoice, or null when missing.
      /// </summary>
      private InvoiceStatus StatusOf(Invoice aInvoice)
      {
         if (aInvoice.StatusId <= 0 || !ConnectedUser.InvoiceStatusses.Contains(aInvoice.StatusId))
            return null;
         return ConnectedUser.InvoiceStatusses.FindById(aInvoice.StatusId);
      }

      /// <summary>
      /// Queues the invoice e-mail: the e-mail templates decide, the club e-mail address is the sender.
      /// </summary>
      /// <param name="aInvoice">The invoice</param>
      /// <param name="aBy">Audit user</param>
      /// <param name="aOrderId">Related order id</param>
      /// <returns>False when the mail is not queued, for instance without a valid mail address</returns>
      public bool QueueInvoiceMail(Invoice aInvoice, string aBy, int? aOrderId = null)
      {
         try
         {
            // Without a valid address nothing is queued and the invoice status stays unchanged.
            if (!ClubUtilities.IsValidEmail(aInvoice.Email))
            {
               ConnectedUser.InsertLoggingWarning($"Invoice {aInvoice.Id} | invoice not mailed ({aBy}), no valid e-mail address");
               return false;
            }

            string lLanguage = string.Empty;
            if (aInvoice.MemberId > 0)
            {
               try
               {
                  // A missing member must not stop the mail; the default language is used instead.
                  lLanguage = new Member(ConnectedUser, aInvoice.MemberId).LanguageId ?? string.Empty;
               }
               catch
               {
                  lLanguage = string.Empty;
               }
            }

            Club lOwner = ConnectedUser.Clubs.FindByClubId(aInvoice.OwnerId);
            string lDocType = GetInvoiceTypeDescription(aInvoice.InvoiceType, lLanguage);
            string lSubject = lDocType + " " + aInvoice.Id + " - " + (lOwner?.Description ?? string.Empty);
            string lIntro = Translate("msgInvoiceV2MailIntro", lLanguage);
            // Translate returns the key itself when no text is found, so that value is treated as
            // missing too.
            if (string.IsNullOrEmpty(lIntro) || lIntro == "msgInvoiceV2MailIntro")
               lIntro = "In bijlage vind je {0} {1}.";
            // The doc type is lowered to fit in the middle of the sentence, for example "...
            // factuur 2024000001.".
            string lMessage = "<p>" + string.Format(lIntro, lDocType.ToLowerInvariant(), aInvoice.Id) + "</p>[INVOICEPDF]";

            // An invoice e-mail template overrides the generic wording
            (string Subject, string Message)? lTemplateMail = InvoiceMailFromTemplate(aInvoice);
            if (lTemplateMail != null)
            {
               lSubject = lTemplateMail.Value.Subject;
               lMessage = lTemplateMail.Value.Message;
            }

            // The invoice is queued before it is marked as sent; if marking fails the mail still
            // leaves.
            ConnectedUser.OutboxFactory.Add(
               Subject: lSubject,
               Message: lMessage,
               RecipientAddress: aInvoice.Email,
               SaveCopy: true,
               MemberId: aInvoice.MemberId > 0 ? aInvoice.MemberId : 0,
               OwnerId: aInvoice.OwnerId,
               InvoiceId: aInvoice.Id,
               FromAddress: lOwner?.Email ?? string.Empty,
               orderId: aOrderId);

            // Mark the invoice as sent by e-mail; it is flagged for CodaBox when its
            // status is auto-sent with CodaBox
            InvoiceStatus lStatus = StatusOf(aInvoice);
            try
            {
               using (Microsoft.Data.SqlClient.SqlConnection lConnection = ConnectedUser.GetConnection())
               {
                  // The CodaBox flag is only set when the status both auto-sends and auto-uploads
                  // to CodaBox.
                  DataLayer.DLInvoiceAutoSend.MarkSentByEmail(lConnection, aInvoice.Id, Now, lStatus != null && lStatus.AutoSend && lStatus.AutoCodabox);
               }
            }
            catch (Exception e)
            {
               ConnectedUser.InsertLoggingError(e, "InvoiceFactory.QueueInvoiceMail mark");
               // When the mark cannot be stored, a Peppol status of "mailed" is set instead, but
               // only if no Peppol status exists yet.
               if (string.IsNullOrEmpty(aInvoice.PeppolStatusCode))
                  aInvoice.UpdatePeppolStatus("mailed", "Sent by e-mail");
            }

            // Promote to the configured next status
            int? lNextStatusId = lStatus?.NextStatusId;
            // The next status is only applied when it exists, and only once the mail was queued.
            if (lNextStatusId.HasValue && ConnectedUser.InvoiceStatusses.Contains(lNextStatusId.Value))
            {
               aInvoice.StatusId = lNextStatusId.Value;
               aInvoice.Update(aBy);
            }

            return true;
         }
         catch (Exception e)
         {
            ConnectedUser.InsertLoggingError(e, "InvoiceFactory.QueueInvoiceMail");
            return false;
         }
      }

      /// <summary>
      /// The e-mail that belongs to the language of the invoice member,
      /// or null when no invoice mail template is configured.
      /// </summary>
      public (string Subject, string Message)? InvoiceMailFromTemplate(Invoice aInvoice)
      {
         try
         {
            // The template language comes from the member, so invoices without a member always use
            // the generic wording.
            if (aInvoice == null || aInvoice.MemberId <= 0)
               return null;

            string lLanguage = new Member(ConnectedUser, aInvoice.MemberId).LanguageId ?? string.Empty;
            // A non-positive template id means no invoice mail template is configured for this
            // club and language.
            int lTemplateId = ConnectedUser.EmailTemplates.GetTemplateId("invoice_mail_template_id", lLanguage, false, aInvoice.OwnerId);
            if (lTemplateId <= 0)
               return null;

            Template lTemplate = ConnectedUser.EmailTemplates.FindById(lTemplateId);
            if (lTemplate == null)
               return null;

            string lSubject = lTemplate.GetSubjectForLanguage(lLanguage);
            string lMessage = lTemplate.GetMessageForLanguage(lLanguage);
            // The pdf tag makes the mail carry the official PDF as attachment
            if (!lMessage.Contains("[INVOICEPDF]"))
               lMessage += "[INVOICEPDF]";
            return (lSubject, lMessage);
         }
         catch (Exception e)
         {
            ConnectedUser.InsertLoggingError(e, "InvoiceFactory.InvoiceMailFromTemplate");
            return null;
         }
      }

      /// <summary>
      /// True when an auto-sent invoice goes out by e-mail instead of Peppol.
      /// Only sales invoices and credit notes with a customer, lines and a template
      /// that matches their type qualify; they are mailed when no club is on Peppol,
      /// when the company profile has no Peppol id, or when the customer has no VAT number.
      /// </summary>
      private bool MailInsteadOfPeppol(Invoice aInvoice, bool aClubsOnPeppol)
      {
         // Quotes, proformas and self-billing invoices are never auto-mailed.
         if (aInvoice.InvoiceType != InvoiceType.Invoice && aInvoice.InvoiceType != InvoiceType.CreditNote)
            return false;
         // Invoices without a customer, without lines or with a template that contradicts the type
         // are not auto-mailed.
         if (aInvoice.Customer.Length == 0 || aInvoice.Lines.Count == 0 || aInvoice.IsTemplateContradictingType)
            return false;
         // Without Peppol, or without a Peppol id on the company profile, everything is mailed.
         // Otherwise only invoices without a customer VAT number are mailed.
         if (!aClubsOnPeppol || aInvoice.CompanyProfile == null || string.IsNullOrEmpty(aInvoice.CompanyProfile.PeppolId))
            return true;
         // With Peppol in use, only customers without a VAT number get the invoice by mail.
         return aInvoice.VatNumber.Length == 0;
      }

      /// <summary>
      /// Picks the right normal template for the type of an invoice.
      /// The default of a customer attached to a club often is a credit note template,
      /// which would turn every invoice of that customer into a credit note.
      /// </summary>
      private string ResolveTemplateForType(string aTemplate, InvoiceType aType)
      {
         // Credit notes keep any template; other types keep theirs unless it reads as a credit
         // note.
         if (aType == InvoiceType.CreditNote || !Invoice.TemplateReadsAsCreditNote(aTemplate))
            return aTemplate;

         string lRelationTemplate = Relation?.DefaultTemplate ?? "";
         // When the relation default also reads as a credit note, an empty template is stored
         // instead.
         return Invoice.TemplateReadsAsCreditNote(lRelationTemplate) ? "" : lRelationTemplate;
      }

      public Invoice Add(SalesOrder salesOrder, string aCreatedBy)
      {
         return Add(new List<SalesOrder> { salesOrder }, aCreatedBy);
      }

      public Invoice Add(IList<SalesOrder> aSalesOrders, string aCreatedBy)
      {
         if (aSalesOrders == null || aSalesOrders.Count == 0)
            throw new ArgumentException("At least one sales order is required.", nameof(aSalesOrders));

         // The first order decides the owner club and, without a shared parent, the customer data.
         SalesOrder lHeaderOrder = aSalesOrders[0];
         // The id is taken before the member data is read, and unlike the webshop path a clash is
         // not retried.
         int lInvoiceId = GetNextId();

         // Resolve the member data up front; if every order points to the same parent,
         // the invoice is filed there.
         using Member lSharedParent = ResolveSharedParent(aSalesOrders);
         Member lMember = lSharedParent ?? lHeaderOrder.Member;
         string lInvoiceEmail = lMember.EmailAddress;
         if (lMember.CompanyEmail.Length > 0)
            lInvoiceEmail = lMember.CompanyEmail;

         string lStreet = lMember.AddressLine;
         string lZip = lMember.Zip;
         string lCity = lMember.City;
         if (lMember.CompanyAddress.Length > 0)
            lStreet = lMember.CompanyAddress;
         if (lMember.CompanyZip.Length > 0)
            lZip = lMember.CompanyZip;
         if (lMember.CompanyCity.Length > 0)
            lCity = lMember.CompanyCity;

         string lCustomer = lMember.FullName;
         if (lMember.CompanyName.Length > 0)
            lCustomer = lMember.CompanyName;

         string lOrderIds = string.Join(", ", aSalesOrders.Select(o => o.Id));
         string lRefOurs;
         if (aSalesOrders.Count == 1)
         {
            lRefOurs = string.Format("Order {0}", lHeaderOrder.Id);
            if (lHeaderOrder.Reference.Length > 0)
               lRefOurs += " - " + lHeaderOrder.Reference;
         }
         else
         {
            lRefOurs = "Orders " + lOrderIds;
         }
         // ref_ours is cut to 50 characters and the note to 500; many order ids are cut off at the
         // end.
         lRefOurs = Truncate(lRefOurs, 50);

         string lNote = Truncate(aSalesOrders.Count == 1 ? string.Format("Salesorder {0}", lHeaderOrder.Id)
                                                         : "Salesorders " + lOrderIds, 500);

         decimal lOrderAmount = 0m;
         decimal lOrderVAT = 0m;
         foreach (SalesOrder lSalesOrder in aSalesOrders)
         {
            lOrderAmount += lSalesOrder.Amount;
            lOrderVAT += CalculateOrderVat(lSalesOrder);
         }
         // The invoice total is the net amount of all orders plus their VAT.
         decimal lTotal = lOrderAmount + lOrderVAT;

         Invoice lCreatedInvoice = Add(
            aInvoiceId: lInvoiceId,
            aStatus: 1,
            aCustomer: lCustomer,
            aClientName: lMember.FullName,
            aStreet: lStreet,
            aZip: lZip,
            aCity: lCity,
            aVatNumber: lMember.BillingVAT,
            aNote: lNote,
            aValidFrom: Now.Date,
            aValidTo: Now.Date.AddDays(30),
            aCreatedBy: aCreatedBy,
            RefOurs: lRefOurs,
            RefYours: string.Empty,
            aAmount: lTotal,
            aRemainder: lTotal,
            aVATAmount: lOrderVAT,
            aEmail: lInvoiceEmail,
            aTemplate: "Factuur (NL)",
            aCountryCode: lMember.CountryCode,
            aMemberId: lMember.MemberId,
            InvoiceType: InvoiceType.Invoice,
            OwnerId: lHeaderOrder.OwnerId);

         if (aSalesOrders.Count == 1)
         {
            InsertOrderLines(lCreatedInvoice, lHeaderOrder);
         }
         else
         {
            // The lines are grouped per member, each block is closed with its own
            // subtotal while the invoice total covers them all.
            List<int> lMemberOrder = new List<int>();
            Dictionary<int, List<SalesOrder>> lOrdersPerMember = new Dictionary<int, List<SalesOrder>>();
            foreach (SalesOrder lSalesOrder in aSalesOrders)
            {
               if (!lOrdersPerMember.TryGetValue(lSalesOrder.MemberId, out List<SalesOrder> lMemberOrders))
               {
                  lMemberOrders = new List<SalesOrder>();
                  lOrdersPerMember.Add(lSalesOrder.MemberId, lMemberOrders);
                  lMemberOrder.Add(lSalesOrder.MemberId);
               }
               lMemberOrders.Add(lSalesOrder);
            }

            for (int i = 0; i < lMemberOrder.Count; i++)
            {
               List<SalesOrder> lMemberOrders = lOrdersPerMember[lMemberOrder[i]];
               Member lPayer = lMemberOrders[0].Member;

               lCreatedInvoice.InsertNote(lPayer.FullName.ToUpper());
               decimal lMemberQuantity = 0m;
               decimal lMemberAmount = 0m;
               foreach (SalesOrder lMemberOrder0 in lMemberOrders)
               {
                  lMemberQuantity += InsertOrderLines(lCreatedInvoice, lMemberOrder0);
                  lMemberAmount += lMemberOrder0.Amount;
               }
               lCreatedInvoice.InsertNote(BuildFicheSubtotal(lPayer, lMemberQuantity, lMemberAmount));
               // An empty note separates the member blocks, but not after the last one.
               if (i < lMemberOrder.Count - 1)
                  lCreatedInvoice.InsertNote(string.Empty);
            }
         }

         foreach (SalesOrder lSalesOrder in aSalesOrders)
         {
            // Each order is marked with the invoice only after all lines are written.
            lSalesOrder.SetInvoiced(lCreatedInvoice.Id, aCreatedBy);
         }

         return lCreatedInvoice;
      }

      /// <summary>
      /// The parent account that booked every order of the invoice, or null when the
      /// members do not share one (or the orders carry none).
      /// </summary>
      private Member ResolveSharedParent(IList<SalesOrder> aSalesOrders)
      {
         // A single order never resolves a parent; its own member is invoiced.
         if (aSalesOrders.Count < 2)
            return null;

         Member lFirst = aSalesOrders[0].Member;
         if (!lFirst.HasParentMemberId)
            return null;

         int lParentId = lFirst.ParentMemberId.Value;
         foreach (SalesOrder lSalesOrder in aSalesOrders)
         {
            Member lMember = lSalesOrder.Member;
            // One order whose member has no parent or a different parent drops the shared parent.
            if (!lMember.HasParentMemberId || lMember.ParentMemberId.Value != lParentId)
               return null;
         }

         try
         {
            return new Member(ConnectedUser, lParentId);
         }
         catch (BLException)
         {
            // The parent account is gone, address the fiche itself
            return null;
         }
      }

      /// <summary>
      /// Adds the order lines of one order to the invoice.
      /// </summary>
      /// <returns>The sum of positive quantities (the fiche subtotal)</returns>
      private decimal InsertOrderLines(Invoice aInvoice, SalesOrder aSalesOrder)
      {
         // Belgian orders carry their VAT rate from the POS item, other countries
         // get a zero rate.
         bool lIsBelgianMember = aSalesOrder.Member.CountryCode == "BE";

         decimal lItemQuantity = 0m;
         foreach (DLPos.STSALESORDERITEMRow lSOItem in aSalesOrder.Lines.STSALESORDERITEM)
         {
            SalesOrderItem lItem = new SalesOrderItem(ConnectedUser, lSOItem);
            decimal lVat = 0m;
            if (lIsBelgianMember)
            {
               PosItem lPosItem = ConnectedUser.PosItems.FindById(lItem.PosItemId);
               lVat = lPosItem != null ? lPosItem.Vat1 : 21m;
            }

            aInvoice.InsertLine(
               lItem.UnitPriceExVat,
               lVat,
               lItem.Quantity,
               lItem.Description,
               lItem.ShortCode,
               lItem.ReductionPerc,
               string.Empty);

            // Only lines that have a quantity count in the block subtotal.
            if (lItem.HasQuantity)
               lItemQuantity += lItem.Quantity;
         }

         return lItemQuantity;
      }

      private string BuildFicheSubtotal(Member aMember, decimal aQuantity, decimal aNetAmount)
      {
         // Whole quantities print without decimals: 3.00 becomes "3", 2.5 stays "2.5".
         string lQuantity = aQuantity == Math.Truncate(aQuantity) ? ((long)aQuantity).ToString() : aQuantity.ToString("0.##");
         string lNetAmount = ConnectedUser.RoundMoneyNoRuleCurrency(aNetAmount);
         string lText = Translate("lblinvoicefichesubtotal", aMember.LanguageId, lQuantity, lNetAmount, "", "");
         if (lText.Length == 0)
            lText = "TOTAAL: " + lQuantity + " // " + lNetAmount + " excl. BTW";
         return lText;
      }

      private decimal CalculateOrderVat(SalesOrder aSalesOrder)
      {
         // Must match InsertOrderLines: only Belgian members carry VAT.
         if (aSalesOrder.Member.CountryCode != "BE")
            return 0m;

         decimal lVatTotal = 0m;
         foreach (DLPos.STSALESORDERITEMRow lSOItem in aSalesOrder.Lines.STSALESORDERITEM)
         {
            SalesOrderItem lItem = new SalesOrderItem(ConnectedUser, lSOItem);
            if (!lItem.HasQuantity)
               continue;

            PosItem lPosItem = ConnectedUser.PosItems.FindById(lItem.PosItemId);
            decimal lVat = lPosItem != null ? lPosItem.Vat1 : 21m;

            decimal lLineNet = lItem.UnitPriceExVat * lItem.Quantity;
            if (lItem.ReductionPerc != 0)
            {
               // The reduction is a percentage: 100 with 10% becomes 90.
               lLineNet -= lLineNet * lItem.ReductionPerc / 100m;
            }

            // VAT is rounded per line: a net of 10.005 rounds to 10.01, then 21% gives 2.1021,
            // which rounds to 2.10.
            decimal lLineNetRounded = Math.Round(lLineNet, 2, MidpointRounding.AwayFromZero);
            lVatTotal += Math.Round(lLineNetRounded * lVat / 100m, 2, MidpointRounding.AwayFromZero);
         }

         return lVatTotal;
      }

      /// <summary>
      /// Creates a credit note invoice for a reservation refund.
      /// The amount is the already negative amount to credit.
      /// </summary>
      public Invoice AddReservationCreditNote(Reservation reservation, decimal amount, int? cancelReasonId, string createdBy)
      {
         // A credit note always holds a single refund line with quantity 1.
         int lQuantity = 1;

         int lInvoiceId = GetNextId();

         string lInvoiceEmail = reservation.Member.EmailAddress;
         if (reservation.Member.CompanyEmail.Length > 0)
            lInvoiceEmail = reservation.Member.CompanyEmail;

         string lStreet = reservation.Member.AddressLine;
         string lZip = reservation.Member.Zip;
         string lCity = reservation.Member.City;
         if (reservation.Member.CompanyAddress.Length > 0)
            lStreet = reservation.Member.CompanyAddress;
         if (reservation.Member.CompanyZip.Length > 0)
            lZip = reservation.Member.CompanyZip;
         if (reservation.Member.CompanyCity.Length > 0)
            lCity = reservation.Member.CompanyCity;

         string lCustomer = reservation.Member.FullName;
         if (reservation.Member.CompanyName.Length > 0)
            lCustomer = reservation.Member.CompanyName;

         // Credit notes use their own relation and status, configured per club
         int lCreditRelationId = GetParameterValueNumeric("reservation_refund_relation_id", reservation.CalendarGroup.OwnerId);
         // RelationId, not the configured credit relation, is tested for zero; without a valid
         // configured relation the factory falls back to relation 1.
         if (RelationId == 0 || !ConnectedUser.InvoiceRelations.Contains(lCreditRelationId))
            RelationId = 1;

         int lCreditStatusId = GetParameterValueNumeric("reservation_refund_status_id", reservation.CalendarGroup.OwnerId);
         // An unknown or unset refund status falls back to status 1.
         if (lCreditStatusId == 0 || !ConnectedUser.InvoiceStatusses.Contains(lCreditStatusId))
            lCreditStatusId = 1;

         // The configured credit note relation wins over the club default
         if (lCreditRelationId > 0 && ConnectedUser.InvoiceRelations.Contains(lCreditRelationId))
            RelationId = lCreditRelationId;

         Invoice lInvoice = Add(
            lInvoiceId,
            lCreditStatusId,
            lCustomer,
            reservation.Member.FullName,
            lStreet,
            lZip,
            lCity,
            reservation.Member.CompanyVAT,
            string.Format("Reservation {0} refund request by {1}", reservation.Id, createdBy),
            Now.Date,
            Now.Date.AddDays(30),
            createdBy,
            reservation.Id.ToString(),
            string.Empty,
            amount,
            amount,
            0m,
            lInvoiceEmail,
            string.Empty,
            reservation.Member.CountryCode,
            reservation.MemberId,
            InvoiceType.CreditNote,
            reservation.CalendarItem.CalendarGroup.OwnerId);

         decimal lVat = 0m;
         // Reservations without an activity get 0% VAT.
         if (reservation.CalendarItem.HasActivity)
            lVat = reservation.CalendarItem.Program.Vat;

         // The amount includes VAT: -121 at 21% gives -100 excluding VAT.
         decimal lAmountExVat = amount / (1m + (lVat / 100m));
         lInvoice.InsertLine(lAmountExVat, lVat, lQuantity, reservation.FullDescription, "", 0, "");

         if (cancelReasonId.HasValue)
         {
            CancelType lCancelType = ConnectedUser.CancelTypes.FindById(cancelReasonId.Value);
            if (lCancelType != null)
            {
               if (lCancelType.RefundCost.HasValue && lCancelType.RefundCost.Value != 0)
               {
                  decimal lCancelCostExVat = lCancelType.RefundCost.Value / (1m + (lVat / 100m));
                  // The cancellation cost is added with the opposite sign, which reduces the
                  // refund.
                  lInvoice.InsertLine(-lCancelCostExVat, lVat, lQuantity, Translate("lblcancelCost") + ": " + lCancelType.Description, "", 0, "");
               }
               else
               {
                  // A cancel reason without a cost is still shown as a zero line.
                  lInvoice.InsertLine(0m, lVat, lQuantity, Translate("lblcancelCost") + ": " + lCancelType.Description, "", 0, "");
               }
            }
         }

         // The member IBAN is printed as a note so the refund can be paid back.
         if (reservation.Member.IBAN.Length > 0)
            lInvoice.InsertNote("IBAN: " + reservation.Member.IBAN);

         return lInvoice;
      }

      /// <summary>
      /// Checks if a invoice with this id exists.
      /// </summary>
      public bool ExistsId(int aInvoiceId)
      {

         using (var lInvoiceTableAdapter = TableAdapters.InvoiceTableAdapter)
         {
            if (lInvoiceTableAdapter.GetDataById(aInvoiceId).Rows.Count == 0)
               return false;
            return true;
         }

      }

     

      /// <summary>
      /// Gets the maximum id in use.
      /// </summary>
      public int GetMaxId()
      {
         int? lId;
         using (Microsoft.Data.SqlClient.SqlConnection lConnection = ConnectedUser.GetConnection())
         {
            lId = (int?)DataLayer.DLInvoices.SelectMaxInvoiceId(lConnection, RelationId);
         }

         if (lId.HasValue) return lId.Value;
         return 0;
      }

      /// <summary>
      /// The id is computed from the current maximum and not reserved, so two callers can get the
      /// same id; callers that insert must handle a clash.
      /// </summary>
      public int GetNextId()
      {
         int lNext = NextIdFromExisting();
         int? lStart = StartNumber;

         // The configured start never holds back invoices that are already further along.
         if (lStart.HasValue && lStart.Value > lNext && FitsNumberFormat(lStart.Value) && !ExistsId(lStart.Value))
            return lStart.Value;

         return lNext;
      }

      /// <summary>
      /// The first id the relation hands out, set when a relation switches to another id format.
      /// </summary>
      public int? StartNumber
      {
         get
         {
            // Without a relation there is nothing to read, so no start number applies.
            if (RelationId <= 0)
               return null;

            using Microsoft.Data.SqlClient.SqlConnection lConnection = ConnectedUser.GetConnection();
            // The column is added by a release; the check keeps a database without it available.
            using Microsoft.Data.SqlClient.SqlCommand lCommand = new Microsoft.Data.SqlClient.SqlCommand(
               "IF COL_LENGTH('Pos.STINVOICERELATION', 'start_invoice_id') IS NOT NULL\r\n                EXEC sp_executesql N'SELECT start_invoice_id FROM Pos.STINVOICERELATION WHERE relation_id = @id', N'@id int', @id = @relation", lConnection);
            lCommand.Parameters.AddWithValue("@relation", RelationId);

            object lValue = lCommand.ExecuteScalar();
            // A NULL column value means no start number is configured.
            return lValue != null && lValue != DBNull.Value ? Convert.ToInt32(lValue) : (int?)null;
         }
      }

      public void SaveStartNumber(int? aStartNumber)
      {
         using Microsoft.Data.SqlClient.SqlConnection lConnection = ConnectedUser.GetConnection();
         using Microsoft.Data.SqlClient.SqlCommand lCommand = new Microsoft.Data.SqlClient.SqlCommand(
            "UPDATE Pos.STINVOICERELATION SET start_invoice_id = @start WHERE relation_id = @relation", lConnection);
         // Passing null clears the configured start number.
         lCommand.Parameters.AddWithValue("@start", (object)aStartNumber ?? DBNull.Value);
         lCommand.Parameters.AddWithValue("@relation", RelationId);
         lCommand.ExecuteNonQuery();
      }

      public enum StartNumberCheck
      {
         Ok,
         TooLow,
         WrongFormat,
         Taken
      }

      /// <summary>
      /// Checks a suggested first id against the next one plus how the relation writes ids.
      /// </summary>
      public StartNumberCheck CheckStartNumber(int aStartNumber, out int aNext)
      {
         // The out value is always filled so the caller can show the next id even when the check
         // fails.
         aNext = NextIdFromExisting();

         // A start below the next computed id would hand out numbers that precede existing
         // invoices.
         if (aStartNumber < aNext)
            return StartNumberCheck.TooLow;
         if (!FitsNumberFormat(aStartNumber))
            return StartNumberCheck.WrongFormat;
         if (ExistsId(aStartNumber))
            return StartNumberCheck.Taken;

         return StartNumberCheck.Ok;
      }

      /// <summary>
      /// True when the number keeps the shape the relation id format expects, so an
      /// invoice created by hand gets an id the next invoice can build on.
      /// </summary>
      private bool FitsNumberFormat(int aNumber)
      {
         // FindById is not checked for null here; RelationId must point to an existing relation.
         string lFormat = RelationId > 0 ? ConnectedUser.InvoiceRelations.FindById(RelationId).InvoiceIdFormat : string.Empty;
         string lNumber = aNumber.ToString();

         // Plain running numbers accept any value.
         if (lFormat == "N")
            return true;

         // {1:Dn} formats keep their digit width, the number must fit in it.
         if (lFormat.Contains("{1:D"))
         {
            // The width is read from the digits after "{1:D", for example 5 in "{0:yyyy}{1:D5}".
            int lPos = lFormat.IndexOf("{1:D") + 4;
            int lEnd = lPos;
            while (lEnd < lFormat.Length && char.IsDigit(lFormat[lEnd]))
               lEnd++;

            int lWidth = Convert.ToInt32(lFormat.Substring(lPos, lEnd - lPos));
            // The number must be longer than the counter width, otherwise there is no room for the
            // prefix.
            if (lNumber.Length <= lWidth)
               return false;
            // Rendering the format with the trailing counter digits must reproduce the whole
            // number: 202400007 with {0:yyyy}{1:D5} gives "2024" + "00007".
            return string.Format(lFormat, ConnectedUser.Now, lNumber.Substring(lNumber.Length - lWidth)) == lNumber;
         }

         // Other variable formats place the whole number after the fixed prefix.
         if (lFormat.Contains("{"))
            return lNumber.StartsWith(string.Format(lFormat, ConnectedUser.Now, ""));

         // Default form is the year followed by a running number.
         return lNumber.Length == 10 && lNumber.StartsWith(DateTime.Today.Year.ToString());
      }

      /// <summary>
      /// Gets the next free number for the next invoice
      /// </summary>
      /// <returns>The next id</returns>
      private int NextIdFromExisting()
      {
         int? lMaxInvoiceId;
         string lFormat = string.Empty;
         if (RelationId > 0)
            lFormat = ConnectedUser.InvoiceRelations.FindById(RelationId).InvoiceIdFormat;

         using (Microsoft.Data.SqlClient.SqlConnection lConnection = ConnectedUser.GetConnection())
         {
            lMaxInvoiceId = (int?)DataLayer.DLInvoices.SelectMaxInvoiceId(lConnection, RelationId);
         }
         

         // A missing max id only falls through to the composite branch when the format holds a
         // placeholder; with format "N" and no invoices yet the next branch returns 1 instead.
         if (lMaxInvoiceId.HasValue || lFormat.Contains("{"))
         {
            // Format "N" numbers invoices as a plain running counter per relation: a max of 41
            // gives 42.
            if (lFormat == "N")
            {
               return lMaxInvoiceId.Value + 1;
            }
            else if (lFormat.Contains("{"))
            {
               /*
                * The relation id format is a composite format:
                * year = {0:yyyy}, counter = {1:D5} and others
                */
               int lLength = 4; // read the length of the D part of the variables in the user parameter
               int? lNextInvoiceNumber;
               if (lFormat.Contains("{1:D"))
               {
                  int lStartPosition = lFormat.IndexOf("{1:D") + 4;
                  int lEndPosition = lStartPosition;
                  for (; lEndPosition < lFormat.Length && char.IsDigit(lFormat[lEndPosition]); lEndPosition++) ;
                  lLength = Convert.ToInt32(lFormat.Substring(lStartPosition, lEndPosition - lStartPosition));
                  // Each underscore is a single-character LIKE wildcard, so the filter matches the
                  // fixed prefix followed by exactly the counter width.
                  string lZeros = new string('_', lLength);
                  using (Microsoft.Data.SqlClient.SqlConnection lConnection = ConnectedUser.GetConnection())
                  {
                     // The prefix is the format rendered with an empty counter, so only ids of the
                     // current period are considered when the year is part of the format.
                     lNextInvoiceNumber = (int?)DataLayer.DLInvoices.SelectMaxInvoiceIdFilter(lConnection, string.Format(lFormat, ConnectedUser.Now, "") + lZeros);
                  }
               }
               else {
                  using (Microsoft.Data.SqlClient.SqlConnection lConnection = ConnectedUser.GetConnection())
                  {
                     // Without a fixed width the counter is matched with a trailing "%" after a
                     // rendered "0", so any length is accepted.
                     lNextInvoiceNumber = (int?)DataLayer.DLInvoices.SelectMaxInvoiceIdFilter(lConnection, string.Format(lFormat, ConnectedUser.Now, "0") + "%");
                  }
               }

               int lInvoiceNumberPart;
               if (!lNextInvoiceNumber.HasValue)
               {
                  lInvoiceNumberPart = 1;
               }
               else
               {
                  // A counter past the configured width would shift the digits into the year part.
                  string lCounterDigits = Convert.ToString(lNextInvoiceNumber.Value);
                  // Only the last lLength digits are the counter: with {0:yyyy}{1:D5} and a max of
                  // 202400123 the counter read is 00123, and the next one is 124.
                  if (lCounterDigits.Length > lLength)
                     lCounterDigits = lCounterDigits.Substring(lCounterDigits.Length - lLength);
                  lInvoiceNumberPart = Convert.ToInt32(lCounterDigits) + 1;
               }

               // A counter that outgrows its width is refused rather than silently producing an id
               // of another shape.
               if (Convert.ToString(lInvoiceNumberPart).Length > lLength)
                  throw new Exception(string.Format("Invoice counter {0} no longer fits the configured width of {1} digits (format {2}). Widen the invoice number format.", lInvoiceNumberPart, lLength, lFormat));

               string lCounterText = lInvoiceNumberPart.ToString();
               string lIdText = string.Format(lFormat, ConnectedUser.Now, lCounterText.PadLeft(lLength, '0'));
               // The id is parsed as long first so a formatted id past the int range raises a
               // clear message instead of an overflow.
               long lId = Convert.ToInt64(lIdText);
               if (lId > int.MaxValue)
                  throw new Exception(string.Format("InvoiceId {0} cannot be bigger than {1}", lId, int.MaxValue));

               return Convert.ToInt32(lIdText);
            }
            else if (lMaxInvoiceId.ToString().StartsWith(DateTime.Today.Year.ToString()))
            {
               // A configured relation id or an id typed during migration can run ahead of the counter,
               // the next free number must still be minted.
               return EnsureFreeYearId(lMaxInvoiceId.Value + 1);
            }
            else
            {
               // The first invoice of a new year restarts the counter at 000001 within that year.
               return EnsureFreeYearId(Convert.ToInt32(DateTime.Today.Year + "000001"));
            }
         }
         else if (lFormat == "N")
         {
            return 1;
         }
         else
         {
            // No invoices at all and no placeholder format: start at the first id of the current
            // year.
            return EnsureFreeYearId(Convert.ToInt32(DateTime.Today.Year + "000001"));
         }

      }

      /// <summary>
      /// Returns the candidate when it is free, otherwise the next free year id.
      /// </summary>
      private int EnsureFreeYearId(int aCandidate)
      {
         // The candidate can already be taken by an id typed by hand; then the highest id of the
         // year plus one is used.
         if (!ExistsId(aCandidate))
            return aCandidate;

         using Microsoft.Data.SqlClient.SqlConnection lConnection = ConnectedUser.GetConnection();
         // The year plus six underscores matches exactly the ten-digit ids of the current year.
         int? lMaxYearId = (int?)DataLayer.DLInvoices.SelectMaxInvoiceIdFilter(lConnection, string.Format("{0}______", DateTime.Today.Year));
         return lMaxYearId.HasValue ? lMaxYearId.Value + 1 : aCandidate;
      }
      
      /// <summary>
      /// Gets the next id for the given id
      /// </summary>
      /// <param name="aInvoiceId">Start id, if zero start at the first one</param>
      /// <returns>The next id or 0 if no further id is found</returns>
      public int GetNextId(int aInvoiceId)
      {
         int? lNextId;
         if (aInvoiceId == 0)
         {
            using (Microsoft.Data.SqlClient.SqlConnection lConnection = ConnectedUser.GetConnection())
            {
               lNextId = (int?)DataLayer.DLInvoices.GetFirstId(lConnection, RelationId);
            }
         }
         else
         {
            using (Microsoft.Data.SqlClient.SqlConnection lConnection = ConnectedUser.GetConnection())
            {
               lNextId = (int?)DataLayer.DLInvoices.SelectNextId(lConnection, aInvoiceId, RelationId);
            }
         }
         

         if (lNextId.HasValue) return lNextId.Value;
         return 0;
      }

      /// <summary>
      /// Gets the previous id for the given id
      /// </summary>
      /// <param name="aInvoiceId">Start id</param>
      /// <returns>The previous id or 0 if no previous id is found</returns>
      public int GetPreviousId(int aInvoiceId)
      {
         int? lNextId;

         using Microsoft.Data.SqlClient.SqlConnection lConnection = ConnectedUser.GetConnection();
         lNextId = (int?)DataLayer.DLInvoices.SelectPreviousId(lConnection,  aInvoiceId, RelationId);
         

         if (lNextId.HasValue) return lNextId.Value;
         return 0;
      }

      public int CountInvoices(int aMemberId)
      {
         return CountInvoices(aMemberId,RelationId);
      }
      public int CountInvoices(int aMemberId, int aRelationId)
      {
         object lData;
         using (var lTableAdapter = TableAdapters.InvoiceTableAdapter)
         {
             lData = lTableAdapter.CountInvoices(aMemberId, aRelationId);
         }

         if (lData != null && lData != DBNull.Value)
             return Convert.ToInt32(lData);
         return 0;
      }

      public int? FindByCustomerRemainder(string aCustomer, decimal aRemainder)

      {
         int? lResult;
         // Spaces become wildcards so "ACME Sports" matches "ACME Belgium Sports".
         var lLikeCustomer = "%" + aCustomer.Replace(" ", "%") + "%";
         using (Microsoft.Data.SqlClient.SqlConnection lConnection = ConnectedUser.GetConnection())
         {
            lResult = DataLayer.DLInvoices.FindInvoiceByCustomer(lConnection, lLikeCustomer, aRemainder);
         }
         if (lResult == null)
         {
            // The second try drops legal form suffixes such as BVBA or NV, for names that carry
            // them on one side only.
            lLikeCustomer = "%" + aCustomer.ToUpper().Replace(" BVBA", "").Replace(" SPRL", "").Replace(" BV", "").Replace(" NV", "").Replace(" SA", "").Replace(" ", "%") + "%";
            lLikeCustomer = lLikeCustomer.Replace(" ", "%");
            using (Microsoft.Data.SqlClient.SqlConnection lConnection = ConnectedUser.GetConnection())
            {
               lResult = DataLayer.DLInvoices.FindInvoiceByCustomer(lConnection, lLikeCustomer, aRemainder);
            }
         }

         return lResult;
      }

      public void SetPrinted (int aInvoiceId)
      {
         using (var lTableAdapter = TableAdapters.InvoiceTableAdapter)
         {

            lTableAdapter.Print(aInvoiceId);
         }
      }

      /// <summary>
      /// Checks a VAT number and provides the customer data.
      /// </summary>
      /// <param name="aVatNbr"></param>
      /// <returns></returns>
      public CustomerModel CheckVatNumber(string aVatNbr)
      {
         CustomerModel lReturnValue = new CustomerModel();
         if (string.IsNullOrEmpty(aVatNbr)) return lReturnValue;
         // Cleaning
         aVatNbr = new string(aVatNbr.ToUpperInvariant().Where(c => (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9')).ToArray());

         // Migrating to new Belgian VAT number standard (adding leading '0'), old numbers are 9 chars, new ones 10
         if (aVatNbr.StartsWith("BE") && !aVatNbr.StartsWith("BE0") && !aVatNbr.StartsWith("BE1"))
         {
            aVatNbr = aVatNbr.Replace("BE", "BE0");
         }
         else if (!aVatNbr.StartsWith("BE") & aVatNbr.Length == 9)
         {
            aVatNbr = "BE0" + aVatNbr;
         }
         else if (!aVatNbr.StartsWith("BE") & IsNum(aVatNbr))
         {
            aVatNbr = "BE" + aVatNbr;
         }

         // Forces TLS 1.2 for the outgoing registry calls; this setting is process-wide.
         System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

         if (string.IsNullOrEmpty(aVatNbr)) return lReturnValue;

         // Preferred source: the official VIES service of the European Commission.
         // It returns the registered company data (name and address) of every member state.
         CustomerModel lResult = CheckVatNumberVies(aVatNbr);
         if (lResult == null)
         {
            // Fallback when VIES is unreachable, controleerbtwnummer.eu offers the same data
            lResult = CheckVatNumberControleerBtwNummer(aVatNbr);
         }
         if (lResult == null)
         {
            // This might be a temporary VIES issue
            lResult = new CustomerModel();
            // Unavailable marks that the number could not be checked, which differs from an
            // invalid number.
            lResult.Unavailable = true;
         }
         return lResult;
      }

      /// <summary>
      /// In the past this was the preferred way to check VAT numbers, for Belgium it actually uses the Chamber of Commerce data
      /// Still available as fallback when VIES is not available.
      /// </summary>
      /// <param name="aVatNbr">The vat number</param>
      /// <returns>Null when not available</returns>
      private static CustomerModel CheckVatNumberControleerBtwNummer(string aVatNbr)
      {
         using (var lHandler = new System.Net.Http.HttpClientHandler())
         {
            using (var lHttpClient = new System.Net.Http.HttpClient(lHandler) { Timeout = TimeSpan.FromSeconds(15) })
            {
               lHttpClient.BaseAddress = new Uri("https://controleerbtwnummer.eu");
               lHttpClient.DefaultRequestHeaders.Accept.Clear();
               lHttpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
               try
               {
                  System.Net.Http.HttpResponseMessage response = lHttpClient.GetAsync("/api/validate/" + aVatNbr + ".json").Result;
                  if (!response.IsSuccessStatusCode) return null;
                  CustomerModel lResult = Newtonsoft.Json.JsonConvert.DeserializeObject<CustomerModel>(response.Content.ReadAsStringAsync().Result);
                  // An invalid or unreadable answer counts as unavailable, so the caller reports
                  // the service as unavailable.
                  if (lResult == null || !lResult.Valid) return null;
                  if (lResult.address == null) lResult.address = new AddressModel();
                  // A street that starts with ", " lost its house part; the leading separator is
                  // removed.
                  if (lResult.address.street?.StartsWith(", ") ?? false)
                  {
                     lResult.address.street = lResult.address.street.Substring(1).Trim();
                  }
                  return lResult;
               }
               catch (Exception)
               {
                  return null;
               }
            }
         }
      }

      /// <summary>
      /// Checks a VAT number against the official VIES web service of the European Commission.
      /// Works for every member state, it also returns the registered company data.
      /// </summary>
      /// <param name="aVatNbr">The vat number, starting with the country code</param>
      /// <returns>Null when VIES is not available</returns>
      private static CustomerModel CheckVatNumberVies(string aVatNbr)
      {
         string Clean(string aValue)
         {
            // VIES uses "---" for data it does not disclose; that is turned into empty text.
            if (string.IsNullOrWhiteSpace(aValue) || aValue.Trim() == "---")
               return string.Empty;
            return aValue.Trim();
         };

         // The first two characters must be the country code and at least one character must
         // follow.
         if (aVatNbr.Length < 3 || !char.IsLetter(aVatNbr[0]) || !char.IsLetter(aVatNbr[1]))
            return null; // VIES needs the country code

         try
         {
            using (var lHttpClient = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(15) })
            {
               string lBody = Newtonsoft.Json.JsonConvert.SerializeObject(new { countryCode = aVatNbr.Substring(0, 2), vatNumber = aVatNbr.Substring(2) });
               Newtonsoft.Json.Linq.JObject oResult = null;
               // Up to four tries one second apart; an answer without "valid" counts as a failure.
               for (int lTry = 0; lTry < 4 && oResult?["valid"] == null; lTry++)
               {
                  if (lTry > 0)
                     System.Threading.Thread.Sleep(1000); // wait and try again when VIES is temporarily unavailable

                  using (var lContent = new System.Net.Http.StringContent(lBody, System.Text.Encoding.UTF8, "application/json"))
                  {
                     System.Net.Http.HttpResponseMessage response = lHttpClient.PostAsync("https://ec.europa.eu/taxation_customs/vies/rest-api/check-vat-number", lContent).Result;
                     if (response.IsSuccessStatusCode)
                        oResult = Newtonsoft.Json.Linq.JObject.Parse(response.Content.ReadAsStringAsync().Result);
                  }
               }
               if (oResult?["valid"] == null)
                  return null;

               CustomerModel lResult = new CustomerModel
               {
                  Valid = ((bool?)oResult["valid"]).GetValueOrDefault(),
                  countryCode = (string)oResult["countryCode"],
                  vatNumber = (string)oResult["vatNumber"],
                  address = new AddressModel { number = string.Empty }
               };

               // An invalid number returns without name or address.
               if (!lResult.Valid)
                  return lResult;

               lResult.name = Clean((string)oResult["name"]);
               lResult.strAddress = Clean((string)oResult["address"]);

               // VIES delivers the address as free text. Western European addresses put the street
               // on a first line and city and zip code on a last one.
               List<string> lLines = lResult.strAddress.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToList();
               if (lLines.Count > 0)
               {
                  string lLast = lLines[lLines.Count - 1];
                  int lZipEnd = lLast.IndexOf(' ');
                  // The last line is read as "zip city" only when there are at least two lines and
                  // it starts with a digit.
                  if (lLines.Count > 1 && lZipEnd > 0 && char.IsDigit(lLast[0]))
                  {
                     // "...\nzip city"
                     lResult.address.zip_code = lLast.Substring(0, lZipEnd);
                     lResult.address.city = lLast.Substring(lZipEnd + 1).Trim();
                     lLines.RemoveAt(lLines.Count - 1);
                  }

                  // Joined by ", " like the Chamber of Commerce data, so both sources fill
                  // the address the same way.
                  lResult.address.street = string.Join(", ", lLines);

                  // A single line with a house number at the end is split into street and
                  // number; without a recognisable number the street stays the whole line.
                  Match lNumber = Regex.Match(lResult.address.street,
                     @"^(.*?[^\d\s,])\s+(\d+[A-Za-z]?(?:[/-]\S+)?(?:\s+(?:bus|bte|boite|boîte)\s+\S+)?)$",
                     RegexOptions.IgnoreCase);
                  // Only a single street line is split, for example "Kerkstraat 12 bus 3" into
                  // "Kerkstraat" and "12 bus 3".
                  if (lLines.Count == 1 && lNumber.Success)
                  {
                     lResult.address.street = lNumber.Groups[1].Value;
                     lResult.address.number = lNumber.Groups[2].Value;
                  }
               }
               return lResult;
            }
         }
         catch (Exception)
         {
            return null;
         }
      }

      #region Invoice index

      /// <summary>
      /// Caption of the optional custom column on the invoice index.
      /// </summary>
      /// <param name="aOwnerId">Club whose parameter holds the caption</param>
      /// <returns>The caption to show, empty when the club shows no custom column</returns>
      public string CustomColumnCaption(int aOwnerId)
      {
         return GetParameterValue("invoice_cst_column_text", aOwnerId);
      }

      /// <summary>
      /// Value of the optional custom column for the given invoices, read in one batch.
      /// </summary>
      /// <param name="aInvoiceIds">The visible invoices</param>
      /// <returns>The value per invoice, NULL values are returned as an empty string</returns>
      public Dictionary<int, string> GetCustomColumnValues(IEnumerable<int> aInvoiceIds)
      {
         Dictionary<int, string> lResult = new Dictionary<int, string>();

         // Duplicate ids are sent once; an empty list skips the query.
         string lIds = string.Join(",", aInvoiceIds.Distinct());
         if (lIds.Length == 0)
            return lResult;

         try
         {
            using Microsoft.Data.SqlClient.SqlConnection lConnection = ConnectedUser.GetConnection();
            using Microsoft.Data.SqlClient.SqlCommand lCommand = new Microsoft.Data.SqlClient.SqlCommand(
               "SELECT invoice_id, dbo.invoice_cst_column_text(invoice_id) FROM Pos.STINVOICE WHERE invoice_id IN (SELECT CAST(value AS int) FROM STRING_SPLIT(@ids, ','))",
               lConnection);
            lCommand.Parameters.Add("@ids", System.Data.SqlDbType.NVarChar, -1).Value = lIds;
            using Microsoft.Data.SqlClient.SqlDataReader lReader = lCommand.ExecuteReader();
            while (lReader.Read())
            {
               lResult[lReader.GetInt32(0)] = lReader.IsDBNull(1) ? "" : Convert.ToString(lReader.GetValue(1));
            }
         }
         catch (Exception ex)
         {
            // Errors are logged and an empty or partial result is returned, so the grid still
            // shows.
            InsertLoggingError(ex, true, "SELECT invoice_id, dbo.invoice_cst_column_text(invoice_id) FROM Pos.STINVOICE WHERE invoice_id IN (SELECT CAST(value AS int) FROM STRING_SPLIT(@ids, ','))");
         }

         return lResult;
      }

      /// <summary>
      /// VAT breakdown of the given invoices, net amount per VAT rate, read in one batch.
      /// </summary>
      /// <param name="aInvoiceIds">The visible invoices</param>
      /// <returns>The VAT parts per invoice, ordered by rate</returns>
      public Dictionary<int, List<InvoiceVatPart>> GetVatBreakdown(IEnumerable<int> aInvoiceIds)
      {
         Dictionary<int, List<InvoiceVatPart>> lResult = new Dictionary<int, List<InvoiceVatPart>>();

         string lIds = string.Join(",", aInvoiceIds.Distinct());
         if (lIds.Length == 0)
            return lResult;

         try
         {
            using Microsoft.Data.SqlClient.SqlConnection lConnection = ConnectedUser.GetConnection();
            using Microsoft.Data.SqlClient.SqlCommand lCommand = new Microsoft.Data.SqlClient.SqlCommand(
               @"SELECT invoice_id, ISNULL(vat, 0) AS vat, SUM(unit_price * quantity * (100 - ISNULL(reduction_perc, 0)) / 100) AS net
            FROM Pos.STINVOICELINE
            WHERE invoice_id IN (SELECT CAST(value AS int) FROM STRING_SPLIT(@ids, ','))
              AND unit_price IS NOT NULL AND quantity IS NOT NULL
            GROUP BY invoice_id, ISNULL(vat, 0)
            ORDER BY invoice_id, ISNULL(vat, 0)",
               lConnection);
            lCommand.Parameters.Add("@ids", System.Data.SqlDbType.NVarChar, -1).Value = lIds;
            using Microsoft.Data.SqlClient.SqlDataReader lReader = lCommand.ExecuteReader();
            while (lReader.Read())
            {
               int lInvoiceId = lReader.GetInt32(0);
               decimal lVat = Convert.ToDecimal(lReader.GetValue(1));
               decimal lExcl = lReader.IsDBNull(2) ? 0m : Convert.ToDecimal(lReader.GetValue(2));
               if (!lResult.TryGetValue(lInvoiceId, out List<InvoiceVatPart> lParts))
                  lResult[lInvoiceId] = lParts = new List<InvoiceVatPart>();
               // The VAT per rate is computed from the summed net: 100 at 21% gives 21.
               lParts.Add(new InvoiceVatPart { Rate = lVat, Excl = ConnectedUser.RoundMoneyNoRule(lExcl), Vat = ConnectedUser.RoundMoneyNoRule(lExcl * lVat / 100m) });
            }
         }
         catch (Exception ex)
         {
            InsertLoggingError(ex, true, @"SELECT invoice_id, ISNULL(vat, 0) AS vat, SUM(unit_price * quantity * (100 - ISNULL(reduction_perc, 0)) / 100) AS net
            FROM Pos.STINVOICELINE
            WHERE invoice_id IN (SELECT CAST(value AS int) FROM STRING_SPLIT(@ids, ','))
              AND unit_price IS NOT NULL AND quantity IS NOT NULL
            GROUP BY invoice_id, ISNULL(vat, 0)
            ORDER BY invoice_id, ISNULL(vat, 0)");
         }

         return lResult;
      }

      /// <summary>
      /// VAT rates that occur on at least one of the invoices, to align the extra columns
      /// of one VAT rate across all rows.
      /// </summary>
      public static List<decimal> VatRatesOf(Dictionary<int, List<InvoiceVatPart>> aBreakdown)
      {
         return aBreakdown.Values.SelectMany(x => x).Select(x => x.Rate).Distinct().OrderBy(x => x).ToList();
      }

      /// <summary>
      /// Returns the list of invoices that should be shown in the grid.
      ///
      /// BEWARE!
      /// This complex query is not suitable to be translated into linq to SQL or other constructs,
      /// hence the SQL written here.
      /// </summary>
      /// <param name="club">The club used for filtering during the search</param>
      /// <param name="employee">The employee using the filter</param>
      /// <param name="aFilters">The filter list</param>
      /// <param name="descending">Set to true to order the list descending</param>
      /// <returns></returns>
      public DLPos.STINVOICEDataTable GetDataByQuery(Club club, Employee employee, List<FilterKeyValueOperator> aFilters, bool descending = false)
      {
         if (!employee.AllowInvoicesSearch)
         {
            return null;
         }
         using (Microsoft.Data.SqlClient.SqlConnection lConnection = ConnectedUser.GetConnection())
         {
            using (DataLayer.DLInvoiceSearch lInvoiceSearch = new DataLayer.DLInvoiceSearch(lConnection))
            {
               string lWhere;
               string relations = " 1 = 1";
               // Without relations or clubs no relation filter is applied; an employee with no
               // accessible relation sees nothing.
               if (ConnectedUser.InvoiceRelations.Count > 0 & ConnectedUser.Clubs.Count > 0)
               {
                  List<int> lRelations = new List<int>();
                  foreach (InvoiceRelation lRelation in ConnectedUser.InvoiceRelations)
                  {
                     if (lRelation.HasClubAccess(club.Id, employee))
                     {
                        lRelations.Add(lRelation.Id);
                     }
                  }
                  if (lRelations.Count > 0)
                  {
                     relations = "relation_id in (" + string.Join(",", lRelations) + ") ";
                  }
                  else
                  {
                     relations = " 1 = 0";
                  }
               }               

               // Create filter single by single
               lWhere = "WHERE " + relations; // dummy WHERE condition to simplify template below (AND-ing all filters)


               if (aFilters != null)
               {
                  foreach (FilterKeyValueOperator lFilter in aFilters)
                  {
                     if (lFilter.Key == "CREATEDONFROM")
                     {
                        if (lFilter.ValueDate != null)
                        {
                           lInvoiceSearch.AddCreatedOnParameter((DateTime) lFilter.ValueDate);
                           lWhere = lWhere + " AND CONVERT(date, valid_from)  " + lFilter.GetOperator + " @created_on1";
                           continue;
                        }
                     }
                     else if (lFilter.Key == "CREATEDONTO")
                     {
                        if (lFilter.ValueDate != null)
                        {
                           lInvoiceSearch.AddCreatedOnParameter2((DateTime) lFilter.ValueDate);
                           lWhere = lWhere + " AND CONVERT(date, valid_from)  " + lFilter.GetOperator + " @created_on2";
                           continue;
                        }
                     }
                     else if (lFilter.Key == "EXPIRED")
                     {
                        lInvoiceSearch.AddCreatedOnParameter(Now.Date);
                        // Expired means more than one cent still open and a due date before today.
                        lWhere += " AND REMAINDER > 0.01 AND CONVERT(date, valid_to) < @created_on1";
                     }
                     else if (lFilter.Key == "CUSTOMER")
                     {
                        lWhere = lWhere + " AND (customer COLLATE Latin1_General_CI_AI Like '%" + lFilter.GetFilterValueString.Trim().Replace("'", "''") + "%' COLLATE Latin1_General_CI_AI) ";
                     }
                     else if (lFilter.Key == "OWNERID" && IsSafeIdList(lFilter.GetFilterValueString))
                     {
                        lWhere = lWhere + " AND OWNER_ID " + lFilter.GetOperator + " " + lFilter.GetFilterValueString;
                     }
                     else if (lFilter.Key == "MEMBERID" && lFilter.ValueInteger != null)
                     {
                        lWhere += string.Format(" AND member_id {0} {1}", lFilter.GetOperator, lFilter.ValueInteger);
                        continue;
                     }
                     else if (lFilter.Key == "MEMBERID" && IsSafeIdList(lFilter.GetFilterValueString))
                     {
                        // A parent account also sees the invoices of its child memberships
                        lWhere = lWhere + " AND member_id " + lFilter.GetOperator + " (" + lFilter.GetFilterValueString + ")";
                     }
                     else if (lFilter.Key == "INTERFACED")
                     {
                        if (lFilter.ValueInteger != null)
                        {
                           lWhere += string.Format(" AND interfaced {0} {1}", lFilter.GetOperator, lFilter.ValueInteger);
                           continue;
                        }
                     }
                     else if (lFilter.Key == "INVOICEID")
                     {
                        // Strip anything that is not a digit (hyphens included),
                        // the invoice id is numeric.
                        long? lInvoiceId = ParseInvoiceIdFilter(lFilter.GetFilterValueString);
                        // Without an invoice id nothing matches in the invoice list; the line
                        // search ignores such a filter instead.
                        if (lInvoiceId != null)
                        {
                           // Equal considers one specific invoice, the other operators all invoice ids greater or less than a given one.
                           lWhere += string.Format(" AND INVOICE_ID {0} {1}", lFilter.GetOperator, lInvoiceId);
                        }
                        else
                        {
                           // No invoice id present
                           lWhere += " AND 1 = 0";
                        }
                     }
                     else if(lFilter.Key == "RELATIONID" && lFilter.ValueInteger != null)
                     {
                        lWhere += string.Format(" AND relation_id {0} {1}", lFilter.GetOperator, lFilter.ValueInteger);
                        continue;
                     }
                     else if (lFilter.Key == "RELATIONID" && lFilter.Operator == FilterOperatorType.In && IsSafeIdList(lFilter.GetFilterValueString))
                     {
                        lWhere = lWhere + " AND relation_id " + lFilter.GetOperator + " " + lFilter.GetFilterValueString;
                     }
                     else if (lFilter.Key == "REFERENCE")
                     {
                        lWhere = lWhere + " AND (ref_ours like '%" + lFilter.GetFilterValueString.Replace("'", "''") + "%' OR ref_yours like '%" + lFilter.GetFilterValueString.Replace("'", "''") + "%') ";
                     }
                     else if (lFilter.Key == "STATUS" && lFilter.Operator == FilterOperatorType.In)
                     {
                        if (IsSafeIdList(lFilter.GetFilterValueString))
                           lWhere = lWhere + " AND status " + lFilter.GetOperator + " " + lFilter.GetFilterValueString;
                     }
                     else if (lFilter.Key == "STATUS")
                     {
                        lWhere += string.Format(" AND status {0} {1}", lFilter.GetOperator, lFilter.ValueInteger);
                     }
                     else if (lFilter.Key == "CREATEDBY")
                     {
                        lWhere = lWhere + " AND (created_by COLLATE Latin1_General_CI_AI Like '%" + lFilter.GetFilterValueString.Trim().Replace("'", "''") + "%' COLLATE Latin1_General_CI_AI) ";
                     }
                     else if (lFilter.Key == "REMAINDER")
                     {
                        if (lFilter.ValueDecimal != null)
                        {
                          lInvoiceSearch.AddRemainderParameter((decimal)lFilter.ValueDecimal);
                           lWhere = lWhere + " AND REMAINDER " + lFilter.GetOperator + " @remainder";
                        }
                     }
                  }
               }

               DLPos.STINVOICEDataTable lDataTable = new DLPos.STINVOICEDataTable();
               lInvoiceSearch.FillByParms(lWhere, lDataTable, descending);
               return lDataTable;
            }
         }
      }

      /// <summary>
      /// Invoice hits for the global search (customer, invoice id, references and structured message).
      /// </summary>
      public List<SearchHit> SearchForGlobal(string aQuery, int aLimit)
      {
         List<SearchHit> lResults = new List<SearchHit>();
         if (string.IsNullOrWhiteSpace(aQuery))
            return lResults;

         string lText = aQuery.Trim().Replace("'", "''");
         List<string> lConditions = new List<string>
         {
            "customer COLLATE Latin1_General_CI_AI LIKE '%" + lText + "%' COLLATE Latin1_General_CI_AI",
            "customer_name COLLATE Latin1_General_CI_AI LIKE '%" + lText + "%' COLLATE Latin1_General_CI_AI",
            "ref_ours LIKE '%" + lText + "%'",
            "ref_yours LIKE '%" + lText + "%'",
            "structured_msg LIKE '%" + lText + "%'"
         };
         // A numeric query also matches the exact invoice id.
         if (int.TryParse(aQuery.Trim(), out int lInvoiceId))
            lConditions.Add("invoice_id = " + lInvoiceId);

         string lWhere = "WHERE (" + string.Join(" OR ", lConditions) + ")";
         using (Microsoft.Data.SqlClient.SqlConnection lConnection = ConnectedUser.GetConnection())
         using (DataLayer.DLInvoiceSearch lInvoiceSearch = new DataLayer.DLInvoiceSearch(lConnection))
         {
            DLPos.STINVOICEDataTable lData = new DLPos.STINVOICEDataTable();
            lInvoiceSearch.FillByParms(lWhere, lData, true);
            foreach (DLPos.STINVOICERow lRow in lData)
            {
               // All matches are read, but only aLimit of them are returned, newest first.
               if (lResults.Count >= aLimit)
                  break;

               string lTitle = lRow.invoice_id.ToString();
               string lParty = lRow.customer.Trim().Length > 0 ? lRow.customer.Trim() : (!lRow.Iscustomer_nameNull() ? lRow.customer_name.Trim() : "");
               string lAmount = ConnectedUser.RoundMoneyNoRule(lRow.amount).ToString("0.00");
               string lDate = lRow.valid_from.ToString("dd-MM-yyyy");
               string lRefs = "";
               if (lRow.ref_ours.Trim().Length > 0)
                  lRefs = " · " + lRow.ref_ours.Trim();
               else if (lRow.ref_yours.Trim().Length > 0)
                  lRefs = " · " + lRow.ref_yours.Trim();
               lResults.Add(new SearchHit
               {
                  Id = lRow.invoice_id.ToString(),
                  Meta = lRow.relation_id.ToString(),
                  Title = lTitle,
                  Subtitle = (lParty.Length == 0 ? lAmount + " · " + lDate : lParty + " · " + lAmount + " · " + lDate) + lRefs
               });
            }
            return lResults;
         }
      }

      /// <summary>
      /// Returns the list of invoice lines that should be shown in the grid.
      ///
      /// BEWARE!
      /// This complex query is not suitable to be translated into linq to SQL or other constructs,
      /// hence the SQL written here.
      /// </summary>
      /// <param name="club">The club used for filtering during the search</param>
      /// <param name="employee">The employee using the filter</param>
      /// <param name="aFilters">The filter list</param>
      /// <param name="descending">Set to true to order the list descending</param>
      /// <returns></returns>
      public DLPos.STINVOICELINEDataTable GetInvoiceLinesByQuery(Club club, Employee employee, List<FilterKeyValueOperator> aFilters, bool descending=false)
      {
         if (!employee.AllowInvoicesSearch)
         {
            return null;
         }
         using (Microsoft.Data.SqlClient.SqlConnection lConnection = ConnectedUser.GetConnection())
         {
            using (DataLayer.DLInvoiceLineSearch lInvoiceSearch = new DataLayer.DLInvoiceLineSearch(lConnection))
            {
               string lWhere;
               string relations = " 1 = 1";
               if (ConnectedUser.InvoiceRelations.Count > 0 & ConnectedUser.Clubs.Count > 0)
               {
                  List<int> lRelations = new List<int>();
                  foreach (InvoiceRelation lRelation in ConnectedUser.InvoiceRelations)
                  {
                     if (lRelation.HasClubAccess(club.Id, employee))
                     {
                        lRelations.Add(lRelation.Id);
                     }
                  }
                  if (lRelations.Count > 0)
                  {
                     relations = "relation_id in (" + string.Join(",", lRelations) + ") ";
                  }
                  else
                  {
                     relations = " 1 = 0";
                  }
               }

               // Create filter single by single
               lWhere = " AND " + relations; // dummy condition to simplify template below (AND-ing all filters)


               if (aFilters != null)
               {
                  foreach (FilterKeyValueOperator lFilter in aFilters)
                  {
                     if (lFilter.Key == "CREATEDONFROM")
                     {
                        if (lFilter.ValueDate != null)
                        {
                           lInvoiceSearch.AddCreatedOnParameter((DateTime)lFilter.ValueDate);
                           lWhere = lWhere + " AND CONVERT(date, valid_from)  " + lFilter.GetOperator + " @created_on1";
                           continue;
                        }
                     }
                     else if (lFilter.Key == "CREATEDONTO")
                     {
                        if (lFilter.ValueDate != null)
                        {
                           lInvoiceSearch.AddCreatedOnParameter2((DateTime)lFilter.ValueDate);
                           lWhere = lWhere + " AND CONVERT(date, valid_from)  " + lFilter.GetOperator + " @created_on2";
                           continue;
                        }
                     }
                     else if (lFilter.Key == "CUSTOMER")
                     {
                        lWhere = lWhere + " AND (customer COLLATE Latin1_General_CI_AI Like '%" + lFilter.GetFilterValueString.Trim().Replace("'", "''") + "%' COLLATE Latin1_General_CI_AI) ";
                     }
                     else if (lFilter.Key == "DESCRIPTION") { 
                        lWhere = lWhere + " AND (DESCRIPTION COLLATE Latin1_General_CI_AI Like '%" + lFilter.GetFilterValueString.Trim().Replace("'", "''") + "%' COLLATE Latin1_General_CI_AI) ";
                     }
                     else if (lFilter.Key == "INVOICECODE")
                     {
                        lWhere = lWhere + " AND (SHORTCODE COLLATE Latin1_General_CI_AI = '" + lFilter.GetFilterValueString.Replace("'", "''") + "' COLLATE Latin1_General_CI_AI) ";
                     }
                     else if (lFilter.Key == "OWNERID" && IsSafeIdList(lFilter.GetFilterValueString)) { lWhere = lWhere + " AND OWNER_ID " + lFilter.GetOperator + " " + lFilter.GetFilterValueString; } else if (lFilter.Key == "MEMBERID" && lFilter.ValueInteger != null)
                     {
                        lWhere += string.Format(" AND member_id {0} {1}", lFilter.GetOperator, lFilter.ValueInteger);
                        continue;
                     }
                     else if (lFilter.Key == "MEMBERID" && IsSafeIdList(lFilter.GetFilterValueString)) {
                        // A parent account also sees the invoice lines of its child memberships

                        lWhere = lWhere + " AND member_id " + lFilter.GetOperator + " (" + lFilter.GetFilterValueString + ")";
                     }
                     else if (lFilter.Key == "INTERFACED")
                     {
                        if (lFilter.ValueInteger != null)
                        {
                           lWhere += string.Format(" AND interfaced {0} {1}", lFilter.GetOperator, lFilter.ValueInteger);
                           continue;
                        }
                     }
                     else if (lFilter.Key == "INVOICEID")
                     {
                        // Strip anything that is not a digit (hyphens included),
                        // the invoice id is numeric.
                        long? lInvoiceId = ParseInvoiceIdFilter(lFilter.GetFilterValueString);
                        if (lInvoiceId != null)
                        {
                           // Equal considers one specific invoice, the other operators all invoice ids greater or less than a given one.
                           lWhere += string.Format(" AND Pos.STINVOICELINE.invoice_id {0} {1}", lFilter.GetOperator, lInvoiceId);
                        } 
                     }
                     else if (lFilter.Key == "RELATIONID" && lFilter.ValueInteger != null)
                     {
                        lWhere += string.Format(" AND relation_id {0} {1}", lFilter.GetOperator, lFilter.ValueInteger);
                        continue;
                     }
                     else if (lFilter.Key == "RELATIONID" && lFilter.Operator == FilterOperatorType.In && IsSafeIdList(lFilter.GetFilterValueString)) { lWhere = lWhere + " AND relation_id " + lFilter.GetOperator + " " + lFilter.GetFilterValueString; } else if (lFilter.Key == "REFERENCE") { lWhere = lWhere + " AND (ref_ours like '%" + lFilter.GetFilterValueString.Replace("'", "''") + "%' OR ref_yours like '%" + lFilter.GetFilterValueString.Replace("'", "''") + "%') "; } else if (lFilter.Key == "STATUS" && lFilter.Operator == FilterOperatorType.In) { if (IsSafeIdList(lFilter.GetFilterValueString)) lWhere = lWhere + " AND status " + lFilter.GetOperator + " " + lFilter.GetFilterValueString; } else if (lFilter.Key == "STATUS") { lWhere += string.Format(" AND status {0} {1}", lFilter.GetOperator, lFilter.ValueInteger); } else if (lFilter.Key == "CREATEDBY") { lWhere = lWhere + " AND (created_by COLLATE Latin1_General_CI_AI Like '%" + lFilter.GetFilterValueString.Trim().Replace("'", "''") + "%' COLLATE Latin1_General_CI_AI) "; } else if (lFilter.Key == "AMOUNT")
                     {
                        if (lFilter.ValueDecimal != null)
                        {
                          lInvoiceSearch.AddAmountParameter((decimal)lFilter.ValueDecimal);
                           lWhere = lWhere + " AND unit_price " + lFilter.GetOperator + " @amount";
                        }
                     }
                  }
               }

               DLPos.STINVOICELINEDataTable lDataTable = new DLPos.STINVOICELINEDataTable();
               lInvoiceSearch.FillByParms(lWhere, lDataTable, descending);
               return lDataTable;
            }
         }
      }

      // The auto-send run only mails invoices created from this date on (webshop invoices excepted)
      public static readonly DateTime AutoSendMailFrom = new DateTime(2026, 10, 30);

      public async Task<ReturnModel> RunPeppolSynchronisationAsync()
      {
        ReturnModel lReturnModel = new ReturnModel();
         try
         {
            bool lPeppol = ConnectedUser.Clubs.HasPeppolClubs;
            using (var lTable = TableAdapters.InvoiceTableAdapter)
            {
               if (lPeppol)
               {
                  // Peppol states are only refreshed for invoices created in the last three
                  // months.
                  Drabezo.TorveNo.DataLayer.DLPos.STINVOICEDataTable lFactuurTable = lTable.GetDataByCreatedSending(Now.Date.AddMonths(-3));
                  foreach (DLPos.STINVOICERow lRow in lFactuurTable)
                  {
                     var lInvoice = new Invoice(ConnectedUser, lRow.invoice_id);
                     await lInvoice.UpdatePeppolStatus();
                  }
               }

               // Automatic sending of sales invoices, configured per invoice status
               foreach (DLPos.STINVOICERow lRow in lTable.GetDataByAutoSend(Now.Date.AddYears(-1)))
               {
                  try
                  {
                     await AutoSendAsync(lTable, lRow, lPeppol);
                  }
                  catch (Exception e)
                  {
                     ConnectedUser.InsertLoggingError(e, $"InvoiceFactory.AutoSend {lRow.invoice_id}");
                  }
               }

               // CodaBox uploads run after sending so invoices marked in this run are picked up at
               // once.
               SendDeliveredToCodabox();

               return lReturnModel;
            }
         }
         catch (Exception E)
         {
            return new ReturnModel(E);
         }
      }

      /// <summary>
      /// Automatic dispatch of a sales invoice based on its status configuration.
      /// Invoices that qualify are mailed, the others go through Peppol when a club
      /// is on Peppol. Mail is never sent more than once.
      /// </summary>
      private async Task AutoSendAsync(DataLayer.DLPosTableAdapters.STINVOICETableAdapter aAdapter, DLPos.STINVOICERow aRow, bool aPeppol)
      {
         bool lAlreadySent;
         try
         {
            using (Microsoft.Data.SqlClient.SqlConnection lConnection = ConnectedUser.GetConnection())
            {
               lAlreadySent = DataLayer.DLInvoiceAutoSend.IsSentByEmail(lConnection, aRow.invoice_id);
            }
         }
         catch (Exception e)
         {
            ConnectedUser.InsertLoggingWarning($"Invoice {aRow.invoice_id} | e-mail mark not read: {e.Message}");
            // When the mark cannot be read the invoice is treated as not mailed.
            lAlreadySent = false;
         }
         if (lAlreadySent)
            return;

         Invoice lInvoice = new Invoice(ConnectedUser, aRow.invoice_id);
         // Webshop invoices are always mailable; other invoices only from AutoSendMailFrom on.
         bool lMailable = lInvoice.CreatedOn >= AutoSendMailFrom || lInvoice.CreatedBy == OnlineOrderCreatedBy;

         if (lMailable && MailInsteadOfPeppol(lInvoice, aPeppol))
         {
            if (!QueueInvoiceMail(lInvoice, AutoSendBy))
               lInvoice.UpdatePeppolStatus("not-sent", "Not on Peppol and no valid e-mail address");
            return;
         }

         if (!aPeppol)
            return;

         // A Peppol status is already present, this send is registered as a retry
         if (!aRow.Ispeppol_status_codeNull() && aRow.peppol_status_code.Length > 0)
         {
            using (Microsoft.Data.SqlClient.SqlConnection lConnection = ConnectedUser.GetConnection())
            {
               DataLayer.DLInvoices.UpdatePeppolRetry(lConnection, aRow.invoice_id);
            }
         }

         ReturnModel lSend = await lInvoice.Send2Peppol();
         if (lSend.ReturnCode == ReturnCodes.Success)
         {
            if (StatusOf(lInvoice)?.AutoCodabox == true)
            {
               using (Microsoft.Data.SqlClient.SqlConnection lConnection = ConnectedUser.GetConnection())
               {
                  DataLayer.DLInvoiceAutoSend.MarkCodaboxPending(lConnection, lInvoice.Id);
               }
            }
         }
         else if (Invoice.IsPeppolNotRegistered(lSend) && lMailable)
         {
            QueueInvoiceMail(lInvoice, AutoSendBy);
         }
      }

      /// <summary>
      /// Uploads auto-sent invoices whose delivery has completed to CodaBox.
      /// </summary>
      private void SendDeliveredToCodabox()
      {
         List<int> lInvoiceIds;
         try
         {
            using Microsoft.Data.SqlClient.SqlConnection lConnection = ConnectedUser.GetConnection();
            lInvoiceIds = DataLayer.DLInvoiceAutoSend.GetCodaboxReady(lConnection);
         }
         catch (Exception e)
         {
            ConnectedUser.InsertLoggingError(e, "InvoiceFactory.SendDeliveredToCodabox");
            return;
         }
         if (lInvoiceIds.Count == 0)
            return;

         Codabox.CodaboxFactory lCodaboxFactory = new Codabox.CodaboxFactory(ConnectedUser);
         Codabox.CodaboxFactory.CodaboxUploadContext lContext = new Codabox.CodaboxFactory.CodaboxUploadContext();

         foreach (int lInvoiceId in lInvoiceIds)
         {
            try
            {
               Invoice lInvoice = new Invoice(ConnectedUser, lInvoiceId);
               // Invoices of a club without a CodaBox upload interface are skipped and stay
               // pending.
               if (!lCodaboxFactory.HasUploadInterface(lInvoice))
                  continue;

               Codabox.CodaboxFactory.CodaboxUploadResult lUpload = lCodaboxFactory.UploadSalesInvoice(lInvoice, lInvoice.GetReportPDF(AutoSendBy), lContext);

               using (Microsoft.Data.SqlClient.SqlConnection lConnection = ConnectedUser.GetConnection())
               {
                  // A skipped upload also counts as done, so it is not tried again.
                  if (lUpload.Success || lUpload.Skipped)
                     DataLayer.DLInvoiceAutoSend.SetCodaboxDone(lConnection, lInvoiceId);
                  else
                  {
                     // A failed upload stays pending and its attempt count goes up.
                     DataLayer.DLInvoiceAutoSend.AddCodaboxAttempt(lConnection, lInvoiceId);
                     ConnectedUser.InsertLoggingWarning("CodaBox auto upload: " + lUpload.Message);
                  }
               }
            }
            catch (Exception e)
            {
               ConnectedUser.InsertLoggingError(e, $"InvoiceFactory.SendDeliveredToCodabox {lInvoiceId}");
               try
               {
                  using Microsoft.Data.SqlClient.SqlConnection lConnection = ConnectedUser.GetConnection();
                  DataLayer.DLInvoiceAutoSend.AddCodaboxAttempt(lConnection, lInvoiceId);
               }
               catch
               {
               }
            }
         }
      }
      
      #endregion

      public string GetInvoiceTypeDescription(InvoiceType invoiceType, string langId)
      {
         if (invoiceType == InvoiceType.CreditNote)
         {
            return Translate("LBLCREDITNOTE", langId);
         }
         else if (invoiceType == InvoiceType.Invoice)
         {
            return Translate("LBLINVOICE", langId);
         }
         else if (invoiceType == InvoiceType.Quote)
         {
            return Translate("LBLQUOTE", langId);
         }
         else if (invoiceType == InvoiceType.Proforma)
         {
            return Translate("lblProformaInvoice", langId);
         }
         else if (invoiceType == InvoiceType.SelfBilling)
         {
            return Translate("lblselfbillinginvoice", langId);
         }
         else // others
         {
            return Translate("lblother", langId);
         }
      }
    }
}
