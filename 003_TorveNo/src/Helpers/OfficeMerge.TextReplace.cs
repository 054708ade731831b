/*
 * Fills placeholder text in a Word range with values, splitting long values into pieces linked by
 * temporary markers. It also maps subtype codes to translated labels and logs merge errors.
 */
using Drabezo.TorveNo.BusinessLayer;
using System;
using System.Linq;

namespace TorveNo.Helpers
{
    internal static partial class OfficeMerge
    {
        private static void Replace(dynamic aRange, string aFind, object aValue)
        {
            string value = S(aValue);
            // Word's Find rejects replacement texts of 256 characters or more, so only shorter
            // values are replaced in one pass. Replace: WdReplaceAll replaces every match.
            if (value.Length < 256)
            {
                aRange.Find.Execute(FindText: aFind, ReplaceWith: value, Replace: WdReplaceAll);
                return;
            }
            // Ceiling counts a partial last piece, so a 450-character value with a ChunkSize of
            // 200 gives 3 pieces.
            int chunks = (int)Math.Ceiling(value.Length / (double)ChunkSize);
            // Every match first becomes the first marker, so each match then grows through the
            // same chain.
            aRange.Find.Execute(FindText: aFind, ReplaceWith: "[#CPCHUNK1#]", Replace: WdReplaceAll);
            for (int i = 1; i <= chunks; i++)
            {
                string part = value.Substring((i - 1) * ChunkSize, Math.Min(ChunkSize, value.Length - (i - 1) * ChunkSize));
                // Each piece except the last ends with the next marker, so the following pass
                // finds where to continue.
                if (i < chunks) part += string.Format("[#CPCHUNK{0}#]", i + 1);
                aRange.Find.Execute(FindText: string.Format("[#CPCHUNK{0}#]", i), ReplaceWith: part, Replace: WdReplaceAll);
            }
        }

        private static string SubTypeText(int aType)
        {
            switch (aType)
            {
                case 3: return T.Get("lblcost");
                case 2: return T.Get("lblturncard");
                case 1: return T.Get("lblsubscription");
                // Codes other than 1, 2 and 3 give an empty label.
                default: return string.Empty;
            }
        }

        private static void Log(ConnectedUser aUser, Exception aEx, string aWhere, Member aMember)
        {
            DebugLog.Warn(string.Format("{0} (member {1}): {2}", aWhere, aMember?.MemberId, aEx.Message), "Office");
            // Any exception from storing the error is swallowed, so logging cannot throw into the
            // caller.
            try { aUser.InsertLoggingError(aEx, true, aWhere, string.Format("MemberId={0}", aMember?.MemberId)); }
            catch { }
        }
    }
}
