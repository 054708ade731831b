/*
 * A WPF dialog for reading and editing one member's notes, one note at a time. The static entry
 * points close or reuse an open member file, then build a new one and place it at the owner's
 * bottom right with ShowAt. The constructor builds the controls and loads the notes, then wires
 * closing, saving and size handling. The text box and switches hold edits until StoreEdits copies
 * them into the current MemberFile (_file at _index). Navigation, adding, saving and closing all
 * call StoreEdits first, so typing is not lost when the shown note changes. Files.Update writes to
 * the database, and closing without saving either asks to save or refreshes the items back to what
 * is stored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using TorveNo.Helpers;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;
using MahApps.Metro.IconPacks;
using System.Media;
using System.Windows.Media.Animation;
using System.Drawing.Printing;

namespace TorveNo
{
  /// <summary>
  /// The member file: a dialog with the member's notes, navigable with 'previous' and
  /// 'next'. Each note has a "read" and a "shown at check-in" switch. Opened at check-in,
  /// the dialog starts on the first unread note and plays a chime for check-in notes.
  /// </summary>
  internal sealed class MemberFileWindow : ConfigWindow
  {
    private readonly ConnectedUser _user;
    private readonly ClientSettings _settings;
    private readonly Member _member;
    /// <summary>
    /// Set only by ShowAfterCheckIn; it gates both the chime in SetMemberFile and the fade-in on
    /// load.
    /// </summary>
    private readonly bool _fromCheckIn;
    /// <summary>The item currently edited and displayed in 'text' (null while the member
    /// has no notes yet: the first save creates one).</summary>
    private MemberFile _file;
    /// <summary>
    /// Set by WriteNotes after Files.Update succeeds; CheckChanges then skips its prompt.
    /// </summary>
    private bool _saved;
    /// <summary>
    /// The size after the remembered settings were applied; StoreSize compares the final size
    /// against it.
    /// </summary>
    private double _startWidth, _startHeight;
    private Button _save, _ticket, _add, _remove, _previous, _next;
    private TextBlock _position, _meta, _unreadText;
    private Border _unread;
    private CheckBox _read, _checkIn;
    private TextBox _text;

    /// <summary>True when a chime was played when the note was opened at check-in.</summary>
    public bool SoundPlayed { get; private set; }

    /// <summary>True when the note was saved and closed via that button.</summary>
    public bool Saved
    {
      get { return _saved; }
    }

    /// <summary>The single-instance policy: a dialog that is already open gets re-used.</summary>
    private static List<MemberFileWindow> OpenWindows()
    {
      Application lApp = Application.Current;
      // ToList takes a snapshot, so ShowUnread can close windows while looping over it. Without a
      // current Application the list is empty.
      return lApp != null ? lApp.Windows.OfType<MemberFileWindow>().ToList() : new List<MemberFileWindow>();
    }

    /// <summary>True when the member still has notes nobody has read.</summary>
    private static bool HasUnread(Member aMember)
    {
      try
      {
        // Any exception while reading the items is logged and counted as 'nothing unread', so the
        // popups are skipped instead of failing the caller.
        return aMember != null && aMember.Files.HasUnReadItems;
      }
      catch (Exception lEx)
      {
        DebugLog.Warn("dossier: lezen: " + lEx.Message, "Member");
        return false;
      }
    }

    /// <summary>Opens the member file at the owner's bottom right, or activates the one
    /// already open.</summary>
    public static void ShowFor(Window aOwner, ConnectedUser aUser, ClientSettings aSettings, Member aMember)
    {
      if (aMember == null) return;
      // Any open member file is activated, whichever member it shows, and no second one is
      // created.
      MemberFileWindow lOpen = OpenWindows().FirstOrDefault();
      if (lOpen != null)
      {
        lOpen.Activate();
        return;
      }
      // Placed 17 px in from the owner's right edge and 37 px up from its bottom, and activated.
      try
      {
        (new MemberFileWindow(aUser, aSettings, aMember, false)).ShowAt(aOwner, 17, 37, true);
      }
      catch (Exception lEx)
      {
        DebugLog.Warn("dossier: openen: " + lEx, "Member");
        MessageDialog.Warn(aOwner, lEx.Message);
      }
    }

    /// <summary>Closes open member files and shows the member file when the member has
    /// unread notes.</summary>
    public static void ShowUnread(Window aOwner, ConnectedUser aUser, ClientSettings aSettings, Member aMember)
    {
      // Every open member file is closed first, even when the new member has nothing unread.
      foreach (MemberFileWindow lOpen in OpenWindows()) lOpen.Close();
      if (!HasUnread(aMember)) return;
      // Shown in the very corner and without taking focus (ShowActivated false).
      try
      {
        (new MemberFileWindow(aUser, aSettings, aMember, false)).ShowAt(aOwner, 0, 0, false);
      }
      catch (Exception lEx)
      {
        DebugLog.Warn("dossier: popup: " + lEx, "Member");
      }
    }

    /// <summary>The check-in popup: first unread note, on the right, with a sound to catch
    /// the eye. True when the sound was played.</summary>
    public static bool ShowAfterCheckIn(Window aOwner, ConnectedUser aUser, ClientSettings aSettings, Member aMember)
    {
      MemberFileWindow lOpen = OpenWindows().FirstOrDefault();
      // Only the first open member file is closed here.
      if (lOpen != null) lOpen.Close();
      if (!HasUnread(aMember)) return false;
      try
      {
        // The chime plays while the constructor runs (LoadNotes → SetMemberFile), so SoundPlayed
        // is already known when ShowAt returns.
        MemberFileWindow lDialog = new MemberFileWindow(aUser, aSettings, aMember, true);
        lDialog.ShowAt(aOwner, 0, 0, false);
        return lDialog.SoundPlayed;
      }
      catch (Exception lEx)
      {
        DebugLog.Warn("dossier: popup check-in: " + lEx, "Member");
        return false;
      }
    }

    /// <summary>Index of the note being shown (-1 while the member has no notes yet).</summary>
    private int _index = -1;

    private MemberFileWindow(ConnectedUser aUser, ClientSettings aSettings, Member aMember, bool aFromCheckIn)
    {
      _user = aUser;
      _settings = aSettings;
      _member = aMember;
      _fromCheckIn = aFromCheckIn;
      Title = MemberHeader.WindowTitle(T.Or("ttlMemberFile", "Dossier"), aMember.FullName);
      Width = 660;
      Height = 520;
      MinWidth = 520;
      MinHeight = 420;
      // The size remembered for this machine. Missing and unusable values keep the
      // initial size.
      try
      {
        // Zero or negative stored values are ignored, and small ones are raised to the minimum: a
        // stored width of 400 gives 520.
        if (aSettings != null && aSettings.MemberFileFormWidth > 0) Width = Math.Max(MinWidth, aSettings.MemberFileFormWidth);
        if (aSettings != null && aSettings.MemberFileFormHeight > 0) Height = Math.Max(MinHeight, aSettings.MemberFileFormHeight);
      }
      catch { }
      _startWidth = Width;
      _startHeight = Height;
      // Manual placement is needed so the Left and Top set in ShowAt take effect.
      WindowStartupLocation = WindowStartupLocation.Manual;
      try { Icon = AppIcons.Source("MemberDocuments/memberfile32.png", null); } catch { }
      // Build must run before LoadNotes, which fills the controls it creates.
      Build();
      LoadNotes();
      // Runs before the window goes away, so the save prompt can still use the controls and this
      // window as owner.
      Closing += (s, e) => CheckChanges();
      // The size only counts when the user closed at normal size (not maximized or minimized).
      Closed += (s, e) => StoreSize();
      PreviewKeyDown += (s, e) =>
      {
        // Escape closes through the normal path, so CheckChanges still runs.
        if (e.Key == Key.Escape) { e.Handled = true; Close(); }
      };
      // The shortcut is ignored while the button is disabled, that is when the employee may not
      // update members.
      SaveRequested += () => { if (_save.IsEnabled) Save(); };
      AddRequested += Add;
      if (_fromCheckIn)
      {
        Loaded += (s, e) =>
        {
          // Fades the window's first visual child in over 550 ms; only the check-in popup gets it.
          if (VisualTreeHelper.GetChildrenCount(this) > 0 && VisualTreeHelper.GetChild(this, 0) is UIElement lPanel)
            lPanel.BeginAnimation(OpacityProperty, new DoubleAnimation(0, 1, TimeSpan.FromMilliseconds(550)));
        };
      }
    }

    private Employee Emp
    {
      get { return _user.CurrentEmployee; }
    }

    /// <summary>Modifying a note's text is allowed to whoever may change the member.</summary>
    private bool CanUpdate
    {
      get { return Emp != null && Emp.AllowMemberUpdate; }
    }

    private string Param(string aName)
    {
      // The parameter is read for the current club, or club 0 without one. Null and exceptions
      // become an empty string, so callers compare strings directly.
      try { return _user.GetParameterValue(aName, _user.CurrentClub != null ? _user.CurrentClub.Id : 0) ?? string.Empty; }
      catch { return string.Empty; }
    }

    private MemberFiles Files
    {
      get { return _member.Files; }
    }

    private void ShowAt(Window aOwner, double aRight, double aBottom, bool aActivate)
    {
      Rect lArea = SystemParameters.WorkArea;
      if (aOwner != null && aOwner.IsVisible)
      {
        Owner = aOwner;
        if (aOwner.WindowState == WindowState.Normal)
          lArea = new Rect(aOwner.Left, aOwner.Top, aOwner.ActualWidth, aOwner.ActualHeight);
      }
      // Puts the right and bottom edges aRight/aBottom in from the area and never past its left or
      // top. Example: owner at Left 100, width 1200, Width 660, aRight 17 gives max(100, 1300 −
      // 660 − 17) = 623. A maximized or minimized owner makes the work area count instead.
      Left = Math.Max(lArea.Left, lArea.Right - Width - aRight);
      Top = Math.Max(lArea.Top, lArea.Bottom - Height - aBottom);
      ShowActivated = aActivate;
      Show();
    }

    // ---------------- building ----------------

    private void Build()
    {
      _save = DocDialogUi.Primary(T.Or("btnSaveAndClose", "Opslaan en sluiten"), Save);
      _save.ToolTip = "Ctrl+S";
      _add = DocDialogUi.Plain(T.Or("btnAddNote", "Notitie"), Add, PackIconLucideKind.Plus);
      _add.ToolTip = "Ctrl+N";
      _remove = DocDialogUi.Danger(T.Or("btnRemove", "Verwijderen"), Remove);
      _ticket = DocDialogUi.Plain(T.Or("btnTicket", "Ticket"), PrintTicket, PackIconLucideKind.Printer);
      // The ticket button appears only when a ticket printer is set for this machine.
      _ticket.Visibility = ((_settings?.TicketPrinter ?? string.Empty).Length > 0) ? Visibility.Visible : Visibility.Collapsed;
      CommandBar = DocDialogUi.Bar(_save, DocDialogUi.Separator(), _add, _remove, _ticket);

      ContentScrolls = false;
      DockPanel lPanel = new DockPanel();

      // Identification header.
      MemberHeader lHeader = DocDialogUi.Header(_member?.FullName ?? string.Empty, _member?.MemberId ?? 0);
      DockPanel.SetDock(lHeader, Dock.Top);
      lPanel.Children.Add(lHeader);

      DockPanel lPageBar = new DockPanel { Margin = new Thickness(0, 0, 0, 12) };
      DockPanel.SetDock(lPageBar, Dock.Top);
      _unreadText = new TextBlock();
      _unread = new Border
      {
        Child = _unreadText,
        VerticalAlignment = VerticalAlignment.Center,
        Visibility = Visibility.Collapsed
      };
      _unread.SetResourceReference(StyleProperty, "ChipOrange");
      DockPanel.SetDock(_unread, Dock.Right);
      lPageBar.Children.Add(_unread);
      _previous = NavButton(PackIconLucideKind.ChevronLeft, -1);
      lPageBar.Children.Add(_previous);
      _position = new TextBlock
      {
        FontSize = 13,
        FontWeight = FontWeights.SemiBold,
        VerticalAlignment = VerticalAlignment.Center,
        MinWidth = 44,
        TextAlignment = TextAlignment.Center
      };
      _position.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
      lPageBar.Children.Add(_position);
      _next = NavButton(PackIconLucideKind.ChevronRight, 1);
      _next.HorizontalAlignment = HorizontalAlignment.Left;
      lPageBar.Children.Add(_next);
      lPanel.Children.Add(lPageBar);

      DockPanel lStatus = new DockPanel { Margin = new Thickness(0, 0, 0, 8) };
      DockPanel.SetDock(lStatus, Dock.Top);
      _read = DocDialogUi.Switch(new CheckBox(), T.Or("ChkMarkasRead", "Gelezen"));
      _read.Margin = new Thickness(0, 0, 18, 0);
      // The unread chip follows the switch at once, because SetCount counts the switch state for
      // the shown note.
      _read.Click += (s, e) => SetCount();
      _checkIn = DocDialogUi.Switch(new CheckBox(), T.Or("lblShowAtCheckIn", "Bij check-in tonen"));
      _checkIn.ToolTip = T.Or("lblShowAtCheckInHelp", "De notitie verschijnt met een geluid bij de check-in van het lid.");
      StackPanel lSwitches = DocDialogUi.Bar(_read, _checkIn);
      DockPanel.SetDock(lSwitches, Dock.Right);
      lStatus.Children.Add(lSwitches);
      _meta = DocDialogUi.Muted(string.Empty, 12.5);
      _meta.VerticalAlignment = VerticalAlignment.Center;
      _meta.TextWrapping = TextWrapping.NoWrap;
      _meta.TextTrimming = TextTrimming.CharacterEllipsis;
      lStatus.Children.Add(_meta);
      lPanel.Children.Add(lStatus);
      TextBlock lHelp = DocDialogUi.Help(T.Or("lblMemberFileHelp", "\"Bij check-in tonen\" laat de notitie met een geluid verschijnen bij de check-in."));
      // Docked before the text box is added, so the text box, as the DockPanel's last child, fills
      // the space between the bars and this help.
      DockPanel.SetDock(lHelp, Dock.Bottom);
      lPanel.Children.Add(lHelp);

      // The note itself.
      _text = new TextBox { MinHeight = 120, FontSize = 13 };
      _text.SetResourceReference(StyleProperty, "ExeTextArea");
      _text.Margin = new Thickness(0);
      _text.Padding = new Thickness(8, 6, 8, 6);
      _text.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
      lPanel.Children.Add(_text);

      Content = lPanel;
    }

    private Button NavButton(PackIconLucideKind aKind, int aStep)
    {
      Button lButton = new Button
      {
        Content = new PackIconLucide { Kind = aKind, Width = 14, Height = 14 },
        Width = 32,
        Padding = new Thickness(0),
        Margin = new Thickness(0),
        ToolTip = aStep < 0 ? T.Or("lblPrevious", "Vorige") : T.Or("lblNext", "Volgende")
      };
      lButton.SetResourceReference(StyleProperty, "ConfigButton");
      // aStep is −1 for previous and +1 for next; Go wraps around at both ends.
      lButton.Click += (s, e) => Go(aStep);
      return lButton;
    }

    private void LoadNotes()
    {
      // This default only remains for a member without notes; SetMemberFile overwrites it from an
      // existing note.
      _checkIn.IsChecked = Param("memberfile_sound_default_on") == "1";
      _remove.IsEnabled = CanUpdate;
      // With no notes, _index stays −1 and _file stays null, so typed text becomes a new note on
      // save (StoreEdits/WriteNotes).
      if (Files.Count > 0)
      {
        _index = 0;
        SetMemberFile();
      }
      else
        _remove.IsEnabled = false;
      _save.IsEnabled = CanUpdate;
      /* Open on the first unread note. */
      int lUnread = 0;
      foreach (MemberFile lFile in Files)
      {
        if (!lFile.Read)
        {
          if (lUnread == _index) break;
          // Note 0 is left like any other note, with its controls copied back before the jump.
          StoreEdits();
          _index = lUnread;
          SetMemberFile();
          break;
        }
        lUnread++;
      }
      SetCount();
    }

    private void SetMemberFile()
    {
      // An index out of range leaves the shown note and _file unchanged.
      if (_index < 0 || _index >= Files.Count) return;
      _file = Files[_index];
      _text.Text = _file.Description;
      _text.IsReadOnly = _file.IsReadOnly;
      // "g" is the current culture's short date and time. Items carrying the no-date marker show a
      // label instead.
      string lDate = MemberMemoImport.IsNoDate(_file.CreatedOn) ? T.Or("lblMpNoDate", "Zonder datum") : _file.CreatedOn.ToString("g");
      _meta.Text = lDate + (string.IsNullOrWhiteSpace(_file.CreatedBy) ? string.Empty : " \u00b7 " + _file.CreatedBy);
      _read.IsChecked = _file.Read;
      // Type 1 means 'shown at check-in'; any other value leaves the switch off.
      _checkIn.IsChecked = _file.Type == 1;
      _remove.IsEnabled = !_file.IsReadOnly && CanUpdate;
      // The chime goes with a check-in note shown by the check-in popup.
      if (_file.Type == 1 && _fromCheckIn)
      {
        SoundPlayed = true;
        PlaySound(Param("checkin_sound_memberfile"));
      }
      SetCount();
    }

    private void SetCount()
    {
      int lCount = Files.Count;
      int lUnread = 0;
      foreach (MemberFile lFile in Files)
        if (!(lFile == _file ? _read.IsChecked == true : lFile.Read)) lUnread++;
      ShowCount(_index, lCount, lUnread);
    }

    private void ShowCount(int aIndex, int aCount, int aUnread)
    {
      // One-based position, as in "2 / 5", empty without notes. Previous and next only work with
      // two or more notes.
      _position.Text = aCount > 0 ? (aIndex + 1) + " / " + aCount : string.Empty;
      _previous.IsEnabled = aCount > 1;
      _next.IsEnabled = aCount > 1;
      _unreadText.Text = aUnread + " " + T.Or("lblUnread", "ongelezen");
      _unread.Visibility = aUnread > 0 ? Visibility.Visible : Visibility.Collapsed;
    }

    /// <summary>Moves the edits on the current item to it; with no item yet, text that was typed
    /// becomes a new one.</summary>
    private void StoreEdits()
    {
      if (_file == null)
      {
        // Without a current note, whitespace-only text creates nothing. Other text creates an item
        // that becomes note 0.
        if (_text.Text.Trim().Length == 0) return;
        _file = Files.AddNew("", null);
        _index = 0;
      }
      int lType = _checkIn.IsChecked == true ? 1 : 0;
      bool lRead = _read.IsChecked == true;
      // A read-only note keeps its text, but its read and check-in flags are still written. Each
      // value is only assigned when it differs, and the item is tied to this member.
      if (!_file.IsReadOnly && _file.Description != _text.Text) _file.Description = _text.Text;
      if (_file.Read != lRead) _file.Read = lRead;
      if (_file.Type != lType) _file.Type = lType;
      if (_file.MemberId != _member.MemberId) _file.MemberId = _member.MemberId;
    }

    private void Go(int aStep)
    {
      int lCount = Files.Count;
      if (lCount <= 1) return;
      // The edits go to the note being left, before _index changes. Example: previous from note 0
      // of 4 gives (−1 % 4 + 4) % 4 = 3, the last note.
      StoreEdits();
      /* ((i + step) mod n + n) mod n - a C remainder keeps the sign, so adding lCount is
         what makes 'previous' from the first note the last one. */
      _index = ((_index + aStep) % lCount + lCount) % lCount;
      SetMemberFile();
    }

    private void Add()
    {
      try
      {
        // Typed text is kept first, and a blank note is then added at the end and shown. With 3
        // notes the new one is index 3, shown as "4 / 4".
        StoreEdits();
        Files.AddNew("", null);
        _index = Files.Count - 1;
        SetMemberFile();
        _text.Focus();
      }
      catch (Exception lEx)
      {
        DebugLog.Warn("dossier: toevoegen: " + lEx, "Member");
        MessageDialog.Warn(this, lEx.Message);
      }
    }

    private void Remove()
    {
      if (_file == null) return;
      try
      {
        // The first remaining note is shown next, not a neighbour. While notes remain, the
        // deletion waits for a save like any other edit. Removing the last note writes at once
        // with Files.Update and closes the window.
        Files.Delete(_file.Id);
        _file = null;
        if (Files.Count > 0) { _index = 0; SetMemberFile(); }
        else
        {
          Files.Update();
          _text.Text = string.Empty;
          SetCount();
          Close();
        }
      }
      catch (Exception lEx)
      {
        DebugLog.Warn("dossier: verwijderen: " + lEx, "Member");
        MessageDialog.Warn(this, lEx.Message);
      }
    }

    // ---------------- saving ----------------

    private void Save()
    {
      // The window only closes when writing succeeded. On failure the message is shown and the
      // dialog stays open.
      if (!WriteNotes()) return;
      Close();
    }

    /// <summary>Moves the edits on the current item to the member's file items (a new one
    /// while the member has none yet) and writes to the database, staying open.</summary>
    private bool WriteNotes()
    {
      try
      {
        if (_file == null)
        {
          // Without a current note and with only whitespace typed, nothing is added, but
          // Files.Update still writes earlier changes such as removals.
          if (_text.Text.Trim().Length > 0)
          {
            MemberFile lFile = Files.AddNew("", null);
            lFile.Description = _text.Text;
            lFile.Read = _read.IsChecked == true;
            lFile.Type = _checkIn.IsChecked == true ? 1 : 0;
            lFile.MemberId = _member.MemberId;
            _index = 0;
            _file = lFile;
          }
        }
        else
          StoreEdits();
        Files.Update();
        // Marks the dialog as saved so the Closing handler does not ask again.
        _saved = true;
        return true;
      }
      catch (Exception lEx)
      {
        DebugLog.Warn("dossier: opslaan: " + lEx, "Member");
        MessageDialog.Warn(this, lEx.Message);
        return false;
      }
    }

    /// <summary>A "save changes?" prompt for changes that were not saved.</summary>
    private void CheckChanges()
    {
      if (_saved) return;
      try
      {
        // Edits are copied into the items first, so text typed but never moved counts toward
        // IsChanged.
        StoreEdits();
        if (!Files.IsChanged) return;
        // The prompt only appears for employees who may update. A Yes followed by a successful
        // write keeps the changes. A No, a failed write, or no rights falls through to Refresh.
        if (CanUpdate && MessageDialog.Ask(this, T.Get("msgSaveChanges", _member.FullName, "", ""))
          && WriteNotes()) return;
        // Left without saving: back to what is stored.
        Files.Refresh();
      }
      catch (Exception lEx)
      {
        DebugLog.Warn("dossier: sluiten: " + lEx.Message, "Member");
      }
    }

    /// <summary>Remembers the window's size for this machine. Only when the size was
    /// changed and the user left at normal size (not maximized or minimized).</summary>
    private void StoreSize()
    {
      try
      {
        // The size is only kept when the user leaves at normal window state.
        if (_settings == null || WindowState != WindowState.Normal) return;
        // Differences under 1 px count as unchanged, so 660 → 660.4 stores nothing.
        if (Math.Abs(ActualWidth - _startWidth) < 1 && Math.Abs(ActualHeight - _startHeight) < 1) return;
        _settings.MemberFileFormWidth = (int)ActualWidth;
        _settings.MemberFileFormHeight = (int)ActualHeight;
      }
      catch { }
    }

    // ---------------- player ----------------

    private static SoundPlayer _player;

    /// <summary>
    /// One static player serves every member file window, and the chime still playing is stopped
    /// and disposed before a new one starts. Paths starting with "." are resolved against the
    /// client's content folder, and a missing file is only logged. SoundPlayer.Play returns at once
    /// while the sound continues.
    /// </summary>
    private static void PlaySound(string aFile)
    {
      if (string.IsNullOrWhiteSpace(aFile)) return;
      try
      {
        if (aFile.StartsWith(".")) aFile = ClientFolders.ContentRelative(aFile);
        if (!File.Exists(aFile))
        {
          DebugLog.Warn(aFile + " not found", "Member");
          return;
        }
        _player?.Stop();
        _player?.Dispose();
        _player = new SoundPlayer(aFile);
        _player.Load();
        _player.Play();
      }
      catch (Exception lEx)
      {
        DebugLog.Warn("dossier: geluid: " + lEx.Message, "Member");
      }
    }

    // ---------------- ticket ----------------

    /// <summary>Prints the current note as a ticket when the machine has a ticket printer,
    /// naming the member.</summary>
    private void PrintTicket()
    {
      // A printer name in IP form goes to IpTicketPrinter as a rendered image. Any other name goes
      // through System.Drawing printing.
      string lPrinter = _settings?.TicketPrinter ?? string.Empty;
      string lText = _text.Text ?? string.Empty;
      try
      {
        if (IpTicketPrinter.IsIp(lPrinter))
        {
          // Splitting on '\n' matches RenderTicket, so the image height and the lines drawn agree.
          // Three lines give 100 + 48 + 88 = 236.
          int lLines = lText.Split('\n').Length;
          IpTicketPrinter.PrintRendered(lPrinter, 310, (int)Math.Ceiling(TicketHeight(lLines)),
            g => RenderTicket(g, lText), 1, false);
          return;
        }
        int lPrinters;
        // A failure to list printers is treated as having none.
        try { lPrinters = System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count; }
        catch { lPrinters = 0; }
        if (lPrinters == 0)
        {
          MessageDialog.Warn(this, T.Get("msgNoPrinter"));
          return;
        }
        using (PrintDocument lPrintDocument = new PrintDocument())
        {
          lPrintDocument.DocumentName = "Notes";
          // An unknown name keeps the PrintDocument's default printer. Only one page is printed
          // because HasMorePages is never set.
          if (ReceiptHost.ExistsPrinter(lPrinter))
            lPrintDocument.PrinterSettings.PrinterName = lPrinter;
          lPrintDocument.PrintPage += (s, e) => RenderTicket(e.Graphics, lText);
          lPrintDocument.Print();
        }
      }
      catch (Exception lEx)
      {
        DebugLog.Warn("dossier: ticket: " + lEx, "Member");
        MessageDialog.Warn(this, lEx.Message);
      }
    }

    private static float TicketHeight(int aLines)
    {
      // The 100 is RenderTicket's header offsets (24 + 40 + 16 + 20), followed by 16 per line and
      // the footer steps 18, 18 and 16. The final 16 and 20 leave room below the last text line.
      return 100 + (16 * aLines) + 18 + 18 + 16 + 16 + 20;
    }

    private void RenderTicket(System.Drawing.Graphics g, string aText)
    {
      try
      {
        string lLogoFile = ClientFolders.Content("logo_ticket.bmp");
        if (File.Exists(lLogoFile))
        {
          // The logo is read into memory first, so the file is not held open while the image is in
          // use.
          using (MemoryStream lStream = new MemoryStream(File.ReadAllBytes(lLogoFile)))
          using (System.Drawing.Image lLogo = System.Drawing.Image.FromStream(lStream))
            g.DrawImage(lLogo, new System.Drawing.Rectangle(5, 5, 50, 50));
        }
        using (System.Drawing.Font lFontTitle = new System.Drawing.Font("Segoe UI", 12, System.Drawing.FontStyle.Bold))
        using (System.Drawing.Font lFontItalic = new System.Drawing.Font("Segoe UI", 8, System.Drawing.FontStyle.Italic))
        using (System.Drawing.Font lFont = new System.Drawing.Font("Segoe UI", 8, System.Drawing.FontStyle.Regular))
        using (System.Drawing.StringFormat lSf = new System.Drawing.StringFormat())
        {
          float lY = 24;
          g.DrawString(_user.CurrentClub?.Description ?? string.Empty, lFontTitle, System.Drawing.Brushes.Black, 60, lY, lSf);
          lY += 40;
          g.DrawLine(System.Drawing.Pens.Red, 5, lY, 300, lY);
          lY += 16;
          g.DrawString(T.Get("lblmemberid") + " " + _member.MemberId + "  " + _member.FullName, lFontItalic, System.Drawing.Brushes.Black, 5, lY, lSf);
          lY += 20;
          g.DrawLine(System.Drawing.Pens.Red, 5, lY, 300, lY);
          // Trim also drops the '\r' left by the text box's "\r\n" line breaks.
          foreach (string lLine in aText.Split('\n'))
          {
            lY += 16;
            g.DrawString(lLine.Trim(), lFont, System.Drawing.Brushes.Black, 5, lY, lSf);
          }
          lY += 18;
          g.DrawLine(System.Drawing.Pens.Red, 5, lY, 300, lY);
          lY += 18;
          DateTime lNow;
          // The user's time is used when available, with the local clock as fallback.
          try { lNow = _user.Now; }
          catch { lNow = DateTime.Now; }
          string lEmployee = Emp?.FullName ?? string.Empty;
          g.DrawString(T.Get("lbldate") + " " + lNow.ToString("dd-MM-yyyy HH:mm") + " / " + lEmployee, lFont, System.Drawing.Brushes.Black, 5, lY, lSf);
          lY += 16;
          g.DrawString(lEmployee, lFont, System.Drawing.Brushes.Black, 5, lY, lSf);
        }
      }
      catch (Exception lEx)
      {
        // Drawing errors are only logged, with no message to the user.
        DebugLog.Warn("dossier: ticket tekenen: " + lEx.Message, "Member");
      }
    }
  }
}
