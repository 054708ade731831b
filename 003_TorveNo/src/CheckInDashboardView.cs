/*
 * Maps each check-in result to what the dashboard shows: a visual state, a localized word, a short
 * chip with a mark and an icon kind. The chip and the icon build on the state mapping. Check-in
 * images come either from resources, cached by file name, or from raw bytes decoded at a fixed
 * width.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    internal static class CheckInVisual
    {
        public static CheckInVisualState State(CheckInResultType aResult)
        {
            // Any result not listed in these cases falls into Refused.
            switch (aResult)
            {
                case CheckInResultType.Success:
                    return CheckInVisualState.Ok;

                case CheckInResultType.InGracePeriod:
                case CheckInResultType.WaitingForAdministration:
                    return CheckInVisualState.Warning;

                case CheckInResultType.Suspended:
                case CheckInResultType.Blocked:
                case CheckInResultType.MultiClubNotAllowed:
                    return CheckInVisualState.Special;

                case CheckInResultType.MemberNotFound:
                case CheckInResultType.GateOpened:
                case CheckInResultType.NotCheckedIn:
                    return CheckInVisualState.Neutral;

                default:
                    return CheckInVisualState.Refused;
            }
        }

        /* Accepted = inside, the rest is not. */
        public static bool IsIn(CheckInResultType aResult)
        {
            return aResult.IsAccepted();
        }

        public static string Word(CheckInResultType aResult)
        {
            // Four results have a word of their own; every other result reads as in or not in,
            // depending on whether it counts as accepted.
            switch (aResult)
            {
                case CheckInResultType.MemberNotFound:
                    return T.Or("lblCheckInNotFound", "Niet gevonden");

                case CheckInResultType.Suspended:
                    return T.Or("lblFrozen", "Bevroren");

                case CheckInResultType.GateOpened:
                    return T.Or("lblCheckInGateOpened", "Poort geopend");

                case CheckInResultType.NotCheckedIn:
                    return T.Or("lblCheckInOut", "Uitgecheckt");
            }

            return IsIn(aResult) ? T.Or("lblCheckInIn", "Binnen") : T.Or("lblCheckInNotIn", "Niet binnen");
        }

        /* A single token a staff glance takes in: a mark plus the word. */
        public static string Chip(CheckInResultType aResult)
        {
            // Ok and Warning both show the in word and differ only in their mark, so a
            // grace-period member reads "! " followed by the in word.
            switch (State(aResult))
            {
                case CheckInVisualState.Ok:
                    return "✓ " + T.Or("lblCheckInIn", "Binnen");

                case CheckInVisualState.Warning:
                    return "! " + T.Or("lblCheckInIn", "Binnen");

                case CheckInVisualState.Special:
                    // Special results show their own word with no mark; Suspended, for example,
                    // gives the frozen word.
                    return Word(aResult);

                case CheckInVisualState.Neutral:
                    // Within Neutral gate-open and checked-out show a plain word and unknown gets
                    // a "?".
                    return aResult == CheckInResultType.GateOpened || aResult == CheckInResultType.NotCheckedIn
                        ? Word(aResult)
                        : aResult == CheckInResultType.MemberNotFound ? "? " + Word(aResult) : "✕ " + T.Or("lblRejected", "Geweigerd");

                default:
                    return "✕ " + T.Or("lblRejected", "Geweigerd");
            }
        }

        public static MahApps.Metro.IconPacks.PackIconLucideKind Icon(CheckInResultType aResult)
        {
            // Each of the three Special results gets its own icon here, so the state switch below
            // only needs cases for the other states.
            switch (aResult)
            {
                case CheckInResultType.Suspended:
                    return MahApps.Metro.IconPacks.PackIconLucideKind.Snowflake;

                case CheckInResultType.Blocked:
                    return MahApps.Metro.IconPacks.PackIconLucideKind.CircleX;

                case CheckInResultType.MultiClubNotAllowed:
                    return MahApps.Metro.IconPacks.PackIconLucideKind.DoorOpen;
            }

            switch (State(aResult))
            {
                case CheckInVisualState.Ok:
                    return MahApps.Metro.IconPacks.PackIconLucideKind.CircleCheck;

                case CheckInVisualState.Warning:
                    return MahApps.Metro.IconPacks.PackIconLucideKind.TriangleAlert;

                case CheckInVisualState.Neutral:
                    return MahApps.Metro.IconPacks.PackIconLucideKind.CircleHelp;

                default:
                    return MahApps.Metro.IconPacks.PackIconLucideKind.Ban;
            }
        }
    }

    internal static class CheckInIcons
    {
        private static readonly Dictionary<string, ImageSource> _cache = new Dictionary<string, ImageSource>();

        /* The image of a CheckIn/ resource, null when there is none. */
        public static ImageSource Get(string aFile)
        {
            // Null results are stored as well, so a missing resource is looked up only once per
            // file name.
            if (_cache.TryGetValue(aFile, out ImageSource lCached))
                return lCached;

            try
            {
                lCached = AppIcons.Source("CheckIn/" + aFile);
            }
            catch
            {
                lCached = null;
            }

            _cache[aFile] = lCached;
            return lCached;
        }

        /* An image from raw bytes, at a fixed decode size. */
        public static ImageSource FromBytes(byte[] aBytes)
        {
            if (aBytes == null || aBytes.Length == 0)
                return null;

            try
            {
                BitmapImage lImage = new BitmapImage();

                using (MemoryStream lStream = new MemoryStream(aBytes))
                {
                    lImage.BeginInit();
                    // OnLoad reads the whole stream during EndInit, which lets the stream be
                    // disposed when the using block ends.
                    lImage.CacheOption = BitmapCacheOption.OnLoad;
                    // Only the width is set, so the height is scaled to keep the aspect ratio.
                    lImage.DecodePixelWidth = 400;
                    lImage.StreamSource = lStream;
                    lImage.EndInit();
                }

                // Frozen so the decoded image can be shared and read from any thread; a null,
                // empty or undecodable array gives null instead.
                lImage.Freeze();
                return lImage;
            }
            catch
            {
                return null;
            }
        }
    }
} // namespace TorveNo
