/*
 * Defines the shapes used to show, change, audit and refuse booking access for an item: per-sub
 * and per-option rules, overview counts, the member impact of a change, and log entries that hold
 * the states before and after a save. An item with no sub and no option rules counts as open.
 * BookingAccessSave is an ambient scope. Creating it makes it the current save for the running
 * async flow, and disposing it restores the save it replaced. While open, it carries the screen,
 * the employee, a fresh save id and the member impact per item.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Drabezo.TorveNo.BusinessLayer
{
  public class BookingAccessSubRule
  {
    public int SubId { get; set; }
    public string Name { get; set; }
    public int? DaysUpfront { get; set; }
    public int? MaxReservations { get; set; }
    public int?  MaxPlacesTimeQuantity { get; set; }
    public int?  MaxPlacesTimeUnit { get; set; }
    public int?  CancelUntilMin { get; set; }
  }

  public class BookingAccessOptionRule
  {
    public int OptionId { get; set; }
    public string Name { get; set; }
    public int? DaysUpfront { get; set; }
  }

  /* No sub rules and no option rules = open for everyone. */
  public class BookingAccessState
  {
    public BookingAccessItemType ItemType { get; set; }
    public int ItemId { get; set; }
    public string Name { get; set; }
    public List<BookingAccessSubRule> Subs { get; set; } = new List<BookingAccessSubRule>();
    public List<BookingAccessOptionRule> Options { get; set; } = new List<BookingAccessOptionRule>();

    /// <summary>
    /// Derived from the two lists, so it is left out of JSON and recomputed after deserializing.
    /// </summary>
    [JsonIgnore]
    public bool IsOpen => Subs.Count == 0 && Options.Count == 0;
  }

  public class BookingAccessOverviewItem
  {
    public BookingAccessItemType ItemType { get; set; }
    public int ItemId { get; set; }
    public string Name { get; set; }
    public int SubCount { get; set; }
    public int OptionCount { get; set; }
    public bool HasSub { get; set; }

    /// <summary>
    /// Unlike BookingAccessState.IsOpen this carries no JsonIgnore, so it is serialized along with
    /// the counts.
    /// </summary>
    public bool IsOpen => SubCount == 0 && OptionCount == 0;
  }

  public class BookingAccessImpactLine
  {
    public int SubId { get; set; }
    public string Name { get; set; }
    public int Members { get; set; }
  }

  public class BookingAccessImpact
  {
    public BookingAccessItemType ItemType { get; set; }
    public int ItemId { get; set; }
    public string ItemName { get; set; }
    public bool WasOpen { get; set; }
    public int TotalMembers { get; set; }
    public List<BookingAccessImpactLine> Lines { get; set; } = new List<BookingAccessImpactLine>();
    public List<string> KeepNames { get; set; } = new List<string>();
  }

  public class BookingAccessLogEntry
  {
    public int LogId { get; set; }
    public Guid SaveId { get; set; }
    public DateTime LoggedOn { get; set; }
    public string Employee { get; set; }
    public string Screen { get; set; }
    public BookingAccessItemType ItemType { get; set; }
    public int ItemId { get; set; }
    public string ItemName { get; set; }
    public BookingAccessState Previous { get; set; }
    public BookingAccessState Current { get; set; }
    public int? ImpactCount { get; set; }
    public Guid? UndoOf { get; set; }
    public DateTime? UndoneOn { get; set; }   /* null = not undone */
    public string UndoneBy { get; set; }
    public bool CanUndo { get; set; }
    /// <summary>
    /// Names of rules present in Current but not in Previous; Removed is the reverse comparison.
    /// </summary>
    public List<string> Added => Names(Current, Previous);
    public List<string> Removed => Names(Previous, Current);

    /// <summary>
    /// Rules are matched by id rather than name, and sub names come before option names. For
    /// example, Previous subs 1 and 2 against Current subs 2 and 3 give Added with the name of sub
    /// 3 and Removed with the name of sub 1. A null aIn gives an empty list and a null aNotIn gives
    /// every name in aIn.
    /// </summary>
    private static List<string> Names(BookingAccessState aIn, BookingAccessState aNotIn)
    {
      var lResult = new List<string>();
      if (aIn == null)
      {
        return lResult;
      }
      var lSubs = new HashSet<int>((aNotIn?.Subs ?? new List<BookingAccessSubRule>()).Select(s => s.SubId));
      var lOptions = new HashSet<int>((aNotIn?.Options ?? new List<BookingAccessOptionRule>()).Select(o => o.OptionId));
      lResult.AddRange(aIn.Subs.Where(s => !lSubs.Contains(s.SubId)).Select(s => s.Name));
      lResult.AddRange(aIn.Options.Where(o => !lOptions.Contains(o.OptionId)).Select(o => o.Name));
      return lResult;
    }
  }

  public class BookingAccessException : Exception
  {
    public BookingAccessRefusal Refusal { get; }
    public List<string> ItemNames { get; }

    public BookingAccessException(BookingAccessRefusal aRefusal, IEnumerable<string> aItemNames = null)
      : base($"Booking access refused: {aRefusal}")
    {
      Refusal = aRefusal;
      // Never null, so callers can enumerate it without a check.
      ItemNames = (aItemNames ?? Enumerable.Empty<string>()).ToList();
    }
  }

  public sealed class BookingAccessSave : IDisposable
  {
    /// <summary>
    /// The value flows into async continuations started under the scope, and a value set inside a
    /// child flow does not leak back to the caller.
    /// </summary>
    private static readonly AsyncLocal<BookingAccessSave> mCurrent = new AsyncLocal<BookingAccessSave>();
    /// <summary>
    /// Restored by Dispose so nested saves unwind, which means scopes must be disposed in reverse
    /// order of creation, as nested using blocks do.
    /// </summary>
    private readonly BookingAccessSave mPrevious;

    public string Screen { get; }
    public string Employee { get; }
    public Guid SaveId { get; } = Guid.NewGuid();
    public Guid? UndoOf { get; set; }
    /// <summary>
    /// Keyed by the numeric item type and the item id. For example, type value 2 with item 15 gives
    /// "2:15", and the byte cast keeps the enum name out of the key.
    /// </summary>
    private readonly Dictionary<string, int> mImpact = new Dictionary<string, int>();

    internal static BookingAccessSave Current => mCurrent.Value;

    public BookingAccessSave(string aScreen, string aEmployee)
    {
      Screen = aScreen;
      Employee = aEmployee;
      mPrevious = mCurrent.Value;
      mCurrent.Value = this;
    }

    /// <summary>
    /// A later call for the same item overwrites the earlier count.
    /// </summary>
    public void SetImpact(BookingAccessItemType aType, int aItemId, int aMembers) =>
      mImpact[$"{(byte) aType}:{aItemId}"] = aMembers;

    /// <summary>
    /// Null means no impact was set for the item, which is distinct from a count of zero.
    /// </summary>
    internal int? ImpactOf(BookingAccessItemType aType, int aItemId) =>
      mImpact.TryGetValue($"{(byte) aType}:{aItemId}", out var lValue) ? lValue : (int?) null;

    public void Dispose() => mCurrent.Value = mPrevious;
  }
}
