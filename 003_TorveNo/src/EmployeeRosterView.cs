using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// The weekly staff roster: one row per employee shown, one column per day, the shifts, breaks, memos and
    /// absences of each cell as chips. A chip opens the shift, an empty cell adds one; the bar above moves between
    /// weeks and opens the filter, copy week, bulk edit, fixed rosters, print and the list.
    /// </summary>
    internal sealed class EmployeeRosterView : UserControl
    {
        private const string FilterSetting = "rosterfilter";

        private readonly ClientSettings _settings;
        private readonly ContentControl _host = new ContentControl();
        private readonly DockPanel _roster = new DockPanel();
        private readonly Grid _grid = new Grid();
        private readonly TextBlock _weekText = RosterUi.Label(string.Empty, 14, true);
        private DateTime _monday = RosterFormat.MondayOf(DateTime.Today);
        private RosterData _data;
        // The cell picked last: employee and day; bulk edit works on it.
        private int _selectedEmp;
        private DateTime? _selectedDay;

        public EmployeeRosterView(ConnectedUser aUser)
        {
            User = aUser;
            _settings = (Application.Current as App)?.ClientSettings;
            SetResourceReference(BackgroundProperty, "Bg");

            var lBar = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(16, 12, 16, 10) };
            lBar.Children.Add(RosterUi.Tool(null, (s, e) => GoTo(_monday.AddDays(-7)), "ChevronLeft"));
            lBar.Children.Add(RosterUi.Tool(T.Or("lbltoday", "Vandaag"), (s, e) => GoTo(RosterFormat.MondayOf(DateTime.Today))));
            lBar.Children.Add(RosterUi.Tool(null, (s, e) => GoTo(_monday.AddDays(7)), "ChevronRight"));
            _weekText.Margin = new Thickness(12, 0, 12, 0);
            _weekText.VerticalAlignment = VerticalAlignment.Center;
            lBar.Children.Add(_weekText);
            lBar.Children.Add(RosterUi.ToolSep());
            Button lFilter = null;
            lFilter = RosterUi.Tool(T.Or("lblselectemployee", "Medewerkers"), (s, e) => RosterFilterPopup.Show(this, lFilter), "Users");
            lBar.Children.Add(lFilter);
            lBar.Children.Add(RosterUi.Tool(T.Or("lbllist", "Lijst"), (s, e) => ShowList(), "List"));
            lBar.Children.Add(RosterUi.Tool(T.Or("lblprint", "Afdrukken"), (s, e) => RosterPrintWindow.Run(Owner, this, _monday), "Printer"));
            if (CanEdit)
            {
                lBar.Children.Add(RosterUi.ToolSep());
                lBar.Children.Add(RosterUi.Tool(T.Or("lbladdshift", "Shift toevoegen"), (s, e) => AddShift(FirstShownId(), DateTime.Today, null, null, true), "Plus"));
                lBar.Children.Add(RosterUi.Tool(T.Or("lblcopyweek", "Week kopiëren"), (s, e) => { if (CopyWeekWindow.Run(Owner, this, _monday)) Reload(); }, "Copy"));
                lBar.Children.Add(RosterUi.Tool(T.Or("lblbulkedit", "Bulk wijzigen"), (s, e) => BulkEdit(), "ListChecks"));
                lBar.Children.Add(RosterUi.Tool(T.Or("lblrosterpatterns", "Vaste roosters"), (s, e) => { RosterPatternsWindow.Run(Owner, this); Reload(); }, "Repeat"));
            }
            DockPanel.SetDock(lBar, Dock.Top);
            _roster.Children.Add(lBar);
            _roster.Children.Add(new ScrollViewer
            {
                Content = _grid,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                Margin = new Thickness(16, 0, 16, 16)
            });
            _host.Content = _roster;
            Content = _host;
        }

        public ConnectedUser User { get; }

        public int ClubId => User?.CurrentClub?.Id ?? 0;

        /// <summary>The name written with each change.</summary>
        public string MyName => User?.CurrentEmployee?.FullName ?? string.Empty;

        public bool CanEdit => User?.CurrentEmployee?.AllowEmployeeUpdate ?? false;

        /// <summary>Every active employee of the club that can stand in the roster.</summary>
        public List<RosterPerson> People { get; private set; } = new List<RosterPerson>();

        /// <summary>The employees the filter lets through; null when no filter is saved (everyone).</summary>
        public HashSet<int> FilterIds { get; private set; }

        /// <summary>The people the roster shows now.</summary>
        public List<RosterPerson> Shown => FilterIds == null ? People : People.Where(p => FilterIds.Contains(p.Id)).ToList();

        private Window Owner => Window.GetWindow(this);

        /// <summary>Loads the people and the saved filter, then the current week.</summary>
        public void Show()
        {
            _host.Content = _roster;
            People = LoadPeople();
            FilterIds = ReadFilter();
            Reload();
        }

        public string RosterData_Name(int aEmpId)
        {
            return People.FirstOrDefault(p => p.Id == aEmpId)?.Name
                ?? User?.Employees?.FindById(aEmpId)?.FullName
                ?? string.Empty;
        }

        /// <summary>Remembers the filter per user and club on this machine.</summary>
        public void SaveFilter(HashSet<int> aIds)
        {
            FilterIds = aIds;
            try { _settings?.WriteGuiClientSetting(FilterKey, aIds == null ? string.Empty : string.Join(",", aIds)); }
            catch (Exception ex) { DebugLog.Warn("rooster: filter: " + ex.Message, "Roster"); }
        }

        public void ClearSelection()
        {
            _selectedEmp = 0;
            _selectedDay = null;
        }

        public void Reload()
        {
            _weekText.Text = T.Or("lblweek", "Week") + " " + RosterFormat.IsoWeek(_monday) + " · "
                + _monday.ToString("d MMM") + " – " + _monday.AddDays(6).ToString("d MMM");
            try { _data = RosterData.Load(User, _monday, _monday.AddDays(7), Shown, ClubId); }
            catch (Exception ex)
            {
                DebugLog.Warn("rooster: laden: " + ex.Message, "Roster");
                MessageDialog.Warn(Owner, ex.Message);
                return;
            }
            BuildGrid();
        }

        /// <summary>After adding shifts: the week again and what was done.</summary>
        public void ShowAddResult(AddShiftsResult aResult, bool aRepeat)
        {
            Reload();
            if (aResult == null) return;
            var lParts = new List<string>
            {
                ClubUtilities.ResolvePlural(T.Or("lblnshifts", "{0} shifts"), aResult.ShiftsAdded).Replace("{0}", aResult.ShiftsAdded.ToString())
            };
            if (aResult.ShiftsReplaced > 0) lParts.Add(T.Or("lblnreplaced", "{0} vervangen").Replace("{0}", aResult.ShiftsReplaced.ToString()));
            if (aResult.ConflictDaysSkipped > 0) lParts.Add(T.Or("lblnconflictsskipped", "{0} dagen overgeslagen").Replace("{0}", aResult.ConflictDaysSkipped.ToString()));
            if (aResult.AbsenceDaysSkipped > 0) lParts.Add(T.Or("lblndaysleaveskipped", "{0} dagen verlof overgeslagen").Replace("{0}", aResult.AbsenceDaysSkipped.ToString()));
            if (aResult.MemosAdded > 0) lParts.Add(T.Or("lblnmemos", "{0} memo's").Replace("{0}", aResult.MemosAdded.ToString()));
            MessageDialog.Info(Owner, aRepeat ? T.Or("lblrepeated", "Herhaald") : T.Or("lbladded", "Toegevoegd"), string.Join(" · ", lParts));
        }

        /// <summary>True when the employee has no absence from aStart to aEnd, or the user goes on anyway.</summary>
        public bool ConfirmDespiteAbsence(int aEmpId, DateTime aStart, DateTime aEnd)
        {
            RosterEntry lAbsence = _data?.Entries.FirstOrDefault(x => x.EmployeeId == aEmpId && x.IsAbsence && x.Start < aEnd && x.End > aStart);
            if (lAbsence == null) return true;
            return MessageDialog.Ask(Owner, T.Or("msgabsenceconfirm", "Deze medewerker is dan afwezig. Toch bewaren?"), lAbsence.Title);
        }

        private string FilterKey => FilterSetting + "_" + (User?.CurrentEmployee?.EmployeeId ?? 0) + "_" + ClubId;

        private HashSet<int> ReadFilter()
        {
            try
            {
                string lValue = _settings?.INIRead(_settings.IniFilePath, "Gui", FilterKey, string.Empty) ?? string.Empty;
                if (lValue.Length == 0) return null;
                return new HashSet<int>(lValue.Split(',').Select(s => int.TryParse(s, out int i) ? i : 0).Where(i => i > 0));
            }
            catch { return null; }
        }

        private List<RosterPerson> LoadPeople()
        {
            var lPeople = new List<RosterPerson>();
            try
            {
                foreach (Employee lEmp in User.Employees.Cast<Employee>().Where(e => e.Active))
                {
                    string lGroup = string.Empty;
                    try { if (lEmp.GroupId > 0) lGroup = User.EmployeeGroups.FindById(lEmp.GroupId)?.Description ?? string.Empty; }
                    catch { }
                    lPeople.Add(new RosterPerson
                    {
                        Id = lEmp.Id,
                        Name = lEmp.FullName ?? string.Empty,
                        GroupId = lEmp.GroupId,
                        Group = lGroup,
                        // Contract hours are per week; the roster counts in minutes.
                        ContractMinutes = lEmp.ContractHours > 0 ? (int?)(int)Math.Round(lEmp.ContractHours * 60) : null
                    });
                }
            }
            catch (Exception ex) { DebugLog.Warn("rooster: medewerkers: " + ex.Message, "Roster"); }
            return lPeople.OrderBy(p => p.Name).ToList();
        }

        private void GoTo(DateTime aMonday)
        {
            _monday = aMonday;
            ClearSelection();
            Reload();
        }

        private int FirstShownId() => _selectedEmp > 0 ? _selectedEmp : Shown.FirstOrDefault()?.Id ?? 0;

        private void BuildGrid()
        {
            _grid.Children.Clear();
            _grid.RowDefinitions.Clear();
            _grid.ColumnDefinitions.Clear();
            _grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(200) });
            List<DateTime> lDays = _data.Days.ToList();
            foreach (DateTime d in lDays) _grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star), MinWidth = 130 });

            _grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            for (int c = 0; c < lDays.Count; c++)
                Place(RosterUi.Label(RosterFormat.DayShort(lDays[c]) + " " + lDays[c].ToString("dd/MM"), 12.5, lDays[c] == DateTime.Today), 0, c + 1);

            int lRow = 1;
            foreach (RosterPerson lPerson in _data.People)
            {
                _grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto, MinHeight = 48 });
                var lName = new StackPanel { Margin = new Thickness(0, 6, 8, 6) };
                lName.Children.Add(RosterUi.Label(lPerson.Name, 12.5, true));
                string lPlanned = RosterFormat.Hours(_data.PlannedMinutes(lPerson.Id));
                int? lContract = _data.ContractMinutes(lPerson);
                lName.Children.Add(RosterUi.Muted(lContract.HasValue ? lPlanned + " / " + RosterFormat.Hours(lContract.Value) : lPlanned));
                Place(lName, lRow, 0);
                for (int c = 0; c < lDays.Count; c++) Place(Cell(lPerson, lDays[c]), lRow, c + 1);
                lRow++;
            }
        }

        private void Place(UIElement aElement, int aRow, int aColumn)
        {
            Grid.SetRow(aElement, aRow);
            Grid.SetColumn(aElement, aColumn);
            _grid.Children.Add(aElement);
        }

        private UIElement Cell(RosterPerson aPerson, DateTime aDay)
        {
            var lPanel = new StackPanel { Margin = new Thickness(2, 4, 2, 4) };
            foreach (RosterEntry lEntry in _data.Cell(aPerson.Id, aDay))
            {
                Border lChip = RosterUi.Chip(lEntry, true);
                lChip.Cursor = Cursors.Hand;
                RosterEntry lThis = lEntry;
                lChip.MouseLeftButtonUp += (s, e) =>
                {
                    e.Handled = true;
                    if (lThis.IsLine && ShiftEditWindow.Run(Owner, this, lThis)) Reload();
                };
                if (CanEdit && lEntry.Kind == RosterKind.Shift)
                {
                    var lMenu = new ContextMenu();
                    var lRepeat = new MenuItem { Header = T.Or("lblrepeat", "Herhalen…") };
                    lRepeat.Click += (s, e) => { if (RepeatShiftWindow.Run(Owner, this, lThis)) Reload(); };
                    lMenu.Items.Add(lRepeat);
                    lChip.ContextMenu = lMenu;
                }
                lPanel.Children.Add(lChip);
            }
            var lCell = new Border { Child = lPanel, Background = System.Windows.Media.Brushes.Transparent, BorderThickness = new Thickness(0, 0, 0, 1) };
            lCell.SetResourceReference(Border.BorderBrushProperty, "CardGridRowLine");
            lCell.MouseLeftButtonDown += (s, e) =>
            {
                _selectedEmp = aPerson.Id;
                _selectedDay = aDay;
                if (e.ClickCount == 2 && CanEdit) AddShift(aPerson.Id, aDay, null, null, false);
            };
            return lCell;
        }

        private void AddShift(int aEmp, DateTime aDay, TimeSpan? aFrom, TimeSpan? aTo, bool aWholeWeek)
        {
            if (!CanEdit) return;
            if (AddShiftWindow.Run(Owner, this, aEmp, aDay, aFrom, aTo, aWholeWeek)) Reload();
        }

        private void BulkEdit()
        {
            int lEmp = FirstShownId();
            DateTime lFrom = _selectedDay ?? _monday;
            if (BulkEditWindow.Run(Owner, this, lEmp, lFrom, _monday.AddDays(6) < lFrom ? lFrom : _monday.AddDays(6))) Reload();
        }

        private void ShowList()
        {
            var lList = new RosterListView(User, this);
            lList.Closed += () => { _host.Content = _roster; Reload(); };
            _host.Content = lList;
        }
    }
}
