using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace Drabezo.TorveNo.BusinessLayer
{
  /// <summary>
  /// Lightweight model for a pattern in the roster overview list.
  /// </summary>
  public class RosterPatternModel
  {
    /// <summary>
    /// The ID of the pattern.
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// The ID of the employee this pattern objects to.
    /// either leave 0 for all employees.
    /// </summary>
    public int EmployeeId { get; set; }

    /// <summary>
    /// The ID of the organization.
    /// </summary>
    public int OwnerId { get; set; }

    /// <summary>
    /// The name of this pattern.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// The date this pattern is effective from.
    /// </summary>
    public DateTime StartDate { get; set; }

    /// <summary>
    /// Optional end date. null means ongoing indefinitely.
    /// </summary>
    public DateTime? EndDate { get; set; }

    /// <summary>
    /// Number of weeks before the pattern repeats. 1 = weekly, 2 = fortnightly, etc.
    /// </summary>
    public int CycleWeeks { get; set; } = 1;

    /// <summary>
    /// If true, this pattern is used as a base for other patterns and shifts 
    /// are not generated.
    /// Instead, patterns that are linked to this pattern generate a shift 
    /// per template pattern that they are subscribed to.
    /// </summary>
    public bool IsTemplate { get; set; }

    /// <summary>
    /// The weeks/days/times that should be booked.
    /// </summary>
    public List<RosterPatternBlockModel> Blocks { get; set; } = new List<RosterPatternBlockModel>();

    /// <summary>
    /// The date generation has run up to. null until first generation.
    /// </summary>
    public DateTime? GeneratedUntil { get; set; }

    /// <summary>
    /// Who created it.
    /// </summary>
    public string CreatedBy { get; set; }

    /// <summary>
    /// when it was created.
    /// </summary>
    public DateTime CreatedOn { get; set; }

    /// <summary>
    /// Who changed it last.
    /// </summary>
    public string ChangedBy { get; set; }

    /// <summary>
    /// When it was last changed.
    /// </summary>
    public DateTime? ChangedOn { get; set; }

    /// <summary>
    /// Total number in the nroster that are overridden by a manually created shift instead.
    /// </summary>
    public int ExceptionCount { get; set; }

    /// <summary>
    /// Calculates the total worked minutes for one full cycle of the pattern,
    /// with breaks automatically deducted based on the contract settings.
    /// </summary>
    public int CycleMinutes()
    {
      // With no blocks there are no groups, so the result is 0.
      int total = 0;
      // Blocks are grouped by week and day, so each group is one calendar day of the cycle and
      // breaks are applied per day rather than across the whole cycle. Duplicate blocks on the
      // same day fall into the same group.
      var grouped = Blocks.GroupBy(b => (b.Week, b.Day));
      foreach (var group in grouped)
      {
        // each group is a single day - build a fake shift model and pass
        // it through ApplyBreaks to get the correct deducted minutes
        var blocks = group.Select(b => new StaffShiftBlockModel
        {
          EmployeeId = 1,
          IsBreak = b.IsBreak,
          Start = DateTime.MinValue.AddMinutes(b.StartMinutes),
          End = DateTime.MinValue.AddMinutes(b.EndMinutes)
        }).ToList();

        // ApplyBreaks is given the whole day's blocks together, so its deduction can see every
        // work and break slot of that day. WorkedMinutes is read only after this call.
        StaffScheduleData.ApplyBreaks(blocks);
        // Example: one day with a 540 to 660 work block and no break slots adds whatever
        // WorkedMinutes ApplyBreaks leaves for those 120 minutes.
        total += blocks.Sum(b => b.WorkedMinutes);
      }
      // This is the sum over every week of the cycle, so a two-week cycle returns both weeks
      // together and not a weekly average.
      return total;
    }
  }

  /// <summary>
  /// One day and time slot within a roster pattern.
  /// </summary>
  public class RosterPatternBlockModel
  {
    /// <summary>
    /// Which week of the cycle - 1 for single weekly patterns.
    /// </summary>
    public int Week { get; set; }

    /// <summary>
    /// Day of week - matches StaffShiftBlock: 0=Mon, 1=Tue, ... 6=Sun.
    /// </summary>
    public int Day { get; set; }

    /// <summary>
    /// If true, this slot is a break rather than working time.
    /// </summary>
    public bool IsBreak { get; set; }

    /// <summary>
    /// If true, members can be booked for this slot.
    /// </summary>
    public bool Bookable { get; set; } = true;

    /// <summary>
    /// Start time as minutes from midnight - 540 = 09:00.
    /// </summary>
    public int StartMinutes { get; set; }

    /// <summary>
    /// End time as minutes from midnight - 660 = 11:00.
    /// </summary>
    public int EndMinutes { get; set; }

    /// <summary>
    /// Optional memo/reason for the shift.
    /// </summary>
    public string Memo { get; set; }

  }

  /// <summary>
  /// The outcome of saving a pattern, returned by the save operation.
  /// </summary>
  public class RosterPatternSaveResult
  {
    /// <summary>
    /// The ID of the pattern that was saved.
    /// </summary>
    public int PatternId { get; set; }
    /// <summary>
    /// Number of shifts generated by this save.
    /// </summary>
    public int ShiftsGenerated { get; set; }
    /// <summary>
    /// Number of shifts removed by this save.
    /// </summary>
    public int ShiftsRemoved { get; set; }

    /// <summary>
    /// If not zero, then a template was generated.
    /// </summary>
    public int TemplateId { get; set; }

  }
}
