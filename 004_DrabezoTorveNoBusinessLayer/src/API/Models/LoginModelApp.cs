/*
 * App login input. It takes an id and password or a Facebook id and token, plus terms agreement,
 * device details, version, requested role and a parent-overrule flag.
 */
using System;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class LoginModelApp
    {
        public string LoginId { get; set; }
        public string LoginPassword { get; set; }
        public string FacebookId { get; set; }
        public bool AgreeTermsAgreement { get; set; }
        public string FacebookToken { get; set; }
        public string DeviceId { get; set; }
        public string DeviceOs { get; set; }
        /// <summary>
        /// DeviceUDID and Version start as empty strings, not null.
        /// </summary>
        public string DeviceUDID { get; set; } = "";
        public string Version { get; set; } = "";
        public TorveNoRolesEnum RequestType { get; set; }
        public bool HasLoginOverruleByParent { get; set; }


    }
}
