/*
 * Holds the result of checking a reservation action code: the matched action, any refusal given as
 * a key or as text, and the amounts.
 */
using System;

namespace Drabezo.TorveNo.BusinessLayer
{
    public sealed class ReservationActionCodeResult
    {
        public ClubAction Action { get; set; }
        public string RefusalKey { get; set; }
        public string RefusalArg { get; set; }
        public string Refusal { get; set; }
        public decimal Discount { get; set; }
        public decimal GrossAmount { get; set; }

        public bool Accepted => Action != null && string.IsNullOrEmpty(RefusalKey) && string.IsNullOrEmpty(Refusal);

        /// <summary>
        /// The net amount never goes below zero: gross 10 with discount 15 gives 0.
        /// </summary>
        public decimal NetAmount => Math.Max(decimal.Zero, GrossAmount - Discount);
    }
}
