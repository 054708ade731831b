namespace Drabezo.TorveNo.BusinessLayer.API.Models.RingRing
{
    /// <summary>
    /// One incoming message listed in an IncomingResponse. No caller reads its fields.
    /// </summary>
    public class IncomingMessage
    {
    }
}
