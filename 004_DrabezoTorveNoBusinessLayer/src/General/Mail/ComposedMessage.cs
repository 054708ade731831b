/*
 * Holds one composed message and its send options as settable properties, with no behaviour of its
 * own. Strings start empty rather than null, SaveCopy starts true, and Template, Invoice and
 * Member stay null until a caller assigns them.
 */
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer.General.Mail
{
  /// <summary>
  /// A composed message and its send options, without any UI.
  /// </summary>
  public sealed class ComposedMessage
  {
    public string Subject { get; set; } = string.Empty;
    public string Body { get; set; } = string.Empty;
    public bool SaveCopy { get; set; } = true;
    public bool Priority { get; set; }

    public string From { get; set; } = string.Empty;

    public string CC { get; set; } = string.Empty;
    public string BCC { get; set; } = string.Empty;
    public System.Nullable<System.DateTime> SendOn { get; set; }
    public bool UseHomeClub { get; set; }

    public bool UseMemberLanguage { get; set; }

    public Template Template { get; set; }

    /// <summary>
    /// Starts as an empty list, so attachments can be added without creating the list first.
    /// </summary>
    public List<EmailAttachment> Attachments { get; set; } = new List<EmailAttachment>();

    public bool CheckSmsDailyLimit { get; set; }

    public int InvoiceId { get; set; }

    public Invoice Invoice { get; set; }

    public int? EmployeeId { get; set; }

    public bool ToEmployees { get; set; }

    public Member Member { get; set; }
  }
}
