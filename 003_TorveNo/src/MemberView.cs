/*
 * Code-behind for the WPF member record tab; the editing itself sits in the view model it builds,
 * and this code handles the windows, menus, layout and devices around it. The constructor creates
 * that model with dialog callbacks before the XAML is built, then hooks its events, the Info page
 * card layout, the finance signals and the Loaded/Unloaded pairs that add and remove static
 * handlers. Page switching always goes through ShowPage, which asks the model before leaving a
 * page and can undo a refused tab click. Two layout states are kept: the card order on the Info
 * page is saved as JSON in an employee setting, and the splitter sizes of the subscriptions page
 * are saved in the client settings. The camera preview, the invoice exports, message resending and
 * the Tanita scale each run from their own handlers, and most of them report to the model when
 * they finish.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;
using Microsoft.Win32;
using TorveNo.Helpers;
using Drabezo.TorveNo.Logon;
using Drabezo.TorveNo.BusinessLayer.General.Mail;
using Newtonsoft.Json;
using Drabezo.TorveNo.BusinessLayer.Retention;

namespace TorveNo
{
  /// <summary>
  /// Member tab: the whole member card. The editing logic lives in
  /// <see cref="MemberViewModel"/>; this code behind holds the pieces that
  /// need Windows - the card layout, the drop menus, the photo, the grids -
  /// and the handoffs to the other screens.
  /// </summary>
  public partial class MemberView : UserControl, IRecordTab
  {
    /// <summary>
    /// Set when the left button goes down in the note and cleared when it comes up, so a mouse-up
    /// can tell a plain click on a link from a drag that selects text.
    /// </summary>
    private Point? _noteDown;      // where the mouse went down in the note

    // --- custom card layout --------------------------------------------
    private const double SingleColumnWidth = 820;   // one column from here down
    /// <summary>
    /// At or above this card width the extra info fields are set to two columns: for example 560
    /// gives 2 and 559 gives 1.
    /// </summary>
    private const double ExtraTwoColumnWidth = 560; //layout optional info fields in 2 columns from here
    /// <summary>
    /// Each card border is stored under its Tag string. Those same strings are the keys saved in
    /// the JSON layout, so changing a card's Tag drops it from every stored layout.
    /// </summary>
    private Dictionary<string, Border> _cards;
    /// <summary>
    /// The current card order. Each drag, reset or load replaces it, and it is written back through
    /// SaveLayout.
    /// </summary>
    private MemberCardLayout _layout;
    /// <summary>
    /// Stays null until the first width change is seen, so that first SizeChanged always applies a
    /// mode. While it is null, GetValueOrDefault reads it as two columns.
    /// </summary>
    private bool? _singleColumn;
    /// <summary>
    /// Only set while a drag is running. The capture and the mouse handlers hooked for the drag are
    /// tied to it, and EndDrag clears them all together.
    /// </summary>
    private Border _dragCard;           // card being dragged; null = no drag

    /// <summary>The grid finishes resizing after its first layout.</summary>
    private bool _subGridReady;
    /// <summary>
    /// Does for the payments grid what the flag above does for the subscriptions grid. Loaded can
    /// fire again when the page is reattached, and without these flags SearchColumns.Attach and the
    /// style setup would run once more.
    /// </summary>
    private bool _payGridReady;

    /// <summary>The editor's note may shrink to a sliver, never away.</summary>
    private const double SubNoteHeight = 72;
    /// <summary>
    /// The note row is kept at 72 when there is room. When the editor is squeezed it may shrink
    /// down to 32, but never below that.
    /// </summary>
    private const double SubNoteMinHeight = 32;

    /// <summary>True while the editor is sized, so that does not recurse.</summary>
    private bool _fittingSubDetail;

    /// <summary>The lowest the subscriptions overview may be made.</summary>
    private const double SubOverviewMinHeight = 110;

    /// <summary>One-off refit of the empty columns, posted on load.</summary>
    private bool _hideEmptyQueued;

    /// <summary>
    /// The signal versions last processed. FinanceSignals_Loaded compares them with the current
    /// ones to catch up on changes made while this view was unloaded.
    /// </summary>
    private int _seenSuspendTypesVersion;
    private int _seenTestTypesVersion;
    /// <summary>
    /// False until the first Loaded has run. Each later load refreshes the invoice data, because
    /// invoice signals were not heard while the view was away.
    /// </summary>
    private bool _financeShownBefore;

    /// <summary>
    /// Builds the view model first, then the XAML, then the hooks. RestoreSubSplitters and the
    /// hooks need the named elements, so they must run after InitializeComponent.
    /// </summary>
    public MemberView(ConnectedUser aUser, ClientSettings aSettings)
    {
      // The user and settings are kept for the windows this view opens. They are never replaced
      // later.
      _user = aUser;
      _settings = aSettings;
      // Every dialog callback looks up the owner window when it is called, not now. During
      // construction the view is not in a window yet, so a lookup here would find none.
      Vm = new MemberViewModel(aUser, aSettings)
      {
        Ask = (text) => MessageDialog.Ask(Window.GetWindow(this), text),
        AskYesNoCancel = (text) => MessageDialog.AskYesNoCancel(Window.GetWindow(this), text),
        Warn = (text) => MessageDialog.Warn(Window.GetWindow(this), text),
        Info = (text) => MessageDialog.Info(Window.GetWindow(this), text),
        NotAvailable = (text) => NotAvailable?.Invoke(text),
        ChooseSubscription = (title, rows) =>
          SubscriptionChooseWindow.Choose(Window.GetWindow(this), title, rows),
        ChooseOptions = (choices) =>
          SubscriptionOptionsWindow.Choose(Window.GetWindow(this), choices),
        ChooseAlsoSuspend = (choices) =>
          SuspendAlsoWindow.Choose(Window.GetWindow(this), choices),
        SignStop = (member, line, stopDate, employee) =>
          StopSignatureWindow.Ask(Window.GetWindow(this), aUser, member, line, stopDate, employee),
        AskVoucher = () => VoucherPayment.Ask(Window.GetWindow(this), aUser)
      };
      // The Info tab is loaded before the XAML exists. DataContext is only assigned further down,
      // after every hook is in place.
      Vm.LoadTab("info");
      InitializeComponent();
      // The stored splitter heights are applied to rows that only exist once InitializeComponent
      // has run.
      RestoreSubSplitters();

      // Each tab key maps to its page, and ShowPage makes only the matching page visible.
      // "suspends" has a page but no tab button; it is reached through a segment of the membership
      // page.
      _pages = new Dictionary<string, FrameworkElement>
      {
        ["info"] = pageInfo,
        ["subs"] = pageSubs,
        ["suspends"] = pageSuspends,
        ["credit"] = pageCredit,
        ["openitems"] = pageOpenItems,
        ["tests"] = pageTests,
        ["invoices"] = pageInvoices,
        ["bills"] = pageBills,
        ["communication"] = pageCommunication
      };
      // The tab buttons Tab_Checked searches when it has to put a refused click back. There is no
      // suspensions entry, because the "subs" button stands for both membership pages.
      _tabs = new[] { tabInfo, tabSubs, tabCredit, tabOpenItems, tabTests, tabInvoices, tabBills, tabCommunication };
      // The print-card button is shown only when card printing is available for this user.
      Visibility aCardMode = MemberCardPrint.IsAvailable(_user) ? Visibility.Visible : Visibility.Collapsed;
      btnPrintCard.Visibility = aCardMode;

      // The model's delete is passed on to whoever holds this view, for example the shell closing
      // the tab.
      Vm.Deleted += () => Deleted?.Invoke();
      // The editor wanted material the page does not have: switch to Info.
      Vm.FieldsMissing += () => tabInfo.IsChecked = true;
      // When another member is shown, any running camera preview is stopped so it does not carry
      // over to the new record. A view with no member is sent back to Info.
      Vm.MemberShown += () =>
      {
        StopCamera();
        // Without a member the other pages have nothing to show, so the Info tab is checked again.
        if (!Vm.HasMember && _shownTab != "info") tabInfo.IsChecked = true;
        // Let the member's card settle before the unread files pop up.
        Dispatcher.BeginInvoke((System.Action)(() =>
        {
          // The unread-files window is posted at ApplicationIdle so the card is drawn first. If
          // the view is not in a window yet, the main window is used as the owner.
          Window aRoom = Window.GetWindow(this) ?? Application.Current?.MainWindow;
          MemberFileWindow.ShowUnread(aRoom, _user, _settings, Vm.CurrentMember);
        }), DispatcherPriority.ApplicationIdle);
      };
      // The model raises this when the test type changes, and the grid's columns are rebuilt to
      // match.
      Vm.TestLayoutChanged += BuildTestColumns;

      // Assigned only after the model's callbacks and events are wired, so the first bindings see
      // a fully set-up model.
      DataContext = Vm;
      InitEntry();
      // A one-time focus step; FirstShown unhooks itself on the first load.
      Loaded += this.FirstShown;
      // Leaving the visual tree always stops the webcam, so the device is not held by a view
      // nobody sees.
      Unloaded += (_, __) => StopCamera();
      // Runs after InitEntry, so controls that the layout parameter has collapsed are already
      // hidden when the cards are put in their columns.
      InitCardLayout();
      // Records the current signal versions and adds the Loaded/Unloaded pair that subscribes to
      // the static signals.
      HookFinanceSignals();

      // The scale is shared across the program. Its target is cleared on unload only if it still
      // points at this view's handler, so another view that took the scale keeps it.
      Unloaded += (_, __) =>
      {
        TanitaScale aTanita = TanitaScale.Instance;
        // Delegate equality compares the target object and the method, so a new delegate made from
        // this instance's TanitaMeasured matches the one set in Tanita_Click.
        if (Equals(aTanita.Target, (System.Func<string, bool>)TanitaMeasured))
          aTanita.Target = null;
      };

      // The handler is removed before it is added again, so a view loaded several times without an
      // unload in between is still subscribed only once.
      Loaded += (_, __) => { App.ThemeChanged -= Vm.RefreshCheckInPill; App.ThemeChanged += Vm.RefreshCheckInPill; };
      Unloaded += (_, __) => App.ThemeChanged -= Vm.RefreshCheckInPill;
    }

    /// <summary>The window this view belongs to, for every dialog over it.</summary>
    private Window Owner => Window.GetWindow(this);

    public MemberViewModel Vm { get; }
    /// <summary>
    /// Holds only the columns HideEmptySubColumns collapsed itself. A column hidden for any other
    /// reason is never in this set, so it is never made visible again by the refit.
    /// </summary>
    private readonly HashSet<System.Windows.Controls.DataGridColumn> _hiddenEmpty
      = new HashSet<System.Windows.Controls.DataGridColumn>();

    /// <summary>Raised when a button is wanted that is not built yet.</summary>
    public event System.Action<string> NotAvailable;

    /// <summary>Raised when the shown member was deleted.</summary>
    public event System.Action Deleted;

    /// <summary>
    /// The radio group name of this page's member tabs, unique per view so two
    /// open members do not share one group.
    /// </summary>
    public string TabGroup { get; } = "mem" + Guid.NewGuid().ToString("N");
    /// <summary>
    /// Built the same way as TabGroup, so the subscription segments of two open members never form
    /// one radio group.
    /// </summary>
    public string SubGroup { get; } = "sub" + Guid.NewGuid().ToString("N");

    private readonly ConnectedUser _user;
    private readonly ClientSettings _settings;
    private readonly Dictionary<string, FrameworkElement> _pages;
    private readonly RadioButton[] _tabs;

    /// <summary>
    /// The tab currently on screen, so switching away can be refused while the
    /// last page still holds unsaved changes.
    /// </summary>
    private string _shownTab = "info";
    /// <summary>
    /// Set while a tab button is put back after its click was refused: the
    /// Checked that put it back must not be refused in turn - there is nothing
    /// open to ask about, and the two prompts would just chase each other.
    /// </summary>
    private bool _tabRevert;
    /// <summary>The membership segment last shown: subscriptions or suspensions.</summary>
    private string _membershipTab;

    /// <summary>
    /// Non-null exactly while a preview is running. Several handlers check it to decide between
    /// snapping a picture and starting the camera.
    /// </summary>
    private WebcamCapture _camera;
    private DispatcherTimer _cameraTimer;
    private System.Windows.Media.Imaging.WriteableBitmap _cameraImage;
    /// <summary>
    /// Sized to stride times height when the camera starts. Each tick copies a frame into it before
    /// writing it to the bitmap.
    /// </summary>
    private byte[] _cameraBuffer;
    /// <summary>
    /// Passed by reference to CopyFrame. When CopyFrame returns false, the tick leaves the image as
    /// it is.
    /// </summary>
    private int _cameraFrame;

    /// <summary>
    /// Static, so one player is shared by all member views. The previous player is disposed before
    /// a new one is made.
    /// </summary>
    private static System.Media.SoundPlayer _shutter;

    /// <summary>
    /// The bar module. The shell points it at the bar once one exists: the
    /// member tab may be opened before the bar is ever activated.
    /// </summary>
    public static System.Func<BarViewModel> BarModule;

    /// <summary>
    /// A dependency property, so XAML can bind to it and show the drag affordances on the cards
    /// while layout editing is on.
    /// </summary>
    public static readonly DependencyProperty IsLayoutEditingProperty =
      DependencyProperty.Register(nameof(IsLayoutEditing), typeof(bool), typeof(MemberView), new PropertyMetadata(false));

    /// <summary>True while the cards on the Info page can be dragged around.</summary>
    public bool IsLayoutEditing
    {
      get => (bool)GetValue(IsLayoutEditingProperty);
      set => SetValue(IsLayoutEditingProperty, value);
    }

    /// <summary>
    /// Hooks the Info page input handlers. A bad layout parameter is only logged, so it cannot stop
    /// the view from being built.
    /// </summary>
    private void InitEntry()
    {
      // Lets the model ask for a picture from a running camera before it saves.
      Vm.CaptureCamera = SnapCamera;
      infoGroups.PreviewKeyDown += InfoFields_PreviewKeyDown;
      txtEmail.TextChanged += Email_TextChanged;
      txtNote.PreviewMouseLeftButtonDown += Note_PreviewMouseLeftButtonDown;
      txtNote.PreviewMouseLeftButtonUp += Note_PreviewMouseLeftButtonUp;
      // Registered with handledEventsToo set to true, because the TextBox answers the cursor query
      // itself and would otherwise hide this event from the handler.
      txtNote.AddHandler(Mouse.QueryCursorEvent, new QueryCursorEventHandler(Note_QueryCursor), true);
      // Hides the controls the club lists, by the names in the layout parameter.
      try { ApplyCustomLayout(); }
      catch (Exception anEx) { DebugLog.Warn("layout_maintainmemberctrl: " + anEx.Message, "Members"); }
    }

    /// <summary>A running camera takes its picture before the member is saved.</summary>
    private void SnapCamera()
    {
      // Does nothing when no preview is running. Otherwise the picture is taken and the camera is
      // stopped.
      if (_camera != null) TakeCameraPicture();
    }

    /// <summary>
    /// The keyboard save path. It follows the same order as Save_Click, but it also respects
    /// whether the save button is shown and enabled.
    /// </summary>
    internal void SaveFromKeyboard()
    {
      // A shortcut does not move focus, so a TextBox binding that writes on focus loss would not
      // have written yet. The text is pushed into the model first.
      CommitFocus();
      // When saving is hidden or not allowed, the shortcut does nothing, and the camera is not
      // snapped either.
      if (!Vm.ShowSave || !Vm.CanSave) return;

      // A running preview becomes the photo before the save starts.
      SnapCamera();
      Vm.Save();
    }

    /// <summary>
    /// As with the other shortcuts, focused text is committed first, so the pending edit is part of
    /// the check the model runs before it moves.
    /// </summary>
    internal void PreviousFromKeyboard()
    {
      CommitFocus();
      if (Vm.CanPrev) Vm.GoPrevious();
    }

    /// <summary>
    /// Same as PreviousFromKeyboard, but it moves forward.
    /// </summary>
    internal void NextFromKeyboard()
    {
      CommitFocus();
      if (Vm.CanNext) Vm.GoNext();
    }

    /// <summary>
    /// The balance and rewards button: clicking them opens the credit tab,
    /// where the balance is taken and the rewards are listed.
    /// </summary>
    internal void ShowCreditTab()
    {
      // Only works with a member loaded and the credit page allowed. Checking the tab sends the
      // switch through Tab_Checked and its leave check.
      if (Vm.HasMember && Vm.ShowCredit) tabCredit.IsChecked = true;
    }

    /// <summary>
    /// Runs once, on the first Loaded. It unhooks itself, so later loads leave the focus alone.
    /// </summary>
    private void FirstShown(object sender, RoutedEventArgs e)
    {
      Loaded -= FirstShown;
      // Focus goes to the first name only for a blank card, which is ready for a new member.
      if (!Vm.HasMember) txtFirstName.Focus();
    }

    // ------------------------------------------------------------ record tab --

    object IRecordTab.RecordKey => Vm.HasMember ? (object)Vm.MemberId : null;

    /// <summary>
    /// The tab caption, dot colour and initials come straight from the model, so the shell shows
    /// what the model reports.
    /// </summary>
    string IRecordTab.TabCaption => Vm.TabCaption;

    Brush IRecordTab.TabDot => Vm.StatusBrush;

    string IRecordTab.TabInitials => Vm.TabInitials;

    /// <summary>
    /// The shell's change event is wired straight to the model's StateChanged, so adding or
    /// removing the handler acts on the model's event.
    /// </summary>
    event System.Action IRecordTab.TabChanged
    {
      add { Vm.StateChanged += value; }
      remove { Vm.StateChanged -= value; }
    }

    /// <summary>
    /// Closing is allowed only when the model's unsaved-changes check passes. That check may ask
    /// the user first.
    /// </summary>
    bool IRecordTab.CanClose() => Vm.CheckChanged();

    // ----- icon actions of the Info page -----

    /// <summary>
    /// Start the field's tool for the loaded member: the torveno for a
    /// database user, the maintenance tool for a database password.
    /// </summary>
    private void InfoTool_Click(object sender, RoutedEventArgs e)
    {
      // The field comes from the clicked element's DataContext. Fields without a tool, or a click
      // when no member is loaded, do nothing.
      if (!((sender as FrameworkElement)?.DataContext is MemberInfoFieldVm aField) || !aField.HasTool) return;
      Member aMember = Vm.CurrentMember;
      if (aMember == null)
      {
        DebugLog.Warn("'" + aField.Caption + "': not started - no member loaded", "Members");
        return;
      }
      // Only the two ToolKind strings below start anything. Any other kind falls through with no
      // action and no log.
      switch (aField.ToolKind)
      {
        case "DB USER":
          CustomerClubLauncher.StartTorveNo(Owner, aMember);
          break;
        case "DB PASSWORD":
          CustomerClubLauncher.StartClubMaintenance(Owner, aMember);
          break;
      }
    }

    // ------------------------------------------------------------ input ----

    /// <summary>
    /// Enter moves on through the address: first name, last name, street,
    /// zip; from the city (after the zip lookup) to the phone, the mobile,
    /// the e-mail and the note. An empty mobile is started with "04", an
    /// empty e-mail with "@".
    /// </summary>
    private void InfoFields_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      // Only plain Enter is handled; Shift+Enter and other combinations are left to the text box.
      if (e.Key != Key.Return || Keyboard.Modifiers != ModifierKeys.None) return;
      // The handler sits on the whole Info group, so the text box that had focus comes from
      // OriginalSource.
      if (!(e.OriginalSource is TextBox aBox)) return;
      // Fields are recognised by their binding path, not their name, so the Enter order still
      // works after a card is moved or rebuilt.
      switch (BoundPath(aBox))
      {
        case "FirstName":
          FocusField(txtLastName, null);
          break;
        case "LastName":
          // The street box has no name in this code, so it is looked up by its binding.
          FocusField(FindBoundBox(infoGroups, "Street"), null);
          break;
        case "Street":
          FocusField(txtZip, null);
          break;
        case "City":
          // The zip lookup for the typed city runs before focus moves on, the same lookup that
          // runs when the city box loses focus.
          Vm.CityValidated();
          FocusField(txtPhone, null);
          break;
        case "Phone":
          // A blank mobile gets the "04" prefix when contact details may be edited. The caret goes
          // to its end, so typing carries on after the prefix.
          if (Vm.CanEditContact && Vm.Mobile.Length == 0) Vm.Mobile = "04";
          FocusField(txtMobile, true);
          break;
        case "Mobile":
          // A blank e-mail gets "@" and the caret is put before it, so the local part is typed in
          // front of the sign.
          if (Vm.CanEditContact && Vm.Email.Length == 0) Vm.Email = "@";
          FocusField(txtEmail, false);
          break;
        case "Email":
          FocusField(txtNote, null);
          break;
        default:
          return;
      }
      // Enter is marked handled only for the fields listed above. The default branch returns
      // first, so Enter elsewhere, for example in the multi-line note, keeps its normal effect.
      e.Handled = true;
    }

    /// <summary>
    /// A null box or a box that is not visible is skipped, so a field hidden by the layout
    /// parameter ends the chain quietly.
    /// </summary>
    private static void FocusField(TextBox aBox, bool? aCaretAtEnd)
    {
      if (aBox == null || !aBox.IsVisible) return;
      aBox.Focus();
      // True puts the caret at the end, false at the start, and null leaves it where Focus put it.
      if (aCaretAtEnd == true) aBox.CaretIndex = aBox.Text?.Length ?? 0;
      else if (aCaretAtEnd == false) aBox.CaretIndex = 0;
    }

    /// <summary>
    /// Returns null for a box with no Text binding, or with a binding that has no path, so such
    /// boxes never match a field name.
    /// </summary>
    private static string BoundPath(TextBox aBox)
      => BindingOperations.GetBinding(aBox, TextBox.TextProperty)?.Path?.Path;

    /// <summary>
    /// The text box bound to a field, wherever it sits in the layout,
    /// so it is found by its binding rather than by a name.
    /// </summary>
    private static TextBox FindBoundBox(DependencyObject aRoot, string aPath)
    {
      // A depth-first walk of the logical tree that returns the first text box bound to the path,
      // or null when there is none.
      foreach (object aChild in LogicalTreeHelper.GetChildren(aRoot))
      {
        if (aChild is not DependencyObject aNode) continue;
        if (aNode is TextBox aBox && BoundPath(aBox) == aPath) return aBox;
        TextBox aFound = FindBoundBox(aNode, aPath);
        if (aFound != null) return aFound;
      }
      return null;
    }

    /// <summary>
    /// Two common typos at the end of an e-mail address are fixed as they
    /// are typed.
    /// </summary>
    private void Email_TextChanged(object sender, TextChangedEventArgs e)
    {
      // Nothing is changed while the address is read-only.
      if (txtEmail.IsReadOnly) return;
      string aText = txtEmail.Text ?? string.Empty;
      string aFixed = null;
      if (aText.EndsWith("@hotmail.comt")) aFixed = aText.Replace("@hotmail.comt", "@hotmail.com");
      else if (aText.EndsWith("@telenet.bee")) aFixed = aText.Replace("@telenet.bee", "@telenet.be");
      if (aFixed == null) return;
      // The change is posted at Input priority rather than made inside this TextChanged. The model
      // is updated and the caret is put at the end once the new text is in place.
      Dispatcher.BeginInvoke(new System.Action(() =>
      {
        Vm.Email = aFixed;
        txtEmail.CaretIndex = txtEmail.Text?.Length ?? 0;
      }), System.Windows.Threading.DispatcherPriority.Input);
    }

    // ----- note links --------------------------------------------------
    // Anything that reads like an address in the note is a link: a local file,
    // a share, an e-mail, a page. It is found when it is needed - as the
    // mouse moves, as it is clicked - because the note is only laid out then.

    private static readonly System.Text.RegularExpressions.Regex NoteLink
      = new System.Text.RegularExpressions.Regex(
        @"(?:(?:https?|ftp|file)://|www\.|mailto:)[^\s<>""]+",
        System.Text.RegularExpressions.RegexOptions.IgnoreCase
          | System.Text.RegularExpressions.RegexOptions.Compiled);

    /// <summary>The link under a point in the note, or null.</summary>
    private string NoteLinkAt(Point aPoint)
    {
      // Maps the point to a character index, then looks for a link match that covers that index.
      string aText = txtNote.Text ?? string.Empty;
      if (aText.Length == 0) return null;
      // With snapToText false, a point off the text gives -1, so a hover over empty space finds no
      // link.
      int aIndex = txtNote.GetCharacterIndexFromPoint(aPoint, false);
      if (aIndex < 0) return null;
      // Matches come in text order. The loop stops at the first one that starts after the index,
      // because no later match can cover it.
      foreach (System.Text.RegularExpressions.Match aMatch in NoteLink.Matches(aText))
      {
        if (aIndex < aMatch.Index) break;
        if (aIndex < aMatch.Index + aMatch.Length)
          return aMatch.Value.TrimEnd('.', ',', ';', ':', ')', ']', '!', '?', '\'');
      }
      return null;
    }

    /// <summary>
    /// A link is clickable, and says so - but only while the mouse is up:
    /// during a click the cursor must stay the I-beam the note is being
    /// selected with.
    /// </summary>
    private void Note_QueryCursor(object sender, QueryCursorEventArgs e)
    {
      // While the button is down, the cursor query is left alone, so selecting text keeps the
      // I-beam.
      if (e.LeftButton == MouseButtonState.Pressed) return;
      if (NoteLinkAt(e.GetPosition(txtNote)) == null) return;
      e.Cursor = Cursors.Hand;
      // Handled, so the TextBox's own cursor does not replace the hand.
      e.Handled = true;
    }

    /// <summary>
    /// Remembers the press point; Note_PreviewMouseLeftButtonUp compares it with the release point.
    /// </summary>
    private void Note_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
      => _noteDown = e.GetPosition(txtNote);

    private void Note_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
      // The stored press point is read and cleared first, so each press is used for one release at
      // most.
      Point aUp = e.GetPosition(txtNote);
      Point? aDown = _noteDown;
      _noteDown = null;
      // No press seen, or text was selected, means this was not a plain click on a link.
      if (aDown == null || txtNote.SelectionLength > 0) return;
      // More than 4 pixels of movement on either axis counts as a drag: from (10,10) to (13,12)
      // still opens, to (15,10) does not.
      if (Math.Abs(aUp.X - aDown.Value.X) > 4 || Math.Abs(aUp.Y - aDown.Value.Y) > 4) return;
      string aLink = NoteLinkAt(aUp);
      if (aLink == null) return;
      OpenFile(aLink.StartsWith("www.", StringComparison.OrdinalIgnoreCase) ? "http://" + aLink : aLink);
    }

    // ----- custom interface --------------------------------------------

    /// <summary>
    /// The layout_maintainmemberctrl parameter lists the controls the club
    /// hides on the member editor, read for the current club; an unknown
    /// name is logged and left alone.
    /// </summary>
    private void ApplyCustomLayout()
    {
      // SafeParam gives an empty string when the parameter is missing or fails to load, so nothing
      // is hidden then.
      string aLayout = SafeParam("layout_maintainmemberctrl");
      // A parameter that is only whitespace also leaves every control visible.
      if (aLayout.Trim().Length == 0) return;
      // Layout name -> the element it stands for. A layout that lists a few
      // controls but not their headers leaves the headers standing over empty
      // fields, so a field takes its label with it.
      Dictionary<string, Func<UIElement>> aControls
        = new Dictionary<string, Func<UIElement>>(StringComparer.OrdinalIgnoreCase)
        {
          ["lblMemberId"] = () => fldMemberId, ["Panel8"] = () => fldMemberId,
          ["MemberId"] = () => fldMemberId,
          ["lblParentMemberId"] = () => fldParent, ["Panel2"] = () => fldParent,
          ["txtParentMemberId"] = () => fldParent,
          ["LinkParentId"] = () => lnkParent,
          ["lblFirstName2"] = () => fldFirstName, ["MemberFirstName"] = () => fldFirstName,
          ["lblName"] = () => fldLastName, ["MemberName"] = () => fldLastName,
          ["lblStreet"] = () => fldStreet, ["Memberstreet"] = () => fldStreet,
          ["lblCity"] = () => fldCity, ["MemberCity"] = () => fldCity,
          ["cmbCountries"] = () => fldCountry, ["MemberZip"] = () => fldZip,
          ["lblTelephone"] = () => fldPhone, ["MemberPhoneNbr"] = () => fldPhone,
          ["lblMobile"] = () => fldMobile, ["Membermobile"] = () => fldMobile,
          ["lblEmail"] = () => fldEmail, ["MemberEmail"] = () => fldEmail,
          ["lblnewsletter"] = () => chkNewsletter,
          ["lblStatus"] = () => fldStatus, ["cmbStatus"] = () => fldStatus,
          ["lblLanguage"] = () => fldLanguage, ["cmbLanguage"] = () => fldLanguage,
          ["LBLACCOUNTNUMBER"] = () => fldAccount, ["btnSepa"] = () => fldAccount,
          ["lblcompanyname"] = () => fldCompany, ["btnCompany"] = () => fldCompany,
          ["btnNoteMember"] = () => btnNoteStamp, ["MemberNote"] = () => grpNote,
          ["lblBarcode"] = () => fldBarcode, ["MemberBarcode"] = () => fldBarcode,
          ["lblDayOfBirth"] = () => fldBirthDate, ["MemberBirthDate"] = () => fldBirthDate,
          ["lblAge"] = () => txtAge,
          ["lblMemberSince"] = () => fldCreatedOn, ["MemberCreatedOn"] = () => fldCreatedOn,
          ["lblEmployee3"] = () => fldCreatedBy, ["cmbCreatedBy"] = () => fldCreatedBy,
          ["lblLastVisit"] = () => fldLastVisit, ["MemberLastVisit"] = () => fldLastVisit,
          ["txtCounter"] = () => pnlCounter, ["BTNSEX"] = () => fldGender, ["cmbGender"] = () => fldGender,
          ["Panel5"] = () => pnlPhoto,
          ["MemberFieldsCtrl1"] = () => grpExtra,
          ["btnDocument"] = () => btnDocument,
          ["btnMemberFile"] = () => btnMemberFile,
          ["lblLinks"] = () => btnLinks,
          ["ToolStripSeparator14"] = () => (UIElement)null,
          ["ToolStripSeparator30"] = () => (UIElement)null
        };
      // Names are split on ';', trimmed, and empty pieces are skipped; lookup ignores case. For
      // example "lblEmail; MemberEmail;" hides fldEmail twice, which changes nothing.
      foreach (string aName in aLayout.Split(';').Select(n => n.Trim()).Where(n => n.Length > 0))
      {
        // A name that is not in the table is logged and skipped, and the rest of the list is still
        // processed.
        if (!aControls.TryGetValue(aName, out Func<UIElement> aResolve))
        {
          DebugLog.Info("layout_maintainmemberctrl: " + aName + " is not hidden here", "Members");
          continue;
        }
        // The two separator entries resolve to null. They are known names, so they are not logged,
        // but nothing is collapsed for them.
        UIElement aControl = aResolve();
        if (aControl != null) aControl.Visibility = Visibility.Collapsed;
      }
    }

    /// <summary>Operations that differ per Club.</summary>
    private void AddInterfaceItems(ContextMenu aMenu)
    {
      // Each interface group is added only when the model enables it, with a separator in front of
      // it, so a club with none of them gets no trailing separator.
      if (Vm.ShowTechnogym)
      {
        aMenu.Items.Add(new Separator());
        aMenu.Items.Add(InterfaceItem("Technogym Interface", "CloudUpload", Vm.SendTechnogym));
      }
      if (Vm.ShowEgym)
      {
        aMenu.Items.Add(new Separator());
        aMenu.Items.Add(InterfaceItem("eGym Interface", "CloudUpload", Vm.SendEgym));
        aMenu.Items.Add(InterfaceItem(T.Get("BTNREMOVE") + " eGym Link", "CloudOff", Vm.RemoveEgymLink));
      }
      if (Vm.ShowMilon)
      {
        aMenu.Items.Add(new Separator());
        aMenu.Items.Add(InterfaceItem("Milon Interface", "CloudUpload", Vm.SendMilon));
      }
    }

    /// <summary>
    /// Builds one interface menu item. It is disabled while no member is loaded, and a click runs
    /// the send with a wait cursor.
    /// </summary>
    private MenuItem InterfaceItem(string aCaption, string aIcon, Func<(bool Ok, string Message)> aSend)
    {
      MenuItem aItem = new MenuItem { Header = aCaption, IsEnabled = Vm.HasMember, Icon = MenuIcon(aIcon) };
      aItem.Click += (_, __) =>
      {
        // The wait cursor is reset in finally, so a send that throws still gives the cursor back;
        // the exception is not caught here.
        Mouse.OverrideCursor = Cursors.Wait;
        (bool Ok, string Message) aResult;
        try { aResult = aSend(); }
        finally { Mouse.OverrideCursor = null; }
        // An empty message shows nothing. Otherwise Ok picks between an info dialog and a warning.
        if (string.IsNullOrEmpty(aResult.Message)) return;
        if (aResult.Ok) MessageDialog.Info(Owner, aResult.Message);
        else MessageDialog.Warn(Owner, aResult.Message);
      };
      return aItem;
    }

    // ----- card layout -------------------------------------------------

    private void InitCardLayout()
    {
      // The five cards are keyed by their Tag. ToDictionary throws if two cards share a Tag, so
      // each Tag must be unique.
      _cards = new[] { grpPersonal, grpDetails, grpNote, grpBilling, grpExtra }.ToDictionary(c => (string)c.Tag);
      // The drop line is taken out of the XAML tree. It is only put into a column while a card is
      // being dragged.
      infoGroups.Children.Remove(dropLine);
      // The stored order is read and completed, then applied once here; later width changes call
      // ApplyLayout again.
      _layout = ReadLayout();
      ApplyLayout();
    }

    /// <summary>The employee's own card order, or the default one.</summary>
    private MemberCardLayout ReadLayout()
    {
      try
      {
        // The order is stored as JSON in the employee's settings. A missing, blank or unreadable
        // value falls back to the default order, and a parse failure is logged.
        EmployeeSetting aSetting = _user?.CurrentEmployee?.EmployeeSettings?.FindByType(EmployeeSettingsType.DesktopMemberLayout);
        if (aSetting != null && !string.IsNullOrWhiteSpace(aSetting.Value))
          return Complete(JsonConvert.DeserializeObject<MemberCardLayout>(aSetting.Value));
      }
      catch (Exception anEx)
      {
        DebugLog.Warn("ledenfiche: indeling lezen: " + anEx.Message, "Members");
      }
      return MemberCardLayout.Default;
    }

    /// <summary>
    /// Drops unknown and doubled cards from a stored layout and adds the cards
    /// it lacks in their default column.
    /// </summary>
    private MemberCardLayout Complete(MemberCardLayout aLayout)
    {
      // Cleans a stored layout. Left [personal, personal, bogus] with Right [personal, note]
      // becomes Left [personal] and Right [note]; then every default card still missing is added
      // to the column the default puts it in.
      if (aLayout == null) return MemberCardLayout.Default;
      HashSet<string> lKnown = new HashSet<string>(_cards.Keys);
      // Unknown keys are removed before duplicates. Left is cleaned first, so a key found in both
      // columns stays in Left.
      aLayout.Left = (aLayout.Left ?? new List<string>()).Where(lKnown.Contains).Distinct().ToList();
      // Right drops any key already in Left, so no card can be placed twice.
      aLayout.Right = (aLayout.Right ?? new List<string>())
        .Where(k => lKnown.Contains(k) && !aLayout.Left.Contains(k)).Distinct().ToList();
      // Missing cards are added at the end of their default column, after the cards the employee
      // placed.
      MemberCardLayout aDefault = MemberCardLayout.Default;
      foreach (string aKey in aDefault.Left)
        if (!aLayout.Left.Contains(aKey) && !aLayout.Right.Contains(aKey)) aLayout.Left.Add(aKey);
      foreach (string aKey in aDefault.Right)
        if (!aLayout.Left.Contains(aKey) && !aLayout.Right.Contains(aKey)) aLayout.Right.Add(aKey);
      return aLayout;
    }

    /// <summary>
    /// Without a current employee there is nowhere to store the order, so nothing is saved. A
    /// failed save is only logged.
    /// </summary>
    private void SaveLayout()
    {
      Employee aEmployee = _user?.CurrentEmployee;
      if (aEmployee == null) return;
      try
      {
        // The whole current order is stored as one JSON setting, along with the employee's full
        // name.
        aEmployee.EmployeeSettings.AddSetting(EmployeeSettingsType.DesktopMemberLayout,
          JsonConvert.SerializeObject(_layout), aEmployee.FullName);
      }
      catch (Exception anEx)
      {
        DebugLog.Warn("ledenfiche: indeling bewaren: " + anEx.Message, "Members");
      }
    }

    /// <summary>
    /// Rebuilds both columns from _layout. Clearing first lets a card move between columns without
    /// being a child of two panels at once.
    /// </summary>
    private void ApplyLayout()
    {
      // While the mode is still unknown it counts as two columns.
      bool aSingle = _singleColumn.GetValueOrDefault();
      stackLeft.Children.Clear();
      stackRight.Children.Clear();
      foreach (string aKey in _layout.Left)
        stackLeft.Children.Add(_cards[aKey]);
      foreach (string aKey in _layout.Right)
        (aSingle ? stackLeft : stackRight).Children.Add(_cards[aKey]);
      // The 16-pixel gap and the star-sized right column exist only in two-column mode. In single
      // mode both widths are zero and the right stack is collapsed.
      colGap.Width = new GridLength(aSingle ? 0 : 16);
      colRight.Width = aSingle ? new GridLength(0) : new GridLength(1, GridUnitType.Star);
      stackRight.Visibility = aSingle ? Visibility.Collapsed : Visibility.Visible;
    }

    /// <summary>The layout as the columns now hold it.</summary>
    private void ReadBackLayout()
    {
      // Reads the order back from the panels after a drop. The drop line and any border without a
      // string Tag are left out.
      _layout = new MemberCardLayout
      {
        Left = stackLeft.Children.OfType<Border>()
          .Where(b => b != dropLine && b.Tag is string).Select(b => (string)b.Tag).ToList(),
        Right = stackRight.Children.OfType<Border>()
          .Where(b => b != dropLine && b.Tag is string).Select(b => (string)b.Tag).ToList()
      };
    }

    /// <summary>
    /// Switches between one and two columns at 820 pixels: 819 gives one column and 820 gives two.
    /// Only a real change of mode relays the cards.
    /// </summary>
    private void InfoScroll_SizeChanged(object sender, SizeChangedEventArgs e)
    {
      if (_cards == null || !e.WidthChanged) return;
      bool aSingle = e.NewSize.Width < SingleColumnWidth;
      // Width changes that keep the same mode do nothing, so resizing within a mode causes no
      // rebuild.
      if (_singleColumn == aSingle) return;
      _singleColumn = aSingle;
      // Dragging works only with two columns, so entering single mode ends any layout editing.
      if (aSingle && IsLayoutEditing) SetLayoutEditing(false);
      // The tools are faded out and made unclickable instead of collapsed, so they keep their
      // space in the layout.
      pnlLayoutTools.Opacity = aSingle ? 0 : 1;
      pnlLayoutTools.IsHitTestVisible = !aSingle;
      ApplyLayout();
    }

    private void ExtraCard_SizeChanged(object sender, SizeChangedEventArgs e)
      => Vm.InfoFieldColumns = e.NewSize.Width >= ExtraTwoColumnWidth ? 2 : 1;

    private void EditLayout_Click(object sender, MouseButtonEventArgs e)
    {
      // Marked handled so the press is not also seen by the handlers further up the tree.
      e.Handled = true;
      SetLayoutEditing(true);
    }

    private void LayoutDone_Click(object sender, RoutedEventArgs e) => SetLayoutEditing(false);

    /// <summary>
    /// The default order is applied at once and saved, replacing the employee's stored layout.
    /// </summary>
    private void ResetLayout_Click(object sender, MouseButtonEventArgs e)
    {
      e.Handled = true;
      _layout = MemberCardLayout.Default;
      ApplyLayout();
      SaveLayout();
    }

    /// <summary>
    /// A running drag is cancelled first, so leaving edit mode never leaves a card half-moved or
    /// the mouse captured.
    /// </summary>
    private void SetLayoutEditing(bool aOn)
    {
      // CancelDrag also takes the drop line out of its column.
      CancelDrag();
      IsLayoutEditing = aOn;
      lnkEditLayout.Visibility = aOn ? Visibility.Collapsed : Visibility.Visible;
      lnkResetLayout.Visibility = btnLayoutDone.Visibility = aOn ? Visibility.Visible : Visibility.Collapsed;
      outlineLeft.Visibility = outlineRight.Visibility = aOn ? Visibility.Visible : Visibility.Collapsed;
      // Every card's cursor is cleared so it falls back to the one its header sets.
      foreach (Border aCard in _cards.Values)
        aCard.Cursor = null;
    }

    /// <summary>While editing the layout, a card is dragged by its header.</summary>
    private void CardHead_MouseDown(object sender, MouseButtonEventArgs e)
    {
      // Dragging only starts in edit mode and with two columns.
      if (!IsLayoutEditing || _singleColumn.GetValueOrDefault()) return;
      // The card is found by walking up from the clicked header. A press outside a card does
      // nothing.
      Border aCard = FindCard(sender as DependencyObject);
      if (aCard == null) return;
      e.Handled = true;
      // The dragged card stays where it is, shown at 40% opacity, until the drop.
      _dragCard = aCard;
      _dragCard.Opacity = 0.4;
      infoGroups.MouseMove += Drag_MouseMove;
      infoGroups.MouseLeftButtonUp += Drag_MouseUp;
      infoGroups.LostMouseCapture += Drag_LostCapture;
      // The mouse is captured for the whole Info subtree, so move and release events still arrive
      // when the pointer leaves the card. The handlers above are added for this drag only.
      Mouse.Capture(infoGroups, CaptureMode.SubTree);
      Mouse.OverrideCursor = Cursors.SizeAll;
      MoveDropLine(e.GetPosition(infoGroups));
    }

    /// <summary>
    /// The card is the first border on the way up that is a direct child of either column and is
    /// not the drop line.
    /// </summary>
    private Border FindCard(DependencyObject aFrom)
    {
      for (DependencyObject aNode = aFrom; aNode != null; aNode = VisualTreeHelper.GetParent(aNode))
      {
        if (aNode is Border aBorder && (aBorder.Parent == stackLeft || aBorder.Parent == stackRight)
          && aBorder != dropLine)
          return aBorder;
      }
      return null;
    }

    private void Drag_MouseMove(object sender, MouseEventArgs e)
    {
      if (_dragCard != null) MoveDropLine(e.GetPosition(infoGroups));
    }

    /// <summary>Puts the drop line between the cards nearest the mouse.</summary>
    private void MoveDropLine(Point aAt)
    {
      // The column is chosen from the middle of the gap: with a left column 400 wide and a 16 gap,
      // x ≤ 408 means left.
      double aSplit = colLeft.ActualWidth + colGap.ActualWidth / 2;
      StackPanel aStack = aAt.X <= aSplit ? stackLeft : stackRight;
      // Only visible cards count, so collapsed cards never get the line placed next to them.
      List<Border> aCards = aStack.Children.OfType<Border>()
        .Where(b => b != dropLine && b.Visibility == Visibility.Visible).ToList();
      // The default is the end of the column. The first card whose vertical middle is below the
      // mouse wins: with tops 0 (height 100) and 116 (height 200), y = 150 falls before the second
      // card.
      int aBefore = aCards.Count;
      for (int i = 0; i < aCards.Count; i++)
      {
        Point aTop = aCards[i].TranslatePoint(new Point(0, 0), infoGroups);
        if (aAt.Y < aTop.Y + aCards[i].ActualHeight / 2)
        {
          aBefore = i;
          break;
        }
      }
      // The target is turned into a child index, with the end of the column as the fallback when
      // no card was found.
      int aIndex = aBefore < aCards.Count ? aStack.Children.IndexOf(aCards[aBefore]) : aStack.Children.Count;
      // When the line already sits right before the target, nothing moves. This avoids a relayout
      // on every small mouse move.
      if (dropLine.Parent == aStack)
      {
        int aCurrent = aStack.Children.IndexOf(dropLine);
        if (aCurrent == aIndex || aCurrent == aIndex - 1) return;
      }
      (dropLine.Parent as Panel)?.Children.Remove(dropLine);
      // The index is worked out again after the line is removed, because removing it may shift the
      // target card down by one.
      aIndex = aBefore < aCards.Count ? aStack.Children.IndexOf(aCards[aBefore]) : aStack.Children.Count;
      aStack.Children.Insert(aIndex, dropLine);
      dropLine.Visibility = Visibility.Visible;
    }

    /// <summary>
    /// Finishes a drop. The line's column and position are read before EndDrag, which only
    /// collapses the line and does not take it out.
    /// </summary>
    private void Drag_MouseUp(object sender, MouseButtonEventArgs e)
    {
      if (_dragCard == null) return;
      Border aCard = _dragCard;
      // A drop with no line placed does nothing after the drag state is cleared.
      StackPanel aTarget = dropLine.Parent as StackPanel;
      int aIndex = aTarget?.Children.IndexOf(dropLine) ?? -1;
      EndDrag();
      if (aTarget == null || aIndex < 0) return;
      // The line is removed, then the card is moved to the spot where the line was.
      aTarget.Children.RemoveAt(aIndex);
      Panel aSource = (Panel)aCard.Parent;
      int aFrom = aSource.Children.IndexOf(aCard);
      aSource.Children.Remove(aCard);
      // In the same column, removing the card shifts later items. With [A,B,line,C], line at 2:
      // removing the line and then A gives [B,C], the index drops to 1, and the result is [B,A,C].
      if (aSource == aTarget && aFrom < aIndex) aIndex--;
      aTarget.Children.Insert(Math.Min(aIndex, aTarget.Children.Count), aCard);
      ReadBackLayout();
      SaveLayout();
    }

    /// <summary>
    /// Losing capture, for example when another window takes the mouse, cancels the drag without
    /// moving anything.
    /// </summary>
    private void Drag_LostCapture(object sender, MouseEventArgs e)
    {
      if (_dragCard != null) CancelDrag();
    }

    /// <summary>
    /// Does nothing without a drag. Otherwise it ends the drag and also takes the drop line out,
    /// which a completed drop does itself.
    /// </summary>
    private void CancelDrag()
    {
      if (_dragCard == null) return;
      EndDrag();
      (dropLine.Parent as Panel)?.Children.Remove(dropLine);
    }

    /// <summary>
    /// The handlers are removed before capture is released, so releasing capture does not call
    /// Drag_LostCapture again.
    /// </summary>
    private void EndDrag()
    {
      infoGroups.MouseMove -= Drag_MouseMove;
      infoGroups.MouseLeftButtonUp -= Drag_MouseUp;
      infoGroups.LostMouseCapture -= Drag_LostCapture;
      if (_dragCard != null) _dragCard.Opacity = 1;
      _dragCard = null;
      Mouse.OverrideCursor = null;
      // Capture is released only if this view still holds it.
      if (Mouse.Captured == infoGroups) Mouse.Capture(null);
      dropLine.Visibility = Visibility.Collapsed;
    }

    // ----- subscriptions page layout -----------------------------------

    /// <summary>The splitter positions the user left, and the hooks that keep them fitting.</summary>
    private void RestoreSubSplitters()
    {
      try
      {
        // A stored editor height is applied only when it is positive and the editor is expanded; 0
        // means fit to content.
        double aDetail = _settings?.MemberSubDetailHeight ?? 0d;
        if (aDetail > 0 && !Vm.SubDetailCollapsed)
          rowSubDetail.Height = new GridLength(aDetail);
        // Whenever the model's collapsed flag changes, the editor row is resized by
        // ApplySubDetailCollapsed.
        Vm.PropertyChanged += (s, e) =>
        {
          if (e.PropertyName == "SubDetailCollapsed") ApplySubDetailCollapsed();
        };
        // The overview's share of the space between overview and payments; 0.6 when nothing is
        // stored.
        SetOverviewShare(_settings?.MemberSubOverviewShare ?? 0.6);
        SetOverviewMinHeight(_settings?.MemberSubOverviewMinHeight ?? 0d);
        // When the editor's content changes size, a fixed editor height is fitted again so the
        // note takes the difference.
        gridSubDetail.SizeChanged += (s, e) =>
        {
          if (rowSubDetail.Height.IsAbsolute && !Vm.SubDetailCollapsed)
            FitSubDetail(rowSubDetail.Height.Value);
        };
        // Runs after every layout pass. FitSubPage only writes when the value really changes, so
        // it does not keep starting new passes.
        gridSubPage.LayoutUpdated += (s, e) => FitSubPage();
      }
      catch (Exception anEx)
      {
        DebugLog.Warn("splitters herstellen mislukt: " + anEx.Message, "RestoreSubSplitters");
      }
    }

    /// <summary>
    /// Sizes the editor to a height: the note takes what is left, down to its
    /// minimum; with room to spare the editor sizes to its content.
    /// </summary>
    private void FitSubDetail(double aHeight)
    {
      // Sizes the editor row to a wanted height. The guard stops the SizeChanged that the new row
      // heights cause from calling this again while it runs.
      if (_fittingSubDetail || gridSubDetail.ActualHeight <= 0) return;
      _fittingSubDetail = true;
      try
      {
        // aFixed is everything in the editor except the note, plus the header line when it is
        // visible. With actual 400, margins 8 and a note of 72, aFixed is 336.
        double aFixed = gridSubDetail.ActualHeight + gridSubDetail.Margin.Top + gridSubDetail.Margin.Bottom
          - rowSubNote.ActualHeight;
        if (hdrSubLine.IsVisible)
          aFixed += hdrSubLine.ActualHeight + hdrSubLine.Margin.Top + hdrSubLine.Margin.Bottom;
        // With room for the full 72-pixel note, for example 450 ≥ 336 + 72, the note gets 72 and
        // the editor sizes to its content.
        if (aHeight >= aFixed + SubNoteHeight)
        {
          rowSubNote.Height = new GridLength(SubNoteHeight);
          rowSubDetail.Height = GridLength.Auto;
          return;
        }
        // Otherwise the note takes what is left, at least 32: 380 gives a note of 44, while 300 is
        // raised to 368 and gives a note of 32.
        aHeight = Math.Max(aHeight, Math.Ceiling(aFixed + SubNoteMinHeight));
        rowSubNote.Height = new GridLength(aHeight - aFixed);
        rowSubDetail.Height = new GridLength(aHeight);
      }
      finally
      {
        _fittingSubDetail = false;
      }
    }

    /// <summary>
    /// Collapsed means the row only sizes to what is still shown. When expanded, the note is reset
    /// and the row sizes to its content before any stored height is applied.
    /// </summary>
    private void ApplySubDetailCollapsed()
    {
      if (Vm.SubDetailCollapsed)
      {
        rowSubDetail.Height = GridLength.Auto;
        return;
      }
      // The stored height is applied after a layout pass at Loaded priority, because FitSubDetail
      // needs the editor's actual height.
      double lHeight = _settings?.MemberSubDetailHeight ?? 0d;
      rowSubNote.Height = new GridLength(SubNoteHeight);
      rowSubDetail.Height = GridLength.Auto;
      if (lHeight > 0)
      {
        // The collapsed flag is checked again when the post runs, since it may have changed in
        // between.
        Dispatcher.BeginInvoke((System.Action)(() =>
        {
          if (!Vm.SubDetailCollapsed) FitSubDetail(lHeight);
        }), DispatcherPriority.Loaded);
      }
    }

    /// <summary>The page scrolls once its rows no longer fit.</summary>
    private void FitSubPage()
    {
      // Gives the page grid a minimum height so the outer scroll viewer starts scrolling once the
      // rows no longer fit. A hidden page is skipped.
      if (!pageSubs.IsVisible) return;
      double aHeight = 0;
      foreach (RowDefinition aRow in gridSubPage.RowDefinitions)
        aHeight += aRow.Height.IsStar ? aRow.MinHeight : aRow.ActualHeight;
      aHeight = Math.Ceiling(aHeight);
      // The value is written only when it differs by more than half a pixel, so LayoutUpdated does
      // not loop.
      if (Math.Abs(gridSubPage.MinHeight - aHeight) > 0.5) gridSubPage.MinHeight = aHeight;
    }

    private void SubPage_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
      // The wheel is taken only when the page can scroll and no one else handled it.
      if (e.Handled || svSubPage.ScrollableHeight <= 0) return;
      // Events from a different presentation source, such as an open combo box drop-down, are left
      // alone.
      if (e.OriginalSource is Visual aVisual
        && PresentationSource.FromVisual(aVisual) != PresentationSource.FromVisual(this)) return;
      // A note that can scroll itself keeps the wheel while the mouse is over it.
      if (txtSubNote.IsMouseOver && txtSubNote.ExtentHeight > txtSubNote.ViewportHeight) return;
      e.Handled = true;
      // One wheel notch, Delta 120, scrolls 40 pixels.
      svSubPage.ScrollToVerticalOffset(svSubPage.VerticalOffset - e.Delta / 3d);
    }

    private void SetOverviewShare(double share)
    {
      // The share is clamped to 0.1 to 0.9, so neither row can be dragged away to nothing.
      share = Math.Max(0.1, Math.Min(0.9, share));
      // The weight 2s/(1−s) gives a share s when the other star row weighs 2*: s = 0.6 gives 3*,
      // which is 3 : 2.
      rowSubOverview.Height = new GridLength(2 * share / (1 - share), GridUnitType.Star);
    }

    /// <summary>
    /// Splitter drag: the editor is refitted to its current height plus the drag.
    /// </summary>
    private void SubDetailSplitter_DragDelta(object sender, DragDeltaEventArgs e)
      => FitSubDetail(rowSubDetail.ActualHeight + e.VerticalChange);

    /// <summary>
    /// The overview's minimum is kept between 110 and the visible height, and is rounded; before
    /// the viewport is measured there is no upper bound. With a viewport of 500, asking for 700
    /// gives 500.
    /// </summary>
    private void SetOverviewMinHeight(double aHeight)
    {
      double aMax = svSubPage.ViewportHeight > 0
        ? Math.Max(SubOverviewMinHeight, svSubPage.ViewportHeight) : double.MaxValue;
      rowSubOverview.MinHeight = Math.Round(Math.Max(SubOverviewMinHeight, Math.Min(aHeight, aMax)));
    }

    private void SubPaySplitter_DragDelta(object sender, DragDeltaEventArgs e)
    {
      // The share comes from the wanted overview height: an overview of 300 and payments of 200,
      // dragged +50, gives 350/500 = 0.7.
      double aOverview = rowSubOverview.ActualHeight;
      double aPayments = rowSubPayments.ActualHeight;
      if (aOverview + aPayments <= 0) return;
      double aWanted = aOverview + e.VerticalChange;
      SetOverviewShare(aWanted / (aOverview + aPayments));
      // aRoom is the most the overview can take while payments keep their minimum.
      double aRoom = aOverview + aPayments - rowSubPayments.MinHeight;
      // Past that room, the overview's minimum grows and the page starts to scroll. Within it, the
      // minimum can only drop to the wanted height, never rise.
      SetOverviewMinHeight(aWanted > aRoom ? aWanted : Math.Min(rowSubOverview.MinHeight, aWanted));
    }

    private void SubSplitter_DragCompleted(object sender, DragCompletedEventArgs e)
    {
      DebugLog.Method("editor " + rowSubDetail.Height.ToString() + " · overzicht " + rowSubOverview.ActualHeight.ToString()
        + " · betalingen " + rowSubPayments.ActualHeight.ToString());
      try
      {
        // Without settings the sizes are only logged and not kept.
        if (_settings == null) return;
        // An Auto editor row is saved as 0, which RestoreSubSplitters reads as "size to content".
        _settings.MemberSubDetailHeight = rowSubDetail.Height.IsAbsolute ? rowSubDetail.Height.Value : 0d;
        double aOverview = rowSubOverview.ActualHeight;
        double aPayments = rowSubPayments.ActualHeight;
        if (aOverview > 0 && aPayments > 0)
          _settings.MemberSubOverviewShare = aOverview / (aOverview + aPayments);
        // A minimum at the 110 floor is saved as 0, so only a minimum the user raised is kept.
        _settings.MemberSubOverviewMinHeight = rowSubOverview.MinHeight > SubOverviewMinHeight ? rowSubOverview.MinHeight : 0d;
      }
      catch (Exception anEx)
      {
        DebugLog.Warn("splitters bewaren mislukt: " + anEx.Message, "SubSplitter_DragCompleted");
      }
    }

    // ---------------------------------- subscriptions: grids --------

    private void SubGrids_Loaded(object sender, RoutedEventArgs e)
    {
      // Both grids share this handler, and the sender decides which set-up runs. Each set-up runs
      // once, guarded by its flag.
      try
      {
        // The begin and end columns are hidden before SearchColumns.Attach runs on the
        // subscriptions grid.
        if (ReferenceEquals(sender, gridSubs) && !_subGridReady)
        {
          _subGridReady = true;
          foreach (System.Windows.Controls.DataGridColumn aColumn in new System.Windows.Controls.DataGridColumn[] { colSubBegin, colSubEnd })
          {
            SearchColumns.SetKey(aColumn, null);
            aColumn.Visibility = Visibility.Collapsed;
          }
          SearchColumns.Attach(gridSubs, ViewType.MemberMaintainSub, _user, false);
          // Every change to the rows asks for a refit of the empty columns. The queue flag folds a
          // burst of changes into one pass.
          Vm.SubRows.CollectionChanged += (s2, e2) => HideEmptySubColumnsLater();
          HideEmptySubColumnsLater();
          // Bonus lines show yellow, unless selected.
          Style aStyle = new Style(typeof(DataGridCell), gridSubs.CellStyle);
          MultiDataTrigger aBonus = new MultiDataTrigger();
          aBonus.Conditions.Add(new Condition(new Binding("IsBonus"), true));
          // The cell's own IsSelected is checked, so a selected bonus line shows the normal
          // selection colour instead of yellow.
          aBonus.Conditions.Add(new Condition(new Binding("IsSelected") { RelativeSource = RelativeSource.Self }, false));
          aBonus.Setters.Add(new Setter(Control.BackgroundProperty, Brushes.Yellow));
          aStyle.Triggers.Add(aBonus);
          colSubType.CellStyle = aStyle;
        }
        else if (ReferenceEquals(sender, gridPayments) && !_payGridReady)
        {
          _payGridReady = true;
          if (!Vm.ShowPayRevenue)
          {
            SearchColumns.SetKey(colPayRevenue, null);
            colPayRevenue.Visibility = Visibility.Collapsed;
          }
          SearchColumns.Attach(gridPayments, ViewType.MemberMaintainSubPayment, _user, false);
        }
      }
      catch (Exception anEx)
      {
        DebugLog.Warn("abonnementen grids: " + anEx.Message, "Members");
      }
    }

    /// <summary>
    /// Only one refit is queued at a time, at Background priority. Loading 20 rows raises 20 events
    /// but runs one pass.
    /// </summary>
    private void HideEmptySubColumnsLater()
    {
      if (_hideEmptyQueued) return;
      _hideEmptyQueued = true;
      Dispatcher.BeginInvoke((System.Action)HideEmptySubColumns, DispatcherPriority.Background);
    }

    /// <summary>
    /// Optional columns no line fills are hidden; once a line fills one again
    /// it comes back.
    /// </summary>
    private void HideEmptySubColumns()
    {
      // The flag is cleared first, so a change made while this runs queues another pass.
      _hideEmptyQueued = false;
      List<MemberSubRowVm> aRows = Vm.SubRows.ToList();
      (System.Windows.Controls.DataGridColumn Column, Func<MemberSubRowVm, bool> HasValue)[] aChecks =
      {
        (colSubContract, r => r.ContractId.HasValue && r.ContractId.Value > 0),
        (colSubOptions, r => r.Options != 0m),
        (colSubProRata, r => r.ProRata != 0m),
        (colSubDiscount, r => r.Discount.HasValue && r.Discount.Value != 0m),
        (colSubRef, r => !string.IsNullOrWhiteSpace(r.Reference)),
        (colSubMaxVisits, r => r.MaxVisits.HasValue && r.MaxVisits.Value > 0),
        (colSubVisitsLeft, r => r.VisitsLeft.HasValue),
        (colSubNote, r => !string.IsNullOrWhiteSpace(r.Note))
      };
      // Each optional column has its own test; a column is empty when no row passes it.
      foreach (var (aColumn, aHasValue) in aChecks)
      {
        // An empty visible column is collapsed and remembered. A remembered column that gets a
        // value again is shown; for example, colSubRef comes back once any line has a reference.
        bool aEmpty = !aRows.Any(aHasValue);
        if (aEmpty && aColumn.Visibility == Visibility.Visible)
        {
          aColumn.Visibility = Visibility.Collapsed;
          _hiddenEmpty.Add(aColumn);
        }
        else if (!aEmpty && _hiddenEmpty.Remove(aColumn))
        {
          aColumn.Visibility = Visibility.Visible;
        }
      }
    }

    /// <summary>A line selected from code is scrolled into view.</summary>
    private void GridSubs_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // SelectionChanged also bubbles up from selectors inside the grid's cells, so only the
      // grid's own events count.
      if (e.OriginalSource != gridSubs) return;
      object lItem = gridSubs.SelectedItem;
      // A selection made with the mouse is already on screen. Only a selection set from code is
      // scrolled into view, once the grid has laid out and if it is still selected.
      if (lItem == null || Mouse.LeftButton == MouseButtonState.Pressed) return;
      Dispatcher.BeginInvoke((System.Action)(() =>
      {
        if (gridSubs.SelectedItem == lItem) gridSubs.ScrollIntoView(lItem);
      }), DispatcherPriority.Background);
    }

    private void SubContract_Click(object sender, MouseButtonEventArgs e)
    {
      MemberSubRowVm aRow = (sender as FrameworkElement)?.DataContext as MemberSubRowVm;
      // The contract window needs a saved line, meaning a positive pay sequence, that also has a
      // contract.
      if (aRow == null || aRow.PaySequence <= 0 || !aRow.ContractId.HasValue) return;
      e.Handled = true;
      MemberContractWindow.Open(Owner, _user, aRow.PaySequence, Vm.CurrentMember);
    }

    private void ContractGroup_Click(object sender, RoutedEventArgs e)
    {
      // Marked handled before the checks, so the click never reaches the row under the group
      // header.
      e.Handled = true;
      MemberContractGroupVm aGroup = (sender as FrameworkElement)?.DataContext as MemberContractGroupVm;
      if (aGroup == null || aGroup.FirstPaySequence <= 0) return;
      MemberContractWindow.Open(Owner, _user, aGroup.FirstPaySequence, Vm.CurrentMember);
    }

    /// <summary>The bank batch a payment came with.</summary>
    private void PayBatch_Click(object sender, MouseButtonEventArgs e)
    {
      MemberPaymentRowVm aRow = (sender as FrameworkElement)?.DataContext as MemberPaymentRowVm;
      // Only payments that came with a bank batch can be opened.
      if (aRow == null || !aRow.BatchId.HasValue) return;
      e.Handled = true;
      BankBatch aBatch;
      try
      {
        // Loading the batch can fail; the error is shown and no window opens.
        aBatch = new BankBatch(_user, aRow.BatchId.Value);
      }
      catch (Exception anEx)
      {
        MessageDialog.Warn(Owner, anEx.Message);
        return;
      }
      CodaItemsWindow.ShowFor(Owner, _user, aBatch);
    }

    /// <summary>
    /// The open cell edit is committed, then the row edit, so a value still being typed in the
    /// payments grid reaches its row before the save reads it.
    /// </summary>
    private void CommitPayGrid()
    {
      try
      {
        // Errors are only logged, so a failed commit does not stop the save that follows.
        gridPayments.CommitEdit(DataGridEditingUnit.Cell, true);
        gridPayments.CommitEdit(DataGridEditingUnit.Row, true);
      }
      catch (Exception anEx)
      {
        DebugLog.Warn("betalingen: " + anEx.Message, "Members");
      }
    }

    // ----- signals from other screens -----------------------------------

    private void HookFinanceSignals()
    {
      // The versions are recorded at construction, so the first Loaded does not refresh lists that
      // were just read.
      _seenSuspendTypesVersion = MemberFileSignals.SuspendTypesVersion;
      _seenTestTypesVersion = MemberFileSignals.TestTypesVersion;
      Loaded += FinanceSignals_Loaded;
      Unloaded += FinanceSignals_Unloaded;
    }

    private void FinanceSignals_Loaded(object sender, RoutedEventArgs e)
    {
      // Unsubscribing first keeps the static events at one subscription even if Loaded fires twice
      // without an Unloaded in between.
      FinanceSignals_Unloaded(sender, e);
      ShellLinks.InvoiceChanged += Signal_InvoiceChanged;
      ShellLinks.InvoiceRemoved += Signal_InvoiceRemoved;
      MemberFileSignals.SuspendTypesChanged += Signal_SuspendTypesChanged;
      MemberFileSignals.TestTypesChanged += Signal_TestTypesChanged;
      // What changed while the tab was away is caught up now.
      if (_seenSuspendTypesVersion != MemberFileSignals.SuspendTypesVersion) Signal_SuspendTypesChanged();
      // A changed version means a signal was missed while unloaded, so the matching refresh is run
      // now.
      if (_seenTestTypesVersion != MemberFileSignals.TestTypesVersion) Signal_TestTypesChanged();
      // The model is given invoice id 0 on every load except the first, since invoice signals were
      // not heard while the view was away.
      if (_financeShownBefore) Vm.AfterInvoiceChanged(0);
      _financeShownBefore = true;
    }

    private void FinanceSignals_Unloaded(object sender, RoutedEventArgs e)
    {
      ShellLinks.InvoiceChanged -= Signal_InvoiceChanged;
      ShellLinks.InvoiceRemoved -= Signal_InvoiceRemoved;
      MemberFileSignals.SuspendTypesChanged -= Signal_SuspendTypesChanged;
      MemberFileSignals.TestTypesChanged -= Signal_TestTypesChanged;
    }

    private void Signal_InvoiceChanged(int aInvoiceId) => Vm.AfterInvoiceChanged(aInvoiceId);

    private void Signal_InvoiceRemoved(int aInvoiceId) => Vm.AfterInvoiceRemoved(aInvoiceId);

    private void Signal_SuspendTypesChanged()
    {
      // The seen version is updated before the refresh, so a later Loaded does not run the same
      // refresh again.
      _seenSuspendTypesVersion = MemberFileSignals.SuspendTypesVersion;
      Vm.RefreshSuspendTypes();
    }

    private void Signal_TestTypesChanged()
    {
      _seenTestTypesVersion = MemberFileSignals.TestTypesVersion;
      Vm.RefreshTestTypes();
    }

    // ---------------------------------------------------------- credit -----

    /// <summary>The billing card's credit link opens the member's credit overview.</summary>
    private void CreditWindow_Click(object sender, MouseButtonEventArgs e)
    {
      e.Handled = true;
      // Opens only when a member is loaded.
      if (Vm.CurrentMember != null) MemberCreditWindow.ShowFor(Owner, _user, Vm.MemberId);
    }

    /// <summary>A credit line's web order opens in the order window.</summary>
    private void CreditOrder_Click(object sender, MouseButtonEventArgs e)
    {
      // OrderId is nullable; the lifted comparison is false for null, so lines without an order
      // ignore the click.
      if ((sender as FrameworkElement)?.DataContext is MemberCreditRowVm aVm
        && aVm.OrderId > 0)
      {
        e.Handled = true;
        WebOrderWindow.Open(Owner, _user, aVm.OrderId.Value);
      }
    }

    // ------------------------------------------------------ invoices ------

    private List<MemberInvoiceRowVm> SelectedInvoices()
      => gridInvoices.SelectedItems.OfType<MemberInvoiceRowVm>().ToList();

    private bool HasInvoicesSelected()
    {
      // With no rows selected, a warning is shown and the caller stops.
      if (gridInvoices.SelectedItems.Count > 0) return true;
      MessageDialog.Warn(Owner, T.Get("msgNoRowsSelected"));
      return false;
    }

    /// <summary>
    /// The invoices grid's menu. "Mark as paid" is enabled only while the
    /// selection has something open; the others work on the selection.
    /// </summary>
    private void InvoiceRowMenu_Opened(object sender, RoutedEventArgs e)
    {
      // The menu is rebuilt on every open, so its items follow the current selection and rights.
      if (!(sender is ContextMenu aMenu)) return;
      aMenu.Items.Clear();
      // With no member or no invoices, the menu closes right after opening.
      if (!Vm.HasMember || Vm.InvoiceRows.Count == 0)
      {
        aMenu.IsOpen = false;
        return;
      }
      List<MemberInvoiceRowVm> aSelected = SelectedInvoices();
      // Marking as paid and copying need update rights; mail, print, UBL and PDF are always
      // offered.
      if (Vm.CanUpdateInvoices)
      {
        // Enabled when the selection's remainders do not add up to zero: 50 and 0 give 50, so it
        // is enabled, while an empty selection sums to 0.
        aMenu.Items.Add(Item("BtnSetPayed", "Markeer als betaald", "CircleCheck", InvoicesSetPaid,
          aSelected.Sum(r => r.Remainder) != 0m));
        aMenu.Items.Add(Item("lblCopy", "Kopiëren", "Copy", InvoicesCopy));
      }
      aMenu.Items.Add(Item("btnMail", "E-mail", "Mail", InvoicesMail));
      aMenu.Items.Add(Item("btnPrint", "Afdrukken", "Printer", InvoicesPrint));
      aMenu.Items.Add(new Separator());
      // The Excel export needs its own right, and it exports the grid rather than the selection.
      if (Vm.CanExportInvoices)
        aMenu.Items.Add(Item("btnExcel", "Export Excel", "FileSpreadsheet", InvoicesExcel));
      aMenu.Items.Add(Item("btnUBL", "Export UBL", "FileCode", InvoicesUbl));
      aMenu.Items.Add(Item("lblExportPdfCaption", "Export PDF", "FileText", InvoicesPdf));
    }

    private void InvoicesSetPaid()
    {
      // The model receives the selected rows as they are.
      if (!HasInvoicesSelected()) return;
      Vm.SetInvoicesPaid(SelectedInvoices());
    }

    /// <summary>The selected invoices copied into a new one.</summary>
    private void InvoicesCopy()
    {
      if (!HasInvoicesSelected()) return;
      // The invoices are passed by id to the copy window.
      InvoiceCreate.Copy(Owner, _user, SelectedInvoices().Select(r => r.Id).ToList());
    }

    /// <summary>"Mail": the selected invoices through the composer.</summary>
    private async void InvoicesMail()
    {
      // The composer is awaited, and a failure is shown as a warning. The mail count is refreshed
      // in both cases.
      if (!HasInvoicesSelected()) return;
      try
      {
        await MessageComposer.ForInvoices(Owner, _user, SelectedInvoices().Select(r => r.Id).ToList());
      }
      catch (Exception anEx)
      {
        MessageDialog.Warn(Owner, anEx.Message);
      }
      Vm.RefreshMailsCountAfterSend();
    }

    /// <summary>
    /// "Print": each invoice to a PDF in Downloads (or the temp folder),
    /// opened with the system's viewer, where printing is a click away.
    /// </summary>
    private async void InvoicesPrint()
    {
      // Each selected invoice becomes "<id>.pdf" in Downloads, or in the temp folder when there is
      // no Downloads folder, and is opened at once. An existing file with that name is
      // overwritten.
      if (!HasInvoicesSelected()) return;
      string lFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
      if (!Directory.Exists(lFolder)) lFolder = Path.GetTempPath();
      Mouse.OverrideCursor = Cursors.Wait;
      try
      {
        foreach (MemberInvoiceRowVm r in SelectedInvoices())
        {
          // The PDF is made on the thread pool, so the window keeps responding. A null result
          // skips that invoice.
          byte[] aPdf = await Task.Run(() => Vm.InvoicePdf(r.Id));
          if (aPdf == null) continue;
          // The file name is the invoice id, so invoice 1045 becomes 1045.pdf.
          string aFile = Path.Combine(lFolder, string.Format("{0}.pdf", r.Id));
          File.WriteAllBytes(aFile, aPdf);
          OpenFile(aFile);
        }
      }
      catch (Exception anEx)
      {
        MessageDialog.Warn(Owner, anEx.Message);
      }
      finally
      {
        Mouse.OverrideCursor = null;
      }
    }

    /// <summary>
    /// No selection is needed; the grid is exported as it is shown.
    /// </summary>
    private void InvoicesExcel()
    {
      try
      {
        ExcelExport.Save(Owner, gridInvoices, T.Or("lblinvoices", "Facturen"), _settings, null, null, null);
      }
      catch (Exception anEx)
      {
        MessageDialog.Warn(Owner, anEx.Message);
      }
    }

    /// <summary>One UBL file per selected invoice, into a chosen folder.</summary>
    private async void InvoicesUbl()
    {
      // Same pattern as the PDF export, but writes "<id>.xml". Cancelling the folder dialog stops
      // before anything is made.
      if (!HasInvoicesSelected()) return;
      // A null folder means the dialog was cancelled.
      string lFolder = ChooseInvoiceFolder();
      if (lFolder == null) return;
      Mouse.OverrideCursor = Cursors.Wait;
      try
      {
        foreach (MemberInvoiceRowVm r in SelectedInvoices())
        {
          // Made on the thread pool; invoices with no UBL text are skipped. The first error stops
          // the remaining invoices.
          string aXml = await Task.Run(() => Vm.InvoiceUbl(r.Id));
          if (aXml != null)
            File.WriteAllText(Path.Combine(lFolder, string.Format("{0}.xml", r.Id)), aXml);
        }
      }
      catch (Exception anEx)
      {
        MessageDialog.Warn(Owner, anEx.Message);
      }
      finally
      {
        Mouse.OverrideCursor = null;
      }
    }

    /// <summary>One PDF per selected invoice, into a chosen folder.</summary>
    private async void InvoicesPdf()
    {
      // As InvoicesUbl, writing "<id>.pdf" into the chosen folder; an existing file with the same
      // name is overwritten.
      if (!HasInvoicesSelected()) return;
      string lFolder = ChooseInvoiceFolder();
      if (lFolder == null) return;
      Mouse.OverrideCursor = Cursors.Wait;
      try
      {
        foreach (MemberInvoiceRowVm r in SelectedInvoices())
        {
          byte[] aPdf = await Task.Run(() => Vm.InvoicePdf(r.Id));
          if (aPdf != null)
            File.WriteAllBytes(Path.Combine(lFolder, string.Format("{0}.pdf", r.Id)), aPdf);
        }
      }
      catch (Exception anEx)
      {
        MessageDialog.Warn(Owner, anEx.Message);
      }
      finally
      {
        Mouse.OverrideCursor = null;
      }
    }

    private static string ChooseInvoiceFolder()
    {
      // A Windows Forms folder dialog, shown without an owner. It gives null unless the user
      // confirms with OK.
      using (System.Windows.Forms.FolderBrowserDialog aDialog = new System.Windows.Forms.FolderBrowserDialog { ShowNewFolderButton = true })
      {
        return aDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK ? aDialog.SelectedPath : null;
      }
    }

    // ------------------------------------------------------------ helpers --

    /// <summary>
    /// The drop menus are built the way the other record screens build them,
    /// through <see cref="RecordMenu"/>.
    /// </summary>
    private static FrameworkElement MenuIcon(string aIcon) => RecordMenu.Icon(aIcon);

    /// <summary>
    /// Menu items are made by RecordMenu, so they look like those on the other record screens;
    /// aEnabled defaults to true.
    /// </summary>
    private static MenuItem Item(string aKey, string aFallback, string aIcon, Action aClick,
      bool aEnabled = true) => RecordMenu.Item(aKey, aFallback, aIcon, aClick, aEnabled);

    private static void DropMenu(FrameworkElement aTarget, ContextMenu aMenu) => RecordMenu.Drop(aTarget, aMenu);

    /// <summary>
    /// Runs a history opener and turns any exception into a warning over this view.
    /// </summary>
    private void History(Action aOpen)
    {
      try { aOpen(); }
      catch (Exception anEx) { MessageDialog.Warn(Owner, anEx.Message); }
    }

    private void NotBuilt(string aKey, string aFallback) => NotAvailable?.Invoke(T.Or(aKey, aFallback));

    /// <summary>
    /// Reads a parameter for the current club, or club 0 when none is set. A null value or any
    /// exception gives an empty string.
    /// </summary>
    private string SafeParam(string aName)
    {
      try { return _user.GetParameterValue(aName, _user.CurrentClub?.Id ?? 0) ?? string.Empty; }
      catch { return string.Empty; }
    }

    private void CommitFocus()
    {
      // Only a focused TextBox is committed; other focused controls are left as they are.
      if (Keyboard.FocusedElement is TextBox aBox)
        aBox.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
    }

    /// <summary>
    /// Shell execute opens files, folders and URLs with their associated program. The returned
    /// process, which may be null, is disposed at once.
    /// </summary>
    private void OpenFile(string aPath)
    {
      try { using (Process.Start(new ProcessStartInfo(aPath) { UseShellExecute = true })) { } }
      catch (Exception anEx) { MessageDialog.Warn(Owner, anEx.Message); }
    }

    // ------------------------------------------------------------ tabs ----

    /// <summary>"Retention": open the dialog for this member.</summary>
    private void Retention_Click(object sender, RoutedEventArgs e)
    {
      // A member without a retention id gets no dialog. The score chosen in the dialog is handed
      // back to the model through the callback.
      if (Vm.RetentionMemberId <= 0) return;
      RetentionScoreWindow.Show(Window.GetWindow(this), _user, Vm.RetentionMemberId,
        aScore => Vm.ApplyRetentionScore(aScore));
    }

    // ------------------------------------------------------- menu bar -----

    /// <summary>The header's member menu: new, read eID, refresh, history, block, delete, interfaces.</summary>
    private void MemberMenu_Click(object sender, RoutedEventArgs e)
    {
      // The menu is rebuilt on each click, so items and their enabled state follow the current
      // member and rights.
      ContextMenu aMenu = new ContextMenu();
      aMenu.Items.Add(Item("btnNewMember", "Nieuw lid", "UserPlus", NewMember, Vm.CanNew));
      aMenu.Items.Add(new Separator());
      if (Vm.ShowReadIdCard)
        aMenu.Items.Add(Item("btnreadeid", "eID inlezen", "IdCard", () => EidReader.FillMember(Owner, Vm)));
      aMenu.Items.Add(Item("btnRefresh", "Vernieuwen", "RefreshCw", Vm.Refresh, Vm.HasMember));
      aMenu.Items.Add(Item("ttlHistoryChanges", "Wijzigingen", "History",
        () => History(() => HistoryWindow.Member(Owner, _user, Vm.MemberId)), Vm.HasMember));
      // Blocking needs a loaded member; delete only needs to be shown. The separator appears when
      // either one does.
      bool aShowBlock = Vm.HasMember && Vm.ShowBlock;
      if (aShowBlock || Vm.ShowDelete) aMenu.Items.Add(new Separator());
      if (aShowBlock)
      {
        MenuItem aBlock = Item(Vm.Blocked ? "lblchangeblock" : "lblblockaction",
          Vm.Blocked ? "Blokkering wijzigen" : "Blokkeren", "Ban", BlockMember);
        // The red text is set as a resource reference, so it follows theme changes while the menu
        // is open.
        aBlock.SetResourceReference(Control.ForegroundProperty, "ChipRedText");
        if (aBlock.Icon is Control aIcon) aIcon.SetResourceReference(Control.ForegroundProperty, "ChipRedText");
        aMenu.Items.Add(aBlock);
      }
      if (Vm.ShowDelete)
      {
        MenuItem aDelete = Item("btnDelMember", "Verwijder lid", "UserX", Vm.Delete, Vm.CanDelete);
        aDelete.SetResourceReference(Control.ForegroundProperty, "ChipRedText");
        aMenu.Items.Add(aDelete);
      }
      AddInterfaceItems(aMenu);
      DropMenu(hdr.MenuButton, aMenu);
    }

    private void NewMember()
    {
      // A new card is refused while the current one holds changes the model does not let go.
      if (!Vm.CheckChanged()) return;
      Vm.New();
      tabInfo.IsChecked = true;
      txtFirstName.Focus();
    }

    // ------------------------------------------------------------ counter ----

    private void Counter_Click(object sender, RoutedEventArgs e) => counterPopup.IsOpen = !counterPopup.IsOpen;

    /// <summary>
    /// Focus and select-all are posted at Input priority, after the popup has opened and its
    /// content exists.
    /// </summary>
    private void CounterPopup_Opened(object sender, EventArgs e)
      => Dispatcher.BeginInvoke((System.Action)(() =>
      {
        txtCounter.Focus();
        txtCounter.SelectAll();
      }), DispatcherPriority.Input);

    /// <summary>
    /// Step controls and keyboard: the arrow buttons and the Up/Down keys
    /// count the value, never below 0.
    /// </summary>
    private void CounterMinus_Click(object sender, RoutedEventArgs e) => StepCounter(-1);
    private void CounterPlus_Click(object sender, RoutedEventArgs e) => StepCounter(1);

    private void StepCounter(int aStep)
    {
      // Text that is not a number counts as 0: "abc" plus 1 gives "1", and "0" minus 1 stays "0".
      int.TryParse(Vm.Counter, NumberStyles.Integer, CultureInfo.InvariantCulture, out int aValue);
      Vm.Counter = Math.Max(0, aValue + aStep).ToString(CultureInfo.InvariantCulture);
    }

    private void Counter_KeyDown(object sender, KeyEventArgs e)
    {
      // Enter and Escape both just close the popup. The value is already in the model through its
      // binding.
      if (e.Key == Key.Return || e.Key == Key.Escape)
      {
        counterPopup.IsOpen = false;
        e.Handled = true;
        return;
      }
      // The arrow keys step the same way as the buttons.
      if (e.Key == Key.Up) { StepCounter(1); e.Handled = true; }
      else if (e.Key == Key.Down) { StepCounter(-1); e.Handled = true; }
    }

    /// <summary>
    /// "Abonnementen" and "Suspenties" live on one page, two segments deep;
    /// the tabs themselves stay Info, Abonnementen, Credit and the rest.
    /// </summary>
    private static bool IsMembershipPage(string aTab) => aTab == "subs" || aTab == "suspends";

    /// <summary>
    /// Turns a tab click into a page switch, and undoes the click when the switch is refused.
    /// </summary>
    private void Tab_Checked(object sender, RoutedEventArgs e)
    {
      // Ignored before the view is built and while the click is being undone.
      if (!IsInitialized || _tabRevert || _pages == null) return;
      if (sender is not RadioButton aTab) return;
      string aShow = (aTab.Tag as string) ?? "info";
      // The Abonnementen tab reopens the membership segment shown last; the first time it picks
      // subscriptions or suspensions depending on ShowSubs.
      if (aShow == "subs")
        aShow = _membershipTab ?? (Vm.ShowSubs ? "subs" : "suspends");
      // A refused switch falls through to put back the button of the page still shown. Both
      // membership pages map to the "subs" button.
      if (ShowPage(aShow)) return;
      // Put the tab back: a page switch refused was no within-page change. The
      // revert's own Checked re-reads the state this left standing, so it is
      // told to leave it alone.
      RadioButton aOwner = _tabs.FirstOrDefault(t => (t.Tag as string)
        == (IsMembershipPage(_shownTab) ? "subs" : _shownTab));
      // The revert flag is reset in finally, so an exception while rechecking cannot leave every
      // later tab click ignored.
      _tabRevert = true;
      try { if (aOwner != null) aOwner.IsChecked = true; }
      finally { _tabRevert = false; }
    }

    /// <summary>
    /// The only path that changes the shown page. Staying on the same page is always allowed;
    /// leaving needs the model's consent.
    /// </summary>
    private bool ShowPage(string aTab)
    {
      // On refusal, the segments are raised again after the click settles, so a segment the user
      // ticked shows the page still on screen.
      if (aTab != _shownTab && !Vm.CanLeaveTab(_shownTab))
      {
        // The refused segment is put back to what is shown once the click has settled.
        Dispatcher.BeginInvoke((System.Action)(() => Vm.RaiseMembershipSegments()),
          DispatcherPriority.Input);
        return false;
      }
      // The page is recorded before the model is told, so the handlers the model triggers see the
      // new page.
      _shownTab = aTab;
      // Only the chosen page stays visible; the membership frame is shown for both subscriptions
      // and suspensions.
      foreach (KeyValuePair<string, FrameworkElement> aPair in _pages)
        aPair.Value.Visibility = aPair.Key == aTab ? Visibility.Visible : Visibility.Collapsed;
      pageMembership.Visibility = IsMembershipPage(aTab)
        ? Visibility.Visible : Visibility.Collapsed;
      // The tests page prepares its lines when it is opened.
      if (aTab == "tests") Vm.PrepareTests();
      // Remembered so a later click on the Abonnementen tab comes back to the same segment.
      if (IsMembershipPage(aTab)) _membershipTab = aTab;
      // The model loads the tab, then the segment buttons are raised to match.
      Vm.ShowTab(aTab);
      Vm.RaiseMembershipSegments();
      return true;
    }

    /// <summary>One of the Abonnementen / Suspenties segments got ticked.</summary>
    private void MembershipSegment_Checked(object sender, RoutedEventArgs e)
    {
      // Segment ticks only count while the membership page is on screen, which also covers the
      // ticks caused by raising the segments.
      if (!IsInitialized || _pages == null || !IsMembershipPage(_shownTab)) return;
      if (sender is not RadioButton aSegment) return;
      // A segment's Tag is either "suspends" or a subscription filter number; any other text is
      // ignored.
      string aValue = aSegment.Tag as string;
      if (aValue == "suspends")
      {
        if (_shownTab != "suspends") ShowPage("suspends");
        return;
      }
      if (!int.TryParse(aValue, out int aFilter)) return;
      // Ticking the filter already on screen changes nothing.
      if (_shownTab == "subs" && Vm.IsSubFilterOn(aFilter)) return;
      // The filter is applied only when the switch to the subscriptions page was allowed.
      if (ShowPage("subs")) Vm.ChooseSubFilter(aFilter);
    }

    private void FreezeSub_Click(object sender, RoutedEventArgs e)
    {
      // Sequence 0 means no line is selected. The freeze only starts once the suspensions page
      // could be shown.
      int aSequence = Vm.SelectedSubSequence;
      if (aSequence == 0 || !ShowPage("suspends")) return;
      Vm.FreezeSubLine(aSequence);
    }

    private void Save_Click(object sender, RoutedEventArgs e)
    {
      // Camera first, so a running preview becomes the photo; then the focused text is committed,
      // so it is part of the save.
      SnapCamera();
      CommitFocus();
      Vm.Save();
    }

    private void PrintCard_Click(object sender, RoutedEventArgs e)
    {
      ContextMenu aMenu = new ContextMenu();
      // The menu gets a factory for the card info, not the info itself, so the card is built from
      // the screen only when an item is chosen.
      MemberCardPrint.FillMenu(aMenu.Items, Owner, _user, () => MemberCardInfo.ForScreen(Vm));
      DropMenu(btnPrintCard, aMenu);
    }

    private void Mailbox_Click(object sender, RoutedEventArgs e)
      => MemberSentItemsWindow.ForMember(Owner, _user, Vm.MemberId, Vm.CurrentMember?.FullName);

    private void Document_Click(object sender, RoutedEventArgs e)
    {
      Member aMember = Vm.CurrentMember;
      if (aMember == null) return;
      ContextMenu aMenu = new ContextMenu();
      MemberDocumentsMenu.Fill(aMenu.Items, Owner, _user, aMember);
      DropMenu(btnDocument, aMenu);
    }

    /// <summary>
    /// The member's attachments as a drop menu; the count is refreshed once
    /// the menu closes.
    /// </summary>
    private void Attachments_Click(object sender, RoutedEventArgs e)
    {
      // Needs a loaded member.
      Member aMember = Vm.CurrentMember;
      if (aMember == null) return;
      // The helper returns a MenuItem. Its items are moved into a drop menu of their own.
      MenuItem aFiles = MemberAttachmentFiles.Menu(Owner, _user, aMember,
        text => NotAvailable?.Invoke(text));
      // A menu item can belong to only one menu, so the items are copied out and the source
      // emptied before they are added.
      List<object> aItems = aFiles.Items.Cast<object>().ToList();
      aFiles.Items.Clear();
      ContextMenu aMenu = new ContextMenu();
      foreach (object aItem in aItems)
        aMenu.Items.Add(aItem);
      // The count is refreshed after the menu closes, at ApplicationIdle, once any action started
      // from the menu has had its turn.
      aMenu.Closed += (_, __) => Dispatcher.BeginInvoke(
        (System.Action)(() => Vm.RefreshAttachmentsCount()),
        DispatcherPriority.ApplicationIdle);
      DropMenu(btnAttachments, aMenu);
    }

    private void Visits_Click(object sender, RoutedEventArgs e)
      => MemberVisitsWindow.Open(Owner, _user, Vm.MemberId, Vm.CurrentMember?.FullName);

    private void FingerPrint_Click(object sender, RoutedEventArgs e)
    {
      Member aMember = Vm.CurrentMember;
      if (aMember == null) return;
      // The fingerprint count is refreshed right after the window call returns.
      FingerPrintWindow.ShowFor(Owner, _user, aMember);
      Vm.RefreshFingerPrintsCount();
    }

    /// <summary>The block menu item's job: start a blocking or change one.</summary>
    private void BlockMember()
    {
      Member aMember = Vm.CurrentMember;
      // The model is updated only when the block window reports a change.
      if (aMember != null && MemberBlockWindow.Open(Owner, _user, aMember))
        Vm.AfterBlock();
    }

    private void Push_Click(object sender, RoutedEventArgs e)
    {
      Member aMember = Vm.CurrentMember;
      if (aMember != null) PushMessageWindow.ForMember(Owner, _user, aMember);
    }

    private void Reservations_Click(object sender, RoutedEventArgs e)
    {
      Member aMember = Vm.CurrentMember;
      if (aMember == null) return;
      // A true result means something was paid; the reservations count is refreshed either way.
      if (MemberReservationsWindow.Open(Owner, _user, aMember)) Vm.AfterPayment();
      Vm.RefreshReservationsCount();
    }

    private void MemberFile_Click(object sender, RoutedEventArgs e)
    {
      Member aMember = Vm.CurrentMember;
      if (aMember == null) return;
      MemberFileWindow.ShowFor(Owner, _user, _settings, aMember);
      Vm.RefreshFilesCount();
    }

    private void Links_Click(object sender, RoutedEventArgs e)
    {
      Member aMember = Vm.CurrentMember;
      if (aMember == null) return;
      // As with reservations: AfterPayment on a true result, and the linked accounts are always
      // reloaded.
      if (MemberLinkWindow.Open(Owner, _user, aMember)) Vm.AfterPayment();
      Vm.RefreshLinkedAccounts();
    }

    /// <summary>The points dialog for this member.</summary>
    private void Points_Click(object sender, RoutedEventArgs e)
    {
      Member aMember = Vm.CurrentMember;
      // The photo is passed along for the points window, and AfterPayment runs on a true result.
      if (aMember != null && MemberPointsWindow.Open(Owner, _user, aMember, Vm.Photo))
        Vm.AfterPayment();
    }

    /// <summary>
    /// The custom button: "1" is the club provision; any other parameter names
    /// a file under the client's content folder, started with the member id
    /// and the employee id. A missing file is quietly ignored.
    /// </summary>
    private void Custom_Click(object sender, RoutedEventArgs e)
    {
      // The parameter selects the action; "1" is handled in the window, anything else is a file
      // name.
      string aParam = Vm.CustomButtonParam;
      // The unsaved-changes check runs before the provision window, and the tab is reloaded after
      // it.
      if (aParam == "1")
      {
        Member aMember = Vm.CurrentMember;
        if (aMember == null || !Vm.CheckChanged()) return;
        // The provision may change the member's record: reload the tab.
        ClubProvisionWindow.Open(Owner, _user, aMember);
        Vm.Refresh();
        return;
      }
      // The path is resolved under the client's content folder. A missing file, no member or no
      // employee ends the click quietly.
      string aFile = ClientFolders.Content(aParam);
      if (!File.Exists(aFile) || !Vm.HasMember || _user.CurrentEmployee == null) return;
      // The file gets the member id and employee id as arguments, for example "123 7". A start
      // failure is shown as a warning.
      try { using (Process.Start(aFile, Vm.MemberId + " " + _user.CurrentEmployee.EmployeeId)) { } }
      catch (Exception anEx) { MessageDialog.Warn(Owner, anEx.Message); }
    }

    /// <summary>
    /// Only digits go into the fields that hold a whole number of something -
    /// a visits count, a member id, a counter.
    /// </summary>
    private void Digits_PreviewTextInput(object sender, TextCompositionEventArgs e)
      => e.Handled = !e.Text.All(char.IsDigit);

    /// <summary>Digits, plus the characters a measure or an amount is written with.</summary>
    private void Amount_PreviewTextInput(object sender, TextCompositionEventArgs e)
      => e.Handled = !e.Text.All(c => char.IsDigit(c) || c == ',' || c == '.' || c == '-');

    /// <summary>Zip lookup when the city field loses focus.</summary>
    private void City_LostFocus(object sender, RoutedEventArgs e) => Vm.CityValidated();

    // ------------------------------------------------------------ clicks ---

    private void ClearMobile_Click(object sender, RoutedEventArgs e) => Vm.Mobile = string.Empty;
    private void ClearPhone_Click(object sender, RoutedEventArgs e) => Vm.Phone = string.Empty;

    // ---------------------------------------------------------- barcode ----

    private void UnlinkBarcode_Click(object sender, RoutedEventArgs e) => Vm.UnlinkBarcode();

    /// <summary>Parent: open the linked member.</summary>
    private void Parent_Click(object sender, MouseButtonEventArgs e)
    {
      // Marked handled so the click does not reach anything underneath; the model opens the
      // parent.
      e.Handled = true;
      Vm.OpenParent();
    }

    /// <summary>A linked account is opened in its own member tab by the shell.</summary>
    private void LinkedAccount_Click(object sender, MouseButtonEventArgs e)
    {
      e.Handled = true;
      // The shell opens the linked member in its own tab; null is passed as the second argument.
      if ((sender as FrameworkElement)?.DataContext is MemberViewModel.LinkedAccount aLink)
        ShellLinks.OpenMember(aLink.MemberId, null);
    }

    private void WriteIdCodeLink_Click(object sender, MouseButtonEventArgs e)
    {
      e.Handled = true;
      WriteIdCode_Click(sender, e);
    }

    // ---------------------------------------------------- members & age ----

    private void FieldSettings_Click(object sender, MouseButtonEventArgs e)
    {
      // The settings window is modal, and the card is refreshed only after it closes.
      e.Handled = true;
      new MemberSettingsWindow(Owner, _user, true).ShowDialog();
      // Also public, so other screens that change the card settings can refresh this view.
      AfterFieldSettings();
    }

    /// <summary>
    /// After the card settings window closes: reload the extra fields and the
    /// tabs, and move off a tab the settings just hid.
    /// </summary>
    public void AfterFieldSettings()
    {
      // The extra fields and the tab visibility are reloaded first, so the strand check below sees
      // the new state.
      Vm.ReloadInfoFields();
      Vm.RefreshTabVisibility();
      // A checked tab that the settings just hid would leave its page on screen with no visible
      // tab, so the view falls back to Info.
      bool aStranded = tabStrip.Children.OfType<RadioButton>()
        .Any(r => r.IsChecked == true && r.Visibility != Visibility.Visible);
      if (aStranded) tabInfo.IsChecked = true;
    }

    /// <summary>Pick the parent member; the picked id goes into the parent box.</summary>
    private void SearchParent_Click(object sender, RoutedEventArgs e)
    {
      if (!Vm.CanEditParent) return;
      int? aPicked = BarMemberPickWindow.Ask(Owner, _user);
      // The pattern test is false for null and for ids of 0 or less, so a cancelled pick leaves
      // the parent as it was.
      if (aPicked is > 0) Vm.ParentText = aPicked.Value.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>The clear button: empty parent.</summary>
    private void ClearParent_Click(object sender, RoutedEventArgs e)
    {
      if (Vm.CanEditParent) Vm.ParentText = string.Empty;
    }

    // ---------------------------------------------------- identity cards ---

    private void WriteIdCode_Click(object sender, RoutedEventArgs e)
    {
      int aChipReader = 0;
      // The chip reader setting is read defensively; a failure counts as 0, meaning no reader.
      try { aChipReader = _settings?.ChipSmartcardCheckin ?? 0; } catch { }
      // With a barcode shown and a chip reader set up, the barcode is written to the card.
      if ((Vm.Barcode ?? string.Empty).Length > 0 && aChipReader > 0)
      {
        // The shown barcode goes onto the chip card.
        CardReaders.Instance.WriteSmartcard(Owner, Vm.Barcode);
      }
      else
      {
        // Otherwise the last scanned id becomes the barcode, if it is not blank and differs from
        // the current one.
        string aFresh = CardReaders.Instance.LastIdScanned ?? string.Empty;
        if (aFresh.Length > 0 && aFresh != Vm.Barcode) Vm.Barcode = aFresh;
      }
    }

    private void IdCardsLink_Click(object sender, MouseButtonEventArgs e)
    {
      e.Handled = true;
      Member aMember = Vm.CurrentMember;
      if (aMember != null) MemberCardsWindow.ShowFor(Owner, _user, aMember);
    }

    private void SearchParentLink_Click(object sender, MouseButtonEventArgs e)
    {
      e.Handled = true;
      SearchParent_Click(sender, e);
    }

    /// <summary>
    /// The age line belongs to the birth date only while the page is wide
    /// enough to show both in full; a narrower layout hides the line.
    /// </summary>
    private void BirthDate_SizeChanged(object sender, SizeChangedEventArgs e)
    {
      // Once the age line is collapsed, for example by the layout parameter, it stays collapsed.
      if (txtAge.Visibility == Visibility.Collapsed) return;
      // Below 175 pixels the line is Hidden, not Collapsed: it keeps its space, and Collapsed
      // stays reserved for the layout parameter. 174 hides it and 175 shows it.
      txtAge.Visibility = e.NewSize.Width >= 175 ? Visibility.Visible : Visibility.Hidden;
    }

    /// <summary>The note's grip resizes the note, up to 1200 pixels.</summary>
    private void NoteGrip_DragDelta(object sender, DragDeltaEventArgs e)
    {
      // Height is NaN until the first drag, so the first step starts from the rendered height.
      double aHeight = double.IsNaN(txtNote.Height) ? txtNote.ActualHeight : txtNote.Height;
      // The new height is clamped between the note's MinHeight and 1200.
      txtNote.Height = Math.Max(txtNote.MinHeight, Math.Min(1200, aHeight + e.VerticalChange));
    }

    /// <summary>
    /// Mail tile: the composer for an e-mail to the member - without an
    /// address when the contact details are masked.
    /// </summary>
    private void SendMail_Click(object sender, RoutedEventArgs e)
    {
      if (Vm.CurrentMember == null) return;
      // With masked contact details the composer gets no address, so the hidden address is never
      // placed in the composer.
      MessageComposer.ToMember(Owner, _user, Vm.MemberId, MessageKind.Email,
        Vm.Masked ? null : Vm.Email);
      Vm.RefreshMailsCountAfterSend();
    }

    /// <summary>As the mail tile, an sms to the mobile.</summary>
    private void SendSms_Click(object sender, RoutedEventArgs e)
    {
      // The mobile is passed unless masked; the count is refreshed after the composer returns.
      MessageComposer.ToMember(Owner, _user, Vm.MemberId, MessageKind.Sms,
        Vm.Masked ? null : Vm.Mobile);
      Vm.RefreshMailsCountAfterSend();
    }

    /// <summary>The confirmation mail with its code, for the address as typed.</summary>
    private void ValidateEmail_Click(object sender, RoutedEventArgs e)
    {
      // The address as typed is committed first, so the code goes to it and not to the last saved
      // value.
      CommitFocus();
      Vm.SendEmailValidation();
    }

    /// <summary>The confirmation sms with its code.</summary>
    private void ValidateSms_Click(object sender, RoutedEventArgs e)
    {
      CommitFocus();
      Vm.SendSmsValidation();
    }

    private void Sepa_Click(object sender, RoutedEventArgs e)
    {
      Member aMember = Vm.CurrentMember;
      if (aMember == null) return;
      // The model reloads what the SEPA window may have changed, whatever the window's outcome.
      MemberSepaWindow.Open(Owner, _user, aMember);
      Vm.AfterSepaOrCompany();
    }

    private void Company_Click(object sender, RoutedEventArgs e)
    {
      Member aMember = Vm.CurrentMember;
      if (aMember == null) return;
      MemberCompanyWindow.Open(Owner, _user, aMember);
      Vm.AfterSepaOrCompany();
    }

    private void Note_Click(object sender, RoutedEventArgs e)
    {
      // The model appends the note stamp; the caret and the scroll then go to the end, where
      // typing continues.
      Vm.AppendNote();
      txtNote.Focus();
      txtNote.CaretIndex = txtNote.Text.Length;
      txtNote.ScrollToEnd();
    }

    /// <summary>
    /// The zip tile's drop list: the cities of this zip code, each filling
    /// the city box.
    /// </summary>
    private void ZipMenu_Click(object sender, RoutedEventArgs e)
    {
      ContextMenu aMenu = new ContextMenu();
      // One item per city the model has for the zip. With no cities the drop menu is empty.
      foreach (string aCity in Vm.ZipCities)
      {
        string lCity = aCity;
        MenuItem aItem = new MenuItem { Header = lCity };
        // A click writes the city through the model, which the city box shows through its binding.
        aItem.Click += (_, __) => Vm.City = lCity;
        aMenu.Items.Add(aItem);
      }
      DropMenu(btnZip, aMenu);
    }

    /// <summary>
    /// The @ tile's drop list: suggested addresses; the chosen one fills the
    /// e-mail box.
    /// </summary>
    private void EmailSuggest_Click(object sender, RoutedEventArgs e)
    {
      ContextMenu aMenu = new ContextMenu();
      // Each suggestion fills the e-mail box and puts the caret at the end.
      foreach (string aAddress in Vm.EmailSuggestions())
      {
        string lAddress = aAddress;
        MenuItem aItem = new MenuItem { Header = lAddress };
        aItem.Click += (_, __) =>
        {
          Vm.Email = lAddress;
          txtEmail.Focus();
          txtEmail.CaretIndex = txtEmail.Text.Length;
        };
        aMenu.Items.Add(aItem);
      }
      DropMenu(btnEmailSuggest, aMenu);
    }

    // ------------------------------------------------------- extra info ---

    /// <summary>A field that holds a link opens it.</summary>
    private void InfoLink_Click(object sender, RoutedEventArgs e)
    {
      MemberInfoFieldVm aField = (sender as FrameworkElement)?.DataContext as MemberInfoFieldVm;
      // Only fields that hold a link open, through the shell.
      if (aField == null || !aField.IsLink) return;
      OpenFile(aField.Value);
    }

    private void InfoToggle_Click(object sender, RoutedEventArgs e)
    {
      // The typed value is committed before the fields fold, so text in a box being collapsed is
      // not lost.
      CommitFocus();
      Vm.InfoFieldsExpanded = !Vm.InfoFieldsExpanded;
    }

    private void ShowEmptyInfo_Click(object sender, MouseButtonEventArgs e)
    {
      e.Handled = true;
      Vm.ShowEmptyInfoFields();
    }

    private void InfoPin_Click(object sender, RoutedEventArgs e)
    {
      if ((sender as FrameworkElement)?.DataContext is MemberInfoFieldVm aField) Vm.TogglePin(aField);
    }

    private void InfoReveal_Click(object sender, RoutedEventArgs e)
    {
      if ((sender as FrameworkElement)?.DataContext is MemberInfoFieldVm aField) aField.IsRevealed = !aField.IsRevealed;
    }

    /// <summary>The field's value on the clipboard.</summary>
    private void InfoCopy_Click(object sender, RoutedEventArgs e)
    {
      MemberInfoFieldVm aField = (sender as FrameworkElement)?.DataContext as MemberInfoFieldVm;
      if (aField == null || string.IsNullOrEmpty(aField.Value)) return;
      // An empty value puts nothing on the clipboard. Clipboard errors, for example when another
      // program holds the clipboard, are only logged.
      try { Clipboard.SetText(aField.Value); }
      catch (Exception anEx) { DebugLog.Warn("extra velden: kopiëren: " + anEx.Message, "Members"); }
    }

    /// <summary>
    /// Multi value field: a checkable menu of the field's options; each click
    /// toggles a value and the menu stays open.
    /// </summary>
    private void InfoMulti_Click(object sender, RoutedEventArgs e)
    {
      if (!((sender as FrameworkElement)?.DataContext is MemberInfoFieldVm aField)) return;
      // StaysOpen on the menu and StaysOpenOnClick on each item let several options be toggled in
      // one visit.
      ContextMenu aMenu = new ContextMenu { StaysOpen = true };
      // Empty options are skipped. The checkmarks show the chosen values at the moment the menu
      // opens.
      foreach (string aOption in aField.Options.Where(o => o.Length > 0))
      {
        string lOption = aOption;
        MenuItem aItem = new MenuItem
        {
          Header = lOption, IsCheckable = true,
          IsChecked = aField.Chosen.Contains(lOption),
          StaysOpenOnClick = true
        };
        // The menu item toggles its own checkmark, while Toggle changes the field's value.
        aItem.Click += (_, __) => aField.Toggle(lOption);
        aMenu.Items.Add(aItem);
      }
      DropMenu((FrameworkElement)sender, aMenu);
    }

    /// <summary>A pinned tile that holds a link opens it.</summary>
    private void PinnedTile_Click(object sender, MouseButtonEventArgs e)
    {
      if (!((sender as FrameworkElement)?.DataContext is MemberInfoFieldVm aField) || !aField.IsLink) return;
      e.Handled = true;
      OpenFile(aField.Value);
    }

    // ------------------------------------------------------------ photo ----

    /// <summary>The photo's menu: take a picture, choose a file or remove the photo.</summary>
    private void PhotoMenu_Click(object sender, RoutedEventArgs e)
    {
      // While the preview runs, the photo click takes the picture and no menu opens.
      if (_camera != null)
      {
        // The camera's running: the click snaps a picture instead of
        // opening a menu.
        TakeCameraPicture();
        return;
      }
      ContextMenu aMenu = new ContextMenu();
      // Each item appears only when the model allows it, so the menu can open empty.
      if (Vm.ShowTakePicture)
        aMenu.Items.Add(Item("BTNTAKEPICTURE", "Foto nemen", "Camera",
          () => TakePicture_Click(this, new RoutedEventArgs())));
      if (Vm.CanEdit)
        aMenu.Items.Add(Item("BtnAddPicture", "Bestand kiezen", "FolderOpen",
          () => AddPicture_Click(this, new RoutedEventArgs())));
      // Removing sets both the picture and its bytes to null in the model.
      if (Vm.CanRemovePicture)
        aMenu.Items.Add(Item("BtnRemovePicture", "Foto verwijderen", "Trash2",
          () => Vm.SetPicture(null, null)));
      DropMenu((FrameworkElement)sender, aMenu);
    }

    /// <summary>
    /// Starts the webcam preview over the photo; with the camera already on,
    /// takes the picture.
    /// </summary>
    private void TakePicture_Click(object sender, RoutedEventArgs e)
    {
      if (_camera != null)
      {
        TakeCameraPicture();
        return;
      }
      // Only one preview may run across the program. A camera used elsewhere is reported and not
      // started.
      if (WebcamCapture.Running)
      {
        MessageDialog.Warn(Owner, T.Or("msgCameraRunning", "De camera is nog in gebruik, stop die eerst."));
        return;
      }
      // A start failure is logged, StopCamera resets the fields and the preview, and a "no camera"
      // warning is shown.
      try
      {
        _camera = new WebcamCapture();
        _camera.Start();
      }
      catch (Exception anEx)
      {
        DebugLog.Warn("Camera start failed: " + anEx.Message, "Members");
        StopCamera();
        MessageDialog.Warn(Owner, T.Or("msgNoCamera", "Geen camera gevonden."));
        return;
      }
      // The preview bitmap matches the camera's size, as 24-bit BGR at 96 dpi.
      _cameraImage = new System.Windows.Media.Imaging.WriteableBitmap(_camera.Width, _camera.Height, 96, 96,
        PixelFormats.Bgr24, null);
      // One frame's bytes: a stride of 1920 with a height of 480 gives 921,600 bytes.
      _cameraBuffer = new byte[_camera.Stride * _camera.Height];
      _cameraFrame = 0;
      brCamera.ImageSource = _cameraImage;
      imgCamera.Visibility = Visibility.Visible;
      // The normal photo display is suspended while the preview sits over it.
      RecordPhoto.SetSuspended(brdPhoto, true);
      // A 40 ms timer, about 25 frames a second, at Render priority, so frames are drawn along
      // with the view.
      _cameraTimer = new DispatcherTimer(DispatcherPriority.Render) { Interval = TimeSpan.FromMilliseconds(40) };
      _cameraTimer.Tick += CameraTimer_Tick;
      _cameraTimer.Start();
    }

    private void CameraTimer_Tick(object sender, EventArgs e)
    {
      // Nothing is drawn after the camera stops, or when CopyFrame has no new frame.
      if (_camera == null || !_camera.CopyFrame(_cameraBuffer, ref _cameraFrame)) return;
      _cameraImage.WritePixels(new Int32Rect(0, 0, _camera.Width, _camera.Height), _cameraBuffer, _camera.Stride, 0);
    }

    /// <summary>
    /// The camera's picture, with the shutter sound when it is installed,
    /// goes to the photo editor.
    /// </summary>
    private void TakeCameraPicture()
    {
      // The snapshot is taken before StopCamera, because StopCamera disposes the camera.
      System.Drawing.Bitmap aSnapshot = _camera.Snapshot();
      // The preview ends even when the snapshot is null, and then nothing else happens.
      StopCamera();
      if (aSnapshot == null) return;
      byte[] aBytes;
      // The picture is encoded as JPEG. The editor gets both the image and those bytes.
      using (MemoryStream aStream = new MemoryStream())
      {
        aSnapshot.Save(aStream, System.Drawing.Imaging.ImageFormat.Jpeg);
        aBytes = aStream.ToArray();
      }
      // The shutter sound plays only when the file exists, and any sound failure is ignored.
      try
      {
        string aSound = ClientFolders.Content("Sounds", "camera.wav");
        if (File.Exists(aSound))
        {
          // The shared player is disposed before it is replaced, so one view snapping again does
          // not leave players behind.
          _shutter?.Dispose();
          _shutter = new System.Media.SoundPlayer(aSound);
          _shutter.Play();
        }
      }
      catch { }
      // The editor window receives the new photo for this member's model.
      RecordPhotoWindow.EditNew(Owner, Vm, aSnapshot, aBytes);
    }

    private void StopCamera()
    {
      // The timer is stopped and unhooked first, so no tick reaches a disposed camera.
      if (_cameraTimer != null)
      {
        _cameraTimer.Stop();
        _cameraTimer.Tick -= CameraTimer_Tick;
        _cameraTimer = null;
      }
      // Each step checks for null or just resets, so calling this with no camera only resets the
      // preview and reenables the photo.
      _camera?.Dispose();
      _camera = null;
      _cameraImage = null;
      _cameraBuffer = null;
      brCamera.ImageSource = null;
      imgCamera.Visibility = Visibility.Collapsed;
      RecordPhoto.SetSuspended(brdPhoto, false);
    }

    private void AddPicture_Click(object sender, RoutedEventArgs e)
    {
      // Only common image types are offered. A cancelled dialog ends the click.
      OpenFileDialog aDialog = new OpenFileDialog { Filter = "Images|*.jpg;*.jpeg;*.png;*.bmp;*.gif" };
      if (aDialog.ShowDialog(Owner) != true) return;
      try
      {
        // The file is read once; the bytes are kept for the model and also used to decode the
        // image.
        byte[] aBytes = File.ReadAllBytes(aDialog.FileName);
        System.Drawing.Image aImage;
        // A GDI+ image loaded from a stream needs that stream open for its lifetime, so a Bitmap
        // copy is made before the stream is disposed.
        using (MemoryStream aStream = new MemoryStream(aBytes))
        using (System.Drawing.Image aLoaded = System.Drawing.Image.FromStream(aStream))
        {
          aImage = new System.Drawing.Bitmap(aLoaded);
        }
        RecordPhotoWindow.EditNew(Owner, Vm, aImage, aBytes);
      }
      catch (Exception anEx)
      {
        MessageDialog.Warn(Owner, anEx.Message);
      }
    }

    private void RemovePicture_Click(object sender, RoutedEventArgs e) => Vm.SetPicture(null, null);

    // ---------------------------------- subscriptions: actions --------

    private void SaveSub_Click(object sender, RoutedEventArgs e)
    {
      // The focused text and any open grid edit are both committed before the line is saved.
      CommitFocus();
      CommitPayGrid();
      Vm.SaveSub();
    }

    private void AddSub_Click(object sender, RoutedEventArgs e)
    {
      // The model starts a new line. When it really entered add mode, the type box gets focus and
      // opens once the editor is laid out.
      Vm.AddSub(0);
      if (Vm.SubAddMode)
      {
        Dispatcher.BeginInvoke((System.Action)(() =>
        {
          cmbSubType.Focus();
          cmbSubType.IsDropDownOpen = true;
        }), DispatcherPriority.Loaded);
      }
    }

    private void DeleteSubs_Click(object sender, RoutedEventArgs e)
      => Vm.DeleteOrUndoSub(gridSubs.SelectedItems.OfType<MemberSubRowVm>().ToList());

    private void ExtendSub_Click(object sender, RoutedEventArgs e) => Vm.ExtendSub();

    private void SetSubPaid_Click(object sender, RoutedEventArgs e) => Vm.SetSubPaid();

    private void StartAfterCurrent_Click(object sender, MouseButtonEventArgs e) => Vm.StartAfterCurrent();

    private void PaySub_Click(object sender, RoutedEventArgs e)
    {
      CommitFocus();
      Member aMember = Vm.PaymentMember();
      if (aMember == null) return;
      // Only a member the model returns can be paid; AfterPayment runs when the payment window
      // reports success.
      if (MemberPaymentWindow.Open(Owner, _user, _settings, aMember)) Vm.AfterPayment();
    }

    /// <summary>
    /// The selected lines' open amounts go to the bar to be paid there; the
    /// bar is shown once something was added.
    /// </summary>
    private void BarModule_Click(object sender, RoutedEventArgs e)
    {
      // Sends the selected lines' open amounts to the bar. Without a member or a selection,
      // nothing happens.
      Member aMember = Vm.CurrentMember;
      List<MemberSubRowVm> aRows = gridSubs.SelectedItems.OfType<MemberSubRowVm>().ToList();
      if (aMember == null || aRows.Count == 0) return;
      // The shell's hook is tried first, then the bar of the card scan router. Errors from either
      // are logged and count as "no bar".
      BarViewModel aBar = null;
      try
      {
        aBar = BarModule?.Invoke() ?? CardScanRouter.Instance.Bar?.Invoke();
      }
      catch (Exception anEx)
      {
        DebugLog.Warn("bar: " + anEx.Message, "Member");
      }
      // Without a bar, the user is asked to open it first.
      if (aBar == null)
      {
        DebugLog.Warn("lblBarModule: MemberView.BarModule is not wired by the shell and the bar is not open", "Member");
        MessageDialog.Warn(Owner, T.Or("msgOpenBarFirst", "Open eerst de bar."));
        return;
      }
      int aAdded = 0;
      foreach (MemberSubRowVm aRow in aRows)
      {
        try
        {
          // A row without a loaded line reads it by pay sequence.
          MemberSubscription aLine = aRow.Line ?? new MemberSubscription(_user, aRow.PaySequence, aMember);
          // Lines with nothing left to pay are skipped: remainders of 20, 0 and 15 give two bar
          // items.
          if (aLine.Remainder <= 0m) continue;
          Subscription aSubscription = aLine.Subscription;
          // The member is set on the bar once, before the first item, so selecting only paid lines
          // leaves the bar untouched.
          if (aAdded == 0) aBar.SetMember(aMember);
          aBar.AddSubscriptionItem(aLine.Id, aSubscription?.Description ?? aRow.Type, aLine.Remainder,
            aSubscription?.Vat1 ?? 0m, aSubscription?.RevenueId ?? 0, aSubscription?.Revenue ?? false);
          aAdded++;
        }
        catch (Exception anEx)
        {
          DebugLog.Warn("bar: lijn " + aRow.PaySequence.ToString() + ": " + anEx.Message, "Member");
        }
      }
      // A line that fails is logged and skipped; the bar is shown when at least one item went in.
      if (aAdded > 0) ActivityWindow.ShowBar?.Invoke();
    }

    private void Contract_Click(object sender, RoutedEventArgs e)
    {
      int aSequence = Vm.SelectedSubRow?.PaySequence ?? 0;
      if (aSequence > 0) MemberContractWindow.Open(Owner, _user, aSequence, Vm.CurrentMember);
    }

    private void SubOptions_Click(object sender, RoutedEventArgs e)
    {
      CommitFocus();
      Vm.EditSubOptions();
    }

    /// <summary>The selected line's ticket on this pc's ticket printer.</summary>
    private void Ticket_Click(object sender, RoutedEventArgs e)
    {
      // Neither an empty printer nor one that is neither an IP printer nor an installed printer
      // prints. The first gets the "not set up" message, the second "not found".
      string aPrinter = _settings?.TicketPrinter ?? string.Empty;
      if (aPrinter.Length == 0 || !IpTicketPrinter.IsIp(aPrinter) && !ReceiptHost.ExistsPrinter(aPrinter))
      {
        MessageDialog.Warn(Owner, aPrinter.Length == 0
          ? T.Or("msgNoTicketPrinter", "Er is geen ticketprinter ingesteld op deze pc.")
          : "Ticketprinter <" + aPrinter + "> not found");
        return;
      }
      try
      {
        // The model builds the ticket for the printer; a null ticket prints nothing.
        ReceiptModel aTicket = Vm.SubTicket(aPrinter);
        if (aTicket != null) ReceiptPrinter.Print(aTicket);
      }
      catch (Exception anEx)
      {
        MessageDialog.Warn(Owner, anEx.Message);
      }
    }

    /// <summary>An invoice for the selected lines, or for the line in the editor.</summary>
    private void CreateInvoice_Click(object sender, RoutedEventArgs e)
    {
      // The selected saved lines are used; without any, the line in the editor is used.
      List<int> aSequences = gridSubs.SelectedItems.OfType<MemberSubRowVm>()
        .Select(r => r.PaySequence).Where(p => p > 0).ToList();
      if (aSequences.Count == 0 && Vm.SelectedSubRow?.PaySequence > 0)
        aSequences.Add(Vm.SelectedSubRow.PaySequence);
      if (aSequences.Count == 0) return;
      // The model refreshes when the invoice window reports that it made something.
      if (InvoiceCreate.ForSubscriptions(Owner, _user, Vm.MemberId, aSequences, true) > 0)
        Vm.AfterPayment();
    }

    private void PayHistory_Click(object sender, RoutedEventArgs e)
    {
      int lSequence = Vm.SelectedSubRow?.PaySequence ?? 0;
      if (lSequence > 0) History(() => HistoryWindow.MemberSubscription(Owner, _user, lSequence));
    }

    /// <summary>The visits buttons step by one visit, never below 0.</summary>
    private void VisitsMinus_Click(object aSender, RoutedEventArgs anEvent) => StepVisits(-1);
    private void VisitsPlus_Click(object aSender, RoutedEventArgs anEvent) => StepVisits(1);

    private void StepVisits(int aStep)
    {
      // Blank or invalid text counts as 0; the result never goes below 0, so "0" minus 1 stays
      // "0".
      int.TryParse((Vm.SubVisits ?? string.Empty).Trim(), out int aCount);
      Vm.SubVisits = Math.Max(0, aCount + aStep).ToString(CultureInfo.InvariantCulture);
    }

    // ---------------------------------------------------- suspensions -----

    private void SaveSuspend_Click(object sender, RoutedEventArgs e)
    {
      CommitFocus();
      Vm.SaveSuspend();
    }

    private void AddSuspend_Click(object sender, RoutedEventArgs e) => Vm.AddSuspend();

    private void DeleteSuspend_Click(object sender, RoutedEventArgs e) => Vm.DeleteOrUndoSuspend();

    private void SuspendNote_Click(object sender, RoutedEventArgs e)
    {
      // The model appends the stamp, and the caret goes to the end of the suspension note.
      Vm.AppendSuspendNote();
      txtSuspendNote.Focus();
      txtSuspendNote.CaretIndex = txtSuspendNote.Text.Length;
    }

    private void SubNote_Click(object sender, RoutedEventArgs e)
    {
      Vm.AppendSubNote();
      txtSubNote.Focus();
      txtSubNote.CaretIndex = txtSubNote.Text.Length;
      txtSubNote.ScrollToEnd();
    }

    private void SuspendHistory_Click(object sender, RoutedEventArgs e)
    {
      // Needs a saved suspension, meaning a positive id.
      int lId = Vm.SelectedSuspendRow?.Id ?? 0;
      if (lId > 0) History(() => HistoryWindow.MemberSuspension(Owner, _user, lId));
    }

    // ---------------------------------------------------------- credit -----

    private void RaiseCredit_Click(object sender, RoutedEventArgs e)
    {
      // The typed amount is committed before the model raises the credit.
      CommitFocus();
      Vm.RaiseCredit();
    }

    // ------------------------------------------------------ open items ----

    private void RefreshOpenItems_Click(object sender, RoutedEventArgs e) => Vm.RefreshTab("openitems");

    private void DeleteOpenItems_Click(object sender, RoutedEventArgs e) => Vm.DeleteOpenItem();

    // ----- tests -----------------------------------------------------------

    /// <summary>The member's measurements in the coach window.</summary>
    private void BodyComposition_Click(object sender, RoutedEventArgs e)
    {
      // The model refreshes after the coach window returns, so changed measurements show.
      Member aMember = Vm.CurrentMember;
      if (aMember == null) return;
      MemberCoachWindow.Open(Owner, _user, aMember);
      Vm.AfterBodyComposition();
    }

    private void SaveTest_Click(object sender, RoutedEventArgs e)
    {
      CommitFocus();
      Vm.SaveTest();
    }

    private void AddTest_Click(object sender, RoutedEventArgs e) => Vm.AddTest();

    /// <summary>
    /// The selected test rows are removed by the model.
    /// </summary>
    private void RemoveTest_Click(object sender, RoutedEventArgs e)
      => Vm.RemoveTests(gridTests.SelectedItems.OfType<MemberTestRowVm>().ToList());

    /// <summary>
    /// Tanita scale: connects on the configured COM port, checks the member's
    /// gender, age and height, and sends the measurement commands. The result
    /// comes back through <see cref="TanitaMeasured"/>.
    /// </summary>
    private void Tanita_Click(object sender, RoutedEventArgs e)
    {
      // Sends the member's data to the Tanita scale; the answer comes back through TanitaMeasured.
      TanitaScale aScale = TanitaScale.Instance;
      string aPort = string.Empty;
      try { aPort = _settings?.ComPortTanita ?? string.Empty; } catch { }
      // The connection is tried before the member checks; a port setting that cannot be read
      // counts as empty.
      if (!aScale.IsOpen) aScale.Connect(Owner, aPort);
      Member aMember = Vm.CurrentMember;
      if (aMember == null)
      {
        MessageDialog.Warn(Owner, T.Get("msgPleaseSelectMember"));
        return;
      }
      // Only male and female members can be measured; the scale gets "1" or "2".
      string aGender = aMember.Gender == GenderType.Male ? "1"
        : aMember.Gender == GenderType.Female ? "2" : string.Empty;
      if (aGender.Length == 0)
      {
        MessageDialog.Warn(Owner, "Please use member with gender MALE of FEMALE.");
        return;
      }
      // Age must be 5 to 99, inclusive: 4 is refused and 99 is accepted.
      if (aMember.Age < 5 || aMember.Age > 99)
      {
        MessageDialog.Warn(Owner, "Please use member with age between 5 and 99.");
        return;
      }
      // Height must be 90 to 249, inclusive.
      if (aMember.Length < 90 || aMember.Length > 249)
      {
        MessageDialog.Warn(Owner, "Please use member with height between 90 and 249.");
        return;
      }
      // When the scale is still closed after Connect, the warning names the port, or says none is
      // set.
      if (!aScale.IsOpen)
      {
        MessageDialog.Warn(Owner, "Tanita: " + (aPort.Length == 0 ? "no COM port" : aPort + " not found"));
        return;
      }
      // The target is set before the commands are written, so the answer reaches this view.
      aScale.Target = TanitaMeasured;
      // The commands go out in this order, with the athletic flag, gender, age and height built
      // into them. A write failure is shown as a warning.
      try
      {
        aScale.Write("M1");
        aScale.Write(string.Format("D2{0}", aMember.Athletic ? 2 : 0));
        aScale.Write("D000.5");
        aScale.Write("D1" + aGender);
        aScale.Write(string.Format("D4{0}", aMember.Age));
        aScale.Write(string.Format("D3{0}", aMember.Length));
        aScale.Write("G");
      }
      catch (Exception anEx)
      {
        MessageDialog.Warn(Owner, "Tanita: " + anEx.Message);
      }
    }

    private bool TanitaMeasured(string aValues)
    {
      // The scale calls this with its value string; the model's result is handed back to the
      // scale, under a wait cursor.
      Mouse.OverrideCursor = Cursors.Wait;
      try { return Vm.ProcessTanita(aValues); }
      finally { Mouse.OverrideCursor = null; }
    }

    /// <summary>
    /// The model gets a prompt it can call to ask for the InBody user, with the current value as
    /// the default.
    /// </summary>
    private void Inbody_Click(object sender, RoutedEventArgs e)
      => Vm.ImportInbody(current => MessageDialog.AskText(Owner, "InBody", current, T.Or("lblUser", "Gebruiker")));

    /// <summary>The tests grid to Excel, or the selected test into one of the templates.</summary>
    private void TestExcel_Click(object sender, RoutedEventArgs e)
    {
      ContextMenu aMenu = new ContextMenu();
      // Excel is disabled while the grid has no tests, and it passes the chosen test type's text
      // along.
      aMenu.Items.Add(Item("btnExcel", "Excel", "FileSpreadsheet", () =>
      {
        try
        {
          ExcelExport.Save(Owner, gridTests, Vm.TestsCaption, _settings, Vm.TestTypeChoice?.Text, null, null);
        }
        catch (Exception anEx)
        {
          MessageDialog.Warn(Owner, anEx.Message);
        }
      }, Vm.TestRows.Count > 0));
      // A separator is added only when there are templates.
      List<string> aTemplates = Vm.TestTemplates();
      if (aTemplates.Count > 0) aMenu.Items.Add(new Separator());
      foreach (string aTemplate in aTemplates)
      {
        string lFile = aTemplate;
        // The caption is the file name without its extension; a name containing "print" gets a
        // printer icon, for example "Report print.xlsx".
        string aCaption = Path.GetFileNameWithoutExtension(lFile);
        MenuItem aItem = new MenuItem
        {
          Header = aCaption,
          ToolTip = Path.GetFileName(lFile),
          Icon = MenuIcon(aCaption.ToLowerInvariant().Contains("print") ? "Printer" : "FileSpreadsheet")
        };
        // Each template fills with the selected test when it is clicked.
        aItem.Click += (_, __) => FitTestTemplate(lFile);
        aMenu.Items.Add(aItem);
      }
      DropMenu(btnTestExcel, aMenu);
    }

    /// <summary>
    /// The selected test and the one before it, into a copy of the chosen
    /// template.
    /// </summary>
    private void FitTestTemplate(string aFile)
    {
      // Needs a selected row that has a test.
      MemberTestRowVm lRow = Vm.SelectedTestRow;
      if (lRow?.Test == null) return;
      // The previous test is the one with the highest id below the selected one: with ids 3, 7 and
      // 12, selecting 12 gives 7, and selecting 3 gives none.
      MemberTestRowVm aPrevious = Vm.TestRows.Where(r => r.Id < lRow.Id).OrderByDescending(r => r.Id).FirstOrDefault();
      MemberDocumentsMenu.OpenFitTestTemplate(Owner, Vm.CurrentMember, aFile, lRow.Test, aPrevious?.Test);
    }

    /// <summary>The row's PDF through the viewer.</summary>
    private void TestPdf_Click(object sender, RoutedEventArgs e)
    {
      MemberTestRowVm aRow = (sender as FrameworkElement)?.DataContext as MemberTestRowVm;
      if (aRow == null) return;
      e.Handled = true;
      // The model gives the file for the row; null opens nothing.
      string aFile = Vm.TestPdfFile(aRow);
      if (aFile != null) OpenFile(aFile);
    }

    /// <summary>
    /// The tests grid's columns follow the test type: date, type, employee,
    /// the filled number fields, the length, the filled text fields, the note
    /// and the PDF button.
    /// </summary>
    private void BuildTestColumns()
    {
      // Rebuilds every column of the tests grid from scratch for the current test type and the
      // fields that are filled.
      if (gridTests == null) return;
      gridTests.Columns.Clear();
      // Number columns get a right-aligned header style.
      Style lRightHeader = (Style)FindResource("CardHeaderRight");

      void AddColumn(string aHeader, DataTemplate aCell, string aSortPath, DataGridLength aWidth,
        bool aRight = false, ListSortDirection? aSort = null)
      {
        DataGridTemplateColumn aColumn = new DataGridTemplateColumn
        {
          Header = aHeader, CellTemplate = aCell, SortMemberPath = aSortPath, Width = aWidth, SortDirection = aSort
        };
        if (aRight) aColumn.HeaderStyle = lRightHeader;
        gridTests.Columns.Add(aColumn);
      }

      // Adds one field column, but only when some test fills its key. For length there is no
      // field, so key and caption are passed in and it counts as a number column.
      void AddField(MemberTestField aField, string aKey = null, string aCaption = null)
      {
        string aPath = aKey ?? aField.Key;
        // Fields no test fills get no column.
        if (!Vm.TestFilledKeys.Contains(aPath)) return;
        bool aIsText = aField?.IsText ?? false;
        FrameworkElementFactory aContent = new FrameworkElementFactory(typeof(ContentControl));
        aContent.SetValue(UIElement.FocusableProperty, false);
        aContent.SetValue(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch);
        aContent.SetBinding(ContentControl.ContentProperty, new Binding("Cell[" + aPath + "]") { Mode = BindingMode.OneWay });
        aContent.SetResourceReference(ContentControl.ContentTemplateProperty, "TestValueCell");
        // Number columns are 100 wide; text columns use their own width, at least 120, or 120 when
        // none is set.
        double aWidth = aIsText ? Math.Max(120, double.IsNaN(aField.Width) ? 120 : aField.Width) : 100;
        // Sorting uses "Val[key]", while the cell shows "Cell[key]", so the column sorts by value
        // and not by the displayed text.
        AddColumn(aCaption ?? aField.Caption, new DataTemplate { VisualTree = aContent }, "Val[" + aPath + "]",
          new DataGridLength(aWidth), !aIsText);
      }

      // A text cell template with a style. The optional empty path is bound to Tag, where the
      // style can read it.
      DataTemplate TextCell(string aPath, string aStyle, string aFormat = null, string aEmptyPath = null)
      {
        FrameworkElementFactory aText = new FrameworkElementFactory(typeof(TextBlock));
        aText.SetResourceReference(FrameworkElement.StyleProperty, aStyle);
        aText.SetBinding(TextBlock.TextProperty, new Binding(aPath) { Mode = BindingMode.OneWay, StringFormat = aFormat });
        // Only cells given an empty path bind Tag.
        if (aEmptyPath != null)
          aText.SetBinding(FrameworkElement.TagProperty, new Binding(aEmptyPath) { Mode = BindingMode.OneWay });
        return new DataTemplate { VisualTree = aText };
      }

      // Date first, sorted newest first, then type and employee.
      AddColumn(T.Or("lbldate", "Datum"), TextCell("CreatedOn", "CardCellText", "dd/MM/yyyy"), "CreatedOn",
        new DataGridLength(105), false, ListSortDirection.Descending);
      AddColumn(T.Or("lblfittesttype", "Testtype"), TextCell("TypeName", "CardCellText"), "TypeName",
        new DataGridLength(150));
      AddColumn(T.Or("lblEmployee9", "Personeelslid"), TextCell("EmployeeText", "CardRefText", null, "EmployeeEmpty"),
        "Employee", new DataGridLength(170));
      // The non-text editor fields come first, then length, then four more number fields, then the
      // text fields.
      foreach (MemberTestField aField in Vm.TestEditorFields.Where(x => !x.IsText))
        AddField(aField);
      AddField(null, "length", T.Or("lbllength", "Lengte"));
      // Number fields at index 16 to 19 are added only when they are visible.
      for (int i = 16; i < 20; i++)
      {
        if (Vm.TestNumFields[i].Visible) AddField(Vm.TestNumFields[i]);
      }
      foreach (MemberTestField aField in Vm.TestEditorFields.Where(x => x.IsText))
        AddField(aField);
      // The note takes the remaining width, with a minimum of 140; the last column is the 34-wide
      // PDF button.
      AddColumn(T.Or("lblnote9", "Memo"), TextCell("NoteText", "CardRefText", null, "NoteEmpty"), "Note",
        new DataGridLength(1, DataGridLengthUnitType.Star));
      // The MinWidth goes to the last column added, the note.
      gridTests.Columns[gridTests.Columns.Count - 1].MinWidth = 140;
      // The PDF column's template comes from resources.
      gridTests.Columns.Add(new DataGridTemplateColumn
      {
        Header = string.Empty,
        Width = 34,
        CellTemplate = (DataTemplate)FindResource("TestPdfCell")
      });
    }

    // ------------------------------------------------------ invoices ------

    private void RefreshInvoices_Click(object sender, RoutedEventArgs e) => Vm.RefreshTab("invoices");

    private void RefreshCommunication_Click(object sender, RoutedEventArgs e) => Vm.RefreshTab("communication");

    /// <summary>
    /// The invoice opens in its own window, with the grid's invoices passed
    /// along for browsing.
    /// </summary>
    private void Invoice_Click(object sender, MouseButtonEventArgs e)
    {
      // Opens the clicked invoice; other clicks on the row do nothing.
      MemberInvoiceRowVm aRow = (sender as FrameworkElement)?.DataContext as MemberInvoiceRowVm;
      if (aRow == null) return;
      e.Handled = true;
      // The grid's rows, in the order shown, are passed along for browsing.
      List<int> aIds = gridInvoices.Items.OfType<MemberInvoiceRowVm>().Select(x => x.Id).ToList();
      // The shell's invoice window is preferred and the tab is reloaded after it. Otherwise the
      // other invoice link is used when set.
      if (ShellLinks.OpenInvoiceWindow != null)
      {
        ShellLinks.OpenInvoiceWindow(aRow.Id, aIds);
        Vm.RefreshTab("invoices");
        return;
      }
      ShellLinks.OpenInvoice?.Invoke(aRow.Id, aIds);
    }

    /// <summary>The row's invoice straight to print.</summary>
    private void InvoicePdf_Click(object sender, RoutedEventArgs e)
    {
      // Selecting the row replaces the selection, so only this invoice is printed.
      MemberInvoiceRowVm aRow = (sender as FrameworkElement)?.DataContext as MemberInvoiceRowVm;
      if (aRow == null) return;
      // InvoicesPrint reads the selection, so it must be set first.
      gridInvoices.SelectedItem = aRow;
      InvoicesPrint();
    }

    /// <summary>The totals follow their column as it is moved or resized.</summary>
    private void GridInvoices_LayoutUpdated(object sender, EventArgs e)
    {
      // Works out each total's left edge from the visible columns in display order: widths 100, 80
      // and 120 put the third column at 180.
      double aLeft = 0;
      double aTotalLeft = -1;
      double aRemainderLeft = -1;
      // A hidden total or remainder column keeps −1, and PlaceTotal then hides its sum.
      foreach (System.Windows.Controls.DataGridColumn aColumn in gridInvoices.Columns
        .Where(c => c.Visibility == Visibility.Visible).OrderBy(c => c.DisplayIndex))
      {
        if (aColumn == colInvoiceTotal) aTotalLeft = aLeft;
        if (aColumn == colInvoiceRemainder) aRemainderLeft = aLeft;
        aLeft += aColumn.ActualWidth;
      }
      // Called after every layout pass; PlaceTotal writes only on change, so this does not loop.
      PlaceTotal(invoiceTotalSum, aTotalLeft, colInvoiceTotal.ActualWidth);
      PlaceTotal(invoiceRemainderSum, aRemainderLeft, colInvoiceRemainder.ActualWidth);
    }

    // ------------------------------------------------------ bills ------

    private void RefreshBills_Click(object sender, RoutedEventArgs e) => Vm.RefreshTab("bills");

    private void Bill_Click(object sender, MouseButtonEventArgs e)
    {
      MemberBillRowVm aRow = (sender as FrameworkElement)?.DataContext as MemberBillRowVm;
      if (aRow == null) return;
      e.Handled = true;
      OpenBill(aRow);
    }

    private void BillOpen_Click(object sender, RoutedEventArgs e)
    {
      if ((sender as FrameworkElement)?.DataContext is MemberBillRowVm aRow) OpenBill(aRow);
    }

    private void GridBills_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      // The row is found from the clicked element; a double-click on the header finds no row.
      if (ItemsControl.ContainerFromElement(gridBills, e.OriginalSource as DependencyObject) is DataGridRow aRow
        && aRow.Item is MemberBillRowVm aBill)
        OpenBill(aBill);
    }

    /// <summary>The bill's detail window; the bills reload when it changed something.</summary>
    private void OpenBill(MemberBillRowVm r)
    {
      // Needs a saved bill; the list reloads when the window reports a change.
      if (r == null || r.Id <= 0) return;
      // A true result from the bill window reloads the bills tab.
      if (BillDetailWindow.Open(Owner, _user, r.Id)) Vm.RefreshTab("bills");
    }

    /// <summary>
    /// The bill's invoice in its own window, with the invoices of the
    /// member's bills passed along for browsing.
    /// </summary>
    private void BillInvoice_Click(object sender, MouseButtonEventArgs e)
    {
      MemberBillRowVm aRow = (sender as FrameworkElement)?.DataContext as MemberBillRowVm;
      if (aRow == null || !aRow.HasInvoice) return;
      e.Handled = true;
      // The invoices of all bills shown, each id once, are passed along for browsing.
      List<int> aIds = gridBills.Items.OfType<MemberBillRowVm>()
        .Where(x => x.HasInvoice).Select(x => x.InvoiceId.Value).Distinct().ToList();
      // As with invoices: the shell's window first and the tab reloaded after it, else the plain
      // invoice link.
      if (ShellLinks.OpenInvoiceWindow != null)
      {
        ShellLinks.OpenInvoiceWindow(aRow.InvoiceId.Value, aIds);
        Vm.RefreshTab("bills");
        return;
      }
      ShellLinks.OpenInvoice?.Invoke(aRow.InvoiceId.Value, aIds);
    }

    private void GridBills_LayoutUpdated(object sender, EventArgs e)
    {
      // Same as the invoices grid, for the single amount column.
      double aLeft = 0;
      double aAmountLeft = -1;
      foreach (System.Windows.Controls.DataGridColumn aColumn in gridBills.Columns
        .Where(c => c.Visibility == Visibility.Visible).OrderBy(c => c.DisplayIndex))
      {
        if (aColumn == colBillAmount) aAmountLeft = aLeft;
        aLeft += aColumn.ActualWidth;
      }
      PlaceTotal(billAmountSum, aAmountLeft, colBillAmount.ActualWidth);
    }

    /// <summary>
    /// A total sits under its column, indented 12 pixels on either side;
    /// hidden when the column is not shown or too narrow.
    /// </summary>
    private static void PlaceTotal(TextBlock aText, double aLeft, double aWidth)
    {
      // A total is hidden when its column is not shown or is 24 pixels or narrower.
      if (aLeft < 0 || aWidth <= 24)
      {
        aText.Visibility = Visibility.Collapsed;
        return;
      }
      // Left edge 180 and width 120 give a margin of 192 and a width of 96.
      Thickness aMargin = new Thickness(aLeft + 12, 0, 0, 0);
      // Each property is written only when it changed, since this runs from LayoutUpdated.
      if (aText.Margin != aMargin) aText.Margin = aMargin;
      // The width is replaced when it was never set or differs by more than half a pixel.
      if (double.IsNaN(aText.Width) || Math.Abs(aText.Width - (aWidth - 24)) > 0.5)
        aText.Width = aWidth - 24;
      if (aText.Visibility != Visibility.Visible) aText.Visibility = Visibility.Visible;
    }

    // --- communication tab ---

    /// <summary>New message: the existing e-mail/sms flow, then the tab refreshes.</summary>
    private void NewMessage_Click(object sender, RoutedEventArgs e)
    {
      // Uses the mail tile's flow, then reloads the message list.
      SendMail_Click(sender, e);
      Vm.RefreshTab("communication");
    }

    private void CommunicationOpen_Click(object sender, RoutedEventArgs e)
    {
      if ((sender as FrameworkElement)?.DataContext is MemberCommunicationRowVm aVm) OpenCommunication(aVm);
    }

    /// <summary>A click on a message's subject opens the message.</summary>
    private void Communication_Click(object sender, MouseButtonEventArgs e)
    {
      MemberCommunicationRowVm aRow = (sender as FrameworkElement)?.DataContext as MemberCommunicationRowVm;
      // Negative message ids are not opened.
      if (aRow == null || aRow.MessageId < 0) return;
      e.Handled = true;
      OpenCommunication(aRow);
    }

    /// <summary>
    /// Opens a queued or sent message. Resending a sent sms queues the text
    /// again for each number in the window, as a new message.
    /// </summary>
    private void OpenCommunication(MemberCommunicationRowVm r)
    {
      // Opens a message by its row. Type 2 opens nothing, type 3 is an outbox message, and
      // anything else is a sent message.
      if (r.MessageId < 0) return;
      // Type 2 rows are not opened.
      if (r.MailBoxType == 2) return;
      // An outbox message opens in a modal window. A business-layer error shows its error code,
      // and other errors show their message.
      if (r.MailBoxType == 3)
      {
        OutboxItem aOutboxItem;
        try
        {
          aOutboxItem = new OutboxItem(_user, r.MessageId);
        }
        catch (BLException anEx)
        {
          // Only the error code is shown for this kind of error.
          MessageDialog.Warn(Owner, anEx.ErrorCode.ToString());
          return;
        }
        catch (Exception anEx)
        {
          MessageDialog.Warn(Owner, anEx.Message);
          return;
        }
        MessageWindow aOutboxWindow = MessageWindow.ForOutboxItem(aOutboxItem);
        aOutboxWindow.Owner = Owner;
        aOutboxWindow.ShowDialog();
        return;
      }
      SentItem aSentItem;
      try
      {
        aSentItem = new SentItem(_user, r.MessageId);
      }
      catch (Exception anEx)
      {
        MessageDialog.Warn(Owner, anEx.Message);
        return;
      }
      MessageWindow aWindow = MessageWindow.ForSentItem(aSentItem);
      aWindow.Owner = Owner;
      // Anything other than a confirmed resend ends here.
      if (aWindow.ShowDialog() != true || !aWindow.ResendRequested) return;
      // Resending only covers sms; an address with "@" is not resent.
      if ((aSentItem.RecipientAddress ?? string.Empty).Contains("@")) return;
      string lText = aWindow.BodyText;
      // Numbers come from the To field, split on ';' with blanks dropped: "a; b;" gives "a" and
      // "b".
      List<string> lNumbers = (aWindow.ToText ?? string.Empty).Split(';')
        .Select(n => n.Trim()).Where(n => n.Length > 0).ToList();
      // The club id is read on the UI thread, before the background task starts.
      int lClubId = _user.CurrentClub?.Id ?? 0;
      // Queuing runs in the background; the click returns at once and nothing waits for it.
      Task.Run(() =>
      {
        foreach (string aNumber in lNumbers)
        {
          try
          {
            // Each number is queued as its own message; a failure is logged and the rest still go.
            _user.OutboxFactory.QueueMessage(lText, aNumber, lClubId, "", true, 0, 0, null, null, false, null, false, true);
          }
          catch (Exception anEx)
          {
            DebugLog.Warn("communicatie: opnieuw versturen: " + anEx?.ToString(), "Messages");
          }
        }
      });
    }

    // ------------------------------------------------------------ navigation ----

    /// <summary>
    /// Check-in: the member is saved first, then the shell's check-in runs for
    /// the member's check-in id and the card is refreshed.
    /// </summary>
    private void CheckIn_Click(object sender, RoutedEventArgs e)
    {
      // The unsaved-changes check comes first; without a member, or without the shell's check-in
      // hook, nothing happens.
      if (!Vm.CheckChanged() || !Vm.HasMember) return;
      // The shell may not provide a check-in; the click then does nothing.
      if (ShellLinks.CheckInMember == null) return;
      ShellLinks.CheckInMember(Vm.CheckInId);
      Vm.Refresh();
    }

    /// <summary>
    /// The toolbar buttons move through records straight through the model, without the focus
    /// commit the keyboard shortcuts do.
    /// </summary>
    private void First_Click(object sender, RoutedEventArgs e) => Vm.GoFirst();
    private void Previous_Click(object sender, RoutedEventArgs e) => Vm.GoPrevious();
    private void Next_Click(object sender, RoutedEventArgs e) => Vm.GoNext();
    private void Last_Click(object sender, RoutedEventArgs e) => Vm.GoLast();
  }
}
