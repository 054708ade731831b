/*
 * Holds what one inserted card yielded for CardRead subscribers. BirthDate is null when it cannot
 * be derived, and the address fields and PhotoBytes stay null when their reads fail.
 */
using System;

namespace Club_Kiosk.Services
{
    public class KioskEidData
    {
        public string NationalId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Gender { get; set; }
        public DateTime? BirthDate { get; set; }

        public string Street { get; set; }
        public string Zip { get; set; }
        public string City { get; set; }

        public byte[] PhotoBytes { get; set; }
    }
}
