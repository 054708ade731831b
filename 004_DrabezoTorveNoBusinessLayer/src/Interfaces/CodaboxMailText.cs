/*
 * Builds and queues the club notice mails for a CodaBox connection the backend has rejected,
 * either because its token is no longer accepted or because CodaBox blocks it over an unpaid
 * invoice. Each public sender hands a status code and a text builder to SendClubNotice.
 * SendClubNotice applies a seven-day cooldown, resolves the club and its recipients, and computes
 * the portal link and last-run text. It then calls the builder, queues the mail in the outbox and
 * marks the reminder as sent on the interface. The two builders return text only, picked by the
 * user's language with Dutch as the fallback; any exception while sending is swallowed.
 */
using System.Collections.Generic;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.General.Mail;

namespace Drabezo.TorveNo.BusinessLayer.Interfaces
{
    /// <summary>
    /// Holds no state of its own; the only state touched is the reminder timestamp on the
    /// CodaboxInterface passed in, which both notices share, so sending either one starts the
    /// cooldown for the other as well.
    /// </summary>
    public static class CodaboxMailText
    {
        /// <summary>
        /// Sends a "reauthorize the connection" mail to the club for a CodaBox connection whose
        /// backend token is no longer accepted (401). Cooldown-gated to once per week while the
        /// token stays invalid. Never throws.
        /// </summary>
        public static void SendReauthorization(ConnectedUser aConnectedUser, CodaboxInterface aCodaboxInterface)
        {
            // "401" appears only in the no-recipient error text; Reauthorization supplies the
            // subject and body.
            SendClubNotice(aConnectedUser, aCodaboxInterface, "401", Reauthorization);
        }

        /// <summary>
        /// Sends a "CodaBox has blocked the connection" mail to the club for a CodaBox connection
        /// that is no longer allowed to process files (402). Cooldown-gated to once per week while
        /// the blocking condition persists. Never throws.
        /// </summary>
        public static void SendPaymentRequired(ConnectedUser aConnectedUser, CodaboxInterface aCodaboxInterface)
        {
            // Takes the same path as SendReauthorization; only the status text and the builder
            // differ.
            SendClubNotice(aConnectedUser, aCodaboxInterface, "402", PaymentRequired);
        }

        /// <summary>Shared delivery + cooldown handling for the CodaBox problem mails. Never throws.</summary>
        private static void SendClubNotice(ConnectedUser aConnectedUser, CodaboxInterface aCodaboxInterface,
            string aStatus, System.Func<string, string, string, string, string, (string, string)> aBuildMail)
        {
            // The cooldown compares the last reminder with the local clock: a reminder sent 3 days
            // ago returns at once, one sent 8 days ago lets the mail go out, and an interface with
            // no reminder timestamp is always eligible.
            try
            {
                // weekly cooldown
                if (aCodaboxInterface.HasLastReminderTimestamp && aCodaboxInterface.LastReminderTimestamp > System.DateTime.Now.AddDays(-7))
                {
                    return;
                }

                // Prefers the club that owns the interface; when the user's club list has no such
                // club, the user's current club stands in.
                var lClub = aConnectedUser.Clubs.FindByClubId(aCodaboxInterface.OwnerId) ?? aConnectedUser.CurrentClub;
                string lClubEmail = lClub?.Email ?? string.Empty;
                // An address without '@' counts as missing and the first active club then replaces
                // both club and address; when there is no active club the unusable address is kept
                // here and AddRecipient drops it later.
                if (!lClubEmail.Contains("@"))
                {
                    var lFirstActiveClub = aConnectedUser.Clubs.GetFirstActiveClub;
                    if (lFirstActiveClub != null)
                    {
                        lClub = lFirstActiveClub;
                        lClubEmail = lFirstActiveClub.Email ?? string.Empty;
                    }
                }

                // recipients: club e-mail + any addresses recorded for this connection (MailRecipients, ';' separated)
                var lRecipients = new List<string>();
                // Local helper closing over lRecipients: it trims, requires '@' and skips
                // case-insensitive duplicates, so insertion order decides who becomes the To
                // address.
                void AddRecipient(string aAddress)
                {
                    string lTrim = (aAddress ?? string.Empty).Trim();
                    if (lTrim.Contains("@") && !lRecipients.Exists(x => x.Equals(lTrim, System.StringComparison.OrdinalIgnoreCase)))
                        lRecipients.Add(lTrim);
                }
                AddRecipient(lClubEmail);
                // Extra addresses come from MailRecipients, or from the current club's e-mail when
                // that field is blank. Example: club address A plus MailRecipients "a; B", where a
                // differs from A only in case, yields the list [A, B].
                string lRecipientField = !string.IsNullOrWhiteSpace(aCodaboxInterface.MailRecipients)
                    ? aCodaboxInterface.MailRecipients
                    : (aConnectedUser.CurrentClub?.Email ?? string.Empty);
                // Empty segments from a trailing or doubled ';' fail the '@' test and are ignored.
                foreach (string lAddress in lRecipientField.Split(';'))
                    AddRecipient(lAddress);

                // With nobody to mail, a club error is raised instead and the method returns
                // before SetReminderSent, so the cooldown does not start and every later call
                // reports the problem again.
                if (lRecipients.Count == 0)
                {
                    aConnectedUser.SendClubError($"CodaboxInterface {aStatus} on interface {aCodaboxInterface.Description} - no e-mail to notify", Constants.ComputerName);
                    return;
                }

                // The base URL parameter is read for the owning club first, then under owner 0
                // when that comes back blank.
                string lBaseUrl = aConnectedUser.GetParameterValue("web_baseurl_core", aCodaboxInterface.OwnerId);
                if (string.IsNullOrWhiteSpace(lBaseUrl))
                    lBaseUrl = aConnectedUser.GetParameterValue("web_baseurl_core", 0);
                // TrimEnd('/') keeps a base that ends in a slash from producing a double slash; a
                // missing base leaves just "/Settings#integrations".
                string lPortalUrl = (lBaseUrl ?? string.Empty).TrimEnd('/') + "/Settings#integrations";
                // Empty when the interface never ran, and the builders then leave out the last-run
                // sentence; "H:mm" prints an hour of 9 as "9:05" rather than "09:05".
                string lSince = aCodaboxInterface.HasLastRunTimestamp
                    ? aCodaboxInterface.LastRunTimestamp.ToString("dd/MM/yyyy H:mm")
                    : string.Empty;

                // Builder arguments are, in order: language, club name, interface name, portal
                // link and last-run text. The returned tuple is (subject, body).
                var lMail = aBuildMail(aConnectedUser.CultureId, lClub.Description, aCodaboxInterface.Description, lPortalUrl, lSince);
                string lTo = lRecipients[0];
                // The first collected address is the To; all others are joined with ';' into one
                // Cc string, so three recipients give To = first and Cc = "second;third".
                string lCc = lRecipients.Count > 1 ? string.Join(";", lRecipients.GetRange(1, lRecipients.Count - 1)) : string.Empty;
                aConnectedUser.OutboxFactory.Add(lMail.Item1, lMail.Item2, lTo, true, 0, aCodaboxInterface.OwnerId, null, "", null, null, null, null, lCc);
                // The reminder is marked only after the mail is queued, so a failure anywhere
                // above, swallowed by the catch below, leaves the interface eligible on the next
                // call.
                aCodaboxInterface.SetReminderSent();
            }
            catch
            {
                // best effort
            }
        }

        /// <summary>Reauthorization reminder (BackendTokenInvalid). Language falls back to NL. (subject, body)</summary>
        public static (string, string) Reauthorization(string aLanguageId, string aClubName, string aInterfaceName, string aPortalUrl, string aSince)
        {
            // Null becomes empty and the id is upper-cased, so "fr" and "Fr" select French; any
            // other value, including empty, falls through to the Dutch default.
            switch ((aLanguageId ?? string.Empty).ToUpper())
            {
                case "FR":
                    // Every variant has the same layout: a subject naming the connection, an
                    // explanation naming the club, the optional last-run sentence, numbered steps
                    // that include the portal link, and a closing. Bodies use CRLF line breaks.
                    return ($"Action requise : réactiver la connexion CodaBox '{aInterfaceName}'",
                        "Bonjour,\r\n\r\n"
                        + $"La connexion CodaBox automatique de {aClubName} ne fonctionne plus : l'autorisation de la connexion '{aInterfaceName}' a expiré. Vos fichiers CODA ne sont donc plus importés automatiquement."
                        + (string.IsNullOrEmpty(aSince) ? "" : $" La connexion a traité des fichiers pour la dernière fois le {aSince}.")
                        + "\r\n\r\nVous pouvez résoudre ce problème en quelques étapes :\r\n\r\n"
                        + $"1. Connectez-vous à votre portail TorveNo :\r\n   {aPortalUrl}\r\n"
                        + $"2. Allez dans Paramètres > Intégrations > CodaBox.\r\n3. Ouvrez la connexion '{aInterfaceName}' et cliquez sur 'Demander un nouveau token'.\r\n"
                        + "4. CodaBox envoie un token à l'adresse e-mail enregistrée chez CodaBox. Collez ce token dans le portail et cliquez sur 'Connecter & enregistrer'.\r\n\r\n"
                        + "Vos fichiers seront ensuite à nouveau traités automatiquement.\r\n\r\nCordialement,\r\nClub Planner");
                case "EN":
                    return ($"Action required: reactivate the CodaBox connection '{aInterfaceName}'",
                        "Hello,\r\n\r\n"
                        + $"The automatic CodaBox connection for {aClubName} is no longer working: the authorization for connection '{aInterfaceName}' has expired. As a result, your CODA files are no longer imported automatically."
                        + (string.IsNullOrEmpty(aSince) ? "" : $" The connection last processed files successfully on {aSince}.")
                        + "\r\n\r\nYou can fix this yourself in a few steps:\r\n\r\n"
                        + $"1. Log in to your TorveNo portal:\r\n   {aPortalUrl}\r\n"
                        + $"2. Go to Settings > Integrations > CodaBox.\r\n3. Open the connection '{aInterfaceName}' and click 'Request new token'.\r\n"
                        + "4. CodaBox sends a token to the e-mail address registered with CodaBox. Paste that token into the portal and click 'Connect & save'.\r\n\r\n"
                        + "Your files will then be processed automatically again.\r\n\r\nKind regards,\r\nClub Planner");
                case "DE":
                    return ($"Aktion erforderlich: CodaBox-Verbindung '{aInterfaceName}' reaktivieren",
                        "Guten Tag,\r\n\r\n"
                        + $"die automatische CodaBox-Verbindung von {aClubName} funktioniert nicht mehr: Die Autorisierung der Verbindung '{aInterfaceName}' ist abgelaufen. Dadurch werden Ihre CODA-Dateien nicht mehr automatisch eingelesen."
                        + (string.IsNullOrEmpty(aSince) ? "" : $" Die Verbindung hat zuletzt erfolgreich am {aSince} verarbeitet.")
                        + "\r\n\r\nSie können das in wenigen Schritten selbst beheben:\r\n\r\n"
                        + $"1. Melden Sie sich in Ihrem TorveNo-Portal an:\r\n   {aPortalUrl}\r\n"
                        + $"2. Gehen Sie zu Einstellungen > Integrationen > CodaBox.\r\n3. Öffnen Sie die Verbindung '{aInterfaceName}' und klicken Sie auf 'Neuen Token anfragen'.\r\n"
                        + "4. CodaBox sendet einen Token an die bei CodaBox registrierte E-Mail-Adresse. Fügen Sie diesen Token im Portal ein und klicken Sie auf 'Verbinden & speichern'.\r\n\r\n"
                        + "Anschließend werden Ihre Dateien wieder automatisch verarbeitet.\r\n\r\nMit freundlichen Grüßen,\r\nClub Planner");
                // Dutch text, used for "NL" and for every unrecognised language id.
                default:
                    return ($"Actie vereist: CodaBox-koppeling '{aInterfaceName}' opnieuw activeren",
                        "Beste,\r\n\r\n"
                        + $"De automatische CodaBox-koppeling van {aClubName} werkt niet meer: de autorisatie van koppeling '{aInterfaceName}' is verlopen. Hierdoor worden uw CODA-bestanden niet langer automatisch ingelezen."
                        + (string.IsNullOrEmpty(aSince) ? "" : $" De koppeling verwerkte voor het laatst succesvol op {aSince}.")
                        + "\r\n\r\nU lost dit zelf op in enkele stappen:\r\n\r\n"
                        + $"1. Meld u aan op uw TorveNo-portaal:\r\n   {aPortalUrl}\r\n"
                        + $"2. Ga naar Instellingen > Integraties > CodaBox.\r\n3. Open de koppeling '{aInterfaceName}' en klik op 'Nieuwe token aanvragen'.\r\n"
                        + "4. CodaBox stuurt een token naar het bij CodaBox geregistreerde e-mailadres. Plak die token in het portaal en klik op 'Koppel & opslaan'.\r\n\r\n"
                        + "Daarna worden uw bestanden weer automatisch verwerkt.\r\n\r\nMet vriendelijke groeten,\r\nClub Planner");
            }
        }

        /// <summary>Payment-required ("factuur openstaand") reminder (PaymentRequired). Language falls back to NL. (subject, body)</summary>
        public static (string, string) PaymentRequired(string aLanguageId, string aClubName, string aInterfaceName, string aPortalUrl, string aSince)
        {
            // Language selection works exactly as in Reauthorization.
            switch ((aLanguageId ?? string.Empty).ToUpper())
            {
                case "FR":
                    // The steps send the reader to their CodaBox invoices instead of to the portal
                    // link; the optional last-run sentence works as in Reauthorization.
                    return ($"Action requise : CodaBox a bloqué la connexion '{aInterfaceName}' (facture impayée)",
                        "Bonjour,\r\n\r\n"
                        + $"La connexion CodaBox automatique de {aClubName} ne fonctionne plus : CodaBox bloque l'accès à la connexion '{aInterfaceName}' en raison d'une facture CodaBox impayée. Vos fichiers CODA ne sont donc plus importés automatiquement."
                        + (string.IsNullOrEmpty(aSince) ? "" : $" La connexion a traité des fichiers pour la dernière fois le {aSince}.")
                        + "\r\n\r\nQue faire :\r\n\r\n"
                        + "1. Vérifiez vos factures ouvertes auprès de CodaBox.\r\n"
                        + "2. Payez la facture impayée ou contactez support@codabox.be pour plus d'informations.\r\n\r\n"
                        + "Dès que CodaBox rétablit l'accès, vos fichiers seront à nouveau traités automatiquement.\r\n\r\nCordialement,\r\nClub Planner");
                case "EN":
                    return ($"Action required: CodaBox blocked the connection '{aInterfaceName}' (unpaid invoice)",
                        "Hello,\r\n\r\n"
                        + $"The automatic CodaBox connection for {aClubName} is no longer working: CodaBox is blocking access to connection '{aInterfaceName}' because of an unpaid CodaBox invoice. As a result, your CODA files are no longer imported automatically."
                        + (string.IsNullOrEmpty(aSince) ? "" : $" The connection last processed files successfully on {aSince}.")
                        + "\r\n\r\nWhat to do:\r\n\r\n"
                        + "1. Check your outstanding invoices with CodaBox.\r\n"
                        + "2. Pay the outstanding invoice, or contact support@codabox.be for more information.\r\n\r\n"
                        + "As soon as CodaBox restores access, your files will be processed automatically again.\r\n\r\nKind regards,\r\nClub Planner");
                case "DE":
                    return ($"Aktion erforderlich: CodaBox hat die Verbindung '{aInterfaceName}' gesperrt (offene Rechnung)",
                        "Guten Tag,\r\n\r\n"
                        + $"die automatische CodaBox-Verbindung von {aClubName} funktioniert nicht mehr: CodaBox sperrt den Zugang zur Verbindung '{aInterfaceName}' wegen einer offenen CodaBox-Rechnung. Dadurch werden Ihre CODA-Dateien nicht mehr automatisch eingelesen."
                        + (string.IsNullOrEmpty(aSince) ? "" : $" Die Verbindung hat zuletzt erfolgreich am {aSince} verarbeitet.")
                        + "\r\n\r\nWas zu tun ist:\r\n\r\n"
                        + "1. Prüfen Sie Ihre offenen Rechnungen bei CodaBox.\r\n"
                        + "2. Begleichen Sie die offene Rechnung oder kontaktieren Sie support@codabox.be für weitere Informationen.\r\n\r\n"
                        + "Sobald CodaBox den Zugang wieder freigibt, werden Ihre Dateien automatisch weiterverarbeitet.\r\n\r\nMit freundlichen Grüßen,\r\nClub Planner");
                default:
                    return ($"Actie vereist: CodaBox blokkeert de koppeling '{aInterfaceName}' (openstaande factuur)",
                        "Beste,\r\n\r\n"
                        + $"De automatische CodaBox-koppeling van {aClubName} werkt niet meer: CodaBox blokkeert de toegang tot koppeling '{aInterfaceName}' omdat er nog een openstaande CodaBox-factuur is. Hierdoor worden uw CODA-bestanden niet langer automatisch ingelezen."
                        + (string.IsNullOrEmpty(aSince) ? "" : $" De koppeling verwerkte voor het laatst succesvol op {aSince}.")
                        + "\r\n\r\nWat te doen:\r\n\r\n"
                        + "1. Controleer uw openstaande facturen bij CodaBox.\r\n"
                        + "2. Betaal de openstaande factuur of neem contact op met support@codabox.be voor meer informatie.\r\n\r\n"
                        + "Zodra CodaBox de toegang opnieuw vrijgeeft, worden uw bestanden weer automatisch verwerkt.\r\n\r\nMet vriendelijke groeten,\r\nClub Planner");
            }
        }
    }
}
