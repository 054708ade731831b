/*
 * Opens the modal compose window, set up for e-mail or SMS, for members, employees, sales leads,
 * reservations, bills, invoices, sent items and templates. The public entry points fall back to
 * the application's connected user when none is passed, load the business records, test recipients
 * with simple address and number-length checks, and mostly warn and return false when no usable
 * recipient remains. Recipients are joined into one ';'-separated string, and SMS recipients are
 * also handed to the window as ComposedSmsTarget lists. Show runs the dialog and reports its Sent
 * flag, so most methods return whether the user actually sent. Loading steps set a wait cursor and
 * reset it in finally blocks.
 */
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.General.Mail;
using Drabezo.Utilities.General;
using System.Linq;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Input;

namespace TorveNo
{
	public static class MessageComposer
	{
		/// <summary>
		/// Null when the running Application is not an App or has no connected user; every entry
		/// point then returns without opening anything.
		/// </summary>
		public static ConnectedUser CurrentUser => (System.Windows.Application.Current as App)?.ConnectedUser;

		public static event System.Action MessageSent;

		/// <summary>
		/// Subscriber exceptions are logged under "Mail" instead of reaching the caller. A handler
		/// that throws stops the handlers after it in the invocation list.
		/// </summary>
		internal static void RaiseMessageSent()
		{
			try
			{
				MessageSent?.Invoke();
			}
			catch (System.Exception e)
			{
				DebugLog.Warn("MessageSent: " + e.Message, "Mail");
			}
		}

		/// <summary>
		/// Blocks until the modal window closes. The result is the window's Sent flag, so closing
		/// without sending gives false. A null window also gives false.
		/// </summary>
		private static bool Show(ComposeWindow aWindow)
		{
			if (aWindow == null) return false;
			aWindow.ShowDialog();
			return aWindow.Sent;
		}

		private static bool IsMailAddress(string aText)
		{
			return !string.IsNullOrEmpty(aText) && aText.Length > 4 && aText.Contains("@") && aText.Contains(".");
		}

		/// <summary>
		/// Keeps only '+' and the digits 0–9, so "+1 (555) 010-99" becomes "+155501099". Null input
		/// gives an empty string, which callers then reject through their length &gt; 4 tests.
		/// </summary>
		private static string Digits(string aNumber)
		{
			return new string((aNumber ?? string.Empty).Where(c => ("+0123456789").IndexOf(c) >= 0).ToArray());
		}

		/// <summary>
		/// Checks only MessageKind.Sms; every other kind passes. If reading the limit throws, the
		/// failure is logged and the send is allowed. A null limit means there is no cap. With a
		/// limit of 50 and 51 targets, the user is warned and false is returned.
		/// </summary>
		private static bool WithinSmsLimit(Window aOwner, ConnectedUser aUser, MessageKind aKind, int aCount)
		{
			if (aKind != MessageKind.Sms) return true;
			int? lMax;

			try
			{
				lMax = new MessageComposition(aUser).SmsSelectionLimit();
			}
			catch (System.Exception ex)
			{
				DebugLog.Warn("bericht: sms-limiet: " + ex.Message, "Mail");
				return true;
			}

			if (!lMax.HasValue || aCount <= lMax.Value) return true;
			MessageDialog.Warn(aOwner, $"Max number of SMS is set to {lMax.Value}, please contact your system administrator to allow for more messages to be sent.");
			return false;
		}

		/// <summary>
		/// When aMemberId is 0 or less, no member is loaded and only aAddress is used. An explicit
		/// aAddress takes precedence over the member's own e-mail or mobile number. Any kind other
		/// than Email takes the SMS path.
		/// </summary>
		public static bool ToMember(Window aOwner, ConnectedUser aUser, int aMemberId, MessageKind aKind = MessageKind.Email, string aAddress = null, IEnumerable<EmailAttachment> aAttachments = null)
		{
			if (aUser == null) aUser = CurrentUser;
			if (aUser == null) return false;
			Member lMember = null;

			if (aMemberId > 0)
			{
				try
				{
					// The cursor is reset in the finally block, so a failed member load cannot
					// leave the wait cursor showing.
					Mouse.OverrideCursor = Cursors.Wait;
					lMember = new Member(aUser, aMemberId, true, 0);
				}
				catch (System.Exception ex)
				{
					MessageDialog.Warn(aOwner, ex.Message);
					return false;
				}
				finally
				{
					Mouse.OverrideCursor = null;
				}
			}

			if (aKind == MessageKind.Email)
			{
				string email = (aAddress ?? lMember?.EmailAddress ?? string.Empty).Trim();

				if (!IsMailAddress(email))
				{
					MessageDialog.Warn(aOwner, T.Get("msgInvalidEmail"));
					return false;
				}

				// With a member, the window is tied to that member. Without one, it opens as a
				// plain address compose.
				ComposeWindow window = lMember != null ? ComposeWindow.ForMember(aOwner, aUser, email, lMember) : (ComposeWindow.ForAddresses(aOwner, aUser, email, false, null, null));
				// lMember can only be null here when Digits gets null and returns "", so the
				// length test below also guards the lMember.MemberId access.
				string mobile = Digits(lMember?.MobileNumber);

				if (mobile.Length > 4)
				{
					window.SmsTargets = new List<ComposedSmsTarget> { new ComposedSmsTarget { Address = mobile, MemberId = lMember.MemberId, Replace = ComposedSmsReplace.Member } };
					window.SmsCheckDailyLimit = true;
				}
				if (aAttachments != null)
				{
					foreach (EmailAttachment a in aAttachments) window.AddAttachment(a.FileName, a.Content, a.InvoiceId);
				}
				return Show(window);
			}

			// On this path the number is only trimmed, not passed through Digits, so separators
			// such as spaces stay in the address and count toward the length test.
			string number = (aAddress ?? lMember?.MobileNumber ?? string.Empty).Trim();

			if (number.Length <= 4)
			{
				MessageDialog.Warn(aOwner, T.Get("msgInvalidMobile"));
				return false;
			}

			ComposeWindow w = (ComposeWindow.ForAddresses(aOwner, aUser, number, true, null, null));
			// Single-recipient SMS windows are opened with Priority and the daily-limit check
			// switched on.
			w.Priority = true;
			w.SmsCheckDailyLimit = true;
			w.SmsTargets = new List<ComposedSmsTarget> { new ComposedSmsTarget { Address = number, MemberId = lMember?.MemberId ?? 0, Replace = lMember != null ? ComposedSmsReplace.Member : ComposedSmsReplace.None } };

			return Show(w);
		}

		/// <summary>
		/// Each bill opens its own modal window in turn, so the next bill waits until the previous
		/// window closes. The result of ToMember is not used.
		/// </summary>
		public static void ForBills(Window aOwner, ConnectedUser aUser, IEnumerable<(int billId, int memberId)> aBills)
		{
			if (aUser == null) aUser = CurrentUser;
			if (aUser == null || aBills == null) return;

			foreach ((int id, int memberId) in aBills)
			{
				// Bill ids of 0 or less are skipped without a warning. Bills without a member get
				// a warning and are skipped.
				if (id <= 0) continue;

				if (memberId <= 0)
				{
					MessageDialog.Warn(aOwner, T.Or("msgbillhasnomember", "Deze rekening staat niet op een lid, er is geen e-mailadres."));
					continue;
				}

				bool lEmailOk;

				try
				{
					using (Member m = new Member(aUser, memberId, false, 0))
					{
						// A ';' in the address means the field holds several addresses, and the
						// bill is then refused. A load failure is logged and treated as an invalid
						// address.
						lEmailOk = m.HasValidEmail && !m.EmailAddress.Contains(";");
					}
				}
				catch (System.Exception ex)
				{
					DebugLog.Warn("bericht: rekening " + id + ": " + ex.Message, "Mail");
					lEmailOk = false;
				}
				if (!lEmailOk)
				{
					MessageDialog.Warn(aOwner, T.Get("msgInvalidEmail"));
					continue;
				}

				byte[] pdf;
				Mouse.OverrideCursor = Cursors.Wait;
				// An exception from the PDF call is not caught here, so it leaves ForBills and the
				// remaining bills are not processed. The finally block still resets the cursor.
				try
				{
					pdf = TorveNo.Helpers.BillReceipt.Pdf(aUser, id);
				}
				finally
				{
					Mouse.OverrideCursor = null;
				}

				List<EmailAttachment> attachments;
				// A missing or empty PDF still opens the window, just without an attachment. Bill
				// 17 otherwise gets "bill_17.pdf".
				if (pdf == null || pdf.Length == 0)
				{
					attachments = null;
				}
				else
				{
					attachments = new List<EmailAttachment>();
					attachments.Add(new EmailAttachment { FileName = "bill_" + id + ".pdf", Content = pdf });
				}

				ToMember(aOwner, aUser, memberId, MessageKind.Email, null, attachments);
			}
		}

		/// <summary>
		/// A thin wrapper: with aMemberId 0, ToMember uses aAddress alone and opens an address-only
		/// e-mail.
		/// </summary>
		public static bool ToAddress(Window aOwner, ConnectedUser aUser, string aAddress, int aMemberId = 0)
		{
			return ToMember(aOwner, aUser, aMemberId, MessageKind.Email, aAddress);
		}

		public static bool ToMembers(Window aOwner, ConnectedUser aUser, IEnumerable<int> aMemberIds, MessageKind aKind = MessageKind.Email)
		{
			if (aUser == null) aUser = CurrentUser;
			if (aUser == null) return false;
			// Drops ids of 0 or less and duplicates, so {3, 0, 3, 7} becomes {3, 7}. An empty
			// result warns "no rows selected".
			List<int> ids = (aMemberIds ?? System.Linq.Enumerable.Empty<int>()).Where(i => i > 0).Distinct().ToList();

			if (ids.Count == 0)
			{
				MessageDialog.Warn(aOwner, T.Get("msgNoRowsSelected"));
				return false;
			}

			List<int> emailed = new List<int>();
			string to = string.Empty;
			List<ComposedSmsTarget> smsTargets = new List<ComposedSmsTarget>();
			// Tracks the numbers already added, so two members sharing a mobile number give one
			// SMS target that carries the first member's id.
			HashSet<string> smsAdded = new HashSet<string>();

			Mouse.OverrideCursor = Cursors.Wait;
			try
			{
				foreach (int id in ids)
				{
					try
					{
						using (Member m = new Member(aUser, id, false, 0))
						{
							string each = m.EmailAddress ?? string.Empty;

							if (IsMailAddress(each))
							{
								bool wasGood = false;

								foreach (string raw in each.Split(';'))
								{
									string clean = new string(raw.Where(c => c > 0x1F).ToArray()).Trim();
									if (clean.Length == 0) continue;

									try
									{
										new System.Net.Mail.MailAddress(clean);
										to += clean + ";";
										wasGood = true;
									}
									catch (System.FormatException) { }
								}

								// A member counts as e-mailed when at least one part of its
								// address validated. Addresses shared across members are not
								// deduplicated in the To string.
								if (wasGood) emailed.Add(m.MemberId);
							}

							string number = Digits(m.MobileNumber);
							if (number.Length > 4 && smsAdded.Add(number)) smsTargets.Add(new ComposedSmsTarget { Address = number, MemberId = m.MemberId, Replace = ComposedSmsReplace.Member });
						}
					}
					catch (System.Exception ex)
					{
						// A member that fails to load is logged and left out; the rest of the
						// selection continues.
						DebugLog.Warn("bericht: lid " + id + ": " + ex.Message, "Mail");
					}
				}
			}
			finally
			{
				Mouse.OverrideCursor = null;
			}

			if (aKind == MessageKind.Email)
			{
				if (emailed.Count == 0)
				{
					MessageDialog.Warn(aOwner, T.Get("msgInvalidEmail"));
					return false;
				}

				ComposeWindow window = ComposeWindow.ForMemberIds(aOwner, aUser, emailed, to, false);
				// Members with numbers are also offered as SMS targets in the e-mail window,
				// without switching the daily-limit check on.
				if (smsTargets.Count > 0) window.SmsTargets = smsTargets;
				return Show(window);
			}

			if (smsTargets.Count == 0)
			{
				MessageDialog.Warn(aOwner, T.Get("msgInvalidMobile"));
				return false;
			}
			// The selection size is checked against the SMS limit before the window opens. Only
			// this method calls WithinSmsLimit.
			if (!WithinSmsLimit(aOwner, aUser, aKind, smsTargets.Count)) return false;
			// Member ids come from the deduplicated targets, and addresses are joined with
			// trailing separators, for example "+155501099;+155501100;".
			ComposeWindow w = ComposeWindow.ForMemberIds(aOwner, aUser, smsTargets.Select(t => t.MemberId).Distinct().ToList(), string.Concat(smsTargets.Select(t => t.Address + ";")), true);
			w.SmsTargets = smsTargets;
			w.SmsCheckDailyLimit = false;
			return Show(w);
		}

		public static bool ToEmployee(Window aOwner, ConnectedUser aUser, int aEmployeeId, MessageKind aKind = MessageKind.Email, string aAddress = null)
		{
			if (aUser == null) aUser = CurrentUser;
			if (aUser == null || aEmployeeId <= 0) return false;
			Employee employee;

			try
			{
				employee = new Employee(aUser, aEmployeeId);
			}
			catch (System.Exception ex)
			{
				MessageDialog.Warn(aOwner, ex.Message);
				return false;
			}

			// The SMS target is built before branching. In e-mail mode aAddress is the e-mail
			// address, so the target uses the employee's own mobile. In SMS mode aAddress replaces
			// it.
			string number = (aKind == MessageKind.Email ? employee.MobileNumber : (aAddress ?? employee.MobileNumber)) ?? string.Empty;
			ComposedSmsTarget target = new ComposedSmsTarget { Address = number.Trim(), EmployeeId = aEmployeeId, Replace = ComposedSmsReplace.Employee };

			if (aKind == MessageKind.Email)
			{
				string email = (aAddress ?? employee.EmailAddress ?? string.Empty).Trim();

				// This path validates with ClubUtilities.IsValidEmail, where the other paths use
				// the local IsMailAddress test.
				if (!ClubUtilities.IsValidEmail(email))
				{
					MessageDialog.Warn(aOwner, T.Get("msgInvalidEmail"));
					return false;
				}

				ComposeWindow window = ComposeWindow.ForEmployee(aOwner, aUser, email, employee);
				if (target.Address.Length > 4)
				{
					window.SmsTargets = new List<ComposedSmsTarget> { target };
					window.SmsCheckDailyLimit = true;
				}
				return Show(window);
			}

			if (target.Address.Length <= 4)
			{
				MessageDialog.Warn(aOwner, T.Get("msgInvalidMobile"));
				return false;
			}

			ComposeWindow w = ComposeWindow.ForEmployee(aOwner, aUser, target.Address, employee);
			w.Priority = true;
			w.SmsCheckDailyLimit = true;
			w.SmsTargets = new List<ComposedSmsTarget> { target };
			return Show(w);
		}

		public static bool ToEmployees(Window aOwner, ConnectedUser aUser, IEnumerable<int> aEmployeeIds, MessageKind aKind = MessageKind.Email)
		{
			if (aUser == null) aUser = CurrentUser;
			if (aUser == null) return false;
			List<int> ids = (aEmployeeIds ?? System.Linq.Enumerable.Empty<int>()).Where(i => i > 0).Distinct().ToList();

			if (ids.Count == 0)
			{
				MessageDialog.Warn(aOwner, T.Get("msgNoRowsSelected"));
				return false;
			}

			string to = string.Empty;
			List<ComposedSmsTarget> targets = new List<ComposedSmsTarget>();

			foreach (int id in ids)
			{
				Employee employee;

				try
				{
					// Uses the user's loaded employee list first and loads the record only when
					// FindById returns null. No wait cursor is shown in this loop.
					employee = aUser.Employees.FindById(id) ?? new Employee(aUser, id);
				}
				catch (System.Exception ex)
				{
					DebugLog.Warn("bericht: medewerker " + id + ": " + ex.Message, "Mail");
					continue;
				}

				string email = (employee.EmailAddress ?? string.Empty).Trim();

				// Only single addresses are accepted. The To string is searched for "email;" so
				// the same address is not added twice.
				if (IsMailAddress(email) && !email.Contains(";") && !to.Contains(email + ";"))
				{
					try
					{
						new System.Net.Mail.MailAddress(email);
						to += email + ";";
					}
					catch (System.FormatException) { }
				}

				string number = (employee.MobileNumber ?? string.Empty).Trim();
				if (number.Length > 4)
				{
					// Numbers are only trimmed, not passed through Digits or deduplicated, and
					// targets get ComposedSmsReplace.None.
					targets.Add(new ComposedSmsTarget { Address = number, EmployeeId = id, Replace = ComposedSmsReplace.None });
				}
			}

			if (aKind == MessageKind.Email)
			{
				if (to.Length == 0)
				{
					MessageDialog.Warn(aOwner, T.Get("msgInvalidEmail"));
					return false;
				}

				ComposeWindow window = ComposeWindow.ForAddresses(aOwner, aUser, to, false, null, null);
				window.IsEmployeeList = true;
				if (targets.Count > 0) window.SmsTargets = targets;
				return Show(window);
			}

			if (targets.Count == 0)
			{
				MessageDialog.Warn(aOwner, T.Get("msgInvalidMobile"));
				return false;
			}
			ComposeWindow w = ComposeWindow.ForAddresses(aOwner, aUser, string.Concat(targets.Select(t => t.Address + ";")), true, null, null);
			w.IsEmployeeList = true;
			w.SmsTargets = targets;
			w.SmsCheckDailyLimit = false;
			return Show(w);
		}

		public static bool ToSales(Window aOwner, ConnectedUser aUser, IEnumerable<int> aSaleIds, MessageKind aKind = MessageKind.Email)
		{
			if (aUser == null) aUser = CurrentUser;
			if (aUser == null) return false;
			List<int> ids = (aSaleIds ?? System.Linq.Enumerable.Empty<int>()).Where(i => i > 0).Distinct().ToList();

			if (ids.Count == 0)
			{
				MessageDialog.Warn(aOwner, T.Get("msgNoRowsSelected"));
				return false;
			}

			List<Drabezo.TorveNo.BusinessLayer.Sales.Sale> keep = new List<Drabezo.TorveNo.BusinessLayer.Sales.Sale>();

			Mouse.OverrideCursor = Cursors.Wait;
			try
			{
				foreach (int id in ids)
				{
					try
					{
						Drabezo.TorveNo.BusinessLayer.Sales.Sale lead = new Drabezo.TorveNo.BusinessLayer.Sales.Sale(aUser, id);
						// Leads are kept by the test for the requested kind: a valid e-mail, or a
						// raw mobile number longer than 4 characters. Leads that fail to load are
						// logged and skipped.
						if (aKind == MessageKind.Email ? lead.HasValidEmail : (lead.MobileNumber ?? string.Empty).Length > 4) keep.Add(lead);
					}
					catch (System.Exception ex)
					{
						DebugLog.Warn("bericht: lead " + id + ": " + ex.Message, "Mail");
					}
				}
			}
			finally
			{
				Mouse.OverrideCursor = null;
			}

			if (keep.Count == 0)
			{
				MessageDialog.Warn(aOwner, T.Get(aKind == MessageKind.Email ? "msgInvalidEmail" : "msgInvalidMobile"));
				return false;
			}

			// The final flag tells ForSales to compose SMS for any kind other than Email.
			return Show(ComposeWindow.ForSales(aOwner, aUser, keep, aKind != MessageKind.Email));
		}

		public static bool ToReservations(Window aOwner, ConnectedUser aUser, IEnumerable<Reservation> aReservations)
		{
			if (aUser == null) aUser = CurrentUser;
			if (aUser == null) return false;
			// Cancelled reservations and those without a member are removed. If none remain, the
			// method returns false without a warning.
			List<Reservation> reservations = (aReservations ?? System.Linq.Enumerable.Empty<Reservation>()).Where(r => !r.Cancelled && r.MemberId > 0).ToList();

			if (reservations.Count == 0)
			{
				return false;
			}
			return Show(ComposeWindow.ForReservations(aOwner, aUser, reservations));
		}

		public static void AfterActivityCancelled(Window aOwner, ConnectedUser aUser, CalendarItem aItem, int aBookedCount)
		{
			if (aUser == null) aUser = CurrentUser;
			if (aUser == null || aItem == null || aBookedCount <= 0) return;

			// Nothing is sent unless the user confirms the question built from the booked count.
			if (!MessageDialog.Ask(aOwner, ClubUtilities.ResolvePlural(T.Get("msgSendMsgCancelAllPersons", aBookedCount, "", ""), aBookedCount))) return;

			bool lSms;
			// SMS goes out only when the user has an SMS provider and the calendar group's
			// CancelSendSMS flag is not set. If reading the group throws, the provider result
			// stands.
			try { lSms = aUser.HasSMSProvider; } catch { lSms = false; }
			try { if (lSms && aItem.CalendarGroup.CancelSendSMS) lSms = false; }
			catch (System.Exception ex) { DebugLog.Warn("bericht: send_cancel_sms: " + ex.Message, "Mail"); }

			string smsList = string.Empty;
			string mailList = string.Empty;
			string cardList = string.Empty;
			List<ComposedSmsTarget> smsTargets = new List<ComposedSmsTarget>();
			List<int> cardDone = new List<int>();
			int cardNr = 1;
			Reservation first = null;

			Mouse.OverrideCursor = Cursors.Wait;
			try
			{
				foreach (Reservation r in aItem.Reservations)
				{
					if (r.Cancelled) continue;
					if (first == null) first = r;

					try
					{
						using (Member lMember = new Member(aUser, r.MemberId, true, 0))
						{
							string number = lMember.MobileNumber ?? string.Empty;

							// The tests number.Length > 3 and number.Length < 4 cover every
							// length. A member with a number of 3 characters or fewer and no valid
							// e-mail goes on the card list. cardDone keeps a member who is booked
							// twice from being listed twice.
							if (lSms && number.Length > 3) smsList += number + ";";

							if (lMember.HasValidEmail)
							{
								mailList += lMember.EmailAddress + ";";
							}
							else if (number.Length < 4 && !cardDone.Contains(lMember.MemberId))
							{
								cardDone.Add(lMember.MemberId);
								// Entries are numbered from 1, for example "1. Name", one per
								// line.
								cardList += $"{cardNr}. {lMember.FullName}{System.Environment.NewLine}";
								cardNr++;
							}

							// Every loaded member becomes an SMS target, even when the number is
							// empty or too short for the SMS list.
							smsTargets.Add(new ComposedSmsTarget { Address = number, MemberId = lMember.MemberId, Replace = ComposedSmsReplace.Member });
						}
					}
					catch (System.Exception ex)
					{
						DebugLog.Warn("bericht: geannuleerde reservatie " + r.Id + ": " + ex.Message, "Mail");
					}
				}
			}
			finally
			{
				Mouse.OverrideCursor = null;
			}

			// Returns when every reservation was cancelled. Later steps read first's description
			// and start time.
			if (first == null) return;

			// The card list is shown only when SMS is in use. Opening the member window happens
			// only when OpenMemberWindow has a handler assigned, starting with the first listed
			// member.
			if (cardList.Length > 0 & lSms)
			{
				MessageDialog.Info(aOwner, T.Get("msgInvalidMobile"), cardList);
				ShellLinks.OpenMemberWindow?.Invoke(cardDone[0], cardDone);
			}

			string cancelledEvent = first.Description + " " + first.StartTime.ToString("dd-MM-yyyy H:mm");
			string body = T.Get("msgReservationCancelled", cancelledEvent, "", "");

			try
			{
				// The club description is appended only when the message text has not been
				// customised.
				if (!aUser.LanguageResources.IsCustom("msgReservationCancelled")) body += System.Environment.NewLine + (aUser.CurrentClub?.Description ?? string.Empty);
			}
			catch (System.Exception ex)
			{
				DebugLog.Warn("bericht: vertaling: " + ex.Message, "Mail");
			}

			// The SMS window and the e-mail window open one after the other, each modal. Their
			// Sent results are not used.
			if (lSms && smsList.Length > 0)
			{
				ComposeWindow window = ComposeWindow.ForAddresses(aOwner, aUser, smsList, true, body, null);
				window.SmsTargets = smsTargets;
				window.SmsCheckDailyLimit = true;
				Show(window);
			}

			if (mailList.Length > 0)
			{
				string subject = T.Get("LBLCANCELLED") + ": " + cancelledEvent;
				string template = body;

				try
				{
					int templateId = aItem.MemberCancellationEmailId;
					// The item's cancellation template replaces the default subject and body only
					// when its id is positive and the user's templates contain it. If a lookup
					// throws, the defaults are kept.
					if (templateId > 0 && aUser.EmailTemplates.Contains(templateId))
					{
						Template email = aUser.EmailTemplates.FindById(templateId);
						subject = aItem.ReplaceSuperlinks(email.Subject);
						template = aItem.ReplaceSuperlinks(email.Message);
					}
				}
				catch (System.Exception ex)
				{
					DebugLog.Warn("bericht: annuleringssjabloon: " + ex.Message, "Mail");
				}

				ComposeWindow window = ComposeWindow.ForAddresses(aOwner, aUser, mailList, false, template, subject);
				window.Priority = true;
				Show(window);
			}
		}

		/// <summary>
		/// An async method: PDF rendering runs off the UI thread through Task.Run, and the compose
		/// window opens after the await resumes.
		/// </summary>
		public static async System.Threading.Tasks.Task<bool> ForInvoice(Window aOwner, ConnectedUser aUser, int aInvoiceId, string aEmail = null, byte[] aPdf = null)
		{
			if (aUser == null) aUser = CurrentUser;
			if (aUser == null || aInvoiceId <= 0) return false;
			Drabezo.TorveNo.BusinessLayer.Invoice invoice;

			try
			{
				invoice = new Drabezo.TorveNo.BusinessLayer.Invoice(aUser, aInvoiceId);
			}
			catch (System.Exception ex)
			{
				MessageDialog.Warn(aOwner, ex.Message);
				return false;
			}

			// An explicit aEmail is written onto the loaded invoice object before validation.
			// Addresses containing ';' are refused.
			if (aEmail != null) invoice.Email = aEmail;
			string email = invoice.Email;

			if (!IsMailAddress(email) || email.Contains(";"))
			{
				MessageDialog.Warn(aOwner, T.Get("msgInvalidEmail"));
				return false;
			}

			byte[] pdf = aPdf;
			if (pdf == null)
			{
				string by = aUser.CurrentEmployee?.FullName ?? string.Empty;
				Mouse.OverrideCursor = Cursors.Wait;
				try
				{
					// A rendering failure is logged, and pdf stays null. The user is then warned
					// below, but the window still opens without an attachment.
					pdf = await System.Threading.Tasks.Task.Run(() => invoice.GetReportPDF(by));
				}
				catch (System.Exception ex)
				{
					DebugLog.Warn("bericht: factuur-pdf: " + ex.Message, "Mail");
				}
				finally
				{
					Mouse.OverrideCursor = null;
				}
			}

			ComposeWindow window = ComposeWindow.ForInvoice(aOwner, aUser, invoice);

			window.UseInvoiceTemplate(invoice);

			string name;

			// If reading TypeName throws, the name falls back to "Invoice", giving for example
			// "Invoice_42.pdf".
			try
			{
				name = invoice.TypeName;
			}
			catch
			{
				name = "Invoice";
			}

			if (pdf != null && pdf.Length > 0)
			{
				window.AddAttachment(name + "_" + invoice.Id + ".pdf", pdf, invoice.Id);
			}
			else
			{
				MessageDialog.Warn(aOwner, T.Get("msgNotFound", "PDF", "", ""));
			}

			return Show(window);
		}

		public static async System.Threading.Tasks.Task<bool> ForInvoices(Window aOwner, ConnectedUser aUser, IEnumerable<int> aInvoiceIds)
		{
			if (aUser == null) aUser = CurrentUser;
			if (aUser == null) return false;
			List<int> ids = (aInvoiceIds ?? System.Linq.Enumerable.Empty<int>()).Where(i => i > 0).Distinct().ToList();

			if (ids.Count == 0)
			{
				MessageDialog.Warn(aOwner, T.Get("msgNoRowsSelected"));
				return false;
			}

			string by = aUser.CurrentEmployee?.FullName ?? string.Empty;
			Mouse.OverrideCursor = Cursors.Wait;
			string to;
			Drabezo.TorveNo.BusinessLayer.Invoice first;
			List<(int id, byte[] pdf)> rendered;
			ComposeWindow window;

			try
			{
				// The recipient comes only from the first invoice, and it is not validated here.
				// That invoice is loaded again inside the rendering pass.
				first = await System.Threading.Tasks.Task.Run(() => new Drabezo.TorveNo.BusinessLayer.Invoice(aUser, ids[0]));
				to = first.Email;
				// Any load or rendering exception aborts the whole batch with a warning. A partial
				// set of attachments is never shown.
				rendered = await System.Threading.Tasks.Task.Run(() => ids.Select(id => (id, pdf: new Drabezo.TorveNo.BusinessLayer.Invoice(aUser, id).GetReportPDF(by))).ToList());
			}
			catch (System.Exception ex)
			{
				MessageDialog.Warn(aOwner, ex.Message);
				return false;
			}
			finally
			{
				Mouse.OverrideCursor = null;
			}

			window = ComposeWindow.ForAddresses(aOwner, aUser, to, false, null, null);

			window.UseInvoiceTemplate(first);
			foreach ((int id, byte[] pdf) in rendered)
			{
				// Empty PDFs are skipped without a warning. Invoice 42 becomes "42.pdf".
				if (pdf != null && pdf.Length > 0) window.AddAttachment(id + ".pdf", pdf, id);
			}

			return Show(window);
		}

		public static bool Resend(Window aOwner, ConnectedUser aUser, SentItem aItem)
		{
			if (aUser == null) aUser = CurrentUser;
			if (aUser == null || aItem == null) return false;

			ComposeWindow window = ComposeWindow.ForSentItem(aOwner, aUser, aItem);

			string address = aItem.RecipientAddress ?? string.Empty;

			// An address without '@' is treated as an SMS list. "+155501099; ;+155501100" yields
			// two targets, and member ids of 0 or less are stored as 0.
			if (!address.Contains("@"))
			{
				window.SmsTargets = address.Split(';').Select(a => a.Trim()).Where(a => a.Length > 0).Select(a => new ComposedSmsTarget { Address = a, MemberId = aItem.MemberId > 0 ? aItem.MemberId : 0 }).ToList();
				window.SmsCheckDailyLimit = true;
			}

			return Show(window);
		}

		/// <summary>
		/// Loads the sent item, warns on failure, and otherwise continues as the overload that
		/// takes an item.
		/// </summary>
		public static bool Resend(Window aOwner, ConnectedUser aUser, int aSentItemId)
		{
			if (aUser == null) aUser = CurrentUser;
			if (aUser == null) return false;
			SentItem item;

			try
			{
				item = new SentItem(aUser, aSentItemId);
			}
			catch (System.Exception ex)
			{
				MessageDialog.Warn(aOwner, ex.Message);
				return false;
			}
			return Resend(aOwner, aUser, item);
		}

		public static bool Forward(Window aOwner, ConnectedUser aUser, int aSentItemId)
		{
			if (aUser == null) aUser = CurrentUser;
			if (aUser == null) return false;
			SentItem item;

			try
			{
				item = new SentItem(aUser, aSentItemId);
			}
			catch (System.Exception ex)
			{
				MessageDialog.Warn(aOwner, ex.Message);
				return false;
			}

			ComposeWindow window = ComposeWindow.ForSentItem(aOwner, aUser, item);
			// Clears the recipients so the user enters new ones. No SMS targets are set.
			window.txtTo.Text = string.Empty;
			return Show(window);
		}

		public static bool EditTemplate(Window aOwner, ConnectedUser aUser, int aTemplateId)
		{
			if (aUser == null) aUser = CurrentUser;
			if (aUser == null || aTemplateId <= 0) return false;
			ComposeWindow window;

			try
			{
				window = ComposeWindow.ForTemplate(aOwner, aUser, aTemplateId);
			}
			catch (System.Exception ex)
			{
				MessageDialog.Warn(aOwner, ex.Message);
				return false;
			}

			if (window == null)
			{
				MessageDialog.Warn(aOwner, T.Get("msgNotFound", aTemplateId.ToString(), "", ""));
				return false;
			}
			// Uses ShowDialog directly because the result here is TemplateSaved, not the Sent flag
			// that Show returns.
			window.ShowDialog();
			return window.TemplateSaved;
		}

		public static bool Favourites(Window aOwner, ConnectedUser aUser)
		{
			if (aUser == null) aUser = CurrentUser;
			// Short-circuit evaluation means Maintain is never called when no user is available.
			return aUser != null && MessageTemplatesWindow.Maintain(aOwner, aUser);
		}
	}
}
