/*
 * Manages signed membership-stop requests, from the choice of the stop form for a subscription to
 * the signature, the PDF proof, the mails and the final processing. Each request row in
 * Member.STMEMBERSTOPREQUEST moves through a status code: Create inserts 0 (waiting), MarkSigned
 * sets 1, MarkProcessed sets 2, Create and CancelOpen set 3, and CheckStop sets 4 for a stop
 * recorded without a signature. The desk usually calls Create, then SendToMember or FormUrl; the
 * form flow calls PendingForForm and MarkSigned; the stop itself calls CheckStop before and
 * MarkProcessed after. Every method opens its own connection, and rows are read through the shared
 * column list and the Read mapper.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Text;
using Drabezo.TorveNo.BusinessLayer.Forms;
using Drabezo.TorveNo.BusinessLayer.General.Mail;
using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
  /// <summary>
  /// Business object that keeps no state of its own beyond the connected user, so each call reads
  /// the current database rows.
  /// </summary>
  public class MembershipStopSignature : BusinessObject
  {
    /// <summary>
    /// Folder name for the signed PDF among the member's attachments; the Dutch "file" text reuses
    /// it as the file name prefix.
    /// </summary>
    public const string AttachmentFolder = "Stopzetting";
    /// <summary>
    /// Column list shared by ReadOne and OfMember; Read looks each column up by name, so every name
    /// it reads must stay in this list.
    /// </summary>
    private const string Columns = @"request_id, owner_id, member_id, pay_sequence_id, sub_id, form_id, request_key, stop_date, channel, status,
submission_id, signed_on, signed_ip, attachment_id, sent_to, sent_on, override_reason, processed_on, processed_by, created_on, created_by";

    /// <summary>
    /// The connected user supplies the connection, the lookups and the logging that every method
    /// relies on.
    /// </summary>
    public MembershipStopSignature(ConnectedUser aConnectedUser) => ConnectedUser = aConnectedUser;

    /// <summary>Which form, if any, must be signed when stopping this membership.</summary>
    public int? StopFormId(int aSubscriptionId)
    {
      // ExecuteScalar gives null when no subscription row matches and DBNull when stop_form_id is
      // NULL; the "as int?" cast turns both into null, meaning no stop form.
      using (var connection = ConnectedUser.GetConnection())
      using (var command = new SqlCommand("SELECT stop_form_id FROM Member.STSUB WHERE sub_id = @sub_id", connection))
      {
        command.CommandTimeout = 30;
        command.Parameters.AddWithValue("@sub_id", aSubscriptionId);
        return command.ExecuteScalar() as int?;
      }
    }

    /// <summary>
    /// Sets or clears the stop form of a subscription; null, zero or a negative id all store NULL,
    /// which switches the signature requirement off for that subscription.
    /// </summary>
    public void SetStopFormId(int aSubscriptionId, int? aFormId)
    {
      using (var connection = ConnectedUser.GetConnection())
      using (var command = new SqlCommand("UPDATE Member.STSUB SET stop_form_id = @form_id WHERE sub_id = @sub_id", connection))
      {
        command.CommandTimeout = 30;
        command.Parameters.AddWithValue("@sub_id", aSubscriptionId);
        command.Parameters.AddWithValue("@form_id", aFormId.HasValue && aFormId.Value > 0 ? (object)aFormId.Value : DBNull.Value);
        command.ExecuteNonQuery();
      }
    }

    /// <summary>Membership-stop forms: published, member-access, not anonymous, signature question present.</summary>
    public List<FormRecord> SelectableForms(int aOwnerId)
    {
      // With the Forms module off no form can be chosen, so an empty list comes back instead of
      // querying the store.
      if (!FormsModule.IsEnabled(ConnectedUser))
        return new List<FormRecord>();
      // List gives summary records, so each published, non-draft form is loaded again with Get
      // before its settings and published tree are checked; a form that Get cannot load is
      // dropped.
      var lStore = new FormStore(ConnectedUser);
      return lStore.List(aOwnerId)
        .Where(f => f.PublishedVersionId.HasValue && f.Status != FormStatus.Draft)
        .Select(f => lStore.Get(aOwnerId, f.FormId))
        .Where(f => f != null)
        .Where(f =>
        {
          // Only forms that members may open and that always identify the respondent qualify; an
          // anonymity setting of "choice" is excluded as well as a fully anonymous form.
          var lSettings = FormSettings.Parse(f.SettingsJson);
          return lSettings.Allows("member") && !lSettings.Anonymous && lSettings.Anonymity != "choice";
        })
        .Where(f => HasSignatureQuestion(lStore.GetVersion(f.FormId, f.PublishedVersionId.Value)?.TreeJson))
        .OrderBy(f => f.Name)
        .ToList();
    }

    /// <summary>
    /// True when the top-level "blocks" array of a form tree holds a block whose type is
    /// "signature"; blocks nested deeper are not searched.
    /// </summary>
    private static bool HasSignatureQuestion(string aTreeJson)
    {
      // An empty tree, a missing "blocks" array or JSON that does not parse each count as having
      // no signature question, so such a form is never offered.
      if (string.IsNullOrWhiteSpace(aTreeJson))
        return false;
      try
      {
        var lTree = JObject.Parse(aTreeJson);
        var lBlocks = lTree["blocks"] as JArray ?? new JArray();
        return lBlocks.Any(b => b.Value<string>("type") == "signature");
      }
      catch (Newtonsoft.Json.JsonException)
      {
        return false;
      }
    }

    /// <summary>The published stop form of a membership line, or null (no signature configured/published, function Forms off).</summary>
    public FormRecord StopFormFor(MemberSubscription aLine)
    {
      // Null here means no stop form applies: a null line, the Forms module off, no stop form set,
      // or a form that is not published with a published version.
      if (aLine == null || !FormsModule.IsEnabled(ConnectedUser))
        return null;
      var lFormId = StopFormId(aLine.SubscriptionId);
      if (!lFormId.HasValue)
        return null;
      var lForm = new FormStore(ConnectedUser).GetById(lFormId.Value);
      return lForm != null && lForm.PublishedVersionId.HasValue && lForm.Status == FormStatus.Published ? lForm : null;
    }

    /// <summary>
    /// Checks only that a stop form id is set, not that the form is still published, so a line can
    /// require a signature while StopFormFor returns null for it.
    /// </summary>
    public bool RequiresSignature(MemberSubscription aLine) => aLine != null && FormsModule.IsEnabled(ConnectedUser) && StopFormId(aLine.SubscriptionId).HasValue;

    // ----- requests -------------------------------------------------------

    public MembershipStopRequest Get(int aRequestId) => ReadOne("request_id = @id", c => c.Parameters.AddWithValue("@id", aRequestId));

    /// <summary>By the public key in the member's signing link.</summary>
    public MembershipStopRequest GetByKey(string aKey)
    {
      // A request key is exactly 32 hex digits; any other input returns null without a query. Keys
      // come from Guid "N" formatting, which is lowercase, so the key is lowercased to match a
      // link typed in upper case.
      if (string.IsNullOrEmpty(aKey) || aKey.Length != 32 || !aKey.All(Uri.IsHexDigit))
        return null;
      return ReadOne("request_key = @key", c => c.Parameters.Add("@key", SqlDbType.Char, 32).Value = aKey.ToLowerInvariant());
    }

    /// <summary>
    /// The ORDER BY is passed inside the where fragment so that ReadOne's TOP (1) picks the newest
    /// request that is waiting or signed; with open requests 7 (status 1) and 9 (status 0), request
    /// 9 comes back.
    /// </summary>
    public MembershipStopRequest OpenFor(int aPaySequenceId) => ReadOne("pay_sequence_id = @pay AND status IN (0, 1) ORDER BY request_id DESC", c => c.Parameters.AddWithValue("@pay", aPaySequenceId));

    /// <summary>
    /// All requests of a member, newest first, whatever their status.
    /// </summary>
    public List<MembershipStopRequest> OfMember(int aMemberId)
    {
      using (var connection = ConnectedUser.GetConnection())
      using (var command = new SqlCommand($"SELECT {Columns} FROM Member.STMEMBERSTOPREQUEST WHERE member_id = @member ORDER BY request_id DESC", connection))
      {
        command.CommandTimeout = 30;
        command.Parameters.AddWithValue("@member", aMemberId);
        using (var reader = command.ExecuteReader())
        {
          var lRequests = new List<MembershipStopRequest>();
          while (reader.Read())
            lRequests.Add(Read(reader));
          return lRequests;
        }
      }
    }

    /// <summary>
    /// Runs one SELECT TOP (1) with the given where fragment, which is pasted into the SQL text as
    /// is, so callers pass fixed fragments and supply values only through the parameter callback.
    /// Returns null when no row matches.
    /// </summary>
    private MembershipStopRequest ReadOne(string aWhere, Action<SqlCommand> aParameters)
    {
      using (var connection = ConnectedUser.GetConnection())
      using (var command = new SqlCommand($"SELECT TOP (1) {Columns} FROM Member.STMEMBERSTOPREQUEST WHERE {aWhere}", connection))
      {
        command.CommandTimeout = 30;
        aParameters(command);
        using (var reader = command.ExecuteReader())
          return reader.Read() ? Read(reader) : null;
      }
    }

    /// <summary>
    /// Nullable columns use "as" casts so a DBNull becomes null; the request key is trimmed because
    /// it is stored as a fixed 32-character value.
    /// </summary>
    private static MembershipStopRequest Read(IDataRecord r) => new MembershipStopRequest
    {
      RequestId = Convert.ToInt32(r["request_id"]), OwnerId = Convert.ToInt32(r["owner_id"]), MemberId = Convert.ToInt32(r["member_id"]),
      PaySequenceId = Convert.ToInt32(r["pay_sequence_id"]), SubscriptionId = Convert.ToInt32(r["sub_id"]), FormId = r["form_id"] as int?,
      RequestKey = ((string)r["request_key"]).Trim(), StopDate = Convert.ToDateTime(r["stop_date"]), Channel = (string)r["channel"],
      Status = Convert.ToInt32(r["status"]), SubmissionId = r["submission_id"] as int?, SignedOn = r["signed_on"] as DateTime?, SignedIp = r["signed_ip"] as string,
      AttachmentId = r["attachment_id"] as int?, SentTo = r["sent_to"] as string, SentOn = r["sent_on"] as DateTime?, OverrideReason = r["override_reason"] as string,
      ProcessedOn = r["processed_on"] as DateTime?, ProcessedBy = r["processed_by"] as string, CreatedOn = Convert.ToDateTime(r["created_on"]), CreatedBy = (string)r["created_by"]
    };

    /// <summary>Open a request for a membership stop: the date plus the signature (the chosen stop form, or none = override). Any earlier pending request for the same line is cancelled — one at a time.</summary>
    public MembershipStopRequest Create(MemberSubscription aLine, FormRecord aForm, DateTime aStopDate, string aChannel, string aCreatedBy)
    {
      // Guid "N" format gives 32 lowercase hex digits without hyphens, which is exactly what
      // GetByKey accepts.
      var lKey = Guid.NewGuid().ToString("N");
      using (var connection = ConnectedUser.GetConnection())
      using (var command = new SqlCommand(@"
UPDATE Member.STMEMBERSTOPREQUEST SET status = 3, processed_on = dbo.datenow(), processed_by = @by WHERE pay_sequence_id = @pay AND status = 0;
INSERT INTO Member.STMEMBERSTOPREQUEST (owner_id, member_id, pay_sequence_id, sub_id, form_id, request_key, stop_date, channel, status, created_on, created_by)
VALUES (@owner, @member, @pay, @sub, @form, @key, @stop, @channel, 0, dbo.datenow(), @by);
SELECT CAST(SCOPE_IDENTITY() AS int);", connection) { CommandTimeout = 30 })
      {
        // One batch cancels the waiting requests of the same pay sequence (status 0 becomes 3),
        // inserts the new one as status 0 and returns its identity. A signed request (status 1) is
        // left open, so OpenFor then returns the newer waiting one.
        command.Parameters.AddWithValue("@owner", aLine.OwnerId);
        command.Parameters.AddWithValue("@member", aLine.MemberId);
        // The line's Id is the pay sequence id; requests are grouped per pay sequence, not per
        // subscription.
        command.Parameters.AddWithValue("@pay", aLine.Id);
        command.Parameters.AddWithValue("@sub", aLine.SubscriptionId);
        // A null form stores NULL, which is how CheckStop records an override without a form.
        command.Parameters.AddWithValue("@form", (object)aForm?.FormId ?? DBNull.Value);
        command.Parameters.Add("@key", SqlDbType.Char, 32).Value = lKey;
        // Only the date part is kept, so a stop time of day never reaches the row.
        command.Parameters.Add("@stop", SqlDbType.Date).Value = aStopDate.Date;
        command.Parameters.AddWithValue("@channel", aChannel);
        command.Parameters.AddWithValue("@by", Truncate(aCreatedBy ?? "", 100));
        // The request is read back so the caller gets the stored values, including the database
        // creation stamp.
        var lRequestId = (int)command.ExecuteScalar();
        return Get(lRequestId);
      }
    }

    /// <summary>The member's signing link, in the member's own language ?lang — the signer is always the member, also from the desk.</summary>
    public string FormUrl(MembershipStopRequest aRequest, FormRecord aForm, bool aEmbed, string aBaseUrl = null)
    {
      // An explicit base url wins, then the owner's base url; the trailing slash is trimmed so
      // "/f/" is not doubled when the base ends in "/".
      var lBase = (aBaseUrl ?? ConnectedUser.GetBaseUrlCore(aForm.OwnerId, true) ?? "").TrimEnd('/');
      // The link carries the member token for this form and the request key in "sr", which
      // PendingForForm later uses to find the request.
      var lUrl = lBase + "/f/" + aForm.PublicId + "?m=" + FormLinks.MemberToken(aRequest.MemberId, aForm.PublicId) + "&sr=" + aRequest.RequestKey;
      // A desk link is embedded and tagged "desk"; any other link is tagged "email".
      lUrl += aEmbed ? "&embed=1&ch=desk" : "&ch=email";
      var lLanguage = MemberLanguage(aRequest.MemberId);
      // The language is added only when the member's language is one of the four supported codes.
      return lLanguage == null ? lUrl : lUrl + "&lang=" + lLanguage;
    }

    /// <summary>The open stop request behind a signing link, only while it still waits for its signature — the guard against acting twice on one link.</summary>
    public MembershipStopRequest PendingForForm(string aKey, int aFormId)
    {
      // Null unless the key finds a request that is still waiting (status 0) and belongs to this
      // form; an override request has no form id and so never matches.
      var lRequest = GetByKey(aKey);
      return lRequest != null && lRequest.Status == 0 && lRequest.FormId == aFormId ? lRequest : null;
    }

    /// <summary>The membership stop's superlinks.</summary>
    public Dictionary<string, string> Superlinks(MembershipStopRequest aRequest)
    {
      // Keys are matched case-insensitively. The subscription text is empty when the subscription
      // is unknown and translated when the member has a supported language.
      var lResult = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
      var lSubscription = ConnectedUser.Subscriptions.FindSubscriptionById(aRequest.SubscriptionId);
      var lLanguage = MemberLanguage(aRequest.MemberId);
      lResult["[SUBSCRIPTIONSTOP]"] = lSubscription == null ? "" : (lLanguage == null ? lSubscription.Description : lSubscription.DescriptionTranslation(lLanguage));
      // Day and month use two digits, so the fifth day of the third month renders as 05/03
      // followed by the year.
      lResult["[SUBSCRIPTIONSTOPDATE]"] = aRequest.StopDate.ToString("dd/MM/yyyy");
      return lResult;
    }

    /// <summary>Signed: the request is marked signed, a PDF with the answers and the signature is attached to the member and a copy is mailed to the member.</summary>
    public MembershipStopRequest MarkSigned(MembershipStopRequest aRequest, FormRecord aForm, int aSubmissionId, string aIp, string aFormTitle, string aLanguage, List<StopDocumentLine> aLines, byte[] aSignaturePng)
    {
      // The status = 0 condition lets only the first signing succeed; a second submission on the
      // same link updates no row.
      using (var connection = ConnectedUser.GetConnection())
      using (var command = new SqlCommand(@"
UPDATE Member.STMEMBERSTOPREQUEST SET status = 1, submission_id = @submission, signed_on = dbo.datenow(), signed_ip = @ip
WHERE request_id = @id AND status = 0", connection) { CommandTimeout = 30 })
      {
        command.Parameters.AddWithValue("@id", aRequest.RequestId);
        command.Parameters.AddWithValue("@submission", aSubmissionId);
        command.Parameters.AddWithValue("@ip", (object)Truncate(aIp ?? "", 45) ?? DBNull.Value);
        // No row updated means the request was already signed or cancelled; the current row is
        // returned and no PDF or mail is produced again.
        if (command.ExecuteNonQuery() == 0)
          return Get(aRequest.RequestId); // signed meanwhile / cancelled
      }
      // The row is read back so the PDF shows the signed_on value the database stored.
      var lSigned = Get(aRequest.RequestId);
      // PDF, attachment and mail are done after the signing is stored; any failure here is logged
      // and the request stays signed, with or without an attachment id.
      try
      {
        var lMember = new Member(ConnectedUser, lSigned.MemberId);
        var lPdf = BuildPdf(lSigned, lMember, aForm, aFormTitle, aLanguage, aLines, aSignaturePng);
        // The prefix follows the signing language; for a Dutch signing of request 42 the name is
        // "Stopzetting_42.pdf".
        var lFileName = Text(aLanguage, "file") + "_" + lSigned.RequestId + ".pdf";
        // The returned attachment may be null; its id, or NULL, is stored on the request and
        // copied onto the returned object.
        var (lAttachment, _) = lMember.Attachments.AddAttachmentIfNew(lPdf, lFileName, "Formulier", AttachmentFolder);
        SetAttachment(lSigned.RequestId, lAttachment?.Id);
        lSigned.AttachmentId = lAttachment?.Id;
        MailSignedCopy(lSigned, lMember, aLanguage, lPdf, lFileName);
      }
      catch (Exception lException)
      {
        ConnectedUser.InsertLoggingError(lException);
      }
      return lSigned;
    }

    /// <summary>
    /// Stores or clears the attachment id of a request; a null id writes NULL.
    /// </summary>
    private void SetAttachment(int aRequestId, int? aAttachmentId)
    {
      using (var connection = ConnectedUser.GetConnection())
      using (var command = new SqlCommand("UPDATE Member.STMEMBERSTOPREQUEST SET attachment_id = @att WHERE request_id = @id", connection) { CommandTimeout = 30 })
      {
        command.Parameters.AddWithValue("@id", aRequestId);
        command.Parameters.AddWithValue("@att", (object)aAttachmentId ?? DBNull.Value);
        command.ExecuteNonQuery();
      }
    }

    /// <summary>
    /// Builds an HTML page with the member, membership, stop date, the answer lines and a proof
    /// paragraph, and hands it to the PDF service with the club logo, a footer and the signature
    /// image.
    /// </summary>
    private byte[] BuildPdf(MembershipStopRequest aRequest, Member aMember, FormRecord aForm, string aTitle, string aLanguage, List<StopDocumentLine> aLines, byte[] aSignaturePng)
    {
      // Every value written into the HTML goes through this encoder; null becomes an empty string.
      string E(string s) => WebUtility.HtmlEncode(s ?? "");
      var lSubscription = ConnectedUser.Subscriptions.FindSubscriptionById(aRequest.SubscriptionId);
      var lMembership = lSubscription == null ? "" : (aLanguage == null ? lSubscription.Description : lSubscription.DescriptionTranslation(aLanguage));
      var lContent = new StringBuilder("<html><head><meta charset=\"utf-8\"><title>").Append(E(aTitle)).Append("</title>")
        .Append("<style>body{font-family:Helvetica,Arial,sans-serif;font-size:10.5pt;color:#222} h1{font-size:15pt;margin:0 0 12px}")
        .Append("table{border-collapse:collapse;width:100%} td{padding:6px 8px;border-bottom:1px solid #e5e5e5;vertical-align:top}")
        .Append("td.k{color:#666;width:38%} .facts td{border:none;padding:2px 8px 2px 0} .proof{margin-top:16px;font-size:9pt;color:#555}</style></head><body>")
        .Append("<h1>").Append(E(aTitle)).Append("</h1>")
        .Append("<table class=\"facts\">")
        .Append("<tr><td class=\"k\">").Append(E(Text(aLanguage, "member"))).Append("</td><td>").Append(E(aMember.FullName)).Append(" (").Append(aMember.MemberId).Append(")</td></tr>")
        .Append("<tr><td class=\"k\">").Append(E(Text(aLanguage, "membership"))).Append("</td><td>").Append(E(lMembership)).Append("</td></tr>")
        .Append("<tr><td class=\"k\">").Append(E(Text(aLanguage, "stopdate"))).Append("</td><td>").Append(aRequest.StopDate.ToString("dd/MM/yyyy")).Append("</td></tr>")
        .Append("</table><br><table>");
      // Answer text is encoded first and its newlines are then turned into <br>, so a two-line
      // answer shows as two lines without letting markup through.
      foreach (var lLine in aLines ?? new List<StopDocumentLine>())
        lContent.Append("<tr><td class=\"k\">").Append(E(lLine.Label)).Append("</td><td>").Append(E(lLine.Text).Replace("\n", "<br>")).Append("</td></tr>");
      // The proof line holds the signing time to the second, whether it was signed at the club or
      // through a personal link, the signer's IP when known, and the form name with the submission
      // number.
      lContent.Append("</table>")
        .Append("<p class=\"proof\">").Append(E(Text(aLanguage, "signedon"))).Append(' ').Append(aRequest.SignedOn?.ToString("dd/MM/yyyy HH:mm:ss"))
        .Append(" · ").Append(E(aRequest.Channel == "desk" ? Text(aLanguage, "desk") : Text(aLanguage, "remote")))
        .Append(string.IsNullOrEmpty(aRequest.SignedIp) ? "" : " · IP " + E(aRequest.SignedIp))
        .Append(" · ").Append(E(aForm.Name)).Append(" #").Append(aRequest.SubmissionId).Append("</p></body></html>");
      // The logo is used only when the owning club is found and has an image; otherwise no image
      // is passed.
      var lClub = ConnectedUser.Clubs.FindByClubId(aRequest.OwnerId);
      var lImage = lClub != null && lClub.HasImage ? lClub.ImageRaw : null; // the club logo
      // Footer of the club description and the signing time to the minute; a missing club leaves
      // the first line empty.
      var lFooter = lClub?.Description + Constants.NewLine + aRequest.SignedOn?.ToString("dd/MM/yyyy HH:mm");
      return PdfService.CreateSignedContractPdf(lContent.ToString(), lFooter, lImage, aSignaturePng, ConnectedUser);
    }

    /// <summary>
    /// Queues the signed PDF for the member; without a valid email address nothing is sent and no
    /// error is raised.
    /// </summary>
    private void MailSignedCopy(MembershipStopRequest aRequest, Member aMember, string aLanguage, byte[] aPdf, string aFileName)
    {
      var lTo = aMember.EmailAddress;
      if (String.IsNullOrWhiteSpace(lTo) || !ClubUtilities.IsValidEmail(lTo))
        return;
      var lSubscription = ConnectedUser.Subscriptions.FindSubscriptionById(aRequest.SubscriptionId);
      // Uses the signing language; when it is null, the untranslated description is used and Text
      // falls back to Dutch.
      var lMembership = lSubscription == null ? "" : (aLanguage == null ? lSubscription.Description : lSubscription.DescriptionTranslation(aLanguage));
      var lBody = "<p>" + WebUtility.HtmlEncode(String.Format(Text(aLanguage, "signedmail"), lMembership, aRequest.StopDate.ToString("dd/MM/yyyy"))) + "</p>";
      var lAttachments = new List<EmailAttachment> { new EmailAttachment { FileId = -1, FileName = aFileName, Content = aPdf } };
      // The PDF goes along in memory with FileId -1.
      ConnectedUser.OutboxFactory.Add(Text(aLanguage, "signedsubject"), lBody, lTo.Trim(), ref lAttachments, "", true, aMember.MemberId, aRequest.OwnerId);
    }

    /// <summary>Send the signing link to the member's email. Null when there is no usable email address.</summary>
    public string SendToMember(MembershipStopRequest aRequest, FormRecord aForm)
    {
      // Returns the address used, or null when the member has no valid email, in which case
      // nothing is queued or stored.
      var lMember = new Member(ConnectedUser, aRequest.MemberId);
      var lTo = (lMember.EmailAddress ?? "").Trim();
      if (lTo.Length == 0 || !ClubUtilities.IsValidEmail(lTo))
        return null;
      // Members without a supported language get the Dutch mail.
      var lLanguage = MemberLanguage(aRequest.MemberId) ?? "nl";
      var lSubscription = ConnectedUser.Subscriptions.FindSubscriptionById(aRequest.SubscriptionId);
      var lMembership = lSubscription == null ? "" : lSubscription.DescriptionTranslation(lLanguage);
      // A non-embedded link, so it carries the "email" channel.
      var lUrl = FormUrl(aRequest, aForm, false);
      var lBody = "<p>" + WebUtility.HtmlEncode(String.Format(Text(lLanguage, "askmail"), lMembership, aRequest.StopDate.ToString("dd/MM/yyyy"))) + "</p>"
        + "<p><a href=\"" + WebUtility.HtmlEncode(lUrl) + "\" style=\"display:inline-block;padding:12px 22px;background:#d63939;color:#ffffff;border-radius:6px;text-decoration:none;font-weight:bold\">" + WebUtility.HtmlEncode(Text(lLanguage, "askbutton")) + "</a></p>"
        + "<p style=\"color:#666;font-size:13px\">" + WebUtility.HtmlEncode(String.Format(Text(lLanguage, "askvalid"), 90)) + "</p>";
      ConnectedUser.OutboxFactory.Add(Text(lLanguage, "asksubject"), lBody, lTo, true, lMember.MemberId, aRequest.OwnerId);
      // The address and send time are stored only after the mail is queued; the address is cut to
      // 255 characters.
      using (var connection = ConnectedUser.GetConnection())
      using (var command = new SqlCommand("UPDATE Member.STMEMBERSTOPREQUEST SET sent_to = @to, sent_on = dbo.datenow() WHERE request_id = @id", connection) { CommandTimeout = 30 })
      {
        command.Parameters.AddWithValue("@id", aRequest.RequestId);
        command.Parameters.AddWithValue("@to", Truncate(lTo, 255));
        command.ExecuteNonQuery();
      }
      return lTo;
    }

    /// <summary>
    /// Before a membership stop is recorded: the signed request, or a new overruled request when an override reason is given.
    /// Null when no signature is required or the stop is automatic; otherwise null with the refusal message key in aRefusal.
    /// </summary>
    public MembershipStopRequest CheckStop(MemberSubscription aLine, DateTime aStopDate, string aOverrideReason, string aEmployee, out string aRefusal)
    {
      // Three outcomes: null with no refusal when the stop may go ahead without a request, a
      // request when the stop may go ahead, and null with a message key when it must not.
      aRefusal = null;
      // A line with an automatic end date, or one whose subscription has no stop form, needs no
      // signature.
      if (aLine == null || aLine.AutoEndDate.HasValue || !RequiresSignature(aLine))
        return null;
      var lRequest = OpenFor(aLine.Id);
      // Only the newest open request counts; if it is signed the stop may go ahead with it.
      if (lRequest != null && lRequest.Status == 1)
        return lRequest; // signed — may proceed
      // A non-blank reason overrules the signature: Create cancels any waiting request and inserts
      // a formless "override" request, which is then set to status 4 with the reason.
      var lReason = (aOverrideReason ?? "").Trim();
      if (lReason.Length > 0)
      {
        // Stop without a signature: recorded as overruled, with the reason.
        var lOverruling = Create(aLine, null, aStopDate, "override", aEmployee);
        using (var connection = ConnectedUser.GetConnection())
        using (var command = new SqlCommand("UPDATE Member.STMEMBERSTOPREQUEST SET status = 4, override_reason = @reason WHERE request_id = @id", connection) { CommandTimeout = 30 })
        {
          command.Parameters.AddWithValue("@id", lOverruling.RequestId);
          command.Parameters.AddWithValue("@reason", Truncate(lReason, 500));
          command.ExecuteNonQuery();
          // Create returned the row as status 0, so the returned object is updated to match the
          // row without reading it again.
          lOverruling.Status = 4;
          lOverruling.OverrideReason = Truncate(lReason, 500);
          return lOverruling;
        }
      }
      // A waiting request gives the "pending" key, no request at all gives the "required" key.
      aRefusal = lRequest != null ? "msgStopSignaturePending" : "msgStopSignatureRequired";
      return null;
    }

    /// <summary>When the membership line is really stopped: the request behind it is marked processed — and overrulings are logged in payhistory (title, reason, date).</summary>
    public void MarkProcessed(MembershipStopRequest aRequest, MemberSubscription aLine, string aEmployee)
    {
      // Null is what CheckStop returns when no signature was needed, so there is nothing to mark.
      if (aRequest == null)
        return;
      if (aRequest.Status == 1)
      {
        // The status = 1 condition keeps a request cancelled in the meantime from being marked
        // processed.
        using (var connection = ConnectedUser.GetConnection())
        using (var command = new SqlCommand("UPDATE Member.STMEMBERSTOPREQUEST SET status = 2, processed_on = dbo.datenow(), processed_by = @by WHERE request_id = @id AND status = 1", connection) { CommandTimeout = 30 })
        {
          command.Parameters.AddWithValue("@id", aRequest.RequestId);
          command.Parameters.AddWithValue("@by", Truncate(aEmployee ?? "", 100));
          command.ExecuteNonQuery();
        }
      }
      else if (aRequest.Status == 4)
      {
        // An overruled request keeps status 4; only the processing time and employee are stamped,
        // and the stop is logged in payhistory with the reason cut to 250 characters. Other
        // statuses change nothing.
        using (var connection = ConnectedUser.GetConnection())
        using (var command = new SqlCommand("UPDATE Member.STMEMBERSTOPREQUEST SET processed_on = dbo.datenow(), processed_by = @by WHERE request_id = @id", connection) { CommandTimeout = 30 })
        {
          command.Parameters.AddWithValue("@id", aRequest.RequestId);
          command.Parameters.AddWithValue("@by", Truncate(aEmployee ?? "", 100));
          command.ExecuteNonQuery();
        }
        using (var lAdapter = TableAdapters.MemberPayhistoryTableAdapter)
          lAdapter.InsertLog(aLine.MemberId, aEmployee, aLine.Id, Translate("lblStopWithoutSignature"), "", Truncate(aRequest.OverrideReason ?? "", 250), aLine.OwnerId, Now);
      }
    }

    /// <summary>When the membership line is re-activated: any open request of the line is cancelled.</summary>
    public void CancelOpen(int aPaySequenceId, string aEmployee)
    {
      // Both waiting and signed requests of the pay sequence become cancelled (status 3), so a
      // later stop needs a new signature.
      using (var connection = ConnectedUser.GetConnection())
      using (var command = new SqlCommand("UPDATE Member.STMEMBERSTOPREQUEST SET status = 3, processed_on = dbo.datenow(), processed_by = @by WHERE pay_sequence_id = @pay AND status IN (0, 1)", connection) { CommandTimeout = 30 })
      {
        command.Parameters.AddWithValue("@pay", aPaySequenceId);
        command.Parameters.AddWithValue("@by", Truncate(aEmployee ?? "", 100));
        command.ExecuteNonQuery();
      }
    }

    // ----- plumbing -------------------------------------------------------

    private string MemberLanguage(int aMemberId)
    {
      // The member's language in lowercase, or null when it is not nl, fr, en or de or when
      // loading the member fails.
      try
      {
        var lLanguage = (new Member(ConnectedUser, aMemberId).LanguageId ?? "").ToLowerInvariant();
        return lLanguage == "nl" || lLanguage == "fr" || lLanguage == "en" || lLanguage == "de" ? lLanguage : null;
      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// Leaves null and short values as they are; "abcdef" cut to 4 gives "abcd".
    /// </summary>
    private static string Truncate(string aValue, int aLength) => aValue != null && aValue.Length > aLength ? aValue.Substring(0, aLength) : aValue;

    /// <summary>
    /// Fixed texts for the PDF and mails. An unknown key returns the key itself, and a null or
    /// unsupported language falls back to Dutch.
    /// </summary>
    private static string Text(string aLanguage, string aKey)
    {
      string English()
      {
        switch (aKey)
        {
          case "file": return "Cancellation";
          case "member": return "Member";
          case "membership": return "Membership";
          case "stopdate": return "Last day";
          case "signedon": return "Signed on";
          case "desk": return "at the club";
          case "remote": return "through a personal link";
          case "signedsubject": return "Your signed cancellation";
          case "signedmail": return "Attached is the signed document for the cancellation of your membership {0}. Last day: {1}.";
          case "asksubject": return "Sign the cancellation of your membership";
          case "askmail": return "You asked to cancel your membership {0} (last day: {1}). To complete it, we need your signature.";
          case "askbutton": return "Sign the cancellation";
          case "askvalid": return "This personal link is valid for {0} days.";
          default: return aKey;
        }
      }
      string French()
      {
        switch (aKey)
        {
          case "file": return "Resiliation";
          case "member": return "Membre";
          case "membership": return "Abonnement";
          case "stopdate": return "Dernier jour";
          case "signedon": return "Signé le";
          case "desk": return "sur place";
          case "remote": return "via un lien personnel";
          case "signedsubject": return "Votre résiliation signée";
          case "signedmail": return "Vous trouverez en pièce jointe le document signé pour la résiliation de votre abonnement {0}. Dernier jour : {1}.";
          case "asksubject": return "Signez la résiliation de votre abonnement";
          case "askmail": return "Vous avez demandé la résiliation de votre abonnement {0} (dernier jour : {1}). Pour la finaliser, nous avons besoin de votre signature.";
          case "askbutton": return "Signer la résiliation";
          case "askvalid": return "Ce lien personnel est valable {0} jours.";
          default: return aKey;
        }
      }
      string Dutch()
      {
        switch (aKey)
        {
          case "file": return AttachmentFolder;
          case "member": return "Lid";
          case "membership": return "Lidmaatschap";
          case "stopdate": return "Laatste dag";
          case "signedon": return "Ondertekend op";
          case "desk": return "ter plaatse";
          case "remote": return "via een persoonlijke link";
          case "signedsubject": return "Je ondertekende stopzetting";
          case "signedmail": return "In bijlage vind je het ondertekende document voor de stopzetting van je lidmaatschap {0}. Laatste dag: {1}.";
          case "asksubject": return "Onderteken de stopzetting van je lidmaatschap";
          case "askmail": return "Je vroeg de stopzetting van je lidmaatschap {0} aan (laatste dag: {1}). Om ze af te ronden hebben we je handtekening nodig.";
          case "askbutton": return "Stopzetting ondertekenen";
          case "askvalid": return "Deze persoonlijke link is {0} dagen geldig.";
          default: return aKey;
        }
      }
      string German()
      {
        switch (aKey)
        {
          case "file": return "Kundigung";
          case "member": return "Mitglied";
          case "membership": return "Mitgliedschaft";
          case "stopdate": return "Letzter Tag";
          case "signedon": return "Unterschrieben am";
          case "desk": return "vor Ort";
          case "remote": return "über einen persönlichen Link";
          case "signedsubject": return "Ihre unterschriebene Kündigung";
          case "signedmail": return "Im Anhang finden Sie das unterschriebene Dokument zur Kündigung Ihrer Mitgliedschaft {0}. Letzter Tag: {1}.";
          case "asksubject": return "Unterschreiben Sie die Kündigung Ihrer Mitgliedschaft";
          case "askmail": return "Sie haben die Kündigung Ihrer Mitgliedschaft {0} beantragt (letzter Tag: {1}). Um sie abzuschließen, brauchen wir Ihre Unterschrift.";
          case "askbutton": return "Kündigung unterschreiben";
          case "askvalid": return "Dieser persönliche Link ist {0} Tage gültig.";
          default: return aKey;
        }
      }
      // Language codes are compared case-sensitively here; MemberLanguage already lowercases them.
      switch (aLanguage)
      {
        case "fr": return French();
        case "en": return English();
        case "de": return German();
        default: return Dutch();
      }
    }
  }
}
