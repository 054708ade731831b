using System;
using System.Collections.Generic;
using System.Linq;

using Drabezo.TorveNo.BusinessLayer.Sales;

namespace Drabezo.TorveNo.BusinessLayer {
	/// <summary>The result of booking a trial, a widget of kind Trial. Ok with the registration back when it went through.</summary>
	public sealed class WebWidgetTrialOutcome {
		public bool Ok { get; set; }
		/// <summary>booked, waitlisted, full, off, name, email, gone, notrial, closed, known, planned, used or failed.</summary>
		public string Code { get; set; } = "";
		public string Message { get; set; } = "";
		public int SaleId { get; set; }
		/// <summary>Whether the booker has a valid e-mail address.</summary>
		public bool Mailed { get; set; }

		internal static WebWidgetTrialOutcome Fail(string aCode, string aMessage = "") {
			return new WebWidgetTrialOutcome {
				Code = aCode,
				Message = aMessage ?? "",
			};
		}
	}

	/// <summary>
	/// Logic of a widget of kind Trial: a visitor of the website books a free lesson in a calendar group that
	/// takes lead bookings, and is registered as a lead.
	/// </summary>
	public static class WebWidgetTrial {

		/// <summary>The source given to the leads and reservations of the widget.</summary>
		public const string LeadSource = "Website";


		#region Methods (public)
		/// <summary>Whether the widget of the trial is open and draws on a calendar group that takes lead bookings.</summary>
		public static bool IsOpen(ConnectedUser aUser, WebWidget aWidget) {
			if (aWidget == null || aWidget.Kind != WebWidgetKind.Trial) {
				return false;
			}
			var group = aWidget.CalendarGroup;
			if (group == null || !group.AllowsLeadBookings) {
				return false;
			}
			// A group owner that is not among the user's clubs falls back to the current club for
			// the sales check.
			var calendarGroupOwner = (aUser.Clubs.FindByClubId(group.OwnerId) ?? aUser.CurrentClub);
			return calendarGroupOwner != null && calendarGroupOwner.AllowSales;
		}

		/// <summary>The activities a guest may not book as a trial.</summary>
		public static List<int> ClosedActivityIds(ConnectedUser aUser) {
			return aUser.Activities.Where(a => !a.AllowLeads).Select(a => a.Id).ToList();
		}

		/// <summary>
		/// Reserves the trial for a booker: finds the lead by phone and e-mail, adds him if he is not there and
		/// books the lesson for him. Or puts him on the waitlist if the lesson is full and the group has one.
		/// <paramref name="aWaitlist"/> for a lesson that is not full books a place instead.
		/// </summary>
		/// <param name="aUser">The user that registers the booking.</param>
		/// <param name="aWidget">The widget.</param>
		/// <param name="aCalId">The calendar entry, checked once more because the page may have gone stale.</param>
		public static WebWidgetTrialOutcome Book(ConnectedUser aUser, WebWidget aWidget, int aCalId, string aFirstName, string aLastName, string aEmail, string aPhone, bool aWaitlist, string aLanguageId) {
			if (!IsOpen(aUser, aWidget)) {
				return WebWidgetTrialOutcome.Fail("off");
			}
			var group = aWidget.CalendarGroup;
			var groupOwner = group.OwnerId;
			//Clip to the lengths the database holds.
			var firstName = Clip(aFirstName, 50);
			var lastName = Clip(aLastName, 50);
			var email = Clip(aEmail, 100);
			var phone = Clip(aPhone, 30);
			if (firstName.Length == 0 || lastName.Length == 0) {
				return WebWidgetTrialOutcome.Fail("name");
			}
			if (!ClubUtilities.IsValidEmail(email)) {
				return WebWidgetTrialOutcome.Fail("email");
			}
			CalendarItem calendarItem;
			try {
				calendarItem = aCalId > 0 ? new CalendarItem(aUser, aCalId, 0) : null;
			} catch {
				calendarItem = null;
			}
			// The entry must still exist, belong to the widget's group, not be cancelled and not
			// have ended, because the visitor's page may be old.
			if (calendarItem == null || calendarItem.CalendarGroup == null || calendarItem.CalendarGroup.Id != group.Id || calendarItem.Cancelled || calendarItem.StopTime < aUser.Now) {
				return WebWidgetTrialOutcome.Fail("gone");
			}
			//Only activities that take lead bookings.
			if (!aUser.ReservationWizardFactory.IsActivityLeadBookable(calendarItem.SetId)) {
				return WebWidgetTrialOutcome.Fail("notrial");
			}
			// Checks the start and the last minute before the stop, so a lesson from 11:00 to
			// 12:00 is not refused for a holiday starting exactly at 12:00.
			if (aUser.Days.IsHolidayAt(calendarItem.StartTime, groupOwner) || aUser.Days.IsHolidayAt(calendarItem.StopTime.AddMinutes(-1), groupOwner)) {
				return WebWidgetTrialOutcome.Fail("closed");
			}
			//A waitlist booking needs a waiting list in the group and a full lesson that has not started.
			var isFull = calendarItem.MaxReservations > 0 && calendarItem.CountCurrentReservations >= calendarItem.MaxReservations;
			if (aWaitlist) {
				if (!group.HasWaitingList) {
					return WebWidgetTrialOutcome.Fail("full");
				}
				// A waitlist request for a lesson with free places continues as an ordinary
				// booking, and the outcome code becomes booked.
				if (!isFull) {
					//Nothing to wait for, this is no waitlist booking.
					aWaitlist = false;
				} else if (calendarItem.StartTime < aUser.Now) {
					return WebWidgetTrialOutcome.Fail("gone");
				}
			}
			//A booker already known as a member is refused.
			if (aUser.MemberFactory.CheckRegistration(firstName, lastName, email, groupOwner).ReturnCode != ReturnCodes.OK) {
				return WebWidgetTrialOutcome.Fail("known");
			}
			//Find an earlier lead of the booker, by phone and e-mail.
			var sale = FindLead(aUser, groupOwner, firstName, lastName, phone, email);
			// Both counts are compared with the same cap; the count with false is tested first and
			// gives planned, the one with true gives used. A cap of 0 or less means no limit.
			if (sale != null && group.MaxLeadBookings > 0) {
				if (aUser.ReservationWizardFactory.CountActiveLeadReservations(sale.Id, group.Id, false) >= group.MaxLeadBookings) {
					return WebWidgetTrialOutcome.Fail("planned");
				}
				if (aUser.ReservationWizardFactory.CountActiveLeadReservations(sale.Id, group.Id, true) >= group.MaxLeadBookings) {
					return WebWidgetTrialOutcome.Fail("used");
				}
			}
			// Built before the lead exists because a new lead is created with it as its remark; an
			// existing lead gets it only after the reservation succeeds.
			var remark = $"{aUser.LanguageResources.Translate(aWaitlist ? "lblWaitList" : "lblFreeTrialRegistration")}: {calendarItem.Description} {calendarItem.StartTime:dd/MM/yyyy HH:mm}".Trim();
			var isNewSale = sale == null;
			if (isNewSale) {
				//The language the booker chose when the setup knows it, otherwise the culture of the user.
				var languageId = !string.IsNullOrEmpty(aLanguageId) && aLanguageId.Length == 2
					&& aUser.Languages.Cast<Language>().Any(l => string.Equals(l.Id, aLanguageId, StringComparison.OrdinalIgnoreCase))
					? aLanguageId.ToUpperInvariant()
					: aUser.CultureId;
				sale = aUser.SaleSaleFactory.Add(
					firstName, lastName, "",
					"", "",
					null, "",
					phone, email,
					GenderType.Unknown,
					groupOwner,
					LeadSource,
					remark,
					"",
					aUser.Steps.GetBegin(), true,
					languageId,
					"",
					null, "", "");

				// The source is looked up or added after the lead exists, and Update stores the
				// description on the lead.
				ConfigItem cISource = aUser.SaleConfigItems.GetOrAddSource(LeadSource, LeadSource);
				sale.ProspectSource = cISource?.Description ?? LeadSource;
				sale.Update(LeadSource);
			}

			var saleReservations = new SaleReservations(aUser, sale);
			if (aWaitlist) {
				var waiting = saleReservations.AddToWaitingList(aCalId, null, LeadSource, LogType.Web);
				if (waiting.ReturnCode != ReturnCodes.OK) {
					return WebWidgetTrialOutcome.Fail("failed", waiting.Message);
				}
			} else {
				var reservation = saleReservations.Add(aCalId, 1, null, remark, LeadSource, false);
				// The lesson may have filled since the page was loaded; that case gets its own
				// full code instead of failed.
				if (reservation.ReturnCode == ReturnCodes.MaxPlacesReached) {
					return WebWidgetTrialOutcome.Fail("full", reservation.Message);
				}
				if (reservation.ReturnCode != ReturnCodes.OK) {
					return WebWidgetTrialOutcome.Fail("failed", reservation.Message);
				}
			}
			// A new lead already carries the remark from its creation, so it is added only to an
			// existing lead.
			if (!isNewSale) {
				AddRemark(aUser, sale, remark);
			}
			return new WebWidgetTrialOutcome {
				Ok = true,
				Code = aWaitlist ? "waitlisted" : "booked",
				SaleId = sale.Id,
				Mailed = sale.HasValidEmail,
			};
		}
		#endregion


		#region Methods (private)
		/// <summary>
		/// Null becomes empty and the value is trimmed before clipping: a 60-character name keeps
		/// its first 50 characters.
		/// </summary>
		private static string Clip(string aValue, int aMax) {
			var result = (aValue ?? "").Trim();
			return result.Length <= aMax ? result : result.Substring(0, aMax);
		}

		/// <summary>Adds the booking to the remarks of the lead, a failure is logged.</summary>
		private static void AddRemark(ConnectedUser aUser, Sale aSale, string aRemark) {
			try {
				var existing = (aSale.Remarks ?? "").Trim();
				// Appends one line per booking, for example "[05/03/2024 18:30 website] remark",
				// after any earlier remarks.
				aSale.Remarks = (existing.Length > 0 ? existing + "\n" : "") + $"[{aUser.Now:dd/MM/yyyy HH:mm} website] {aRemark}";
				aSale.Update(LeadSource);
			} catch (Exception exception) {
				aUser.InsertLoggingError(exception, false);
			}
		}

		private static Sale FindLead(ConnectedUser aUser, int aClubId, string aFirstName, string aLastName, string aPhone, string aEmail) {
			var id = aUser.SaleSaleFactory.SelectIdByMobileAndEmail(aPhone, aEmail);
			// No match, or an id of 0 or less, means a new lead is created.
			if (id == null || id.Value <= 0) {
				return null;
			}
			var sale = new Sale(aUser, id.Value);
			var mode = aUser.GetParameterValue("web_registration_email_type", aClubId);
			// Modes 2 and 3 also require the stored names to match, trimmed and ignoring case;
			// Description is compared with the last name.
			var useName = (mode == "2" || mode == "3");
			if (useName) {
				//The first and last name must match as well.
				var nameMatch = string.Equals((sale.Description ?? "").Trim(), aLastName, StringComparison.OrdinalIgnoreCase) && string.Equals((sale.Firstname ?? "").Trim(), aFirstName, StringComparison.OrdinalIgnoreCase);
				if (!nameMatch) {
					return null;
				}
			}
			return sale;
		}
		#endregion
	}
}
