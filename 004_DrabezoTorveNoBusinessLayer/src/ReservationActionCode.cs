/*
 * Checks a promotion code against one reservation and works out its discount. The checks run in a
 * fixed order and stop at the first refusal. Each refusal fills RefusalKey, or for who-may-use
 * refusals the ready text Refusal, and returns at once; when all checks pass, Discount holds the
 * amount. When the action has booking wizard restrictions, the reservation is wrapped as a single
 * booking line. The action's wizard rules then give the matching amount and person count that
 * limit the discount.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer.API.Models.BookingWizard;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Validates a promotion code entered at a reservation and calculates the discount
    /// it gives on the reservation amount.
    /// </summary>
    public class ReservationActionCode
    {
        /// <summary>
        /// Supplies the action list, the current time and money rounding; set once in the
        /// constructor.
        /// </summary>
        readonly ConnectedUser _connectedUser;

        public ReservationActionCode(ConnectedUser aConnectedUser)
        {
            _connectedUser = aConnectedUser;
        }

        /// <summary>
        /// Check a promotion code for a reservation.
        /// </summary>
        /// <param name="aMember">The member reserving, may be null.</param>
        /// <param name="aCalendarItem">The calendar item being reserved.</param>
        /// <param name="aPlaces">The number of places, 0 when unknown.</param>
        /// <param name="aGrossAmount">The amount before the promotion code.</param>
        public ReservationActionCodeResult Check(string aCode, Member aMember, CalendarItem aCalendarItem, int aPlaces, decimal aGrossAmount)
        {
            ReservationActionCodeResult lResult = new ReservationActionCodeResult();
            // Filled before any check, so every result carries the gross amount, refused or not.
            lResult.GrossAmount = aGrossAmount;
            if (string.IsNullOrWhiteSpace(aCode))
            {
                lResult.RefusalKey = "lblInvalidCoupon";
                return lResult;
            }

            // The code is trimmed before lookup, so "  ABC " finds the same action as "ABC".
            ClubAction lAction = _connectedUser.Actions.FindByPromoCode(aCode.Trim());
            if (lAction == null)
            {
                lResult.RefusalKey = "lblInvalidCoupon";
                return lResult;
            }
            // From here on a refused result still names the action that was found.
            lResult.Action = lAction;

            // A zero or negative amount is refused before any date or member rule is looked at.
            if (aGrossAmount <= 0)
            {
                lResult.RefusalKey = "msgActioncodeNotValidReservation";
                return lResult;
            }

            // A code that is only valid at the desk cannot be used here.
            if (!lAction.ValidForPurchase(false))
            {
                lResult.RefusalKey = "msgPromocodeDeskOnly";
                return lResult;
            }

            // Only the date part of the current time is compared.
            if (!lAction.IsValidDate(_connectedUser.Now.Date))
            {
                lResult.RefusalKey = "msgactioncodenotvalidsub";
                return lResult;
            }
            // With no member the birth date passed is null, and the action decides how that is
            // judged.
            if (!lAction.IsValidForBirthday(aMember?.BirthDate, _connectedUser.Now))
            {
                lResult.RefusalKey = "msgActioncodeBirthdayOnly";
                return lResult;
            }

            // Who may use it, evaluated for the member reserving.
            string lRefusal = new ActionRequirements(_connectedUser).Refusal(lAction, aMember);
            if (lRefusal != null)
            {
                lResult.Action = lAction;
                lResult.Refusal = lRefusal;
                return lResult;
            }

            // Single use is only checked when the member is known; a reservation without a member
            // skips it.
            if (lAction.SingleUse && aMember != null && lAction.IsUsedByMember(aMember.Id))
            {
                lResult.RefusalKey = "msgPromocodeSingleUse";
                return lResult;
            }
            if (lAction.MaxUsesReached())
            {
                lResult.RefusalKey = "msgPromocodeMaxUses";
                // The current use count is formatted culture-independently, for example "12".
                lResult.RefusalArg = lAction.UseCount.ToString(CultureInfo.InvariantCulture);
                return lResult;
            }

            // Without wizard restrictions the whole gross amount is the discount base.
            decimal lDiscountBase = aGrossAmount;
            // A fixed per place or fixed price action replaces the calculated discount.
            decimal? lFixedDiscount = null;

            if (lAction.HasBookingWizardRestriction)
            {
                BookingWizardContainerDT lWizard = AsBookingWizard(aCalendarItem, aPlaces, aGrossAmount);
                bool lDateRestricted;
                // lDateRestricted chooses between the date-specific refusal key and the general
                // one when nothing matches.
                decimal lMatching = lAction.GetBookingWizardMatchingAmount(lWizard, out lDateRestricted);
                if (lMatching <= 0)
                {
                    lResult.RefusalKey = lDateRestricted ? "msgActioncodeNotValidReservationDate" : "msgActioncodeNotValidReservation";
                    return lResult;
                }
                if (!lAction.MeetsMinPersons(lAction.GetBookingWizardMatchingPersons(lWizard)))
                {
                    lResult.RefusalKey = "msgActioncodeMinPersons";
                    lResult.RefusalArg = lAction.MinPersons?.ToString();
                    return lResult;
                }
                // The matching amount is capped at the gross amount: matching 80 on gross 60 gives
                // base 60.
                lDiscountBase = Math.Min(lMatching, aGrossAmount);
                // Fixed discounts are capped at the base too: a fixed-per-place result of 30 on
                // base 20 becomes 20.
                if (lAction.IsFixedPerPlace)
                    lFixedDiscount = Math.Min(lAction.GetBookingWizardFixedPerPlaceDiscount(lWizard), lDiscountBase);
                else if (lAction.IsFixedPrice)
                    lFixedDiscount = Math.Min(lAction.GetBookingWizardFixedPriceDiscount(lWizard), lDiscountBase);
            }

            decimal lDiscount = lFixedDiscount ?? lAction.CalculateDiscount(lDiscountBase);
            // The discount is clamped between 0 and the gross amount, then rounded: 75 on gross 60
            // becomes 60, and -5 becomes 0.
            lDiscount = _connectedUser.RoundMoney(Math.Max(0m, Math.Min(lDiscount, aGrossAmount)));

            // A discount that ends at 0 after clamping and rounding is refused like a non-matching
            // reservation.
            if (lDiscount <= 0)
            {
                lResult.RefusalKey = "msgActioncodeNotValidReservation";
                return lResult;
            }

            lResult.Action = lAction;
            lResult.Discount = lDiscount;
            return lResult;
        }

        /// <summary>
        /// The reservation, as a single booking line, in the shape the booking wizard evaluates.
        /// </summary>
        private static BookingWizardContainerDT AsBookingWizard(CalendarItem aCalendarItem, int aPlaces, decimal aGrossAmount)
        {
            return new BookingWizardContainerDT
            {
                BookingWizardData = new List<BookingWizardGetDT>
                {
                    new BookingWizardGetDT
                    {
                        // Places of 0 become one booking; the line carries the whole gross amount
                        // and the item's start time as booking date.
                        CalendarItemId = aCalendarItem.Id,
                        BookingCount = Math.Max(1, aPlaces),
                        TotalAmount = aGrossAmount,
                        BookingDate = aCalendarItem.StartTime
                    }
                }
            };
        }
    }
}
