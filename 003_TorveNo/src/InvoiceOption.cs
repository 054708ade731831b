using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;
using Microsoft.Win32;

namespace TorveNo
{
    /// <summary>One clickable record - a club invoice or an order supplement.</summary>
    public class InvoiceOption
    {
        public object Id { get; set; }
        public string Text { get; set; }
        public Brush Dot { get; set; }
        /// <summary>
        /// ToString gives Text so a plain list or combo box shows the record's label.
        /// </summary>
        public override string ToString() => Text;
    }
}
