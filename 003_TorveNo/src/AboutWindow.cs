/*
 * Shows a modal about dialog for the signed-in user. The header holds a version line, and the body
 * holds a coloured license bar and a grid of cards for connection, workstation, database storage
 * and, when any device is configured or reported, peripherals. The constructor builds only the
 * fixed frame. Fill builds the cards when the window loads, and ConnectionBlock must run before
 * WorkstationBlock because it sets the workstation id that the latter displays. A 30-second timer
 * keeps the uptime text current while the window is open and is stopped on close. The footer
 * copies a plain-text summary to the clipboard, built from the same sources, and nearly every data
 * read is wrapped so that a failing source only drops its own lines.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;
using MahApps.Metro.IconPacks;
using TorveNoApp = TorveNo.App;

namespace TorveNo
{
    /// <summary>
    /// Window built entirely in code on top of CardWindow. The constructor is private, so it is
    /// only created through ShowFor.
    /// </summary>
    internal sealed class AboutWindow : CardWindow
    {
        /// <summary>
        /// Supplies the club, database details, connection and parameters. Most reads through it
        /// sit inside try blocks because any of them may throw.
        /// </summary>
        private readonly ConnectedUser _user;
        /// <summary>
        /// Taken from the running App and null when Application.Current is not TorveNoApp, which is
        /// why every use goes through ?. or a null check.
        /// </summary>
        private readonly ClientSettings _settings;
        /// <summary>
        /// Refreshes only _uptime. It is started at the end of Fill and stopped when the window
        /// closes.
        /// </summary>
        private readonly DispatcherTimer _timer = new() { Interval = TimeSpan.FromSeconds(30) };

        /// <summary>
        /// Kept as a field so ShowLicense can recolour or collapse it after construction, including
        /// after the license window has been closed.
        /// </summary>
        private readonly Border _licenseBar = new()
        {
            CornerRadius = new CornerRadius(10),
            BorderThickness = new Thickness(1),
            Padding = new Thickness(14, 10, 14, 10),
            Margin = new Thickness(0, 0, 0, 16),
        };
        private readonly TextBlock _licenseText = new() { FontSize = 13.0, VerticalAlignment = VerticalAlignment.Center, TextWrapping = TextWrapping.Wrap };
        private readonly PackIconLucide _licenseIcon = new() { Width = 16, Height = 16, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 0, 10, 0) };
        /// <summary>
        /// Has three columns: two equal card columns separated by a fixed 14-pixel gutter in column
        /// 1. Fill places cards only in columns 0 and 2.
        /// </summary>
        private readonly Grid _blocks = new();
        /// <summary>
        /// Created once and reused across refills, so the timer keeps updating the same TextBlock
        /// that WorkstationBlock puts into its card.
        /// </summary>
        private readonly TextBlock _uptime = Value(string.Empty);
        /// <summary>
        /// Stays empty until the support text has been copied, then shows the confirmation next to
        /// the copy button.
        /// </summary>
        private readonly TextBlock _copied = new() { FontSize = 12.0, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(10, 0, 0, 0) };
        /// <summary>
        /// Set by ConnectionBlock from the open connection. It stays empty when that connection
        /// fails, and WorkstationBlock then falls back to the machine name.
        /// </summary>
        private string _workstationId = string.Empty;

        /// <summary>
        /// Builds only the static frame: header logo, license bar, the empty card grid and the
        /// footer. No data is read here; Loaded triggers Fill, so database and device queries run
        /// once the window is shown.
        /// </summary>
        private AboutWindow(Window aOwner, ConnectedUser aUser) : base(aOwner, "TorveNo", VersionLine(), null, 52, 52, 760)
        {
            _user = aUser;
            _settings = (Application.Current as TorveNoApp)?.ClientSettings;
            Title = T.Get("ttlAbout", "TorveNo");

            UseCardDialogStyle();

            Image logo = new()
            {
                Source = Png("CP_BLUE.png"),
                Stretch = Stretch.Uniform,
            };
            RenderOptions.SetBitmapScalingMode(logo, BitmapScalingMode.HighQuality);
            SetHeaderTile(logo, true);

            StackPanel content = new();
            content.Children.Add(BuildLicenseBar());

            _blocks.ColumnDefinitions.Add(new ColumnDefinition());
            _blocks.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(14) });
            _blocks.ColumnDefinitions.Add(new ColumnDefinition());
            content.Children.Add(_blocks);

            Body = content;
            FooterBand = BuildFooter();

            // The handler only resets the uptime text, so a tick costs one process query and no
            // card rebuild.
            _timer.Tick += (_, _) => _uptime.Text = Uptime();
            Closed += (_, _) => _timer.Stop();
            Loaded += (_, _) => Fill();
        }

        /// <summary>
        /// Opens the dialog modally; ShowDialog returns only when the window is closed.
        /// </summary>
        public static void ShowFor(Window aOwner, ConnectedUser aUser)
        {
            new AboutWindow(aOwner, aUser).ShowDialog();
        }

        private static string VersionLine()
        {
            // GetEntryAssembly can return null when no managed entry point started the process, so
            // the executing assembly is used instead.
            Assembly lAssembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            string lLine = $"{T.Or("lblVersion", "Versie")} {lAssembly.GetName().Version}";
            string lStamp = BuildStamp(lAssembly.Location);
            if (lStamp.Length > 0)
            {
                lLine += $" · {lStamp}";
            }
            AssemblyCopyrightAttribute? lCopyright = (AssemblyCopyrightAttribute?)Attribute.GetCustomAttribute(lAssembly, typeof(AssemblyCopyrightAttribute));
            if (!string.IsNullOrEmpty(lCopyright?.Copyright))
            {
                lLine += $" · {lCopyright.Copyright}";
            }
            return lLine;
        }

        /// <summary>
        /// Returns the link time read from the PE header of the file at aPath, falling back to the
        /// file's last write time, formatted as day/month/year hour:minute. Any failure, such as a
        /// missing or unreadable file, yields an empty string, which VersionLine simply leaves out.
        /// </summary>
        private static string BuildStamp(string aPath)
        {
            try
            {
                DateTime lWhen = File.GetLastWriteTime(aPath);
                // 512 bytes cover the DOS header and usually the start of the PE header. A PE
                // header placed further in fails the bounds check below, and the write time is
                // kept.
                byte[] lHeader = new byte[512];
                using (FileStream lStream = new(aPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    lStream.Read(lHeader, 0, lHeader.Length);
                }
                // Offset 60 of the DOS header holds the file offset of the PE signature. The COFF
                // TimeDateStamp lies 8 bytes after it, hence the +12 bound for a four-byte read.
                int lPe = BitConverter.ToInt32(lHeader, 60);
                if (lPe > 0 && lPe + 12 <= lHeader.Length)
                {
                    // TimeDateStamp counts seconds since the Unix epoch in UTC. It is converted to
                    // local time to match File.GetLastWriteTime.
                    DateTime lLinked = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(BitConverter.ToInt32(lHeader, lPe + 8)).ToLocalTime();
                    // Values outside this window are not taken as link times, so the file's last
                    // write time stays in effect.
                    if (lLinked > new DateTime(2015, 1, 1) && lLinked < DateTime.Now.AddDays(1))
                    {
                        lWhen = lLinked;
                    }
                }
                // In a custom format, '/' is replaced by the current culture's date separator.
                return lWhen.ToString("dd/MM/yyyy HH:mm");
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The icon is docked left and the link right. _licenseText is added last, so the DockPanel
        /// gives it the remaining width between them.
        /// </summary>
        private UIElement BuildLicenseBar()
        {
            DockPanel lPanel = new();
            DockPanel.SetDock(_licenseIcon, Dock.Left);
            lPanel.Children.Add(_licenseIcon);
            TextBlock lLink = new() { FontSize = 13.0, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(12, 0, 0, 0) };
            Hyperlink lOpen = new(new Run(T.Or("MNULICENSE", "Gebruiksrecht") + " ›")) { TextDecorations = null, Cursor = Cursors.Hand };
            lOpen.SetResourceReference(TextElement.ForegroundProperty, "Accent");
            // ShowLicense runs again after LicenseWindow.ShowFor returns, so the bar shows the
            // club's license date as it stands then.
            lOpen.Click += (_, _) =>
            {
                LicenseWindow.ShowFor(this, _user);
                ShowLicense();
            };
            lLink.Inlines.Add(lOpen);
            DockPanel.SetDock(lLink, Dock.Right);
            lPanel.Children.Add(lLink);
            lPanel.Children.Add(_licenseText);
            _licenseBar.Child = lPanel;
            return _licenseBar;
        }

        /// <summary>
        /// Colours and words the license bar from the current club's LicenseDate: red when the date
        /// has passed, orange within 30 days, green otherwise. A default date shows '-' and counts
        /// as green. Example: a date 20 days ahead gives lDays 20, so orange; today gives 0, which
        /// is not below zero, so also orange.
        /// </summary>
        private void ShowLicense()
        {
            Club? lClub = _user?.CurrentClub;
            // Without a club there is nothing to report, so the whole bar is collapsed instead of
            // showing empty text.
            if (lClub == null)
            {
                _licenseBar.Visibility = Visibility.Collapsed;
                return;
            }
            DateTime lLicenseDate = lClub.LicenseDate;
            string lUntil = lLicenseDate == default ? "-" : lLicenseDate.ToString("dddd d MMMM yyyy");
            // Counts whole days on the date parts only, so the time of day on either side cannot
            // shift the count.
            int lDays = lLicenseDate == default ? 0 : (lLicenseDate.Date - DateTime.Today).Days;
            string lBg;
            string lFg;
            if (lLicenseDate != default && lDays < 0)
            {
                lBg = "ChipRedBg";
                lFg = "ChipRedText";
                _licenseIcon.Kind = PackIconLucideKind.CircleX;
                // Placeholders are filled with Replace rather than string.Format, so a template
                // missing {1} or holding other braces cannot throw.
                _licenseText.Text = T.Or("lblLicenseExpiredFor", "Gebruiksrecht van {0} verlopen sinds {1}").Replace("{0}", lClub.Description ?? "").Replace("{1}", lUntil);
            }
            else
            {
                bool lSoon = lLicenseDate != default && lDays <= 30;
                lBg = lSoon ? "ChipOrangeBg" : "ChipGreenBg";
                lFg = lSoon ? "ChipOrangeText" : "ChipGreenText";
                _licenseIcon.Kind = lSoon ? PackIconLucideKind.TriangleAlert : PackIconLucideKind.CircleCheckBig;
                _licenseText.Text = T.Or("lblLicenseGrantedUntil", "Gebruiksrecht verleend aan {0} tot {1}").Replace("{0}", lClub.Description ?? "").Replace("{1}", lUntil);
            }
            // Background and border use the same resource so the border blends into the chip. The
            // resource references keep both linked to the dictionary, so a later theme change
            // recolours them.
            _licenseBar.SetResourceReference(Border.BackgroundProperty, lBg);
            _licenseBar.SetResourceReference(Border.BorderBrushProperty, lBg);
            _licenseText.SetResourceReference(TextBlock.ForegroundProperty, lFg);
            _licenseIcon.SetResourceReference(Control.ForegroundProperty, lFg);
        }

        /// <summary>
        /// Rebuilds the card grid from scratch, clearing children and rows first so a second call
        /// does not stack duplicates. Row 0 holds connection and workstation; row 1 holds storage
        /// and, if any device is known, peripherals. ConnectionBlock must run before
        /// WorkstationBlock because it sets _workstationId.
        /// </summary>
        private void Fill()
        {
            ShowLicense();
            _blocks.Children.Clear();
            _blocks.RowDefinitions.Clear();
            _blocks.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            _blocks.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            _blocks.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            Place(ConnectionBlock(), 0, 0);
            Place(WorkstationBlock(), 0, 2);
            Place(StorageBlock(), 1, 0);
            // DevicesBlock returns null when there is nothing to list, and that grid cell is then
            // left empty.
            UIElement? lDevices = DevicesBlock();
            if (lDevices != null)
            {
                Place(lDevices, 1, 2);
            }
            // Started only after the cards exist, so the first tick always finds the uptime
            // TextBlock in place.
            _timer.Start();
        }

        private void Place(UIElement aBlock, int aRow, int aColumn)
        {
            Grid.SetRow(aBlock, aRow);
            Grid.SetColumn(aBlock, aColumn);
            _blocks.Children.Add(aBlock);
        }

        /// <summary>
        /// Wraps an upper-cased caption and the given rows in a rounded card. Colours come from
        /// resource references so they follow the active theme.
        /// </summary>
        private static Border Block(string aCaption, IEnumerable<UIElement> aRows)
        {
            Border lBorder = new()
            {
                CornerRadius = new CornerRadius(10),
                BorderThickness = new Thickness(1),
                Padding = new Thickness(14, 12, 14, 8),
                Margin = new Thickness(0, 0, 0, 14),
            };
            lBorder.SetResourceReference(Border.BorderBrushProperty, "Border");
            lBorder.SetResourceReference(Border.BackgroundProperty, "Surface");

            StackPanel lStack = new();
            TextBlock lCaption = new() { Text = aCaption.ToUpper(), FontSize = 11.0, FontWeight = FontWeights.SemiBold, Margin = new Thickness(0, 0, 0, 8) };
            lCaption.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
            lStack.Children.Add(lCaption);
            foreach (UIElement lRow in aRows)
            {
                lStack.Children.Add(lRow);
            }
            lBorder.Child = lStack;
            return lBorder;
        }

        /// <summary>
        /// Null becomes empty text. The tooltip repeats non-empty text so values cut off by the
        /// ellipsis can still be read in full.
        /// </summary>
        private static TextBlock Value(string aText)
        {
            return new TextBlock
            {
                Text = aText ?? string.Empty,
                FontSize = 12.5,
                FontWeight = FontWeights.SemiBold,
                TextTrimming = TextTrimming.CharacterEllipsis,
                ToolTip = string.IsNullOrEmpty(aText) ? null : aText,
            };
        }

        /// <summary>
        /// Lays out one label/value line with a fixed 130-pixel label column and a value column
        /// that takes the rest. Long text is trimmed with an ellipsis instead of wrapping.
        /// </summary>
        private static Grid Pair(string aLabel, UIElement aValue)
        {
            Grid lGrid = new() { Margin = new Thickness(0, 0, 0, 6) };
            lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(130) });
            lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            TextBlock lLabel = new() { Text = aLabel, FontSize = 12.5, TextTrimming = TextTrimming.CharacterEllipsis };
            lLabel.SetResourceReference(TextBlock.ForegroundProperty, "Text2");
            lGrid.Children.Add(lLabel);
            Grid.SetColumn(aValue, 1);
            lGrid.Children.Add(aValue);
            return lGrid;
        }

        private static Grid Pair(string aLabel, string aValue) => Pair(aLabel, Value(aValue));

        /// <summary>
        /// Each try block stands alone. If the server lookup, opening the connection or parsing the
        /// connection string throws, only that part's rows are missing and the card still appears.
        /// </summary>
        private UIElement ConnectionBlock()
        {
            List<UIElement> lRows = new();

            try
            {
                string lServer = _user.DatabaseServer ?? string.Empty;
                // A server name containing WINDOWS.NET, matched case-insensitively through
                // ToUpper, is shown as Microsoft Azure instead of the raw host name.
                lRows.Add(Pair(T.Or("lblServer", "Server"), lServer.ToUpper().Contains("WINDOWS.NET") ? "Microsoft Azure" : _user.DatabaseServer));
                lRows.Add(Pair(T.Or("lblDB", "Databank"), _user.DatabaseName));
            }
            catch
            {
            }

            try
            {
                // The connection is disposed at the end of the block; it is opened only to read
                // the server version and the workstation id.
                using var lConnection = _user.GetConnection();
                lRows.Add(Pair(T.Or("lbldbVersion", "Databankversie"), lConnection.ServerVersion));
                _workstationId = lConnection.WorkstationId;
            }
            catch
            {
            }

            try
            {
                // Only the user name is taken from the parsed connection string. Integrated
                // security shows a fixed label instead.
                Microsoft.Data.SqlClient.SqlConnectionStringBuilder lBuilder = new(_user.ConnectionString);
                lRows.Add(Pair(T.Or("lblUser", "Gebruiker"),
                    lBuilder.IntegratedSecurity ? "Integrated Security" : lBuilder.UserID));
            }
            catch
            {
            }

            // Param returns empty when the value is unset or the read fails, so this row appears
            // only for a configured container.
            string lAzure = Param("azure_container_name");
            if (lAzure.Length > 0)
            {
                lRows.Add(Pair(T.Or("lblAzureContainer", "Azure-container"), lAzure));
            }

            return Block(T.Or("lblConnection", "Verbinding"), lRows);
        }

        /// <summary>
        /// Lists machine name, uptime, OS, memory and program folder, plus a link that opens the
        /// ini file. Uptime uses the shared _uptime field so the timer can keep it current.
        /// </summary>
        private UIElement WorkstationBlock()
        {
            List<UIElement> lRows = new()
            {
                Pair(T.Or("lblName", "Naam"), string.IsNullOrEmpty(_workstationId) ? Environment.MachineName : _workstationId),
            };

            _uptime.Text = Uptime();
            _uptime.ToolTip = T.Or("msgUptimeTorveNo", "Hoe lang TorveNo op deze pc al draait");
            lRows.Add(Pair(T.Or("lblActiveSince", "Actief sinds"), _uptime));
            lRows.Add(Pair("Windows", WindowsVersion()));
            long lMemoryMb = PhysicalMemoryMb();
            // Memory in MB is rounded to whole GB: 16384 MB gives 16 GB, and 8000 MB rounds to 8
            // GB. A value of 0 means the query failed and shows '-'.
            lRows.Add(Pair(T.Or("lblMemory", "Geheugen"), lMemoryMb > 0 ? Math.Round(lMemoryMb / 1024.0) + " GB" : "-"));

            // BaseDirectory normally ends with a backslash, which is trimmed for display.
            string lFolder = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\');
            lRows.Add(Pair(T.Or("lblProgramFolder", "Programma"), lFolder));

            // The tooltip shows the full ini path; without settings it has none.
            TextBlock lIni = new() { FontSize = 12.5, Margin = new Thickness(0, 4, 0, 4), ToolTip = _settings?.IniFilePath };
            Hyperlink lLink = new() { TextDecorations = null, Cursor = Cursors.Hand };
            lLink.SetResourceReference(TextElement.ForegroundProperty, "Accent");
            PackIconLucide lLinkIcon = new()
            {
                Kind = PackIconLucideKind.ExternalLink,
                Width = 13,
                Height = 13,
                Margin = new Thickness(0, 0, 6, -2),
            };
            lLinkIcon.SetResourceReference(Control.ForegroundProperty, "Accent");
            lLink.Inlines.Add(new InlineUIContainer(lLinkIcon));
            lLink.Inlines.Add(new Run(T.Or("lblOpenIni", "Lokale instellingen (.ini) openen")));
            lLink.Click += (_, _) => OpenIni();
            lIni.Inlines.Add(lLink);
            lRows.Add(lIni);

            return Block(T.Or("lblWorkStation", "Werkstation"), lRows);
        }

        /// <summary>
        /// Sizes are in GB as read from Database. The percentage is used/max×100, or 0 when max is
        /// 0. Example: 8.5 of 10 gives 85 percent, shown in the Warn colour; above 90 is Bad and
        /// below 80 is Accent.
        /// </summary>
        private UIElement StorageBlock()
        {
            List<UIElement> lRows = new();

            try
            {
                decimal lUsed = _user.Database.DatabaseSize;
                decimal lMax = _user.Database.DatabaseMaxSize;
                decimal lFree = lMax - lUsed;
                double lPercent = lMax > 0 ? (double)(lUsed / lMax * 100) : 0.0;

                TextBlock lSummary = new()
                {
                    FontSize = 13.0,
                    FontWeight = FontWeights.SemiBold,
                    Text = T.Or("lblDbUsedOf", "{0} van {1} gebruikt").Replace("{0}", Size(lUsed)).Replace("{1}", Size(lMax)),
                };
                TextBlock lFreeLine = new()
                {
                    FontSize = 12.5,
                    HorizontalAlignment = HorizontalAlignment.Right,
                    Text = T.Or("lblDbFree", "{0} vrij").Replace("{0}", Size(lFree)),
                };
                lFreeLine.SetResourceReference(TextBlock.ForegroundProperty, "Text2");
                DockPanel lTop = new() { Margin = new Thickness(0, 0, 0, 6) };
                DockPanel.SetDock(lFreeLine, Dock.Right);
                lTop.Children.Add(lFreeLine);
                lTop.Children.Add(lSummary);
                lRows.Add(lTop);

                ProgressBar lBar = new()
                {
                    Height = 8,
                    Maximum = 100,
                    Value = Math.Min(100, lPercent),
                    BorderThickness = new Thickness(0),
                    Margin = new Thickness(0, 0, 0, 10),
                };
                lBar.SetResourceReference(Control.ForegroundProperty, lPercent > 90 ? "Bad" : lPercent >= 80 ? "Warn" : "Accent");
                lBar.SetResourceReference(Control.BackgroundProperty, "Surface2");
                lRows.Add(lBar);
            }
            catch (Exception)
            {
            }

            try
            {
                lRows.Add(Pair(T.Or("lblCreatedOn", "Aangemaakt op"), _user.CreatedOn.ToString("dd/MM/yyyy HH:mm")));
            }
            catch
            {
            }

            return Block(T.Or("lblDbStorage", "Databankopslag"), lRows);
        }

        /// <summary>
        /// Collects device statuses from four sources: the card reader helper, the drawer and scale
        /// COM ports from settings, the bank terminal setting, and the fingerprint reader when
        /// either fingerprint parameter is '1'. Returns null when no source added an entry.
        /// </summary>
        private UIElement? DevicesBlock()
        {
            string[] lPorts;
            List<Helpers.CardReaders.DeviceStatus> lDevices = new();

            // Skips blank port settings. Otherwise it reports the device and whether its port
            // appears among the system's serial ports, compared case-insensitively, so 'com3'
            // matches 'COM3'.
            void ComDevice(string aName, string? aPort)
            {
                if (string.IsNullOrWhiteSpace(aPort))
                {
                    return;
                }
                bool lPresent = lPorts.Any(p => string.Equals(p, aPort, StringComparison.OrdinalIgnoreCase));
                lDevices.Add(new Helpers.CardReaders.DeviceStatus
                {
                    Name = aName,
                    Port = aPort,
                    Ok = lPresent,
                    Problem = lPresent ? string.Empty : T.Or("lblDevNotFound", "niet gevonden"),
                });
            }

            try
            {
                lDevices.AddRange(Helpers.CardReaders.Instance.DeviceStatuses());
            }
            catch
            {
            }
            ClientSettings? lSettings = _settings;
            try
            {
                // Must be assigned before any ComDevice call because the local function reads
                // lPorts. A failing lookup leaves an empty array, so every configured port then
                // reports not found.
                lPorts = SerialPort.GetPortNames();
            }
            catch
            {
                lPorts = new string[0];
            }
            if (lSettings != null)
            {
                ComDevice(T.Or("lblDevDrawer", "Kassalade"), lSettings.ComPortDrawer);
                ComDevice(T.Or("lblDevTanita", "Weegschaal (Tanita)"), lSettings.ComPortTanita);
                string lTerminal = TerminalLine(lSettings);
                if (lTerminal.Length > 0)
                {
                    // Marked Ok whenever a terminal line exists; TerminalLine only describes the
                    // configuration.
                    lDevices.Add(new Helpers.CardReaders.DeviceStatus
                    {
                        Name = T.Or("lblDevTerminal", "Betaalterminal"),
                        Port = lTerminal,
                        Ok = true,
                    });
                }
            }
            try
            {
                if (Param("finger_print") == "1" || Param("finger_print_check_in") == "1")
                {
                    lDevices.Add(new Helpers.CardReaders.DeviceStatus
                    {
                        Name = T.Or("lblDevFinger", "Vingerafdruklezer"),
                        Port = FingerCount(),
                        Ok = Helpers.FingerPrintReader.Instance.Connected,
                        Problem = Helpers.FingerPrintReader.Instance.Connected ? string.Empty : T.Or("lblDevNotConnected", "niet verbonden"),
                    });
                }
            }
            catch
            {
            }

            if (lDevices.Count == 0)
            {
                return null;
            }

            List<UIElement> lRows = new();
            foreach (Helpers.CardReaders.DeviceStatus lDevice in lDevices)
            {
                StackPanel lRow = new() { Margin = new Thickness(0, 0, 0, 6) };
                StackPanel lLine = new() { Orientation = Orientation.Horizontal };
                Border lDot = new()
                {
                    Width = 9,
                    Height = 9,
                    CornerRadius = new CornerRadius(5),
                    Margin = new Thickness(0, 0, 9, 0),
                    VerticalAlignment = VerticalAlignment.Center,
                };
                lDot.SetResourceReference(Border.BackgroundProperty, lDevice.Ok ? "Good" : "Bad");
                lLine.Children.Add(lDot);
                lLine.Children.Add(new TextBlock
                {
                    Text = lDevice.Name,
                    FontSize = 12.5,
                    FontWeight = FontWeights.SemiBold,
                });
                // Joins port and problem with a space and drops blank parts. Port COM4 with
                // problem 'niet gevonden' gives 'COM4 niet gevonden' after ' · '; with both empty,
                // nothing follows the name.
                string lDetail = string.Join(" ", new[] { lDevice.Port ?? string.Empty, lDevice.Problem ?? string.Empty }.Where(x => !string.IsNullOrWhiteSpace(x)));
                TextBlock lName = new()
                {
                    FontSize = 12.5,
                    Text = lDetail.Length > 0 ? " · " + lDetail : string.Empty,
                    TextTrimming = TextTrimming.CharacterEllipsis,
                    ToolTip = lDetail.Length > 0 ? lDetail : null,
                };
                lName.SetResourceReference(TextBlock.ForegroundProperty, lDevice.Ok ? "Text2" : "Bad");
                lLine.Children.Add(lName);
                lRow.Children.Add(lLine);
                // The hint is indented so it sits under the device name rather than under the
                // status dot.
                if (!string.IsNullOrEmpty(lDevice.Hint))
                {
                    TextBlock lHint = new()
                    {
                        Text = lDevice.Hint,
                        FontSize = 12.0,
                        TextWrapping = TextWrapping.Wrap,
                        Margin = new Thickness(18, 2, 0, 0),
                    };
                    lHint.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
                    lRow.Children.Add(lHint);
                }
                lRows.Add(lRow);
            }
            return Block(T.Or("lblPeripherals", "Randapparatuur"), lRows);
        }

        /// <summary>
        /// Takes the row count of the loaded fingerprint table, passes it with the template to
        /// ClubUtilities.ResolvePlural and then puts it into {0}. Returns empty when nothing is
        /// loaded or a read throws.
        /// </summary>
        private string FingerCount()
        {
            try
            {
                FingerPrintManager? lPrints = Helpers.FingerPrintReader.Instance.Prints;
                if (lPrints?.mFingerPrints == null)
                {
                    return string.Empty;
                }
                return ClubUtilities.ResolvePlural(T.Or("lblFingerprintsCount", "{0} vingerafdrukken"),
                    lPrints.mFingerPrints.Rows.Count)
                    .Replace("{0}", lPrints.mFingerPrints.Rows.Count.ToString());
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Describes the terminal setup in order of precedence: a ComPortBanksys value longer than
        /// one character wins, then an IP address, then a terminal id, and a lone '1' gives a fixed
        /// label. Numeric values are shown as TCP ports, so '5000' gives 'TCP 5000 · protocol' and
        /// 'COM3' gives 'COM3 · protocol'. Anything else, including empty, returns empty, which
        /// DevicesBlock treats as no terminal.
        /// </summary>
        private static string TerminalLine(ClientSettings aSettings)
        {
            string lRaw = aSettings.ComPortBanksys ?? string.Empty;
            if (lRaw.Length > 1)
            {
                return (int.TryParse(lRaw, out _) ? "TCP " : string.Empty) + lRaw + " · " + aSettings.BankTerminalProtocol;
            }
            if (!string.IsNullOrEmpty(aSettings.BankTerminalIp))
            {
                return aSettings.BankTerminalIp + " · " + aSettings.BankTerminalProtocol;
            }
            if (!string.IsNullOrEmpty(aSettings.BanksysTerminalId))
            {
                return "Terminal-id " + aSettings.BanksysTerminalId;
            }
            return lRaw == "1" ? "Banksys" : string.Empty;
        }

        /// <summary>
        /// Close is docked right and copy left. _copied is the last child and fills the space
        /// between, so the confirmation appears beside the copy button.
        /// </summary>
        private UIElement BuildFooter()
        {
            DockPanel lFooter = new();

            Button lClose = DialogButton(T.Or("btnClose", "Sluiten"), (_, _) => Close(), aPrimary: true);
            DockPanel.SetDock(lClose, Dock.Right);
            lFooter.Children.Add(lClose);

            // The caption is null because the content is built below from an icon and a label.
            Button lCopy = DialogButton(null, (_, _) => CopyForSupport());
            lCopy.Margin = new Thickness(0);
            StackPanel lContent = new() { Orientation = Orientation.Horizontal };
            PackIconLucide lIcon = new() { Kind = PackIconLucideKind.ClipboardCopy, Width = 14, Height = 14, Margin = new Thickness(0, 0, 7, 0), VerticalAlignment = VerticalAlignment.Center };
            lContent.Children.Add(lIcon);
            TextBlock lLabel = new() { Text = T.Or("lblCopySupportInfo", "Kopieer info voor support"), VerticalAlignment = VerticalAlignment.Center };
            lContent.Children.Add(lLabel);
            // Icon and label are bound to the button's Foreground, so they follow whatever colour
            // the button's style sets.
            FollowButton(lIcon, Control.ForegroundProperty);
            FollowButton(lLabel, TextBlock.ForegroundProperty);
            lCopy.Content = lContent;
            DockPanel.SetDock(lCopy, Dock.Left);
            lFooter.Children.Add(lCopy);

            _copied.SetResourceReference(TextBlock.ForegroundProperty, "Good");
            lFooter.Children.Add(_copied);
            return lFooter;
        }

        // Binds the element's colour to the foreground of the button that holds it.
        private static void FollowButton(FrameworkElement aElement, DependencyProperty aProperty)
        {
            aElement.SetBinding(aProperty, new Binding("Foreground")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(Button), 1),
            });
        }

        /// <summary>
        /// Any failure while setting the clipboard, such as another process holding it, shows a
        /// warning with the exception message instead of the confirmation.
        /// </summary>
        private void CopyForSupport()
        {
            try
            {
                Clipboard.SetText(SupportText());
                _copied.Text = "✓ " + T.Or("lblCopied", "Gekopieerd");
            }
            catch (Exception lException)
            {
                MessageDialog.Warn(this, lException.Message);
            }
        }

        /// <summary>
        /// Builds a plain-text report from the same sources as the cards, each group in its own try
        /// so a failing source drops only its lines. It also adds license, fingerprint usage and
        /// hardware lines. TrimEnd removes the trailing line breaks left by the last AppendLine.
        /// </summary>
        private string SupportText()
        {
            StringBuilder lSb = new();
            Assembly lAssembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            lSb.AppendLine("TorveNo " + VersionLine());
            Club? lClub = _user?.CurrentClub;
            try
            {
                lSb.AppendLine(T.Get("lblLicensedTo", lClub?.Description));
                lSb.AppendLine(T.Get("lblEndDateLicense") + ": " + lClub?.LicenseDate.ToLongDateString());
                lSb.AppendLine(T.Get("lblCreatedOn") + " " + T.Get("lblDB") + " " + _user.CreatedOn.ToString());
            }
            catch
            {
            }
            try
            {
                lSb.AppendLine("Server: " + _user.DatabaseServer);
                lSb.AppendLine(T.Get("lblDB") + ": " + _user.DatabaseName);
                Microsoft.Data.SqlClient.SqlConnectionStringBuilder lBuilder = new(_user.ConnectionString);
                lSb.AppendLine(T.Get("lblUser") + ": " + (lBuilder.IntegratedSecurity ? "Integrated Security" : lBuilder.UserID));
                using var lConnection = _user.GetConnection();
                lSb.AppendLine(T.Get("lbldbVersion") + ": " + lConnection.ServerVersion);
            }
            catch
            {
            }
            try
            {
                decimal lUsed = _user.Database.DatabaseSize;
                decimal lMax = _user.Database.DatabaseMaxSize;
                lSb.AppendLine("Database current size: " + Size(lUsed));
                lSb.AppendLine("Database max. size: " + Size(lMax));
                lSb.AppendLine("Space remaining: " + Size(lMax - lUsed));
            }
            catch
            {
            }
            try
            {
                FingerPrintManager? lPrints = Helpers.FingerPrintReader.Instance.Prints;
                // Only the check-in parameter enables this line; finger_print alone does not.
                // Example: 40 prints of which 3 were never used gives a total of 40 followed by
                // 'unused: 3'; with none unused, the bracket closes right after the total.
                if (Param("finger_print_check_in") == "1")
                {
                    if (lPrints?.mFingerPrints != null)
                    {
                        int lUnused = lPrints.CountNeverUsed(lClub?.Id ?? 0);
                        lSb.AppendLine($"FingerPrint Enabled ({T.Get("lbltotal")}: {lPrints.mFingerPrints.Rows.Count}" +
                            (lUnused > 0 ? $", unused: {lUnused} )" : ")"));
                    }
                }
            }
            catch
            {
            }
            lSb.AppendLine();
            // _workstationId holds what the last Fill read, and it is empty if the connection
            // failed there.
            lSb.AppendLine($"{T.Get("lblWorkStation")}: {_workstationId} ({Uptime()})");
            lSb.AppendLine($"OS: {RuntimeInformation.OSDescription} {Environment.OSVersion.Version}");
            lSb.AppendLine("Physical Memory: " + PhysicalMemoryMb() + " MB");
            lSb.AppendLine("Startup Folder: " + (lAssembly.Location ?? AppDomain.CurrentDomain.BaseDirectory));
            lSb.AppendLine("Ini: " + _settings?.IniFilePath);
            lSb.AppendLine();
            AppendHardware(lSb);
            string lAzure = Param("azure_container_name");
            if (lAzure.Length > 0)
            {
                lSb.AppendLine("Azure Container: " + lAzure);
            }
            return lSb.ToString().TrimEnd();
        }

        /// <summary>
        /// Without settings nothing is written, not even the card reader status lines, whereas
        /// DevicesBlock queries the card readers regardless. The bank terminal lines follow the
        /// same precedence as TerminalLine.
        /// </summary>
        private void AppendHardware(StringBuilder aSb)
        {
            void Port(string aName, string? aPort)
            {
                if (!string.IsNullOrWhiteSpace(aPort))
                {
                    aSb.AppendLine("COM Port [" + aName + "]: " + aPort);
                }
            }
            ClientSettings? lSettings = _settings;
            if (lSettings == null)
            {
                return;
            }
            try
            {
                foreach (string lLine in Helpers.CardReaders.Instance.StatusLines())
                {
                    aSb.AppendLine(lLine);
                }
            }
            catch
            {
            }
            Port("DRAWER", lSettings.ComPortDrawer);
            Port("TANITA", lSettings.ComPortTanita);
            string lRaw = lSettings.ComPortBanksys ?? string.Empty;
            if (lRaw.Length > 1)
            {
                aSb.AppendLine(int.TryParse(lRaw, out _)
                    ? "Configured to connect Banksys terminal using TCP/IP " + "on port " + lRaw + " protocol " + lSettings.BankTerminalProtocol
                    : "Configured to connect Banksys terminal via serial port " + lRaw + " protocol " + lSettings.BankTerminalProtocol);
            }
            else if (!string.IsNullOrEmpty(lSettings.BankTerminalIp))
            {
                aSb.AppendLine("Configured to connect to bank terminal on IP address " + lSettings.BankTerminalIp + " " + "protocol " + lSettings.BankTerminalProtocol);
            }
            else if (!string.IsNullOrEmpty(lSettings.BanksysTerminalId))
            {
                aSb.AppendLine("Configured to connect remotely to Banksys TerminalId <" + lSettings.BanksysTerminalId + ">");
            }
            else if (lRaw == "1")
            {
                aSb.AppendLine("Configured to connect remotely to Banksys terminal");
            }
            if (UdpMessageListener.Instance.Listening)
            {
                // A configured port that is not positive is reported as 11001.
                aSb.AppendLine("Listening on UDP port " + (lSettings.UdpListenerPort > 0 ? lSettings.UdpListenerPort : 11001));
            }
            if (Param("finger_print") == "1" && Helpers.FingerPrintReader.Instance.Connected)
            {
                aSb.AppendLine("Connected to FingerPrint Reader");
            }
        }

        /// <summary>
        /// Takes GB. Up to 1 GB is shown as whole MB, so 0.25 gives 256 MB. Above that it shows GB
        /// with up to two decimals, so 12.5 gives 12.5 GB and 10 gives 10 GB. Math.Round on decimal
        /// rounds halves to even, and the decimal separator follows the current culture.
        /// </summary>
        private static string Size(decimal aGb)
        {
            return aGb <= 1 ? Math.Round(aGb * 1024) + " MB" : Math.Round(aGb, 2).ToString("0.##") + " GB";
        }

        /// <summary>
        /// Measures time since this process started and shows days only when non-zero, followed by
        /// the hours and minutes parts. Example: 1 day 2 hours 5 minutes gives '1 d' and then '2 u
        /// 5 min' with the default templates. Returns empty if the start time cannot be read.
        /// </summary>
        private static string Uptime()
        {
            try
            {
                TimeSpan lUp = DateTime.Now - Process.GetCurrentProcess().StartTime;
                string lTime = T.Or("lblHoursMinutesShort", "{0} u {1} min")
                    .Replace("{0}", lUp.Hours.ToString())
                    .Replace("{1}", lUp.Minutes.ToString());
                return lUp.Days > 0
                    ? T.Or("lblDaysShort", "{0} d").Replace("{0}", lUp.Days.ToString()) + " " + lTime
                    : lTime;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Takes the first x.y.z number run from the OS description, such as 10.0.19045. Without a
        /// match it falls back to Environment.OSVersion.Version.
        /// </summary>
        private static string WindowsVersion()
        {
            System.Text.RegularExpressions.Match lMatch = System.Text.RegularExpressions.Regex.Match(
                RuntimeInformation.OSDescription ?? string.Empty, @"\d+\.\d+\.\d+");
            return lMatch.Success ? lMatch.Value : Environment.OSVersion.Version.ToString();
        }

        /// <summary>
        /// UseShellExecute lets the shell open the file with its associated program. Failures,
        /// including missing settings, are reported in a warning dialog.
        /// </summary>
        private void OpenIni()
        {
            try
            {
                Process.Start(new ProcessStartInfo(_settings?.IniFilePath) { UseShellExecute = true });
            }
            catch (Exception lException)
            {
                MessageDialog.Warn(this, lException.Message);
            }
        }

        /// <summary>
        /// Reads a parameter for the current club, using club id 0 when there is none. Null and any
        /// exception become empty, so callers can compare the result or test its Length directly.
        /// </summary>
        private string Param(string aName)
        {
            try
            {
                return _user.GetParameterValue(aName, _user.CurrentClub?.Id ?? 0) ?? string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Mirrors the native memory status record field by field in sequential layout. Field order
        /// and types must match it, and Length must hold the struct size before the call.
        /// </summary>
        private struct MemoryStatus
        {
            public uint Length;
            public uint MemoryLoad;
            public ulong TotalPhys;
            public ulong AvailPhys;
            public ulong TotalPageFile;
            public ulong AvailPageFile;
            public ulong TotalVirtual;
            public ulong AvailVirtual;
            public ulong AvailExtendedVirtual;
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool GlobalMemoryStatusEx(ref MemoryStatus aStatus);

        /// <summary>
        /// Returns total physical memory in MB, or 0 when the call fails or throws. For example,
        /// 17179869184 bytes gives 16384 MB.
        /// </summary>
        private static long PhysicalMemoryMb()
        {
            try
            {
                MemoryStatus lStatus = new() { Length = (uint)Marshal.SizeOf(typeof(MemoryStatus)) };
                return GlobalMemoryStatusEx(ref lStatus) ? (long)(lStatus.TotalPhys / 1024 / 1024) : 0;
            }
            catch
            {
                return 0;
            }
        }
    }
}
