using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;
using MahApps.Metro.IconPacks;
using Drabezo.Utilities.General;
using Drabezo.TorveNo.Ctep;

using System.Windows.Controls;

namespace TorveNo
{
  public partial class ActivityWindow : Window
  {
    private void ShowAvailability(int aFree, int aMax, int aBooked, bool aFull, bool aUnderMinimum)
    {
      txtAvailable.Text = T.Or("lblAvailable", "Beschikbaar") + " " + aFree + " / " + aMax;
      // Full wins over under-minimum, so an activity that is both shows red. The chip style, track
      // and fill below use the same order of checks.
      string lStatus = aFull ? "ChipRed" : aUnderMinimum ? "ChipOrange" : "ChipGreen";
      availBox.SetResourceReference(FrameworkElement.StyleProperty, lStatus);
      availTrack.SetResourceReference(Border.BackgroundProperty, aFull ? "ChipRedBg" : aUnderMinimum ? "ChipOrangeBg" : "ChipGreenBg");
      availFill.Background = new SolidColorBrush(aFull ? Color.FromRgb(198, 40, 40) : aUnderMinimum ? Color.FromRgb(239, 108, 0) : Color.FromRgb(46, 125, 50));
      // Bar fraction is booked over max, capped at 1, with negative booked counted as 0. For
      // example, 4 of 10 gives 0.4 and 12 of 10 gives a full bar. With max 0 the bar is full if
      // anyone is booked and empty otherwise.
      double lFill = aMax > 0 ? Math.Min(1, (double)Math.Max(0, aBooked) / aMax) : (aBooked > 0 ? 1 : 0);
      availFill.Width = availTrack.Width * lFill;
      // The tooltip appears only when the activity is full; null removes it again.
      btnAdd.ToolTip = aFull ? T.Or("msgFullToWaitList", "Volzet. Op reservelijst zetten?") : null;
    }


    // De variant (bestaand item → lijst; nieuw item → volledige kaart) bepaalt het formaat:
    // bestaande items krijgen een inklapbare, smallere kaart en de deelnemerslijst wordt het hoofdscherm.
    private void ApplyVariant(bool aList)
    {
      participantsCard.Visibility = Vis(aList);
      programRow.Visibility = Vis(!_group.OnlyNote);
      btnCollapseForm.Visibility = Vis(aList);
      txtMembersCaption.Text = _twoMemberMode ? T.Or("lblMembers", "Leden").ToUpper() + " (2)" : T.Or("lblMember", "Lid").ToUpper();
      ShowInitials();
      ApplyFormWidth(aList);
      ShowHeaderColor(colorDot.Background as SolidColorBrush);

      // Het formaat volgt de variant (lijst ↔ kaart); wisselt de panelbreedte mid-sessie niet (knipperen).
      if (_lastListVariant == aList)
      {
        return;
      }
      _lastListVariant = aList;
      ApplyWindowSize(aList);
    }

    // Lijstweergave: smalle inklapbare formulierkolom + de deelnemerslijst als een half scherm naast elkaar;
    // inklappen maakt plaats voor de deelnemerslijst. Kaart: het formulier neemt de hele breedte.
    private void ApplyFormWidth(bool aList)
    {
      if (aList)
      {
        colForm.Width = new GridLength(_formCollapsed ? 44 : 400);
        colGap.Width = new GridLength(16);
        colParticipants.Width = new GridLength(1, GridUnitType.Star);
      }
      else
      {
        colForm.Width = new GridLength(1, GridUnitType.Star);
        colGap.Width = new GridLength(0);
        colParticipants.Width = new GridLength(0);
      }

      // Het formulier schuift achter het inklappictogram weg (lijstweergave maakt plaats voor de lijst).
      bool lCollapsed = aList && _formCollapsed;
      pageDetails.Visibility = Vis(!lCollapsed);
      txtFormTitle.Visibility = txtSavedHint.Visibility = Vis(!lCollapsed);
      ((UIElement)txtSavedHint.Parent).Visibility = Vis(!lCollapsed);
      formHeader.Padding = lCollapsed ? new Thickness(0) : new Thickness(14, 0, 14, 0);
      btnCollapseForm.Margin = lCollapsed ? new Thickness(8, 0, 8, 0) : new Thickness(8, 0, 0, 0);
      icoCollapseForm.Kind = lCollapsed ? PackIconLucideKind.PanelLeftOpen : PackIconLucideKind.PanelLeftClose;
      btnCollapseForm.ToolTip = lCollapsed ? T.Or("lblExpand", "Uitklappen") : T.Or("lblCollapse", "Inklappen");
    }

    // Kaart = klein en volgt de inhoud; lijst = groter en op het scherm geklemd.
    private void ApplyWindowSize(bool aList)
    {
      Rect lArea = SystemParameters.WorkArea;
      if (aList)
      {
        // Manual is set before Width and Height are assigned so that content sizing does not
        // override the new size.
        SizeToContent = SizeToContent.Manual;
        MinWidth = Math.Min(1100, lArea.Width);
        MinHeight = Math.Min(760, lArea.Height);
        // The list view grows to at least 1180 x 820 and keeps a larger current size, but is
        // clamped to the work area. On a 1024-wide screen, for example, the width becomes 1024.
        Width = Math.Min(Math.Max(Width, 1180), lArea.Width);
        Height = Math.Min(Math.Max(Height, 820), lArea.Height);
        return;
      }

      // The card view always starts at width 640, or narrower on small screens, and its height
      // follows the content.
      MinWidth = 520;
      MinHeight = 420;
      Width = Math.Min(640, lArea.Width);
      // Niet groter dan het scherm; de kaart krimpt/groeit met de inhoud.
      MaxHeight = lArea.Height;
      // Height follows the content only until layout has run. The callback then returns to Manual
      // so the user can resize, and lifts the temporary MaxHeight.
      SizeToContent = SizeToContent.Height;
      // Na het opkrimpen het venster terug op het scherm zetten.
      Dispatcher.BeginInvoke(new Action(() =>
        {
          SizeToContent = SizeToContent.Manual;
          MaxHeight = double.PositiveInfinity;
          if (Top + ActualHeight > lArea.Bottom)
          {
            // If the shrunken or grown window runs past the bottom of the work area, it moves up.
            // It never moves above the top of the work area.
            Top = Math.Max(lArea.Top, lArea.Bottom - ActualHeight);
          }
        }), System.Windows.Threading.DispatcherPriority.Loaded);
    }

    private void CollapseForm_Click(object sender, RoutedEventArgs e)
    {
      _formCollapsed = !_formCollapsed;
      // A failure to store the setting is ignored; the toggle still takes effect for this session.
      try { Settings?.WriteGuiClientSetting(FormCollapsedKey, _formCollapsed ? "1" : "0"); } catch { }
      // List mode is inferred from whether the participants card is visible, which ApplyVariant
      // sets.
      ApplyFormWidth(participantsCard.Visibility == Visibility.Visible);
    }

    private void ApplyParticipantRights()
    {
      bool lSaved = _item != null && _item.Id > 0;
      // Reservation actions need both the reservation right and a saved item (Id > 0).
      bool lCanAct = _allowReservation && lSaved;

      resActions.Visibility = Vis(lCanAct);
      waitActions.Visibility = Vis(lCanAct);
      // The no-rights bar is shown only for saved items that are not cancelled.
      noRightsBar.Visibility = Vis(!_allowReservation && lSaved && !_item.Cancelled);

      foreach (TextBox lQuick in new[] { _quickResId, _quickWaitId })
      {
        if (lQuick?.Parent is UIElement lQuickBar)
          lQuickBar.Visibility = Vis(lCanAct);
      }

      // "Opslaan" bovenaan zolang het item nog niet opgeslagen is; volgt de gewone opslagknop.
      saveFirstPanel.Visibility = Vis(!lSaved);
      // This copies the enabled state at the time of the call. It is not bound, so it must be
      // refreshed whenever btnSave changes.
      btnSaveFirst.IsEnabled = btnSave.IsEnabled;
    }

    private void SaveFirst_Click(object sender, RoutedEventArgs e)
    {
      // If the save fails, the layout and availability are left as they were.
      if (!Save())
        return;

      ApplyParticipantRights();
      SetPOSLayout();
      SetAvailability(false);
    }

    // Het item is elders gewijzigd terwijl dit venster open stond: "Vernieuwen" herlaadt de gegevens
    // van de server (zonder opslaan).
    private void Reload_Click(object sender, RoutedEventArgs e)
    {
      // try/catch: een onderliggende fout mag het venster niet laten verdwijnen.
      try
      {
        // Pending grid edits are committed before the data is reloaded and the grids are rebound.
        CommitGrids();
        ShowItem(new CalendarItem(_user, _item.Id, 0));
        LoadPOS();
        otherChangeBar.Visibility = Visibility.Collapsed;
        // Save is re-enabled only for a non-cancelled item and an employee with the update or
        // reservation right. Without a current employee it stays disabled.
        btnSave.IsEnabled = !_item.Cancelled && ((CurrentEmployee?.AllowPlannerUpdate ?? false) || (CurrentEmployee?.AllowPlannerReservation ?? false));
        CheckConflicts();
      }
      catch (Exception lEx)
      {
        ShowError(lEx);
      }
    }

    private void ShowOtherChange()
    {
      txtOtherChange.Text = T.Get("msgResChangedRefresh");
      otherChangeBar.Visibility = Visibility.Visible;
      // Save stays disabled until Reload_Click reloads the item and re-enables it.
      btnSave.IsEnabled = false;
    }

    private void UpdateSelectionActions()
    {
      List<ActivityReservationRow> lSel = SelectedReservations();
      int lCount = lSel.Count;
      // The plural form is resolved for the count first, then {0} is replaced with the number.
      txtSelCount.Text = lCount > 0 ? ClubUtilities.ResolvePlural(T.Or("lblselecteditems", "{0} geselecteerd"), lCount).Replace("{0}", lCount.ToString()) + ":" : T.Or("msgNobodySelectedYet", "Niets geselecteerd");
      bool lEnabled = lCount > 0 && _allowReservation;
      foreach (UIElement lButton in new UIElement[] { btnCheckIn, btnToWaitList, btnMove, btnCancelSel })
        lButton.IsEnabled = lEnabled;
      // Annuleren alleen indien er minstens één niet-geannuleerde reservatie is (anders niets te doen).
      btnCancelSel.IsEnabled = lEnabled && lSel.Any(r => !r.Cancelled);
      // "Betalen" is beschikbaar zodra er een selectie is.
      btnSetPaid.IsEnabled = lCount > 0;
    }

    private static bool Usable(UIElement aButton)
    {
      // A menu entry mirrors a toolbar button only when that button is both visible and enabled.
      return aButton.Visibility == Visibility.Visible && aButton.IsEnabled;
    }

    private static System.Windows.Controls.MenuItem MenuEntry(string aText, PackIconLucideKind? aIcon, RoutedEventHandler aClick, bool aEnabled = true, Brush aForeground = null)
    {
      System.Windows.Controls.MenuItem lItem = new System.Windows.Controls.MenuItem { Header = aText, IsEnabled = aEnabled };
      if (aIcon != null)
      {
        PackIconLucide lIcon = new PackIconLucide { Kind = (PackIconLucideKind)aIcon, Width = 14, Height = 14, Margin = new Thickness(0), VerticalAlignment = VerticalAlignment.Center };
        // De kleur van het icoon volgt de voorgrondkleur van de menuregel.
        lIcon.SetBinding(System.Windows.Controls.Control.ForegroundProperty, new System.Windows.Data.Binding("Foreground") { Source = lItem });
        lItem.Icon = lIcon;
      }
      if (aForeground != null)
        lItem.Foreground = aForeground;
      if (aClick != null)
        lItem.Click += aClick;
      return lItem;
    }

    // Opent het menu onder de knop (enkel als er items zijn).
    private static void ShowMenu(System.Windows.Controls.ContextMenu aMenu, UIElement aTarget)
    {
      aMenu.PlacementTarget = aTarget;
      aMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
      // An empty menu is never opened.
      aMenu.IsOpen = aMenu.Items.Count > 0;
    }

    private void AddMenu_Click(object sender, RoutedEventArgs e)
    {
      // When no lead can be added, no menu is shown and a member is added directly.
      if (btnAddLead.Visibility != Visibility.Visible)
      {
        Add_Click(sender, e);
        return;
      }

      ShowMenu(new System.Windows.Controls.ContextMenu { Items =
      {
        MenuEntry(T.Or("lblMember", "Lid"), PackIconLucideKind.UserRound, Add_Click),
        MenuEntry(T.Or("lblAddLeadTryReservation", "Proefboeking lead"), PackIconLucideKind.TestTube, AddLead_Click, btnAddLead.IsEnabled)
      } }, btnAdd);
    }

    private void PayMenu_Click(object sender, RoutedEventArgs e)
    {
      // Pending edits are committed first so the pay actions work on current row values.
      CommitGrids();
      System.Windows.Controls.ContextMenu lMenu = new System.Windows.Controls.ContextMenu();
      AddPayItems(lMenu);
      ShowMenu(lMenu, btnSetPaid);
    }

    // Alle betaalacties: ledenbetaalwijzen, "Van krediet afhouden", naar kassa, betaallink en betaalhistoriek.
    // aMenu is een ItemsControl zodat hetzelfde menu ook als submenu in het klikmenu van een deelnemer kan.
    private void AddPayItems(System.Windows.Controls.ItemsControl aMenu)
    {
      if (_showPayments && _allowReservation)
      {
        // Only pay methods marked ShowMemberSub are listed.
        List<PayMethod> lMethods = _user.PayMethods.Cast<PayMethod>().Where(p => p.ShowMemberSub).ToList();
        foreach (PayMethod lMethod in lMethods)
          aMenu.Items.Add(PayMenuItem(lMethod, null));
        // The separator is added only when at least one method was listed.
        if (lMethods.Count > 0)
          aMenu.Items.Add(new System.Windows.Controls.Separator());
      }

      if (btnCredit.Visibility == Visibility.Visible)
        aMenu.Items.Add(MenuEntry(T.Or("lblSubstractFromCredit", "Van krediet afhouden"), PackIconLucideKind.Coins, Credit_Click, _allowReservation));

      if (btnBartender.Visibility == Visibility.Visible)
        aMenu.Items.Add(MenuEntry(T.Or("lblRegister", "Naar kassa"), PackIconLucideKind.Store, Bartender_Click));

      if (btnPayLink.Visibility == Visibility.Visible)
        aMenu.Items.Add(MenuEntry(T.Or("lblMailPaymentLink", "Betaallink mailen"), PackIconLucideKind.Link2, PayLink_Click));

      aMenu.Items.Add(MenuEntry(T.Or("lblPaymentHistory", "Betaalhistoriek"), PackIconLucideKind.History, PayHistory_Click));
    }

    // Rechtsklik op een deelnemer: het eigen klikmenu i.p.v. het standaardmenu.
    private void GridReservations_ContextMenuOpening(object sender, ContextMenuEventArgs e)
    {
      // De koptekst-dropdown (zichtbaarheid van kolommen) blijft het standaardmenu.
      DependencyObject lSource = e.OriginalSource as DependencyObject;
      // On a column header the event is left unhandled, so the default header menu still opens.
      if (lSource == null || FindParent<System.Windows.Controls.Primitives.DataGridColumnHeader>(lSource) != null)
        return;

      // The event is marked handled before the row check, so a right-click outside a row shows no
      // menu at all.
      e.Handled = true;
      System.Windows.Controls.DataGridRow lRow = FindParent<System.Windows.Controls.DataGridRow>(lSource);
      ActivityReservationRow lRes = lRow?.Item as ActivityReservationRow;
      if (lRes == null)
        return;

      // Rechtsklik op een niet-geselecteerde rij selecteert die enkel; de selectie blijft anders behouden.
      if (!gridReservations.SelectedItems.Contains(lRes))
      {
        gridReservations.SelectedItems.Clear();
        gridReservations.SelectedItem = lRes;
      }
      CommitGrids();

      System.Windows.Controls.ContextMenu lMenu = RowMenu(lRes);
      lMenu.PlacementTarget = lRow;
      lMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint;
      lMenu.IsOpen = lMenu.Items.Count > 0;
    }

    // Het klikmenu voor de geselecteerde deelnemer(s): acties op selectie + (bij één lid) "Lid openen".
    private System.Windows.Controls.ContextMenu RowMenu(ActivityReservationRow aRow)
    {
      List<ActivityReservationRow> lSel = SelectedReservations();
      bool lHasSel = lSel.Count > 0 && _allowReservation;
      bool lHasUncancelled = lHasSel && lSel.Any(r => !r.Cancelled);
      System.Windows.Controls.ContextMenu lMenu = new System.Windows.Controls.ContextMenu();

      // Profiel van het lid bovenaan, gevolgd door de acties.
      if (lSel.Count == 1 && aRow.MemberId > 0)
      {
        // Opening a member needs the member right and a saved, non-cancelled item.
        if ((CurrentEmployee?.AllowMember ?? false) && _item.Id > 0 && !_item.Cancelled)
        {
          // All distinct member ids of this activity are passed along, presumably as the set to
          // browse; the clicked member is opened first.
          lMenu.Items.Add(MenuEntry(T.Or("lblOpenMember", "Lid openen"), PackIconLucideKind.UserRound, (s, a) => OpenMember(aRow.MemberId.ToString(), _reservations.Where(x => x.MemberId > 0).Select(x => x.MemberId).Distinct().ToList())));
          lMenu.Items.Add(new System.Windows.Controls.Separator());
        }
      }

      // Volgorde: het aanwezigheidsblok (inchecken/aanwezig/niet) eerst, dan betalen, reservelijst, verplaatsen en herhalen.
      if (btnCheckIn.Visibility == Visibility.Visible)
        lMenu.Items.Add(MenuEntry(T.Or("btnCheckin", "Inchecken"), PackIconLucideKind.UserRoundCheck, CheckIn_Click, Usable(btnCheckIn)));
      // Present is enabled only if some selected row is not yet present; Not present needs one
      // that is.
      lMenu.Items.Add(MenuEntry(T.Or("btnSpotMarkPresent", "Aanwezig zetten"), PackIconLucideKind.CircleCheck, (s, a) => SetPresentSelected(true), lHasUncancelled && lSel.Any(x => !x.Present)));
      lMenu.Items.Add(MenuEntry(T.Or("btnSpotNotPresent", "Niet aanwezig"), PackIconLucideKind.CircleX, (s, a) => SetPresentSelected(false), lHasUncancelled && lSel.Any(x => x.Present)));

      // Betalen met betaalwijze/betaallink/krediet/naar-kassa als submenu; geschakeld volgens de betaalknop.
      if (btnSetPaid.Visibility == Visibility.Visible)
      {
        System.Windows.Controls.MenuItem lPayItem = MenuEntry(T.Or("lblPay", "Betalen"), PackIconLucideKind.Wallet, null, btnSetPaid.IsEnabled);
        AddPayItems(lPayItem);
        lMenu.Items.Add(lPayItem);
      }

      // Reservelijst / Verplaatsen volgens de toolbarknoppen (zelfde rechten en enabled als de knoppen).
      lMenu.Items.Add(new System.Windows.Controls.Separator());
      if (btnToWaitList.Visibility == Visibility.Visible)
        lMenu.Items.Add(MenuEntry(T.Or("lblWaitList", "Reservelijst"), PackIconLucideKind.ListStart, ToWaitList_Click, Usable(btnToWaitList)));
      if (btnMove.Visibility == Visibility.Visible)
        lMenu.Items.Add(MenuEntry(T.Or("lblmove", "Verplaatsen"), PackIconLucideKind.Move, Move_Click, Usable(btnMove)));
      lMenu.Items.Add(MenuEntry(T.Or("lblRepeatRes", "Herhalen"), PackIconLucideKind.Repeat2, Recurrence_Click, lHasSel));

      // Annuleren en verwijderen als laatste item (destructief, rood).
      lMenu.Items.Add(new System.Windows.Controls.Separator());
      Brush lRed = new SolidColorBrush(Color.FromRgb(183, 28, 28));
      if (btnCancelSel.Visibility == Visibility.Visible)
        lMenu.Items.Add(MenuEntry(T.Or("btncancel", "Annuleren"), PackIconLucideKind.Ban, CancelSelected_Click, Usable(btnCancelSel), lRed));
      // Remove needs a selection and the toolbar Remove button to be enabled, even when that
      // button is hidden.
      lMenu.Items.Add(MenuEntry(T.Or("btnRemove", "Verwijderen"), PackIconLucideKind.Trash2, Remove_Click, lHasSel && btnRemove.IsEnabled, lRed));

      return lMenu;
    }

    // "Meer"-menu: herhalingen, aanwezigheid en verwijderen/empty
    private void MoreMenu_Click(object sender, RoutedEventArgs e)
    {
      bool lHasSel = SelectedReservations().Count > 0 && _allowReservation;
      System.Windows.Controls.ContextMenu lMenu = new System.Windows.Controls.ContextMenu { Items =
      {
        // Herhalen komt eerst, dan het aanwezigheidsblok, dan pas verwijderen en leeg maken (destructief).
        MenuEntry(T.Or("lblRepeatRes", "Herhalen"), PackIconLucideKind.Repeat2, Recurrence_Click, lHasSel),
        MenuEntry(T.Or("btnSpotMarkPresent", "Aanwezig zetten"), PackIconLucideKind.CircleCheck, (s, a) => SetPresentSelected(true), lHasSel),
        MenuEntry(T.Or("btnSpotNotPresent", "Niet aanwezig"), PackIconLucideKind.CircleX, (s, a) => SetPresentSelected(false), lHasSel),
        new System.Windows.Controls.Separator()
      } };
      Brush lRed = new SolidColorBrush(Color.FromRgb(183, 28, 28));
      lMenu.Items.Add(MenuEntry(T.Or("btnRemove", "Verwijderen"), PackIconLucideKind.Trash2, Remove_Click, lHasSel && btnRemove.IsEnabled, lRed));
      // Empty additionally requires at least one reservation.
      lMenu.Items.Add(MenuEntry(T.Or("btnEmpty", "Alles verwijderen"), PackIconLucideKind.ListX, Empty_Click, _allowReservation && btnEmpty.IsEnabled && _reservations.Count > 0, lRed));
      ShowMenu(lMenu, btnMore);
    }

    // "Print"-menu achter de printknop: aanwezigheidslijst (altijd), tickets en QR-labels (indien zichtbaar).
    private void PrintMenu_Click(object sender, RoutedEventArgs e)
    {
      bool lHasSel = SelectedReservations().Count > 0;
      System.Windows.Controls.ContextMenu lMenu = new System.Windows.Controls.ContextMenu();
      lMenu.Items.Add(MenuEntry(T.Or("lblPrintAttendanceList", "Aanwezigheidslijst"), PackIconLucideKind.ClipboardList, Print_Click));
      if (btnPrintTicket.Visibility == Visibility.Visible)
        lMenu.Items.Add(MenuEntry(T.Or("btnTicket", "Tickets"), PackIconLucideKind.TicketCheck, PrintTicket_Click, lHasSel));
      if (btnQrCode.Visibility == Visibility.Visible)
        lMenu.Items.Add(MenuEntry(T.Or("lblQRcode", "QR-labels"), PackIconLucideKind.QrCode, QrCode_Click, lHasSel && btnQrCode.IsEnabled));
      ShowMenu(lMenu, btnPrintMenu);
    }

    // Geselecteerde deelnemer(s) annuleren met bevestiging.
    private void CancelSelected_Click(object sender, RoutedEventArgs e)
    {
      // Only saved (Id > 0), uncancelled rows are cancelled. The count in the question reflects
      // just those rows.
      List<ActivityReservationRow> lTargets = SelectedReservations().Where(r => !r.Cancelled && r.Id > 0).ToList();
      if (lTargets.Count == 0)
      {
        MessageDialog.Info(this, T.Get("msgSelectRow"));
        return;
      }

      string lMessage = ClubUtilities.ResolvePlural(T.Or("msgAskCancelReservations", "{0} reservatie(s) annuleren?"), lTargets.Count).Replace("{0}", lTargets.Count.ToString());
      if (!MessageDialog.Ask(this, lMessage))
        return;

      foreach (ActivityReservationRow lTarget in lTargets)
      {
        lTarget.SetCancelled(true);
        // Each row is handled on its own after its flag is set.
        CancelChanged(lTarget);
      }
    }

    // Aanwezigheid instellen voor alle geselecteerde, niet-geannuleerde rijen.
    private void SetPresentSelected(bool aPresent)
    {
      // Rows already in the requested state are skipped. The grid is refreshed once, after all
      // writes.
      foreach (ActivityReservationRow lRes in SelectedReservations().Where(x => !x.Cancelled && x.Id > 0 && x.Present != aPresent))
      {
        lRes.SetPresent(aPresent);
        WriteRow(lRes, false);
      }
      RefreshRows();
    }

    // Inschrijvingstype: de segmentknoppen zetten Racket 1/2 aan of uit.
    private void RacketSegment_Click(object sender, RoutedEventArgs e)
    {
      // The segment buttons are the visible input, and the checkboxes hold the value. A null
      // IsChecked counts as off.
      chkRacket1.IsChecked = rbRacket1.IsChecked ?? false;
      chkRacket2.IsChecked = rbRacket2.IsChecked ?? false;
      _changed = true;
    }

    private void SyncRacketSegments()
    {
      rbRacket1.IsChecked = chkRacket1.IsChecked ?? false;
      rbRacket2.IsChecked = chkRacket2.IsChecked ?? false;
      // The "none" segment is selected when neither racket box is checked.
      rbRacket0.IsChecked = !(chkRacket1.IsChecked ?? false) && !(chkRacket2.IsChecked ?? false);
    }
  }
}
