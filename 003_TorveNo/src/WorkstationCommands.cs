using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.Integrations.Workstations;
using TorveNo.Helpers;

namespace TorveNo
{
    /// <summary>The main window's link on a named hub (myHubTorveNo): CoreSignalRService, on which this desktop answers as a workstation.</summary>
    internal sealed class CoreHubConnection
    {
        private readonly string _hubName;
        private readonly Action<string> _onMessage;

        public CoreHubConnection(string aHubName, Action<string> aOnMessage)
        {
            _hubName = aHubName;
            _onMessage = aOnMessage;
        }

        public void Start(ConnectedUser aUser, int aClubId)
        {
            WorkstationCommands.Register();
            CoreSignalRService.Start(_hubName, aUser, aClubId, _onMessage, aText => DebugLog.Info(aText, "CoreHub"));
        }

        public void Stop() { CoreSignalRService.Stop(_hubName); }
    }

    /// <summary>
    /// What this desktop answers a viewer (WorkstationsWindow: RemoteSessionWindow, RemoteFileTransferWindow):
    /// FILES with FileTransfer.Answer; a session with its screen, then a changed screen every second to the
    /// viewer while the banner says it is watched. The access mode of this pc decides: none refuses, ask asks here.
    /// </summary>
    internal static class WorkstationCommands
    {
        private static volatile int _session;
        private static volatile string _viewer;

        /// <summary>Called on the UI thread before the link starts.</summary>
        public static void Register()
        {
            if (ClientCommands.UiInvoker == null)
            {
                var lInvoker = new System.Windows.Forms.Control();
                lInvoker.CreateControl();
                ClientCommands.UiInvoker = lInvoker;
            }
            ClientCommands.Texts = aKey => T.Or(aKey, null);
            CoreSignalRService.CommandHandler = Answer;
        }

        public static string Answer(string aType, string aData)
        {
            bool lFiles = aType == "FILES";
            if (!lFiles && aType != ClubWorkstationSessionKind.Session) return "ERROR: unknown command " + aType;
            // Under ask, files may be moved while an allowed session runs; everything else is asked here.
            int lMode = SupportAgent.AccessMode;
            if (lMode == SupportAgent.ModeNone || (lMode == SupportAgent.ModeAsk && !(lFiles && _viewer != null) && !AskHere()))
                return "ERROR: " + T.Or("lblaccessnone", "Geen toegang");
            return lFiles ? FileTransfer.Answer(aData, ClientFolders.DataFolder) : Session(aData, CoreSignalRService.CommandLink);
        }

        private static bool AskHere()
        {
            var lApp = Application.Current;
            return lApp != null && lApp.Dispatcher.Invoke(() => MessageDialog.Ask(lApp.MainWindow, T.Or("msgremoteask", "TorveNo-support wil meekijken op deze pc. Toestaan?")));
        }

        // The first picture is the answer; the frames after it go to the viewer's token over the same link.
        private static string Session(string aViewer, string aLink)
        {
            int lSession = Interlocked.Increment(ref _session);
            byte[] lLast = Capture();
            _viewer = aViewer;
            RemoteSessionBanner.Show(null, aViewer);
            Task.Run(async () =>
            {
                try
                {
                    while (lSession == _session)
                    {
                        await Task.Delay(1000);
                        byte[] lNow = Capture();
                        if (lNow.SequenceEqual(lLast)) continue;
                        // Bytes on the relay, a picture answer on Core's link; a frame that does not get through ends the session.
                        Task lSend = CoreSignalRService.SendFrameBytesAsync(aLink, aViewer, CoreSignalRService.KindViewer, new byte[] { 1 }.Concat(lNow).ToArray())
                            ?? CoreSignalRService.SendFrameAsync(aLink, aViewer, CoreSignalRService.KindViewer, "JPEG:" + Convert.ToBase64String(lNow));
                        if (lSend == null) break;
                        await lSend;
                        lLast = lNow;
                    }
                }
                catch (Exception ex) { DebugLog.Info("session for " + aViewer + " ended: " + ex.Message, "ClubAssist"); }
                if (lSession != _session) return;
                _viewer = null;
                RemoteSessionBanner.Hide();
            });
            return "JPEG:" + Convert.ToBase64String(lLast);
        }

        private static byte[] Capture()
        {
            Rectangle lBounds = ClientCommands.LogicalScreenBounds(null);
            using (Bitmap lBitmap = new Bitmap(lBounds.Width, lBounds.Height, PixelFormat.Format32bppRgb))
            {
                using (Graphics lGraphics = Graphics.FromImage(lBitmap))
                    lGraphics.CopyFromScreen(lBounds.Location, System.Drawing.Point.Empty, lBounds.Size);
                return Qoi.Encode(lBitmap);
            }
        }
    }
}
