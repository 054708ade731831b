/*
 * Holds one credit transaction as plain data and turns it into display texts: a kind label, a
 * signed amount, the running balance and a tidied creator name. The class raises no change
 * notifications, so a value changed after binding does not show until the row is bound again.
 */
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using System;
using System.Text.RegularExpressions;

namespace TorveNo {

  //One credit transaction of the member credit balance list.
  public class MemberCreditRowVm {
    public DateTime CreatedOn { get; set; }
    public decimal Amount { get; set; }
    public string PayMethod { get; set; }
    public string Note { get; set; }
    public string CreatedBy { get; set; }
    public int? OrderId { get; set; }
    public MemberCredit.CreditKind Kind { get; set; }
    public string Description { get; set; }
    public decimal Balance { get; set; }

    //Display text of the kind; anything else is a correction.
    public string KindText {
      get {
        switch (Kind) {
          case MemberCredit.CreditKind.TopUp: return T.Or("lblcredittopup", "Opwaardering");
          case MemberCredit.CreditKind.WebshopPurchase: return T.Or("lblcreditwebshop", "Webshop-aankoop");
          case MemberCredit.CreditKind.Reservation: return T.Or("lblReservation", "Reservatie");
          case MemberCredit.CreditKind.Cancellation: return T.Or("lblCancellation", "Annulatie");
          case MemberCredit.CreditKind.PosSale: return T.Or("lblRegister", "Kassa");
          case MemberCredit.CreditKind.Machine: return T.Or("lblcreditmachine", "Automaat");
          default: return T.Or("lblAdjusting", "Correctie");
        }
      }
    }

    /// <summary>
    /// The numeric value of Kind, so a binding can compare against a number instead of the enum
    /// type; a kind without a label above still gives its own number here.
    /// </summary>
    public int KindIndex { get { return (int)Kind; } }

    /// <summary>
    /// Empty or whitespace-only descriptions show as a dash; DescriptionEmpty applies the same
    /// test, so the two always agree.
    /// </summary>
    public string DescriptionText { get { return string.IsNullOrWhiteSpace(Description) ? "—" : Description; } }
    public bool DescriptionEmpty { get { return string.IsNullOrWhiteSpace(Description); } }

    /// <summary>
    /// Zero counts as not incoming, matching AmountText, which adds no plus sign for zero.
    /// </summary>
    public bool IsIn { get { return Amount > 0; } }
    /// <summary>
    /// Only a positive amount gets an added plus, so 12.50 shows as "+" before Money(12.50); zero
    /// and negative amounts are passed to Money unchanged.
    /// </summary>
    public string AmountText { get { return (Amount > 0 ? "+" : string.Empty) + MemberInvoiceRowVm.Money(Amount); } }
    public string BalanceText { get { return MemberInvoiceRowVm.Money(Balance); } }
    /// <summary>
    /// A null creator becomes empty, and runs of whitespace collapse to one space before trimming,
    /// so " webshop  " in any casing shows as "Webshop"; any other name goes through
    /// MemberSubRowVm.Who.
    /// </summary>
    public string CreatedByText { get { string lCreatedBy = Regex.Replace(CreatedBy ?? string.Empty, @"\s+", " ").Trim(); return string.Equals(lCreatedBy, "webshop", StringComparison.OrdinalIgnoreCase) ? "Webshop" : MemberSubRowVm.Who(lCreatedBy); } }
  }
}
