using System;

namespace Drabezo.TorveNo.BusinessLayer;

/// <summary>
/// Apply one adjustment to many <see cref="MemberSubscription"/> rows: the subscription or options
/// amount, a shifted end date, the remaining visits, the payment method, the auto-end date and
/// optionally a different <see cref="Subscription"/> of the same type.
/// </summary>
public class MemberSubscriptionBulkUpdate : BusinessObject
{
	/// <summary>Operator for the amount: '+', '-' or '='.</summary>
	public char AmountOperator { get; set; } = '+';

	public MemberSubscriptionBulkUpdate(ConnectedUser aConnectedUser)
	{
		ConnectedUser = aConnectedUser;
	}

	/// <summary>True: the adjustment applies to the options amount; false: to the subscription amount.</summary>
	public bool OnOptions { get; set; }
	/// <summary>True: amount/options are a percentage of the member's current value; false: fixed amounts.</summary>
	public bool Percent { get; set; }
	/// <summary>Amount (or percentage) when "Amount" is ticked.</summary>
	public decimal AmountValue { get; set; }
	/// <summary>Shift the selected lines' end dates by this many timespan units (signed); ignored when 0, without a unit or when the date is null.</summary>
	public int PeriodShift { get; set; }
	/// <summary>Unit the End date is shifted by; <c>null</c> = no shift.</summary>
	public TimeTypes.Type? PeriodUnit { get; set; }
	/// <summary>Shift visits-limited subscriptions' <c>MaxVisitsLeft</c> by this many visits (signed); ignored for every other line.</summary>
	public int TurnsShift { get; set; }
	/// <summary>Payment method to apply to the selected lines; <c>null</c> = leave untouched.</summary>
	public int? PayMethodId { get; set; }
	/// <summary>Set <c>AutoEndDate</c> on each updated line to this date; <c>null</c> = keep the line's own (or clear it, see <see cref="ClearAutoEndDate"/>).</summary>
	public DateTime? AutoEndDate { get; set; }
	/// <summary>When <b>true</b> and <see cref="AutoEndDate"/> is null, clear the auto-end date on the updated line.</summary>
	public bool ClearAutoEndDate { get; set; }
	/// <summary>When <b>true</b> and <c>AutoEndDate</c> is set, delete the member's future lines after the new end date.</summary>
	public bool RemoveNextLines { get; set; }
	/// <summary>If set, switch each updated line's <see cref="Subscription"/> to this one. Skipped when the new subscription's type differs from the current line's type.</summary>
	public int? NewSubscriptionId { get; set; }

	/// <summary>Apply the adjustment to a single row identified by <paramref name="aPaySequence"/>.
	/// Loads the member + row and saves through <c>MemberSubscription.UpdateSubscription</c>.</summary>
	public ReturnModel Apply(int aPaySequence, string aUpdatedBy)
	{
		// First load only resolves the member id; the row is then reloaded bound to its member so
		// updates go through that member.
		var lResult = new MemberSubscription(ConnectedUser, aPaySequence, null);
		using var lMember = new Member(ConnectedUser, lResult.MemberId, false, 0);
		var lRow = new MemberSubscription(ConnectedUser, lResult._row, lMember);

		var lSubscriptionAmount = lRow.SubscriptionAmount;
		var lOptionsAmount = lRow.OptionsAmount;
		// Percent applies to the current value: with '+', 10 on 50.00 gives 55.00. Any other
		// operator leaves both amounts unchanged.
		switch (AmountOperator)
		{
		case '+':
			if (OnOptions)
				lOptionsAmount += Percent ? lOptionsAmount * AmountValue / 100m : AmountValue;
			else
				lSubscriptionAmount += Percent ? lSubscriptionAmount * AmountValue / 100m : AmountValue;
			break;
		case '-':
			if (OnOptions)
				lOptionsAmount -= Percent ? lOptionsAmount * AmountValue / 100m : AmountValue;
			else
				lSubscriptionAmount -= Percent ? lSubscriptionAmount * AmountValue / 100m : AmountValue;
			break;
		case '=':
			if (OnOptions)
				lOptionsAmount = AmountValue;
			else
				lSubscriptionAmount = AmountValue;
			break;
		}
		// Only the subscription amount is floored at zero; a '-' can leave the options amount
		// negative.
		if (lSubscriptionAmount < 0m) lSubscriptionAmount = 0m;
		// An explicit AutoEndDate wins over ClearAutoEndDate; otherwise the line keeps its own.
		var lAutoEndDate = (AutoEndDate.HasValue ? AutoEndDate.Value.Date : ClearAutoEndDate ? null : lRow.AutoEndDate);
		var lEndDate = lRow.EndDate;
		// Month and year shifts clamp to the month's last day: 31 Jan + 1 Month gives 28 or 29
		// Feb.
		if (PeriodUnit.HasValue && (PeriodShift != 0) && lEndDate.HasValue) // shift End date by Quantity + Unit (Days/Weeks/Months/Years)

			lEndDate = PeriodUnit.Value switch
			{
				TimeTypes.Type.Days => lEndDate.Value.AddDays(PeriodShift),
				TimeTypes.Type.Weeks => lEndDate.Value.AddDays(PeriodShift * 7),
				TimeTypes.Type.Months => lEndDate.Value.AddMonths(PeriodShift),
				TimeTypes.Type.Years => lEndDate.Value.AddYears(PeriodShift),
				_ => lEndDate,
			};
		var lPayMethodId = PayMethodId ?? lRow.PayMethodId;
		var lMembershipStop = new MembershipStopSignature(ConnectedUser);
		MembershipStopRequest lFinalizeStop = null; // paired with MarkProcessed, below, on a successful save
		if (AutoEndDate.HasValue)
		{
			// The stop is checked before saving so a rejected stop returns without touching the
			// row.
			var lStopError = lMembershipStop.CheckStop(lRow, AutoEndDate.Value.Date, null, aUpdatedBy, out var lCheckError);
			if (lCheckError != null)
				return new ReturnModel(Translate(lCheckError), ReturnCodes.Error);
			lFinalizeStop = lStopError;
		}
		// Only visits-limited lines get a new MaxVisitsLeft, floored at 0 (e.g. 2 left with shift
		// -5 gives 0); a null count stays null.
		var lReturnModel = (lRow.SubscriptionType != SubType.VisitsLimited)
						? lRow.UpdateSubscription(lSubscriptionAmount, lOptionsAmount, lRow.ProRataAmount, lRow.BeginDate, lEndDate, lRow.Note, lRow.Reference, lPayMethodId, aUpdatedBy, lRow.AutoExtend, lAutoEndDate, null, lRow.ActionDiscount, lRow.ActionId, string.Empty)
						: lRow.UpdateSubscription(lSubscriptionAmount, lOptionsAmount, lRow.ProRataAmount, lRow.BeginDate, lEndDate, lRow.Note, lRow.Reference, lPayMethodId, aUpdatedBy, lRow.AutoExtend, lAutoEndDate, lRow.MaxVisitsLeft.HasValue ? ((lRow.MaxVisitsLeft.Value + TurnsShift < 0) ? 0 : (lRow.MaxVisitsLeft.Value + TurnsShift)) : null, lRow.ActionDiscount, lRow.ActionId, string.Empty);

		// Future lines are deleted, and the stop is marked processed, only after a successful
		// save, so a failed save leaves the request open.
		if ((lReturnModel != null) && (lReturnModel.ReturnCode == ReturnCodes.NoError))
		{
			if (AutoEndDate.HasValue && RemoveNextLines) // remove the member's future lines after the new end date
				lMember.Subscriptions.DeleteFutureLines(lRow.SubscriptionId, lRow.BeginDate, AutoEndDate.Value.Date, aUpdatedBy);

			lMembershipStop.MarkProcessed(lFinalizeStop, lRow, aUpdatedBy);
		}

		// The type switch runs after the save and its outcome is not part of the returned model;
		// an unknown id or a different type is ignored silently.
		if (NewSubscriptionId is int lNewSubscriptionId)
		{
			var lNewSubscription = ConnectedUser.Subscriptions.FindSubscriptionById(lNewSubscriptionId);
			if ((lNewSubscription != null) && (lNewSubscription.SubscriptionType == lRow.SubscriptionType))
				lRow.UpdateSubscriptionType(lNewSubscription, aUpdatedBy);
		}
		return lReturnModel;
	}
}
