// Stand-in for Egelke.Eid.Client.Model: the identity and address records of a Belgian eID card.
using System;

namespace Egelke.Eid.Client.Model
{
    public enum Gender
    {
        Male,
        Female
    }

    public class Identity
    {
        public string CardNr { get; set; }
        public string NationalNr { get; set; }
        public string Surname { get; set; }
        public string FirstNames { get; set; }
        public string Nationality { get; set; }
        public string LocationOfBirth { get; set; }
        public DateTime DateOfBirth { get; set; }
        public Gender Gender { get; set; }
    }

    public class Address
    {
        public string StreetAndNumber { get; set; }
        public string Zip { get; set; }
        public string Municipality { get; set; }
    }
}
