using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Drabezo.TorveNo.BusinessLayer;
using Microsoft.Win32;

namespace TorveNo
{
    /// <summary>
    /// Picks the picture to put in a message: the address of a picture on the web, or a file on this PC that goes
    /// into the message itself (a data address).
    /// </summary>
    internal sealed class ComposeImageWindow : Window
    {
        private readonly TextBox _url = new TextBox { MinWidth = 360, Margin = new Thickness(0, 4, 0, 8) };

        /// <summary>The picture's address, or null when cancelled.</summary>
        public static string Ask(Window aOwner, ConnectedUser aUser)
        {
            var lWindow = new ComposeImageWindow { Owner = aOwner };
            return lWindow.ShowDialog() == true ? lWindow._url.Text.Trim() : null;
        }

        private ComposeImageWindow()
        {
            Title = T.Or("lblInsertImage", "Afbeelding invoegen");
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ResizeMode = ResizeMode.NoResize;
            var lPanel = new StackPanel { Margin = new Thickness(16) };
            lPanel.Children.Add(new TextBlock { Text = T.Or("lblImageUrl", "Adres van de afbeelding") });
            lPanel.Children.Add(_url);
            var lButtons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            var lBrowse = new Button { Content = T.Or("btnBrowse", "Bladeren…"), MinWidth = 90, Margin = new Thickness(0, 0, 8, 0) };
            lBrowse.Click += (s, e) => Browse();
            var lOk = new Button { Content = T.Or("btnOk", "OK"), IsDefault = true, MinWidth = 90, Margin = new Thickness(0, 0, 8, 0) };
            lOk.Click += (s, e) => { if (_url.Text.Trim().Length > 0) DialogResult = true; };
            lButtons.Children.Add(lBrowse);
            lButtons.Children.Add(lOk);
            lButtons.Children.Add(new Button { Content = T.Or("btnCancel", "Annuleren"), IsCancel = true, MinWidth = 90 });
            lPanel.Children.Add(lButtons);
            Content = lPanel;
            Loaded += (s, e) => _url.Focus();
        }

        private void Browse()
        {
            var lDialog = new OpenFileDialog { Filter = "Images|*.png;*.jpg;*.jpeg;*.gif" };
            if (lDialog.ShowDialog(this) != true) return;
            try
            {
                string lType = Path.GetExtension(lDialog.FileName).TrimStart('.').ToLowerInvariant();
                if (lType == "jpg") lType = "jpeg";
                _url.Text = "data:image/" + lType + ";base64," + Convert.ToBase64String(File.ReadAllBytes(lDialog.FileName));
            }
            catch (Exception ex) { MessageDialog.Warn(this, ex.Message); }
        }
    }
}
