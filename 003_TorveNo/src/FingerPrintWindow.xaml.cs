/*
 * A modal dialog that enrolls fingerprints for either a member or an employee through the shared
 * FingerPrintReader instance. Callers go through ShowFor, which refuses to open while the reader
 * is not connected. Once loaded, the window registers itself as the reader's capture target so
 * scans arrive through ShowScan and messages through ShowStatus, and it unregisters on close. Each
 * scan shows its image and a three-step quality gauge. Save turns the last scan into a template
 * and stores it for whichever person was given, Empty deletes that person's prints, and SetCount
 * refreshes the stored-print count after each change.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TorveNo.Helpers;
using Drabezo.TorveNo.BusinessLayer;
using MahApps.Metro.IconPacks;

namespace TorveNo
{
    /// <summary>
    /// Scan live d'une empreinte, chip de qualité et nombre d'empreintes enregistrées.
    /// </summary>
    public partial class FingerPrintWindow : ConfigWindow, IFingerCapture
    {
        private FingerPrintReader Reader => FingerPrintReader.Instance;

        private readonly ConnectedUser _user;
        private readonly Member _member;
        private readonly Employee _employee;
        /// <summary>
        /// Last scan received in ShowScan; Save_Click hands it to PrepareTemplate, and it stays
        /// null until the reader delivers a scan.
        /// </summary>
        private FingerScan _scan;
        /// <summary>
        /// Toggle period of the pulsing finger icon; it starts on Loaded and stops at the first
        /// scan or on close.
        /// </summary>
        private readonly System.Windows.Threading.DispatcherTimer _animation =
            new System.Windows.Threading.DispatcherTimer
            {
                Interval = TimeSpan.FromMilliseconds(1500),
            };

        /// <summary>
        /// The ShowFor overloads pass exactly one of aMember and aEmployee; every later branch
        /// tests _member first, so a member wins if both were set.
        /// </summary>
        private FingerPrintWindow(ConnectedUser aUser, Member aMember, Employee aEmployee)
        {
            InitializeComponent();
            _user = aUser;
            _member = aMember;
            _employee = aEmployee;

            ImageSource lPhoto = null;
            // A photo that fails to decode is swallowed so the window still opens, just without a
            // picture.
            try
            {
                if (aMember?.HasImage == true)
                {
                    lPhoto = CheckInIcons.FromBytes(aMember.ImageRaw);
                }
            }
            catch
            {
                // Pas de photo, pas d'écran tué.
            }

            // The name falls back from member to employee to empty, and an employee gets member id
            // 0.
            ShowPerson(aMember?.FullName ?? aEmployee?.FullName ?? string.Empty,
                       aMember?.MemberId ?? 0, lPhoto);

            lblStatus.Text = T.Or("lblReadyToScan", "Klaar om te scannen...");
            btnEmpty.IsEnabled = CanChange;

            // Pulsation de l'icône doigt tant qu'on attend un doigt.
            bool lLit = false;
            // lLit is captured by the handler, so each tick flips the icon between the Accent and
            // CardGridMuted resources.
            _animation.Tick += (s, e) =>
            {
                lLit = !lLit;
                icoFinger.SetResourceReference(System.Windows.Controls.Control.ForegroundProperty,
                    lLit ? "Accent" : "CardGridMuted");
            };

            Loaded += (s, e) =>
            {
                SetCount();
                // The reader delivers scans to whichever target is set here, so registration waits
                // until the window is loaded.
                Reader.CaptureTarget = this;
                _animation.Start();
            };
            Closed += (s, e) =>
            {
                _animation.Stop();
                // Only clear the target if it is still this window, so a window that took over the
                // reader since then is not detached.
                if (ReferenceEquals(Reader.CaptureTarget, this))
                {
                    Reader.CaptureTarget = null;
                }
            };
        }

        public static void ShowFor(Window aOwner, ConnectedUser aUser, Member aMember)
        {
            Open(aOwner, aUser, aMember, null);
        }

        public static void ShowFor(Window aOwner, ConnectedUser aUser, Employee aEmployee)
        {
            Open(aOwner, aUser, null, aEmployee);
        }

        private static void Open(Window aOwner, ConnectedUser aUser,
            Member aMember, Employee aEmployee)
        {
            // Checked before building the window; the message depends on whether fingerprints are
            // enabled on this machine at all.
            if (!FingerPrintReader.Instance.Connected)
            {
                MessageDialog.Warn(aOwner,
                    T.Or("ttlMemberFingerPrint", "Vingerafdruk"),
                    FingerPrintReader.Enabled
                        ? T.Or("msgFingerPrintNotConnected",
                               "De vingerafdruklezer is niet verbonden (of een andere TorveNo op deze pc gebruikt hem).")
                        : T.Or("msgFingerPrintDisabled",
                               "Vingerafdrukken staan niet aan op deze pc (parameter finger_print / ini finger_print_torveno)."));
                return;
            }
            new FingerPrintWindow(aUser, aMember, aEmployee) { Owner = aOwner }.ShowDialog();
        }

        private void ShowPerson(string aName, int aMemberId, ImageSource aPhoto)
        {
            Title = MemberHeader.WindowTitle(
                T.Or("ttlMemberFingerPrint", "Vingerafdruk"), aName);
            header.FullName = aName;
            header.MemberId = aMemberId;
            header.Photo = aPhoto;
        }

        /// <summary>
        /// Member prints need AllowMember, employee prints AllowEmployeeUpdate; a missing user or
        /// current employee yields false.
        /// </summary>
        private bool CanChange => _member != null
            ? _user?.CurrentEmployee?.AllowMember == true
            : _user?.CurrentEmployee?.AllowEmployeeUpdate == true;

        // ------------------------------------------------------------ IFingerCapture

        public void ShowScan(FingerScan aScan)
        {
            _scan = aScan;
            _animation.Stop();
            // The icon is replaced by the scan image for good, because the animation is never
            // restarted for later scans.
            icoFinger.Visibility = Visibility.Collapsed;
            imgScan.Source = Reader.ToImage(aScan);
            imgScan.Visibility = Visibility.Visible;

            Reader.Extract(aScan, out int lRaw);
            // Maps the raw extraction result to a level: 2 gives 3 (good), 1 gives 2 (medium), 0
            // gives 1 (bad), anything else 0 ("-").
            int lQuality = lRaw == 2 ? 3 : (lRaw == 1 ? 2 : (lRaw == 0 ? 1 : 0));
            ShowQuality(lQuality);
            btnSave.IsEnabled = CanChange;
        }

        public void ShowStatus(string aText)
        {
            lblStatus.Text = aText;
        }

        private void ShowQuality(int aLevel)
        {
            // ActualWidth is 0 before layout, so a width of 300 is assumed until the track has
            // been measured.
            double lMax = qualityTrack.ActualWidth > 0 ? qualityTrack.ActualWidth : 300;
            // The level is clamped to 0..3; for example level 2 on a 300-wide track gives a bar
            // 200 wide.
            qualityBar.Width = lMax * Math.Max(0, Math.Min(3, aLevel)) / 3.0;

            string lKey = aLevel >= 3 ? "ChipGreenText"
                       : aLevel == 2 ? "ChipOrangeText" : "ChipRedText";
            qualityBar.SetResourceReference(Border.BackgroundProperty, lKey);
            lblQuality.Text = aLevel >= 3 ? T.Or("lblQualityGood", "goed")
                            : aLevel == 2 ? T.Or("lblQualityMedium", "matig")
                            : aLevel == 1 ? T.Or("lblQualityBad", "slecht") : "-";
            // Level 0 draws the text muted, while its zero-width bar keeps the red key.
            lblQuality.SetResourceReference(TextBlock.ForegroundProperty,
                aLevel > 0 ? lKey : "CardGridMuted");
        }

        // ---------------------------------------------------------------- events

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                byte[] lTemplate = Reader.PrepareTemplate(_scan);
                // A null template means the scan is unusable; the window stays open so the user
                // can scan again.
                if (lTemplate == null)
                {
                    lblStatus.Text = T.Or("msgFingerPrintBadScan",
                        "Deze scan is onbruikbaar, probeer opnieuw.");
                    return;
                }

                if (_member != null)
                {
                    Reader.Prints.AddMemberPrint(_member, lTemplate);
                }
                else
                {
                    Reader.Prints.AddEmployeePrint(_employee, lTemplate);
                }
                lblStatus.Text = T.Get("msgFingerPrintAddedFor", header.FullName, "", "");
                SetCount();
                // Stops the same scan being stored twice; the next ShowScan enables Save again.
                btnSave.IsEnabled = false;
            }
            catch (Exception lEx)
            {
                // Storage errors only raise a warning, and the window stays open.
                MessageDialog.Warn(this, lEx.Message);
            }
        }

        private void Empty_Click(object sender, RoutedEventArgs e)
        {
            // Cancelling the confirmation leaves the stored prints untouched.
            if (!MessageDialog.Ask(this, T.Or("btnEmpty", "Leegmaken") + "?")) return;
            try
            {
                if (_member != null)
                {
                    Reader.Prints.DeleteMemberPrints(_member);
                }
                else
                {
                    Reader.Prints.DeleteEmployeePrints(_employee);
                }
                SetCount();
            }
            catch (Exception lEx)
            {
                MessageDialog.Warn(this, lEx.Message);
            }
        }

        private void Readers_Click(object sender, RoutedEventArgs e)
        {
            Reader.EnumerateSecugen();
        }

        private void Close_Click(object sender, RoutedEventArgs e) => Close();

        private void SetCount()
        {
            try
            {
                // For a member the count comes from a method call, for an employee from a
                // property.
                int lNb = _member != null
                    ? _member.CountFingerPrints()
                    : _employee.CountFingerPrints;
                ShowCount(ClubUtilities.ResolvePlural(
                    T.Get("lblPrintsFound", lNb), lNb));
            }
            catch (Exception lEx)
            {
                // On failure the count chip is hidden and the error message is shown in its place.
                ShowCount(null, lEx.Message);
            }
        }

        private void ShowCount(string aText, string aError = null)
        {
            lblCount.Text = aText ?? string.Empty;
            // The chip and the error label are each visible only when their own text is non-empty.
            chipCount.Visibility = string.IsNullOrEmpty(aText)
                ? Visibility.Collapsed : Visibility.Visible;
            lblCountError.Text = aError ?? string.Empty;
            lblCountError.Visibility = string.IsNullOrEmpty(aError)
                ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
