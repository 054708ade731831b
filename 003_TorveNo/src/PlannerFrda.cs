/*
 * Plain data holders for a planner grid, with no logic of their own. PlannerResource describes a
 * row. PlannerBlock describes an item placed on a time range and can carry an optional
 * PlannerBlockLook for extra styling. PlannerShiftBand and PlannerCaption attach a time band or a
 * dated note to a row. Blocks, bands and captions all point to their row through an integer
 * Resource value.
 */
namespace TorveNo {
    using System;
    using System.Collections.Generic;
    using System.Windows.Media;
    using Drabezo.TorveNo.BusinessLayer;
    using Colors = System.Windows.Media.Colors;

    /// <summary>
    /// Une ressource du planning (une rangée d'axe).
    /// </summary>
    public sealed class PlannerResource {
        /// <summary>
        /// A row carries both a room id and an employee id, and nothing here requires either one to
        /// be set.
        /// </summary>
        public int RoomId { get; set; }
        public int EmployeeId { get; set; }
        public ImageSource Chip { get; set; }
        public Color? Dot { get; set; }
        /// <summary>
        /// Visible starts out true, so a new resource counts as shown until a caller clears it.
        /// </summary>
        public bool Visible { get; set; } = true;
        public bool Busy { get; set; }
        /// <summary>
        /// Text fields default to empty strings rather than null, so readers can use them without
        /// null checks.
        /// </summary>
        public string Text { get; set; } = string.Empty;
        public string SubText { get; set; } = string.Empty;
        public string RightText { get; set; } = string.Empty;
    }

    /// <summary>
    /// Apparence d'un bloc : couleurs, bordure tiretée, rayures, zones, glyphe et bande gauche.
    /// </summary>
    public sealed class PlannerBlockLook {
        public bool GlyphBeforeTitle { get; set; }
        /// <summary>
        /// Zones is read-only and created with the look, so callers add start/end pairs to this
        /// list instead of replacing it.
        /// </summary>
        public List<Tuple<DateTime, DateTime>> Zones { get; } = new List<Tuple<DateTime, DateTime>>();
        public bool Dashed { get; set; }
        public bool Striped { get; set; }
        public Color Fill { get; set; } = Colors.White;
        public Color Border { get; set; } = Colors.Gray;
        public Color Text { get; set; } = Colors.Black;
        public string SubText { get; set; } = string.Empty;
        public string Glyph { get; set; } = string.Empty;
        /// <summary>
        /// LeftStripe is nullable and stays null unless a colour is assigned, unlike the non-null
        /// Fill, Border and Text colours.
        /// </summary>
        public Color? LeftStripe { get; set; }
        public string ToolTip { get; set; }
    }

    /// <summary>
    /// Un bloc du planning : plage, ressource, contenu, couleurs et état.
    /// </summary>
    public sealed class PlannerBlock {
        public PlannerFeedItem Feed { get; set; }
        /// <summary>
        /// Item is read through Feed on every access and is null whenever Feed is null, so it never
        /// holds its own copy.
        /// </summary>
        public CalendarItem Item => Feed?.Item;
        public const string NoApText = "NO_AP_TEXT";
        public object Tag { get; set; }
        public object Key { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public int Resource { get; set; }
        public string Text { get; set; } = string.Empty;
        public string RightText { get; set; } = string.Empty;
        public string BottomText { get; set; } = string.Empty;
        public Color Back { get; set; } = Colors.White;
        public Color Fore { get; set; } = Colors.Black;
        /// <summary>
        /// Busy is a nullable colour, so a block can leave it unset, unlike Back and Fore, which
        /// always hold a colour.
        /// </summary>
        public Color? Busy { get; set; }
        /// <summary>
        /// Progress is a plain int, and this class enforces no range on it.
        /// </summary>
        public int Progress { get; set; }
        public Color ProgressColor { get; set; } = Colors.LightGreen;
        public bool Private { get; set; }
        public bool AllDay { get; set; }
        public bool Selected { get; set; }
        public bool Movable { get; set; }
        /// <summary>
        /// Icons is created with the block and cannot be reassigned, only filled.
        /// </summary>
        public List<ImageSource> Icons { get; } = new List<ImageSource>();
        /// <summary>
        /// Look is null until assigned, so a block has no extra styling by default.
        /// </summary>
        public PlannerBlockLook Look { get; set; }
        public string ToolTip { get; set; }
    }

    /// <summary>
    /// Bande horaire d'une ressource.
    /// </summary>
    public sealed class PlannerShiftBand {
        public int Resource { get; set; }
        public DateTime Start { get; set; }
        /// <summary>
        /// Nothing here checks that Stop comes after Start.
        /// </summary>
        public DateTime Stop { get; set; }
        public Color? Color { get; set; }
    }

    /// <summary>
    /// Commentaire de rangée : absence, maladie, texte du commentaire.
    /// </summary>
    public sealed class PlannerCaption {
        public int Resource { get; set; }
        /// <summary>
        /// A caption is pinned to a single instant rather than to a range.
        /// </summary>
        public DateTime At { get; set; }
        public bool IsAbsence { get; set; }
        public bool Sick { get; set; }
        public string Text { get; set; } = string.Empty;
    }
}
