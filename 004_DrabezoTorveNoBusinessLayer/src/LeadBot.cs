using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Microsoft.Data.SqlClient;
using System.Collections.Concurrent;
using Newtonsoft.Json;
using System.Net.Http;
using System.Text.Json;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Configuration for the public LeadBot website widget.
    /// </summary>
    public class LeadBotWidgetConfig
    {
        public bool Enabled { get; set; }
        public bool Demo { get; set; }

        public string ClubName { get; set; } = "";
        public string BotName { get; set; } = "";
        public string AvatarUrl { get; set; } = "";
        public string Color { get; set; } = "";
        /// <summary>
        /// Defaults to "NL" when no language is set, so the widget always has a language code.
        /// </summary>
        public string Language { get; set; } = "NL";
        public string Greeting { get; set; } = "";
        public string Placeholder { get; set; } = "";
        /// <summary>
        /// The teaser is on unless it is switched off explicitly.
        /// </summary>
        public bool Teaser { get; set; } = true;
    }

    /// <summary>
    /// The structured response returned by the LeadBot agent: the reply, suggestions,
    /// form fields and suggested conversions.
    /// </summary>
    public class LeadBotResult
    {
        /// <summary>
        /// Strings default to "" and lists to empty lists, so a partly filled result never exposes
        /// null members.
        /// </summary>
        public string ConversationId { get; set; } = "";
        public string Reply { get; set; } = "";
        public string Error { get; set; } = "";

        /// <summary>
        /// Clickable reply suggestions offered with the answer.
        /// </summary>
        public List<string> Suggestions { get; set; } = new List<string>();

        /// <summary>
        /// Form fields for registering the visitor online, e.g.
        /// ["Voornaam: Peter", "Achternaam", "E-mail"].
        /// </summary>
        public List<string> FormFields { get; set; } = new List<string>();

        public List<LeadBotConversion> Conversions { get; set; } = new List<LeadBotConversion>();
    }

    /// <summary>
    /// Appointment type and duration from an action prompt step.
    /// </summary>
    public class LeadBotAppointmentType
    {
        public int StepId { get; set; }
        public string Label { get; set; } = "";
        /// <summary>
        /// A step that gives no duration falls back to 30.
        /// </summary>
        public int Duration { get; set; } = 30;
    }

    /// <summary>
    /// A document carrying a label, description and URL.
    /// </summary>
    public class LeadBotDocument
    {
        public string Label { get; set; } = "";
        public string Description { get; set; } = "";
        public string Url { get; set; } = "";
    }

    /// <summary>
    /// A proposed conversion, for example the online registration prompt.
    /// </summary>
    public class LeadBotConversion
    {
        /// <summary>
        /// Type and Club default to "", so an incomplete conversion still carries non-null strings.
        /// </summary>
        public string Type { get; set; } = "";
        public string Club { get; set; } = "";
    }
}
