/*
 * Turns the icon names stored on menu items and calendar groups into something the sidebar can
 * draw: a Lucide glyph with an optional accent brush, a PNG asset, or a bitmap converted from a
 * calendar's stored image. TryGlyph looks names up case-insensitively in a fixed table. Get loads
 * Sidebar/{name}.png through AppIcons and keeps the result, null included, in a shared cache.
 * FromCalendar re-encodes the group's System.Drawing image as PNG and decodes it into a frozen WPF
 * bitmap. A missing name or asset gives false or null rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MahApps.Metro.IconPacks;

namespace TorveNo
{
    /// <summary>
    /// Maps the legacy bitmap resource names used by the data model (MenuItem.Image,
    /// CalendarGroup.Image) to Lucide vector glyphs, with the classic bitmap as fallback.
    /// </summary>
    internal static class SidebarIcons
    {
        // names without a sensible vector equivalent intentionally fall through to the PNG.
        private static readonly Dictionary<string, (PackIconLucideKind Kind, string Color)> _glyphs =
            new Dictionary<string, (PackIconLucideKind, string)>(StringComparer.OrdinalIgnoreCase)
            {
                // Each entry pairs a glyph with an optional hex accent color; a null color makes
                // TryGlyph leave aColor null. Because the comparer ignores case, keys like
                // "Mailbox32" also match "mailbox32".
                ["memberedit"]          = (PackIconLucideKind.UserRoundPen, null),
                ["security_agent"]      = (PackIconLucideKind.UserCheck, "#16A34A"),
                ["employee"]            = (PackIconLucideKind.IdCard, null),
                ["event_32"]            = (PackIconLucideKind.CalendarDays, null),
                ["calculator"]          = (PackIconLucideKind.Calculator, null),
                ["cashier_new"]         = (PackIconLucideKind.Banknote, "#D97706"),
                ["sales32"]             = (PackIconLucideKind.Target, "#7C3AED"),
                ["Mailbox32"]           = (PackIconLucideKind.Mail, "#0F6CBD"),
                ["user_search"]         = (PackIconLucideKind.UserSearch, null),
                ["search_32"]           = (PackIconLucideKind.Search, null),
                ["trafficlight_on"]     = (PackIconLucideKind.Dot, null),
                ["coda"]                = (PackIconLucideKind.Landmark, null),
                ["Puzzles_48"]          = (PackIconLucideKind.Puzzle, null),
                ["dashboard"]           = (PackIconLucideKind.LayoutDashboard, null),
                ["Analysis48"]          = (PackIconLucideKind.ChartBar, null),
                ["wallet"]              = (PackIconLucideKind.Wallet, null),
                ["receipt"]             = (PackIconLucideKind.Receipt, null),
                ["planning"]            = (PackIconLucideKind.CalendarRange, null),
                ["order128"]            = (PackIconLucideKind.ShoppingCart, null),
                ["mail_verified_32"]    = (PackIconLucideKind.MailCheck, null),
                ["mail_new_32"]         = (PackIconLucideKind.MailPlus, null),
                ["mail_forward_32"]     = (PackIconLucideKind.Forward, null),
                ["invoice32_search"]    = (PackIconLucideKind.FileSearch, null),
                ["invoice"]             = (PackIconLucideKind.FileText, null),
                ["history"]             = (PackIconLucideKind.History, null),
                ["gift"]                = (PackIconLucideKind.Gift, "#DB2777"),
                ["event_search_32"]     = (PackIconLucideKind.CalendarSearch, null),
                ["credit_cards_32"]     = (PackIconLucideKind.CreditCard, null),
                ["chats"]               = (PackIconLucideKind.MessagesSquare, null),
                ["calendar_resource_view"] = (PackIconLucideKind.LayoutGrid, null),
            };

        /// <summary>
        /// Keyed case-insensitively like the glyph table, and it stores null for names whose asset
        /// failed to load.
        /// </summary>
        private static readonly Dictionary<string, ImageSource> _cache =
            new Dictionary<string, ImageSource>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Vector glyph for a legacy bitmap name, or false (fallback to PNG).</summary>
        public static bool TryGlyph(string aName, out PackIconLucideKind aKind, out Brush aColor)
        {
            // Out parameters must be assigned before the early false return below.
            aKind = default(PackIconLucideKind);
            aColor = null;
            (PackIconLucideKind Kind, string Color) g;
            // The empty check runs first because Dictionary.TryGetValue throws on a null key.
            if (string.IsNullOrEmpty(aName) || !_glyphs.TryGetValue(aName, out g))
            {
                return false;
            }
            aKind = g.Kind;
            if (g.Color != null)
            {
                // A new brush is built on each call; for example "#16A34A" converts to an opaque
                // color with red 0x16, green 0xA3 and blue 0x4A.
                SolidColorBrush b = new SolidColorBrush((Color)ColorConverter.ConvertFromString(g.Color));
                // Freezing makes the brush read-only, so WPF can share it across threads.
                b.Freeze();
                aColor = b;
            }
            return true;
        }

        /// <summary>
        /// Resolves a legacy icon name to the sidebar image asset Sidebar/{name}.png,
        /// else null (caller falls back to the PNG).
        /// </summary>
        public static ImageSource Get(string aName)
        {
            if (string.IsNullOrEmpty(aName))
            {
                return null;
            }
            ImageSource cached;
            // A cached null is returned here as well, so a known-missing asset is not looked up
            // again.
            if (_cache.TryGetValue(aName, out cached))
            {
                return cached;
            }
            ImageSource src = null;
            try
            {
                // Any exception thrown while loading is swallowed below, leaving src null.
                src = AppIcons.Source("Sidebar/" + aName + ".png", null);
            }
            catch
            {
                // asset missing — the caller keeps its bitmap fallback
            }
            _cache[aName] = src; // cache misses too, so absent names stay O(1)
            return src;
        }

        /// <summary>
        /// Returns the icon embedded in the database for a calendar (Image BLOB), if any.
        /// </summary>
        public static ImageSource FromCalendar(Drabezo.TorveNo.BusinessLayer.CalendarGroup aGroup)
        {
            try
            {
                // HasImage is checked before reading Image, so groups without a stored image skip
                // the conversion.
                if (aGroup == null || !aGroup.HasImage)
                {
                    return null;
                }
                System.Drawing.Image img = aGroup.Image;
                if (img == null)
                {
                    return null;
                }

                using (MemoryStream ms = new MemoryStream())
                {
                    // Save leaves the stream positioned at its end, so Position is reset before
                    // the decoder reads it.
                    img.Save(ms, ImageFormat.Png);
                    ms.Position = 0;
                    BitmapImage bmp = new BitmapImage();
                    bmp.BeginInit();
                    bmp.StreamSource = ms;
                    // OnLoad reads the whole stream during EndInit, so the bitmap stays usable
                    // after the using block disposes ms.
                    bmp.CacheOption = BitmapCacheOption.OnLoad;
                    bmp.EndInit();
                    // Freezing makes the bitmap read-only, so other threads can use it.
                    bmp.Freeze();
                    return bmp;
                }
            }
            catch
            {
                // Any failure while reading or converting the image gives null, the same result as
                // a group with no image.
                return null;
            }
        }
    }
}
