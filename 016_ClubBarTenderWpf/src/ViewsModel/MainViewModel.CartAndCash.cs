/*
 * Runs the bar till's cart and cash-drawer actions on the main view model: it adds items to the
 * running cart, sends the cart to the bar table, opens and closes cash balances, records money in
 * or out of the drawer, and handles gift cards. AddPosItem builds one AddedPosItemCustomControl
 * per distinct line in CalculationPageViewModel's collection, and SendToTable later reads those
 * same controls. It multiplies each control's per-unit ItemPrice by its quantity and writes the
 * result to the bar table's rows. SetCountTables reloads those table rows and recounts open tabs,
 * and SendToTable calls it at the end. Most actions first check the SQL connection and a logged-in
 * employee.
 */
using Club_BarTender_Wpf.Customs;
using Club_BarTender_Wpf.Helpers;
using Club_BarTender_Wpf.Models;
using Club_BarTender_Wpf.Views;
using Club_BarTender_Wpf.ViewsModel.Tables;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using Drabezo.Utilities;
using Drabezo.Utilities.SmartCard;
using MahApps.Metro.Controls;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.VisualBasic.Logging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Media;
using Colors = System.Windows.Media.Colors;
using Window = System.Windows.Window;
using MessageBox = System.Windows.MessageBox;

namespace Club_BarTender_Wpf.ViewsModel
{
    public partial class MainViewModel : BaseViewModel
    {
        /// <summary>
        /// Counts open tabs and shows the number in TablesText. The count is distinct members on
        /// the bar table with no employee, plus distinct employees on any table, plus distinct
        /// tables above id 1 in the club's room. Example: bar rows for members 5, 5 and 7 give 2;
        /// rows carrying employee 3 give 1; rows on tables 4, 4 and 6 in the room give 2; the total
        /// is 5.
        /// </summary>
        public void SetCountTables(bool aRefreshItems = true)
        {
            try
            {
                // Pass false to count from the STPOSTABLEITEM rows already in memory instead of
                // reloading them for the club.
                if (aRefreshItems)
                    ConnectedUser.TableAdapters.PosTableItemTableAdapter.Fill(DLPos1.STPOSTABLEITEM, Club.Id);
                int count = 0;
                List<int> lMembersWithCount = new List<int>();
                List<int> lEmployeesWithCount = new List<int>();
                // Table id 1 is the bar table, and a bar row without an employee counts once per
                // member.
                foreach (DLPos.STPOSTABLEITEMRow row in DLPos1.STPOSTABLEITEM.Rows)
                {
                    // Rows that carry an employee are counted once per employee, whatever table
                    // they are on.
                    if (row.table_id == 1 && row.Isemp_idNull()) //bar table and no employee
                    {
                        if (!lMembersWithCount.Contains(row.member_id))
                            lMembersWithCount.Add(row.member_id);
                    }
                    else if (!row.Isemp_idNull() && !lEmployeesWithCount.Contains(row.emp_id)) //emp table
                    {
                        lEmployeesWithCount.Add(row.emp_id);
                    }
                }
                count += lMembersWithCount.Count;
                count += lEmployeesWithCount.Count;
                // The employee count is stored apart from the total so that the table view model
                // can show it on its own.
                EmployeeTableCount = lEmployeesWithCount.Count;
                if (MainTableViewModel != null)
                    MainTableViewModel.employeeCount = lEmployeesWithCount.Count;
                List<int> lTablesWithCount = new List<int>();
                int i = 0;
                PosRoom lPosRoom = null;
                // If several rooms match, the last matching one in ConnectedUser.PosRooms is used.
                foreach (PosRoom pr in ConnectedUser.PosRooms)
                {
                    // An owner id of 0 matches any club; otherwise the room must belong to the
                    // current club.
                    if (pr.OwnerId == 0 || pr.OwnerId == Club.Id)
                        lPosRoom = pr;
                }

                // The loop makes two passes with i at 0 and then 1; only the pass with i above 0
                // counts the room's tables, so they are added once.
                for (int j = 1; j < 3; ++i, ++j)
                {
                    if (i > 0 && lPosRoom != null) //check which room are with tables
                    {
                        lTablesWithCount = new List<int>();
                        foreach (DLPos.STPOSTABLEITEMRow row in DLPos1.STPOSTABLEITEM.Rows)
                        {
                            // Rows whose table row cannot be resolved are skipped, and table ids
                            // of 1 or less are left out here because the bar table was counted by
                            // member above.
                            if (row.STPOSTABLERow != null && row.STPOSTABLERow.room_id == lPosRoom.Id)
                            {
                                if (row.table_id > 1 && !lTablesWithCount.Contains(row.table_id))
                                    lTablesWithCount.Add(row.table_id);
                            }
                        }
                        if (lTablesWithCount.Count > 0)
                        {
                            count += lTablesWithCount.Count;
                        }
                    }
                }
                // The text is only written when at least one tab is open.
                if (count > 0)
                    TablesText = count.ToString();
                // Runs only for an employee who is allowed bar tables, after the counts above are
                // up to date.
                if (CurrentEmployee != null && CurrentEmployee.AllowBarTables)
                    SetOptions();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "SetCountTables");
            }
        }


        /// <summary>
        /// Adds one unit of a tapped item to the cart. Asked-price items take their price from a
        /// prompt and merge only with lines of the same description and price. Other items merge
        /// with lines that match on description and chosen options; a merged line gets its quantity
        /// raised by one instead of a new row. Being async void, it catches every exception itself.
        /// </summary>
        public async void AddPosItem(PosItem posItem)
        {
            try
            {
                // With no database connection nothing is added and the focus flag below is not
                // set.
                if (!TestConnection.TestSqlConnection())
                    return;
                if (posItem != null)
                {
                    // AskPrice items have no fixed price, so the cashier types the amount, which
                    // is taken to include VAT.
                    if (posItem.AskPrice)
                    {
                        string lResult = await CalculationPageViewModel.AskRecivedAmountAsync(posItem.Description, true);

                        // A blank or cancelled prompt adds nothing.
                        if (string.IsNullOrWhiteSpace(lResult))
                            return;
                        // Convert.ToDecimal throws on text that is not a number, and the catch
                        // below reports it.
                        askPrice = Convert.ToDecimal(lResult);

                        // Strips VAT from a gross price: askPrice * Vat1 / (Vat1 + 100) is the VAT
                        // part. Example: 12.10 at 21 gives 12.10 * 21 / 121 = 2.10, so 10.00 ex
                        // VAT.
                        decimal priceExVat = posItem.Vat1 != 0
                        ? askPrice - (askPrice * posItem.Vat1 / (posItem.Vat1 + 100))
                        : askPrice;

                        // The tag is the key used to spot the same asked-price article later:
                        // description plus the exact typed price.
                        AddedAskArticleTag addedAskArticleTag = new AddedAskArticleTag
                        {
                            Discription = posItem.Description,
                            AddedAskPrice = askPrice,
                        };
                        // An empty cart needs no duplicate search, so the first line is added
                        // directly.
                        if (CalculationPageViewModel.AddedArticlesItem.Count == 0)
                        {
                            var lControl = new AddedPosItemCustomControl
                            {
                                ItemInfo = posItem,
                                IsAskPrice = true,
                                Tag = addedAskArticleTag,
                                ItemName = posItem.Description,
                                ItemPrice = askPrice,
                                ItemCurrency = posItem.Currency,
                                DataContext = this,//reference mousedown to mainviewmodel
                                ItemPriceExVat = priceExVat,
                                Vat = posItem.Vat1,
                                QuantityText = "1",//=count
                            };
                            // Adds to the backing collection and then assigns it to the property
                            // again, so the bound property is set after the change, and totals are
                            // recomputed.
                            CalculationPageViewModel._AddedArticlesItem.Add(lControl);
                            CalculationPageViewModel.AddedArticlesItem = CalculationPageViewModel._AddedArticlesItem;
                            CalculationPageViewModel.RefreshTotalAmounts();
                        }
                        else
                        {
                            // The same item at a different typed price becomes its own line,
                            // because both description and price must match.
                            bool lArticleAlreadyInList = false;
                            AddedPosItemCustomControl lArtAdded = null;
                            foreach (AddedPosItemCustomControl lCustomControl in CalculationPageViewModel.AddedArticlesItem)
                            {
                                if (lCustomControl.Tag is AddedAskArticleTag aau && aau.Discription == addedAskArticleTag.Discription
                                    && aau.AddedAskPrice == addedAskArticleTag.AddedAskPrice)
                                {
                                    lArtAdded = lCustomControl;
                                    lArticleAlreadyInList = true;
                                    break;
                                }
                            }
                            // QuantityText holds a whole number, and a match adds 1 to it;
                            // ItemPrice stays per unit.
                            if (lArticleAlreadyInList)
                                lArtAdded.QuantityText = (int.Parse(lArtAdded.QuantityText) + 1).ToString();//with indrement
                            else
                            {
                                var lControl = new AddedPosItemCustomControl
                                {
                                    ItemInfo = posItem,
                                    IsAskPrice = true,
                                    Tag = addedAskArticleTag,
                                    ItemName = posItem.Description,
                                    ItemPrice = askPrice,
                                    ItemCurrency = posItem.Currency,
                                    DataContext = this,//reference mousedown to mainviewmodel
                                    ItemPriceExVat = priceExVat,
                                    Vat = posItem.Vat1,
                                    QuantityText = "1",//=count
                                };
                                CalculationPageViewModel._AddedArticlesItem.Add(lControl);
                                CalculationPageViewModel.AddedArticlesItem = CalculationPageViewModel._AddedArticlesItem;
                                CalculationPageViewModel.RefreshTotalAmounts();
                            }
                        }

                    }
                    else
                    {
                        // Fixed-price items start from TotalCost and the plain description, and
                        // both may be changed for timed items.
                        decimal lAmount = posItem.TotalCost;
                        string lText = posItem.Description;
                        // For timed items TotalCost is a per-minute rate. Example: started 10:00
                        // and stopped 10:45 gives 45 minutes, and a rate of 0.20 gives 9.00 before
                        // RoundMoney, shown as "name 45 min.".
                        if (posItem.Timer)
                        {
                            // The minute count is itself passed through RoundMoney before the
                            // multiplication, so the label and the charge use the same figure.
                            double lMinutes = (double)ConnectedUser.RoundMoney(Convert.ToDecimal(posItem.TimerStopped.Subtract(posItem.TimerStarted).TotalMinutes));
                            lAmount = ConnectedUser.RoundMoney(lAmount * Convert.ToDecimal(lMinutes));
                            lText += $" {lMinutes} min.";
                        }

                        // Items with no sub items and no info options. Infolist is the shared list
                        // of options picked earlier; here it is only used to build the matching
                        // key.
                        if (posItem.SubItems.SubItems.Count == 0 && posItem.Infos.Infos.Count == 0)
                        {
                            AddedArticleTag addedArticleTag = new AddedArticleTag
                            {
                                Discription = lText,
                                AddedSubItems = Infolist.Count,
                                AddedSubItemslist = Infolist,
                            };
                            // First line in an empty cart; the discount button is enabled only
                            // when an employee is logged in.
                            if (CalculationPageViewModel.AddedArticlesItem.Count == 0)
                            {
                                AddedPosItemCustomControl lControl = new AddedPosItemCustomControl
                                {
                                    ItemInfo = posItem,
                                    IsAskPrice = false,
                                    Tag = addedArticleTag,
                                    ItemName = lText,
                                    ItemPrice = lAmount,
                                    ItemCurrency = posItem.Currency,
                                    DataContext = this,//reference mousedown to mainviewmodel
                                    ItemPriceExVat = posItem.TotalCostExVat,
                                    Vat = posItem.Vat1,
                                    QuantityText = "1",//=count
                                    IsDiscountButtonEnabled = CurrentEmployee != null
                                };
                                CalculationPageViewModel._AddedArticlesItem.Add(lControl);
                                CalculationPageViewModel.AddedArticlesItem = CalculationPageViewModel._AddedArticlesItem;
                                CalculationPageViewModel.RefreshTotalAmounts();
                            }
                            else
                            {

                                bool lArticleAlreadyInList = false;
                                AddedPosItemCustomControl lArtAdded = null;
                                foreach (AddedPosItemCustomControl lCustomControl in CalculationPageViewModel.AddedArticlesItem)
                                {
                                    // A plain item merges with a line of the same text and the
                                    // same option count; since the timer minutes are part of the
                                    // text, timed items with different durations stay on separate
                                    // lines.
                                    if (lCustomControl.Tag is AddedArticleTag aau && aau.Discription == addedArticleTag.Discription && aau.AddedSubItems == addedArticleTag.AddedSubItems
                                        && aau.AddedSubItemslist != null && aau.AddedSubItemslist.Count == addedArticleTag.AddedSubItemslist.Count)
                                    {
                                        lArtAdded = lCustomControl;
                                        lArticleAlreadyInList = true;
                                        break;
                                    }
                                }
                                // Raising the quantity keeps the line's existing per-unit price.
                                if (lArticleAlreadyInList)
                                    lArtAdded.QuantityText = (int.Parse(lArtAdded.QuantityText) + 1).ToString();//with incremment
                                else
                                {
                                    AddedPosItemCustomControl lControl = new AddedPosItemCustomControl
                                    {
                                        ItemInfo = posItem,
                                        IsAskPrice = false,
                                        Tag = addedArticleTag,
                                        ItemName = lText,
                                        ItemPrice = lAmount,
                                        ItemCurrency = posItem.Currency,
                                        DataContext = this,//reference mousedown to mainviewmodel
                                        ItemPriceExVat = posItem.TotalCostExVat,
                                        Vat = posItem.Vat1,
                                        QuantityText = "1",//=count
                                        IsDiscountButtonEnabled = CurrentEmployee != null
                                    };
                                    CalculationPageViewModel._AddedArticlesItem.Add(lControl);
                                    CalculationPageViewModel.AddedArticlesItem = CalculationPageViewModel._AddedArticlesItem;
                                    CalculationPageViewModel.RefreshTotalAmounts();
                                }
                            }
                        }
                        // Items that have info options. Items with a non-empty SubItems list match
                        // neither this branch nor the one above, so no line is added for them.
                        if (posItem.SubItems.SubItems.Count == 0 && posItem.Infos.Infos.Count > 0)
                        {
                            // The tag keeps the Infolist reference, which later matches compare
                            // against.
                            AddedArticleTag addedArticleTag = new AddedArticleTag
                            {
                                Discription = lText,
                                AddedSubItems = Infolist.Count,
                                AddedSubItemslist = Infolist,
                            };
                            // The chosen options' surcharges, summed when they were
                            // picked (Infolist holds the shown texts, such as "Ice (+0.50)").
                            lAmount += InfolistPriceChange;
                            // Adds one line to an empty cart; the options are joined into
                            // ExtraInfoTag so SendToTable can pass them on as extra info.
                            if (CalculationPageViewModel.AddedArticlesItem.Count == 0)
                            {
                                // With options "Ice (+0.50)" and "Lemon" this gives "Ice
                                // (+0.50),Lemon".
                                string ExtraInfoTag = IfAddedProductHAveExtraInfo(addedArticleTag);
                                AddedPosItemCustomControl lControl = new AddedPosItemCustomControl
                                {
                                    ItemInfo = posItem,
                                    IsAskPrice = false,
                                    Tag = addedArticleTag,
                                    ExtraInfoTag = ExtraInfoTag,
                                    ItemName = lText,
                                    ItemPrice = lAmount,
                                    ItemCurrency = posItem.Currency,
                                    DataContext = this,//reference mousedown to mainviewmodel
                                    ItemPriceExVat = posItem.TotalCostExVat,
                                    Vat = posItem.Vat1,
                                    QuantityText = "1",//=count
                                    IsDiscountButtonEnabled = CurrentEmployee != null
                                };
                                CalculationPageViewModel._AddedArticlesItem.Add(lControl);
                                CalculationPageViewModel.AddedArticlesItem = CalculationPageViewModel._AddedArticlesItem;
                                CalculationPageViewModel.RefreshTotalAmounts();
                            }
                            else
                            {

                                bool lArticleAlreadyInList = false;
                                AddedPosItemCustomControl lArtAdded = null;
                                // Looks for a line with the same text, the same option count and
                                // the same options.
                                foreach (AddedPosItemCustomControl lCustomControl in CalculationPageViewModel.AddedArticlesItem)
                                {
                                    if (lCustomControl.Tag is AddedArticleTag aau && aau.Discription == addedArticleTag.Discription && aau.AddedSubItems == addedArticleTag.AddedSubItems)
                                    {
                                        // Both option lists are sorted before comparing, so the
                                        // same options picked in another order still merge into
                                        // one line.
                                        if (aau.AddedSubItemslist.OrderBy(x => x).SequenceEqual(Infolist.OrderBy(x => x)))
                                        {
                                            lArtAdded = lCustomControl;
                                            lArticleAlreadyInList = true;
                                            break;
                                        }
                                    }
                                }
                                // A match adds one to the quantity; otherwise a new line is built
                                // with its own joined extra-info text.
                                if (lArticleAlreadyInList)
                                    lArtAdded.QuantityText = (int.Parse(lArtAdded.QuantityText) + 1).ToString();//with incremment
                                else
                                {
                                    string ExtraInfoTag = IfAddedProductHAveExtraInfo(addedArticleTag);

                                    AddedPosItemCustomControl lControl = new AddedPosItemCustomControl
                                    {
                                        ItemInfo = posItem,
                                        IsAskPrice = false,
                                        Tag = addedArticleTag,
                                        ExtraInfoTag = ExtraInfoTag,
                                        ItemName = lText,
                                        ItemPrice = lAmount,
                                        ItemCurrency = posItem.Currency,
                                        DataContext = this,//reference mousedown to mainviewmodel
                                        ItemPriceExVat = posItem.TotalCostExVat,
                                        Vat = posItem.Vat1,
                                        QuantityText = "1",//=count
                                        IsDiscountButtonEnabled = CurrentEmployee != null
                                    };
                                    CalculationPageViewModel._AddedArticlesItem.Add(lControl);
                                    CalculationPageViewModel.AddedArticlesItem = CalculationPageViewModel._AddedArticlesItem;
                                    CalculationPageViewModel.RefreshTotalAmounts();
                                }
                            }
                        }
                    }

                    // The ticket, print and send-to-table controls are shown only when the cart
                    // has lines and an employee is set. An empty cart hides them, while a cart
                    // with lines and no employee leaves them as they were.
                    if (CalculationPageViewModel.AddedArticlesItem.Count > 0)
                    {
                        if (currentEmployee != null)
                        {
                            IsTicketButtonEnabled = true;
                            PrintButtonVisibility = Visibility.Visible;
                            SentTotableButtonVisibility = Visibility.Visible;
                        }
                    }
                    else
                    {
                        IsTicketButtonEnabled = false;
                        PrintButtonVisibility = Visibility.Collapsed;
                        SentTotableButtonVisibility = Visibility.Collapsed;
                    }
                }
                // Runs after any non-null or null item, once the connection check has passed.
                IsMemberIdTextBoxFocused = true;

            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "AddPosItem");
            }
        }

        /// <summary>
        /// Joins the option texts of an AddedArticleTag with commas and no spaces. It returns an
        /// empty string for any other object, for a zero option count or null list, and if anything
        /// throws.
        /// </summary>
        public string IfAddedProductHAveExtraInfo(object ExtraInfoTag)
        {
            try
            {
                string extraInfo = string.Empty;
                // AddedSubItems is the option count recorded when the tag was built; the list
                // itself is what gets joined.
                if (ExtraInfoTag is AddedArticleTag addedArticleTag && addedArticleTag.AddedSubItems > 0
                    && addedArticleTag.AddedSubItemslist != null)
                {
                    ObservableCollection<string> items = new ObservableCollection<string>();
                    foreach (string lItem in addedArticleTag.AddedSubItemslist)
                    {
                        items.Add(lItem);
                    }
                    extraInfo = string.Join(",", items);
                }
                return extraInfo;

            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Opens the balance button's context menu under the button; with no employee logged in the
        /// menu does not open.
        /// </summary>
        public void ClubBalace(object parameter)
        {
            try
            {

                if (CurrentEmployee == null)//if no employee quit
                    return;

                // Placement target and mode are set before IsOpen so the menu appears anchored
                // below the button that was clicked.
                if (parameter is Button btn && btn.ContextMenu != null)
                {
                    btn.ContextMenu.PlacementTarget = btn;
                    btn.ContextMenu.Placement = PlacementMode.Bottom;
                    btn.ContextMenu.IsOpen = true;
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "ClubBalace");
            }
        }

        /// <summary>
        /// Opens a cash balance for the selected point of sale. A balance with no end date blocks a
        /// new one, and the cashier is shown when the open one started. Otherwise the start form
        /// opens, prefilled from the last balance if there is one. Today's figures are refreshed
        /// when that form closes.
        /// </summary>
        public void StartBalance()
        {
            try
            {
                if (!TestConnection.TestSqlConnection())
                    return;
                // The selected point of sale is read through CurrentMainViewModel, so nothing is
                // done without it.
                if (CurrentMainViewModel == null)
                    return;
                if (CurrentEmployee == null)//if no employee quit
                    return;
                CurrentMainViewModel.mLastActionTimeStamp = DateTime.Now;
                DLPos.STBALANCERow lStBalanceRow = null;
                // Rows with no end date are balances that are still open for this point of sale
                // and club; only the first is used.
                DLPos.STBALANCEDataTable lDtStBalance = ConnectedUser.TableAdapters.BalanceTableAdapter.GetDataByNoEndDate(CurrentMainViewModel.SelectedPosPoint.Id, Club.Id);
                if (lDtStBalance.Rows.Count > 0)
                {
                    lStBalanceRow = lDtStBalance.Rows[0] as DLPos.STBALANCERow;
                    MessageFormUserControl mMF = new MessageFormUserControl(Translate("msgNoEndbalance") + ": " + lStBalanceRow.start_date.ToLongDateString() + " " + lStBalanceRow.start_date.ToString("HH:mm"), true, null)
                    {

                        Background = new SolidColorBrush(Colors.Transparent)
                    };
                    var window = CustomPopupWindow.Create(mMF, true);
                    mMF.Tag = window; window.ShowDialog();
                }
                else
                {
                    // The last balance may not exist, such as on a new point of sale, and then the
                    // form receives null.
                    lDtStBalance = ConnectedUser.TableAdapters.BalanceTableAdapter.GetDataByLastBalance(CurrentMainViewModel.SelectedPosPoint.Id, Club.Id);
                    if (lDtStBalance.Rows.Count > 0)
                        lStBalanceRow = lDtStBalance.Rows[0] as DLPos.STBALANCERow;
                    // The true flag opens the form in start mode, unlike EndBalance, which passes
                    // false.
                    CashBalanceFormUserControl mCF = new CashBalanceFormUserControl(true, lStBalanceRow);
                    var window = CustomPopupWindow.Create(mCF, true);
                    mCF.Tag = window;
                    // The handler is attached before ShowDialog, which blocks until the window
                    // closes, so the refresh runs right after the form is dismissed.
                    window.Closed += delegate
                    {
                        this.RefreshToday();
                    };
                    window.ShowDialog();
                }
                IsMemberIdTextBoxFocused = true;

            }
            catch (Exception ex)
            {
                // Hides the blur overlay when an error occurs, so it does not stay over the window
                // after a failed popup.
                BlurOverlayCache.Hide();

                HandleGeneralError(ex, "StartBalance");
            }
        }

        /// <summary>
        /// Closes the open balance: it needs a balance with no end date for the selected point of
        /// sale and club, and otherwise shows a message that none was started. The first open row
        /// is handed to the form in end mode.
        /// </summary>
        public void EndBalance()
        {
            try
            {
                if (!TestConnection.TestSqlConnection())
                    return;
                if (CurrentMainViewModel == null)
                    return;
                if (CurrentEmployee == null)//if no employee quit
                    return;
                CurrentMainViewModel.mLastActionTimeStamp = DateTime.Now;
                var lDtStBalance = ConnectedUser.TableAdapters.BalanceTableAdapter.GetDataByNoEndDate(CurrentMainViewModel.SelectedPosPoint.Id, Club.Id);
                if (lDtStBalance.Rows.Count == 0)
                {
                    MessageFormUserControl mMF = new MessageFormUserControl(Translate("msgNoStartbalance"), true, null)
                    {
                        Background = new SolidColorBrush(Colors.Transparent)
                    };
                    var window = CustomPopupWindow.Create(mMF, true);
                    mMF.Tag = window; window.ShowDialog();
                }
                else
                {
                    DLPos.STBALANCERow lStBalanceRow = lDtStBalance.Rows[0] as DLPos.STBALANCERow;
                    CashBalanceFormUserControl mCF = new CashBalanceFormUserControl(false, lStBalanceRow)
                    {
                        Background = new SolidColorBrush(Colors.Transparent)
                    };
                    var window = CustomPopupWindow.Create(mCF, true);
                    mCF.Tag = window;
                    window.ShowDialog();
                }
                IsMemberIdTextBoxFocused = true;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "EndBalance");
            }
        }
        /// <summary>
        /// Opens the cash in/out menu under its button, in the same way as ClubBalace, and only
        /// with an employee logged in.
        /// </summary>
        private void CaseInOut(object parameter)
        {
            try
            {
                if (CurrentEmployee == null)//if no employee quit
                    return;

                if (parameter is Button btn && btn.ContextMenu != null)
                {
                    btn.ContextMenu.PlacementTarget = btn;
                    btn.ContextMenu.Placement = PlacementMode.Bottom;
                    btn.ContextMenu.IsOpen = true;
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "CaseInOut");
            }
        }

        /// <summary>
        /// Opens the money-in form in a popup. The form is kept in mFree so other members of the
        /// class can reach it after ShowPopUp.
        /// </summary>
        public void CaseIn()
        {
            try
            {
                if (!TestConnection.TestSqlConnection())
                    return;
                if (CurrentEmployee == null)//if no employee quit
                    return;
                // The two flags are true,false here and false,true in CaseOut; that order tells
                // the shared form which direction it handles.
                mFree = new FreeFormUserControl(Translate("lblMoneyInDrawer"), true, false)
                {
                    Background = new SolidColorBrush(Colors.Transparent)
                };
                ShowPopUp(Translate("lblMoneyIn"), mFree, true, true, null);
                IsMemberIdTextBoxFocused = true;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "CaseIn");
            }
        }

        public void CaseOut()
        {
            try
            {
                if (!TestConnection.TestSqlConnection())
                    return;
                if (CurrentEmployee == null)//if no employee quit
                    return;
                // Same form as CaseIn with the flags swapped for money taken out of the drawer.
                mFree = new FreeFormUserControl(Translate("lblMoneyOutDrawer"), false, true)
                {
                    Background = new SolidColorBrush(Colors.Transparent)
                };
                ShowPopUp(Translate("lblMoneyOut"), mFree, true, true, null);
                IsMemberIdTextBoxFocused = true;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "CaseOut");
            }
        }

        /// <summary>
        /// Opens the gift card menu under its button, only with an employee logged in.
        /// </summary>
        private void Giftcard(object parameter)
        {
            try
            {
                if (CurrentEmployee == null)//if no employee quit
                    return;

                if (parameter is Button btn && btn.ContextMenu != null)
                {
                    btn.ContextMenu.PlacementTarget = btn;
                    btn.ContextMenu.Placement = PlacementMode.Bottom;
                    btn.ContextMenu.IsOpen = true;
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "Giftcard");
            }

        }

        /// <summary>
        /// Opens the coupon form modally for the current member. It needs both an employee and a
        /// loaded member, and stops dispatcherTimer before the dialog.
        /// </summary>
        public void AddGiftCard()
        {
            try
            {
                if (!TestConnection.TestSqlConnection())
                    return;
                // The activity time stamp is updated even when the checks below then end the call.
                mLastActionTimeStamp = DateTime.Now;
                if (CurrentEmployee == null || mMember == null)//if no employee  x- and no member x- quit
                    return;
                dispatcherTimer.Stop();
                CouponFormUserControl cfuc = new CouponFormUserControl()
                {
                    Background = new SolidColorBrush(Colors.Transparent)
                };
                var window = CustomPopupWindow.Create(cfuc, true);
                cfuc.Tag = window;
                window.ShowDialog();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "AddGiftCard");
            }
        }

        /// <summary>
        /// Opens the coupon-use form without the connection or employee checks used elsewhere. The
        /// form is kept in lCouponUseFormUserControl and also passed as ShowPopUp's last argument.
        /// </summary>
        public void UseGiftcard()
        {
            try
            {
                lCouponUseFormUserControl = new CouponUseFormUserControl()
                {
                    Background = new SolidColorBrush(Colors.Transparent)
                };
                ShowPopUp(Translate("lblusecoupon"), lCouponUseFormUserControl, true, true, lCouponUseFormUserControl);

            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "UseGiftcard");
            }
        }

        /// <summary>
        /// After a yes/no confirmation, moves every cart line onto the bar table for the current
        /// member under one ticket sequence number. It takes stock off for real items, then clears
        /// the cart and resets the member. SetCountTables runs at the end whether the cashier
        /// confirmed or not. Being async void, it catches errors itself and always clears Loading.
        /// </summary>
        private async void SendToTable()
        {
            try
            {
                if (!TestConnection.TestSqlConnection())
                    return;
                if (CurrentEmployee == null)//if no employee quit
                    return;

                if (CurrentMainViewModel == null)
                    return;

                if (CurrentMainViewModel.mMember == null)
                    return;

                // The member's full name is formatted into the confirmation text; false makes it a
                // question with OK and cancel choices.
                MessageFormUserControl mMF = new MessageFormUserControl(
                           string.Format(Translate("msgAddToTable"), CurrentMainViewModel.mMember.FullName), false, null)
                {
                    Background = new SolidColorBrush(Colors.Transparent)
                };
                var window = CustomPopupWindow.Create(mMF, true);
                mMF.Tag = window;
                window.ShowDialog();
                // Loading is switched on only after the modal dialog returns, so it covers the
                // send work, and the finally block switches it off on every exit.
                Loading = true;


                if (mMF != null)
                {
                    // Only an OK click sends anything; closing or cancelling falls through to the
                    // recount.
                    if (mMF.DataContext is MessageFormUserControlViewModel model && model.IsOkayButtonClicked)
                    {
                        // Table 1 is the bar table, and one ticket sequence number is taken for
                        // the whole cart so all its rows share it.
                        PosTable lTable = ConnectedUser.PosTables.FindById(1);
                        int lTicketNoSequence = lTable.GetNextTicketSequenceNo();

                        foreach (AddedPosItemCustomControl lRow in CalculationPageViewModel.AddedArticlesItem)
                        {
                            // A line without ItemInfo ends the whole method: lines written before
                            // it stay on the table, the cart is not cleared, and the recount is
                            // skipped.
                            if (lRow.ItemInfo == null)
                            {
                                return;
                            }

                            int lItemId = lRow.ItemId;
                            int lQuantity = int.Parse(lRow.QuantityText);
                            string lName = lRow.ItemName;
                            int lMemberId = mMember.MemberId;
                            decimal lVat = lRow.Vat;
                            int lRevenueId = lRow.RevenueId;
                            string lExtraInfo = lRow.ExtraInfoTag;
                            decimal? lReduction = null;
                            decimal parsedValue;
                            // The discount is turned into a string and parsed back; if that fails,
                            // the row has no reduction.
                            if (decimal.TryParse(lRow.Discount.ToString(), out parsedValue))
                            {
                                lReduction = parsedValue;
                            }


                            // A name holding a line break is split: "Cola\r\nNo ice" becomes the
                            // name "Cola" and the extra info "No ice", replacing the joined option
                            // text.
                            if (lName.Contains("\r\n"))
                            {
                                int lExtraIndex = lName.IndexOf("\r\n");
                                lExtraInfo = lName.Substring(lExtraIndex).Trim();
                                lName = lName.Substring(0, lExtraIndex).Trim();
                            }
                            PosItem lPosItem = null;
                            if (lItemId > 0)
                            {
                                lPosItem = lRow.ItemInfo;
                            }
                            // Only items with a positive id have a PosItem, so only they carry a
                            // printer; other lines get an empty printer.
                            string lPrinter = lPosItem != null ? lPosItem.Printer : string.Empty;
                            // Uses the item's default popup text unless the item asks for a
                            // choice, and a non-empty choice then replaces it.
                            string lPopup = lRow.ItemInfo != null ? lRow.ItemInfo.PopupDefault.Trim() : string.Empty;
                            // Awaits the choice for each line in turn, so a cart with several
                            // popup items asks one after another before each line is written.
                            if (lRow.ItemInfo.Popup)
                            {
                                string lSelectedItem = await ShowPopupAndWaitAsync(lPosItem, lRow.ItemInfo.PopupDefault.Trim());
                                if (!string.IsNullOrEmpty(lSelectedItem))
                                {
                                    lPopup = lSelectedItem;
                                }
                            }
                            // The stored amount is the line total: 3 units at 2.50 are written as
                            // 7.50, together with the shared ticket number and the parsed
                            // reduction.
                            lTable.AddItem(lItemId, lName, lQuantity, lRow.ItemPrice * lQuantity, lMemberId, CurrentEmployee.FullName, lVat, lRevenueId, lPopup, lExtraInfo, Club.Id, null, lTicketNoSequence, lPrinter, lReduction);
                            // Stock is taken off and the table view reloaded only for real items;
                            // other lines are written to the table without touching stock.
                            if (lItemId > 0)
                            {
                                lPosItem.SubstractStock(lQuantity, Club.Id);
                                MainTableViewModel?.RefreshFromDB(lItemId);
                            }
                            this.SentTotableButtonVisibility = Visibility.Collapsed;
                            lPosItem = null;
                        }

                        // The count is read before the cart is cleared so the message shows how
                        // many lines were sent; then the member goes back to the default.
                        if (MainTableViewModel != null)
                        {

                            MainTableViewModel.ShowTableMemberIdLayout();
                            SetInformation(Translate("lblBaraddedtoTable",
                              CalculationPageViewModel.AddedArticlesItem.Count.ToString(), mMember.FullName, "")
                               + " [" + DateTime.Now.ToShortTimeString() + "]", BaseViewModel.MessageType.Information, true);
                            CalculationPageViewModel.AddedArticlesItem.Clear();
                            this.RemoveSelectedArticleButtonVisibility = Visibility.Collapsed;
                            this.SentTotableButtonVisibility = Visibility.Collapsed;
                            this.SetMemberDefault();
                            CalculationPageViewModel.RefreshTotalAmounts();

                        }
                        // Clears the cart and totals again, so they are emptied even when there is
                        // no table view model.
                        if (CalculationPageViewModel.AddedArticlesItem != null)
                        {
                            CalculationPageViewModel.AddedArticlesItem.Clear();
                            this.SentTotableButtonVisibility = Visibility.Collapsed;
                            this.RemoveSelectedArticleButtonVisibility = Visibility.Collapsed;
                            CalculationPageViewModel.RefreshTotalAmounts();
                        }
                    }
                }
                // Reloads the table rows and recounts open tabs, including when the cashier
                // cancelled.
                this.SetCountTables();

            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "SendToTable");
            }
            finally
            {
                // Runs on every exit, including the early return for a line without ItemInfo.
                Loading = false;
            }
        }

    }
}
