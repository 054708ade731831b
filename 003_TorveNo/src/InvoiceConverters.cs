/*
 * Turns an icon path into an image for the invoice screens, loading each distinct path through
 * AppIcons once and keeping the result in a static dictionary shared by all uses.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace TorveNo;

/// <summary>Value converters for the invoice screens.</summary>
internal static class InvoiceConverters
{
    /// <summary>An icon path → its image (cached; null when empty or when it fails to load).</summary>
    public static readonly IValueConverter Icon = new IconConverter();

    sealed class IconConverter : IValueConverter
    {
        static readonly Dictionary<string, ImageSource> _cache = new();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-string or empty values return null without touching the cache.
            if (value is not string lPath || lPath.Length == 0)
                return null;

            if (_cache.TryGetValue(lPath, out ImageSource lSource))
                return lSource;

            try
            {
                lSource = AppIcons.Source(lPath);
            }
            catch
            {
                lSource = null;
            }

            // A failed load is cached as null too, so a broken path is not retried and later
            // lookups return null.
            _cache[lPath] = lSource;
            return lSource;
        }

        /// <summary>
        /// One-way only: binding an image back to a path is rejected.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }
}
