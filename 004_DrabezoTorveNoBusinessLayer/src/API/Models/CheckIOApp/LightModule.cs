using System;

namespace Drabezo.TorveNo.BusinessLayer.API.Models.CheckIOApp
{
    /// <summary>
    /// This class describes all the data needed by the CheckInApp for a full correct representation of a Gate Opening module
    /// </summary>
    public class LightModule
    {
        /// <summary>
        /// Strings start empty rather than null, GateNumber starts at 0 and IsOn at false, so a
        /// module created without data can be serialized without nulls.
        /// </summary>
        public LightModule()
        {
            DeviceName = "";
            MemberName = "";
            GateNumber = 0;
            IsOn = false;
        }

        /// <summary>
        /// Used to specify the name of the gate 
        /// </summary>
        public String DeviceName { get; set; }

        /// <summary>
        /// Used to specify the name of the member
        /// </summary>
        public String MemberName { get; set; }

        /// <summary>
        /// Used to specify the number of the gate
        /// </summary>
        public Int32 GateNumber { get; set; }

        /// <summary>
        /// Used to specify if the gates should STAY open after being open.
        /// </summary>
        public bool IsOn { get; set; }
    }
}
