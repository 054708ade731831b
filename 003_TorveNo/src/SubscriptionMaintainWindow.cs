/*
 * Hosts SubscriptionMaintainView in a window owned by the caller and centred on it, shrunk to fit
 * the screen's work area. It records whether the view ever reported a change and lets the view
 * refuse to close.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo {
    // Membership types: hosts the maintain screen <SubscriptionMaintainView> in its own window.
    public class SubscriptionMaintainWindow : Window {
        private readonly SubscriptionMaintainView _view;
        /// <summary>
        /// Set to true when the view raises SubscriptionsChanged and never reset, so callers can
        /// read it after the window closes.
        /// </summary>
        public bool SubscriptionsChanged { get; private set; }

        // <aUser>: the connected user; <aOwner>: the calling window.
        public SubscriptionMaintainWindow(Window aOwner, ConnectedUser aUser) {
            this.Owner = aOwner;
            this.Title = T.Or("lblMembershipTypes", "Lidmaatschapstypes");
            this.Width  = 1440;
            this.Height = 820;
            this.MinWidth  = 1000;
            this.MinHeight = 560;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            this.ShowInTaskbar = false;
            this.FontFamily = new FontFamily("Segoe UI");
            this.UseLayoutRounding = true;
            this.SetResourceReference(Control.BackgroundProperty, "CardGridHeader");
            this.SetResourceReference(TextElement.ForegroundProperty, "Text");
            // A failing icon load is ignored, so the window still opens without an icon.
            try { this.Icon = AppIcons.Source("Menu/subscriptions.png"); } catch { }
            var aWork = SystemParameters.WorkArea;   // don't open larger than the screen
            // Keeps a 40-pixel margin without going below the minimum size. For example, a
            // 1280-wide work area turns 1440 into max(1000, 1240) = 1240.
            if (this.Width  > aWork.Width  - 40) this.Width  = Math.Max(this.MinWidth,  aWork.Width  - 40);
            if (this.Height > aWork.Height - 40) this.Height = Math.Max(this.MinHeight, aWork.Height - 40);

            _view = new SubscriptionMaintainView(aUser);
            _view.SubscriptionsChanged += () => SubscriptionsChanged = true;
            this.Content = _view;
        }

        // before closing, the screen decides how to handle changes that were not saved (<CanLeave>).
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e) {
            base.OnClosing(e);
            // If an earlier handler already cancelled, the view is not asked.
            if (e.Cancel) return;
            // An exception from CanLeave is only logged, so e.Cancel stays false and the window
            // closes.
            try
            { if (!_view.CanLeave()) e.Cancel = true; }
            catch (Exception ex) { DebugLog.Warn("abonnementen: sluiten: " + ex.Message, "Subscriptions"); }
        }

    }//SubscriptionMaintainWindow
}//TorveNo
