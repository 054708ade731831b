/*
 * Supplies the WPF value converters and the per-row picture holder for a client display content
 * editor that binds to DataRowView rows. Pictures are kept in a dictionary keyed by DataRow that
 * the owner passes in, and the picture converter reads thumbnails from it. Other converters turn
 * empty cells into a dash, build a link label from the url and url_label columns, and add a
 * per-panel item count to an items caption.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace TorveNo
{
    /// <summary>
    /// Holds a replacement image for one row. The disposal in Set and Dispose means the image
    /// handed to Set must not be disposed elsewhere.
    /// </summary>
    internal sealed class ClientDisplayContentPicture : IDisposable
    {
        public ImageSource Thumb { get; set; }
        public Image NewImage { get; private set; }
        public bool Changed { get; private set; }
        /// <summary>
        /// Set(null) clears the picture, and Changed still becomes true, so removing a picture
        /// counts as a change.
        /// </summary>
        public void Set(Image aImage)
        {
            NewImage?.Dispose();
            NewImage = aImage;
            Thumb = aImage == null ? null : PosConfigUi.ToSource(aImage);
            Changed = true;
        }
        public void Dispose() { NewImage?.Dispose(); NewImage = null; }
    }
    internal sealed class ClientDisplayContentPictureConverter : IValueConverter
    {
        /// <summary>
        /// The dictionary is stored by reference, so pictures added later are found the next time a
        /// binding converts.
        /// </summary>
        private readonly Dictionary<DataRow, ClientDisplayContentPicture> _pictures;
        public ClientDisplayContentPictureConverter(Dictionary<DataRow, ClientDisplayContentPicture> aPictures)
        {
            _pictures = aPictures;
        }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DataRowView lView = value as DataRowView;
            // A value that is not a row view, or a row with no entry, gives no thumbnail.
            ImageSource lThumb = lView != null && _pictures.TryGetValue(lView.Row, out ClientDisplayContentPicture lPicture) ? lPicture.Thumb : null;
            // With the parameter "visibility", the converter returns Visible or Collapsed instead
            // of the image, so one instance can drive both an image and its container.
            if (parameter is string lParameter && lParameter == "visibility") return lThumb != null ? Visibility.Visible : Visibility.Collapsed;
            return lThumb;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) { return Binding.DoNothing; }
    }
    internal sealed class ClientDisplayDashConverter : IValueConverter
    {
        private readonly bool _dash;
        public ClientDisplayDashConverter(bool aDash = true) { _dash = aDash; }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null and DBNull both become empty text before the dash test.
            string lText = value == null || value == DBNull.Value ? string.Empty : System.Convert.ToString(value, culture);
            // With the dash enabled, blank or whitespace text such as "  " shows "-". With aDash
            // false, the text is returned unchanged.
            return string.IsNullOrWhiteSpace(lText) && _dash ? "-" : lText;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) { return Binding.DoNothing; }
    }
    internal sealed class ClientDisplayLinkLabelConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is DataRowView lView)) return string.Empty;
            string lUrl = lView["url"] == DBNull.Value ? string.Empty : System.Convert.ToString(lView["url"], culture) ?? string.Empty;
            string lLabel = lView["url_label"] == DBNull.Value ? string.Empty : System.Convert.ToString(lView["url_label"], culture) ?? string.Empty;
            // Example: empty url with label "Menu" gives "Menu", and both empty gives "-". A url
            // with label "Menu" gives " · Menu", and a url without a label gives empty text.
            if (lUrl.Trim().Length == 0) return lLabel.Trim().Length == 0 ? "-" : lLabel;
            return lLabel.Trim().Length == 0 ? string.Empty : " · " + lLabel;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) { return Binding.DoNothing; }
    }
    internal sealed class ClientDisplayItemsCaptionConverter : IValueConverter
    {
        private readonly Dictionary<int, int> _counts;
        public ClientDisplayItemsCaptionConverter(Dictionary<int, int> aCounts) { _counts = aCounts; }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string lItems = T.Or("lblItems", "Items");
            // New rows, and rows whose panel_id is not a positive int, get the caption without a
            // count. A panel missing from the dictionary shows (0), and panel 5 with count 3 shows
            // "Items (3) ›".
            if (!(value is DataRowView lView) || lView.Row.RowState == DataRowState.Added ||
                !(lView["panel_id"] is int lPanelId) || lPanelId <= 0) return lItems + " ›";
            return lItems + " (" + (_counts.TryGetValue(lPanelId, out int lCount) ? lCount : 0) + ") ›";
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) { return Binding.DoNothing; }
    }
}
