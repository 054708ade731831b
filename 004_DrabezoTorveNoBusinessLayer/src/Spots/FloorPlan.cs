/*
 * Models a room floor plan as a grid of placed elements stored as JSON, plus the records, settings
 * and view models used to book seats in class sessions. Parse and ToJson convert a layout,
 * Validate returns blocking problems as resource key and argument pairs, and FillOrder ranks
 * bookable spots by nearness to the instructor position or to the front of the room. A
 * FloorPlanVersionRecord parses its layout once and caches it, and SpotContext combines that
 * layout with the session settings and calendar item to derive capacity and the seats inside it.
 * The remaining classes carry data between storage, booking logic and the member map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer.Spots
{
    public static class FloorPlanEquipment
    {
        public const string Bike = "bike";
        public const string Mat = "mat";
        public const string Reformer = "reformer";
        public const string Rower = "rower";
        public const string Custom = "custom";

        /// <summary>
        /// Custom is listed here, but ResourceKey has no case for it, so it gets the bike label.
        /// </summary>
        public static readonly string[] All = new[] { Bike, Mat, Reformer, Rower, Custom };

        // resource key for the equipment value
        public static string ResourceKey(string aKey)
        {
            // Null or empty maps to Bike, and any value without its own case, Custom included,
            // falls to the default.
            switch (string.IsNullOrEmpty(aKey) ? Bike : aKey)
            {
                case Mat: return "lblSpotTypeMat";
                case Reformer: return "lblSpotTypeReformer";
                case Rower: return "lblSpotTypeRower";
                default: return "lblSpotTypeBike";
            }
        }
    };

    // a floor plan: the room grid, its spots, other furniture and an optional instructor position.
    // stored as JSON (layout); the spot elements are the bookable seats.
    public class FloorPlanLayout
    {
        /// <summary>
        /// These defaults give the 12 by 8 empty grid that Parse returns for blank or null JSON.
        /// </summary>
        public int Cols { get; set; } = 12;
        public int Rows { get; set; } = 8;
        public List<FloorPlanElement> Elements { get; set; } = new List<FloorPlanElement>();
        public string NumberingOrder { get; set; }

        // the hard cap on each side of the grid
        public const int MaxGrid = 40;

        /// <summary>
        /// IsBookable also requires Status "active", while Online is tested separately in Validate.
        /// </summary>
        [JsonIgnore]
        public IEnumerable<FloorPlanElement> Spots => Elements.Where(e => e.Kind == "spot");
        [JsonIgnore]
        public IEnumerable<FloorPlanElement> BookableSpots => Spots.Where(e => e.IsBookable);

        /// <summary>
        /// If ids repeat, this returns the first match, and Validate reports the repeat as
        /// msgFloorPlanDuplicateId.
        /// </summary>
        public FloorPlanElement FindById(int aId) => Elements.FirstOrDefault(e => e.Id == aId);

        public static FloorPlanLayout Parse(string aJson)
        {
            if (string.IsNullOrWhiteSpace(aJson)) { return new FloorPlanLayout(); }
            // The JSON text "null" deserializes to null, so a fresh layout takes its place.
            var lLayout = JsonConvert.DeserializeObject<FloorPlanLayout>(aJson) ?? new FloorPlanLayout();
            // An explicit null Elements is replaced so that Spots, Validate and FillOrder can
            // enumerate without a null check.
            if (lLayout.Elements == null) { lLayout.Elements = new List<FloorPlanElement>(); }
            return lLayout;
        }
        public string ToJson() => JsonConvert.SerializeObject(this, Formatting.None);

        // blocking problems keep the member map from showing: no usable seat, double numbers,
        // spot without number, more than one instructor position
        public List<(string Key, string Arg)> Validate()
        {
            var lProblems = new List<(string, string)>();
            // Each side must lie between 1 and MaxGrid, and MaxGrid is passed as the message
            // argument.
            if (Cols < 1 || Rows < 1 || Cols > MaxGrid || Rows > MaxGrid) { lProblems.Add(("msgFloorPlanGridSize", MaxGrid.ToString())); }
            // At least one seat must be bookable and also Online, or the plan has nothing to
            // offer.
            if (!BookableSpots.Any(s => s.Online)) { lProblems.Add(("msgFloorPlanNoBookableSpot", string.Empty)); }
            // Numbers are trimmed and compared case-insensitively, so "A1" and " a1" count as
            // duplicates, and each duplicated number is reported once.
            foreach (var lGroup in Spots.Where(s => !string.IsNullOrWhiteSpace(s.Number)).GroupBy(s => s.Number.Trim(), StringComparer.OrdinalIgnoreCase).Where(g => g.Count() > 1))
            {
                lProblems.Add(("msgFloorPlanDuplicateNumber", lGroup.Key));
            }
            // Reported once, however many spots lack a number.
            if (Spots.Any(s => string.IsNullOrWhiteSpace(s.Number))) { lProblems.Add(("msgFloorPlanSpotWithoutNumber", string.Empty)); }
            if (Elements.Count(e => e.Kind == "instructor") > 1) { lProblems.Add(("msgFloorPlanOneInstructor", string.Empty)); }
            if (Elements.GroupBy(e => e.Id).Any(g => g.Count() > 1)) { lProblems.Add(("msgFloorPlanDuplicateId", string.Empty)); }
            var lOccupied = new Dictionary<(int X, int Y), FloorPlanElement>();
            // Labels are exempt from the bounds and overlap checks, so they may sit anywhere.
            foreach (var lElement in Elements.Where(e => e.Kind != "label"))
            {
                // For example, with Cols 12, X 11 and W 2 the right edge is 13, which is outside.
                // Such an element claims no cells, so it cannot cause overlap reports.
                if (lElement.X < 0 || lElement.Y < 0 || lElement.X + lElement.W > Cols || lElement.Y + lElement.H > Rows)
                {
                    lProblems.Add(("msgFloorPlanOutsideGrid", lElement.DisplayName));
                    continue;
                }
                var lOverlap = false;
                // Cells are claimed cell by cell. On the first clash the element stops scanning,
                // but cells it claimed before that stay recorded under it.
                for (var lX = lElement.X; lX < lElement.X + lElement.W && !lOverlap; lX++)
                {
                    for (var lY = lElement.Y; lY < lElement.Y + lElement.H; lY++)
                    {
                        if (lOccupied.TryGetValue((lX, lY), out var lOther)) { lProblems.Add(("msgFloorPlanOverlap", lOther.DisplayName + " / " + lElement.DisplayName)); lOverlap = true; break; }
                        lOccupied[(lX, lY)] = lElement;
                    }
                }
            }
            // Identical key and argument pairs collapse, for example two spots outside the grid
            // that both have a null number.
            return lProblems.Distinct().ToList();
        }

        // order in which the free spots are filled; smallest distance to the instructor position,
        // without one to the center of the front of the room
        public List<FloorPlanElement> FillOrder(SpotFillOrder aOrder)
        {
            var lInstructor = Elements.FirstOrDefault(e => e.Kind == "instructor");
            // Without an instructor, the reference point is the middle column and one row in front
            // of row 0: Cols 12 gives X 5.5, Y -1. With an instructor, it is the centre of that
            // element: X 4 and W 2 give 4.5.
            var lIx = lInstructor == null ? (Cols - 1) / 2d : lInstructor.X + (lInstructor.W - 1) / 2d;
            var lIy = lInstructor == null ? -1d : lInstructor.Y + (lInstructor.H - 1) / 2d;
            // Sorts by row distance, then by column distance, then by X. For example, with a
            // reference X of 5.5, spots at X 5 and X 6 are equally near and X 5 comes first.
            var lOrdered = BookableSpots.OrderBy(s => Math.Abs(s.Y - lIy)).ThenBy(s => Math.Abs(s.X - lIx)).ThenBy(s => s.X).ToList();
            // by number: spots in the order of their numbers, unnumbered ones last in distance order
            if (aOrder == SpotFillOrder.NumberSequence) { return lOrdered.OrderBy(s => int.TryParse(s.Number, out int n) ? n : int.MaxValue).ToList(); }
            // Every value other than NumberSequence and Spread returns the plain distance order.
            if (aOrder != SpotFillOrder.Spread) { return lOrdered; }
            // spread: every other seat of every other row first, then the remaining rows, then the skipped seats
            var lPrimary = new List<FloorPlanElement>();
            var lSecondary = new List<FloorPlanElement>();
            // Groups are formed by row distance, so rows equally far above and below an instructor
            // merge into one group.
            foreach (var lRow in lOrdered.GroupBy(s => Math.Abs(s.Y - lIy)))
            {
                var lIndex = 0;
                // Within a group, seats alternate by X: X 0, 1, 2 and 3 send 0 and 2 to primary
                // and 1 and 3 to secondary.
                foreach (var lSpot in lRow.OrderBy(s => s.X)) { (lIndex++ % 2 == 0 ? lPrimary : lSecondary).Add(lSpot); }
            }
            var lRows = lPrimary.GroupBy(s => Math.Abs(s.Y - lIy)).ToList();
            // Groups keep their distance order. With primary groups at distances 1, 2 and 3, the
            // result is groups 1 and 3, then group 2, then all skipped seats in their row order.
            return lRows.Where((g, i) => i % 2 == 0).SelectMany(g => g).Concat(lRows.Where((g, i) => i % 2 == 1).SelectMany(g => g)).Concat(lSecondary).ToList();
        }

        public int NextElementId()
        {
            // Gives max id plus one, so gaps are never reused. An empty plan starts at 1.
            return Elements.Count == 0 ? 1 : Elements.Max(e => e.Id) + 1;
        }

        // the equipment the plan was made for: the most seats of one type+name combination.
        // Derived, not stored; null without seats.
        [JsonIgnore]
        public FloorPlanElement DominantSpot => Spots
            .GroupBy(s => (string.IsNullOrEmpty(s.TypeKey) ? FloorPlanEquipment.Bike : s.TypeKey) + "|" + (s.TypeName ?? string.Empty).Trim().ToLowerInvariant())
            .OrderByDescending(g => g.Count())
            .Select(g => g.First())
            .FirstOrDefault();
    }

    /// <summary>
    /// Defaults describe an active, online, one-cell standard spot.
    /// </summary>
    public class FloorPlanElement
    {
        public int Id { get; set; }
        public string Kind { get; set; } = "spot";
        public int X { get; set; }
        public int Y { get; set; }
        public int W { get; set; } = 1;
        public int H { get; set; } = 1;
        public int Rotation { get; set; }
        public string Number { get; set; }
        public string SpotType { get; set; } = "standard";
        public string Status { get; set; } = "active";
        public bool Online { get; set; } = true;
        public string Note { get; set; }
        public string Label { get; set; }
        public string TypeKey { get; set; }
        public string TypeName { get; set; }
        public string Zone { get; set; }
        public string Icon { get; set; }
        public string Text { get; set; }

        [JsonIgnore]
        public bool IsBookable => Kind == "spot" && Status == "active";
        [JsonIgnore]
        public bool IsPremium => SpotType == "premium";
        [JsonIgnore]
        public string DisplayName => Kind == "spot" ? Number : Text ?? Icon ?? Kind;
    }

    public class FloorPlanRecord
    {
        public int FloorPlanId { get; set; }
        public int OwnerId { get; set; }
        public int RoomId { get; set; }
        public string RoomName { get; set; }
        public string Name { get; set; }
        public SpotFillOrder FillOrder { get; set; }
        public string DraftLayout { get; set; }
        public int DraftRevision { get; set; }
        public int? CurrentVersionId { get; set; }
        public int? CurrentVersionNo { get; set; }
        public int CurrentSpotCount { get; set; }
        public DateTime? PublishedOn { get; set; }
        public bool Archived { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? ChangedOn { get; set; }
        public string ChangedBy { get; set; }

        // the latest save is not published yet
        public bool HasUnpublishedChanges { get; set; }
    }

    public class FloorPlanVersionRecord
    {
        public int VersionId { get; set; }
        public int FloorPlanId { get; set; }
        public int VersionNo { get; set; }
        public string Layout { get; set; }
        public int SpotCount { get; set; }
        public DateTime PublishedOn { get; set; }
        public string PublishedBy { get; set; }

        private FloorPlanLayout mParsed;
        [JsonIgnore]
        public FloorPlanLayout Parsed => mParsed ?? (mParsed = FloorPlanLayout.Parse(Layout));
    }

    // spot settings of a class session: the mode, the label and how capacity and changes are handled.
    public class ActivitySpotSettings
    {
        public string SetId { get; set; }
        public SpotMode Mode { get; set; }
        public string SpotLabel { get; set; }

        // label in other languages for the member booking view; falls back on the single text
        public System.Collections.Generic.Dictionary<string, string> SpotLabelTranslations { get; set; } = new System.Collections.Generic.Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public string LabelFor(string aLanguageId)
        {
            // Trims and lowercases the id before the lookup. A missing, null or whitespace
            // translation falls back to SpotLabel.
            if (!string.IsNullOrEmpty(aLanguageId) && SpotLabelTranslations != null && SpotLabelTranslations.TryGetValue(aLanguageId.Trim().ToLowerInvariant(), out var lText) && !string.IsNullOrWhiteSpace(lText)) { return lText; }
            return SpotLabel;
        }

        public bool CapacityFollowsPlan { get; set; } = true;
        public int ChangeUntilMinutes { get; set; } = 15;

        /// <summary>
        /// Any mode other than Off counts as on.
        /// </summary>
        public bool IsOn => Mode != SpotMode.Off;

        public static ActivitySpotSettings Off(string aSetId) => new ActivitySpotSettings { SetId = aSetId, Mode = SpotMode.Off };
    }

    // seat state of a class session (stcalspot)
    public class CalendarSpotRow
    {
        public int CalId { get; set; }
        public int ElementId { get; set; }
        public SpotRowState State { get; set; }
        public int? MemberId { get; set; }
        public int? ReservationId { get; set; }
        public int? VersionId { get; set; }
        public string SpotNumber { get; set; }
        public DateTime? HoldExpiresOn { get; set; }
        // how the reserved seat reached the member (stcalspot.assignedby)
        public SpotAssignedBy? AssignedBy { get; set; }
        public DateTime AssignedOn { get; set; }
    }

    public class ReservationSpotInfo
    {
        public int ReservationId { get; set; }
        public int CalId { get; set; }
        public List<int> ElementIds { get; set; } = new List<int>();
        public List<string> Numbers { get; set; } = new List<string>();
        /// <summary>
        /// For example, numbers "3" and "7" give "3, 7", and an empty list gives an empty string.
        /// </summary>
        public string NumberText => string.Join(", ", Numbers);
        public string Label { get; set; }
    }

    // everything needed to book and show a class session; all together or absent
    public class SpotContext
    {
        public CalendarItem CalendarItem { get; set; }
        public ActivitySpotSettings Settings { get; set; }
        public FloorPlanRecord FloorPlan { get; set; }
        public FloorPlanVersionRecord Version { get; set; }
        /// <summary>
        /// Layout and Capacity dereference Version and CalendarItem, so both must be set before
        /// use.
        /// </summary>
        public FloorPlanLayout Layout => Version.Parsed;

        // capacity: at most min(bookable plan seats, configured capacity of the class)
        public int Capacity => Math.Min(Layout.BookableSpots.Count(), CalendarItem.MaxReservations);
        /// <summary>
        /// Uses front-first order regardless of the plan's own FillOrder. A negative capacity takes
        /// no seats, and each access builds a new set.
        /// </summary>
        public HashSet<int> SpotsInCapacity => new HashSet<int>(Layout.FillOrder(SpotFillOrder.FrontFirst).Take(Math.Max(0, Capacity)).Select(s => s.Id));
    }

    // map for a member, live re-read at every load
    public class SpotMapModel
    {
        public int CalendarItemId { get; set; }
        public SpotMode Mode { get; set; }
        public string SpotLabel { get; set; }
        public int VersionId { get; set; }
        // room and floor plan of the class
        public int RoomId { get; set; }
        public int FloorPlanId { get; set; }
        public string RoomName { get; set; }
        public string InstructorName { get; set; }
        public string InstructorFullName { get; set; }
        public int PlanSpotCount { get; set; }
        public int ClassSpotCount { get; set; }
        public int Cols { get; set; }
        public int Rows { get; set; }
        public int FreeCount { get; set; }
        public string MyNumbers { get; set; }
        // own booking and the other participants of the class
        public int? MyReservationId { get; set; }
        public List<SpotParticipantModel> Participants { get; set; }
        public List<SpotParticipantModel> Waitlist { get; set; }
        public List<SpotMapElementModel> Elements { get; set; } = new List<SpotMapElementModel>();
        public List<int> MyElementIds { get; set; } = new List<int>();
        // own hold not yet converted
        public int? HeldElementId { get; set; }
        public DateTime? HoldExpiresOn { get; set; }
        public int HoldSeconds { get; set; }
        // own usual spot and whether the seat can still be changed
        public int? UsualElementId { get; set; }
        public string UsualNumber { get; set; }
        public DateTime ChangeUntil { get; set; }
        public bool CanChange { get; set; }
        public string ETag { get; set; }
    }

    public class SpotParticipantModel
    {
        public int ReservationId { get; set; }
        public int MemberId { get; set; }
        public string Name { get; set; }
        public string FirstName { get; set; }
        public string Initials { get; set; }
        // hash of the member avatar
        public string ImageHash { get; set; }
        /// <summary>
        /// Defaults to one seat per reservation, while ElementIds and Numbers hold the seats
        /// actually assigned.
        /// </summary>
        public int Quantity { get; set; } = 1;
        public List<int> ElementIds { get; set; } = new List<int>();
        public List<string> Numbers { get; set; } = new List<string>();
        public bool Present { get; set; }
        public DateTime? BookedOn { get; set; }
        public bool ByStaff { get; set; }
    }

    // seat of a reservation
    public class SpotAssignment
    {
        public int ReservationId { get; set; }
        public int ElementId { get; set; }
        public string Number { get; set; }
    }

    public class SpotMapElementModel
    {
        public int Id { get; set; }
        public string Kind { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public int W { get; set; }
        public int H { get; set; }
        public int Rotation { get; set; }
        public string Number { get; set; }
        public string Label { get; set; }
        public bool Online { get; set; } = true;
        public string SpotType { get; set; }
        public string Icon { get; set; }
        public string Text { get; set; }
        public SpotState State { get; set; }
        public bool IsMine { get; set; }
        public int? MemberId { get; set; }
        public string MemberName { get; set; }
        public string MemberShortName { get; set; }
        public string Note { get; set; }
        public string TypeKey { get; set; }
        public string TypeName { get; set; }
        public string Zone { get; set; }
        public string MemberInitials { get; set; }
        public string MemberFirstName { get; set; }
        // hash of the member avatar
        public string MemberImageHash { get; set; }
        public int? ReservationId { get; set; }
        public bool? Present { get; set; }
    }

    // answer of a map action
    public class SpotHoldResult
    {
        public bool Success { get; set; }
        public string ErrorType { get; set; }
        public string Message { get; set; }
        public int ElementId { get; set; }
        public string Number { get; set; }
        public DateTime? ExpiresOn { get; set; }
        public int HoldSeconds { get; set; }
    }
}
