/*
 * Fills one named placeholder inside a template text with a value taken from this member, its
 * subscriptions, its parent member, a given employee or a few server-side lookups. The method
 * first looks for the placeholder wrapped as @[NAME]@ and, if none is left, as [NAME], both
 * matched without regard to case. It computes the value in a large switch on the placeholder name,
 * splices it in, and searches the updated text again until neither form is found. Retention tokens
 * are cached in the mRetentionTokens field, so repeated retention placeholders on the same member
 * reuse one report.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using System.Net.Mail;
using System.Drawing.Imaging;
using Drabezo.TorveNo.DataLayer;
using Newtonsoft.Json.Linq;
using Drabezo.TorveNo.BusinessLayer.Forms;
using MailKit.Net.Smtp;
using MailKit;
using MimeKit;
using System.Runtime.InteropServices;
using System.CodeDom;
using Azure.Storage.Blobs.Models;
using Microsoft.WindowsAzure.Storage.Blob;
using System.Runtime.InteropServices.ComTypes;
using System.Reflection.Emit;
using DocumentFormat.OpenXml.Office2010.Excel;
using Drabezo.TorveNo.BusinessLayer.Retention;

namespace Drabezo.TorveNo.BusinessLayer
{
	public partial class Member : BaseImageEntity
	{
		/// <summary>
		/// Returns aText with every occurrence of aHolder replaced. The text search ignores case,
		/// but the switch compares aHolder exactly, so a name that is not already upper case
		/// reaches the default branch and is usually replaced by an empty string.
		/// </summary>
		string ReplaceInRtf(string aText, string aHolder, Employee aEmployee)
		{
			// True when the current match is the @[...]@ form; the splice below uses it to decide
			// whether to cut two or four extra characters.
			bool lFound = true;
			// The @-wrapped form is tried before the plain one because searching for [NAME] first
			// would match inside @[NAME]@ and leave the two @ signs behind.
			int nStartIndex = aText.ToUpper().IndexOf("@[" + aHolder.ToUpper() + "]@");
			if (nStartIndex < 0)
			{
				nStartIndex = aText.ToUpper().IndexOf("[" + aHolder.ToUpper() + "]");
				lFound = false;
			}

			// keep replacing holders until nothing is found anymore
			string lHolderValue = string.Empty;
			while (nStartIndex >= 0)
			{
				switch (aHolder ?? "")
				{
					case "GREETING":
						lHolderValue = GetGreeting(false);
						break;
					case "MEMBERFIRSTNAME":
						lHolderValue = Firstname;
						break;
					case "MEMBERNAME":
						lHolderValue = Name;
						break;
					case "MEMBERNATIONALID":
						lHolderValue = NationalId;
						break;
					case "MEMBERSEX":
					case "MEMBERGENDER":
						// Male and Female map to their own labels, Others to lblOthers, and any
						// other gender value to lblUnknown.
						if (Gender == GenderType.Male)
							lHolderValue = this.Translate("CHKMALE");
						else if (Gender == GenderType.Female)
							lHolderValue = this.Translate("CHKFEMALE");
						else
							lHolderValue = Gender == GenderType.Others ? this.Translate("lblOthers") : this.Translate("lblUnknown");
						break;
					case "MEMBERAGE":
						lHolderValue = Age.ToString();
						break;
					case "MEMBERADDRESS":
						lHolderValue = AddressLine;
						break;
					case "MEMBERCOUNTRY":
						lHolderValue = Country;
						break;
					case "MEMBERZIP":
						lHolderValue = Zip;
						break;
					case "MEMBERCITY":
						lHolderValue = City;
						break;
					case "MEMBERBIRTHDATE":
						lHolderValue = BirthDate.ToString("dd/MM/yyyy");
						break;
					case "MEMBERTELEPHONE":
						lHolderValue = TelephoneNumber;
						break;
					case "MEMBEREMAIL":
						lHolderValue = EmailAddress;
						break;
					case "MEMBERMOBILE":
						lHolderValue = MobileNumber;
						break;
					case "MEMBERNOTE":
						lHolderValue = Note;
						break;
					case "MEMBERVAT":
						lHolderValue = CompanyVAT;
						break;
					case "MEMBERCOMPANY":
						lHolderValue = CompanyName;
						break;
					case "MEMBERCREATEDBY":
						lHolderValue = CreatedBy;
						break;
					case "MEMBERACCOUNT":
						lHolderValue = IBAN;
						break;
					case "MEMBERDOM":
						lHolderValue = IncassoNumber;
						break;
					case "MEMBERBANK":
						lHolderValue = BIC;
						break;
					case "MEMBERBARCODE":
						lHolderValue = Barcode;
						break;
					case "MEMBERSINCE":
						lHolderValue = CreatedOn.ToString("dd/MM/yyyy");
						break;
					case "MEMBERLASTVISIT":
					case "MEMBERLASTVISITDATE":
						lHolderValue = LastVisit.ToString("dd/MM/yyyy");
						break;
					case "RETENTIONSTATUS":
					case "RETENTIONREASON":
					case "RETENTIONSCORE":
						// The retention report is built only on the first retention placeholder
						// for this member; later ones read the cached tokens.
						if (!mRetentionTokens.HasValue)
						{
							var lReport = new Retention.RetentionReport(this.ConnectedUser);
							// Days since the last visit are passed, or 0 when the last visit year
							// is 1901 or earlier, which is treated as never visited; for example,
							// today 10 March and last visit 1 March gives 9.
							mRetentionTokens = lReport.GetTokens(this.MemberId, this.LanguageId, this.RetentionStatusId, this.LastVisit.Year <= System.Convert.ToInt32("1901") ? 0 : (this.ConnectedUser.Today - this.LastVisit.Date).Days);
						}

						// The status falls back to RetentionStatus(LanguageId) when the tokens
						// carry no Retention text; score and reason fall back to an empty string.
						lHolderValue = aHolder == "RETENTIONSTATUS" ? mRetentionTokens?.Retention ?? this.RetentionStatus(this.LanguageId) : aHolder == "RETENTIONSCORE" ? mRetentionTokens?.Score ?? "" : mRetentionTokens?.Reason ?? "";
						break;
					case "MEMBERVISITS":
						lHolderValue = CountVisits.ToString();
						break;
					case "MEMBERPOINTS":
						lHolderValue = Points.ToString();
						break;
					case "MEMBERSUB":
						lHolderValue = CurrentSub;
						break;
					case "MEMBERSUBTYPE":
						// Gives an empty string when there is no current subscription or its type
						// is none of Subscription, VisitsLimited or Cost.
						lHolderValue = CurrentSubscription == null ? string.Empty : CurrentSubscription.SubscriptionType == SubType.Subscription ? Translate("lblSubscription") : CurrentSubscription.SubscriptionType == SubType.VisitsLimited ? Translate("lblTurnCard") : CurrentSubscription.SubscriptionType == SubType.Cost ? Translate("lblcost") : "";
						break;
					case "MEMBERCREDIT":
						lHolderValue = Credit.ToString();
						break;
					case "MEMBERSUBVALIDUNTIL":
						lHolderValue = SubscriptionValidUntil.ToString("dd/MM/yyyy");
						break;
					case "MEMBERSUBVALIDSTART":
					case "MEMBERSUBSTARTDATE":
						lHolderValue = SubscriptionValidStart.ToString("dd/MM/yyyy");
						break;
					case "MEMBERSUBPERIODSTART":
						lHolderValue = CurrentSubscription != null ? CurrentSubscription.PeriodStartDate.ToString("dd/MM/yyyy") : SubscriptionValidStart.ToString("dd/MM/yyyy");
						break;
					case "MEMBERSUBPERIODEND":
						// Uses the paid period end of the current subscription when there is one,
						// otherwise the subscription valid-until date.
						DateTime? lEndOfPeriodPaid = CurrentSubscription?.PeriodEndDate ?? (DateTime?)null;
						lHolderValue = lEndOfPeriodPaid == null ? SubscriptionValidUntil.ToString("dd/MM/yyyy") : lEndOfPeriodPaid.Value.ToString("dd/MM/yyyy");
						break;
					case "MEMBERVISITSLEFT":
						lHolderValue = VisitsLeft.ToString();
						break;
					case "MEMBERSUBPAYWAY":
						lHolderValue = ConnectedUser.PayMethods.SafeDescription(this.SubscriptionPayway);
						break;
					case "MEMBERSUBAMOUNT":
						lHolderValue = this.SubscriptionAmount.ToString();
						break;
					case "MEMBERSUBPRORATAAMOUNT":
						lHolderValue = SubscriptionProrataAmount.ToString();
						break;
					case "MEMBERSUBOPTIONAMOUNT":
						lHolderValue = SubscriptionOptionAmount.ToString();
						break;
					case "MEMBERSUBOPTIONSAMOUNT":
						lHolderValue = SubscriptionOptionAmount.ToString();
						break;
					case "MEMBERSUBTOTAL":
					case "MEMBERSUBTOTALAMOUNT":
						// Sum of base, prorata and option amounts; for example 30 + 5 + 10 gives
						// 45.
						lHolderValue = (SubscriptionAmount + SubscriptionProrataAmount + SubscriptionOptionAmount).ToString();
						break;
					case "MEMBERSUBREMAINDER":
						lHolderValue = this.SubscriptionRemainder.ToString();
						break;
					case "MEMBERALLREMAINDER":
						lHolderValue = get_GetRemainderAllSubscriptions(0).ToString();
						break;
					case "MEMBEROPENBALANCE":
						lHolderValue = this.Subscriptions.DueRemainder().ToString();
						break;
					case "MEMBERALLSUBAMOUNT":
						lHolderValue = get_GetSubAllAmounts(false).ToString();
						break;
					case "MEMBERALLSUBAMOUNTCURRENT":
						lHolderValue = get_GetSubAllAmounts(true).ToString();
						break;
					case "MEMBERALLSUBPAID":
						lHolderValue = GetSubAllPaid.ToString();
						break;
					case "MEMBERCOST1":
						// Each cost slot renders as empty when that slot is not available, for the
						// name, the amount and the remainder alike.
						lHolderValue = !Cost1Available ? "" : Cost1;
						break;
					case "MEMBERCOST1AMOUNT":
						lHolderValue = !Cost1Available ? "" : Cost1Amount.ToString();
						break;
					case "MEMBERCOST1REMAINDER":
						lHolderValue = !Cost1Available ? "" : Cost1Remainder.ToString();
						break;
					case "MEMBERCOST2":
						lHolderValue = !Cost2Available ? "" : Cost2;
						break;
					case "MEMBERCOST2AMOUNT":
						lHolderValue = !Cost2Available ? "" : Cost2Amount.ToString();
						break;
					case "MEMBERCOST2REMAINDER":
						lHolderValue = !Cost2Available ? "" : Cost2Remainder.ToString();
						break;
					case "MEMBERCOST3":
						lHolderValue = !Cost3Available ? "" : Cost3;
						break;
					case "MEMBERCOST3AMOUNT":
						lHolderValue = !Cost3Available ? "" : Cost3Amount.ToString();
						break;
					case "MEMBERCOST3REMAINDER":
						lHolderValue = !Cost3Available ? "" : Cost3Remainder.ToString();
						break;
					case "MEMBERLASTSUB":
						// A LastSubscriptionId of zero or less means there is no last subscription
						// to describe.
						lHolderValue =
							this.LastSubscriptionId <= 0
							? string.Empty
							: this.GetSubscription(this.LastSubscriptionId).Description;
						break;
					case "SUBSCRIPTIONSTOP":
						// Empty when there is no last stopped subscription.
						lHolderValue = LastStoppedSubscription?.Subscription.Description ?? string.Empty;
						break;
					case "SUBSCRIPTIONSTOPDATE":
						lHolderValue = LastStoppedSubscriptionDate?.ToString("dd/MM/yyyy") ?? string.Empty;
						break;
					case "MEMBERLASTVISITSLEFT":
						lHolderValue = LastSubscriptionVisitsLeft.ToString();
						break;
					case "MEMBERLASTSUBAMOUNT":
						lHolderValue = this.LastSubscriptionAmount.ToString();
						break;
					case "MEMBERLASTSUBPRORATAAMOUNT":
						lHolderValue = this.LastSubscriptionProrata.ToString();
						break;
					case "MEMBERLASTSUBOPTIONAMOUNT":
						lHolderValue = LastSubscriptionOption.ToString();
						break;
					case "MEMBERLASTSUBREMAINDER":
						lHolderValue = LastSubscriptionRemainder.ToString();
						break;
					case "MEMBERLASTSUBVALIDUNTIL":
						DateTime lLastValidUntil = LastSubscriptionValidUntil;
						// Dates in the year 2000 or earlier are treated as unset and render as
						// empty.
						lHolderValue = lLastValidUntil.Year <= 2000 ? string.Empty : lLastValidUntil.ToString("dd/MM/yyyy");
						break;
					case "MEMBERLASTSUBVALIDSTART":
						DateTime lLastValidStart = LastSubscriptionValidStart;
						lHolderValue = lLastValidStart.Year <= 2000 ? string.Empty : lLastValidStart.ToString("dd/MM/yyyy");
						break;
					case "MEMBERLASTSUBPAYWAY":
						lHolderValue = this.ConnectedUser.PayMethods.SafeDescription(this.SubscriptionPayway);
						break;
					case "MEMBERPARENTID":
						lHolderValue = this.ParentMemberId != null ? this.ParentMemberId.ToString() : "";
						break;
					case "MEMBERPARENTFIRSTNAME":
						// Each parent placeholder loads the parent member anew and disposes it
						// right after reading the one field; no parent id gives an empty string.
						if (this.ParentMemberId == null) lHolderValue = "";
						else
							using (var lParent = new Member(this.ConnectedUser, this.ParentMemberId.Value))
								lHolderValue = lParent.Firstname;
						break;
					case "MEMBERPARENTNAME":
						if (this.ParentMemberId == null) lHolderValue = "";
						else
							using (var lParent = new Member(this.ConnectedUser, this.ParentMemberId.Value))
								lHolderValue = lParent.Name;
						break;
					case "MEMBERPARENTNATIONALID":
						if (this.ParentMemberId == null) lHolderValue = "";
						else
							using (var lParent = new Member(this.ConnectedUser, this.ParentMemberId.Value))
								lHolderValue = lParent.NationalId;
						break;
					case "MEMBERPARENTADDRESS":
						if (this.ParentMemberId == null) lHolderValue = "";
						else
							using (var lParent = new Member(this.ConnectedUser, this.ParentMemberId.Value))
								lHolderValue = lParent.AddressLine;
						break;
					case "MEMBERPARENTZIP":
						if (this.ParentMemberId == null) lHolderValue = "";
						else
							using (var lParent = new Member(this.ConnectedUser, this.ParentMemberId.Value))
								lHolderValue = lParent.Zip;
						break;
					case "MEMBERPARENTCITY":
						if (this.ParentMemberId == null) lHolderValue = "";
						else
							using (var lParent = new Member(this.ConnectedUser, this.ParentMemberId.Value))
								lHolderValue = lParent.City;
						break;
					case "EMPLOYEENAME":
						// Without an employee the value keeps its initial empty string.
						if (aEmployee != null) lHolderValue = aEmployee.Name;
						break;
					case "EMPLOYEEFIRSTNAME":
						if (aEmployee != null) lHolderValue = aEmployee.FirstName;
						break;
					case "WEBSHOPOPENURL":
						lHolderValue = this.WebshopUnpaidUrl;
						break;
					case "WEBAUTOLOGONURL":
						lHolderValue = this.WebAutoLogonUrl;
						break;
					case "WEBSHOPURL":
						lHolderValue = this.WebshopUrl;
						break;
					case "TABLEBOOKERURL":
						lHolderValue = this.TableBookerUrl;
						break;
					case "HOMEWORKOUTURL":
						lHolderValue = this.HomeWorkOutUrl;
						break;
					case "COMMUNITYURL":
						lHolderValue = this.CommunityUrl;
						break;
					case "MEMBERTESTSURL":
						lHolderValue = this.MemberTestsUrl;
						break;
					case "MEMBERSTOPSUBSCRIPTIONSURL":
						lHolderValue = this.MemberStopSubscriptionUrl;
						break;
					case "CONFIRMEMAILADDRESSURL":
						lHolderValue = this.ConfirmEmailUrl(this.EmailAddress);
						break;
					case "CONFIRMMOBILEURL":
						lHolderValue = this.ConfirmMobileNumberUrl(this.MobileNumber);
						break;
					case "MEMBERNEXTDOMDATE":
						// Dates on or before 1 January 2000 count as unset, so nothing is assigned
						// and the placeholder is removed.
						if (NextSubscriptionIncassoDate > Convert.ToDateTime("2000/1/1"))
							lHolderValue = NextSubscriptionIncassoDate.ToString("dd/MM/yyyy");
						break;
					case "MEMBERNEXTDOMMONTH":
						if (NextSubscriptionIncassoDate > Convert.ToDateTime("2000/1/1"))
							lHolderValue = NextSubscriptionIncassoDate.ToString("MMMM");
						break;
					case "MEMBERNEXTDOMAMOUNT":
						decimal lNextAmount = NextSubscriptionIncassoAmount;
						// Zero or negative amounts leave the value empty.
						if (lNextAmount > 0)
							lHolderValue = lNextAmount.ToString();
						break;
					case "RESERVATIONSURL":
						lHolderValue = this.ReservationsUrl;
						break;
					case "E-INVOICEURL":
						lHolderValue = this.EInvoiceUrl;
						break;
					case "INVITEURL":
						// Replacing this placeholder also changes the member's invite status to
						// Invited, once per occurrence, before the link is built.
						this.SetInviteStatus(InviteStatusTypes.Invited);
						lHolderValue = this.InviteUrl(0);
						break;
					case "UNSUBSCRIBEURL":
						lHolderValue = this.UnsubscribeUrl;
						break;
					case "MEMBERSTATUS":
						lHolderValue = this.CheckInMessage;
						break;
					case "MEMBERID":
						int lHolderVatValue = MemberId;
						lHolderValue = lHolderVatValue.ToString();
						break;
					case "MEMBERMANDATEID":
						lHolderValue = this.SepaMandateId;
						break;
					case "MEMBERPASSWORD":
						lHolderValue = this.GetPasswordNotHashed();
						break;
					case "MEMBERNEWPASSWORD":
						lHolderValue = this.GetNewPassword();
						break;
					// Names matching no fixed case are handled by prefix; a name that fits none of
					// these prefixes, or fails a check, is replaced by an empty string.
					default:
						// set the value of a formula sql
						if (aHolder.StartsWith("F_SQL") && aHolder.All(ch => char.IsLetterOrDigit(ch) || ch == '_'))
						{
							// The name is only put into the SQL text after the check above allows
							// letters, digits and underscores alone; for example F_SQL_AGE for
							// member 42 gives select dbo.F_SQL_AGE(42).
							string lSql = string.Format("select dbo.{0}({1})", aHolder, MemberId);
							lHolderValue = this.ExecuteFormulaSQLString(lSql);
						}

						// set the value of a storedprocedure sql
						if (aHolder.StartsWith("SP_SQL"))
							lHolderValue = ExecuteSP(aHolder);

						if (aHolder.StartsWith("DOCUMENTURL_"))
						{
							// The prefix is stripped to leave the document group, so
							// DOCUMENTURL_CONTRACTS asks for the CONTRACTS group.
							String lDocumentGroup = aHolder.Replace("DOCUMENTURL_", "");
							lHolderValue = DocumentUrl(lDocumentGroup);
						}

						if (aHolder.StartsWith("FORMURL_"))
							lHolderValue = FormLinks.MemberFormUrl(this.ConnectedUser, this.OwnerId, this.MemberId, aHolder.Substring("FORMURL_".Length));

						// The ten-character MEMBERINFO prefix is followed by a one-based field
						// number; MEMBERINFO3 reads infoFields[2], and numbers outside 1 to
						// infoFields.Length are ignored.
						if (aHolder.StartsWith("MEMBERINFO", StringComparison.OrdinalIgnoreCase)
							&& int.TryParse(aHolder.Substring(10), out int infoNumber)
							&& infoNumber >= 1 && infoNumber <= this.infoFields.Length)
						{
							lHolderValue = this.infoFields[infoNumber - 1];
						}
						break;
				}

				// The cut length is the name plus its wrapping: two characters for [NAME], four
				// for @[NAME]@; for example MEMBERZIP (9 characters) removes 11 or 13 characters.
				if (!lFound)
					aText = aText.Substring(0, nStartIndex) + lHolderValue + aText.Substring(nStartIndex + aHolder.Length + 2);
				else
					aText = aText.Substring(0, nStartIndex) + lHolderValue + aText.Substring(nStartIndex + aHolder.Length + 4);

				// find next holder
				nStartIndex = aText.ToUpper().IndexOf("@[" + aHolder.ToUpper() + "]@");
				// Each search restarts from the start of the updated text, again preferring the
				// @-wrapped form, and sets lFound to match the form found.
				if (nStartIndex < 0)
				{
					nStartIndex = aText.ToUpper().IndexOf("[" + aHolder.ToUpper() + "]");
					lFound = false;
				}
				else
					lFound = true;
			}

			// When no occurrence was present the text comes back unchanged.
			return aText;
		}
	}
}
