/*
 * Two extension methods translate between the planner's view enum and the view switcher's enum.
 * Week, Month and Day map to the values of the same name, and Scheduler pairs with Planner.
 */
namespace TorveNo {
    /// <summary>
    /// Passage entre les vues Jour-Semaine-Mois-Planning du sélecteur de vue et les vues du planning.
    /// </summary>
    public static class PlannerViewSwitch {
        public static ViewSwitchKind ToSwitch(this PlannerView aView) {
            switch (aView) {
                case PlannerView.Week: return ViewSwitchKind.Week;
                case PlannerView.Month: return ViewSwitchKind.Month;
                case PlannerView.Scheduler: return ViewSwitchKind.Planner;
                // Any value not listed falls back to Day in both directions, so such a value does
                // not survive a round trip.
                default: return ViewSwitchKind.Day;
            }
        }

        public static PlannerView ToPlannerView(this ViewSwitchKind aView) {
            switch (aView) {
                case ViewSwitchKind.Week: return PlannerView.Week;
                case ViewSwitchKind.Month: return PlannerView.Month;
                case ViewSwitchKind.Planner: return PlannerView.Scheduler;
                default: return PlannerView.Day;
            }
        }
    }
}
