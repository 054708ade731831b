/*
 * Builds and opens the drop-down menu under the account button. It has up to two sections:
 * club-switch entries, shown only when there are at least two of them, and, when an employee is
 * signed in, three theme choices followed by a logout entry. Without a current club nothing opens.
 * Without an employee the menu opens only if club entries were added, so a lone club with no
 * employee shows nothing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;
using static Drabezo.TorveNo.BusinessLayer.BusinessModels;
using Drabezo.TorveNo.Logon;
using TorveNo.Helpers;
using MahApps.Metro.IconPacks;
using Microsoft.Web.WebView2.Core;
using Microsoft.Win32;
using Newtonsoft.Json;
using static Drabezo.TorveNo.BusinessLayer.CalendarGroups;
using static Drabezo.TorveNo.Logon.ClientSettings;
using static TorveNo.Helpers.FingerPrintReader;

namespace TorveNo
{
    public partial class MainWindow
    {
        private void ShowAccountMenu()
        {
            Employee lEmployee = _connectedUser?.CurrentEmployee;
            if (_connectedUser?.CurrentClub == null)
                return;

            ContextMenu lMenu = new ContextMenu() { PlacementTarget = btnAccount, Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom, MinWidth = 260 };

            List<MenuItem> lClubItems = ClubSwitchItems();
            // With zero or one club entry the list is ignored, and no header or separator is added
            // for it.
            if (lClubItems.Count > 1) {
                TextBlock lClubHead = new TextBlock() { Text = T.Or("lblSwitchClub", "Wissel van club").ToUpper(), FontSize = 11 };
                lClubHead.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
                // Section headers are menu items with hit testing and focus turned off, so they
                // cannot be clicked or reached by keyboard. Their text keeps the Text3 resource
                // brush.
                lMenu.Items.Add(new MenuItem() { Header = lClubHead, IsHitTestVisible = false, Focusable = false });
                foreach (MenuItem lClubItem in lClubItems)
                    lMenu.Items.Add(lClubItem);
                // The separator only goes in when the theme section will follow it.
                if (lEmployee != null)
                    lMenu.Items.Add(new Separator());
            }

            if (lEmployee == null) {
                if (lMenu.Items.Count > 0)
                    lMenu.IsOpen = true;
                return;
            }

            TextBlock lHead = new TextBlock() { Text = T.Or("lblTheme", "Thema").ToUpper(), FontSize = 11 };
            lHead.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
            lMenu.Items.Add(new MenuItem() { Header = lHead, IsHitTestVisible = false, Focusable = false });
            // If the application object is not an App, its theme reads as null and Dark is taken
            // as the current theme for the check mark.
            AppTheme lCurrent = (System.Windows.Application.Current as App)?.Theme ?? AppTheme.Dark;
            foreach (AppTheme lWant in new[] { AppTheme.Light, AppTheme.Dark, AppTheme.Blue }) {
                AppTheme lTheme = lWant;
                // Each closure captures its own copy of the theme. After switching,
                // UpdateThemeButton brings the toolbar button in line with the new theme.
                Action lPick = () => { (System.Windows.Application.Current as App)?.SetTheme(lTheme); UpdateThemeButton(); };
                MenuItem lItem = lTheme == AppTheme.Dark
                    ? RecordMenu.Item("lblSiteToneDark", "Donker", "Moon", lPick)
                    : lTheme == AppTheme.Blue
                        ? RecordMenu.Item("lblThemeBlue", "Blauw", "Droplet", lPick)
                        : RecordMenu.Item("lblFormThemeLight", "Licht", "Sun", lPick);
                // The check mark sits in the gesture-text column, so it lines up on the right of
                // the active theme's item.
                if (lTheme == lCurrent) {
                    lItem.InputGestureText = "✓";
                    lItem.FontWeight = FontWeights.SemiBold;
                }
                lMenu.Items.Add(lItem);
            }

            lMenu.Items.Add(new Separator());
            MenuItem lLogout = RecordMenu.Item("mnuLock", "Afmelden", "LogOut", () => _vm.LockCommand.Execute(null));
            // The red ChipRedText resource is applied to the item and, when the icon is a Control,
            // to the icon too, so both follow theme changes.
            lLogout.SetResourceReference(MenuItem.ForegroundProperty, "ChipRedText");
            if (lLogout.Icon is System.Windows.Controls.Control lLogoutIcon)
                lLogoutIcon.SetResourceReference(System.Windows.Controls.Control.ForegroundProperty, "ChipRedText");
            lMenu.Items.Add(lLogout);

            lMenu.IsOpen = true;
        }
    }
}
