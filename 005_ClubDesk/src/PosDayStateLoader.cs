using System;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    /// <summary>
    /// De dag-status die de POS-pagina's bovenaan tonen. Eén bron, één vertaling naar het beeld
    /// (<see cref="DayStateModel"/>), zodat de getallen overal hetzelfde zijn.
    /// </summary>
    internal static class PosDayStateLoader
    {
        /// <summary>
        /// De dag-status voor het POS-punt <paramref name="posPointId"/>.
        /// </summary>
        public static DayStateModel Load(ConnectedUser cu, int posPointId)
        {
            // Passing null means no closed balance is handed to the factory, so the state reflects
            // only the open day.
            return Load(cu, posPointId, null);
        }

        /// <summary>
        /// Idem, met de afgesloten balans erbij.
        /// </summary>
        public static DayStateModel Load(ConnectedUser cu, int posPointId, Balance closedBalance)
        {
            // Without a user there is no club or factory to ask; an empty model keeps the header
            // from failing.
            if (cu == null)
                return new DayStateModel();

            // No current club falls back to club id 0 rather than throwing.
            int clubId = cu.CurrentClub?.Id ?? 0;
            DayStateModel m = cu.DayStateFactory.Get(posPointId, clubId, DateTime.Today, closedBalance);

            // De header van de bonnen — dezelfde bron als de verkooppagina.
            try { m.HeaderLines = SellViewModel.TicketHeaderLines(cu); }
            catch { }

            // The header lines are best-effort: if they fail, the model still returns with the day
            // figures.
            return m;
        }
    }
}
