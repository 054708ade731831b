/*
 * Converts a WebPage registration form into a JSON form tree plus settings for the forms module.
 * The user-bound Convert loads the page's split data, translations and info-field setup from the
 * database, then hands them as plain values and callbacks to the second Convert, which does the
 * work without a connection. That overload has a private Builder append blocks in order and counts
 * questions and page breaks. It also collects codes for features it could not carry over. Builder
 * state lives for a single conversion: block ids, used question keys and per-language texts all
 * come from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer.API.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Drabezo.TorveNo.BusinessLayer.Forms
{
	//Turns a WebPage form into one form in the forms module: each step of the page that asks
	//something becomes a page of the form. Features of the old page that the forms module
	//does not have are listed as skipped.
	public sealed class WebPageFormDraft
	{
		public string Name { get; set; }
		public string TreeJson { get; set; }
		public string SettingsJson { get; set; }
		/// <summary>
		/// Questions counts only question blocks actually added. Pages counts breaks plus one.
		/// </summary>
		public int Questions { get; set; }
		public int Pages { get; set; }
		/// <summary>
		/// Each code appears once, in the order it was first skipped.
		/// </summary>
		public List<string> Skipped { get; set; } = new List<string>();
	}

	//Everything about a WebPage form that is needed to turn it into a form, in a plain
	//shape so the conversion itself does not need a database connection.
	public sealed class WebPageFormSource
	{
		/// <summary>
		/// May be null; Convert then works from an empty model, so only the fixed questions and
		/// consent are asked.
		/// </summary>
		public WebViewGetViewModel Model { get; set; }
		public string Name { get; set; }
		public WebView.WebPageType Type { get; set; }
		public WebView.WebPageAction Action { get; set; }
		public bool ItsmeEnabled { get; set; }
		public bool LogonAfter { get; set; }
		public bool NoEMail { get; set; }
		public bool HasHtml { get; set; }
		public string PostFunction { get; set; }
		public string RedirectUrl { get; set; }

		/// <summary>
		/// HtmlHeader, HtmlFooter and HtmlAfterSend are read with Length, so they must not be null.
		/// </summary>
		public static WebPageFormSource Of(WebView aPage, WebViewGetViewModel aModel)
		{
			return new WebPageFormSource()
			{
				Model = aModel,
				Name = aPage.Description,
				Type = aPage.Type,
				Action = aPage.Action,
				ItsmeEnabled = aPage.ItsmeEnabled,
				LogonAfter = aPage.LogonAfter,
				NoEMail = aPage.NoEMail,
				HasHtml = aPage.HtmlHeader.Length > 0 || aPage.HtmlFooter.Length > 0 || aPage.HtmlAfterSend.Length > 0,
				PostFunction = aPage.PostFunction,
				RedirectUrl = aPage.RedirectUrl
			};
		}
	}

	//One info field as the club has set it up: its label (empty when the field is not used),
	//which layout it uses and its options.
	public sealed class WebPageFormInfoField
	{
		public string Label { get; set; }
		/// <summary>
		/// Only the list-like layouts (Combobox, CheckBox, List, MultiSelect) use Options.
		/// </summary>
		public MemberFieldLayout Layout { get; set; }
		public List<string> Options { get; set; } = new List<string>();
	}

	public static class WebPageFormConverter
	{
		/// <summary>
		/// Reads the split data for the owner, then supplies translations through LanguageResources
		/// and info fields through the owner's parameters before calling the plain overload.
		/// </summary>
		public static WebPageFormDraft Convert(ConnectedUser aUser, WebView aPage, int aOwnerId, string aBaseLanguage, IEnumerable<string> aLanguages)
		{
			WebViews lReader = new WebViews(aUser, false);
			WebViewGetViewModel lModel = lReader.GetWebViewSplitData(aPage, aOwnerId);

			//the member field settings give the label, the layout and the options of every
			//info field
			List<InfoField> lInfos = aUser.InfoFields(0).Cast<InfoField>().ToList();
			return Convert(
				WebPageFormSource.Of(aPage, lModel),
				(aKey, aLang) => aUser.LanguageResources.Translate(aKey, aLang),
				aNumber =>
				{
					// For info field 3 this reads the parameter "member_fields_3_text"; a missing
					// value gives an empty label, which later means the field asks nothing.
					string lLabel = (aUser.GetParameterValue("member_fields_" + aNumber + "_text", aOwnerId) ?? string.Empty).Trim();
					// A missing or non-numeric layout leaves lLayout at 0, and that value is cast
					// to MemberFieldLayout as it is.
					int.TryParse(aUser.GetParameterValue("member_fields_" + aNumber + "_dddw", aOwnerId), out int lLayout);
					return new WebPageFormInfoField()
					{
						Label = lLabel,
						Layout = (MemberFieldLayout)lLayout,
						Options = lInfos.Where(lInfo => lInfo.Id == aNumber && lInfo.Active && (lInfo.Description ?? string.Empty).Trim().Length > 0)
							.Select(lInfo => lInfo.Description.Trim()).ToList()
					};
				},
				aBaseLanguage,
				aLanguages);
		}

		/// <summary>
		/// aText(key, language) gives a translated caption and aInfo(number) describes info field 1
		/// to 30; neither touches a database here, so this overload can run on prepared data.
		/// </summary>
		public static WebPageFormDraft Convert(WebPageFormSource aSource, Func<string, string, string> aText, Func<int, WebPageFormInfoField> aInfo, string aBaseLanguage, IEnumerable<string> aLanguages)
		{
			WebViewGetViewModel lModel = aSource.Model ?? new WebViewGetViewModel();
			// The base language defaults to "nl" and is lowercased, like every extra language.
			string lBase = (aBaseLanguage ?? "nl").ToLowerInvariant();
			// Example: base "nl" and languages "NL", "FR", "fr", "de" give "fr", "de". The next
			// step drops "de" if the first-name caption has no German text.
			List<string> lLangs = (aLanguages ?? Enumerable.Empty<string>()).Select(l => l.ToLowerInvariant())
				.Distinct().Where(l => l != lBase).ToList();

			//keep only the languages that have texts, judged by the first name caption
			lLangs = lLangs.Where(l => (aText("LBLFIRSTNAME", l) ?? string.Empty).Trim().Length > 0).ToList();

			Builder lBuilder = new Builder(aText, lBase, lLangs);
			List<string> lSkipped = new List<string>();
			// Skip keeps each code once, in the order first seen.
			void Skip(string aCode) { if (!lSkipped.Contains(aCode)) lSkipped.Add(aCode); }

			//the basic data is always asked
			lBuilder.Question("short", "q_first", true, "firstName", "LBLFIRSTNAME");
			lBuilder.Question("short", "q_last", true, "lastName", "lblLastName");
			lBuilder.Question("email", "q_email", true, "email", "lblemailaddress");

			//step 1 always; with a split form the other steps follow in their order
			List<WebViewSplitFormStep> lSteps = new List<WebViewSplitFormStep> { lModel.Step1 };
			if (lModel.HasSplitForm)
			{
				lSteps.AddRange(new[] { lModel.Step2, lModel.Step3, lModel.Step4, lModel.Step5 });
			}
			// Only the first step that asks something gets no page break before it. With steps 1
			// (Password only), 2 (MobileNbr) and 3 (Note), step 2 opens with no break and step 3
			// adds one, so Pages ends at 2.
			bool lFirstStep = true;
			foreach (WebViewSplitFormStep lSplitStep in lSteps)
			{
				//visible fields only; a step that asks nothing gets no page of its own
				List<WebViewSplitFormField> lFields = (lSplitStep?.Fields ?? new List<WebViewSplitFormField>())
					.Where(f => f != null && f.Value != WebView.WebPageFieldAccessType.NotVisible)
					.OrderBy(f => f.SeqNo).ToList();
				// A step with no asking field still runs AddField, so codes such as password, club
				// or iban are recorded.
				if (!lFields.Any(f => Asks(f, aInfo)))
				{
					//its fields are still handled, without a page break
					foreach (WebViewSplitFormField lField in lFields)
					{
						AddField(lBuilder, lField, aInfo, Skip);
					}
					continue;
				}
				// Page blocks separate steps. The fixed name and email questions come before any
				// page block, so they sit on the first page.
				if (!lFirstStep) lBuilder.Page();
				lFirstStep = false;
				foreach (WebViewSplitFormField lField in lFields)
				{
					AddField(lBuilder, lField, aInfo, Skip);
				}
			}

			//the consent to the terms and the privacy policy
			JObject lConsent = lBuilder.Question("consent", "q_consent", true, null, "lblFormConsentDefault");
			if (lConsent != null)
			{
				lConsent["terms"] = true;
				lConsent["privacy"] = true;
			}

			//features of the old form that the new module does not have
			if (aSource.Action != WebView.WebPageAction.MakeSalesProspect) Skip("makesmember");
			if (aSource.ItsmeEnabled) Skip("itsme");
			if (aSource.LogonAfter) Skip("logonafter");
			if (!aSource.NoEMail) Skip("mail");
			if (aSource.HasHtml) Skip("html");
			if ((aSource.PostFunction ?? string.Empty).Trim().Length > 0) Skip("procedure");
			if (lModel.CanMakeChildRegistration || aSource.Type == WebView.WebPageType.ChildRegistration) Skip("children");
			if (!string.IsNullOrWhiteSpace(lModel.RequiredFormPublicId)) Skip("requiredform");

			// A blank model title falls back to the page description, and the result is also the
			// draft name.
			string lTitle = string.IsNullOrWhiteSpace(lModel.Title) ? aSource.Name : lModel.Title.Trim();
			JObject lTree = new JObject
			{
				["v"] = 1,
				["title"] = lTitle,
				["lang"] = lBase,
				["blocks"] = lBuilder.Blocks
			};
			// langs and i18n are written only when at least one extra language survived the
			// filter; langs lists the base first.
			if (lLangs.Count > 0)
			{
				lTree["langs"] = new JArray(new[] { lBase }.Concat(lLangs));
				lTree["i18n"] = lBuilder.I18n;
			}

			// Every converted form is public and identified, whatever the old page allowed.
			FormSettings lSettings = new FormSettings()
			{
				Audiences = new List<string> { "public" },
				Anonymity = "identified",
				Action = aSource.Action == WebView.WebPageAction.MakeSalesProspect ? "lead" : null,
				Redirect = aSource.RedirectUrl
			};

			// Builder counts page breaks only, so one is added for the first page.
			return new WebPageFormDraft()
			{
				Name = lTitle,
				TreeJson = lTree.ToString(Formatting.None),
				SettingsJson = lSettings.ToJson(),
				Questions = lBuilder.Questions,
				Pages = lBuilder.Pages + 1,
				Skipped = lSkipped
			};
		}

		//fields the form cannot ask for, and info fields without a label, ask nothing
		private static bool Asks(WebViewSplitFormField aField, Func<int, WebPageFormInfoField> aInfo)
		{
			// Password, Club and IBAN never ask. An INFO_n field asks only when its label is
			// non-empty, and any other field name counts as asking.
			switch (aField.Field)
			{
				case "Password":
				case "Club":
				case "IBAN":
					return false;
			}
			int lNumber = InfoNumber(aField.Field);
			if (lNumber > 0)
			{
				WebPageFormInfoField lInfo = aInfo(lNumber);
				return (lInfo?.Label ?? string.Empty).Length > 0;
			}
			return true;
		}

		/// <summary>
		/// "INFO_7" gives 7, while "INFO_31", "INFO_x" or any other name give 0, which means not an
		/// info field.
		/// </summary>
		private static int InfoNumber(string aField)
		{
			if (aField == null || !aField.StartsWith("INFO_")) return 0;
			return int.TryParse(aField.Substring(5), out int lNumber) && lNumber >= 1 && lNumber <= 30 ? lNumber : 0;
		}

		//fixed options, with their labels per language
		private static readonly (string, Dictionary<string, string>)[] GenderOptions =
		{
			("male", new Dictionary<string, string> { { "nl", "Man" }, { "fr", "Homme" }, { "en", "Male" }, { "de", "Männlich" } }),
			("female", new Dictionary<string, string> { { "nl", "Vrouw" }, { "fr", "Femme" }, { "en", "Female" }, { "de", "Weiblich" } }),
			("other", new Dictionary<string, string> { { "nl", "Anders" }, { "fr", "Autre" }, { "en", "Other" }, { "de", "Divers" } })
		};

		/// <summary>
		/// Ids are language codes and labels are keyed by display language. Fixed uses the "en"
		/// label when a language is missing.
		/// </summary>
		private static readonly (string, Dictionary<string, string>)[] LanguageOptions =
		{
			("nl", new Dictionary<string, string> { { "nl", "Nederlands" }, { "fr", "Néerlandais" }, { "en", "Dutch" }, { "de", "Niederländisch" } }),
			("fr", new Dictionary<string, string> { { "nl", "Frans" }, { "fr", "Français" }, { "en", "French" }, { "de", "Französisch" } }),
			("en", new Dictionary<string, string> { { "nl", "Engels" }, { "fr", "Anglais" }, { "en", "English" }, { "de", "Englisch" } }),
			("de", new Dictionary<string, string> { { "nl", "Duits" }, { "fr", "Allemand" }, { "en", "German" }, { "de", "Deutsch" } })
		};

		/// <summary>
		/// Required means mandatory or mandatory-password. Each known field maps to a question
		/// type, a unique key, a member binding (or none) and a caption resource key.
		/// </summary>
		private static void AddField(Builder aBuilder, WebViewSplitFormField aField, Func<int, WebPageFormInfoField> aInfo, Action<string> aSkip)
		{
			bool lRequired = aField.Value == WebView.WebPageFieldAccessType.VisibleMandatory || aField.Value == WebView.WebPageFieldAccessType.VisibleMandatoryPassword;
			switch (aField.Field)
			{
				case "MobileNbr":
					aBuilder.Question("phone", "q_mobile", lRequired, "mobile", "LBLMOBILE");
					break;
				case "DoB":
					aBuilder.Question("date", "q_birth", lRequired, "birthDate", "LBLDAYOFBIRTH");
					break;
				// One address field becomes three questions, all sharing the same required flag.
				case "Address":
					aBuilder.Question("short", "q_street", lRequired, "street", "LBLADDRESS");
					aBuilder.Question("short", "q_zip", lRequired, "zip", "LBLZIP");
					aBuilder.Question("short", "q_city", lRequired, "city", "LBLCITY");
					break;
				case "Country":
					//asked, but not bound to a member field
					aBuilder.Question("short", "q_country", lRequired, null, "LBLCOUNTRY");
					aSkip("country");
					break;
				case "Gender":
					aBuilder.Fixed(aBuilder.Question("choice", "q_gender", lRequired, "gender", "BTNSEX"), GenderOptions);
					break;
				case "Language":
					aBuilder.Fixed(aBuilder.Question("choice", "q_language", lRequired, "language", "LBLLANGUAGE"), LanguageOptions);
					break;
				case "NationalID":
					aBuilder.Question("short", "q_nationalid", lRequired, "nationalId", "lblNationalId");
					break;
				case "Company":
					aBuilder.Question("short", "q_company", lRequired, "companyName", "lblcompanyname");
					break;
				case "Note":
					aBuilder.Question("long", "q_note", lRequired, null, "LBLMEMO");
					break;
				// The photo is asked as one image of at most 10 MB, and is still reported as
				// skipped.
				case "Picture":
					JObject lFile = aBuilder.Question("file", "q_photo", lRequired, null, "lblUploadPicture");
					if (lFile != null)
					{
						lFile["accept"] = "images";
						lFile["maxFiles"] = 1;
						lFile["maxMb"] = 10;
					}
					aSkip("picture");
					break;
				// These add no question, only a skip code.
				case "Password":
					aSkip("password");
					break;
				case "Club":
					aSkip("club");
					break;
				case "IBAN":
					aSkip("iban");
					break;
				// Only INFO_1 to INFO_30 with a non-blank label produce a question; other unknown
				// names add nothing.
				default:
					int lNumber = InfoNumber(aField.Field);
					if (lNumber == 0) break;
					WebPageFormInfoField lInfo = aInfo(lNumber);
					string lLabel = (lInfo?.Label ?? string.Empty).Trim();
					if (lLabel.Length == 0) break;
					string lKey = "q_info" + lNumber;
					string lBinding = "info" + lNumber;
					// Labels here are given directly, so these questions get no per-language
					// texts.
					switch (lInfo.Layout)
					{
						case MemberFieldLayout.Datebox:
							aBuilder.Question("date", lKey, lRequired, lBinding, null, lLabel);
							break;
						case MemberFieldLayout.Number:
							aBuilder.Question("number", lKey, lRequired, lBinding, null, lLabel);
							break;
						case MemberFieldLayout.Combobox:
						case MemberFieldLayout.CheckBox:
						case MemberFieldLayout.List:
						case MemberFieldLayout.MultiSelect:
							// Options are trimmed, with blanks and duplicates dropped.
							List<string> lOptions = (lInfo.Options ?? new List<string>()).Where(o => !string.IsNullOrWhiteSpace(o)).Select(o => o.Trim()).Distinct().ToList();
							// Example: a CheckBox field "Newsletter" without options becomes a
							// checkbox list with the single option o1 "Newsletter". A Combobox
							// without options becomes a short text bound to the field.
							if (lOptions.Count == 0 && lInfo.Layout == MemberFieldLayout.CheckBox) lOptions.Add(lLabel);
							if (lOptions.Count == 0)
							{
								aBuilder.Question("short", lKey, lRequired, lBinding, null, lLabel);
								break;
							}
							// CheckBox and MultiSelect allow several answers; Combobox and List
							// become a dropdown. Option ids run o1, o2 and so on in list order.
							bool lMulti = lInfo.Layout == MemberFieldLayout.CheckBox || lInfo.Layout == MemberFieldLayout.MultiSelect;
							JObject lChoice = aBuilder.Question(lMulti ? "checkboxes" : "dropdown", lKey, lRequired, null, null, lLabel);
							if (lChoice != null)
							{
								lChoice["opts"] = new JArray(lOptions.Select((o, i) => new JObject { { "id", "o" + (i + 1) }, { "label", o } }));
							}
							//the answer is not bound to the info field
							aSkip("infolist");
							break;
						default:
							aBuilder.Question("short", lKey, lRequired, lBinding, null, lLabel);
							break;
					}
					break;
			}
		}

		/// <summary>
		/// Holds the state of one conversion: the block list, the i18n texts, the id counter and
		/// the set of used keys.
		/// </summary>
		private sealed class Builder
		{
			private readonly Func<string, string, string> mText;
			private readonly string mBase;
			private readonly List<string> mLangs;
			/// <summary>
			/// A second Question with a key already here adds nothing and returns null; for
			/// example, Gender on two steps is asked once.
			/// </summary>
			private readonly HashSet<string> mKeys = new HashSet<string>();
			/// <summary>
			/// Starts at 0 and is shared by page and question blocks, so ids run b1, b2 and onward
			/// in block order.
			/// </summary>
			private int mSeq;

			public readonly JArray Blocks = new JArray();
			/// <summary>
			/// Shape is language → { blocks: { blockId: { label, opts } } }.
			/// </summary>
			public readonly JObject I18n = new JObject();
			public int Questions;
			public int Pages;

			/// <summary>
			/// Every extra language gets its entry up front, so Texts can cast without checking.
			/// </summary>
			public Builder(Func<string, string, string> aText, string aBase, List<string> aLangs)
			{
				mText = aText;
				mBase = aBase;
				mLangs = aLangs;
				foreach (string lLang in aLangs)
				{
					I18n[lLang] = new JObject { { "blocks", new JObject() } };
				}
			}

			private string Text(string aKey, string aLang)
			{
				return (mText(aKey, aLang) ?? string.Empty).Trim();
			}

			private JObject Texts(string aLang, string aId)
			{
				JObject lBlocks = (JObject)I18n[aLang]["blocks"];
				// The text object for a block is created the first time any of its texts is set.
				if (!(lBlocks[aId] is JObject lTexts)) lBlocks[aId] = lTexts = new JObject();
				return lTexts;
			}

			private JObject Block(string aType)
			{
				JObject lBlock = new JObject { { "id", "b" + (++mSeq) }, { "type", aType } };
				Blocks.Add(lBlock);
				return lBlock;
			}

			public void Page()
			{
				Block("page");
				Pages++;
			}

			/// <summary>
			/// Adds one question block and returns it, or null when the key is taken.
			/// </summary>
			public JObject Question(string aType, string aKey, bool aRequired, string aBind, string aLabelKey, string aLabel = null)
			{
				if (!mKeys.Add(aKey)) return null;
				JObject lBlock = Block(aType);
				lBlock["key"] = aKey;
				// A direct label is used as given; otherwise the caption in the base language is
				// used. If that text is empty, the resource key itself becomes the label, e.g.
				// "LBLZIP".
				string lLabel = aLabel ?? Text(aLabelKey, mBase);
				lBlock["label"] = lLabel.Length > 0 ? lLabel : aLabelKey;
				lBlock["req"] = aRequired;
				if (!string.IsNullOrEmpty(aBind)) lBlock["bind"] = aBind;
				// Per-language labels exist only for resource captions, and only where that
				// language has non-empty text.
				if (aLabel == null)
				{
					foreach (string lLang in mLangs)
					{
						string lText = Text(aLabelKey, lLang);
						if (lText.Length > 0) Texts(lLang, (string)lBlock["id"])["label"] = lText;
					}
				}
				Questions++;
				return lBlock;
			}

			/// <summary>
			/// Does nothing for a null block (duplicate key). Each option's base and per-language
			/// labels fall back to the "en" label, so every option needs an "en" entry.
			/// </summary>
			public void Fixed(JObject aBlock, (string Id, Dictionary<string, string> Labels)[] aOptions)
			{
				if (aBlock == null) return;
				aBlock["opts"] = new JArray(aOptions.Select(o => new JObject { { "id", o.Id }, { "label", o.Labels.TryGetValue(mBase, out string lLabel) ? lLabel : o.Labels["en"] } }));
				foreach (string lLang in mLangs)
				{
					JObject lOptions = new JObject();
					foreach ((string lId, Dictionary<string, string> lLabels) in aOptions)
					{
						lOptions[lId] = lLabels.TryGetValue(lLang, out string lText) ? lText : lLabels["en"];
					}
					Texts(lLang, (string)aBlock["id"])["opts"] = lOptions;
				}
			}
		}
	}
}
