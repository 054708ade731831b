/*
 * Lets the user pick which subscription a member checks in with. Choose builds the window and
 * turns each CheckInSubChoice into a ChoiceVm row, with a caption for visits left and expiry date,
 * then shows it modally. Clicking a row whose Tag holds an int, or pressing a digit that matches
 * an allowed row's Number, stores that subscription id in _chosen and closes with DialogResult
 * true. Cancel closes with false, and Choose then returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// Klein keuzevenstertje om bij het inchecken een abonnement te kiezen.
    /// </summary>
    public partial class CheckInChooseWindow : Window
    {
        /// <summary>
        /// Set only just before DialogResult becomes true, and Choose reads it only in that case.
        /// </summary>
        private int? _chosen;
        private readonly List<ChoiceVm> _choices;

        /// <summary>
        /// Private, so callers go through Choose. The owner is set only when it is visible;
        /// otherwise the dialog opens without one.
        /// </summary>
        private CheckInChooseWindow(Window aOwner, ConnectedUser aUser, Member aMember, List<CheckInSubChoice> aChoices)
        {
            InitializeComponent();
            if (aOwner != null && aOwner.IsVisible)
                Owner = aOwner;

            lblTitle.Text = (aMember.FullName ?? string.Empty).Trim();
            lblQuestion.Text = T.Or("lblCheckInChooseQuestion", "Met welk abonnement inchecken?");

            // Only allowed choices are numbered, in list order. For allowed, blocked, allowed the
            // numbers are 1, 0, 2, so keys 1 and 2 pick the first and third rows.
            int lNo = 0;
            _choices = aChoices.Select(c =>
            {
                List<string> lParts = new List<string>();
                // The caption joins the visits-left and valid-until parts with " · ". With neither
                // present it is empty.
                if (c.VisitsLeft != null)
                    lParts.Add(Drabezo.TorveNo.BusinessLayer.ClubUtilities.ResolvePlural(T.Or("lblCheckInVisitsLeft", "nog {0} beurten"), c.VisitsLeft.Value).Replace("{0}", c.VisitsLeft.Value.ToString()));
                if (c.ValidUntil != null)
                    lParts.Add(T.Or("lblCheckInValidUntilShort", "geldig tot {0}").Replace("{0}", c.ValidUntil.Value.ToString("dd/MM/yyyy")));
                ChoiceVm lVm = new ChoiceVm { SubId = c.SubId, Allowed = c.Allowed, Label = c.Description, Sub = string.Join(" · ", lParts), Reason = (c.Reason ?? string.Empty) };
                lVm.Number = c.Allowed ? ++lNo : 0;
                return lVm;
            }).ToList();
            lstChoices.ItemsSource = _choices;
            lblNone.Visibility = aChoices.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
            // Any exception from DragMove is swallowed, so a failed drag never breaks the dialog.
            MouseLeftButtonDown += (s, e) => { if (e.ButtonState == MouseButtonState.Pressed) { try { DragMove(); } catch { } } };
            // Sound failures are ignored. Club id 0 is used when there is no current club.
            try { CheckInSound.Play(aUser.GetParameterValue("checkin_sound_choose_subscription", aUser.CurrentClub?.Id ?? 0)); } catch { }
        }

        private void Choice_Click(object sender, RoutedEventArgs e)
        {
            object lTag = (sender as FrameworkElement)?.Tag;
            if (lTag is int lSubId)
            {
                _chosen = lSubId;
                DialogResult = true;
            }
        }

        /// <summary>
        /// Cijfertoetsen 1–9 kiezen de overeenkomstige (toegestane) keuze.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            int lDigit = -1;
            // Top-row and numpad digits map the same way, e.g. NumPad3 gives 3 - 1 + 1 = 3. Any
            // other key returns unhandled.
            if (e.Key >= Key.D1 && e.Key <= Key.D9) lDigit = (int)e.Key - (int)Key.D1 + 1;
            else if (e.Key >= Key.NumPad1 && e.Key <= Key.NumPad9) lDigit = (int)e.Key - (int)Key.NumPad1 + 1;
            if (lDigit < 1) return;
            ChoiceVm lChoice = _choices.FirstOrDefault(c => c.Allowed && c.Number == lDigit);
            // A digit with no matching allowed row, such as 5 when only three are allowed, does
            // nothing.
            if (lChoice == null) return;
            _chosen = lChoice.SubId;
            e.Handled = true;
            DialogResult = true;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e) => DialogResult = false;

        /// <summary>
        /// Toont het venster modaal en geeft het gekozen abonnement-id terug, of null bij annuleren.
        /// </summary>
        public static int? Choose(Window aOwner, ConnectedUser aUser, Member aMember, List<CheckInSubChoice> aChoices)
        {
            CheckInChooseWindow lWindow = new CheckInChooseWindow(aOwner, aUser, aMember, aChoices);
            // Any close other than a choice leaves ShowDialog not true, so the result is null.
            return lWindow.ShowDialog() == true ? lWindow._chosen : null;
        }

        public class ChoiceVm
        {
            public int SubId { get; set; }
            public bool Allowed { get; set; }
            public string Label { get; set; }
            public string Sub { get; set; }
            public string Reason { get; set; }
            /// <summary>Volgnummer 1..n over de toegestane keuzes (0 voor niet-toegestane).</summary>
            public int Number { get; set; }
            /// <summary>
            /// Rows numbered above 9 have no key, so their badge is hidden. Hidden, unlike
            /// Collapsed, keeps the layout space.
            /// </summary>
            public Visibility NumberVisibility => (Number >= 1 && Number <= 9) ? Visibility.Visible : Visibility.Hidden;
        }
    }
}
