/*
 * Shows an item's sub-items as picture cards with name, price and a low-stock badge. Each tap adds
 * that variant to the sale through aAdd straight away. The dialog stays open for more taps, and a
 * counter shows how many were added. Closing only ends the session. Adds already made are not
 * undone.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;
using TorveNo;

namespace TorveNo
{
    /// <summary>Subitems als product met varianten: kaarten met foto, prijs en voorraad; een tik voegt toe.</summary>
    internal static class BarSubItemWindow
    {
        public static void Show(Window aOwner, ConnectedUser aUser, PosItem aItem, System.Action<PosItem> aAdd)
        {
            BarCardWindow w = new BarCardWindow(aOwner, T.Or("lblChooseVariant", "Kies een variant"), MahApps.Metro.IconPacks.PackIconLucideKind.ListChecks, BarDialogParts.ArticleLine(aItem));
            WrapPanel panel = new WrapPanel { MaxWidth = 790 };
            TextBlock added = BarDialogParts.Text(string.Empty, 12.5, FontWeights.SemiBold, BarDialogParts.Res("Text2"));
            added.Margin = new Thickness(4, 8, 0, 0);
            int count = 0;
            foreach (PosItem sub in aItem.SubItems.SubItems)
            {
                PosItem current = sub;
                // Stock is refreshed for the current club before the card is built. A failed
                // refresh is ignored and the stock already loaded is shown.
                try { current.RefreshStock(aUser.CurrentClub?.Id ?? 0); } catch { }
                decimal price = current.HasAltCost ? current.AltCost : current.TotalCost;
                Grid grid = new Grid();
                ImageSource img = BarDialogParts.Image(current.HasImage ? current.ImageRaw : null);
                if (img != null)
                {
                    // The 52px bottom margin keeps the picture clear of the name and price
                    // overlay.
                    grid.Children.Add(new Image { Source = img, Stretch = Stretch.Uniform, Margin = new Thickness(10, 10, 10, 52) });
                }
                DockPanel overlay = new DockPanel { VerticalAlignment = VerticalAlignment.Bottom, Margin = new Thickness(10, 0, 10, 8) };
                TextBlock priceText = BarDialogParts.Text(BarCartLine.Money(price, false), 13, FontWeights.Bold);
                DockPanel.SetDock(priceText, Dock.Bottom);
                priceText.HorizontalAlignment = HorizontalAlignment.Right;
                overlay.Children.Add(priceText);
                TextBlock name = BarDialogParts.Text(current.Description, 13, FontWeights.SemiBold);
                name.MaxHeight = 36;
                name.TextTrimming = TextTrimming.CharacterEllipsis;
                overlay.Children.Add(name);
                grid.Children.Add(overlay);
                // The badge appears when stock tracking is on and stock is at or below the
                // minimum, where a negative minimum counts as 0. With minimum 3 and stock 2 it is
                // orange. With stock −1 it is red. With minimum −5 and stock 0 it is still orange.
                if (current.StockMode == PosItem.StockModeType.StockEnabled && current.Stock <= Math.Max(0, current.MinimumStock))
                {
                    Border badge = new Border
                    {
                        Style = (Style)Application.Current.FindResource(current.Stock < 0 ? "ChipRed" : "ChipOrange"),
                        Margin = new Thickness(8),
                        VerticalAlignment = VerticalAlignment.Top,
                        Child = new TextBlock { Text = ClubUtilities.ResolvePlural(T.Or("msgInStock", "{0} op voorraad"), current.Stock).Replace("{0}", current.Stock.ToString()) },
                    };
                    grid.Children.Add(badge);
                }
                Border card = BarDialogParts.Card(grid, 150, 150, false);
                // The add happens on the tap itself, and the counter counts taps in this dialog
                // only.
                card.MouseLeftButtonUp += delegate
                {
                    aAdd(current);
                    count++;
                    added.Text = ClubUtilities.ResolvePlural(T.Or("lblNeoInCart", "{0} in winkelmandje"), count).Replace("{0}", count.ToString());
                };
                panel.Children.Add(card);
            }
            StackPanel body = new StackPanel();
            body.Children.Add(new ScrollViewer { Content = panel, MaxHeight = 474, VerticalScrollBarVisibility = ScrollBarVisibility.Auto });
            body.Children.Add(added);
            w.Body = body;
            w.AddButton(T.Or("btnNeoDone", "Klaar"), true, delegate { w.DialogResult = true; });
            // Done is the only button and its result is not read, because every add has already
            // been passed to aAdd.
            w.ShowDialog();
        }
    }
}
