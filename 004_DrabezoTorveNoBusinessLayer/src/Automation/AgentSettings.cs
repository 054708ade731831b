namespace Drabezo.TorveNo.BusinessLayer.Automation
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Per-club settings of the reactivation agent, stored as parameters.
    /// </summary>
    public class AgentSettings
    {
        public const string ParamEnabled = "agent_enabled";

        public const string ParamChannel = "agent_channel";

        public const string ParamInstructions = "agent_instructions";

        public const string ParamOffer = "agent_offer";

        public const string ParamMaxTurns = "agent_max_turns";

        public const string ParamHandoverEmpId = "agent_handover_emp_id";

        public const string ParamCooldownDays = "agent_cooldown_days";

        public const string ParamNoReplyDays = "agent_noreply_days";

        public const string ParamWaTemplate = "agent_wa_template";

        public const string ParamExcludeStatusIds = "agent_exclude_status_ids";

        public const string ParamRollout = "agent_rollout";

        /// <summary>The default WhatsApp template.</summary>
        public const string DefaultWaTemplate = "cp_winback_v3";

        /// <summary>The previous WhatsApp template version.</summary>
        public const string LegacyWaTemplate = "cp_winback_v1";

        /// <summary>
        /// Rollout gate: the agent module is only available when the owner-0 parameter value is "1".
        /// </summary>
        public static bool IsRolloutEnabled(ConnectedUser aConnectedUser)
        {
            // The rollout flag is read at owner 0, so it gates all clubs at once rather than per
            // club.
            string lValue = (aConnectedUser.Parameters.GetParameterValue(ParamRollout, 0, false) ?? "").Trim();
            return lValue == "1";
        }

        /// <summary>
        /// The agent flag.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>The offer for the given language, with a fallback to the single default offer.</summary>
        public string OfferFor(string aLanguage)
        {
            string lOffer;
            // The language is trimmed and lowercased before lookup; blank or unknown languages
            // return the default Offer, which may itself be empty.
            if (Offers.TryGetValue((aLanguage ?? "").Trim().ToLowerInvariant(), out lOffer) && !string.IsNullOrWhiteSpace(lOffer))
            {
                return lOffer.Trim();
            }

            return Offer;
        }

        /// <summary>True when at least the default offer or one per-language offer is set.</summary>
        public bool HasAnyOffer
        {
            get
            {
                // Offer is loaded trimmed, so a length check is enough here, while per-language
                // values still need the whitespace test.
                if (Offer.Length > 0)
                {
                    return true;
                }

                foreach (string lValue in Offers.Values)
                {
                    if (!string.IsNullOrWhiteSpace(lValue))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>Member languages (ISO codes) an offer can be entered for; the others fall back to the default offer.</summary>
        public static readonly string[] OfferLanguages = new string[] { "nl", "fr", "en", "de" };

        public string Channel { get; set; } = "auto";

        /// <summary>
        /// Resolves the channel of one outreach step: an explicit sms/whatsapp choice per step wins,
        /// otherwise the agent-wide channel. WhatsApp is only used when it is ready.
        /// </summary>
        public bool UsesWhatsApp(string aStepChannel, bool aWhatsAppReady)
        {
            string lStep = (aStepChannel ?? "").Trim().ToLowerInvariant();
            // An empty or unknown step channel defers to the agent-wide Channel.
            if (lStep != "sms" && lStep != "whatsapp")
            {
                lStep = Channel;
            }

            // "auto" therefore means WhatsApp when it is ready and SMS otherwise; even an explicit
            // whatsapp step falls back to SMS when WhatsApp is not ready.
            return lStep != "sms" && aWhatsAppReady;
        }

        public string Instructions { get; set; } = "";

        /// <summary>The special offer the agent may mention.</summary>
        public string Offer { get; set; } = "";

        /// <summary>
        /// Per-language offers. Key = ISO language code (nl/fr/en/de). Languages without an offer
        /// fall back to <see cref="Offer"/> (see <see cref="OfferFor"/>).
        /// </summary>
        public Dictionary<string, string> Offers { get; set; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public int MaxTurns { get; set; } = 12;

        public int CooldownDays { get; set; } = 180;

        public int NoReplyDays { get; set; } = 3;

        public string WaTemplate { get; set; } = DefaultWaTemplate;

        /// <summary>
        /// Member statuses that are excluded from outreach, in the format "1,6,7".
        /// </summary>
        public HashSet<int> ExcludeStatusIds { get; set; } = new HashSet<int>();

        /// <summary>Who receives the interest notification.</summary>
        public int HandoverEmpId { get; set; }

        public static AgentSettings Load(ConnectedUser aConnectedUser, int aOwnerId)
        {
            string Get(string aName)
            {
                string lValue = aConnectedUser.Parameters.GetParameterValue(aName, aOwnerId, false);
                return (lValue ?? "").Trim();
            }

            int GetInt(string aName, int aDefault, int aMin, int aMax)
            {
                int lValue;
                return int.TryParse(Get(aName), out lValue) && lValue >= aMin && lValue <= aMax ? lValue : aDefault;
            }

            AgentSettings lSettings = new AgentSettings
            {
                Enabled = Get(ParamEnabled) == "1",
                Channel = Get(ParamChannel).ToLowerInvariant(),
                Instructions = Get(ParamInstructions),
                Offer = Get(ParamOffer),
                MaxTurns = GetInt(ParamMaxTurns, 12, 2, 40),
                HandoverEmpId = GetInt(ParamHandoverEmpId, 0, 0, int.MaxValue),
                CooldownDays = GetInt(ParamCooldownDays, 180, 1, 3650),
                NoReplyDays = GetInt(ParamNoReplyDays, 3, 1, 60),
                WaTemplate = Get(ParamWaTemplate)
            };

            // Any value other than sms or whatsapp, including empty, becomes "auto".
            if (lSettings.Channel != "sms" && lSettings.Channel != "whatsapp")
            {
                lSettings.Channel = "auto";
            }

            if (lSettings.WaTemplate.Length == 0)
            {
                lSettings.WaTemplate = DefaultWaTemplate;
            }

            foreach (string lLanguage in OfferLanguages)
            {
                // Every offer language gets a key, possibly with an empty value; OfferFor treats
                // blank values as missing.
                lSettings.Offers[lLanguage] = Get("agent_offer_" + lLanguage);
            }

            string[] lStatusTokens = Get(ParamExcludeStatusIds).Split(',');
            foreach (string lToken in lStatusTokens)
            {
                int lStatusId;
                // Non-numeric tokens, zero and negatives are skipped, so "1, x,6,,0" gives {1, 6};
                // an empty parameter gives an empty set.
                if (int.TryParse(lToken.Trim(), out lStatusId) && lStatusId > 0)
                {
                    lSettings.ExcludeStatusIds.Add(lStatusId);
                }
            }

            return lSettings;
        }
    }
}
