/*
 * Derives a message channel from an address string and maps each channel to a glyph and a tooltip
 * text. It also caches mail icon images by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using MahApps.Metro.IconPacks;

namespace TorveNo {

    internal static class MailChannels {

        /// <summary>
        /// The checks run in order. Any '@' means Email. Empty text, the literal "Notificatie" in
        /// any case, or text with no digit means Push. Anything else with a digit, such as "+32 470
        /// 12", means Sms.
        /// </summary>
        public static MailChannel Of(string aAddress) {
            string address = (aAddress ?? string.Empty).Trim();
            if(address.Contains("@")) {
                return MailChannel.Email;
            }
            return address.Length == 0 || string.Equals(address, "Notificatie", StringComparison.OrdinalIgnoreCase) || !address.Any(char.IsDigit) ? MailChannel.Push : MailChannel.Sms;
        }

        public static PackIconLucideKind Glyph(MailChannel aChannel) {
            switch(aChannel) {
            case MailChannel.Email: return PackIconLucideKind.Mail;
            case MailChannel.Sms:   return PackIconLucideKind.Smartphone;
            // Every channel other than Email and Sms, including Push, gets the bell glyph.
            default:                return PackIconLucideKind.BellRing;
            }
        }

        public static string Tip(MailChannel aChannel) {
            switch(aChannel) {
            case MailChannel.Email: return T.Or("LBLEMAIL", "E-mail");
            case MailChannel.Sms:   return T.Or("lblsms", "SMS");
            default:                return T.Or("lblpushmessage", "Pushbericht");
            }
        }
    }

    internal static class MailIcons {

        /// <summary>
        /// Cached per icon name for the whole process, including null results.
        /// </summary>
        private static readonly Dictionary<string, ImageSource> _cache = new Dictionary<string, ImageSource>();

        public static ImageSource Get(string aName) {
            if(_cache.TryGetValue(aName, out ImageSource cached)) {
                return cached;
            }
            try {
                cached = AppIcons.Source("Mail/" + aName + ".png");
            } catch {
                // A failed load is cached as null, so the same name is not tried again and callers
                // get null.
                cached = null;
            }
            _cache[aName] = cached;
            return cached;
        }
    }
}
