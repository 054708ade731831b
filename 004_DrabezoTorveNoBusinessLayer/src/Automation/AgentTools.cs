using System;
using System.Linq;
using System.Text.RegularExpressions;
using Drabezo.TorveNo.BusinessLayer.Sales;
using Newtonsoft.Json.Linq;

namespace Drabezo.TorveNo.BusinessLayer.Automation
{
	/// <summary>
	/// Runtime of one conversation turn: who talks, who with (the member, null in a test),
	/// the club settings and the thread store. Everything a tool needs lives here.
	/// </summary>
	public class AgentToolContext
	{
		/// <summary>
		/// These fields are set by the caller for each turn; the tools read them and never replace
		/// them.
		/// </summary>
		public ConnectedUser ConnectedUser;
		public ReactivationAgent Agent;
		public AgentThread Thread;
		/// <summary>The known member; null only while testing as an employee.</summary>
		public Member Member;
		public AgentSettings Settings;
		public AgentThreadStore Store;
		/// <summary>
		/// ThreadEnded is set by hand_over, opt_out and close. It tells the loop to stop after the
		/// agent's closing line.
		/// </summary>
		public bool ThreadEnded;

		/// <summary>Testing as an employee: the thread has no member.</summary>
		public bool IsTest { get { return !Thread.MemberId.HasValue; } }

		/// <summary>The lead bot's tool context, so the agent answers availability and booking requests from exactly the same rules as the bot.</summary>
		public LeadBotToolContext LeadBotContext()
		{
			// The club is fixed and its location counts as confirmed. There is no lead bot
			// conversation, and the chatbot lead switch is ignored, so this works even when the
			// club has the lead bot turned off.
			return new LeadBotToolContext
			{
				ConnectedUser = ConnectedUser,
				ClubId = Thread.OwnerId,
				Factory = ConnectedUser.LeadBotFactory,
				MultiClub = false,
				LocationConfirmed = true,
				Conversation = null,
				HandledClubIds = null,
				IsPreview = false,
				IgnoreChatbotLeadSwitch = true
			};
		}
	}

	/// <summary>
	/// The club's side of a reactivation conversation: keep talking, book an
	/// appointment (a real appointment in the club's calendar), register an interested
	/// member as a lead, pass the conversation to a colleague, record an opt-out or end
	/// the conversation. What the member is told is written by the model; this code
	/// only observes and acts.
	/// </summary>
	public static class ReactivationAgentTools
	{
		public const string ToolGetAvailableSlots = "get_available_slots";
		public const string ToolBookAppointment = "book_appointment";
		public const string ToolConvertToLead = "convert_to_lead";
		public const string ToolHandOver = "hand_over";
		public const string ToolOptOut = "opt_out";
		public const string ToolClose = "close";

		/// <summary>
		/// Without leads only hand_over, opt_out and close are offered. The lead tools still check
		/// AllowLeads themselves, because Execute accepts any tool name.
		/// </summary>
		public static JArray BuildToolsJson(bool aAllowLeads)
		{
			JArray lTools = new JArray();

			if (aAllowLeads)
			{
				lTools.Add(new JObject
				{
					["name"] = ToolGetAvailableSlots,
					["description"] = "List the available appointment start times on one specific day. Always call this before proposing or confirming any time.",
					["input_schema"] = new JObject
					{
						["type"] = "object",
						["properties"] = new JObject
						{
							["date"] = new JObject { ["type"] = "string", ["description"] = "The day to check, format YYYY-MM-DD." },
							["appointment_type"] = new JObject { ["type"] = "string", ["description"] = "Which appointment type (exact name from your instructions). Required when the club offers more than one type." }
						},
						["required"] = new JArray { "date" }
					}
				});
				lTools.Add(new JObject
				{
					["name"] = ToolBookAppointment,
					["description"] = "Book the appointment for this former member at a time that get_available_slots listed as available. The member's name and phone number are already known; never ask for them again. Registers them as a lead automatically.",
					["input_schema"] = new JObject
					{
						["type"] = "object",
						["properties"] = new JObject
						{
							["date"] = new JObject { ["type"] = "string", ["description"] = "Appointment day, format YYYY-MM-DD." },
							["time"] = new JObject { ["type"] = "string", ["description"] = "Start time, format HH:mm (24h), exactly as returned by get_available_slots." },
							["appointment_type"] = new JObject { ["type"] = "string", ["description"] = "Which appointment type (exact name from your instructions). Required when the club offers more than one type." },
							["note"] = new JObject { ["type"] = "string", ["description"] = "Optional: what the member is interested in, in their own words." }
						},
						["required"] = new JArray { "date", "time" }
					}
				});
				lTools.Add(new JObject
				{
					["name"] = ToolConvertToLead,
					["description"] = "Register this former member as a lead for the sales team WITHOUT booking an appointment: use it when the member shows interest but does not want to fix a time yet (\"call me next week\", \"send me the prices\"). Not needed before book_appointment, which registers the lead itself.",
					["input_schema"] = new JObject
					{
						["type"] = "object",
						["properties"] = new JObject
						{
							["note"] = new JObject { ["type"] = "string", ["description"] = "What the member is interested in or asked for, in their own words, so the sales team can follow up." }
						},
						["required"] = new JArray { "note" }
					}
				});
			}

			lTools.Add(new JObject
			{
				["name"] = ToolHandOver,
				["description"] = "Hand the conversation to a person at the club: when the member asks something you cannot answer from your instructions, complains, asks for a person, or the conversation goes in circles. After this call you send ONE short closing line and stop; a colleague continues.",
				["input_schema"] = new JObject
				{
					["type"] = "object",
					["properties"] = new JObject
					{
						["summary"] = new JObject { ["type"] = "string", ["description"] = "Two or three sentences for the colleague: what the member wants and what was already said." }
					},
					["required"] = new JArray { "summary" }
				}
			});
			lTools.Add(new JObject
			{
				["name"] = ToolOptOut,
				["description"] = "The member does not want to be contacted any more (\"stop\", \"leave me alone\", \"unsubscribe\", \"do not message me\"). Records the opt-out; you then send one short polite confirmation and stop.",
				["input_schema"] = new JObject
				{
					["type"] = "object",
					["properties"] = new JObject()
				}
			});
			lTools.Add(new JObject
			{
				["name"] = ToolClose,
				["description"] = "End the conversation: 'declined' when the member is clearly not interested (a polite no, moved away, injured, joined another club), 'reactivated' when the member says they are already a member again. You then send one short friendly closing line and stop.",
				["input_schema"] = new JObject
				{
					["type"] = "object",
					["properties"] = new JObject
					{
						["outcome"] = new JObject { ["type"] = "string", ["enum"] = new JArray { "declined", "reactivated" } },
						["reason"] = new JObject { ["type"] = "string", ["description"] = "Short reason in the member's words (optional)." }
					},
					["required"] = new JArray { "outcome" }
				}
			});

			return lTools;
		}

		/// <summary>
		/// Executes one tool the agent asked for. aContext.ThreadEnded tells the loop to
		/// stop: afterwards the agent only writes its closing line.
		/// </summary>
		public static ToolOutcome Execute(string aTool, JObject aInput, AgentToolContext aContext)
		{
			switch (aTool)
			{
				case ToolGetAvailableSlots: return GetAvailableSlots(aInput, aContext);
				case ToolBookAppointment: return BookAppointment(aInput, aContext);
				case ToolConvertToLead: return ConvertToLead(aInput, aContext);
				case ToolHandOver: return HandOver(aInput, aContext);
				case ToolOptOut: return OptOut(aContext);
				case ToolClose: return Close(aInput, aContext);
				// An unknown name returns an error result rather than throwing, so the loop can
				// continue.
				default: return Error("Unknown tool '" + aTool + "'.");
			}
		}

		private static ToolOutcome GetAvailableSlots(JObject aInput, AgentToolContext aContext)
		{
			// This repeats the check done when the tool list was built, because the model can call
			// a tool that was not offered.
			if (!aContext.Agent.AllowLeads(aContext.Thread.OwnerId))
				return Error("Appointments are not available for this club. Offer to have a colleague call the member instead (hand_over).");
			// The slots come from the lead bot, so availability follows the same rules for both.
			return LeadBotTools.Execute(ToolGetAvailableSlots, aInput, aContext.LeadBotContext());
		}

		/// <summary>
		/// The member's Sale, created the first time the conversation needs one
		/// (registering an interested member as a lead, or booking: a calendar appointment
		/// cannot exist without a Sale). From then on the thread and the member point at
		/// the same Sale.
		/// Reuse in order: the Sale already linked to this conversation, then one with the same
		/// mobile number in the same club, so one person does not end up with two Sales.
		/// </summary>
		public static Sale EnsureSale(AgentToolContext aContext, string aNote)
		{
			ConnectedUser lConnectedUser = aContext.ConnectedUser;
			AgentThread lThread = aContext.Thread;
			Member lMember = aContext.Member;

			// A null SaleId compares as false here, so only a stored positive id is tried. If
			// loading it throws, the code falls through to the lookup by mobile number.
			if (lThread.SaleId > 0)
			{
				try
				{
					return LinkMember(new Sale(lConnectedUser, lThread.SaleId.Value), lMember);
				}
				catch
				{
					// Deleted: create a new one below.
				}
			}
			int? lExistingSaleId = lConnectedUser.SaleSaleFactory.SelectIdByMobile(lMember.MobileNumber);
			if (lExistingSaleId.HasValue && lExistingSaleId.Value > 0)
			{
				try
				{
					Sale lExistingSale = new Sale(lConnectedUser, lExistingSaleId.Value);
					// A Sale found by mobile number is reused only if it belongs to the same club.
					// Otherwise a new Sale is created for this club.
					if (lExistingSale.OwnerId == lThread.OwnerId)
					{
						// The thread is pointed at the reused Sale so that later calls take the
						// first branch.
						aContext.Store.SetSale(lThread, lExistingSale.Id);
						return LinkMember(lExistingSale, lMember);
					}
				}
				catch
				{
					// Not found: create a new one below.
				}
			}

			// For member 42 with the note "wants yoga", this gives "Reactivation agent - former
			// member #42 - wants yoga", cut to 500 characters.
			string lAboutText = string.Format("{0} - former member #{1}", "Reactivation agent", lMember.MemberId);
			if (!string.IsNullOrWhiteSpace(aNote))
				lAboutText += " - " + aNote.Trim();
			if (lAboutText.Length > 500)
				lAboutText = lAboutText.Substring(0, 500);

			// Null member fields are passed as empty strings. The language falls back to the
			// user's culture when the member has none.
			Sale lSale = lConnectedUser.SaleSaleFactory.Add(lMember.Firstname ?? "", lMember.Name ?? "", lMember.AddressLine ?? "", lMember.City ?? "", lMember.Zip ?? "", null,
				lMember.TelephoneNumber ?? "", lMember.MobileNumber ?? "", lMember.EmailAddress ?? "", lMember.Gender,
				lThread.OwnerId, "Reactivation agent", lAboutText, aContext.Agent.CampaignName(lThread), lConnectedUser.Steps.GetBegin(), true,
				lMember.LanguageId ?? lConnectedUser.CultureId, "", null, "", lMember.CountryCode ?? "");
			ConfigItem lSource = lConnectedUser.SaleConfigItems.GetOrAddSource("Reactivation agent", "Reactivation agent");
			// The description of the configured source is preferred. The fixed text is used when
			// no source item or no description exists.
			lSale.ProspectSource = (lSource != null ? lSource.Description : null) ?? "Reactivation agent";
			lSale.MemberId = lMember.MemberId;
			lSale.Update("Reactivation agent");

			// The new Sale is stored on the thread last, after the member link has been saved.
			aContext.Store.SetSale(lThread, lSale.Id);
			return lSale;
		}

		/// <summary>Links the member to a Sale that has no member yet.</summary>
		private static Sale LinkMember(Sale aSale, Member aMember)
		{
			if (aMember != null && !aSale.MemberId.HasValue)
			{
				aSale.MemberId = aMember.MemberId;
				aSale.Update("Reactivation agent");
			}
			return aSale;
		}

		private static ToolOutcome ConvertToLead(JObject aInput, AgentToolContext aContext)
		{
			if (!aContext.Agent.AllowLeads(aContext.Thread.OwnerId))
				return Error("Leads are not available for this club. Use hand_over so a colleague follows up.");

			/// <remarks>The note only describes what the member was interested in; the conversation itself already contains the rest.</remarks>
			string lNote = ((string)aInput["note"] ?? "").Trim();
			// The test return comes before EnsureSale, because a test thread has no member for the
			// Sale.
			if (aContext.IsTest)
				return Ok("TEST: nothing was registered. Tell the member a colleague will contact them; do not promise when.");

			Sale lSale = EnsureSale(aContext, lNote);
			return Ok(string.Format("LEAD REGISTERED for {0}: the sales team will follow up. Tell the member a colleague will contact them; do not promise when. [sale_id={1} - internal, never show this]", lSale.FullName, lSale.Id));
		}

		private static ToolOutcome BookAppointment(JObject aInput, AgentToolContext aContext)
		{
			ConnectedUser lConnectedUser = aContext.ConnectedUser;
			AgentThread lThread = aContext.Thread;
			LeadBotFactory lFactory = lConnectedUser.LeadBotFactory;
			if (!aContext.Agent.AllowLeads(lThread.OwnerId))
				return Error("Appointments are not available for this club. Use hand_over so a colleague calls the member.");
			/// <remarks>The note serves the sales team; it is optional, anything longer than 500 characters is cut.</remarks>
			string lNote = ((string)aInput["note"] ?? "").Trim();
			// The cut is applied before the type label is put in front, so the final note can be
			// slightly longer than 500 characters.
			if (lNote.Length > 500)
				lNote = lNote.Substring(0, 500);

			DateTime lDate;
			if (!LeadBotTools.TryParseDate((string)aInput["date"], out lDate))
				return Error("Invalid date. Use format YYYY-MM-DD.");
			TimeSpan lTime;
			// Both "9:30" and "09:30" are accepted. Seconds or other formats are rejected.
			if (!TimeSpan.TryParseExact(((string)aInput["time"] ?? "").Trim(), new[] { "hh\\:mm", "h\\:mm" }, System.Globalization.CultureInfo.InvariantCulture, out lTime))
				return Error("Invalid time. Use format HH:mm.");

			LeadBotToolContext lContext = aContext.LeadBotContext();
			// Date bounds follow the lead bot's rules, so the agent cannot book further ahead than
			// the bot could.
			ToolOutcome lDateLimit = LeadBotTools.CheckDateBounds(lDate, lContext);
			if (lDateLimit != null) return lDateLimit;

			Calendar lCalendar = lFactory.ResolveCalendar(lThread.OwnerId);
			if (lCalendar == null)
				return Error("Online booking is not configured for this club. Use hand_over so a colleague plans the visit.");
			var lTypes = lFactory.GetAppointmentTypes(lThread.OwnerId);
			LeadBotAppointmentType lType;
			// With exactly one type, appointment_type is ignored, even when it is wrong or
			// missing. With zero types, the lookup below finds nothing and the call fails with an
			// empty list of choices.
			if (lTypes.Count == 1)
			{
				lType = lTypes[0];
			}
			else
			{
				var lRequested = ((string)aInput["appointment_type"] ?? "").Trim();
				lType = lTypes.FirstOrDefault(x => string.Equals(x.Label, lRequested, StringComparison.OrdinalIgnoreCase));
				if (lType == null)
					return Error("Specify appointment_type: one of " + string.Join(" | ", lTypes.Select(x => x.Label)) + ". Ask the member which one they want.");
			}
			// The type label becomes part of the note to the club.
			if (lType.Label.Length > 0)
				lNote = lNote.Length > 0 ? lType.Label + " - " + lNote : lType.Label;
			// For example, 2024-05-01 and 18:30 with a 45-minute type give 18:30 to 19:15.
			DateTime lStart = lDate.Date.Add(lTime);
			int lLengthMinutes = lType.Duration;
			DateTime lEnd = lStart.AddMinutes(lLengthMinutes);
			// The check uses the user's clock, and a start equal to now counts as past.
			if (lStart <= lConnectedUser.Now)
				return Error("That time is in the past.");

			/// <remarks>The model's proposal is only valid if it is still free right now.</remarks>
			string lTimeKey = lStart.ToString("HH\\:mm");
			// The slots are recomputed for the full duration of the chosen type. A slot string
			// starts with its start time followed by "-", so matching on "HH:mm-" finds only a
			// slot that begins exactly at the requested minute; "09:00" cannot match "09:005".
			var lMatch = lCalendar.GetFreeTimeslots(lDate, lLengthMinutes, 0).FirstOrDefault(x => x.FreeSlots.StartsWith(lTimeKey + "-", StringComparison.Ordinal));
			// A time offered earlier may have been taken since then. The error sends the model
			// back to get_available_slots instead of booking over someone else.
			if (lMatch == null)
				return Error(string.Format("The time {0} is no longer available on {1:yyyy-MM-dd}. Call get_available_slots again and offer another time.", lTimeKey, lDate));

			// In a test nothing is written to the calendar and no Sale is created. The thread is
			// still marked as having an appointment, so the conversation proceeds as in a real
			// booking.
			if (aContext.IsTest)
			{
				aContext.Agent.MarkAppointment(aContext, lStart);
				return Ok(string.Format("TEST, nothing was booked: answer as if the appointment on {0:dddd yyyy-MM-dd} at {1:HH\\:mm} ({2} minutes) is booked. Confirm it to the member in their language with a short warm goodbye. If they later want another day or time, book again.", lStart, lStart, lLengthMinutes));
			}

			// The Sale is created only after every check has passed, so a failed booking never
			// leaves a new lead behind.
			Sale lSale = EnsureSale(aContext, lNote);

			/// <remarks>
			/// Booking again on the same Sale moves the appointment (phone call, then "Wednesday");
			/// two Calendar items for one person make no sense. The past is left alone: a confirmed
			/// appointment that has already passed documents what happened.
			/// </remarks>
			SaleStep lExisting = lSale.GetLastSaleStep();
			// Only a confirmed future appointment on this Sale gets moved. A cancelled one, or one
			// already in the past, is left as it is, and a new appointment is booked below.
			if (lExisting != null && lExisting.PlannedDate.HasValue && !lExisting.Cancelled && lExisting.PlannedDate.Value > lConnectedUser.Now)
			{
				Employee lPlannedEmployee = lConnectedUser.Employees.FindById(lMatch.EmployeeId);
				ReturnModel lMail = lPlannedEmployee != null
					? lExisting.MoveAppointment(lStart, lEnd, lMatch.EmployeeId, lPlannedEmployee, MailMode.Auto)
					: null;
				// Without an employee there is no notification mail. The fields are set and synced
				// directly, and the appointment moves without a second item.
				if (lPlannedEmployee == null)
				{
					// No employee means nobody to notify: keep the single-appointment invariant anyway.
					lExisting.PlannedDate = lStart;
					lExisting.PlannedDateEnd = lEnd;
					lExisting.PlannedFor = lMatch.EmployeeId;
					lExisting.Update("Reactivation agent");
					lExisting.SyncCalendarAppointment();
				}
				aContext.Agent.MarkAppointment(aContext, lStart);
				// lMail is null on the path without an employee, and MailNote then produces the
				// text for no mail sent.
				return Ok(string.Format("RESCHEDULED: the appointment was MOVED to {0:dddd yyyy-MM-dd} at {1:HH\\:mm}.{2} Confirm the new time in the member's language. [sale_id={3} - internal, never show this]", lStart, lStart, LeadBotTools.MailNote(lMail, lSale.EmailAddress), lSale.Id));
			}

			// This is the default for the path without a planning step, where no mail is sent.
			string lMailNote = LeadBotTools.MailNote(null, lSale.EmailAddress);
			Step lPlanningStep = lFactory.ResolvePlanningStep(lType);
			if (lPlanningStep != null)
			{
				/// <remarks>
				/// The club's planning wants the step history to read like any other booking:
				/// primary result of the step, the new planning step, the appointment linked
				/// to that new step. Without a planning step the appointment stands alone.
				/// </remarks>
				StepResult lPrimary = LeadBotTools.PickAppointmentResult(lPlanningStep);
				// The appointment goes on the step that the primary result leads to. When that
				// step is missing, it goes on the planning step itself.
				Step lTopic = lPrimary?.NextStepId != null ? lConnectedUser.Steps.FindById(lPrimary.NextStepId.Value) : null;
				if (lTopic != null)
				{
					// The planning step is closed with its primary result first, so the history
					// reads planning step, result, then the next step.
					lSale.InsertStep(lPlanningStep, lPrimary.Id, "Reactivation agent");
					ReturnModel lMail = lSale.InsertStep(lTopic, null, "Reactivation agent", lStart, lEnd, lMatch.EmployeeId,
						lNote, aMailMode: MailMode.Auto);
					lMailNote = LeadBotTools.MailNote(lMail, lSale.EmailAddress);
				}
				else
				{
					ReturnModel lMail = lSale.InsertStep(lPlanningStep, null, "Reactivation agent", lStart, lEnd, lMatch.EmployeeId,
						lNote, aMailMode: MailMode.Auto);
					lMailNote = LeadBotTools.MailNote(lMail, lSale.EmailAddress);
				}
			}
			else
			{
				// Id 0 creates a new calendar item. Without a step, no step notification is sent.
				Sales.CalendarItem lItem = new Sales.CalendarItem(lConnectedUser, 0);
				lItem.CalendarId = lCalendar.Id;
				lItem.SaleId = lSale.Id;
				lItem.StartTime = lStart;
				lItem.StopTime = lEnd;
				lItem.EmployeeId = lMatch.EmployeeId;
				lItem.Description = lSale.FullName;
				lItem.FullName = lSale.FullName;
				lItem.Note = lNote;
				lItem.CreatedBy = "Reactivation agent";
				lItem.Update("Reactivation agent");
			}

			// The thread is marked only after a booking succeeded, or after a test passed the
			// checks.
			aContext.Agent.MarkAppointment(aContext, lStart);
			return Ok(string.Format("BOOKED: appointment on {0:dddd yyyy-MM-dd} at {1:HH\\:mm} ({2} minutes). The club has been notified.{3} Confirm this to the member in their language with a short warm goodbye. If they later want another day or time, book again: that moves this appointment. [sale_id={4} - internal, never show this]", lStart, lStart, lLengthMinutes, lMailNote, lSale.Id));
		}

		private static ToolOutcome HandOver(JObject aInput, AgentToolContext aContext)
		{
			string lSummary = ((string)aInput["summary"] ?? "").Trim();
			Employee lTo = aContext.Agent.HandOverToStaff(aContext.Thread, aContext.Member, lSummary, "Agent tool");
			// Setting ThreadEnded tells the loop to stop after the closing line. The hand-over
			// itself is done by HandOverToStaff.
			aContext.ThreadEnded = true;
			// When no employee is returned, the member is told "a colleague" will contact them.
			string lWho = lTo?.FullName ?? "a colleague";
			return Ok("HANDED OVER to " + lWho + ". Send ONE short line telling the member that " + lWho + " from the club will contact them personally, then stop replying.");
		}

		private static ToolOutcome OptOut(AgentToolContext aContext)
		{
			// A test thread has no real address owner, so no opt-out is stored. The thread is
			// still closed, so the test run behaves like a real one.
			if (!aContext.IsTest)
				aContext.Store.OptOut(aContext.Thread.OwnerId, aContext.Thread.Address, AgentChannel.All, aContext.Member?.MemberId, "agent opt_out");
			aContext.Store.Close(aContext.Thread, AgentOutcome.OptedOut, "Member asked to stop");
			aContext.ThreadEnded = true;
			return Ok("OPTED OUT: recorded. Send ONE short polite confirmation that they will not hear from us again, then stop.");
		}

		private static ToolOutcome Close(JObject aInput, AgentToolContext aContext)
		{
			string lOutcome = ((string)aInput["outcome"] ?? "").Trim().ToLowerInvariant();
			string lReason = ((string)aInput["reason"] ?? "").Trim();
			if (lOutcome == "reactivated")
			{
				// Saying "reactivated" is not enough on its own. Without an active membership for
				// this club, the thread closes as Declined, and the member's claim is kept in the
				// reason. In a test there is no member to check, so the claim is accepted.
				bool lConfirmed = aContext.IsTest || aContext.Agent.HasActiveMembership(aContext.Thread.OwnerId, aContext.Member.MemberId);
				aContext.Store.Close(aContext.Thread, lConfirmed ? AgentOutcome.Reactivated : AgentOutcome.Declined, lConfirmed ? "Member is active again" : "Member says active, no active membership found: " + lReason);
				aContext.ThreadEnded = true;
				return Ok(lConfirmed
					? "CLOSED: the member is indeed active again. Send ONE short warm line (glad to have you back), then stop."
					: "CLOSED. Send ONE short friendly goodbye, then stop.");
			}
			// Any outcome other than "reactivated" lands here, including an empty or unknown
			// value, and is recorded as Declined.
			aContext.Store.Close(aContext.Thread, AgentOutcome.Declined, lReason.Length > 0 ? lReason : "Not interested");
			aContext.ThreadEnded = true;
			return Ok("CLOSED: not interested. Send ONE short friendly goodbye (no further pitch), then stop.");
		}

		/// <summary>The Sale a conversation is about, read back from the tool results of earlier turns.</summary>
		public static int FindSaleId(JArray aMessages)
		{
			int lFound = 0;
			foreach (JToken lToken in aMessages ?? new JArray())
			{
				if (!(lToken is JObject lMessage) || (string)lMessage["role"] != "user")
					continue;
				if (!(lMessage["content"] is JArray lBlocks))
					continue;
				foreach (JToken lToken2 in lBlocks)
				{
					if (!(lToken2 is JObject lBlock) || (string)lBlock["type"] != "tool_result")
						continue;
					if (((bool?)lBlock["is_error"]) ?? false)
						continue;
					// Only the tool results of successful calls are read, and of those the last
					// sale_id wins. After a rebooking or a second lead call, the most recent Sale
					// is returned.
					Match lMatch = Regex.Match((string)lBlock["content"] ?? "", @"\[sale_id=(\d+)");
					if (lMatch.Success && int.TryParse(lMatch.Groups[1].Value, out int lSaleId))
						lFound = lSaleId;
				}
			}
			// Zero means no Sale was found. That covers null or empty messages and conversations
			// where no successful tool result carried a sale_id.
			return lFound;
		}

		private static ToolOutcome Ok(string aText)
		{
			return new ToolOutcome { ResultText = aText, IsError = false };
		}

		private static ToolOutcome Error(string aText)
		{
			return new ToolOutcome { ResultText = aText, IsError = true };
		}
	}
}
