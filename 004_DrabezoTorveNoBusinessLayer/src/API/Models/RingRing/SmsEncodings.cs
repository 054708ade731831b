/*
 * SMS text encodings with explicit, non-sequential values of 0 and 8.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models.RingRing
{
    public enum SmsEncodings
    {
        GSM0338 = 0,
        Unicode = 8,
    }
}
