/*
 * Holds the rows the desk shows as present and checked out, plus a chip lookup. BandIndex.Build
 * reads every member chip in one pass into two maps, and ChipsOf and HostOf then answer from those
 * maps without further reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    /// <summary>
    /// Present-members data for the POS desk.
    /// </summary>
    internal sealed class DeskData
    {
        public List<CheckinVm>  Present       = new List<CheckinVm>();
        public List<CheckinVm>  CheckedOut    = new List<CheckinVm>();
        /// <summary>
        /// Counts check-in records with a checkout time, not distinct people.
        /// </summary>
        public int              CheckedOutToday = 0;
        /// Band info for chip/child display.
        public BandIndex        Bands;
    }

    /// <summary>
    /// Which chips a member holds and which member a child's chip is tied to,
    /// built from MemberChips.All.
    /// </summary>
    internal sealed class BandIndex
    {
        private readonly Dictionary<int, List<int>> _chipsByMember = new Dictionary<int, List<int>>();
        private readonly Dictionary<int, int>       _hostByChild   = new Dictionary<int, int>();

        public static BandIndex Build(ConnectedUser cu)
        {
            DebugLog.Method();
            var bi = new BandIndex();
            // Without a connected user the index stays empty, so ChipsOf and HostOf return null
            // for everyone.
            if (cu == null) return bi;
            try
            {
                foreach (MemberChip mc in MemberChips.All(cu))
                {
                    // Rows without a positive chip id are skipped before the child check, so they
                    // add no host link either.
                    if (mc == null || mc.ChipId <= 0) continue;
                    // The first row naming a child wins. For example, if child 7 appears under
                    // member 3 and later under member 5, HostOf(7) returns 3.
                    if (mc.ChildMemberId > 0 && !bi._hostByChild.ContainsKey(mc.ChildMemberId))
                        bi._hostByChild[mc.ChildMemberId] = mc.MemberId;
                    List<int> chips;
                    if (!bi._chipsByMember.TryGetValue(mc.MemberId, out chips))
                    {
                        chips = new List<int>();
                        bi._chipsByMember[mc.MemberId] = chips;
                    }
                    chips.Add(mc.ChipId);
                }
            }
            catch (Exception e) { DebugLog.Warn("polsbanden inlezen mislukt: " + e.Message, "Desk"); }
            // If reading fails partway, the entries collected before the exception are still
            // returned.
            return bi;
        }

        /// <summary>
        /// Returns the stored list itself, or null when the member has no chips.
        /// </summary>
        public List<int> ChipsOf(int aMemberId)
        { List<int> l; return _chipsByMember.TryGetValue(aMemberId, out l) ? l : null; }

        /// <summary>
        /// Returns null both for an unknown child and for a stored host id of zero or less.
        /// </summary>
        public int? HostOf(int aChildMemberId)
        { int h; return _hostByChild.TryGetValue(aChildMemberId, out h) && h > 0 ? (int?)h : null; }
    }
}
