/*
 * Gathers what is read from a Belgian eID card into one object. The constructor copies the photo,
 * identity and address values from the card's Picture, Identity and Address parts. It exposes them
 * as properties that only this class can set, and Firstname is derived from FirstNames when read.
 */
using System;
using Egelke.Eid.Client;
using Egelke.Eid.Client.Model;

namespace ClubTablet.Utilities
{
    public class BEIDCard
    {
        /// <summary>
        /// Takes everything from the given card at construction; nothing is read from the card
        /// later, so card.Identity and card.Address must be available here.
        /// </summary>
        public BEIDCard(EidCard card)
        {
            this.Picture = card.Picture;


            this.FirstNames = card.Identity.FirstNames;
            this.StreetAndNumber = card.Address.StreetAndNumber;
            this.Zip = card.Address.Zip;
            this.Municipality = card.Address.Municipality;

            this.NationalNr = card.Identity.NationalNr;
            this.Surname = card.Identity.Surname;
            this.Nationality = card.Identity.Nationality;
            this.LocationOfBirth = card.Identity.LocationOfBirth;
            this.DateOfBirth = card.Identity.DateOfBirth;
            this.Gender = card.Identity.Gender;
            this.CardNumber = card.Identity.CardNr;
        }

        /// <summary>
        /// Derived on each read and not stored, so it always follows FirstNames.
        /// </summary>
        public string Firstname
        {
            get
            {
                // Keeps only the text before the first space: "Jan Pieter Marie" gives "Jan",
                // while a single name such as "Jan" is returned unchanged.
                if (this.FirstNames.Contains(" "))
                {
                    return this.FirstNames.Split(' ')[0];
                }

                return this.FirstNames;
            }
        }

        public string FirstNames { get; private set; }
        public string StreetAndNumber { get; private set; }
        public string Zip { get; private set; }
        public string Municipality { get; private set; }

        #region member variables

        public string NationalNr { get; private set; }
        public string Surname { get; private set; }
        public string Nationality { get; private set; }
        public string LocationOfBirth { get; private set; }
        public DateTime DateOfBirth { get; private set; }
        public Gender Gender { get; private set; }
        /// <summary>
        /// Raw photo bytes as the card object supplies them; this class does not decode them.
        /// </summary>
        public byte[] Picture { get; private set; }

        public string CardNumber { get; private set; }

        #endregion
    }
}
