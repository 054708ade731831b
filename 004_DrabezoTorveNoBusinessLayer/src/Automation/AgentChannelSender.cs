using Drabezo.TorveNo.BusinessLayer.General.Mail;
using Drabezo.TorveNo.BusinessLayer.Integrations.WhatsApp;
using Drabezo.TorveNo.BusinessLayer.Interfaces;
using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Drabezo.TorveNo.BusinessLayer.Automation
{
    /// <summary>
    /// Sends the win back opening and the natural conversation messages.
    ///
    /// The opening goes out as the configured WhatsApp template, which is the
    /// way to open a WhatsApp conversation. Free text on WhatsApp is only sent
    /// while the 24 hour window is open; otherwise the message goes out by sms.
    ///
    /// A member without a valid mobile number can only be reached on whatsapp.
    /// </summary>
    public class AgentChannelSender : BusinessObject
    {
        /// <summary>
        /// The error code WhatsApp returns for a number that has no WhatsApp account. SendOpening
        /// treats it apart from other template rejections.
        /// </summary>
        private const int MetaNotOnWhatsApp = 131026;

        public AgentChannelSender(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        public class SendResult
        {
            public bool Success;
            public string Error = "";
            public AgentChannel Channel;
            public bool FellBackToSms;
        }

        public class OpeningContent
        {
            public string Language = "nl";
            public string FirstName = "";
            public string ClubName = "";
            public string Months = "";
            public string Offer = "";
            public string AssistantName = "";

            /// <summary>
            /// The parameter order must match the placeholders of the approved template. {{1}}
            /// takes the first entry, so reordering this list puts wrong values in the message.
            /// </summary>
            public List<string> TemplateParameters(string aTemplateName)
            {
                // This template has three placeholders and takes the offer as a full sentence. Any
                // other template gets the five value form with the offer as a phrase.
                if (string.Equals(aTemplateName, "cp_winback_v1", StringComparison.OrdinalIgnoreCase))
                    return new List<string> { FirstName, ClubName, OfferSentence(Offer, Language) };

                return new List<string> { FirstName, ClubName, Months, Offer, AssistantName };
            }

            /// <summary>
            /// The sms body is built from the same values as the template, so a thread shows the
            /// same words whichever channel carried the opening.
            /// </summary>
            public string SmsText => OpeningSms(Language, FirstName, ClubName, Months, Offer, AssistantName);
        }

        public SendResult SendOpening(AgentThread aThread, Member aMember, AgentSettings aSettings, bool aAllowSmsFallback)
        {
            return SendOpening(aThread, aMember, BuildOpening(aThread.OwnerId, aMember, aSettings), aSettings, aAllowSmsFallback);
        }

        /// <summary>
        /// Sends an opening that was already built.
        /// </summary>
        public SendResult SendOpening(AgentThread aThread, Member aMember, OpeningContent aOpening, AgentSettings aSettings, bool aAllowSmsFallback)
        {
            // Steps on WhatsApp: send the template; on "no WhatsApp" fall back to sms; on other
            // errors try free text inside an open inbound window; then try sms as a last resort.
            var lOpening = aOpening;

            if (aThread.Channel == AgentChannel.WhatsApp)
            {
                var lResult = ConnectedUser.WhatsAppFactory
                    .SendTemplate(aThread.Address, aSettings.WaTemplate, lOpening.Language,
                                  lOpening.TemplateParameters(aSettings.WaTemplate),
                                  aThread.OwnerId)
                    .GetAwaiter().GetResult();

                if (lResult != null && lResult.Success)
                {
                    // Falls back to the sms wording when the approved template body cannot be
                    // read, so the stored opening is never empty.
                    Remember(aThread, TemplateText(aSettings.WaTemplate, lOpening) ?? lOpening.SmsText);
                    return new SendResult { Success = true, Channel = AgentChannel.WhatsApp };
                }

                // Keeps the error text for the final result and the log, and adds the code only
                // when one was returned.
                var lError = lResult == null ? "response empty"
                    : (lResult.ErrorCode != 0 ? $"{lResult.ErrorCode} - {lResult.ErrorMessage}" : lResult.ErrorMessage);

                // Meta answers 131026 when the member does not have WhatsApp.
                // The opening then goes out by sms, but only when the caller
                // allows a fallback.
                if (aAllowSmsFallback
                    && lResult != null
                    && lResult.ErrorCode == MetaNotOnWhatsApp
                    && CanSms(aThread, aMember))
                {
                    Sms(aThread, aMember, lOpening.SmsText);
                    Remember(aThread, lOpening.SmsText);
                    return new SendResult { Success = true, Channel = AgentChannel.Sms, FellBackToSms = true };
                }

                // The member has recently messaged over WhatsApp, so there is an inbound
                // window and a free text message is accepted. This rescues a rejection
                // that is not the classic "no WhatsApp".
                if (lResult != null && lResult.ErrorCode != MetaNotOnWhatsApp && HasRecentInbound(aThread.Address, 24))
                {
                    var lFree = ConnectedUser.WhatsAppFactory
                        .SendText(aThread.Address, lOpening.SmsText, aThread.OwnerId)
                        .GetAwaiter().GetResult();

                    if (lFree != null && lFree.Success)
                    {
                        Remember(aThread, lOpening.SmsText);
                        return new SendResult { Success = true, Channel = AgentChannel.WhatsApp };
                    }

                    if (lFree != null && !string.IsNullOrEmpty(lFree.ErrorMessage))
                        lError += $" / free text: {lFree.ErrorCode} - {lFree.ErrorMessage}";
                }

                // Any other failure may still go out by sms if the caller allows it. This path
                // logs why and kicks the message queue.
                if (aAllowSmsFallback && CanSms(aThread, aMember))
                {
                    ConnectedUser.InsertLoggingInformation($"Reactivation agent: WhatsApp opening failed ({lError}), sent by sms instead",
                                                           "AgentChannelSender.SendOpening");
                    Sms(aThread, aMember, lOpening.SmsText);
                    Remember(aThread, lOpening.SmsText);
                    MessagingInterface.Kick();
                    return new SendResult { Success = true, Channel = AgentChannel.Sms, FellBackToSms = true };
                }

                return new SendResult { Success = false, Error = lError, Channel = AgentChannel.WhatsApp };
            }

            // A non-WhatsApp thread goes straight to sms, with no template involved.
            if (!CanSms(aThread, aMember))
                return new SendResult { Success = false, Error = "The member has no valid mobile number", Channel = AgentChannel.Sms };

            Sms(aThread, aMember, lOpening.SmsText);
            Remember(aThread, lOpening.SmsText);
            return new SendResult { Success = true, Channel = AgentChannel.Sms };
        }

        /// <summary>
        /// Stores what was really sent as the opening, so the conversation shows
        /// what the bot said. A failure here must never put the message itself at risk.
        /// </summary>
        private void Remember(AgentThread aThread, string aText)
        {
            try
            {
                // The store call is wrapped so a database error here is only logged and the
                // message that already went out still counts as sent.
                new AgentThreadStore(ConnectedUser).SetOpening(aThread, aText);
            }
            catch (Exception ex)
            {
                ConnectedUser.InsertLoggingError(ex, false, nameof(Remember), $"AgentChannelSender.Remember thread {aThread?.ThreadId}");
            }
        }

        /// <summary>
        /// Reads the approved body of the matching template and fills it in.
        /// </summary>
        private string TemplateText(string aTemplateName, OpeningContent aOpening)
        {
            try
            {
                var lTemplates = ConnectedUser.WhatsAppFactory.GetTemplates(false).GetAwaiter().GetResult();
                // Prefers an exact language match, then a language that starts with the code (for
                // example "en" matches "en_US"), then any body under that name.
                var lTemplate = lTemplates?.Where(t => string.Equals(t.Name, aTemplateName, StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(t.Body))
                                          .OrderByDescending(t => string.Equals(t.Language, aOpening.Language, StringComparison.OrdinalIgnoreCase))
                                          .ThenByDescending(t => (t.Language ?? "").StartsWith(aOpening.Language, StringComparison.OrdinalIgnoreCase))
                                          .FirstOrDefault();
                if (lTemplate == null)
                    return null;

                var lValues = aOpening.TemplateParameters(aTemplateName);
                return Regex.Replace(lTemplate.Body, @"\{\{\s*(\d+)\s*\}\}", m =>
                {
                    // Placeholders are numbered from 1 and the list is indexed from 0, so {{2}}
                    // takes lValues[1].
                    var lIndex = int.Parse(m.Groups[1].Value) - 1;
                    return lIndex >= 0 && lIndex < lValues.Count ? lValues[lIndex] : m.Value; // a stray {{n}} is left as it is rather than becoming empty
                });
            }
            catch (Exception ex)
            {
                ConnectedUser.InsertLoggingError(ex, false, nameof(TemplateText), $"AgentChannelSender.TemplateText {aTemplateName}");
                return null;
            }
        }

        /// <summary>
        /// A thread tied to a member id whose member row was not passed in gets no sms.
        /// </summary>
        private static bool CanSms(AgentThread aThread, Member aMember)
        {
            if (aMember == null)
                return !aThread.MemberId.HasValue; // a non member may always be reached by sms, it is just an address
            return aMember.HasValidMobileNbr;
        }

        /// <summary>
        /// Mirrors Member.SendSMS (no validation, no subject, no link to the member)
        /// for the address only case where there is no member row at all.
        /// </summary>
        private void Sms(AgentThread aThread, Member aMember, string aText)
        {
            if (aMember != null)
            {
                aMember.SendSMS(aText);
                return;
            }

            // The address is normalized and given a leading "+" for the outbox. Member id 0 means
            // the message is not linked to a member.
            ConnectedUser.OutboxFactory.Add(string.Empty,
                                            aText,
                                            "+" + AgentThreadStore.NormalizeAddress(aThread.Address),
                                            true,
                                            0,
                                            aThread.OwnerId);
        }

        /// <summary>
        /// Sends a conversation message: free text on WhatsApp while the window is
        /// open, otherwise by sms.
        /// </summary>
        public SendResult SendText(AgentThread aThread, Member aMember, string aText)
        {
            // Null and whitespace are treated as empty, and the trimmed text is what gets sent.
            aText = (aText ?? "").Trim();
            if (aText.Length == 0)
                return new SendResult { Success = false, Error = "Empty text", Channel = aThread.Channel };

            // The window is checked against the stored WindowUntil, not against the inbox, so the
            // window must be kept current on each inbound message.
            if (aThread.Channel == AgentChannel.WhatsApp && aThread.FreeTextAllowed(Now))
            {
                ConnectedUser.OutboxFactory.Add(string.Empty,
                                                aText,
                                                Integrations.WhatsApp.WhatsAppFactory.ToOutboxAddress(aThread.Address),
                                                true,
                                                aMember?.MemberId ?? 0,
                                                aThread.OwnerId,
                                                null,
                                                "",
                                                null,
                                                aThread.SaleId);
                MessagingInterface.Kick();
                return new SendResult { Success = true, Channel = AgentChannel.WhatsApp };
            }

            if (!CanSms(aThread, aMember))
                return new SendResult { Success = false, Error = "No mobile number for an sms fallback", Channel = aThread.Channel };

            Sms(aThread, aMember, aText);
            MessagingInterface.Kick();
            // FellBackToSms is only true when the thread was meant for WhatsApp. A plain sms
            // thread reports false.
            return new SendResult { Success = true, Channel = AgentChannel.Sms, FellBackToSms = aThread.Channel == AgentChannel.WhatsApp };
        }

        /// <summary>
        /// The opening message, built from the real club and member data.
        /// </summary>
        public OpeningContent BuildOpening(int aOwnerId, Member aMember, AgentSettings aSettings)
        {
            // Every text is built in the same normalized language, so the template and the sms
            // wording agree.
            var lLanguage = TemplateLanguage(aMember.LanguageId);
            return new OpeningContent
            {
                Language = lLanguage,
                FirstName = FirstNameOrFallback(aMember, lLanguage),
                ClubName = ConnectedUser.LeadBotFactory.GetDisplayClubName(aOwnerId),
                Months = MonthsSinceLastSeen(aMember.MemberId, lLanguage),
                Offer = OfferPhrase(aSettings.OfferFor(lLanguage), lLanguage),
                AssistantName = AssistantNameFor(aOwnerId, aSettings, lLanguage)
            };
        }

        /// <summary>
        /// The opening from the test screen, with a name and a language chosen there.
        /// </summary>
        public OpeningContent BuildTestOpening(int aOwnerId, string aFirstName, string aLanguageId, AgentSettings aSettings)
        {
            var lLanguage = TemplateLanguage(aLanguageId);
            return new OpeningContent
            {
                Language = lLanguage,
                FirstName = FirstNameOrFallback(aFirstName, lLanguage),
                ClubName = ConnectedUser.LeadBotFactory.GetDisplayClubName(aOwnerId),
                Months = AFewMonths(lLanguage),
                Offer = OfferPhrase(aSettings.OfferFor(lLanguage), lLanguage),
                AssistantName = AssistantNameFor(aOwnerId, aSettings, lLanguage)
            };
        }

        private static string AFewMonths(string aLanguage)
        {
            switch (aLanguage)
            {
                case "fr": return "quelques";
                case "en": return "a few";
                case "de": return "ein paar";
                default: return "een paar";
            }
        }

        /// <summary>
        /// Whether the address sent us a WhatsApp message in the last few hours.
        /// </summary>
        public bool HasRecentInbound(string aAddress, int aHours)
        {
            var lDigits = AgentThreadStore.NormalizeAddress(aAddress);
            // Addresses are matched on their last 9 digits, so prefix differences such as country
            // codes still match. Anything shorter is treated as unknown.
            if (lDigits.Length < 9)
                return false;

            var lTail = lDigits.Substring(lDigits.Length - 9);

            try
            {
                using (var lConnection = ConnectedUser.GetConnection())
                using (var lCommand = new SqlCommand(
                    "SELECT COUNT(*) FROM Planner.STINBOX WHERE received_on >= @since AND originator_address LIKE @tail AND subject = @subject", lConnection))
                {
                    lCommand.CommandTimeout = 120;
                    lCommand.Parameters.AddWithValue("@since", Now.AddHours(-aHours));
                    // A LIKE match on the end of the address. Two numbers that share their last 9
                    // digits would count as the same sender.
                    lCommand.Parameters.AddWithValue("@tail", "%" + lTail);
                    lCommand.Parameters.AddWithValue("@subject", "WhatsApp");
                    return (int)lCommand.ExecuteScalar() > 0;
                }
            }
            catch (Exception ex)
            {
                ConnectedUser.InsertLoggingError("Agent inbound-window check failed: " + ex.Message, "AgentChannelSender.HasRecentInbound", false);
                // On a database error the window is assumed closed, so only the free text rescue
                // is skipped.
                return false; // assume closed so the opening still goes out as always
            }
        }

        /// <summary>
        /// The most recent inbound from this address. WhatsApp only on request, so a
        /// recent sms reply does not push a still dead WhatsApp thread back into
        /// automatic dispatch.
        /// </summary>
        public DateTime? LastInboundOn(string aAddress, bool aWhatsAppOnly)
        {
            var lDigits = AgentThreadStore.NormalizeAddress(aAddress);
            if (lDigits.Length < 9)
                return null;

            var lTail = lDigits.Substring(lDigits.Length - 9);

            try
            {
                using (var lConnection = ConnectedUser.GetConnection())
                using (var lCommand = new SqlCommand(
                    "SELECT MAX(received_on) FROM Planner.STINBOX WHERE originator_address LIKE @tail" + (aWhatsAppOnly ? " AND subject = @subject" : ""), lConnection))
                {
                    lCommand.CommandTimeout = 120;
                    lCommand.Parameters.AddWithValue("@tail", "%" + lTail);
                    if (aWhatsAppOnly)
                        lCommand.Parameters.AddWithValue("@subject", "WhatsApp");

                    var lValue = lCommand.ExecuteScalar();
                    // MAX on no rows gives DBNull, which becomes null here.
                    return lValue is DateTime lDate ? lDate : (DateTime?)null;
                }
            }
            catch (Exception ex)
            {
                ConnectedUser.InsertLoggingError("Agent last-inbound check failed: " + ex.Message, "AgentChannelSender.LastInboundOn", false);
                return null;
            }
        }

        /// <summary>
        /// Months since the member last had any sign of life: the last visit or the
        /// latest end of a non deleted subscription. Sales and debts are not
        /// reactivation signals. Without any history it says "a few".
        /// </summary>
        private string MonthsSinceLastSeen(int aMemberId, string aLanguage)
        {
            DateTime? lSeen = null;
            try
            {
                using (var lConnection = ConnectedUser.GetConnection())
                using (var lCommand = new SqlCommand(
                    @"
SELECT (SELECT last_visit FROM Member.STMEMBER WHERE member_id = @member_id) AS last_visit,
       (SELECT MAX(sub_end) FROM Member.STMEMBERPAY WHERE member_id = @member_id AND deleted IS NULL) AS last_end", lConnection))
                {
                    lCommand.CommandTimeout = 120;
                    lCommand.Parameters.AddWithValue("@member_id", aMemberId);

                    using (var lReader = lCommand.ExecuteReader())
                    {
                        if (lReader.Read())
                        {
                            DateTime? lLastVisit = lReader.IsDBNull(0) ? (DateTime?)null : lReader.GetDateTime(0);
                            DateTime? lLastEnd = lReader.IsDBNull(1) ? (DateTime?)null : lReader.GetDateTime(1);

                            // The subscription end replaces the last visit only when it is later
                            // and not in the future. A subscription still running keeps the visit
                            // date.
                            lSeen = lLastVisit ?? lLastEnd; // a check in wins, the subscription end counts otherwise
                            // whichever signal is the more recent one, never a date in the future
                            if (lLastVisit.HasValue && lLastEnd.HasValue && lLastEnd.Value > lLastVisit.Value && lLastEnd.Value <= Now)
                                lSeen = lLastEnd;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ConnectedUser.InsertLoggingError("Agent months-since load failed: " + ex.Message, "AgentChannelSender.MonthsSinceLastSeen", false);
            }

            // With no history, or a date in the future, the text says "a few" instead of a number.
            if (!lSeen.HasValue || lSeen.Value > Now)
                return AFewMonths(aLanguage);

            // Uses 30.4 days per month, rounded down, with a minimum of 1. For example, 75 days
            // gives floor(2.47) = 2, and 10 days gives 1.
            var lMonths = Math.Max(1, (int)Math.Floor((Now - lSeen.Value).TotalDays / 30.4));
            return lMonths.ToString();
        }

        /// <summary>
        /// How the assistant signs herself. The club's chatbot name first so members
        /// meet one and the same agent, then the optional handover employee's first
        /// name, then a team phrase.
        /// </summary>
        private string AssistantNameFor(int aOwnerId, AgentSettings aSettings, string aLanguage)
        {
            var lBotName = ConnectedUser.LeadBotFactory.GetBotName(aOwnerId);
            // The bot name is assumed never to be null here, since only its length is checked.
            if (lBotName.Length > 0) return lBotName;

            // The handover employee is used only when one is set, still active and has a first
            // name.
            var lEmployee = aSettings.HandoverEmpId > 0 ? ConnectedUser.Employees.FindById(aSettings.HandoverEmpId) : null;
            if (lEmployee != null && lEmployee.Active && !string.IsNullOrWhiteSpace(lEmployee.FirstName))
                return lEmployee.FirstName.Trim();

            switch (aLanguage)
            {
                case "fr": return "l'équipe";
                case "en": return "the team";
                case "de": return "das Team";
                default: return "het team";
            }
        }

        public static string TemplateLanguage(string aLanguageId)
        {
            // Only fr, en and de are recognized. Any other value, including null or empty, falls
            // back to Dutch.
            switch ((aLanguageId ?? "").Trim().ToLowerInvariant())
            {
                case "fr": return "fr";
                case "en": return "en";
                case "de": return "de";
                default: return "nl";
            }
        }

        private static string FirstNameOrFallback(Member aMember, string aLanguage)
        {
            return FirstNameOrFallback(aMember.Firstname, aLanguage);
        }

        private static string FirstNameOrFallback(string aFirstName, string aLanguage)
        {
            var lName = (aFirstName ?? "").Trim();
            if (lName.Length > 0)
                return lName;

            switch (aLanguage)
            {
                case "fr": return "bonjour";
                case "en": return "there";
                case "de": return "hallo";
                default: return "hallo";
            }
        }

        /// <summary>
        /// The offer as a phrase inside a sentence, without closing punctuation.
        /// </summary>
        public static string OfferPhrase(string aOffer, string aLanguage)
        {
            // Trailing punctuation is removed because the phrase sits inside a sentence that is
            // closed after it. For example, "Free month!" becomes "Free month".
            var lOffer = (aOffer ?? "").Trim().TrimEnd('.', '!', ' ');
            if (lOffer.Length > 0)
                return lOffer;

            switch (aLanguage)
            {
                case "fr": return "un accueil chaleureux pour votre retour";
                case "en": return "a warm welcome back";
                case "de": return "ein herzliches Willkommen zurück";
                default: return "een warm welkom terug";
            }
        }

        /// <summary>
        /// The offer as a full sentence, closed with punctuation.
        /// </summary>
        public static string OfferSentence(string aOffer, string aLanguage)
        {
            var lOffer = (aOffer ?? "").Trim();
            if (lOffer.Length > 0)
            {
                // Adds a full stop only when the offer does not already end in ".", "!" or "?".
                if (!".!?".Contains(lOffer[lOffer.Length - 1].ToString()))
                    lOffer += ".";
                return lOffer;
            }

            switch (aLanguage)
            {
                case "fr": return "Nous serions ravis de vous revoir.";
                case "en": return "We would love to see you again.";
                case "de": return "Wir würden uns freuen, dich wiederzusehen.";
                default: return "We zien je graag terug.";
            }
        }

        /// <summary>
        /// The actual bubble text of the opening message: the approved wording with
        /// the placeholders filled in. Doubles as the message when it is sent by sms,
        /// so the text shown in a thread is exactly what was sent.
        /// </summary>
        public static string OpeningSms(string aLanguage, string aFirstName, string aClubName, string aMonths, string aOffer, string aAssistantName)
        {
            switch (aLanguage)
            {
                case "fr":
                    return $"Bonjour {aFirstName}, ici {aAssistantName} de {aClubName}. Cela fait déjà {aMonths} mois que nous ne vous avons plus vu au club et, honnêtement, vous nous manquez un peu. C'est pourquoi nous avons prévu quelque chose spécialement pour votre retour : {aOffer}. Envie de passer pour une visite ou une séance ? Répondez simplement à ce message et nous fixerons ensemble un moment qui vous convient. Pas intéressé ? Aucun souci, dites-le-nous. Répondez STOP pour ne plus recevoir de messages.";
                case "en":
                    return $"Hi {aFirstName}, this is {aAssistantName} from {aClubName}. It has been {aMonths} months since we last saw you at the club and, honestly, we miss you a little. So we have set something up especially for your comeback: {aOffer}. Fancy dropping by for a tour or a session? Just reply to this message and we will find a time that suits you. Not interested? No problem, just let us know. Reply STOP to stop receiving messages.";
                case "de":
                    return $"Hallo {aFirstName}, hier ist {aAssistantName} von {aClubName}. Es ist schon {aMonths} Monate her, dass wir dich im Club gesehen haben, und ehrlich gesagt vermissen wir dich ein bisschen. Deshalb haben wir extra für deinen Neustart etwas vorbereitet: {aOffer}. Lust, für eine Führung oder ein Training vorbeizukommen? Antworte einfach auf diese Nachricht und wir finden gemeinsam einen passenden Termin. Kein Interesse? Auch gut, sag es uns kurz. Antworte mit STOP, um keine Nachrichten mehr zu erhalten.";
                default:
                    return $"Hallo {aFirstName}, hier {aAssistantName} van {aClubName}. Het is alweer {aMonths} maanden geleden dat we je in de club zagen, en eerlijk gezegd missen we je een beetje. Daarom hebben we speciaal voor jouw herstart iets voorzien: {aOffer}. Zin om eens langs te komen voor een rondleiding of een training? Antwoord gewoon op dit bericht en we zoeken samen een moment dat jou past. Geen interesse? Ook goed, laat het ons even weten. Antwoord STOP om geen berichten meer te ontvangen.";
            }
        }

        /// <summary>
        /// Sent when the member asks to be left alone.
        /// </summary>
        public static string OptOutConfirmation(string aLanguage)
        {
            switch (aLanguage)
            {
                case "fr": return "C'est noté, vous ne recevrez plus de messages de notre part.";
                case "en": return "Noted, you will not receive any more messages from us.";
                case "de": return "Alles klar, du erhältst keine Nachrichten mehr von uns.";
                default: return "Genoteerd, je krijgt geen berichten meer van ons.";
            }
        }

        /// <summary>
        /// The closing goodbye after a definitive decline: a polite wish for the
        /// future rather than an opt out confirmation.
        /// </summary>
        public static string DeclineThanks(string aLanguage)
        {
            switch (aLanguage)
            {
                case "fr": return "Merci pour votre réponse, bonne continuation !";
                case "en": return "Thanks for letting us know, all the best!";
                case "de": return "Danke für deine Antwort, alles Gute!";
                default: return "Bedankt voor je antwoord, het ga je goed!";
            }
        }
    }
}
