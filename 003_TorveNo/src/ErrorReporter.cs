/*
 * Handles unexpected exceptions and error reports for the WPF client. HandleUnhandled and
 * ShowError first send errors whose message chain matches a network marker to ConnectionGuard
 * instead of a dialog. Other errors go to ErrorWindow. If the user asks for it, SendClubError
 * stores a report built by BuildErrorMessage and queues it with a full-screen screenshot in the
 * connected user's outbox. Texts are fixed English strings when no user is connected. DialogOwner
 * picks the window that dialogs are shown over.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.General.Mail;
using Drabezo.TorveNo.DataLayer;

namespace TorveNo;

internal static class ErrorReporter
{
    /// <summary>
    /// Compared case-sensitively against upper-cased exception messages, so every marker must
    /// itself be upper case.
    /// </summary>
    private static readonly string[] NetworkErrorMarkers = new[]
    {
        "LA CONNEXION", "THE CONNECTION", "SERVER NOT FOUND", "NETWERKFOUT", "TIME-OUT",
        "FYSIEKE VERBINDING", "NETWERKNAAM", "TRANSPORTNIVEAU"
    };

    /// <summary>
    /// Set by HandleUnhandled when the error dialog returns a fatal result.
    /// </summary>
    public static bool FatalExit { get; internal set; }

    [DllImport("user32.dll")]
    private static extern uint GetGuiResources(IntPtr hProcess, uint uiFlags);
    /// <summary>
    /// Flags for GetGuiResources: 0 counts the process's GDI objects, 1 its USER objects.
    /// </summary>
    private const uint GR_GDIOBJECTS = 0;
    private const uint GR_USEROBJECTS = 1;

    /// <summary>
    /// Guards HandleUnhandled against opening a second error dialog while one is shown.
    /// </summary>
    private static bool _showing;

    private static ConnectedUser? User => (Application.Current as App)?.ConnectedUser;

    public static bool IsNetworkError(Exception ex)
    {
        // Walks the exception and each InnerException, so a network error wrapped in another
        // exception is still found. Empty messages are skipped.
        for (Exception? lEx = ex; lEx != null; lEx = lEx.InnerException)
        {
            string? lMessage = lEx.Message;
            if (String.IsNullOrEmpty(lMessage)) continue;
            lMessage = lMessage.ToUpperInvariant();
            if (NetworkErrorMarkers.Any(m => lMessage.Contains(m))) return true;
        }
        return false;
    }

    /// <summary>Running time of the application, e.g. "2 days 03:15:20".</summary>
    public static string RunningTime
    {
        get
        {
            // If the process start time cannot be read, the span stays zero and the result starts
            // with 0.
            TimeSpan lSpan = TimeSpan.Zero;
            try
            {
                using Process lProcess = Process.GetCurrentProcess();
                lSpan = DateTime.Now.Subtract(lProcess.StartTime);
            }
            catch { }
            return lSpan.Days + " " + T.Or("lblDays", "dagen").ToLower() + " " + lSpan.ToString(@"hh\:mm\:ss");
        }
    }

    public static bool HandleUnhandled(Exception ex)
    {
        if (ex == null) return false;
        // Network errors show the lost-connection window and return false, so they are never
        // treated as fatal.
        if (IsNetworkError(ex))
        {
            ConnectionGuard.ShowLost();
            ConnectionGuard.Test();
            return false;
        }

        // An error raised while the dialog is open returns false without showing a dialog.
        if (_showing) return false;
        _showing = true;
        try
        {
            // With no connected user, the texts are fixed English strings instead of lookups.
            bool lLoggedOut = User == null;
            string lTitle = lLoggedOut ? "Error" : T.Or("msgError", "Fout");
            string lMessage = lLoggedOut ? "The action Failed" : T.Or("msgActionFailed", "De actie is mislukt");
            string lSend = lLoggedOut ? "Send Error Report" : T.Or("lblSendErrorReport", "Foutrapport versturen");
            bool lSendReport;

            bool lFatal = ErrorWindow.Show(DialogOwner(), lTitle, lMessage, ex.Message, ex.ToString(), lSend, true, out lSendReport);
            if (lSendReport) SendClubError(ex);
            // The fatal flag is also kept in FatalExit so other code can read it after the dialog.
            if (lFatal) FatalExit = true;
            return lFatal;
        }
        catch (Exception popupEx)
        {
            DebugLog.Warn("error dialog: " + popupEx.Message, "Error");
            // If the error dialog itself fails, a plain message box shows the original message,
            // and the error is reported as not fatal.
            try { System.Windows.MessageBox.Show(ex.Message, "TorveNo", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error); }
            catch { }
            return false;
        }
        finally
        {
            _showing = false;
        }
    }

    public static void ShowError(Window? aOwner, Exception ex, string aTitle = "", string aExtraInfo = "")
    {
        if (ex == null) return;
        DebugLog.Warn((aTitle ?? String.Empty) + " " + ex.Message, "Error");

        // Business exceptions only show a warning. They are checked before the network markers, so
        // they never open the lost-connection window or offer a report.
        if (ex is BLException lBusiness)
        {
            // For an expired license the exception message is shown; other codes pass the code
            // name as both arguments of the lookup.
            if (lBusiness.ErrorCode == ReturnCodes.LicenseExpired)
                MessageDialog.Warn(aOwner ?? DialogOwner(), ex.Message, null);
            else
                MessageDialog.Warn(aOwner ?? DialogOwner(), T.Or(lBusiness.ErrorCode.ToString(), lBusiness.ErrorCode.ToString()), null);
            return;
        }

        if (IsNetworkError(ex))
        {
            ConnectionGuard.ShowLost();
            ConnectionGuard.Test();
            return;
        }

        bool lLoggedOut = User == null;
        string lTitle = !String.IsNullOrEmpty(aTitle) ? aTitle : (lLoggedOut ? "Error" : T.Or("msgError", "Fout"));
        string lMessage = lLoggedOut ? "The action Failed" : T.Or("msgActionFailed", "De actie is mislukt");
        string lSend = lLoggedOut ? "Send Error Report" : T.Or("lblSendErrorReport", "Foutrapport versturen");
        bool lSendReport;
        // Passes false where HandleUnhandled passes true, and ignores the result, so this path
        // never sets FatalExit.
        ErrorWindow.Show(aOwner ?? DialogOwner(), lTitle, lMessage, ex.Message, ex.ToString(), lSend, false, out lSendReport);
        if (lSendReport) SendClubError(ex, aExtraInfo);
    }

    /// <summary>Sends the full report plus a screenshot to support — no dialog.</summary>
    public static void SendClubError(Exception ex, string aExtraInfo = "")
    {
        string lMessage;
        // If building the report fails, the plain exception text is sent instead.
        try { lMessage = ErrorMessage(ex, aExtraInfo); }
        catch { lMessage = ex?.ToString() ?? "unknown error"; }
        ConnectedUser? lUser = User;
        // With no connected user nothing is sent.
        if (lUser == null) return;
        try
        {
            lUser.SendClubError(lMessage, Environment.MachineName, null);
        }
        catch (Exception storeEx)
        {
            SafeLog(storeEx);
        }
        // Storing the report and sending the screenshot are guarded separately, so a failure in
        // one does not stop the other.
        try { SendScreenshot(lUser, lMessage); }
        catch (Exception shotEx) { SafeLog(shotEx); }
    }

    /// <summary>Sends an error that has no .NET exception, e.g. a server error code.</summary>
    public static void SendClubError(string aMessage, string aExtraInfo = "")
    {
        ConnectedUser? lUser = User;
        if (lUser == null) return;
        try
        {
            // No screenshot is sent on this path; the message gets the same header as an exception
            // report.
            lUser.SendClubError(BuildErrorMessage(aMessage, null, null, null, aExtraInfo), Environment.MachineName, null);
        }
        catch (Exception storeEx)
        {
            SafeLog(storeEx);
        }
    }

    /// <summary>The message that is sent to support.</summary>
    public static string ErrorMessage(Exception ex, string aExtraInfo = "") =>
        BuildErrorMessage(ex?.Message, ex?.Source, ex?.StackTrace, ex as BLException, aExtraInfo);

    /// <summary>
    /// Builds a header of process, version, running time, connection, club, resource counts, memory
    /// and employee, then a separator and the error details. Each optional lookup is guarded, so
    /// one that fails only drops its own line.
    /// </summary>
    public static string BuildErrorMessage(string? aMessage, string? aSource, string? aStackTrace, BLException? aBusinessEx, string aExtraInfo)
    {
        StringBuilder lSb = new StringBuilder();

        // These stay zero if the process data cannot be read.
        int lGdi = 0, lUser = 0;
        long lPrivateMb = 0;
        try
        {
            using (Process lMe = Process.GetCurrentProcess())
            {
                lGdi = (int)GetGuiResources(lMe.Handle, GR_GDIOBJECTS);
                lUser = (int)GetGuiResources(lMe.Handle, GR_USEROBJECTS);
                // Whole megabytes by integer division: 157,286,400 bytes gives 150.
                lPrivateMb = lMe.PrivateMemorySize64 / 1024 / 1024;
            }
        }
        catch { }

        string lProcess = "TorveNo.exe";
        // Falls back to TorveNo.exe if the main module name is unavailable.
        try { lProcess = System.IO.Path.GetFileName(Process.GetCurrentProcess().MainModule?.FileName) ?? lProcess; } catch { }
        lSb.AppendLine("Application: " + lProcess + " (WPF)");
        lSb.AppendLine("Version: " + typeof(ErrorReporter).Assembly.GetName().Version);
        lSb.AppendLine("Running time: " + RunningTime);
        ConnectedUser? lUser2 = User;
        // Without a connected user, only the machine name is written as Client.
        if (lUser2 != null)
        {
            lSb.AppendLine("Database: " + lUser2.DatabaseName);
            lSb.AppendLine("Server: " + (lUser2.DatabaseServer ?? "").TrimEnd('\\').Trim());
            lSb.AppendLine("Client: " + lUser2.ComputerName);
            try
            {
                Club? lClub = lUser2.CurrentClub;
                if (lClub != null) lSb.AppendLine($"Club: {lClub.Description} [{lClub.Id}]");
            }
            catch { }
        }
        else
        {
            lSb.AppendLine("Client: " + Environment.MachineName);
        }
        lSb.AppendLine("GDI objects: " + lGdi);
        lSb.AppendLine("Userobjects: " + lUser);
        lSb.AppendLine("Memory: " + lPrivateMb + "MB private");
        lSb.AppendLine($"GC Memory: {GC.GetTotalMemory(false) / 1024 / 1024} MB");
        lSb.AppendLine($"Gen0: {GC.CollectionCount(0)} | Gen1: {GC.CollectionCount(1)} | Gen2: {GC.CollectionCount(2)}");
        try
        {
            Employee? lEmployee = lUser2?.CurrentEmployee;
            if (lEmployee != null && lEmployee.Id > 0) lSb.AppendLine($"Employee: {lEmployee.FullName} [{lEmployee.Id}]");
        }
        catch { }

        lSb.AppendLine("--------------------------------------------------------");

        if (!String.IsNullOrEmpty(aSource)) lSb.AppendLine("Source: " + aSource);
        lSb.AppendLine("Message: " + (aMessage ?? "-"));
        // Writes the code's number followed by its enum name.
        if (aBusinessEx != null) lSb.AppendLine($"BusinessException: {(int)aBusinessEx.ErrorCode} - {aBusinessEx.ErrorCode}");
        if (!String.IsNullOrEmpty(aExtraInfo)) lSb.AppendLine("Extra Info: " + aExtraInfo);
        if (!String.IsNullOrEmpty(aStackTrace))
        {
            lSb.AppendLine();
            lSb.AppendLine("StackTrace:");
            lSb.AppendLine(aStackTrace);
        }
        return lSb.ToString();
    }

    private static void SendScreenshot(ConnectedUser aUser, string aError)
    {
        // The virtual screen spans all monitors and its origin can be negative, so the copy starts
        // at its Location and lands at 0,0 in the bitmap.
        Rectangle lBounds = System.Windows.Forms.SystemInformation.VirtualScreen;
        if (lBounds.Width <= 0 || lBounds.Height <= 0) return;

        byte[] lPng;
        using (Bitmap lBitmap = new Bitmap(lBounds.Width, lBounds.Height))
        {
            using (Graphics lGraphics = Graphics.FromImage(lBitmap))
            {
                lGraphics.CopyFromScreen(lBounds.Location, System.Drawing.Point.Empty, lBounds.Size);
            }
            using (MemoryStream lStream = new MemoryStream())
            {
                // The capture is stored as JPEG bytes, matching the .jpg attachment name.
                lBitmap.Save(lStream, System.Drawing.Imaging.ImageFormat.Jpeg);
                lPng = lStream.ToArray();
            }
        }

        string lBody = aError;

        List<EmailAttachment> lAttachments = new List<EmailAttachment>
        {
            new EmailAttachment
            {
                FileName = String.Format("screenshot-{0:yyyyMMdd-HHmmss}.jpg", DateTime.Now),
                Content = lPng
            }
        };
        // Added to the user's outbox under ClubError, with the report text as body and the
        // screenshot as its only attachment.
        aUser.OutboxFactory.Add("ClubError", lBody, "support@vendor.example", ref lAttachments, aUser.ComputerName, false, 0, 0);
    }

    /// <summary>A failing logging must never make an error report fail with a second error.</summary>
    private static void SafeLog(Exception ex)
    {
        try { DebugLog.Warn("error report: " + ex.Message, "Error"); }
        catch { }
    }

    internal static Window? DialogOwner()
    {
        Application? lApp = System.Windows.Application.Current;
        if (lApp == null) return null;
        try
        {
            Window? lWindow = null;
            foreach (Window lWin in lApp.Windows)
            {
                if (!lWin.IsVisible || lWin.WindowState == WindowState.Minimized) continue;
                if (lWin is ConnectionLostWindow) continue;
                if (lWin.IsActive) return lWin;
                if (lWindow == null || lWin.ActualWidth * lWin.ActualHeight > lWindow.ActualWidth * lWindow.ActualHeight) lWindow = lWin;
            }
            if (lWindow != null) return lWindow;
            return lApp.MainWindow != null && lApp.MainWindow.IsVisible ? lApp.MainWindow : null;
        }
        catch
        {
            return null;
        }
    }
}
