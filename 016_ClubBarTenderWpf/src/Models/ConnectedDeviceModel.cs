/*
 * Pairs a device name with a free-form string tag.
 */
namespace Club_BarTender_Wpf.Models
{
    public class ConnectedDeviceModel
    {
        public string DeviceName { get; set; }
        public string Tag { get; set; }
    }
}
