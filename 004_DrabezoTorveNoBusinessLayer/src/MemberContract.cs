using static Drabezo.TorveNo.DataLayer.DLMember;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer;

/// <summary>A member's signed subscription contract and its file.</summary>
public class MemberContract : BusinessObject
{
    private readonly STMEMBERCONTRACTRow _row;

    public MemberContract(ConnectedUser aConnectedUser, int aId)
    {
        ConnectedUser = aConnectedUser;
        using STMEMBERCONTRACTTableAdapter ta = TableAdapters.MemberContractTableAdapter;
        STMEMBERCONTRACTDataTable data = ta.GetDataById(aId);
        // Zero rows and more than one row are both treated as not found.
        if (data.Rows.Count != 1)
        {
            throw new BLException(ReturnCodes.MemberContractNotFound);
        }
        _row = (STMEMBERCONTRACTRow)data.Rows[0];
    }

    public MemberContract(ConnectedUser aConnectedUser, STMEMBERCONTRACTRow aRow)
    {
        ConnectedUser = aConnectedUser;
        _row = aRow;
    }

    public int Id { get => _row.contract_id; set => _row.contract_id = value; }
    public int MemberId { get => _row.member_id; set => _row.member_id = value; }
    public string CreatedBy { get => _row.created_by; set => _row.created_by = value; }
    public System.DateTime CreatedOn { get => _row.created_on; set => _row.created_on = value; }
    public System.DateTime StartDate { get => _row.start_date; set => _row.start_date = value; }
    public System.DateTime EndDate { get => _row.end_date; set => _row.end_date = value; }
    public byte[] Content { get => _row.IscontractNull() ? null : _row.contract; set => _row.contract = value; }
    public string FileName { get => _row.Isfile_nameNull() ? string.Empty : _row.file_name; set => _row.file_name = value; }

    public void Update()
    {
        using STMEMBERCONTRACTTableAdapter ta = TableAdapters.MemberContractTableAdapter;
        ta.Update(_row);
    }

    /// <summary>
    /// The contract term's end for subscription tools and display: for an ordinary subscription
    /// subscr_enddate is the last day of the contract term, but a contract
    /// may store end_date = begin + duration (the contract term including the extra day);
    /// the shown end is then that last term day (begin + duration - 1).
    /// </summary>
    public System.DateTime? ContractEndDate(MemberSubscription aMemberSubscription)
    {
        // An explicit end after the start is kept, unless it equals begin + duration.
        if (EndDate > StartDate)
        {
            Subscription subscription = aMemberSubscription?.Subscription;
            // Begin + duration here means the stored end includes one day past the term; e.g.
            // start 1 Jan, 12 months gives 1 Jan next year, shown as 31 Dec.
            if (subscription is not null && subscription.ContractDurationQuantity.HasValue
                && !subscription.ContractEndIsLastDay(StartDate)
                && EndDate.Date == subscription.CalculateContractEndDate(StartDate).Date)
            {
                // Only for units whose computed end is not already the last day; for those the
                // stored end is kept as it is.
                return EndDate.AddDays(-1);
            }
            return EndDate;
        }
        // No proper end: a contract ending on the full term yields begin + duration.
        if (aMemberSubscription?.Subscription is not Subscription sub || !sub.ContractDurationQuantity.HasValue)
        {
            return null;
        }
        System.DateTime end = sub.CalculateContractEndDate(StartDate);
        if (!sub.ContractEndIsLastDay(StartDate))
        {
            end = end.AddDays(-1);  // non-daily unit: the term ends before the day boundary
        }
        // A computed end on or before the start, e.g. for a zero duration, yields null as for a
        // missing end.
        return end > StartDate ? end : null;
    }

    /// <summary>Days the period would grow by if its suspensions extend it (club parameter member_stopsubscription_add_suspensions).</summary>
    public int GetSuspendedDays(Member aMember, MemberSubscription aMemberSubscription)
    {
        // A contract without a known end contributes no suspension days.
        System.DateTime? contractEndDate = ContractEndDate(aMemberSubscription);
        if (contractEndDate is null)
        {
            return 0;
        }
        // Sum of the suspension periods clipped to the contract term (each suspension counted once).
        System.Collections.Generic.HashSet<int> suspendSequences = [];
        // The set joins suspensions from all subscriptions on this contract, so one suspension
        // billed on several subscriptions counts once.
        foreach (MemberSubscription ms in aMember.Subscriptions.Items)
        {
            if (ms.ContractId != Id) continue;
            foreach (var line in ms.SuspensionPaylines())
            {
                suspendSequences.Add(line.suspend_sequence);
            }
        }
        int days = 0;
        foreach (int seq in suspendSequences)
        {
            MemberSuspension susp = new(ConnectedUser, seq);
            // Each suspension is clipped to the contract term and counted inclusively; e.g. 10 to
            // 14 March inside the term adds 5 days, and one lying wholly outside adds none.
            System.DateTime from = susp.BeginDate.Date > StartDate.Date ? susp.BeginDate.Date : StartDate.Date;
            System.DateTime to = susp.EndDate.Date < contractEndDate.Value.Date ? susp.EndDate.Date : contractEndDate.Value.Date;
            if (to >= from)
            {
                // Overlapping suspensions are each counted in full, so shared days are counted
                // twice.
                days += (int)(to - from).TotalDays + 1;
            }
        }
        return days;
    }

    public bool SuspensionsExtendContract =>
        GetParameterValue("member_stopsubscription_add_suspensions", 0) != "0";

    public System.DateTime? EffectiveEndDate(Member aMember, MemberSubscription aMemberSubscription)
    {
        System.DateTime? endDate = ContractEndDate(aMemberSubscription);
        // Suspension days are only added when the club parameter is anything other than "0".
        return endDate is not null && SuspensionsExtendContract
            ? endDate.Value.AddDays(GetSuspendedDays(aMember, aMemberSubscription))
            : endDate;
    }

    /// <summary>
    /// The member's contract that is running today — the one that started last, or the next
    /// one to start when only a future contract is arranged.
    /// Null means none of the member's contracts has a known term.
    /// </summary>
    public static MemberContractStatus GetCurrentStatus(ConnectedUser aConnectedUser, Member aMember)
    {
        if (aMember is null)
        {
            return null;
        }
        System.DateTime today = aConnectedUser.Today;
        MemberContractStatus startedLast = null;
        MemberContractStatus nextToStart = null;
        System.Collections.Generic.HashSet<int> checkedContracts = [];
        foreach (MemberSubscription cms in aMember.Subscriptions.ItemsFilter(SubType.Subscription))
        {
            int contractId = cms.ContractId.GetValueOrDefault();
            // Several subscriptions can share a contract; the set makes each contract count once,
            // paired with the first subscription found for it.
            if (contractId <= 0 || !checkedContracts.Add(contractId))
            {
                continue;
            }
            MemberContract contract;
            try
            {
                contract = new MemberContract(aConnectedUser, contractId);
            }
            catch (BLException)
            {
                // The constructor throws when the id no longer resolves to exactly one row.
                continue;  // an id no longer to be loaded — skip
            }
            System.DateTime? endDate = contract.ContractEndDate(cms);
            if (endDate is null)
            {
                continue;
            }
            int suspendedDays = contract.SuspensionsExtendContract ? contract.GetSuspendedDays(aMember, cms) : 0;
            MemberContractStatus status = new(contractId, contract.StartDate.Date, endDate.Value.Date,
                suspendedDays, endDate.Value.Date.AddDays(suspendedDays), today);
            // A contract starting today counts as started; among started ones the latest start
            // wins even if it has already ended, and only when none has started is the earliest
            // future contract returned.
            if (status.StartDate <= today)
            {
                if (startedLast is null || status.StartDate > startedLast.StartDate)
                {
                    startedLast = status;   // the most recently started contract
                }
            }
            else if (nextToStart is null || status.StartDate < nextToStart.StartDate)
            {
                nextToStart = status;       // a future contract
            }
        }
        return startedLast ?? nextToStart;
    }
}

/// <summary>Snapshot of a contract's term and suspension extension, evaluated for one day.</summary>
public sealed class MemberContractStatus
{
    public MemberContractStatus(int aContractId, System.DateTime aStartDate, System.DateTime aContractEndDate,
        int aSuspendedDays, System.DateTime aEffectiveEndDate, System.DateTime aToday)
    {
        ContractId = aContractId;
        StartDate = aStartDate;
        ContractEndDate = aContractEndDate;
        SuspendedDays = aSuspendedDays;
        EffectiveEndDate = aEffectiveEndDate;
        Today = aToday;
    }

    public int ContractId { get; }
    public System.DateTime StartDate { get; }
    public System.DateTime ContractEndDate { get; }
    public int SuspendedDays { get; }
    public System.DateTime EffectiveEndDate { get; }
    public System.DateTime Today { get; }

    /// <summary>The contract still applies today (it did not yet end, including suspensions).</summary>
    public bool IsRunning => Today <= EffectiveEndDate;
}
