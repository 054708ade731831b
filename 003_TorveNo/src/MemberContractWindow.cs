/*
 * A WPF dialog that shows whether a member subscription has a stored contract and lets staff open,
 * add, replace or remove a scanned PDF, or have the member sign at the desk or remotely. Open
 * builds the window from a pay sequence, shows it modally and returns Changed. The constructor
 * calls Build to create the controls kept in fields, then Fill to set the tablet link and password
 * and call SetButtons. SetButtons reads the contract through Contract and passes the values to
 * Present, which sets the header, the file block and which buttons are visible or enabled. Add and
 * remove change the stored contract through the MemberSubscription and then call SetButtons again;
 * Cloud Sign closes the window at once, while SMS and e-mail close it unless the send call reports
 * failure.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using MahApps.Metro.IconPacks;
using Microsoft.Win32;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// Het contract van een inschrijving. De contractperiode komt uit de inschrijvingssoort.
    /// </summary>
    internal sealed class MemberContractWindow : ConfigWindow
    {
        /// <summary>
        /// Set to true only after an insert or delete returns without an exception, and never
        /// reset, so a later failed action leaves it true. Open reads it after the dialog closes.
        /// </summary>
        public bool Changed { get; private set; }

        /// <summary>Opent het contract; geeft terug of het gewijzigd werd.</summary>
        public static bool Open(Window aOwner, ConnectedUser aUser, int aPaySequence, Member aMember = null)
        {
            // A pay sequence of zero or less opens no window and reports no change.
            if (aPaySequence <= 0) return false;
            MemberContractWindow lWindow;
            // Loading the subscription or building the window can throw; the error is logged and
            // shown, and Open reports no change.
            try { lWindow = new MemberContractWindow(aOwner, aUser, new MemberSubscription(aUser, aPaySequence, aMember)); }
            catch (Exception ex) { DebugLog.Warn("contract: openen: " + ex.Message, "Member"); MessageDialog.Warn(aOwner, ex.Message); return false; }
            // ShowDialog blocks until the window closes, so Changed already reflects every action
            // taken in it.
            lWindow.ShowDialog();
            return lWindow.Changed;
        }

        private readonly ConnectedUser _user;
        private readonly MemberSubscription _sub;
        private readonly string _baseUrl;
        private MemberHeader _header;
        private PackIconLucide _fileIcon;
        private TextBlock _fileTitle, _fileSub;
        private Button _open, _replace, _add, _remove, _cloudSign, _sms, _email, _browser;
        private TextBlock _password;
        private Run _tabletText;

        private MemberContractWindow(Window aOwner, ConnectedUser aUser, MemberSubscription aSub)
        {
            _user = aUser;
            // Keeps a new MemberSubscription built from the Id and Member of the one passed in,
            // not the passed instance itself.
            _sub = new MemberSubscription(aUser, aSub.Id, aSub.Member);
            // Must follow the assignment of _user, because ClubId reads it. A null result or an
            // exception leaves an empty string; Fill and SetButtons test this for length.
            try { _baseUrl = aUser.GetBaseUrlCore(ClubId, true) ?? string.Empty; }
            catch { _baseUrl = string.Empty; }
            Owner = aOwner;
            // Without an owner the window has nothing to centre on, so it opens in the middle of
            // the screen.
            if (aOwner == null) WindowStartupLocation = WindowStartupLocation.CenterScreen;
            string lMemberName = string.Empty;
            // If reading the member's name fails, the title is built with an empty name.
            try { lMemberName = _sub.Member?.FullName ?? string.Empty; } catch { }
            Title = MemberHeader.WindowTitle(T.Or("lblcontract", "Contract"), lMemberName);
            Width = 780;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            try { Icon = AppIcons.Source("Invoices/pdf.png"); } catch { }
            // Build must run before Fill: Fill writes to _tabletText and _password, and SetButtons
            // writes to the buttons, all of which Build creates.
            Build();
            Fill();
            PreviewKeyDown += (s, e) =>
            {
                // The key is marked handled so Escape closes only this window and goes no further.
                if (e.Key == System.Windows.Input.Key.Escape) { e.Handled = true; Close(); }
            };
        }

        /// <summary>
        /// Yields 0 when no club is selected, which then appears as ClubId=0 in the tablet URL if
        /// several clubs are active.
        /// </summary>
        private int ClubId { get { return _user.CurrentClub?.Id ?? 0; } }
        private Employee Emp { get { return _user.CurrentEmployee; } }

        /// <summary>
        /// Returns an empty string for a missing value or any exception, so callers can just check
        /// Length.
        /// </summary>
        private string Param(string aName)
        {
            try { return _user.GetParameterValue(aName, ClubId) ?? string.Empty; } catch { return string.Empty; }
        }

        /// <summary>Bovenaan het contract met Openen/Vervangen/Toevoegen/Verwijderen; daaronder
        /// 'Laten tekenen' op de tablet of op afstand (cloud / sms / e-mail). De voettekst sluit het venster.</summary>
        private void Build()
        {
            CommandBar = DocDialogUi.Bar(DocDialogUi.Plain(T.Or("btnClose", "Sluiten"), Close));
            StackPanel lRoot = new StackPanel();
            // Created empty; Present fills in the name, member number and subtext.
            _header = DocDialogUi.Header(string.Empty, 0);
            lRoot.Children.Add(_header);

            // het contract zelf: bestaat het nog niet, dan is het een bestand toevoegen
            Grid lFile = new Grid();
            // Three columns: the icon at its own width, the name block taking the rest, the action
            // buttons at their own width.
            lFile.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            lFile.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            lFile.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            _fileIcon = DocDialogUi.Icon(PackIconLucideKind.FileText, 28);
            _fileIcon.Margin = new Thickness(0, 0, 14, 0);
            lFile.Children.Add(_fileIcon);
            StackPanel lName = new StackPanel { VerticalAlignment = VerticalAlignment.Center };
            _fileTitle = DocDialogUi.Title(string.Empty, 13.5);
            _fileSub = DocDialogUi.Muted(string.Empty, 12.5);
            _fileSub.Margin = new Thickness(0, 2, 0, 0);
            lName.Children.Add(_fileTitle);
            lName.Children.Add(_fileSub);
            Grid.SetColumn(lName, 1);
            lFile.Children.Add(lName);
            _open = DocDialogUi.Plain(T.Or("lblopen", "Openen"), OpenContract);
            _replace = DocDialogUi.Plain(T.Or("lblReplaceCaption", "Vervangen"), ReplaceContract);
            _add = DocDialogUi.Plain(T.Or("btnAdd", "Toevoegen"), AddContract, PackIconLucideKind.FilePlus);
            _add.ToolTip = T.Or("lblContractPdfHelp", "Een gescand contract (pdf, max. 1 MB)");
            _remove = DocDialogUi.Danger(T.Or("btnRemove", "Verwijderen"), RemoveContract);
            _remove.Margin = new Thickness(0);
            // All four buttons sit in one bar; Present shows either Add alone or Open, Replace and
            // Remove.
            StackPanel lActions = DocDialogUi.Bar(_open, _replace, _add, _remove);
            lActions.VerticalAlignment = VerticalAlignment.Center;
            lActions.Margin = new Thickness(12, 0, 0, 0);
            Grid.SetColumn(lActions, 2);
            lFile.Children.Add(lActions);
            lRoot.Children.Add(DocDialogUi.Tile(lFile, new Thickness(16, 14, 16, 14)));

            TextBlock lSignTitle = DocDialogUi.Title(T.Or("lblLetSign", "Laten tekenen"), 13);
            lSignTitle.Margin = new Thickness(0, 20, 0, 10);
            lRoot.Children.Add(lSignTitle);
            Grid lGrid = new Grid();
            lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(12) });
            lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            // op een tablet aan de balie: link + paswoord
            StackPanel lTablet = new StackPanel();
            lTablet.Children.Add(TileHead(PackIconLucideKind.Tablet, T.Or("lblSignAtDesk", "Op de tablet aan de balie")));
            lTablet.Children.Add(Spaced(DocDialogUi.Muted(T.Or("lblSignAtDeskHelp", "Open de link op de tablet en geef het paswoord."), 12.5), 4));
            // het adres is een klik-webadres, geen vrij stuk tekst
            Border lLinkBox = new Border
            {
                BorderThickness = new Thickness(1), CornerRadius = new CornerRadius(4),
                Padding = new Thickness(8, 6, 8, 6), Margin = new Thickness(0, 10, 0, 0)
            };
            // Resource references rather than fixed brushes, so the colours come from the named
            // theme resources.
            lLinkBox.SetResourceReference(Border.BorderBrushProperty, "CardGridBorder");
            lLinkBox.SetResourceReference(Border.BackgroundProperty, "CardGridHeader");
            Hyperlink lLink = new Hyperlink { TextDecorations = null };
            lLink.SetResourceReference(TextElement.ForegroundProperty, "CardGridLink");
            _tabletText = new Run();
            lLink.Inlines.Add(_tabletText);
            // Opens whatever URL Fill put in the Run, which is the plain tablet address without a
            // member-specific part.
            lLink.Click += (s, e) => OpenUrl(_tabletText.Text);
            TextBlock lLinkText = new TextBlock { FontSize = 12, TextTrimming = TextTrimming.CharacterEllipsis };
            lLinkText.Inlines.Add(lLink);
            lLinkBox.Child = lLinkText;
            lTablet.Children.Add(lLinkBox);
            // With LastChildFill off, the browser button docks right and the label and password
            // stay left at their own width.
            DockPanel lPass = new DockPanel { Margin = new Thickness(0, 10, 0, 0), LastChildFill = false };
            // te openen in de browser
            _browser = DocDialogUi.Plain(T.Or("lblOpenUrlCaption", "Openen in browser"), () => OpenUrl(GetUrl()), PackIconLucideKind.ExternalLink);
            _browser.Margin = new Thickness(0);
            DockPanel.SetDock(_browser, Dock.Right);
            lPass.Children.Add(_browser);
            TextBlock lPassLabel = DocDialogUi.Muted(T.Or("lblpassword", "Paswoord"), 12.5);
            lPassLabel.VerticalAlignment = VerticalAlignment.Center;
            lPass.Children.Add(lPassLabel);
            _password = new TextBlock { FontSize = 18, FontWeight = FontWeights.Bold, Margin = new Thickness(8, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center };
            _password.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
            lPass.Children.Add(_password);
            lTablet.Children.Add(lPass);
            lGrid.Children.Add(DocDialogUi.Tile(lTablet, new Thickness(16, 14, 16, 14)));

            // op afstand: stuur het lid de link
            StackPanel lRemote = new StackPanel();
            lRemote.Children.Add(TileHead(PackIconLucideKind.Send, T.Or("lblSignRemote", "Op afstand")));
            lRemote.Children.Add(Spaced(DocDialogUi.Muted(T.Or("lblSignRemoteHelp", "Stuur het lid de link om zelf te tekenen."), 12.5), 4));
            _cloudSign = DocDialogUi.Plain(T.Or("lblCloudSignCaption", "Cloud Sign"), CloudSign);
            _sms = DocDialogUi.Plain(T.Or("btnSMS", "SMS"), SendSms);
            _email = DocDialogUi.Plain(T.Or("lblEmailCaption", "E-mail"), SendEmail);
            StackPanel lSend = DocDialogUi.Bar(_cloudSign, _sms, _email);
            lSend.Margin = new Thickness(0, 12, 0, 0);
            lRemote.Children.Add(lSend);
            Border lRemoteTile = DocDialogUi.Tile(lRemote, new Thickness(16, 14, 16, 14));
            // Column 2 is the right tile; column 1 is only the 12-pixel gap between the two tiles.
            Grid.SetColumn(lRemoteTile, 2);
            lGrid.Children.Add(lRemoteTile);

            lRoot.Children.Add(lGrid);
            lRoot.Children.Add(DocDialogUi.Help(T.Or("lblSignActionsClose", "Cloud Sign, SMS en E-mail sluiten dit venster.")));
            Content = lRoot;
        }

        private static UIElement TileHead(PackIconLucideKind aKind, string aText)
        {
            StackPanel lPanel = new StackPanel { Orientation = Orientation.Horizontal };
            PackIconLucide lIcon = DocDialogUi.Icon(aKind, 16);
            lIcon.Margin = new Thickness(0, 0, 8, 0);
            lPanel.Children.Add(lIcon);
            lPanel.Children.Add(DocDialogUi.Title(aText, 13.5));
            return lPanel;
        }

        /// <summary>
        /// Replaces the element's whole margin, not only the top.
        /// </summary>
        private static FrameworkElement Spaced(FrameworkElement aElement, double aTop)
        {
            aElement.Margin = new Thickness(0, aTop, 0, 0);
            return aElement;
        }

        /// <summary>
        /// Any read error is logged and returns null, so a failed read is shown the same as having
        /// no contract.
        /// </summary>
        private MemberContract Contract()
        {
            try { return _sub.Contract(); }
            catch (Exception ex) { DebugLog.Warn("contract: lezen: " + ex.Message, "Member"); return null; }
        }

        private void Fill()
        {
            string lPassword = Param("web_functions_password");
            // A dash is shown when no password is configured, so the password field is never
            // blank.
            if (lPassword.Length == 0) lPassword = "-";
            // The club parameter wins over the base URL; trailing slashes are trimmed so exactly
            // one slash comes before registration/contract. If both are empty the result is just
            // "/registration/contract".
            string lUrl = Param("web_contractbaseurl").Length > 0
                ? Param("web_contractbaseurl").TrimEnd('/') + "/registration/contract"
                : _baseUrl.TrimEnd('/') + "/registration/contract";
            int lClubs = 0;
            try { lClubs = _user.Clubs.ActiveCount; } catch { }
            // Only with more than one active club is the club added, e.g. club 7 gives
            // "…/registration/contract?ClubId=7". If the count cannot be read it stays 0 and no
            // query is added.
            if (lClubs > 1) lUrl = lUrl + "?ClubId=" + ClubId.ToString();
            _tabletText.Text = lUrl;
            _password.Text = lPassword;

            SetButtons();
        }

        /// <summary>Het bovenste blok: het contract zelf (naam, soort en periode) of het
        /// bestand dat nog ontbreekt; de knoppen openen, vervangen en tekenen.</summary>
        private void SetButtons()
        {
            // Rereads the contract on every call, so the view follows the stored state after add
            // or remove.
            MemberContract lContract = Contract();
            bool lHasContract = lContract != null;
            DateTime lBegin, lEnd;
            if (lContract != null)
            {
                lBegin = lContract.StartDate;
                lEnd = lContract.EndDate;
            }
            else
            {
                // de periode komt uit de inschrijvingssoort
                lBegin = _sub.BeginDate;
                // The end date starts equal to the begin date and stays so if neither rule below
                // applies or if calculating it throws.
                lEnd = lBegin;
                try
                {
                    // A subscription type with a contract period decides the end date; otherwise
                    // the subscription's own end date is used when it has one.
                    if (_sub.Subscription?.HasContractPeriod == true) lEnd = _sub.Subscription.CalculateContractEndDate(lBegin);
                    else if (_sub.EndDate != null) lEnd = _sub.EndDate.Value;
                }
                catch (Exception ex) { DebugLog.Warn("contract: einddatum: " + ex.Message, "Member"); }
            }
            string lName = string.Empty, lType = string.Empty;
            int lMemberId = 0;
            try { lName = _sub.Member?.FullName ?? string.Empty; lMemberId = _sub.MemberId; } catch { }
            try { lType = _sub.Subscription?.Description ?? string.Empty; } catch { }
            // Signing is offered only while there is no contract and at least one base address is
            // configured; the tablet link and browser button are not affected.
            bool lCanSign = !lHasContract && (_baseUrl.Length > 0 || Param("web_contractbaseurl").Length > 0);
            // The contract's own fields are read only when it exists, so a null contract is never
            // dereferenced.
            Present(lName, lMemberId, lType, lBegin, lEnd, lHasContract,
                lHasContract ? new DateTime?(lContract.CreatedOn) : null,
                lHasContract ? lContract.CreatedBy : null,
                lHasContract ? lContract.Id : 0, lCanSign);
        }

        private void Present(string aName, int aMemberId, string aType, DateTime aBegin, DateTime aEnd,
                             bool aHasContract, DateTime? aCreatedOn, string aCreatedBy, int aContractId, bool aCanSign)
        {
            _header.FullName = aName;
            _header.MemberId = aMemberId;
            List<string> lParts = new List<string>();
            // A member number of 0 is left out. For member 42 with type "Jaar" the subtext reads
            // "Lid nr. 42 · Jaar · begin – end", using the short date format.
            if (aMemberId > 0) lParts.Add(T.Or("lblMemberNrShort", "Lid nr.") + " " + aMemberId.ToString());
            if (!string.IsNullOrWhiteSpace(aType)) lParts.Add(aType);
            lParts.Add(aBegin.ToShortDateString() + " – " + aEnd.ToShortDateString());
            _header.SubText = string.Join(" · ", lParts);

            if (aHasContract)
            {
                _fileIcon.Kind = PackIconLucideKind.FileCheck;
                _fileTitle.Text = T.Or("lblSignedContract", "Getekend contract");
                string lBy = string.IsNullOrWhiteSpace(aCreatedBy) ? string.Empty : " · " + aCreatedBy;
                _fileSub.Text = (aCreatedOn.HasValue ? aCreatedOn.Value.ToShortDateString() : string.Empty) + lBy;
                _fileSub.ToolTip = T.Or("lblcontract", "Contract") + " " + aContractId.ToString();
            }
            else
            {
                _fileIcon.Kind = PackIconLucideKind.FileWarning;
                _fileTitle.Text = T.Or("lblnocontractfound", "Geen contract gevonden");
                _fileSub.Text = T.Or("lblNoContractHelp", "Laat het lid tekenen, of voeg een gescand contract toe (pdf, max. 1 MB).");
                _fileSub.ToolTip = null;
            }

            _open.Visibility = aHasContract ? Visibility.Visible : Visibility.Collapsed;
            // Replace and Remove follow Open's visibility; Add gets the opposite, so exactly one
            // of the two button sets is shown.
            _replace.Visibility = _open.Visibility;
            _remove.Visibility = _open.Visibility;
            _add.Visibility = aHasContract ? Visibility.Collapsed : Visibility.Visible;
            _add.Margin = new Thickness(0);
            _cloudSign.IsEnabled = aCanSign;
            _sms.IsEnabled = aCanSign;
            _email.IsEnabled = aCanSign;
        }

        private void OpenContract()
        {
            MemberContract lContract = Contract();
            if (lContract?.Content == null) return;
            // The file name holds the contract id and eight hex characters of a new Guid, so each
            // open writes a separate temp file; this code does not delete it.
            string lPath = Path.Combine(Path.GetTempPath(), "contract_" + lContract.Id.ToString() + "_" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".pdf");
            try
            {
                File.WriteAllBytes(lPath, lContract.Content);
                ProcessStartInfo lInfo = new ProcessStartInfo(lPath) { UseShellExecute = true };
                // The Process handle is disposed at once; the viewer started by the shell keeps
                // running.
                using (Process.Start(lInfo)) { }
            }
            catch (Exception ex)
            {
                DebugLog.Warn("contract: openen " + lPath + ": " + ex.Message, "Member");
                MessageDialog.Warn(this, "Unable to open " + lPath);
            }
        }

        private void ReplaceContract()
        {
            // After confirming, cancelling the file dialog in AddContract changes nothing.
            if (!MessageDialog.Ask(this, T.Or("msgReplaceContract", "Het getekende contract vervangen door een ander pdf-bestand?"))) return;
            AddContract();
        }

        private void AddContract()
        {
            OpenFileDialog lDialog = new OpenFileDialog { Filter = "*.pdf|*.pdf", Multiselect = false };
            if (lDialog.ShowDialog(this) != true) return;
            try
            {
                FileInfo lFileInfo = new FileInfo(lDialog.FileName);
                // The limit is 1,024,000 bytes; a file of exactly that size is accepted. Returning
                // here, like cancelling the dialog, skips the SetButtons refresh.
                if (lFileInfo.Length > 1024000)
                {
                    MessageDialog.Warn(this, "File is to large (> 1MB)!");
                    return;
                }
                // The end date always comes from the subscription type's calculation, even when
                // SetButtons showed a different period; any exception here or in the insert is
                // logged and shown, and Changed stays as it was.
                DateTime lEnd = _sub.Subscription.CalculateContractEndDate(_sub.BeginDate);
                _sub.InsertContract(_sub.BeginDate, lEnd, Emp?.FullName ?? string.Empty,
                    File.ReadAllBytes(lDialog.FileName), lFileInfo.Name);
                Changed = true;
            }
            catch (Exception ex) { DebugLog.Warn("contract: toevoegen: " + ex, "Member"); MessageDialog.Warn(this, ex.Message); }
            // Runs after both success and failure, so the view matches what was actually stored.
            SetButtons();
        }

        private void RemoveContract()
        {
            if (!MessageDialog.Ask(this, T.Get("msgAskDelRecords"))) return;
            try
            {
                // Changed is set only if the delete returns without an exception.
                _sub.DeleteContract();
                Changed = true;
            }
            catch (Exception ex) { DebugLog.Warn("contract: verwijderen: " + ex, "Member"); MessageDialog.Warn(this, ex.Message); }
            SetButtons();
        }

        private void CloudSign()
        {
            // The task is discarded and not awaited; the window closes straight away, and errors
            // are only logged by SignalTabletAsync.
            _ = SignalTabletAsync(_sub, ClubId, Emp);
            Close();
        }

        /// <summary>
        /// Uses only its parameters and no window state, so it can finish after the window has
        /// closed.
        /// </summary>
        private static async Task SignalTabletAsync(MemberSubscription aSub, int aClubId, Employee aEmployee)
        {
            try { await aSub.SendSignalRContract(aClubId, aEmployee); }
            catch (Exception ex) { DebugLog.Warn("contract: cloud sign: " + ex.Message, "Member"); }
        }

        private void SendSms()
        {
            try
            {
                string lMessage;
                // Without a current employee the id sent is 0. When the call returns false, its
                // message is used as a translation key and the window stays open; an exception is
                // shown and the window still closes.
                if (!_sub.SendContractSignSms(Emp?.Id ?? 0, out lMessage)) { MessageDialog.Warn(this, T.Get(lMessage)); return; }
            }
            catch (Exception ex) { DebugLog.Warn("contract: sms: " + ex.Message, "Member"); MessageDialog.Warn(this, ex.Message); }
            Close();
        }

        private void SendEmail()
        {
            try
            {
                string lMessage;
                // Same flow as SendSms: false keeps the window open with the translated message,
                // while an exception is shown and then the window closes.
                if (!_sub.SendContractSignMail(Emp?.Id ?? 0, out lMessage)) { MessageDialog.Warn(this, T.Get(lMessage)); return; }
            }
            catch (Exception ex) { DebugLog.Warn("contract: e-mail: " + ex.Message, "Member"); MessageDialog.Warn(this, ex.Message); }
            Close();
        }

        private string GetUrl()
        {
            // Unlike the tablet link, this address is built by the subscription for the current
            // employee, or employee id 0 if none is selected.
            return _sub.ContractSignUrl(Emp?.Id ?? 0);
        }

        private void OpenUrl(string aUrl)
        {
            // A blank address does nothing.
            if (string.IsNullOrWhiteSpace(aUrl)) return;
            try
            {
                ProcessStartInfo lInfo = new ProcessStartInfo(aUrl) { UseShellExecute = true };
                // UseShellExecute lets the system's default handler open the address.
                using (Process.Start(lInfo)) { }
            }
            catch (Exception ex) { DebugLog.Warn("contract: url " + aUrl + ": " + ex.Message, "Member"); MessageDialog.Warn(this, ex.Message); }
        }
    }
}
