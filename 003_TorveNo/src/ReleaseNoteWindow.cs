using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Ctep;
using Drabezo.TorveNo.DataLayer;
using MahApps.Metro.IconPacks;

namespace TorveNo
{
    /// <summary>
    /// Shows the latest TorveNo release note on the logged-in user's first desktop
    /// application start after an update. Marking it seen is per person, so at every new
    /// public update the newest note is shown once to everybody until they open it.
    /// </summary>
    internal sealed class ReleaseNoteWindow : CardWindow
    {
        /// <summary>
        /// Admin/rights sessions ("Inloggen als", "Ga naar") must not show or mark release
        /// notes: marking them seen would steal the note from the real employee.
        /// </summary>
        public static bool AdminSession { get; set; }

        private readonly ConnectedUser _user;
        private readonly ReleaseAnnouncement _note;

        private ReleaseNoteWindow(Window aOwner, ConnectedUser aUser, ReleaseAnnouncement aNote)
            : base(aOwner,
                   T.Or("lblWhatsNew", "Nieuw in TorveNo"),
                   SubtitleOf(aNote),
                   null, 52, 52, 640)
        {
            _user = aUser;
            _note = aNote;
            UseCardDialogStyle();

            PackIconLucide lIcon = new PackIconLucide
            {
                Kind = PackIconLucideKind.Sparkles, Width = 24, Height = 24,
                HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center
            };
            lIcon.SetResourceReference(Control.ForegroundProperty, "Accent");
            SetHeaderTile(lIcon, false);

            DockPanel lStack = new DockPanel();

            TextBlock lTitle = new TextBlock
            {
                Text = aNote.Title ?? string.Empty, FontSize = 17, FontWeight = FontWeights.SemiBold,
                TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 10)
            };
            DockPanel.SetDock(lTitle, Dock.Top);
            lStack.Children.Add(lTitle);

            // Links inside the note content open through OpenUrl, so they share its error
            // handling. MaxHeight 420 makes long notes scroll inside the card instead of growing
            // the window.
            FlowDocumentScrollViewer lViewer = new FlowDocumentScrollViewer
            {
                Document = HtmlFlow.Convert(aNote.Content, OpenUrl),
                IsToolBarVisible = false,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
                MaxHeight = 420, Focusable = false
            };
            lStack.Children.Add(lViewer);

            Body = lStack;
            FooterBand = BuildFooter();
        }

        private static string SubtitleOf(ReleaseAnnouncement aNote)
        {
            // GroupId 1 is labelled as the desktop app. Every other value is labelled as the
            // webplatform.
            string lApp = aNote.GroupId == 1 ? T.Or("lblDesktopApp", "Desktop-app") : T.Or("lblWebPlatform", "Webplatform");
            string lType = NoteType(aNote.NoteType);
            // An empty type leaves only the app name, with no trailing separator.
            string lResult = lType.Length > 0 ? lApp + " · " + lType : lApp;

            // The release date is parsed with the invariant culture but formatted with the current
            // culture. An unparseable or empty date just drops the date part, e.g. "Desktop-app ·
            // Nieuw".
            if (DateTime.TryParse(aNote.ReleaseDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime lDate))
                lResult += " · " + lDate.ToString("d MMMM yyyy");
            return lResult;
        }

        /// <summary>
        /// NoteType translated to the same Nieuw/Verbeterd/Opgelost labels as the Release Notes
        /// screen, so the card reads exactly like that screen's headers.
        /// </summary>
        private static string NoteType(string aType)
        {
            // Matching is trimmed and case-insensitive, so " Fixed " maps to the Opgelost label.
            switch ((aType ?? string.Empty).Trim().ToLowerInvariant())
            {
                case "": return string.Empty;
                case "new": return T.Or("lblReleaseNoteNew", "Nieuw");
                case "improved": return T.Or("lblReleaseNoteImproved", "Verbeterd");
                case "fixed": return T.Or("lblReleaseNoteFixed", "Opgelost");
                // Unknown types are shown as given, only trimmed. aType cannot be null here, since
                // null maps to the empty case.
                default: return aType.Trim();
            }
        }

        /// <summary>
        /// Sluiten plus up to two link buttons: the full online release notes (every app ships one),
        /// and for web platform releases the direct door to the webplatform itself. The two may open
        /// the same page — the labels communicate the difference, so no url-comparison trickery.
        /// </summary>
        private UIElement BuildFooter()
        {
            DockPanel lFooter = new DockPanel();
            // The close button is docked right before the links are added, so the links fill the
            // remaining left side of the footer.
            Button lClose = DialogButton(T.Or("btnClose", "Sluiten"), (s, e) => Close(), true);
            DockPanel.SetDock(lClose, Dock.Right);
            lFooter.Children.Add(lClose);

            StackPanel lLinks = new StackPanel { Orientation = Orientation.Horizontal };

            if (!string.IsNullOrWhiteSpace(_note.Url))
                lLinks.Children.Add(LinkButton(PackIconLucideKind.BookOpen,
                    T.Or("btnViewReleaseNotes", "Bekijk de release notes"), () => OpenUrl(_note.Url)));

            // Only GroupId 2 gets the webplatform link. CoreUrl returns empty on any failure, so
            // the button is simply left out.
            string lCore = _note.GroupId == 2 ? CoreUrl() : string.Empty;
            if (lCore.Length > 0)
                lLinks.Children.Add(LinkButton(PackIconLucideKind.Globe,
                    T.Or("btnOpenWebPlatform", "Open het webplatform"), () => OpenUrl(lCore)));

            // The first link sits flush against the left edge. Later links keep whatever margin
            // DialogButton gives them.
            if (lLinks.Children.Count > 0)
                ((FrameworkElement)lLinks.Children[0]).Margin = new Thickness(0);

            lFooter.Children.Add(lLinks);
            return lFooter;
        }

        /// <summary>
        /// A CardWindow band button carrying an icon next to its text. The icon and the text
        /// take their foreground from the button, so both follow its colour.
        /// </summary>
        private static Button LinkButton(PackIconLucideKind aIcon, string aText, Action aClick)
        {
            Button lButton = DialogButton(null, (s, e) => aClick(), false);

            StackPanel lStack = new StackPanel { Orientation = Orientation.Horizontal };
            PackIconLucide lPack = new PackIconLucide
            {
                Kind = aIcon, Width = 14, Height = 14, Margin = new Thickness(0, 0, 7, 0),
                VerticalAlignment = VerticalAlignment.Center
            };
            TextBlock lLabel = new TextBlock { Text = aText, VerticalAlignment = VerticalAlignment.Center };
            // FindAncestor at level 1 binds icon and text to the nearest enclosing Button. A style
            // or hover change of the button's Foreground then recolours both.
            lPack.SetBinding(Control.ForegroundProperty,
                new Binding("Foreground") { RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(Button), 1) });
            lLabel.SetBinding(TextBlock.ForegroundProperty,
                new Binding("Foreground") { RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(Button), 1) });
            lStack.Children.Add(lPack);
            lStack.Children.Add(lLabel);
            lButton.Content = lStack;
            return lButton;
        }

        private string CoreUrl()
        {
            try
            {
                // A user without a current club passes 0 as the org chart id.
                int lOrgChartId = _user.CurrentClub?.Id ?? 0;
                return _user.GetBaseUrlCore(lOrgChartId, false) ?? string.Empty;
            }
            catch { return string.Empty; }
        }

        private void OpenUrl(string aUrl)
        {
            // UseShellExecute lets the system's default handler open the URL. A failure becomes a
            // warning on this card rather than an exception.
            try { Process.Start(new ProcessStartInfo(aUrl) { UseShellExecute = true }); }
            catch (Exception lEx) { MessageDialog.Warn(this, lEx.Message); }
        }

        /// <summary>
        /// Called once the main window is visible. Silent by design: a developer note is an
        /// extra, so any failure here must never delay or block desktop app start.
        /// </summary>
        public static async void ShowPending(Window aOwner, ConnectedUser aUser)
        {
            try
            {
                Employee lEmployee = aUser?.CurrentEmployee;
                // A missing employee, an employee with a non-positive id or an admin session ends
                // here, before any data is read.
                if (lEmployee == null || lEmployee.Id <= 0 || AdminSession) return;

                string lLanguage = T.LanguageId;
                EmployeeSettings lSettings = null;
                // Settings load and the unseen-note lookup run off the UI thread. T.LanguageId is
                // read beforehand, on the caller's thread.
                ReleaseAnnouncement lNote = await Task.Run(() =>
                {
                    lSettings = new EmployeeSettings(aUser, lEmployee.Id);
                    return ReleaseAnnouncements.GetNextUnseenForDesktop(aUser, lLanguage, lSettings);
                });

                // A missing note or one with a non-positive key means there is nothing to show.
                if (lNote == null || lNote.Key <= 0) return;

                // Additional guard: a switch-member session can appear on the owner window at
                // any moment. Showing the card of the substituted member would be confusing
                // and mark the note seen for the wrong person; just check again.
                if (aUser.CurrentEmployee?.Id != lEmployee.Id || AdminSession || aOwner == null || !aOwner.IsVisible) return;

                // ShowDialog blocks until the card closes, so the seen-marking below only runs
                // after the user dismisses it.
                new ReleaseNoteWindow(aOwner, aUser, lNote).ShowDialog();

                // Mark seen even when the user only closes the card: the note was presented,
                // and the next public release has a new id anyway.
                string lBy = lEmployee.FullName;
                // Fire-and-forget after the dialog closes, so marking seen never holds up the UI.
                // Its own catch logs failures, because an exception here would otherwise go
                // unobserved and the outer catch never sees it.
                Task.Run(() =>
                {
                    // lSettings is assigned inside the earlier Task.Run. That task has been
                    // awaited by now, so it is not null here.
                    try { lSettings.MarkDesktopReleaseNoteSeen(lNote, lBy); }
                    catch (Exception lEx) { aUser.InsertLoggingError(lEx, false, "ReleaseNoteWindow.MarkSeen"); }
                });
            }
            catch (Exception lEx)
            {
                // The logging call is wrapped too. The method is async void, so anything escaping
                // here would surface on the dispatcher and could break startup.
                try { aUser?.InsertLoggingError(lEx, false, "ReleaseNoteWindow.ShowPending"); } catch { }
            }
        }
    }
}
