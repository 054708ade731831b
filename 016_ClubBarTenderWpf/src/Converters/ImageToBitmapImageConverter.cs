/*
 * Turns a System.Drawing.Bitmap into a WPF BitmapImage for binding by encoding it as PNG into a
 * memory stream and decoding it back. A null value or any other type gives null, and ConvertBack
 * always returns null.
 */
using System;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace Club_BarTender_Wpf.Converters
{
    public class ImageToBitmapImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;

            // Ensure the value is a Bitmap
            if (value is System.Drawing.Bitmap bitmap)
            {
                using (MemoryStream memory = new MemoryStream())
                {
                    bitmap.Save(memory, ImageFormat.Png);
                    memory.Seek(0, SeekOrigin.Begin);

                    var bitmapImage = new BitmapImage();
                    bitmapImage.BeginInit();
                    // OnLoad makes EndInit read the whole stream at once, so the image stays
                    // usable after the using block disposes the stream.
                    bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                    bitmapImage.StreamSource = memory;
                    bitmapImage.EndInit();
                    return bitmapImage;
                }
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
