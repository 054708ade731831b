/*
 * Builds a member's documents context menu and runs the actions behind its items. Fill adds
 * sections in order: HTML contract forms for the member's language, a form-maintenance entry,
 * files already saved for this member in the club's data subfolder (with print-all and
 * delete-all), then Word templates. Those templates come from the user's Documents collection
 * grouped into folders, or from the on-disk mailing folder when that collection is empty or
 * unreadable. OpenDocument and OpenTemplateFile fill a template through OfficeMerge and save it as
 * "<MemberId>_...", the pattern AddSavedDocuments, PrintAll and DeleteAll search for. Word and
 * Excel are driven as late-bound dynamic objects, and FinishWord prints and closes, closes, or
 * shows the filled result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;
using TorveNo.Helpers;

namespace TorveNo {
    internal static class MemberDocumentsMenu {

        /// <summary>
        /// Any exception from RecordMenu.Icon becomes null, so a missing icon leaves that one menu
        /// item without an image instead of aborting the whole menu build.
        /// </summary>
        private static FrameworkElement Pic(string aFile) {
            try {
                return RecordMenu.Icon(aFile);
            } catch {
                return null;
            }
        }


        /// <summary>
        /// A single underscore in a WPF menu header marks an access key, so underscores are doubled
        /// to show literally. A null click action attaches no handler, which is how folder items
        /// act only as submenu parents.
        /// </summary>
        private static MenuItem Item(string aHeader, string aIcon, Action aClick, string aTip = null) {
            var lItem = new MenuItem {
                Header = aHeader?.Replace("_", "__"),
                Icon = aIcon == null ? null : Pic(aIcon),
                ToolTip = aTip
            };
            if (aClick != null) {
                lItem.Click += (s, e) => aClick();
            }
            return lItem;
        }

        /// <summary>
        /// Root for both the per-club saved-documents folders and the mailing template folder.
        /// </summary>
        private static string StartupPath => ClientFolders.DataFolder;

        /// <summary>
        /// With no current club the empty string makes Path.Combine return the data folder itself,
        /// so saved documents then land directly in it.
        /// </summary>
        private static string SavedFolder(ConnectedUser aUser) {
            return Path.Combine(StartupPath, aUser.CurrentClub?.NameStripped ?? string.Empty);
        }

        /// <summary>
        /// No club gives 0, and in the ownership filters owner 0 means shared, so only shared forms
        /// and documents pass then.
        /// </summary>
        private static int ClubId(ConnectedUser aUser) {
            return aUser.CurrentClub?.Id ?? 0;
        }

        /// <summary>
        /// ".docx" is removed before ".doc" because the reverse would turn "report.docx" into
        /// "reportx". The whole name is lowercased too, e.g. "Intake_Letter.DOCX" becomes
        /// "intake_letter".
        /// </summary>
        private static string WithoutWordExtension(string aName) {
            return aName.ToLower().Replace(".docx", string.Empty).Replace(".doc", string.Empty);
        }

        /// <summary>
        /// A non-interactive caption built as a MenuItem: hit testing, focus and tab stops are off
        /// so it can't be clicked or keyboard-selected. The resource reference is dynamic, so the
        /// colour follows theme changes.
        /// </summary>
        private static MenuItem Section(string aText) {
            var lHeader = new TextBlock {
                Text = (aText ?? string.Empty).ToUpper(),
                FontSize = 11,
                FontWeight = FontWeights.Bold,
                Margin = new Thickness(0, 4, 0, 0)
            };
            lHeader.SetResourceReference(TextBlock.ForegroundProperty, "CardGridHeaderText");
            return new MenuItem {
                Header = lHeader,
                IsHitTestVisible = false,
                Focusable = false,
                IsTabStop = false
            };
        }

        /// <summary>
        /// Documenten-structuur: contracten (html-formulieren), beheer, de al voor dit lid gemaakte
        /// documenten, dan de Word-documenten (Type=1, in hun mappen en los).
        /// </summary>
        public static void Fill(ItemCollection aItems, Window aOwner, ConnectedUser aUser, Member aMember) {
            // ------------------------------------------------------------------ lidpersoon
            if (aMember != null) {
                aItems.Add(Section(T.Or("lblContracts", "Contracten")));
                try {
                    // The Cast throws if any element isn't an Html. That exception, like a failing
                    // GetHtmls, is caught below.
                    foreach (Html lHtml in aUser.Htmls.GetHtmls(aMember.LanguageId).Cast<Html>()) {
                        if (!lHtml.MemberContract) continue;
                        // Owner 0 is a form shared by all clubs; any other owner must equal the
                        // current club.
                        if (lHtml.OwnerId != 0 && lHtml.OwnerId != ClubId(aUser)) continue;
                        // Each click handler captures this iteration's form through its own local.
                        Html lHtmlItem = lHtml;
                        aItems.Add(Item(lHtml.HtmlId, "MemberView/contract.png",
                            () => OpenHtml(aOwner, aMember, lHtmlItem), lHtml.HtmlId));
                    }
                }
                catch (Exception lException) {
                    // A failure only drops the contract entries; the maintenance item and the rest
                    // of the menu are still added.
                    DebugLog.Warn("documenten: contracten: " + lException.Message, "Member");
                }
                // 'Aanmaak en beheer' opent het beheer van de formulieren
                aItems.Add(Item(T.Or("NodeMaintenance", "Aanmaak en beheer"), "Invoices/gear.png",
                    () => HtmlTemplateWindow.Open(aOwner, aUser),
                    T.Or("lblContracthtml", "Andere formulieren")));
            }

            // Stays 0 when there is no member or no saved file; it decides the trailing-separator
            // check at the end.
            int lMemberItems = 0;

            if (aMember != null) {
                // The separator, print-all and delete-all entries appear only when at least one
                // saved file was listed.
                lMemberItems = AddSavedDocuments(aItems, aOwner, aUser, aMember);
                if (lMemberItems > 0) {
                    aItems.Add(new Separator());
                    // ------------------------------------------------------------------ printen
                    aItems.Add(Item(T.Or("lblPrintAll", "Alles afdrukken"), "Invoices/printer2.png",
                        () => PrintAll(aOwner, aUser, aMember)));
                    // ------------------------------------------------------------------ verwijderen
                    MenuItem lRemoveAll = Item(T.Or("btnRemoveAll", "Alles verwijderen"), "Sales/delete2.png",
                        () => DeleteAll(aOwner, aUser, aMember),
                        T.Or("lblRemoveAllCopiesHelp", "Verwijdert de documenten die al voor dit lid gemaakt zijn"));
                    // The destructive entry gets a red foreground from the theme's dynamic
                    // resource.
                    lRemoveAll.SetResourceReference(Control.ForegroundProperty, "ChipRedText");
                    aItems.Add(lRemoveAll);
                }
            }

            // ---------------------------------------------------------------- Word (Type=1)
            aItems.Add(Section(T.Or("lblWordDocuments", "Word-documenten")));
            // Count taken right after the Word header, so the check further down can tell whether
            // anything was added beneath it.
            int lType1Items = aItems.Count;
            Documents lDocuments = null;
            try {
                // Reading Documents may throw; it is then treated like an empty collection and the
                // mailing folder is used instead.
                lDocuments = aUser.Documents;
            } catch (Exception lException) {
                DebugLog.Warn("documenten: " + lException.Message, "Member");
            }
            if (lDocuments != null && lDocuments.Count > 0) {
                int lClubId = ClubId(aUser);
                // Active documents of type Document that are shared (owner 0) or owned by the
                // current club.
                bool lType1(Document d) => d.Active && d.DocumentType == DocumentType.Document
                    && (d.OwnerId == 0 || d.OwnerId == lClubId);
                // Materialized once so each folder's filter does not enumerate the collection
                // again.
                var lAll = lDocuments.Cast<Document>().ToList();
                // eerst de mappen in lijstvolgorde, dan de loshangende documenten
                foreach (string lFolder in lDocuments.get_FolderList(lClubId)) {
                    var lFolderItem = Item(lFolder, "Invoices/folder.png", null);
                    // Null and empty folder names compare equal, so a document with a null Folder
                    // fits an empty folder name.
                    foreach (Document lDoc in lAll.Where(x => lType1(x) && (x.Folder ?? string.Empty) == (lFolder ?? string.Empty))) {
                        Document lDocument = lDoc;
                        lFolderItem.Items.Add(Item(lDoc.Description,
                            lDoc.AutoPrint > 0 ? "Invoices/printer2.png" : "Search/word.png",
                            () => OpenDocument(aOwner, aUser, aMember, lDocument)));
                    }
                    aItems.Add(lFolderItem);
                }
                // Loose documents are de-duplicated by exact, case-sensitive description; the
                // first one wins. Documents inside folders are not de-duplicated.
                var lAdded = new HashSet<string>(StringComparer.Ordinal);
                foreach (Document lDoc in lAll.Where(x => lType1(x) && (x.Folder ?? string.Empty).Length == 0)) {
                    if (!lAdded.Add(lDoc.Description ?? string.Empty)) continue;
                    Document lDocument = lDoc;
                    aItems.Add(Item(lDoc.Description,
                        lDoc.AutoPrint > 0 ? "Invoices/printer2.png" : "Search/word.png",
                        () => OpenDocument(aOwner, aUser, aMember, lDocument),
                        lDoc.Description));
                }
            } else {
                // bestandssjablonen uit de mailing-map
                AddMailingFolder(aItems, aOwner, aUser, aMember);
            }
            // Count unchanged means the header at index lType1Items - 1 has nothing under it,
            // which can happen on either branch, so it is removed.
            if (aItems.Count == lType1Items) {
                // het kopje is leeg: weghalen
                aItems.RemoveAt(lType1Items - 1);
            }

            if (lMemberItems == 0) {
                // helemaal geen documentenstructuur; de scheider weg
                if (aItems.Count > 0 && aItems[aItems.Count - 1] is Separator) {
                    aItems.RemoveAt(aItems.Count - 1);
                }
            }
        }

        /// <summary>
        /// De al voor dit lid gemaakte documenten in de documentenmap van de club.
        /// </summary>
        private static int AddSavedDocuments(ItemCollection aItems, Window aOwner, ConnectedUser aUser, Member aMember) {
            // Items are gathered first and added after the section header, so the header appears
            // only when at least one file matched. The return value is the number of files listed.
            string lFolder = SavedFolder(aUser);
            if (!Directory.Exists(lFolder)) return 0;
            var lDocs = new List<MenuItem>();
            // Tooltips carry this hint because OpenSavedDocument deletes the file when Ctrl is
            // held during the click.
            string lCtrlHelp = T.Or("lblCtrlClickRemoves", "Ctrl+klik = verwijderen");
            try {
                // "<MemberId>_*.doc*" covers .doc and .docx. The underscore right after the id
                // keeps member 4 from matching "42_welcome_1.doc".
                foreach (string lFile in Directory.GetFiles(lFolder, aMember.MemberId + "_*.doc*")) {
                    var lInfo = new FileInfo(lFile);
                    // Shown lowercased and without the Word extension; the tooltip keeps the real
                    // file name.
                    lDocs.Add(Item(WithoutWordExtension(lInfo.Name), "Search/word.png",
                        () => OpenSavedDocument(aOwner, lInfo.FullName), lInfo.Name + " · " + lCtrlHelp));
                }
                foreach (string lFile in Directory.GetFiles(lFolder, aMember.MemberId + "_*.pdf*")) {
                    var lInfo = new FileInfo(lFile);
                    lDocs.Add(Item(lInfo.Name.ToLower().Replace(".pdf", string.Empty), "Invoices/pdf.png",
                        () => OpenSavedDocument(aOwner, lInfo.FullName), lInfo.Name + " · " + lCtrlHelp));
                }
            }
            catch (Exception lException) {
                // Files gathered before an IO error are still listed, and the error is only
                // logged.
                DebugLog.Warn("documenten: bewaarde: " + lException.Message, "Member");
            }
            if (lDocs.Count == 0) return 0;
            aItems.Add(Section(T.Or("lblMadeForThisMember", "Al gemaakt voor dit lid")));
            foreach (MenuItem lItem in lDocs) {
                aItems.Add(lItem);
            }
            return lDocs.Count;
        }

        /// <summary>Openen, of met Ctrl verwijderen.</summary>
        private static void OpenSavedDocument(Window aOwner, string aFile) {
            try {
                // The file may have been removed since the menu was built; that case does nothing.
                if (!File.Exists(aFile)) return;
                // The Ctrl state is read at click time. With Ctrl held the file is deleted after
                // confirmation and never opened.
                if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control) {
                    if (MessageDialog.Ask(aOwner, T.Or("BTNREMOVE", "Verwijderen") + " " + aFile)) {
                        File.Delete(aFile);
                    }
                    return;
                }
                if (Path.GetExtension(aFile).ToLower() == ".pdf") {
                    // een kopie in de temp-map (het origineel niet claimen)
                    string lTemp = Path.ChangeExtension(Path.GetTempFileName(), ".pdf");
                    File.Copy(aFile, lTemp, true);
                    DebugLog.Info(lTemp, "Member");
                    OpenWithShell(aOwner, lTemp);
                    return;
                }
                // Word files are opened editable in place, in a new visible Word instance.
                dynamic lWord = OfficeMerge.CreateWord(aOwner);
                if (lWord == null) return;
                lWord.Documents.Open(aFile, ReadOnly: false);
                lWord.Visible = true;
            }
            catch (Exception lException) {
                MessageDialog.Warn(aOwner, lException.Message);
            }
        }

        private static void PrintAll(Window aOwner, ConnectedUser aUser, Member aMember) {
            // Each Word file gets its own hidden Word instance, printed and closed only after
            // OfficeMerge.WaitForPrinting returns, before the next file starts.
            string lFolder = SavedFolder(aUser);
            if (!Directory.Exists(lFolder)) return;
            try {
                using (new WaitCursor()) {
                    foreach (string lFile in Directory.GetFiles(lFolder, aMember.MemberId + "_*.doc*")) {
                        dynamic lWord = OfficeMerge.CreateWord(aOwner);
                        // A null Word ends the whole method, so no PDFs are printed either.
                        if (lWord == null) return;
                        lWord.Documents.Open(lFile, ReadOnly: false);
                        lWord.Visible = false;
                        lWord.ActiveDocument.PrintOut();
                        OfficeMerge.WaitForPrinting(lWord);
                        OfficeMerge.CloseWord(lWord);
                    }
                    // PDF's: de pdf-bestanden van het lid
                    foreach (string lFile in Directory.GetFiles(lFolder, aMember.MemberId + "_*.pdf")) {
                        // PrintPdf logs its own errors, so one failing PDF does not stop the
                        // others or show a dialog.
                        PrintPdf(lFile);
                    }
                }
            }
            catch (Exception lException) {
                MessageDialog.Warn(aOwner, lException.Message);
            }
        }

        /// <summary>PDF naar de standaardprinter sturen.</summary>
        private static void PrintPdf(string aFile) {
            try {
                // The shell "Print" verb hands the file to the application registered for printing
                // PDFs. It starts minimized, with the file's drive root as working directory.
                var lInfo = new System.Diagnostics.ProcessStartInfo(aFile) {
                    Verb = "Print",
                    UseShellExecute = true,
                    WindowStyle = System.Diagnostics.ProcessWindowStyle.Minimized,
                    WorkingDirectory = Path.GetPathRoot(aFile)
                };
                // The process handle is disposed at once without waiting, so printing continues on
                // its own. A null result from Process.Start is allowed in a using statement.
                using (System.Diagnostics.Process.Start(lInfo)) { }
            }
            catch (Exception lException) {
                DebugLog.Warn("pdf afdrukken: " + lException.Message, "Member");
            }
        }

        private static void DeleteAll(Window aOwner, ConnectedUser aUser, Member aMember) {
            string lFolder = SavedFolder(aUser);
            if (!Directory.Exists(lFolder)) return;
            // One confirmation covers every file. An error stops the remaining deletions, and
            // files already deleted stay deleted.
            if (!MessageDialog.Ask(aOwner, T.Or("BTNREMOVE", "Verwijderen") + " ?")) return;
            try {
                foreach (string lFile in Directory.GetFiles(lFolder, aMember.MemberId + "_*.doc*")) {
                    File.Delete(lFile);
                }
                foreach (string lFile in Directory.GetFiles(lFolder, aMember.MemberId + "_*.pdf")) {
                    File.Delete(lFile);
                }
            }
            catch (Exception lException) {
                MessageDialog.Warn(aOwner, lException.Message);
            }
        }

        private static void OpenHtml(Window aOwner, Member aMember, Html aHtml) {
            try {
                // OpenWithShell reports its own failures, so this catch mainly covers
                // Member.DocumentUrl throwing.
                OpenWithShell(aOwner, aMember.DocumentUrl(aHtml.HtmlId));
            }
            catch (Exception lException) {
                MessageDialog.Warn(aOwner, lException.Message);
            }
        }

        /// <summary>Een bestand of adres met de shell openen.</summary>
        private static void OpenWithShell(Window aOwner, string aPath) {
            try {
                // UseShellExecute lets a document path or a URL open in its associated application
                // rather than being run as an executable.
                var lInfo = new System.Diagnostics.ProcessStartInfo(aPath) { UseShellExecute = true };
                using (System.Diagnostics.Process.Start(lInfo)) { }
            }
            catch (Exception lException) {
                MessageDialog.Warn(aOwner, lException.Message);
            }
        }

        /// <summary>
        /// Een documentensjabloon (Type=1) openen en invullen met het lid; de autoprint-instelling
        /// van het document bepaalt het afdrukken.
        /// </summary>
        private static void OpenDocument(Window aOwner, ConnectedUser aUser, Member aMember, Document aDocument) {
            if (aMember == null) return;
            dynamic lWord = null;
            try {
                DebugLog.Info("lToolStripDoc_Click, Type document", "Member");
                // The template's bytes are stored on the Document; without them the click only
                // logs.
                byte[] lData = aDocument.DocumentObject;
                if (lData == null) {
                    DebugLog.Warn(aDocument.Description + " has no document attached", "Member");
                    return;
                }
                string lTemp = Path.ChangeExtension(Path.GetTempFileName(), ".doc");
                // The target is cleared first so WriteAllBytes starts from nothing; a failing
                // delete is ignored.
                try { File.Delete(lTemp); } catch { }
                File.WriteAllBytes(lTemp, lData);
                if (!File.Exists(lTemp)) return;
                lWord = OfficeMerge.CreateWord(aOwner);
                if (lWord == null) return;
                // Word stays hidden while FillWord merges the member into the temp copy, under a
                // wait cursor.
                lWord.Visible = false;
                using (new WaitCursor()) {
                    OfficeMerge.FillWord(lWord, lTemp, aMember, aUser, aOwner, false,
                        string.Empty, string.Empty, false, "");
                }
                // automatisch opslaan onder documents\<clubnaam> (als de clubparameter '-1' is: nooit)
                string lFolder = SavedFolder(aUser);
                if (!Directory.Exists(lFolder)) Directory.CreateDirectory(lFolder);
                int lNum = 1;
                // For member 42 and Filename "Welcome.docx", the ".doc" part is replaced, giving
                // "42_Welcome_1.docx".
                string lName = aMember.MemberId + "_" + (aDocument.Filename ?? string.Empty).Replace(".doc", "_1.doc");
                // If "42_Welcome_1.docx" exists, "_1.doc" becomes "_2.doc" and so on. The loop
                // stops once the counter passes 100, leaving the name at "_101" whether or not
                // that file exists.
                while (File.Exists(Path.Combine(lFolder, lName))) {
                    lNum++;
                    lName = lName.Replace("_" + (lNum - 1) + ".doc", "_" + lNum + ".doc");
                    if (lNum > 100) break;
                }
                string lSaveCopy;
                try {
                    // A missing parameter or a failing lookup both give empty, which means the
                    // copy is saved.
                    lSaveCopy = aUser.GetParameterValue("member_save_copy_documents", ClubId(aUser)) ?? string.Empty;
                } catch {
                    lSaveCopy = string.Empty;
                }
                // Only the exact value "-1" skips the automatic save.
                if (lSaveCopy != "-1") {
                    try {
                        // A failed save is only logged; printing or showing the document still
                        // follows.
                        lWord.ActiveDocument.SaveAs(Path.Combine(lFolder, lName));
                    } catch (Exception lException) {
                        DebugLog.Warn("documenten: opslaan: " + lException.Message, "Member");
                    }
                }
                // AutoPrint is used as the number of copies. The "copy" test in FinishWord is
                // applied to the temp path here.
                FinishWord(ref lWord, aDocument.AutoPrint, lTemp);
            }
            catch (Exception lException) {
                MessageDialog.Warn(aOwner, lException.Message);
                // After an error Word is made visible, so the partly filled document is not left
                // in a hidden instance.
                ShowWord(lWord);
            }
        }

        /// <summary>
        /// Een sjabloon uit de mailing-map invullen en in Word openen. Het sjabloon blijft zelf onaangeroerd.
        /// </summary>
        private static void OpenTemplateFile(Window aOwner, ConnectedUser aUser, Member aMember, string aFile, string aName) {
            if (aMember == null || !File.Exists(aFile)) return;
            dynamic lWord = null;
            try {
                lWord = OfficeMerge.CreateWord(aOwner);
                if (lWord == null) return;
                lWord.Visible = false;
                using (new WaitCursor()) {
                    // The template is filled directly from its own path in a hidden Word, and the
                    // result is saved under a new name.
                    OfficeMerge.FillWord(lWord, aFile, aMember, aUser, aOwner, false, string.Empty, string.Empty, false, "");
                }
                // automatisch opslaan onder documents\<clubnaam>
                string lFolder = SavedFolder(aUser);
                if (!Directory.Exists(lFolder)) Directory.CreateDirectory(lFolder);
                int lNum = 1;
                // The name keeps the template's extension. For member 42, template "intake" and a
                // .docx file it is "42_intake_1.docx"; existing names count up as "_2", "_3", with
                // no upper limit.
                string lExtension = aFile.ToLower().EndsWith(".docx") ? ".docx" : ".doc";
                string lName = aMember.MemberId + "_" + aName + "_" + lNum + lExtension;
                while (File.Exists(Path.Combine(lFolder, lName))) {
                    lNum++;
                    lName = lName.Replace("_" + (lNum - 1) + ".doc", "_" + lNum + ".doc");
                }
                try {
                    lWord.ActiveDocument.SaveAs(Path.Combine(lFolder, lName));
                } catch (Exception lException) {
                    DebugLog.Warn("Error saving: " + lException.Message, "Member");
                }
                string lLower = aFile.ToLower();
                // The whole lowercased path is tested, folder names included.
                // "...\mailing\contract print 2x.docx" gives 2, "...\print\a.doc" gives 1, and a
                // path without "print" gives 0.
                int lPrints = lLower.Contains("print") ? (lLower.Contains("x2") || lLower.Contains("x 2") || lLower.Contains("2x") ? 2 : 1) : 0;
                // The template path is passed, so a "copy" in its path closes Word without showing
                // it.
                FinishWord(ref lWord, lPrints, aFile);
            }
            catch (Exception lException) {
                MessageDialog.Warn(aOwner, lException.Message);
                ShowWord(lWord);
            }
        }

        /// <summary>'print' in de bestandsnaam: afdrukken (x2/2x/x 2 = dubbel), erna sluiten;
        /// 'copy' in de bestandsnaam: afsluiten; anders openen in Word.</summary>
        private static void FinishWord(ref dynamic aWord, int aPrints, string aFilename) {
            // Prints aPrints times, waits via OfficeMerge, closes, and clears the caller's
            // variable through ref. The caller's catch then won't try to show a closed instance.
            if (aPrints > 0) {
                for (int i = 1; i <= aPrints; i++) {
                    aWord.ActiveDocument.PrintOut();
                }
                OfficeMerge.WaitForPrinting(aWord);
                OfficeMerge.CloseWord(aWord);
                aWord = null;
            } else if (aFilename.ToLower().Contains("copy")) {
                OfficeMerge.CloseWord(aWord);
                aWord = null;
            }
            // Only shows Word when neither branch closed it.
            ShowWord(aWord);
        }

        private static void ShowWord(dynamic aWord) {
            // Null means Word was closed or never created. Any error setting Visible is ignored.
            if (aWord == null) return;
            try {
                aWord.Visible = true;
            } catch {
            }
        }

        /// <summary>
        /// Alle voorgedefinieerde/op maat gemaakte sjablonen in de mailing-map: losse rtf- en
        /// doc/docx-bestanden, en per submap de doc/docx-bestanden.
        /// </summary>
        private static void AddMailingFolder(ItemCollection aItems, Window aOwner, ConnectedUser aUser, Member aMember) {
            string lFolder = Path.Combine(StartupPath, "mailing");
            if (!Directory.Exists(lFolder)) return;
            // One dictionary keyed by display name serves loose files and subfolders. A subfolder
            // named like a loose template reuses that template's item as its parent, and its
            // documents become children of that item.
            var lAdded = new Dictionary<string, MenuItem>(StringComparer.Ordinal);
            try {
                // eerst de losse sjablonen in de map mailing
                foreach (string lFile in Directory.GetFiles(lFolder)) {
                    string lLower = lFile.ToLower();
                    var lInfo = new FileInfo(lFile);
                    // Files ending in "_temp.rtf" are the ones OpenRtf writes into this folder, so
                    // they are never listed as templates.
                    if (lLower.EndsWith(".rtf") && !lLower.EndsWith("_temp.rtf")) {
                        // The .rtf name keeps its case, and the Replace is case-sensitive, so
                        // "Intro.RTF" is listed as "Intro.RTF".
                        string lName = lInfo.Name.Replace(".rtf", string.Empty);
                        // The first file with a given name wins; Directory.GetFiles does not
                        // guarantee any order.
                        if (lAdded.ContainsKey(lName)) continue;
                        var lItem = Item(lName, "Search/word.png",
                            () => OpenRtf(aOwner, aMember, lInfo.FullName, lName), lInfo.Name);
                        lAdded[lName] = lItem;
                        aItems.Add(lItem);
                        continue;
                    }
                    if (lLower.EndsWith(".doc") || lLower.EndsWith(".docx")) {
                        if (lLower.EndsWith("_temp.doc") || lLower.EndsWith("_temp.docx")) continue;
                        // Word names are lowercased, so "Letter.doc" and "letter.docx" collide and
                        // only the first found is listed.
                        string lName = WithoutWordExtension(lInfo.Name);
                        if (lAdded.ContainsKey(lName)) continue;
                        // The printer icon uses the same "print" test on the full path that
                        // OpenTemplateFile uses to decide printing.
                        var lItem = Item(lName, lLower.Contains("print") ? "Invoices/printer2.png" : "Search/word.png",
                            () => OpenTemplateFile(aOwner, aUser, aMember, lInfo.FullName, lName), lInfo.Name);
                        lAdded[lName] = lItem;
                        aItems.Add(lItem);
                    }
                }
                // dan de mappen
                foreach (string lSubFolder in Directory.GetDirectories(lFolder)) {
                    var lDirInfo = new DirectoryInfo(lSubFolder);
                    MenuItem lParent;
                    if (!lAdded.TryGetValue(lDirInfo.Name, out lParent)) {
                        lParent = Item(lDirInfo.Name, "Invoices/folder.png", null);
                        lAdded[lDirInfo.Name] = lParent;
                        aItems.Add(lParent);
                    }
                    // Duplicates are only suppressed within one subfolder.
                    var lAddedDocs = new HashSet<string>(StringComparer.Ordinal);
                    foreach (string lFile in Directory.GetFiles(lSubFolder)) {
                        string lLower = lFile.ToLower();
                        if (!(lLower.EndsWith(".doc") || lLower.EndsWith(".docx"))) continue;
                        if (lLower.EndsWith("_temp.doc") || lLower.EndsWith("_temp.docx")) continue;
                        var lInfo = new FileInfo(lFile);
                        string lName = WithoutWordExtension(lInfo.Name);
                        if (!lAddedDocs.Add(lName)) continue;
                        var lItem = Item(lName, lLower.Contains("print") ? "Invoices/printer2.png" : "Search/word.png",
                            () => OpenTemplateFile(aOwner, aUser, aMember, lInfo.FullName, lName), lInfo.Name);
                        lParent.Items.Add(lItem);
                    }
                }
            }
            catch (Exception lException) {
                // An exception stops the scan, and items already added stay in the menu.
                DebugLog.Warn("documenten: mailing: " + lException.Message, "Member");
            }
        }

        /// <summary>Een .rtf-sjabloon: tekst naar een temp-bestand met de ledeninformatie, in Word openen.</summary>
        private static void OpenRtf(Window aOwner, Member aMember, string aFile, string aName) {
            if (aMember == null || !File.Exists(aFile)) return;
            try {
                // Member fields are replaced in the raw RTF text, and the template file itself is
                // never written.
                string lText = aMember.ReplaceWithMemberInfo(File.ReadAllText(aFile), null, null);
                // Ticks make each temp name distinct, and the "_temp.rtf" suffix keeps
                // AddMailingFolder from listing it. The writer is closed before Word opens the
                // file.
                string lTemp = Path.Combine(StartupPath, "mailing", aName + DateTime.Now.Ticks + "_temp.rtf");
                using (var lStream = new StreamWriter(lTemp)) {
                    lStream.WriteLine(lText);
                }
                dynamic lWord = OfficeMerge.CreateWord(aOwner);
                if (lWord == null) return;
                // Word is made visible and OfficeMerge.DoEvents is called before the file is
                // opened.
                lWord.Visible = true;
                OfficeMerge.DoEvents();
                lWord.Documents.Open(lTemp);
            }
            catch (Exception lException) {
                MessageDialog.Warn(aOwner, lException.Message);
            }
        }

        /// <summary>
        /// Een 'fittest'-sjabloon: in Excel invullen met de test en de vorige test van het lid.
        /// </summary>
        public static void OpenFitTestTemplate(Window aOwner, Member aMember, string aFile, MemberTest aTest, MemberTest aPrevious) {
            // The previous test may be null; only the member, the current test and the file's
            // existence are checked.
            if (aMember == null || aTest == null || !File.Exists(aFile)) return;
            dynamic lExcel = null;
            try {
                lExcel = OfficeMerge.CreateExcel(aOwner);
                if (lExcel == null) return;
                lExcel.Visible = false;
                using (new WaitCursor()) {
                    OfficeMerge.FillExcel(lExcel, aFile, aMember, aTest, aPrevious);
                }
                string lLower = aFile.ToLower();
                if (lLower.Contains("print")) {
                    // Same rule as for Word: "print" anywhere in the lowercased path prints once,
                    // and "x2", "x 2" or "2x" prints twice.
                    int lPrints = lLower.Contains("x2") || lLower.Contains("x 2") || lLower.Contains("2x") ? 2 : 1;
                    for (int i = 1; i <= lPrints; i++) {
                        lExcel.ActiveWorkbook.PrintOut();
                    }
                    // The workbook is closed without saving and Excel quits, each in its own try,
                    // so a failing Close still lets Quit run.
                    try { lExcel.ActiveWorkbook.Close(false); } catch { }
                    try { lExcel.Quit(); } catch { }
                    lExcel = null;
                } else if (lLower.Contains("copy")) {
                    try { lExcel.ActiveWorkbook.Close(false); } catch { }
                    try { lExcel.Quit(); } catch { }
                    lExcel = null;
                }
                // Excel is shown only when neither the print nor the copy branch closed it.
                if (lExcel != null) {
                    lExcel.Visible = true;
                }
            }
            catch (Exception lException) {
                MessageDialog.Warn(aOwner, lException.Message);
                if (lExcel != null) {
                    try { lExcel.Visible = true; } catch { }
                }
            }
        }

        /// <summary>Een eenvoudige wachtcursor.</summary>
        private sealed class WaitCursor : IDisposable {
            /// <summary>
            /// Keeps the previous override cursor so Dispose restores it, letting nested wait
            /// cursors unwind to the outer state; the using blocks restore it even on exceptions.
            /// </summary>
            private readonly System.Windows.Input.Cursor _old;

            public WaitCursor() {
                _old = System.Windows.Input.Mouse.OverrideCursor;
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            }

            public void Dispose() {
                System.Windows.Input.Mouse.OverrideCursor = _old;
            }
        }
    }
}
