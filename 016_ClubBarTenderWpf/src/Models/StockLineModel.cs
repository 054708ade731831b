using System.Windows;
using System.Windows.Media;
using Drabezo.TorveNo.Logon.ViewModels;

namespace Club_BarTender_Wpf.Models
{
    /// <summary>
    /// ViewModel used to show the data on the labels stock orders
    /// </summary>
    public class StockLineModel : BaseViewModel
    {
        /// <summary>
        /// name of the pos item
        /// </summary>
        public string PosItemName { get; set; }
        public int Id { get; set; }
        /// <summary>
        /// Cost of item
        /// </summary>
        public decimal Cost { get; set; }

        private int? _StockValue;
        /// <summary>
        /// Stock of Item
        /// </summary>
        public int? StockValue
        {
            get { return _StockValue; }
            // StockLineForeground is derived from StockValue, so it is notified here too, or the
            // colour would stay stale.
            set { _StockValue = value; OnPropertyChanged("StockValue"); OnPropertyChanged("StockLineForeground"); }
        }

        /// <summary>
        /// Min stock of item
        /// </summary>
        public int? MinStock { get; set; }

        /// <summary>
        /// returns color value, if stock is lower than min stock we show value in in red color
        /// </summary>
        public Brush StockLineForeground
        {
            get
            {
                // Lifted nullable comparison: if either value is null the result is false and the
                // default foreground is used.
                if (StockValue < MinStock)
                {
                    return new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F6605D"));
                }
                else
                {
                    return (Brush)Application.Current.Resources["Foreground"];
                }
            }
        }
    }
}
