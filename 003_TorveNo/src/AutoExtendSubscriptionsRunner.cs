/*
 * Runs the automatic subscription extension for the user's current club on a worker thread while a
 * modal wait window blocks the screen, then reports the outcome. Run reads the club id and shows
 * the wait window. The window's Loaded handler starts the background task, whose continuation
 * stores either the base exception or the boolean result in captured locals. It then posts Finish
 * to the window's dispatcher, and Finish is the only way the window lets itself close. When
 * ShowDialog returns, Run reads those locals: an error is logged and shown, and a true result gets
 * a success message.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// Abonnementen automatisch verlengen (mnuAutoSubs). Het verlengen loopt op de achtergrond; zolang het loopt
    /// staat er een wachtvenster dat zichzelf sluit zodra het klaar is.
    /// </summary>
    public static class AutoExtendSubscriptionsRunner
    {
        /// <summary>Abonnementen verlengen, met een wachtvenster zolang het loopt.</summary>
        public static void Run(Window aOwner, ConnectedUser aUser)
        {
            if (aUser == null) return;

            string lTitle = T.Or("mnuAutoSubs", "Abonnementen Verlengen");

            int lClubId;
            // A missing club or a failing getter gives 0, which is still passed on to the
            // extension call.
            try { lClubId = aUser.CurrentClub?.Id ?? 0; } catch { lClubId = 0; }

            bool lRan = false;
            Exception lError = null;

            AutoExtendSubscriptionsWaitWindow lWait = new AutoExtendSubscriptionsWaitWindow(aOwner, lTitle);
            // The work starts only once the dialog is loaded, so Finish can never be posted before
            // the window is showing.
            lWait.Loaded += (s, e) =>
            {
                System.Threading.Tasks.Task.Run(() => aUser.Clubs.RunAutoExtendSubscriptions(lClubId))
                    .ContinueWith(t =>
                    {
                        // Faulted is checked first because reading t.Result on a faulted task
                        // would rethrow. GetBaseException unwraps the AggregateException to the
                        // exception the extension call threw.
                        if (t.IsFaulted) lError = t.Exception?.GetBaseException();
                        else lRan = t.Result;
                        // The continuation runs on a pool thread, and Close must run on the
                        // window's own thread, hence BeginInvoke.
                        lWait.Dispatcher.BeginInvoke(new Action(lWait.Finish));
                    });
            };

            Mouse.OverrideCursor = Cursors.Wait;
            // ShowDialog blocks until Finish closes the window. By then lRan or lError has been
            // written, and the finally clears the wait cursor even if the dialog throws.
            try { lWait.ShowDialog(); }
            finally { Mouse.OverrideCursor = null; }

            if (lError != null)
            {
                DebugLog.Warn($"abonnementen verlengen: {lError}", "Subscriptions");
                MessageDialog.Warn(aOwner, lTitle, lError.Message);
                return;
            }

            // A false result without an error shows nothing at all.
            if (lRan) MessageDialog.Info(aOwner, lTitle, T.Or("msgSubAutoExtendSuccess", "De abonnementen zijn verlengd."));
        }

        /// <summary>Wachtvenster zonder sluitknop: het stopt zelf zodra het verlengen klaar is.</summary>
        sealed class AutoExtendSubscriptionsWaitWindow : CardWindow
        {
            /// <summary>
            /// Gates both closing and Escape: the window stays open until Finish has run.
            /// </summary>
            bool _done;

            public AutoExtendSubscriptionsWaitWindow(Window aOwner, string aTitle)
                : base(aOwner, aTitle, null, null, 64, 64, 420d)
            {
                StackPanel lBody = new StackPanel();
                TextBlock lText = new TextBlock
                {
                    Text = T.Or("msgPleaseWait", "Even geduld..."),
                    FontSize = 12.5,
                    TextWrapping = TextWrapping.Wrap
                };
                lText.SetResourceReference(TextBlock.ForegroundProperty, "Text2");
                lBody.Children.Add(lText);

                ProgressBar lBar = new ProgressBar
                {
                    IsIndeterminate = true,
                    Height = 4,
                    Margin = new Thickness(0, 14, 0, 0),
                    BorderThickness = new Thickness(0)
                };
                lBar.SetResourceReference(Control.BackgroundProperty, "Surface");
                lBar.SetResourceReference(Control.ForegroundProperty, "Accent");
                lBody.Children.Add(lBar);

                Body = lBody;

                // Alleen via Finish, niet via de sluitknop.
                Closing += (s, e) => { if (!_done) e.Cancel = true; };
            }

            /// <summary>
            /// Escape is refused while the extension is still running.
            /// </summary>
            protected override bool OnEscape() { return _done; }

            public void Finish()
            {
                // The flag must be set before Close, or the Closing handler would cancel the
                // close.
                _done = true;
                Close();
            }
        }
    }
}
