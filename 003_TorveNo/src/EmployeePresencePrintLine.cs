using System;

namespace TorveNo
{
  /// <summary>Eén registratie (in- en eventueel uitklokken) op de aanwezighedenfiche.</summary>
  internal sealed class EmployeePresencePrintLine
  {
    public DateTime CheckIn { get; set; }

    public DateTime? CheckOut { get; set; }

    public string Message { get; set; }

    /// <summary>Gewerkte tijd; 0 zolang niet uitgeklokt of bij een uitklok vóór de inklok.</summary>
    public TimeSpan Worked => CheckOut.HasValue && CheckOut.Value > CheckIn ? CheckOut.Value - CheckIn : TimeSpan.Zero;

    /// <summary>
    /// An open session has no check-out, so Worked stays zero and it adds nothing to any day, week
    /// or period total.
    /// </summary>
    public bool IsOpen => !CheckOut.HasValue;
  }
}
