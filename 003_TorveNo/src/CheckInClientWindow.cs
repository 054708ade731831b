using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;
using Forms = System.Windows.Forms;

namespace TorveNo
{
    /// <summary>
    /// The customer display of a check-in point on a second screen: the standby text, and for each check-in the
    /// member's photo, name and result in the result colour; for a sale the cart and its total.
    /// </summary>
    public class CheckInClientWindow : Window
    {
        private readonly ConnectedUser _user;
        private readonly ClientSettings _settings;
        private readonly ClientDisplay _point;
        private readonly TextBlock _top = new TextBlock { FontSize = 22, TextAlignment = TextAlignment.Center, TextWrapping = TextWrapping.Wrap };
        private readonly Image _photo = new Image { Height = 260, Margin = new Thickness(0, 20, 0, 20) };
        private readonly TextBlock _name = new TextBlock { FontSize = 40, FontWeight = FontWeights.Bold, TextAlignment = TextAlignment.Center, TextWrapping = TextWrapping.Wrap };
        private readonly TextBlock _message = new TextBlock { FontSize = 28, TextAlignment = TextAlignment.Center, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 12, 0, 0) };
        private readonly StackPanel _cart = new StackPanel { Margin = new Thickness(40, 20, 40, 0) };
        private readonly Border _back = new Border { Padding = new Thickness(30) };

        /// <summary>The number of screens on this machine; the display needs a second one.</summary>
        public static int ScreenCount => Forms.Screen.AllScreens.Length;

        public CheckInClientWindow(ConnectedUser aUser, ClientSettings aSettings, ClientDisplay aPoint)
        {
            _user = aUser;
            _settings = aSettings;
            _point = aPoint;
            Title = aPoint?.Description ?? "TorveNo";
            WindowStyle = WindowStyle.None;
            ShowInTaskbar = false;
            var lStack = new StackPanel { VerticalAlignment = VerticalAlignment.Center };
            lStack.Children.Add(_top);
            lStack.Children.Add(_photo);
            lStack.Children.Add(_name);
            lStack.Children.Add(_message);
            lStack.Children.Add(_cart);
            _back.Child = lStack;
            Content = _back;
            try
            {
                var lColor = (Color)ColorConverter.ConvertFromString(aPoint?.ForeColor ?? string.Empty);
                Foreground = new SolidColorBrush(lColor);
            }
            catch { Foreground = Brushes.White; }
            MoveToConfiguredScreen();
            SetStandby();
        }

        public int PointId => _point?.Id ?? 0;

        /// <summary>Places the window on the configured screen, maximised or not as the check-in point says.</summary>
        public void MoveToConfiguredScreen()
        {
            PreviewLayout(_point?.Maximize ?? true, _point?.HideTaskbar ?? false);
        }

        /// <summary>Applies a layout (maximise, hide the task bar) on the configured screen, without saving it.</summary>
        public void PreviewLayout(bool aMaximize, bool aHideTaskbar)
        {
            Forms.Screen[] lScreens = Forms.Screen.AllScreens;
            int lIndex = -1;
            try { lIndex = _settings?.TorveNoClientCheckinScreenId ?? -1; } catch { }
            // Without a valid setting the display goes to the last screen, which is not the main one.
            if (lIndex < 0 || lIndex >= lScreens.Length) lIndex = lScreens.Length - 1;
            System.Drawing.Rectangle lArea = aHideTaskbar ? lScreens[lIndex].Bounds : lScreens[lIndex].WorkingArea;
            WindowState = WindowState.Normal;
            WindowStartupLocation = WindowStartupLocation.Manual;
            Topmost = aHideTaskbar;
            Left = lArea.Left;
            Top = lArea.Top;
            Width = aMaximize ? lArea.Width : lArea.Width * 0.6;
            Height = aMaximize ? lArea.Height : lArea.Height * 0.6;
        }

        private void Show(string aTop, ImageSource aPhoto, string aName, string aMessage, Brush aBack)
        {
            _cart.Children.Clear();
            _top.Text = aTop ?? string.Empty;
            _photo.Source = aPhoto;
            _photo.Visibility = aPhoto != null && (_point?.ShowPicture ?? true) ? Visibility.Visible : Visibility.Collapsed;
            _name.Text = aName ?? string.Empty;
            _message.Text = aMessage ?? string.Empty;
            _back.Background = aBack ?? Brushes.Black;
        }

        private void SetStandby() => Show(_point?.StandbyText, null, string.Empty, _point?.WelcomeText, Brushes.Black);

        public void SetMember(Member aMember)
        {
            if (aMember == null) return;
            ImageSource lPhoto = null;
            try { lPhoto = CheckInIcons.FromBytes(aMember.HasImage ? aMember.ImageRaw : null); } catch { }
            Show(aMember.GetGreeting(), lPhoto, aMember.FullName, aMember.CheckInMessage, CheckInColors.Back(aMember.mCheckinResult));
        }

        public void SetPreMember(int aMemberId, string aName, string aMessage, CheckInResultType aResult)
        {
            ImageSource lPhoto = null;
            try
            {
                var lMember = new Member(_user, aMemberId, false, 0);
                lPhoto = CheckInIcons.FromBytes(lMember.HasImage ? lMember.ImageRaw : null);
            }
            catch { }
            Show(string.Empty, lPhoto, aName, aMessage, CheckInColors.Back(aResult));
        }

        public void SetUnknownId() => SetMessage(T.Or("msgUnknownId", "Onbekende kaart"));

        public void SetGoToReception(string aFirstName, string aLanguageId)
        {
            string lText = T.Or("msgGoToReception", "Gelieve je aan te melden aan de balie");
            Show(string.Empty, null, aFirstName ?? string.Empty, lText, CheckInColors.Back(CheckInResultType.Error));
        }

        public void SetMessage(string aMessage) => Show(string.Empty, null, string.Empty, aMessage, CheckInColors.Back(CheckInResultType.Error));

        public void SetEmployee(int aEmployeeId)
        {
            Employee lEmployee = null;
            try { lEmployee = _user.Employees.FindById(aEmployeeId); } catch { }
            Show(string.Empty, null, lEmployee?.FullName ?? string.Empty, T.Or("lblWelcome", "Welkom"), CheckInColors.Neutral);
        }

        /// <summary>Back to the standby text once a sale is done.</summary>
        public void ClearClientArea() => SetStandby();

        public void SetTopText(string aText) => _top.Text = aText ?? string.Empty;

        public void ShowFingerPrint(ImageSource aImage)
        {
            _photo.Source = aImage;
            _photo.Visibility = aImage != null ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>The lines of a sale (quantity, text, amount), the total and the member's credit when known.</summary>
        public void ShowCart(IList<Tuple<int, string, decimal>> aLines, decimal aTotal, decimal? aCredit)
        {
            Show(string.Empty, null, string.Empty, string.Empty, Brushes.Black);
            foreach (Tuple<int, string, decimal> lLine in aLines ?? new List<Tuple<int, string, decimal>>())
                _cart.Children.Add(CartLine(lLine.Item1 + " × " + lLine.Item2, lLine.Item3, false));
            _cart.Children.Add(CartLine(T.Or("lblTotal", "Totaal"), aTotal, true));
            if (aCredit.HasValue) _cart.Children.Add(CartLine(T.Or("lblCredit", "Tegoed"), aCredit.Value, false));
        }

        private UIElement CartLine(string aText, decimal aAmount, bool aBold)
        {
            var lLine = new DockPanel { Margin = new Thickness(0, 4, 0, 4) };
            var lAmount = new TextBlock { Text = _user.RoundMoneyCurrency(aAmount), FontSize = 26, FontWeight = aBold ? FontWeights.Bold : FontWeights.Normal };
            DockPanel.SetDock(lAmount, Dock.Right);
            lLine.Children.Add(lAmount);
            lLine.Children.Add(new TextBlock { Text = aText, FontSize = 26, FontWeight = aBold ? FontWeights.Bold : FontWeights.Normal });
            return lLine;
        }
    }
}
