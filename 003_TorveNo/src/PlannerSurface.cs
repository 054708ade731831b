/*
 * Custom-drawn WPF planner that lays out, paints and edits reservation blocks, shift bands and
 * captions in day, week, month and scheduler views, and acts as its own IScrollInfo. Callers push
 * state in through SetFrame, SetResources and SetData, which only store it and invalidate arrange
 * and render. ArrangeOverride then runs Layout to build columns, slot sizes and the scroll extent,
 * and OnRender sends the pass to the renderer for the current view, which records every drawn
 * block rectangle in _hits. The mouse handlers turn pointer positions into block selection, range
 * selection, move and resize drags and pick-mode choices, using those recorded rectangles and
 * CellAt. Results go out through events such as SelectionChanged and BlockMoved. Hit testing
 * depends on the most recent render pass, and every screen coordinate subtracts the scroll offsets
 * _hOffset and _vOffset.
 */
namespace TorveNo
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Threading;
    using Drabezo.TorveNo.BusinessLayer;
    using Colors = System.Windows.Media.Colors;

    public sealed class PlannerSurface : FrameworkElement, IScrollInfo
    {
        /// <summary>
        /// Focusable lets the Focus() calls in the mouse-down handlers take keyboard focus; the
        /// focus rectangle is switched off and all drawing is clipped to the element bounds.
        /// </summary>
        public PlannerSurface()
        {
            Focusable = true;
            FocusVisualStyle = null;
            ClipToBounds = true;
            SnapsToDevicePixels = true;
        }
        
        /// <summary>
        /// Used as the ghost's subtitle in DrawLookCard during a copy drag, in place of the look's
        /// own subtext.
        /// </summary>
        public string DragCopyText { get; set; } = "+";
        
        /// <summary>
        /// Minutes a pick selection spans when an empty cell is clicked in pick mode; PickClick and
        /// DrawPickHover use the larger of this and Resolution, so with Resolution 15 a click at
        /// 10:00 selects 10:00–11:00.
        /// </summary>
        public int PickDuration { get; set; } = 60;
        
        /// <summary>
        /// Second line drawn inside the pick frame by DrawPick, only when it is not empty and the
        /// frame is more than 30 px tall.
        /// </summary>
        public string PickText { get; set; } = string.Empty;
        
        /// <summary>
        /// Tag drawn on a pick slot by DrawSlot while its Booked count is below MaxItems; FullText
        /// is drawn once the slot is full.
        /// </summary>
        public string FreeText { get; set; } = "Vrij";
        
        public string FullText { get; set; } = "Volzet";

        // ---- colours ----------------------------------------------------

        private struct Palette
        {
            /// <summary>
            /// Colours for one render pass; OnRender builds one through Colours() and hands it to
            /// every draw method, so a theme change shows on the next repaint.
            /// </summary>
            public Color Work, Free, Line, LineSoft, Label, LabelText, LabelSoft,
                         Header, Select, Today, NowLine, Background, Hour, Half,
                         ColSep, HatchA, HatchB, ResHeader, TimeText, TimeSoft, ResText,
                         ResSep, DaySep;
        }

        /// <summary>
        /// Chooses the dark or light set from the weighted luminance (0.299 R + 0.587 G + 0.114 B)
        /// of the "Surface" resource brush; a grey below 128 counts as dark, e.g. a surface of
        /// 48,48,48 gives grey 48 and the dark set.
        /// </summary>
        private Palette Colours()
        {
            bool lDark = false;
            SolidColorBrush lSurface = TryFindResource("Surface") as SolidColorBrush;
            if (lSurface != null)
            {
                double lGrey = 0.299 * lSurface.Color.R + 0.587 * lSurface.Color.G + 0.114 * lSurface.Color.B;
                lDark = lGrey < 128;
            }
            if (lDark)
            {
                return new Palette
                {
                    Work = Color.FromRgb(0x1E, 0x20, 0x26),
                    Free = Color.FromRgb(0x17, 0x19, 0x1F),
                    Line = Color.FromRgb(0x3A, 0x3E, 0x47),
                    LineSoft = Color.FromRgb(0x2A, 0x2D, 0x34),
                    Label = Color.FromRgb(0x23, 0x26, 0x2D),
                    LabelText = Color.FromRgb(0xE6, 0xE7, 0xEA),
                    LabelSoft = Color.FromRgb(0x77, 0x7A, 0x82),
                    Header = Color.FromRgb(0x23, 0x26, 0x2D),
                    Select = Color.FromArgb(0x5A, 0x70, 0x8D, 0xF7),
                    Today = Color.FromRgb(0x70, 0x8D, 0xF7),
                    NowLine = Color.FromRgb(0xE0, 0x6C, 0x68),
                    Background = Color.FromRgb(0x1E, 0x20, 0x26),
                    Hour = Color.FromRgb(0x3A, 0x3E, 0x47),
                    Half = Color.FromRgb(0x26, 0x29, 0x2F),
                    ColSep = Color.FromRgb(0x2B, 0x2E, 0x35),
                    ResSep = Color.FromRgb(0x28, 0x2B, 0x31),
                    DaySep = Color.FromRgb(0x5A, 0x5F, 0x6A),
                    HatchA = Color.FromRgb(0x1C, 0x1E, 0x24),
                    HatchB = Color.FromRgb(0x20, 0x22, 0x28),
                    ResHeader = Color.FromRgb(0x23, 0x26, 0x2D),
                    TimeText = Color.FromRgb(0xAB, 0xAE, 0xB4),
                    TimeSoft = Color.FromRgb(0x77, 0x7A, 0x82),
                    ResText = Color.FromRgb(0xB4, 0xB7, 0xBD),
                };
            }
            // The light set is also returned when the "Surface" resource is missing or is not a
            // SolidColorBrush.
            return new Palette
            {
                Work = Colors.White,
                Free = Color.FromRgb(0xEE, 0xF0, 0xF3),
                Line = Color.FromRgb(0xC3, 0xC8, 0xCD),
                LineSoft = Color.FromRgb(0xE2, 0xE5, 0xE9),
                Label = Color.FromRgb(0xF2, 0xF4, 0xF6),
                LabelText = Color.FromRgb(0x1E, 0x23, 0x29),
                LabelSoft = Color.FromRgb(0xA5, 0xAA, 0xAF),
                Header = Color.FromRgb(0xF2, 0xF4, 0xF6),
                Select = Color.FromArgb(0x46, 0x00, 0x78, 0xD7),
                Today = Color.FromRgb(0x00, 0x66, 0xCC),
                NowLine = Color.FromRgb(0xD3, 0x2F, 0x2F),
                Background = Colors.White,
                Hour = Color.FromRgb(0xD9, 0xDE, 0xE4),
                Half = Color.FromRgb(0xF2, 0xF4, 0xF7),
                ColSep = Color.FromRgb(0xEC, 0xEF, 0xF2),
                ResSep = Color.FromRgb(0xF0, 0xF2, 0xF5),
                DaySep = Color.FromRgb(0x8C, 0x93, 0x9B),
                HatchA = Color.FromRgb(0xFA, 0xFB, 0xFC),
                HatchB = Color.FromRgb(0xF5, 0xF6, 0xF8),
                ResHeader = Color.FromRgb(0xF8, 0xFA, 0xFC),
                TimeText = Color.FromRgb(0x52, 0x60, 0x6D),
                TimeSoft = Color.FromRgb(0x9A, 0xA5, 0xB1),
                ResText = Color.FromRgb(0x4A, 0x55, 0x63),
            };
        }

        // ---- layout state ----------------------------------------------

        private const double HourH = 64;
        /// <summary>
        /// Minimum slot height in day and week layouts and the height of an all-day card.
        /// </summary>
        private const double ExeSlotH = 19;
        /// <summary>
        /// Width of the time-label gutter on the left of day and week views; ColX adds it to every
        /// column offset.
        /// </summary>
        private const double HoursW = 62;
        /// <summary>
        /// Height of the day-label row; it is also the width reserved for the dot plus gap in
        /// DrawResourceLabel and the assumed text height for centring in DrawLookCard.
        /// </summary>
        private const double DayLabelH = 32;
        /// <summary>
        /// Height of the resource bar under the day labels, and the minimum row height of the
        /// non-roster scheduler.
        /// </summary>
        private const double ResBarH = 44;
        /// <summary>
        /// Extra text inset on a selected card's first or last segment, so text clears the 6 px
        /// selection bar.
        /// </summary>
        private const double Marker = 6;
        private const double Corner = 4;
        /// <summary>
        /// Width of the coloured strip on a card's left edge (loud strip, busy strip, look stripe).
        /// </summary>
        private const double Strip = 4;
        private const double CardPad = 5;
        private const double CardPadRight = 4;
        private const double CardInset = 3;
        /// <summary>
        /// Vertical pitch of one all-day lane; Layout sets the all-day band to lanes × 22 + 4.
        /// </summary>
        private const double AllDayLaneH = 22;
        /// <summary>
        /// Height of the weekday header in month view; also used as the offset of the first event
        /// line in a month cell, the size of a small chip image and the date row of the scheduler
        /// header.
        /// </summary>
        private const double MonthHeaderH = 24;
        /// <summary>
        /// Pitch of event lines in a month cell; also used as the chip radius and as a spacing
        /// value in the slot and pick drawings.
        /// </summary>
        private const double MonthLineH = 18;
        /// <summary>
        /// Height of the scheduler's top header band; rows start below it.
        /// </summary>
        private const double SchedHeaderH = 50;
        /// <summary>
        /// Distance in pixels from a card edge within which a press starts a resize instead of a
        /// move.
        /// </summary>
        private const double EdgeGrip = 5;
        
        /// <summary>
        /// Accent for the roster look: selection ring, ghost outline, resize grips and the copy
        /// badge in DrawLookCard.
        /// </summary>
        private static readonly Color RosterAccent = Color.FromRgb(0x15, 0x65, 0xC0);
        
        ///<summary>
        ///Kleuren voor de resourcekoppen — initialen + kleur.
        ///</summary>
        private static readonly Color[] HeaderColours = new[]
        {
            Color.FromRgb(0x00, 0x89, 0x7B), Color.FromRgb(0xEF, 0x6C, 0x00), Color.FromRgb(0x6D, 0x4C, 0x41), Color.FromRgb(0x5E, 0x35, 0xB1),
            Color.FromRgb(0x15, 0x65, 0xC0), Color.FromRgb(0xC6, 0x28, 0x28), Color.FromRgb(0x2E, 0x7D, 0x32), Color.FromRgb(0xAD, 0x14, 0x57)
        };
        
        ///<summary>Vrije plaats — achtergrond / rand / balk.</summary>
        private static readonly Color SlotBack = Color.FromRgb(0xF3, 0xEE, 0xFC);
        
        /// <summary>
        /// Border of a pick slot when the pointer is not over it; a hovered slot is outlined in
        /// Pick at 1.5 px.
        /// </summary>
        private static readonly Color SlotBorder = Color.FromRgb(0xD6, 0xC7, 0xF5);
        
        /// <summary>
        /// Four-pixel bar on the left edge of a pick slot.
        /// </summary>
        private static readonly Color SlotBar = Color.FromRgb(0x7E, 0x57, 0xC2);
        
        ///<summary>Keuzekader — achtergrond / balk.</summary>
        private static readonly Color Pick = Color.FromRgb(0x15, 0x65, 0xC0);
        
        /// <summary>
        /// Four-pixel bar on the left edge of the pick frame drawn by DrawPick.
        /// </summary>
        private static readonly Color PickBar = Color.FromRgb(0x0D, 0x47, 0xA1);
        
        /// <summary>
        /// The system highlight colour at alpha 0x32, frozen once and shared; drawn over the
        /// hovered card in DrawCard and DrawMonthLine.
        /// </summary>
        private static readonly Brush HoverBrush = Freeze(new SolidColorBrush(
            Color.FromArgb(0x32, SystemColors.HighlightColor.R, SystemColors.HighlightColor.G, SystemColors.HighlightColor.B)));
        
        /// <summary>Linker veldbreedte in de roosterlook.</summary>
        public double RosterLeftWidth { get; set; } = 300;

        /// <summary>
        /// Width of the scheduler's left label column: RosterLeftWidth in the roster look,
        /// otherwise 180. The hit tests use it too, so toggling RosterLook moves the clickable
        /// boundary.
        /// </summary>
        private double LeftW => RosterLook ? RosterLeftWidth : 180;
        /// <summary>
        /// Height of one Resolution slot in day and week views; Layout recomputes it, so 16 only
        /// holds until the first arrange.
        /// </summary>
        private double SlotH = 16;
        
        /// <summary>
        /// Switches the scheduler to the roster look: look cards, hour-only lines, fixed 76 px
        /// rows, Shift as an additive key and Ctrl-drag as copy.
        /// </summary>
        public bool RosterLook { get; set; }
        
        ///<summary>Laatste drop was een kopie.</summary>
        public bool LastDropWasCopy { get; private set; }
        
        ///<summary>Ctrl+klik op een blok in de roosterlook — bij mouse-up omdraaien als er niet gesleept is.</summary>
        private bool _toggleOnUp;
        /// <summary>
        /// Armed by SetFrame when ScrollToFirstShift is on, so that the next SetData, which brings
        /// the shifts ScrollTarget reads, requests the scroll to work again.
        /// </summary>
        private bool _scrollOnData;
        
        ///<summary>
        ///Sleeplabel naast het te slepen blok in de roosterlook.
        ///</summary>
        public Func<DateTime, DateTime, string>? DragLabel { get; set; }
        
        ///<summary>Koptekst boven de resources in de linker schema-kolom.</summary>
        public string ResourceHeaderText { get; set; } = string.Empty;

        /// <summary>
        /// Resource rows, ordered top to bottom.
        /// </summary>
        private readonly List<PlannerResource> _resources = new List<PlannerResource>();
        /// <summary>
        /// Live read-only view of the resource list; a position in it is the resource number that
        /// blocks, shifts, captions and columns refer to.
        /// </summary>
        public IReadOnlyList<PlannerResource> PlannerResources { get => _resources; }

        /// <summary>
        /// Reservation blocks.
        /// </summary>
        private readonly List<PlannerBlock> _blocks = new List<PlannerBlock>();
        /// <summary>
        /// Live read-only view; the blocks' Selected flags can still be changed through it.
        /// </summary>
        public IReadOnlyList<PlannerBlock> Blocks { get => _blocks; }

        /// <summary>
        /// Schedule shifts. Drawn behind the reservations,
        /// tinted with the shift colour, and used to decide which part of the
        /// day is work and which part is free.
        /// </summary>
        private readonly List<PlannerShiftBand> _shifts = new List<PlannerShiftBand>();

        /// <summary>
        /// Schedule captions.
        /// </summary>
        private readonly List<PlannerCaption> _captions = new List<PlannerCaption>();

        /// <summary>
        /// Set only by SetData; when true, WorkBands paints the resource's shifts and ScrollTarget
        /// may start at the earliest shift.
        /// </summary>
        public bool UseShiftBands { get; private set; }

        /// <summary>Blocks can be moved and resized.</summary>
        public bool CanEdit { get; set; }

        /// <summary>
        /// Shift bands in the plain work colour instead of the shift colour.
        /// </summary>
        public bool PlainShiftBands { get; set; }

        /// <summary>
        /// Makes DrawCard put a bold "HH:mm – HH:mm" line first on timed cards in day and week
        /// views; all-day, month and scheduler cards are not affected.
        /// </summary>
        public bool ShowBlockTime { get; set; }

        /// <summary>The scroll starts at the earliest shift rather than at the start of work.</summary>
        public bool ScrollToFirstShift { get; set; }

        /// <summary>
        /// Hour ScrollTarget falls back to when the computed start is at or before midnight.
        /// </summary>
        public double? DefaultScrollHour { get; set; }

        /// <summary>
        /// Lățimea minimă per coloană în day / week-view.
        /// </summary>
        public double MinColumnWidth { get; set; }

        /// <summary>
        /// Changed only through SetFrame, which also resets the horizontal scroll when the view
        /// differs.
        /// </summary>
        public PlannerView View { get; private set; } = PlannerView.Day;

        /// <summary>First date shown: the day, the week's Monday, or month start.</summary>
        public DateTime FirstDate { get; private set; } = DateTime.Today;

        /// <summary>
        /// Minutes per grid slot; SetFrame keeps it at least 1, so the divisions in SlotsPerDay,
        /// DayYOf, SchedX and CellAt never divide by zero.
        /// </summary>
        public int Resolution { get; private set; } = 15;
        /// <summary>
        /// When WorkEnd is not after WorkBegin, WorkBands and SchedulerSpan run the work time to
        /// midnight instead.
        /// </summary>
        public TimeSpan WorkBegin { get; private set; } = TimeSpan.FromHours(8);
        public TimeSpan WorkEnd { get; private set; } = TimeSpan.FromHours(22);
        /// <summary>
        /// Number of week rows in month view; SetFrame keeps it at least 1.
        /// </summary>
        public int Weeks { get; private set; } = 5;
        /// <summary>
        /// Text of the pill drawn beside today's date in DrawDayLabel.
        /// </summary>
        public string TodayText { get; set; } = "Vandaag";

        /// <summary>
        /// Selected time range; SelectRange keeps SelectedEnd after SelectedStart.
        /// </summary>
        public DateTime SelectedStart { get; private set; } = DateTime.Today;
        public DateTime SelectedEnd { get; private set; } = DateTime.Today.AddHours(1);

        /// <summary>
        /// Resource of the selected range.
        /// </summary>
        public int SelectedResource { get; private set; }

        /// <summary>
        /// Evaluated lazily, so enumerating it after the selection changes reflects the new flags.
        /// </summary>
        public IEnumerable<PlannerBlock> SelectedBlocks
        {
            get { return _blocks.Where(b => b.Selected); }
        }

        /// <summary>Number of days the current view shows.</summary>
        public int VisibleDays
        {
            // Day and scheduler views both count one day; month counts Weeks × 7, e.g. 35 for five
            // weeks.
            get
            {
                if (View == PlannerView.Week)
                {
                    return 7;
                }
                if (View == PlannerView.Month)
                {
                    return Weeks * 7;
                }
                return 1;
            }
        }

        /// <summary>
        /// Mark a selected range from outside the surface, the same way a
        /// drag across cells sets it.
        /// </summary>
        public void SelectRange(DateTime aStart, DateTime aEnd, int aResource)
        {
            // Sets the range without checking it against the view; the highlight appears only
            // where a column or row matches the range's start date and resource.
            SelectedStart = aStart;
            // An end that is not after the start becomes one grid slot long, e.g. 09:00–09:00 with
            // Resolution 15 turns into 09:00–09:15.
            SelectedEnd = aEnd > aStart ? aEnd : aStart.AddMinutes(Resolution);
            SelectedResource = aResource;
            InvalidateVisual();
            // Raised even when the range did not change, so handlers must tolerate repeats.
            SelectionChanged?.Invoke();
        }

        /// <summary>
        /// Select every block in the visible period, for mass operations
        /// such as cancelling appointments.
        /// </summary>
        public void SelectAll()
        {
            // Every block's flag is overwritten: a block is selected only if its start lies in
            // [FirstDate, FirstDate + VisibleDays) on a visible resource, so blocks that only
            // overlap the period from before it end up deselected.
            var lFirst = FirstDate;
            var lLast = FirstDate.AddDays(VisibleDays);
            foreach (var lB in _blocks)
            {
                lB.Selected = lB.Start >= lFirst && lB.Start < lLast && IsVisibleResource(lB.Resource);
            }
            InvalidateVisual();
            SelectionChanged?.Invoke();
        }

        /// <summary>
        /// Deselect every block without firing SelectionChanged.
        /// </summary>
        public void ClearBlockSelection()
        {
            // Only block flags change; the selected time range stays as it is.
            foreach (var lB in _blocks)
            {
                lB.Selected = false;
            }
            InvalidateVisual();
        }

        /// <summary>
        /// Raised with the block on a double-click of a block, after its selection has been
        /// updated.
        /// </summary>
        public event Action<PlannerBlock>? BlockOpen;
        /// <summary>
        /// Raised after a double-click on an empty cell, once the range to add has been set through
        /// SelectRange.
        /// </summary>
        public event Action? AddRequested;
        /// <summary>
        /// Raised on drop with the block, new start, new end, new resource and a flag that is true
        /// for a resize and false for a move.
        /// </summary>
        public event Action<PlannerBlock, DateTime, DateTime, int, bool>? BlockMoved;
        /// <summary>
        /// Raised after a right-click in the body, with the block under the pointer or null for an
        /// empty cell.
        /// </summary>
        public event Action<PlannerBlock?>? ContextRequested;
        /// <summary>
        /// Raised by a left or right click in the resource header area.
        /// </summary>
        public event Action? ResourceMenuRequested;
        public event Action? SelectionChanged;

        /// <summary>Set the view parameters. Resources are kept over a change.</summary>
        public void SetFrame(PlannerView aView, DateTime aFirstDate, int aResolution,
                             TimeSpan aWorkBegin, TimeSpan aWorkEnd, int aWeeks,
                             bool aScrollToWork)
        {
            // The view change is detected before View is overwritten; FirstDate is truncated to a
            // date, and Resolution and Weeks are kept at least 1.
            bool lNewView = View != aView;
            View = aView;
            FirstDate = aFirstDate.Date;
            Resolution = Math.Max(1, aResolution);
            WorkBegin = aWorkBegin;
            WorkEnd = aWorkEnd;
            Weeks = Math.Max(1, aWeeks);
            // The horizontal offset is reset because each view has a different extent width.
            if (lNewView)
            {
                _hOffset = 0;
            }
            // The scroll is only requested here; ArrangeOverride applies it once Layout has
            // produced SlotH.
            if (aScrollToWork || lNewView)
            {
                _scrollToWork = true;
                // With ScrollToFirstShift the scroll is also repeated after the next SetData,
                // because the shift starts are only known then.
                _scrollOnData = ScrollToFirstShift;
            }
            InvalidateArrange();
            InvalidateVisual();
        }

        public void SetResources(IEnumerable<PlannerResource> aResources)
        {
            // Blocks keep their integer Resource, so the new list must use the same order for them
            // to land on the intended rows and columns.
            _resources.Clear();
            _resources.AddRange(aResources);
            InvalidateArrange();
            InvalidateVisual();
        }

        /// <summary>Replace all blocks, shifts and captions, preserving the selection.</summary>
        public void SetData(IEnumerable<PlannerBlock> aBlocks, IEnumerable<PlannerShiftBand> aShifts,
                            IEnumerable<PlannerCaption> aCaptions, bool aUseShiftBands)
        {
            // Remembers the selection by KeyOf: blocks that yield no key cannot be restored. For
            // example a selected block whose Item has Id 42 gives "C42", and a new block with the
            // same item is selected again.
            var lSelected = new HashSet<object>(_blocks.Where(b => b.Selected).Select(KeyOf).Where(k => k != null)!);
            _blocks.Clear();
            // aBlocks must not be null, since List.AddRange throws on null; shifts and captions
            // may be null.
            _blocks.AddRange(aBlocks);
            foreach (var lB in _blocks)
            {
                lB.Selected = lSelected.Contains(KeyOf(lB));
            }
            _shifts.Clear();
            if (aShifts != null) _shifts.AddRange(aShifts);
            _captions.Clear();
            if (aCaptions != null) _captions.AddRange(aCaptions);
            UseShiftBands = aUseShiftBands;
            // One-shot: the flag set by SetFrame is consumed by the first data load that follows.
            if (_scrollOnData)
            {
                _scrollOnData = false;
                _scrollToWork = true;
            }
            InvalidateArrange();
            InvalidateVisual();
        }

        /// <summary>
        /// Ora la care derularea pleacă — cea mai timpurie schimbare din afișarea curentă,
        /// cu marginea de jumătate de oră. La miezul nopții se folosește <see cref="DefaultScrollHour"/>.
        /// </summary>
        private TimeSpan ScrollTarget()
        {
            // Starts from WorkBegin; with ScrollToFirstShift and shift bands it takes the earliest
            // shift start on FirstDate (week: the seven days from FirstDate). For example shifts
            // at 07:15 and 09:00 give 07:15, and the half-hour margin makes it 06:45.
            var lBegin = WorkBegin;
            if (ScrollToFirstShift && UseShiftBands)
            {
                // Only Week looks at seven days; month and scheduler views take shifts from
                // FirstDate alone.
                var lStarts = _shifts.Where(s => s.Start >= FirstDate
                    && s.Start < FirstDate.AddDays(View == PlannerView.Week ? 7 : 1)).Select(s => s.Start.TimeOfDay).ToList();
                if (lStarts.Count > 0) lBegin = lStarts.Min();
            }
            // A start of 00:00 is replaced by DefaultScrollHour when one is set; otherwise the
            // scroll stays at the top.
            if (lBegin <= TimeSpan.Zero && DefaultScrollHour.HasValue)
            {
                lBegin = TimeSpan.FromHours(DefaultScrollHour.Value);
            }
            // The 30-minute margin also applies to WorkBegin when no shift was found, and is
            // skipped below 00:30, e.g. 00:20 stays 00:20.
            if (ScrollToFirstShift && lBegin >= TimeSpan.FromMinutes(30))
            {
                lBegin = lBegin - TimeSpan.FromMinutes(30);
            }
            return lBegin;
        }

        /// <summary>
        /// Key of a block between refreshes, for restoring the selection. A
        /// block goes by its own key, an item by the item's id, and a sale
        /// step or calendar item by its id.
        /// </summary>
        private static object? KeyOf(PlannerBlock aBlock)
        {
            // An explicit Key wins; the letter prefixes keep ids of different kinds apart, so an
            // item with Id 7 ("C7") and a sale step with Id 7 ("S7") never match. Null means the
            // selection is not carried over.
            if (aBlock.Key != null) return aBlock.Key;
            if (aBlock.Item != null) return "C" + aBlock.Item.Id;
            if (aBlock.Feed?.Source is Drabezo.TorveNo.BusinessLayer.Sales.SaleStep lStep) return "S" + lStep.Id;
            if (aBlock.Feed?.Source is Drabezo.TorveNo.BusinessLayer.Sales.CalendarItem lCal) return "A" + lCal.Id;
            return null;
        }

        public void Refresh()
        {
            // Repaint only; no re-layout happens, so changes to resources or frame need the
            // setters instead.
            InvalidateVisual();
        }

        #region Layout

        /// <summary>
        /// One day-by-resource column of the day and week views, built by Layout.
        /// </summary>
        private sealed class Column
        {
            public DateTime Date;
            public int Resource;      // -1 = no resource bar
            /// <summary>
            /// Offset from the left edge of the column area, before the gutter and scrolling; ColX
            /// turns it into a screen X.
            /// </summary>
            public double X;
            public double W;
            /// <summary>
            /// First column of its date; day separators and day labels are drawn only at these
            /// columns.
            /// </summary>
            public bool FirstOfDay;
        }

        /// <summary>
        /// Rebuilt by Layout; it stays empty in month and scheduler views, so column-based drawing
        /// and lookups do nothing there.
        /// </summary>
        private List<Column> _cols = new List<Column>();
        /// <summary>
        /// Indices of visible resources, in list order; when resources exist but none is visible,
        /// resource 0 is shown on its own.
        /// </summary>
        private List<int> _visibleRes = new List<int>();
        /// <summary>
        /// Per-view sizes computed by Layout: _colW for day and week, _slotW and _rowH for the
        /// scheduler, the month cell sizes for month view.
        /// </summary>
        private double _colW;
        private double _headerH;
        private double _allDayH;
        private double _slotW;
        private double _rowH;
        private double _monthCellW;
        private double _monthCellH;
        private int _allDayLanes;
        /// <summary>
        /// Content size and visible size reported to the ScrollViewer through the IScrollInfo
        /// properties.
        /// </summary>
        private Size _extent;
        private Size _viewport;
        /// <summary>
        /// Scroll offsets in pixels, kept in [0, extent − viewport] by ClampOffsets.
        /// </summary>
        private double _hOffset;
        private double _vOffset;
        /// <summary>
        /// Starts true so the first arrange scrolls to the start of work.
        /// </summary>
        private bool _scrollToWork = true;

        /// <summary>Hit geometry recorded in the last render pass.</summary>
        private readonly List<Tuple<PlannerBlock, Rect>> _hits = new List<Tuple<PlannerBlock, Rect>>();

        /// <summary>
        /// Cached results of Stripes(false) and Stripes(true).
        /// </summary>
        private Brush? _stripes;
        private Brush? _stripesDark;
        /// <summary>
        /// Cached hatch brush and the HatchA colour it was built for, so a palette change rebuilds
        /// it.
        /// </summary>
        private Brush? _hatch;
        private Color _hatchFor;

        private double DayLabelHeight
        {
            // A day view with resources drops the day-label row (height 0) and puts the resource
            // bar at the top; every other case keeps a 32 px row.
            get { return View == PlannerView.Day && HasResourceBar ? 0 : DayLabelH; }
        }

        private int SlotsPerDay
        {
            // Rounded up so a partial last slot still counts, e.g. Resolution 15 gives 96 and
            // Resolution 50 gives ceil(28.8) = 29.
            get { return (int)Math.Ceiling(1440.0 / Resolution); }
        }

        private double DayYOf(TimeSpan aTime)
        {
            // Example: header 76, Resolution 15, SlotH 19, 10:00 → 600 / 15 × 19 = 760, plus 76 =
            // 836, minus the vertical offset.
            return _headerH + aTime.TotalMinutes / Resolution * SlotH - _vOffset;
        }

        private double ColX(Column c)
        {
            // Screen X of a column: gutter width plus column offset minus horizontal scroll.
            return HoursW + c.X - _hOffset;
        }

        private double SchedX(DateTime aTime)
        {
            // Example: WorkBegin 08:00, Resolution 30, slot width 40, 09:15 → 75 / 30 × 40 = 100
            // px right of LeftW; times before WorkBegin land left of the label column and get
            // clipped.
            return LeftW + (aTime - SchedulerStart).TotalMinutes / Resolution * _slotW - _hOffset;
        }

        private double SchedRowY(int aVisibleRow)
        {
            // Takes a position among the visible rows, not a resource index; callers translate
            // with _visibleRes.IndexOf.
            return SchedHeaderH + aVisibleRow * _rowH - _vOffset;
        }

        /// <summary>
        /// The month grid starts at FirstDate as given, so the first cell is whatever weekday that
        /// date falls on.
        /// </summary>
        private DateTime MonthFirst { get { return FirstDate; } }

        protected override Size MeasureOverride(Size availableSize)
        {
            // An infinite offer, e.g. inside an unconstrained panel, falls back to 800 × 600;
            // otherwise the surface takes all the space it is given.
            double lWidth = double.IsInfinity(availableSize.Width) ? 800 : availableSize.Width;
            double lHeight = double.IsInfinity(availableSize.Height) ? 600 : availableSize.Height;
            return new Size(lWidth, lHeight);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // The viewport must be stored before Layout, which sizes everything from it, and the
            // scroll to work must follow Layout, which sets SlotH.
            _viewport = finalSize;
            Layout();
            // Month view leaves _scrollToWork pending, so the scroll happens on the first arrange
            // after switching to another view.
            if (_scrollToWork && View != PlannerView.Month)
            {
                _scrollToWork = false;
                if (View == PlannerView.Day || View == PlannerView.Week)
                {
                    // Example: a target of 07:30 with Resolution 15 and SlotH 19 gives 450 / 15 ×
                    // 19 = 570 px; ClampOffsets below trims it to the extent.
                    _vOffset = Math.Max(0, ScrollTarget().TotalMinutes / Resolution * SlotH);
                }
                else
                {
                    // The scheduler starts at the top, since its rows are resources rather than
                    // hours.
                    _vOffset = 0;
                }
            }
            ClampOffsets();
            // Lets the owning ScrollViewer pick up the new extent and offsets.
            ScrollOwner?.InvalidateScrollInfo();
            return finalSize;
        }

        private void Layout()
        {
            _cols.Clear();
            // Resource visibility is read fresh each layout, so toggling Visible needs a
            // re-arrange to take effect.
            _visibleRes = Enumerable.Range(0, _resources.Count).Where(i => _resources[i].Visible).ToList();
            if (_resources.Count > 0 && _visibleRes.Count == 0)
            {
                _visibleRes.Add(0);
            }
            switch (View)
            {
                case PlannerView.Month:
                    // Month view never scrolls: the extent equals the viewport. Example: 700 × 624
                    // with five weeks gives cells of 100 × 120 px.
                    _extent = _viewport;
                    _monthCellW = Math.Max(20, _viewport.Width / 7);
                    _monthCellH = Math.Max(30, (_viewport.Height - MonthHeaderH) / Weeks);
                    return;
                case PlannerView.Scheduler:
                    // Slots stretch to fill the width, but not below 10 px (roster) or 28 px.
                    // Example: width 1180, LeftW 180, 08:00–22:00 at 30 minutes → 28 slots of 1000
                    // / 28 ≈ 35.7 px.
                    int lSlots = SchedulerSlots();
                    _slotW = Math.Max(RosterLook ? 10 : 28, (_viewport.Width - LeftW) / Math.Max(1, lSlots));
                    int lRowCount = Math.Max(1, _visibleRes.Count);
                    // The roster look uses a fixed 76 px row and may scroll; otherwise rows share
                    // the height but keep at least ResBarH.
                    _rowH = RosterLook ? 76 : Math.Max(ResBarH, (_viewport.Height - SchedHeaderH) / lRowCount);
                    _extent = new Size(LeftW + _slotW * lSlots, SchedHeaderH + _rowH * lRowCount);
                    return;
                default:
                    // One column per day and visible resource, or one per day with resource −1
                    // when there are no resources.
                    int lDays = View == PlannerView.Week ? 7 : 1;
                    var lRes = _resources.Count == 0 ? new List<int> { -1 } : _visibleRes;
                    int lColCount = lDays * lRes.Count;
                    // Columns keep a minimum of 70 px when there are more than seven, 90 px
                    // otherwise, raised by MinColumnWidth. Example: a week with three resources
                    // has 21 columns; at width 1532 each gets floor(1470 / 21) = 70.
                    double lMinW = Math.Max(lColCount > 7 ? 70 : 90, MinColumnWidth);
                    _colW = Math.Max(lMinW, Math.Floor((_viewport.Width - HoursW) / Math.Max(1, lColCount)));
                    double lX = 0;
                    for (int d = 0; d < lDays; d++)
                    {
                        for (int r = 0; r < lRes.Count; r++)
                        {
                            _cols.Add(new Column { Date = FirstDate.AddDays(d), Resource = lRes[r], X = lX, W = _colW, FirstOfDay = r == 0 });
                            lX += _colW;
                        }
                    }
                    // The all-day lane count needs the columns, and the header height needs the
                    // lane count, so this order is fixed.
                    _allDayLanes = AllDayLanes();
                    _allDayH = _allDayLanes > 0 ? _allDayLanes * AllDayLaneH + 4 : 0;
                    _headerH = DayLabelHeight + (HasResourceBar ? ResBarH : 0) + _allDayH;
                    // SlotH is the largest of 19, 64 px per hour scaled to the resolution (16 at
                    // 15 minutes) and the height that fits the whole day; e.g. 900 px high, header
                    // 76, 96 slots → floor(824 / 96) = 8, so 19 wins and the day scrolls.
                    SlotH = Math.Max(Math.Max(ExeSlotH, HourH * Resolution / 60), Math.Floor((_viewport.Height - _headerH) / SlotsPerDay));
                    _extent = new Size(HoursW + lX, _headerH + SlotsPerDay * SlotH);
                    return;
            }
        }

        private int SchedulerSlots()
        {
            // At least one slot, e.g. a 14-hour span at Resolution 15 gives 56.
            return Math.Max(1, (int)Math.Ceiling(SchedulerSpan().TotalMinutes / Resolution));
        }

        private TimeSpan SchedulerSpan()
        {
            // A span that is not positive runs from WorkBegin to midnight, e.g. 20:00–02:00 gives
            // 4 hours, and 00:00–00:00 gives 24 hours.
            var lSpan = WorkEnd - WorkBegin;
            if (lSpan <= TimeSpan.Zero)
            {
                return TimeSpan.FromDays(1) - WorkBegin;
            }
            return lSpan;
        }

        private DateTime SchedulerStart
        {
            // Left edge of the scheduler timeline: FirstDate at WorkBegin.
            get { return FirstDate.Add(WorkBegin); }
        }

        private int AllDayLanes()
        {
            // The largest number of all-day blocks touching any single column; RenderAllDay stacks
            // a column's all-day blocks one lane each, so this many lanes always suffice.
            int lMax = 0;
            foreach (var c in _cols)
            {
                int lCount = _blocks.Count(b => b.AllDay && MatchesColumn(b, c));
                lMax = Math.Max(lMax, lCount);
            }
            return lMax;
        }

        private bool MatchesColumn(PlannerBlock b, Column c)
        {
            // Resource −1 columns accept every block; the date test is half-open, so a block
            // ending exactly at midnight does not reach the next day.
            return (c.Resource < 0 || b.Resource == c.Resource) && b.Start < c.Date.AddDays(1) && b.End > c.Date;
        }

        #endregion

        #region Scrolling

        public bool CanVerticallyScroll { get; set; }
        public bool CanHorizontallyScroll { get; set; }
        public double ExtentWidth { get { return _extent.Width; } }
        public double ExtentHeight { get { return _extent.Height; } }
        public double ViewportWidth { get { return _viewport.Width; } }
        public double ViewportHeight { get { return _viewport.Height; } }
        public double HorizontalOffset { get { return _hOffset; } }
        public double VerticalOffset { get { return _vOffset; } }
        /// <summary>
        /// The ScrollViewer this surface reports to; all offset changes call InvalidateScrollInfo
        /// on it.
        /// </summary>
        public ScrollViewer? ScrollOwner { get; set; }

        /// <summary>
        /// Vertical line steps are one grid slot, horizontal steps 40 px; pages move 80 % of the
        /// viewport and a wheel notch three slots.
        /// </summary>
        public void LineUp() { SetVerticalOffset(_vOffset - SlotH); }
        public void LineDown() { SetVerticalOffset(_vOffset + SlotH); }
        public void LineLeft() { SetHorizontalOffset(_hOffset - 40); }
        public void LineRight() { SetHorizontalOffset(_hOffset + 40); }
        public void PageUp() { SetVerticalOffset(_vOffset - _viewport.Height * 0.8); }
        public void PageDown() { SetVerticalOffset(_vOffset + _viewport.Height * 0.8); }
        public void PageLeft() { SetHorizontalOffset(_hOffset - _viewport.Width * 0.8); }
        public void PageRight() { SetHorizontalOffset(_hOffset + _viewport.Width * 0.8); }
        public void MouseWheelUp() { SetVerticalOffset(_vOffset - SlotH * 3); }
        public void MouseWheelDown() { SetVerticalOffset(_vOffset + SlotH * 3); }
        public void MouseWheelLeft() { SetHorizontalOffset(_hOffset - 40); }
        public void MouseWheelRight() { SetHorizontalOffset(_hOffset + 40); }

        /// <summary>
        /// Clamps, notifies the owner and repaints; no re-layout is needed because rendering and
        /// hit tests read the offsets directly.
        /// </summary>
        public void SetHorizontalOffset(double offset)
        {
            _hOffset = offset;
            ClampOffsets();
            ScrollOwner?.InvalidateScrollInfo();
            InvalidateVisual();
        }

        public void SetVerticalOffset(double offset)
        {
            _vOffset = offset;
            ClampOffsets();
            ScrollOwner?.InvalidateScrollInfo();
            InvalidateVisual();
        }

        public Rect MakeVisible(Visual visual, Rect rectangle)
        {
            // Returns the rectangle unchanged and never scrolls.
            return rectangle;
        }

        private void ClampOffsets()
        {
            // Example: extent 1900, viewport 900, requested 1200 → 1000; content smaller than the
            // viewport forces 0.
            _hOffset = Math.Max(0, Math.Min(_hOffset, Math.Max(0, _extent.Width - _viewport.Width)));
            _vOffset = Math.Max(0, Math.Min(_vOffset, Math.Max(0, _extent.Height - _viewport.Height)));
        }

        #endregion

        #region Helpers

        private double Dpi
        {
            // Pixels per device-independent pixel, passed to FormattedText so text is laid out for
            // the monitor's scale.
            get { return VisualTreeHelper.GetDpi(this).PixelsPerDip; }
        }

        /// <summary>
        /// Builds a new FormattedText on each call in the current culture, left to right; it is
        /// used both for drawing and for measuring in LinesFor and DrawCard.
        /// </summary>
        private FormattedText Text(string aText, double aSize, Color aColor, bool aBold = false, bool aItalic = false, string aFamily = "Segoe UI")
        {
            var lFace = new Typeface(new FontFamily(aFamily), aItalic ? FontStyles.Italic : FontStyles.Normal,
                aBold ? FontWeights.Bold : FontWeights.Normal, FontStretches.Normal);
            return new FormattedText(aText ?? string.Empty, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                lFace, aSize, Freeze(new SolidColorBrush(aColor)), Dpi);
        }

        private static Brush Freeze(Brush b)
        {
            // Frozen brushes cannot change afterwards and can be shared across render passes;
            // brushes that cannot freeze are returned as they are.
            if (b.CanFreeze)
            {
                b.Freeze();
            }
            return b;
        }

        private static Pen PenOf(Color c, double w)
        {
            var lPen = new Pen(Freeze(new SolidColorBrush(c)), w);
            lPen.Freeze();
            return lPen;
        }

        /// <summary>
        /// Scales each channel and keeps alpha, e.g. a channel of 200 at the default 0.75 becomes
        /// 150.
        /// </summary>
        private static Color Darker(Color c, double f = 0.75)
        {
            return Color.FromArgb(c.A, (byte)(c.R * f), (byte)(c.G * f), (byte)(c.B * f));
        }

        #endregion

        #region Picking

        /// <summary>
        /// Backing field of PickMode.
        /// </summary>
        bool _pickMode;
        
        ///<summary>Vrije cel onder de muis in keuzemodus.</summary>
        private Tuple<DateTime, int>? _pickHover;

        /// <summary>Keuzemodus: een slot kiezen.</summary>
        public bool PickMode
        {
            get { return _pickMode; }
            // Clearing the hover cell stops a frame from the previous mode being drawn.
            set { _pickMode = value; _pickHover = null; InvalidateVisual(); }
        }
        
        /// <summary>Bevestiging met een tweede klik op hetzelfde slot.</summary>
        public event Action? PickConfirmed;

        private static bool IsPickSlot(PlannerBlock b)
        {
            // A block is a pick slot when its feed is of kind VSCSpot, not cancelled and has a
            // capacity; a full slot still counts, so it is drawn as a slot but PickClick ignores
            // it.
            return b.Feed != null && b.Feed.Kind == PlannerFeedKind.VSCSpot && !b.Feed.Cancelled && b.Feed.MaxItems > 0;
        }

        private void DrawSlot(DrawingContext dc, Palette p, PlannerBlock b, Rect r)
        {
            // A hovered slot gets a thicker Pick outline; everything after PushClip stays inside
            // the rounded shape until the final Pop.
            var lGeom = new RectangleGeometry(r, 4, 4);
            bool lHover = b == _hoverBlock;
            dc.DrawGeometry(Freeze(new SolidColorBrush(SlotBack)), PenOf(lHover ? Pick : SlotBorder, lHover ? 1.5 : 1), lGeom);
            dc.PushClip(lGeom);
            dc.DrawRectangle(Freeze(new SolidColorBrush(SlotBar)), null, new Rect(r.X, r.Y, 4, r.Height));
            // Free while fewer than MaxItems are booked; the tag text and its two colour pairs
            // follow this.
            bool lFree = b.Feed!.Booked < b.Feed.MaxItems;
            var lTag = Text(lFree ? FreeText : FullText, 10, lFree ? Color.FromRgb(0x1B, 0x5E, 0x20) : Color.FromRgb(0x52, 0x60, 0x6D), true);
            // The tag is right aligned: its left edge is tag width + 18 from the right, its width
            // tag + 12, leaving 6 px of margin.
            var lTagR = new Rect(r.Right - lTag.Width - MonthLineH, r.Y + 6, lTag.Width + 12, lTag.Height + 2);
            dc.DrawRoundedRectangle(Freeze(new SolidColorBrush(lFree ? Color.FromRgb(0xE8, 0xF5, 0xE9) : Color.FromRgb(0xEE, 0xF1, 0xF4))), null, lTagR, 8, 8);
            dc.DrawText(lTag, new Point(lTagR.X + 6, lTagR.Y + 1));
            var lTime = Text(b.Start.ToString("HH:mm") + " – " + b.End.ToString("HH:mm"), 12, Color.FromRgb(0x1F, 0x29, 0x33), true);
            // The time line is limited to the space left of the tag, minus 14 px, and ends in an
            // ellipsis.
            lTime.MaxTextWidth = Math.Max(1, lTagR.X - r.X - 14);
            lTime.MaxLineCount = 1;
            lTime.Trimming = TextTrimming.CharacterEllipsis;
            dc.DrawText(lTime, new Point(r.X + 10, r.Y + 6));
            // The description line is drawn only on slots more than 34 px (MonthLineH + 16) tall.
            if (r.Height > MonthLineH + 16)
            {
                var lDesc = Text(b.Feed.Description, 11, Color.FromRgb(0x52, 0x60, 0x6D));
                lDesc.MaxTextWidth = Math.Max(1, r.Width - 16);
                lDesc.MaxLineCount = 1;
                lDesc.Trimming = TextTrimming.CharacterEllipsis;
                dc.DrawText(lDesc, new Point(r.X + 10, r.Y + 8 + lTime.Height));
            }
            dc.Pop();
        }

        private void DrawPick(DrawingContext dc, Palette p)
        {
            // Suppressed while a block is dragged so the ghost is not hidden behind it.
            if (_dragging) return;
            // Only columns on the selection's start date and resource are drawn, so a range
            // crossing midnight shows on its first day only.
            foreach (var c in _cols.Where(k => SelectedResourceMatches(k) && k.Date == SelectedStart.Date))
            {
                double lTop = DayYOf(SelectedStart.TimeOfDay);
                // An end on a later date is drawn to the bottom of the day; the frame is at least
                // one slot tall.
                double lBottom = DayYOf(SelectedEnd.Date > SelectedStart.Date ? TimeSpan.FromDays(1) : SelectedEnd.TimeOfDay);
                var lR = new Rect(ColX(c) + CardPad - 2, lTop + 1, Math.Max(4, c.W - 6), Math.Max(SlotH, lBottom - lTop - 2));
                var lGeo = new RectangleGeometry(lR, 4, 4);
                dc.DrawGeometry(Freeze(new SolidColorBrush(Pick)), null, lGeo);
                dc.PushClip(lGeo);
                dc.DrawRectangle(Freeze(new SolidColorBrush(PickBar)), null, new Rect(lR.X, lR.Y, 4, lR.Height));
                var lTime = Text(SelectedStart.ToString("HH:mm") + " – " + SelectedEnd.ToString("HH:mm"), 12, Colors.White, true);
                dc.DrawText(lTime, new Point(lR.X + 10, lR.Y + 5));
                // The extra text needs a frame taller than 30 px (MonthLineH + 12); its height is
                // limited to the space below the time line.
                if (!string.IsNullOrEmpty(PickText) && lR.Height > MonthLineH + 12)
                {
                    var lTrt = Text(PickText, 11, Color.FromRgb(0xE3, 0xEF, 0xFB));
                    lTrt.MaxTextWidth = Math.Max(1, lR.Width - 16);
                    lTrt.MaxTextHeight = Math.Max(1, lR.Bottom - (lR.Y + 7 + lTime.Height));
                    lTrt.Trimming = TextTrimming.CharacterEllipsis;
                    dc.DrawText(lTrt, new Point(lR.X + 10, lR.Y + 7 + lTime.Height));
                }
                dc.Pop();
            }
        }

        private void DrawPickHover(DrawingContext dc, Palette p)
        {
            // Shows the frame a click would select; resource −1 columns match any hovered
            // resource.
            if (_pickHover == null || _dragging) return;
            var c = _cols.FirstOrDefault(k => k.Date == _pickHover.Item1.Date && (k.Resource < 0 || k.Resource == _pickHover.Item2));
            if (c == null) return;
            var lStart = _pickHover.Item1;
            // Same length as the selection PickClick would make: the larger of Resolution and
            // PickDuration.
            var lEnd = lStart.AddMinutes(Math.Max(Resolution, PickDuration));
            double lTop = DayYOf(lStart.TimeOfDay);
            double lBottom = DayYOf(lEnd.Date > lStart.Date ? TimeSpan.FromDays(1) : lEnd.TimeOfDay);
            var lR = new Rect(ColX(c) + CardPad - 2, lTop + 1, Math.Max(4, c.W - 6), Math.Max(SlotH, lBottom - lTop - 2));
            dc.DrawRoundedRectangle(Freeze(new SolidColorBrush(Color.FromArgb(0x33, Pick.R, Pick.G, Pick.B))), null, lR, 4, 4);
        }

        /// <summary>
        /// Handelt een klik af in keuzemodus; true als de klik is verwerkt
        /// en niet verder met het slepen en selecteren van gewone kaarten moet gaan.
        /// </summary>
        private bool PickClick(Point pt, PlannerBlock? aBlock, MouseButtonEventArgs e)
        {
            // Returns true when pick mode consumed the click. Double clicks are swallowed so they
            // cannot open or add, and clicks on a full slot do nothing.
            if (!PickMode) return false;
            if (e.ClickCount > 1) return true;
            if (aBlock != null && IsPickSlot(aBlock))
            {
                if (aBlock.Feed!.Booked >= aBlock.Feed.MaxItems) return true;
                // A second click on the slot that is already selected confirms it; a first click
                // only selects it.
                if (SelectedStart == aBlock.Start && SelectedEnd == aBlock.End && SelectedResource == aBlock.Resource)
                {
                    PickConfirmed?.Invoke();
                }
                else
                {
                    SelectRange(aBlock.Start, aBlock.End, aBlock.Resource);
                }
                return true;
            }
            // On an empty cell, a click inside the current selection on the same resource
            // confirms; any other cell starts a new pick range there.
            if (aBlock == null && CellAt(pt, out var lAt, out var lRes))
            {
                if (lRes == SelectedResource && lAt >= SelectedStart && lAt < SelectedEnd)
                {
                    PickConfirmed?.Invoke();
                }
                else
                {
                    SelectRange(lAt, lAt.AddMinutes(Math.Max(Resolution, PickDuration)), lRes);
                }
                return true;
            }
            // Ordinary blocks fall through to normal selection and dragging.
            return false;
        }

        #endregion

        #region Mouse

        private PlannerBlock? HitBlock(Point aPoint, out Rect aRect)
        {
            // Searched from the end, so the rectangle drawn last, which is on top, wins.
            for (int i = _hits.Count - 1; i >= 0; i--)
            {
                // Outside month view the point must lie in the body, so cards scrolled under the
                // headers or the gutter cannot be hit.
                if (_hits[i].Item2.Contains(aPoint) && InBody(aPoint) ||
                    _hits[i].Item2.Contains(aPoint) && View == PlannerView.Month)
                {
                    aRect = _hits[i].Item2;
                    return _hits[i].Item1;
                }
            }
            aRect = Rect.Empty;
            return null;
        }

        private bool InBody(Point p)
        {
            // The body excludes each view's headers: month's weekday row, the scheduler's top band
            // and left column, and the day and week gutter plus label and resource rows.
            switch (View)
            {
                case PlannerView.Month:
                    return p.Y >= MonthHeaderH;
                case PlannerView.Scheduler:
                    return p.X >= LeftW && p.Y >= SchedHeaderH;
                default:
                    var lTop = DayLabelHeight + (HasResourceBar ? ResBarH : 0);
                    return p.X >= HoursW && p.Y >= lTop;
            }
        }

        private bool InResourceHeader(Point p)
        {
            // Without resources there is no header to click.
            if (_resources.Count == 0)
            {
                return false;
            }
            switch (View)
            {
                case PlannerView.Month:
                    return false;
                case PlannerView.Scheduler:
                    // In the scheduler, the left label column below the top band counts as the
                    // resource header.
                    return p.X < LeftW && p.Y >= SchedHeaderH;
                default:
                    // In day and week views, the resource bar strip right of the gutter; in a day
                    // view with resources it starts at the top.
                    return p.X >= HoursW && p.Y >= DayLabelHeight && p.Y < DayLabelHeight + ResBarH;
            }
        }

        /// <summary>
        /// The date and resource a point falls in, rounded to the grid.
        /// </summary>
        private bool CellAt(Point p, out DateTime aTime, out int aResource)
        {
            // Maps a point to a grid cell. The resource defaults to SelectedResource, so month
            // clicks keep the current resource, and only month view and an empty column list can
            // return false.
            aTime = FirstDate;
            aResource = SelectedResource;
            switch (View)
            {
                case PlannerView.Month:
                    if (p.Y < MonthHeaderH)
                    {
                        return false;
                    }
                    // Rows and columns are clamped so points past the grid map to the last cell.
                    // Example: cells 100 × 120, point (250, 300) → row 2, column 2 → day 16 of the
                    // grid at WorkBegin.
                    int lRow = Math.Max(0, Math.Min(Weeks - 1, (int)((p.Y - MonthHeaderH) / _monthCellH)));
                    int lCol = Math.Max(0, Math.Min(6, (int)(p.X / _monthCellW)));
                    aTime = MonthFirst.AddDays(lRow * 7 + lCol).Add(WorkBegin);
                    return true;
                case PlannerView.Scheduler:
                    // Row from the scrolled Y; with no resources the −1 row maps to resource 0.
                    var lRows = _resources.Count == 0 ? new List<int> { -1 } : _visibleRes;
                    int lRow2 = (int)Math.Floor((p.Y + _vOffset - SchedHeaderH) / _rowH);
                    lRow2 = Math.Max(0, Math.Min(lRows.Count - 1, lRow2));
                    aResource = Math.Max(0, lRows[lRow2]);
                    double lMinutes2 = (p.X + _hOffset - LeftW) / _slotW * Resolution;
                    // Minutes are floored to the grid and capped at the last slot of the span.
                    // Example: slot width 40, Resolution 30, 130 px into the timeline → 97.5 → 90,
                    // so WorkBegin + 1:30.
                    lMinutes2 = Math.Floor(Math.Max(0, lMinutes2) / Resolution) * Resolution;
                    aTime = SchedulerStart.AddMinutes(Math.Min(lMinutes2, SchedulerSpan().TotalMinutes - Resolution));
                    return true;
                default:
                    if (_cols.Count == 0)
                    {
                        return false;
                    }
                    // Assumes all columns share _colW, which Layout guarantees.
                    int lCol2 = (int)Math.Floor((p.X + _hOffset - HoursW) / _colW);
                    lCol2 = Math.Max(0, Math.Min(_cols.Count - 1, lCol2));
                    var c = _cols[lCol2];
                    aResource = Math.Max(0, c.Resource);
                    double lMinutes = (p.Y + _vOffset - _headerH) / SlotH * Resolution;
                    // Clamped to the last slot of the day, then floored. Example: SlotH 19,
                    // Resolution 15, 400 px below the header → 315.8 → 315, so 05:15 on that
                    // column's date.
                    lMinutes = Math.Floor(Math.Max(0, Math.Min(1440 - Resolution, lMinutes)) / Resolution) * Resolution;
                    aTime = c.Date.AddMinutes(lMinutes);
                    return true;
            }
        }

        /// <summary>
        /// None means idle; GrowStart and GrowEnd resize one edge; Range drags a cell selection.
        /// </summary>
        private enum DragMode
        {
            None,
            Move,
            GrowStart,
            GrowEnd,
            Range
        }

        /// <summary>
        /// Pointer state from press to release; _downTime and _downRes are the grid cell under the
        /// press.
        /// </summary>
        private DragMode _mode;
        private bool _dragging;
        private Point _downPoint;
        private PlannerBlock? _dragBlock;
        private DateTime _downTime;
        /// <summary>
        /// Preview of the dragged block's new times and resource, drawn by DrawGhost and passed to
        /// BlockMoved on release.
        /// </summary>
        private DateTime _ghostStart;
        private DateTime _ghostEnd;
        private int _downRes;
        private int _ghostRes;
        /// <summary>
        /// Range in effect before a single click replaced it, kept so the second click of a
        /// double-click can restore a multi-slot range.
        /// </summary>
        private Tuple<DateTime, DateTime, int>? _rangeAtClick;

        private PlannerBlock? _hoverBlock;
        /// <summary>
        /// Marks a roster copy drag: the ghost shows DragCopyText and a plus badge, and the
        /// original card is not faded.
        /// </summary>
        private bool _copyDrag;
        /// <summary>
        /// Whether the current ToolTip came from HeaderTip, so it only clears its own tip.
        /// </summary>
        private bool _headerTip;

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            Focus();
            var lPoint = e.GetPosition(this);

            // The resource header is checked before the body test because it lies outside the
            // body.
            if (InResourceHeader(lPoint))
            {
                ResourceMenuRequested?.Invoke();
                e.Handled = true;
                return;
            }

            if (!InBody(lPoint))
            {
                return;
            }

            var lBlock = HitBlock(lPoint, out var lRect);
            // Pick mode gets the click first; if it consumes it, no selection or drag starts.
            if (PickClick(lPoint, lBlock, e))
            {
                e.Handled = true; return;
            }
            bool lAdditive = (Keyboard.Modifiers & ModifierKeys.Control) != 0;
            // Shift telt alleen in de roosterlook, Ctrl altijd.
            bool lAdditive2 = lAdditive || (RosterLook && (Keyboard.Modifiers & ModifierKeys.Shift) != 0);
            _copyDrag = false;
            _toggleOnUp = false;

            if (lBlock != null)
            {
                // A roster Ctrl-click on a movable block in an editable planner defers the toggle
                // to mouse-up and prepares a copy drag; if the pointer moves far enough, the copy
                // happens instead of the toggle.
                bool lDeselect = RosterLook && lAdditive && CanEdit && lBlock.Movable && e.ClickCount == 1;
                if (lDeselect)
                {
                    _toggleOnUp = true;
                }
                else if (lAdditive2)
                {
                    // Additive clicks toggle the block and leave other selections as they are.
                    lBlock.Selected = !lBlock.Selected;
                }
                else if (!lBlock.Selected)
                 {
                      // A plain click on an unselected block makes it the only selection; on an
                      // already selected block the group stays intact.
                      foreach (var lOther in _blocks)
                      {
                          lOther.Selected = false;
                      }
                      lBlock.Selected = true;
                  }
                InvalidateVisual();
                // Raised on every block press, even when nothing changed.
                SelectionChanged?.Invoke();

                if (e.ClickCount == 2)
                {
                    // A double click opens the block after the selection step above.
                    BlockOpen?.Invoke(lBlock);
                    e.Handled = true; return;
                }

                if (lDeselect)
                {
                    _dragBlock = lBlock;
                    _mode = DragMode.Move;
                    _copyDrag = true;
                    StartPointer(lPoint);
                    e.Handled = true; return;
                }
                // A drag starts only for movable blocks in an editable planner, and not with an
                // additive modifier.
                if (CanEdit && lBlock.Movable && !lAdditive2)
                {
                    _dragBlock = lBlock;
                    _mode = DragMode.Move;
                    if (View == PlannerView.Scheduler)
                    {
                        // In the scheduler the left and right edges resize, e.g. a card starting
                        // at X 100 pressed at X 103 is within the 5 px grip, so GrowStart.
                        if (lPoint.X - lRect.Left <= EdgeGrip)
                            _mode = DragMode.GrowStart;
                        else if (lRect.Right - lPoint.X <= EdgeGrip)
                            _mode = DragMode.GrowEnd;
                    }
                    else if (View != PlannerView.Month)
                    {
                        // In day and week views the top and bottom edges resize; month blocks can
                        // only move.
                        if (lPoint.Y - lRect.Top <= EdgeGrip)
                            _mode = DragMode.GrowStart;
                        else if (lRect.Bottom - lPoint.Y <= EdgeGrip)
                            _mode = DragMode.GrowEnd;
                    }
                    StartPointer(lPoint);
                }
                e.Handled = true;
                return;
            }

            // Empty space: press on a grid cell to select or start a range.
            if (!CellAt(lPoint, out var lTime, out var lResource))
            {
                return;
            }
            if (!lAdditive)
            {
                // Without Ctrl the block selection is cleared, without raising SelectionChanged.
                ClearBlockSelection();
            }

            if (e.ClickCount == 2)
            {
                if (_rangeAtClick != null && _rangeAtClick.Item3 == lResource && lTime >= _rangeAtClick.Item1 && lTime < _rangeAtClick.Item2)
                {
                    // Second click of a double-click that just set a range — keep it.
                    SelectRange(_rangeAtClick.Item1, _rangeAtClick.Item2, lResource);
                }
                else
                {
                    // Month view uses a one-hour default range starting at WorkBegin; other views
                    // one grid slot.
                    SelectRange(lTime, lTime.AddMinutes(View == PlannerView.Month ? 60 : Resolution), lResource);
                }
                // The remembered range is consumed by this double click.
                _rangeAtClick = null;
                AddRequested?.Invoke();
                e.Handled = true;
                return;
            }

            // Remembered only when the click falls inside a selection on the same resource that is
            // longer than the default unit. Example: 09:00–10:00 selected at Resolution 15, click
            // at 09:30 → kept, so a double click adds 09:00–10:00.
            _rangeAtClick = lResource == SelectedResource && lTime >= SelectedStart && lTime < SelectedEnd && SelectedEnd - SelectedStart > TimeSpan.FromMinutes(View == PlannerView.Month ? 60 : Resolution) ? Tuple.Create(SelectedStart, SelectedEnd, SelectedResource) : null;
            SelectRange(lTime, lTime.AddMinutes(View == PlannerView.Month ? 60 : Resolution), lResource);
            // Month clicks select a day but do not start a range drag.
            _mode = View == PlannerView.Month ? DragMode.None : DragMode.Range;
            StartPointer(lPoint);
            e.Handled = true;
        }

        private void StartPointer(Point pt)
        {
            _downPoint = pt;
            // Records the press cell; CellAt assigns the outs even when it returns false.
            // Capturing the mouse keeps moves and the release coming when the pointer leaves the
            // surface.
            CellAt(pt, out _downTime, out _downRes);
            CaptureMouse();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            var lPoint = e.GetPosition(this);

            // With no drag or after capture was lost, only hover, cursor and tooltips are updated.
            if (_mode == DragMode.None || !IsMouseCaptured)
            {
                UpdateCursor(lPoint);
                var lHover = HitBlock(lPoint, out _);
                SetHover(lHover);
                // The roster look takes tooltips from the block's look; pick mode leaves them to
                // PickHover.
                if (RosterLook)
                    ToolTip = lHover?.Look?.ToolTip;
                else if (!PickMode)
                    ToolTip = lHover?.ToolTip;
                if (PickMode)
                {
                    PickHover(lPoint, lHover);
                }
                HeaderTip(lPoint);
                return;
            }
            SetHover(null);

            if (!_dragging)
            {
                // Movement over 4 px turns a press into a drag; Range mode keeps _dragging false,
                // so the selection highlight keeps drawing while it grows.
                if (Math.Abs(lPoint.X - _downPoint.X) > 4 || Math.Abs(lPoint.Y - _downPoint.Y) > 4)
                {
                    _dragging = _mode != DragMode.Range;
                }
            }
            if (!CellAt(lPoint, out var lTime, out var lResource))
            {
                return;
            }

            if (_mode == DragMode.Range)
            {
                // The range always includes the cell under the pointer. Example: press at 09:00,
                // pointer at 10:15, Resolution 15 → 09:00–10:30; pointer at 08:30 → 08:30–09:15.
                if (lTime >= _downTime)
                {
                    // The range stays on the resource where the press happened.
                    SelectRange(_downTime, lTime.AddMinutes(Resolution), _downRes);
                }
                else
                {
                    SelectRange(lTime, _downTime.AddMinutes(Resolution), _downRes);
                }
                return;
            }

            if (!_dragging)
            {
                return;
            }
            var lBlock = _dragBlock!;
            // The delta is between grid cells, so the block moves in whole slots and keeps its
            // position within a slot.
            var lDelta = lTime - _downTime;
            switch (_mode)
            {
                case DragMode.Move:
                    if (View == PlannerView.Month)
                    {
                        // Month moves are rounded to whole days, keeping the block's time of day.
                        lDelta = TimeSpan.FromDays(Math.Round(lDelta.TotalDays));
                    }
                    _ghostStart = lBlock.Start + lDelta;
                    _ghostEnd = lBlock.End + lDelta;
                    // Month drags keep the resource; other views follow the resource under the
                    // pointer.
                    _ghostRes = View == PlannerView.Month ? lBlock.Resource : lResource;
                    break;
                case DragMode.GrowStart:
                    _ghostEnd = lBlock.End;
                    _ghostStart = lBlock.Start + lDelta;
                    // The start can go no later than one slot before the end, e.g. end 10:00 at
                    // Resolution 15 caps a start dragged to 10:30 at 09:45.
                    if (_ghostStart > _ghostEnd.AddMinutes(-Resolution))
                    {
                        _ghostStart = _ghostEnd.AddMinutes(-Resolution);
                    }
                    _ghostRes = lBlock.Resource;
                    break;
                case DragMode.GrowEnd:
                    _ghostStart = lBlock.Start;
                    _ghostEnd = lBlock.End + lDelta;
                    // The end is kept at least one slot after the start.
                    if (_ghostEnd < _ghostStart.AddMinutes(Resolution))
                    {
                        _ghostEnd = _ghostStart.AddMinutes(Resolution);
                    }
                    _ghostRes = lBlock.Resource;
                    break;
            }
            InvalidateVisual();
        }

        private void SetHover(PlannerBlock? aBlock)
        {
            // Repaints only when the hovered block changes.
            if (aBlock == _hoverBlock)
            {
                return;
            }
            _hoverBlock = aBlock;
            InvalidateVisual();
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            SetHover(null);
            // Clears the pick preview when the pointer leaves, so no stale frame remains.
            if (_pickHover != null)
            {
                _pickHover = null;
                InvalidateVisual();
            }
        }

        private void PickHover(Point pt, PlannerBlock? aOver)
        {
            Tuple<DateTime, int>? lCell = null;
            // Only free cells in the body count; the cell inside the current selection is left out
            // because DrawPick already shows it.
            if (aOver == null && InBody(pt) && CellAt(pt, out var lAt, out var lRes))
            {
                lCell = Tuple.Create(lAt, lRes);
            }
            bool lInPick = lCell != null && lCell.Item2 == SelectedResource && lCell.Item1 >= SelectedStart && lCell.Item1 < SelectedEnd;
            if (lInPick)
            {
                lCell = null;
            }
            if (!Equals(lCell, _pickHover))
            {
                _pickHover = lCell;
                InvalidateVisual();
            }
            if (aOver != null && IsPickSlot(aOver))
            {
                // The hand cursor appears only over slots with room left; over a full slot the
                // cursor is cleared. The tooltip is the feed's note, trimmed, if it has one.
                Cursor = aOver.Feed!.Booked < aOver.Feed.MaxItems ? Cursors.Hand : null;
                ToolTip = string.IsNullOrWhiteSpace(aOver.Feed.Note) ? null : aOver.Feed.Note.Trim();
                return;
            }
            // Other cursor cases keep what UpdateCursor set earlier in OnMouseMove.
            if (lInPick || lCell != null)
            {
                Cursor = Cursors.Hand;
            }
            ToolTip = null;
        }

        private void HeaderTip(Point pt)
        {
            string? lTip = null;
            // Only day and week views show a tip: the name of the resource whose bar column is
            // under the pointer.
            if (View != PlannerView.Scheduler && View != PlannerView.Month && InResourceHeader(pt))
            {
                var c = _cols.FirstOrDefault(k => k.Resource >= 0 && pt.X >= ColX(k) && pt.X < ColX(k) + k.W);
                if (c != null)
                {
                    lTip = _resources[c.Resource].Text;
                }
            }
            if (lTip != null)
            {
                ToolTip = lTip;
                _headerTip = true;
                return;
            }
            // Clears only a tip this method set, so block tooltips set earlier in OnMouseMove
            // survive.
            if (_headerTip)
            {
                ToolTip = null;
                _headerTip = false;
            }
        }

        private void UpdateCursor(Point pt)
        {
            Cursor? lCursor = null;
            // The hand cursor marks the clickable resource header.
            if (InResourceHeader(pt))
            {
                lCursor = Cursors.Hand;
            }
            else if (CanEdit && InBody(pt) && View != PlannerView.Month)
            {
                var lBlock = HitBlock(pt, out var lRect);
                // Resize cursors only show over the edge grips of selected, movable blocks when
                // editing is allowed, never in month view.
                if (lBlock != null && lBlock.Movable && lBlock.Selected)
                {
                    if (View == PlannerView.Scheduler)
                    {
                        if (pt.X - lRect.Left <= EdgeGrip || lRect.Right - pt.X <= EdgeGrip)
                            lCursor = Cursors.SizeWE;
                    }
                    else if (pt.Y - lRect.Top <= EdgeGrip || lRect.Bottom - pt.Y <= EdgeGrip)
                    {
                        lCursor = Cursors.SizeNS;
                    }
                }
            }
            Cursor = lCursor;
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            // The drag state is copied before EndPointer resets it.
            bool lDragged = _dragging;
            var lBlock = _dragBlock;
            var lMode = _mode;
            bool lCopy = _copyDrag;
            EndPointer();
            // The deferred roster Ctrl-click toggle runs only if the press never became a drag.
            if (!lDragged && _toggleOnUp && lBlock != null)
            {
                lBlock.Selected = !lBlock.Selected;
                InvalidateVisual();
                SelectionChanged?.Invoke();
            }
            _toggleOnUp = false;
            _copyDrag = false;
            if (lDragged && lBlock != null)
            {
                // BlockMoved is raised only when something changed or the drag is a copy; its last
                // argument is true for resizes.
                if (lCopy || _ghostStart != lBlock.Start || _ghostEnd != lBlock.End || _ghostRes != lBlock.Resource)
                {
                    // LastDropWasCopy is true only while BlockMoved handlers run.
                    LastDropWasCopy = lCopy;
                    BlockMoved?.Invoke(lBlock, _ghostStart, _ghostEnd, _ghostRes, lMode != DragMode.Move);
                    LastDropWasCopy = false;
                }
            }
        }

        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            base.OnLostMouseCapture(e);
            // A lost capture cancels the drag without raising BlockMoved.
            if (_mode != DragMode.None)
            {
                EndPointer();
            }
        }

        private void EndPointer()
        {
            // The mode is cleared before the capture is released; releasing raises
            // LostMouseCapture, and with the mode already None that handler does not call back in
            // here.
            _mode = DragMode.None;
            _dragging = false;
            _dragBlock = null;
            if (IsMouseCaptured)
            {
                ReleaseMouseCapture();
            }
            InvalidateVisual();
        }

        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonDown(e);
            Focus();
            var lPoint = e.GetPosition(this);
            if (InResourceHeader(lPoint))
            {
                ResourceMenuRequested?.Invoke();
                e.Handled = true;
                return;
            }
            if (!InBody(lPoint))
            {
                return;
            }
            var lBlock = HitBlock(lPoint, out _);
            if (lBlock != null)
            {
                // A right-click on an unselected block makes it the only selection; on a selected
                // block the group is kept for the context menu.
                if (!lBlock.Selected)
                {
                    foreach (var lOther in _blocks)
                    {
                        lOther.Selected = false;
                    }
                    lBlock.Selected = true;
                    InvalidateVisual();
                    SelectionChanged?.Invoke();
                }
            }
            else if (CellAt(lPoint, out var lTime, out var lResource))
            {
                // A right-click inside the current range keeps it; elsewhere it selects one
                // default unit at that cell.
                if (!(lTime >= SelectedStart && lTime < SelectedEnd && lResource == SelectedResource))
                {
                    SelectRange(lTime, lTime.AddMinutes(View == PlannerView.Month ? 60 : Resolution), lResource);
                }
            }
            e.Handled = true;
            // Raised for both block and empty-cell clicks, after the selection is updated.
            ContextRequested?.Invoke(lBlock);
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0)
            {
                // Shift with the wheel scrolls sideways by Delta / 3, e.g. one notch of 120 moves
                // 40 px left for a positive delta.
                SetHorizontalOffset(_hOffset - e.Delta / 3.0);
                e.Handled = true;
                return;
            }
            // Without Shift the event is left to the base handling, so it can bubble to the owning
            // ScrollViewer.
            base.OnMouseWheel(e);
        }

        #endregion

        #region Card look

        private static bool Loud(PlannerBlock b)
        {
            // A block is loud when it is not private and its text colour is light (weighted
            // luminance above 160); such cards get a pastel background. Example: white text gives
            // 255, so loud.
            return !b.Private && (0.299 * b.Fore.R + 0.587 * b.Fore.G + 0.114 * b.Fore.B) > 160;
        }

        /// <summary>
        /// Varianta pastelată a fundalului cardului față de culoarea de lucru.
        /// </summary>
        private static Color CardBack(Palette p, PlannerBlock b)
        {
            // Loud cards blend their Back colour into the work colour, 28 % on a dark palette and
            // 14 % on a light one. Example, light: back R 200, work R 255 → 200 × 0.14 + 255 ×
            // 0.86 ≈ 247.
            if (!Loud(b))
            {
                return b.Back;
            }
            double lAmt = 0.299 * p.Work.R + 0.587 * p.Work.G + 0.114 * p.Work.B < 128 ? 0.28 : 0.14;
            return Color.FromRgb(
                (byte)(b.Back.R * lAmt + p.Work.R * (1 - lAmt)),
                (byte)(b.Back.G * lAmt + p.Work.G * (1 - lAmt)),
                (byte)(b.Back.B * lAmt + p.Work.B * (1 - lAmt)));
        }

        /// <summary>Textul unui card pastelat — culoarea cardului închisă sau deschisă.</summary>
        private static Color CardFore(Palette p, PlannerBlock b)
        {
            // On a dark palette the text lifts Back 55 % toward white, on a light one it scales
            // Back by 0.55. Example: back R 100 → 185 on dark, 55 on light.
            if (!Loud(b))
            {
                return b.Fore;
            }
            bool lDark = 0.299 * p.Work.R + 0.587 * p.Work.G + 0.114 * p.Work.B < 128;
            return lDark
                ? Color.FromRgb(
                    (byte)(b.Back.R + (255 - b.Back.R) * 0.55),
                    (byte)(b.Back.G + (255 - b.Back.G) * 0.55),
                    (byte)(b.Back.B + (255 - b.Back.B) * 0.55))
                : Darker(b.Back, 0.55);
        }

        private void DrawLoudStrip(DrawingContext dc, PlannerBlock b, Rect r)
        {
            // Private blocks get no strip, and a block with a Busy colour gets the busy strip from
            // the caller instead.
            if (b.Private || b.Busy != null)
            {
                return;
            }
            // Loud cards use their full Back colour for the strip; others a darker shade so it
            // stands out from the card.
            var lCol = Loud(b) ? b.Back : Darker(b.Back, 0.62);
            dc.DrawRectangle(Freeze(new SolidColorBrush(lCol)), null, new Rect(r.X, r.Y, Math.Min(Strip, r.Width), r.Height));
        }

        private Brush BackBrush(Palette p, PlannerBlock b)
        {
            // Private blocks get a tiled 4 × 4 pattern of Back with two white pixels at (0,0) and
            // (2,2); others a solid brush.
            if (!b.Private)
            {
                return Freeze(new SolidColorBrush(CardBack(p, b)));
            }
            var lG = new DrawingGroup();
            lG.Children.Add(new GeometryDrawing(Freeze(new SolidColorBrush(b.Back)), null, new RectangleGeometry(new Rect(0, 0, 4, 4))));
            lG.Children.Add(new GeometryDrawing(Brushes.White, null, new RectangleGeometry(new Rect(0, 0, 1, 1))));
            lG.Children.Add(new GeometryDrawing(Brushes.White, null, new RectangleGeometry(new Rect(2, 2, 1, 1))));
            return Freeze(new DrawingBrush(lG) { TileMode = TileMode.Tile, Viewport = new Rect(0, 0, 4, 4), ViewportUnits = BrushMappingMode.Absolute, Stretch = Stretch.None });
        }

        #endregion

        #region Drawing

        protected override void OnRender(DrawingContext dc)
        {
            // Hit rectangles are rebuilt on every pass, so hit testing always matches what was
            // last drawn.
            _hits.Clear();
            var p = Colours();
            dc.DrawRectangle(Freeze(new SolidColorBrush(p.Background)), null, new Rect(RenderSize));
            // Below 10 px nothing but the background is drawn, and _hits stays empty.
            if (_viewport.Width < 10 || _viewport.Height < 10)
            {
                return;
            }
            switch (View)
            {
                case PlannerView.Month:
                    RenderMonth(dc, p);
                    break;
                case PlannerView.Scheduler:
                    RenderScheduler(dc, p);
                    break;
                default:
                    RenderDays(dc, p);
                    break;
            }
        }

        /// <summary>
        /// Paints in layers: inside a body clip the hatch, work bands, selection, grid lines,
        /// separators, captions, pick frames, blocks, ghost and now line; after the clip the
        /// all-day band, gutter and headers, which cover the scrolled body.
        /// </summary>
        private void RenderDays(DrawingContext dc, Palette p)
        {
            Pen lLine = PenOf(p.Line, 1);
            Pen lDayPen = PenOf(p.DaySep, 1);
            double lTop = _headerH;
            var lArea = new Rect(HoursW, lTop, Math.Max(0, _viewport.Width - HoursW), Math.Max(0, _viewport.Height - lTop));
            dc.PushClip(new RectangleGeometry(lArea));
            foreach (var c in _cols)
            {
                double x = ColX(c);
                // Columns entirely outside the viewport are skipped.
                if (x > _viewport.Width || x + c.W < HoursW)
                {
                    continue;
                }
                // The whole day is hatched first; WorkBands then covers the work parts, so the
                // hatch only shows outside work time.
                dc.DrawRectangle(Hatch(p), null, new Rect(x, DayYOf(TimeSpan.Zero), c.W, SlotsPerDay * SlotH));
                foreach (var lBand in WorkBands(c, p))
                {
                    double lY1 = DayYOf(lBand.Item1);
                    double lY2 = DayYOf(lBand.Item2);
                    dc.DrawRectangle(Freeze(new SolidColorBrush(lBand.Item3 ?? p.Work)), null, new Rect(x, lY1, c.W, Math.Max(0, lY2 - lY1)));
                }
                // The range highlight is hidden in pick mode, where DrawPick shows it, and during
                // a block drag.
                if (!PickMode && SelectedResourceMatches(c) && SelectedStart.Date == c.Date && !_dragging)
                {
                    double lSelTop = DayYOf(SelectedStart.TimeOfDay);
                    double lSelBottom = DayYOf(SelectedEnd.Date > SelectedStart.Date ? TimeSpan.FromDays(1) : SelectedEnd.TimeOfDay);
                    dc.DrawRectangle(Freeze(new SolidColorBrush(p.Select)), null,
                        new Rect(x + 1, lSelTop, c.W - 2, Math.Max(SlotH, lSelBottom - lSelTop)));
                }
            }
            Pen lHour = PenOf(p.Hour, 1);
            var lHalf = new Pen(Freeze(new SolidColorBrush(p.Half)), 1);
            lHalf.DashStyle = new DashStyle(new[] { 3.0, 3.0 }, 0);
            lHalf.Freeze();
            // Lines every 30 minutes: solid on the hour, dashed on the half hour; rounding plus
            // 0.5 keeps one-pixel lines sharp.
            for (int m = 0; m <= 1440; m += 30)
            {
                double y = Math.Round(DayYOf(TimeSpan.FromMinutes(m))) + 0.5;
                if (y < lTop - 1)
                {
                    continue;
                }
                if (y > _viewport.Height)
                {
                    break;
                }
                dc.DrawLine(m % 60 == 0 ? lHour : lHalf, new Point(HoursW, y), new Point(_viewport.Width, y));
            }
            // With resources the column separator uses ResSep; in week view the first column of
            // each day uses the stronger day pen.
            Pen lSep = PenOf(_resources.Count > 0 ? p.ResSep : p.ColSep, 1);
            foreach (var c in _cols)
            {
                double x = Math.Round(ColX(c)) + 0.5;
                if (x > _viewport.Width)
                {
                    break;
                }
                dc.DrawLine(c.FirstOfDay && View == PlannerView.Week ? lDayPen : lSep, new Point(x, lTop), new Point(x, _viewport.Height));
            }
            RenderCaptions(dc, p);
            if (PickMode)
            {
                DrawPickHover(dc, p);
            }
            RenderDayBlocks(dc, p);
            if (PickMode)
            {
                DrawPick(dc, p);
            }
            RenderNowLine(dc, p);
            // Ends the body clip; the overlays below are drawn over content scrolled into the
            // header area.
            dc.Pop();
            RenderAllDay(dc, p);
            RenderHoursLabel(dc, p, lLine);
            RenderDayHeaders(dc, p, lLine, lDayPen);
        }

        private bool SelectedResourceMatches(Column c)
        {
            return c.Resource < 0 || c.Resource == SelectedResource;
        }

        /// <summary>
        /// Work parts of a column: the resource's shifts (at most three) when
        /// shift bands are used, otherwise the work hours.
        /// </summary>
        private IEnumerable<Tuple<TimeSpan, TimeSpan, Color?>> WorkBands(Column c, Palette p)
        {
            // With shift bands and a resource column, up to three of the resource's shifts that
            // touch the date become bands, clipped to the day. Example: a shift from 22:00 the day
            // before to 06:00 gives 00:00–06:00.
            if (UseShiftBands && c.Resource >= 0)
            {
                var lShifts = _shifts.Where(s => s.Resource == c.Resource && s.Start < c.Date.AddDays(1) && s.Stop > c.Date).Take(3).ToList();
                if (lShifts.Count > 0)
                {
                    foreach (var s in lShifts)
                    {
                        var lFrom = s.Start < c.Date ? TimeSpan.Zero : s.Start.TimeOfDay;
                        var lTo = s.Stop >= c.Date.AddDays(1) ? TimeSpan.FromDays(1) : s.Stop.TimeOfDay;
                        // A null colour tells the caller to paint the plain work colour;
                        // PlainShiftBands and shifts without a colour both give null.
                        Color? lColour = s.Color == null || PlainShiftBands ? (Color?)null : Soft(s.Color.Value, p.Work);
                        yield return Tuple.Create(lFrom, lTo, lColour);
                    }
                    yield break;
                }
            }
            // Without shifts the band is WorkBegin to WorkEnd, running to midnight when WorkEnd is
            // not after WorkBegin.
            var lEnd = WorkEnd <= WorkBegin ? TimeSpan.FromDays(1) : WorkEnd;
            yield return Tuple.Create(WorkBegin, lEnd, (Color?)null);
        }

        private static Color Soft(Color c, Color aWork)
        {
            double lGrey = 0.299 * c.R + 0.587 * c.G + 0.114 * c.B;
            // Moves each channel 35 % toward grey, then mixes 18 % of it over the work colour.
            // Example: R 200, grey 120 → 172 → 172 × 0.18 + 255 × 0.82 ≈ 240.
            Func<byte, byte, byte> lMix = (v, w) => (byte)Math.Round((v + (lGrey - v) * 0.35) * 0.18 + w * 0.82);
            return Color.FromRgb(lMix(c.R, aWork.R), lMix(c.G, aWork.G), lMix(c.B, aWork.B));
        }

        private void RenderCaptions(DrawingContext dc, Palette p)
        {
            foreach (var lCap in _captions)
            {
                // A caption needs a column with exactly its resource and date; −1 columns only
                // match captions whose Resource is −1.
                var c = _cols.FirstOrDefault(k => k.Resource == lCap.Resource && k.Date == lCap.At.Date);
                if (c == null)
                {
                    continue;
                }
                double x = ColX(c);
                // Absence captions are centred at the top of work hours in one of two bold colours
                // chosen by Sick; others are italic at their own time, centred in that slot.
                if (lCap.IsAbsence)
                {
                    var lText = Text(lCap.Text, 10.667, lCap.Sick ? Color.FromRgb(0xB2, 0x22, 0x22) : Color.FromRgb(0x46, 0x82, 0xB4), true);
                    lText.MaxTextWidth = Math.Max(1, c.W - 4);
                    lText.Trimming = TextTrimming.CharacterEllipsis;
                    lText.TextAlignment = TextAlignment.Center;
                    dc.DrawText(lText, new Point(x + 2, DayYOf(WorkBegin) + 2));
                }
                else
                {
                    var lText = Text(lCap.Text, 10.667, Color.FromRgb(0x2F, 0x4F, 0x4F), false, true);
                    lText.MaxTextWidth = Math.Max(1, c.W - 6);
                    lText.Trimming = TextTrimming.CharacterEllipsis;
                    lText.TextAlignment = TextAlignment.Center;
                    double y = DayYOf(lCap.At.TimeOfDay);
                    dc.DrawText(lText, new Point(x + 6, y + (SlotH - lText.Height) / 2));
                }
            }
        }

        private void RenderNowLine(DrawingContext dc, Palette p)
        {
            var lNow = DateTime.Now;
            Pen lPen = PenOf(p.NowLine, 2);
            // A two-pixel line at the current time across every column dated today; it is only as
            // current as the last repaint.
            foreach (var c in _cols.Where(k => k.Date == lNow.Date))
            {
                double y = DayYOf(lNow.TimeOfDay);
                dc.DrawLine(lPen, new Point(ColX(c), y), new Point(ColX(c) + c.W, y));
            }
        }

        private void RenderDayBlocks(DrawingContext dc, Palette p)
        {
            foreach (var c in _cols)
            {
                double x = ColX(c);
                if (x > _viewport.Width || x + c.W < HoursW)
                {
                    continue;
                }
                // Each block overlapping the column's day is clipped to that day; all-day blocks
                // are left to RenderAllDay.
                var lSegs = new List<Tuple<PlannerBlock, DateTime, DateTime>>();
                foreach (var b in _blocks)
                {
                    if (b.AllDay || !MatchesColumn(b, c))
                    {
                        continue;
                    }
                    // In resource columns, blocks of hidden resources are skipped.
                    if (!IsVisibleResource(b.Resource) && c.Resource >= 0)
                    {
                        continue;
                    }
                    var lStart = b.Start < c.Date ? c.Date : b.Start;
                    var lEnd = b.End > c.Date.AddDays(1) ? c.Date.AddDays(1) : b.End;
                    if (lEnd <= lStart)
                    {
                        continue;
                    }
                    lSegs.Add(Tuple.Create(b, lStart, lEnd));
                }
                // Overlapping segments are placed side by side by Lanes.
                foreach (var lane in Lanes(lSegs))
                {
                    var s = lane.Item1;
                    double lTop = DayYOf(s.Item2.TimeOfDay);
                    double lBottom = s.Item3 >= c.Date.AddDays(1) ? DayYOf(TimeSpan.FromDays(1)) : DayYOf(s.Item3.TimeOfDay);
                    // Example: a 150 px column with 3 lanes gives 48 px per lane, drawn 46 px wide
                    // to leave a gap.
                    double lLaneW = (c.W - 6) / lane.Item3;
                    var lR = new Rect(x + 3 + lLaneW * lane.Item2, lTop + 1,
                        Math.Max(4, lLaneW - (lane.Item3 > 1 ? 2 : 0)), Math.Max(6, lBottom - lTop - 2));
                    // Off-screen cards are not drawn, but their rectangles are still recorded;
                    // HitBlock ignores them outside the body.
                    if (lR.Bottom >= _headerH && lR.Top <= _viewport.Height)
                    {
                        if (PickMode && IsPickSlot(s.Item1))
                        {
                            DrawSlot(dc, p, s.Item1, lR);
                        }
                        else
                        {
                            // The first and last flags are true when the segment was not cut at
                            // midnight, so selection bars only mark the block's real ends.
                            DrawCard(dc, p, s.Item1, lR, s.Item2 == s.Item1.Start, s.Item3 == s.Item1.End, false);
                        }
                    }
                    _hits.Add(Tuple.Create(s.Item1, lR));
                }
            }
            // The ghost is drawn after all cards so it sits on top.
            DrawGhost(dc, p);
        }

        /// <summary>
        /// Lanes for overlapping segments: each segment with its lane and the
        /// lane count of its overlap group.
        /// </summary>
        private static List<Tuple<T, int, int>> Lanes<T>(List<T> aSegs) where T : Tuple<PlannerBlock, DateTime, DateTime>
        {
            // Sorts by start, longer first, then builds groups where each segment starts before
            // the group's running end. Within a group each segment takes the first lane already
            // free by its start; every member reports the group's lane count.
            var lResult = new List<Tuple<T, int, int>>();
            var lSorted = aSegs.OrderBy(s => s.Item2).ThenByDescending(s => s.Item3 - s.Item2).ToList();
            int i = 0;
            while (i < lSorted.Count)
            {
                var lGroup = new List<T> { lSorted[i] };
                var lGroupEnd = lSorted[i].Item3;
                int j = i + 1;
                for (; j < lSorted.Count && lSorted[j].Item2 < lGroupEnd; j++)
                {
                    lGroup.Add(lSorted[j]);
                    if (lSorted[j].Item3 > lGroupEnd)
                    {
                        lGroupEnd = lSorted[j].Item3;
                    }
                }
                var lLaneEnds = new List<DateTime>();
                var lLaneOf = new List<int>();
                foreach (var s in lGroup)
                {
                    // Example: A 09–11, B 09:30–10, C 10–12 form one group; A takes lane 0, B lane
                    // 1, and C reuses lane 1 because B ends at 10:00, so all three report 2 lanes.
                    int lLane = lLaneEnds.FindIndex(lEndAt => lEndAt <= s.Item2);
                    if (lLane < 0)
                    {
                        lLaneEnds.Add(s.Item3);
                        lLane = lLaneEnds.Count - 1;
                    }
                    else
                    {
                        lLaneEnds[lLane] = s.Item3;
                    }
                    lLaneOf.Add(lLane);
                }
                for (int k = 0; k < lGroup.Count; k++)
                {
                    lResult.Add(Tuple.Create(lGroup[k], lLaneOf[k], lLaneEnds.Count));
                }
                i = j;
            }
            return lResult;
        }

        private void RenderAllDay(DrawingContext dc, Palette p)
        {
            if (_allDayH <= 0)
            {
                return;
            }
            // The band sits under the day labels and resource bar; it scrolls sideways with the
            // columns but not vertically.
            double lTop = DayLabelHeight + (HasResourceBar ? ResBarH : 0);
            dc.PushClip(new RectangleGeometry(new Rect(HoursW, lTop, Math.Max(0, _viewport.Width - HoursW), _allDayH)));
            dc.DrawRectangle(Freeze(new SolidColorBrush(p.Label)), null, new Rect(HoursW, lTop, _viewport.Width, _allDayH));
            foreach (var c in _cols)
            {
                int lLane = 0;
                foreach (var b in _blocks.Where(k => k.AllDay && MatchesColumn(k, c)))
                {
                    // Blocks stack in list order, one 22 px lane each, with 19 px tall cards.
                    var lR = new Rect(ColX(c) + 2, lTop + 2 + lLane * AllDayLaneH, c.W - 4, ExeSlotH);
                    DrawCard(dc, p, b, lR, true, true, false);
                    _hits.Add(Tuple.Create(b, lR));
                    lLane++;
                }
            }
            dc.Pop();
        }

        private void RenderHoursLabel(DrawingContext dc, Palette p, Pen aLine)
        {
            // The gutter is filled with the background colour before the labels are drawn.
            var lArea = new Rect(0, _headerH, HoursW, Math.Max(0, _viewport.Height - _headerH));
            dc.PushClip(new RectangleGeometry(lArea));
            dc.DrawRectangle(Freeze(new SolidColorBrush(p.Background)), null, lArea);
            for (int m = 0; m < 1440; m += 30)
            {
                double y = DayYOf(TimeSpan.FromMinutes(m));
                if (y < _headerH - 20)
                {
                    continue;
                }
                if (y > _viewport.Height + 10)
                {
                    break;
                }
                var lLabel = m % 60 == 0
                    ? Text((m / 60).ToString("00") + ":00", 12, p.TimeText)
                    : Text(":30", 10, p.TimeSoft);
                // Labels are right aligned at x = 54: hours as "HH:00", half hours as a smaller
                // ":30".
                dc.DrawText(lLabel, new Point(54 - lLabel.Width, y - lLabel.Height / 2));
            }
            var lNow = DateTime.Now;
            // The now dot is shown when any column is today.
            if (_cols.Any(c => c.Date == lNow.Date))
            {
                double lNowY = DayYOf(lNow.TimeOfDay);
                dc.DrawEllipse(Freeze(new SolidColorBrush(p.NowLine)), null, new Point(57, lNowY), 5, 5);
            }
            dc.Pop();
            dc.DrawLine(PenOf(p.ColSep, 1), new Point(HoursW - 0.5, _headerH), new Point(HoursW - 0.5, _viewport.Height));
        }

        private void RenderDayHeaders(DrawingContext dc, Palette p, Pen aLine, Pen aDayPen)
        {
            // Drawn after the body, so the header covers cards scrolled upward.
            double lBottom = DayLabelHeight + (HasResourceBar ? ResBarH : 0);
            dc.DrawRectangle(Freeze(new SolidColorBrush(p.Header)), null, new Rect(0, 0, _viewport.Width, lBottom));
            if (HasResourceBar)
            {
                dc.DrawRectangle(Freeze(new SolidColorBrush(p.ResHeader)), null, new Rect(0, DayLabelHeight, _viewport.Width, ResBarH));
            }
            dc.PushClip(new RectangleGeometry(new Rect(HoursW, 0, Math.Max(0, _viewport.Width - HoursW), lBottom)));
            int lPerDay = _resources.Count == 0 ? 1 : Math.Max(1, _visibleRes.Count);
            // One label per date spanning all its resource columns; when DayLabelHeight is 0 (day
            // view with resources) there are none.
            foreach (var c in _cols.Where(k => k.FirstOfDay && DayLabelHeight > 0))
            {
                double x = ColX(c);
                double w = c.W * lPerDay;
                if (x > _viewport.Width || x + w < HoursW)
                {
                    continue;
                }
                // Day view shows the long date; week columns use a medium format above 150 px and
                // a short one below.
                string lLabel = View == PlannerView.Day
                    ? c.Date.ToString("dddd d MMMM yyyy", CultureInfo.CurrentCulture)
                    : w > 150
                        ? c.Date.ToString("ddd d MMMM", CultureInfo.CurrentCulture)
                        : c.Date.ToString("ddd d/MM", CultureInfo.CurrentCulture);
                DrawDayLabel(dc, p, lLabel, new Rect(x, 0, w, DayLabelHeight), c.Date == DateTime.Today);
                dc.DrawLine(aDayPen, new Point(Math.Round(x) + 0.5, 0), new Point(Math.Round(x) + 0.5, lBottom));
            }
            if (HasResourceBar)
            {
                foreach (var c in _cols)
                {
                    double x = ColX(c);
                    if (x > _viewport.Width || x + c.W < HoursW || c.Resource < 0)
                    {
                        continue;
                    }
                    // Each resource column gets its own centred label; a full-height day pen marks
                    // a new day, a shorter soft line separates resources within a day.
                    DrawResourceLabel(dc, p, _resources[c.Resource], new Rect(x, DayLabelHeight, c.W, ResBarH), true);
                    if (c.FirstOfDay)
                    {
                        dc.DrawLine(aDayPen, new Point(Math.Round(x) + 0.5, DayLabelHeight), new Point(Math.Round(x) + 0.5, lBottom));
                    }
                    else
                    {
                        dc.DrawLine(PenOf(p.ColSep, 1), new Point(Math.Round(x) + 0.5, DayLabelHeight + 10), new Point(Math.Round(x) + 0.5, lBottom - 10));
                    }
                }
                dc.DrawLine(PenOf(p.ColSep, 1), new Point(HoursW, DayLabelHeight + 0.5), new Point(_viewport.Width, DayLabelHeight + 0.5));
            }
            dc.Pop();
            dc.DrawLine(aLine, new Point(0, lBottom - 0.5), new Point(_viewport.Width, lBottom - 0.5));
            if (_allDayH > 0)
            {
                dc.DrawLine(aLine, new Point(0, _headerH - 0.5), new Point(_viewport.Width, _headerH - 0.5));
            }
        }

        private void DrawDayLabel(DrawingContext dc, Palette p, string aDate, Rect r, bool aToday)
        {
            // Today's label is bold; the pill is added only when text, gap and pill fit within the
            // width minus 8 px.
            var lText = Text(aDate, 12, p.LabelText, aToday);
            lText.MaxTextWidth = Math.Max(1, r.Width - 8);
            lText.MaxLineCount = 1;
            lText.Trimming = TextTrimming.CharacterEllipsis;
            if (aToday)
            {
                var lTag = Text(TodayText, 10.667, Colors.White, true);
                double lTagW = lTag.Width + 16;
                double lTagH = lTag.Height + 2;
                double lTotal = lText.Width + 6 + lTagW;
                if (lTotal <= r.Width - 8)
                {
                    double x = r.X + (r.Width - lTotal) / 2;
                    dc.DrawText(lText, new Point(x, r.Y + (r.Height - lText.Height) / 2));
                    var lPill = new Rect(x + lText.Width + 6, r.Y + (r.Height - lTagH) / 2, lTagW, lTagH);
                    dc.DrawRoundedRectangle(Freeze(new SolidColorBrush(p.Today)), null, lPill, lTagH / 2, lTagH / 2);
                    dc.DrawText(lTag, new Point(lPill.X + 8, lPill.Y + 1));
                    return;
                }
            }
            // Fallback: centred text, at least 4 px from the left edge.
            dc.DrawText(lText, new Point(r.X + Math.Max(4, (r.Width - lText.Width) / 2), r.Y + (r.Height - lText.Height) / 2));
        }

        private void DrawResourceLabel(DrawingContext dc, Palette p, PlannerResource aRes, Rect r, bool aCentered)
        {
            // The roster left column gets a large chip (image clipped to a circle, or initials), a
            // bold name, an optional subtitle and right-aligned text.
            if (RosterLook && !aCentered)
            {
                double lMid = r.Y + r.Height / 2;
                var lCentre = new Point(r.X + 16 + MonthLineH, lMid);
                if (aRes.Chip != null)
                {
                    dc.PushClip(new EllipseGeometry(lCentre, MonthLineH, MonthLineH));
                    dc.DrawImage(aRes.Chip, new Rect(lCentre.X - MonthLineH, lMid - MonthLineH, 36, 36));
                    dc.Pop();
                }
                else
                {
                    // Chip colours come from the "ChipBlueBg" and "ChipBlueText" resources when
                    // present, otherwise fixed defaults.
                    var lBack = (TryFindResource("ChipBlueBg") as SolidColorBrush)?.Color ?? Color.FromRgb(0xE3, 0xEF, 0xFB);
                    var lFore = (TryFindResource("ChipBlueText") as SolidColorBrush)?.Color ?? Color.FromRgb(0x0D, 0x47, 0xA1);
                    dc.DrawEllipse(Freeze(new SolidColorBrush(lBack)), null, lCentre, MonthLineH, MonthLineH);
                    var lInit = Text(InitialsOf(aRes.Text), 11, lFore, true);
                    dc.DrawText(lInit, new Point(lCentre.X - lInit.Width / 2, lMid - lInit.Height / 2));
                }
                double lRightW = 0;
                if (!string.IsNullOrEmpty(aRes.RightText))
                {
                    var lRight = Text(aRes.RightText, 13, p.LabelText, true);
                    lRightW = lRight.Width + 16;
                    dc.DrawText(lRight, new Point(r.Right - lRight.Width - 16, lMid - lRight.Height / 2));
                }
                double lX = lCentre.X + MonthLineH + 12;
                var lName = Text(aRes.Text, 13, p.LabelText, true);
                lName.MaxTextWidth = Math.Max(1, r.Right - lX - lRightW - 8);
                lName.MaxLineCount = 1;
                lName.Trimming = TextTrimming.CharacterEllipsis;
                bool lHasSub = !string.IsNullOrEmpty(aRes.SubText);
                // With a subtitle the name sits just above the middle and the subtitle just below;
                // otherwise the name is centred.
                double lY = lHasSub ? lMid - lName.Height + 1 : lMid - lName.Height / 2;
                dc.DrawText(lName, new Point(lX, lY));
                if (lHasSub)
                {
                    var lSub = Text(aRes.SubText, 11.5, p.LabelSoft);
                    lSub.MaxTextWidth = Math.Max(1, r.Right - lX - lRightW - 8);
                    lSub.MaxLineCount = 1;
                    lSub.Trimming = TextTrimming.CharacterEllipsis;
                    dc.DrawText(lSub, new Point(lX, lMid + 1));
                }
                return;
            }
            // Compact label: a 24 px dot or chip, the name and an optional busy icon, centred in
            // headers or left aligned at 8 px in the scheduler column.
            double lBusyW = aRes.Busy ? 18 : 0;
            var lText = Text(aRes.Text, 12.5, p.ResText);
            // Name width leaves room for the dot area (32 px), 12 px of margins and 18 px for the
            // busy icon when shown.
            lText.MaxTextWidth = Math.Max(1, r.Width - 12 - DayLabelH - lBusyW);
            lText.MaxLineCount = 1;
            lText.Trimming = TextTrimming.CharacterEllipsis;
            double lTotal = DayLabelH + lText.Width + lBusyW;
            double lLeft = aCentered ? r.X + Math.Max(6, (r.Width - lTotal) / 2) : r.X + 8;
            double lMiddle = r.Y + r.Height / 2;
            var lDot = new Point(lLeft + 12, lMiddle);
            if (aRes.Chip != null)
            {
                dc.PushClip(new EllipseGeometry(lDot, 12, 12));
                dc.DrawImage(aRes.Chip, new Rect(lLeft, lMiddle - 12, MonthHeaderH, MonthHeaderH));
                dc.Pop();
            }
            else
            {
                // The dot uses the resource's Dot colour, or a colour derived from its name by
                // ColourOf.
                dc.DrawEllipse(Freeze(new SolidColorBrush(aRes.Dot ?? ColourOf(aRes.Text))), null, lDot, 12, 12);
                // A resource named "Online", compared trimmed and case-insensitively, shows the
                // camera symbol instead of initials.
                if (string.Equals((aRes.Text ?? string.Empty).Trim(), "Online", StringComparison.OrdinalIgnoreCase))
                {
                    DrawCamera(dc, lDot);
                }
                else
                {
                    var lInit = Text(InitialsOf(aRes.Text), 10, Colors.White, true);
                    dc.DrawText(lInit, new Point(lDot.X - lInit.Width / 2, lMiddle - lInit.Height / 2));
                }
            }
            dc.DrawText(lText, new Point(lLeft + DayLabelH, lMiddle - lText.Height / 2));
            if (aRes.Busy && PlannerIcons.Busy != null)
            {
                dc.DrawImage(PlannerIcons.Busy, new Rect(lLeft + DayLabelH + lText.Width + 6, lMiddle - 8, 16, 16));
            }
        }

        private void DrawDragLabel(DrawingContext? dc)
        {
            // Only in the roster-look scheduler while dragging, and only when a DragLabel callback
            // is set and returns text.
            if (!RosterLook || !_dragging || _dragBlock == null || DragLabel == null || View != PlannerView.Scheduler) return;

            string? lText = DragLabel(_ghostStart, _ghostEnd);
            if (string.IsNullOrEmpty(lText)) return;

            // With no resources every ghost is on row 0; a ghost on a hidden resource gets no
            // label.
            int lIdx = _visibleRes.IndexOf(_ghostRes);
            if (_resources.Count == 0) lIdx = 0;
            if (lIdx < 0) return;

            var text = Text(lText!, 12, Colors.White, true);
            // Placed 8 px right of the edge being dragged: the start for GrowStart, the end
            // otherwise.
            double lX = SchedX(_mode == DragMode.GrowStart ? _ghostStart : _ghostEnd) + 8;
            double lRowY = SchedRowY(lIdx) + 4;
            var r = new Rect(lX, lRowY, text.Width + 20, text.Height + 10);
            // If it would run past the right edge, it flips to the left of the ghost's start, but
            // not into the label column.
            if (r.Right > _viewport.Width - 4) r.X = Math.Max(LeftW + 4, SchedX(_ghostStart) - r.Width - 8);
            dc!.DrawRoundedRectangle(Freeze(new SolidColorBrush(Color.FromRgb(0x1F, 0x29, 0x33))), null, r, 5, 5);
            dc.DrawText(text, new Point(r.X + 10, r.Y + 5));
        }

        private void DrawGhost(DrawingContext dc, Palette p)
        {
            // Builds a temporary block with the dragged block's look and the ghost's times and
            // resource; it is not selected, so no selection bars appear.
            if (!_dragging || _dragBlock == null) return;

            var lGhost = new PlannerBlock
            {
                Text = _dragBlock.Text, RightText = _dragBlock.RightText, BottomText = _dragBlock.BottomText,
                Back = _dragBlock.Back, Busy = _dragBlock.Busy, Fore = _dragBlock.Fore,
                Start = _ghostStart, End = _ghostEnd, Resource = _ghostRes, Look = _dragBlock.Look
            };

            if (lGhost.Look != null && View == PlannerView.Scheduler)
            {
                int lIdx = _visibleRes.IndexOf(_ghostRes);
                if (_resources.Count == 0) lIdx = 0;
                if (lIdx < 0) return;
                double lRowY = SchedRowY(lIdx);
                // In the roster look the ghost's title becomes its time span, so the pointer shows
                // the new timing.
                lGhost.Text = _ghostStart.ToString("HH:mm") + "–" + _ghostEnd.ToString("HH:mm");
                DrawLookCard(dc, p, lGhost, new Rect(SchedX(_ghostStart) + 1, lRowY + 8, Math.Max(6, SchedX(_ghostEnd) - SchedX(_ghostStart) - 2), _rowH - 16), true);
                return;
            }

            if (View == PlannerView.Month)
            {
                double offDays = (_ghostStart.Date - MonthFirst).TotalDays;
                // A ghost moved outside the month grid is not drawn.
                if (offDays < 0 || offDays >= Weeks * 7) return;
                int lRow = (int)offDays / 7, lCol = (int)offDays % 7;
                var lR = new Rect(lCol * _monthCellW + CardInset, MonthHeaderH + lRow * _monthCellH + MonthHeaderH, _monthCellW - 6, 16);
                dc.PushOpacity(0.6);
                DrawMonthLine(dc, p, lGhost, lR);
                dc.Pop();
            }
            else if (View == PlannerView.Scheduler)
            {
                int lIdx = _visibleRes.IndexOf(_ghostRes);
                if (_resources.Count == 0) lIdx = 0;
                if (lIdx < 0) return;
                double lRowY = SchedRowY(lIdx);
                DrawCard(dc, p, lGhost, new Rect(SchedX(_ghostStart) + 1, lRowY + 3, Math.Max(6, SchedX(_ghostEnd) - SchedX(_ghostStart) - 2), _rowH - 6), true, true, true);
            }
            else
            {
                // In day and week views the ghost is drawn in every matching column its span
                // touches, clipped per day like normal cards.
                foreach (var c in _cols.Where(k => (k.Resource < 0 || k.Resource == _ghostRes) && _ghostStart < k.Date.AddDays(1) && _ghostEnd > k.Date))
                {
                    var lStart = _ghostStart < c.Date ? c.Date : _ghostStart;
                    var lEnd = _ghostEnd > c.Date.AddDays(1) ? c.Date.AddDays(1) : _ghostEnd;
                    double lTop = DayYOf(lStart.TimeOfDay);
                    double lBottom = lEnd >= c.Date.AddDays(1) ? DayYOf(TimeSpan.FromDays(1)) : DayYOf(lEnd.TimeOfDay);
                    DrawCard(dc, p, lGhost, new Rect(ColX(c) + 2, lTop + 1, c.W - 6, Math.Max(6, lBottom - lTop - 2)), lStart == _ghostStart, lEnd == _ghostEnd, true);
                }
            }
        }

        private Brush Hatch(Palette p)
        {
            // Rebuilt only when HatchA changes, i.e. after a palette switch.
            if (_hatch != null && _hatchFor == p.HatchA)
            {
                return _hatch;
            }
            var lGroup = new DrawingGroup();
            lGroup.Children.Add(new GeometryDrawing(
                Freeze(new SolidColorBrush(p.HatchA)), null, new RectangleGeometry(new Rect(0, 0, 12, 12))));
            // Two triangles in HatchB over a 12 × 12 HatchA tile; tiled, they form continuous
            // diagonal bands.
            StreamGeometry lStripe = new StreamGeometry();
            using (var ctx = lStripe.Open())
            {
                ctx.BeginFigure(new Point(0, 6), true, true);
                ctx.LineTo(new Point(6, 0), false, false);
                ctx.LineTo(new Point(12, 0), false, false);
                ctx.LineTo(new Point(0, 12), false, false);
                ctx.BeginFigure(new Point(6, 12), true, true);
                ctx.LineTo(new Point(12, 6), false, false);
                ctx.LineTo(new Point(12, 12), false, false);
            }
            lStripe.Freeze();
            lGroup.Children.Add(new GeometryDrawing(
                Freeze(new SolidColorBrush(p.HatchB)), null, lStripe));
            _hatch = Freeze(new DrawingBrush(lGroup)
            {
                TileMode = TileMode.Tile,
                Viewport = new Rect(0, 0, 12, 12),
                ViewportUnits = BrushMappingMode.Absolute,
                Stretch = Stretch.None
            });
            _hatchFor = p.HatchA;
            return _hatch;
        }

        /// <summary>Initials for a resource chip.</summary>
        private static string InitialsOf(string? aName)
        {
            // Splits on spaces: an empty name gives "?", one word its first two letters, more
            // words the first letters of the first and last word, e.g. "North Wing" → "NW", "Lab"
            // → "LA".
            var lParts = (aName ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (lParts.Length == 0)
            {
                return "?";
            }
            if (lParts.Length == 1)
            {
                return lParts[0].Substring(0, Math.Min(2, lParts[0].Length)).ToUpperInvariant();
            }
            return (lParts[0].Substring(0, 1) + lParts[lParts.Length - 1].Substring(0, 1)).ToUpperInvariant();
        }

        /// <summary>A stable colour per resource, picked by a hash of its name.</summary>
        private static Color ColourOf(string? aName)
        {
            // A polynomial hash (×31 per character from 17) that wraps on overflow; masking off
            // the sign bit keeps the index non-negative, so the same name always picks the same of
            // the eight colours.
            int lHash = 17;
            var lText = aName ?? string.Empty;
            for (int i = 0; i < lText.Length; i++)
            {
                char lC = lText[i];
                lHash = lHash * 31 + lC;
            }
            return HeaderColours[(lHash & int.MaxValue) % HeaderColours.Length];
        }

        private static void DrawCamera(DrawingContext dc, Point c)
        {
            var lBrush = System.Windows.Media.Brushes.White;
            // A small rounded body left of the centre and a trapezoid lens to its right, both
            // white.
            dc.DrawRoundedRectangle(lBrush, null, new Rect(c.X - 7, c.Y - 4, 9, 8), 1.5, 1.5);
            var lLens = new StreamGeometry();
            using (var lContext = lLens.Open())
            {
                lContext.BeginFigure(new Point(c.X + 3, c.Y - 1), true, true);
                lContext.LineTo(new Point(c.X + 7, c.Y - 4), false, false);
                lContext.LineTo(new Point(c.X + 7, c.Y + 4), false, false);
                lContext.LineTo(new Point(c.X + 3, c.Y + 1), false, false);
            }
            lLens.Freeze();
            dc.DrawGeometry(lBrush, null, lLens);
        }

        private void RenderScheduler(DrawingContext dc, Palette p)
        {
            // Paints the clipped body first (row backgrounds, selection, slot lines, now line,
            // cards, ghost, drag label), then the top band and the left resource column over it.
            Pen lLine = PenOf(p.Line, 1);
            Pen lSoft = PenOf(p.LineSoft, 1);
            int lSlots = SchedulerSlots();
            // Without resources there is one row, −1, that shows every block.
            var lRows = _resources.Count == 0 ? new List<int> { -1 } : _visibleRes;
            var lArea = new Rect(LeftW, SchedHeaderH, Math.Max(0, _viewport.Width - LeftW),
                Math.Max(0, _viewport.Height - SchedHeaderH));
            dc.PushClip(new RectangleGeometry(lArea));
            for (int i = 0; i < lRows.Count; i++)
            {
                double y = SchedRowY(i);
                dc.DrawRectangle(Freeze(new SolidColorBrush(p.Work)), null, new Rect(LeftW, y, _viewport.Width, _rowH));
                if (lRows[i] == SelectedResource)
                {
                    // The range is highlighted only when it starts on the shown date and no block
                    // is being dragged.
                    if (SelectedStart.Date == FirstDate && !_dragging)
                    {
                        double a = SchedX(SelectedStart);
                        double b = SchedX(SelectedEnd);
                        dc.DrawRectangle(Freeze(new SolidColorBrush(p.Select)), null,
                            new Rect(a, y + 1, Math.Max(_slotW, b - a), _rowH - 2));
                    }
                }
                dc.DrawLine(lLine, new Point(LeftW, Math.Round(y + _rowH) + 0.5), new Point(_viewport.Width, Math.Round(y + _rowH) + 0.5));
            }
            for (int i = 0; i <= lSlots; i++)
            {
                double x = Math.Round(LeftW + i * _slotW - _hOffset) + 0.5;
                if (x < LeftW)
                {
                    continue;
                }
                if (x > _viewport.Width)
                {
                    break;
                }
                // Hours are counted from WorkBegin, e.g. WorkBegin 08:30 at Resolution 30 puts the
                // first hour line at slot 1 (09:00); the roster look skips all other lines.
                bool lHour = (WorkBegin.TotalMinutes + i * Resolution) % 60 == 0;
                // In de roosterlook alleen lijnen op het uur.
                if (RosterLook && !lHour)
                    continue;
                dc.DrawLine(lHour ? lLine : lSoft, new Point(x, SchedHeaderH), new Point(x, _viewport.Height));
            }
            var lNow = DateTime.Now;
            // The plain scheduler draws the now line under the cards; the roster look draws it
            // after them.
            if (lNow.Date == FirstDate && !RosterLook)
            {
                double x = SchedX(lNow);
                dc.DrawLine(PenOf(p.NowLine, 1.5), new Point(x, SchedHeaderH), new Point(x, _viewport.Height));
            }

            // Vertical margin above and below the lanes in a row: 8 px in the roster look, 3 px
            // otherwise.
            double const_MinCardH = RosterLook ? 8 : 3;
            for (int i = 0; i < lRows.Count; i++)
            {
                int lRes = lRows[i];
                // Blocks touching FirstDate; parts before WorkBegin map left of the label column
                // and are clipped.
                var lSegs = _blocks.Where(b => (lRes < 0 || b.Resource == lRes) && b.Start < FirstDate.AddDays(1) && b.End > FirstDate)
                    .Select(b => Tuple.Create(b, b.Start, b.End)).ToList();
                double lRowY = SchedRowY(i);
                foreach (var lane in Lanes(lSegs))
                {
                    var s = lane.Item1;
                    // Example: a 76 px roster row with 2 lanes gives (76 − 16) / 2 = 30 px per
                    // lane.
                    double lLaneH = (_rowH - 2 * const_MinCardH) / lane.Item3;
                    double sx = SchedX(s.Item2), ex = SchedX(s.Item3);
                    var segR = new Rect(sx + 1, lRowY + const_MinCardH + lLaneH * lane.Item2,
                        Math.Max(6, ex - sx - 2), Math.Max(8, lLaneH - 2));
                    // During a drag in the roster look the origin card fades;
                    // the ghost that follows the pointer carries the timing.
                    bool lGrip = RosterLook && _dragging && !_copyDrag && s.Item1 == _dragBlock;
                    if (lGrip) dc.PushOpacity(0.4);
                    DrawCard(dc, p, s.Item1, segR, true, true, false);
                    if (lGrip) dc.Pop();
                    _hits.Add(Tuple.Create(s.Item1, segR));
                }
            }
            // The now-indicator of the roster look draws after the cards.
            if (lNow.Date == FirstDate && RosterLook)
            {
                double x = Math.Round(SchedX(lNow)) + 0.5;
                var lCol = Color.FromRgb(0xDC, 0x26, 0x26);
                dc.DrawLine(PenOf(lCol, 2), new Point(x, SchedHeaderH), new Point(x, _viewport.Height));
                // The dot sits at y 54, just below the 50 px header band.
                dc.DrawEllipse(Freeze(new SolidColorBrush(lCol)), null, new Point(x, 54), 5, 5);
            }
            DrawGhost(dc, p);
            DrawDragLabel(dc);
            dc.Pop();
            // top-band: solid, a background for the time labels
            dc.DrawRectangle(Freeze(new SolidColorBrush(p.Header)), null, new Rect(0, 0, _viewport.Width, SchedHeaderH));
            if (RosterLook)
            {
                // The roster header shows the uppercased ResourceHeaderText on the left and hour
                // labels centred on the hour lines.
                var lTitle = Text((ResourceHeaderText ?? string.Empty).ToUpperInvariant(), 11, p.LabelText, true);
                dc.DrawText(lTitle, new Point(16, (SchedHeaderH - lTitle.Height) / 2));
                dc.PushClip(new RectangleGeometry(new Rect(LeftW, 0, Math.Max(0, _viewport.Width - LeftW), SchedHeaderH)));
                for (int i = 0; i <= lSlots; i++)
                {
                    var lTime = WorkBegin + TimeSpan.FromMinutes(i * Resolution);
                    if (lTime.TotalMinutes % 60 != 0) continue;
                    double x = LeftW + i * _slotW - _hOffset;
                    if (x > _viewport.Width) break;
                    var lLabel = Text(((int)lTime.TotalHours % 24).ToString("00") + ":00", 11, p.LabelSoft);
                    // Labels that would cross into the left column are skipped.
                    if (x - lLabel.Width / 2 >= LeftW + 2)
                        dc.DrawText(lLabel, new Point(x - lLabel.Width / 2, (SchedHeaderH - lLabel.Height) / 2));
                }
                dc.Pop();
            }
            else
            {
                // The plain header has a date row, then time labels whose line ticks start at y
                // 34.
                DrawDayLabel(dc, p, FirstDate.ToString("dddd d MMMM yyyy", CultureInfo.CurrentCulture), new Rect(LeftW, 0, Math.Max(0, _viewport.Width - LeftW), MonthHeaderH), FirstDate == DateTime.Today);
                dc.PushClip(new RectangleGeometry(new Rect(LeftW, MonthHeaderH, Math.Max(0, _viewport.Width - LeftW), 26)));
                for (int i = 0; i <= lSlots; i++)
                {
                    var lTime = WorkBegin + TimeSpan.FromMinutes(i * Resolution);
                    // Minute labels appear only when slots are at least 36 px wide; hours are
                    // taken modulo 24 so spans past midnight read 00:00, 01:00.
                    if (lTime.TotalMinutes % 60 != 0 && _slotW < 36)
                    {
                        continue;
                    }
                    double x = LeftW + i * _slotW - _hOffset;
                    if (x > _viewport.Width)
                    {
                        break;
                    }
                    var lLabel = Text(lTime.TotalMinutes % 60 == 0
                        ? ((int)lTime.TotalHours % 24).ToString("00") + ":00"
                        : lTime.Minutes.ToString("00"),
                        lTime.TotalMinutes % 60 == 0 ? 12 : 10.667,
                        lTime.TotalMinutes % 60 == 0 ? p.LabelText : p.LabelSoft,
                        lTime.TotalMinutes % 60 == 0);
                    dc.DrawText(lLabel, new Point(x + 3, MonthHeaderH + (26 - lLabel.Height) / 2));
                    dc.DrawLine(lTime.TotalMinutes % 60 == 0 ? lLine : lSoft,
                        new Point(Math.Round(x) + 0.5, 34), new Point(Math.Round(x) + 0.5, SchedHeaderH));
                }
                dc.Pop();
            }
            dc.DrawLine(lLine, new Point(0, SchedHeaderH - 0.5), new Point(_viewport.Width, SchedHeaderH - 0.5));
            // The left column is painted last so it covers cards scrolled to the left.
            dc.PushClip(new RectangleGeometry(new Rect(0, SchedHeaderH, LeftW, Math.Max(0, _viewport.Height - SchedHeaderH))));
            dc.DrawRectangle(Freeze(new SolidColorBrush(RosterLook ? p.Work : p.Label)), null,
                new Rect(0, SchedHeaderH, LeftW, _viewport.Height));
            for (int i = 0; i < lRows.Count; i++)
            {
                // The −1 row of a planner without resources has no label.
                if (lRows[i] < 0)
                {
                    continue;
                }
                double y = SchedRowY(i);
                DrawResourceLabel(dc, p, _resources[lRows[i]], new Rect(0, y, LeftW, _rowH), false);
                dc.DrawLine(lLine, new Point(0, Math.Round(y + _rowH) + 0.5), new Point(LeftW, Math.Round(y + _rowH) + 0.5));
            }
            dc.Pop();
            dc.DrawLine(lLine, new Point(LeftW - 0.5, 0), new Point(LeftW - 0.5, _viewport.Height));
        }

        private void DrawCard(DrawingContext dc, Palette p, PlannerBlock b, Rect r, bool aIsFirst, bool aIsLast, bool aGhost)
        {
            // Rectangles under 2 px in either direction are skipped, which also keeps the Push/Pop
            // pairs below balanced.
            if (r.Width < 2 || r.Height < 2)
            {
                return;
            }
            // Blocks with a Look are drawn entirely by DrawLookCard.
            if (b.Look != null)
            {
                DrawLookCard(dc, p, b, r, aGhost);
                return;
            }
            // The ghost's opacity is pushed here and popped at both exits.
            if (aGhost)
            {
                dc.PushOpacity(0.45);
            }

            var lGeom = new RectangleGeometry(r, Corner, Corner);
            // Two faint offset shapes under a real card act as a drop shadow; ghosts get none.
            if (!aGhost)
            {
                dc.DrawRoundedRectangle(Freeze(new SolidColorBrush(Color.FromArgb(0x0A, 0, 0, 0))), null,
                    new Rect(r.X, r.Y + 2, r.Width, r.Height), Corner, Corner);
                dc.DrawRoundedRectangle(Freeze(new SolidColorBrush(Color.FromArgb(0x10, 0, 0, 0))), null,
                    new Rect(r.X, r.Y + 1, r.Width, r.Height), Corner, Corner);
            }
            dc.DrawGeometry(BackBrush(p, b), null, lGeom);
            dc.PushClip(lGeom);
            DrawLoudStrip(dc, b, r);
            var lFore = CardFore(p, b);
            // A Busy colour draws its own left strip and also colours the selection bars.
            var lBusy = b.Busy != null ? Freeze(new SolidColorBrush((Color)b.Busy)) : null;
            if (lBusy != null)
            {
                dc.DrawRectangle(lBusy, null, new Rect(r.X, r.Y, Math.Min(Strip, r.Width), r.Height));
            }
            if (b.Selected && View != PlannerView.Month)
            {
                // The selection strip: top and bottom bars on the time views,
                // both side edges on the scheduler.
                var lSelect = lBusy ?? Freeze(new SolidColorBrush(Color.FromArgb(0x78, p.Today.R, p.Today.G, p.Today.B)));
                // The scheduler marks selection on both side edges; time views mark only the
                // block's real first and last segments.
                if (View == PlannerView.Scheduler)
                {
                    dc.DrawRectangle(lSelect, null, new Rect(r.X, r.Y, Math.Min(6, r.Width), r.Height));
                    dc.DrawRectangle(lSelect, null, new Rect(r.Right - 6, r.Y, 6, r.Height));
                }
                else
                {
                    if (aIsFirst)
                    {
                        dc.DrawRectangle(lSelect, null, new Rect(r.X, r.Y, r.Width, 6));
                    }
                    if (aIsLast)
                    {
                        dc.DrawRectangle(lSelect, null, new Rect(r.X, r.Bottom - 6, r.Width, 6));
                    }
                }
            }
            // Progress bar along the top of the card.
            if (b.Progress > 0 && b.Progress != 100)
            {
                // A bar on the top edge, e.g. 40 % of a 100 px card is 38.4 px; it is drawn only
                // for values above 0 other than 100.
                double lWidth = r.Width - 4;
                dc.DrawRectangle(Freeze(new SolidColorBrush(b.ProgressColor)), null,
                    new Rect(r.X + 4, r.Y, Math.Max(0, lWidth * b.Progress / 100), 3));
            }
            dc.Pop();
            // Selected cards get a thicker, darker outline.
            var lRing = b.Selected ? PenOf(Darker(p.Line, 0.6), 2) : PenOf(p.Line, 1);
            dc.DrawGeometry(null, lRing, lGeom);

            if (!aGhost && b == _hoverBlock)
                dc.DrawGeometry(HoverBrush, null, lGeom);

            // Full padding needs a card at least 26 px tall and 40 px wide; smaller cards use 2
            // px.
            double lPad = r.Height >= 26 && r.Width >= 40 ? CardPad : 2;
            double lPadDown = lPad;
            // When two lines of text would not fit with full padding but would with 2 px, the top
            // and bottom padding shrink to 2 px.
            if (lPad > 2 && !string.IsNullOrEmpty(b.BottomText))
            {
                double lUsed = 2 * Text("X", 10.667, Colors.Black).Height;
                if (r.Height - 2 * lPad < lUsed && r.Height - 4 >= lUsed)
                {
                    lPadDown = 2;
                }
            }
            // The inner area leaves room for the 6 px selection bars on a selected block's first
            // and last segment in time views.
            var lInner = new Rect(r.X + CardPadRight + lPad,
                r.Y + lPadDown + (b.Selected && aIsFirst && View != PlannerView.Scheduler ? Marker : 0),
                Math.Max(0, r.Width - CardPadRight - lPad - Math.Min(lPad, 4)), 0);
            lInner.Height = Math.Max(0, r.Bottom - lPadDown - lInner.Y - (b.Selected && aIsLast && View != PlannerView.Scheduler ? Marker : 0));
            // Too small for text; the card shape is already drawn.
            if (lInner.Width < 8 || lInner.Height < 6)
            {
                // Pops the ghost opacity before returning early, so pushes and pops stay balanced.
                if (aGhost)
                {
                    dc.Pop();
                }
                return;
            }
            dc.PushClip(new RectangleGeometry(lInner));
            double lIconsW = 0;
            // Icons are right aligned at 16 px each; lIconsW is the width they take.
            foreach (var lIcon in b.Icons)
            {
                lIconsW += 16;
                dc.DrawImage(lIcon, new Rect(lInner.Right - lIconsW, lInner.Y, 16, 16));
            }
            // A RightText equal to NoApText switches the card to show BottomText as its main text,
            // with no right text or separate description.
            bool lNoHeader = b.RightText == PlannerBlock.NoApText;
            string lText = lNoHeader ? b.BottomText : b.Text;
            // Time-first layout: the time line, then the text from 15 px down, then the
            // description when space remains.
            if (ShowBlockTime && !b.AllDay && View != PlannerView.Month && View != PlannerView.Scheduler && lInner.Height > 15)
            {
                // Time bold on the first line; the appointment line starts a line below it.
                var lWL = Text(string.Format("{0:HH:mm} – {1:HH:mm}", b.Start, b.End), 10.667, lFore, true);
                lWL.MaxTextWidth = Math.Max(1, lInner.Width - lIconsW - 2);
                lWL.MaxLineCount = 1;
                lWL.Trimming = TextTrimming.CharacterEllipsis;
                dc.DrawText(lWL, new Point(lInner.X + 1, lInner.Y));
                double lNext = lInner.Y + 15;
                if (lNext < lInner.Bottom - 8)
                {
                    bool lWDesc = !lNoHeader && !string.IsNullOrEmpty(b.BottomText);
                    var lWText = Text(lText, 10.667, lFore);
                    lWText.MaxTextWidth = Math.Max(1, lInner.Width - 2);
                    lWText.MaxTextHeight = Math.Max(1, lInner.Bottom - lNext);
                    if (lWDesc)
                    {
                        // LinesFor allows two title lines when a description follows, but only one
                        // if any word is wider than the line.
                        lWText.MaxLineCount = LinesFor(lText, 10.667, false, lInner.Width - 2, 2);
                    }
                    lWText.Trimming = TextTrimming.CharacterEllipsis;
                    dc.DrawText(lWText, new Point(lInner.X + 1, lNext));
                    double lAfter = lNext + lWText.Height;
                    if (lWDesc && lAfter < lInner.Bottom - 8)
                    {
                        var lWDescT = Text(b.BottomText.TrimEnd(), 10.667, Color.FromArgb(0xC8, lFore.R, lFore.G, lFore.B));
                        lWDescT.MaxTextWidth = Math.Max(1, lInner.Width - 2);
                        lWDescT.MaxLineCount = LinesFor(b.BottomText, 10.667, false, lInner.Width - 2, int.MaxValue);
                        lWDescT.MaxTextHeight = Math.Max(1, lInner.Bottom - lAfter);
                        lWDescT.Trimming = TextTrimming.CharacterEllipsis;
                        dc.DrawText(lWDescT, new Point(lInner.X + 1, lAfter));
                    }
                }
            }
            else if (lInner.Height > 15)
            {
                // Standard layout: an optional right-text line (20 px), then the bold title, then
                // the description.
                double lTop = lInner.Y;
                if (!lNoHeader && !string.IsNullOrEmpty(b.RightText))
                {
                    var lRT = Text(b.RightText, 10.667, lFore);
                    lRT.MaxLineCount = 1;
                    dc.DrawText(lRT, new Point(lInner.Right - lIconsW - lRT.Width - 2, lInner.Y));
                    lTop += 20;
                }
                // A description needs a card more than 30 px tall and a block that starts and ends
                // on the same date.
                bool lDesc = !lNoHeader && r.Height > 30
                    && b.Start.Date == b.End.AddTicks(-1).Date && !string.IsNullOrEmpty(b.BottomText);
                var lInnerText = Text(lText, 10.667, lFore, true);
                lInnerText.MaxTextWidth = Math.Max(1, lInner.Width - (lTop == lInner.Y ? lIconsW : 0) - 2);
                lInnerText.MaxTextHeight = Math.Max(1, lInner.Bottom - lTop);
                if (lDesc)
                {
                    lInnerText.MaxLineCount = LinesFor(lText, 10.667, true, lInnerText.MaxTextWidth, 2);
                }
                lInnerText.Trimming = TextTrimming.CharacterEllipsis;
                dc.DrawText(lInnerText, new Point(lInner.X + 1, lTop));
                if (lDesc)
                {
                    double lNext = lTop + lInnerText.Height;
                    if (lNext < lInner.Bottom - 8)
                    {
                        var lDescT = Text(b.BottomText.TrimEnd(), 10.667, lFore);
                        lDescT.MaxTextWidth = Math.Max(1, lInner.Width - 2);
                        lDescT.MaxLineCount = LinesFor(b.BottomText, 10.667, false, lInner.Width - 2, int.MaxValue);
                        lDescT.MaxTextHeight = Math.Max(1, lInner.Bottom - lNext);
                        lDescT.Trimming = TextTrimming.CharacterEllipsis;
                        dc.DrawText(lDescT, new Point(lInner.X + 1, lNext));
                    }
                }
            }
            else
            {
                // Cards 15 px tall or less show a single bold line.
                var lInlineRight = Text(lText, 10.667, lFore, true);
                lInlineRight.MaxTextWidth = Math.Max(1, lInner.Width - lIconsW - 2);
                lInlineRight.MaxLineCount = 1;
                lInlineRight.Trimming = TextTrimming.CharacterEllipsis;
                dc.DrawText(lInlineRight, new Point(lInner.X + 1, lInner.Y));
            }
            dc.Pop();
            // Matches the opacity push for ghosts at the top.
            if (aGhost)
            {
                dc.Pop();
            }
        }

        private int LinesFor(string aText, double aSize, bool aBold, double aWidth, int aMax)
        {
            // No limit is needed for an empty text or when aMax is 1 or less; the result is at
            // least 1.
            if (aMax <= 1 || string.IsNullOrEmpty(aText))
            {
                return Math.Max(1, aMax);
            }
            // A single word wider than the line would be broken anyway, so one line is allowed;
            // otherwise aMax lines.
            foreach (var lWord in aText.Split(new[] { ' ', '\r', '\n', '\t' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (Text(lWord, aSize, Colors.Black, aBold).WidthIncludingTrailingWhitespace > aWidth)
                {
                    return 1;
                }
            }
            return aMax;
        }

        private void RenderMonth(DrawingContext dc, Palette p)
        {
            Pen lLine = PenOf(p.Line, 1);
            dc.DrawRectangle(Freeze(new SolidColorBrush(p.Header)), null, new Rect(0, 0, _viewport.Width, MonthHeaderH));
            var lFirst = MonthFirst;
            // Weekday names follow FirstDate's weekday, so the header matches whatever day the
            // grid starts on.
            for (int lDay = 0; lDay < 7; lDay++)
            {
                var lInfo = CultureInfo.CurrentCulture.DateTimeFormat;
                var lName = lInfo.GetDayName(lFirst.AddDays(lDay).DayOfWeek);
                var lText = Text(lName, 12, p.LabelText);
                lText.MaxTextWidth = Math.Max(1, _monthCellW - 4);
                lText.MaxLineCount = 1;
                lText.Trimming = TextTrimming.CharacterEllipsis;
                dc.DrawText(lText, new Point(lDay * _monthCellW + (_monthCellW - lText.Width) / 2, (MonthHeaderH - lText.Height) / 2));
            }
            // The month shown is the one of the grid's middle day, e.g. day 17 of a five-week
            // grid; cells of other months get the Free colour.
            var lMiddle = MonthFirst.AddDays((Weeks * 7) / 2);
            int lMonth = lMiddle.Month;
            for (int lWeek = 0; lWeek < Weeks; lWeek++)
            {
                for (int lDay = 0; lDay < 7; lDay++)
                {
                var lDate = MonthFirst.AddDays(lWeek * 7 + lDay);
                var lRect = new Rect(lDay * _monthCellW, MonthHeaderH + lWeek * _monthCellH,
                    _monthCellW, _monthCellH);
                var lBack = lDate.Month != lMonth ? p.Free : p.Work;
                dc.DrawRectangle(Freeze(new SolidColorBrush(lBack)), null, lRect);
                dc.DrawRectangle(null, lLine, new Rect(Math.Round(lRect.X) + 0.5, Math.Round(lRect.Y) + 0.5, lRect.Width, lRect.Height));
                // The day holding the selection start gets a framed highlight, hidden while
                // dragging.
                if (SelectedStart.Date == lDate && !_dragging)
                {
                    dc.DrawRectangle(
                        Freeze(new SolidColorBrush(Color.FromArgb(0x12, p.Today.R, p.Today.G, p.Today.B))),
                        PenOf(p.Today, 2),
                        new Rect(lRect.X + 2, lRect.Y + 2, lRect.Width - 3, lRect.Height - 3));
                }
                bool lToday = lDate == DateTime.Today;
                // The first cell and each 1st of a month show the month name; other cells show
                // only the day number.
                string lHeader = lDate.Day == 1 || (lWeek == 0 && lDay == 0)
                    ? lDate.ToString("d MMM", CultureInfo.CurrentCulture)
                    : lDate.Day.ToString();
                var lNum = Text(lHeader, 12, lToday ? Colors.White : p.LabelText, lToday);
                if (lToday)
                {
                    var lPill = new Rect(lRect.X + CardPad - 1, lRect.Y + 3, lNum.Width + 12, lNum.Height + 2);
                    dc.DrawRoundedRectangle(Freeze(new SolidColorBrush(p.Today)), null, lPill, lPill.Height / 2, lPill.Height / 2);
                    dc.DrawText(lNum, new Point(lPill.X + 6, lPill.Y + 1));
                }
                else
                {
                    dc.DrawText(lNum, new Point(lRect.X + 6, lRect.Y + CardPad - 1));
                }
                // Each cell lists blocks that started on or before the date and end after its
                // midnight, sorted by start, so multi-day blocks repeat on each day.
                var lDay1 = (from block in _blocks
                    where block.Start.Date <= lDate && block.End > lDate
                    where IsVisibleResource(block.Resource)
                    orderby block.Start
                    select block).ToList();
                double lY = lRect.Y + MonthHeaderH;
                // Lines that fit below the 24 px number row, e.g. a 120 px cell gives (120 − 24 −
                // 2) / 18 = 5.
                int lMax = Math.Max(0, (int)((lRect.Bottom - lY - 2) / MonthLineH));
                // When blocks overflow, the last line is given up to the "+n" counter, e.g. 7
                // blocks in 5 lines shows 4 and "+3".
                int lShown = lDay1.Count <= lMax ? lDay1.Count : Math.Max(0, lMax - 1);
                for (int i = 0; i < lShown; i++)
                {
                    var lLineRect = new Rect(lRect.X + CardInset, lY, lRect.Width - CardInset * 2, 16);
                    DrawMonthLine(dc, p, lDay1[i], lLineRect);
                    _hits.Add(Tuple.Create(lDay1[i], lLineRect));
                    lY += MonthLineH;
                }
                    if (lDay1.Count > lShown)
                    {
                        var lMore = Text("+" + (lDay1.Count - lShown), 10.667, p.LabelSoft, true);
                        dc.DrawText(lMore, new Point(lRect.Right - lMore.Width - 6, lRect.Bottom - lMore.Height - 2));
                    }
                }
            }
            // The month ghost is drawn after all cells.
            DrawGhost(dc, p);
        }

        private void DrawMonthLine(DrawingContext dc, Palette p, PlannerBlock b, Rect r)
        {
            // Same background as the card views, including the private pattern; selected lines get
            // a thicker, darker border.
            dc.DrawRoundedRectangle(BackBrush(p, b),
                b.Selected ? PenOf(Darker(p.Line, 0.6), 1.5) : PenOf(p.Line, 1),
                r, 3, 3);
            dc.PushClip(new RectangleGeometry(r, 3, 3));
            if (b.Busy != null)
            {
                dc.DrawRectangle(Freeze(new SolidColorBrush((Color)b.Busy)), null, new Rect(r.X, r.Y, Strip, r.Height));
            }
            DrawLoudStrip(dc, b, r);
            dc.Pop();
            if (b == _hoverBlock)
                dc.DrawRoundedRectangle(HoverBrush, null, r, 3, 3);
            // Timed blocks start with their start time; NoApText blocks show the first line of
            // BottomText instead of Text.
            string lText = (b.AllDay ? string.Empty : b.Start.ToString("HH:mm") + " ")
                + (b.RightText == PlannerBlock.NoApText ? FirstLine(b.BottomText) : b.Text);
            double lIconsW = b.Icons.Count * 14;
            double lRightW = 0;
            // The right text appears only on timed, single-day blocks, left of the icons.
            if (!b.AllDay && b.Start.Date == b.End.AddTicks(-1).Date && b.RightText != PlannerBlock.NoApText && !string.IsNullOrEmpty(b.RightText))
            {
                var lR = Text(b.RightText, 10.667, CardFore(p, b));
                lR.MaxLineCount = 1;
                lRightW = lR.Width + 4;
                dc.DrawText(lR, new Point(r.Right - 2 - lIconsW - lR.Width - 2, r.Y + (r.Height - lR.Height) / 2));
            }
            var lText1 = Text(lText, 10.667, CardFore(p, b));
            lText1.MaxTextWidth = Math.Max(1, r.Width - 10 - lIconsW - lRightW);
            lText1.MaxLineCount = 1;
            lText1.Trimming = TextTrimming.CharacterEllipsis;
            dc.DrawText(lText1, new Point(r.X + 6, r.Y + (r.Height - lText1.Height) / 2));
            // Icons are 12 px at a 14 px pitch, from the right edge leftward.
            double lIconX = r.Right - 2;
            foreach (var lIcon in b.Icons)
            {
                lIconX -= 14;
                dc.DrawImage(lIcon, new Rect(lIconX, r.Y + (r.Height - 12) / 2, 12, 12));
            }
        }

        private static string FirstLine(string s)
        {
            // The first non-empty line; null gives an empty string.
            return (s ?? string.Empty).Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault() ?? string.Empty;
        }

        /// <summary>
        /// A tiled diagonal stripe over a transparent tile, light or faint for dark fills.
        /// </summary>
        private Brush Stripes(bool aDark)
        {
            // Two cached variants: white stripes at alpha 0x1A for dark fills and 0x96 for light
            // ones, over a transparent 14 × 14 tile.
            if (!aDark && _stripes != null)
            {
                return _stripes;
            }
            if (aDark && _stripesDark != null)
            {
                return _stripesDark;
            }
            var lGroup = new DrawingGroup();
            lGroup.Children.Add(new GeometryDrawing(Brushes.Transparent, null,
                new RectangleGeometry(new Rect(0, 0, 14, 14))));
            var lGeo = new StreamGeometry();
            using (var c = lGeo.Open())
            {
                c.BeginFigure(new Point(0, 7), true, true);
                c.LineTo(new Point(7, 0), false, false);
                c.LineTo(new Point(14, 0), false, false);
                c.LineTo(new Point(0, 14), false, false);
                c.BeginFigure(new Point(7, 14), true, true);
                c.LineTo(new Point(14, 7), false, false);
                c.LineTo(new Point(14, 14), false, false);
            }
            lGeo.Freeze();
            lGroup.Children.Add(new GeometryDrawing(
                Freeze(new SolidColorBrush(Color.FromArgb((byte)(aDark ? 0x1A : 0x96), 255, 255, 255))),
                null, lGeo));
            var lBrush = Freeze(new DrawingBrush(lGroup)
            {
                TileMode = TileMode.Tile,
                Viewport = new Rect(0, 0, 14, 14),
                ViewportUnits = BrushMappingMode.Absolute,
                Stretch = Stretch.None
            });
            if (aDark)
                return _stripesDark = lBrush;
            return _stripes = lBrush;
        }

        private void DrawLookCard(DrawingContext dc, Palette p, PlannerBlock b, Rect r, bool aGhost)
        {
            var lLook = b.Look!;
            // Selected look cards get a soft accent shadow.
            if (b.Selected && !aGhost)
                dc.DrawRoundedRectangle(Freeze(new SolidColorBrush(Color.FromArgb(0x28, 0x15, 0x65, 0xC0))), null,
                    new Rect(r.X - 1, r.Y + 2, r.Width + 2, r.Height + 2), 6, 6);
            var lGeo = new RectangleGeometry(r, 6, 6);
            // Ghosts use a fixed pale fill and skip stripes, zones and the left stripe.
            dc.DrawGeometry(Freeze(new SolidColorBrush(aGhost ? Color.FromRgb(0xEE, 0xF5, 0xFC) : lLook.Fill)), null, lGeo);
            dc.PushClip(lGeo);
            // The stripe variant follows the fill's luminance with weights 0.3, 0.59 and 0.11;
            // below 128 takes the faint stripes.
            if (lLook.Striped && !aGhost)
                dc.DrawRectangle(Stripes(lLook.Fill.R * 0.3 + lLook.Fill.G * 0.59 + lLook.Fill.B * 0.11 < 128), null, r);
            // Each zone of the look is clipped to the card and hatched with vertical lines every 4
            // px in the border colour.
            if (!aGhost && View == PlannerView.Scheduler)
                foreach (var lZ in lLook.Zones)
                {
                    double lx1 = Math.Max(r.Left, SchedX(lZ.Item1));
                    double lx2 = Math.Min(r.Right, SchedX(lZ.Item2));
                    if (lx2 - lx1 < 1)
                        continue;
                    var lDg = PenOf(Color.FromArgb(0x78, lLook.Border.R, lLook.Border.G, lLook.Border.B), 1);
                    for (double lx = lx1 + 2; lx < lx2; lx += 4)
                        dc.DrawLine(lDg, new Point(Math.Round(lx) + 0.5, r.Top), new Point(Math.Round(lx) + 0.5, r.Bottom));
                }
            if (lLook.LeftStripe != null && !aGhost)
                dc.DrawRectangle(Freeze(new SolidColorBrush((Color)lLook.LeftStripe)), null, new Rect(r.X, r.Y, Strip, r.Height));
            dc.Pop();
            Pen lRing;
            // Outline: a dashed accent for ghosts, a 2 px accent when selected, otherwise the
            // look's border, dashed when the look asks for it.
            if (aGhost)
            {
                var lGp = new Pen(Freeze(new SolidColorBrush(RosterAccent)), 1.5);
                lGp.DashStyle = new DashStyle(new[] { 3.0, 2.0 }, 0);
                lGp.Freeze();
                lRing = lGp;
            }
            else if (b.Selected)
                lRing = PenOf(RosterAccent, 2);
            else
            {
                lRing = new Pen(Freeze(new SolidColorBrush(lLook.Border)), lLook.Dashed ? 1.5 : 1);
                if (lLook.Dashed)
                    lRing.DashStyle = new DashStyle(new[] { 3.0, 2.0 }, 0);
                lRing.Freeze();
            }
            dc.DrawGeometry(null, lRing, lGeo);
            // Hover darkens only unselected cards.
            if (!aGhost && b == _hoverBlock && !b.Selected)
                dc.DrawGeometry(Freeze(new SolidColorBrush(Color.FromArgb(0x12, 0, 0, 0))), null, lGeo);
            // Resize grips on both edges of a selected, movable card.
            if (b.Selected && !aGhost && b.Movable && CanEdit && View == PlannerView.Scheduler && r.Width > 30)
            {
                var lW = Freeze(new SolidColorBrush(Colors.White));
                var lE = PenOf(RosterAccent, 2);
                // Grips, 7 × 24 px, centred on both edges; drawn only on selected, movable cards
                // more than 30 px wide in an editable scheduler.
                const double lGW = 7, lGH = 24;
                dc.DrawRoundedRectangle(lW, lE, new Rect(r.Left - 3, r.Y + r.Height / 2 - 12, lGW, lGH), 3, 3);
                dc.DrawRoundedRectangle(lW, lE, new Rect(r.Right - 4, r.Y + r.Height / 2 - 12, lGW, lGH), 3, 3);
            }
            // Text starts 10 px in when a left stripe is shown, otherwise 8 px.
            double lInner = r.X + (lLook.LeftStripe != null ? 10 : 8);
            var lIn = new Rect(lInner, r.Y + CardPad - 1, Math.Max(0, r.Right - lInner - 6), Math.Max(0, r.Height - 6));
            if (lIn.Width < 8 || lIn.Height < 8)
                return;
            dc.PushClip(new RectangleGeometry(lIn));
            var lColor = aGhost ? RosterAccent : lLook.Text;
            double lGlw = 0;
            // A glyph is drawn top right and narrows the title, unless it goes before the title or
            // the card is a ghost.
            if (!string.IsNullOrEmpty(lLook.Glyph) && !lLook.GlyphBeforeTitle && !aGhost)
            {
                var lG = Text(lLook.Glyph!, 12, lColor, true);
                lGlw = lG.Width + 4;
                dc.DrawText(lG, new Point(lIn.Right - lG.Width, lIn.Y));
            }
            var lTitle = Text((lLook.GlyphBeforeTitle && !string.IsNullOrEmpty(lLook.Glyph) ? lLook.Glyph + " " : string.Empty) + b.Text, 12, lColor, true);
            lTitle.MaxTextWidth = Math.Max(1, lIn.Width - lGlw);
            lTitle.MaxLineCount = 1;
            lTitle.Trimming = TextTrimming.CharacterEllipsis;
            // In areas taller than 30 px, the title is centred assuming 32 px (DayLabelH) of text,
            // e.g. 60 px gives a 14 px offset.
            double lTy = lIn.Height > 30 ? lIn.Y + Math.Max(0, (lIn.Height - DayLabelH) / 2) : lIn.Y;
            dc.DrawText(lTitle, new Point(lIn.X, lTy));
            // A copy-drag ghost shows DragCopyText instead of the look's subtitle.
            var lSub = aGhost ? (_copyDrag ? DragCopyText : lLook.SubText) : lLook.SubText;
            if (!string.IsNullOrEmpty(lSub) && lIn.Height > 26)
            {
                var lT = Text(lSub!, 11, Color.FromArgb(0xDC, lColor.R, lColor.G, lColor.B));
                lT.MaxTextWidth = Math.Max(1, lIn.Width);
                lT.MaxLineCount = 1;
                lT.Trimming = TextTrimming.CharacterEllipsis;
                dc.DrawText(lT, new Point(lIn.X, lTy + lTitle.Height + 1));
            }
            dc.Pop();
            // A copy-drag ghost gets a plus badge on its top-right corner.
            if (aGhost && _copyDrag)
            {
                var lC = new Point(r.Right - 2, r.Top + 2);
                dc.DrawEllipse(Freeze(new SolidColorBrush(RosterAccent)), PenOf(Colors.White, 1.5), lC, 9, 9);
                var lPlus = Text("+", 13, Colors.White, true);
                dc.DrawText(lPlus, new Point(lC.X - lPlus.Width / 2, lC.Y - lPlus.Height / 2 - 1));
            }
        }

        #endregion

        #region Card painting

        private bool HasResourceBar
        {
            // True whenever any resource exists, even if all are hidden; the header layout depends
            // only on this.
            get { return _resources.Count > 0; }
        }

        private bool IsVisibleResource(int aIndex)
        {
            // Without resources every index counts as visible; otherwise indices outside the list
            // count as hidden.
            return _resources.Count == 0 || (aIndex >= 0 && aIndex < _resources.Count && _resources[aIndex].Visible);
        }
        #endregion
    }
}
