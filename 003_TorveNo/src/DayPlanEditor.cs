using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// Edits the day plans of one week: each plan holds the weekdays it applies to (1 = Monday ... 7 = Sunday) and its
    /// blocks (shift, break or memo, from - to). Several plans let different days have different hours.
    /// </summary>
    internal sealed class DayPlanEditor : UserControl
    {
        public enum BlockKind { Shift, Break, Memo }

        public sealed class BlockVm
        {
            public BlockKind Kind { get; set; }
            public TimeSpan Start { get; set; }
            public TimeSpan End { get; set; }
            public string Memo { get; set; } = string.Empty;
            public bool Bookable { get; set; } = true;
        }

        public sealed class PlanVm
        {
            public List<int> Days { get; set; } = new List<int>();
            public List<BlockVm> Blocks { get; set; } = new List<BlockVm>();
        }

        private static readonly TimeSpan DefaultStart = TimeSpan.FromHours(9);
        private static readonly TimeSpan DefaultEnd = TimeSpan.FromHours(17);
        // The blocks of the last saved first plan, offered again instead of the 9 to 17 default.
        private static List<BlockVm> _remembered;

        private readonly bool _allowMultipleAreas;
        private readonly bool _allowBookable;
        private readonly string _hint;
        private readonly StackPanel _root = new StackPanel();
        private List<PlanVm> _plans = new List<PlanVm>();

        public event Action Changed;

        public DayPlanEditor(bool allowMultipleAreas, bool allowBookable, string hint = null)
        {
            _allowMultipleAreas = allowMultipleAreas;
            _allowBookable = allowBookable;
            _hint = hint;
            Content = _root;
        }

        public List<PlanVm> Plans => _plans;

        /// <summary>The number of different weekdays that have a plan.</summary>
        public int DayCount => _plans.SelectMany(p => p.Days).Distinct().Count();

        /// <summary>Worked minutes of the week: each plan's minutes times its days.</summary>
        public int WeekMinutes => _plans.Sum(p => PlanMinutes(p) * p.Days.Count);

        /// <summary>Shift minutes minus the breaks; memos don't count.</summary>
        public static int PlanMinutes(PlanVm aPlan)
        {
            if (aPlan == null) return 0;
            double lMinutes = 0;
            foreach (BlockVm b in aPlan.Blocks)
            {
                double lLength = Math.Max(0, (b.End - b.Start).TotalMinutes);
                if (b.Kind == BlockKind.Shift) lMinutes += lLength;
                else if (b.Kind == BlockKind.Break) lMinutes -= lLength;
            }
            return (int)Math.Max(0, lMinutes);
        }

        public void SetDefault(int[] aDays, TimeSpan aStart, TimeSpan aEnd)
        {
            var lPlan = new PlanVm { Days = aDays.ToList() };
            if (_remembered != null && aStart == DefaultStart && aEnd == DefaultEnd)
                lPlan.Blocks.AddRange(_remembered.Select(Copy));
            else
                lPlan.Blocks.Add(new BlockVm { Kind = BlockKind.Shift, Start = aStart, End = aEnd });
            SetPlans(new List<PlanVm> { lPlan });
        }

        public void SetPlans(List<PlanVm> aPlans)
        {
            _plans = aPlans ?? new List<PlanVm>();
            Build();
            Changed?.Invoke();
        }

        public void RememberTimes()
        {
            PlanVm lFirst = _plans.FirstOrDefault(p => p.Blocks.Count > 0);
            if (lFirst != null) _remembered = lFirst.Blocks.Select(Copy).ToList();
        }

        /// <summary>Null when the plans can be saved, else what is wrong.</summary>
        public string Validate()
        {
            if (DayCount == 0) return T.Or("msgChooseDays", "Kies minstens één dag.");
            foreach (PlanVm p in _plans.Where(p => p.Days.Count > 0))
            {
                if (!p.Blocks.Any(b => b.Kind == BlockKind.Shift || b.Kind == BlockKind.Memo))
                    return T.Or("msgAddShift", "Voeg een shift toe.");
                if (p.Blocks.Any(b => b.Kind != BlockKind.Memo && b.End <= b.Start))
                    return T.Or("msgEndAfterStart", "Het einde moet na het begin liggen.");
                var lShifts = p.Blocks.Where(b => b.Kind == BlockKind.Shift).OrderBy(b => b.Start).ToList();
                for (int i = 1; i < lShifts.Count; i++)
                    if (lShifts[i].Start < lShifts[i - 1].End) return T.Or("msgShiftsOverlap", "Shifts overlappen.");
                foreach (BlockVm lBreak in p.Blocks.Where(b => b.Kind == BlockKind.Break))
                    if (!lShifts.Any(s => lBreak.Start >= s.Start && lBreak.End <= s.End))
                        return T.Or("msgBreakInShift", "Een pauze moet binnen een shift vallen.");
            }
            var lDays = _plans.SelectMany(p => p.Days).ToList();
            if (lDays.Count != lDays.Distinct().Count()) return T.Or("msgDayInTwoPlans", "Een dag staat in twee dagplannen.");
            return null;
        }

        public List<DayPlanModel> ToModels()
        {
            return _plans.Where(p => p.Days.Count > 0).Select(p => new DayPlanModel
            {
                Days = p.Days.OrderBy(d => d).ToList(),
                Blocks = p.Blocks.OrderBy(b => b.Start).Select(b => new DayPlanBlockModel
                {
                    IsBreak = b.Kind == BlockKind.Break,
                    IsMemo = b.Kind == BlockKind.Memo,
                    Start = b.Start,
                    End = b.End,
                    Memo = b.Memo ?? string.Empty,
                    Bookable = _allowBookable ? b.Bookable : true
                }).ToList()
            }).ToList();
        }

        private static BlockVm Copy(BlockVm b) => new BlockVm { Kind = b.Kind, Start = b.Start, End = b.End, Memo = b.Memo, Bookable = b.Bookable };

        private void Edited() => Changed?.Invoke();

        private void Build()
        {
            _root.Children.Clear();
            if (!string.IsNullOrEmpty(_hint)) _root.Children.Add(RosterUi.FieldLabel(_hint));
            foreach (PlanVm lPlan in _plans) _root.Children.Add(RosterUi.Card(PlanPanel(lPlan), new Thickness(10)));
            if (_allowMultipleAreas)
            {
                _root.Children.Add(RosterUi.Link(T.Or("lblAddDayPlan", "+ Dagplan toevoegen"), (s, e) =>
                {
                    var lPlan = new PlanVm();
                    lPlan.Blocks.Add(new BlockVm { Kind = BlockKind.Shift, Start = DefaultStart, End = DefaultEnd });
                    _plans.Add(lPlan);
                    Build();
                    Edited();
                }));
            }
        }

        private UIElement PlanPanel(PlanVm aPlan)
        {
            var lPanel = new StackPanel { Margin = new Thickness(0, 0, 0, 8) };
            var lDays = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 0, 0, 6) };
            for (int d = 1; d <= 7; d++)
            {
                int lDay = d;
                // 2024-01-01 is a Monday, so day d falls on the d-th of that month.
                var lToggle = new ToggleButton
                {
                    Content = RosterFormat.DayShort(new DateTime(2024, 1, lDay)),
                    IsChecked = aPlan.Days.Contains(lDay),
                    MinWidth = 38,
                    Margin = new Thickness(0, 0, 4, 0)
                };
                lToggle.Click += (s, e) =>
                {
                    if (lToggle.IsChecked == true)
                    {
                        // A day belongs to one plan: ticking it here takes it from the others.
                        foreach (PlanVm lOther in _plans) lOther.Days.Remove(lDay);
                        aPlan.Days.Add(lDay);
                        if (_plans.Count > 1) { Build(); }
                    }
                    else aPlan.Days.Remove(lDay);
                    Edited();
                };
                lDays.Children.Add(lToggle);
            }
            if (_plans.Count > 1)
            {
                lDays.Children.Add(RosterUi.Link(T.Or("btnDelete", "Verwijderen"), (s, e) =>
                {
                    _plans.Remove(aPlan);
                    Build();
                    Edited();
                }));
            }
            lPanel.Children.Add(lDays);
            foreach (BlockVm lBlock in aPlan.Blocks.ToList()) lPanel.Children.Add(BlockRow(aPlan, lBlock));
            lPanel.Children.Add(RosterUi.Link(T.Or("lblAddBlock", "+ Stukje toevoegen"), (s, e) =>
            {
                BlockVm lLast = aPlan.Blocks.LastOrDefault();
                TimeSpan lStart = lLast?.End ?? DefaultStart;
                TimeSpan lEnd = lStart + TimeSpan.FromHours(1) > TimeSpan.FromHours(24) ? TimeSpan.FromHours(24) : lStart + TimeSpan.FromHours(1);
                aPlan.Blocks.Add(new BlockVm { Kind = BlockKind.Shift, Start = lStart, End = lEnd });
                Build();
                Edited();
            }));
            return lPanel;
        }

        private UIElement BlockRow(PlanVm aPlan, BlockVm aBlock)
        {
            var lRow = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 0, 0, 4) };
            var lKind = new ComboBox { Width = 100, Margin = new Thickness(0, 0, 6, 0) };
            lKind.Items.Add(T.Or("lblShift", "Shift"));
            lKind.Items.Add(T.Or("lblBreak", "Pauze"));
            lKind.Items.Add(T.Or("lblMemo", "Memo"));
            lKind.SelectedIndex = (int)aBlock.Kind;
            lKind.SelectionChanged += (s, e) => { aBlock.Kind = (BlockKind)lKind.SelectedIndex; Edited(); };
            lRow.Children.Add(lKind);

            TextBox lStart = RosterUi.TimeBox(aBlock.Start);
            lStart.TextChanged += (s, e) => { TimeSpan? t = RosterUi.ParseTime(lStart.Text); if (t != null) { aBlock.Start = t.Value; Edited(); } };
            lRow.Children.Add(lStart);
            lRow.Children.Add(new TextBlock { Text = " – ", VerticalAlignment = VerticalAlignment.Center });
            TextBox lEnd = RosterUi.TimeBox(aBlock.End);
            lEnd.TextChanged += (s, e) => { TimeSpan? t = RosterUi.ParseTime(lEnd.Text); if (t != null) { aBlock.End = t.Value; Edited(); } };
            lRow.Children.Add(lEnd);

            var lMemo = new TextBox { Width = 160, Margin = new Thickness(6, 0, 0, 0), Text = aBlock.Memo ?? string.Empty };
            lMemo.TextChanged += (s, e) => { aBlock.Memo = lMemo.Text; Edited(); };
            lRow.Children.Add(lMemo);

            if (_allowBookable)
            {
                var lBookable = new CheckBox
                {
                    Content = T.Or("lblBookable", "Boekbaar"), IsChecked = aBlock.Bookable,
                    VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(6, 0, 0, 0)
                };
                lBookable.Click += (s, e) => { aBlock.Bookable = lBookable.IsChecked == true; Edited(); };
                lRow.Children.Add(lBookable);
            }

            lRow.Children.Add(RosterUi.Link("×", (s, e) =>
            {
                aPlan.Blocks.Remove(aBlock);
                Build();
                Edited();
            }));
            return lRow;
        }
    }
}
