/*
 * Holds the inputs and outcome of a check on pausing one membership line: the requested period and
 * its day count, existing suspensions, other lines involved, the day limits, how the pause is
 * compensated, and a refusal message when the pause is not allowed.
 */
using System;
using System.Collections.Generic;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
  public class MembershipPauseCheck
  {
    public List<MemberSuspension> Existing { get; set; } = new List<MemberSuspension>();
    public List<MemberSubscription> AlsoLines { get; set; } = new List<MemberSubscription>();
    public string Refusal { get; set; }
    public DateTime From { get; set; }
    public DateTime To { get; set; }
    public int Days { get; set; }
    public MemberSubscription Line { get; set; }
    public SuspendProcessType Compensation { get; set; }
    public int MinDays { get; set; }
    public int? MaxDays { get; set; }
    public int SuspensionId { get; set; }
    public bool? Compensated { get; set; }
    public int? CompensatedDays { get; set; }
    public string CompensationMessage { get; set; }
  }
}
