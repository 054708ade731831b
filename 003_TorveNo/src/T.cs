/*
 * Resolves translation ids to UI text. T asks the connected user's LanguageResources for the text
 * in LanguageId and turns markup entities back into characters. When that gives nothing, it falls
 * back to the Dutch table in LocNl, then to the id itself or a caller's fallback. TExtension
 * offers the same lookup to XAML as a markup extension, and LocNl builds its table once, on first
 * use. Exceptions from the translator are caught and treated as no text.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Markup;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    public static class T
    {
        /// <summary>
        /// Text for a translation id in the UI language, else the Dutch default.
        /// Unknown ids give the id itself, so missing keys are obvious.
        /// </summary>
        public static string Get(string aId)
        {
            if (string.IsNullOrEmpty(aId)) return string.Empty;
            string lText = Lookup(aId);
            // Lookup returns null when there is no connected user or on an exception, and an empty
            // translation counts as missing too. Example: with no user, "lblLogon" gives
            // "Aanmelden", while an id absent from LocNl, such as "lblFoo", comes back as
            // "lblFoo".
            if (!string.IsNullOrEmpty(lText)) return lText;
            string lDutch;
            return LocNl.Map.TryGetValue(aId, out lDutch) ? lDutch : aId;
        }

        public static string Get(string aId, string aArg1, string aArg2 = "", string aArg3 = "")
        {
            if (string.IsNullOrEmpty(aId)) return string.Empty;
            string lText = Lookup(aId, aArg1, aArg2, aArg3);
            if (!string.IsNullOrEmpty(lText)) return lText;
            string lDutch;
            // The arguments go to the translator and, on fallback, into the Dutch text through
            // Format. Example: ("msgEmployeeNotFound", "42") with no user gives "Medewerker #42
            // niet gevonden"; an unknown id returns the bare id and drops the arguments.
            return LocNl.Map.TryGetValue(aId, out lDutch) ? Format(lDutch, aArg1, aArg2, aArg3) : aId;
        }

        /// <summary>
        /// Translation for an id that may not be known yet:
        /// translation first, then the Dutch default, then aFallback.
        /// </summary>
        public static string Or(String aId, String aFallback)
        {
            string lText = Lookup(aId);
            if (!string.IsNullOrEmpty(lText)) return lText;
            string lDutch;
            // Unlike Get, this has no empty-id guard. A null id still goes to Lookup, whose catch
            // absorbs any exception, and it is mapped to an empty key because
            // Dictionary.TryGetValue throws on a null key. When neither source has text the result
            // is aFallback, which may itself be null.
            return LocNl.Map.TryGetValue(aId ?? string.Empty, out lDutch) ? lDutch : aFallback;
        }

        public static string Get(string aId, int aArg1, string aArg2 = "", string aArg3 = "")
        {
            // The integer becomes text through ToString() under the current culture before it
            // takes the string path.
            return Get(aId, aArg1.ToString(), aArg2, aArg3);
        }

        /// <summary>
        /// Language of the running application: the language in the client settings,
        /// else the connected user's culture.
        /// </summary>
        public static string LanguageId
        {
            get
            {
                App lApp = System.Windows.Application.Current as App;
                string lProfile = null;
                // Each read sits inside its own try, so an exception from the settings or the user
                // falls through to the next option or to null. A non-empty client-settings
                // language wins over the user's culture. The value is recomputed on every call, so
                // a changed setting applies to the next lookup.
                try { lProfile = lApp?.ClientSettings?.Language; } catch { }
                if (!string.IsNullOrEmpty(lProfile)) return lProfile;
                try { return lApp?.ConnectedUser?.CultureId; } catch { return null; }
            }
        }

        private static string Lookup(string aId)
        {
            // Returns null when there is no App or no connected user, and on any exception from
            // Translate; callers treat null and empty alike as no translation.
            ConnectedUser lUser = (System.Windows.Application.Current as App)?.ConnectedUser;
            if (lUser == null) return null;
            try { return Unescape(lUser.LanguageResources.Translate(aId, LanguageId)); }
            catch { return null; }
        }

        private static string Lookup(string aId, string aArg1, string aArg2, string aArg3)
        {
            ConnectedUser lUser = (System.Windows.Application.Current as App)?.ConnectedUser;
            if (lUser == null) return null;
            try
            {
                // The fourth argument slot is always passed empty, so at most three arguments
                // reach the translator.
                return Unescape(lUser.LanguageResources.Translate(aId, LanguageId,
                    aArg1, aArg2, aArg3, string.Empty));
            }
            catch { return null; }
        }

        /// <summary>
        /// Turns the markup entities in translated text ("d&#39;", "&lt;") back into
        /// the characters themselves.
        /// </summary>
        private static string Unescape(string aText)
        {
            // Example: "d&#39;accord &amp;lt;" becomes "d'accord &lt;". Only the seven listed
            // entities are replaced; any other entity stays as written.
            if (string.IsNullOrEmpty(aText) || aText.IndexOf('&') < 0) return aText;
            // "&amp;" must be replaced last: done first, "&amp;lt;" would become "&lt;" and then
            // "<" instead of staying "&lt;".
            return aText.Replace("&lt;", "<").Replace("&gt;", ">")
                .Replace("&quot;", "\"").Replace("&#39;", "'").Replace("&apos;", "'")
                .Replace("&nbsp;", " ").Replace("&amp;", "&");
        }

        private static string Format(string aText, string aArg1, string aArg2, string aArg3)
        {
            if (string.IsNullOrEmpty(aText)) return aText;
            // Uses plain Replace instead of string.Format, so stray braces in the text cannot
            // throw, null arguments become empty, and placeholders above {2} are left as written.
            // Example: "{0} records gevonden" with "3" gives "3 records gevonden".
            return aText.Replace("{0}", aArg1 ?? string.Empty)
                .Replace("{1}", aArg2 ?? string.Empty)
                .Replace("{2}", aArg3 ?? string.Empty);
        }
    }

    /// <summary>
    /// Translated text in XAML: TextBlock.Text="{Local:T lblAllEmployees}" or
    /// ToolTip="{Local:T msgOpenDocument}". Id is positional so the implicit content
    /// property can take the id as its argument.
    /// </summary>
    [MarkupExtensionReturnType(typeof(string))]
    public class TExtension : MarkupExtension
    {
        /// <summary>
        /// The parameterless form lets XAML set Id as a named property instead of positionally.
        /// </summary>
        public TExtension()
        {
        }

        public TExtension(string aId)
        {
            this.Id = aId;
        }

        /// <summary>
        /// ConstructorArgument ties Id to the constructor's aId parameter, so XAML writers can emit
        /// the positional form.
        /// </summary>
        [ConstructorArgument("aId")]
        public string Id { get; set; }

        /// <summary>
        /// When true, the whole result is upper-cased by the rules of the current culture.
        /// </summary>
        public bool Upper { get; set; } = false;

        /// <summary>
        /// Fallback used while the id is not known yet (see T.Or).
        /// </summary>
        public String Or { get; set; }

        /// <summary>
        /// If set, appended as " (" + value + ")" in plain text.
        /// </summary>
        public String ParenText { get; set; }

        public override Object ProvideValue(IServiceProvider aServiceProvider)
        {
            // A non-null Or, even an empty one, routes through T.Or; otherwise T.Get returns the
            // id itself for unknown ids. The result is a plain string resolved once when the XAML
            // loads, so it does not follow a later change of language.
            string lText = this.Or != null ? T.Or(this.Id, this.Or) : T.Get(this.Id);
            if (!string.IsNullOrEmpty(this.ParenText)) lText += " (" + this.ParenText + ")";
            // ParenText is appended before the case change, so Upper affects it as well.
            return this.Upper ? lText.ToUpper() : lText;
        }
    }

    /// <summary>
    /// Dutch text per translation id, used when the database carries no text for an id.
    /// </summary>
    public static class LocNl
    {
        /// <summary>
        /// Stays null until the first read of Map fills it.
        /// </summary>
        private static Dictionary<string, string> _map;

        public static Dictionary<string, string> Map
        {
            get
            {
                // Built on first access and then kept for the rest of the process. The ordinal
                // comparer makes keys case-sensitive, so ids that differ only in case, such as
                // "lblError" and "lblerror", are separate entries.
                if (_map == null)
                {
                    _map = new Dictionary<string, string>(StringComparer.Ordinal);
                    Fill(_map);
                }
                return _map;
            }
        }

        private static void Fill(Dictionary<string, string> aMap)
        {
            // Entries are set through the indexer, so a repeated key would overwrite the earlier
            // text instead of throwing as Add would.
            aMap["BTNCANCEL"] = "Annuleer";
            aMap["BTNCLOSE"] = "Sluiten";
            aMap["lblAllEmployees"] = "Alle medewerkers";
            aMap["lblCloseApp"] = "App afsluiten";
            aMap["lblLogon"] = "Aanmelden";
            aMap["lblOtherAccount"] = "Ander account";
            aMap["LBLPASSWORD"] = "Wachtwoord";
            aMap["lblPasswordPlaceholder"] = "Voer wachtwoord in aub";
            aMap["lblPinCode"] = "Pincode";
            aMap["lblRecentlyLoggedOn"] = "Recent aangemeld";
            // {0} in these texts is filled by Format only when a T.Get overload with arguments
            // falls back to this table; plain T.Get and T.Or return the placeholder unreplaced.
            aMap["msgEmployeeNotActive"] = "Medewerker #{0} is niet actief";
            aMap["msgEmployeeNotFound"] = "Medewerker #{0} niet gevonden";
            aMap["msgLogonToStartShift"] = "Meld je aan om je shift te starten";
            aMap["msgNoAccessApplication"] = "Je hebt geen toegang tot deze applicatie";
            aMap["msgNoAccessTo"] = "Geen toegang tot {0}";
            aMap["msgNoClubAccess"] = "Geen clubtoegang";
            aMap["msgNoConnection"] = "Geen verbinding";
            aMap["msgPleaseSelectAnyAccount"] = "Selecteer een account.";
            aMap["msgSearchNameOrRole"] = "Zoek op naam of functie…";
            aMap["msgNotAvailableYet"] = "nog niet beschikbaar in deze versie";
            aMap["BTNSEARCH"] = "Zoeken";
            aMap["lbltasks"] = "Taken";
            aMap["MNUHELP"] = "Help";
            aMap["mnuBar"] = "Pos";
            aMap["mnuLock"] = "Afmelden:";
            aMap["mnuMemberMaintenance"] = "Ledenbeheer";
            aMap["mnuPlanner"] = "Planner";
            aMap["NodeReports"] = "Rapporten";

            aMap["BTNEMPTY"] = "Alles legen";
            aMap["BTNEXPORT"] = "Exporteer";
            aMap["BTNNO"] = "Nee";
            aMap["BTNOK"] = "OK";
            aMap["btnopen"] = "Openen";
            aMap["btnremove"] = "Verwijder";
            aMap["btnRemoveAll"] = "Alles in één keer verwijderen";
            aMap["btnDeleteReturnVisits"] = "Verwijderen en beurt teruggeven";
            aMap["btnDeleteKeepVisits"] = "Verwijderen zonder teruggave";
            aMap["btnSend"] = "Verstuur";
            aMap["btnSendAgain"] = "Opnieuw versturen";
            aMap["btnmailstatsrecipients"] = "Ontvangers";
            aMap["BTNYES"] = "Ja";
            aMap["ChkMarkasRead"] = "Markeer als gelezen";

            aMap["lblAddress"] = "Adres";
            aMap["lblAddress2"] = "Adres";
            aMap["lblAddress3"] = "Adres";
            aMap["lblanswer"] = "Beantwoorden";
            aMap["lblChatConversation"] = "Chat";
            aMap["lblclub"] = "Club";
            aMap["LBLDATE"] = "Datum";
            aMap["lblemptystatesearchfilter"] = "Geen resultaten gevonden";
            aMap["lblempid1"] = "Medewerker";
            aMap["lblerror"] = "Fout";
            aMap["lblError"] = "Fout";
            aMap["lblfilterall"] = "(Alle)";
            aMap["lblfilterblanks"] = "(Leeg)";
            aMap["lblfilternonblanks"] = "(Niet leeg)";
            aMap["lblfrom"] = "Van";
            aMap["lblMailOut"] = "Verzonden items";
            aMap["lblMailTo"] = "Naar";
            aMap["lblmailstatsbehaviour"] = "Sinds de verzending";
            aMap["lblmailstatsopened"] = "Geopend";
            aMap["lblmailstatsperiod"] = "Gemeten periode";
            aMap["lblmailstatstitle"] = "Statistieken mailing";
            aMap["lblmemberid1"] = "Lid";
            aMap["lblmobile"] = "Mobiel";
            aMap["lblName"] = "Naam";
            aMap["lblname5"] = "Naam";
            aMap["lblpleasewait"] = "Even geduld…";
            aMap["lblProcessed"] = "Verwerkt";
            aMap["lblQuestions"] = "Vragen";
            aMap["lblreadon"] = "Gelezen op";
            aMap["lblReceivedOn"] = "Ontvangen op";
            aMap["lblreload"] = "Herladen";
            aMap["lblsavecopy"] = "Kopie bewaren";
            aMap["lblselectdaterange"] = "Datumbereik kiezen";
            aMap["lblSentOn"] = "Verzonden op";
            aMap["lblSubject"] = "Onderwerp";
            aMap["lblsubject5"] = "Onderwerp";
            aMap["LBLTEXT"] = "Tekst";
            aMap["lblText3"] = "Tekst";
            aMap["lblText4"] = "Bericht";
            aMap["lbllastmonth"] = "Vorige maand";
            aMap["lblthismonth"] = "Deze maand";
            aMap["lblthisweek"] = "Deze week";
            aMap["lblto"] = "t/m";
            aMap["lbltoday"] = "Vandaag";
            aMap["lblusehomeclub"] = "Thuisclub gebruiken";
            aMap["lblyesterday"] = "Gisteren";
            aMap["mnumailstats"] = "Statistieken mailing";
            aMap["msgDeleteMessages"] = "Wil je deze berichten verwijderen?";
            aMap["msgFoundMsg"] = "{0} bericht(en) vandaag";
            aMap["msgNoRecordFound"] = "Geen berichten";
            aMap["msgRecordsFound"] = "{0} records gevonden";
            aMap["msgSmsDailyLimit"] = "{0} bericht(en) niet verstuurd: maximum 20 sms per dag per nummer bereikt.";
            aMap["ttlSendMessageForm"] = "Bericht";

            aMap["btnCalendar"] = "Kalender";
            aMap["BTNEMPLOYEES"] = "Personeel";
            aMap["btnSearch"] = "Zoeken";
            aMap["lblAllEmpView"] = "Overzicht alle medewerkers";
            aMap["lblBarModule"] = "Bar";
            aMap["lblbills"] = "Kassabonnen";
            aMap["lblChats"] = "Chats";
            aMap["LBLCHECKIN"] = "Check-In";
            aMap["lblcoupons"] = "Cadeaubonnen";
            aMap["lblEmpAdmin"] = "Personeelsbeheer";
            aMap["LBLFINANCIAL"] = "Financieel";
            aMap["lblInvoiceLines"] = "Factuurlijnen";
            aMap["LBLINVOICES"] = "Facturen";
            aMap["lblMailBox"] = "Postvak";
            aMap["lblMailIn"] = "Postvak IN";
            aMap["lblmembers"] = "Leden";
            aMap["LBLORDERS"] = "Bestellingen";
            aMap["LBLOUTBOX"] = "Postvak UIT";
            aMap["lblPayments"] = "Betalingen";
            aMap["LBLPLANNER"] = "Planner";
            aMap["lblProcessSteps"] = "Processtappen";
            aMap["lblReservations"] = "Reservaties";
            aMap["lblRevenueReport"] = "Omzetrapport";
            aMap["lblSalesModule"] = "Leads";
            aMap["lblSchedule"] = "Uurrooster";
            aMap["lblschedule"] = "Uurrooster";
            aMap["lblSearchBankbatch"] = "Bankbatches zoeken";
            aMap["lblSearchInvoices"] = "Facturen zoeken";
            aMap["LBLSEARCHMEMBERS"] = "Leden zoeken";
            aMap["lblSearchOrders"] = "Bestellingen zoeken";
            aMap["lblSearchsubs"] = "Abonnementen zoeken";
            aMap["LBLSENTITEMS"] = "Verzonden items";
            aMap["lbltimeline"] = "Tijdlijn";
            aMap["NODECALENDARS"] = "Kalenders";
            aMap["NodeEmpLogging"] = "Wijzigingen";
            aMap["NODEMAINTENANCE"] = "Onderhoud";
            aMap["NODEREPORTS"] = "Rapporten";
            aMap["NODESALES"] = "Verkopen";
            aMap["NODESEARCHPAYS"] = "Betalingen zoeken";
            aMap["NodeSearchCheckIn"] = "Check-ins";
            aMap["NODESUBS"] = "Abonnementen";

            aMap["lblCcvTerminal"] = "CCV-terminal";
            aMap["lblDragToMove"] = "Sleep om te verplaatsen";
            aMap["lblLastUsed"] = "Laatst gebruikt";
            aMap["lblRetry"] = "Opnieuw proberen";
            aMap["lblpaymentterminal"] = "Betaalterminal";
            aMap["msgCancelAlsoOnTerminal"] = "Annuleren stopt de verkoop hier. Annuleer dan ook op de terminal zelf.";
            aMap["msgCancelDeviceReturnsCash"] = "Annuleren stopt de verkoop hier. Het toestel geeft ingeworpen geld terug.";
            aMap["msgCcvTerminalError"] = "CCV-terminal: {0}";
            // On fallback, Format puts the terminal count in place of {0}; for example, "3" gives
            // "Kies op welke van de 3 terminals het bedrag komt".
            aMap["msgChooseTerminalOf"] = "Kies op welke van de {0} terminals het bedrag komt";
            aMap["msgChooseWhereAmountGoes"] = "Kies waar het bedrag naartoe gaat";
            aMap["msgFollowTerminalInstructions"] = "Volg de instructies op de terminal";
            aMap["msgLetCustomerInsertCash"] = "Laat de klant het bedrag inwerpen op de ShopMaster";
            aMap["msgPaymentNotCompletedRetry"] = "Betaling niet voltooid. Probeer opnieuw na het afdrukken.";
            aMap["msgReprintLastTicket"] = "Laatste ticket opnieuw afdrukken?";
            aMap["msgSendToShopMasterFailed"] = "Versturen naar de ShopMaster mislukt: {0}";
            aMap["msgSendToTerminalFailed"] = "Versturen naar de terminal mislukt: {0}";
            aMap["msgShopMasterClosingPrevious"] = "ShopMaster sluit de vorige transactie af, even geduld…";
            aMap["msgWhichPaymentTerminal"] = "Welke betaalterminal?";
        }
    }
}
