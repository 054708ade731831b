/*
 * Shows a modal dialog that sets or clears the blocked state of a list of members, one at a time,
 * with a shared message. Open cleans the incoming ids, refuses an empty selection and returns
 * Saved after the dialog closes. Save reads the checkbox and message once and applies them to each
 * id in turn. Per-member errors are collected and shown together rather than stopping the loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.Utilities.General;

namespace TorveNo
{
    // Het "Blokkeren"-venster: de geselecteerde leden één voor één blokkeren of
    // deblokkeren, met een boodschap.
    internal sealed class MemberBlockBulkWindow : Window
    {
        private readonly ConnectedUser _user;
        private readonly List<int> _ids;
        private readonly CheckBox _chkBlock = SearchBulkUi.MakeCheckBox(false);
        private readonly TextBox _message = SearchBulkUi.MakeTextArea(360, 90, 250);

        /// <summary>
        /// Becomes true as soon as one member's UpdateBlocked returns without throwing, so a
        /// partial run still reports a change to the caller.
        /// </summary>
        public bool Saved { get; private set; }

        private MemberBlockBulkWindow(Window aOwner, ConnectedUser aUser, List<int> aIds)
        {
            _user = aUser; _ids = aIds;
            SearchBulkUi.InitWindow(this, aOwner,
                T.Or("lblBlock", "Blokkeren") + " (" + aIds.Count + ")", "CheckIn/stop_icon.png");

            var root = new DockPanel { Margin = new Thickness(12) };
            root.Children.Add(SearchBulkUi.ScreenTitle(Title));
            var bar = SearchBulkUi.Bar();
            var save = SearchBulkUi.SaveButton();
            save.Click += (s, e) => Save();
            bar.Children.Add(save);
            root.Children.Add(bar);

            _chkBlock.Checked += (s, e) => Block_Checked();
            Grid g = SearchBulkUi.Rows(130);
            SearchBulkUi.AddRow(g, T.Or("lblBlock", "Blokkeer"), _chkBlock);
            SearchBulkUi.AddRow(g, T.Or("LBLMESSAGE", "Boodschap"), Double.NaN, _message);

            var panel = new StackPanel();
            panel.Children.Add(g);
            string subtitle;
            // A failing subtitle lookup is swallowed so the window still opens, and a blank
            // subtitle adds no note.
            try { subtitle = new ScreenInfo(aUser, null, "lblAddEditMemberBlock").ScreenSubtitle(null); }
            catch { subtitle = string.Empty; }
            if (!string.IsNullOrWhiteSpace(subtitle))
            {
                var note = new TextBlock { Text = subtitle, TextWrapping = TextWrapping.Wrap,
                    FontSize = 12, Margin = new Thickness(2, 10, 2, 0), MaxWidth = 520,
                    HorizontalAlignment = HorizontalAlignment.Left };
                note.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
                panel.Children.Add(note);
            }
            root.Children.Add(SearchBulkUi.Card(T.Or("lblBlock", "Blokkeren"), panel));
            this.Content = root;
            this.Loaded += (s, e) => _chkBlock.Focus();
        }

        // Alleen de standaardtekst aanvullen als je het nog niet zelf ingevuld hebt.
        private void Block_Checked()
        {
            // Runs only on Checked, not on Unchecked, so unchecking leaves the filled-in text in
            // place and text the user typed is never overwritten.
            if ((_message.Text ?? string.Empty).Length == 0)
                _message.Text = T.Get("msgBlockedMessage");
        }

        private void Save()
        {
            // IsChecked is a nullable bool, and an indeterminate (null) state counts as unblock.
            bool block = _chkBlock.IsChecked == true;
            string message = _message.Text ?? string.Empty;
            // Stored as the acting user, and it is empty when no employee is logged in.
            string userId = _user.CurrentEmployee?.FullName ?? string.Empty;
            var failures = new List<string>();
            // The wait cursor is reset in finally so it cannot stick if the loop throws.
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            try
            {
                foreach (int aid in _ids)
                {
                    // The try wraps each id on its own, so with ids 5, 7 and 9 where 7 throws, 5
                    // and 9 are still updated and failures holds "7: message".
                    try
                    {
                        // An id that no longer exists adds a not-found line and is skipped without
                        // touching Saved.
                        if (!_user.MemberFactory.ExistsId(aid))
                        { failures.Add(T.Get("msgMemberNotFound",aid,"","")); continue; }
                        var m = new Member(_user, aid, false, 0);
                        m.UpdateBlocked(block, message, userId);
                        Saved = true;
                    }
                    catch (Exception ex) { failures.Add(aid + ": " + ex.Message); }
                }
            }
            finally { System.Windows.Input.Mouse.OverrideCursor = null; }
            // Only the first 20 failures are shown, so 35 failures show 20 lines.
            if (failures.Count > 0)
                MessageDialog.Warn(this, string.Join(Environment.NewLine, failures.Take(20)));
            // The window closes even after failures, so there is no retry from here.
            Close();
        }

        public static bool Open(Window aOwner, ConnectedUser aUser, IEnumerable<int> aMemberIds)
        {
            // Keeps positive distinct ids, so [3, 0, 3, -1, 8] becomes [3, 8] and the title shows
            // "(2)".
            var ids = aMemberIds?.Where(i => i > 0).Distinct().ToList() ?? new List<int>();
            if (ids.Count == 0)
            { MessageDialog.Warn(aOwner, T.Get("msgNoRowsSelected")); return false; }

            var w = new MemberBlockBulkWindow(aOwner, aUser, ids);
            w.ShowDialog();
            return w.Saved;
        }
    }
}
