using System.Linq;

namespace TorveNo
{
    /// <summary>
    /// Een verkooporder in de dashboard-kolom: klant als titel, ordernr·bedrag eronder,
    /// leeftijd als aangemaakt-pil.
    /// </summary>
    public sealed class OrdersDashboardCard
    {
        public int OrderId { get; set; }
        public string Name { get; set; }
        /// <summary>Initialen voor het avatar-vlakje.</summary>
        public string Initials => string.Concat((Name ?? string.Empty).Split(new[] { ' ', '-', '&' }, System.StringSplitOptions.RemoveEmptyEntries).Where(w => char.IsLetterOrDigit(w[0])).Take(2).Select(w => char.ToUpperInvariant(w[0])));
        /// <summary>Zoals in het overzicht: "#nr · bedrag".</summary>
        public string Subtitle { get; set; }
        /// <summary>Leeftijd van de order, bv. "3 d".</summary>
        public string PillText { get; set; }
        /// <summary>Aangemaakt-datum in het hover-kader.</summary>
        public string CreatedText { get; set; }
        /// <summary>De kolom waarvan de kaart komt, voor de sleep-regels.</summary>
        public OrdersDashboardColumn Column { get; set; }
    }
}
