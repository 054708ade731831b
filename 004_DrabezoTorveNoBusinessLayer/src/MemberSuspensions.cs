/*
 * Loads a member's suspension rows from the database on first use, wraps each non-deleted row in a
 * MemberSuspension, and answers date questions over them: overlap with a range, distinct frozen
 * days and suspension counts per year, and days covered by two or more suspensions. AddSuspension
 * checks a requested period against the chosen subscription line's minimum, maximum, overlap and
 * per-window quantity and day limits. It then inserts the row and a history row, and clears the
 * cached table and item list so the next read reloads with the new id. Two further methods pick,
 * from the member's subscription lines, the line a suspension applies to and the other lines that
 * may also be suspended.
 */
using Drabezo.TorveNo.DataLayer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
	/// <summary>
	/// Collection object for values in ST_MEMBERSUSPEND (Suspension lines of the selected member).
	/// </summary>
	public class MemberSuspensions : BaseEnumerable<MemberSuspension>
	{
		/// <summary>
		/// Supplies the member id used for loading and inserting, the default language and name for
		/// messages, and the subscription lines searched by the selection methods.
		/// </summary>
		private readonly Member mMember;
		/// <summary>
		/// Don't use this variable directly, call 'GetData'
		/// </summary>
		private DLMember.STMEMBERSUSPENDDataTable mData;

		/// <summary>
		/// Hides the base list so that every outside read first runs the lazy load in GetData; the
		/// list stays empty until that happens.
		/// </summary>
		public List<MemberSuspension> Items
		{
			get
			{
				_ = GetData;
				return base.Items;
			}
		}

		/// <summary>
		/// Only builds the Member; no suspension data is read until Items or GetData is first used.
		/// </summary>
		public MemberSuspensions(ConnectedUser aConnectedUser, int aMemberId)
     :
        base(aConnectedUser)
		{
			mMember = new Member(aConnectedUser, aMemberId);
		}

		public MemberSuspensions(ConnectedUser aConnectedUser, Member aMember)
     :
        base(aConnectedUser)
		{
			mMember = aMember;
		}

		/// <summary>
		/// Geeft de overlappende Suspensions terug.
		/// </summary>
		public List<MemberSuspension> Overlapping(DateTime aFrom, DateTime aTo, int aExcludeId = 0)
		{
			// The default aExcludeId of 0 only skips a suspension whose Id is 0; passing a real id
			// leaves that suspension out of the result.
			return Items.Where(s => s.Id != aExcludeId && s.Overlaps(aFrom, aTo)).OrderBy(s => s.BeginDate).ToList();
		}

		/// <summary>
		/// Counts distinct calendar days of the year covered by at least one suspension, so days
		/// shared by overlapping suspensions are counted once.
		/// </summary>
		public int FrozenDaysIn(int aYear)
		{
			DateTime lFirst = new DateTime(aYear, 1, 1);
			DateTime lLast = new DateTime(aYear, 12, 31);

			HashSet<DateTime> lFrozenDays = new HashSet<DateTime>();
			foreach (var lSuspension in Items.Where(s => s.Overlaps(lFirst, lLast)))
			{
				// Clips the start to 1 January; e.g. a suspension from 20 December of the year
				// before to 5 January adds 1–5 January (5 days), and a second one from 3 to 10
				// January adds 8 days of which 3 are already in the set, giving 10.
				DateTime lDay = lSuspension.BeginDate.Date < lFirst ? lFirst : lSuspension.BeginDate.Date;

				for (; lDay <= lSuspension.EndDate.Date && lDay <= lLast; lDay = lDay.AddDays(1))
				{
					lFrozenDays.Add(lDay);
				}
			}

			return lFrozenDays.Count;
		}

		/// <summary>
		/// Gets the number of suspensions appearing in the given year.
		/// </summary>
		/// <param name="aYear">The year.</param>
		/// <returns>int.</returns>
		public int CountIn(int aYear)
		{
			// A suspension crossing the turn of a year overlaps both years and is counted in each.
			return Items.Count(s => s.Overlaps(new DateTime(aYear, 1, 1), new DateTime(aYear, 12, 31)));
		}

		/// <summary>
		/// Geeft alle datums terug waarop twee of meer Suspensions overlappen, en de Suspensions die op die datum voorkomen.
		/// </summary>
		public List<(DateTime, List<MemberSuspension>)> OverlapDays()
		{
			List<(DateTime, List<MemberSuspension>)> lResult = new List<(DateTime, List<MemberSuspension>)>();
			// The sorted dictionary keeps the result in ascending date order.
			SortedDictionary<DateTime, List<MemberSuspension>> lFreezesPerDay = new SortedDictionary<DateTime, List<MemberSuspension>>();
			foreach (MemberSuspension lSuspension in Items)
			{
				// Expands each suspension into single days, but never more than 3660 days from its
				// begin date, which bounds the work for very long or open-ended end dates.
				for (var lDate = lSuspension.BeginDate.Date; lDate <= lSuspension.EndDate.Date && (lDate - lSuspension.BeginDate.Date).TotalDays < 3660; lDate = lDate.AddDays(1))
				{
					if (!lFreezesPerDay.TryGetValue(lDate, out var lFreezes))
					{
						lFreezesPerDay[lDate] = lFreezes = new List<MemberSuspension>();
					}
					lFreezes.Add(lSuspension);
				}
			}

			// Only days with more than one suspension are kept, so a member with no overlapping
			// suspensions gets an empty list.
			foreach (var lFreezes in lFreezesPerDay.Where(kv => kv.Value.Count > 1))
			{
				lResult.Add((lFreezes.Key, lFreezes.Value));
			}

			return lResult;
		}

		/// <summary>
		/// Rebuilds the item list from mData under the shared lock, skipping rows marked Deleted;
		/// mData must already be loaded, as GetData does before calling this.
		/// </summary>
		private void ResetList()
		{
			lock (Lock)
			{
				Items.Clear();

				foreach (DLMember.STMEMBERSUSPENDRow row in mData.Rows)
				{
					if (row.RowState != System.Data.DataRowState.Deleted)
					{
						Items.Add(new MemberSuspension(ConnectedUser, row));
					}
				}
			}
		}

		/// <summary>
		/// Add a new suspension object
		/// </summary>
		/// <param name="aBeginDate">Start date of the suspension</param>
		/// <param name="aEndDate">End date of the suspension</param>
		/// <param name="aNote">Optional note for the new suspension object</param>
		/// <param name="aEmployee">Reference to the current employee object</param>
		public ReturnModel AddSuspension(DateTime aBeginDate, DateTime aEndDate, string aNote, MemberSubscription aMemberSubscription, Employee aEmployee = null, bool aCheckOnly = false, bool aOverrule = false, int? aSuspendType = null)
		{
			ReturnModel lErrorMessage = new ReturnModel();
			string lNoteId = mMember.LanguageId;
			string lCurrentEmployee;

			if (aEmployee != null)
			{
				lNoteId = aEmployee.LanguageId;
				lCurrentEmployee = aEmployee.FullName;
			}
			else
			{
				lCurrentEmployee = mMember.FullName;
			}

			TimeSpan lDiff;

			// Inclusive length in days: begin and end on the same day give 1, begin on the 1st and
			// end on the 10th give 10, and an end before the begin gives 0 or less.
			lDiff = aEndDate.Date.AddDays(1).Subtract(aBeginDate.Date);

			// With aOverrule set, every check is skipped and the method goes straight to the
			// insert (or to success when aCheckOnly is set).
			if (!aOverrule)
			{
				if (lDiff.Days < 1)
				{
					lErrorMessage.Message = Translate("msgSuspensionToShort", lNoteId, lDiff.Days.ToString());
					lErrorMessage.ReturnCode = ReturnCodes.SuspensionToShort;
					return lErrorMessage;
				}

				// Only a call without an employee is barred from starting before today.
				if (aEmployee == null && aBeginDate < Now.Date)
				{
					lErrorMessage.Message = Translate("msgsuspendfromtoday", lNoteId);
					lErrorMessage.ReturnCode = ReturnCodes.SuspensionFromToday;
					return lErrorMessage;
				}

				// Without a subscription line the message is set but no code is returned, the
				// line-based checks are skipped and the method goes on to the insert.
				if (aMemberSubscription == null)
				{
					lErrorMessage.Message = Translate("msgNoSubscription", lNoteId);
				}
				else
				{
					if (aMemberSubscription.EndDate == null)
					{
						lErrorMessage.Message = Translate("msgSubNoEndDate", lNoteId);
						lErrorMessage.ReturnCode = ReturnCodes.SubscriptionNoEndDate;
						return lErrorMessage;
					}

					if (lDiff.Days < aMemberSubscription.Subscription.SuspendMin)
					{
						// The message shows SuspendMin minus one, not SuspendMin itself.
						lErrorMessage.Message = Translate("msgSuspensionToShort", lNoteId, (aMemberSubscription.Subscription.SuspendMin - 1).ToString());
						lErrorMessage.ReturnCode = ReturnCodes.SuspensionToShort;
						return lErrorMessage;
					}

					// SuspendMax is nullable; when it has no value the lifted comparison is false
					// and there is no upper limit.
					if (lDiff.Days > aMemberSubscription.Subscription.SuspendMax && aMemberSubscription.Subscription.SuspendMax != null)
					{
						lErrorMessage.Message = Translate("msgSuspensionToLong", lNoteId, aMemberSubscription.Subscription.SuspendMax.ToString());
						lErrorMessage.ReturnCode = ReturnCodes.SuspensionToLong;
						return lErrorMessage;
					}

					if (aMemberSubscription.SubscriptionLineType == SubscriptionLineType.SuspensionAddFreeLine && !aMemberSubscription.Subscription.SuspendAddFreeLine)
					{
						lErrorMessage.Message = Translate("msgSuspensionAlreadyActive", lNoteId); // de bevriezing op een vervolgregel etc. staat niet toe om bevroren te worden
						lErrorMessage.ReturnCode = ReturnCodes.SuspensionNotAllowedOnFreeLine;
						return lErrorMessage;
					}

					// Check of er in de periode waaroverheen men de suspension wilt invullen al een suspension valt.
					foreach (var lOtherSuspension in GetData)
					{
						// Two inclusive day ranges intersect when each starts on or before the
						// other's end; e.g. a request ending on the 10th clashes with an existing
						// suspension starting on the 10th. Reading GetData here also loads the
						// data if needed.
						if (aBeginDate.Date <= lOtherSuspension.suspend_to.Date && aEndDate.Date >= lOtherSuspension.suspend_from.Date)
						{
							lErrorMessage.Message = Translate("msgSuspensionAlreadyActive", lNoteId); // al een bevriezing
							lErrorMessage.ReturnCode = ReturnCodes.SuspensionAlreadyActive;
							return lErrorMessage;
						}
					}

					// Builds a window around today from the subscription's limit unit and
					// quantity; if the unit matches none of the branches, the window is the single
					// begin date of the request.
					if (aMemberSubscription.Subscription.SuspendMaxQuantity > 0)
					{
						DateTime lPeriodStart = aBeginDate;
						DateTime lPeriodEnd = aBeginDate;
						string lPeriodMessage = string.Empty;

						if (aMemberSubscription.Subscription.SuspendMaxLimitedDurationUnit == TimeTypes.Type.Days)
						{
							if (aMemberSubscription.Subscription.SuspendMaxLimitedQuantity == 1)
							{
								lPeriodEnd = DateTime.Today.AddDays(1);
								lPeriodStart = DateTime.Today;
								lPeriodMessage = Translate("lblday", lNoteId);
							}
							else
							{
								lPeriodEnd = DateTime.Today;
								lPeriodStart = lPeriodEnd.AddDays(-1 * aMemberSubscription.Subscription.SuspendMaxLimitedQuantity);
								lPeriodMessage = String.Format("{0} {1}", aMemberSubscription.Subscription.SuspendMaxLimitedQuantity, Translate("lbldays", lNoteId));
							}
						}
						else if (aMemberSubscription.Subscription.SuspendMaxLimitedDurationUnit == TimeTypes.Type.Weeks)
						{
							lPeriodStart = ClubUtilities.FirstDateInWeek(DateTime.Today).AddDays((aMemberSubscription.Subscription.SuspendMaxLimitedQuantity - 1) * -7);
							lPeriodEnd = DateTime.Today.AddDays(-1);
							if (aMemberSubscription.Subscription.SuspendMaxLimitedQuantity == 1)
							{
								lPeriodMessage = Translate("lblweek", lNoteId);
							}
							else
							{
								lPeriodMessage = String.Format("{0} {1}", aMemberSubscription.Subscription.SuspendMaxLimitedQuantity, Translate("lblweeks", lNoteId));
							}
						}
						else if (aMemberSubscription.Subscription.SuspendMaxLimitedDurationUnit == TimeTypes.Type.Months)
						{
							// Goes back to the first of the current month: on the 17th,
							// subtracting 17 days lands on the last day of the previous month and
							// adding one gives the 1st; the end is the 1st of the month that many
							// months later.
							lPeriodStart = DateTime.Today.AddDays(-1 * DateTime.Today.Day).AddDays(1);
							lPeriodEnd = lPeriodStart.AddMonths(aMemberSubscription.Subscription.SuspendMaxLimitedQuantity);
							if (aMemberSubscription.Subscription.SuspendMaxLimitedQuantity == 1)
							{
								lPeriodMessage = Translate("lblmonth", lNoteId);
							}
							else
							{
								lPeriodMessage = String.Format("{0} {1}", aMemberSubscription.Subscription.SuspendMaxLimitedQuantity, Translate("lblmonths", lNoteId));
							}
						}
						else if (aMemberSubscription.Subscription.SuspendMaxLimitedDurationUnit == TimeTypes.Type.Years)
						{
							// Goes back to 1 January of this year; the end is that date plus the
							// quantity in years minus one day, so a quantity of 1 gives 31
							// December of this year.
							lPeriodStart = DateTime.Today.AddDays(-1 * DateTime.Today.DayOfYear).AddDays(1);
							lPeriodEnd = lPeriodStart.AddYears(aMemberSubscription.Subscription.SuspendMaxLimitedQuantity).AddDays(-1);
							if (aMemberSubscription.Subscription.SuspendMaxLimitedQuantity == 1)
							{
								lPeriodMessage = Translate("lblyear", lNoteId);
							}
							else
							{
								lPeriodMessage = String.Format("{0} {1}", aMemberSubscription.Subscription.SuspendMaxLimitedQuantity, Translate("lblyears", lNoteId));
							}
						}

						int lCount = 0;
						// The running day total starts with the part of the requested period that
						// falls inside the window.
						int aDays = ClubUtilities.GetOverlappingDays(lPeriodStart, lPeriodEnd, aBeginDate, aEndDate); // start with the new suspension

						foreach (var lOtherSuspension in GetData)
						{
							// Only existing suspensions starting inside the window count toward
							// the quantity limit.
							if (lOtherSuspension.suspend_from.Date >= lPeriodStart && lOtherSuspension.suspend_from.Date <= lPeriodEnd)
							{
								lCount++;
							}
							// Adds days for existing suspensions that start inside the window,
							// span all of it, or end inside it.
							if (((lOtherSuspension.suspend_from.Date >= lPeriodStart
							&& lOtherSuspension.suspend_from.Date <= lPeriodEnd) ||
							(lOtherSuspension.suspend_from.Date < lPeriodStart && lOtherSuspension.suspend_to.Date >= lPeriodEnd) ||
							(lOtherSuspension.suspend_to.Date > lPeriodStart && lOtherSuspension.suspend_to.Date <= lPeriodEnd)))
							{
								aDays += ClubUtilities.GetOverlappingDays(lPeriodStart, lPeriodEnd, lOtherSuspension.suspend_from, lOtherSuspension.suspend_to);
							}
						}
						// The count holds only existing suspensions, so with a limit of 2 and two
						// suspensions already starting in the window the request is refused.
						if (lCount >= aMemberSubscription.Subscription.SuspendMaxQuantity)
						{
							lErrorMessage.Message = Translate("msgMaxSuspensionLimited", lNoteId, aMemberSubscription.Subscription.SuspendMaxQuantity.ToString(), lPeriodMessage.ToLower());
							lErrorMessage.ReturnCode = ReturnCodes.SuspensionQuantityLimitReached;
							return lErrorMessage;
						}
						// Reaching the day limit exactly is already refused, because the test is
						// greater-or-equal and the total includes the new request.
						if (aDays >= aMemberSubscription.Subscription.SuspendMaxDays)
						{
							lErrorMessage.Message = Translate("msgMaxSuspensiondays", lNoteId, aMemberSubscription.Subscription.SuspendMaxDays.ToString(), lPeriodMessage.ToLower());
							lErrorMessage.ReturnCode = ReturnCodes.SuspensionQuantityLimitReached;
							return lErrorMessage;
						}
					}
				}
			}

			// With aCheckOnly the validations run but nothing is written, and the method reports
			// success.
			if (!aCheckOnly)
			{
				using (var lDLAdapter = TableAdapters.MemberSuspendTableAdapter)
				using (Microsoft.Data.SqlClient.SqlConnection conn = ConnectedUser.GetConnection())
				{
					lDLAdapter.Insert(mMember.MemberId, aBeginDate, aEndDate, aNote, lCurrentEmployee, default(DateTime?), aSuspendType, default(int?), 0);
					// Clearing the cache and the base list forces the next read to reload from the
					// database, so the new row and its id appear.
					mData = null;
					lock (Lock)
					{
						base.Items.Clear(); // we will have a new suspendid, force reloading
					}

					// The new id is read back as the member's last sequence on a separate
					// connection and is also used to link the history row.
					lErrorMessage.IdCreated = DLMemberSuspensions.SelectLastSequence(conn, mMember.MemberId).Value;

					string lToLabel = Translate("lblbegin", lNoteId) + " " + aBeginDate.ToString("dd/MM/yyyy") + " - " + Translate("lblend", lNoteId) + " " + aEndDate.ToString("dd/MM/yyyy");

					using (var lDLSuspensionAdapter = TableAdapters.MemberSUSPENDhistoryTableAdapter)
					{
						// The history row stores the translated add label as its action, an empty
						// previous value and the begin–end label as its new value.
						lDLSuspensionAdapter.Insert(mMember.MemberId, lCurrentEmployee, lErrorMessage.IdCreated,
															   Translate("btnAdd", lNoteId), string.Empty, lToLabel, Now, 0);
						mMember.SetRetentionStatus();
					}
				}
			}

			lErrorMessage.Message = "OK";
			lErrorMessage.ReturnCode = ReturnCodes.Success;

			return lErrorMessage;
		}

		/// <summary>
		/// Loads the member's rows on first access and fills the item list; setting mData to null,
		/// as AddSuspension does, makes the next access reload.
		/// </summary>
		public DLMember.STMEMBERSUSPENDDataTable GetData
		{
			get
			{
				if (mData == null)
				{
					using (var lDLAdapter = TableAdapters.MemberSuspendTableAdapter)
					{
						mData = lDLAdapter.GetDataByMemberId(mMember.MemberId);
						ResetList();
					}
				}
				return mData;
			}
		}

		public List<MemberSuspension> GetOnlyAppearingSuspensions
		{
			get
			{
				// Ensures the suspensions have been loaded into the items-list before retrieving the values.
				_ = GetData;
				lock (Lock)
				{
					// Keeps suspensions that begin strictly after the date one year before today.
					return Items.Where(x => x.BeginDate > System.DateTime.Today.AddYears(-1)).ToList();
				}
			}
		}

		/// <summary>
		/// Searches three passes in turn, each only when the one before found nothing: subscription
		/// lines, then visit-limited lines, then free lines built from the raw rows. Lines qualify
		/// only with an end date on or after the given date.
		/// </summary>
		public MemberSubscription GetAutomaticMemberSubscription(DateTime date)
		{
			MemberSubscription lResult = null; // find the best subscriptionline for the suspension

			foreach (var lLine in mMember.Subscriptions.ItemsFilter(SubType.Subscription))
			{
				if (lLine.EndDate != null)
				{
					if (lLine.EndDate >= date && lLine.Subscription.SuspendType != SuspendProcessType.NoAction) // geen onbeperkte abo's hebben einddatum
					{
						if (lLine.SubscriptionLineType != SubscriptionLineType.SuspensionAddFreeLine)
						{
							// A pro-rata line replaces the current pick when it begins earlier;
							// any other line replaces it when it begins later, so with mixed types
							// the outcome depends on the order of the lines.
							if (lLine.Subscription.SuspendType == SuspendProcessType.AskProRata)
							{
								if (lResult == null || lResult.BeginDate > lLine.BeginDate)
								{
									lResult = lLine;
								}
							}
							else
							{
								if (lResult == null || lResult.BeginDate < lLine.BeginDate)
								{
									lResult = lLine;
								}
							}
						}
					}
				}
			}

			// Same rules as the first pass, applied to visit-limited lines.
			if (lResult == null)
			{
				foreach (var lLine in mMember.Subscriptions.ItemsFilter(SubType.VisitsLimited))
				{
					if (lLine.EndDate != null)
					{
						if (lLine.EndDate >= date && lLine.Subscription.SuspendType != SuspendProcessType.NoAction) // geen onbeperkte abo's hebben einddatum
						{
							if (lLine.SubscriptionLineType != SubscriptionLineType.SuspensionAddFreeLine)
							{
								if (lLine.Subscription.SuspendType == SuspendProcessType.AskProRata)
								{
									if (lResult == null || lResult.BeginDate > lLine.BeginDate)
									{
										lResult = lLine;
									}
								}
								else
								{
									if (lResult == null || lResult.BeginDate < lLine.BeginDate)
									{
										lResult = lLine;
									}
								}
							}
						}
					}
				}
			}

			// als er nog geen gevonden is en laatste regel was een vrije regel, dan deze kiezen
			if (lResult == null)
			{
				DLMember.STMEMBERPAYDataTable lData = mMember.Subscriptions.GetData;

				DataRow[] lRows = lData.Select("", "sub_begin desc"); // sorteren op begindatum aflopend zodat je bij meerdere vrije lijnen de reeds kunt bevriezen eerst pakt (alhoewel dat in de praktijk niet voor zal komen denken we)

				foreach (DLMember.STMEMBERPAYRow lRow in lRows)
				{
					var lLine = new MemberSubscription(this.ConnectedUser, lRow, mMember);
					if (lLine.EndDate != null)
					{
						if (lLine.EndDate >= date && lLine.SubscriptionLineType == SubscriptionLineType.SuspensionAddFreeLine)
						{
							// In this last pass only free lines whose subscription uses the
							// AddFreeLine process qualify, and the one with the latest begin date
							// wins.
							if (lLine.Subscription.SuspendType == SuspendProcessType.AddFreeLine)
							{
								if (lResult == null || lResult.BeginDate < lLine.BeginDate)
								{
									lResult = lLine;
								}
							}
						}
					}
				}
			}

			return lResult;
		}

		/// <summary>
		/// Returns lines of other subscriptions that may be suspended together with aMainLine, at
		/// most one per subscription id, sorted by subscription description; a null main line gives
		/// an empty list.
		/// </summary>
		public List<MemberSubscription> GetAlsoSuspendableLines(DateTime aFrom, DateTime aTo, MemberSubscription aMainLine)
		{
			List<MemberSubscription> lLines = new List<MemberSubscription>();
			if (aMainLine == null)
			{
				return lLines;
			}

			DLMember.STMEMBERPAYDataTable lData = mMember.Subscriptions.GetData;
			DataRow[] lRows = lData.Select("", "sub_begin desc");
			List<MemberSubscription> lSubs = lRows.Cast<DLMember.STMEMBERPAYRow>().Select(row => new MemberSubscription(ConnectedUser, row, mMember)).Where(line => (line.SubscriptionType == SubType.Subscription || line.SubscriptionType == SubType.VisitsLimited) && !line.Deleted.HasValue
					&& line.EndDate.HasValue && line.EndDate.Value.Date >= aFrom.Date && line.SubscriptionId != aMainLine.SubscriptionId
					 && line.SubscriptionLineType != SubscriptionLineType.SuspensionAddFreeLine // vrije regels bij automatische inlog niet als extensie aanbieden, in het geval van vrije lijn is het hele idee dat we de betalende lijnen bevriezen, niet extenden
					&& line.Subscription != null && !line.Subscription.SuspendAddFreeLine
					&& (line.Subscription.SuspendAskExtend || line.Subscription.SuspendAskProRata)).ToList();
			var lLinesGroupedByMainMemberId = from line in lSubs
											  group line by line.SubscriptionId;

			// neem per abonnement de regel die mogelijk bevroren kan worden
			foreach (var lMainLineGroup in lLinesGroupedByMainMemberId)
			{
				// A subscription is offered only when at least one of its lines begins on or
				// before the end of the requested period.
				if (lMainLineGroup.Any(line => line.BeginDate.Date <= aTo.Date))
				{
					// The choice follows the first line's subscription: with SuspendAskExtend the
					// line with the latest begin date is taken, otherwise the one with the
					// earliest.
					lLines.Add(lMainLineGroup.First().Subscription.SuspendAskExtend ?
					   lMainLineGroup.OrderByDescending(line => line.BeginDate).First()
					   : lMainLineGroup.OrderBy(line => line.BeginDate).First());
				}
			}

			return lLines.OrderBy(line => line.Subscription.Description).ToList();
		}
	}
}
