/*
 * Builds the quick-booking rows on the reservations and wait-list tabs, attaches a popup
 * name-suggestion list to member name boxes, and keeps the window header and status bars current.
 * A quick booking takes the member ID from the ID box, or from the _quickPick name-to-ID map when
 * only a name is typed. Reservations are then handed to MemberIdChanged, and wait-list entries go
 * to a WaitingList for the saved item. Every suggestion popup is registered in _nameSuggestPopups
 * so that CloseNameSuggest can close all of them before a booking. InitLayout wires a UI timer
 * that refreshes the header, plus handlers that run CheckConflicts when the employee, room, date
 * or times change; the _loading flag holds those checks back while fields are being filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;
using CalendarItem = Drabezo.TorveNo.BusinessLayer.CalendarItem;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.Logon;
using Drabezo.Utilities.General;
using Member = Drabezo.TorveNo.BusinessLayer.Member;
using Colors = System.Windows.Media.Colors;

namespace TorveNo
{
  /// <summary>
  /// Modal window for editing a calendar activity: details, participants and the button strip.
  /// </summary>
  public partial class ActivityWindow : Window
  {
    /// <summary>
    /// Static, so a single delegate is shared by every ActivityWindow instance rather than held per
    /// window.
    /// </summary>
    public static Func<int, bool> AddReservationToBar;
    public static Action ShowBar;

    #region Form collapse

    /// <summary>
    /// Key in the INI "Gui" section that InitLayout reads; only the value "1" means collapsed.
    /// </summary>
    private const string FormCollapsedKey = "activity_form_collapsed";

    private bool _formCollapsed;
    private bool? _lastListVariant;

    #endregion

    #region Double-booking check

    private int _conflictCalId;
    private string _conflictKey;

    #endregion

    #region Bottom-button states

    private DataGridTemplateColumn _nameColumn;
    private int _subStatusRun;

    #endregion

    /// <summary>
    /// Assigned through QuickRow's out parameters; QuickBook and QuickWait pick the wait pair or
    /// the reservation pair by aWait.
    /// </summary>
    private TextBox _quickResId;
    private TextBox _quickResName;
    private TextBox _quickWaitId;
    private TextBox _quickWaitName;

    private readonly ConnectedUser _user;
    private readonly CalendarGroup _group;
    private CalendarItem _item;
    private Activity _program;

    private bool _wasNewItem;
    private bool _changed;
    private DateTime _lastModifiedOn;

    private bool _oneMemberMode;
    private bool _twoMemberMode;
    private decimal _amountCharged1;
    private decimal _amountCharged2;
    private bool _loading;
    private bool _failed;
    private bool _closeWithoutAsking;
    private bool _showPayments;
    private bool _paymentsRequested;

    private List<int> _navIds;
    private int _navMemberId;
    /// <summary>
    /// Maps a member name to its member ID. It is null until LoadQuickPick fills it, and it is set
    /// back to null when a search returns no picks or after a mouse pick, which makes the next
    /// focus load it again.
    /// </summary>
    private Dictionary<string, int> _quickPick;
    private TimeSpan _timeFrom;
    private TimeSpan _timeTo;

    // snapshot of the fields, to detect changes.
    private string _snapDescription;
    private DateTime _snapStart;
    private DateTime _snapStop;
    private string _snapSetId;
    private string _snapNote;
    private int _snapMax;
    private bool _snapPrivate;
    private int _snapEmployeeId;

    /// <summary>
    /// To prevent recursive member text boxes eventhandlers triggering each other
    /// </summary>
    private bool _settingMember;

    #region Quick booking

    /// <summary>
    /// Adds a quick-booking row (member ID + name + "Toevoegen") to the reservations tab and to the wait-list tab,
    /// and hooks the name suggestion to the two member fields.
    /// </summary>
    private void SetupQuickBooking()
    {
      // Any exception is only logged as a warning, so the caller carries on and the window simply
      // has no quick rows.
      try
      {
        // Once loading has failed, no quick rows are added.
        if (_failed)
        {
          return;
        }

        // Inserting at index 1 keeps each card after the first child of its tab.
        pageReservations.Children.Insert(1, QuickRow(false, out _quickResId, out _quickResName));
        pageWaitList.Children.Insert(1, QuickRow(true, out _quickWaitId, out _quickWaitName));

        // With a null callback these window fields take the one-member path: a unique hit is
        // picked directly, otherwise FillMemberFromNames is called.
        AttachNameSuggest(txtMember1, null);
        AttachNameSuggest(txtMember2, null);
      }
      catch (Exception ex)
      {
        DebugLog.Warn("activiteit: snelboeken: " + ex.Message, "Activity");
      }
    }

    /// <summary>
    /// Returns the docked card, and hands back its ID and name boxes through the out parameters so
    /// the caller can keep them in fields.
    /// </summary>
    private FrameworkElement QuickRow(bool aWait, out TextBox aId, out TextBox aName)
    {
      // One card per tab: ID (10 digits), name, Toevoegen and, when the employee may add members, "Nieuwe klant".
      DockPanel lRow = new DockPanel { LastChildFill = false };
      Border lCard = new Border
      {
        Margin = new Thickness(0, 10, 0, 0),
        Padding = new Thickness(12, 9, 12, 9),
        CornerRadius = new CornerRadius(8),
        BorderThickness = new Thickness(1),
        Child = lRow
      };
      lCard.SetResourceReference(Border.BackgroundProperty, "CardGridHeader");
      lCard.SetResourceReference(Border.BorderBrushProperty, "CardGridBorder");
      DockPanel.SetDock(lCard, Dock.Bottom);

      TextBlock lIdLabel = new TextBlock
      {
        Text = T.Or(aWait ? "lblmemberid2" : "lblmemberid", "Lid Nr."),
        VerticalAlignment = VerticalAlignment.Center,
        Margin = new Thickness(0, 0, 6, 0)
      };
      lIdLabel.SetResourceReference(TextBlock.ForegroundProperty, "ExeSubtleText");
      lRow.Children.Add(lIdLabel);

      TextBox lIdBox = new TextBox { Width = 80, MaxLength = 10, HorizontalContentAlignment = HorizontalAlignment.Right, ToolTip = T.Or("lblmemberid", "Lid Nr.") };
      lIdBox.SetResourceReference(FrameworkElement.StyleProperty, "ExeTextBox");
      lIdBox.Margin = new Thickness(0, 0, 8, 0);
      // Typed non-digits are swallowed here. Pasting does not raise PreviewTextInput, so the
      // pasting handler below repeats the check. For example, "12a" is refused, while " 123 "
      // passes because it is trimmed first; QuickBook trims it again later.
      lIdBox.PreviewTextInput += (s, e) => { if (!e.Text.All(char.IsDigit)) { e.Handled = true; } };
      DataObject.AddPastingHandler(lIdBox, (s, e) =>
      {
        string lText = e.DataObject.GetDataPresent(DataFormats.UnicodeText)
          ? e.DataObject.GetData(DataFormats.UnicodeText) as string : null;

        if (lText == null || !lText.Trim().All(char.IsDigit))
        {
          e.CancelCommand();
        }
      });
      lRow.Children.Add(lIdBox);

      TextBlock lNameLabel = new TextBlock
      {
        Text = T.Or(aWait ? "lblName2" : "lblName", "Naam"),
        VerticalAlignment = VerticalAlignment.Center,
        Margin = new Thickness(0, 0, 6, 0)
      };
      lNameLabel.SetResourceReference(TextBlock.ForegroundProperty, "ExeSubtleText");
      lRow.Children.Add(lNameLabel);

      TextBox lNameBox = new TextBox { Width = 230, MaxLength = 100 };
      lNameBox.SetResourceReference(FrameworkElement.StyleProperty, "ExeTextBox");
      lNameBox.Margin = new Thickness(0, 0, 8, 0);
      lRow.Children.Add(lNameBox);

      Button lAdd = new Button
      {
        Content = new StackPanel
        {
          Orientation = Orientation.Horizontal,
          Children =
          {
            new MahApps.Metro.IconPacks.PackIconLucide { Kind = MahApps.Metro.IconPacks.PackIconLucideKind.Plus, Width = 16, Height = 16, VerticalAlignment = VerticalAlignment.Center, Foreground = new SolidColorBrush(Color.FromRgb(0x16, 0xA3, 0x4A)) },
            new TextBlock { Text = T.Or("btnAdd", "Toevoegen"), Margin = new Thickness(6, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center }
          }
        }
      };
      lAdd.SetResourceReference(FrameworkElement.StyleProperty, "ExeFlatButton");
      lRow.Children.Add(lAdd);

      // a new customer: on the reservations row only, and only when the employee may add members
      if (!aWait && _user?.CurrentEmployee?.AllowMemberUpdate == true)
      {
        Button lNewMember = new Button
        {
          Content = new StackPanel
          {
            Orientation = Orientation.Horizontal,
            Children =
            {
              new MahApps.Metro.IconPacks.PackIconLucide { Kind = MahApps.Metro.IconPacks.PackIconLucideKind.UserRoundPlus, Width = 16, Height = 16, VerticalAlignment = VerticalAlignment.Center },
              new TextBlock { Text = T.Or("lblNewCustomer", "Nieuwe klant"), Margin = new Thickness(6, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center }
            }
          },
          Margin = new Thickness(6, 0, 0, 0)
        };
        lNewMember.SetResourceReference(FrameworkElement.StyleProperty, "ExeFlatButton");
        lNewMember.Click += (s, e) => QuickNewMember();
        lRow.Children.Add(lNewMember);
      }

      // One local handler, so the button and both Enter keys all call QuickBook with the same
      // aWait.
      void Go(object s, RoutedEventArgs e) => QuickBook(aWait);

      lAdd.Click += Go;

      // Enter in either field books too (a scanner is followed by "Enter")
      lIdBox.KeyDown += (s, e) => { if (e.Key == Key.Return) { e.Handled = true; QuickBook(aWait); } };
      lNameBox.KeyDown += (s, e) => { if (e.Key == Key.Return) { e.Handled = true; QuickBook(aWait); } };

      // A picked name writes its ID into the ID box, and an ID of 0 clears the box.
      AttachNameSuggest(lNameBox, id => lIdBox.Text = id > 0 ? id.ToString() : string.Empty);

      // the name list is loaded when the field gets focus..
      lNameBox.GotKeyboardFocus += (s, e) => { if (_quickPick == null) { LoadQuickPick(); } };

      aId = lIdBox;
      aName = lNameBox;

      return lCard;
    }

    /// <summary>
    /// Adds the member typed on the quick-booking row to the open (saved) activity.
    /// </summary>
    /// <param name="aWait">true for the wait-list row, false for the reservations row</param>
    private void QuickBook(bool aWait)
    {
      // Only a saved item (Id above 0) that is not cancelled and allows reservations can be
      // booked; in every other case the call does nothing.
      if (_item == null || _item.Cancelled || _item.Id <= 0 || !_allowReservation)
      {
        return;
      }

      // Open suggestion lists are closed and CommitGrids runs before the reservations or the wait
      // list change.
      CloseNameSuggest();
      CommitGrids();

      TextBox lIdBox = aWait ? _quickWaitId : _quickResId;
      TextBox lNameBox = aWait ? _quickWaitName : _quickResName;

      string lIdText = (lIdBox.Text ?? string.Empty).Trim();
      string lName = (lNameBox.Text ?? string.Empty).Trim();

      // An empty ID is resolved only through an exact name key in _quickPick. Without a match,
      // focus goes back to the ID box and nothing is booked.
      if (lIdText.Length == 0)
      {
        // only a name typed: take the id of that name from the list
        if (lName.Length > 0 && _quickPick != null && _quickPick.TryGetValue(lName, out int lPickedId))
        {
          lIdText = lPickedId.ToString();
        }
        else
        {
          lIdBox.Focus();
          return;
        }
      }

      // MaxLength 10 still lets through values above int.MaxValue: "9999999999" fails TryParse, so
      // msgNotNumeric is shown.
      if (!int.TryParse(lIdText, out int lId) || lId < 0)
      {
        MessageDialog.Warn(this, T.Get("msgNotNumeric"));
        lIdBox.Focus();
        return;
      }

      // ID 0 is accepted only together with a name. A bare "0" just moves focus to the name box.
      if (lId == 0 && lName.Length == 0)
      {
        lNameBox.Focus();

        return;
      }

      if (aWait)
      {
        QuickWait(lId, lName);
      }
      else
      {
        // The duplicate warning does not stop the booking: MemberIdChanged is still called
        // afterwards.
        if (lId > 0 && _reservations.Any(r => r.MemberId == lId))
        {
          MessageDialog.Warn(this, T.Get("msgAlreadyReservation", lId.ToString(), _item.Description, string.Empty));
        }

        MemberIdChanged(null, lId, lName.Length > 0 ? lName : null);
      }

      // Both boxes are cleared on either path, including after QuickWait has shown a warning.
      lIdBox.Text = string.Empty;
      lNameBox.Text = string.Empty;

      lIdBox.Focus();
    }

    /// <summary>
    /// A new customer from the quick-booking row, added to this activity right away.
    /// </summary>
    private void QuickNewMember()
    {
      // Same guard as QuickBook: a saved, not cancelled item that allows reservations.
      if (_item == null || _item.Cancelled || _item.Id <= 0 || !_allowReservation)
      {
        return;
      }

      CloseNameSuggest();

      // A null result means no member came back from the dialog, so nothing is added.
      Member lMember = QuickMemberWindow.Ask(this, _user);

      if (lMember == null)
      {
        return;
      }

      CommitGrids();

      MemberIdChanged(null, lMember.Id, null);
    }

    /// <summary>
    /// Puts a member on the reservation waiting list, straight from an id.
    /// </summary>
    private void QuickWait(int aMemberId, string aName)
    {
      Member lMember;

      try
      {
        // Looking up the member and filtering by ScreenItem share one try block. A failure in
        // either step is logged and reported as "member not found".
        lMember = new Member(_user, aMemberId, true, 0);
        lMember.FilterByCalendarItem(ScreenItem);
      }
      catch (Exception lEx)
      {
        DebugLog.Warn("activiteit: reservelijst lid: " + lEx.Message, "Activity");
        MessageDialog.Warn(this, T.Get("msgMemberNotFound", aMemberId.ToString(), string.Empty, string.Empty));
        return;
      }

      // A reservation block only produces an information message; the member is still put on the
      // wait list.
      if (lMember.IsReservationBlocked && lMember.ReservationsBlockedEndDate.HasValue)
      {
        MessageDialog.Info(this, T.Get("msgWarning"),
          T.Get("msgWarningReservationsBlocked", lMember.ReservationsBlockedEndDate.Value.ToLongDateString(), string.Empty, string.Empty));
      }

      try
      {
        WaitingList lWaitingList = new WaitingList(_user, _item.Id);
        // When no name was typed, the member's full name is used.
        lWaitingList.Add(lMember.MemberId, string.IsNullOrEmpty(aName) ? lMember.FullName : aName, 1, LogType.Undefined, string.Empty, null);
        Touched();
      }
      catch (Exception lEx)
      {
        // For example, "Full. Try later" becomes "Full". A message that starts with a period is
        // not cut, because IndexOf must be above 0.
        string lMessage = lEx.Message;
        // Messages are cut at the first period, except those starting with "drabezo", which are
        // shown whole.
        if (lMessage.IndexOf('.') > 0 && !lMessage.ToLower().StartsWith("drabezo")) { lMessage = lMessage.Substring(0, lMessage.IndexOf('.')); }
        MessageDialog.Info(this, T.Get("msgWarning"), lMessage);
      }

      // Availability is refreshed whether the add succeeded or failed.
      SetAvailability(false);
    }

    /// <summary>
    /// Shows a small list under the text box with members whose name matches what is typed.
    /// </summary>
    /// <param name="aBox">The name field</param>
    /// <param name="aPicked">Called with the chosen id, or 0 (no choice); null = one-member mode</param>
    private void AttachNameSuggest(TextBox aBox, Action<int> aPicked)
    {
      if (aBox == null)
      {
        return;
      }

      // Each call builds its own popup and registers it in _nameSuggestPopups, so that
      // CloseNameSuggest can reach it.
      ListBox lList = new ListBox
      {
        BorderThickness = new Thickness(0),
        Background = Brushes.Transparent,
        MaxHeight = 260,
        Focusable = false
      };

      ScrollViewer.SetHorizontalScrollBarVisibility(lList, ScrollBarVisibility.Disabled);

      Border lBorder = new Border
      {
        Margin = new Thickness(0, 0, 8, 10),
        CornerRadius = new CornerRadius(6),
        Padding = new Thickness(3),
        BorderThickness = new Thickness(1),
        Child = lList,
        Effect = new DropShadowEffect
        {
          BlurRadius = 10,
          ShadowDepth = 2,
          Direction = 270,
          Opacity = 0.16,
          Color = Colors.Black
        }
      };

      lBorder.SetResourceReference(Border.BackgroundProperty, "ExeFieldBg");
      lBorder.SetResourceReference(Border.BorderBrushProperty, "ExeFieldBorder");
      lList.SetResourceReference(ForegroundProperty, "ExeFieldText");

      // StaysOpen false closes the popup on a click outside it. Focusable false keeps keyboard
      // focus in the text box, so typing goes on and PreviewKeyDown can steer the list.
      Popup lPopup = new Popup
      {
        PlacementTarget = aBox,
        Placement = PlacementMode.Bottom,
        VerticalOffset = 2,
        AllowsTransparency = true,
        StaysOpen = false,
        Focusable = false,
        Child = lBorder
      };

      _nameSuggestPopups.Add(lPopup);

      bool lPicking = false; // true while a picked name is written into the field: no new search for it

      aBox.TextChanged += (s, e) =>
      {
        if (lPicking)
        {
          return;
        }

        try
        {
          // A null result clears _quickPick and queues a reload at ApplicationIdle. The reload
          // runs only if the box still has focus and the map is still null by then.
          ActivityMemberPick[] lPicks = MemberNameSuggest.Matches(aBox.Text);

          if (lPicks == null)
          {
            _quickPick = null;
            Dispatcher.BeginInvoke(new Action(() => { if (aBox.IsKeyboardFocusWithin && _quickPick == null) { LoadQuickPick(); } }),
              DispatcherPriority.ApplicationIdle);

            if (aPicked == null)
            {
              return;
            }

            // With a picked-callback the quick-booking id field is emptied, so a stale id from
            // an earlier pick is not booked under a changed name.
            aPicked(0);

            lList.ItemsSource = null;
            if (lPopup.IsOpen) { lPopup.IsOpen = false; }

            return;
          }

          // Only boxes with a callback (the quick rows) show the full pick list right away. The
          // window's member fields act only on the ScheduleTyping result.
          if (aPicked != null)
          {
            lList.ItemsSource = lPicks;
            lPopup.Width = aBox.ActualWidth;
            if (!lPopup.IsOpen) { lPopup.IsOpen = true; }
          }

          // ScheduleTyping reports its hits through the callback. A unique hit is picked directly.
          // Without a callback, the names fill the member field. Otherwise the name list replaces
          // the picks in the popup.
          MemberNameSearch.ScheduleTyping(Dispatcher, aBox, lPicks, lHits =>
          {
            if (lHits.Unique)
            {
              lList.ItemsSource = null;
              if (lPopup.IsOpen) { lPopup.IsOpen = false; }
              PickMemberFromSearch(aPicked, lHits.Ids[0]);
            }
            else if (aPicked == null)
            {
              lList.ItemsSource = null;
              if (lPopup.IsOpen) { lPopup.IsOpen = false; }
              FillMemberFromNames(lHits.Names, false);
            }
            else
            {
              lList.ItemsSource = lHits.Names;
            }
          });
        }
        catch (Exception lEx)
        {
          DebugLog.Warn("activiteit: suggestie: " + lEx.Message, "Activity");
        }
      };

      // up/down/enter/esc go to the list while it is open only
      aBox.PreviewKeyDown += (s, e) =>
      {
        if (!lPopup.IsOpen)
        {
          return;
        }

        switch (e.Key)
        {
          case Key.Down:
            // Down on the last row stays there. On an empty list Count - 1 is -1, so nothing stays
            // selected. Up from no selection gives Math.Max(-2, 0) = 0.
            lList.SelectedIndex = Math.Min(lList.SelectedIndex + 1, lList.Items.Count - 1);
            e.Handled = true;
            break;

          case Key.Up:
            lList.SelectedIndex = Math.Max(lList.SelectedIndex - 1, 0);
            e.Handled = true;
            break;

          case Key.Escape:
            lPopup.IsOpen = false;
            e.Handled = true;
            break;

          case Key.Return:
            if (lList.SelectedItem is ActivityMemberPick lLine)
            {
              int lId = 0;
              // The ID stays 0 when _quickPick is null or lacks the name, so the callback clears
              // the ID box.
              _quickPick?.TryGetValue(lLine.Name, out lId);

              // Setting lPicking around the write stops TextChanged from starting a new search for
              // the picked name.
              lPicking = true;
              aBox.Text = lLine.Name;
              lPicking = false;

              lList.ItemsSource = null;
              lPopup.IsOpen = false;
              e.Handled = true;

              aPicked?.Invoke(lId);
            }
            break;
        }
      };

      // focus leaving the field for anything but the list closes the list
      aBox.LostKeyboardFocus += (s, e) =>
      {
        // Focus that moves into the list itself keeps the popup open, so the mouse-up pick below
        // can still happen.
        if (lPopup.IsOpen && !IsInsideSuggest(e.NewFocus as DependencyObject, lBorder))
        {
          lPopup.IsOpen = false;
        }
      };

      lList.PreviewMouseLeftButtonUp += (s, e) =>
      {
        if (lList.SelectedItem is ActivityMemberPick lLine)
        {
          int lId = 0;
          _quickPick?.TryGetValue(lLine.Name, out lId);

          lPicking = true;
          aBox.Text = lLine.Name;
          lPicking = false;

          lList.ItemsSource = null;
          if (lPopup.IsOpen) { lPopup.IsOpen = false; }

          // Unlike a keyboard pick, a mouse pick resets _quickPick after the lookup, so the map is
          // loaded again on the next focus.
          _quickPick = null;

          // The callback is deferred at Background priority, so it runs after the current mouse
          // event has finished.
          aBox.Dispatcher.BeginInvoke(new Action(() =>
          {
            aPicked?.Invoke(lId);
          }), DispatcherPriority.Background, null);
        }
      };
    }

    /// <summary>
    /// Closes the name-suggest lists; false when none was open.
    /// </summary>
    private bool CloseNameSuggest()
    {
      // Reports whether any popup was open. QuickBook and QuickNewMember ignore the result.
      bool lClosed = false;

      foreach (Popup lPopup in _nameSuggestPopups)
      {
        if (lPopup.IsOpen)
        {
          lPopup.IsOpen = false;
          lClosed = true;
        }
      }

      return lClosed;
    }

    /// <summary>
    /// A point inside the popup counts as inside aParent: the popup is no VisualTreeChild of the window.
    /// </summary>
    private static bool IsInsideSuggest(DependencyObject d, DependencyObject aParent)
    {
      // Climbs visual parents for Visuals and logical parents otherwise. An item inside the list
      // therefore reaches lBorder even though the popup sits outside the window's tree.
      for (; d != null; d = d is Visual ? VisualTreeHelper.GetParent(d) : LogicalTreeHelper.GetParent(d))
      {
        if (d == aParent)
        {
          return true;
        }
      }

      return false;
    }

    #endregion

    #region Layout, live parts

    private void InitLayout()
    {
      // Money is static on ActivityReservationRow, so the window that ran InitLayout last decides
      // the rounding for all rows.
      ActivityReservationRow.Money = aAmount => _user.RoundMoneyCurrency(aAmount);

      // The room is marked required unless the group is in employee view. The employee is marked
      // required when the group makes it mandatory or uses employee view.
      reqRoom.Text = !_group.EmployeeView ? " *" : string.Empty;
      reqEmployee.Text = _group.EmployeeMandatory || _group.EmployeeView ? " *" : string.Empty;

      btnHistory.ToolTip = T.Or("lblShowAllHistoryOfThisActivity", "Alle wijzigingen van deze activiteit");

      cancelledBar.Visibility = Vis(_item.Cancelled);

      try
      {
        // A missing Settings object gives null, which is not "1". A read error is swallowed. In
        // both cases the form starts expanded.
        _formCollapsed = Settings?.INIRead(Settings.IniFilePath, "Gui", FormCollapsedKey) == "1";
      }
      catch
      {
      }

      // the header is refreshed on every timer tick
      _uiTimer.Tick += (s, e) => UpdateLive();

      // The timer starts only once the window has loaded, and it is stopped on Closed so ticks no
      // longer touch a closed window.
      Loaded += (s, e) =>
      {
        _uiTimer.Start();
        UpdateLive();
        CheckConflicts();
        ApplyParticipantRights();
      };

      Closed += (s, e) => _uiTimer.Stop();

      // Selection and date changes skip the conflict check while _loading is set. The time boxes
      // check on LostFocus without that guard.
      cmbEmployee.SelectionChanged += (s, e) => { if (!_loading) { CheckConflicts(); } };
      cmbRoom.SelectionChanged += (s, e) => { if (!_loading) { CheckConflicts(); } };
      dpFrom.SelectedDateChanged += (s, e) => { if (!_loading) { CheckConflicts(); } };
      txtTimeFrom.LostFocus += (s, e) => CheckConflicts();
      txtTimeTo.LostFocus += (s, e) => CheckConflicts();

      // Fills the header once before Loaded, so it is not empty until the first tick.
      UpdateLive();
    }

    /// <summary>
    /// Refreshes the header title and subtitle, the description counter and the status chips and bars.
    /// </summary>
    private void UpdateLive()
    {
      if (_item == null)
      {
        return;
      }

      try
      {
        string lProgram = cmbProgram.SelectedItem as string ?? string.Empty;
        string lDescription = (txtDescription.Text ?? string.Empty).Trim();

        // Title fallback order: the description, then the program name, then "-".
        txtHeadTitle.Text = lDescription.Length > 0 ? lDescription : lProgram.Length > 0 ? lProgram : "-";

        List<string> lLine = new List<string>();

        if (!string.IsNullOrEmpty(_group?.Description)) { lLine.Add(_group.Description); }

        DateTime lStart = StartValue;
        DateTime lStop = StopValue;

        lLine.Add(lStart.ToString("ddd dd/MM/yyyy"));
        // When start and stop fall on the same day only the stop time is shown, as in "10:00 –
        // 11:30". On a later day the stop also shows its weekday and date in "ddd dd/MM HH:mm"
        // form.
        lLine.Add(lStart.ToString("HH:mm") + " – " + (lStop.Date != lStart.Date ? lStop.ToString("ddd dd/MM HH:mm") : lStop.ToString("HH:mm")));

        if (SelectedRoomText.Length > 0) { lLine.Add(SelectedRoomText); }

        ActivityOption lEmployeeOption = cmbEmployee.SelectedItem as ActivityOption;
        if (lEmployeeOption != null && lEmployeeOption.Id > 0 && lEmployeeOption.Text.Length > 0) { lLine.Add(lEmployeeOption.Text); }

        txtHeadSub.Text = string.Join(" · ", lLine);
        txtDescCount.Text = (txtDescription.Text ?? string.Empty).Length + "/" + txtDescription.MaxLength;

        privateChip.Visibility = Vis(chkPrivate.IsChecked.GetValueOrDefault());
        // The unsaved chip shows only for an item that is not cancelled, while saving is enabled
        // and HasChanges reports edits.
        unsavedChip.Visibility = Vis(!_item.Cancelled && btnSave.IsEnabled && HasChanges());

        // Only the date is compared, so an activity earlier today is not treated as past.
        bool lInPast = lStart.Date < _user.Now.Date;
        pastBar.Visibility = Vis(lInPast && !_item.Cancelled);
        if (lInPast) { txtPast.Text = T.Or("msgActivityPast", "Deze activiteit ligt in het verleden."); }

        // Once visible, the to-date row stays visible. Otherwise it appears when the to date
        // differs from the from date, with an empty picker counting as the start date.
        toDateRow.Visibility = Vis(toDateRow.Visibility == Visibility.Visible
          || (dpTo.SelectedDate ?? lStart).Date != (dpFrom.SelectedDate ?? lStart).Date);
      }
      catch (Exception lEx)
      {
        DebugLog.Warn("activiteit: kop: " + lEx.Message, "Activity");
      }
    }

    private void ShowHeaderColor(SolidColorBrush aBrush)
    {
      // Note-only groups always get the muted resource brush. A null brush falls back to the
      // border resource.
      if (aBrush != null && !_group.OnlyNote)
      {
        colorBar.Background = aBrush;
      }
      else
      {
        colorBar.SetResourceReference(Border.BackgroundProperty, _group.OnlyNote ? "CardGridMuted" : "CardGridBorder");
      }
    }

    #endregion
  }
}
