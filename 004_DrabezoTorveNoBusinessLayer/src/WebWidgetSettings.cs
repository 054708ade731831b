using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// The weekschedule as an embeddable widget: everything that can be
    /// configured about how it looks and behaves, stored as JSON.
    /// </summary>
    public sealed class WebWidgetSettings
    {
        // What the widget shows: the week as timeline, list or cards.
        public const string ViewDay = "day";
        public const string ViewList = "list";
        public const string ViewCards = "cards";

        /// <summary>
        /// The first entry of each list is the default that Pick falls back to.
        /// </summary>
        public static readonly string[] Views = new[] { ViewDay, ViewList, ViewCards };
        public static readonly string[] Themes = new[] { "light", "dark" };
        public static readonly string[] Backgrounds = new[] { "white", "transparent", "custom" };
        public static readonly string[] Fonts = new[] { "inherit", "Inter", "Poppins", "DM Sans", "Playfair Display" };
        public static readonly string[] CornerStyles = new[] { "square", "soft", "round" };
        public static readonly string[] Densities = new[] { "roomy", "compact" };
        public static readonly string[] FilterKinds = new[] { "location", "activity", "coach", "level" };

        /// <summary>
        /// Only six-digit hex colours with a leading '#' are accepted; short forms like #fff become
        /// null.
        /// </summary>
        private static readonly Regex HexColor = new Regex(@"^#[0-9a-fA-F]{6}$", RegexOptions.CultureInvariant);

        /// <summary>Initial view: day, list or cards.</summary>
        public string View { get; set; } = ViewDay;
        /// <summary>Which filters (of FilterKinds) to show in the widget.</summary>
        public List<string> Filters { get; set; } = new List<string>();

        /// <summary>Only sessions within the next N days; null = the whole schedule.</summary>
        public int? DaysAhead { get; set; }

        public string Theme { get; set; } = "light";
        /// <summary>Hex colour overriding the widget's default accent; null = default.</summary>
        public string Accent { get; set; }
        public string Background { get; set; } = "white";
        /// <summary>Hex colour, used when Background is 'custom'.</summary>
        public string BackgroundColor { get; set; }
        /// <summary>Hex colour overriding the theme's default text colour; null = default.</summary>
        public string TextColor { get; set; }
        public string Font { get; set; } = "inherit";
        public string Corners { get; set; } = "soft";
        public string Density { get; set; } = "roomy";
        public string ButtonText { get; set; }

        public bool ShowPrice { get; set; } = true;
        public bool ShowCoach { get; set; } = true;
        public bool ShowSpots { get; set; } = true;
        public bool ShowDuration { get; set; } = true;
        public bool ShowLevel { get; set; }
        public bool ShowPhoto { get; set; }

        public int IframeHeight { get; set; } = DefaultIframeHeight;

        public const int DefaultIframeHeight = 800;

        // Sanitise: unknown / nonsense values are replaced by the defaults.

        private static string Pick(string aValue, string[] aAllowed)
        {
            // Case-insensitive; the stored value is the list's own spelling, e.g. " DARK " becomes
            // "dark". Null or unknown input gives aAllowed[0].
            return aAllowed.FirstOrDefault(a => string.Equals(a, aValue?.Trim(), System.StringComparison.OrdinalIgnoreCase))
                   ?? aAllowed[0];
        }

        private static string Color(string aValue)
        {
            if (aValue == null || !HexColor.IsMatch(aValue.Trim()))
            {
                return null;
            }
            // Colours are stored lower-case, so equal colours compare equal as strings.
            return aValue.Trim().ToLowerInvariant();
        }

        /// <summary>
        /// Puts every setting into its allowed range in place and returns this, so it can be
        /// chained after parsing.
        /// </summary>
        public WebWidgetSettings Normalize()
        {
            View = Pick(View, Views);
            // Unknown filter kinds are dropped rather than defaulted.
            Filters = (Filters ?? new List<string>())
                .Select(f => FilterKinds.FirstOrDefault(k => string.Equals(k, f, System.StringComparison.OrdinalIgnoreCase)))
                .Where(f => f != null)
                .Distinct()
                .ToList();
            if (DaysAhead.HasValue)
            {
                // Clamped to 1..365, e.g. 0 becomes 1 and 1000 becomes 365; null stays null for
                // the whole schedule.
                DaysAhead = System.Math.Max(1, System.Math.Min(DaysAhead.Value, 365));
            }
            Theme = Pick(Theme, Themes);
            Accent = Color(Accent);
            Background = Pick(Background, Backgrounds);
            BackgroundColor = Color(BackgroundColor);
            // 'custom' without a valid colour means nothing: fall back to white.
            if (Background == "custom" && BackgroundColor == null)
            {
                Background = "white";
            }
            TextColor = Color(TextColor);
            Font = Pick(Font, Fonts);
            Corners = Pick(Corners, CornerStyles);
            Density = Pick(Density, Densities);
            // Trimmed and cut to at most 30 characters; blank text becomes null.
            ButtonText = string.IsNullOrWhiteSpace(ButtonText) ? null : ButtonText.Trim().Substring(0, System.Math.Min(ButtonText.Trim().Length, 30));
            // Zero or negative means the default 800; other values are clamped to 300..4000, e.g.
            // 100 becomes 300.
            IframeHeight = IframeHeight <= 0 ? DefaultIframeHeight : System.Math.Max(300, System.Math.Min(IframeHeight, 4000));
            return this;
        }

        /// <summary>
        /// Never returns null: empty or malformed JSON gives the normalised defaults.
        /// </summary>
        public static WebWidgetSettings Parse(string aJson)
        {
            WebWidgetSettings w = null;
            if (!string.IsNullOrWhiteSpace(aJson))
            {
                try
                {
                    w = JsonConvert.DeserializeObject<WebWidgetSettings>(aJson);
                }
                catch (JsonException)
                {
                    w = null;
                }
            }
            return (w ?? new WebWidgetSettings()).Normalize();
        }

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }

        public WebWidgetSettings Clone()
        {
            // Deep copy via a JSON round trip; the copy is normalised again on the way.
            return Parse(ToJson());
        }
    }
}
