/*
 * Holds one itsme user's identity details as plain settable string properties, with the postal
 * address kept in its own object.
 */
namespace Drabezo.TorveNo.BusinessLayer.Integrations.eIDeasy
{
    /// <summary>
    /// Itsme User Info
    /// </summary>
    public class ItsmeUserInfo
    {
        public string Status { get; set; }

        public string Idcode { get; set; }
        public string Lastname { get; set; }
        public string Firstname { get; set; }
        public string Initials { get; set; }
        /// <summary>
        /// Dates are kept as strings, so any parsing or format check falls to the code that reads
        /// them.
        /// </summary>
        public string BirthDate { get; set; }
        public string BirthPlace { get; set; }
        public string Country { get; set; }
        public string Nationality { get; set; }
        public string Gender { get; set; }
        public string Language { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string DocumentNumber { get; set; }
        public string IdExpiryDate { get; set; }
        public string IdPicture { get; set; }
        /// <summary>
        /// Null unless set, since the class gives no default address.
        /// </summary>
        public AddressInfo Address { get; set; }
        public string CurrentLoginMethod { get; set; }
        public string NationalId { get; set; }
    }

    public class AddressInfo
    {
        /// <summary>
        /// StreetAddress sits beside the separate Street and HouseNumber fields, and nothing here
        /// keeps them consistent.
        /// </summary>
        public string StreetAddress { get; set; }
        public string Street { get; set; }
        public string HouseNumber { get; set; }
        public string PostalCode { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
    }

}
