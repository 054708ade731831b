/*
 * Shows one member's retention score as a modal card. Show loads the score through
 * RetentionReport, builds the window, calls Render and opens it. Render rebuilds the whole content
 * panel from _data and reads _compact and _busy. It runs on open, once more after the first layout
 * if the content overflows, and after every recalculation attempt. Recalculate reruns the scoring
 * on a thread-pool thread, replaces _data, passes it to the caller's callback and renders again.
 * The score bar and sparkline depend on their actual width, so they place their shapes in
 * SizeChanged handlers rather than while being built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.Retention;

namespace TorveNo
{
    // Popup "Retentiescore" op het kaartje. Toont de score 0 - 100, de signalen en beschermende factoren met hun
    // punten, het niveau en de score van de laatste 90 dagen. "Nu herberekenen" berekent de score van dit ene lid
    // live opnieuw. Robuust tegen ontbrekende menuteksten: elke ontbrekende of misgevulde sleutel valt terug
    // op de eigen standaardtekst.
    internal sealed class RetentionScoreWindow : CardWindow
    {
        /// <summary>
        /// Used to create RetentionReport and RetentionScoring and as the source of "now" in
        /// SafeNow.
        /// </summary>
        private readonly ConnectedUser _user;
        private readonly int _memberId;
        /// <summary>
        /// Invoked only after a recalculation returns non-null data; may be null, hence the
        /// ?.Invoke.
        /// </summary>
        private readonly Action<RetentionMemberScore> _recalculated;
        /// <summary>
        /// Render reads this without a null check, so it must be set before the first Render; Show
        /// assigns it in the object initializer.
        /// </summary>
        private RetentionMemberScore _data;
        /// <summary>
        /// Guards against overlapping recalculations; while true, Render draws the recalculate link
        /// dimmed and without the hand cursor.
        /// </summary>
        private bool _busy;
        /// <summary>
        /// Switches on once and never resets: tighter margins, smaller fonts and a 44 px sparkline
        /// instead of 64 px.
        /// </summary>
        private bool _compact;
        private readonly StackPanel _content = new StackPanel();
        private readonly ScrollViewer _scroll;

        private RetentionScoreWindow(Window aOwner, ConnectedUser aUser, int aMemberId, Action<RetentionMemberScore> aRecalculated)
            : base(aOwner, T.Or("lblRetPanelTitle", "Retentiescore"), null, null, 64, 64, 500d)
        {
            _user = aUser;
            _memberId = aMemberId;
            _recalculated = aRecalculated;
            _content.Margin = new Thickness(0, 0, 6, 0);
            // De hoogte blijft binnen het werkgebied van het scherm; de inhoud scrolt.
            _scroll = new ScrollViewer { Content = _content, VerticalScrollBarVisibility = ScrollBarVisibility.Auto, MaxHeight = Math.Max(360, SystemParameters.WorkArea.Height - 170), Focusable = false };
            Body = _scroll;
            // Na het eerste layoutverloop: past de volle weergave toch niet op het scherm, dan herrenderen we
            // meteen compact en centreren we het kaartje opnieuw.
            Loaded += (s, e) => Dispatcher.BeginInvoke((Action)(() =>
            {
                // Runs at Loaded priority so ExtentHeight and ViewportHeight are already measured;
                // the +1 absorbs rounding, and the _compact check keeps this to a single pass.
                if (_compact || _scroll.ExtentHeight <= _scroll.ViewportHeight + 1) return;
                _compact = true;
                Render();
                // Forces layout now so ActualHeight reflects the compact content before the new
                // Top is computed.
                UpdateLayout();
                var lArea = SystemParameters.WorkArea;
                // With a visible, non-maximized owner the card is centred on the owner; with a
                // maximized, minimized or missing owner it is centred in the work area. Top is
                // then clamped so the card never starts above the work area.
                double lTop = Owner != null && Owner.WindowState != WindowState.Minimized
                    ? (Owner.WindowState == WindowState.Maximized ? lArea.Top + (lArea.Height - ActualHeight) / 2 : Owner.Top + (Owner.ActualHeight - ActualHeight) / 2)
                    : lArea.Top + (lArea.Height - ActualHeight) / 2;
                Top = Math.Max(lArea.Top, lTop);
            }), System.Windows.Threading.DispatcherPriority.Loaded);
        }

        // Opent het kaartje voor dit lid. _recalculated krijgt na elke herberekening de nieuwe gegevens.
        public static void Show(Window aOwner, ConnectedUser aUser, int aMemberId, Action<RetentionMemberScore> aRecalculated)
        {
            RetentionMemberScore lData;
            // The load is synchronous on the UI thread, so the wait cursor is shown for its
            // duration; the finally clears it on success and on failure.
            try { Mouse.OverrideCursor = Cursors.Wait; lData = new RetentionReport(aUser).GetMemberScore(aMemberId, T.LanguageId); }
            catch (Exception ex) { MessageDialog.Warn(aOwner, T.Or("lblRetPanelTitle", "Retentiescore"), ex.Message); return; }
            finally { Mouse.OverrideCursor = null; }
            // A null result opens nothing and shows no message.
            if (lData == null) return;
            var lWindow = new RetentionScoreWindow(aOwner, aUser, aMemberId, aRecalculated) { _data = lData };
            lWindow.Render();
            // Blocks until the card is closed; later refreshes come only from Recalculate.
            lWindow.ShowDialog();
        }

        /// <summary>
        /// A null Score means not scored. A sleeping member can still have a Score, but callers
        /// display it as 100.
        /// </summary>
        private static bool IsScored(RetentionMemberScore d)
        { return d.Score != null; }

        private void Render()
        {
            var lData = _data;
            // Every call discards all children and rebuilds them; the order of the Add calls sets
            // the vertical order of the card.
            _content.Children.Clear();

            // Kopregel: niveau als pil + score / 100; rechts het berekeningstijdstip en "Nu herberekenen".
            var (lPillBg, lPillText) = SafePill((RetentionStatusType)lData.Status);
            {
                var lHeader = new Grid { Margin = new Thickness(0, 0, 0, _compact ? 8 : 12) };
                lHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                lHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                var lLeft = new StackPanel { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Center };
                lLeft.Children.Add(new Border {
                    CornerRadius = new CornerRadius(12), Padding = new Thickness(10, 3, 10, 3), Background = lPillBg, VerticalAlignment = VerticalAlignment.Center,
                    Child = new TextBlock { Text = lData.StatusName ?? "", FontSize = 12.5, FontWeight = FontWeights.SemiBold, Foreground = lPillText }
                });
                // Sleeping members get only the status pill, with no number, although the bar and
                // total still show 100.
                if (IsScored(lData) && !lData.Sleeping)
                {
                    lLeft.Children.Add(new TextBlock { Text = lData.Score.Value.ToString(), FontSize = 30, FontWeight = FontWeights.Bold, Foreground = lPillText, Margin = new Thickness(12, -4, 0, 0), VerticalAlignment = VerticalAlignment.Center });
                    lLeft.Children.Add(Muted("/ 100", 14, new Thickness(6, 6, 0, 0)));
                }
                lHeader.Children.Add(lLeft);
                var lMeta = new StackPanel { HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Center };
                Grid.SetColumn(lMeta, 1);
                lMeta.Children.Add(new TextBlock { Text = CalculatedText(lData.CalculatedAt), FontSize = 11.5, TextAlignment = TextAlignment.Right }.WithForeground("Text2"));
                var lRecalc = new TextBlock { Text = T.Or("lblRetRecalculate", "Nu herberekenen"), FontSize = 11.5, FontWeight = FontWeights.SemiBold, TextAlignment = TextAlignment.Right, Margin = new Thickness(0, 3, 0, 0), Cursor = Cursors.Hand };
                lRecalc.SetResourceReference(TextBlock.ForegroundProperty, "Accent");
                lRecalc.MouseEnter += (s, e) => lRecalc.TextDecorations = TextDecorations.Underline;
                lRecalc.MouseLeave += (s, e) => lRecalc.TextDecorations = null;
                // Recalculate catches its own exceptions, so the awaited handler does not surface
                // failures.
                lRecalc.MouseLeftButtonUp += async (s, e) => await Recalculate(lRecalc);
                // The dimmed link still raises clicks; the _busy guard at the start of Recalculate
                // ignores them.
                if (_busy) { lRecalc.Opacity = 0.5; lRecalc.Cursor = null; }
                lMeta.Children.Add(lRecalc);
                lHeader.Children.Add(lMeta);
                _content.Children.Add(lHeader);
            }

            // Streepje met score-segmenten bij de scoreregel; slapend telt als 100 en toont een vol streepje.
            if (IsScored(lData))
                _content.Children.Add(ScoreBar(lData.Sleeping ? 100 : lData.Score.Value, lData.MediumThreshold, lData.HighThreshold));

            _content.Children.Add(Divider(new Thickness(0, _compact ? 8 : 14, 0, 0)));

            // Niet gescoord: uitleg in plaats van de signalen.
            if (!IsScored(lData))
            {
                // Status values 1 through 4 get the first-calculation hint; any other unscored
                // status gets the not-scored explanation.
                bool lPending = lData.Status >= 1 && lData.Status <= 4;
                _content.Children.Add(new TextBlock {
                    Text = lPending
                        ? T.Or("lblRetEmptyHint", "Scores verschijnen na de eerste nachtelijke berekening.")
                        : T.Or("lblRetNotScored", "Niet gescoord: de retentiescore geldt enkel voor actieve leden met een lidmaatschap."),
                    TextWrapping = TextWrapping.Wrap, FontSize = 12.5, Margin = new Thickness(0, 18, 0, 8), TextAlignment = TextAlignment.Center
                }.WithForeground("Text2"));
                // Unscored members get no signal rows, total or sparkline.
                return;
            }

            // Slapend: hard slaapregel uitleggen.
            if (lData.Sleeping)
                _content.Children.Add(Note(T.Or("msgRetSleepingRule", "Geen check-in of reservatie in 90 dagen: Slapend, wat de andere signalen ook zeggen.")));
            // Opzeg ontvangen.
            if (lData.NoticeGiven)
                _content.Children.Add(Note(Fmt("msgRetNoticeRule", "Opzeg ontvangen: het lidmaatschap eindigt op {0}. Gescoord op 100 zodat het win-backgesprek nog kan lopen.", lData.NoticeEnd == null ? "" : lData.NoticeEnd.Value.ToString("dd/MM/yyyy"))));

            // Signalen en beschermende factoren met hun punten.
            {
                var lSignH = new Grid { Margin = new Thickness(0, _compact ? 8 : 12, 0, 4) };
                // Both headers share the grid's single cell; the right alignment of the second one
                // pushes it to the opposite edge.
                lSignH.Children.Add(Eyebrow(T.Or("lblRetSignal", "Signaal")));
                var lPoints = Eyebrow(T.Or("lblPoints", "Punten"));
                lPoints.HorizontalAlignment = HorizontalAlignment.Right;
                lSignH.Children.Add(lPoints);
                _content.Children.Add(lSignH);
            }
            _content.Children.Add(Divider(new Thickness(0)));
            // Null lists count as empty; risk signals are listed first, protective factors after
            // them.
            foreach (var lLine in lData.Signals ?? new List<RetentionSignalLine>())
                _content.Children.Add(SignalRow(lLine, false));
            foreach (var lLine in lData.Protective ?? new List<RetentionSignalLine>())
                _content.Children.Add(SignalRow(lLine, true));

            // Totaalregel: de punten ten opzichte van de beschikbare punten, met de statusgrens als die er is.
            int lThreshold = lData.Status == (int)RetentionStatusType.HighRisk ? lData.HighThreshold : lData.Status == (int)RetentionStatusType.MediumRisk ? lData.MediumThreshold : 0;
            // Net points are RawPoints minus ProtectivePoints. Raw 46, protective 10 and available
            // 80 give "36 van 80 beschikbare punten, genormaliseerd". For a medium-risk member
            // with threshold 40, the suffix "<StatusName> vanaf 40" is appended after a middle
            // dot.
            string lTotalHint = Fmt("lblRetTotalHint", "{0} van {1} beschikbare punten, genormaliseerd", (lData.RawPoints - lData.ProtectivePoints).ToString(), lData.AvailablePoints.ToString());
            if (lThreshold > 0)
                lTotalHint += " · " + Fmt("lblRetStatusFrom", "{0} vanaf {1}", lData.StatusName, lThreshold.ToString());
            // Score is non-null here because unscored members returned earlier; sleeping overrides
            // it with 100. aTotal suppresses the bottom border, and the next lines give this row a
            // top border instead.
            var lTotal = Row(T.Or("lblTotal", "Totaal"), lTotalHint, new TextBlock { Text = (lData.Sleeping ? 100 : lData.Score ?? 0).ToString(), FontSize = 14, FontWeight = FontWeights.Bold }.WithForeground("Text"), false, true);
            lTotal.BorderThickness = new Thickness(0, 1, 0, 0);
            lTotal.SetResourceReference(Border.BorderBrushProperty, "Text3");
            _content.Children.Add(lTotal);

            var lLastEyebrow = Eyebrow(T.Or("lblRetLast90", "Laatste 90 dagen"));
            lLastEyebrow.Margin = _compact ? new Thickness(0, 10, 0, 6) : new Thickness(0, 16, 0, 8);
            _content.Children.Add(lLastEyebrow);
            _content.Children.Add(Sparkline(lData));
        }

        // Eén signaalrij: "niet gemeten", beschermende punten of punten / maximum.
        private Border SignalRow(RetentionSignalLine aLine, bool aProtective)
        {
            // A row is greyed out when its signal was not measured or scored zero points, for risk
            // signals and protective factors alike.
            bool lDimmed = !aLine.Measured || aLine.Points == 0;
            UIElement lPoints;
            // Unmeasured rows show only the italic label, never points.
            if (!aLine.Measured) lPoints = new TextBlock { Text = T.Or("lblRetNotMeasured", "Niet gemeten"), FontSize = 11.5, FontStyle = FontStyles.Italic }.WithForeground("Text3");
            else if (aProtective) { var lTxt = new TextBlock { Text = aLine.Points.ToString(), FontSize = 13, FontWeight = FontWeights.Bold }; lTxt.SetResourceReference(TextBlock.ForegroundProperty, aLine.Points != 0 ? "GoodText" : "Text"); lPoints = lTxt; }
            else { var lTxt = new TextBlock { FontSize = 13 }; lTxt.SetResourceReference(TextBlock.ForegroundProperty, "Text"); lTxt.Inlines.Add(new Run(aLine.Points.ToString()) { FontWeight = FontWeights.Bold }); var lMax = new Run(" / " + aLine.MaxPoints); lMax.SetResourceReference(TextElement.ForegroundProperty, "Text3"); lTxt.Inlines.Add(lMax); lPoints = lTxt; }
            return Row(aLine.Name, aLine.MeasuredText, lPoints, lDimmed, false);
        }

        // Eén rij: naam en gemeten waarde links, punten rechts; de scheidingslijnen zijn hairline.
        private Border Row(string aName, string aMeasured, UIElement aPoints, bool aMuted, bool aTotal)
        {
            var lGrid = new Grid();
            // The text column takes the remaining width and wraps; the points column is sized to
            // its content.
            lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            var lText = new StackPanel { Margin = new Thickness(0, 0, 12, 0) };
            lText.Children.Add(new TextBlock { Text = aName ?? "", FontSize = _compact ? 12.5 : 13, FontWeight = FontWeights.SemiBold, TextWrapping = TextWrapping.Wrap }.WithForeground(aMuted ? "Text3" : "Text"));
            // The measured value line is added only when there is text.
            if (!string.IsNullOrEmpty(aMeasured)) lText.Children.Add(new TextBlock { Text = aMeasured, FontSize = _compact ? 11 : 11.5, Margin = new Thickness(0, _compact ? 1 : 2, 0, 0), TextWrapping = TextWrapping.Wrap }.WithForeground(aMuted ? "Text3" : "Text2"));
            lGrid.Children.Add(lText);
            // Points are top-aligned with a 1 px drop so they line up with the name's first line
            // when the text wraps.
            if (aPoints is FrameworkElement lElement) { lElement.VerticalAlignment = VerticalAlignment.Top; lElement.Margin = new Thickness(0, 1, 0, 0); }
            Grid.SetColumn(aPoints, 1);
            lGrid.Children.Add(aPoints);
            // Ordinary rows get a bottom hairline; the total row gets none because it draws its
            // own top border.
            var lBorder = new Border { Child = lGrid, Padding = _compact ? new Thickness(0, 5, 0, 5) : new Thickness(0, 9, 0, 9), BorderThickness = new Thickness(0, 0, 0, aTotal ? 0 : 1) };
            lBorder.SetResourceReference(Border.BorderBrushProperty, "Border");
            return lBorder;
        }

        // Dun streepje met segmenten tot de middelste drempel, tot de hoge drempel en tot 100, een marker op de
        // score en de grenswaarden eronder; de posities volgen de breedte via Canvas.SetLeft.
        private static UIElement ScoreBar(int aScore, int aMedium, int aHigh)
        {
            var lHost = new StackPanel();
            var lGrid = new Grid { Height = 8 };
            // Star widths split the bar in proportion to the thresholds. Medium 40 and high 70
            // give 40*, 30* and 30*, so the segments take 40%, 30% and 30%. Negative gaps clamp to
            // zero and collapse that segment.
            lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(Math.Max(0, aMedium), GridUnitType.Star) });
            lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(Math.Max(0, aHigh - aMedium), GridUnitType.Star) });
            lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(Math.Max(0, 100 - aHigh), GridUnitType.Star) });
            var lStatuses = new[] { RetentionStatusType.LowRisk, RetentionStatusType.MediumRisk, RetentionStatusType.HighRisk };
            for (int i = 0; i < 3; i++)
            {
                // Segments use the status text brush at 32% opacity, with rounded outer corners
                // only on the first and last.
                var lSegment = new Border { Background = SafePill(lStatuses[i]).Item2, Opacity = 0.32, CornerRadius = i == 0 ? new CornerRadius(4, 0, 0, 4) : i == 2 ? new CornerRadius(0, 4, 4, 0) : new CornerRadius(0) };
                Grid.SetColumn(lSegment, i);
                lGrid.Children.Add(lSegment);
            }

            // The -11 top margin pulls the 14 px marker canvas up over the 8 px bar, so the marker
            // overhangs it by 3 px above and below.
            var lCanvas = new Canvas { Height = 14, Margin = new Thickness(0, -11, 0, 0), ClipToBounds = false };
            var lMarker = new Rectangle { Width = 2, Height = 14 };
            lMarker.SetResourceReference(Shape.FillProperty, "Text");
            lCanvas.Children.Add(lMarker);

            // Grenswaarden onder het streepje: 0, middelste drempel, hoge drempel en 100.
            var lLabelCanvas = new Canvas { Height = 16, Margin = new Thickness(0, 4, 0, 0) };
            // Each label keeps its score so PositionMarker can place it once the width is known.
            var lTickTexts = new[] { (0, "0"), (aMedium, aMedium.ToString()), (aHigh, aHigh.ToString()), (100, "100") }
                .Select(t => (Score: t.Item1, Label: new TextBlock { Text = t.Item2, FontSize = 11 }.WithForeground("Text3"))).ToList();
            foreach (var lTick in lTickTexts)
                lLabelCanvas.Children.Add(lTick.Label);
            // ActualWidth is 0 while building, so the marker and labels are positioned only when a
            // size is reported.
            lHost.SizeChanged += (s, e) => PositionMarker();

            lHost.Children.Add(lGrid);
            lHost.Children.Add(lCanvas);
            lHost.Children.Add(lLabelCanvas);
            return lHost;

            void PositionMarker()
            {
                double lWidth = lHost.ActualWidth;
                if (lWidth <= 0) return;
                // The score is clamped to 0..100, scaled to the width and shifted 1 px to centre
                // the 2 px marker, then kept within [0, width-2]. At width 400, a score of 55
                // gives 219, and 100 gives 399, clamped to 398.
                Canvas.SetLeft(lMarker, Math.Max(0, Math.Min(lWidth - 2, lWidth * Math.Max(0, Math.Min(100, aScore)) / 100 - 1)));
                foreach (var lTick in lTickTexts)
                {
                    lTick.Label.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    double lTextWidth = lTick.Label.DesiredSize.Width;
                    double lCenter = lWidth * lTick.Score / 100;
                    // "0" is left-aligned at the start and "100" right-aligned at the end so
                    // neither is cut off; threshold labels are centred on their position.
                    Canvas.SetLeft(lTick.Label, lTick.Score == 0 ? 0 : lTick.Score == 100 ? lWidth - lTextWidth : lCenter - lTextWidth / 2);
                }
            }
        }

        // Score per dag over 90 dagen tegen statusbanden; het laatste punt krijgt de kleur van de huidige status.
        // Onder de grafiek staan de eerste datum, de laatste twee statuswissels en vandaag.
        private UIElement Sparkline(RetentionMemberScore d)
        {
            double H = _compact ? 44 : 64;
            // Days without a score are dropped; the plot starts at the first remaining point in
            // the order History supplies.
            var lPoints = (d.History ?? new List<RetentionHistoryPoint>()).Where(p => p.Score != null).ToList();
            var lHost = new StackPanel();
            var lCanvas = new Canvas { Height = H, ClipToBounds = true };
            var lPlot = new Border { CornerRadius = new CornerRadius(6), Child = lCanvas };
            RoundedClip.SetRadius(lPlot, 6);
            lHost.Children.Add(lPlot);

            // Maps a score to canvas Y, with 100 at the top and 0 at the bottom: at H 64, a score
            // of 40 gives 38.4.
            double Y(int aScore) => Math.Round(H - aScore / 100.0 * H, 1);

            void DrawPlot()
            {
                double lWidth = lCanvas.ActualWidth;
                if (lWidth <= 0) return;
                // DrawPlot runs on every size change, so the canvas is cleared to avoid stacking
                // duplicate shapes.
                lCanvas.Children.Clear();
                // Bands from top to bottom: high risk above HighThreshold, medium down to
                // MediumThreshold, low below it.
                AddBand(lCanvas, 0, Y(d.HighThreshold), lWidth, RetentionStatusType.HighRisk);
                AddBand(lCanvas, Y(d.HighThreshold), Y(d.MediumThreshold), lWidth, RetentionStatusType.MediumRisk);
                AddBand(lCanvas, Y(d.MediumThreshold), H, lWidth, RetentionStatusType.LowRisk);
                // Without scored points only the bands are drawn.
                if (lPoints.Count == 0) return;
                var lFrom = lPoints[0].Date;
                // The time span runs from the first point to the later of now and one day after
                // it, so it is never zero and "today" sits at the right edge. A point 45 days
                // after a first point 90 days back lands at half the width.
                double lSpan = (Max(lFrom.AddDays(1), SafeNow()) - lFrom).TotalMilliseconds;
                var lLine = new Polyline { StrokeThickness = 1.6, StrokeLineJoin = PenLineJoin.Round };
                lLine.SetResourceReference(Shape.StrokeProperty, "Text");
                foreach (var lPoint in lPoints)
                {
                    // A single point is placed at the right edge.
                    double lX = lPoints.Count == 1 ? lWidth : Math.Round((lPoint.Date - lFrom).TotalMilliseconds / lSpan * lWidth);
                    lLine.Points.Add(new Point(lX, Y(lPoint.Score.Value)));
                }
                lCanvas.Children.Add(lLine);
                var lLast = lLine.Points[lLine.Points.Count - 1];
                var lDot = new System.Windows.Shapes.Ellipse { Width = 7, Height = 7, Fill = SafePill((RetentionStatusType)d.Status).Item2 };
                // The 7 px dot is centred on the last point but held inside the right edge; its
                // fill is the current status colour, not the colour of that point's score.
                Canvas.SetLeft(lDot, Math.Min(lWidth - 7, lLast.X - 3.5));
                Canvas.SetTop(lDot, lLast.Y - 3.5);
                lCanvas.Children.Add(lDot);
            }

            lCanvas.SizeChanged += (s, e) => DrawPlot();

            var lFooter = new Grid { Margin = new Thickness(0, 6, 0, 0) };
            lFooter.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            lFooter.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            lFooter.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            // The start date comes from the first History entry as given, before the null-score
            // filter applied to the plotted points.
            var lFirst = Muted(d.History != null && d.History.Count > 0 ? d.History[0].Date.ToString("dd/MM") : "", 11, new Thickness(0));
            // Only the last two status changes are shown: with five changes, Skip(3) keeps the
            // fourth and fifth. A null list gives an empty label.
            var lChanges = Muted(string.Join(" · ", (d.StatusChanges ?? new List<RetentionStatusChange>()).Skip(Math.Max(0, (d.StatusChanges?.Count ?? 0) - 2)).Select(c => Fmt("lblRetStatusSince", "{0} sinds {1}", c.StatusName, c.Since.ToString("dd/MM")))), 11, new Thickness(8, 0, 8, 0));
            lChanges.TextAlignment = TextAlignment.Center;
            lChanges.TextTrimming = TextTrimming.CharacterEllipsis;
            Grid.SetColumn(lChanges, 1);
            var lToday = Muted(T.Or("lblToday", "Vandaag"), 11, new Thickness(0));
            Grid.SetColumn(lToday, 2);
            lFooter.Children.Add(lFirst);
            lFooter.Children.Add(lChanges);
            lFooter.Children.Add(lToday);
            lHost.Children.Add(lFooter);
            return lHost;
        }

        // Eén band [aTop,aBottom] over de volledige breedte in de kleur van dat niveau.
        private static void AddBand(Canvas aCanvas, double aTop, double aBottom, double aWidth, RetentionStatusType aStatus)
        {
            // Zero-height or inverted bands, which arise when thresholds coincide or are reversed,
            // are skipped.
            if (aBottom <= aTop) return;
            var lBand = new Rectangle { Width = aWidth, Height = aBottom - aTop, Fill = SafePill(aStatus).Item2, Opacity = 0.12 };
            Canvas.SetTop(lBand, aTop);
            aCanvas.Children.Add(lBand);
        }

        // Herberekent de score van dit lid op een achtergrondthread en haalt daarna de score opnieuw op.
        private async System.Threading.Tasks.Task Recalculate(TextBlock aLink)
        {
            // A second click while a run is in progress returns immediately.
            if (_busy) return;
            _busy = true; aLink.Opacity = 0.5; Cursor = Cursors.Wait;
            try
            {
                // Both calls run in order on one pool thread, so the report reads the freshly
                // recalculated score.
                var lData = await System.Threading.Tasks.Task.Run(() => { new RetentionScoring(_user).RecalculateMember(_memberId); return new RetentionReport(_user).GetMemberScore(_memberId, T.LanguageId); });
                // After the await, execution continues on the UI thread, so _data and the callback
                // are updated there; a null result keeps the old data.
                if (lData != null) { _data = lData; _recalculated?.Invoke(lData); }
            }
            catch (Exception ex) { MessageDialog.Warn(this, T.Or("lblRetPanelTitle", "Retentiescore"), ex.Message); }
            finally { _busy = false; Cursor = null; Render(); }
        }

        /// <summary>
        /// Falls back to the local clock if the user's time cannot be read.
        /// </summary>
        private DateTime SafeNow()
        { try { return _user.Now; } catch { return DateTime.Now; } }

        private static DateTime Max(DateTime a, DateTime b)
        { return a > b ? a : b; }

        private string CalculatedText(DateTime? aWhen)
        {
            // A missing timestamp gives the not-calculated text instead of a time.
            if (aWhen == null) return T.Or("lblRetNotCalculated", "Nog niet berekend");
            var lTime = aWhen.Value.ToString("HH:mm");
            // The same calendar day as now shows only the time; any other day shows the full date
            // as well.
            return aWhen.Value.Date == SafeNow().Date
                ? Fmt("lblRetCalculatedToday", "Vandaag berekend om {0}", lTime)
                : Fmt("lblRetCalculatedOn", "Berekend op {0} om {1}", aWhen.Value.ToString("dd/MM/yyyy"), lTime);
        }

        // Vertaalde opmaak met robuuste terugval op de standaardtekst.
        private static string Fmt(string aKey, string aFallback, params string[] aArgs)
        {
            // If the translated template does not format with these arguments, the fallback is
            // tried. If that fails too, the unformatted template is returned. For example, "{0}
            // vanaf {2}" with two arguments throws and falls back to "{0} vanaf {1}".
            string lTemplate = T.Or(aKey, aFallback);
            try { return string.Format(lTemplate, aArgs.Cast<object>().ToArray()); } catch { }
            try { return string.Format(aFallback, aArgs.Cast<object>().ToArray()); } catch { }
            return lTemplate;
        }

        // Statuskleuren; valt terug op grijs en zwart als ze niet opgehaald kunnen worden.
        private static (Brush Bg, Brush Pill) SafePill(RetentionStatusType aStatus)
        {
            // Item2 of this pair also fills bar segments, plot bands and the sparkline dot, so the
            // fallback's black applies there too.
            try { return SearchRowValues.RetentionPill(aStatus); }
            catch { return (Brushes.LightGray, Brushes.Black); }
        }

        /// <summary>
        /// Null text becomes empty; used for the "/ 100" suffix and the sparkline footer labels.
        /// </summary>
        private static TextBlock Muted(string aText, double aSize, Thickness aMargin)
        { return new TextBlock { Text = aText ?? "", FontSize = aSize, Margin = aMargin, VerticalAlignment = VerticalAlignment.Center }.WithForeground("Text3"); }

        private static TextBlock Eyebrow(string aText)
        { return new TextBlock { Text = aText ?? "", FontSize = 11.5, FontWeight = FontWeights.SemiBold }.WithForeground("Text3"); }

        private static Border Divider(Thickness aMargin)
        { var lDivider = new Border { Height = 1, Margin = aMargin }; lDivider.SetResourceReference(Border.BackgroundProperty, "Border"); return lDivider; }

        private static Border Note(string aText)
        {
            // Warning box for the sleeping and notice rules, drawn in the Bad colour resources.
            var lBorder = new Border { CornerRadius = new CornerRadius(8), Padding = new Thickness(10, 7, 10, 7), Margin = new Thickness(0, 12, 0, 0), BorderThickness = new Thickness(1) };
            lBorder.SetResourceReference(Border.BackgroundProperty, "BadSoft");
            lBorder.SetResourceReference(Border.BorderBrushProperty, "Bad");
            lBorder.Child = new TextBlock { Text = aText, FontSize = 12, TextWrapping = TextWrapping.Wrap }.WithForeground("BadText");
            return lBorder;
        }
    }
}
