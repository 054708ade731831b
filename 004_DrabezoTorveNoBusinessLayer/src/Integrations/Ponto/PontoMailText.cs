/*
 * Builds and sends localized plain-text warning mails for Ponto bank connections whose
 * authorization failed or is about to expire. Both public senders follow the same path: check the
 * organisation's 7-day throttle, pick an owner club, collect trimmed distinct addresses, render
 * subject and body for the user's culture, queue the mail through the outbox factory, then stamp
 * the organisation's reminder time. Because both kinds of mail read and write one timestamp,
 * sending either one suppresses both for the next seven days. IsUnauthorized only classifies an
 * exception by its message text and sends nothing.
 */
using System;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer.Integrations.Ponto;

/// <summary>
/// E-mail text for the owner clubs of Ponto accounts
/// (product decision: plain text mails with instructions + a link to the torveno).
/// Texts are defined in the French / English / Dutch / German client languages
/// (fallback: Dutch).
/// </summary>
public static class PontoMailText
{
  /// <summary>
  /// Determines whether a Ponto exception represents an authorisation error (401).
  /// </summary>
  public static bool IsUnauthorized(Exception ex)
  {
    // Walks the exception and every inner exception, so a 401 wrapped inside an outer exception is
    // still detected.
    for (Exception lEx = ex; lEx != null; lEx = lEx.InnerException)
    {
      // A null message is treated as empty so the substring tests cannot throw.
      string lMsg = lEx.Message ?? string.Empty;
      // Any of the three markers, found case-insensitively anywhere in a message, counts as
      // unauthorized; for example a message containing "(401)" matches the second test.
      if (lMsg.IndexOf("organizationBlocked", StringComparison.OrdinalIgnoreCase) >= 0)
        return true;
      if (lMsg.IndexOf("(401", StringComparison.OrdinalIgnoreCase) >= 0)
        return true;
      if (lMsg.IndexOf("Unauthorized", StringComparison.OrdinalIgnoreCase) >= 0)
        return true;
    }

    return false;
  }

  /// <summary>
  /// Send a re-authorization mail to the mail recipients of the account (with a 7 day reminder throttle).
  /// </summary>
  public static void SendReauthorization(ConnectedUser aConnectedUser, PontoAccount aAccount)
  {
    // Everything runs inside a catch-all; any failure returns silently and, since SetReminderSent
    // is the last step, leaves the throttle unset so a later call tries again.
    try
    {
      PontoOrganisation lOrganisation = aAccount.PontoOrganisation;
      // The throttle is checked first, so a throttled call does no club lookup or address work.
      if (ReminderThrottled(lOrganisation))
        return;

      Club lClub = ResolveOwnerClub(aConnectedUser, aAccount);
      List<string> lRecipients = BuildRecipients(aConnectedUser, aAccount, lClub);
      if (lRecipients.Count == 0)
      {
        // Unlike the expiration reminder, this case calls SendClubError with the account
        // description instead of returning silently; the reminder time is not stamped.
        aConnectedUser.SendClubError("PontoInterface 401 on account " + aAccount.Description + " - no e-mail to notify", Constants.ComputerName, null);
        return;
      }

      // Empty when no sync has happened, and the templates then omit the last-synchronized
      // sentence; the "/" in the format is replaced by the current culture's date separator.
      string lSince = aAccount.HasLastSyncTimestamp ? aAccount.LastSyncTimestamp.ToString("dd/MM/yyyy H:mm") : string.Empty;
      (string lSubject, string lBody) = Reauthorization(aConnectedUser.CultureId, lClub.Description, aAccount.Description, GetPortalUrl(aConnectedUser, aAccount), lSince);
      SendMail(aConnectedUser, aAccount, lRecipients, lSubject, lBody);
      // Null-conditional: with no organisation the mail still goes out, but nothing records it, so
      // the next call is not throttled.
      lOrganisation?.SetReminderSent();
    }
    catch
    {
      // A sending error in the mail must never break the running sync thread.
    }
  }

  /// <summary>
  /// Send an upcoming expiration mail for the account (consent validity) - max once every 7 days.
  /// </summary>
  public static void SendExpirationReminder(ConnectedUser aConnectedUser, PontoAccount aAccount)
  {
    try
    {
      PontoOrganisation lOrganisation = aAccount.PontoOrganisation;
      if (ReminderThrottled(lOrganisation))
        return;

      Club lClub = ResolveOwnerClub(aConnectedUser, aAccount);
      List<string> lRecipients = BuildRecipients(aConnectedUser, aAccount, lClub);
      // With no valid address nothing is sent or reported, and the throttle is not stamped.
      if (lRecipients.Count == 0)
        return;

      // Date only: two-digit day and month plus four-digit year, joined by the culture's date
      // separator.
      string lExpiration = aAccount.ExpirationDate.ToString("dd/MM/yyyy");
      string lPortalUrl = GetPortalUrl(aConnectedUser, aAccount);
      (string lSubject, string lBody) = ExpirationReminder(aConnectedUser.CultureId, lClub.Description, aAccount.Description, lPortalUrl, lExpiration);
      SendMail(aConnectedUser, aAccount, lRecipients, lSubject, lBody);
      lOrganisation?.SetReminderSent();
    }
    catch
    {
      // A sending error in the mail must never break the running sync thread.
    }
  }

  /// <summary>
  /// Throttled only when an organisation exists, has a stored reminder time, and that time is later
  /// than DateTime.Now minus seven days; a reminder stamped three days ago blocks, one stamped
  /// eight days ago does not.
  /// </summary>
  private static bool ReminderThrottled(PontoOrganisation aOrganisation)
  {
    return aOrganisation != null && aOrganisation.HasLastReminderTimestamp
      && aOrganisation.LastReminderTimestamp > DateTime.Now.AddDays(-7);
  }

  private static Club ResolveOwnerClub(ConnectedUser aConnectedUser, PontoAccount aAccount)
  {
    // Prefers the club that owns the account, falling back to the user's current club.
    Club lClub = aConnectedUser.Clubs.FindByClubId(aAccount.OwnerId) ?? aConnectedUser.CurrentClub;
    // A club whose e-mail has no "@", or no club at all, is swapped for the first active club when
    // one exists; the replacement's e-mail is not checked again, so the result can still lack an
    // address or be null.
    if (!(lClub?.Email ?? string.Empty).Contains("@"))
    {
      Club lFirstActive = aConnectedUser.Clubs.GetFirstActiveClub;
      if (lFirstActive != null)
        lClub = lFirstActive;
    }
    return lClub;
  }

  /// <summary>
  /// Order matters: the club address is added first, so it becomes the To address in SendMail and
  /// the others go to CC.
  /// </summary>
  private static List<string> BuildRecipients(ConnectedUser aConnectedUser, PontoAccount aAccount, Club aClub)
  {
    List<string> lRecipients = new List<string>();
    void AddRecipient(string aAddress)
    {
      string lTrim = (aAddress ?? string.Empty).Trim();
      // Addresses are trimmed, must contain "@", and duplicates are dropped ignoring case, keeping
      // the first spelling seen.
      if (lTrim.Contains("@") && !lRecipients.Exists(x => x.Equals(lTrim, StringComparison.OrdinalIgnoreCase)))
        lRecipients.Add(lTrim);
    }

    AddRecipient(aClub?.Email ?? string.Empty);
    // The account's own semicolon-separated list wins; only when it is blank is the current club's
    // e-mail used. Example: club address a and list " A ; b ;" give [a, b], because A repeats a
    // ignoring case and the empty piece after the last ';' fails the "@" test.
    string lAccountMails = !string.IsNullOrWhiteSpace(aAccount.MailRecipients) ? aAccount.MailRecipients : (aConnectedUser.CurrentClub?.Email ?? string.Empty);
    foreach (string lMail in lAccountMails.Split(';'))
      AddRecipient(lMail);
    return lRecipients;
  }

  private static string GetPortalUrl(ConnectedUser aConnectedUser, PontoAccount aAccount)
  {
    // The owner-specific base URL is tried first; a blank value falls back to the setting stored
    // for owner 0.
    string lBaseUrl = aConnectedUser.GetParameterValue("web_baseurl_core", aAccount.OwnerId);
    if (string.IsNullOrWhiteSpace(lBaseUrl))
      lBaseUrl = aConnectedUser.GetParameterValue("web_baseurl_core", 0);
    // Trailing slashes are removed before appending the settings anchor, so "base/" and "base"
    // both give "base/Settings#integrations"; with no setting at all the result is the relative
    // path alone.
    return (lBaseUrl ?? string.Empty).TrimEnd('/') + "/Settings#integrations";
  }

  /// <summary>
  /// Requires at least one recipient: both callers return before reaching this when the list is
  /// empty, because aRecipients[0] would throw.
  /// </summary>
  private static void SendMail(ConnectedUser aConnectedUser, PontoAccount aAccount, List<string> aRecipients, string aSubject, string aBody)
  {
    string lRecipients = aRecipients[0];
    // For example, three recipients give To = first and CC = "second;third"; a single recipient
    // gives an empty CC.
    string lCC = aRecipients.Count > 1 ? string.Join(";", aRecipients.GetRange(1, aRecipients.Count - 1)) : string.Empty;
    aConnectedUser.OutboxFactory.Add(aSubject, aBody, lRecipients, true, 0, aAccount.OwnerId, null, "", null, null, null, null, lCC, "info@torveno.example", false, null, "", null, null, null, false);
  }

  /// <summary>
  /// Re-authorization e-mail text (subject + body) per language.
  /// </summary>
  public static (string Subject, string Body) Reauthorization(string aLanguageId, string aClubName, string aInterfaceName, string aPortalUrl, string aSince)
  {
    // Only the exact codes FR, EN and DE, in any case, choose those texts; anything else,
    // including null or a longer culture name such as "fr-BE", falls through to the Dutch default.
    switch ((aLanguageId ?? string.Empty).ToUpper())
    {
      case "FR":
        // Each branch has the same structure: a subject naming the connection, then a body with
        // the club name, the optional since-sentence and three steps that point at aPortalUrl.
        return ("Action requise : reconnecter la connexion bancaire Ponto '" + aInterfaceName + "'",
          "Bonjour,\n\n"
          + "La connexion bancaire automatique Ponto de " + aClubName + " ne fonctionne plus : l'autorisation de la connexion '" + aInterfaceName + "' a été bloquée ou a expiré."
          + " Vos transactions bancaires ne sont donc plus importées automatiquement."
          + (string.IsNullOrEmpty(aSince) ? "" : " La connexion a synchronisé pour la dernière fois le " + aSince + ".")
          + "\n\n"
          + "Vous pouvez résoudre ce problème vous-même en quelques étapes :\n\n"
          + "1. Connectez-vous à votre portail TorveNo :\n   " + aPortalUrl + "\n"
          + "2. Allez dans Paramètres > Intégrations > Ponto.\n"
          + "3. Cliquez sur l'icône flèche 'Réautoriser' à côté de la connexion et connectez-vous à votre banque pour renouveler l'autorisation. Si cela ne fonctionne pas, cliquez sur 'Autoriser Ponto' pour rétablir complètement la connexion.\n\n"
          + "Vos transactions seront ensuite à nouveau importées automatiquement.\n\n"
          + "Cordialement,\nClub Planner");
      case "EN":
        return ("Action required: reconnect the Ponto bank connection '" + aInterfaceName + "'",
          "Hello,\n\n"
          + "The automatic Ponto bank connection for " + aClubName + " is no longer working: the authorization for connection '" + aInterfaceName + "' has been blocked or has expired."
          + " As a result, your bank transactions are no longer imported automatically."
          + (string.IsNullOrEmpty(aSince) ? "" : " The connection last synchronized on " + aSince + ".")
          + "\n\n"
          + "You can fix this yourself in a few steps:\n\n"
          + "1. Log in to your TorveNo portal:\n   " + aPortalUrl + "\n"
          + "2. Go to Settings > Integrations > Ponto.\n"
          + "3. Click the arrow icon 'Reauthorise' next to the connection and sign in to your bank to renew the authorization. If that does not work, click 'Authorise Ponto' to set up the connection again.\n\n"
          + "Your transactions will then be imported automatically again.\n\n"
          + "Kind regards,\nClub Planner");
      case "DE":
        return ("Aktion erforderlich: Ponto-Bankverbindung '" + aInterfaceName + "' erneut verbinden",
          "Guten Tag,\n\n"
          + "die automatische Ponto-Bankverbindung von " + aClubName + " funktioniert nicht mehr: Die Autorisierung der Verbindung '" + aInterfaceName + "' wurde gesperrt oder ist abgelaufen."
          + " Dadurch werden Ihre Banktransaktionen nicht mehr automatisch eingelesen."
          + (string.IsNullOrEmpty(aSince) ? "" : " Die Verbindung wurde zuletzt am " + aSince + " synchronisiert.")
          + "\n\n"
          + "Sie können das in wenigen Schritten selbst beheben:\n\n"
          + "1. Melden Sie sich in Ihrem TorveNo-Portal an:\n   " + aPortalUrl + "\n"
          + "2. Gehen Sie zu Einstellungen > Integrationen > Ponto.\n"
          + "3. Klicken Sie neben der Verbindung auf das Pfeil-Symbol 'Erneut autorisieren' und melden Sie sich bei Ihrer Bank an, um die Autorisierung zu erneuern. Falls das nicht funktioniert, klicken Sie auf 'Ponto autorisieren', um die Verbindung vollständig neu einzurichten.\n\n"
          + "Anschließend werden Ihre Transaktionen wieder automatisch eingelesen.\n\n"
          + "Mit freundlichen Grüßen,\nClub Planner");
      default: // NL
        return ("Actie vereist: Ponto-bankkoppeling '" + aInterfaceName + "' opnieuw verbinden",
          "Beste,\n\n"
          + "De automatische Ponto-bankkoppeling van " + aClubName + " werkt niet meer: de autorisatie van koppeling '" + aInterfaceName + "' is geblokkeerd of verlopen."
          + " Hierdoor worden uw banktransacties niet langer automatisch ingelezen."
          + (string.IsNullOrEmpty(aSince) ? "" : " De koppeling synchroniseerde voor het laatst op " + aSince + ".")
          + "\n\n"
          + "U lost dit zelf op in enkele stappen:\n\n"
          + "1. Meld u aan op uw TorveNo-portaal:\n   " + aPortalUrl + "\n"
          + "2. Ga naar Instellingen > Integraties > Ponto.\n"
          + "3. Klik bij de koppeling op het pijl-icoon 'Opnieuw autoriseren' en meld u aan bij uw bank om de autorisatie te vernieuwen. Lukt dat niet, klik dan op 'Autoriseer Ponto' om de koppeling volledig opnieuw op te zetten.\n\n"
          + "Daarna worden uw transacties weer automatisch ingelezen.\n\n"
          + "Met vriendelijke groeten,\nClub Planner");
    }
  }

  /// <summary>
  /// Advance notice e-mail text (subject + body) for an upcoming consent expiration, per language.
  /// </summary>
  public static (string Subject, string Body) ExpirationReminder(string aLanguageId, string aClubName, string aInterfaceName, string aPortalUrl, string aExpirationDate)
  {
    // Same language rules as Reauthorization; here the expiration date appears in both subject and
    // body, and there is no optional sentence, so an empty date still leaves the surrounding words
    // in place.
    switch ((aLanguageId ?? string.Empty).ToUpper())
    {
      case "FR":
        return ("Action requise : l'autorisation bancaire Ponto '" + aInterfaceName + "' expire le " + aExpirationDate,
          "Bonjour,\n\n"
          + "L'autorisation bancaire de la connexion Ponto '" + aInterfaceName + "' de " + aClubName + " expire le " + aExpirationDate + ". Si vous ne la renouvelez pas à temps, l'importation automatique de vos transactions bancaires s'arrêtera ensuite.\n\n"
          + "Vous pouvez renouveler l'autorisation vous-même en quelques étapes :\n\n"
          + "1. Connectez-vous à votre portail TorveNo :\n   " + aPortalUrl + "\n"
          + "2. Allez dans Paramètres > Intégrations > Ponto.\n"
          + "3. Cliquez sur l'icône flèche 'Réautoriser' à côté de la connexion et connectez-vous à votre banque.\n\n"
          + "Vos transactions continueront alors d'être importées automatiquement.\n\n"
          + "Cordialement,\nClub Planner");
      case "EN":
        return ("Action required: the Ponto bank authorization '" + aInterfaceName + "' expires on " + aExpirationDate,
          "Hello,\n\n"
          + "The bank authorization of the Ponto connection '" + aInterfaceName + "' for " + aClubName + " expires on " + aExpirationDate + ". If you do not renew it in time, the automatic import of your bank transactions will stop afterwards.\n\n"
          + "You can renew the authorization yourself in a few steps:\n\n"
          + "1. Log in to your TorveNo portal:\n   " + aPortalUrl + "\n"
          + "2. Go to Settings > Integrations > Ponto.\n"
          + "3. Click the arrow icon 'Reauthorise' next to the connection and sign in to your bank.\n\n"
          + "Your transactions will then keep being imported automatically.\n\n"
          + "Kind regards,\nClub Planner");
      case "DE":
        return ("Aktion erforderlich: Die Ponto-Bankautorisierung '" + aInterfaceName + "' läuft am " + aExpirationDate + " ab",
          "Guten Tag,\n\n"
          + "die Bankautorisierung der Ponto-Verbindung '" + aInterfaceName + "' von " + aClubName + " läuft am " + aExpirationDate + " ab. Wenn Sie sie nicht rechtzeitig erneuern, stoppt danach der automatische Import Ihrer Banktransaktionen.\n\n"
          + "Sie können die Autorisierung in wenigen Schritten selbst erneuern:\n\n"
          + "1. Melden Sie sich in Ihrem TorveNo-Portal an:\n   " + aPortalUrl + "\n"
          + "2. Gehen Sie zu Einstellungen > Integrationen > Ponto.\n"
          + "3. Klicken Sie neben der Verbindung auf das Pfeil-Symbol 'Erneut autorisieren' und melden Sie sich bei Ihrer Bank an.\n\n"
          + "Ihre Transaktionen werden dann weiterhin automatisch eingelesen.\n\n"
          + "Mit freundlichen Grüßen,\nClub Planner");
      default: // NL
        return ("Actie vereist: de Ponto-bankautorisatie van '" + aInterfaceName + "' vervalt op " + aExpirationDate,
          "Beste,\n\n"
          + "De bankautorisatie van de Ponto-koppeling '" + aInterfaceName + "' van " + aClubName + " vervalt op " + aExpirationDate + ". Vernieuwt u de autorisatie niet tijdig, dan stopt daarna de automatische import van uw banktransacties.\n\n"
          + "U vernieuwt de autorisatie zelf in enkele stappen:\n\n"
          + "1. Meld u aan op uw TorveNo-portaal:\n   " + aPortalUrl + "\n"
          + "2. Ga naar Instellingen > Integraties > Ponto.\n"
          + "3. Klik bij de koppeling op het pijl-icoon 'Opnieuw autoriseren' en meld u aan bij uw bank.\n\n"
          + "Daarna blijven uw transacties gewoon automatisch binnenkomen.\n\n"
          + "Met vriendelijke groeten,\nClub Planner");
    }
  }
}
