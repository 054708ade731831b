/*
 * Ready-made planner pictograms, each built once from an icon kind name and a fixed RGB colour.
 * The static readonly fields are created when the class is first used. They all go through one
 * helper that wraps the colour in a brush before looking up the icon.
 */
namespace TorveNo {
    using System.Windows.Media;

    /// <summary>
    /// Pictogrammes du planning, construits depuis le catalogue d'icônes de l'application
    /// (<c>AppIcons</c>) avec un pinceau coloré gelé (<c>Freeze</c>).
    /// </summary>
    internal static class PlannerIcons {
        /// <summary>
        /// The brush is frozen before it is handed to AppIcons.Source, which makes it read-only in
        /// WPF and lets one instance be shared across threads.
        /// </summary>
        private static ImageSource Lucide(string aKind, byte aR, byte aG, byte aB) {
            SolidColorBrush lBrush = new SolidColorBrush(Color.FromRgb(aR, aG, aB));
            lBrush.Freeze();
            return AppIcons.Source(aKind, lBrush);
        }

        /// <summary>
        /// Three colours recur: red for Cancelled, Full and PresentNone, green for Busy and
        /// PresentAll, and amber for PresentSome and DoubleCoach.
        /// </summary>
        public static readonly ImageSource Cancelled = Lucide("Ban", 0xC8, 0x1E, 0x1E);
        public static readonly ImageSource Full = Lucide("Lock", 0xC8, 0x1E, 0x1E);
        public static readonly ImageSource Busy = Lucide("Activity", 0x0E, 0x9F, 0x6E);
        public static readonly ImageSource PresentAll = Lucide("UserRoundCheck", 0x0E, 0x9F, 0x6E);
        public static readonly ImageSource PresentSome = Lucide("UserRoundMinus", 0xD9, 0x77, 0x06);
        public static readonly ImageSource PresentNone = Lucide("UserRoundX", 0xC8, 0x1E, 0x1E);
        public static readonly ImageSource DoubleCoach = Lucide("Copy", 0xD9, 0x77, 0x06);
    }
}
