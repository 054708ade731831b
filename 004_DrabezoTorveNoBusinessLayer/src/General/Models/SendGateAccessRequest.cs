/*
 * Carries a target API URL and a list of gate access rules; both start empty, not null.
 */
using Drabezo.TorveNo.BusinessLayer.API.Models.General;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer.General.Models
{
    public class SendGateAccessRequest
    {
        public string ApiUrl { get; set; } = "";
        public List<ClubAccessGateResult> Rules { get; set; } = new List<ClubAccessGateResult> { };
    }

}
