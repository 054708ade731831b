using System;
using System.Collections.Generic;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// De indeling van het ledenscherm: de kaarten in de hoofdkolom, in de zijkolom en de verborgen kaarten.
    /// Leeg of afwezig = de standaard, hier maar één keer vastgelegd.
    /// </summary>
    public class MemberOverviewLayout
    {
        /// <summary>
        /// These two arrays are the single source of known card ids and their default order; a card
        /// belongs to either main or rail.
        /// </summary>
        public static readonly string[] DefaultMain = { "membership", "activity", "notes" };
        public static readonly string[] DefaultRail = { "contact", "linked", "access", "company", "additional", "financial", "referrals" };

        public List<string> Main { get; set; } = new List<string>();
        public List<string> Rail { get; set; } = new List<string>();
        public List<string> Hidden { get; set; } = new List<string>();

        /// <summary>
        /// Gelijk maken met de standaard: ontbrekende kaarten worden ingevoegd na de kaart
        /// die in de standaard ervoor staat, onbekende ids en dubbelen vallen weg.
        /// </summary>
        public MemberOverviewLayout Normalize()
        {
            Main = Fix(Main, DefaultMain);
            Rail = Fix(Rail, DefaultRail);
            // Hidden only filters out unknown ids and duplicates, and never adds anything.
            Hidden = (Hidden ?? new List<string>()).Where(c => DefaultMain.Contains(c) || DefaultRail.Contains(c)).Distinct().ToList();
            return this;
        }

        private static List<string> Fix(List<string> aSaved, string[] aKnown)
        {
            // Saved order is kept; only known ids survive, and duplicates keep their first
            // occurrence.
            var result = (aSaved ?? new List<string>()).Where(c => aKnown.Contains(c)).Distinct().ToList();
            for (int i = 0; i < aKnown.Length; i++)
                if (!result.Contains(aKnown[i]))
                {
                    int insertAfter = -1;
                    // Looks for the nearest earlier default card that is present. Example: saved
                    // [notes] with default membership, activity, notes gives membership first at
                    // 0, then activity after it, so the result is [membership, activity, notes].
                    for (int j = i - 1; j >= 0 && insertAfter < 0; j--) insertAfter = result.IndexOf(aKnown[j]);
                    // With no earlier card present, insertAfter stays -1 and the card goes to the
                    // front.
                    result.Insert(insertAfter + 1, aKnown[i]);
                }
            return result;
        }

        public static MemberOverviewLayout Default()
        {
            // Normalize on empty lists yields exactly the default order.
            return new MemberOverviewLayout().Normalize();
        }
    }
}
