using System;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer.Egym
{
    /// <summary>A member's eGym account as the member calls return it.</summary>
    public class EgymMemberAccountInfo
    {
        public string accountId { get; set; }
        public string email { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string dateOfBirth { get; set; }
    }

    /// <summary>The member sent to eGym when the account is created or updated.</summary>
    public class EgymMemberAccountInfoPostModel
    {
        public string email { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string dateOfBirth { get; set; }
        public string gender { get; set; }
        public Contact contact { get; set; }
        public MembershipPostModel membership { get; set; }
    }

    /// <summary>Address and phone of the member.</summary>
    public class Contact
    {
        public string city { get; set; }
        public string country { get; set; }
        public string phone { get; set; }
        public string state { get; set; }
        public string street { get; set; }
        public string streetNumber { get; set; }
        public string zipCode { get; set; }
    }

    /// <summary>The membership the member holds at the club.</summary>
    public class MembershipPostModel
    {
        public string membershipId { get; set; }
        public string barcode { get; set; }
        public string agreementNumber { get; set; }
        public string startOfContract { get; set; }
        public string endOfContract { get; set; }
        public string membershipType { get; set; }
        public string membershipSubType { get; set; }
        public string referringMemberId { get; set; }
    }

    /// <summary>The body eGym returns with 409 Conflict, e.g. errorCode membershipExists with the existing account.</summary>
    public class EgymConflictResponse
    {
        public string errorCode { get; set; }
        public EgymConflictMetadata metadata { get; set; }
    }

    public class EgymConflictMetadata
    {
        public string accountId { get; set; }
    }

    /// <summary>An RFID tag of a member's eGym account.</summary>
    public class RFID
    {
        public string rfid { get; set; }
        public string tagFormat { get; set; }
    }

    /// <summary>The tags sent with an RFID upload.</summary>
    public class RFIDData
    {
        public List<RFID> rfids { get; set; }
    }

    /// <summary>A product on a member's eGym account, with the period it runs.</summary>
    public class EgymProductItem
    {
        public string ProductId { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
    }
}
