namespace  Club_BarTender_Wpf.Models
{
    /// <summary>
    /// viewModel for ComPort
    /// </summary>
    public class ComPortModel
    {
        /// <summary>
        /// Holds only the port name; nothing here opens the port.
        /// </summary>
        public string Name { get; set; }

    }
}
