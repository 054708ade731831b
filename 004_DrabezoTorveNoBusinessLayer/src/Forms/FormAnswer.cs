/*
 * Holds form answers, submissions, uploaded files, traffic counts and invites, plus three static
 * helpers. FormRespondent maps numeric respondent types to audience names and back.
 * FormReplacements reads and writes per-page parameters that tie a signup page to a form, and
 * decides whether that page should redirect to the form now; it combines the page's type and
 * action, the stored parameters, and the form's status and parsed settings. FormRetention asks the
 * form store to purge expired submissions and files, guarded by an in-memory day marker per
 * connection string and by a claim on a stored parameter.
 */
using System;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer.Forms
{
/// <summary>
/// One answer to one field; which of the three value properties is filled depends on the field
/// kind, as the trailing comments note.
/// </summary>
public class FormAnswerValue
{
	public string FieldKey { get; set; } = "";

	public string ValueJson { get; set; }//multiple choice, file(s)

	public string ValueText { get; set; }//open text, single choice, NPS remark...

	public decimal? ValueNum { get; set; }//NPS, rating, yes/no
}

public class FormSubmissionInput
{
	public int FormId { get; set; }

	public int VersionId { get; set; }

	public int OwnerId { get; set; }

	public string Language { get; set; }

	public string Channel { get; set; }

	public int? MemberId { get; set; }

	public int? SaleId { get; set; }

	public int? EmployeeId { get; set; }

	public int RespondentType { get; set; }

	public string IdentitySource { get; set; }

	public bool Anonymous { get; set; }

	public string HiddenJson { get; set; }

	public DateTime? LinkSentOn { get; set; }

	public string OnceHiddenName { get; set; }//hidden parameter that makes a response unique

	public string OnceHiddenValue { get; set; }

	///<summary>Replace this person's previous response instead of adding a new one.</summary>
	public bool OncePerPerson { get; set; }

	public string SearchText { get; set; }

	public int? DurationSeconds { get; set; }

	public string VisitorHash { get; set; }

	/// <summary>
	/// Starts as an empty list, so callers can add answers without a null check; Files does the
	/// same.
	/// </summary>
	public List<FormAnswerValue> Answers { get; set; } = new List<FormAnswerValue>();

	public List<ValueTuple<string, string>> Files { get; set; } = new List<ValueTuple<string, string>>();
}

public class FormFileRecord
{
	public string FileId { get; set; }

	public int FormId { get; set; }

	public int OwnerId { get; set; }

	public string FieldKey { get; set; }

	public int? SubmissionId { get; set; }

	public string FileName { get; set; }

	public string ContentType { get; set; }

	public int SizeBytes { get; set; }

	public string BlobPath { get; set; }

	public DateTime UploadedOn { get; set; }
}

public class FormSubmissionRow
{
	public int SubmissionId { get; set; }

	public int VersionId { get; set; }

	public DateTime CreatedOn { get; set; }

	public string Language { get; set; }

	public string Channel { get; set; }

	public int? MemberId { get; set; }

	public int? SaleId { get; set; }

	public int? EmployeeId { get; set; }

	public int RespondentType { get; set; }

	public bool Anonymous { get; set; }

	public int? DurationSeconds { get; set; }

	public string HiddenJson { get; set; }

	public DateTime? LinkSentOn { get; set; }

	/// <summary>
	/// Answers are keyed by a string here, whereas the input carries them as a list.
	/// </summary>
	public Dictionary<string, FormAnswerValue> Answers { get; set; } = new Dictionary<string, FormAnswerValue>();
}

public class FormTrafficRow
{
	public DateTime Day { get; set; }

	/// <summary>
	/// Defaults to "link" when no channel is set.
	/// </summary>
	public string Channel { get; set; } = "link";

	public string EventType { get; set; } = "";

	public int Events { get; set; }

	public int Visitors { get; set; }

	public int Sessions { get; set; }
}

public class FormTraffic
{
	public int UniqueVisitors { get; set; }

	public List<FormTrafficRow> Rows { get; set; } = new List<FormTrafficRow>();
}

public class FormMemberSubmission
{
	public int SubmissionId { get; set; }

	public int FormId { get; set; }

	public string FormName { get; set; } = "";

	public DateTime CreatedOn { get; set; }

	public string Language { get; set; }
}

public class FormSaveResult
{
	public bool Conflict { get; set; }

	public int Revision { get; set; }

	public DateTime ModifiedOn { get; set; }
}

public class FormInvite
{
	///<summary>Matches <see cref="FormRespondent"/>: member, lead, employee.</summary>
	public int PersonType { get; set; }

	public int PersonId { get; set; }

	public DateTime SentOn { get; set; }

	public DateTime? OpenedOn { get; set; }

	public DateTime? CompletedOn { get; set; }

	public DateTime? RemindedOn { get; set; }

	public int ReminderCount { get; set; }

	public int InviteId { get; set; }
}

///<summary>Respondent types and the audience each one belongs to.</summary>
public static class FormRespondent
{
	/// <summary>
	/// Unknown (0) is what TypeOf returns for any unrecognized audience, including "public", which
	/// has no respondent type.
	/// </summary>
	public const int Unknown = 0;
	public const int Member = 1;
	public const int Lead = 2;
	public const int Employee = 3;

	/// <summary>
	/// Inverse of TypeOf for the three known types: AudienceOf(2) gives "lead", while AudienceOf(0)
	/// or any other number gives null.
	/// </summary>
	public static string AudienceOf(int aType)
	{
		switch (aType)
		{
			case Member: return "member";
			case Lead: return "lead";
			case Employee: return "employee";
			default: return null;
		}
	}

	/// <summary>
	/// The match is exact and case-sensitive, so "Member" returns Unknown.
	/// </summary>
	public static int TypeOf(string aAudience)
	{
		switch (aAudience)
		{
			case "member": return Member;
			case "lead": return Lead;
			case "employee": return Employee;
			default: return Unknown;
		}
	}
}

public class FormIdentity
{
	public int Type { get; set; }

	public int Id { get; set; }

	/// <summary>
	/// Computed from Type on every read, so it is null when Type is Unknown or any unlisted number.
	/// </summary>
	public string Audience { get { return FormRespondent.AudienceOf(Type); } }
}

///<summary>The form a page is replaced with, stored as the <c>webpage_form_</c> parameter.</summary>
public static class FormReplacements
{
	public const string FormParameterPrefix = "webpage_form_";
	/// <summary>
	/// Both prefixes start with "webpage_form_", but the names stay distinct because the page id
	/// follows directly: page 5 gives "webpage_form_5" and "webpage_form_redirect_5".
	/// </summary>
	public const string RedirectParameterPrefix = "webpage_form_redirect_";

	private static string FormParameter(int aPageId) { return FormParameterPrefix + aPageId.ToString(); }
	private static string RedirectParameter(int aPageId) { return RedirectParameterPrefix + aPageId.ToString(); }

	public static int? FormIdOf(ConnectedUser aConnectedUser, int aPageId)
	{
		int tId;
		// Trims the stored value and accepts only a positive integer: " 12 " gives 12, while
		// empty, "0", "-3" or text give null.
		return int.TryParse((aConnectedUser.Parameters.GetParameterValue(FormParameter(aPageId), 0) ?? "").Trim(), out tId) && tId > 0 ? (int?)tId : null;
	}

	///<summary>Whether the page redirects to its form.</summary>
	public static bool RedirectOn(ConnectedUser aConnectedUser, int aPageId)
	{
		// Only the exact value "1" after trimming counts as on; anything else, including a missing
		// value, is off.
		return (aConnectedUser.Parameters.GetParameterValue(RedirectParameter(aPageId), 0) ?? "").Trim() == "1";
	}

	///<summary>Saves the page's form and redirect flag together; without a form the redirect flag is off.</summary>
	public static void Set(ConnectedUser aConnectedUser, int aPageId, int? aFormId, bool aRedirect, string aEmployee)
	{
		// A missing or non-positive form id is stored as an empty string, which FormIdOf reads
		// back as null.
		aConnectedUser.Parameters.Update(aFormId.HasValue && aFormId.Value > 0 ? aFormId.Value.ToString() : string.Empty, FormParameter(aPageId), aEmployee);
		// The flag is written as "1" only when a redirect is requested and a form id is given, so
		// passing no form also turns the redirect off.
		aConnectedUser.Parameters.Update(aRedirect && aFormId.HasValue ? "1" : "0", RedirectParameter(aPageId), aEmployee);
	}

	public static void SetRedirect(ConnectedUser aConnectedUser, int aPageId, bool aRedirect, string aEmployee)
	{
		// Changes only the redirect flag and leaves the stored form id as it is.
		aConnectedUser.Parameters.Update(aRedirect ? "1" : "0", RedirectParameter(aPageId), aEmployee);
	}

	///<summary>Only a registration page that makes a sales prospect and runs no post function can be replaced by a form; otherwise the reason why not.</summary>
	public static RedirectBlock CannotRedirect(WebView aPage)
	{
		// The checks run in this order and the first failing one gives the reason: missing page,
		// then page type, then action, then a non-blank post function.
		if (aPage == null) { return RedirectBlock.NoPage; }
		if (aPage.Type != WebView.WebPageType.Registration) { return RedirectBlock.Flow; }
		if (aPage.Action != WebView.WebPageAction.MakeSalesProspect) { return RedirectBlock.MakesMember; }
		if (aPage.PostFunction.Trim().Length > 0) { return RedirectBlock.Procedure; }
		return RedirectBlock.None;
	}

	public static bool CanRedirect(WebView aPage) { return CannotRedirect(aPage) == RedirectBlock.None; }

	///<summary>Published and taking public answers.</summary>
	public static bool IsLive(FormRecord aForm)
	{
		// Needs Published status, a published version and "public" among the parsed audiences;
		// blank or malformed settings parse to the "public" audience and so pass that last check.
		return aForm != null && aForm.Status == FormStatus.Published && aForm.PublishedVersionId != null && FormSettings.Parse(aForm.SettingsJson).Allows("public");
	}

	///<summary>Not closed and taking public answers, whether or not it is published yet.</summary>
	public static bool LiveOncePublished(FormRecord aForm)
	{
		// Unlike IsLive, a draft qualifies here; PagesToAskOnPublish uses this check to decide
		// whether a form may go live on publishing.
		return aForm != null && aForm.Status != FormStatus.Closed && FormSettings.Parse(aForm.SettingsJson).Allows("public");
	}

	public static System.Collections.Generic.List<WebView> PagesReplacedBy(ConnectedUser aConnectedUser, int aFormId)
	{
		// Keeps the user's pages that may redirect and whose stored form id equals aFormId; a page
		// with no stored form id never matches, since null equals no int.
		return System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(aConnectedUser.WebViews, w => CanRedirect(w) && FormIdOf(aConnectedUser, w.Id) == aFormId));
	}

	public static System.Collections.Generic.List<WebView> PagesToAskOnPublish(ConnectedUser aConnectedUser, FormRecord aForm)
	{
		// A closed form, or one without the public audience, yields an empty list without looking
		// at any page.
		if (aConnectedUser == null || !LiveOncePublished(aForm)) { return new System.Collections.Generic.List<WebView>(); }
		// Among pages pointing at this form, keeps those with redirect off, or every one while the
		// form is not live yet; for example, a public draft returns all its linked pages.
		return System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(PagesReplacedBy(aConnectedUser, aForm.FormId), w => !RedirectOn(aConnectedUser, w.Id) || !IsLive(aForm)));
	}

	///<summary>The form a page redirects to when that form is live right now, otherwise null.</summary>
	public static FormRecord LiveReplacement(ConnectedUser aConnectedUser, WebView aPage)
	{
		try
		{
			// The cheap checks come first, so the form store is queried only for an enabled module
			// and an eligible page with its redirect switched on.
			if (aConnectedUser == null || aPage == null || !FormsModule.IsEnabled(aConnectedUser) || !CanRedirect(aPage) || !RedirectOn(aConnectedUser, aPage.Id)) { return null; }
			int? tFormId = FormIdOf(aConnectedUser, aPage.Id);
			if (tFormId == null) { return null; }
			// Loads the form on every call; a null result from GetById makes IsLive false.
			FormRecord tForm = new FormStore(aConnectedUser).GetById(tFormId.Value);
			return IsLive(tForm) ? tForm : null;
		}
		catch (Exception tException)
		{
			// Any exception is logged on the user, when there is one, and gives null, the same
			// result as no replacement.
			aConnectedUser?.InsertLoggingError(tException);
			return null;
		}
	}

	///<summary>Page lookup by name; a plain number from 1 to 7 is read as a page type.</summary>
	public static WebView PageOfSignupName(ConnectedUser aConnectedUser, string aName)
	{
		if (aConnectedUser == null || string.IsNullOrWhiteSpace(aName)) { return null; }
		string tName = aName.Trim();
		int tNumeral;
		// Trimmed numbers 1 to 7 become the WebView.WebPageType member name through ToString
		// before the name lookup; other numbers, such as 0 or 8, are looked up literally.
		if (int.TryParse(tName, out tNumeral) && tNumeral >= 1 && tNumeral <= 7) { tName = ((WebView.WebPageType)tNumeral).ToString(); }
		return aConnectedUser.WebViews.FindByName(tName);
	}
}

///<summary>Once a day, from 3 o'clock on, deletes the submissions and uploaded files whose retention period has expired.</summary>
public static class FormRetention
{
	/// <summary>
	/// Parameter name passed to TryClaimRun together with the day string.
	/// </summary>
	private const string LastRunParameter = "forms_retention_last_run";

	/// <summary>
	/// Per-process memory of the last day handled, keyed by connection string, so repeated calls on
	/// the same day return before touching the stored parameter.
	/// </summary>
	private static readonly System.Collections.Concurrent.ConcurrentDictionary<string, string> LastDay =
		new System.Collections.Concurrent.ConcurrentDictionary<string, string>();

	public static void RunIfDue(ConnectedUser aConnectedUser)
	{
		try
		{
			if (aConnectedUser == null || !FormsModule.IsEnabled(aConnectedUser)) { return; }
			DateTime tNow = aConnectedUser.Now;
			// Before 03:00 in the user's Now nothing runs; the first call from 03:00 on may start
			// that day's run.
			if (tNow.Hour < 3) { return; }
			// This yyyy-MM-dd string is the value compared both in memory and in the claimed
			// parameter.
			string tDay = tNow.ToString("yyyy-MM-dd");
			string tKey = aConnectedUser.ConnectionString ?? "";
			string tDone;
			if (LastDay.TryGetValue(tKey, out tDone) && tDone == tDay) { return; }
			// The day is recorded before the claim and the purges, so this process does not retry
			// until the next day, even when the claim fails or a purge throws.
			LastDay[tKey] = tDay;
			// The purges run only when TryClaimRun returns true for this day.
			if (!aConnectedUser.Parameters.TryClaimRun(LastRunParameter, tDay, "forms")) { return; }
			FormStore tStore = new FormStore(aConnectedUser);
			// Submissions are purged before files, and each count is logged as a warning only when
			// it is above zero.
			int tDeleted = tStore.PurgeExpired(tNow);
			if (tDeleted > 0) { aConnectedUser.InsertLoggingWarning("Form retention: answers of " + tDeleted + " submission(s) deleted (retention period of the form expired)"); }
			int tFilesDeleted = tStore.PurgeFiles(tNow);
			if (tFilesDeleted > 0) { aConnectedUser.InsertLoggingWarning("Form retention: " + tFilesDeleted + " uploaded file(s) deleted (retention period expired or never used in a submission)"); }
		}
		catch (Exception tException)
		{
			aConnectedUser?.InsertLoggingError(tException);
		}
	}
}
}
