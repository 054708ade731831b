namespace TorveNo
{
    // The choices of the view switch; Day, Week and Month share their values with TimelineUnit.
    public enum ViewSwitchKind { Day, Week, Month, Planner }
}
