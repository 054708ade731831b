/*
 * Lets the clerk pick extra options for an item, shown as toggle cards with any extra cost. If any
 * option text starts with "1.", options are asked in numbered steps: step n shows the texts
 * starting with "n.", and asking stops at the first number with no matches. Otherwise all options
 * appear in a single dialog. Picks from all steps are gathered in one list. Cancelling at any step
 * returns null and drops earlier picks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using MahApps.Metro.IconPacks;
using Drabezo.TorveNo.BusinessLayer;
using TorveNo;

namespace TorveNo
{
    /// <summary>Opties per item als kaartjes: elke info-regel een volle kaart met eventuele meerprijs rechts. Genummerde regels ("1.", "2." ...) worden stap per stap gevraagd.</summary>
    internal static class BarInfoWindow
    {
        public static List<PosItemInfo> Ask(Window aOwner, PosItem aItem)
        {
            List<PosItemInfo> infos = aItem.Infos.Infos.Cast<PosItemInfo>().ToList();
            // Numbering counts only when some text starts exactly with "1.". In that mode, texts
            // with no number prefix are never shown.
            bool gated = infos.Any(i => (i.InfoText ?? string.Empty).StartsWith("1."));
            List<PosItemInfo> chosen = new List<PosItemInfo>();
            int step = 1;
            while (true)
            {
                // For example "1. Sauce", "1. Mayo", "2. Size" give two steps, and step 3 finds
                // nothing, so the gathered list is returned.
                List<PosItemInfo> stepInfos = gated ? infos.Where(i => (i.InfoText ?? string.Empty).StartsWith(step + ".")).ToList() : infos;
                // An item with no options returns an empty list without showing a dialog.
                if (stepInfos.Count == 0) return chosen;
                // Each step runs a modal dialog. A null result means the clerk cancelled.
                List<PosItemInfo> step_chosen = AskStep(aOwner, aItem, stepInfos);
                if (step_chosen == null) return null;
                chosen.AddRange(step_chosen);
                if (!gated) return chosen;
                step++;
            }
        }

        private static List<PosItemInfo> AskStep(Window aOwner, PosItem aItem, List<PosItemInfo> aInfos)
        {
            BarCardWindow w = new BarCardWindow(aOwner, T.Or("lblChooseExtras", "Extra's kiezen"), PackIconLucideKind.NotebookPen, BarDialogParts.ArticleLine(aItem) + " · " + T.Or("lblMultipleChoices", "Meerdere keuzes mogelijk"));
            HashSet<PosItemInfo> on = new HashSet<PosItemInfo>();
            // Up to three columns, fewer when there are fewer options, in a fixed 624px width.
            // Cards use NaN width so they fill their uniform cells.
            UniformGrid grid = new UniformGrid { Columns = Math.Min(3, Math.Max(1, aInfos.Count)), Width = 24 * 26 };
            TextBlock counter = BarDialogParts.Text(string.Empty, 12.5, FontWeights.SemiBold, BarDialogParts.Res("Text2"));
            counter.Margin = new Thickness(4, 10, 0, 0);
            // Refreshes the counter after every toggle, with the plural form resolved for the
            // current count.
            void update()
            {
                counter.Text = ClubUtilities.ResolvePlural(T.Or("lblNeoSelectedCount", "{0} geselecteerd"), on.Count).Replace("{0}", on.Count.ToString());
            }
            foreach (PosItemInfo info in aInfos)
            {
                DockPanel content = new DockPanel { Margin = new Thickness(14, 0, 12, 0) };
                PackIconLucide tick = new PackIconLucide { Kind = PackIconLucideKind.Check, Width = 18, Height = 18, Foreground = Brushes.White, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(8, 0, 0, 0), Visibility = Visibility.Collapsed };
                DockPanel.SetDock(tick, Dock.Right);
                content.Children.Add(tick);
                // alle tekst in één kleur per kaart — anders lijkt een deel van de lijn niet geselecteerd
                List<TextBlock> texts = new List<TextBlock>();
                // The extra cost appears only when it is nonzero. Positive amounts get a "+"
                // prefix, and negative ones keep the sign from formatting.
                if (info.ExtraAmount != decimal.Zero)
                {
                    TextBlock amount = BarDialogParts.Text((info.ExtraAmount > decimal.Zero ? "+" : string.Empty) + BarCartLine.Money(info.ExtraAmount, false), 12.5, FontWeights.SemiBold, BarDialogParts.Res("Text2"));
                    // The tag tells SetFull to restore this text to the secondary brush when the
                    // card is deselected.
                    amount.Tag = "Text2";
                    amount.VerticalAlignment = VerticalAlignment.Center;
                    DockPanel.SetDock(amount, Dock.Right);
                    content.Children.Add(amount);
                    texts.Add(amount);
                }
                TextBlock infoText = BarDialogParts.Text(info.InfoText, 14, FontWeights.SemiBold);
                infoText.VerticalAlignment = VerticalAlignment.Center;
                infoText.TextTrimming = TextTrimming.CharacterEllipsis;
                infoText.MaxHeight = 40;
                content.Children.Add(infoText);
                texts.Add(infoText);
                Border card = BarDialogParts.Card(content, double.NaN, 64, false);
                // Each tap toggles the option in the set, recolours every text on the card, and
                // shows or hides the tick.
                card.MouseLeftButtonUp += delegate
                {
                    bool nowOn = !on.Contains(info);
                    if (nowOn) on.Add(info); else on.Remove(info);
                    BarDialogParts.SetFull(card, nowOn, texts.ToArray());
                    tick.Visibility = nowOn ? Visibility.Visible : Visibility.Collapsed;
                    update();
                };
                grid.Children.Add(card);
            }
            update();
            StackPanel body = new StackPanel();
            body.Children.Add(new ScrollViewer { Content = grid, MaxHeight = 504, VerticalScrollBarVisibility = ScrollBarVisibility.Auto });
            body.Children.Add(counter);
            w.Body = body;
            w.AddButton(T.Or("btnNeoCancel", "Annuleren"), false, delegate { w.DialogResult = false; });
            w.AddButton(T.Or("lblAddToSale", "Toevoegen aan verkoop"), true, delegate { w.DialogResult = true; });
            if (!(w.ShowDialog() ?? false)) return null;
            // Selected options are returned in their listed order, not the order they were tapped.
            return aInfos.Where(i => on.Contains(i)).ToList();
        }
    }
}
