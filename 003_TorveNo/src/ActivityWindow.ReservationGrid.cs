/*
 * Builds the reservation grid's columns in code: colored status badges, an icon, a clickable order
 * link and a search button. It applies the stored per-user layout (visibility and width) and
 * writes changes back. It loads the activity's reservation rows, then fetches each member's
 * subscription status in the background. Edits to a row are posted back to the window and
 * dispatched by column key to a write-back, a cancellation, an amount change or a lead-sale
 * change. The methods share _columns, _userVisible, _layoutWidths, _reservations and the
 * _subStatusRun counter, and SetLayout must fill _userVisible before ApplyColumnVisibility reads
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.Automation;
using Drabezo.TorveNo.BusinessLayer.Sales;
using static Drabezo.TorveNo.DataLayer.DLMember;
using MahApps.Metro.IconPacks;

namespace TorveNo
{
    public partial class ActivityWindow : Window
    {
        /// <summary>De kolom met een badge-opmaak (kleur naar actieve waarde).</summary>
        private static DataGridTemplateColumn ChipColumn(string aHeader, string aTextPath, string aKindPath, double aWidth)
        {
            // The cell template is a Border holding a TextBlock, built with
            // FrameworkElementFactory because the column is created in code. The style is based on
            // the application's "Chip" style when it is found; if not, BasedOn is null and the
            // style starts from defaults.
            var lBorder = new FrameworkElementFactory(typeof(Border));
            var lStyle = new Style(typeof(Border), Application.Current?.TryFindResource("Chip") as Style);
            // Local helper that adds one DataTrigger to the shared style: when the value at
            // aKindPath equals aKind, background and foreground come from the named dynamic
            // resources, so they follow theme changes.
            void Kind(string aKind, string aBack, string aFore)
            {
                var lTrigger = new DataTrigger
                {
                    Binding = new Binding(aKindPath),
                    Value = aKind,
                };
                lTrigger.Setters.Add(new Setter(Border.BackgroundProperty, new DynamicResourceExtension(aBack)));
                // Foreground is set on the Border as the inherited TextElement.Foreground, so the
                // inner TextBlock picks it up without a setter of its own.
                lTrigger.Setters.Add(new Setter(TextElement.ForegroundProperty, new DynamicResourceExtension(aFore)));
                lStyle.Triggers.Add(lTrigger);
            }
            // Standaard is een badge grijs.
            lStyle.Setters.Add(new Setter(Border.BackgroundProperty, new DynamicResourceExtension("ChipGreyBg")));
            // These setters apply when no trigger matches, so a kind value such as "Waiting" keeps
            // the grey badge.
            lStyle.Setters.Add(new Setter(TextElement.ForegroundProperty, new DynamicResourceExtension("CardGridHeaderText")));
            Kind("Booked", "ChipBlueBg", "ChipBlueText");
            Kind("Present", "ChipGreenBg", "ChipGreenText");
            // Paid uses the same green resources as Present, so these two kinds look the same.
            Kind("Paid", "ChipGreenBg", "ChipGreenText");
            Kind("Open", "ChipOrangeBg", "ChipOrangeText");
            Kind("Cancelled", "ChipRedBg", "ChipRedText");
            // A kind equal to the empty string collapses the whole badge, so the cell shows
            // nothing instead of an empty grey chip.
            var lEmptyTrigger = new DataTrigger
            {
                Binding = new Binding(aKindPath),
                Value = string.Empty,
            };
            lEmptyTrigger.Setters.Add(new Setter(UIElement.VisibilityProperty, Visibility.Collapsed));
            lStyle.Triggers.Add(lEmptyTrigger);
            lBorder.SetValue(FrameworkElement.StyleProperty, lStyle);
            var lText = new FrameworkElementFactory(typeof(TextBlock));
            lText.SetBinding(TextBlock.TextProperty, new Binding(aTextPath));
            lText.SetValue(TextBlock.FontSizeProperty, 11.5);
            lText.SetValue(TextBlock.FontWeightProperty, FontWeights.SemiBold);
            lBorder.AppendChild(lText);
            // SortMemberPath is the text path, so sorting follows the displayed text and not the
            // kind value.
            return new DataGridTemplateColumn { Header = aHeader, Width = aWidth, SortMemberPath = aTextPath, CellTemplate = new DataTemplate { VisualTree = lBorder } };
        }

        /// <summary>De kolom Abonnement: de status uit het abonnementskader, als gekleurde badge.</summary>
        private static DataGridTemplateColumn SubStatusColumn()
        {
            // Unlike ChipColumn, the colors here come from the row's SubBack and SubFore
            // properties through bindings, because they depend on each member's check-in result.
            // The style only adds the collapse on empty text.
            var lBorder = new FrameworkElementFactory(typeof(Border));
            var lStyle = new Style(typeof(Border), Application.Current?.TryFindResource("Chip") as Style);
            var lEmpty = new DataTrigger { Binding = new Binding("SubText"), Value = string.Empty };
            lEmpty.Setters.Add(new Setter(UIElement.VisibilityProperty, Visibility.Collapsed));
            lStyle.Triggers.Add(lEmpty);
            lBorder.SetValue(FrameworkElement.StyleProperty, lStyle);
            lBorder.SetBinding(Border.BackgroundProperty, new Binding("SubBack"));
            lBorder.SetBinding(TextElement.ForegroundProperty, new Binding("SubFore"));
            // The tooltip repeats the text because the 230-wide column trims long messages with an
            // ellipsis.
            lBorder.SetBinding(FrameworkElement.ToolTipProperty, new Binding("SubText"));
            var lText = new FrameworkElementFactory(typeof(TextBlock));
            lText.SetBinding(TextBlock.TextProperty, new Binding("SubText"));
            // Foreground is bound on the TextBlock as well, not only inherited from the Border.
            lText.SetBinding(TextBlock.ForegroundProperty, new Binding("SubFore"));
            lText.SetValue(TextBlock.FontSizeProperty, 11.5);
            lText.SetValue(TextBlock.FontWeightProperty, FontWeights.SemiBold);
            lText.SetValue(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis);
            lBorder.AppendChild(lText);
            return new DataGridTemplateColumn { Header = T.Or("lblSubscription", "Abonnement"), Width = 230, SortMemberPath = "SubText", CellTemplate = new DataTemplate { VisualTree = lBorder } };
        }

        /// <summary>
        /// Per lid het abonnementsstatusbericht, asynchroon opgehaald en op de rijen van dat lid gezet.
        /// </summary>
        private async void LoadSubStatuses(List<ActivityReservationRow> aRows)
        {
            // Each call takes a new run number. A later call (a reload or switching the column on)
            // or OnClosed changes _subStatusRun, and the older loop then stops at its next check.
            // For example, load A gets 5 and a reload gets 6; A sees 5 ≠ 6 and returns before
            // writing rows. The increment comes before the early returns, so even a call that
            // returns at once ends a running load.
            int lRun = ++_subStatusRun;
            if (_item == null || _item.Id <= 0)
            {
                return;
            }
            // A key missing from _userVisible counts as wanted; only an explicit false skips the
            // load.
            if (_userVisible.TryGetValue("ci.substatus", out bool lWanted) && !lWanted)
            {
                return;
            }
            // Only non-cancelled, non-sale rows with a positive member id count. Distinct makes
            // sure a member with several rows is loaded once.
            List<int> lMembers = aRows.Where(r => !r.Cancelled && !r.IsSale && r.MemberId > 0).Select(r => r.MemberId).Distinct().ToList();
            if (lMembers.Count == 0)
            {
                return;
            }
            // _user is copied to a local, so the background lambda uses the value captured when
            // the load started.
            ConnectedUser lUser = _user;
            foreach (int lId in lMembers)
            {
                if (lRun != _subStatusRun)
                {
                    return;
                }
                string lText;
                CheckInResultType lResult;
                try
                {
                    // The Member is built on a thread-pool thread. Because the await resumes on
                    // the UI dispatcher context, the row updates below run on the UI thread.
                    var lResultData = await Task.Run(() =>
                    {
                        var lMember = new Member(lUser, lId, true, 0);
                        // A null check-in message becomes an empty string, so Trim below never
                        // sees null.
                        return Tuple.Create(lMember.CheckInMessage ?? string.Empty, lMember.mCheckinResult);
                    });
                    lText = lResultData.Item1.Trim();
                    lResult = lResultData.Item2;
                }
                catch (Exception lEx)
                {
                    // A failing member is logged and skipped; the remaining members still load,
                    // and this member's rows keep their previous status.
                    DebugLog.Warn("activiteit: abonnementstatus lid " + lId + ": " + lEx.Message, "Activity");
                    continue;
                }
                // This is checked again after the await because a reload may have happened during
                // the fetch, and aRows would then be an old list.
                if (lRun != _subStatusRun)
                {
                    return;
                }
                // The status goes to every non-cancelled row of this member, with colors picked
                // from the check-in result.
                foreach (ActivityReservationRow lRow in aRows.Where(r => r.MemberId == lId && !r.Cancelled))
                {
                    lRow.SetSubStatus(lText, CheckInColors.Back(lResult), CheckInColors.Fore(lResult));
                }
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            // Bumping the counter stops any running LoadSubStatuses loop at its next check, so no
            // further member loads start after the window closes.
            _subStatusRun++;
            base.OnClosed(e);
        }

        /// <summary>Een vaste kolom met een icoon.</summary>
        private static DataGridTemplateColumn IconColumn()
        {
            // The image is bound to the row's Icon at a fixed 16×16. The column is not resizable,
            // so SetLayout and SaveColumnWidths leave its width alone.
            var lImage = new FrameworkElementFactory(typeof(System.Windows.Controls.Image));
            lImage.SetBinding(System.Windows.Controls.Image.SourceProperty, new Binding("Icon"));
            lImage.SetValue(FrameworkElement.WidthProperty, 16.0);
            lImage.SetValue(FrameworkElement.HeightProperty, 16.0);
            return new DataGridTemplateColumn { Header = string.Empty, Width = 40, CanUserResize = false, CellTemplate = new DataTemplate { VisualTree = lImage } };
        }

        /// <summary>
        /// This is an instance method because the template's TextBlock gets the window's
        /// OrderLink_Click handler on MouseLeftButtonUp.
        /// </summary>
        private DataGridTemplateColumn LinkColumn(string aHeader, string aPath, double aWidth)
        {
            var lText = new FrameworkElementFactory(typeof(TextBlock));
            lText.SetResourceReference(FrameworkElement.StyleProperty, "ExeGridLinkText");
            lText.SetBinding(TextBlock.TextProperty, new Binding(aPath));
            lText.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right);
            lText.AddHandler(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(OrderLink_Click));
            return new DataGridTemplateColumn { Header = aHeader, Width = aWidth, SortMemberPath = aPath, CellTemplate = new DataTemplate { VisualTree = lText } };
        }

        /// <summary>
        /// This is an instance method for the same reason: every generated button gets the window's
        /// SearchRow_Click handler.
        /// </summary>
        private DataGridTemplateColumn SearchColumn()
        {
            var lButton = new FrameworkElementFactory(typeof(Button));
            lButton.SetResourceReference(FrameworkElement.StyleProperty, "ExeFieldIconButton");
            lButton.SetValue(FrameworkElement.ToolTipProperty, T.Or("BTNSEARCH", "Zoeken"));
            var lIcon = new FrameworkElementFactory(typeof(PackIconLucide));
            lIcon.SetValue(PackIconLucide.KindProperty, PackIconLucideKind.Search);
            lIcon.SetValue(FrameworkElement.WidthProperty, 12.0);
            lIcon.SetValue(FrameworkElement.HeightProperty, 12.0);
            lButton.AppendChild(lIcon);
            lButton.AddHandler(Button.ClickEvent, new RoutedEventHandler(SearchRow_Click));
            // Opzoeken kan enkel als het grid niet alleen-lezen is.
            lButton.SetBinding(UIElement.IsEnabledProperty, new Binding("IsReadOnly")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(DataGrid), 1),
                Converter = new InverseBool(),
            });
            return new DataGridTemplateColumn { Header = string.Empty, Width = 46, CanUserResize = false, CellTemplate = new DataTemplate { VisualTree = lButton } };
        }

        private void SetLayout()
        {
            try
            {
                // Reads the stored layout for the CalendarItem view. Entries whose header name is
                // not a key in _columns are ignored.
                foreach (var lColumn in _user.LayoutColumns.FindById(ViewType.CalendarItem))
                {
                    if (!_columns.TryGetValue(lColumn.HeaderName, out DataGridColumn lFound))
                    {
                        continue;
                    }
                    _userVisible[lColumn.HeaderName] = lColumn.Visible;
                    // Stored widths below 30 and widths of non-resizable columns are ignored. For
                    // example, a stored 20 keeps the column's default width.
                    if (lColumn.Width >= 30 && lFound.CanUserResize)
                    {
                        lFound.Width = lColumn.Width;
                    }
                }
            }
            catch (Exception lEx)
            {
                // If the layout fails to load, the default widths and visibility remain, and the
                // steps below still run.
                DebugLog.Warn("activiteit: kolommen: " + lEx.Message, "Activity");
            }
            foreach (var lPair in _columns)
            {
                // Snapshot of the widths after layout, used by SaveColumnWidths to save only
                // changed columns. Auto or star widths are recorded as 0.
                _layoutWidths[lPair.Key] = lPair.Value.Width.IsAbsolute ? lPair.Value.Width.Value : 0;
            }
            // Visibility is applied only after _userVisible has been filled from the stored
            // layout.
            ApplyColumnVisibility();
        }

        private void ApplyColumnVisibility()
        {
            foreach (var lPair in _columns)
            {
                // A column with no entry in _userVisible is visible by default.
                bool lVisible = !_userVisible.TryGetValue(lPair.Key, out bool lWanted) || lWanted;
                if (lPair.Key == "ci.paid" || lPair.Key == "ci.payment")
                {
                    // The payment columns also need _showPayments, whatever the user's own setting
                    // is.
                    lVisible = lVisible && _showPayments;
                }
                // Opzoeken heeft pas zin met een zichtbare leden-ID-kolom.
                if (lPair.Key == "ci.search")
                {
                    // The search column ignores its own entry and needs an explicit true for
                    // ci.memberid. With no ci.memberid entry, search stays hidden even though the
                    // member-id column itself shows by default.
                    lVisible = _userVisible.TryGetValue("ci.memberid", out bool lMember) && lMember;
                }
                lPair.Value.Visibility = lVisible ? Visibility.Visible : Visibility.Collapsed;
            }
            foreach (ActivityReservationRow lRow in _reservations)
            {
                // The rows get the same payment flag, so row-level pay display matches the
                // columns.
                lRow.ShowPayState = _showPayments;
            }
        }

        private void ColumnsMenu_Opened(object sender, RoutedEventArgs e)
        {
            // The menu is rebuilt on every opening, so the check marks reflect the current
            // _userVisible.
            columnsMenu.Items.Clear();
            foreach (string lKey in ToggleColumns)
            {
                // Only toggleable keys that exist as columns get a menu item.
                if (!_columns.TryGetValue(lKey, out DataGridColumn lColumn))
                {
                    continue;
                }
                string lLocal = lKey;
                bool lWanted;
                var lItem = new MenuItem
                {
                    Header = lColumn.Header is string lHeader ? lHeader : lKey,
                    IsCheckable = true,
                    IsChecked = !_userVisible.TryGetValue(lKey, out lWanted) || lWanted,
                    StaysOpenOnClick = true,
                };
                lItem.Click += (s, a) =>
                {
                    // By the time Click fires, IsCheckable has already flipped IsChecked, so this
                    // stores the new state.
                    _userVisible[lLocal] = lItem.IsChecked;
                    ApplyColumnVisibility();
                    if (lLocal == "ci.substatus" && lItem.IsChecked)
                    {
                        // Switching the status column on starts a load, because LoadSubStatuses
                        // returns early while the column is off.
                        LoadSubStatuses(_reservations);
                    }
                    // The choice is persisted only for employees with AllowSettings; for others it
                    // lasts only while the window is open.
                    if (CurrentEmployee?.AllowSettings == true)
                    {
                        try
                        {
                            _user.LayoutColumns.UpdateColumn(ViewType.CalendarItem, lLocal, (int)Math.Round(ColumnWidth(_columns[lLocal])), lItem.IsChecked);
                        }
                        catch (Exception lEx)
                        {
                            DebugLog.Warn("activiteit: kolom bewaren: " + lEx.Message, "Activity");
                        }
                    }
                };
                columnsMenu.Items.Add(lItem);
            }
        }

        /// <summary>De breedte om te bewaren: de werkelijke breedte, anders de ingestelde eigenschap.</summary>
        private static double ColumnWidth(DataGridColumn aColumn)
        {
            // ActualWidth is 0 for a column that has not been laid out, such as a collapsed one.
            // The fallback is the absolute Width, or 80 for Auto or star widths.
            if (aColumn.ActualWidth > 0)
            {
                return aColumn.ActualWidth;
            }
            return aColumn.Width.IsAbsolute ? aColumn.Width.Value : 80;
        }

        private void SaveColumnWidths()
        {
            if (CurrentEmployee?.AllowSettings != true)
            {
                return;
            }
            foreach (var lPair in _columns)
            {
                DataGridColumn lColumn = lPair.Value;
                // Fixed columns and columns narrower than 30 are skipped, including collapsed ones
                // with ActualWidth 0. This is the same lower bound SetLayout accepts.
                if (!lColumn.CanUserResize || lColumn.ActualWidth < 30)
                {
                    continue;
                }
                // Compared with the snapshot from SetLayout: a change under 1 pixel is not saved
                // (120.4 against 120 is skipped). A missing key gives 0, so any width from 30 up
                // is saved.
                double lOld = _layoutWidths.TryGetValue(lPair.Key, out double lSaved) ? lSaved : 0;
                if (Math.Abs(lColumn.ActualWidth - lOld) < 1)
                {
                    continue;
                }
                try
                {
                    bool lVisible;
                    // The current visibility is passed along, so saving a width keeps the stored
                    // visible state.
                    _user.LayoutColumns.UpdateColumn(ViewType.CalendarItem, lPair.Key, (int)Math.Round(lColumn.ActualWidth), !_userVisible.TryGetValue(lPair.Key, out lVisible) || lVisible);
                }
                catch (Exception lEx)
                {
                    DebugLog.Warn("activiteit: kolombreedte: " + lEx.Message, "Activity");
                }
            }
        }

        private void LoadReservations()
        {
            // Elke herlaadactie laat de lijst overnieuw opbouwen - openstaande cel- of rijbewerkingen MOETEN eerst afgesloten.
            CancelGridEdits();
            // A fresh list is built each time. Without a saved item, or when loading fails, the
            // grid gets an empty list.
            var lList = new List<ActivityReservationRow>();
            if (_item != null && _item.Id > 0)
            {
                try
                {
                    var lData = (System.Data.DataTable)new Reservations(_user, _item.Id).GetData();
                    // The foreach casts every DataRow of the table to STMEMBERSETRow.
                    foreach (STMEMBERSETRow lRow in lData.Rows)
                    {
                        // Deleted rows are skipped because the current values of a deleted DataRow
                        // cannot be read.
                        if (lRow.RowState == System.Data.DataRowState.Deleted)
                        {
                            continue;
                        }
                        var lActivityRow = new ActivityReservationRow(_user, lRow) { ShowPayState = _showPayments };
                        // These callbacks route row edits and invalid numeric input back to this
                        // window.
                        lActivityRow.Edited = OnReservationEdited;
                        lActivityRow.NotNumeric = NotNumeric;
                        lList.Add(lActivityRow);
                    }
                }
                catch (Exception lEx)
                {
                    DebugLog.Warn("activiteit: reservaties: " + lEx.Message, "Activity");
                }
            }
            _reservations = lList;
            gridReservations.ItemsSource = lList;
            // Selects the row with the highest Id; with ids 12, 40 and 7, row 40 is selected.
            ActivityReservationRow lLast = lList.OrderByDescending(r => r.Id).FirstOrDefault();
            if (lLast != null)
            {
                gridReservations.SelectedItem = lLast;
            }
            // The badge sums Quantity over non-cancelled rows: quantities 2 and 3 plus a cancelled
            // 1 show "5".
            badgeReservations.Text = lList.Where(r => !r.Cancelled).Sum(r => r.Quantity).ToString();
            UpdateSelectionActions();
            // The status load comes last and runs on the new list; its new run number ends any
            // load still working on the previous list.
            LoadSubStatuses(lList);
        }

        private void NotNumeric()
        {
            // Posted at Background priority, so the dialog opens after the current input and
            // binding work finishes instead of inside the setter that reported it.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                MessageDialog.Warn(this, T.Get("msgNotNumeric"));
            }), DispatcherPriority.Background);
        }

        /// <summary>De geselecteerde rijen (kunnen meerdere zijn).</summary>
        private List<ActivityReservationRow> SelectedReservations()
        {
            return gridReservations.SelectedItems.OfType<ActivityReservationRow>().ToList();
        }

        /// <summary>Herevalueert alle kolommen (bv. na opzoeken).</summary>
        private void RefreshRows()
        {
            try
            {
                // Edits are cancelled first because Items.Refresh is not allowed while an edit
                // transaction is open. Any failure here is swallowed.
                CancelGridEdits();
                gridReservations.Items.Refresh();
            }
            catch
            {
            }
        }

        /// <summary>Bewaart eventuele nog openstaande celbewerkingen in alle activiteitsgrids.</summary>
        private void CommitGrids()
        {
            foreach (DataGrid lGrid in new[] { gridReservations, gridWaitList, gridPayments })
            {
                try
                {
                    // The cell is committed before the row, so the cell's value is in the item
                    // when the row commit runs. Each grid has its own try, so one failure does not
                    // stop the others.
                    lGrid.CommitEdit(DataGridEditingUnit.Cell, true);
                    lGrid.CommitEdit(DataGridEditingUnit.Row, true);
                }
                catch
                {
                }
            }
        }

        /// <summary>Breekt eventuele nog openstaande cel- of rijbewerkingen af vooraleer hun rijen weg kunnen vallen (herladen, ontdubbelen e.d.).</summary>
        private void CancelGridEdits()
        {
            foreach (DataGrid lGrid in new[] { gridReservations, gridWaitList, gridPayments })
            {
                try
                {
                    // Cancels the cell edit, then the row edit, per grid; each grid has its own
                    // try.
                    lGrid.CancelEdit(DataGridEditingUnit.Cell);
                    lGrid.CancelEdit(DataGridEditingUnit.Row);
                }
                catch
                {
                }
            }
        }

        /// <summary>Een rij weer op de database zetten; met aZeroWhenEmpty telt een leeg betaald bedrag als 0.</summary>
        private void WriteRow(ActivityReservationRow aRow, bool aZeroWhenEmpty = false)
        {
            try
            {
                // Every editable field is written in one call, whichever column changed.
                aRow.Reservation.UpdateMember(
                    aRow.MemberId,
                    aRow.Name,
                    aRow.Quantity,
                    aRow.Present,
                    aZeroWhenEmpty ? (decimal?)(aRow.Paid ?? 0) : aRow.Paid,
                    aRow.Refunded,
                    aRow.PopupAnswer,
                    aRow.Note);
                // Touched runs only when the update did not throw.
                Touched();
            }
            catch (Exception lEx)
            {
                ShowError(lEx);
            }
        }

        private void SetButtons()
        {
            bool lPayWorldPayment = false;
            try
            {
                // The pay-link button needs a saved item with online payment and at least one
                // unpaid selected id; an error leaves it hidden.
                lPayWorldPayment = _item != null && _item.Id > 0 && _item.SupportsOnlinePayment && SelectedUnpaidIds().Count > 0;
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("activiteit: knoppen: " + lEx.Message, "Activity");
            }
            btnPayLink.Visibility = Vis(lPayWorldPayment);
            // A selected row counts as free only when Paid is exactly 0; a null Paid does not. Any
            // free row shows the bartender button and disables the QR button.
            bool lFree = SelectedReservations().Any(r => r.Paid.HasValue && r.Paid.Value == 0m);
            btnBartender.Visibility = Vis(lFree);
            btnQrCode.IsEnabled = !lFree;
            // Mailen kan zodra er een niet-geschrapte reservatie met een lid is.
            btnMail.IsEnabled = _reservations.Any(r => r.MemberId > 0 && !r.Cancelled);
            UpdateSelectionActions();
        }

        /// <summary>De ID's van de geselecteerde niet-geschrapte reservaties die nog niet betaald zijn; bij niets geselecteerd: van de huidige rij.</summary>
        private List<int> SelectedUnpaidIds()
        {
            List<ActivityReservationRow> lSelected = SelectedReservations();
            // With nothing selected, the grid's current row is used instead.
            if (lSelected.Count == 0 && gridReservations.CurrentItem is ActivityReservationRow lCurrent)
            {
                lSelected.Add(lCurrent);
            }
            // Keeps saved, non-cancelled member rows that are not fully paid. Amount 20 with Paid
            // 15 is kept, Amount 20 with Paid 20 is dropped, and a null Amount is always kept. A
            // null Paid counts as 0.
            return lSelected.Where(r => r.MemberId > 0 && !r.Cancelled && r.Id > 0 && !(r.Amount.HasValue && r.Amount.Value <= (r.Paid ?? 0))).Select(r => r.Id).ToList();
        }

        private void GridReservations_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            SetButtons();
        }

        /// <summary>Na het bewerken van een rij het venster bijwerken (asynchroon).</summary>
        private void OnReservationEdited(ActivityReservationRow aRow, string aColumn)
        {
            // Deferred so the handling runs after the row's setter and the binding update have
            // finished.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                HandleReservationEdit(aRow, aColumn);
            }), DispatcherPriority.Background);
        }

        private void HandleReservationEdit(ActivityReservationRow aRow, string aColumn)
        {
            // Edits are ignored when the item is missing, cancelled or unsaved, or when
            // reservations are not allowed. The grid then keeps the edited value without writing
            // it.
            if (_item == null || _item.Cancelled || _item.Id <= 0 || !_allowReservation)
            {
                return;
            }
            // aColumn is the edited column's key; keys not listed here do nothing.
            switch (aColumn)
            {
                case "lblCancelled":
                    CancelChanged(aRow);
                    break;
                case "lblmemberid":
                case "lblQuantity":
                    // Runs for a positive member id, or for 0 on a non-sale row. Negative ids, and
                    // 0 on a sale row, are skipped.
                    if (aRow.MemberId > 0 || (aRow.MemberId == 0 && !aRow.IsSale))
                    {
                        MemberIdChanged(aRow, aRow.MemberId, null);
                    }
                    break;
                case "lblLeadId":
                    ChangeLead(aRow, aRow.NewSaleId);
                    break;
                case "lblamount2":
                    UpdateAmount(aRow);
                    break;
                case "LBLPAYED":
                    // Paid edits write an empty paid amount as 0 and refresh the
                    // buttons, which depend on the paid value.
                    WriteRow(aRow, aZeroWhenEmpty: true);
                    SetButtons();
                    break;
                case "lblName":
                case "lblpresent":
                case "lblOptions":
                case "lblnote":
                    WriteRow(aRow);
                    break;
            }
        }

        /// <summary>Schrapping in- of uitschakelen.</summary>
        private void CancelChanged(ActivityReservationRow aRow)
        {
            // Rows without a database id have no reservation to cancel or restore.
            if (aRow.Id <= 0)
            {
                return;
            }
            try
            {
                // The reservation is loaded fresh by id, and its member is filtered to the current
                // screen item.
                var lReservation = new Reservation(_user, aRow.Id, (Member)null);
                lReservation.Member.FilterByCalendarItem(ScreenItem);
                // aRow.Cancelled holds the new checkbox value, so true means the user has just
                // cancelled.
                if (aRow.Cancelled)
                {
                    ReturnModel lModel = lReservation.AskReturnVisitsOrCredit(LanguageId);
                    // When visits or credit can be given back, staff choose between
                    // re-reservation, after confirming, and no refund; otherwise a normal refund
                    // is made.
                    if (lModel.ReturnCode == ReturnCodes.Yes)
                    {
                        // With AmountCharged above 0, the question is the member's name plus the
                        // model message; otherwise the member's check-in message goes between
                        // them.
                        string lQuestion = lReservation.AmountCharged > 0
                            ? lReservation.Member.FullName + ":" + Environment.NewLine + lModel.Message
                            : lReservation.Member.FullName + ":" + Environment.NewLine + lReservation.Member.CheckInMessage + Environment.NewLine + lModel.Message;
                        if (MessageDialog.Ask(this, T.Get("msgWarning"), lQuestion))
                        {
                            string lMessage = lReservation.Cancel(EmployeeName, ReservationCancelRefundType.AlwaysRefund, true, true, ReservationCancelledBy.Staff).Message;
                            // The refund message is shown only when it is not empty.
                            if (!string.IsNullOrEmpty(lMessage))
                            {
                                MessageDialog.Warn(this, lMessage);
                            }
                        }
                        else
                        {
                            lReservation.Cancel(EmployeeName, ReservationCancelRefundType.NeverRefund, true, true, ReservationCancelledBy.Staff);
                        }
                    }
                    else
                    {
                        lReservation.Cancel(EmployeeName, ReservationCancelRefundType.Automatic, true, true, ReservationCancelledBy.Staff);
                    }
                }
                else
                {
                    // Unchecking only sets Cancelled to false on the loaded reservation; no Cancel
                    // call is made.
                    lReservation.Cancelled = false;
                }
                Touched();
            }
            catch (Exception lEx)
            {
                ShowError(lEx);
            }
            // Availability is refreshed even after an error.
            SetAvailability(false);
        }

        /// <summary>Het individueel bedrag van de rij bewerken.</summary>
        private void UpdateAmount(ActivityReservationRow aRow)
        {
            if (aRow.Id <= 0)
            {
                return;
            }
            Reservation lReservation = null;
            try
            {
                lReservation = new Reservation(_user, aRow.Id, (Member)null);
                // On an Error return code, the row shows the reservation's stored amount again,
                // which undoes the edit in the grid.
                ReturnModel lModel = lReservation.UpdateAmount(aRow.Amount, EmployeeName);
                if (lModel.ReturnCode == ReturnCodes.Error)
                {
                    MessageDialog.Warn(this, lModel.Message);
                    aRow.SetAmount(lReservation.Amount);
                }
                else
                {
                    Touched();
                }
            }
            catch (BLException lEx)
            {
                ShowError(lEx);
                if (lReservation != null)
                {
                    aRow.SetAmount(lReservation.Amount);
                }
            }
            catch (Exception lEx)
            {
                // Other exceptions leave the edited amount in the row.
                ShowError(lEx);
            }
            // The buttons are refreshed because the unpaid test in SelectedUnpaidIds depends on
            // Amount.
            SetButtons();
        }

        /// <summary>De leadverkoop van de boeking wijzigen.</summary>
        private void ChangeLead(ActivityReservationRow aRow, int aSaleId)
        {
            // Needs a positive sale id and a saved row.
            if (aSaleId <= 0 || aRow.Id <= 0)
            {
                return;
            }
            Sale lSale;
            try
            {
                lSale = new Sale(_user, aSaleId);
            }
            catch (BLException)
            {
                MessageDialog.Warn(this, T.Get("msgSaleNotFound", aSaleId.ToString(), "", ""));
                SetAvailability(false);
                return;
            }
            try
            {
                ReturnModel lModel = new SaleReservations(_user, lSale).ChangeReservationSale(aRow.Id);
                if (lModel.ReturnCode != ReturnCodes.Success)
                {
                    // A non-success result is shown, and Touched is still called afterwards.
                    ShowModel(lModel);
                }
                Touched();
            }
            catch (Exception lEx)
            {
                ShowError(lEx);
            }
            SetAvailability(false);
        }
    }
}
