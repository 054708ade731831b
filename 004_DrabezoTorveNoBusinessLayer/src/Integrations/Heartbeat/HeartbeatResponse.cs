/*
 * Reply to a heartbeat, holding a status code and an optional new license date.
 */
using System;

namespace Drabezo.TorveNo.BusinessLayer.Integrations.Heartbeat
{
    public class HeartbeatResponse
    {
        public int StatusCode { get; set; }
        public DateTime? NewLicenseDate { get; set; }
    }
}
