/*
 * Carries app theme colours as packed ARGB integers. ToArgb packs four bytes, so (255, 255, 0, 0)
 * becomes 0xFFFF0000, which is -65536 as an int.
 */
using System.Drawing;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class AppThemeModel
    {
        public int BackgroundColor { get; set; }
        public int HeaderColor { get; set; }
        public int MenuBackgroundColor { get; set; }
        public int MenuForegroundColor { get; set; }
        public int ForegroundColor { get; set; }

        public static int ToArgb(byte a, byte r, byte g, byte b)
        {
            return Color.FromArgb(a, r, g, b).ToArgb();
        }


    }
}
