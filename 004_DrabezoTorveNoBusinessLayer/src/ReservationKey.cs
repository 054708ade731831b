namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Key that uniquely identifies one reservation. The primary key of the
    /// reservation called STMEMBERSET for normal reservations and STMEMBERSETWAIT
    /// for reservations on the waiting list.
    /// </summary>
    public class ReservationKey
    {

        public ReservationKey()
        {
        }
        public int Id { get; set; }

        public int MemberId { get; set; }

        /// <summary>
        /// True means Id is a STMEMBERSETWAIT key rather than a STMEMBERSET key.
        /// </summary>
        public bool IsWaitList { get; set; }

    }
}
