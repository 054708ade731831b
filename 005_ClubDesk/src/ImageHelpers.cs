using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    /// <summary>Pictures from the database (raw bytes) as frozen WPF bitmaps.</summary>
    public static class BitmapUtil
    {
        /// <summary>The decoded picture, at most decodeWidth pixels wide (0 = full size); null without data.</summary>
        public static BitmapImage FromBytes(byte[] raw, int decodeWidth = 0)
        {
            if (raw == null || raw.Length == 0) return null;
            var bmp = new BitmapImage();
            using (var ms = new MemoryStream(raw))
            {
                bmp.BeginInit();
                bmp.CacheOption = BitmapCacheOption.OnLoad;
                if (decodeWidth > 0) bmp.DecodePixelWidth = decodeWidth;
                bmp.StreamSource = ms;
                bmp.EndInit();
            }
            bmp.Freeze();
            return bmp;
        }

        /// <summary>The same pixels at 96 dpi, so Stretch.None shows them one pixel per screen unit.</summary>
        public static BitmapSource AtScreenDpi(BitmapSource source)
        {
            if (source == null || (Math.Abs(source.DpiX - 96) < 0.5 && Math.Abs(source.DpiY - 96) < 0.5)) return source;
            var converted = new FormatConvertedBitmap(source, PixelFormats.Bgra32, null, 0);
            int stride = converted.PixelWidth * 4;
            var pixels = new byte[stride * converted.PixelHeight];
            converted.CopyPixels(pixels, stride, 0);
            BitmapSource result = BitmapSource.Create(converted.PixelWidth, converted.PixelHeight, 96, 96, PixelFormats.Bgra32, null, pixels, stride);
            result.Freeze();
            return result;
        }
    }

    /// <summary>Portrait and landscape photos cut to a centred square, so they fill round and square frames alike.</summary>
    public static class PhotoSquare
    {
        public static ImageSource Square(ImageSource source)
        {
            if (!(source is BitmapSource photo) || photo.PixelWidth == photo.PixelHeight) return source;
            int side = Math.Min(photo.PixelWidth, photo.PixelHeight);
            var crop = new CroppedBitmap(photo, new Int32Rect((photo.PixelWidth - side) / 2, (photo.PixelHeight - side) / 2, side, side));
            crop.Freeze();
            return crop;
        }
    }

    /// <summary>The colour choices of the floor plan and the POS groups, stored as ARGB integers.</summary>
    public static class AppPalette
    {
        public static readonly string[] Hex =
        {
            "#EF4444", "#F97316", "#F59E0B", "#EAB308", "#84CC16", "#22C55E", "#14B8A6", "#06B6D4",
            "#3B82F6", "#6366F1", "#8B5CF6", "#D946EF", "#EC4899", "#78716C"
        };

        public static int ToArgb(string hex)
        {
            string h = (hex ?? string.Empty).TrimStart('#');
            if (h.Length == 6) h = "FF" + h;
            return int.Parse(h, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        }

        /// <summary>0 means no colour: a transparent brush.</summary>
        public static Brush ToBrush(int argb)
        {
            if (argb == 0) return Brushes.Transparent;
            byte a = (byte)(argb >> 24);
            var brush = new SolidColorBrush(Color.FromArgb(a == 0 ? (byte)255 : a, (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb));
            brush.Freeze();
            return brush;
        }
    }

    /// <summary>The tile colour of a POS group: its own colour, else one from the palette picked by its id.</summary>
    public static class GroupColor
    {
        public static Brush From(PosGroup group)
        {
            if (group == null) return AppPalette.ToBrush(AppPalette.ToArgb(AppPalette.Hex[8]));
            if (group.HasColor && group.Color != 0) return AppPalette.ToBrush(group.Color);
            return AppPalette.ToBrush(AppPalette.ToArgb(AppPalette.Hex[Math.Abs(group.Id) % AppPalette.Hex.Length]));
        }
    }

    /// <summary>Minutes shown as "5 min" or "1u 05".</summary>
    public static class Elapsed
    {
        public static string Format(int minutes)
        {
            if (minutes < 0) minutes = 0;
            return minutes < 60 ? minutes + " min" : (minutes / 60) + "u " + (minutes % 60).ToString("00");
        }
    }
}
