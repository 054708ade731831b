/*
 * Lists invoice dossiers, lets the user edit one at a time in a detail panel, and writes changes
 * to storage only when Save runs. The constructor wraps each non-deleted row from InvoiceRelations
 * in an InvoiceDossierItem. Every item's Edited event marks the window dirty. Selecting a row
 * calls ShowItem, which fills the panel while _syncing is set, so programmatic changes are not
 * counted as edits. Save first checks the cc/bcc addresses of all items, then bulk-updates the
 * dataset, then writes the reminder policy and club selection per changed item, and finally clears
 * the user's cached relation lists. Closing with pending changes asks whether to save.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using Microsoft.Win32;

namespace TorveNo
{
  /// <summary>
  /// Facturatiedossiers (config-venster, handmatige Save): algemene gegevens, header-layout met logo, rappelbeleid en clubs.
  /// </summary>
  public partial class InvoiceRelationWindow : ConfigWindow
  {
    /// <summary>
    /// Passed to every item and to the static InvoiceRelation calls for reminders.
    /// </summary>
    private readonly ConnectedUser _user;
    /// <summary>
    /// Holds the bulk dataset: AddNew, Delete and Update all go through it, and NewItem wraps rows
    /// taken from GetData(false).
    /// </summary>
    private readonly InvoiceRelations _relations;
    /// <summary>
    /// Bound to lstDossiers; an item taken out of it is first unsubscribed from Edited.
    /// </summary>
    private readonly ObservableCollection<InvoiceDossierItem> _items = new ObservableCollection<InvoiceDossierItem>();
    /// <summary>Dossiers (invrelid's) met rappels aan bij het openen van het venster.</summary>
    private HashSet<int> _remindersOn = new HashSet<int>();
    /// <summary>
    /// Item shown in the detail panel, null when the list is empty; every handler that edits it
    /// checks for null first.
    /// </summary>
    private InvoiceDossierItem _current;
    /// <summary>True tijdens het programmatisch vullen van het detail-paneel (geen markering "onopgeslagen").</summary>
    private bool _syncing;
    /// <summary>True bij meer dan één club: clubs-tab zichtbaar.</summary>
    private readonly bool _multiClub;

    public bool Saved { get; private set; }

    public InvoiceRelationWindow(Window aOwner, ConnectedUser aUser)
    {
      _user = aUser;
      // If reading the clubs throws, _multiClub stays false and the clubs tab stays hidden.
      try { _multiClub = aUser.Clubs.Count > 1; } catch { }
      InitializeComponent();
      Owner = aOwner;
      WindowStartupLocation = aOwner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
      try { Icon = AppIcons.Source("Menu/lblinvoicerelations.png"); } catch { }
      tabClubs.Visibility = _multiClub ? Visibility.Visible : Visibility.Collapsed;

      // The finally resets the wait cursor, but an exception from InvoiceRelations or GetData
      // still leaves the constructor.
      Mouse.OverrideCursor = Cursors.Wait;
      try
      {
        _relations = new InvoiceRelations(aUser);
        // On failure the set stays empty, so Contains in NewItem returns false for every dossier.
        try { _remindersOn = InvoiceRelation.GetRelationIdsWithRemindersOn(aUser); }
        catch (Exception ex) { DebugLog.Warn("dossiers: rappels lezen: " + ex.Message, "Invoice"); }
        foreach (DataRow lRow in _relations.GetData(false).Rows)
        {
          // Deleted rows are skipped because reading their current values throws in ADO.NET.
          if (lRow.RowState != DataRowState.Deleted)
            _items.Add(NewItem(lRow));
        }
      }
      finally { Mouse.OverrideCursor = null; }

      lstDossiers.ItemsSource = _items;
      UpdateListHead();
      // Setting index 0 raises SelectionChanged, which shows the item; an empty list needs the
      // direct ShowItem(null) to show the empty label.
      if (_items.Count > 0)
        lstDossiers.SelectedIndex = 0;
      else
        ShowItem(null);

      // btnSave is enabled only by MarkEdited and disabled after a successful save, so this
      // request does nothing when there is nothing to save.
      SaveRequested += () => { if (btnSave.IsEnabled) Save(true); };
      AddRequested += AddDossier;
      // Close goes through Window_Closing, so Escape also gets the unsaved-changes prompt.
      PreviewKeyDown += (s, e) => { if (e.Key == Key.Escape) { e.Handled = true; Close(); } };
      Closing += Window_Closing;
    }

    /// <summary>X/Escape met wijzigingen (niet-opgeslagen dossiers): vraag opslaan, niet opslaan of annuleren.</summary>
    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      if (RecordState != ConfigRecordState.Dirty)
        return;
      // A null result means cancel, true means save, and false falls through so the window closes
      // and the changes are discarded.
      bool? lResult = MessageDialog.AskChoice(this,
        T.Or("msgSaveChanges", "Wijzigingen opslaan?"), null,
        T.Or("btnSave", "Opslaan"), T.Or("btnDontSave", "Niet opslaan"));
      if (lResult == null)
        e.Cancel = true;                          //annuleren: venster open laten
      else if (lResult == true && !Save(false))
        e.Cancel = true;                          //opslaan mislukt: venster open laten
    }

    private InvoiceDossierItem NewItem(DataRow aRow)
    {
      // The third argument is true only for ids found in the set read when the window opened.
      InvoiceDossierItem lItem = new InvoiceDossierItem(_user, aRow, _remindersOn.Contains(InvoiceDossierItem.IdOf(aRow)));
      // Edits to any item, including items not on screen, reach OnItemEdited.
      lItem.Edited += OnItemEdited;
      return lItem;
    }

    private void UpdateListHead()
    {
      // Produces, for example, "DOSSIERS (3)".
      lblListHead.Text = T.Or("lblDossiers", "Dossiers").ToUpper(System.Globalization.CultureInfo.CurrentCulture) + " (" + _items.Count + ")";
    }

    private void Dossiers_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
    {
      // Ignores selection changes raised while the panel is being filled.
      if (_syncing) return;
      ShowItem(lstDossiers.SelectedItem as InvoiceDossierItem);
    }

    /// <summary>Detail-paneel vullen voor <paramref name="aItem"/> (null = leeg), incl. Verwijderen-knop-instap (factuurgebruik).</summary>
    private void ShowItem(InvoiceDossierItem aItem)
    {
      _current = aItem;
      detail.Visibility = aItem != null ? Visibility.Visible : Visibility.Collapsed;
      lblEmpty.Visibility = aItem == null ? Visibility.Visible : Visibility.Collapsed;
      // Disabled up front so it stays off for a null item and during the fill; it is enabled at
      // the end only when the dossier is not in use.
      btnRemove.IsEnabled = false;                //instap: alleen wissen als er nog geen facturen zijn
      btnRemove.ToolTip = null;
      if (aItem == null)
      {
        detail.DataContext = null;
        return;
      }

      // Suppresses the Checked handlers and Edited events that fire while controls are set; the
      // finally clears the flag even if loading throws.
      _syncing = true;
      try
      {
        // Reminders, and clubs only when there is more than one club, are loaded when the item is
        // shown.
        aItem.EnsureReminders();
        if (_multiClub)
          aItem.EnsureClubs();
        detail.DataContext = aItem;
        // One segment is checked for a count of 1, 2 or 3; any other count leaves all three
        // unchecked.
        segCount1.IsChecked = aItem.ReminderCount == 1;
        segCount2.IsChecked = aItem.ReminderCount == 2;
        segCount3.IsChecked = aItem.ReminderCount == 3;
        lstClubs.ItemsSource = aItem.Clubs;
        rbAllClubs.IsChecked = !aItem.OnlyChosenClubs;
        rbChosenClubs.IsChecked = aItem.OnlyChosenClubs;
        UpdateClubNote();
      }
      finally
      {
        _syncing = false;
      }
      // Runs after _syncing is cleared; it only updates the display.
      UpdateNextNumber();

      bool lInUse = aItem.IsInUse;
      btnRemove.IsEnabled = !lInUse;
      if (lInUse)
        btnRemove.ToolTip = T.Or("lblDossierHasInvoices", "Dit dossier heeft facturen");
    }

    private void New_Click(object sender, RoutedEventArgs e)
    {
      AddDossier();
    }

    private void AddDossier()
    {
      try
      {
        // AddNew returns a business object, so the matching row is looked up in the dataset by Id;
        // if none is found, nothing is added and the window is not marked dirty.
        InvoiceRelation lNew = _relations.AddNew();
        DataRow lRow = _relations.GetData(false).Rows.Cast<DataRow>()
          .FirstOrDefault(r => r.RowState != DataRowState.Deleted && InvoiceDossierItem.IdOf(r) == lNew.Id);
        if (lRow == null)
          return;
        string lCreatedBy = _user.CurrentEmployee?.FullName ?? string.Empty;
        // Cut to at most 50 characters: a 60-character name keeps its first 50.
        lRow["created_by"] = lCreatedBy.Length > 50 ? lCreatedBy.Substring(0, 50) : lCreatedBy;
        InvoiceDossierItem lItem = NewItem(lRow);
        lItem.LoadNewDefaults();
        _items.Add(lItem);
        UpdateListHead();
        // Selecting the item raises SelectionChanged, which shows it in the panel.
        lstDossiers.SelectedItem = lItem;
        lstDossiers.ScrollIntoView(lItem);
        tabGeneral.IsChecked = true;
        // Marked dirty explicitly so the new dossier counts as a pending change.
        MarkEdited();
        // Focus is deferred to Input priority so it runs after the selection and the panel have
        // been processed.
        Dispatcher.BeginInvoke(new Action(() => { txtName.Focus(); txtName.SelectAll(); }),
          System.Windows.Threading.DispatcherPriority.Input);
      }
      catch (Exception ex)
      {
        DebugLog.Warn("dossiers: toevoegen: " + ex, "Invoice");
        MessageDialog.Warn(this, ex.Message);
      }
    }

    private void Remove_Click(object sender, RoutedEventArgs e)
    {
      InvoiceDossierItem lItem = _current;
      if (lItem == null)
        return;
      try
      {
        // The question defaults to No; declining leaves everything unchanged.
        if (!MessageDialog.AskDefaultNo(this, T.Or("msgDeleteDossier", "Dossier verwijderen?"), lItem.DisplayName))
          return;
        //False: dossier in gebruik, niet verwijderd
        if (!_relations.Delete(lItem.Id))
        {
          MessageDialog.Warn(this, T.Get("mskSubInUseCannotDelete"));
          return;
        }
        // The index is taken before removal, so the item that moves into the gap gets selected.
        // Removing index 2 of 3 items selects index 1, the last one.
        int lIndex = _items.IndexOf(lItem);
        // Unsubscribed so later changes to the detached item no longer mark the window dirty.
        lItem.Edited -= OnItemEdited;
        lItem.Removed = true;
        _items.Remove(lItem);
        UpdateListHead();
        // After a deletion, closing the window asks to save.
        MarkEdited();
        if (_items.Count > 0)
          lstDossiers.SelectedIndex = Math.Min(lIndex, _items.Count - 1);
        else
          ShowItem(null);
      }
      catch (Exception ex)
      {
        DebugLog.Warn("dossiers: verwijderen: " + ex, "Invoice");
        MessageDialog.Warn(this, ex.Message);
      }
    }

    /// <summary>Detail-tabs: Algemeen / Layout / Rappels / Clubs: juiste page tonen.</summary>
    private void DetailTab_Checked(object sender, RoutedEventArgs e)
    {
      // IsChecked set in XAML fires this handler before the pages exist.
      if (pageGeneral == null)
        return;        //tijdens InitializeComponent: pages nog niet geladen
      pageGeneral.Visibility = tabGeneral.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
      pageLayout.Visibility = tabLayout.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
      pageReminders.Visibility = tabReminders.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
      pageClubs.Visibility = tabClubs.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
    }

    private void OnItemEdited(InvoiceDossierItem aItem, string aProperty)
    {
      // Edits raised while ShowItem fills the panel are ignored.
      if (_syncing) return;
      MarkEdited();
      // Any item's edit marks the window dirty, but only the shown item's next number and club
      // note are refreshed.
      if (aItem != _current)
        return;
      if (aProperty == "NumberFormat")
        UpdateNextNumber();
      if (aProperty == "Clubs")
        UpdateClubNote();
    }

    private void MarkEdited()
    {
      btnSave.IsEnabled = true;
      RecordState = ConfigRecordState.Dirty;
    }

    /// <summary>Balk met het volgende factuurnummer (bij gewijzigd formaat pas zichtbaar na opslaan).</summary>
    private void UpdateNextNumber()
    {
      InvoiceDossierItem lItem = _current;
      // An Id of zero or less is treated as not yet created, so no number is shown.
      if (lItem == null || lItem.Id <= 0)
      {
        nextNumberBar.Visibility = Visibility.Collapsed;     //nog niet gemaakt
        return;
      }
      nextNumberBar.Visibility = Visibility.Visible;
      // The number is shown in Consolas; the placeholder text switches back to the window's font.
      runNextNumber.FontFamily = new System.Windows.Media.FontFamily("Consolas");
      // A number built from a changed but unsaved format would be misleading, so placeholder text
      // is shown until Save.
      if (lItem.NumberFormatChanged)
      {
        runNextNumber.FontFamily = FontFamily;
        runNextNumber.Text = T.Or("lblKnownAfterSave", "zichtbaar na opslaan");
      }
      else
        runNextNumber.Text = lItem.NextNumber();
    }

    /// <summary>Logo kiezen uit een bestand, bijsnijden en als PNG bewaren.</summary>
    private void PickLogo_Click(object sender, RoutedEventArgs e)
    {
      InvoiceDossierItem lItem = _current;
      if (lItem == null)
        return;
      OpenFileDialog lDialog = new OpenFileDialog
      {
        Filter = "Image Files|*.jpg;*.jpeg;*.png;*.gif;*.tif;*.bmp",
        FilterIndex = 1
      };
      if (lDialog.ShowDialog(this) != true)
        return;
      // Returns the path of the cropped file, or null when the user cancels.
      string lCropped = RecordPhotoWindow.CropFile(this, lDialog.FileName, null);
      if (lCropped == null)
        return;
      byte[] lPng;
      try
      {
        // The cursor is cleared before the resize question so the dialog does not show a wait
        // cursor; the finally clears it again on every path.
        Mouse.OverrideCursor = Cursors.Wait;
        // The stream stays open while the image is used, as GDI+ requires for Image.FromStream.
        using (System.IO.FileStream lStream = new System.IO.FileStream(lCropped, System.IO.FileMode.Open, System.IO.FileAccess.Read))
        using (Image lImage = Image.FromStream(lStream))
        {
          lPng = Png(lImage);
          Mouse.OverrideCursor = null;
          //groter dan 20000 bytes: aanbieden om te verkleinen (ResizeImage → 512x512)
          if (lPng.Length > 20000 && MessageDialog.Ask(this, T.Or("Resize Image", "Afbeelding verkleinen?")))
          {
            using (Image lResized = ClubUtilities.ResizeImage(lImage, new System.Drawing.Size(512, 512), true))
              lPng = Png(lResized);
          }
        }
      }
      catch (Exception ex)
      {
        DebugLog.Warn("dossiers: logo: " + ex.Message, "Invoice");
        MessageDialog.Warn(this, ex.Message);
        return;
      }
      finally { Mouse.OverrideCursor = null; }
      // Assigned only after reading and converting succeeded; a failure returns early and leaves
      // the logo unchanged.
      lItem.Logo = lPng;
    }

    /// <summary>Klik op het logovak: geen logo: bestand kiezen, wel: bijwerken.</summary>
    private void Logo_Click(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
      // A non-empty logo opens the crop editor; a null or empty one opens the file picker.
      if (_current?.Logo != null && _current.Logo.Length > 0)
        AdjustLogo_Click(sender, e);
      else
        PickLogo_Click(sender, e);
    }

    /// <summary>Logo bijwerken zonder wissen: dezelfde editor als voor leden.</summary>
    private void AdjustLogo_Click(object sender, RoutedEventArgs e)
    {
      InvoiceDossierItem lItem = _current;
      if (lItem?.Logo == null || lItem.Logo.Length == 0)
        return;
      Image lSource;
      try
      {
        // CropImage edits a copy built from the stored bytes and returns a new image, or null when
        // cancelled.
        using (System.IO.MemoryStream lMem = new System.IO.MemoryStream(lItem.Logo))
        using (Image lOriginal = Image.FromStream(lMem))
          lSource = RecordPhotoWindow.CropImage(this, lOriginal, null);
      }
      catch (Exception ex)
      {
        MessageDialog.Warn(this, ex.Message);
        return;
      }
      if (lSource == null)
        return;               //geannuleerd: bestaand logo blijft
      // The using disposes the cropped image once it has been encoded.
      using (lSource)
        lItem.Logo = Png(lSource);
    }

    /// <summary>Logo wissen.</summary>
    private void RemoveLogo_Click(object sender, RoutedEventArgs e)
    {
      if (_current != null)
        _current.Logo = null;
    }

    /// <summary>
    /// Draws the image into a new Bitmap and returns it encoded as PNG bytes; the bitmap and stream
    /// are disposed afterwards.
    /// </summary>
    private static byte[] Png(Image aImage)
    {
      using (Bitmap lBmp = new Bitmap(aImage))
      using (System.IO.MemoryStream lStream = new System.IO.MemoryStream())
      {
        lBmp.Save(lStream, System.Drawing.Imaging.ImageFormat.Png);
        return lStream.ToArray();
      }
    }

    // ===== Layout-editor: live preview; het geselecteerde veld krijgt een felle rand =====

    /// <summary>Focus in een tekstveld: overeenkomende part van de factuur oplichten.</summary>
    private void LayoutField_GotFocus(object sender, RoutedEventArgs e)
    {
      // The control's Tag picks the preview part; any other tag highlights nothing.
      string lTag = (sender as FrameworkElement)?.Tag as string;
      if (lTag == "header")
        LightPart(partHeader);
      else if (lTag == "memo")
        LightPart(partMemo);
      else if (lTag == "footer")
        LightPart(partFooter);
    }

    private void LayoutField_LostFocus(object sender, RoutedEventArgs e)
    {
      // Passing null resets all four parts to the plain style.
      LightPart(null);
    }

    /// <summary>Logo-knop heeft de focus: het logovak in het headerblok oplichten.</summary>
    private void LogoButton_GotFocus(object sender, RoutedEventArgs e)
    {
      LightPart(partLogo);
    }

    /// <summary>Maximaal één actief deel: dat krijgt de rand van het geselecteerde veld; de rest een gewone rand zonder achtergrond.</summary>
    private void LightPart(System.Windows.Controls.Border aPart)
    {
      // Only the part equal to aPart gets the highlight; the other three are reset, so at most one
      // stays lit.
      foreach (System.Windows.Controls.Border lPart in new[] { partLogo, partHeader, partMemo, partFooter })
      {
        if (lPart == aPart)
        {
          // Resource references make the colours follow theme resource changes.
          lPart.SetResourceReference(System.Windows.Controls.Border.BorderBrushProperty, "CardPrimary");
          lPart.SetResourceReference(System.Windows.Controls.Border.BackgroundProperty, "CardGridSelect");
          lPart.BorderThickness = new System.Windows.Thickness(1.5);
        }
        else
        {
          lPart.SetResourceReference(System.Windows.Controls.Border.BorderBrushProperty, "CardToolBorder");
          lPart.Background = System.Windows.Media.Brushes.Transparent;
          lPart.BorderThickness = new System.Windows.Thickness(1);
        }
      }
    }

    // ===== Rappels-tab =====

    /// <summary>Aantal rappels: segmented-optie gekozen.</summary>
    private void ReminderCount_Checked(object sender, RoutedEventArgs e)
    {
      if (_syncing || _current == null)
        return;
      // Any sender other than the first two segments sets 3.
      _current.ReminderCount = sender == segCount1 ? 1 : sender == segCount2 ? 2 : 3;
    }

    /// <summary>Rappels nu uitvoeren (aantal tonen + bevestiging).</summary>
    private void RunReminders_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        //Nog niet-opgeslagen wijzigingen (dossier-aanpassingen): eerst opslaan zodat het rappelbeleid meetelt
        if (btnSave.IsEnabled && !Save(false))
          return;
        Mouse.OverrideCursor = Cursors.Wait;
        int lCount;
        // The due count is read first, so the user confirms a known number.
        try { lCount = InvoiceRelation.CountDueReminders(_user); }
        finally { Mouse.OverrideCursor = null; }

        if (lCount == 0)
        {
          MessageDialog.Info(this, T.Or("lblReminders", "Rappels"),
            T.Or("msgNoRemindersDue", "Er zijn momenteel geen rappels te versturen (geen vervallen facturen, of rappels staan uit voor alle dossiers)."));
          return;
        }
        if (!MessageDialog.Ask(this, T.Or("lblReminders", "Rappels"),
          lCount + " " + ClubUtilities.ResolvePlural(T.Or("msgRemindersReady", "rappelmail(s) klaar om te versturen (max per ronde al toegepast)."), lCount)
          + Environment.NewLine + Environment.NewLine + T.Or("msgRunNow", "Nu uitvoeren?")))
          return;

        Mouse.OverrideCursor = Cursors.Wait;
        int? lQueued;
        // A null result means nothing was queued, which gets its own message.
        try { lQueued = InvoiceRelation.RunReminders(_user); }
        finally { Mouse.OverrideCursor = null; }
        MessageDialog.Info(this, T.Or("lblReminders", "Rappels"),
          lQueued == null
            ? T.Or("msgNoRemindersQueued", "Geen mails klaargezet (weekend, of er loopt al een ronde).")
            : lQueued + " " + ClubUtilities.ResolvePlural(T.Or("msgRemindersQueued", "rappelmail(s) klaargezet voor verzending."), lQueued.Value));
      }
      catch (Exception ex)
      {
        Mouse.OverrideCursor = null;
        DebugLog.Warn("rappels: uitvoeren: " + ex, "Invoice");
        MessageDialog.Warn(this, T.Or("lblReminders", "Rappels"), ex.Message);
      }
    }

    /// <summary>Clubs-tab: alle klubs vs enkel aangevinkte.</summary>
    private void ClubChoice_Checked(object sender, RoutedEventArgs e)
    {
      if (_syncing || _current == null)
        return;
      // Reads the radio button directly, so it does not matter which of the two raised the event.
      _current.OnlyChosenClubs = rbChosenClubs.IsChecked == true;
      UpdateClubNote();
    }

    /// <summary>Melding in het tab bij enkel-aangevinkt zonder selectie = geen dossierfacturen.</summary>
    private void UpdateClubNote()
    {
      InvoiceDossierItem lItem = _current;
      // Visible only when the dossier is limited to chosen clubs and no club is ticked.
      lblNoClubChosen.Visibility = lItem != null && lItem.OnlyChosenClubs
                                    && !lItem.Clubs.Any(c => c.Included)
                                   ? Visibility.Visible : Visibility.Collapsed;
    }

    private void Save_Click(object sender, RoutedEventArgs e)
    {
      Save(true);
    }

    private void Cancel_Click(object sender, RoutedEventArgs e)
    {
      Close();
    }

    /// <summary>Alle rijen evalueren (DataBinding alleen voor het getoonde dossier), bulk-opslag, ververs caches.</summary>
    private bool Save(bool aClose)
    {
      // Checks every item, not only the one shown. The first invalid one is selected and its
      // Reminders tab opened, and nothing is saved.
      InvoiceDossierItem lInvalid = _items.FirstOrDefault(i => i.CcInvalid || i.BccInvalid);
      if (lInvalid != null)
      {
        lstDossiers.SelectedItem = lInvalid;
        tabReminders.IsChecked = true;          //de rijtjes die ongeldige adressen tonen staan in deze tab
        MessageDialog.Warn(this, T.Or("lblReminders", "Rappels"),
          lInvalid.CcInvalid ? lInvalid.CcError : lInvalid.BccError);
        return false;
      }

      Mouse.OverrideCursor = Cursors.Wait;
      try
      {
        // The bulk update runs before the loop below, which reopens each relation by its Id.
        _relations.Update();
        //rappelbeleid en club-selectie apart opslaan (bulk-dataset kent die kolommen/tabel niet)
        foreach (InvoiceDossierItem lItem in _items.Where(i => i.RemindersDirty || i.ClubsDirty))
        {
          InvoiceRelation lRel = new InvoiceRelation(_user, lItem.Id);
          if (lItem.RemindersDirty)
            lRel.ReminderConfig = lItem.ReminderJson();
          if (lItem.ClubsDirty)
          {
            // The club links are replaced as a whole: all are removed, and included clubs are
            // added back only in chosen-clubs mode, so all-clubs mode leaves no links.
            lRel.RemoveAllClubs();
            if (lItem.OnlyChosenClubs)
              foreach (InvoiceDossierClub lClub in lItem.Clubs.Where(c => c.Included))
                lRel.AddClub(lClub.OwnerId);
          }
          lItem.MarkSaved();
        }
        // AfterSave runs for every item, changed or not.
        foreach (InvoiceDossierItem lItem in _items)
          lItem.AfterSave();
        //Caches vernieuwen
        _user.InvoiceRelations = null;
        _user.InvoiceRelationClubs = null;
        _user.RefreshMyTorveNo("INVOICERELATION");
      }
      catch (Exception ex)
      {
        DebugLog.Warn("dossiers: opslaan: " + ex, "Invoice");
        MessageDialog.Warn(this, ex.Message);
        // Returning false keeps the window open and leaves RecordState dirty.
        return false;
      }
      finally { Mouse.OverrideCursor = null; }

      Saved = true;
      btnSave.IsEnabled = false;
      RecordState = ConfigRecordState.None;
      // Without closing, the panel is refilled from the saved state, including the next-number
      // bar.
      if (aClose)
        Close();
      else
        ShowItem(_current);
      return true;
    }
  }
}
