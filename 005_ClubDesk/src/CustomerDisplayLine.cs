namespace Club_Desk
{
    /// <summary>Eén regel op het klantenscherm: aantal, omschrijving en bedrag, al geformatteerd.</summary>
    public class CustomerDisplayLine
    {
        /// <summary>
        /// All three values are formatted strings, ready for display.
        /// </summary>
        public string Qty { get; set; }
        public string Name { get; set; }
        public string Amount { get; set; }
    }
}
