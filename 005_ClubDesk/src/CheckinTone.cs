/*
 * Maps a numeric check-in result code or a CheckinStatus value to one of the tone strings good,
 * warn, bad or neutral; the two methods are independent lookups with no shared state.
 */
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    /// <summary>
    /// Zet een check-in-resultaat of -status om naar een toon: good / warn / bad / neutral.
    /// </summary>
    public static class CheckinTone
    {
        public static string ForResult(int aCheckInResult)
        {
            // Only the listed codes are recognised; any other code, including negative ones, falls
            // to bad, so ForResult never yields neutral.
            switch (aCheckInResult)
            {
                case 0:  return "good";
                case 5:  return "warn";
                case 10: return "warn";
                case 13: return "warn";
                case 16: return "good";
                case 17: return "warn";
                default: return "bad";
            }
        }

        public static string ForStatus(CheckinStatus aStatus)
        {
            switch (aStatus)
            {
                case CheckinStatus.Valid:    return "good";
                case CheckinStatus.OpenBalance:   return "warn";
                default:                          return "neutral";
            }
        }
    }
}
