/*
 * Supplies the Dutch interface texts as one string-keyed dictionary. The dictionary is created and
 * filled the first time Map is read, then reused for every later read. Map keeps the single
 * instance in _map and calls Fill once to load it. Keys are compared ordinally, so every lookup
 * must use the exact casing of its key, and that casing varies from entry to entry. Many values
 * hold composite-format placeholders such as {0} and {1}, which take their arguments in order.
 * MaintenanceAccess asks for several of these keys, such as msgNoAccessTo and msgNoSettingsRight.
 */
using System.Collections.Generic;
using System.Windows;

namespace ClubMaintenance {
  /// <summary>Dutch texts by key, built on first use.</summary>
  public static class LocNl {
    /// <summary>
    /// Stays null until the first read of Map. After that it holds the one filled dictionary for
    /// the rest of the process.
    /// </summary>
    private static Dictionary<string, string> _map;
    /// <summary>
    /// Every read returns the same dictionary instance, so an entry changed through one reference
    /// is changed for every later reader.
    /// </summary>
    public static Dictionary<string, string> Map {
      get {
        // The null check makes creating and filling happen once; later reads go straight to the
        // return.
        if (_map == null) {
          // Ordinal comparison matches keys character by character with no case folding. A lookup
          // of "btnYes" therefore misses the entry stored as "BTNYES": the indexer throws
          // KeyNotFoundException and TryGetValue returns false.
          _map = new Dictionary<string, string>(System.StringComparer.Ordinal);
          Fill(_map);
        }

        return _map;
      }
    }

    /// <summary>
    /// Indexer assignment adds a key or replaces it, so a key written twice keeps its last value
    /// instead of throwing as Add would. A repeated key name would silently drop the earlier text.
    /// </summary>
    private static void Fill(Dictionary<string, string> aMap) {
      // These button keys are upper case except btncancel, so each must be requested with exactly
      // this casing.
      aMap["BTNYES"]                       = "Ja";
      aMap["BTNNO"]                        = "Nee";
      aMap["BTNOK"]                        = "OK";
      aMap["btncancel"]                    = "Annuleer";

      // messages, errors and warnings
      aMap["lblError"]                     = "Fout";
      aMap["msgWarning"]                   = "Waarschuwing";
      aMap["msgInformation"]               = "Informatie";
      aMap["msgNoRowsSelected"]            = "Er zijn geen rijen geselecteerd";
      // {0} takes the count: with 12 the text reads "12 records gevonden".
      aMap["msgRecordsFound"]              = "{0} records gevonden";
      aMap["msgAskDelRecords"]             = "Wil je deze records verwijderen?";

      // general
      aMap["lblRefresh"]                   = "Vernieuwen";
      // lbldays and lblfilter are all lower case, unlike the keys around them, and only match when
      // looked up that way.
      aMap["lbldays"]                      = "Dagen";
      aMap["lblfilter"]                    = "Filter";
      aMap["lblClearFilter"]               = "Filter wissen";
      aMap["lblAddDay"]                    = "Eén dag meer";
      aMap["lblAllEmployees"]              = "Alle medewerkers";

      // logon
      aMap["lblLogon"]                     = "Aanmelden";
      aMap["lblOtherAccount"]              = "Ander account";
      // LBLPASSWORD is stored in upper case, so a lookup of "lblPassword" does not find it.
      aMap["LBLPASSWORD"]                  = "Wachtwoord";
      aMap["lblPasswordOrPin"]             = "Wachtwoord of pincode";
      aMap["lblMaintenanceEmployee"]       = "Medewerker";
      aMap["lblPasswordPlaceholder"]       = "Voer wachtwoord in aub";
      aMap["lblPinCode"]                   = "Pincode";
      aMap["lblRecentlyLoggedOn"]          = "Recent aangemeld";
      // MaintenanceAccess.SignInError passes the employee's Id as {0}. Inactive employee 42 gives
      // "Medewerker #42 is niet actief"; the "#" belongs to the text, not to the argument.
      aMap["msgEmployeeNotActive"]         = "Medewerker #{0} is niet actief";
      aMap["msgEmployeeNotFound"]          = "Medewerker #{0} niet gevonden";
      // SignInError returns this with the club's Description as {0} in two cases: the employee's
      // OwnerId is neither 0 nor the club's Id, or HasClubAccess refuses the club.
      aMap["msgNoAccessTo"]                = "Geen toegang tot {0}";
      aMap["msgPleaseSelectAnyAccount"]    = "Selecteer een account.";
      aMap["msgSearchNameOrRole"]          = "Zoek op naam of functie…";
      // The key is all lower case, and {0} is followed by a single ellipsis character rather than
      // three dots.
      aMap["msgsigningin"]                 = "Aanmelden als {0}…";
      aMap["msgWrongPassword"]             = "Onjuist wachtwoord";
      aMap["msgWrongPinCode"]              = "Onjuiste pincode";
      // SignInError returns this text with no argument when AllowSettings or AllowDesktopApp is
      // false, and also when any check inside its try block throws.
      aMap["msgNoSettingsRight"]           = "Enkel medewerkers met rechten op de instellingen kunnen Club Maintenance gebruiken";
      aMap["msgMaintenanceIdentify"]       = "Meld je aan met een account dat rechten heeft op de instellingen";
      aMap["msgNoSettingsEmployees"]       = "Er is geen actieve medewerker met rechten op de instellingen";

      // shell
      aMap["lblConnectedTo"]               = "Verbonden met {0}";
      aMap["lblDatabase"]                  = "Database";
      aMap["lblLogins"]                    = "Aanmeldingen";
      aMap["lblParameters"]                = "Parameters";
      // lblclubs and lblclub differ only by the final "s" and are both lower case, so the exact
      // key chooses between the plural and the singular.
      aMap["lblclubs"]                     = "Clubs";
      aMap["lblclub"]                      = "Club";
      aMap["ttlHistoryChanges"]            = "Historiek wijzigingen";
      aMap["btnShowLogging"]               = "Logging";
      aMap["msgAdminModeOn"]               = "Beheerdersmodus: parameters verwijderen is nu beschikbaar";

      // database
      aMap["lblGeneral"]                   = "Algemeen";
      // lblName and lblFullName hold the same text but are separate entries, so editing one leaves
      // the other unchanged.
      aMap["lblName"]                      = "Naam";
      aMap["lblCreatedOn"]                 = "Aangemaakt op";
      aMap["lblSize"]                      = "Grootte";
      aMap["lblMaxSize"]                   = "Max. grootte";
      aMap["lblSpaceRemaining"]            = "Resterende ruimte";
      aMap["lblLargestTables"]             = "Grootste tabellen";
      aMap["lblDatabaseTable"]             = "Tabel";
      aMap["lblClean"]                     = "Leegmaken";
      aMap["lblSequence"]                  = "Volgnr.";
      // LBLDATE is upper case while lblmemberid and lblempid are lower case; each lookup has to
      // match its own form.
      aMap["LBLDATE"]                      = "Datum";
      aMap["lblmemberid"]                  = "Lid";
      aMap["lblempid"]                     = "Medewerker";
      aMap["lblFullName"]                  = "Naam";
      aMap["lblApp"]                       = "App";
      aMap["lblVersion"]                   = "Versie";
      aMap["lblDeviceId"]                  = "Toestel";
      aMap["lblVerification"]              = "Verificatie";
      aMap["lblSuccess"]                   = "Gelukt";
      aMap["lblMaintenance"]               = "Onderhoud";
      aMap["lblLoginUsed"]                 = "Login gebruikt";

      // parameters
      aMap["lblClubId"]                    = "Club-ID";
      aMap["lblValue"]                     = "Waarde";
      aMap["lblLogging"]                   = "Logging";
      aMap["lblLastModifiedOn"]            = "Gewijzigd op";
      aMap["lblLastModifiedBy"]            = "Gewijzigd door";
      aMap["lblComment"]                   = "Commentaar";
      // btnadd and btnremove are lower case, unlike btnRefreshMyCp and btnSaveAndClose below.
      aMap["btnadd"]                       = "Toevoegen";
      aMap["btnremove"]                    = "Verwijder";
      aMap["btnRefreshMyCp"]               = "Caches op het web vernieuwen";
      aMap["msgWebCachesRefreshed"]        = "De parameters op het web zijn vernieuwd";
      // {0} is the current name and {1} the new one, each inside single quotes; passing them in
      // the other order reverses the question.
      aMap["msgRenameParameter"]           = "Ben je zeker dat je de parameter '{0}' wil hernoemen naar '{1}'?";
      // Three placeholders, in order: the old club id {0}, the new club id {1} and the parameter
      // {2}. The arguments (0, 3, "X") give "van 0 naar 3 wil wijzigen voor de parameter X".
      aMap["msgChangeParameterClub"]       = "Ben je zeker dat je de club-ID van {0} naar {1} wil wijzigen voor de parameter {2}?";
      // "parameter(s)" covers one and many, so the same text serves any count in {0}, such as 1 or
      // 5.
      aMap["msgRemoveParameters"]          = "Wil je de {0} geselecteerde parameter(s) verwijderen?";
      aMap["msgParameterExists"]           = "Deze parameter bestaat al";
      aMap["lblParameterFilter"]           = "Zoek een parameter…";
      aMap["lblMultiLine"]                 = "Meerdere regels";
      aMap["btnSaveAndClose"]              = "Opslaan en sluiten";

      // clubs
      aMap["lblActive"]                    = "Actief";
      // This pair labels the two ends of a member-number range. msgMemberIdRange below says in its
      // own words that both must be numbers and the end must come after the start.
      aMap["lblMemberIdStart"]             = "Lidnummer van";
      aMap["lblMemberIdEnd"]               = "Lidnummer tot";
      aMap["lblInvoicingId"]               = "Facturatie-ID";
      aMap["lblCompanyName"]               = "Firmanaam";
      aMap["lblCountry"]                   = "Land";
      aMap["lblRegion"]                    = "Regio";
      aMap["btnEditClub"]                  = "Bewerken";
      // btnCopyClub and lblCopy share "Kopiëren", and btnEditClub and btnEditJob share "Bewerken",
      // yet each is its own key.
      aMap["btnCopyClub"]                  = "Kopiëren";
      aMap["msgCopyClub"]                  = "Een kopie maken van {0}?";
      aMap["msgCopyClubFailed"]            = "De club kon niet gekopieerd worden";
      aMap["lblNewClub"]                   = "Nieuwe club";
      aMap["lblClubNumbers"]               = "Nummering";
      aMap["lblSequenceNo"]                = "Volgorde";
      aMap["lblModules"]                   = "Modules";
      aMap["lblModuleMembers"]             = "Leden";
      aMap["lblModuleCheckIn"]             = "Check-in";
      aMap["lblModuleSubscriptions"]       = "Abonnementen";
      aMap["lblModuleSaleSub"]             = "Verkoop abonnement";
      aMap["lblModuleInvoices"]            = "Facturen";
      aMap["lblModulePlanner"]             = "Planner";
      aMap["lblModulePos"]                 = "Kassa";
      aMap["lblModuleSales"]               = "Leads";
      aMap["lblModuleChatbot"]             = "Chatbot";
      aMap["lblModuleTicketDesk"]          = "Ticketdesk";
      aMap["lblAddress"]                   = "Adres";
      aMap["lblZip"]                       = "Postcode";
      aMap["lblCity"]                      = "Gemeente";
      aMap["lblPhone"]                     = "Telefoon";
      aMap["lblEmail"]                     = "E-mail";
      aMap["msgClubNotFound"]              = "Club {0} niet gevonden";
      aMap["msgClubNameRequired"]          = "Geef de club een naam";
      aMap["msgMemberIdRange"]             = "De lidnummers moeten getallen zijn, het einde na het begin";
      // {0} is whatever the range overlaps with. The text ends in a question, so it asks for a yes
      // or no answer.
      aMap["msgMemberIdOverlap"]           = "De lidnummers overlappen met {0}. Toch opslaan?";
      aMap["msgClubSaved"]                 = "De club is opgeslagen";

      // logging
      aMap["lblLoggingGeneral"]            = "Algemeen";
      // lblLoggingGeneral repeats the text of lblGeneral, and lblLoggingService repeats that of
      // lblService, as separate keys.
      aMap["lblLoggingService"]            = "Service";
      aMap["lblLoggingPartnerApi"]         = "Partner API";
      aMap["lblHost"]                      = "Host";
      aMap["lblSource"]                    = "Bron";
      aMap["lblMethod"]                    = "Methode";
      aMap["lblType"]                      = "Type";
      // lblmessage is lower case, unlike the labels around it.
      aMap["lblmessage"]                   = "Bericht";
      aMap["lblService"]                   = "Service";
      aMap["lblKeyId"]                     = "Sleutel";
      aMap["lblPath"]                      = "Pad";
      aMap["lblStatus"]                    = "Status";
      // The unit "ms" is part of the label, so the durations shown under it are in milliseconds.
      aMap["lblDuration"]                  = "Duur (ms)";
      aMap["lblIp"]                        = "IP";
      aMap["lblFromDate"]                  = "Vanaf datum";
      aMap["msgDeleteAllLog"]              = "Alle records in deze logging verwijderen?";
      // btnRemoveall ends in a lower-case "all", which the lookup must match.
      aMap["btnRemoveall"]                 = "Alles verwijderen";
      aMap["lblOldValue"]                  = "Oude waarde";
      aMap["lblNewValue"]                  = "Nieuwe waarde";
      aMap["lblCopy"]                      = "Kopiëren";
      aMap["lblCopied"]                    = "Gekopieerd";

      // health
      aMap["lblHealthCheck"]               = "Controle";
      aMap["btnRunCheck"]                  = "Opnieuw controleren";
      aMap["lblChecking"]                  = "Bezig met controleren…";
      aMap["lblHealthModules"]             = "Procedures en functies";
      aMap["msgModulesExplain"]            = "De procedures en functies die TorveNo uitvoert. Verouderd = de databank heeft een andere versie dan het upgrade-script van deze build (meestal zette een oudere TorveNo zijn eigen kopie terug).";
      aMap["lblModuleMissing"]             = "Ontbreekt";
      aMap["lblModuleMissingOptional"]     = "Ontbreekt (enkel nodig als de functie aan staat)";
      aMap["lblModuleOutdated"]            = "Verouderd";
      aMap["lblModuleCurrent"]             = "Up-to-date";
      aMap["lblModulePresent"]             = "Aanwezig";
      aMap["btnRepair"]                    = "Herstellen";
      // {0} is the item being recreated and {1} the place it is run on. The text is a question,
      // for use in a confirmation.
      aMap["msgRepairModule"]              = "{0} opnieuw aanmaken met het upgrade-script op {1}?";
      aMap["msgModuleRepaired"]            = "{0} is hersteld";
      aMap["msgModuleRepairFailed"]        = "{0} kon niet hersteld worden, zie de logging";
      // GETDATE() is written literally and is no placeholder; only a number in braces is.
      aMap["lblHealthGetdate"]             = "Standaardwaarden met GETDATE()";
      aMap["lblHealthErrors"]              = "Fouten laatste 24 uur";
      aMap["lblNightlyJobs"]               = "Nachtelijke jobs";
      aMap["lblDatabaseJobs"]              = "Databasejobs";
      aMap["lblHealthMail"]                = "Mail";
      aMap["msgHealthModulesOk"]           = "Alles aanwezig en up-to-date";
      aMap["msgHealthModulesBad"]          = "{0} na te kijken: {1}";
      aMap["msgHealthGetdate"]             = "{0} kolommen bewaren UTC in plaats van clubtijd als een codepad de kolom weglaat (bekend, de vlootbrede omzetting staat nog open)";
      aMap["msgHealthNone"]                = "Geen";
      aMap["msgHealthErrors"]              = "{0} fouten in de logging";
      // The percent sign is plain text after {0}, so the argument is the bare number: 37 gives
      // "37% vrij".
      aMap["msgHealthSpace"]               = "{0}% vrij";
      // The name daily_jobs_last_run is part of the text itself and does not follow any rename
      // made elsewhere.
      aMap["msgNightlyNever"]              = "Nooit gedraaid (geen stempel daily_jobs_last_run)";
      aMap["msgNightlyOk"]                 = "Laatst gedraaid op {0}";
      // {0} is the last run and {1} the number of days since then, in that order.
      aMap["msgNightlyLate"]               = "Niet gedraaid sinds {0} ({1} dagen)";
      // "club_daily_jobs = 0" is literal text with no placeholder.
      aMap["msgNightlyOff"]                = "Uitgeschakeld (club_daily_jobs = 0)";
      aMap["msgDatabaseJobsBad"]           = "{0} met fouten of vastgelopen: {1}";

      // integrations
      aMap["lblIntegrations"]              = "Koppelingen";
      // msgTokenOk and msgTokenShort both take a character count as {0}. With 32 the first reads
      // "Eigen token (32 tekens)".
      aMap["msgTokenOk"]                   = "Eigen token ({0} tekens)";
      aMap["msgTokenShort"]                = "Kort token ({0} tekens)";
      aMap["msgTokenEmpty"]                = "Leeg: Mollie en de partnerkoppelingen herkennen deze club niet";
      aMap["msgTokenTemplate"]             = "Gedeeld sjabloontoken uit emptydb: WhatsApp en Mollie kunnen deze club niet onderscheiden van andere clubs (ticket 7605). Bij een nieuw token ook de toestellen (CCA, Mirorel) en de Core-cache aanpassen.";
      aMap["msgMailAzure"]                 = "Via TorveNo (Azure), afzender {0}";
      aMap["msgMailSmtp"]                  = "Eigen mailserver {0}";
      aMap["msgMailNone"]                  = "Geen mailserver ingesteld";
      aMap["msgMollieOk"]                  = "Gekoppeld via Mollie Connect, {0} profiel(en)";
      // "(en)" lets one text cover both singular and plural counts in {0}; the key below is this
      // text without the {1} part.
      aMap["msgCodaboxOk"]                 = "{0} koppeling(en), laatste import {1}";
      aMap["msgCodaboxCount"]              = "{0} koppeling(en)";
      aMap["msgPontoOk"]                   = "{0} rekening(en), eerste vervaldatum machtiging {1}";
      aMap["msgCheck"]                     = "na te kijken: {0}";

      // integrations: states
      aMap["msgIntegrationOnWith"]         = "Aan ({0})";
      // Three forms of "Aan": msgIntegrationOnWith adds a detail in {0}, this one has no argument,
      // and msgIntegrationOnLastRun adds the last run in {0}.
      aMap["msgIntegrationOn"]             = "Aan";
      aMap["msgIntegrationOnLastRun"]      = "Aan, laatste run {0}";
      aMap["msgPontoNoAccounts"]           = "{0} organisatie(s) zonder rekeningen";
      aMap["lblNoCredentials"]             = "geen login";
      aMap["lblNeverRan"]                  = "nog nooit gedraaid";
      aMap["lblNotRunSince"]               = "niet gedraaid sinds {0}";
      aMap["lblAuthExpired"]               = "machtiging verlopen op {0}";
      aMap["lblAuthExpires"]               = "machtiging verloopt op {0}";
      aMap["lblLastSync"]                  = "laatste sync {0}";

      // api keys
      aMap["msgNotUsed"]                   = "Niet gebruikt";
      aMap["lblApiKeys"]                   = "API-sleutels (partners)";
      aMap["lblKeyHint"]                   = "Begint met";
      aMap["lblValidUntil"]                = "Geldig tot";
      aMap["lblLastUsed"]                  = "Laatst gebruikt";
      aMap["lblCalls"]                     = "Oproepen";
      // {0} names the key. The text warns that switching it off stops the partner's calls at once.
      aMap["msgApiKeyOff"]                 = "De sleutel {0} uitschakelen? De partner kan dan meteen niet meer aanroepen.";
      aMap["msgApiKeyOn"]                  = "De sleutel {0} terug inschakelen?";
      aMap["msgApiKeySaved"]               = "De sleutel is opgeslagen";

      // jobs
      aMap["lblJobs"]                      = "Jobs";
      aMap["msgIndexOn"]                   = "Indexonderhoud aan, laatst {0}";
      aMap["msgIndexOff"]                  = "Indexonderhoud uit";
      // {0} is the hour and "uur" follows it, so 2 gives "Start om 2 uur".
      aMap["msgNightlyHour"]               = "Start om {0} uur";
      aMap["btnRunNightly"]                = "Volledige nachtjob nu";
      aMap["btnRunTrends"]                 = "Trends herberekenen";
      aMap["btnRunRetention"]              = "Retentie bijwerken";
      aMap["btnRunClean"]                  = "Opkuis database";
      // This text uses three dots, while most texts here use the single ellipsis character.
      aMap["msgRunNightlyAsk"]             = "De volledige keten draait: opkuis volgens de bewaartermijnen, retentie, trends, heartbeat, ... Dit kan enkele minuten duren.";
      aMap["msgRunCleanAsk"]               = "Oude logging, mails en andere gegevens worden verwijderd volgens de bewaartermijnen van de club.";
      // {0} is the job and {1} the place it runs on.
      aMap["msgRunJobAsk"]                 = "{0} nu uitvoeren op {1}?";
      aMap["msgJobRunning"]                = "{0} loopt…";
      aMap["msgJobFailed"]                 = "{0} mislukt: {1}";
      // Three placeholders: the job {0}, the seconds {1} and the error count {2}. ("X", 4, 2)
      // gives "X klaar in 4 s, met 2 fout(en) in de logging".
      aMap["msgJobDoneErrors"]             = "{0} klaar in {1} s, met {2} fout(en) in de logging";
      // Same as msgJobDoneErrors without the error count, so it takes only two arguments.
      aMap["msgJobDone"]                   = "{0} klaar in {1} s";
      aMap["msgJobRan"]                    = "{0} is uitgevoerd";

      // database jobs
      aMap["lblJobProcedure"]              = "Procedure";
      aMap["lblJobSchedule"]               = "Planning";
      aMap["lblLastRun"]                   = "Laatst gedraaid";
      aMap["lblJobHistory"]                = "Historiek van de geselecteerde job";
      aMap["btnRunJobNow"]                 = "Nu uitvoeren";
      aMap["btnToggleActive"]              = "Aan/uit";
      aMap["lblJobProcMissing"]            = "Procedure ontbreekt";
      aMap["lblJobExecuting"]              = "Bezig sinds {0}";
      aMap["lblJobFailed"]                 = "Laatste run mislukt";
      aMap["lblJobOk"]                     = "OK";
      // {0} is the interval: 15 gives "elke 15 min".
      aMap["lblEveryMinutes"]              = "elke {0} min";
      aMap["btnEditJob"]                   = "Bewerken";
      aMap["lblNewJob"]                    = "Nieuwe job";
      aMap["lblJobConfig"]                 = "Configuratie (JSON)";
      // lbltemplate, lblprinthours and lbleveryn below are lower case, so their lookups must be
      // too.
      aMap["lbltemplate"]                  = "Sjabloon";
      aMap["lblMpNoTemplate"]              = "Geen sjabloon";
      aMap["lblNsetPayJobRepeat"]          = "Herhaling";
      aMap["lblNsetTaskOncePerDay"]        = "Eén keer per dag";
      aMap["lblNsetTaskEveryFewMinutes"]   = "Elke paar minuten";
      aMap["lblprinthours"]                = "Uur";
      aMap["lbleveryn"]                    = "Om de";
      aMap["lblNsetUnitMinutes"]           = "minuten";
      // LBLVALIDFROM is upper case while its partner lblValidUntil is mixed case, so the two are
      // requested differently.
      aMap["LBLVALIDFROM"]                 = "Geldig vanaf";
      aMap["msgJobTimeHint"]               = "uu:mm, vanaf dit uur draait de job één keer per dag";
      aMap["msgJobSaved"]                  = "De job is opgeslagen";
      aMap["msgJobNameRequired"]           = "Geef de job een naam.";
      aMap["msgJobProcedureRequired"]      = "Kies de procedure die de job uitvoert.";
      // The sample time 08:30 is literal text, not a placeholder.
      aMap["msgJobTimeInvalid"]            = "Geef het uur als uu:mm, bijvoorbeeld 08:30.";
      // The bounds are written into the text rather than passed in. 1439 is 24 × 60 − 1, so every
      // allowed interval is shorter than one day.
      aMap["msgNsetTaskEveryRange"]        = "Kies tussen 1 en 1439 minuten.";
      aMap["msgNsetOneDay"]                = "Kies minstens één dag.";
      aMap["msgJobValidRange"]             = "Geldig tot ligt vóór geldig vanaf.";
      // {0} takes the parse message. Composite formatting parses only the format string, so braces
      // inside the argument are shown as they are.
      aMap["msgJobConfigInvalid"]          = "De configuratie is geen geldige JSON: {0}";

      // audit
      aMap["lblAuditTrail"]                = "Audit";
      aMap["lblAuditAction"]               = "Actie";
      aMap["lblOff"]                       = "Uit";
      // The audit keys share their own "audit" prefix, and their values are past-tense action
      // texts.
      aMap["auditSignIn"]                  = "Aangemeld";
      aMap["auditSignInAdminKey"]          = "Aangemeld met admin-toets";
      aMap["auditAdminMode"]               = "Beheerdersmodus aan";
      aMap["auditParameterAdded"]          = "Parameter toegevoegd";
      aMap["auditParameterRemoved"]        = "Parameter verwijderd";
      aMap["auditParameterChanged"]        = "Parameter gewijzigd";
      aMap["auditParameterRenamed"]        = "Parameter hernoemd";
      aMap["auditParameterClub"]           = "Club-ID van parameter gewijzigd";
      aMap["auditParameterLogging"]        = "Logging van parameter";
      aMap["auditWebCaches"]               = "Caches op het web vernieuwd";
      aMap["auditClubAdded"]               = "Club toegevoegd";
      aMap["auditClubEdited"]              = "Club bewerkt";
      aMap["auditClubCopied"]              = "Club gekopieerd";
      aMap["auditTableEmptied"]            = "Tabel leeggemaakt";
      aMap["auditLogCleared"]              = "Logging gewist";
      aMap["auditModuleRepaired"]          = "Procedure hersteld";
      aMap["auditJobStarted"]              = "Job handmatig gestart";
      aMap["auditDatabaseJobRun"]          = "Databasejob uitgevoerd";
      aMap["auditDatabaseJobActive"]       = "Databasejob aan/uit";
      aMap["auditJobAdded"]                = "Databasejob toegevoegd";
      aMap["auditJobEdited"]               = "Databasejob bewerkt";
      // One text covers both switching a key off and switching it back on.
      aMap["auditApiKey"]                  = "API-sleutel aan/uit";
    }
  }
}
