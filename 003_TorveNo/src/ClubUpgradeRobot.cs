/*
 * Provides two tools that work on a list of member ids. The upgrade window handles one member at a
 * time. It loads the member off the UI thread and reads its site's version over HTTP. When the
 * first characters of that version differ from the Version box, it calls an update endpoint and
 * reads the version again, logging each step. Reminder generation first collects the open, due
 * payments of every distinct member and shows a summary per overdue group. Only after the user
 * confirms does it save the deferred charges, merge the reminder letters through one Word instance
 * and record a file line for each member.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// Reads the site of every selected member at /api/general/version, compares it with this
    /// client version and asks the server to update the site when they differ.
    /// </summary>
    internal sealed class ClubUpgradeRobotWindow : Window
    {
        private readonly ConnectedUser _user;
        private readonly TextBox _version = new TextBox();
        private readonly TextBox _log = new TextBox();
        private readonly List<int> _memberIds;
        private Button _start;
        /// <summary>
        /// Set by the Closed event and checked after every await and in AddLog, so a running loop
        /// stops quietly once the window is gone.
        /// </summary>
        private bool _closed;

        /// <summary>
        /// Opens nothing for a missing user or an empty selection; the window is modeless, so the
        /// caller continues at once.
        /// </summary>
        public static void Open(Window aOwner, ConnectedUser aUser, List<int> aMemberIds)
        {
            if (aUser == null || aMemberIds == null || aMemberIds.Count == 0) return;
            new ClubUpgradeRobotWindow(aOwner, aUser, aMemberIds).Show();
        }

        private ClubUpgradeRobotWindow(Window aOwner, ConnectedUser aUser, List<int> aMemberIds)
        {
            _user = aUser;
            // A copy, so later changes to the caller's list leave both the run and the count in
            // the title unchanged.
            _memberIds = new List<int>(aMemberIds);

            MemberExtrasUi.InitWindow(this, aOwner, "upgrade MYCP ("
                + _memberIds.Count + " databases)",
                "Reports/gear_run.png", 760, 720, 620, 480);
            Content = Build();
            // Later compares read the text of this box, not the constant.
            _version.Text = ClubUtilities.GetNumericPart("7.0.0.90");
            Closed += (s, e) => _closed = true;
        }

        /// <summary>
        /// The title and button bar dock to the top; the log card is added last, so the DockPanel
        /// lets it fill the remaining space.
        /// </summary>
        private UIElement Build()
        {
            DockPanel panel = new DockPanel { Margin = new Thickness(12) };
            TextBlock title = MemberExtrasUi.ScreenTitle("Upgrade Robot");
            DockPanel.SetDock(title, Dock.Top);
            panel.Children.Add(title);

            StackPanel bar = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 0, 0, 10) };
            DockPanel.SetDock(bar, Dock.Top);
            _start = MemberExtrasUi.BarButton("Start", MemberExtrasUi.ImageIcon("Reports/gear_run.png"));
            _start.Margin = new Thickness(0, 0, 24, 0);
            _start.Click += Start_Click;
            bar.Children.Add(_start);
            bar.Children.Add(MemberExtrasUi.BarLabel("Version", new Thickness(0, 0, 8, 0)));
            _version.SetResourceReference(FrameworkElement.StyleProperty, "ExeReadOnlyBox");
            _version.Width = 140;
            _version.Margin = new Thickness(0);
            _version.VerticalAlignment = VerticalAlignment.Center;
            bar.Children.Add(_version);
            panel.Children.Add(bar);

            _log.IsReadOnly = true;
            _log.AcceptsReturn = true;
            // No wrapping, so long URL lines scroll horizontally instead of breaking.
            _log.TextWrapping = TextWrapping.NoWrap;
            _log.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            _log.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            _log.BorderThickness = new Thickness(0);
            _log.Padding = new Thickness(8);
            _log.FontFamily = new System.Windows.Media.FontFamily("Consolas");
            _log.FontSize = 12;
            _log.Background = System.Windows.Media.Brushes.Transparent;
            _log.SetResourceReference(Control.ForegroundProperty, "Text");
            Border card = new Border { Child = _log };
            card.SetResourceReference(FrameworkElement.StyleProperty, "ExeGridCard");
            panel.Children.Add(card);
            return panel;
        }

        /// <summary>
        /// Members are handled in selection order, one after another. The button stays disabled for
        /// the whole run, so a second click cannot start a parallel loop. Failures in one member's
        /// HTTP steps are logged and the loop moves on. An exception outside those blocks, such as
        /// one from loading the member, ends the run with a warning.
        /// </summary>
        private async void Start_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _start.IsEnabled = false;
                // One-based position, used in the log line and, after the increment below, in the
                // progress title.
                int lCount = 1;
                foreach (int lMemberId in _memberIds)
                {
                    if (_closed) return;
                    string lFullName = string.Empty;
                    string lInfo10 = string.Empty;
                    bool lInfoEmpty = false;
                    // The Member is built on a pool thread to keep the window responsive; the
                    // three locals are written there and read only after the await resumes on the
                    // UI thread.
                    await Task.Run(() =>
                    {
                        using (Member member = new Member(_user, lMemberId, false, 0))
                        {
                            lFullName = member.FullName;
                            lInfo10 = member.Info10 ?? string.Empty;
                            // Null counts as empty, so a member whose Info1, Info2, Info6 or Info7
                            // is null or shorter than two characters is logged and skipped.
                            lInfoEmpty = (member.Info1 ?? string.Empty).Length < 2
                                || (member.Info2 ?? string.Empty).Length < 2
                                || (member.Info6 ?? string.Empty).Length < 2
                                || (member.Info7 ?? string.Empty).Length < 2;
                        }
                    });
                    AddLog("----------------------------------------------------------------------------------");
                    AddLog(lCount + ". " + lFullName);
                    if (lInfoEmpty)
                    {
                        AddLog("INFO FIELD(S) EMPTY");
                    }
                    else
                    {
                        try
                        {
                            // Default update server, kept when the version reply carries neither
                            // marker or the request throws.
                            string lServer = "webmanagercloud4";
                            // When the request below throws, this text stays in place and the
                            // prefix compare runs on it.
                            string lVersion = "OLD VERSION";
                            string lUrl = lInfo10 + "/api/general/version";
                            try
                            {
                                lVersion = await _user.httpClient.GetStringAsync(lUrl);
                                // Upper-casing makes the marker search case-insensitive.
                                if (lVersion.ToUpper().Contains("CLUBCLOUD04"))
                                    lServer = "webmanagercloud7";
                                else if (lVersion.ToUpper().Contains("CLUBCLOUD03"))
                                    lServer = "webmanager";
                            }
                            catch (Exception) { }

                            // Checked after each await, because the window may have closed while
                            // the request was pending.
                            if (_closed) return;
                            string lClientVersion = ClubUtilities.GetNumericPart(lVersion);
                            // Only the first four characters of the site's numeric version are
                            // compared, as a prefix of the Version box's numeric part. A site
                            // whose numeric part is shorter than four characters never counts as
                            // current. The length test also keeps Substring(0, 4) in range.
                            if (lClientVersion.Length >= 4
                                && (ClubUtilities.GetNumericPart(_version.Text) ?? string.Empty).StartsWith(lClientVersion.Substring(0, 4), StringComparison.Ordinal))
                            {
                                AddLog("Platform already @ " + lVersion + ", skipping..");
                            }
                            else if (!lInfo10.ToUpper().StartsWith("HTTPS://"))
                            {
                                // Only HTTPS bases are updated, because the host sent to the
                                // server is derived by stripping that prefix.
                                AddLog("No base URL found, skipping..");
                            }
                            else
                            {
                                AddLog("UPDATING " + lVersion + "..");
                                // The host parameter is the upper-cased base with the HTTPS prefix
                                // and every slash removed, so a trailing slash disappears and any
                                // path segment is joined onto the host name.
                                lUrl = "http://" + lServer + ".sitehost.example/api/Cloud/updatewebsite?aHost="
                                    + lInfo10.ToUpper().Replace("HTTPS://", "").Replace("/", "");
                                AddLog(lUrl);
                                try
                                {
                                    // The update reply goes only to the debug log. Whether it
                                    // succeeds or fails, the version is read again afterwards.
                                    DebugLog.Info(await _user.httpClient.GetStringAsync(lUrl), "UpgradeRobot");
                                }
                                catch (Exception aE)
                                {
                                    AddLog("ERROR: " + aE.Message);
                                }
                                if (_closed) return;
                                // Re-reads the site's version so the log shows what runs after the
                                // update; quote characters are removed from the reply before it is
                                // logged.
                                lUrl = lInfo10 + "/api/general/version";
                                AddLog(lUrl);
                                try
                                {
                                    lVersion = await _user.httpClient.GetStringAsync(lUrl);
                                    AddLog("RUNNING " + lVersion.Replace("\"", ""));
                                }
                                catch (Exception aE)
                                {
                                    AddLog("ERROR: " + aE.Message);
                                }
                            }
                        }
                        catch (Exception aE)
                        {
                            // Keeps one member's failure from ending the loop over the rest.
                            AddLog("ERROR: " + aE.Message);
                        }
                    }
                    ++lCount;
                    if (_closed) return;
                    // Counts every member, including those skipped for empty info; after the third
                    // member lCount is 4 and the title shows 3 finished.
                    Title = "Upgrader: " + (lCount - 1) + "/" + _memberIds.Count + " finished";
                }
            }
            catch (Exception aE)
            {
                // Reached for failures outside the per-member blocks; the dialog is shown only
                // while the window is still open.
                DebugLog.Warn("upgrade robot: " + aE, "UpgradeRobot");
                if (!_closed) MessageDialog.Warn(this, aE.Message);
            }
            // An early return for a closed window skips this, which is fine because the button is
            // gone with it.
            if (!_closed) _start.IsEnabled = true;
        }

        private void AddLog(string aText)
        {
            if (_closed) return;
            // Each line gets an HH:mm:ss timestamp; moving the caret to the end before ScrollToEnd
            // keeps the newest line in view.
            _log.AppendText(DateTime.Now.ToString("HH:mm:ss") + " " + aText + Environment.NewLine);
            _log.CaretIndex = _log.Text.Length;
            _log.ScrollToEnd();
        }
    }

    /// <summary>
    /// Generates payment reminders for the members' overdue monthly subscriptions.
    /// </summary>
    internal static class SubscriptionReminders
    {
        /// <summary>Shape of the reminder for one member.</summary>
        private sealed class MemberReminder
        {
            public int MemberId;
            /// <summary>
            /// Sum of every open remainder taken for the member plus any charge added in this run,
            /// unrounded until the letter is filled.
            /// </summary>
            public decimal AmountOpen;
            public readonly List<string> Months = new List<string>(); // "mei 2026 (29,00)"
            public readonly List<string> Reminders = new List<string>(); // "01/05/2026 2026 (897,00)"
        }

        /// <summary>
        /// A payment is 'overdue' when its begin date is not in the future and its remainder is open;
        /// each unpaid payment adds a line to the member's reminder.
        /// </summary>
        public static void Generate(Window aOwner, ConnectedUser aUser, IEnumerable<int> aMemberIds)
        {
            // Club id 0 is used when no current club is set; it drives the parameter and the
            // document checks.
            int lClubId = aUser.CurrentClub?.Id ?? 0;
            string lCaption = T.Or("lblUnpayedSubs", "Onbetaalde abonnementen");
            try
            {
                // The reminder documents must be installed for the club.
                if (aUser.Documents.FindReminder(1, "", "", lClubId) == null)
                {
                    MessageDialog.Warn(aOwner, lCaption, "Reminder documents not installed");
                    return;
                }
                // Members per overdue group, keyed by the number of monthly lines: one, two,
                // three, more than three.
                int lOneMonthCount = 0;
                int lTwoMonthCount = 0;
                int lThreeMonthCount = 0;
                int lMoreMonthCount = 0;
                List<MemberReminder> lReminders = new List<MemberReminder>();
                // Charges are collected as actions and run only after the summary is confirmed and
                // the documents are checked.
                List<Action> lCharges = new List<Action>();
                // Shared across members; when a charge is added it holds the current member's last
                // monthly line, because payments are visited in Id order.
                string lMontBeginSubscription = string.Empty;
                string lDateSubscription;
                // Optional subscription charged on top of each reminder, configured in the club's parameters.
                Subscription lYearSubscription = null;
                int lYearSubscriptionId = 0;
                // Decimal places used to round the amounts shown in lines and in the question
                // below.
                int lMap = aUser.NumberOfDecimals;
                string lYearSubscriptionIdText;

                try
                {
                    // A missing parameter or a failing lookup gives empty text, so no charge is
                    // offered.
                    lYearSubscriptionIdText = aUser.GetParameterValue(
                        "generate_reminder_sub_id", lClubId) ?? string.Empty;
                }
                catch
                {
                    lYearSubscriptionIdText = string.Empty;
                }
                // Only a positive numeric id selects a subscription; otherwise the id stays 0.
                if (int.TryParse(lYearSubscriptionIdText, out lYearSubscriptionId)
                    && lYearSubscriptionId > 0)
                {
                    lYearSubscription = aUser.Subscriptions.FindSubscriptionById(lYearSubscriptionId);
                    // Declining clears the subscription but keeps lYearSubscriptionId, so payments
                    // of that id still go to the dated list rather than the months.
                    if (lYearSubscription != null
                        && !MessageDialog.Ask(aOwner, lYearSubscription.Description,
                            lYearSubscription.Description + " toevoegen aan "
                            + Math.Round(lYearSubscription.DefaultCostTotal, lMap)
                            + " EUR voor elke herinnering ?"))
                    {
                        lYearSubscription = null;
                    }
                }
                // The wait cursor is restored around every dialog and in finally.
                Mouse.OverrideCursor = Cursors.Wait;

                // A selection repeating the same member is handled only once.
                HashSet<int> lSeen = new HashSet<int>();
                foreach (int lMemberId in aMemberIds)
                {
                    if (!lSeen.Add(lMemberId)) continue;
                    // An unknown id is reported and skipped; the cursor is reset so the dialog
                    // does not show a wait cursor.
                    if (!aUser.MemberFactory.ExistsId(lMemberId))
                    {
                        Mouse.OverrideCursor = null;
                        MessageDialog.Warn(aOwner, T.Get("msgMemberNotFound", lMemberId.ToString()));
                        Mouse.OverrideCursor = Cursors.Wait;
                        continue;
                    }
                    Member lMember = new Member(aUser, lMemberId, false, 0);
                    MemberReminder lReminder = new MemberReminder { MemberId = lMemberId };
                    // Month names in the lines follow the member's language: French for "FR",
                    // Dutch (Belgium) otherwise.
                    System.Globalization.CultureInfo lCulture = lMember.LanguageId == "FR"
                        ? new System.Globalization.CultureInfo("fr-FR")
                        : new System.Globalization.CultureInfo("nl-BE");
                    // Any non-zero remainder counts, negative ones included; ascending Id fixes
                    // the order of the lines in the letter.
                    foreach (MemberSubscription lPayment in lMember.Subscriptions.Items
                        .Where(s => s.Remainder != 0).OrderBy(s => s.Id))
                    {
                        if (lPayment.BeginDate.Date > aUser.Today) continue; // not due yet
                        // The remainder is rounded for display only; the full value goes into
                        // AmountOpen.
                        string lAmount = Math.Round(lPayment.Remainder, lMap).ToString();
                        // The charged subscription is not an overdue monthly one.
                        if (lPayment.SubscriptionId != lYearSubscriptionId)
                        {
                            lMontBeginSubscription = lPayment.BeginDate.ToString("MMMM", lCulture) + " "
                                + lPayment.BeginDate.ToString("yyyy") + " (" + lAmount + ")";
                            lReminder.Months.Add(lMontBeginSubscription);
                        }
                        else
                        {
                            lDateSubscription = lPayment.BeginDate.ToString("dd/MM/yyyy", lCulture)
                                + " " + lPayment.BeginDate.ToString("yyyy") + " (" + lAmount + ")";
                            lReminder.Reminders.Add(lDateSubscription);
                        }
                        // Both kinds of line add to the total; two monthly lines of 29 and one
                        // dated line of 897 give 955.
                        lReminder.AmountOpen += lPayment.Remainder;
                    }
                    // A member with no overdue months counts in no group.
                    if (lReminder.Months.Count == 1) ++lOneMonthCount;
                    else if (lReminder.Months.Count == 2) ++lTwoMonthCount;
                    else if (lReminder.Months.Count == 3) ++lThreeMonthCount;
                    else if (lReminder.Months.Count > 3) ++lMoreMonthCount;

                    // Every member found is kept, even one with no monthly line; such a member
                    // later gets no letter but still gets a file line.
                    lReminders.Add(lReminder);

                    // The configured subscription is charged today and added to the reminder, for
                    // a member who gets one.
                    if (lYearSubscription != null && lReminder.Months.Count > 0)
                    {
                        decimal lAmountSub = lYearSubscription.DefaultCostTotal;
                        // This charge is saved on the member only once the user has confirmed
                        // the summary below and the run goes on. Its note uses the member's last
                        // monthly line.
                        string lNote = "Reminder: " + lMontBeginSubscription;
                        // The captured lMember, lAmountSub and lNote are declared inside the loop,
                        // so each action charges its own member with its own note.
                        lCharges.Add(() => lMember.Subscriptions.AddSubscription(
                            lYearSubscription.Id,
                            lMember.OwnerId,
                            lAmountSub,
                            null,
                            0,
                            aUser.Today,
                            aUser.Today,
                            lNote,
                            "",
                            0,
                            aUser.CurrentEmployee?.FullName ?? string.Empty,
                            false,
                            null,
                            -1,
                            -1,
                            null,
                            null,
                            "",
                            false,
                            SubscriptionLineType.NoType,
                            aUser.CurrentEmployee,
                            false,
                            false));
                        // The new charge appears as a dated line for today and is added to the
                        // open amount the letter shows.
                        lDateSubscription = aUser.Today.ToString("dd/MM/yyyy", lCulture)
                                + " (" + Math.Round(lAmountSub, lMap).ToString() + ")";
                        lReminder.Reminders.Add(lDateSubscription);
                        lReminder.AmountOpen += lAmountSub;
                    }
                }
                Mouse.OverrideCursor = null;
                string lText = lOneMonthCount + " leden 1 maand achterstal"
                    + Environment.NewLine + lTwoMonthCount + " leden 2 maand achterstal"
                    + Environment.NewLine + lThreeMonthCount + " leden 3 maand achterstal"
                    + Environment.NewLine + lMoreMonthCount + " leden meer dan 3 maand achterstal"
                    + Environment.NewLine + Environment.NewLine + T.Get("lblGenerateReminders") + " ?";
                if (!MessageDialog.Ask(aOwner, lCaption, lText)) return;
                // Every charge needs at least one monthly line, so a zero total also means there
                // are no charges to save.
                if (lOneMonthCount + lTwoMonthCount + lThreeMonthCount + lMoreMonthCount == 0) return;

                int[] lCounts = { lOneMonthCount, lTwoMonthCount, lThreeMonthCount, lMoreMonthCount };
                // Reminder levels 1 to 4 match the one, two, three and more-than-three month
                // groups; a missing document for a group in use stops the run before any charge
                // is saved and Word is started.
                for (int lIndex = 0; lIndex < 4; lIndex++)
                    if (lCounts[lIndex] > 0
                        && aUser.Documents.FindReminder(lIndex + 1, "", "", lClubId) == null)
                    {
                        MessageDialog.Warn(aOwner, T.Get("msgError"), T.Get("msgNotFound", "Reminder" + (lIndex + 1) + ".doc"));
                        return;
                    }
                // Charges are saved in selection order, before Word is started.
                foreach (Action lCharge in lCharges) lCharge();

                // One Word instance for the whole run; each member gets the installed document
                // for its language and club.
                dynamic lWord = TorveNo.Helpers.OfficeMerge.CreateWord(aOwner);
                if (lWord == null) return;
                // Word runs hidden for the merge.
                lWord.Visible = false;
                string lEnvLang = (Application.Current as App)?.ClientSettings?.Language ?? string.Empty;
                Mouse.OverrideCursor = Cursors.Wait;
                foreach (MemberReminder lReminder in lReminders)
                {
                    Member lMember = new Member(aUser, lReminder.MemberId, false, 0);
                    string lMonths = string.Join(", ", lReminder.Months);
                    string lDates = string.Join(", ", lReminder.Reminders);
                    // The letter level is the number of overdue months capped at four; five months
                    // select level 4, and zero months select no letter.
                    int lDocIndex = Math.Min(lReminder.Months.Count, 4);
                    if (lDocIndex > 0)
                    {
                        // Looked up by the member's language, the client's language setting and
                        // the member's owner id, unlike the earlier checks, which used the current
                        // club.
                        Document lDocument = aUser.Documents.FindReminder(
                            lDocIndex, lMember.LanguageId, lEnvLang, lMember.OwnerId);
                        // A fresh temp name with a .doc extension; any leftover file at that path
                        // is removed before the document bytes are written.
                        string lFileResult = System.IO.Path.ChangeExtension(
                            System.IO.Path.GetTempFileName(), ".doc");
                        try { System.IO.File.Delete(lFileResult); } catch { }
                        DebugLog.Info("lFileResult:" + lFileResult, "Subscriptions");
                        // No letter is merged when the document or its content is missing.
                        byte[] lBytes = lDocument?.DocumentObject;
                        if (lBytes != null)
                        {
                            System.IO.File.WriteAllBytes(lFileResult, lBytes);
                            // The open amount is rounded to two places here, while the month and
                            // dated lines are joined with commas.
                            TorveNo.Helpers.OfficeMerge.FillWord(lWord, lFileResult, lMember, aUser,
                                aOwner, true, Math.Round(lReminder.AmountOpen, 2).ToString(), lMonths,
                                false, lDates);
                        }
                    }
                    // A reference to the reminder letter just generated, on the member's files.
                    string lLine = T.Get("chkReminder") + " [" + lReminder.Months.Count + "]";
                    MemberFiles lMemberFiles = lMember.Files;
                    // Skips the file line when one with the same description was already created
                    // today, so a rerun on the same day adds no duplicate.
                    if (!lMemberFiles.Any(f => f.CreatedOn.Date == aUser.Today.Date
                        && f.Description == lLine))
                    {
                        MemberFile lFile = lMemberFiles.AddNew(
                            aUser.CurrentEmployee?.FullName ?? string.Empty, aUser.Now);
                        lFile.Description = lLine;
                        lFile.Read = true;
                        lMemberFiles.Update();
                    }
                }
                // Waits for printing before quitting; Quit(false) closes Word without saving
                // changes, and a failure to quit is ignored.
                TorveNo.Helpers.OfficeMerge.WaitForPrinting(lWord);
                try { lWord.Quit(false); } catch { }
            }
            catch (Exception aE)
            {
                DebugLog.Warn("herinneringen: " + aE, "Subscriptions");
                // The cursor is reset before the dialog so the warning does not appear under a
                // wait cursor.
                Mouse.OverrideCursor = null;
                MessageDialog.Warn(aOwner, aE.Message);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
    }
}
