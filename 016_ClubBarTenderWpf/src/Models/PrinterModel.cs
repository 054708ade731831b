namespace Club_BarTender_Wpf.Models
{
    /// <summary>
    /// wiev model for printer
    /// </summary>
    public class PrinterModel
    {
        /// <summary>
        /// Holds only the printer name.
        /// </summary>
        public string Name { get; set; }
    }
}
