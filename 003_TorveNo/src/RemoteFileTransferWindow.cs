/*
 * A two-pane WPF dialog that lists this pc's folders on the left and a remote pc's on the right,
 * and moves selected files between them. Each pane gets a reader and a folder maker as delegates:
 * the local ones call Helpers.FileTransfer.Answer on a worker thread, and the remote ones send a
 * "FILES" command over the route; every result returns to the UI thread through Post. Uploads are
 * encoded into frames and sent one at a time. Downloads only send "get=" requests; the files
 * arrive later as frames, which the static RouteFrameBytes passes to the window registered for
 * that sender, and ReceiveFrame writes them only into folders recorded in _allowedFolders. Busy
 * keeps both arrow buttons off while a move runs.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.IconPacks;
using Drabezo.TorveNo.BusinessLayer;
using static Drabezo.TorveNo.BusinessLayer.BusinessModels;

namespace TorveNo
{
    // Move files to and from the remote pc over its existing control connection: the dialog
    // of Windows Remote Desktop's "Local resources". Left is this pc, right is the pc, each
    // shown as a folder list you browse by double-clicking.
    internal sealed class RemoteFileTransferWindow : Window
    {
        /// <summary>
        /// Carries list, mkdir and get commands through SendCommand and upload frames through
        /// SendFrameBytesAsync; its Address is this window's key in _open.
        /// </summary>
        private readonly RemoteViewerRoute _route;
        private readonly string _machine;
        private readonly RemoteFileTransferPane _local;
        private readonly RemoteFileTransferPane _remote;
        private readonly TextBlock _status;
        /// <summary>
        /// Assigned in Build rather than in the constructor, so it cannot be readonly; Busy depends
        /// on Build having run first.
        /// </summary>
        private Button _btnUpload;   // this pc's files, sent to the remote folder
        private Button _btnDownload; // remote files, sent to this pc
        /// <summary>
        /// Scaled 0 to 100 and hidden until Busy(true) shows it.
        /// </summary>
        private readonly ProgressBar _progress = new ProgressBar { Height = 8, Minimum = 0, Maximum = 100, Visibility = Visibility.Collapsed, Margin = new Thickness(0, 8, 0, 0) };
        /// <summary>
        /// Volatile because the UI thread sets it while worker tasks in Upload and Post read it.
        /// </summary>
        private volatile bool _closed;

        // Folders a download is allowed to land in: one this pc chose and mentioned in the
        // request. Without it anyone in the session could fill any folder of this pc.
        private readonly HashSet<string> _allowedFolders = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Wires each pane to its reader and folder maker, then registers the window under the
        /// route's address so incoming frames can find it; a later window for the same address
        /// replaces this one in the registry.
        /// </summary>
        public RemoteFileTransferWindow(RemoteViewerRoute aRoute, string aMachine)
        {
            _route = aRoute;
            _machine = aMachine ?? string.Empty;
            MemberExtrasUi.InitWindow(this, null, T.Or("ttlfiletransfer", "Bestanden overzetten") + " - " + _machine,
                "Invoices/copy32.png", 1080, 620, 820, 460);
            ShowInTaskbar = true;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            _status = MemberExtrasUi.Subtitle(new Thickness(0));
            _status.TextTrimming = TextTrimming.CharacterEllipsis;

            _local = new RemoteFileTransferPane(this, T.Or("lblthispc", "Deze pc"),
                (aPath, done) => ListLocal(aPath, done),
                (aPath, done) => MakeLocalFolder(aPath, done));
            _remote = new RemoteFileTransferPane(this, _machine,
                (aPath, done) => ListRemote(aPath, done),
                (aPath, done) => MakeRemoteFolder(aPath, done));
            // Double-clicking a file on the left uploads the selection, and double-clicking one on
            // the right downloads it.
            _local.FilePicked = Upload;
            _remote.FilePicked = Download;

            Content = Build();
            Loaded += Window_Loaded;
            Closed += Window_Closed;
            lock (_open) _open[_route.Address ?? string.Empty] = this;
        }

        /// <summary>
        /// Keyed by route address, ignoring case; every access locks it because RouteFrameBytes can
        /// be called from any thread.
        /// </summary>
        private static readonly Dictionary<string, RemoteFileTransferWindow> _open = new Dictionary<string, RemoteFileTransferWindow>(StringComparer.OrdinalIgnoreCase);

        /// <summary>A file frame from aFrom ("machine" or "machine#session") to its open transfer window; false when none is open.</summary>
        public static bool RouteFrameBytes(string aFrom, byte[] aPayload)
        {
            string lFrom = aFrom ?? string.Empty;
            int lMark = lFrom.IndexOf(RemoteViewerLinks.SessionSeparator);
            RemoteFileTransferWindow lWindow;
            lock (_open)
                if (!_open.TryGetValue(lFrom, out lWindow) && !(lMark > 0 && _open.TryGetValue(lFrom.Substring(0, lMark), out lWindow))) return false;
            // Called after the lock is released, so decoding and writing a frame does not hold up
            // other lookups or registrations.
            lWindow.ReceiveFrame(aPayload);
            return true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Fill();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Set before anything else so queued Post callbacks and a running upload loop stop.
            _closed = true;
            // Removes the entry only while it still points to this window, so closing an older
            // window does not unregister a newer one for the same address.
            lock (_open) if (_open.TryGetValue(_route.Address ?? string.Empty, out RemoteFileTransferWindow lWindow) && lWindow == this) _open.Remove(_route.Address ?? string.Empty);
            Loaded -= Window_Loaded;
            // Clearing the delegates lets a late double-click on a pane start no transfer.
            _local.FilePicked = null;
            _remote.FilePicked = null;
        }

        private UIElement Build()
        {
            var lRoot = new DockPanel { Margin = new Thickness(12) };

            var lTitle = MemberExtrasUi.ScreenTitle(T.Or("ttlfiletransfer", "Bestanden overzetten") + " - " + _machine);
            DockPanel.SetDock(lTitle, Dock.Top);
            lRoot.Children.Add(lTitle);

            var lBar = new DockPanel { Margin = new Thickness(0, 0, 0, 10), LastChildFill = true };
            var lRefresh = MemberExtrasUi.RefreshButton();
            lRefresh.Margin = new Thickness(0, 0, 16, 0);
            lRefresh.Click += (s, e) => Fill();
            DockPanel.SetDock(lRefresh, Dock.Left);
            lBar.Children.Add(lRefresh);
            lBar.Children.Add(_status);
            DockPanel.SetDock(lBar, Dock.Top);
            lRoot.Children.Add(lBar);

            // The progress bar is docked before the body is added, because the DockPanel fills its
            // last child and lBody must be that child.
            DockPanel.SetDock(_progress, Dock.Bottom);
            lRoot.Children.Add(_progress);

            // Left pane, arrow column, right pane.
            var lBody = new Grid();
            lBody.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            // A fixed 150-pixel middle column holds the arrow buttons; the two panes share what is
            // left equally.
            lBody.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(150) });
            lBody.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            Grid.SetColumn(_local.Root, 0);
            lBody.Children.Add(_local.Root);

            var lArrows = new StackPanel { VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center };
            _btnUpload = ArrowButton(PackIconLucideKind.Upload, T.Or("btnsendtopc", "Kopiëren  ▶"));
            _btnUpload.Click += (s, e) => Upload();
            _btnDownload = ArrowButton(PackIconLucideKind.Download, T.Or("btngetfrompc", "◀  Ophalen"));
            _btnDownload.Click += (s, e) => Download();
            _btnDownload.Margin = new Thickness(0, 12, 0, 0);
            lArrows.Children.Add(_btnUpload);
            lArrows.Children.Add(_btnDownload);
            Grid.SetColumn(lArrows, 1);
            lBody.Children.Add(lArrows);

            Grid.SetColumn(_remote.Root, 2);
            lBody.Children.Add(_remote.Root);

            lRoot.Children.Add(lBody);
            return lRoot;
        }

        private static Button ArrowButton(PackIconLucideKind aKind, string aText)
        {
            var lIcon = new PackIconLucide { Kind = aKind, Margin = new Thickness(0, 0, 7, 0) };
            lIcon.SetResourceReference(FrameworkElement.StyleProperty, "ExeBarGlyph");
            var lButton = MemberExtrasUi.BarButton(aText, lIcon);
            lButton.Margin = new Thickness(0);
            lButton.MinWidth = 130;
            return lButton;
        }

        /// <summary>
        /// Re-reads both panes at their current paths; on the first load both paths are empty, so
        /// each pane opens at its drive list.
        /// </summary>
        private void Fill()
        {
            _local.Go(_local.Path);
            _remote.Go(_remote.Path);
        }

        // One pane's reader: the local filesystem for our own files, the route for the
        // remote pc's. Callback on the window's dispatcher; success or failure text.
        private void ListLocal(string aPath, Action<string> aDone)
        {
            // The data folder is read on the UI thread and handed to Answer along with the same
            // command text that the remote pc receives.
            string lRoot = ClientFolders.DataFolder;
            Task.Run(() =>
            {
                // An empty path asks for the drives; otherwise "C:\Temp" becomes "list=C:\Temp".
                string lAnswer = Helpers.FileTransfer.Answer(aPath.Length == 0 ? "drives;" : "list=" + aPath, lRoot);
                Post(() => aDone(lAnswer));
            });
        }

        private void ListRemote(string aPath, Action<string> aDone)
        {
            Ask(aPath.Length == 0 ? "drives;" : "list=" + aPath, aDone);
        }

        // One question command to the remote pc and its answer, off the UI thread and back.
        private void Ask(string aData, Action<string> aDone)
        {
            // A failed result and a thrown exception both become text starting with "ERROR: ",
            // which every caller detects by that prefix.
            Task.Run(() =>
            {
                string lAnswer;
                try
                {
                    ClientCommandResult lResult = _route.SendCommand("FILES", aData, 60, "support");
                    lAnswer = lResult.Success ? lResult.Message : "ERROR: " + lResult.Message;
                }
                catch (Exception lError)
                {
                    lAnswer = "ERROR: " + lError.Message;
                }
                Post(() => aDone(lAnswer));
            });
        }

        /// <summary>
        /// Checks _closed twice: once before queueing and again on the dispatcher, because the
        /// window can close in between; an exception from BeginInvoke is swallowed.
        /// </summary>
        private void Post(Action aWork)
        {
            if (_closed) return;
            try { Dispatcher.BeginInvoke(new Action(() => { if (!_closed) aWork(); })); } catch { }
        }

        /// <summary>
        /// Runs on the UI thread; a cancelled or blank name returns without calling aDone, so the
        /// pane is not refreshed. Directory.CreateDirectory succeeds when the folder already
        /// exists.
        /// </summary>
        private void MakeLocalFolder(string aPath, Action<string> aDone)
        {
            string lName = AskFolderName();
            if (lName == null) return;
            try
            {
                Directory.CreateDirectory(Path.Combine(aPath, lName));
                aDone("OK");
            }
            catch (Exception aError)
            {
                aDone("ERROR: " + aError.Message);
            }
        }

        private void MakeRemoteFolder(string aPath, Action<string> aDone)
        {
            string lName = AskFolderName();
            if (lName == null) return;
            // The remote path is joined with this pc's Path.Combine, so the separator rules of
            // this pc apply.
            Ask("mkdir=" + Path.Combine(aPath, lName), aDone);
        }

        private string AskFolderName()
        {
            // A null result and a name of only spaces both count as cancel.
            string lName = (MessageDialog.AskText(this, T.Or("msgnewfoldername", "Naam van de nieuwe map:"), string.Empty, null) ?? string.Empty).Trim();
            return lName.Length == 0 ? null : lName;
        }

        /// <summary>
        /// Checks in order that files are selected, a remote folder is open, the route goes through
        /// the relay, and the user confirmed; each failed check warns and stops.
        /// </summary>
        private void Upload()
        {
            var lFiles = _local.SelectedFiles();
            if (lFiles.Count == 0)
            {
                MessageDialog.Warn(this, T.Or("msgpickfiles", "Kies eerst één of meer bestanden."));
                return;
            }
            if (_remote.Path.Length == 0)
            {
                MessageDialog.Warn(this, T.Or("msgpickremotefolder", "Kies rechts de map waar de bestanden moeten komen."));
                return;
            }
            if (!_route.ViaRelay)
            {
                MessageDialog.Warn(this, T.Or("msgsendfilesrelayonly", "Bestanden sturen kan alleen naar een pc die via Club Assist verbonden is."));
                return;
            }
            bool lOverwrite;
            if (!Confirm(lFiles, _remote.Path, out lOverwrite)) return;

            var lInfos = lFiles.Select(f => new FileInfo(f.Path)).ToList();
            // A single batch id covers the whole upload; Encode also gets the file count and each
            // file's index.
            var lBatch = Guid.NewGuid();
            string lFolder = _remote.Path;
            long lTotal;
            // FileInfo.Length throws when a selected file no longer exists, so the sum catches
            // that before any frame is sent.
            try { lTotal = lInfos.Sum(f => f.Length); }
            catch (Exception lError) { MessageDialog.Warn(this, lError.Message); return; }
            string lLost = T.Or("msgfilesendfailed", "De verbinding met die pc viel weg tijdens het versturen.");
            string lSent = T.Or("msgfilessent", "Verstuurd. De andere pc bevestigt per bestand.");

            // Frame by frame, waiting up to 120 seconds for each one; a frame that does not
            // get through stops the rest of them.
            Busy(true, Fmt(ClubUtilities.ResolvePlural(T.Or("msgsendingfiles", "{0} bestand(en) versturen…"), lInfos.Count), lInfos.Count));
            Task.Run(() =>
            {
                long lDone = 0;
                string lStop = null;
                try
                {
                    // The loop ends at the first frame that fails, so later files are not
                    // attempted.
                    for (int i = 0; i < lInfos.Count && lStop == null; i++)
                    {
                        foreach (byte[] lFrame in Helpers.FileTransfer.Encode(lBatch, lInfos.Count, i, lInfos[i], lFolder, lInfos[i].Name, lOverwrite))
                        {
                            // A closed window ends the task without the final Post, which would do
                            // nothing anyway.
                            if (_closed) return;
                            Task lSending = _route.SendFrameBytesAsync("support", lFrame);
                            bool lOk;
                            // Wait(120000) returns false after 120 seconds; a faulted send makes
                            // Wait throw, and the catch turns that into a failure as well.
                            try { lOk = lSending != null && lSending.Wait(120000) && !lSending.IsFaulted; }
                            catch { lOk = false; }
                            if (!lOk) { lStop = lLost; break; }
                            lDone += lFrame.Length;
                            // A fresh local per frame, so each queued progress update shows the
                            // count at that moment and not the loop's final value.
                            long lNow = lDone;
                            // The count is in frame bytes measured against the files' total
                            // length, so ShowProgress caps at 100 in case frames carry more than
                            // the file data.
                            Post(() => ShowProgress(lNow, lTotal));
                        }
                    }
                }
                catch (Exception lError) { lStop = lError.Message; }

                string lSay = lStop;
                // Re-enables the buttons either way; only a clean run refreshes the remote pane.
                Post(() => { Busy(false, lSay ?? lSent); if (lSay == null) _remote.Refresh(); });
            });
        }

        private void Download()
        {
            var lFiles = _remote.SelectedFiles();
            if (lFiles.Count == 0)
            {
                MessageDialog.Warn(this, T.Or("msgpickfiles", "Kies eerst één of meer bestanden."));
                return;
            }
            // The folder must exist here, since arriving frames are written into it.
            if (_local.Path.Length == 0 || !Directory.Exists(_local.Path))
            {
                MessageDialog.Warn(this, T.Or("msgpicklocalfolder", "Kies links de map waar de bestanden moeten komen."));
                return;
            }
            bool lOverwrite;
            if (!Confirm(lFiles, _local.Path, out lOverwrite)) return;

            // Recorded before any request goes out, so the first returning frame is already
            // allowed to land there.
            lock (_allowedFolders) _allowedFolders.Add(_local.Path);
            string lFolder = _local.Path;
            // The file comes back as the remote pc's own answer in the session, so nothing
            // is read here — only the request goes out and whether it was accepted comes back.
            Busy(true, Fmt(ClubUtilities.ResolvePlural(T.Or("msggettingfiles", "{0} bestand(en) ophalen…"), lFiles.Count), lFiles.Count));
            int lLeft = lFiles.Count;
            string lOnWay = T.Or("msgfilesonway", "Onderweg…");
            foreach (Helpers.FileTransfer.Entry lFile in lFiles)
            {
                string lPath = lFile.Path;
                // Example request: "get=D:\a.txt|C:\In|overwrite"; without overwrite the last part
                // is left off.
                Ask("get=" + lPath + "|" + lFolder + (lOverwrite ? "|overwrite" : string.Empty), lAnswer =>
                {
                    // Runs on the UI thread through Post, so the shared counter needs no lock.
                    lLeft--;
                    // An error re-enables the buttons and shows the error; answers for the other
                    // files still count down.
                    if (lAnswer.StartsWith("ERROR", StringComparison.OrdinalIgnoreCase)) { Busy(false, lAnswer); return; }
                    // Once every request is accepted, the dialog stays busy with the "on the way"
                    // text until ReceiveFrame or ReceiveReply calls Busy(false).
                    if (lLeft <= 0) Busy(true, lOnWay);
                });
            }
        }

        /// <summary>
        /// Yes means overwrite, No means skip existing files, and Cancel (null) aborts the move.
        /// </summary>
        private bool Confirm(List<Helpers.FileTransfer.Entry> aFiles, string aFolder, out bool aOverwrite)
        {
            aOverwrite = false;
            // A single file is shown by name; more are shown as a count, such as "3 bestanden".
            string lNames = aFiles.Count == 1 ? aFiles[0].Name : Fmt(ClubUtilities.ResolvePlural(T.Or("lblnfiles", "{0} bestanden"), aFiles.Count), aFiles.Count);
            bool? lAnswer = MessageDialog.AskYesNoCancel(this, Fmt(T.Or("msgconfirmtransfer", "{0} kopiëren naar {1}?\n\nJa = bestaande bestanden met dezelfde naam overschrijven.\nNee = die bestanden overslaan."), lNames, aFolder), null);
            if (lAnswer == null) return false;
            aOverwrite = lAnswer == true;
            return true;
        }

        // One move at a time: both buttons are off until its last reply has been answered.
        private void Busy(bool aBusy, string aText)
        {
            _btnUpload.IsEnabled = !aBusy;
            _btnDownload.IsEnabled = !aBusy;
            _progress.Visibility = aBusy ? Visibility.Visible : Visibility.Collapsed;
            if (!aBusy) _progress.Value = 0;
            _status.Text = aText ?? string.Empty;
        }

        /// <summary>
        /// A zero total (only empty files) leaves the bar where it is; 50 of 200 bytes gives 25.
        /// </summary>
        private void ShowProgress(long aDone, long aTotal)
        {
            if (aTotal <= 0) return;
            _progress.Value = Math.Min(100, aDone * 100.0 / aTotal);
        }

        // A file frame from the remote pc, decoded from the session and written to a
        // folder this pc chose.
        public void ReceiveFrame(byte[] aPayload)
        {
            if (_closed) return;
            Helpers.FileTransfer.Piece lPiece = Helpers.FileTransfer.Receive(aPayload, aFolder =>
            {
                lock (_allowedFolders) return _allowedFolders.Contains(aFolder ?? string.Empty);
            });
            if (lPiece == null || !lPiece.Complete) return;
            string lReceived = Fmt(T.Or("msgfilereceived", "{0} opgehaald."), lPiece.Name);
            Post(() =>
            {
                Busy(false, lPiece.Error == null ? lReceived : lPiece.Name + ": " + lPiece.Error);
                if (lPiece.Error == null) _local.Refresh();
            });
        }

        // The acknowledgement of one copy, sent by the remote pc's answer: whether that
        // file ended up there must come back here, otherwise a failed copy looked settled.
        public void ReceiveReply(string aPayload)
        {
            if (_closed || aPayload == null || aPayload.Length < "FT:".Length) return;
            string[] lParts = aPayload.Substring("FT:".Length).Split(';');
            if (lParts.Length < 3) return;
            string lWhat = lParts[2];
            string lRefused = T.Or("msgfilerefused", "De andere pc nam een bestand niet aan: ");
            string lLanded = T.Or("msgfilelanded", "Het bestand staat op de andere pc.");
            Post(() =>
            {
                if (lWhat.StartsWith("ERR", StringComparison.OrdinalIgnoreCase))
                    Busy(false, lRefused + lWhat.Substring("ERR".Length).Trim());
                else
                    Busy(false, lLanded);
                // The remote pane is refreshed after a refusal as well as after a success.
                _remote.Refresh();
            });
        }

        /// <summary>
        /// A translated text with bad placeholders is shown as it is rather than throwing.
        /// </summary>
        private static string Fmt(string aText, params object[] aArgs)
        {
            try { return string.Format(aText ?? string.Empty, aArgs); }
            catch (FormatException) { return aText ?? string.Empty; }
        }
    }

    // One pane of the transfer dialog: a path box, an "up" button, a "new folder" button and
    // the folder listing itself. Double-clicking a folder goes in, double-clicking a file
    // offers it to the other pane.
    internal sealed class RemoteFileTransferPane
    {
        public readonly DockPanel Root = new DockPanel { Margin = new Thickness(0) };
        /// <summary>
        /// Changes only after a successful read, so it always names the last folder that listed;
        /// empty means the drive list.
        /// </summary>
        public string Path = string.Empty;
        public Action FilePicked;

        private readonly Window _owner;
        private readonly TextBox _pathBox = new TextBox { Margin = new Thickness(0, 0, 0, 6) };
        private readonly DataGrid _list = MemberExtrasUi.Grid(true, DataGridSelectionMode.Extended);
        private readonly TextBlock _message = new TextBlock { Margin = new Thickness(8), TextWrapping = TextWrapping.Wrap, Visibility = Visibility.Collapsed };
        /// <summary>
        /// Each delegate takes a path and a callback that receives answer text, where a leading
        /// "ERROR" means failure.
        /// </summary>
        private readonly Action<string, Action<string>> _read;
        private readonly Action<string, Action<string>> _makeFolder;
        private List<Helpers.FileTransfer.Entry> _entries = new List<Helpers.FileTransfer.Entry>();

        public RemoteFileTransferPane(Window aOwner, string aTitle, Action<string, Action<string>> aRead, Action<string, Action<string>> aMakeFolder)
        {
            _owner = aOwner;
            _read = aRead;
            _makeFolder = aMakeFolder;

            var lCaption = new TextBlock { Text = aTitle, Margin = new Thickness(0, 0, 0, 6) };
            lCaption.SetResourceReference(FrameworkElement.StyleProperty, "ExeCardHeading");
            DockPanel.SetDock(lCaption, Dock.Top);
            Root.Children.Add(lCaption);

            _pathBox.SetResourceReference(FrameworkElement.StyleProperty, "ExeTextBox");
            _pathBox.KeyDown += (s, e) =>
            {
                if (e.Key != System.Windows.Input.Key.Return) return;
                // Enter opens the typed path; a bad path shows the error and keeps the previous
                // Path.
                e.Handled = true; Go(_pathBox.Text.Trim());
            };
            DockPanel.SetDock(_pathBox, Dock.Top);
            Root.Children.Add(_pathBox);

            var lBar = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 0, 0, 6) };
            var lUp = MemberExtrasUi.BarButton("Omhoog", Glyph(PackIconLucideKind.FolderUp));
            lUp.Click += (s, e) => Up();
            var lDrives = MemberExtrasUi.BarButton("Schijven", Glyph(PackIconLucideKind.HardDrive));
            lDrives.Click += (s, e) => Go(string.Empty);
            var lNew = MemberExtrasUi.BarButton("Nieuwe map", Glyph(PackIconLucideKind.FolderPlus));
            // Does nothing at the drive list; an error answer is shown as a warning, and the pane
            // refreshes after any answer.
            lNew.Click += (s, e) => { if (Path.Length > 0) _makeFolder(Path, lAnswer => { if (lAnswer != null && lAnswer.StartsWith("ERROR", StringComparison.OrdinalIgnoreCase)) MessageDialog.Warn(_owner, lAnswer); Refresh(); }); };
            lBar.Children.Add(lUp);
            lBar.Children.Add(lDrives);
            lBar.Children.Add(lNew);
            DockPanel.SetDock(lBar, Dock.Top);
            Root.Children.Add(lBar);

            var lName = MemberExtrasUi.TextColumn("Naam", "Caption", 0, null, false);
            lName.MinWidth = 120;
            var lWeight = new Style(typeof(TextBlock));
            // Each row's font weight is bound to the entry's Weight property.
            lWeight.Setters.Add(new Setter(TextBlock.FontWeightProperty, new System.Windows.Data.Binding("Weight")));
            lWeight.Setters.Add(new Setter(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis));
            lName.ElementStyle = lWeight;
            _list.Columns.Add(lName);
            _list.Columns.Add(MemberExtrasUi.TextColumn("Grootte", "SizeText", 90, null, true));
            _list.Columns.Add(MemberExtrasUi.TextColumn("Gewijzigd", "ModifiedText", 130, null, false));
            _list.MouseDoubleClick += List_MouseDoubleClick;

            var lHolder = new Grid();
            lHolder.Children.Add(MemberExtrasUi.GridCard(_list));
            lHolder.Children.Add(_message);
            Root.Children.Add(lHolder);
        }

        private static UIElement Glyph(PackIconLucideKind aKind)
        {
            var lIcon = new PackIconLucide { Kind = aKind };
            lIcon.SetResourceReference(FrameworkElement.StyleProperty, "ExeBarGlyph");
            return lIcon;
        }

        private void List_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Double-clicks on the header or on empty space below the rows are ignored.
            if (MemberExtrasUi.FindParent<DataGridRow>(e.OriginalSource as DependencyObject) == null) return;
            // Prefers the current cell's row and falls back to the selected item.
            var lEntry = (_list.CurrentItem as Helpers.FileTransfer.Entry) ?? (_list.SelectedItem as Helpers.FileTransfer.Entry);
            if (lEntry == null) return;
            e.Handled = true;
            if (lEntry.Folder) Go(lEntry.Path);
            else FilePicked?.Invoke();
        }

        public List<Helpers.FileTransfer.Entry> SelectedFiles()
        {
            // Folders are left out, so only files are ever moved.
            return _list.SelectedItems.OfType<Helpers.FileTransfer.Entry>().Where(e => !e.Folder).ToList();
        }

        public void Refresh()
        {
            Go(Path);
        }

        /// <summary>
        /// Follows the listing's Up entry when there is one; otherwise it returns to the drive
        /// list, and at the drive list it does nothing.
        /// </summary>
        public void Up()
        {
            Helpers.FileTransfer.Entry lUp = _entries.Find(e => e.Up);
            if (lUp != null) { Go(lUp.Path); return; }
            if (Path.Length > 0) Go(string.Empty);
        }

        /// <summary>
        /// Clears the list and shows "…" until the answer arrives; on success the path, path box
        /// and rows are all replaced together.
        /// </summary>
        public void Go(string aPath)
        {
            string lAsked = aPath ?? string.Empty;
            ShowMessage("…", false);
            _read(lAsked, lAnswer =>
            {
                if (lAnswer != null && lAnswer.StartsWith("ERROR", StringComparison.OrdinalIgnoreCase))
                {
                    // The list stays empty with the error shown in red, and Path keeps its old
                    // value.
                    ShowMessage(lAnswer, true);
                    return;
                }
                Path = lAsked;
                _pathBox.Text = lAsked;
                _entries = Helpers.FileTransfer.ReadListing(lAnswer);
                _list.ItemsSource = _entries;
                _message.Visibility = Visibility.Collapsed;
            });
        }

        /// <summary>
        /// Clearing ItemsSource keeps stale rows from showing under the message; errors are shown
        /// in red, and everything else in gray.
        /// </summary>
        private void ShowMessage(string aText, bool aError)
        {
            _list.ItemsSource = null;
            _message.Text = aText;
            _message.Foreground = aError ? new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(192, 57, 43)) : System.Windows.Media.Brushes.Gray;
            _message.Visibility = Visibility.Visible;
        }
    }
}
