/*
 * Holds the staff calendar data (shift blocks, memos and absence bands) and works out worked time
 * per employee. ApplyBreaks sets BreakMinutes on every block, and PlannedMinutes reads
 * WorkedMinutes, which depends on those values, so ApplyBreaks has to run over Blocks first.
 * Breaks are merged into disjoint spans per employee before being subtracted, and shift times
 * themselves are never changed.
 */
using System.Collections.Generic;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer; 
public class StaffShiftBlockModel
{
    public int Id { get; set; }
    public int EmployeeId { get; set; }
    public System.DateTime Start { get; set; }
    public System.DateTime End { get; set; }
    public bool IsBreak { get; set; }
    public bool IsMemo { get; set; }
    public string Memo { get; set; }
    public bool Bookable { get; set; }
    public int OwnerId { get; set; }
    public int PatternId { get; set; }
    public int BreakMinutes { get; set; }
    /// <summary>Worked time = shift minus breaks (0 for breaks).</summary>
    public int WorkedMinutes => IsBreak ? 0 : System.Math.Max(0, (int)(End - Start).TotalMinutes - BreakMinutes);
}

public class StaffScheduleData {
    public List<StaffShiftBlockModel> Blocks { get; set; } = new();
    public List<StaffShiftBlockModel> Memos { get; set; } = new();
    public List<TaskAbsenceBand> Absences { get; set; } = new();

    /// <summary>Total worked minutes per employee (shifts minus breaks), summed over all
    /// non-break blocks. Break minutes are computed with ApplyBreaks.</summary>
    public Dictionary<int, int> PlannedMinutes() {
        // TryGetValue yields 0 for an employee not yet seen, so the first block starts the sum
        // from zero.
        Dictionary<int, int> lResult = new Dictionary<int, int>();
        foreach (StaffShiftBlockModel lBlock in Blocks.Where(b => !b.IsBreak)) {
            lResult.TryGetValue(lBlock.EmployeeId, out int lExisting);
            lResult[lBlock.EmployeeId] = lExisting + lBlock.WorkedMinutes;
        }

        return lResult;
    }

    public static void ApplyBreaks(List<StaffShiftBlockModel> aBlocks) {
        // Each employee is handled on their own, so one person's breaks never reduce another
        // person's shifts.
        foreach (var lGroup in aBlocks.GroupBy(b => b.EmployeeId)) {
            List<StaffShiftBlockModel> lShifts = lGroup.Where(b => !b.IsBreak).ToList();
            List<StaffShiftBlockModel> lBreaks = lGroup.Where(b => b.IsBreak).OrderBy(b => b.Start).ToList();
            // Resets every block, breaks included, so running ApplyBreaks twice gives the same
            // result as running it once.
            foreach (StaffShiftBlockModel lShift in lGroup) {
                lShift.BreakMinutes = 0;
            }
            if (lBreaks.Count == 0) {
                continue;
            }

            // Merge overlapping/contained breaks into disjoint spans first, so two stacked
            // breaks don't subtract the same shift minutes twice. Shifts stay untouched
            // (exact time span shown in the calendar).
            var lBreakSpans = new List<(System.DateTime Start, System.DateTime End)>();
            // Breaks are already sorted by start, so each one either extends the last span or
            // opens a new one; breaks with End not after Start are dropped. Example: 12:00–12:30
            // and 12:15–12:45 merge into 12:00–12:45.
            foreach (StaffShiftBlockModel lBreak in lBreaks.Where(b => b.End > b.Start)) {
                int lLast = lBreakSpans.Count - 1;
                if (lBreakSpans.Count > 0 && lBreak.Start <= lBreakSpans[lLast].End) {
                    lBreakSpans[lLast] = (lBreakSpans[lLast].Start, lBreak.End > lBreakSpans[lLast].End ? lBreak.End : lBreakSpans[lLast].End);
                } else {
                    lBreakSpans.Add((lBreak.Start, lBreak.End));
                }
            }

            // With an 08:00–16:00 shift and the merged 12:00–12:45 span, BreakMinutes becomes 45,
            // so WorkedMinutes is 480 − 45 = 435.
            foreach (StaffShiftBlockModel lShift in lShifts) {
                foreach (var (lBreakStart, lBreakEnd) in lBreakSpans) {
                    lShift.BreakMinutes += OverlapMinutes(lShift.Start, lShift.End, lBreakStart, lBreakEnd);
                }
            }

            // Each break records how many of its minutes fall within the employee's shifts.
            foreach (StaffShiftBlockModel lUnclaimed in lBreaks) {
                foreach (StaffShiftBlockModel lShift in lShifts) {
                    lUnclaimed.BreakMinutes += OverlapMinutes(lShift.Start, lShift.End, lUnclaimed.Start, lUnclaimed.End);
                }
            }
        }
    }

    /// <summary>
    /// Returns the minutes in which the two intervals overlap, cut to whole minutes; intervals that
    /// are disjoint or only touch give 0. Example: 08:00–16:00 and 15:30–17:00 give 30.
    /// </summary>
    private static int OverlapMinutes(System.DateTime aStart1, System.DateTime aEnd1, System.DateTime aStart2, System.DateTime aEnd2) {
        System.DateTime lStart = aStart1 > aStart2 ? aStart1 : aStart2;
        System.DateTime lEnd = aEnd1 < aEnd2 ? aEnd1 : aEnd2;
        return lEnd > lStart ? (int)(lEnd - lStart).TotalMinutes : 0;
    }
}
