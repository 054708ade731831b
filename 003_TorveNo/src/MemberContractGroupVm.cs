using Drabezo.TorveNo.BusinessLayer;
using System;
using System.Linq;

namespace TorveNo {
  //One contract of the chronological contract list on the Subscriptions page. Subscription lines are grouped under
  //the contract they were sold to, their total is for the expanders.
  public class MemberContractGroupVm : ObservableObject {

    public int ContractId { get; set; }
    public string Title { get; set; }
    public DateTime Start { get; set; }
    public DateTime? End { get; set; }
    //Contract end without the suspended time; the gap to End is the suspended time.
    public DateTime? ContractEnd { get; set; }
    public int SuspendedDays { get; set; }
    public decimal Total { get; set; }
    public int FirstPaySequence { get; set; }
    public DateTime Today { get; set; } = DateTime.Today;

    private bool _expanded;
    public bool IsExpanded { get { return _expanded; } set { Set(ref _expanded, value); } }

    //0 planned, 1 active, 2 ended.
    public int StatusKind { get { DateTime lDate = Today.Date; return lDate < Start.Date ? 0 : (End == null || lDate <= End.Value.Date ? 1 : 2); } }
    public string StatusText { get { switch (StatusKind) { case 0: return T.Or("lblplanned", "Gepland"); case 1: return T.Or("lblactive", "Actief"); default: return T.Or("lblended", "Afgelopen"); } } }
    public string ContractText { get { return T.Or("lblcontract", "Contract") + " #" + ContractId; } }
    public string StartText { get { return Start.ToString("dd/MM/yyyy"); } }
    public string EndText { get { return End == null ? "–" : End.Value.ToString("dd/MM/yyyy"); } }

    //True when the contract was extended by a suspend.
    public bool EndExtended { get { return End != null && ContractEnd != null && End.Value > ContractEnd.Value; } }

    //"+11d" when the end was extended, otherwise without the plus sign.
    public string SuspendedText { get { return SuspendedDays > 0 ? (EndExtended ? "+" : string.Empty) + SuspendedDays + " " + ClubUtilities.ResolvePlural(T.Or("lblsuspendeddaysshort", "d bevroren"), SuspendedDays) : null; } }
    /// <summary>
    /// Reads ContractEnd only when EndExtended has proved it non-null.
    /// </summary>
    public string EndTip { get { return EndExtended ? T.Or("lblcontract", "Contract") + ": " + ContractEnd.Value.ToString("dd/MM/yyyy") + " + " + SuspendedDays + " d" : null; } }

    public bool HasProgress { get { return End != null && End.Value > Start; } }
    /// <summary>
    /// Clamped to 0-100: before start gives 0, past End gives 100. Example: 30 of 120 days gives
    /// 25.
    /// </summary>
    public double Progress { get { if (!HasProgress) return 0; double lTotal = (End.Value - Start).TotalDays; double lPassed = Today > Start ? (Today - Start).TotalDays : 0; return Math.Max(0, Math.Min(100, lPassed / lTotal * 100)); } }
    /// <summary>
    /// Remaining days never go below 0 once End has passed.
    /// </summary>
    public string ProgressText { get { if (!HasProgress) return null; int lRemaining = Math.Max(0, (int)(End.Value - Today).TotalDays); return Math.Round(Progress, 0) + "% · " + ClubUtilities.ResolvePlural(T.Or("lbldaysremaining", "{0} d resterend"), lRemaining).Replace("{0}", lRemaining.ToString()); } }

    public string TotalText { get { return MemberInvoiceRowVm.Money(Total); } }
  }
}
