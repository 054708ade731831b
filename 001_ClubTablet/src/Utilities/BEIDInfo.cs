/*
 * Event data that carries an eID identity and address together.
 */
using Egelke.Eid.Client.Model;

namespace ClubTablet.Utilities
{
    using System;

    public class BEIDInfo : EventArgs
    {
        public Identity EidInfo { get; set; }



        public Address EidAddress { get; set; }
    }
}
