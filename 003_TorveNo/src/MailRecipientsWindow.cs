using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.General.Mail;

namespace TorveNo
{
    /// <summary>
    /// The recipients of a mail campaign with what each did after it: read, online, check-in,
    /// reservation, subscription and purchase.
    /// </summary>
    public class MailRecipientsWindow : Window
    {
        public MailRecipientsWindow(MailCampaignStats aStats, ConnectedUser aUser)
        {
            Title = T.Or("lblRecipients", "Ontvangers") + (string.IsNullOrEmpty(aStats?.Subject) ? string.Empty : " - " + aStats.Subject);
            Width = 900;
            Height = 560;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            DataGrid lGrid = new DataGrid { AutoGenerateColumns = false, IsReadOnly = true, CanUserAddRows = false, Margin = new Thickness(12) };
            lGrid.SetResourceReference(StyleProperty, "ExeDataGrid");
            Text(lGrid, T.Or("lblmemberid", "Lid nr."), nameof(MailCampaignRecipient.MemberId), null);
            Text(lGrid, T.Or("lblname", "Naam"), nameof(MailCampaignRecipient.FullName), null);
            Text(lGrid, T.Or("lblemail", "E-mail"), nameof(MailCampaignRecipient.EmailAddress), null);
            Text(lGrid, T.Or("lblSentOn", "Verzonden"), nameof(MailCampaignRecipient.SentOn), "dd/MM/yyyy HH:mm");
            Text(lGrid, T.Or("lblReadOn", "Gelezen"), nameof(MailCampaignRecipient.ReadOn), "dd/MM/yyyy HH:mm");
            Check(lGrid, T.Or("lblOnline", "Online"), nameof(MailCampaignRecipient.WasOnline));
            Check(lGrid, T.Or("lblCheckIn", "Check-in"), nameof(MailCampaignRecipient.DidCheckIn));
            Check(lGrid, T.Or("lblReservation", "Reservatie"), nameof(MailCampaignRecipient.DidReserve));
            Check(lGrid, T.Or("lblSubscription", "Abonnement"), nameof(MailCampaignRecipient.DidSubscribe));
            Check(lGrid, T.Or("lblPurchase", "Aankoop"), nameof(MailCampaignRecipient.DidPurchase));
            lGrid.ItemsSource = aStats?.Recipients;
            Content = lGrid;
        }

        private static void Text(DataGrid aGrid, string aHeader, string aPath, string aFormat)
        {
            aGrid.Columns.Add(new DataGridTextColumn { Header = aHeader, Binding = new Binding(aPath) { StringFormat = aFormat } });
        }

        private static void Check(DataGrid aGrid, string aHeader, string aPath)
        {
            aGrid.Columns.Add(new DataGridCheckBoxColumn { Header = aHeader, Binding = new Binding(aPath) });
        }
    }
}
