namespace TorveNo
{
    // The units of the sales timeline; Day, Week and Month share their values with ViewSwitchKind.
    public enum TimelineUnit { Day, Week, Month, Trend }
}
