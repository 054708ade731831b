using System;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// The club's additional member fields (member_fields_1..30), stored as per-club parameters.
    /// </summary>
    public class MemberExtraFields : BusinessObject, IScreenInfo
    {
        /// <summary>
        /// The largest possible number of extra fields.
        /// </summary>
        private const int MaxSlots = 30;

        public MemberExtraFields(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        public string ScreenTitle(string aLanguageId = null)
        {
            return aLanguageId == null ? Translate("lblExtraFields") : Translate("lblExtraFields", aLanguageId);
        }

        public string ScreenSubtitle(string aLanguageId = null)
        {
            return aLanguageId == null ? Translate("lblAddOtherFieldsOnMemberProfile") : Translate("lblAddOtherFieldsOnMemberProfile", aLanguageId);
        }

        /// <summary>
        /// How many fields this club uses (the number of slots that have a name).
        /// </summary>
        public int Count(int aClubId)
        {
            int result = 0;
            // Slots are numbered from 1 to 30 inclusive, and an empty slot in the middle is
            // skipped rather than ending the count, so slots 1 and 5 named give 2.
            for (int i = 1; i <= MaxSlots; i++)
            {
                // A parameter that is missing or empty counts as an unused slot.
                if (!String.IsNullOrEmpty(GetParameterValue("member_fields_" + i + "_text", aClubId)))
                {
                    result++;
                }
            }
            return result;
        }
    }
}
