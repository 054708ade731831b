namespace Drabezo.TorveNo.BusinessLayer.General.Mail
{
  /// <summary>One address an SMS goes out to, with its replacements.</summary>
  public sealed class ComposedSmsTarget
  {
    public string Address { get; set; } = string.Empty;

    public int MemberId { get; set; }

    /// <summary>
    /// Null when the target is no employee.
    /// </summary>
    public System.Nullable<int> EmployeeId { get; set; }

    public ComposedSmsReplace Replace { get; set; }
  }
}
