using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer.Spots
{
    /// <summary>Resultaat van een pre-publish-check op een spot-set.</summary>
    public class FloorPlanPublishCheck
    {
        /// <summary>Aantal actieve spots in de set.</summary>
        public int SpotCount { get; set; }
        /// <summary>Aantal aan spot-inrichting gekoppelde reserveringen (bezettingsvoorbeeld bij flippen).</summary>
        public int AffectedReservations { get; set; }
        /// <summary>Blokkerende fouten (lege tags, dubbele tags, geen zitplekken) — maken publiceren onmogelijk.</summary>
        public List<string> Errors { get; set; } = new List<string>();
        /// <summary>Niet-blokkerende waarschuwingen (bv. overboeking in bestaande reserveringen).</summary>
        public List<string> Overbooked { get; set; } = new List<string>();
    }

    /// <summary>Resultaat van een publicatie.</summary>
    public class FloorPlanPublishResult
    {
        /// <summary>True als de principal tot spot-inrichting is omgeschakeld.</summary>
        public bool Published { get; set; }
        /// <summary>Id van de aangemaakte spot-versie.</summary>
        public int VersionId { get; set; }
        /// <summary>Het prepublish-resultaat (fouten / waarschuwingen / overboeking).</summary>
        public FloorPlanPublishCheck Check { get; set; }
        /// <summary>Aantal contingenten met bijgewerkte capaciteit.</summary>
        public int CapacityUpdated { get; set; }
        /// <summary>Resultaat van de reservering-migratie.</summary>
        public SpotMigrationResult Migration { get; set; }
    }

    /// <summary>Resultaat van de reservering-migratie bij het flippen naar spot-inrichting.</summary>
    public class SpotMigrationResult
    {
        /// <summary>Aantal SpotCalendarItems in de versie.</summary>
        public int CalendarItems { get; set; }
        /// <summary>Reserveringen waarvan de aang. stoel bestaat: stoel + spot behouden, positie opnieuw.</summary>
        public int Kept { get; set; }
        /// <summary>Reserveringen waarvan de stoelnummer-lookup faalde: stoelnummer-morph aangepast.</summary>
        public int Renumbered { get; set; }
        /// <summary>Reserveringen zonder stoelnummer (niet in oude plan): nieuwe spot-stoel geclaimd.</summary>
        public int Reassigned { get; set; }
        /// <summary>Reserveringen die geen spot konden claimen (niet meer beschikbaar) — blijven visueel op oude posities.</summary>
        public int WithoutSpot { get; set; }
    }
}
