/*
 * Edits a user's activity groups as a list of tiles, with a detail pane for the selected tile. The
 * constructor wraps the groups in tiles ordered by sequence number. A background task then fills
 * in each tile's activity count and picture through the dispatcher. Edits stay on the tiles:
 * sequence numbers are committed and the list resorted when the selection moves, Enter is pressed
 * or the field loses focus, and dragging reorders and renumbers the tiles. Save writes only dirty
 * tiles, and any save or delete clears the user's cached group list; _syncList makes
 * Groups_SelectionChanged ignore selection changes made by the code itself.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Drabezo.TorveNo.BusinessLayer;
using Microsoft.Win32;
using ActivityGroup = Drabezo.TorveNo.BusinessLayer.ActivityGroup;
using Image = System.Drawing.Image;

namespace TorveNo
{
  /// <summary>
  /// Editor for the activity groups: description, position and picture, shown as tiles.
  /// Changes are kept on the tiles and a save writes only the changed groups.
  /// </summary>
  public partial class ProgramGroupWindow : ConfigWindow
  {
    /// <summary>
    /// Single filter entry for the open dialog, which is why FilterIndex is 1 when the dialog is
    /// built.
    /// </summary>
    private const string PictureFilter = "Image Files|*.jpg;*.jpeg;*.png;*.gif;*.tif;*.bmp";
    /// <summary>
    /// Upper bound used by the arrow keys, by adding a group and by drag renumbering; a typed value
    /// above it is clamped only when it differs from the stored value.
    /// </summary>
    internal const int SequenceMax = 100;

    /// <summary>
    /// Source of the groups, and also the cache that is set to null after any save or delete so it
    /// is reloaded.
    /// </summary>
    private readonly ConnectedUser _user;
    /// <summary>
    /// The list shows these tiles in this order; they are moved in place with Move rather than
    /// replaced, so the CompositeCollection keeps showing the same items.
    /// </summary>
    private readonly ObservableCollection<ActivityGroupTile> _tiles = new();
    /// <summary>
    /// Tile shown in the detail pane; it can differ from lstGroups.SelectedItem for a moment, for
    /// example when the add tile is clicked.
    /// </summary>
    private ActivityGroupTile _selected;
    /// <summary>
    /// True while the code itself changes the list selection or moves or removes tiles, so
    /// Groups_SelectionChanged returns early instead of treating it as a user choice.
    /// </summary>
    private bool _syncList;

    /// <summary>
    /// Press position in list coordinates, compared against the system minimum drag distances in
    /// Groups_PreviewMouseMove.
    /// </summary>
    private System.Windows.Point _dragStart;
    /// <summary>
    /// Tile under the last left press; cleared as soon as a drag starts so one press starts at most
    /// one drag.
    /// </summary>
    private ActivityGroupTile _dragTile;
    /// <summary>
    /// Snapshot of the tile order taken just before DoDragDrop and set to null right after it
    /// returns, so Groups_DragOver accepts only drags started here.
    /// </summary>
    private List<ActivityGroupTile> _dragOrder;

    /// <summary>
    /// Becomes true once any group was written or deleted and is never reset, even if a later save
    /// fails.
    /// </summary>
    public bool Saved { get; private set; }

    public ProgramGroupWindow(Window aOwner, ConnectedUser aUser)
    {
      InitializeComponent();
      Owner = aOwner;
      _user = aUser;

      try
      {
        // A failure here is only logged and the window keeps its default title.
        var lTitle = aUser.ActivityGroups.ScreenTitle();
        if (!string.IsNullOrWhiteSpace(lTitle))
          Title = lTitle;
      }
      catch (Exception lEx)
      {
        DebugLog.Warn("groepen: scherminfo: " + lEx.Message, "Planner");
      }

      // The add tile always sits after the group tiles as the last item of the list.
      lstGroups.ItemsSource = new CompositeCollection
      {
        new CollectionContainer { Collection = _tiles },
        new ActivityGroupAddTile()
      };

      try
      {
        // If reading fails partway, the tiles added so far stay in the list.
        foreach (var lGroup in aUser.ActivityGroups.OrderBy(g => g.SequenceNo))
          AddTile(new ActivityGroupTile(lGroup));
      }
      catch (Exception lEx)
      {
        DebugLog.Warn("groepen: lijst: " + lEx.Message, "Planner");
      }

      // With no groups at all a new one is started, so the pane does not open empty.
      if (_tiles.Count > 0)
        Select(_tiles[0]);
      else
        AddNew();

      // A copy is passed because _tiles keeps changing on the UI thread while the background task
      // iterates.
      LoadPicturesAndCounts(_tiles.ToList());

      // Keeps the window inside the work area of the screen.
      Width = Math.Min(Width, SystemParameters.WorkArea.Width);
      Height = Math.Min(Height, SystemParameters.WorkArea.Height);

      PreviewKeyDown += Window_PreviewKeyDown;
      Closing += Window_Closing;

      // The shortcut saves only while the save button is enabled, and UpdateState enables it only
      // when some tile is dirty.
      SaveRequested += () => { if (btnSave.IsEnabled) Save(); };
      AddRequested += AddNew;
      PreviousRequested += () => Step(-1);
      NextRequested += () => Step(+1);

      Loaded += (s, e) => txtDescription.Focus();
    }

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();

      if (GetTemplateChild("body") is Border lBody)
        lBody.SetResourceReference(Border.BackgroundProperty, "CardGridHeader");
    }

    // Close with escape.
    private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      // Only Escape is handled; Close then runs Window_Closing, which may still cancel.
      if (e.Key != Key.Escape)
        return;
      e.Handled = true;
      Close();
    }

    // Changes the user never saved would otherwise be silently lost.
    private void Window_Closing(object sender, CancelEventArgs e)
    {
      if (!_tiles.Any(t => t.IsDirty))
        return;

      var lChoice = MessageDialog.AskChoice(this, T.Or("msgSaveChanges", "Wijzigingen opslaan?"), null,
                                            T.Or("btnSave", "Opslaan"), T.Or("btnDontSave", "Niet opslaan"));
      // A dismissed dialog (null) cancels closing; choosing save cancels only if Save fails;
      // choosing not to save closes and drops the edits.
      if (!lChoice.HasValue || (lChoice.Value && !Save()))
        e.Cancel = true;
    }

    // =========================================================================
    #region Layout

    private const double TileMinWidth = 220;
    private const double TileGap = 14;
    /// <summary>
    /// Ensures the ScrollChanged handler is attached only once; the ScrollViewer may not exist yet
    /// on the first size change.
    /// </summary>
    private bool _scrollHooked;

    /// <summary>
    /// Bound by the tile template; FitTiles recomputes it from the available width.
    /// </summary>
    public static readonly DependencyProperty TileWidthProperty =
      DependencyProperty.Register("TileWidth", typeof(double), typeof(ProgramGroupWindow), new PropertyMetadata(232d));

    public static readonly DependencyProperty TilePictureHeightProperty =
      DependencyProperty.Register("TilePictureHeight", typeof(double), typeof(ProgramGroupWindow), new PropertyMetadata(130d));

    public double TileWidth
    {
      get => (double)GetValue(TileWidthProperty);
      set => SetValue(TileWidthProperty, value);
    }

    public double TilePictureHeight
    {
      get => (double)GetValue(TilePictureHeightProperty);
      set => SetValue(TilePictureHeightProperty, value);
    }

    private void Groups_SizeChanged(object sender, SizeChangedEventArgs e)
    {
      FitTiles();
    }

    private void FitTiles()
    {
      var lScroller = FindChild<ScrollViewer>(lstGroups);
      if (lScroller != null && !_scrollHooked)
      {
        _scrollHooked = true;
        lScroller.ScrollChanged += (s, e) =>
                                   {
                                     if (e.ViewportWidthChange != 0)
                                       FitTiles();
                                   };
      }

      // Uses the viewport width once the ScrollViewer reports one, otherwise the list width minus
      // border and scrollbar, and subtracts one more pixel.
      var lTarget = (lScroller != null && lScroller.ViewportWidth > 0
                       ? lScroller.ViewportWidth
                       : lstGroups.ActualWidth - 2 - SystemParameters.VerticalScrollBarWidth) - 1;
      if (lTarget <= 0)
        return;

      // As many tiles as still fit at the minimum width: a growing window gets wider tiles
      // instead of an unused gap, and a shrinking window scrolls instead of squishing.
      var lColumns = Math.Max(1, (int)(lTarget / (TileMinWidth + TileGap)));
      var lWidth = Math.Floor(lTarget / lColumns - TileGap);
      // Changes under one pixel are ignored, which keeps the ScrollChanged handler from
      // relayouting the tiles again and again.
      if (Math.Abs(lWidth - TileWidth) < 1)
        return;

      TileWidth = lWidth;
      TilePictureHeight = Math.Round(lWidth * 9 / 16);
    }

    /// <summary>
    /// Depth-first search that returns the first descendant of the given type, or null when there
    /// is none.
    /// </summary>
    private static TChild FindChild<TChild>(DependencyObject aParent)
      where TChild : DependencyObject
    {
      for (var lIndex = 0; lIndex < VisualTreeHelper.GetChildrenCount(aParent); lIndex++)
      {
        var lChild = VisualTreeHelper.GetChild(aParent, lIndex);
        if (lChild is TChild lMatch)
          return lMatch;

        var lFound = FindChild<TChild>(lChild);
        if (lFound != null)
          return lFound;
      }
      return null;
    }

    #endregion

    // =========================================================================
    #region Selection

    private void AddTile(ActivityGroupTile aTile)
    {
      // The handler keeps the save button and detail pane in step with the tile; Remove_Click
      // unsubscribes again.
      aTile.PropertyChanged += Tile_PropertyChanged;
      _tiles.Add(aTile);
    }

    private void Tile_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == nameof(ActivityGroupTile.IsDirty))
        UpdateState();

      // A changed count or picture on the selected tile, such as the background load finishing,
      // redraws the pane.
      if (ReferenceEquals(sender, _selected))
      {
        if (e.PropertyName == nameof(ActivityGroupTile.ActivityCount)
         || e.PropertyName == nameof(ActivityGroupTile.HasPicture))
          ShowSelected();
      }
    }

    private void UpdateState()
    {
      var lDirty = _tiles.Any(t => t.IsDirty);
      btnSave.IsEnabled = lDirty;
      // RecordState follows the same rule as the save button: dirty when any tile is dirty.
      RecordState = lDirty ? ConfigRecordState.Dirty : ConfigRecordState.Saved;
    }

    /// <summary>
    /// Accepts null, which clears the pane; the list selection is set under the guard before
    /// _selected is changed.
    /// </summary>
    private void Select(ActivityGroupTile aTile)
    {
      _syncList = true;
      try
      {
        lstGroups.SelectedItem = aTile;
      }
      finally
      {
        _syncList = false;
      }
      _selected = aTile;
      ShowSelected();
      if (aTile != null)
        lstGroups.ScrollIntoView(aTile);
    }

    private void Groups_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (_syncList)
        return;
      // The add tile cannot stay selected; the selection goes back to the tile that was shown.
      if (lstGroups.SelectedItem is ActivityGroupAddTile)
      {
        Select(_selected);
        return;
      }
      // Null when the list selection was cleared, which leaves the pane empty.
      var lNew = lstGroups.SelectedItem as ActivityGroupTile;
      // Sorting away the tile the user was typing in would be disorienting.
      CommitSequence();
      // CommitSequence acts on _selected, so it must run before Select replaces that tile.
      Select(lNew);
    }

    #endregion

    // =========================================================================
    #region Detail pane

    private void ShowSelected()
    {
      // The pane binds to the tile itself; with no tile only lblNone is shown.
      var lTile = _selected;
      detail.DataContext = lTile;
      detail.Visibility = lTile == null ? Visibility.Collapsed : Visibility.Visible;
      lblNone.Visibility = lTile == null ? Visibility.Visible : Visibility.Collapsed;

      if (lTile == null)
        return;

      pnlNoPicture.Visibility = lTile.HasPicture ? Visibility.Collapsed : Visibility.Visible;
      rectNoPicture.Visibility = pnlNoPicture.Visibility;
      btnRemovePicture.IsEnabled = lTile.HasPicture;
      btnAdjustPicture.IsEnabled = lTile.HasPicture;

      // Deletion is only possible while unused; the delete itself checks that again.
      txtUsage.Inlines.Clear();
      // Null means the count has not arrived from the background load or could not be read.
      var lCount = lTile.ActivityCount;

      if (lTile.IsNew)
        txtUsage.Inlines.Add(new Run(T.Or("lblGroupNotSavedYet", "Nieuwe groep: nog niet opgeslagen.")));
      else if (lCount == null)
        txtUsage.Inlines.Add(new Run(T.Or("lblLoading", "Laden…")));
      else if (lCount.Value == 0)
        txtUsage.Inlines.Add(new Run(T.Or("lblGroupNotInUse", "Nog door geen enkele activiteit gebruikt.")));
      else
      {
        txtUsage.Inlines.Add(new Run(T.Or("lblUsedBy", "Gebruikt door") + " "));
        // The count is known and above zero here; the ?? only satisfies the nullable type.
        txtUsage.Inlines.Add(new Run(ActivityGroupTile.ActivitiesText(lCount ?? 0))
        {
          FontWeight = FontWeights.SemiBold
        });
        txtUsage.Inlines.Add(new Run(". " + T.Or("lblGroupInUseCannotDelete", "Een groep in gebruik kan je niet verwijderen.")));
      }

      // A null count compares as false, so a tile whose count is unknown gets no tooltip.
      var lInUse = lCount > 0;
      // An unknown count keeps the button disabled until the count is known to be zero.
      btnRemove.IsEnabled = lTile.IsNew || lCount == 0;
      btnRemove.ToolTip = lInUse
                            ? T.Or("lblUsedBy", "Gebruikt door") + " " + ActivityGroupTile.ActivitiesText(lCount ?? 0) + ". "
                                + T.Or("lblGroupInUseCannotDelete", "Een groep in gebruik kan je niet verwijderen.")
                            : null;
    }

    // Move to the next/previous tile.
    private void Step(int aDelta)
    {
      if (_tiles.Count == 0)
        return;

      CommitSequence();
      // With nothing selected the first tile is chosen in either direction; a step past either end
      // does nothing rather than wrapping.
      var lIndex = _selected == null ? 0 : _tiles.IndexOf(_selected) + aDelta;
      if (lIndex < 0 || lIndex >= _tiles.Count)
        return;

      Select(_tiles[lIndex]);
    }

    #endregion

    // =========================================================================
    #region Pictures and activity counts

    // Decode off the UI thread.
    private void LoadPicturesAndCounts(List<ActivityGroupTile> aTiles)
    {
      Task.Run(() =>
               {
                 // Tiles are handled one after another, and each posts its own result, so the
                 // tiles fill in one by one.
                 foreach (var lTile in aTiles)
                 {
                   int? lCount = null;
                   ImageSource lPicture = null;

                   try
                   {
                     // On failure the count stays null, which keeps deletion disabled for that
                     // tile.
                     lCount = lTile.Group.CountActivities();
                   }
                   catch (Exception lEx)
                   {
                     DebugLog.Warn("groepen: activiteiten tellen: " + lEx.Message, "Planner");
                   }

                   try
                   {
                     // The GDI+ image is disposed once converted; ToSource returns a frozen
                     // BitmapImage, which the UI thread can use.
                     using var lImage = lTile.Group.Image;
                     lPicture = ToSource(lImage);
                   }
                   catch (Exception lEx)
                   {
                     DebugLog.Warn("groepen: foto laden: " + lEx.Message, "Planner");
                   }

                   // Tile properties are bound to the UI, so they are set on the dispatcher
                   // thread.
                   Dispatcher.BeginInvoke(new Action(() =>
                                          {
                                            lTile.ActivityCount = lCount;
                                            // Never override a photo the user already changed.
                                            if (!lTile.PictureChanged)
                                              lTile.Picture = lPicture;
                                          }));
                 }
               });
    }

    #endregion

    // =========================================================================
    #region Sequence

    private void CommitSequence()
    {
      // Commits the sequence number of the tile in the detail pane and puts that tile in its
      // sorted place.
      var lTile = _selected;
      if (lTile == null)
        return;

      var lValue = lTile.SequenceNo;
      // Example: a stored 150 left untouched stays 150, while a typed 250 becomes 100.
      if (lValue > SequenceMax && lValue != lTile.Group.SequenceNo)
        lValue = SequenceMax;

      lTile.SetSequence(lValue);
      Resort();
    }

    private void Resort()
    {
      // Stable sort: equal numbers keep their current order, so sequences 3, 1, 3 give the second
      // tile, then the first, then the third.
      var lSorted = _tiles.Select((t, i) => new { t, i })
                          .OrderBy(x => x.t.SequenceNo)
                          .ThenBy(x => x.i)
                          .Select(x => x.t)
                          .ToList();

      _syncList = true;
      try
      {
        // Moving each sorted tile into its target index leaves the earlier positions already
        // correct.
        for (var lIndex = 0; lIndex < lSorted.Count; lIndex++)
        {
          var lCurrent = _tiles.IndexOf(lSorted[lIndex]);
          if (lCurrent != lIndex)
            _tiles.Move(lCurrent, lIndex);
        }
        // Moves can disturb the list selection, so the shown tile is selected again under the
        // guard.
        lstGroups.SelectedItem = _selected;
      }
      finally
      {
        _syncList = false;
      }
    }

    private void Digits_PreviewTextInput(object sender, TextCompositionEventArgs e)
    {
      // Plain digits only.
      e.Handled = !e.Text.All(char.IsDigit);
    }

    private void SequenceNo_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      var lTile = _selected;
      if (lTile == null)
        return;

      if (e.Key == Key.Return)
      {
        CommitSequence();
        e.Handled = true;
        return;
      }

      if (e.Key != Key.Up && e.Key != Key.Down)
        return;

      // Up adds one and Down subtracts one, kept within 0 to SequenceMax; the list is not resorted
      // until the value is committed.
      var lStep = e.Key == Key.Up ? +1 : -1;
      lTile.SetSequence(Math.Max(0, Math.Min(SequenceMax, lTile.SequenceNo + lStep)));
      // Puts the caret at the end after the text is replaced.
      txtSequenceNo.CaretIndex = txtSequenceNo.Text.Length;
      e.Handled = true;
    }

    private void SequenceNo_LostFocus(object sender, RoutedEventArgs e)
    {
      CommitSequence();
    }

    #endregion

    // =========================================================================
    #region Drag and drop

    private void Groups_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      // Null when the press is not on a group tile; the add tile's DataContext is not an
      // ActivityGroupTile.
      _dragTile = TileAt(e.OriginalSource as DependencyObject);
      _dragStart = e.GetPosition(lstGroups);
    }

    private void Groups_PreviewMouseMove(object sender, MouseEventArgs e)
    {
      if (_dragTile == null || e.LeftButton != MouseButtonState.Pressed)
        return;

      var lOffset = e.GetPosition(lstGroups) - _dragStart;
      // A drag starts only once the pointer moves past the system minimum distance on either axis.
      if (Math.Abs(lOffset.X) < SystemParameters.MinimumHorizontalDragDistance
       && Math.Abs(lOffset.Y) < SystemParameters.MinimumVerticalDragDistance)
        return;

      var lTile = _dragTile;
      _dragTile = null;
      // A typed sequence number is applied, and the dragged tile selected, before the order is
      // captured.
      CommitSequence();
      Select(lTile);

      _dragOrder = _tiles.ToList();
      // DoDragDrop blocks until drop or cancel; meanwhile Groups_DragOver moves the tiles live.
      var lEffects = DragDrop.DoDragDrop(lstGroups, new System.Windows.DataObject(typeof(ActivityGroupTile), lTile), DragDropEffects.Move);

      var lBefore = _dragOrder;
      _dragOrder = null;

      // A cancelled drag restores the original order.
      if (lEffects == DragDropEffects.None)
      {
        _syncList = true;
        try
        {
          // Each snapshot tile is moved back to its old index, rebuilding the order front to back.
          for (var lIndex = 0; lIndex < lBefore.Count; lIndex++)
            _tiles.Move(_tiles.IndexOf(lBefore[lIndex]), lIndex);
          lstGroups.SelectedItem = _selected;
        }
        finally
        {
          _syncList = false;
        }
        return;
      }

      // A drop that leaves the order unchanged keeps the existing sequence numbers.
      if (lBefore.SequenceEqual(_tiles))
        return;

      // A changed order renumbers every position, starting at 1.
      for (var lIndex = 0; lIndex < _tiles.Count; lIndex++)
        _tiles[lIndex].SetSequence(Math.Min(lIndex + 1, SequenceMax));
    }

    private void Groups_DragOver(object sender, DragEventArgs e)
    {
      // Refuses data that is not a tile and drags not started by Groups_PreviewMouseMove.
      var lTile = e.Data.GetData(typeof(ActivityGroupTile)) as ActivityGroupTile;
      if (lTile == null || _dragOrder == null)
      {
        e.Effects = DragDropEffects.None;
        e.Handled = true;
        return;
      }

      e.Effects = DragDropEffects.Move;
      e.Handled = true;

      // The dragged tile takes the index of the tile under the pointer, so the order updates while
      // dragging.
      var lOver = TileAt(lstGroups.InputHitTest(e.GetPosition(lstGroups)) as DependencyObject);
      if (lOver == null || ReferenceEquals(lOver, lTile))
        return;

      var lFrom = _tiles.IndexOf(lTile);
      var lTo = _tiles.IndexOf(lOver);
      if (lFrom < 0 || lTo < 0)
        return;

      _syncList = true;
      try
      {
        _tiles.Move(lFrom, lTo);
        lstGroups.SelectedItem = lTile;
      }
      finally
      {
        _syncList = false;
      }
    }

    private void Groups_Drop(object sender, DragEventArgs e)
    {
      // Reporting Move makes DoDragDrop return something other than None; the order itself was
      // already set in Groups_DragOver.
      e.Effects = e.Data.GetDataPresent(typeof(ActivityGroupTile)) ? DragDropEffects.Move : DragDropEffects.None;
      e.Handled = true;
    }

    /// <summary>
    /// Walks up from the hit element, using the logical tree for content elements that are not
    /// visuals, and returns the tile bound to the enclosing ListBoxItem.
    /// </summary>
    private static ActivityGroupTile TileAt(DependencyObject aElement)
    {
      for (var lElement = aElement; lElement != null;
           lElement = lElement is Visual || lElement is System.Windows.Media.Media3D.Visual3D
                        ? VisualTreeHelper.GetParent(lElement)
                        : LogicalTreeHelper.GetParent(lElement))
      {
        if (lElement is ListBoxItem lItem)
          return lItem.DataContext as ActivityGroupTile;
        // Stay inside the list.
        if (lElement is ListBox)
          return null;
      }
      return null;
    }

    #endregion

    // =========================================================================
    #region Buttons

    private void Add_Click(object sender, RoutedEventArgs e)
    {
      AddNew();
    }

    private void AddNew()
    {
      CommitSequence();

      var lGroup = new ActivityGroup(_user);
      // One past the highest number, capped at SequenceMax: a highest of 7 gives 8, and 100 stays
      // 100.
      var lSequence = _tiles.Count == 0 ? 1 : Math.Min(SequenceMax, _tiles.Max(t => t.SequenceNo) + 1);
      var lTile = new ActivityGroupTile(lGroup) { ActivityCount = 0 };
      lTile.SetSequence(lSequence);
      AddTile(lTile);
      Resort();
      Select(lTile);
      UpdateState();

      // Focus is deferred to Input priority so it runs after the selection and layout updates have
      // been processed.
      Dispatcher.BeginInvoke(new Action(() => txtDescription.Focus()), System.Windows.Threading.DispatcherPriority.Input);
    }

    private void Remove_Click(object sender, RoutedEventArgs e)
    {
      var lTile = _selected;
      if (lTile == null)
        return;

      // A tile never saved is dropped from the list without confirmation or a database call.
      if (!lTile.IsNew)
      {
        if (!MessageDialog.Ask(this, T.Or("lblDeleteGroup", "Groep verwijderen") + ": " + lTile.Group.Description + "?"))
          return;

        bool lDeleted;
        try
        {
          // False means the group is still in use, as opposed to an exception.
          lDeleted = lTile.Group.Delete("");
        }
        catch (Exception lEx)
        {
          DebugLog.Warn("groepen: verwijderen: " + lEx, "Planner");
          MessageDialog.Warn(this, lEx.Message);
          return;
        }

        // Re-checked on delete: a group got attached since the list was loaded.
        if (!lDeleted)
        {
          MessageDialog.Warn(this, T.Get("mskSubInUseCannotDelete"));
          return;
        }

        // The database changed, so the cached groups are cleared and the caller can see Saved.
        Saved = true;
        _user.ActivityGroups = null;
      }

      // The index is taken before removal so the tile now at that position, or the last one, is
      // selected next.
      var lIndex = _tiles.IndexOf(lTile);
      lTile.PropertyChanged -= Tile_PropertyChanged;
      _selected = null;

      _syncList = true;
      try
      {
        _tiles.Remove(lTile);
      }
      finally
      {
        _syncList = false;
      }

      // Example: removing index 2 of three tiles leaves two, and min(2, 1) selects index 1.
      Select(_tiles.Count == 0 ? null : _tiles[Math.Min(lIndex, _tiles.Count - 1)]);
      UpdateState();
    }

    private void Save_Click(object sender, RoutedEventArgs e)
    {
      Save();
    }

    private bool Save()
    {
      // Committing first makes a typed sequence number count as a change.
      CommitSequence();

      var lDirty = _tiles.Where(t => t.IsDirty).ToList();
      if (lDirty.Count == 0)
        return true;

      // Any dirty tile with a blank description stops the whole save before anything is written.
      var lEmpty = lDirty.FirstOrDefault(t => (t.Description ?? string.Empty).Trim().Length == 0);
      if (lEmpty != null)
      {
        lEmpty.DescriptionError = true;
        Select(lEmpty);
        MessageDialog.Warn(this, T.Or("msgPleaseFillinDescription", "Vul een omschrijving in."));
        txtDescription.Focus();
        return false;
      }

      Mouse.OverrideCursor = Cursors.Wait;
      try
      {
        // Each tile is written and marked saved in turn; if one throws, earlier tiles stay saved
        // and the rest stay dirty.
        foreach (var lTile in lDirty)
        {
          lTile.Group.Description = lTile.Description;
          lTile.Group.SequenceNo = lTile.SequenceNo;
          lTile.Group.Update("");

          // The picture is written only when it was changed on the tile, by adding, adjusting or
          // removing it.
          if (lTile.PictureChanged)
            lTile.Group.UpdatePicture(lTile.NewPicture);

          lTile.MarkSaved();
          Saved = true;
        }
      }
      catch (Exception lEx)
      {
        Mouse.OverrideCursor = null;
        DebugLog.Warn("groepen: opslaan: " + lEx, "Planner");
        MessageDialog.Warn(this, lEx.Message);
        return false;
      }
      finally
      {
        Mouse.OverrideCursor = null;
        // Drop the cached groups so they are reloaded.
        if (Saved)
          _user.ActivityGroups = null;
      }

      // The pane is refreshed because the saved tiles' state changed.
      ShowSelected();
      UpdateState();
      return true;
    }

    private void Translate_Click(object sender, RoutedEventArgs e)
    {
      // Translations need a stored group, so a selection that does not exist yet is refused.
      if (_selected == null || _selected.IsNew)
      {
        MessageDialog.Info(this, T.Or("msgSaveFirst", "Sla eerst op."));
        return;
      }

      TranslationWindow.ShowFor(this, _user, _selected.Group);
    }

    private void AddPicture_Click(object sender, RoutedEventArgs e)
    {
      if (_selected == null)
        return;

      var lDialog = new OpenFileDialog { Filter = PictureFilter, FilterIndex = 1 };
      if (lDialog.ShowDialog(this) != true)
        return;

      // Returns null when cropping is cancelled; 1.0 is the ratio passed to the crop dialog.
      var lFile = RecordPhotoWindow.CropFile(this, lDialog.FileName, 1.0);
      if (lFile == null)
        return;

      Mouse.OverrideCursor = Cursors.Wait;
      Image lImage;
      try
      {
        lImage = LoadImage(lFile);
      }
      catch (Exception lEx)
      {
        Mouse.OverrideCursor = null;
        MessageDialog.Warn(this, lEx.Message);
        return;
      }
      finally
      {
        Mouse.OverrideCursor = null;
      }

      // The tile keeps both the GDI+ image for saving and the WPF source for display until Save
      // writes the picture.
      _selected.SetPicture(lImage, ToSource(lImage));
      ShowSelected();
    }

    private void Picture_Click(object sender, MouseButtonEventArgs e)
    {
      if (_selected == null)
        return;

      // A click on the picture adjusts an existing picture or starts adding one.
      if (_selected.HasPicture)
        AdjustPicture_Click(sender, e);
      else
        AddPicture_Click(sender, e);
    }

    private void AdjustPicture_Click(object sender, RoutedEventArgs e)
    {
      if (_selected == null || !_selected.HasPicture)
        return;

      // The adjusted picture is written with the rest of the save.
      var lSource = _selected.NewPicture != null
                      ? RecordPhotoWindow.CropImage(this, _selected.NewPicture, 1.0)
                      : RecordPhotoWindow.CropImage(this, _selected.Picture, 1.0);
      // Null means the crop was cancelled and the picture stays as it was.
      if (lSource == null)
        return;

      _selected.SetPicture(lSource, ToSource(lSource));
      ShowSelected();
    }

    private void RemovePicture_Click(object sender, RoutedEventArgs e)
    {
      if (_selected == null)
        return;

      // Null for both the image and its preview; Save writes the change to the group.
      _selected.SetPicture(null, null);
      ShowSelected();
    }

    // The bytes are read up front so the file is not held open; the image is copied into a
    // new Bitmap so it no longer depends on the stream.
    private static Image LoadImage(string aFile)
    {
      var lFile = File.ReadAllBytes(aFile);

      using var lStream = new MemoryStream(lFile);
      try
      {
        using var lDecoded = Image.FromStream(lStream);
        // The copy is made before the stream is disposed, since a GDI+ image from a stream needs
        // that stream to stay open.
        return new Bitmap(lDecoded);
      }
      catch (Exception lEx) when (lEx is ArgumentException || lEx is OutOfMemoryException
                                                           || lEx is ExternalException)
      {
        // GDI+ could not decode it: let WPF decode the file and hand it over as PNG.
        using var lWpf = new MemoryStream(lFile);
        // OnLoad decodes the whole stream now; the frame is re-encoded as PNG, which GDI+ then
        // reads.
        var lDecoder = BitmapFrame.Create(lWpf, BitmapCreateOptions.None,
                                               BitmapCacheOption.OnLoad);
        var lEncoder = new PngBitmapEncoder();
        lEncoder.Frames.Add(lDecoder);
        using var lConverted = new MemoryStream();
        lEncoder.Save(lConverted);
        lConverted.Position = 0;
        using var lDecoded = Image.FromStream(lConverted);
        return new Bitmap(lDecoded);
      }
    }

    internal static ImageSource ToSource(Image aImage)
    {
      // Null in gives null out, which the tiles take as no picture.
      if (aImage == null)
        return null;
      try
      {
        using var lStream = new MemoryStream();
        using (var lCopy = new Bitmap(aImage))
          lCopy.Save(lStream, ImageFormat.Png);
        lStream.Position = 0;

        var lSource = new BitmapImage();
        lSource.BeginInit();
        // OnLoad reads the stream fully during EndInit, so the stream can be disposed on return.
        lSource.CacheOption = BitmapCacheOption.OnLoad;
        lSource.StreamSource = lStream;
        lSource.EndInit();
        // Freezing lets the source be created on the background task and used on the UI thread.
        lSource.Freeze();
        return lSource;
      }
      catch (Exception lEx)
      {
        DebugLog.Warn("groepen: foto tonen: " + lEx.Message, "Planner");
        // A conversion failure is logged and yields null instead of throwing.
        return null;
      }
    }

    #endregion
  }
}
