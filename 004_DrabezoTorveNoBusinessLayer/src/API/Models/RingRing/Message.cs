namespace Drabezo.TorveNo.BusinessLayer.API.Models.RingRing
{
    /// <summary>
    /// One message listed in a send result. No caller reads its fields.
    /// </summary>
    public class Message
    {
    }
}
