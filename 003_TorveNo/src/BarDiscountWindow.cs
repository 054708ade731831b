/*
 * Asks for a discount percentage and whether it applies to one cart line or the whole ticket.
 * Preset percentages come from the club's parameters and are shown as cards, with an "other" card
 * that opens the amount keypad. Every change goes through paint, which highlights the matching
 * card, and recalc, which previews the new price and sets the apply button. The result is null
 * when cancelled, a zero percentage when the remove link is used, and otherwise the chosen
 * percentage with the scope flag.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using Drabezo.TorveNo.BusinessLayer;
using TorveNo;

namespace TorveNo
{
    /// <summary>Korting in de kassa: op één artikel of op het hele ticket.</summary>
    internal static class BarDiscountWindow
    {
        /// <summary>Item1 = het percentage (0 = verwijderen), Item2 = het hele ticket.</summary>
        public static Tuple<decimal, bool> Ask(Window aOwner, ConnectedUser aUser, decimal aCurrent, string aLineName, decimal aLineGross, decimal aTicketGross, bool aTicketHasDiscount)
        {
            BarCardWindow w = new BarCardWindow(aOwner, T.Or("lblDiscount", "Korting"), MahApps.Metro.IconPacks.PackIconLucideKind.Percent, aLineName);
            decimal aTicketGross_l = aTicketGross, aLineGross_l = aLineGross;
            // de vaste percentages uit de club-instellingen (bar_reduction_amounts) — die als kaartjes, met "anders" ernaast
            List<decimal> values = new List<decimal>();
            string raw = string.Empty;
            // A failed parameter lookup leaves raw empty, so no preset cards appear and only
            // "other" remains.
            try { raw = aUser.GetParameterValue("bar_reduction_amounts", aUser.CurrentClub?.Id ?? 0) ?? string.Empty; } catch { }
            foreach (string part in raw.Split(';'))
            {
                decimal v;
                // Commas are turned into points and parsed invariantly. Only values above 0 and up
                // to 100 are kept, each once. For example "5; 10,5; 5; 150" gives the presets 5
                // and 10.5.
                if (decimal.TryParse(part.Trim().Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out v) && v > decimal.Zero && v <= 100 && !values.Contains(v)) values.Add(v);
            }
            // A negative or zero current discount starts with nothing chosen, which keeps apply
            // disabled.
            decimal chosen = aCurrent > decimal.Zero ? aCurrent : decimal.Zero;
            bool all = false;
            List<Tuple<Border, decimal>> cards = new List<Tuple<Border, decimal>>();
            TextBlock example = BarDialogParts.Text(string.Empty, 14, FontWeights.SemiBold, BarDialogParts.Res("Text2"));
            example.Margin = new Thickness(4, 14, 0, 0);
            Button apply = null;
            Border other = null;
            TextBlock otherText = null;
            // percentage als tekst, zonder overbodige decimalen
            string fmt(decimal v) => v.ToString("0.##", CultureInfo.CurrentCulture) + "%";
            // The "other" card is lit only when the chosen value is positive and matches no
            // preset. It then shows that value instead of its label. The null checks let this run
            // before those controls exist.
            void paint()
            {
                bool otherOn = chosen > decimal.Zero && !values.Contains(chosen);
                foreach (Tuple<Border, decimal> c in cards) BarDialogParts.SetOn(c.Item1, c.Item2 == chosen);
                if (other != null) BarDialogParts.SetOn(other, otherOn);
                if (otherText != null) otherText.Text = otherOn ? fmt(chosen) : T.Or("lblOtherPercentagePick", "Ander percentage");
            }
            // hele bedrag of enkel dit artikel, met voorbeeld zodat de klerk het effect direct ziet
            void recalc()
            {
                decimal baseGross = all ? aTicketGross_l : aLineGross_l;
                if (chosen > decimal.Zero)
                {
                    // The preview rounds base × (1 − pct/100). For example a 12.50 line at 20%
                    // shows 10.00, and with "whole ticket" selected the ticket gross is used
                    // instead.
                    decimal disc = BarCartLine.Round(baseGross * (decimal.One - (chosen / 100)));
                    example.Text = BarCartLine.Money(baseGross, false) + " − " + fmt(chosen) + "  →  " + T.Or("lblNewPrice", "Nieuwe prijs") + " " + BarCartLine.Money(disc, false);
                }
                else example.Text = string.Empty;
                if (apply != null)
                {
                    // de gekozen waarde mee in de knop
                    apply.Content = chosen > decimal.Zero ? T.Or("lblApplyValue", "{0} toepassen").Replace("{0}", fmt(chosen)) : T.Or("btnNeoApply", "Toepassen");
                    // With no percentage chosen the button falls back to its plain label and
                    // cannot be pressed.
                    apply.IsEnabled = chosen > decimal.Zero;
                }
            }
            // keuze tussen enkel dit artikel of het hele ticket
            Border scope = BarDialogParts.Segments(new string[] { T.Or("lblThisArticle", "Dit artikel"), T.Or("lblWholeTicket", "Hele ticket") }, 0, delegate (int i) { all = i == 1; recalc(); });
            StackPanel body = new StackPanel { Width = 540 };
            body.Children.Add(scope);
            WrapPanel row = new WrapPanel { Margin = new Thickness(-4, 10, -4, 0) };
            foreach (decimal v in values)
            {
                decimal value = v;
                TextBlock t = BarDialogParts.Text(fmt(value), 22, FontWeights.Bold);
                t.HorizontalAlignment = HorizontalAlignment.Center;
                t.VerticalAlignment = VerticalAlignment.Center;
                Border card = BarDialogParts.Card(t, 100, 72, value == chosen);
                card.MouseLeftButtonUp += delegate { chosen = value; paint(); recalc(); };
                cards.Add(Tuple.Create(card, value));
                row.Children.Add(card);
            }
            // "Ander percentage" opent het cijferblok
            otherText = BarDialogParts.Text(T.Or("lblOtherPercentagePick", "Ander percentage"), 13.5, FontWeights.SemiBold);
            otherText.HorizontalAlignment = HorizontalAlignment.Center;
            otherText.VerticalAlignment = VerticalAlignment.Center;
            otherText.TextAlignment = TextAlignment.Center;
            other = BarDialogParts.Card(otherText, 208, 72);
            other.MouseLeftButtonUp += delegate
            {
                AmountResult result = BarAmountWindow.Ask(w, new AmountRequest { Title = T.Or("lblOtherPercentagePick", "Ander percentage"), Subtitle = aLineName, Primary = (decimal v) => T.Or("lblApplyValue", "{0} toepassen").Replace("{0}", fmt(v)) });
                // Keypad values outside 0–100 or a cancelled keypad leave the current choice
                // unchanged. Accepted values are rounded to two decimals.
                if (result != null && result.Amount > decimal.Zero && result.Amount <= 100)
                {
                    chosen = Math.Round(result.Amount, 2);
                    paint();
                    recalc();
                }
            };
            row.Children.Add(other);
            body.Children.Add(row);
            body.Children.Add(example);
            w.Body = body;
            bool remove = false;
            // The remove link appears only when there is a discount to remove. It closes with a
            // positive result, and remove forces the returned percentage to zero.
            if (aCurrent > decimal.Zero || aTicketHasDiscount) w.AddLink(T.Or("lblRemoveDiscount", "Korting verwijderen"), delegate { remove = true; w.DialogResult = true; });
            w.AddButton(T.Or("btnNeoCancel", "Annuleren"), false, delegate { w.DialogResult = false; });
            apply = w.AddButton(T.Or("btnNeoApply", "Toepassen"), true, delegate { w.DialogResult = true; });
            // The initial paint and recalc make the cards, preview and button reflect aCurrent
            // before the dialog opens.
            paint();
            recalc();
            // Cancel or closing the window returns null, so the caller changes nothing.
            if (!(w.ShowDialog() ?? false)) return null;
            return Tuple.Create(remove ? decimal.Zero : chosen, all);
        }
    }
}
