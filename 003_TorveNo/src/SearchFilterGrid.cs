using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.IconPacks;

namespace TorveNo
{
    /// <summary>
    /// Lays a search-filter panel out as a grid of label/field PAIRS, each side by side,
    /// instead of vertically stacked field rows.
    ///
    /// The grid has three pairs per row: a fixed-width label column and a star-sized value
    /// column capped at FieldMaxWidth. Controls declared with Col keep that explicit pair
    /// placement; every other control flows into the next free pair, honouring NewRow and Span.
    /// </summary>
    public class SearchFilterGrid : Grid
    {
        public const int Pairs = 3;

        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.RegisterAttached("Label", typeof(string), typeof(SearchFilterGrid));
        public static readonly DependencyProperty LabelContentProperty =
            DependencyProperty.RegisterAttached("LabelContent", typeof(object), typeof(SearchFilterGrid));
        public static readonly DependencyProperty SpanProperty =
            DependencyProperty.RegisterAttached("Span", typeof(int), typeof(SearchFilterGrid), new PropertyMetadata(1));
        public static readonly DependencyProperty NewRowProperty =
            DependencyProperty.RegisterAttached("NewRow", typeof(bool), typeof(SearchFilterGrid));
        public static readonly DependencyProperty ColProperty =
            DependencyProperty.RegisterAttached("Col", typeof(int), typeof(SearchFilterGrid), new PropertyMetadata(-1));
        public static readonly DependencyProperty IsFilterOnFilterProperty =
            DependencyProperty.RegisterAttached("IsFilterOnFilter", typeof(bool), typeof(SearchFilterGrid));

        public static string GetLabel(DependencyObject d) { return (string)d.GetValue(LabelProperty); }
        public static void SetLabel(DependencyObject d, string v) { d.SetValue(LabelProperty, v); }
        public static object GetLabelContent(DependencyObject d) { return d.GetValue(LabelContentProperty); }
        public static void SetLabelContent(DependencyObject d, object v) { d.SetValue(LabelContentProperty, v); }
        public static int GetSpan(DependencyObject d) { return (int)d.GetValue(SpanProperty); }
        public static void SetSpan(DependencyObject d, int v) { d.SetValue(SpanProperty, v); }
        public static bool GetNewRow(DependencyObject d) { return (bool)d.GetValue(NewRowProperty); }
        public static void SetNewRow(DependencyObject d, bool v) { d.SetValue(NewRowProperty, v); }
        public static int GetCol(DependencyObject d) { return (int)d.GetValue(ColProperty); }
        public static void SetCol(DependencyObject d, int v) { d.SetValue(ColProperty, v); }
        public static bool GetIsFilterOnFilter(DependencyObject d) { return (bool)d.GetValue(IsFilterOnFilterProperty); }
        public static void SetIsFilterOnFilter(DependencyObject d, bool v) { d.SetValue(IsFilterOnFilterProperty, v); }

        public double LabelWidth { get; set; } = 96;
        /// <summary>Widest a value-side control is allowed to grow before the slack stays empty on the right.</summary>
        public double FieldMaxWidth { get; set; } = 320;

        public SearchFilterGrid()
        {
            Margin = new Thickness(8, 2, 0, 0);
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            Build();
        }

        private bool _built;
        private void Build()
        {
            if (_built) return;
            _built = true;

            var children = Children.OfType<FrameworkElement>().ToList();
            Children.Clear();
            ColumnDefinitions.Clear();
            RowDefinitions.Clear();

            for (int i = 0; i < Pairs; i++)
            {
                ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(LabelWidth) });
                ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star), MaxWidth = FieldMaxWidth });
            }

            // Auto-flow rows AND per-pair cell occupancy (explicit Col placements share slots).
            int auto = 0, autoCol = 0;
            // Rows already taken in each pair by placed controls; one counter per pair,
            // indexed by pair number.
            int[] occ = new int[Pairs];
            // Checked over all children before the loop, so the first auto-flow row is narrowed
            // even when the filter-on-filter field comes after other fields.
            bool filterPass = children.Any(GetIsFilterOnFilter);
            // The filter-on-filter field claims the last pair of the first row, so explicit
            // placements in that pair start one row lower.
            if (filterPass) occ[2] = 1;

            foreach (var ch in children)
            {
                // Span is clamped to 1..Pairs, so 0, negative or oversized values still yield a
                // placeable control.
                int span = Math.Max(1, Math.Min(Pairs, GetSpan(ch)));
                int explicitCol = GetCol(ch);
                int row, col;

                // The filter-on-filter field ignores its own Col and Span and always sits at row
                // 0, pair 2; setting explicitCol keeps it out of the auto-flow tracking below.
                if (GetIsFilterOnFilter(ch))
                {
                    col = 2; span = 1; // 'Filter op filter': always the last pair of the first row
                    explicitCol = col;
                    row = 0;
                }
                else if (explicitCol >= 0 && explicitCol < Pairs)
                {
                    // Trims a span that would run past the last pair; e.g. Col 2 with Span 3
                    // becomes Span 1.
                    span = Math.Min(span, Pairs - explicitCol);
                    col = explicitCol;
                    // Shared slot: each cell of the span advances past its own occupancy, so
                    // full-width controls still end up under each other afterwards.
                    row = 0;
                    // The row is the highest occupancy over all spanned pairs, so a wide control
                    // never overlaps anything already placed in any of its pairs.
                    for (int c = explicitCol; c < explicitCol + span; c++) row = Math.Max(row, occ[c]);
                    // Every spanned pair is marked up to this row, so the next placement in any of
                    // those pairs lands below it.
                    for (int c = explicitCol; c < explicitCol + span; c++) occ[c] = row + 1;
                }
                else
                {
                    // Wrap to a new row when NewRow is asked for mid-row, when the span doesn't
                    // fit, or, in row 0 with a filter-on-filter field, when it would reach the
                    // reserved last pair. E.g. with that field, Span 2 at autoCol 1 gives 3 > 2
                    // and wraps.
                    if ((GetNewRow(ch) && autoCol > 0) || autoCol + span > Pairs || (filterPass && auto == 0 && autoCol + span > Pairs - 1))
                    {
                        auto++;
                        autoCol = 0;
                    }
                    // Skip pairs in this row already taken by explicit Col placements.
                    while (Enumerable.Range(autoCol, span).Any(c => occ[c] > auto))
                    {
                        autoCol++;
                        if (autoCol + span > Pairs || (filterPass && auto == 0 && autoCol + span > Pairs - 1))
                        {
                            auto++;
                            autoCol = 0;
                        }
                    }
                    row = auto;
                    col = autoCol;
                    for (int c = col; c < col + span; c++) occ[c] = Math.Max(occ[c], row + 1);
                }

                // Rows are created on demand as Auto height, so the grid has exactly as many rows
                // as the highest row used.
                while (RowDefinitions.Count <= row)
                    RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                FrameworkElement labelEl;
                // 'Filter op filter' field: chip background and icon behind its pair.
                if (GetIsFilterOnFilter(ch))
                    AddFilterOnFilterLook(ch, row, col);
                // The look is added before the label so the background border comes earlier in
                // Children and draws behind the label and field.
                if (GetIsFilterOnFilter(ch))
                {
                    labelEl = FilterOnFilterLabel(ch);
                }
                else if (GetLabelContent(ch) is FrameworkElement lc)
                {
                    // Custom label content: fill the label cell unless it has its own width,
                    // and vertically centre it in the row.
                    lc.HorizontalAlignment = double.IsNaN(lc.Width) ? HorizontalAlignment.Stretch : HorizontalAlignment.Right;
                    lc.VerticalAlignment = VerticalAlignment.Center;
                    lc.Margin = new Thickness(0, 0, 8, 0);
                    labelEl = lc;
                }
                else
                {
                    var l = new TextBlock { Margin = new Thickness(0, 0, 8, 0) };
                    l.SetResourceReference(StyleProperty, "ExeFilterLabel");
                    l.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding { Source = ch, Path = new PropertyPath(LabelProperty) });
                    l.SetBinding(ToolTipProperty, new System.Windows.Data.Binding { Source = ch, Path = new PropertyPath(LabelProperty) });
                    labelEl = l;
                }
                // The label follows the field's Visibility, so hiding a field also hides its
                // label.
                labelEl.SetBinding(VisibilityProperty, new System.Windows.Data.Binding("Visibility") { Source = ch });
                Grid.SetRow(labelEl, row);
                // Pair p uses grid columns 2p (label) and 2p+1 (value).
                Grid.SetColumn(labelEl, col * 2);
                Children.Add(labelEl);

                // Default spacing around the field.
                if (ch.ReadLocalValue(MarginProperty) == DependencyProperty.UnsetValue)
                    ch.Margin = new Thickness(0, 3, 24, 3);

                // A minimum height so the rows line up cleanly.
                if (ch.ReadLocalValue(MinHeightProperty) == DependencyProperty.UnsetValue)
                {
                    ch.MinHeight = 26;
                }
                if (ch is CheckBox cb && cb.ReadLocalValue(Control.VerticalContentAlignmentProperty) == DependencyProperty.UnsetValue)
                    cb.VerticalContentAlignment = VerticalAlignment.Center;
                // Centre the field vertically in its row unless it sets its own alignment.
                if (ch.ReadLocalValue(VerticalAlignmentProperty) == DependencyProperty.UnsetValue)
                    ch.VerticalAlignment = VerticalAlignment.Center;

                Grid.SetRow(ch, row);
                Grid.SetColumn(ch, col * 2 + 1);
                // A span of n pairs covers 2n-1 columns: its own value column plus the label and
                // value columns of each further pair. E.g. Span 3 from pair 0 covers columns 1 to
                // 5.
                Grid.SetColumnSpan(ch, span * 2 - 1);
                Children.Add(ch);

                // Track auto-flow occupancy; a full row moves the flow to the next row.
                if (explicitCol < 0)
                {
                    autoCol += span;
                    if (autoCol >= Pairs) { auto++; autoCol = 0; }
                }
            }
        }

        /// <summary>
        /// Explanation shown on the 'Filter op filter' field and its marker.
        /// </summary>
        private static string FilterOnFilterHint =>
            T.Or("lblFilterOnFilterHint", "Speciale filter: toont enkel de leden die ook in de resultaten van een ander zoekscherm staan (bv. Zoek leden). Zoek daar eerst.");

        /// <summary>
        /// Gives the 'Filter op filter' field the special look: a chip-coloured background behind
        /// its label and field plus an icon in the label cell, and explains it via tooltip.
        /// </summary>
        private void AddFilterOnFilterLook(FrameworkElement aField, int aRow, int aPair)
        {
            // Not hit-test visible, so the background never takes clicks meant for the label or
            // field.
            var back = new Border
            {
                CornerRadius = new CornerRadius(6),
                Margin = new Thickness(-8, 1, 12, 1),
                IsHitTestVisible = false
            };
            back.SetResourceReference(Border.BackgroundProperty, "ChipBlueBg");

            var icon = new PackIconLucide
            {
                Kind = PackIconLucideKind.RefreshCw,
                Width = 12,
                Height = 12,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(2, 0, 0, 0),
                ToolTip = FilterOnFilterHint
            };
            icon.SetResourceReference(Control.ForegroundProperty, "ChipBlueText");

            foreach (var el in new FrameworkElement[] { back, icon })
            {
                el.SetBinding(VisibilityProperty, new System.Windows.Data.Binding("Visibility") { Source = aField });
                Grid.SetRow(el, aRow);
                Grid.SetColumn(el, aPair * 2);
                Children.Add(el);
            }
            // The background spans the label and value columns of the pair, behind both.
            Grid.SetColumnSpan(back, 2);

            // Tooltip on the field itself, so the explanation shows over the field too.
            if (aField.ToolTip == null)
                aField.ToolTip = FilterOnFilterHint;
        }

        /// <summary>
        /// The label of a 'Filter op filter' field: its Label text in the chip colour, narrowed
        /// so it leaves room for the icon, with the explanation as tooltip.
        /// </summary>
        private static FrameworkElement FilterOnFilterLabel(FrameworkElement aField)
        {
            // Capped width leaves room in the label cell for the icon.
            var illu = new TextBlock
            {
                Margin = new Thickness(0, 0, 4, 0),
                MaxWidth = 76,
                ToolTip = FilterOnFilterHint
            };
            illu.SetResourceReference(StyleProperty, "ExeFilterLabel");
            illu.SetResourceReference(TextBlock.ForegroundProperty, "ChipBlueText");
            illu.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding { Source = aField, Path = new PropertyPath(LabelProperty) });
            return illu;
        }
    }
}
