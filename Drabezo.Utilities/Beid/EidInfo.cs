using System;

namespace Drabezo.Utilities.Beid
{
    /// <summary>The identity file of a Belgian eID card.</summary>
    public class EidInfo
    {
        public string NationalId { get; set; }
        public string Surname { get; set; }
        /// <summary>The given names as printed on the card, space separated.</summary>
        public string Firstnames { get; set; }
        /// <summary>"M" for male; "F", "V" or "W" for female, depending on the card's language.</summary>
        public string Gender { get; set; }
        public DateTime Birthdate { get; set; }
    }

    /// <summary>The address file of a Belgian eID card.</summary>
    public class EidAddress
    {
        /// <summary>Street and house number.</summary>
        public string Address { get; set; }
        public string Zip { get; set; }
        public string City { get; set; }
    }
}
