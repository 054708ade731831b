using System;
using System.Collections.Generic;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer;

/// <summary>
/// Bulk-add one subscription to multiple members through
/// <c>MemberSubscriptions.AddSubscription</c>.
/// </summary>
public class MemberSubscriptionBulkAdd : BusinessObject
{
	public List<string> Errors { get; } = new();

	public MemberSubscriptionBulkAdd(ConnectedUser aConnectedUser)
	{
		ConnectedUser = aConnectedUser;
	}

	/// <summary>Count added so far.</summary>
	public int Added { get; private set; }

	/// <summary>Members skipped because they already hold the subscription on the begin date.</summary>
	public int Skipped { get; private set; }

	/// <summary>Suggested rate (the subscription's normal price) for the dialog's default.</summary>
	public static decimal DefaultAmount(Subscription aSubscription)
	{
		if (aSubscription == null) return 0m;

		return aSubscription.get_Amount(aSubscription.HasPayPeriod);
	}

	/// <summary>Suggested end date for the dialog's default per the subscription's duration,
	/// anchored on <paramref name="aBegin"/>. End is the last covered day, inclusive.
	/// Subscriptions with <c>DurationUnit="Always"</c> have no end date and return null.</summary>
	public static DateTime? SuggestedEndDate(Subscription aSubscription, DateTime aBegin)
	{
		if (aSubscription == null || aSubscription.DurationUnit == TimeTypes.Type.Always) return null;

		var lBegin = aBegin.Date;
		// Payment-period subscriptions ignore DurationUnit; a negative PayPeriodMonths counts
		// weeks. E.g. -2 from 1 Mar gives 14 Mar; 3 from 15 Jan gives 14 Apr.
		if (aSubscription.HasPayPeriod) // payment-period: End per timespan direction (positive months / negative weeks), inclusive
		{
			var lMonths = aSubscription.PayPeriodMonths.GetValueOrDefault();
			// A null PayPeriodMonths becomes 0, so the end falls the day before the begin date.
			return (lMonths < 0) ? lBegin.AddDays(lMonths * (-7)).AddDays(-1) : lBegin.AddMonths(lMonths).AddDays(-1);
		}
		// Every duration ends the day before the next period starts: 7 Days from 1 Mar ends 7 Mar,
		// 1 Month from 31 Jan ends 27 Feb (AddMonths clamps to 28 Feb).
		return aSubscription.DurationUnit switch
		{
			TimeTypes.Type.Days => lBegin.AddDays(aSubscription.Quantity - 1),
			TimeTypes.Type.Weeks => lBegin.AddDays((aSubscription.Quantity * 7) - 1),
			TimeTypes.Type.Months => lBegin.AddMonths(aSubscription.Quantity).AddDays(-1),
			TimeTypes.Type.Years => lBegin.AddYears(aSubscription.Quantity).AddDays(-1),
			_ => null,
		};
	}

	/// <summary>End date derived from the duration alone; for pro-rata subscriptions it is
	/// extended to the end of the month.</summary>
	public static DateTime? AutoEndDate(Subscription aSubscription, DateTime aBegin)
	{
		if (aSubscription == null || aSubscription.DurationUnit == TimeTypes.Type.Always) return null;

		var lBegin = aBegin.Date;
		// Same arithmetic as SuggestedEndDate but without the payment-period branch, so the two
		// can differ for pay-period subscriptions.
		var lEnd = aSubscription.DurationUnit switch
		{
			TimeTypes.Type.Days => lBegin.AddDays(aSubscription.Quantity - 1),
			TimeTypes.Type.Weeks => lBegin.AddDays((aSubscription.Quantity * 7) - 1),
			TimeTypes.Type.Months => lBegin.AddMonths(aSubscription.Quantity).AddDays(-1),
			TimeTypes.Type.Years => lBegin.AddYears(aSubscription.Quantity).AddDays(-1),
			_ => (DateTime?)null,
		};

		if (lEnd.HasValue && aSubscription.ProRata) // pro-rata: extend to the end of the month
		{
			// At most 32 steps, enough to reach any month end; e.g. an end of 10 Apr moves to 30
			// Apr, while an end already on a month end stays.
			for (int i = 0; i <= 31; i++)
			{
				if (lEnd.Value.Date.AddDays(1).Day == 1) break; // month-end reached
				lEnd = lEnd.Value.Date.AddDays(1);
			}
		}
		return lEnd;
	}

	/// <summary>Walk the selection and create one subscription line per member via
	/// <c>MemberSubscriptions.AddSubscription</c>. Members that already hold the subscription on the
	/// begin date are counted in <c><see cref="Skipped"/></c>; failures are collected into
	/// <c><see cref="Errors"/></c> and the loop continues. <paramref name="aEmployee"/> is passed
	/// straight through and its name is recorded as creator.</summary>
	public void Add(IEnumerable<int> aMemberIds, Subscription aSubscription, decimal aAmount, DateTime aBegin, DateTime? aEnd, Employee aEmployee)
	{
		if (aSubscription == null) throw new ArgumentNullException(nameof(aSubscription));

		// Times are dropped so the holding check and the saved dates compare whole days.
		var lBegin = aBegin.Date;
		DateTime? lEnd = aEnd.HasValue ? aEnd.Value.Date : null;
		// Computed once from the begin date, so every member gets the same auto-end date.
		var lAutoEndDate = AutoEndDate(aSubscription, lBegin);
		// With no current club the line is saved with club id 0.
		var lClubId = ConnectedUser.CurrentClub?.Id ?? 0;
		var lPayMethodId = aSubscription.PayMethodId ?? 0;
		var lCreatedBy = aEmployee?.FullName ?? string.Empty;

		// Only visits-limited subscriptions that define a maximum pass it as the starting and
		// remaining visit count; all others pass -1.
		var lVisitsLimited = (aSubscription.SubscriptionType == SubType.VisitsLimited) && aSubscription.HasMaximumVisits;
		// Distinct stops a member listed twice from being added twice or counted as skipped.
		foreach (var lMemberId in aMemberIds.Distinct())
		{
			// One member's failure must not stop the rest of the batch; the error is recorded per
			// member id.
			try
			{
				using var lMember = new Member(ConnectedUser, lMemberId, false, 0);
				// The true argument is passed to the lookup as given; a member already holding the
				// subscription on this date gets no second line.
				if (lMember.get_HasSubscription(lBegin, aSubscription.Id, true)) // already holds this subscription on the begin date
				{
					++Skipped;
					continue;
				}

				var lReturnModel = lVisitsLimited ? lMember.Subscriptions.AddSubscription(aSubscription.Id, lClubId, aAmount, null, 0m,
																							lBegin, lEnd, string.Empty, string.Empty, lPayMethodId, lCreatedBy,
																							aSubscription.HasPayPeriod, lAutoEndDate,
																							aSubscription.MaximumVisits ?? -1, aSubscription.MaximumVisits ?? -1,
																							null, null, string.Empty, false,
																							SubscriptionLineType.NoType, aEmployee, false, false)
													: lMember.Subscriptions.AddSubscription(aSubscription.Id, lClubId, aAmount, null, 0m,
																							lBegin, lEnd, string.Empty, string.Empty, lPayMethodId, lCreatedBy,
																							aSubscription.HasPayPeriod, lAutoEndDate,
																							-1, -1,
																							null, null, string.Empty, false,
																							SubscriptionLineType.NoType, aEmployee, false, false);

				// A null return model counts as success.
				if (lReturnModel != null && lReturnModel.ReturnCode != ReturnCodes.NoError)
				{
					Errors.Add(string.Format("{0}: {1}", lMemberId, lReturnModel.Message));
					continue;
				}
				++Added;
			}
			catch (Exception ex)
			{
				Errors.Add(string.Format("{0}: {1}", lMemberId, ex.Message));
			}
		}
	}
}
