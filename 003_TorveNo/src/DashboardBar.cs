/*
 * Holds one bar's label, value text, share, tip text and an other flag as settable properties.
 */
namespace TorveNo
{
    public class DashboardBar
    {
        public string Label     { get; set; }
        public string ValueText { get; set; }
        public double Share     { get; set; }
        public string Tip       { get; set; }
        public bool   IsOther   { get; set; }
    }
}
