using System.Windows;
using System.Windows.Controls;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// The wait window of a ZVT payment terminal. This build has no ZVT protocol: the window tells
    /// so and the payment ends unpaid, so the sale is paid another way.
    /// </summary>
    public class ZvtWaitWindow : UnavailableTerminalWindow
    {
        public ZvtWaitWindow(ConnectedUser cu, int memberId, decimal amount, string terminal) : base("ZVT", terminal) { }
    }

    /// <summary>
    /// A terminal whose protocol this build lacks: it says so and the payment ends unpaid.
    /// </summary>
    public abstract class UnavailableTerminalWindow : Window
    {
        /// <summary>The terminal transaction booked; none, as nothing is paid here.</summary>
        public int? TransactionId { get; private set; }

        /// <summary>A transaction already open for this payment, taken over from another workstation.</summary>
        public int ExistingTransactionId { get; set; }

        protected UnavailableTerminalWindow(string aKind, string terminal)
        {
            Title = aKind + " " + (terminal ?? string.Empty);
            Width = 380;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            Button lClose = new Button { Content = T.Or("btnClose", "Sluiten"), MinWidth = 90, IsCancel = true, IsDefault = true, HorizontalAlignment = HorizontalAlignment.Right };
            lClose.Click += (s, e) => DialogResult = false;
            StackPanel lRoot = new StackPanel { Margin = new Thickness(16) };
            lRoot.Children.Add(new TextBlock
            {
                Text = T.Or("msgTerminalNotAvailable", "Deze betaalterminal is niet beschikbaar. Kies een andere betaalwijze."),
                TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 12)
            });
            lRoot.Children.Add(lClose);
            Content = lRoot;
        }
    }
}
