/*
 * Sends a payment reminder for one open invoice. Send first checks the list row from
 * InvoiceV2Store: it must exist, not be a draft, have a receivable document type and a positive
 * remainder. It then checks that the loaded Invoice has a valid e-mail address. Next it picks the
 * reminder level and the subject and body, taken from the level's e-mail template in the
 * recipient's language or else from translated defaults. It fills the placeholders, hands the mail
 * to OutboxFactory.Add, and finally updates the invoice's reminder columns and adds a history row
 * in one SQL batch. Any refusal comes back as translated text, and success returns an empty
 * string.
 */
using Drabezo.TorveNo.BusinessLayer.General.Mail;
using System;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>Stuurt een factuurherinnering: tekst uit het e-mailsjabloon van het herinneringsniveau (1–3),
    /// mail via de outbox en het niveau en de historiek van de factuur bijwerken.</summary>
    public class InvoiceReminderV2 : BusinessObject
    {
        public InvoiceReminderV2(ConnectedUser aConnectedUser) { ConnectedUser = aConnectedUser; }

        /// <summary>Geeft een lege string terug bij succes, anders de reden waarom er geen herinnering vertrok.</summary>
        public string Send(int aInvoiceId, Employee aEmployee)
        {
            InvoiceV2Store lStore = new(ConnectedUser);
            InvoiceListRow lRow = lStore.GetRow(aInvoiceId);
            // A missing row and a draft both get the draft message.
            if (lRow == null || lRow.IsDraft) { return Tx("msgInvoiceV2ReminderDraft", "Een concept krijgt geen herinnering."); }
            // Only document types 0 and 2 pass, so type 1 and every other type are refused here.
            if (!InvoiceV2.IsReceivable(lRow.DocType)) { return Tx("msgInvoiceV2ReminderOnlyInvoice", "Enkel een factuur krijgt een herinnering."); }
            // A remainder of zero or below counts as settled, for example 0 or a negative balance.
            if (lRow.Remainder <= 0) { return Tx("msgInvoiceV2ReminderPaid", "Deze factuur staat niet meer open."); }

            Invoice lInvoice = new(ConnectedUser, aInvoiceId);
            // Dates are written as dd/MM/yyyy, the amount is the Invoice's remainder rounded
            // through RoundMoneyCurrency, and the structured message is wrapped in +++ on both
            // sides. Null input text becomes empty before the replacements.
            string lFill(string aText) => (aText ?? string.Empty)
                .Replace("[CUSTOMERNAME]", lInvoice.Customer)
                .Replace("[INVOICEDATE]", lInvoice.ValidFrom.ToString("dd/MM/yyyy"))
                .Replace("[INVOICEDUEDATE]", lInvoice.ValidTo.ToString("dd/MM/yyyy"))
                .Replace("[INVOICEAMOUNT]", ConnectedUser.RoundMoneyCurrency(lInvoice.Remainder))
                .Replace("[STRUCTUREDMESSAGE]", "+++" + InvoiceDrafts.FormatStructured(lInvoice.StructuredMsg) + "+++");

            // The address comes from the full Invoice, not the list row, so the Invoice must be
            // loaded before this check.
            if (!ClubUtilities.IsValidEmail(lInvoice.Email)) { return Tx("msgInvoiceV2ReminderNoMail", "Deze factuur heeft geen geldig e-mailadres."); }
            // The level is one above the number of reminders already sent, capped at 3. For
            // example, 0 sent gives level 1, 2 sent gives level 3, and 5 sent still gives level 3,
            // so later reminders reuse the third template.
            int lLevel = Math.Min(3, lRow.Reminders + 1);

            // 1) Bewoording: het sjabloon voor herinnering [N] in de taal van het lid, anders de standaardtekst
            string lCultureId = ConnectedUser.CultureId;
            // The member's language replaces the user's culture only when the invoice has a
            // positive member id that still exists.
            if (lInvoice.MemberId > 0 && ConnectedUser.MemberFactory.ExistsId(lInvoice.MemberId)) { lCultureId = (new Member(ConnectedUser, lInvoice.MemberId, false)).LanguageId; }
            // A null culture falls back to "NL", and the value is upper-cased so template lookups
            // use one casing.
            lCultureId = (lCultureId ?? "NL").ToUpperInvariant();
            string lSubject = Tx("lblInvoiceV2ReminderSubject", "Herinnering factuur [INVOICEID]");
            string lBody = "<p>" + Tx("msgInvoiceV2ReminderBody", "Volgens onze gegevens staat factuur [INVOICEID] van [INVOICEDATE] nog open: [INVOICEAMOUNT], vervallen op [INVOICEDUEDATE]. Gelieve te betalen met de mededeling [STRUCTUREDMESSAGE].") + "</p>[INVOICEPDF]";
            // The setting key depends on the level, so level 2 looks up "reminder_template_id_2",
            // for this culture and the invoice's owning club.
            int lAutoTemplateId = ConnectedUser.EmailTemplates.GetTemplateId("reminder_template_id_" + lLevel, lCultureId, false, lInvoice.OwnerId);
            if (lAutoTemplateId > 0)
            {
                Template lTemplate = ConnectedUser.EmailTemplates.FindById(lAutoTemplateId);
                TemplateLanguageVersion lVersion = lTemplate?.GetLanguageVersion(lCultureId);
                // A non-blank subject or message in the language version wins, and otherwise the
                // template's own text is used.
                string lAutoSubject = string.IsNullOrWhiteSpace(lVersion?.Subject) ? lTemplate?.Subject : lVersion.Subject;
                string lAutoMessage = string.IsNullOrWhiteSpace(lVersion?.Message) ? lTemplate?.Message : lVersion.Message;
                // The template replaces the defaults only when it yields a non-blank message. A
                // blank template subject keeps the default subject.
                if (!string.IsNullOrWhiteSpace(lAutoMessage)) { lSubject = string.IsNullOrWhiteSpace(lAutoSubject) ? lSubject : lAutoSubject; lBody = lAutoMessage; }
            }

            // 2) Versturen via de outbox, met het e-mailadres van de factuurclub
            Club lInvoicingClub = ConnectedUser.Clubs.FindByClubId(lInvoice.OwnerId);
            List<EmailAttachment> lAttachments = [];
            // Subject and body are filled only here, after the template choice. Non-positive
            // member ids are passed as 0, and the attachment list starts empty and goes by
            // reference.
            ConnectedUser.OutboxFactory.Add(lFill(lSubject), lFill(lBody), lInvoice.Email, ref lAttachments,
                "InvoicingV2.Reminder", true, lInvoice.MemberId > 0 ? lInvoice.MemberId : 0, lInvoice.OwnerId,
                aInvoiceId, lInvoicingClub?.Email ?? string.Empty, aEmployee?.EmployeeId);

            // 3) Herinneringsniveau en verzenddatum bijwerken en in de historiek loggen
            lStore.Execute(
                @"UPDATE Pos.STINVOICE SET reminder_level = @level,
                reminder1_sent_on = CASE WHEN @level = 1 THEN dbo.datenow() ELSE reminder1_sent_on END,
                reminder2_sent_on = CASE WHEN @level = 2 THEN dbo.datenow() ELSE reminder2_sent_on END,
                reminder3_sent_on = CASE WHEN @level = 3 THEN dbo.datenow() ELSE reminder3_sent_on END
            WHERE invoice_id = @id;
            INSERT INTO Pos.STINVOICEHISTORY (INVOICE_id, emp_name, value_type, old_value, new_value, logged_on, member_id)
            VALUES (@id, @by, @type, '', @new, dbo.datenow(), @member);",
                new("@id", aInvoiceId),
                new("@level", lLevel),
                new("@by", BusinessObject.Truncate(aEmployee?.FullName ?? string.Empty, 100)),
                new("@type", Tx("lblAutomationPmReminder", "Herinnering")),
                new("@new", lLevel + " · " + lInvoice.Email),
                new("@member", Math.Max(lInvoice.MemberId, 0)));
            // An empty string signals that the reminder was sent.
            return string.Empty;
        }

        /// <summary>
        /// A translation that is empty, or that just echoes the key back, is treated as missing, so
        /// the fallback text is returned instead.
        /// </summary>
        private string Tx(string aKey, string aFallback)
        {
            string lText = Translate(aKey);
            return !string.IsNullOrEmpty(lText) && lText != aKey ? lText : aFallback;
        }
    }
}
