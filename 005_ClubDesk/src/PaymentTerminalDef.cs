/*
 * Describes one configured payment terminal by kind, value and optional label, and derives its
 * display text from them. Title prefers the label, then the value, then the kind's readable name.
 * Sub shows the kind name, adding the value only when that value is not already the title. Key
 * joins kind and trimmed value so the same terminal can be recognised again later.
 */
namespace Club_Desk
{
    /// <summary>Eén geconfigureerde betaalterminal: soort, waarde (id, poort of IP) en optioneel label.</summary>
    public sealed class PaymentTerminalDef
    {
        /// <summary>
        /// These lowercase tokens are what the settings string stores, and
        /// PaymentTerminals.Normalise maps any input kind onto exactly one of them or rejects it.
        /// </summary>
        public const string KindMollie = "mollie";
        public const string KindCtep = "ctep";
        public const string KindCcv = "ccv";
        public const string KindBanksys = "banksys";
        public const string KindPax = "pax";
        public const string KindZvt = "zvt";

        public string Kind { get; set; } = KindMollie;
        public string Value { get; set; } = string.Empty;
        public string Label { get; set; } = string.Empty;

        /// <summary>Unieke sleutel per terminal, om de laatst gebruikte te onthouden.</summary>
        public string Key => (Kind ?? string.Empty) + "|" + (Value ?? string.Empty).Trim();

        public string Title
        {
            get
            {
                var label = (Label ?? string.Empty).Trim();
                if (label.Length > 0) return label;
                var value = (Value ?? string.Empty).Trim();
                return value.Length > 0 ? value : KindName;
            }
        }

        public string Sub
        {
            get
            {
                var value = (Value ?? string.Empty).Trim();
                if (value.Length <= 0 || string.Equals(value, Title, System.StringComparison.OrdinalIgnoreCase))
                    return KindName;
                return KindName + " · " + value;
            }
        }

        public string KindName
        {
            get
            {
                // Any kind not listed here, including null, falls through to the Mollie name.
                switch (Kind)
                {
                    case KindCtep: return "C-TEP (Worldline/Banksys)";
                    case KindCcv: return "CCV-terminal (IP)";
                    case KindBanksys: return "Banksys (IP/COM-bridge)";
                    case KindPax: return "PAX / PayWorld (IP)";
                    case KindZvt: return "ZVT (IP)";
                    default: return "Mollie betaalterminal";
                }
            }
        }

        public string Glyph => Kind == KindMollie ? "\uF17E" : "\uE8A1";
    }
}
