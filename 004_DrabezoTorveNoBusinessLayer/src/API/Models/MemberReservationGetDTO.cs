/*
 * Defines the data shapes for member reservation lists, reservation details, history requests and
 * popup answer choices. They carry no logic. The get result holds the member's own reservations
 * and waiting list, plus one entry per child with the same two lists, the child's member id and
 * name. GroupReservationModel, ReservationDetailsModel and PopupValueModel are structs, so they
 * are copied by value whenever they are assigned, passed or read from a list.
 */
using System;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    /// <summary>
    /// An element read from a List&lt;GroupReservationModel&gt; is a copy, so setting a property on
    /// list[i] does not compile; change a copy and assign it back. Copies still share the same
    /// PopupValues list object.
    /// </summary>
    public struct GroupReservationModel
    {
        public int Id { get; set; }

        public bool CanCancel { get; set; }

        public string CancelInfo { get; set; }

        public string SecureOrderKey { get; set; }

        public int OrderId { get; set; }

        public string FullName { get; set; }

        public int MemberId { get; set; }

        public string Description { get; set; }

        public CalendarItemModel CalendarItem { get; set; }

        public bool IsWaitingListReservation { get; set; }

        public string Message { get; set; }

        public bool Cancelled { get; set; }

        public bool Present { get; set; }

        public int Quantity { get; set; }

        public string BookingStatus { get; set; }

        public string Duration { get; set; }

        /// <summary>
        /// A default instance has BookedOn at DateTime.MinValue and every number at 0.
        /// </summary>
        public DateTime BookedOn { get; set; }

        /// <summary>
        /// These are nullable, so a missing value is distinct from Guid.Empty or 0.
        /// </summary>
        public Guid? BookingGroupId { get; set; }
        public int? SeriesId { get; set; }

        public string PopupAnswer { get; set; }

        public int? PopupId { get; set; }

        public List<PopupValueModel> PopupValues { get; set; }

        public int PayButtonType { get; set; }
        public decimal PayRemainder { get; set; }
        public string PayRemainderUrl { get; set; }
        public int PayUrlValidUntil { get; set; }
        public decimal PromoCodeDiscount { get; set; }
        public bool IsPaid { get; set; }
        public int WaitlistRank { get; set; }
        public int WaitlistCount { get; set; }
        public string SpotNumber { get; set; }
    }

    /// <summary>
    /// Each of the three lists is null unless the code that fills the DTO assigns it.
    /// </summary>
    public class MemberReservationGetDTO
    {
        public List<MemberReservationDT> Reservations { get; set; }
        public List<GroupReservationModel> WaitingList { get; set; }
        public List<MemberChildReservationGetDTO> ChildReservations { get; set; }
    }

	public class MemberChildReservationGetDTO
	{
        public List<MemberReservationDT> Reservations { get; set; }
        public List<GroupReservationModel> WaitingList { get; set; }
		public int MemberId { get; set; }
        public string ChildName { get; set; }
    }

	/// <summary>
	/// Both dates are nullable, so an unset bound is told apart from any real date; nothing here
	/// checks that FromDate comes before ToDate.
	/// </summary>
	public class MemberReservationHistoryRequestDTO
	{
		public bool HasShowAll { get; set; }
		public DateTime? FromDate { get; set; }
		public DateTime? ToDate { get; set; }
	}

	/// <summary>
	/// Unlike the structs in this file, this is a class, so list elements are references and can be
	/// changed in place.
	/// </summary>
	public class MemberReservationDT
	{
		public int Id { get; set; }
		public int? SeriesId { get; set; }
		public CalendarItemModel CalendarItem { get; set; }
        public int CalendarGroupId { get; set; }
		public bool HasProgram { get; set; }
		public bool HasImage { get; set; }
		public string ActivityUrl { get; set; }
		public string Description { get; set; }
		public DateTime StartDate { get; set; }
		public string DurationString { get; set; }
		public int Quantity { get; set; }
		public string RoomOrEmployeeDescription { get; set; }
        public string BookingStatus { get; set; }
		public string PopupQuestion { get; set; }
		public string PopupAnswer { get; set; }
		public string CancellationMessage { get; set; }
        public bool ShowMemoOnline { get; set; }
        public string Note { get; set; }
        public bool ShouldBePaidOnline { get; set; }
        public bool NeedToBePaid { get; set; }
        public decimal Remainder { get; set; }
        public string BackgroundColor { get; set; }
        public DateTime BookedOn { get; set; }
        public bool CanBeCancelled { get; set; }
        /// <summary>
        /// The pay fields repeat those of the two reservation structs with the same names and
        /// types; nothing ties their values together.
        /// </summary>
        public int PayButtonType { get; set; }
        public decimal PayRemainder { get; set; }
        public string PayRemainderUrl { get; set; }
        public int PayUrlValidUntil { get; set; }
        public bool HasPaymentDeadline { get; set; }
        public Guid? BookingGroupId { get; set; }
        public string SpotNumber { get; set; }
    }
    public struct ReservationDetailsModel
    {
        public int Id { get; set; }

        public string Description { get; set; }

        public CalendarItemModel CalendarItem { get; set; }

        public bool IsWaitingListReservation { get; set; }

        public string Message { get; set; }

        public int Quantity { get; set; }

        public string BookingStatus { get; set; }

        public string Duration { get; set; }

        public DateTime BookedOn { get; set; }

        public string PopupQuestion { get; set; }

        public string PopupAnswer { get; set; }

        public int PayButtonType { get; set; }
        public decimal PayRemainder { get; set; }
        public string PayRemainderUrl { get; set; }
        public int PayUrlValidUntil { get; set; }
        public List<Booked2ndPlayerModel> OtherPlayers { get; set; }
        public bool CanBeCancelled { get; set; }
        public string CancellationMessage { get; set; }
        public string SpotNumber { get; set; }

        /// <summary>
        /// PlacesCancellable and PlacesCancelRefunds are separate values; no rule here makes the
        /// list length match the count.
        /// </summary>
        public int PlacesCancellable { get; set; }
        public List<string> PlacesCancelRefunds { get; set; }
    }
    /// <summary>
    /// A default value has Available false and null texts, picture and URL.
    /// </summary>
    public struct PopupValueModel
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public string InfoText { get; set; }
        public string Note { get; set; }
        public bool Available { get; set; }
        public ImageInfo Picture { get; set; }
        public string PictureUrl { get; set; }
    }
}
