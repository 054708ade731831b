/*
 * Plain data carriers passed between the business layer and its callers. They cover subscription
 * status with its options, booking results, QR code details, e-mail and SMS recipients,
 * suspend-log entries, payments, attachments and member extra-info fields. None of them holds
 * logic; each is a set of public get/set properties filled by other code.
 */
using static Drabezo.TorveNo.BusinessLayer.BusinessModels;
using static Drabezo.TorveNo.DataLayer.DLMember;
using System;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class MemberSubStatusResult
    {
        public string Status { get; set; }
        public int Id { get; set; }
        public string Description { get; set; }
        public decimal Remainder { get; set; }
        public string PeriodInfo1 { get; set; }
        public string PeriodInfo2 { get; set; }
        public int SubscriptionType { get; set; }
        public int TurnsLeft { get; set; }
        public string TurnsLeftInfo { get; set; }
        public bool ShowSuspend { get; set; }
        public bool ShowStop { get; set; }
        public string ShowStopMessage { get; set; }
        public bool ShowStopError { get; set; }
        public DateTime BeginDate { get; set; }
        /// <summary>
        /// FinalEnddate and EndDate can be left null. BeginDate is not nullable and stays
        /// DateTime.MinValue when never set.
        /// </summary>
        public DateTime? FinalEnddate { get; set; }
        public DateTime? EndDate { get; set; }
        /// <summary>
        /// Not initialised here, so it stays null unless the code that builds the result assigns a
        /// list.
        /// </summary>
        public List<MemberSubStatusOptionResult> Options { get; set; }
    }
    public class MemberSubStatusOptionResult
    {
        public int OptionId { get; set; }
        public decimal OptionsAmount { get; set; }
        public string OptionDescription { get; set; }
    }

    public class BookingModel
    {
        public GetMemberResultApp Member { get; set; }
        public int BookedPlaces { get; set; }
        public bool Blocking { get; set; }
        public string BookingQuestion { get; set; }
        public decimal Amount { get; set; }
        public bool CostsNothing { get; set; }
    }
    /// <summary>
    /// Unlike BookingModel, Amount here is nullable and there are no Blocking or CostsNothing
    /// flags.
    /// </summary>
    public class Booked2ndPlayerModel
    {
        public GetMemberResultApp Member { get; set; }

        public int BookedPlaces { get; set; }
        public string BookingStatus { get; set; }
        public decimal? Amount { get; set; }
    }

    public class QRCodeModel
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public QrCode.QrTypes QRType { get; set; }
        public DateTime? ValidTo { get; set; }
        public string QrString { get; set; }
    }

    public class EmailDetailsDTO
    {
        public int Id { get; set; }
        public string FullName { get; set; }
        public string Email { get; set; }
    }

    public class SMSDetailsDTO
    {
        /// <summary>
        /// Id is nullable here, while EmailDetailsDTO.Id is not, so an SMS recipient can be
        /// described without an id.
        /// </summary>
        public int? Id { get; set; }
        public string FullName { get; set; }
        public string MobileNo { get; set; }
    }
    /// <summary>
    /// Voor opslaan van suspend log
    /// </summary>
    public class MemberSuspendModel
    {
        public int Id { get; set; }
        public int MemberId { get; set; }
        public string EmpName { get; set; }
        public int SuspendSequence { get; set; }
        public string ValueType { get; set; }
        public string OldValue { get; set; }
        public string NewValue { get; set; }
        public DateTime LoggedOn { get; set; }
        public int OwnerId { get; set; }
    }
    public class PaymentDto
    {
        public DateTime PaymentDate { get; set; }
        public decimal Amount { get; set; }
        public int PayMethodId { get; set; }
        public string PayMethodDescription { get; set; }
        public string Note { get; set; }
    }
    public class AttachmentDto
    {
        public string FileName { get; set; }
        /// <summary>
        /// Holds the whole file content in memory as one array, and is null until assigned.
        /// </summary>
        public Byte[] Bytes { get; set; }
    }

    public class MemberExtraInfoViewModel
    {
        public int Id { get; set; }
        public string Text { get; set; }
        public string Value { get; set; }
        /// <summary>
        /// Besides the single Value string, Data can carry a list of key/value pairs; both start
        /// out null.
        /// </summary>
        public List<CustomKeyValueModel> Data { get; set; }
        public MemberFieldLayout LayoutType { get; set; }
        public bool Mandatory { get; set; }
        public bool HasDisabled { get; set; }
        public bool HasVisible { get; set; }
    }
}
