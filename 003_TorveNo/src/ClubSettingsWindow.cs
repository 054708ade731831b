using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// Top menu "Clubinstellingen": the current club's name, address, contact, bank and ticket texts, saved through
    /// Club.Update. Saved tells the main window to refresh its header and title.
    /// </summary>
    internal sealed class ClubSettingsWindow : Window
    {
        private readonly ConnectedUser _user;
        private readonly Club _club;
        private readonly List<(TextBox Box, Action<string> Write)> _fields = new List<(TextBox, Action<string>)>();

        public bool Saved { get; private set; }

        public ClubSettingsWindow(Window aOwner, ConnectedUser aUser)
        {
            Owner = aOwner;
            _user = aUser;
            _club = aUser.CurrentClub;
            Title = T.Or("lblClubSettings", "Clubinstellingen") + " " + (_club?.Description ?? string.Empty);
            Width = 560;
            SizeToContent = SizeToContent.Height;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ResizeMode = ResizeMode.NoResize;

            var lGrid = new Grid { Margin = new Thickness(12) };
            lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(170) });
            lGrid.ColumnDefinitions.Add(new ColumnDefinition());
            Field(lGrid, "lblCompanyName", "Firmanaam", _club.CompanyName, v => _club.CompanyName = v);
            Field(lGrid, "lblCompanyNumber", "Ondernemingsnummer", _club.CompanyNumber, v => _club.CompanyNumber = v);
            Field(lGrid, "lblAddress", "Adres", _club.Address, v => _club.Address = v);
            Field(lGrid, "lblZip", "Postcode", _club.Zip, v => _club.Zip = v);
            Field(lGrid, "lblCity", "Gemeente", _club.City, v => _club.City = v);
            Field(lGrid, "lblCountry", "Land", _club.CountryCode, v => _club.CountryCode = v);
            Field(lGrid, "lblPhone", "Telefoon", _club.TelephoneNumber, v => _club.TelephoneNumber = v);
            Field(lGrid, "lblEmail", "E-mail", _club.Email, v => _club.Email = v);
            Field(lGrid, "lblEmailDisplayName", "Afzendernaam e-mail", _club.EmailDisplayName, v => _club.EmailDisplayName = v);
            Field(lGrid, "lblWebsite", "Website", _club.Website, v => _club.Website = v);
            Field(lGrid, "lblIBAN", "IBAN", _club.IBAN, v => _club.IBAN = v);
            Field(lGrid, "lblBIC", "BIC", _club.BIC, v => _club.BIC = v);
            Field(lGrid, "lblCreditorId", "Schuldeiser-id", _club.CreditorId, v => _club.CreditorId = v);
            Field(lGrid, "lblTicketHeader", "Kop van het ticket", _club.TicketHeader, v => _club.TicketHeader = v);
            Field(lGrid, "lblTicketFooter", "Voet van het ticket", _club.TicketFooter, v => _club.TicketFooter = v);

            var lSave = new Button { Content = T.Or("btnSave", "Opslaan"), IsDefault = true, Padding = new Thickness(16, 3, 16, 3), Margin = new Thickness(0, 0, 8, 0) };
            lSave.Click += (s, e) => Save();
            var lCancel = new Button { Content = T.Or("btnCancel", "Annuleren"), IsCancel = true, Padding = new Thickness(16, 3, 16, 3) };
            var lButtons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 10, 0, 0) };
            lButtons.Children.Add(lSave);
            lButtons.Children.Add(lCancel);
            var lPanel = new StackPanel();
            lPanel.Children.Add(lGrid);
            lPanel.Children.Add(lButtons);
            Content = lPanel;
        }

        private void Field(Grid aGrid, string aKey, string aFallback, string aValue, Action<string> aWrite)
        {
            int lRow = aGrid.RowDefinitions.Count;
            aGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            var lLabel = new TextBlock { Text = T.Or(aKey, aFallback), VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 3, 8, 3) };
            var lBox = new TextBox { Text = aValue ?? string.Empty, Margin = new Thickness(0, 3, 0, 3) };
            Grid.SetRow(lLabel, lRow);
            Grid.SetRow(lBox, lRow);
            Grid.SetColumn(lBox, 1);
            aGrid.Children.Add(lLabel);
            aGrid.Children.Add(lBox);
            _fields.Add((lBox, aWrite));
        }

        private void Save()
        {
            try
            {
                foreach (var lField in _fields) lField.Write(lField.Box.Text.Trim());
                _club.Update(_user.CurrentEmployee?.FullName ?? string.Empty);
                Saved = true;
                Close();
            }
            catch (Exception ex)
            {
                MessageDialog.Warn(this, ex.Message);
            }
        }
    }
}
