namespace TorveNo
{
    // The views of the planner calendar.
    public enum PlannerView { Day, Week, Month, Scheduler }
}
