/*
 * Carries the outcome of stopping a membership run: end dates, signature state, and the lines
 * removed, kept or still prolonging. Refusal holds the reason when the stop is refused.
 */
using System;
using System.Collections.Generic;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
  public class MembershipStopResult
  {
    public string Refusal { get; set; }
    public MembershipRun Run { get; set; }
    public DateTime? EndsOn { get; set; }
    public DateTime? EndedOn { get; set; }
    public DateTime? EarliestWithoutOverride { get; set; }
    public bool SignatureMissing { get; set; }
    public bool StoppedWithoutSignature { get; set; }
    public bool? NextPeriodAdded { get; set; }
    public List<MemberSubscription> RemovedLines { get; } = new List<MemberSubscription>();
    public List<MemberSubscription> KeptLinesAfterStop { get; } = new List<MemberSubscription>();
    public List<MembershipRun> StillProlonging { get; } = new List<MembershipRun>();

    /// <summary>
    /// Returns the same instance, so a caller can record the refusal and return it in one
    /// statement.
    /// </summary>
    public MembershipStopResult Refuse(string aMessage)
    {
      this.Refusal = aMessage;
      return this;
    }
  }
}
