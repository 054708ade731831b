/*
 * Turns a processed form submission into follow-up work. Run can create or top up a sales lead, or
 * update the linked member. It also stores health-questionnaire answers and consent, links the
 * submission to a member or lead, and queues notification, confirmation and alert mails. Finally
 * it publishes an automation event that carries a top-score flag. Each step runs through Try, so a
 * failing step is logged and the later steps still run with whatever the earlier ones produced.
 * The lead id from CreateOrMatchLead feeds referral, linking, mails and the lead event; the member
 * id gates member updates, health saving and the member event.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Drabezo.TorveNo.BusinessLayer.Automation;
using Drabezo.TorveNo.BusinessLayer.Engagement;
using Drabezo.TorveNo.BusinessLayer.General.Mail;
using Drabezo.TorveNo.BusinessLayer.Sales;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Drabezo.TorveNo.BusinessLayer.Forms;

/// <summary>
/// FormActions (WP-09 6.96) - what happens with a received submission: create a lead or
/// link the member (habit bindings, opt-ins, audit), send mails and publish the automation
/// trigger "formulier ingediend". Intake stays append-only and never fails a submission:
/// every step is best-effort and logged.
/// </summary>
public class FormActions : BusinessObject
{
  /// <summary>
  /// Used as the source passed to Sale.Update and SaleSaleFactory.Add, and as the prospect source
  /// name looked up in SaleConfigItems.
  /// </summary>
  public const string LeadSource = "Formulier";

  public FormActions(ConnectedUser aConnectedUser)
  {
    ConnectedUser = aConnectedUser;
  }

  /// <summary>Runs the configured actions for a processed submission.</summary>
  public FormActionResult Run(FormSubmissionContext aContext)
  {
    FormActionResult lResult = new FormActionResult();
    // Falling back to default settings lets the Action and Anonymous checks below run without a
    // null guard.
    FormSettings lSettings = aContext.Settings ?? new FormSettings();
    // Either the form settings or the submission can make it anonymous. Anonymous runs get no
    // member, lead or linking, but they still queue mails and compute the payload.
    bool lAnonymous = lSettings.Anonymous || aContext.Anonymous;

    int? lMemberId = lAnonymous ? null : aContext.MemberId;
    // Only the "lead" action creates or matches a lead. If that step throws, SaleId stays null and
    // the later steps see no lead.
    if (!lAnonymous && lSettings.Action == "lead")
      Try(() => lResult.SaleId = CreateOrMatchLead(aContext));

    // Referral (WP-09 6.99): when this lead signed the member up through their referral
    // code, attaches it to the new sale so the code owner gets the recruit award.
    if (!lAnonymous && lResult.SaleId.HasValue && !string.IsNullOrWhiteSpace(aContext.ReferralCode))
      Try(() => new ReferralService(ConnectedUser).AttachLead(lResult.SaleId.Value, aContext.ReferralCode,
        ReferralChannel.Link, aContext.Form.OwnerId));
    else if (!lAnonymous && aContext.SaleId.HasValue)
      lResult.SaleId = aContext.SaleId;

    if (lMemberId.HasValue && lSettings.Action == "member")
      Try(() => lResult.MemberUpdated = UpdateMember(lMemberId.Value, aContext));
    // Any key with the hq_ prefix triggers the save, including hq_consent, so a form that only
    // asks for consent still reaches SaveHealth and can record a decline.
    if (lMemberId.HasValue && aContext.Answers != null &&
        aContext.Answers.Properties().Any(p => p.Name.StartsWith("hq_")))
      Try(() => SaveHealth(lMemberId.Value, aContext));

    // When the submission came in against a known lead without a member, FormStore supplies the
    // member tied to that lead, so the submission can be linked to both.
    int? lLinkMemberId = lMemberId;
    if (!lAnonymous && !lLinkMemberId.HasValue && aContext.SaleId.HasValue)
      Try(() => lLinkMemberId = new FormStore(ConnectedUser).MemberOfLead(aContext.SaleId.Value));
    if (lLinkMemberId.HasValue || lResult.SaleId.HasValue)
      Try(() => new FormStore(ConnectedUser).LinkSubmission(aContext.SubmissionId, lLinkMemberId, lResult.SaleId));

    // Adds the number of mails that were queued.
    Try(() => lResult.MailsQueued += SendMails(aContext, lMemberId, lResult.SaleId));

    // The payload is built for anonymous submissions too, but it is only published when a member
    // or lead id exists below.
    string lPayload = new JObject {
      ["formId"] = aContext.Form.FormId,
      ["submissionId"] = aContext.SubmissionId,
      ["topScore"] = IsTopScore(aContext.Tree, aContext.Answers)
    }.ToString(Formatting.None);
    // At most one event is published: the member event wins, and the lead event is used only when
    // there is no member.
    if (lMemberId.HasValue)
      Try(() => AutomationEventHub.Publish(ConnectedUser, aContext.Form.OwnerId,
        AutomationTriggerType.FormSubmitted, lMemberId.Value, lPayload));
    else if (lResult.SaleId.HasValue)
      Try(() => AutomationEventHub.PublishLead(ConnectedUser, aContext.Form.OwnerId,
        AutomationTriggerType.LeadFormSubmitted, lResult.SaleId.Value, lPayload));
    return lResult;
  }

  /// <summary>True when the submission matches the form's top score.</summary>
  public static bool IsTopScore(JObject aTree, JObject aAnswers)
  {
    // A missing tree or answer set never counts as a top score.
    if (aTree == null || aAnswers == null) return false;
    int lRated = 0;
    // Walks every nested object of the tree, so blocks inside groups or pages are found as well as
    // top-level ones.
    foreach (JObject lBlock in aTree.Descendants().OfType<JObject>())
    {
      string lType = lBlock.Value<string>("type");
      string lKey = lBlock.Value<string>("key");
      if (string.IsNullOrEmpty(lKey)) continue;
      if (lType != "scale" && lType != "rating" && lType != "nps") continue;
      JToken lToken = aAnswers[lKey];
      if (lToken == null ||
          (lToken.Type != JTokenType.Integer && lToken.Type != JTokenType.Float)) continue;
      // Only answered numeric scale, rating and nps blocks are counted. Text answers and skipped
      // questions neither help nor hurt.
      lRated++;
      // A single rated answer below its block's maximum fails the whole submission. For example, 4
      // on a 5-star rating returns false.
      if (lToken.Value<double>() < MaxScore(lBlock, lType)) return false;
    }
    // A form with no answered rating blocks returns false rather than a vacuous true.
    return lRated > 0;
  }

  private static int MaxScore(JObject aBlock, string aType)
  {
    if (aType == "nps") return 10;
    // Star count defaults to 5 and is clamped to 3..10; Math.Round rounds half to even, so 4.5
    // stars becomes 4.
    if (aType == "rating") return Math.Min(10, Math.Max(3, (int)Math.Round(Number(aBlock["stars"], 5))));
    // The scale start is forced to 0 or 1 and defaults to 0.
    int lFrom = Math.Min(1, Math.Max(0, (int)Math.Round(Number(aBlock["from"], 0))));
    // The scale end defaults to 10, must be at least two above the start and at most 10. For
    // example, from 1 and to 2 gives 3, and to 15 gives 10.
    return Math.Min(10, Math.Max(lFrom + 2, (int)Math.Round(Number(aBlock["to"], 10))));
  }

  /// <summary>
  /// Reads a number straight from a numeric token, or parses a string token with the invariant
  /// culture. For example, "7.5" gives 7.5, while "abc" or a missing token gives aDefault.
  /// </summary>
  private static double Number(JToken aToken, double aDefault)
  {
    if (aToken != null && (aToken.Type == JTokenType.Integer || aToken.Type == JTokenType.Float))
      return aToken.Value<double>();
    return aToken != null && double.TryParse(aToken.ToString(), NumberStyles.Float,
      CultureInfo.InvariantCulture, out double lNumber) ? lNumber : aDefault;
  }

  /// <summary>
  /// Logs any exception from the step on ConnectedUser and swallows it, so one failing action
  /// cannot abort the remaining ones.
  /// </summary>
  private void Try(Action aStep)
  {
    try
    {
      aStep();
    }
    catch (Exception lException)
    {
      ConnectedUser.InsertLoggingError(lException);
    }
  }

  /// <summary>
  /// Looks up a field mapped to a contact detail. A blank value is returned as null so callers can
  /// chain fallbacks with ??.
  /// </summary>
  private string Bound(FormSubmissionContext aContext, string aField)
  {
    return aContext.Bound.TryGetValue(aField, out string lValue) && !string.IsNullOrWhiteSpace(lValue) ?
      lValue.Trim() : null;
  }

  /// <summary>Creates a lead from the contact details - or tops up a matching lead.</summary>
  private int? CreateOrMatchLead(FormSubmissionContext aContext)
  {
    Club lClub = FormClub.For(ConnectedUser, aContext.Form.OwnerId);
    // No lead is made when no club resolves or the club does not allow sales.
    if (lClub == null || !lClub.AllowSales) return null;

    string lFirstname = Bound(aContext, "firstName") ?? "";
    string lDescription = Bound(aContext, "lastName") ?? "";
    string lEmail = Bound(aContext, "email") ?? aContext.RespondentEmail ?? "";
    string lMobile = Bound(aContext, "mobile") ?? Bound(aContext, "phone") ?? "";
    // Without a known sale id, a mobile number alone is not enough to make a lead. This check sees
    // the email before the validation below blanks an invalid one.
    if (!aContext.SaleId.HasValue && lFirstname.Length == 0 && lDescription.Length == 0 && lEmail.Length == 0)
      return null;
    if (lEmail.Length > 0 && !ClubUtilities.IsValidEmail(lEmail))
      lEmail = "";
    // A lead with no name is described by its email address, so it still shows up under something
    // readable.
    if (lFirstname.Length == 0 && lDescription.Length == 0)
      lDescription = lEmail;

    // Each submission adds one timestamped remark line with the form name and every answer line,
    // capped at 2000 characters.
    string lRemarks = $"[{ConnectedUser.Now:dd/MM/yyyy HH:mm} {aContext.Form.Name}] " +
      string.Join(" | ", aContext.Lines.Select(l => $"{l.Key}: {l.Value}"));
    if (lRemarks.Length > 2000) lRemarks = lRemarks.Substring(0, 2000);

    DateTime lValue;
    // Parses with the current culture; an unparseable or missing birth date leaves the field null.
    DateTime? lBirthDate = DateTime.TryParse(Bound(aContext, "birthDate"), out lValue) ? lValue : (DateTime?)null;

    // A sale id passed with the submission takes precedence over matching by email or mobile. Only
    // positive ids count as an existing lead.
    int? lExistingId = aContext.SaleId ?? new FormStore(ConnectedUser).FindLeadId(lEmail, lMobile);
    if (lExistingId.HasValue && lExistingId.Value > 0)
    {
      Sale lExisting = new Sale(ConnectedUser, lExistingId.Value);
      // Topping up only fills fields that are empty on the existing lead; values already stored
      // are never overwritten.
      if (lExisting.Firstname.Length == 0 && lFirstname.Length > 0) lExisting.Firstname = lFirstname;
      if ((lExisting.Description ?? "").Length == 0 && lDescription.Length > 0) lExisting.Description = lDescription;
      if ((lExisting.EmailAddress ?? "").Trim().Length == 0 && lEmail.Length > 0) lExisting.EmailAddress = lEmail;
      if ((lExisting.MobileNumber ?? "").Trim().Length == 0 && lMobile.Length > 0) lExisting.MobileNumber = lMobile;
      if ((lExisting.AddressLine ?? "").Trim().Length == 0 && Bound(aContext, "street") != null)
        lExisting.AddressLine = Bound(aContext, "street");
      if ((lExisting.Zip ?? "").Trim().Length == 0 && Bound(aContext, "zip") != null) lExisting.Zip = Bound(aContext, "zip");
      if ((lExisting.City ?? "").Trim().Length == 0 && Bound(aContext, "city") != null) lExisting.City = Bound(aContext, "city");
      if (!lExisting.BirthDate.HasValue && lBirthDate.HasValue) lExisting.BirthDate = lBirthDate;
      if ((lExisting.NationalId ?? "").Trim().Length == 0 && Bound(aContext, "nationalId") != null)
        lExisting.NationalId = Bound(aContext, "nationalId");
      if (lExisting.Gender == GenderType.Unknown && GenderOf(Bound(aContext, "gender")) != GenderType.Unknown)
        lExisting.Gender = GenderOf(Bound(aContext, "gender"));
      // Remarks are appended on a new line, so repeated submissions build a history. The
      // 2000-character cap applies only to the new part.
      lExisting.Remarks = string.IsNullOrWhiteSpace(lExisting.Remarks) ?
        lRemarks : lExisting.Remarks + Environment.NewLine + lRemarks;
      lExisting.Update(LeadSource);
      return lExistingId.Value;
    }

    // A new lead is placed in the first sales step. Its language falls back from the bound field
    // to the submission language and then to the user's culture.
    Sale lSale = ConnectedUser.SaleSaleFactory.Add(
      lFirstname,
      lDescription,
      Bound(aContext, "street") ?? "",
      Bound(aContext, "city") ?? "",
      Bound(aContext, "zip") ?? "",
      lBirthDate,
      "",
      lMobile,
      lEmail,
      GenderOf(Bound(aContext, "gender")),
      lClub.Id,
      LeadSource,
      lRemarks,
      "",
      ConnectedUser.Steps.GetBegin(),
      false,
      Bound(aContext, "language") ?? aContext.Language ?? ConnectedUser.CultureId,
      Bound(aContext, "nationalId") ?? "");
    if (lSale == null) return null;
    // Gets or creates the source entry for form leads, then stores its description, or the
    // constant if none came back.
    ConfigItem lSource = ConnectedUser.SaleConfigItems.GetOrAddSource(LeadSource, LeadSource);
    lSale.ProspectSource = lSource?.Description ?? LeadSource;
    lSale.Update(LeadSource);
    return lSale.Id;
  }

  /// <summary>WP-10 7.21: best-effort health declaration from a trainers form - same PAR-Q+
  /// normalization as manual capture; legal consent is recorded when present.</summary>
  private void SaveHealth(int aMemberId, FormSubmissionContext aContext)
  {
    JObject lAnswers = aContext.Answers;
    // Reads only string answers, trimmed. Missing keys and non-string answers become empty.
    string Text(string aKey) => lAnswers[aKey] is JValue lValue && lValue.Type == JTokenType.String ?
      ((string)lValue).Trim() : string.Empty;

    // No checkbox ticked = nothing declared (only a decline is recorded when the form has the block).
    if (!HealthConsented(lAnswers))
    {
      // A decline is recorded only when the form actually showed a consent block. Otherwise
      // nothing is stored.
      if (HasHealthConsentBlock(aContext.Tree))
        new MemberConsents(ConnectedUser).Record(aMemberId, "health_declined",
          null, null, new Member(ConnectedUser, aMemberId, false, 0).FullName, "form",
          aContext.SubmissionId);
      return;
    }
    JObject lParq = new JObject();
    int lYes = 0;
    // Copies PAR-Q answers hq_parq1..hq_parq8 as q1..q8, skipping blank ones. Only the exact value
    // "yes" adds to the yes count.
    for (int i = 1; i <= 8; i++)
    {
      string lValue = Text("hq_parq" + i);
      if (lValue.Length == 0) continue;
      lParq["q" + i] = lValue;
      if (lValue == "yes") lYes++;
    }
    if (Text("hq_explain").Length > 0) lParq["explain"] = Text("hq_explain");
    List<string> lAvoid = new List<string>();
    // Movements to avoid are stored only when the answer is an array, after passing through
    // ExerciseMovements.Normalize.
    if (lAnswers["hq_avoid"] is JArray lArray)
      lAvoid = ExerciseMovements.Normalize(lArray.Select(t => t.ToString()));
    string lName = new Member(ConnectedUser, aMemberId, false, 0).FullName;
    new MemberCoachingStore(ConnectedUser).SaveHealthFromForm(aMemberId, new MemberHealth {
      Injuries = Text("hq_injuries"),
      ContraIndications = Text("hq_contra"),
      Medication = Text("hq_medication"),
      Goals = Text("hq_goals"),
      AvoidMovements = lAvoid,
      ParqJson = lParq.ToString(Formatting.None),
      ParqYes = lYes
    }, aContext.SubmissionId, lName);

    // Legal consent (evidence hash over the consent text as presented in the form).
    string lText = (aContext.Tree?["blocks"] as JContainer)?.Descendants().OfType<JObject>().FirstOrDefault(
      b => b.Value<string>("key") == "hq_consent")?.Value<string>("label") ?? string.Empty;
    using (SHA256 lSha = SHA256.Create())
    {
      // The evidence hash is the SHA-256 of the UTF-8 label text as uppercase hex without dashes,
      // cut to its first 12 characters and lowercased.
      string lHash = BitConverter.ToString(lSha.ComputeHash(Encoding.UTF8.GetBytes(lText)))
        .Replace("-", "").Substring(0, 12).ToLowerInvariant();
      new MemberConsents(ConnectedUser).Record(aMemberId, "health", lHash, lText,
        lName, "form", aContext.SubmissionId);
    }
  }

  /// <summary>WP-10 7.21: the consent checkbox was ticked (tolerates accept block object form).</summary>
  public static bool HealthConsented(JObject aAnswers)
  {
    JToken lToken = aAnswers?["hq_consent"];
    if (lToken == null) return false;
    // Accepts either a plain boolean or an object whose boolean "accepted" property is true;
    // anything else counts as not consented.
    if (lToken.Type == JTokenType.Boolean) return (bool)lToken;
    return lToken.Type == JTokenType.Object && lToken["accepted"] != null &&
      lToken["accepted"].Type == JTokenType.Boolean && (bool)lToken["accepted"];
  }

  /// <summary>WP-10 7.21: the form has a health consent block (tick it or not).</summary>
  public static bool HasHealthConsentBlock(JObject aTree)
  {
    return aTree != null && ContainsHealthBlock(aTree["blocks"]);
  }

  /// <summary>True for the PAR-Q+-group answer keys (no legal consent/signature fields).</summary>
  public static bool IsHealthAnswerKey(string aKey)
  {
    return aKey != null && aKey.StartsWith("hq_") && aKey != "hq_consent" && aKey != "hq_truth"
           && aKey != "hq_sign";
  }

  internal static bool ContainsHealthBlock(JToken aToken)
  {
    // Searches objects and arrays recursively for a block with key hq_consent. Plain values end
    // the recursion with false.
    return aToken is JObject lObject
      ? lObject.Value<string>("key") == "hq_consent" || lObject.Properties().Any(p => ContainsHealthBlock(p.Value))
      : aToken is JArray lArray && lArray.Any(ContainsHealthBlock);
  }

  /// <summary>Updates the linked member with the bound detail fields that were filled in.</summary>
  private bool UpdateMember(int aMemberId, FormSubmissionContext aContext)
  {
    Member lMember = new Member(ConnectedUser, aMemberId, false, 0);
    bool lChanged = false;
    // Marks the member as changed whenever a bound value is present, even when the setter then
    // rejects it. An invalid email, unparseable date, unknown gender or unsupported language still
    // leads to an Update call.
    void Apply(string aField, Action<string> aApply)
    {
      string lValue = Bound(aContext, aField);
      if (lValue == null) return;
      aApply(lValue);
      lChanged = true;
    }
    Apply("firstName", v => lMember.Firstname = v);
    Apply("lastName", v => lMember.Name = v);
    // Invalid email addresses are ignored so a typo cannot replace a working address.
    Apply("email", v => { if (ClubUtilities.IsValidEmail(v)) lMember.EmailAddress = v; });
    Apply("mobile", v => lMember.MobileNumber = v);
    Apply("phone", v => lMember.TelephoneNumber = v);
    Apply("street", v => lMember.AddressLine = v);
    Apply("zip", v => lMember.Zip = v);
    Apply("city", v => lMember.City = v);
    Apply("birthDate", v => { if (DateTime.TryParse(v, out DateTime lDate)) lMember.BirthDate = lDate; });
    Apply("nationalId", v => lMember.NationalId = v);
    Apply("companyName", v => lMember.CompanyName = v);
    Apply("companyVat", v => lMember.CompanyVAT = v);
    Apply("gender", v => { GenderType lGender = GenderOf(v); if (lGender != GenderType.Unknown) lMember.Gender = lGender; });
    Apply("language", v => { if (v is "nl" or "fr" or "en" or "de") lMember.LanguageId = v; });
    // Bound fields info1..info30 map to the member's numbered info fields.
    for (int lNumber = 1; lNumber <= 30; lNumber++)
    {
      int lCaptured = lNumber;
      Apply("info" + lNumber, v => lMember.SetInfoField(lCaptured, v));
    }
    // Saving is skipped when no bound field was filled, so untouched members get no update entry.
    if (!lChanged) return false;
    lMember.Update("Formulier: " + aContext.Form.Name);
    return true;
  }

  /// <summary>
  /// Matches lowercase option values only. Null or any other value yields Unknown, which the
  /// callers treat as "do not change".
  /// </summary>
  private static GenderType GenderOf(string aOption)
  {
    switch (aOption)
    {
      case "male": return GenderType.Male;
      case "female": return GenderType.Female;
      case "other": return GenderType.Others;
      default: return GenderType.Unknown;
    }
  }

  /// <summary>Queues the club mail, the lead confirmation and the alert mails.</summary>
  private int SendMails(FormSubmissionContext aContext, int? aMemberId, int? aSaleId)
  {
    FormSettings lSettings = aContext.Settings;
    int lQueued = 0;
    string lTable = AnswersHtml(aContext.Lines);
    int lOwnerId = aContext.Form.OwnerId;
    if (!string.IsNullOrEmpty(lSettings.NotifyTo))
    {
      // The staff notification goes to every address in NotifyTo and carries the full answer
      // table.
      string lSubject = lSettings.NotifySubject ?? "Nieuwe inzending: " + aContext.Form.Name;
      string lHtml = $"<p>{System.Net.WebUtility.HtmlEncode(aContext.Form.Name)} - " +
        $"{ConnectedUser.Now:dd/MM/yyyy HH:mm}</p>" + lTable;
      ConnectedUser.OutboxFactory.Add(lSubject, lHtml, OutboxRecipients(lSettings.NotifyTo),
        true, 0, lOwnerId, null, "", null, aSaleId);
      lQueued++;
    }
    // The respondent confirmation is only queued when confirmation is enabled and the respondent
    // email is valid.
    if (lSettings.Confirm && !string.IsNullOrEmpty(aContext.RespondentEmail) &&
        ClubUtilities.IsValidEmail(aContext.RespondentEmail))
    {
      FormMailText lLocalized = null;
      if (!string.IsNullOrEmpty(aContext.Language) && lSettings.ConfirmI18n != null)
        lSettings.ConfirmI18n.TryGetValue(aContext.Language, out lLocalized);
      bool lRespondent = aContext.RespondentLines != null;
      // When respondent-specific lines exist, the subject comes from the translation for the
      // submission language, then RespondentTitle. Otherwise it comes from the configured confirm
      // subject. The form name is the last fallback in both cases.
      string lSubject = (lRespondent ? lLocalized?.Subject ?? aContext.RespondentTitle : lSettings.ConfirmSubject) ??
        aContext.Form.Name;
      // With respondent lines, only translated text is used as the intro; the settings'
      // ConfirmText applies only to the plain case.
      string lText = lRespondent ? lLocalized?.Text : lSettings.ConfirmText;
      string lLead = string.IsNullOrWhiteSpace(lText) ? "" :
        "<p>" + System.Net.WebUtility.HtmlEncode(lText).Replace("\n", "<br>") + "</p>";
      ConnectedUser.OutboxFactory.Add(lSubject, lLead + AnswersHtml(aContext.RespondentLines ?? aContext.Lines),
        aContext.RespondentEmail, true, aMemberId ?? 0, lOwnerId, null, "", null, aSaleId);
      lQueued++;
    }
    // Each fired alert queues its own mail with the same answer table as the staff notification.
    foreach (FormAlert lAlert in aContext.FiredAlerts)
    {
      string lSubject = lAlert.Subject ?? "Melding: " + aContext.Form.Name;
      string lHtml = $"<p><b>{System.Net.WebUtility.HtmlEncode(lSubject)}</b></p>" + lTable;
      ConnectedUser.OutboxFactory.Add(lSubject, lHtml, OutboxRecipients(lAlert.To),
        true, 0, lOwnerId, null, "", null, aSaleId);
      lQueued++;
    }
    return lQueued;
  }

  /// <summary>
  /// Normalizes comma- or semicolon-separated addresses to a semicolon list without blanks. For
  /// example, "a, b;;" becomes "a;b".
  /// </summary>
  private static string OutboxRecipients(string aAddresses)
  {
    return string.Join(";", (aAddresses ?? "").Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
      .Select(a => a.Trim()).Where(a => a.Length > 0));
  }

  /// <summary>
  /// Every key and value is HTML-encoded before newlines in values become &lt;br&gt;, so answers
  /// cannot inject markup into the mail.
  /// </summary>
  public static string AnswersHtml(IEnumerable<KeyValuePair<string, string>> aLines)
  {
    StringBuilder lHtml = new StringBuilder("<table cellpadding=\"6\" cellspacing=\"0\" " +
      "style=\"border-collapse:collapse;font-family:Arial,sans-serif;font-size:14px\">");
    foreach (KeyValuePair<string, string> lLine in aLines)
      lHtml.Append("<tr><td style=\"border-bottom:1px solid #e5e5e5;color:#666;vertical-align:top\">")
        .Append(System.Net.WebUtility.HtmlEncode(lLine.Key))
        .Append("</td><td style=\"border-bottom:1px solid #e5e5e5;vertical-align:top\">")
        .Append(System.Net.WebUtility.HtmlEncode(lLine.Value).Replace("\n", "<br>"))
        .Append("</td></tr>");
    return lHtml.Append("</table>").ToString();
  }
}
