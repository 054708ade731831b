/*
 * Builds a member's attachments context menu and handles adding, opening and saving back
 * attachment files. Menu wires each item's click to AddWithDialog, AddPicture, the management
 * window or Open. Add reads files from disk, checks each against a size limit taken from a club
 * parameter, and passes the bytes to the member's attachment collection. Open writes an attachment
 * to the temp folder and starts it through the shell. A background task then waits for that
 * process to exit, after which WriteBack runs on the UI thread and updates the stored attachment
 * only when the file's bytes differ.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;
using Microsoft.Win32;

namespace TorveNo
{
    /// <summary>
    /// Bijlagen van een lid: het contextmenu, toevoegen (bestand kiezen), foto
    /// nemen, openen/bewerken en wijzigingen terugschrijven.
    /// </summary>
    internal static class MemberAttachmentFiles
    {
        // ------------------------------------------------------------ menu

        /// <summary>MenuItem 'bijlagen (n)' met submenu's per map.</summary>
        public static MenuItem Menu(Window aOwner, ConnectedUser aUser, Member aMember, Action<string> aNotAvailable)
        {
            // When the member is null or reading the attachments throws, the count stays 0 and
            // lAttachments stays null, so the header shows no count and the method returns after
            // the root item.
            int lCount = 0;
            MemberAttachments lAttachments = null;
            try
            {
                if (aMember != null)
                {
                    lAttachments = aMember.Attachments;
                    lCount = lAttachments.Count;
                }
            }
            catch (Exception ex) { DebugLog.Warn("bijlagen: lezen: " + ex.Message, "Member"); }

            // The count is appended only when it is above zero, so three attachments give the
            // caption followed by " (3)".
            var lRoot = new MenuItem
            {
                Header = T.Or("lblAttachmentsCaption", "Bijlagen") + (lCount > 0 ? $" ({lCount})" : string.Empty),
                IsEnabled = aMember != null,
                Icon = Pic("MemberDocuments/paperclip32.png")
            };
            // Without a member or attachment collection the root is returned with no sub-items,
            // and it is disabled when the member is null.
            if (aMember == null || lAttachments == null) return lRoot;

            var lAdd = new MenuItem { Header = T.Or("btnadd", "Toevoegen"), Icon = Pic("Sales/add2.png") };
            // Passing true lets images picked from this menu exceed the size limit that Add
            // enforces.
            lAdd.Click += (s, e) => AddWithDialog(aOwner, aUser, aMember, true);
            lRoot.Items.Add(lAdd);

            var lPhoto = new MenuItem { Header = T.Or("BTNTAKEPICTURE", "Foto nemen"), Icon = Pic("PosArticles/Camera.png") };
            lPhoto.Click += (s, e) => AddPicture(aOwner, aUser, aMember);
            lRoot.Items.Add(lPhoto);

            var lManage = new MenuItem { Header = T.Or("NodeMaintenance", "Beheer"), Icon = Pic("Invoices/folder.png") };
            lManage.Click += (s, e) => MemberAttachmentWindow.Open(aOwner, aUser, aMember);
            lRoot.Items.Add(lManage);

            // A failing enumeration is treated as an empty list, so only the three action items
            // are shown.
            List<MemberAttachment> lAll;
            try { lAll = lAttachments.ToList(); }
            catch { lAll = new List<MemberAttachment>(); }
            if (lAll.Count == 0) return lRoot;
            lRoot.Items.Add(new Separator());

            List<string> lFolders;
            try { lFolders = lAttachments.FolderList; }
            catch { lFolders = new List<string>(); }
            // Each folder gets one submenu filled with the attachments whose Folder matches it,
            // where a null folder compares as an empty string.
            foreach (string lFolder in lFolders)
            {
                var lFolderMenu = new MenuItem { Header = lFolder, Icon = Pic("Invoices/folder.png") };
                foreach (MemberAttachment lAttachment in lAll.Where(x => (x.Folder ?? string.Empty) == (lFolder ?? string.Empty)))
                    lFolderMenu.Items.Add(FileItem(aOwner, aUser, aMember, lAttachment));
                lRoot.Items.Add(lFolderMenu);
            }
            // Attachments without a folder go directly under the root. lSeen keeps only the first
            // of each filename, compared case-sensitively, so two root attachments named "a.pdf"
            // give one item.
            var lSeen = new HashSet<string>(StringComparer.Ordinal);
            foreach (MemberAttachment lAttachment in lAll.Where(x => (x.Folder ?? string.Empty).Length == 0))
            {
                // BMP attachments are converted before the duplicate check, so the converted name
                // is the one that is checked and shown.
                ConvertBmp(lAttachment);
                if (lSeen.Add(lAttachment.Filename)) lRoot.Items.Add(FileItem(aOwner, aUser, aMember, lAttachment));
            }
            return lRoot;
        }

        private static MenuItem FileItem(Window aOwner, ConnectedUser aUser, Member aMember, MemberAttachment aAttachment)
        {
            string lName = aAttachment.Filename;
            var lItem = new MenuItem { Header = lName, ToolTip = lName, Icon = Pic(IconFor(lName)) };
            lItem.Click += (s, e) => Open(aOwner, aUser, aMember, aAttachment);
            return lItem;
        }

        private static string IconFor(string aFilename)
        {
            // The checks run on the upper-cased full name and the first match wins.
            // "notes.txt.pdf" gets the PDF icon, and because ".DOC" is matched with Contains,
            // "report.docx" gets the Word icon.
            string lExt = (aFilename ?? string.Empty).ToUpper();
            if (lExt.EndsWith(".PDF")) return "Invoices/pdf.png";
            if (lExt.Contains(".DOC")) return "Search/word.png";
            if (lExt.EndsWith(".PNG") || lExt.EndsWith(".GIF") || lExt.EndsWith(".JPG") || lExt.EndsWith(".BMP") || lExt.EndsWith(".TIF"))
                return "MemberDocuments/paint.png";
            if (lExt.Contains(".TXT") || lExt.EndsWith(".CSS") || lExt.EndsWith(".JSON") || lExt.EndsWith(".CONFIG"))
                return "MemberDocuments/notepad.png";
            return "MemberDocuments/paperclip32.png";
        }

        /// <summary>BMP-bijlagen worden omgezet naar JPEG en bewaard.</summary>
        private static void ConvertBmp(MemberAttachment aAttachment)
        {
            // The test is case-insensitive, and names that do not end in .bmp are left untouched.
            if (!(aAttachment.Filename ?? string.Empty).ToUpper().EndsWith(".BMP")) return;
            try
            {
                using (var lMS = new MemoryStream(aAttachment.Attachment))
                using (var lBitmap = new Bitmap(lMS))
                using (var lOut = new MemoryStream())
                {
                    lBitmap.Save(lOut, ImageFormat.Jpeg);
                    // ".jpg" is appended and then ".BMP" is removed in three casings, so
                    // "scan.bmp" becomes "scan.bmp.jpg" and then "scan.jpg". Errors are logged
                    // rather than rethrown, so menu building continues.
                    aAttachment.Filename = (aAttachment.Filename + ".jpg").Replace(".BMP", "").Replace(".bmp", "").Replace(".Bmp", "");
                    aAttachment.Attachment = lOut.ToArray();
                    aAttachment.Update();
                }
            }
            catch (Exception ex) { DebugLog.Warn("bijlagen: bmp naar jpg: " + ex.Message, "Member"); }
        }

        private static FrameworkElement Pic(string aPath)
        {
            // A missing icon yields null, and the menu item is then shown without an icon.
            try { return RecordMenu.Icon(aPath); }
            catch { return null; }
        }

        // ------------------------------------------------------------ toevoegen

        /// <summary>Camera-foto toevoegen als bijlage (jpg).</summary>
        public static bool AddPicture(Window aOwner, ConnectedUser aUser, Member aMember)
        {
            if (aMember == null) return false;
            // A null bitmap means no picture was taken; the using block disposes the bitmap once
            // its bytes have been extracted.
            using (Bitmap lPicture = TakePictureWindow.Take(aOwner))
            {
                if (lPicture == null) return false;
                try
                {
                    // The photo is encoded as JPEG bytes and passed through ResizeImage with 2028
                    // by 2028 bounds. It is stored under a name built from aUser.Now with the
                    // current employee's full name, or an empty name if there is no employee.
                    byte[] lBytes = ClubUtilities.ResizeImage(ClubUtilities.ImageToBytes(lPicture, ImageFormat.Jpeg), 2028, 2028, ImageFormat.Jpeg);
                    aMember.Attachments.AddAttachment(lBytes, $"Camera_{aUser.Now:ddMMyyy_HHmmss}.jpg",
                        aUser.CurrentEmployee?.FullName ?? string.Empty, "");
                    return true;
                }
                catch (Exception ex) { DebugLog.Warn("bijlagen: foto: " + ex.Message, "Member"); MessageDialog.Warn(aOwner, ex.Message); return false; }
            }
        }

        /// <summary>Bestanden toevoegen via open-dialog; aImagesExempt bepaalt of afbeeldingen de maximale grootte mogen overschrijden.</summary>
        public static bool AddWithDialog(Window aOwner, ConnectedUser aUser, Member aMember, bool aImagesExempt)
        {
            // Multiselect allows several files, and cancelling returns false without changing
            // anything.
            var lDialog = new OpenFileDialog { Filter = "All files|*.*", FilterIndex = 1, Multiselect = true };
            if (lDialog.ShowDialog(aOwner) != true) return false;
            return Add(aOwner, aUser, aMember, lDialog.FileNames, aImagesExempt);
        }

        public static bool Add(Window aOwner, ConnectedUser aUser, Member aMember, IEnumerable<string> aFiles, bool aImagesExempt)
        {
            bool lChanged = false;
            // The previous override cursor is saved so that the finally block restores it on every
            // exit path.
            Cursor lCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                int lMaxKb = MaxLengthKb(aUser);
                string lName = aUser.CurrentEmployee?.FullName ?? string.Empty;
                foreach (string lPath in aFiles)
                {
                    byte[] lBytes;
                    // A read failure stops the loop and returns whether earlier files were added;
                    // files already added stay added.
                    try { lBytes = File.ReadAllBytes(lPath); }
                    catch (Exception ex) { Mouse.OverrideCursor = lCursor; MessageDialog.Warn(aOwner, ex.Message); return lChanged; }
                    string lExtension = Path.GetExtension(lPath).ToLower();
                    // The exemption applies only when the caller allows it and the lower-cased
                    // extension is bmp, jpg, jpeg or png, so .gif and .tif files are still
                    // checked.
                    bool lImagesExempt = aImagesExempt && (lExtension == ".bmp" || lExtension == ".jpg" || lExtension == ".jpeg" || lExtension == ".png");
                    // The limit is KB times 1000, so with the default of 1024 any file over
                    // 1,024,000 bytes is skipped. The cursor is released while the warning is
                    // shown, and the loop then carries on with the next file.
                    if (lBytes.Length > lMaxKb * 1000 && !lImagesExempt)
                    {
                        Mouse.OverrideCursor = lCursor;
                        MessageDialog.Warn(aOwner, $"File {lPath} to large (>{lMaxKb} KB)");
                        Mouse.OverrideCursor = Cursors.Wait;
                        continue;
                    }
                    // The attachment is stored under the file name without its directory.
                    aMember.Attachments.AddAttachment(lBytes, Path.GetFileName(lPath), lName, "");
                    lChanged = true;
                }
            }
            catch (Exception ex) { DebugLog.Warn("bijlagen: toevoegen: " + ex, "Member"); Mouse.OverrideCursor = lCursor; MessageDialog.Warn(aOwner, ex.Message); }
            finally { Mouse.OverrideCursor = lCursor; }
            // Returns true when at least one file was added.
            return lChanged;
        }

        private static int MaxLengthKb(ConnectedUser aUser)
        {
            string lValue;
            // The parameter is looked up for the current club's id, or 0 when there is no club,
            // and a failed lookup counts as empty.
            try { lValue = aUser.GetParameterValue("memberattachment_maxlength_kb", aUser.CurrentClub?.Id ?? 0) ?? string.Empty; }
            catch { lValue = string.Empty; }
            // The comma is replaced by a dot, so "1,5" parses as 1.5 and rounds to 2. Empty or
            // unparseable values fall back to 1024.
            if (double.TryParse(lValue.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out double lKb))
                return (int)Math.Round(lKb);
            return 1024;
        }

        // ------------------------------------------------------------ openen / terugschrijven

        /// <summary>Bestand extern openen en bij afsluiten detecteren of het gewijzigd is.</summary>
        public static void Open(Window aOwner, ConnectedUser aUser, Member aMember, MemberAttachment aAttachment)
        {
            if (aAttachment == null || aMember == null) return;
            string lFilename = aAttachment.Filename;
            byte[] lBytes;
            try { lBytes = aAttachment.Attachment; }
            catch (Exception ex) { MessageDialog.Warn(aOwner, ex.Message); return; }
            if (lBytes == null) return;
            // The temp path uses the stored filename, so attachments with the same name share one
            // temp file.
            string lPath = Path.Combine(Path.GetTempPath(), lFilename);
            Process lProcess;
            try
            {
                File.WriteAllBytes(lPath, lBytes);
                // Shell execution lets the system pick the program by extension. Process.Start can
                // return null when no new process is started, and in that case no write-back
                // happens.
                lProcess = Process.Start(new ProcessStartInfo(lPath) { UseShellExecute = true });
            }
            catch (Exception ex) { DebugLog.Warn($"bijlagen: openen {lPath}: " + ex.Message, "Member"); MessageDialog.Warn(aOwner, "Unable to open " + lFilename); return; }
            if (lProcess == null) return;

            // The id is captured so that write-back looks the attachment up again in the member's
            // current collection.
            int lId = aAttachment.Id;
            // The scheduler is captured on the calling UI thread so that the continuation, which
            // shows dialogs and sets Mouse.OverrideCursor, runs back on that thread.
            var lScheduler = TaskScheduler.FromCurrentSynchronizationContext();
            // WaitForExit runs off the UI thread, and its exceptions are swallowed so the
            // continuation still runs.
            Task.Run(() => { try { lProcess.WaitForExit(); } catch { } })
                .ContinueWith(t =>
                {
                    lProcess.Dispose();
                    // The owner is passed only while it is still loaded; otherwise the dialogs get
                    // a null owner.
                    WriteBack(aOwner != null && aOwner.IsLoaded ? aOwner : null, aMember, lId, lPath, aAttachment);
                }, lScheduler);
        }

        /// <summary>Wijzigingen in het geopende bestand terugschrijven.</summary>
        public static bool WriteBack(Window aOwner, Member aMember, int aId, string aPath, MemberAttachment aFallback = null)
        {
            byte[] lBytes;
            try { lBytes = File.ReadAllBytes(aPath); }
            catch (Exception ex) { MessageDialog.Warn(aOwner, ex.Message); return false; }
            Cursor lCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                MemberAttachment lTarget = null;
                // A failed lookup counts as not found, and the attachment object from Open is used
                // instead.
                try { lTarget = aMember.Attachments.FindAttachmentById(aId); }
                catch { }
                if (lTarget == null) lTarget = aFallback;
                if (lTarget == null) return false;
                // The bytes are compared element by element; identical content returns false with
                // no update and no message.
                if (StructuralComparisons.StructuralEqualityComparer.Equals(lBytes, lTarget.Attachment)) return false;
                lTarget.Attachment = lBytes;
                // The filename is set to the temp file's name, which was built from the stored
                // filename in Open.
                lTarget.Filename = new FileInfo(aPath).Name;
                lTarget.Update();
                // The cursor is restored before the info dialog so that the dialog does not show
                // the wait cursor; finally restores it again.
                Mouse.OverrideCursor = lCursor;
                MessageDialog.Info(aOwner, T.Get("lbldatachanged"));
                return true;
            }
            catch (Exception ex) { DebugLog.Warn("bijlagen: terugschrijven: " + ex, "Member"); Mouse.OverrideCursor = lCursor; MessageDialog.Warn(aOwner, ex.Message); return false; }
            finally { Mouse.OverrideCursor = lCursor; }
        }
    }
}
