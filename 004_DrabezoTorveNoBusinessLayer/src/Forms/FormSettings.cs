/*
 * Holds form options, stored as camelCase JSON. Parse and ToJson both go through Sanitized, which
 * builds a new instance with every value clamped, trimmed or limited to a known set. Sanitized
 * also fills the legacy Anonymous and MembersOnly flags from Anonymity and Audiences, so parsed
 * settings always carry at least one audience and one of three anonymity values. Allows,
 * EmployeesOnly and OnceHiddenField read these values, and ClosedReason decides whether the form
 * still takes answers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Drabezo.TorveNo.BusinessLayer.Forms
{
public class FormSettings
{
	///<summary>One response per identified respondent; a resubmission replaces the previous one.</summary>
	public const string OncePerRespondent = "@respondent";

	public bool Progress { get; set; } = true;

	public DateTime? CloseAt { get; set; }

	public int? Limit { get; set; }

	public int? LinkExpiryDays { get; set; }

	public string ClosedTitle { get; set; }

	public string ClosedText { get; set; }

	public string Redirect { get; set; }

	public string DuplicateKey { get; set; }//OncePerRespondent | "f:key" | "h:parametername"

	///<summary>Which respondents may fill the form in: "public", "lead", "member", "employee".</summary>
	public List<string> Audiences { get; set; }

	public string Anonymity { get; set; }

	[JsonIgnore]
	public string OnceHiddenField
	{
		get
		{
			// "h:ref" gives "ref"; "h:" alone, "f:key" and the respondent marker give null.
			if (DuplicateKey == null || !DuplicateKey.StartsWith("h:") || DuplicateKey.Length <= 2) { return null; }
			return DuplicateKey.Substring(2);
		}
	}

	public List<FormAlert> Alerts { get; set; } = new List<FormAlert>();

	public int? RetentionMonths { get; set; }//null = no expiry; possible choices 3/6/12/24/36/60 months

	///<summary><c>true</c> = anonymous, <c>false</c> = identified. Legacy setting, derived from Anonymity.</summary>
	public bool Anonymous { get; set; }
	///<summary>No public audience. Derived from Audiences.</summary>
	public bool MembersOnly { get; set; }

	public static readonly string[] AudienceTypes = new string[] { "public", "lead", "member", "employee" };
	public static readonly int[] RetentionChoices = new int[] { 3, 6, 12, 24, 36, 60 };

	/// <summary>
	/// Property names are camelCased and nulls left out; dates are written to the minute, so a
	/// ToJson round trip drops the seconds of CloseAt.
	/// </summary>
	private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
	{
		ContractResolver = new CamelCasePropertyNamesContractResolver(),
		NullValueHandling = NullValueHandling.Ignore,
		DateFormatString = "yyyy-MM-ddTHH:mm"
	};

	public bool Allows(string aType)
	{
		// Exact, case-sensitive membership test; false when Audiences is null, which cannot happen
		// after Sanitized.
		return Audiences != null && Audiences.Contains(aType);
	}

	[JsonIgnore]
	public bool EmployeesOnly { get { return Audiences != null && Audiences.Count == 1 && Audiences[0] == "employee"; } }

	public string Action { get; set; }

	public string NotifyTo { get; set; }

	public string NotifySubject { get; set; }

	public bool Confirm { get; set; }

	public string ConfirmSubject { get; set; }

	public string ConfirmText { get; set; }

	public Dictionary<string, FormMailText> ConfirmI18n { get; set; }

	public static FormSettings Parse(string aJson)
	{
		// Blank input, JSON "null" and malformed JSON all fall back to defaults: Progress on,
		// audience "public", anonymity "identified".
		if (string.IsNullOrWhiteSpace(aJson)) { return new FormSettings().Sanitized(); }
		try
		{
			return (JsonConvert.DeserializeObject<FormSettings>(aJson, JsonSettings) ?? new FormSettings()).Sanitized();
		}
		catch (JsonException)
		{
			return new FormSettings().Sanitized();
		}
	}

	public string ToJson()
	{
		// Writes a sanitized copy, so the output never holds unchecked values, and this instance
		// stays unchanged.
		return JsonConvert.SerializeObject(Sanitized(), JsonSettings);
	}

	public FormSettings Sanitized()
	{
		// Redirect is kept only as an absolute http or https URL of at most 1000 characters;
		// otherwise it becomes null.
		string tRedirect = TrimOrNull(Redirect, 1000);
		if (tRedirect != null)
		{
			Uri tUri;
			if (!Uri.TryCreate(tRedirect, UriKind.Absolute, out tUri) || (tUri.Scheme != Uri.UriSchemeHttps && tUri.Scheme != Uri.UriSchemeHttp))
			{
				tRedirect = null;//no javascript or other scheme in the parameter
			}
		}
		// An unknown Anonymity falls back to the legacy flag: null with Anonymous true gives
		// "anonymous".
		string tAnonymity = Anonymity == "anonymous" || Anonymity == "choice" || Anonymity == "identified"
			? Anonymity : (Anonymous ? "anonymous" : "identified");
		// Unknown names are dropped, duplicates removed and the order fixed to AudienceTypes:
		// "member", "x", "public", "member" becomes "public", "member".
		List<string> tAudiences = (Audiences ?? new List<string>()).Where(a => AudienceTypes.Contains(a)).Distinct()
			.OrderBy(a => Array.IndexOf(AudienceTypes, a)).ToList();
		// Only a null Audiences with MembersOnly set gives "member"; an empty or all-invalid list
		// gives "public".
		if (tAudiences.Count == 0) { tAudiences.Add(MembersOnly && Audiences == null ? "member" : "public"); }//legacy MembersOnly
		// Limit below 1 becomes null and 2,000,000 becomes 1,000,000; LinkExpiryDays outside 1 to
		// 365, a RetentionMonths not in RetentionChoices (for example 4), and any Action other
		// than "lead" or "member" become null.
		return new FormSettings
		{
			Progress = Progress,
			CloseAt = CloseAt,
			Limit = Limit == null || Limit < 1 ? null : (int?)Math.Min(Limit.Value, 1000000),
			LinkExpiryDays = LinkExpiryDays == null || LinkExpiryDays < 1 || LinkExpiryDays > 365 ? null : LinkExpiryDays,
			ClosedTitle = TrimOrNull(ClosedTitle, 200),
			ClosedText = TrimOrNull(ClosedText, 2000),
			Redirect = tRedirect,
			DuplicateKey = TrimOrNull(DuplicateKey, 40),
			Audiences = tAudiences,
			Anonymity = tAnonymity,
			RetentionMonths = RetentionMonths != null && RetentionChoices.Contains(RetentionMonths.Value) ? RetentionMonths : null,
			Anonymous = tAnonymity == "anonymous",
			MembersOnly = !tAudiences.Contains("public"),
			Action = Action == "lead" || Action == "member" ? Action : null,
			NotifyTo = CleanAddresses(NotifyTo),
			NotifySubject = TrimOrNull(NotifySubject, 200),
			Confirm = Confirm,
			ConfirmSubject = TrimOrNull(ConfirmSubject, 200),
			ConfirmText = TrimOrNull(ConfirmText, 4000),
			ConfirmI18n = (ConfirmI18n ?? new Dictionary<string, FormMailText>())
				.Where(p => p.Value != null && (p.Key == "nl" || p.Key == "fr" || p.Key == "en" || p.Key == "de")
					&& (TrimOrNull(p.Value.Subject, 200) != null || TrimOrNull(p.Value.Text, 4000) != null))
				.ToDictionary(p => p.Key, p => new FormMailText { Subject = TrimOrNull(p.Value.Subject, 200), Text = TrimOrNull(p.Value.Text, 4000) }),
			Alerts = (Alerts ?? new List<FormAlert>()).Where(a => a != null && !string.IsNullOrWhiteSpace(a.Key) && CleanAddresses(a.To) != null)
				.Take(10).Select(a => new FormAlert
				{
					Key = TrimOrNull(a.Key, 40),
					Op = TrimOrNull(a.Op, 20) ?? "is",
					Value = TrimOrNull(a.Value, 200),
					To = CleanAddresses(a.To),
					Subject = TrimOrNull(a.Subject, 200)
				}).ToList()
		};
	}

	///<summary>Only well-formed addresses, max 10, comma separated.</summary>
	public static string CleanAddresses(string aText)
	{
		if (string.IsNullOrWhiteSpace(aText)) { return null; }
		// Splits on commas, semicolons and whitespace, keeps valid addresses of at most 200
		// characters, drops case-insensitive duplicates keeping the first one, and stops at ten.
		List<string> tList = aText.Split(new[] { ',', ';', ' ', '\n', '\r', '\t' }, StringSplitOptions.RemoveEmptyEntries)
			.Select(a => a.Trim()).Where(a => a.Length <= 200 && ClubUtilities.IsValidEmail(a))
			.Distinct(StringComparer.OrdinalIgnoreCase).Take(10).ToList();
		// Returns null rather than an empty string when nothing survives, which is how Sanitized
		// drops alerts without a recipient.
		return tList.Count == 0 ? null : string.Join(", ", tList);
	}

	///<summary>Why the form doesn't take submissions any more: "closed" when someone closed the form or when its closes-on check says so, "limit" when its response cap is reached, null when it is open.</summary>
	public string ClosedReason(FormStatus aStatus, DateTime aClubNow, Func<int> aCountSubmissions)
	{
		// Closed wins over the limit; the closing moment itself already counts as closed.
		if (aStatus == FormStatus.Closed || (CloseAt != null && aClubNow >= CloseAt.Value)) { return "closed"; }
		// The count callback runs only here, when the form is not closed and a limit is set; Limit
		// 100 with 100 submissions gives "limit".
		if (Limit != null && aCountSubmissions() >= Limit.Value) { return "limit"; }
		return null;
	}

	internal static string TrimOrNull(string aText, int aMax)
	{
		if (string.IsNullOrWhiteSpace(aText)) { return null; }
		// Trims before measuring and cutting: "  abcd " with max 3 gives "abc".
		return aText.Trim().Length > aMax ? aText.Trim().Substring(0, aMax) : aText.Trim();
	}
}

///<summary>The mail to a respondent in one language.</summary>
public class FormMailText
{
	public string Subject { get; set; }

	public string Text { get; set; }
}

public class FormAlert
{
	public string Key { get; set; }

	///<summary>Operator, "is" by default.</summary>
	public string Op { get; set; } = "is";

	public string Value { get; set; }

	public string To { get; set; }

	public string Subject { get; set; }
}
}
