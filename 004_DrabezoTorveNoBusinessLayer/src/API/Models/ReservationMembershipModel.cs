/*
 * Describes the payment choices shown when booking a calendar item: member subscriptions, club
 * balance, unpaid and free options, prices, and an optional popup program question with its
 * answers. The club balance and unpaid visibility flags default to true, so those choices show
 * unless set otherwise.
 */
using Drabezo.TorveNo.BusinessLayer.API.Models.BookingWizard;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class ReservationMembershipModel
    {
        public List<MemberReservationSubscriptionDT> Subscriptions { get; set; }
        public MemberReservationOtherOptionsDT OtherOptions { get; set; }
        public CalendarItemHasProgram Program { get; set; }
        /// <summary>
        /// Flag kept next to Program, so a client can test for a program without checking Program
        /// for null.
        /// </summary>
        public bool HasProgram { get; set; }
        /// <summary>
        /// Null by default, so a response carries no warning unless one is set.
        /// </summary>
        public string WarningMessage { get; set; } = null;
        public string CalendarItemDescription { get; set; }
        public List<BookingWizardPriceDT> Prices { get; set; }
    }
    public class MemberReservationOtherOptionsDT
    {
        public bool HasClubBalanceEnable { get; set; }
        public string ClubBalanceDescription { get; set; }
        /// <summary>
        /// TotalCredit is a string, while CreditAmount holds the balance as a decimal.
        /// </summary>
        public string TotalCredit { get; set; }
        public decimal CreditAmount { get; set; }
        public bool AllowPlannerAddUnpaid { get; set; }
        public bool ClubBalanceVisible { get; set; } = true;
        public bool AddAsUnpaidVisible { get; set; } = true;
        public string UnPaidDescription { get; set; }
        public string PriceIsPerPerson { get; set; }
        public string FreeActivityDescription { get; set; }
        public string FreeActivityLabel { get; set; }
        public bool AllowPlannerAddFree { get; set; }
    }
    public class MemberReservationSubscriptionDT
    {
        public int SubscriptionId { get; set; }
        public string Description { get; set; }
        public string StatusMessage { get; set; }
        /// <summary>
        /// Marks whether this subscription can be chosen; StatusMessage carries the text shown with
        /// it.
        /// </summary>
        public bool IsSubscriptionEnable { get; set; }
    }
    public class CalendarItemHasProgram
    {
        public PopupType PopupType { get; set; }
        public string PopupQuestion { get; set; }
        /// <summary>
        /// The answer choices for the popup question; each has its own availability flag and note.
        /// </summary>
        public List<PopupTypeValuesModel> PopupValues { get; set; }
    }
    public class PopupTypeValuesModel
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public string InfoText { get; set; }
        public string ImageUrl { get; set; }
        public bool Available { get; set; }
        public string Note { get; set; }
    }
}
