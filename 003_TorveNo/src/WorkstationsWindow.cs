using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.Integrations.Workstations;

namespace TorveNo
{
    /// <summary>
    /// De werkposten van deze databank uit het register (ConnectedUser.GetWorkstations): filterbare
    /// lijst met toegangsmodus, het verloop per werkpost (<see cref="WorkstationTrailWindow"/>) en de
    /// toegangsmodus wijzigen. Gebruikt door <see cref="WorkstationsWindow"/> en <see cref="SupportCentreWindow"/>.
    /// </summary>
    internal sealed class WorkstationListPanel : DockPanel
    {
        private readonly ConnectedUser _user;
        private readonly DataGrid _grid = MemberExtrasUi.Grid(true, DataGridSelectionMode.Single);
        private readonly SupportGridFilter _filter = new SupportGridFilter();
        private readonly TextBlock _count = MemberExtrasUi.Subtitle(new Thickness(16, 0, 0, 0));
        private readonly ComboBox _mode = new ComboBox { Width = 170, DisplayMemberPath = "Value", SelectedValuePath = "Key", VerticalAlignment = VerticalAlignment.Center };
        private List<ClubWorkstationInfo> _all = new List<ClubWorkstationInfo>();

        public WorkstationListPanel(ConnectedUser aUser)
        {
            _user = aUser;
            StackPanel lToolbar = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 0, 0, 10) };
            DockPanel.SetDock(lToolbar, Dock.Top);
            Button lRefresh = MemberExtrasUi.RefreshButton();
            lRefresh.Click += (s, e) => Fill();
            lToolbar.Children.Add(lRefresh);
            Button lTrail = MemberExtrasUi.BarButton(T.Or("btnlogging", "Logging"), null);
            lTrail.Margin = new Thickness(12, 0, 0, 0);
            lTrail.Click += (s, e) => OpenTrail();
            lToolbar.Children.Add(lTrail);
            Button lView = MemberExtrasUi.BarButton(T.Or("btnremoteview", "Meekijken"), null);
            lView.Margin = new Thickness(12, 0, 0, 0);
            lView.Click += (s, e) => OpenSession();
            lToolbar.Children.Add(lView);
            Button lFiles = MemberExtrasUi.BarButton(T.Or("ttlfiletransfer", "Bestanden overzetten"), null);
            lFiles.Margin = new Thickness(12, 0, 0, 0);
            lFiles.Click += (s, e) => OpenFileTransfer();
            lToolbar.Children.Add(lFiles);
            _mode.SetResourceReference(StyleProperty, "ExeComboBox");
            _mode.Margin = new Thickness(24, 0, 0, 0);
            _mode.ItemsSource = new List<KeyValuePair<int, string>> {
                new KeyValuePair<int, string>(SupportAgent.ModeAsk, ModeText(SupportAgent.ModeAsk)),
                new KeyValuePair<int, string>(SupportAgent.ModeAlways, ModeText(SupportAgent.ModeAlways)),
                new KeyValuePair<int, string>(SupportAgent.ModeNone, ModeText(SupportAgent.ModeNone))
            };
            lToolbar.Children.Add(_mode);
            Button lSetMode = MemberExtrasUi.BarButton(T.Or("btnsave", "Opslaan"), null);
            lSetMode.Margin = new Thickness(8, 0, 0, 0);
            lSetMode.Click += (s, e) => SetMode();
            lToolbar.Children.Add(lSetMode);
            lToolbar.Children.Add(_count);
            Children.Add(lToolbar);

            AddColumn(T.Or("lblstation", "Werkpost"), "station", 160);
            AddColumn(T.Or("lblcompany", "Bedrijf"), "company_name", 180);
            AddColumn(T.Or("lblclient", "Programma"), "client", 90);
            DataGridTemplateColumn lModeColumn = new DataGridTemplateColumn { Width = 150, CellTemplate = ModePill() };
            _filter.Header(lModeColumn, T.Or("lblaccess", "Toegang"), "access");
            _grid.Columns.Add(lModeColumn);
            AddColumn(T.Or("lblwindowsuser", "Windows"), "windows_user", 120);
            _grid.Columns.Add(MemberExtrasUi.TextColumn(T.Or("lbllastseen", "Laatst gezien"), "last_seen_on", 140, "dd/MM/yyyy HH:mm"));
            _grid.MouseDoubleClick += (s, e) => OpenTrail();
            _filter.Changed = UpdateCount;
            Children.Add(MemberExtrasUi.GridCard(_grid));
        }

        private void AddColumn(string aHeader, string aField, double aWidth)
        {
            DataGridTextColumn lColumn = MemberExtrasUi.TextColumn(aHeader, aField, aWidth);
            _filter.Header(lColumn, aHeader, aField);
            _grid.Columns.Add(lColumn);
        }

        internal static string ModeText(int aMode)
        {
            switch (aMode)
            {
                case SupportAgent.ModeAlways: return T.Or("lblaccessalways", "Altijd toegestaan");
                case SupportAgent.ModeNone: return T.Or("lblaccessnone", "Geen toegang");
                default: return T.Or("lblaccessask", "Na toestemming");
            }
        }

        /// <summary>De toegangsmodus als gekleurde pil: groen altijd, oranje na vragen, grijs geen.</summary>
        private static DataTemplate ModePill()
        {
            FrameworkElementFactory lBorder = new FrameworkElementFactory(typeof(Border));
            lBorder.SetValue(Border.CornerRadiusProperty, new CornerRadius(9));
            lBorder.SetValue(Border.PaddingProperty, new Thickness(8, 1, 8, 1));
            lBorder.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Left);
            lBorder.SetBinding(Border.BackgroundProperty, new Binding("[access_mode]") {
                Converter = new SupportCentrePillBrush(v => {
                    int lMode = v is int ? (int)v : 0;
                    return lMode == SupportAgent.ModeAlways ? Color.FromRgb(46, 125, 50) : lMode == SupportAgent.ModeNone ? Color.FromRgb(120, 120, 120) : Color.FromRgb(230, 140, 20);
                })
            });
            FrameworkElementFactory lText = new FrameworkElementFactory(typeof(TextBlock));
            lText.SetBinding(TextBlock.TextProperty, new Binding("[access]"));
            lText.SetValue(TextBlock.ForegroundProperty, Brushes.White);
            lBorder.AppendChild(lText);
            return new DataTemplate { VisualTree = lBorder };
        }

        public void Fill()
        {
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                _all = _user.GetWorkstations() ?? new List<ClubWorkstationInfo>();
            }
            catch (Exception ex)
            {
                DebugLog.Warn("werkposten: laden: " + ex.Message, "ClubAssist");
                _all = new List<ClubWorkstationInfo>();
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }

            DataTable lTable = new DataTable();
            lTable.Columns.Add("index", typeof(int));
            lTable.Columns.Add("station");
            lTable.Columns.Add("company_name");
            lTable.Columns.Add("client");
            lTable.Columns.Add("access_mode", typeof(int));
            lTable.Columns.Add("access");
            lTable.Columns.Add("windows_user");
            lTable.Columns.Add("last_seen_on", typeof(DateTime));
            for (int i = 0; i < _all.Count; i++)
            {
                ClubWorkstationInfo lInfo = _all[i];
                // A workstation with only the legacy flag reads as ask-first or always, like SupportAgent.ReadAccessMode.
                int lMode = lInfo.AccessMode > 0 ? RemoteAccessMode.Normalise(lInfo.AccessMode) : (lInfo.AskFirst ? SupportAgent.ModeAsk : SupportAgent.ModeAlways);
                lTable.Rows.Add(i, lInfo.Station, lInfo.CompanyName, lInfo.Client, lMode, ModeText(lMode), lInfo.WindowsUser,
                    lInfo.LastSeenOn.HasValue ? (object)lInfo.LastSeenOn.Value : DBNull.Value);
            }
            lTable.AcceptChanges();
            DataView lView = lTable.DefaultView;
            _grid.ItemsSource = lView;
            _filter.View = lView;
        }

        private void UpdateCount()
        {
            DataView lView = _filter.View;
            int lShown = lView == null ? 0 : lView.Count;
            _count.Text = lShown == _all.Count ? string.Format("{0}", _all.Count) : string.Format("{0} / {1}", lShown, _all.Count);
        }

        private ClubWorkstationInfo Selected
        {
            get
            {
                DataRowView lRow = _grid.SelectedItem as DataRowView;
                return lRow == null ? null : _all[(int)lRow["index"]];
            }
        }

        private void OpenTrail()
        {
            ClubWorkstationInfo lInfo = Selected;
            if (lInfo != null) WorkstationTrailWindow.Open(_user, lInfo);
        }

        /// <summary>Het scherm van de gekozen werkpost, over de link van deze databank.</summary>
        private void OpenSession()
        {
            ClubWorkstationInfo lInfo = Selected;
            if (lInfo == null) return;
            string lLink = RemoteViewerLinks.AcquireCore(_user, _user.CurrentClub?.Id ?? 0);
            var lWindow = new RemoteSessionWindow(Window.GetWindow(this), RemoteViewerRoute.Core(_user, lInfo.Station, lLink));
            lWindow.Closed += (s, e) => RemoteViewerLinks.Release(lLink);
            lWindow.Show();
        }

        /// <summary>Bestanden van en naar de gekozen werkpost, over de link van deze databank.</summary>
        private void OpenFileTransfer()
        {
            ClubWorkstationInfo lInfo = Selected;
            if (lInfo == null) return;
            string lLink = RemoteViewerLinks.AcquireCore(_user, _user.CurrentClub?.Id ?? 0);
            var lWindow = new RemoteFileTransferWindow(RemoteViewerRoute.Core(_user, lInfo.Station, lLink), lInfo.Station) { Owner = Window.GetWindow(this) };
            lWindow.Closed += (s, e) => RemoteViewerLinks.Release(lLink);
            lWindow.Show();
        }

        private void SetMode()
        {
            ClubWorkstationInfo lInfo = Selected;
            if (lInfo == null || !(_mode.SelectedValue is int)) return;
            int lMode = (int)_mode.SelectedValue;
            ReturnModel lResult = _user.SetWorkstationAccessMode(lInfo.DbId, lInfo.Station, lMode);
            if (lResult.ReturnCode != ReturnCodes.Ok)
            {
                MessageDialog.Warn(Window.GetWindow(this), T.Or("lblNavWorkstations", "Werkposten"), lResult.Message);
                return;
            }
            _user.InsertLoggingInformation("Remote access set to " + ModeText(lMode) + " on " + lInfo.Station, "ClubAssist");
            Fill();
        }
    }

    /// <summary>Werkposten (lblNavWorkstations): de werkposten van deze databank, modaal.</summary>
    internal sealed class WorkstationsWindow : Window
    {
        public WorkstationsWindow(Window aOwner, ConnectedUser aUser)
        {
            MemberExtrasUi.InitWindow(this, aOwner, T.Or("lblNavWorkstations", "Werkposten"), "Search/Computer.ico", 1100, 600, 760, 400);
            WorkstationListPanel lPanel = new WorkstationListPanel(aUser);
            DockPanel lRoot = new DockPanel { Margin = new Thickness(12) };
            TextBlock lTitle = MemberExtrasUi.ScreenTitle(Title);
            DockPanel.SetDock(lTitle, Dock.Top);
            lRoot.Children.Add(lTitle);
            lRoot.Children.Add(lPanel);
            Content = lRoot;
            Loaded += (s, e) => lPanel.Fill();
        }
    }

    /// <summary>
    /// Het supportcentrum (SUPPORTCENTER): de support-id van deze pc, de toegangsmodus hier, en de
    /// werkposten van deze databank met hun verloop. Niet-modaal, één venster.
    /// </summary>
    internal sealed class SupportCentreWindow : Window
    {
        public static void ShowSingle(ConnectedUser aUser)
        {
            SupportCentreWindow lExisting = Application.Current.Windows.OfType<SupportCentreWindow>().FirstOrDefault();
            if (lExisting != null)
            {
                if (lExisting.WindowState == WindowState.Minimized) lExisting.WindowState = WindowState.Normal;
                lExisting.Activate();
                return;
            }
            new SupportCentreWindow(aUser).Show();
        }

        private SupportCentreWindow(ConnectedUser aUser)
        {
            MemberExtrasUi.InitWindow(this, null, T.Or("SUPPORTCENTER", "Supportcentrum"), "Search/Computer.ico", 1100, 640, 760, 420);
            ShowInTaskbar = true;
            WorkstationListPanel lPanel = new WorkstationListPanel(aUser);
            DockPanel lRoot = new DockPanel { Margin = new Thickness(12) };
            TextBlock lTitle = MemberExtrasUi.ScreenTitle(Title);
            DockPanel.SetDock(lTitle, Dock.Top);
            lRoot.Children.Add(lTitle);
            TextBlock lOwn = MemberExtrasUi.Subtitle(new Thickness(0, 0, 0, 10));
            DockPanel.SetDock(lOwn, Dock.Top);
            lRoot.Children.Add(lOwn);
            lRoot.Children.Add(lPanel);
            Content = lRoot;
            Loaded += (s, e) =>
            {
                int lMode = SupportAgent.ReadAccessMode(aUser);
                lOwn.Text = T.Or("lblsupportid", "Support-id") + ": " + WorkstationRegistry.FormatSupportId(WorkstationRegistry.SupportId)
                    + "   " + (aUser.ComputerName ?? Environment.MachineName) + " - " + T.Or("lblaccess", "Toegang") + ": " + WorkstationListPanel.ModeText(lMode);
                lPanel.Fill();
            };
        }
    }
}
