/*
 * Holds one member's values as a flat row for a search result list, with display text and
 * foreground and background brushes for the retention state next to the plain contact, visit,
 * payment and mandate fields. The properties only store values, and nothing in the class fills or
 * checks them.
 */
using System;
using System.Windows.Media;

namespace TorveNo
{
  public class MemberSearchRow
  {
    public int Id { get; set; }
    public string Name { get; set; }
    public string FirstName { get; set; }
    /// <summary>
    /// The array is get-only with 31 slots fixed at construction, so callers write into individual
    /// slots rather than replacing it; unset slots stay null.
    /// </summary>
    public string[] Info { get; } = new string[31];
    /// <summary>
    /// The retention state is shown through this text together with the two brushes below, which
    /// are held as ready-made brushes rather than derived from the text.
    /// </summary>
    public string RetentionText { get; set; }
    public Brush RetentionBack { get; set; }
    public Brush RetentionFore { get; set; }

    public string Street { get; set; }
    public string City { get; set; }
    public string Zip { get; set; }
    public DateTime? LastVisit { get; set; }
    public bool Male { get; set; }
    public DateTime? Birthday { get; set; }
    public DateTime? CreatedOn { get; set; }
    public string Telephone { get; set; }
    public string Mobile { get; set; }
    public string Email { get; set; }
    public string Note { get; set; }
    public string Barcode { get; set; }
    public decimal? Credit { get; set; }
    public string AccountNumber { get; set; }
    public string BankCompany { get; set; }
    public string VatNumber { get; set; }
    public string NationalId { get; set; }
    public string CreatedBy { get; set; }
    public int? CountVisits { get; set; }
    public string StatusText { get; set; }
    public bool Blocked { get; set; }
    public decimal? Points { get; set; }
    public DateTime? LastWebSession { get; set; }
    public string ClubName { get; set; }
    public DateTime? LastAppSession { get; set; }
    public string AppOsInfo { get; set; }
    public string MandateStatus { get; set; }
    public string MandateCode { get; set; }
  }
}
