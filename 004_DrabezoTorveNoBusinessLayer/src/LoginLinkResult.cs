/*
 * Outcome of creating a login link: a status, the link (empty until set) and the matching
 * customers, all settable only within this assembly.
 */
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>Resultaat van het genereren van een login-link</summary>
    public class LoginLinkResult
    {
        public LoginLinkStatus Status { get; internal set; }
        public string LoginUrl { get; internal set; } = string.Empty;
        public List<CustomerClub> Candidates { get; internal set; } = new List<CustomerClub>();
    }
}
