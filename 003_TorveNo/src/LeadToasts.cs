/*
 * Stacks new-lead notification cards in the bottom-right corner of a host Grid, with at most four
 * visible. Show builds each card and places it on top, then FoldOverflow moves the oldest cards
 * out of the list into a counter that feeds one summary card at the bottom. _cards, _summary,
 * _summaryText and _folded are shared state that every add, remove and reset path must keep in
 * step with the panel's children. What a card's "Open" does is left to the OpenLead and
 * OpenOverview callbacks. When a mail toast is given, the panel moves up so it sits above that
 * toast whenever the toast is visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using MahApps.Metro.IconPacks;

namespace TorveNo
{
    // Stack of new-lead notifications ("Lead") in the bottom right. Kept
    // to four; the rest fold into one "+N new leads" summary. Nothing
    // expires - a card stays until it's opened or closed.
    internal sealed class LeadToasts
    {
        /// <summary>
        /// Once more than this many lead cards are shown, the extra ones are folded into the
        /// summary.
        /// </summary>
        private const int MaxVisible = 4;

        private readonly StackPanel _panel;
        /// <summary>
        /// Visible lead cards from oldest to newest. In the panel they appear in reverse order,
        /// because each new card is inserted at index 0.
        /// </summary>
        private readonly List<Border> _cards = new List<Border>();
        private readonly FrameworkElement _mailToast;
        private Border _summary;
        private TextBlock _summaryText;
        /// <summary>
        /// The number of cards folded away since the summary was last removed. It is the count
        /// shown in the summary.
        /// </summary>
        private int _folded;

        /// <summary>
        /// Both callbacks are optional. The buttons invoke them only if they are set, and the card
        /// stays up after "Open".
        /// </summary>
        public Action<int> OpenLead;   // "Open" on a card: that lead
        public Action OpenOverview;    // "Open" on the summary: the overview

        public LeadToasts(Grid aHost, FrameworkElement aMailToast)
        {
            _mailToast = aMailToast;

            _panel = new StackPanel
            {
                Width = 340,
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Bottom,
                Margin = new Thickness(0, 0, 24, 24),
            };
            // The panel spans the host's first two rows and columns, so it can overlay them
            // instead of sitting in one cell.
            Grid.SetRow(_panel, 0);
            Grid.SetRowSpan(_panel, 2);
            Grid.SetColumnSpan(_panel, 2);
            aHost.Children.Add(_panel);

            // Sit above the new-mail card instead of hiding behind it.
            if (_mailToast != null)
            {
                // The margin is only recalculated from these two handlers, so until the mail toast
                // changes visibility or size, the panel keeps its initial 24 px bottom margin.
                _mailToast.IsVisibleChanged += (s, e) => PlaceAboveMailToast();
                _mailToast.SizeChanged += (s, e) => PlaceAboveMailToast();
            }
        }

        // SaleId is unique, so handling the same one twice is a no-op instead
        // of a duplicate card.
        public void Show(int aSaleId, string aName, string aTitle, string aSubTitle)
        {
            // The duplicate check only looks at ids in _cards. A lead that was folded or closed is
            // not remembered, so showing it again creates a new card.
            if (_cards.Any(c => c.Tag is int lExisting && lExisting == aSaleId)) return;

            Border lCard = BuildCard(aSaleId, aName, aTitle, aSubTitle);
            _cards.Add(lCard);
            _panel.Children.Insert(0, lCard); // newest on top
            FoldOverflow();
        }

        public void CloseAll()
        {
            // Resets every piece of state together, which drops the summary too. The callbacks and
            // the mail toast handlers stay attached.
            _cards.Clear();
            _panel.Children.Clear();
            _summary = null;
            _summaryText = null;
            _folded = 0;
        }

        // Everything past the visible cap turns into (or adds to) one summary
        // card. Removing a card never unfolds - the summary's "Open" is the way
        // to get at those.
        private void FoldOverflow()
        {
            // Example: with four cards showing, a fifth Show makes the count 5. The oldest card,
            // _cards[0], is removed and _folded becomes 1. On the next overflow it becomes 2.
            while (_cards.Count > MaxVisible)
            {
                Border lOldest = _cards[0];
                _cards.RemoveAt(0);
                _panel.Children.Remove(lOldest);
                _folded++;
            }

            if (_folded == 0) return;

            // The summary is appended at the end of the panel, so it sits at the bottom. New cards
            // are inserted at index 0, which keeps them above it.
            if (_summary == null)
            {
                _summary = BuildSummary();
                _panel.Children.Add(_summary);
            }
            // _summaryText is only assigned inside BuildSummary, so this line relies on the
            // summary having been built first.
            _summaryText.Text = "+" + _folded + " " + T.Or("lblnewleads", "nieuwe leads");
        }

        private void Remove(Border aCard)
        {
            // Removing a card does not change _folded or the summary.
            _cards.Remove(aCard);
            _panel.Children.Remove(aCard);
        }

        private void RemoveSummary()
        {
            if (_summary != null) _panel.Children.Remove(_summary);
            _summary = null;
            _summaryText = null;
            // Resetting the count means the next overflow starts a new summary at "+1".
            _folded = 0;
        }

        // Sits just above the mail toast while one is showing, otherwise the
        // bottom-right corner.
        private void PlaceAboveMailToast()
        {
            double lBottom = 24;
            // Example: a visible mail toast that is 120 px tall gives a bottom margin of 24 + 120
            // + 12 = 156.
            if (_mailToast != null && _mailToast.IsVisible)
            {
                lBottom += _mailToast.ActualHeight + 12;
            }
            _panel.Margin = new Thickness(0, 0, 24, lBottom);
        }

        private static Border CardFrame(double aTop)
        {
            var lCard = new Border
            {
                CornerRadius = new CornerRadius(12),
                BorderThickness = new Thickness(1),
                Padding = new Thickness(14, 12, 14, 12),
                Margin = new Thickness(0, aTop, 0, 0),
                Effect = new DropShadowEffect
                {
                    BlurRadius = 24,
                    ShadowDepth = 3,
                    Opacity = 0.22,
                    Color = Colors.Black,
                },
            };
            // Resource references, unlike fixed values, follow later changes to the "BgElev" and
            // "Border" resources, for example a theme switch.
            lCard.SetResourceReference(Border.BackgroundProperty, "BgElev");
            lCard.SetResourceReference(Border.BorderBrushProperty, "Border");
            return lCard;
        }

        private static Border Avatar()
        {
            var lIcon = new PackIconLucide
            {
                Kind = PackIconLucideKind.UserPlus,
                Width = 16,
                Height = 16,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
            };
            lIcon.SetResourceReference(Control.ForegroundProperty, "Accent");

            var lCircle = new Border
            {
                Width = 34,
                Height = 34,
                CornerRadius = new CornerRadius(17),
                VerticalAlignment = VerticalAlignment.Top,
                Child = lIcon,
            };
            lCircle.SetResourceReference(Border.BackgroundProperty, "AccentSoft");
            return lCircle;
        }

        private static System.Windows.Controls.Button CloseButton(Action aClick)
        {
            // The button's whole template is replaced by a 20×20 Border holding an X glyph. That
            // leaves no default button chrome.
            var lGlyph = new FrameworkElementFactory(typeof(PackIconLucide));
            lGlyph.SetValue(PackIconLucide.KindProperty, PackIconLucideKind.X);
            lGlyph.SetValue(FrameworkElement.WidthProperty, 12.0);
            lGlyph.SetValue(FrameworkElement.HeightProperty, 12.0);
            lGlyph.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            lGlyph.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            lGlyph.SetResourceReference(Control.ForegroundProperty, "Text2");

            var lChrome = new FrameworkElementFactory(typeof(Border));
            // A transparent background, unlike a null one, is still hit-tested in WPF, so the
            // whole 20×20 square responds to clicks and not just the glyph's strokes.
            lChrome.SetValue(Border.BackgroundProperty, Brushes.Transparent);
            lChrome.SetValue(FrameworkElement.WidthProperty, 20.0);
            lChrome.SetValue(FrameworkElement.HeightProperty, 20.0);
            lChrome.AppendChild(lGlyph);

            var lButton = new System.Windows.Controls.Button
            {
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Top,
                Cursor = Cursors.Hand,
                Focusable = false,
            };
            lButton.Template = new ControlTemplate(typeof(System.Windows.Controls.Button)) { VisualTree = lChrome };
            lButton.Click += (s, e) => aClick();
            return lButton;
        }

        private static System.Windows.Controls.Button OpenButton(Action aClick)
        {
            var lButton = new System.Windows.Controls.Button
            {
                Content = T.Or("lblopen", "Open"),
                HorizontalAlignment = HorizontalAlignment.Right,
            };
            lButton.SetResourceReference(FrameworkElement.StyleProperty, "ExeAccentButton");
            lButton.Click += (s, e) => aClick();
            return lButton;
        }

        // Title, name, optional subtitle and the time the card arrived.
        private Border BuildCard(int aSaleId, string aName, string aTitle, string aSubTitle)
        {
            Border lCard = CardFrame(12);
            // Show reads this Tag back to detect a lead that is already on screen.
            lCard.Tag = aSaleId;
            // Every card, and the summary as well, gets its own instance of the close-all menu.
            lCard.ContextMenu = CloseAllMenu();

            var lGrid = new Grid();
            lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            lGrid.Children.Add(Avatar());

            var lBody = new StackPanel { Margin = new Thickness(12, 0, 0, 0) };
            Grid.SetColumn(lBody, 1);
            {
                // Title + close on one row, close parked top-right.
                var lTitleRow = new Grid();
                lTitleRow.Children.Add(new TextBlock
                {
                    Text = aTitle ?? string.Empty,
                    FontSize = 13,
                    FontWeight = FontWeights.SemiBold,
                    TextTrimming = TextTrimming.CharacterEllipsis,
                    Margin = new Thickness(0, 0, 24, 0),
                });
                lTitleRow.Children.Add(CloseButton(() => Remove(lCard)));
                lBody.Children.Add(lTitleRow);

                lBody.Children.Add(new TextBlock
                {
                    Text = aName ?? string.Empty,
                    FontSize = 14,
                    TextTrimming = TextTrimming.CharacterEllipsis,
                    Margin = new Thickness(0, 2, 0, 0),
                });

                if (!string.IsNullOrEmpty(aSubTitle))
                {
                    var lSub = new TextBlock
                    {
                        Text = aSubTitle,
                        FontSize = 11.5,
                        TextTrimming = TextTrimming.CharacterEllipsis,
                        Margin = new Thickness(0, 2, 0, 0),
                    };
                    lSub.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
                    lBody.Children.Add(lSub);
                }

                var lBottom = new Grid { Margin = new Thickness(0, 8, 0, 0) };
                var lClock = new TextBlock
                {
                    Text = DateTime.Now.ToString("HH:mm"),
                    FontSize = 11,
                    VerticalAlignment = VerticalAlignment.Center,
                };
                lClock.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
                lBottom.Children.Add(lClock);
                // The saleId captured here is the value passed back to OpenLead.
                lBottom.Children.Add(OpenButton(() => OpenLead?.Invoke(aSaleId)));
                lBody.Children.Add(lBottom);
            }
            lGrid.Children.Add(lBody);

            lCard.Child = lGrid;
            return lCard;
        }

        // Right-click > close all: clears everything, leads included.
        private ContextMenu CloseAllMenu()
        {
            var lMenu = new ContextMenu();
            var lItem = new MenuItem
            {
                Header = T.Or("lblCloseAll", "Alles sluiten"),
                Icon = AppIcons.Element("X", 15),
            };
            // Close all goes through CloseAll, so it also discards the folded count and the
            // summary.
            lItem.Click += (s, e) => CloseAll();
            lMenu.Items.Add(lItem);
            return lMenu;
        }

        private Border BuildSummary()
        {
            Border lCard = CardFrame(12);
            lCard.ContextMenu = CloseAllMenu();

            var lGrid = new Grid();
            lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            lGrid.Children.Add(Avatar());

            // Besides building the card, this assigns the shared _summaryText field that
            // FoldOverflow writes the count into.
            _summaryText = new TextBlock
            {
                FontSize = 13,
                FontWeight = FontWeights.SemiBold,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(12, 0, 8, 0),
                TextTrimming = TextTrimming.CharacterEllipsis,
            };
            Grid.SetColumn(_summaryText, 1);
            lGrid.Children.Add(_summaryText);

            // Opening the summary shows the overview and drops the summary.
            var lOpen = OpenButton(() => { OpenOverview?.Invoke(); RemoveSummary(); });
            lOpen.VerticalAlignment = VerticalAlignment.Center;
            Grid.SetColumn(lOpen, 2);
            lGrid.Children.Add(lOpen);

            // Closing the summary only drops the folded count. The lead cards still on screen are
            // left alone.
            var lClose = CloseButton(RemoveSummary);
            lClose.VerticalAlignment = VerticalAlignment.Center;
            lClose.Margin = new Thickness(8, 0, 0, 0);
            Grid.SetColumn(lClose, 3);
            lGrid.Children.Add(lClose);

            lCard.Child = lGrid;
            return lCard;
        }
    }
}
