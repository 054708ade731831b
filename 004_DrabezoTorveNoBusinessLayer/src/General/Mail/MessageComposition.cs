using Drabezo.TorveNo.BusinessLayer.Sales;
using Drabezo.TorveNo.DataLayer;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Net.Http;

namespace Drabezo.TorveNo.BusinessLayer.General.Mail
{
	/// <summary>
	/// Central use-case of the redesigned message composer: queue one composed
	/// message (subject, body, attachments, one or many recipients, one or
	/// many SMS numbers) through the outbox. Intentionally has no database
	/// access of its own - it drives the business objects only.
	/// </summary>
	public class MessageComposition : BusinessObject
	{
		public const int SmsMaxLength = 640;

		public MessageComposition(ConnectedUser aConnectedUser)
		{
			ConnectedUser = aConnectedUser;
		}

		private Club CurrentClub { get { return ConnectedUser.CurrentClub; } }
		private int CurrentClubId { get { return CurrentClub?.Id ?? 0; } }

		/// <summary>
		/// Resolves the sender address and the club that raised the mail.
		/// The club with the given owner id is used when it has an e-mail
		/// address; otherwise the current club, and otherwise the first
		/// active club. Without any usable address the current club's
		/// address and id are returned.
		/// </summary>
		public (string SenderMail, int OwnerClubId) HomeClubSender(int aHomeOwnerId)
		{
			Club current = CurrentClub;
			Club owner = aHomeOwnerId > 0 ? ConnectedUser.Clubs.FindByClubId(aHomeOwnerId) : null;
			// An address counts as usable only when it contains "@". An owner id of 0 or less
			// skips the lookup and falls back at once.
			if (owner == null || owner.Id <= 0 || !(owner.Email ?? string.Empty).Contains("@"))
			{
				owner = (current != null && current.Id > 0 && (current.Email ?? string.Empty).Contains("@"))
					? current
					: ConnectedUser.Clubs.GetFirstActiveClub;
			}
			if (owner == null || !(owner.Email ?? string.Empty).Contains("@"))
			{
				// The returned address may be empty or lack "@". CheckAddresses in the callers
				// then throws, and the row lands in Invalid instead of being queued.
				return (current?.Email ?? string.Empty, CurrentClubId);
			}
			return (owner.Email, owner.Id);
		}

		private string DefaultSender(ComposedMessage aMessage)
		{
			return aMessage.UseHomeClub ? HomeClubSender(0).SenderMail : (aMessage.From ?? string.Empty);
		}

		/// <summary>
		/// The club whose details fill in the club placeholders: the current
		/// club, unless the home club is used or there is no current club.
		/// </summary>
		private Club ReplaceClub(ComposedMessage aMessage)
		{
			// Null when the home club is used or there is no current club (id 0).
			return CurrentClubId > 0 && !aMessage.UseHomeClub ? CurrentClub : null;
		}

		private static int? TemplateId(ComposedMessage aMessage)
		{
			return aMessage.Template?.Id;
		}
		private static int? InvoiceIdOrNull(ComposedMessage aMessage)
		{
			// An InvoiceId of 0 means no invoice and goes to the outbox as null.
			return aMessage.InvoiceId != 0 ? (int?)aMessage.InvoiceId : null;
		}
		/// <summary>
		/// Replaces [INVOICEID] with the id of the linked invoice, or removes
		/// it when the message has no invoice.
		/// </summary>
		private static string InvoiceTokens(string aText, ComposedMessage aMessage)
		{
			// This goes by the Invoice object, not InvoiceId. With Invoice null the token is
			// removed even when InvoiceId is set.
			string lNumber = aMessage.Invoice != null ? aMessage.Invoice.Id.ToString() : string.Empty;
			return (aText ?? string.Empty).Replace("[INVOICEID]", lNumber);
		}

		private static void CheckAddresses(string aFrom, string aAddresses)
		{
			// MailAddress throws on a malformed or empty address. Callers catch this and list the
			// row as invalid.
			_ = new MailAddress(aFrom);
			foreach (string lAddress in (aAddresses ?? string.Empty).Split(';'))
			{
				if (lAddress.Trim().Length > 0) { _ = new MailAddress(lAddress.Trim()); }
			}
		}

		/// <summary>
		/// The outbox address of an SMS: the mobile number itself.
		/// </summary>
		private static string OutboxAddress(string aMobileNumber, ComposedMessage aMessage)
		{
			return aMobileNumber;
		}

		/// <summary>
		/// Moves the images embedded in the message body into place before
		/// the message is queued.
		/// </summary>
		private void HoistBodyImages(ComposedMessage aMessage)
		{
			if (aMessage != null)
			{
				aMessage.Body = MailBodyImages.HoistInlineImages(ConnectedUser, aMessage.Body);
			}
		}

		/// <summary>
		/// The subject and body for a member: when the message asks for the
		/// member's language and is based on a template, the template's texts
		/// for the member's language; otherwise the message's own texts.
		/// </summary>
		public (string Subject, string Body) TextsFor(Member aMember, ComposedMessage aMessage)
		{
			if (!aMessage.UseMemberLanguage || aMessage.Template == null || aMember == null)
			{
				return (aMessage.Subject, aMessage.Body);
			}
			string lLanguageId = aMember.LanguageId;
			// An empty member language falls back to the message's own texts.
			return !string.IsNullOrEmpty(lLanguageId)
				? (aMessage.Template.GetSubjectForLanguage(lLanguageId), aMessage.Template.GetMessageForLanguage(lLanguageId))
				: (aMessage.Subject, aMessage.Body);
		}

		/// <summary>
		/// Queues one e-mail per member. Members without a valid address are
		/// skipped; members that cannot be loaded or queued are listed in the
		/// outcome - the rest is still queued.
		/// </summary>
		public ComposedSendResult QueueForMembers(IList<int> aMemberIds, ComposedMessage aMessage, IProgress<int> aProgress = null)
		{
			HoistBodyImages(aMessage);
			ComposedSendResult lResult = new ComposedSendResult();
			// For a home-club message this is replaced per row below. QueueForAddresses still uses
			// it when neither invoice nor member gives an owner.
			string lFrom = DefaultSender(aMessage);
			Club lReplaceClub = ReplaceClub(aMessage);
			List<EmailAttachment> lAttachments = aMessage.Attachments;
			int lDone = 0;
			foreach (int lMemberId in aMemberIds)
			{
				// Counts rows before they are processed, skipped ones included, so the first
				// report is 1.
				if (aProgress != null) { aProgress.Report(++lDone); }
				Member lMember;
				try
				{
					lMember = new Member(ConnectedUser, lMemberId, true);
				}
				catch (Exception lEx)
				{
					ConnectedUser.InsertLoggingWarning($"Composer: member {lMemberId}: {lEx.Message}");
					// When the load fails, the member id is listed, since no address is known.
					lResult.Invalid.Add(lMemberId.ToString());
					continue;
				}
				// Disposes the member after each row, also when the row is skipped.
				using (lMember)
				{
					// Members without a valid address are skipped, not counted as invalid.
					if (!lMember.HasValidEmail) { continue; }
					try
					{
						string lRowFrom = lFrom;
						int lRowClubId = CurrentClubId;
						if (aMessage.UseHomeClub)
						{
							(lRowFrom, lRowClubId) = HomeClubSender(lMember.OwnerId);
						}
						CheckAddresses(lRowFrom, lMember.EmailAddress);
						(string lSubject, string lBody) = TextsFor(lMember, aMessage);
						string lMemberSubject = InvoiceTokens(lMember.ReplaceWithMemberInfo(lSubject, null, lReplaceClub), aMessage);
						string lMemberHtml = InvoiceTokens(lMember.ReplaceWithMemberInfo(lBody, ConnectedUser.CurrentEmployee, lReplaceClub), aMessage);
						// The same list variable goes by ref to every row, so whatever Add does to
						// it is what the next recipient receives.
						ConnectedUser.OutboxFactory.Add(lMemberSubject, lMemberHtml, lMember.EmailAddress, ref lAttachments, ComputerName, aMessage.SaveCopy, lMember.MemberId, lRowClubId, InvoiceIdOrNull(aMessage), lRowFrom, aMessage.EmployeeId, null, aMessage.SendOn, TemplateId(aMessage), aMessage.CC, aMessage.BCC, aMessage.Priority);
						lResult.Queued++;
					}
					catch (Exception lEx)
					{
						ConnectedUser.InsertLoggingWarning($"Composer: {lMember.EmailAddress}: {lEx.Message}");
						lResult.Invalid.Add(lMember.EmailAddress);
					}
				}
			}
			AfterQueue(false);
			return lResult;
		}

		/// <summary>
		/// Queues one e-mail per reservation holder, with the reservation's
		/// links filled in.
		/// </summary>
		public ComposedSendResult QueueForReservations(IList<Reservation> aReservations, ComposedMessage aMessage, IProgress<int> aProgress = null)
		{
			HoistBodyImages(aMessage);
			ComposedSendResult lResult = new ComposedSendResult();
			string lFrom = DefaultSender(aMessage);
			Club lReplaceClub = ReplaceClub(aMessage);
			List<EmailAttachment> lAttachments = aMessage.Attachments;
			int lDone = 0;
			foreach (Reservation lReservation in aReservations)
			{
				if (aProgress != null) { aProgress.Report(++lDone); }
				Member lMember = null;
				try
				{
					lMember = lReservation.Member;
					if (!lMember.HasValidEmail) { continue; }
					string lRowFrom = lFrom;
					int lRowClubId = CurrentClubId;
					if (aMessage.UseHomeClub)
					{
						(lRowFrom, lRowClubId) = HomeClubSender(lMember.OwnerId);
					}
					CheckAddresses(lRowFrom, lMember.EmailAddress);
					(string lSubject, string lBody) = TextsFor(lMember, aMessage);
					string lMemberSubject = lMember.ReplaceWithMemberInfo(lSubject, null, lReplaceClub);
					string lMemberHtml = lMember.ReplaceWithMemberInfo(lBody, ConnectedUser.CurrentEmployee, lReplaceClub);
					// Reservation mails always lose [INVOICEID] and queue a null invoice id.
					// Superlinks are filled after the member placeholders.
					lMemberSubject = lReservation.ReplaceSuperlinks(lMemberSubject).Replace("[INVOICEID]", string.Empty);
					lMemberHtml = lReservation.ReplaceSuperlinks(lMemberHtml).Replace("[INVOICEID]", string.Empty);
					ConnectedUser.OutboxFactory.Add(lMemberSubject, lMemberHtml, lMember.EmailAddress, ref lAttachments, ComputerName, aMessage.SaveCopy, lMember.MemberId, lRowClubId, null, lRowFrom, aMessage.EmployeeId, null, aMessage.SendOn, TemplateId(aMessage), aMessage.CC, aMessage.BCC, aMessage.Priority, null, lReservation.CalendarId, lReservation.Id);
					lResult.Queued++;
				}
				catch (Exception lEx)
				{
					ConnectedUser.InsertLoggingWarning($"Composer: reservation {lReservation.Id}: {lEx.Message}");
					// Falls back to the member id when the reservation's member could not be read.
					lResult.Invalid.Add(lMember?.EmailAddress ?? lReservation.MemberId.ToString());
				}
			}
			AfterQueue(false);
			return lResult;
		}

		/// <summary>
		/// Queues one e-mail (or SMS) per sale target.
		/// </summary>
		public ComposedSendResult QueueForSales(IList<Drabezo.TorveNo.BusinessLayer.Sales.Sale> aSales, ComposedMessage aMessage, bool aSms, IProgress<int> aProgress = null)
		{
			// SMS bodies carry no images, so hoisting is skipped.
			if (!aSms) { HoistBodyImages(aMessage); }
			ComposedSendResult lResult = new ComposedSendResult();
			List<EmailAttachment> lAttachments = aMessage.Attachments;
			int lDone = 0;
			foreach (Drabezo.TorveNo.BusinessLayer.Sales.Sale lSale in aSales)
			{
				if (aProgress != null) { aProgress.Report(++lDone); }
				if (aSms)
				{
					string lMobile = lSale.MobileNumber ?? string.Empty;
					// Numbers of 4 characters or fewer are skipped without a trace. QueueSms uses
					// a limit of fewer than 4.
					if (lMobile.Length > 4)
					{
						try
						{
							string lSmsFrom = aMessage.From ?? string.Empty;
							int lSmsRowClubId = CurrentClubId;
							if (aMessage.UseHomeClub)
							{
								(lSmsFrom, lSmsRowClubId) = HomeClubSender(lSale.OwnerId);
							}
							string lText = lSale.ReplaceWithMemberInfo(aMessage.Body, ConnectedUser.CurrentEmployee);
							// Here the cut comes after substitution, so the queued SMS is never
							// longer than SmsMaxLength.
							if (lText.Length > SmsMaxLength) { lText = lText.Substring(0, SmsMaxLength); }
							ConnectedUser.OutboxFactory.Add(string.Empty, lText, OutboxAddress(lMobile, aMessage), aMessage.SaveCopy, 0, lSmsRowClubId, InvoiceIdOrNull(aMessage), lSmsFrom, null, lSale.Id, aMessage.SendOn, TemplateId(aMessage), aMessage.CC, aMessage.BCC, aMessage.Priority);
							lResult.Queued++;
						}
						catch (Exception lEx)
						{
							ConnectedUser.InsertLoggingWarning($"Composer: lead {lSale.Id}: {lEx.Message}");
							lResult.Invalid.Add(lMobile);
						}
					}
					continue;
				}
				if (!lSale.HasValidEmail) { continue; }
				try
				{
					string lRowFrom = aMessage.From ?? string.Empty;
					int lSaleRowClubId = CurrentClubId;
					if (aMessage.UseHomeClub)
					{
						(lRowFrom, lSaleRowClubId) = HomeClubSender(lSale.OwnerId);
					}
					CheckAddresses(lRowFrom, lSale.EmailAddress);
					string lSubject = lSale.ReplaceWithMemberInfo(aMessage.Subject, ConnectedUser.CurrentEmployee);
					string lHtml = lSale.ReplaceWithMemberInfo(aMessage.Body, ConnectedUser.CurrentEmployee);
					ConnectedUser.OutboxFactory.Add(lSubject, lHtml, lSale.EmailAddress, ref lAttachments, ComputerName, aMessage.SaveCopy, 0, lSaleRowClubId, InvoiceIdOrNull(aMessage), lRowFrom, null, lSale.Id, aMessage.SendOn, TemplateId(aMessage), aMessage.CC, aMessage.BCC, aMessage.Priority);
					lResult.Queued++;
				}
				catch (Exception lEx)
				{
					ConnectedUser.InsertLoggingWarning($"Composer: {lSale.EmailAddress}: {lEx.Message}");
					lResult.Invalid.Add(lSale.EmailAddress);
				}
			}
			AfterQueue(aSms);
			return lResult;
		}

		/// <summary>
		/// Queues e-mails to typed addresses. An address of a known member
		/// gets that member's reference and placeholders. When the addresses
		/// belong to club employees, the outbox gets the employee reference
		/// as well (EMPLOYEEID).
		/// </summary>
		public ComposedSendResult QueueForAddresses(string aTo, ComposedMessage aMessage, IProgress<int> aProgress = null)
		{
			HoistBodyImages(aMessage);
			ComposedSendResult lResult = new ComposedSendResult();
			string lFrom = DefaultSender(aMessage);
			Club lReplaceClub = ReplaceClub(aMessage);
			List<EmailAttachment> lAttachments = aMessage.Attachments;
			string[] lAddresses = (aTo ?? string.Empty).Split(';');
			try
			{
				_ = new MailAddress(lFrom);
				// Only the sender and the first non-empty address are checked up front. An empty
				// list reaches new MailAddress(""), which throws, so the whole list is rejected
				// and nothing is queued.
				_ = new MailAddress(lAddresses.FirstOrDefault(t => t.Trim().Length > 0)?.Trim() ?? string.Empty);
			}
			catch (Exception lEx)
			{
				ConnectedUser.InsertLoggingWarning($"Composer: {lFrom} / {aTo}: {lEx.Message}");
				lResult.ListRejected = true;
				return lResult;
			}
			// Employee e-mail addresses resolve to their id (EMPLOYEEID reference)
			List<Employee> lEmployees = aMessage.ToEmployees ? ConnectedUser.Employees.ToList() : null;
			int lDone = 0;
			foreach (string lRawAddress in lAddresses)
			{
				if (aProgress != null) { aProgress.Report(++lDone); }
				string lAddress = lRawAddress.Trim();
				if (lAddress.Length == 0) { continue; }
				try
				{
					_ = new MailAddress(lAddress);
					int lMemberId = 0;
					Member lMember = null;
					int? lEmployeeId = aMessage.EmployeeId;
					string lSubject = aMessage.Subject;
					string lHtml = aMessage.Body;
					if (aMessage.ToEmployees)
					{
						// The stored address is trimmed and compared ignoring case. Without a
						// match, the message's own EmployeeId stays.
						Employee lEmployee = lEmployees.FirstOrDefault(e => string.Equals((e.EmailAddress ?? string.Empty).Trim(), lAddress, StringComparison.OrdinalIgnoreCase));
						if (lEmployee != null) { lEmployeeId = lEmployee.EmployeeId; }
					}
					else
					{
						// A message that carries a member uses that member's
						// reference and placeholders
						if (aMessage.Member != null) { lMember = aMessage.Member; lMemberId = lMember.MemberId; }
						// A failed lookup or an id of 0 or less leaves no member, and the address
						// is still queued.
						if (lMemberId == 0)
						{
							// Otherwise the member is looked up by the e-mail address
							try
							{
								lMember = new Member(ConnectedUser, lAddress, IdType.Email);
								lMemberId = lMember.MemberId;
								if (lMemberId <= 0) { lMember = null; }
							}
							catch (Exception)
							{
								lMember = null;
								lMemberId = 0;
							}
						}
					}
					string lRowFrom = lFrom;
					int lAddressRowClubId = CurrentClubId;
					// An invoice's owner takes precedence over the member's owner. With neither,
					// lFrom and the current club id stay, even for a home-club message.
					if (aMessage.UseHomeClub && aMessage.Invoice != null)
					{
						(lRowFrom, lAddressRowClubId) = HomeClubSender(aMessage.Invoice.OwnerId);
					}
					else if (aMessage.UseHomeClub && lMember != null)
					{
						(lRowFrom, lAddressRowClubId) = HomeClubSender(lMember.OwnerId);
					}
					// Without a member, member placeholders stay in the text as typed; only
					// [INVOICEID] is handled below.
					if (lMember != null)
					{
						(string lSubject0, string lBody0) = TextsFor(lMember, aMessage);
						lSubject = lMember.ReplaceWithMemberInfo(lSubject0, null, lReplaceClub);
						lHtml = lMember.ReplaceWithMemberInfo(lBody0, ConnectedUser.CurrentEmployee, lReplaceClub);
					}
					lSubject = InvoiceTokens(lSubject, aMessage);
					lHtml = InvoiceTokens(lHtml, aMessage);
					ConnectedUser.OutboxFactory.Add(lSubject, lHtml, lAddress, ref lAttachments, ComputerName, aMessage.SaveCopy, lMemberId, lAddressRowClubId, InvoiceIdOrNull(aMessage), lRowFrom, lEmployeeId, null, aMessage.SendOn, TemplateId(aMessage), aMessage.CC, aMessage.BCC, aMessage.Priority);
					lResult.Queued++;
				}
				catch (Exception lEx)
				{
					ConnectedUser.InsertLoggingWarning($"Composer: {lAddress}: {lEx.Message}");
					lResult.Invalid.Add(lAddress);
				}
			}
			AfterQueue(false);
			return lResult;
		}

		/// <summary>
		/// Queues SMS messages, one per target. Member targets substitute
		/// member placeholders, employee targets employee placeholders;
		/// other numbers get the text as it is.
		/// </summary>
		public ComposedSendResult QueueSms(IList<ComposedSmsTarget> aTargets, ComposedMessage aMessage, IProgress<int> aProgress = null)
		{
			ComposedSendResult lResult = new ComposedSendResult();
			string lBodySource = aMessage.Body ?? string.Empty;
			// The cut is taken before placeholders are filled in, so the 640 limit applies to the
			// template text, not to the text that is queued.
			if (lBodySource.Length > SmsMaxLength) { lBodySource = lBodySource.Substring(0, SmsMaxLength); }
			// True when the body, with @[MEMBERNAME]@ and @[MEMBERFIRSTNAME]@ removed, still holds
			// an "@[" placeholder. "Hi @[MEMBERFIRSTNAME]@" gives false. It is worked out once
			// from the cut text and passed to every Member load below.
			bool lNeedFirstName = lBodySource.Replace("@[MEMBERNAME]@", string.Empty).Replace("@[MEMBERFIRSTNAME]@", string.Empty).Contains("@[");
			int lDone = 0;
			foreach (ComposedSmsTarget lTarget in aTargets)
			{
				if (aProgress != null) { aProgress.Report(++lDone); }
				string lAddress = (lTarget.Address ?? string.Empty).Trim();
				// Targets shorter than 4 characters are skipped and not listed as invalid.
				if (lAddress.Length < 4) { continue; }
				try
				{
					string lBody = lBodySource;
					if (lTarget.Replace == ComposedSmsReplace.Member && lTarget.MemberId > 0)
					{
						using (Member lMember = new Member(ConnectedUser, lTarget.MemberId, lNeedFirstName))
						{
							lBody = lMember.ReplaceWithMemberInfo(lBodySource);
						}
					}
					else if (lTarget.Replace == ComposedSmsReplace.Employee && (lTarget.EmployeeId ?? 0) > 0)
					{
						Employee lEmployee = new Employee(ConnectedUser, lTarget.EmployeeId.Value);
						lBody = lEmployee.ReplaceWithEmployeeInfo(lBodySource);
					}
					OutboxFactory.QueueResult lSmsResult = ConnectedUser.OutboxFactory.QueueMessage(lBody, OutboxAddress(lAddress, aMessage), CurrentClubId, string.Empty, aMessage.SaveCopy, lTarget.MemberId, 0, lTarget.EmployeeId, aMessage.SendOn, aMessage.Priority, null, aMessage.UseHomeClub, aMessage.CheckSmsDailyLimit);
					// Results other than Success and DailyLimitReached are neither counted nor
					// listed as invalid.
					if (lSmsResult == OutboxFactory.QueueResult.Queued) { lResult.Queued++; }
					else if (lSmsResult == OutboxFactory.QueueResult.DailyLimitReached) { lResult.DailyLimited++; }
				}
				catch (Exception lEx)
				{
					ConnectedUser.InsertLoggingWarning($"Composer: {lAddress}: {lEx.Message}");
					lResult.Invalid.Add(lAddress);
				}
			}
			AfterQueue(true);
			return lResult;
		}

		/// <summary>
		/// Maximum of recipients for a selection SMS (parameter
		/// SMS_API_KEY_MAX, 2500 when not set); null when the club has no
		/// SMS API key.
		/// </summary>
		public int? SmsSelectionLimit()
		{
			string lApiKey = GetParameterValue("SMS_API_KEY", CurrentClubId) ?? string.Empty;
			// A key of at least 2 characters is needed. A missing or unparsable maximum gives
			// 2500.
			return lApiKey.Length > 1
				? (int.TryParse(GetParameterValue("SMS_API_KEY_MAX", CurrentClubId) ?? string.Empty, out int lMax) ? lMax : 2500)
				: (int?)null;
		}

		/// <summary>
		/// Refreshes the outbox display after queueing: for SMS when the club
		/// has an SMS API key, for e-mail when the club's group policy asks so.
		/// </summary>
		private void AfterQueue(bool aSms)
		{
			// Refresh failures are only logged, because the messages are already queued by then.
			try
			{
				if (aSms)
				{
					if ((GetParameterValue("SMS_API_KEY", CurrentClubId) ?? string.Empty).Length > 0)
					{
						ConnectedUser.RefreshMyTorveNo("OUTBOX");
					}
					return;
				}
				string lGroupPolicy = GetParameterValue("club_group_policy", CurrentClubId) ?? string.Empty;
				// Only the fourth character (index 3) is checked, so "1102" refreshes and "110"
				// does not.
				if (lGroupPolicy.Length > 3 && lGroupPolicy.Substring(3, 1) == "2")
				{
					ConnectedUser.RefreshMyTorveNo("OUTBOX");
				}
			}
			catch (Exception lEx)
			{
				ConnectedUser.InsertLoggingWarning($"Composer: refresh outbox: {lEx.Message}");
			}
		}

		/// <summary>
		/// The language ids of the language versions per template. Empty when
		/// the language versions are not available.
		/// </summary>
		public Dictionary<int, List<string>> LanguagesPerTemplate()
		{
			try
			{
				return ConnectedUser.EmailTemplates.GetLanguageIdsPerTemplate();
			}
			catch (Exception lEx)
			{
				ConnectedUser.InsertLoggingWarning($"Language versions not available: {lEx.Message}");
				return new Dictionary<int, List<string>>();
			}
		}

		/// <summary>
		/// The language ids of a template's language versions, sorted.
		/// </summary>
		public List<string> LanguageVersionsOf(Template aTemplate)
		{
			if (aTemplate == null) { return new List<string>(); }
			try
			{
				return aTemplate.GetLanguageVersions().Select(v => v.LangId).Where(l => !string.IsNullOrEmpty(l)).OrderBy(l => l).ToList();
			}
			catch (Exception lEx)
			{
				ConnectedUser.InsertLoggingWarning($"Language versions not available: {lEx.Message}");
				return new List<string>();
			}
		}

		/// <summary>
		/// Adds a new favourite (a template of its own) from a concept,
		/// including the attachments as the favourite's own editable list.
		/// </summary>
		public Template AddFavourite(string aSubject, string aBody, TemplateType aType, IList<EmailAttachment> aAttachments)
		{
			string lSubject = aSubject ?? string.Empty;
			// Names longer than 50 characters become the first 47 plus "...", so 50 characters. A
			// 60-character subject gives a 50-character name.
			string lName = lSubject.Length > 50 ? lSubject.Substring(0, 47) + "..." : lSubject;
			// Inserted first to obtain the template, then filled and saved with Update below.
			Template lTemplate = ConnectedUser.EmailTemplates.InsertTemplate(lName, 0, aType, 0, string.Empty, string.Empty, 0);
			lTemplate.Subject = lSubject;
			lTemplate.Message = aBody ?? string.Empty;
			// SMS favourites get no files. SaveFavourite stores files whatever the type.
			if (aType != TemplateType.SMS)
			{
				SaveFavouriteFiles(lTemplate, aAttachments);
			}
			lTemplate.Update();
			ConnectedUser.EmailTemplates.Refresh();
			return lTemplate;
		}

		/// <summary>
		/// Saves the composer concept over an existing favourite.
		/// </summary>
		public void SaveFavourite(Template aTemplate, string aSubject, string aBody, TemplateType aType, IList<EmailAttachment> aAttachments)
		{
			aTemplate.Subject = aSubject ?? string.Empty;
			aTemplate.Message = aBody ?? string.Empty;
			aTemplate.Type = aType;
			SaveFavouriteFiles(aTemplate, aAttachments);
			aTemplate.Update();
			ConnectedUser.EmailTemplates.Refresh();
			ConnectedUser.RefreshMyTorveNo("EMAILTEMPLATE");
		}

		/// <summary>
		/// Stores (or clears) the attachment list of a favourite.
		/// </summary>
		private void SaveFavouriteFiles(Template aTemplate, IList<EmailAttachment> aAttachments)
		{
			EmailFileFactory lFactory = new EmailFileFactory(ConnectedUser);
			// Old files are deleted first and FileId is cleared, so an empty or null list leaves
			// the favourite without attachments.
			if (aTemplate.FileId != null)
			{
				lFactory.DeleteByFileId((int)aTemplate.FileId);
			}
			aTemplate.FileId = null;
			// Attachments without content are dropped.
			List<EmailAttachment> lAttachments = aAttachments?.Where(a => a.Content != null && a.Content.Length > 0).ToList();
			if (lAttachments == null || lAttachments.Count == 0) { return; }
			int lNewFileId = lFactory.SelectNextFileId();
			// Files of one favourite share one file id and are numbered from 1 in list order.
			int lField = 1;
			foreach (EmailAttachment lAttachment in lAttachments)
			{
				string lFileName = string.IsNullOrWhiteSpace(lAttachment.FileName) ? "attachment" : lAttachment.FileName;
				lFactory.Insert(lNewFileId, lField++, lFileName, lAttachment.Content);
			}
			aTemplate.FileId = lNewFileId;
		}

		/// <summary>
		/// Imports the template library of the user's culture from the cloud
		/// source into a new "Import" folder, keeping the folder tree.
		/// </summary>
		public void ImportCloudTemplates()
		{
			string lUrl = (ConnectedUser.CultureId == "FR" ? "https://templates-fr.example" : "https://templates-nl.example") + "/api/general/getemails?token=YOUR_TEMPLATE_TOKEN";
			string lText;
			using (HttpClient lClient = new HttpClient())
			{
				// Blocks the calling thread until the whole library has been read.
				lText = lClient.GetStringAsync(lUrl).GetAwaiter().GetResult();
			}
			// A body of "null" gives an empty list. The Import folder is still created, just
			// empty.
			List<CloudTemplate> lList = JsonConvert.DeserializeObject<List<CloudTemplate>>(lText) ?? new List<CloudTemplate>();
			Template lFolder = ConnectedUser.EmailTemplates.InsertTemplate("Import", 0, TemplateType.Folder, 0, string.Empty, string.Empty, 0);
			ImportChildren(lList, 0, lFolder.Id);
			ConnectedUser.EmailTemplates = null;
		}
		private void ImportChildren(List<CloudTemplate> aData, int aParentId, int aFolderId)
		{
			int lOrder = 0;
			// Root rows have ParentId 0. The order restarts at 0 in each folder.
			foreach (CloudTemplate lRow in aData.Where(x => x.ParentId == aParentId))
			{
				// MessageType is cast directly, so its numbers must match TemplateType's values.
				Template lTemplate = ConnectedUser.EmailTemplates.InsertTemplate(lRow.Description, lOrder++, (TemplateType)lRow.MessageType, aFolderId, lRow.Subject, lRow.Message, 0);
				// Only rows of type 1 are descended into. The new template's id becomes the parent
				// folder of their children.
				if (lRow.MessageType == 1)
				{
					ImportChildren(aData, lRow.Id, lTemplate.Id);
				}
			}
		}
		private sealed class CloudTemplate
		{
			public int Id { get; set; }
			public int ParentId { get; set; }
			public string Subject { get; set; }
			public string Description { get; set; }
			public string Message { get; set; }
			public int MessageType { get; set; }
		}
	}
}
