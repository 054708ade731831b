using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer
{
  /// <summary>
  /// What a trainer's personal calendar feed carries, per employee, stored as JSON.
  /// </summary>
  public class EmployeeCalendarFeedSettings
  {
    /// <summary>
    /// The feed's token.
    /// </summary>
    public string Token { get; set; } = string.Empty;

    /// <summary>
    /// Calendar groups taken into the feed.
    /// </summary>
    public List<int> CalendarGroups { get; set; } = new List<int>();

    /// <summary>
    /// Lessons from the trainer's calendars.
    /// </summary>
    public bool Classes { get; set; } = true;

    /// <summary>
    /// Trial lessons.
    /// </summary>
    public bool Leads { get; set; } = true;

    /// <summary>
    /// The trainer's own absences.
    /// </summary>
    public bool Absences { get; set; } = true;

    /// <summary>
    /// Not set by default, unlike the three kinds of entries above.
    /// </summary>
    public bool Schedule { get; set; }

    public DateTime? CreatedOn { get; set; }

    public string CreatedBy { get; set; }

    /// <summary>
    /// Last moment the feed was read. Empty until the first read.
    /// </summary>
    public DateTime? LastReadOn { get; set; }

    /// <summary>
    /// All public properties are written, the token included.
    /// </summary>
    public string ToJson()
    {
      return JsonConvert.SerializeObject(this);
    }

    /// <summary>
    /// Null when the text is empty or cannot be read back.
    /// </summary>
    public static EmployeeCalendarFeedSettings FromJson(string aJson)
    {
      // Empty or whitespace text counts as no settings rather than as defaults.
      if (string.IsNullOrWhiteSpace(aJson)) return null;

      try
      {
        // Properties absent from the JSON keep their initialisers, so an old record still has
        // Classes, Leads and Absences on.
        return JsonConvert.DeserializeObject<EmployeeCalendarFeedSettings>(aJson);
      }
      catch
      {
        // Any read failure gives null, the same as no settings at all.
        return null;
      }
    }
  }
}
