/*
 * Member record returned by version-one API calls, with contact details, check-in state, points,
 * credit, picture, extra info fields and SEPA bank data. Many dates and ids are carried as strings
 * rather than typed values, so their format depends on whoever fills them. SepaDetailModel holds
 * the mandate id, IBAN and BIC used for direct debit.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    /// <summary>
    /// XmlRoot sets the element name only when this type is the root of an XML document; when
    /// nested, the property name is used instead.
    /// </summary>
    [XmlRoot("category")]
    public class GetMemberResultV1
    {
        public int Id { get; set; }
        public string UId { get; set; }
        public int OwnerId { get; set; }
        public string OwnerName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Gender { get; set; }
        public string CheckInStatus { get; set; }
        public string CheckInMultiMessage { get; set; }
        public string CheckInStatusId { get; set; }
        public string CheckInColor { get; set; }
        public string EmailAddress { get; set; }
        public string MobileNumber { get; set; }
        public string Telephone { get; set; }
        public string City { get; set; }
        public string Zip { get; set; }
        public string Address { get; set; }
        public string BirthDate { get; set; }
        public string LastVisit { get; set; }
        public int NumberOfVisits { get; set; }
        public string Password { get; set; }
        public string Salt { get; set; }
        public string LanguageId { get; set; }
        public int StatusId { get; set; }
        /// <summary>
        /// Nullable, so a missing points value stays distinct from zero.
        /// </summary>
        public int? Points { get; set; }
        /// <summary>
        /// Starts as an empty string, so it is not null unless set to null.
        /// </summary>
        public string Note { get; set; } = "";
        public string CurrentSubscription { get; set; }
        public decimal Credit { get; set; }
        public string CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public string Guid { get; set; }
        public bool Newsletter { get; set; }
        public string BankAccount { get; set; }
        public string CompanyVAT { get; set; }
        public string CompanyName { get; set; }

        public ImageInfo Picture { get; set; }
        public string PictureURL { get; set; }
        public int EnableMemberTest { get; set; }
        public int Length { get; set; }

        /// <summary>
        /// Extra member fields, each with its label, layout, data and flags for access and
        /// mandatory entry.
        /// </summary>
        public List<MemberInfoModelV1> Infos { get; set; }

        /// <summary>
        /// Bank details for direct debit, held in a separate object that is null unless filled.
        /// </summary>
        public SepaDetailModel AccountInfo { get; set; }

        public bool IsMemberBlock { get; set; }
        public int GenderId { get; set; }

        public string BlockMessage { get; set; }
    }

    public class SepaDetailModel
    {

        public string Token { get; set; }
        public int MemberId { get; set; }
        public string SepaMandateId { get; set; }
        public string IBAN { get; set; }
        public string BIC { get; set; }
        public bool SepaAmendment { get; set; }
    }

}
