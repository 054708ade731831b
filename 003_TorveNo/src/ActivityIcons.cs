/*
 * Turns a numeric log type into a 16-pixel icon and caches each image that AppIcons.Source loads,
 * keyed by path and size, so that the rows in a list share one ImageSource for each icon.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace TorveNo
{
    /// Pictogrammen per log-type voor ActivityEditWindow (mail, sms, sales, balie, aanwezigheid).
    internal static class ActivityIcons
    {
        private static readonly Dictionary<string, ImageSource> _cache = new Dictionary<string, ImageSource>();

        public static ImageSource LogType(int aLogType)
        {
            switch (aLogType)
            {
                case -1: return Load("Mail/sales32.png", 16);
                case 0: return Load("Search/man_16.png", 16);
                case 1: return Load("Search/SMS16-check.png", 16);
                case 2: return Load("Sales/New_message16.png", 16);
                case 4:
                case 7:
                case 8: return Load("Search/internet.ico", 16);
                case 3: return Load("Search/Computer.ico", 16);
                case 5: return Load("Search/pots_small.ico", 16);
                case 6: return Load("Search/MyClubApp.png", 16);
                // Log types with no case here, for example 9 or -2, get no icon at all.
                default: return null;
            }
        }

        public static ImageSource Load(string aPath, int aSize = 16)
        {
            // A null path becomes empty, so it gets the key "|16". aSize only goes into the key
            // and is not passed to AppIcons.Source.
            string key = (aPath ?? "") + "|" + aSize;
            // Access to the shared dictionary is locked, so a lookup and the insert after it
            // happen together.
            lock (_cache)
            {
                if (_cache.TryGetValue(key, out ImageSource hit)) return hit;
                ImageSource source;
                // Any exception from AppIcons.Source becomes null. That null is cached like an
                // image, so a broken path fails only once.
                try { source = AppIcons.Source(aPath ?? "", null); } catch { source = null; }
                _cache[key] = source; // null ook onthouden: niet opnieuw proberen per rij
                return source;
            }
        }
    }
}
