/*
 * View model for a two-tab bar screen. Tab 1 lists today's POS lines for this client's POS point,
 * and tab 2 lists table orders. The constructor loads both collections. SetAccessibility then
 * decides which grid or "no data" message each tab shows. Filters come from either the filter
 * popup (employee and payment lists guarded by layoutLoading) or context menus; they narrow
 * Todaysdata, and SetTotal recomputes the shown total after each change. The raw query result kept
 * in `data` feeds the printed day-state ticket, whatever filter is shown. UndoSelectedItems
 * reverses the selected today line through the main view model or the data adapters.
 */
using Club_BarTender_Wpf.Customs;
using Club_BarTender_Wpf.Views;
using Club_BarTender_Wpf.Views.Tables;
using Drabezo.TorveNo.BusinessLayer;
using static Drabezo.TorveNo.DataLayer.DLMember;
using static Drabezo.TorveNo.DataLayer.DLPos;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BalanceTableAdapter = Drabezo.TorveNo.DataLayer.DLPosTableAdapters.STBALANCETableAdapter;

namespace Club_BarTender_Wpf.ViewsModel.Tables
{
  public class TableOrderViewmodel : BaseViewModel
  {
    /// <summary>
    /// Number of filters in use, 0 to 2, as counted by SetAppliedFilterCount; drives the badge.
    /// </summary>
    private int _AppliedFilterCount;
    private int _NumberOfOrders;
    private Visibility _NumberOfOrderVisibility = Visibility.Collapsed;
    private Visibility _BadgeVisibility = Visibility.Collapsed;
    private Visibility _btnFilterVisibility;
    private PrintDocument PrintTicket;
    private bool _IsFilterPopupOpen;
    private ObservableCollection<string> _EmployeeList;
    private string _SelectedEmployeeFilter;
    private ObservableCollection<string> _PaymentMethodList;
    private string _SelectedPaymentFilter;
    private ObservableCollection<Models.TodayOrder> _Todaysdata;
    private Visibility _TodayDataGridVisibility;
    private Visibility _TodayDataNotFoundMessageVisibility;
    private int _TodaySelectedIndex;
    /// <summary>
    /// Starts as an empty collection, so bindings see a list before SetOrdersData replaces it.
    /// </summary>
    private ObservableCollection<Order> _Ordersdata = new ObservableCollection<Order>();
    private int _OrderSelectedIndex;
    private Visibility _OrderDataGridVisibility;
    private Visibility _OrderDataNotFoundMessageVisibility;
    /// <summary>
    /// Tab index 1 is today's lines and 2 is table orders; the default shows today's lines first.
    /// </summary>
    private int _SelectedTab = 1;
    private bool _IsCurrentFilterPayment = false;
    /// <summary>
    /// Formatted sum of the visible today lines, set only through SetTotal.
    /// </summary>
    private string _Total = string.Empty;
    /// <summary>
    /// Unfiltered query result of the last SetTodayData call. FilterTodayData reloads it too, so
    /// printing sees every row of the day, not just the filtered view.
    /// </summary>
    STMEMBERPOSDataTable data;
    #region properties

    public int AppliedFilterCount
    {
      get
      {
        return _AppliedFilterCount;
      }
      set
      {
        _AppliedFilterCount = value;
        // The badge is hidden exactly when no filter is applied.
        BadgeVisibility = value == 0 ? Visibility.Collapsed : Visibility.Visible;
        OnPropertyChanged("AppliedFilterCount");
      }
    }

    public int NumberOfOrders
    {
      get
      {
        return _NumberOfOrders;
      }
      set
      {
        _NumberOfOrders = value;
        // The order-count indicator is hidden when there are no orders.
        NumberOfOrderVisibility = value == 0 ? Visibility.Collapsed : Visibility.Visible;
        OnPropertyChanged("NumberOfOrders");
      }
    }

    public Visibility NumberOfOrderVisibility
    {
      get
      {
        return _NumberOfOrderVisibility;
      }
      set
      {
        _NumberOfOrderVisibility = value;
        OnPropertyChanged("NumberOfOrderVisibility");
      }
    }

    public Visibility BadgeVisibility
    {
      get
      {
        return _BadgeVisibility;
      }
      set
      {
        _BadgeVisibility = value;
        OnPropertyChanged("BadgeVisibility");
      }
    }

    public Visibility btnFilterVisibility
    {
      get
      {
        return _btnFilterVisibility;
      }
      set
      {
        _btnFilterVisibility = value;
        OnPropertyChanged("btnFilterVisibility");
      }
    }

    public bool IsFilterPopupOpen
    {
      get
      {
        return _IsFilterPopupOpen;
      }
      set
      {
        _IsFilterPopupOpen = value;
        OnPropertyChanged("IsFilterPopupOpen");
      }
    }

    public ObservableCollection<string> EmployeeList
    {
      get
      {
        return _EmployeeList;
      }
      set
      {
        _EmployeeList = value;
        OnPropertyChanged("EmployeeList");
      }
    }

    public string SelectedEmployeeFilter
    {
      get
      {
        return _SelectedEmployeeFilter;
      }
      set
      {
        _SelectedEmployeeFilter = value;
        // Skips refiltering while BtnFilterClickCommand rebuilds the lists (layoutLoading) and
        // when the binding clears the value to null.
        if (value != null && !layoutLoading)
        {
          FilterTodayData();
          // Flips the popup state; a choice made while the popup is open therefore closes it.
          IsFilterPopupOpen = !IsFilterPopupOpen;
        }
        OnPropertyChanged("SelectedEmployeeFilter");
      }
    }

    public ObservableCollection<string> PaymentMethodList
    {
      get
      {
        return _PaymentMethodList;
      }
      set
      {
        _PaymentMethodList = value;
        OnPropertyChanged("PaymentMethodList");
      }
    }

    public string SelectedPaymentFilter
    {
      get
      {
        return _SelectedPaymentFilter;
      }
      set
      {
        _SelectedPaymentFilter = value;
        // Same guard as the employee filter: no refilter during list rebuild or on a null value.
        if (value != null && !layoutLoading)
        {
          FilterTodayData();
          // Closes the popup after a choice, as the employee setter does.
          IsFilterPopupOpen = !IsFilterPopupOpen;
        }
        OnPropertyChanged("SelectedPaymentFilter");
      }
    }

    public ObservableCollection<Models.TodayOrder> Todaysdata
    {
      get
      {
        return _Todaysdata;
      }
      set
      {
        _Todaysdata = value;
        OnPropertyChanged("Todaysdata");
      }
    }
    public Visibility TodayDataGridVisibility
    {
      get
      {
        return _TodayDataGridVisibility;
      }
      set
      {
        _TodayDataGridVisibility = value;
        OnPropertyChanged("TodayDataGridVisibility");
      }
    }

    public Visibility TodayDataNotFoundMessageVisibility
    {
      get
      {
        return _TodayDataNotFoundMessageVisibility;
      }
      set
      {
        _TodayDataNotFoundMessageVisibility = value;
        OnPropertyChanged("TodayDataNotFoundMessageVisibility");
      }
    }
    public int TodaySelectedIndex
    {
      get
      {
        return _TodaySelectedIndex;
      }
      set
      {
        _TodaySelectedIndex = value;
        OnPropertyChanged("TodaySelectedIndex");
      }
    }
    public ObservableCollection<Order> Ordersdata
    {
      get
      {
        return _Ordersdata;
      }
      set
      {
        _Ordersdata = value;
        OnPropertyChanged("Ordersdata");
      }
    }

    public int OrderSelectedIndex
    {
      get
      {
        return _OrderSelectedIndex;
      }
      set
      {
        _OrderSelectedIndex = value;
        OnPropertyChanged("OrderSelectedIndex");
      }
    }
    public Visibility OrderDataGridVisibility
    {
      get
      {
        return _OrderDataGridVisibility;
      }
      set
      {
        _OrderDataGridVisibility = value;
        OnPropertyChanged("OrderDataGridVisibility");
      }
    }

    public Visibility OrderDataNotFoundMessageVisibility
    {
      get
      {
        return _OrderDataNotFoundMessageVisibility;
      }
      set
      {
        _OrderDataNotFoundMessageVisibility = value;
        OnPropertyChanged("OrderDataNotFoundMessageVisibility");
      }
    }
    public int SelectedTab
    {
      get
      {
        return _SelectedTab;
      }
      set
      {
        _SelectedTab = value;
        // The filter button applies only to today's lines, so it is shown on tab 1 alone.
        btnFilterVisibility = SelectedTab == 1 ? Visibility.Visible : Visibility.Collapsed;
        // Switching tabs recomputes which grid or empty message is visible.
        SetAccessibility(value);
        OnPropertyChanged("SelectedTab");
      }
    }

    public bool IsCurrentFilterPayment
    {
      get
      {
        return _IsCurrentFilterPayment;
      }
      set
      {
        _IsCurrentFilterPayment = value;
        OnPropertyChanged("IsCurrentFilterPayment");
      }
    }

    public string Total
    {
      get
      {
        return _Total;
      }
      set
      {
        _Total = value;
        OnPropertyChanged("Total");
      }
    }
    #endregion
    /// <summary>
    /// The print handler is attached once here, so every PrintDayState call reuses it. Orders load
    /// before today's lines. SetOrdersData's SetAccessibility call therefore runs while Todaysdata
    /// is still null, and SetTodayData then corrects the visibility for tab 1.
    /// </summary>
    public TableOrderViewmodel()
    {
      PrintTicket = new PrintDocument();
      PrintTicket.PrintPage += new PrintPageEventHandler(PrintTicket_PrintPage);
      SetOrdersData();
      SetTodayData();
    }
    public void SetOrdersData()
    {
      try
      {
        // Orders come from the business-layer Orders class for the connected user and this club;
        // its Items become the tab 2 rows.
        Orders orders = new Orders(ConnectedUser, Club.Id, 24, "TABLEBOOKER");

        var datalist = orders.Items;

        Ordersdata = new ObservableCollection<Order>(datalist);

        // Ordersdata was just built from the items, so only the count matters here; an empty item
        // list gives 0 and hides the count indicator.
        if (Ordersdata != null && Ordersdata.Count > 0)
        {
          NumberOfOrders = Ordersdata.Count;
        }
        else
        {
          NumberOfOrders = 0;
        }
        // Refreshes visibility in case tab 2 is the active tab.
        SetAccessibility(SelectedTab);
      }
      catch (Exception exception)
      {
        // Any failure, including the business-layer query, is reported through HandleGeneralError,
        // and the previous collection stays bound.
        HandleGeneralError(exception, "SetOrdersData");
      }
    }
    /// <summary>
    /// Queries today's POS lines and maps each row to a display model. It then selects the first
    /// row, recomputes the total and updates visibility. FilterTodayData and the "no filter" menu
    /// choice call it again to reload from the database.
    /// </summary>
    public void SetTodayData()
    {
      try
      {
        List<FilterKeyValueOperator> Filter = new List<FilterKeyValueOperator>();
         
        // Restricts the query to this club, lines created today and the POS point configured for
        // this client; the search mode covers sales, credit and cash in/out lines.
        Filter.Add(new FilterKeyValueOperator("OWNERID", Club.Id, FilterOperatorType.Equals));
        Filter.Add(new FilterKeyValueOperator("CREATEDONFROM", DateTime.Today, FilterOperatorType.Equals));
        Filter.Add(new FilterKeyValueOperator("POSPOINTID", ClubLogon.ClientSettings.PosPointId, FilterOperatorType.Equals));
        data = (STMEMBERPOSDataTable)new MemberPaymentFactory(ConnectedUser).GetDataByQuery(SearchPosMode.SalesAndCreditAndCashInOut, Filter);

        Todaysdata = new ObservableCollection<Models.TodayOrder>();
        // Null columns become empty strings, and a null amount becomes 0. Amount keeps the
        // currency-formatted text for display and for the regex in UndoSelectedItems; amount keeps
        // the raw decimal that SetTotal sums.
        foreach (STMEMBERPOSRow lRow in data)
        { 
          Models.TodayOrder row = new Models.TodayOrder
          {
            CreatedOn = !lRow.Iscreated_onNull() ? lRow.created_on.ToString("HH:mm:ss") : string.Empty,
            Quantity = Convert.ToString(lRow.quantity),
            ItemName = !lRow.Isitem_nameNull() ? lRow.item_name : string.Empty,
            Amount = !lRow.IsamountNull() ? ConnectedUser.RoundMoneyCurrency(lRow.amount) : string.Empty,
            amount = !lRow.IsamountNull() ? lRow.amount : 0,
            MemberId = !lRow.Ismember_idNull() ? lRow.member_id.ToString() : string.Empty,
            paymentMethod = !lRow.Ispay_idNull() ? GetPaymentDesiptionByPaymentId(lRow.pay_id) : string.Empty,
            CreatedBy = !lRow.Iscreated_byNull() ? lRow.created_by : string.Empty,
            SequenceNo = Convert.ToString(lRow.pos_sequence_id),
            ItemId = Convert.ToString(lRow.item_id),
            Creditsequenceno = !lRow.Iscredit_sequence_noNull() ? lRow.credit_sequence_no.ToString() : string.Empty,
            pos_point_id = !lRow.Ispos_point_idNull() ? lRow.pos_point_id.ToString() : string.Empty
          };
          Todaysdata.Add(row);
        }
        // Undo is possible only when there is at least one line to select.
        CurrentMainViewModel.IsUnoButtonEnabled = Todaysdata.Count > 0;
        // Index 0 is set even on an empty list; UndoSelectedItems guards by count before it
        // indexes.
        TodaySelectedIndex = 0;
        SetTotal();
        SetAccessibility(SelectedTab);
      }
      catch (Exception exception)
      {
        HandleGeneralError(exception, "SetTodayData");
      }
    }
    #region Filter
    /// <summary>
    /// Filtering starts from a fresh database load, so it never narrows an already-filtered list.
    /// Each filter is skipped when its selection equals the translated "no filter" text. Example:
    /// employee "A" with payment "Cash" keeps only rows created by A and paid by Cash. With
    /// employee "A" and no payment filter, it keeps every row by A.
    /// </summary>
    private void FilterTodayData()
    {
      try
      {
        SetTodayData();
        IEnumerable<Models.TodayOrder> Todaydata = Todaysdata;
        if (SelectedEmployeeFilter != Translate("btnNoFilter"))
        {
          Todaydata = Todaydata.Where(x => x.CreatedBy == SelectedEmployeeFilter).ToList();
        }
        if (SelectedPaymentFilter != Translate("btnNoFilter"))
        {
          Todaydata = Todaydata.Where(x => x.paymentMethod == SelectedPaymentFilter).ToList();
        }
        // A new collection replaces the old one so the grid rebinds to the filtered rows.
        Todaysdata = new ObservableCollection<Models.TodayOrder>(Todaydata);
        SetTotal();
        // The badge count comes from the same two selections used above.
        SetAppliedFilterCount();
      }
      catch (Exception exception)
      {
        HandleGeneralError(exception, "FilterTodayData");
      }
    }
    #region Total
    /// <summary>
    /// Sums the raw amount of each visible today line and formats it with the user's currency
    /// rounding; an empty or null list yields a formatted 0.
    /// </summary>
    private void SetTotal()
    {
      try
      {
        decimal total = 0;
        if (Todaysdata != null && Todaysdata.Count>0)
        {
          total = Todaysdata.Sum(lRow => lRow.amount);
        }
       Total = ConnectedUser.RoundMoneyCurrency(total);
      }
      catch (Exception exception)
      {
        HandleGeneralError(exception, "SetTotal");
      }
    }
    #endregion
    #endregion
    #region Printing

    /// <summary>
    /// Draws the one-page day-state ticket. It shows the logo, club and POS point header, item
    /// lines grouped by item with VAT, totals, a subtotal per payment method, the day's cash-drawer
    /// balance records, money in/out, cash balance, and the date with the employee. `y` is the
    /// running vertical position; each block advances it before drawing.
    /// </summary>
    void PrintTicket_PrintPage(object sender, PrintPageEventArgs ev)
    {
      int y = 0;
      int ColValue1 = ev.MarginBounds.Left;
      int ColValue2 = ev.MarginBounds.Top;
      Rectangle _tmpRec;
      StringFormat rightAlignFormat = new StringFormat { Alignment = StringAlignment.Far };
      decimal SubAmount = 0;
      decimal VatAmount = 0;
      int Quantity = 0;

      try
      {
        // The logo is optional; without the file the ticket starts with the club name.
        string path = ClientFolders.Content("logo_ticket.bmp");
        if (File.Exists(path))
        {
          Bitmap bmp = new Bitmap(path);
          if (bmp != null)
          {
            _tmpRec = new Rectangle(5, 5, 50, 50);
            ev.Graphics.DrawImage(bmp, _tmpRec);
            bmp.Dispose();
          }
        }

        y = 24;
        Brush blackBrush = Brushes.Black;

        ev.Graphics.DrawString(Club.Description, app.FontTahoma12Bold, Brushes.Black, 60, y);
        y += 32;
        ev.Graphics.DrawString(Translate("lblDaystate") + " " + CurrentMainViewModel.SelectedPosPoint.Description, app.FontTahoma8Regular, blackBrush, 5, y);
        ev.Graphics.DrawString(Translate("lblvat"), app.FontTahoma8Regular, blackBrush, 235, y + 14, rightAlignFormat);
        ev.Graphics.DrawString(Translate("lblamount"), app.FontTahoma8Regular, blackBrush, 180, y + 14, rightAlignFormat);
        y += 28;
        ev.Graphics.DrawLine(System.Drawing.Pens.Red, 5, y + 5, 300, y + 5);
        // Accumulates the amounts of lines whose credit sequence number is -2; this becomes the
        // money in/out figure and the base of the cash balance.
        decimal payin = 0;
        // Scratch table that merges the day's rows per item; it is never saved.
        STMEMBERPOSDataTable pData = new STMEMBERPOSDataTable();
        foreach (STMEMBERPOSRow lRow in data)
        {
          if (!lRow.Iscredit_sequence_noNull() && lRow.credit_sequence_no == -2)
          {
            payin += lRow.amount;
          }
          string itemName = lRow.Isitem_nameNull() ? string.Empty : lRow.item_name;
          // Looks for an existing merged row with the same item id and name. Merged rows always
          // have pay_id set (null becomes 0 below), so the pay_id test always passes for them. A
          // match adds amount and quantity into it.
          STMEMBERPOSRow srow = pData.FirstOrDefault(row => row.item_id == lRow.item_id && !row.Ispay_idNull() && row.item_name == itemName);
          if (srow != null)
          {
            srow.amount += lRow.amount;
            srow.quantity += lRow.quantity;
          }
          else
          {
            STMEMBERPOSRow row = pData.NewSTMEMBERPOSRow();
            row.item_id = lRow.item_id;
            row.amount = lRow.amount;
            // Names are cut to 50 characters before storage in the merged row.
            row.item_name = itemName.Length > 50 ? itemName.Substring(0, 50) : itemName;
            row.quantity = lRow.quantity;
            row.pos_point_id = lRow.pos_point_id;
            row.pos_sequence_id = lRow.pos_sequence_id;
            row.revenue_id = lRow.revenue_id;
            row.revenue = true;
            row.extra_info = "";
            row.full_name = "";
            row.owner_id = 1;
            row.bill_id = 0;
            // A missing payment id becomes 0, which keeps the row out of the printed item lines
            // below.
            row.pay_id = lRow.Ispay_idNull() ? 0 : lRow.pay_id;
            row.vat = lRow.vat;
            pData.Rows.Add(row);
          }
        }
        foreach (STMEMBERPOSRow lRow in pData)
        {
          // Only merged rows with a payment id above 0 are printed and counted in the totals.
          if (lRow.pay_id > 0)
          {
            y += 20;
            ev.Graphics.DrawString(lRow.quantity.ToString(), app.FontTahoma8Regular, blackBrush, 30, y, new StringFormat(StringFormatFlags.DirectionRightToLeft));
            ev.Graphics.DrawString(lRow.item_name, app.FontTahoma8Regular, blackBrush, new Rectangle(30, y, 100, y));
            ev.Graphics.DrawString(Math.Round(lRow.amount, 2).ToString(), app.FontTahoma8Regular, blackBrush, 180, y, rightAlignFormat);
            // VAT is taken out of the VAT-inclusive amount: amount × vat / (100 + vat), rounded to
            // 2 places. Example: 121.00 at 21 gives 121 × 21 / 121 = 21.00.
            decimal Tvat = Math.Round(lRow.amount * lRow.vat / (100 + lRow.vat), 2);
            VatAmount += Tvat;
            ev.Graphics.DrawString(Tvat.ToString(), app.FontTahoma8Regular, blackBrush, 235, y, rightAlignFormat);
            SubAmount += lRow.amount;
            Quantity += lRow.quantity;
          }
        }
        y += 30;
        ev.Graphics.DrawString(Quantity.ToString(), app.FontTahoma8Regular, blackBrush, 30, y, new StringFormat(StringFormatFlags.DirectionRightToLeft));
        ev.Graphics.DrawString(Translate("lblTotal"), app.FontTahoma8Regular, blackBrush, 30, y);
        ev.Graphics.DrawString(ConnectedUser.RoundMoneyCurrency(SubAmount), app.FontTahoma8Regular, blackBrush, 180, y, rightAlignFormat);
        y += 30;
        ev.Graphics.DrawString(Translate("lblVat"), app.FontTahoma8Regular, blackBrush, 30, y);
        ev.Graphics.DrawString(ConnectedUser.RoundMoneyCurrency(VatAmount), app.FontTahoma8Regular, blackBrush, 180, y, rightAlignFormat);

        // Cash balance starts from money in/out and grows by every line paid with a method that
        // opens the drawer.
        decimal CashBalance = payin;
        foreach (PayMethod payMethod in ConnectedUser.PayMethods)
        {
          SubAmount = 0;
          // SubAmount is reset per method, and only methods usable at this club and in the bar get
          // a line. It is summed over the unmerged rows of the selected POS point only.
          if (payMethod.HasClubAccess(Club.Id) && payMethod.UsedInBar)
          {
            foreach (STMEMBERPOSRow lRow in data)
            {
              if(!lRow.Ispay_idNull() && lRow.pay_id == payMethod.Id && lRow.pos_point_id == CurrentMainViewModel.SelectedPosPoint.Id)
              {
                SubAmount += lRow.amount;
                if (payMethod.OpenDrawer)
                  CashBalance += lRow.amount;
              }
            }
            y += 20;
            ev.Graphics.DrawString(payMethod.Description, app.FontTahoma8Regular, blackBrush, 30, y, new StringFormat());
            ev.Graphics.DrawString(ConnectedUser.RoundMoneyCurrency(SubAmount), app.FontTahoma8Regular, blackBrush, 180, y, rightAlignFormat);
          }
        }
        // Reads the balance records from today 00:00 up to tomorrow for the selected POS point and
        // club.
        BalanceTableAdapter BalanceTableAdapter = ConnectedUser.TableAdapters.BalanceTableAdapter;
        BalanceTableAdapter.UseDatum = false;
        STBALANCEDataTable lTable = ConnectedUser.TableAdapters.BalanceTableAdapter.GetDataByStartDate(DateTime.Today, DateTime.Today.AddDays(1), CurrentMainViewModel.SelectedPosPoint.Id, Club.Id);
        StringFormat shorten = new StringFormat(StringFormatFlags.NoWrap);
        if (lTable.Rows.Count > 0)
        {
          foreach (STBALANCERow lRow in lTable)
          {
            y += 30;
            _tmpRec = new Rectangle(5, y, 125, 100);
            ev.Graphics.DrawString(Translate("lblstartbalance") + " " + lRow.start_date.ToString("d-M H:mm"), app.FontTahoma8Regular, blackBrush, _tmpRec, rightAlignFormat);
            ev.Graphics.DrawString(Math.Round(lRow.start_amount, 2).ToString(), app.FontTahoma8Regular, blackBrush, 180, y, rightAlignFormat);
            y += 20;
            _tmpRec = new Rectangle(5, y, 200, 100);
            ev.Graphics.DrawString("[" + lRow.start_created_by + "]", app.FontTahoma8Regular, blackBrush, _tmpRec, shorten);
            // The end block is printed only once a balance has an end amount, that is, once it has
            // been closed.
            if (!lRow.Isend_amountNull())
            {
              y += 20;
              _tmpRec = new Rectangle(5, y, 125, 100);
              ev.Graphics.DrawString(Translate("lblendbalance") + " " + lRow.end_date.ToString("d-M H:mm"), app.FontTahoma8Regular, blackBrush, _tmpRec, shorten);
              ev.Graphics.DrawString(Math.Round(lRow.end_amount, 2).ToString(), app.FontTahoma8Regular, blackBrush, 180, y, rightAlignFormat);
              y += 20;
              _tmpRec = new Rectangle(5, y, 200, 100);
              ev.Graphics.DrawString("[" + lRow.end_created_by + "]", app.FontTahoma8Regular, blackBrush, _tmpRec, shorten);
            }
          }
        }

        y += 30;
        _tmpRec = new Rectangle(5, y, 125, 100);
        ev.Graphics.DrawString(Translate("lblMoneyInOut"), app.FontTahoma8Bold, blackBrush, _tmpRec, shorten);
        ev.Graphics.DrawString(ConnectedUser.RoundMoneyCurrency(payin), app.FontTahoma8Bold, blackBrush, 180, y, rightAlignFormat);
        y += 20;
        _tmpRec = new Rectangle(5, y, 125, 100);
        ev.Graphics.DrawString(Translate("lblCashBalance"), app.FontTahoma8Bold, blackBrush, _tmpRec, shorten);
        ev.Graphics.DrawString(ConnectedUser.RoundMoneyCurrency(CashBalance), app.FontTahoma8Bold, blackBrush, 180, y, rightAlignFormat);

        y += 30;
        // The footer shows today's date with the current time.
        ev.Graphics.DrawString(Translate("lbldate") + " " + DateTime.Today.ToShortDateString() + " " + DateTime.Now.ToShortTimeString(), app.FontTahoma8Regular, blackBrush, 5, y);
        if (CurrentEmployee != null)
        {
          y += 20;
          ev.Graphics.DrawString(CurrentEmployee.FullName, app.FontTahoma8Regular, blackBrush, 5, y);
        }
        // The format is disposed only after its last use on this page.
        rightAlignFormat.Dispose();
      }
      catch (Exception exception)
      {
        HandleGeneralError(exception, "PrintTicket_PrintPage");
      }
    }
    /// <summary>
    /// Sets the printer from client settings before printing. Print raises PrintPage, and since
    /// HasMorePages is never set, it prints one page. The main view model's last-action timestamp
    /// is then refreshed.
    /// </summary>
    public void PrintDayState()
    {
      try
      {
        PrintTicket.PrinterSettings.PrinterName = ClubLogon.ClientSettings.BarTicketPrinter;
        PrintTicket.Print();
       CurrentMainViewModel.mLastActionTimeStamp = DateTime.Now;
      }
      catch (Exception exception)
      {
        HandleGeneralError(exception, "PrintDayState");
      }

    }
    #endregion

    #region setAccessibility and undo setAccessibility
    /// <summary>
    /// Exactly one of the four grids and messages is visible for tab 1 or 2, chosen by whether that
    /// tab's collection has rows. Any other index changes nothing.
    /// </summary>
    public void SetAccessibility(int selectedTabIndex)
    {
      try
      {
        if (selectedTabIndex == 1)
        {
          if (Todaysdata != null && Todaysdata.Count > 0)
          {
            TodayDataGridVisibility = Visibility.Visible;
            TodayDataNotFoundMessageVisibility = Visibility.Collapsed;
            OrderDataGridVisibility = Visibility.Collapsed;
            OrderDataNotFoundMessageVisibility = Visibility.Collapsed;
          }
          else
          {
            TodayDataGridVisibility = Visibility.Collapsed;
            TodayDataNotFoundMessageVisibility = Visibility.Visible;
            OrderDataGridVisibility = Visibility.Collapsed;
            OrderDataNotFoundMessageVisibility = Visibility.Collapsed;
          }
        }
        else if (selectedTabIndex == 2)
        {
          if (Ordersdata != null && Ordersdata.Count > 0)
          {
            OrderDataGridVisibility = Visibility.Visible;
            OrderDataNotFoundMessageVisibility = Visibility.Collapsed;
            TodayDataGridVisibility = Visibility.Collapsed;
            TodayDataNotFoundMessageVisibility = Visibility.Collapsed;
          }
          else
          {
            OrderDataGridVisibility = Visibility.Collapsed;
            OrderDataNotFoundMessageVisibility = Visibility.Visible;
            TodayDataGridVisibility = Visibility.Collapsed;
            TodayDataNotFoundMessageVisibility = Visibility.Collapsed;
          }
        }
      }
      catch (Exception exception)
      {
        HandleGeneralError(exception, "SetAccessibility");
      }

    }

    /// <summary>
    /// Reverses the selected today line after a confirmation dialog. A line with a numeric member
    /// id is handled as a member line: a credit line goes through UndoItem with its credit number,
    /// a line at POS point 0 goes through UndoCredit, and any other line goes through UndoItem with
    /// credit 0 plus a history log. A line without a member id is a cash-money line and is deleted
    /// through the money adapter. In every case the finally block clears Loading, including on
    /// early returns.
    /// </summary>
    public void UndoSelectedItems()
    {
      try
      {
        if (CurrentMainViewModel == null)
          return;

        // Counts as user activity for the main view model's timestamp, even if nothing gets
        // undone.
        CurrentMainViewModel.mLastActionTimeStamp = DateTime.Now;

        // No valid selection or no rows: the undo button is disabled and nothing happens.
        if (TodaySelectedIndex == -1 || Todaysdata == null || Todaysdata.Count == 0)
        {
          CurrentMainViewModel.IsUnoButtonEnabled = false;
          return;
        }
        Models.TodayOrder lRow = Todaysdata[TodaySelectedIndex];
        int SequenceNo = Convert.ToInt32(lRow.SequenceNo);
        // Text shown in dialogs and logs, such as "2 X Beer".
        string AmountFormatted = lRow.Quantity.ToString() + " X " + lRow.ItemName.ToString();
        string FullName = string.Empty;
        int MemberId = 0;
        // An empty member id fails the parse and leads to the money-line branch at the end.
        if (int.TryParse(lRow.MemberId, out MemberId))
        {
          int? Creditsequenceno = null;
          int ItemId = Convert.ToInt32(lRow.ItemId);
          Member CurrrentMember = GetMemberCached(MemberId);
          FullName = CurrrentMember.FullName;

          if (!string.IsNullOrEmpty(lRow.Creditsequenceno))
          {
            Creditsequenceno = Convert.ToInt32(lRow.Creditsequenceno);
          }

          decimal amount = 0;
          // Takes the first "digits.dd" run out of the formatted amount text. Example: "€ 12.50"
          // gives 12.50. Text with no such run, such as "12,50", leaves amount at 0.
          string pattern = @"\d+\.\d{2}";

          Match match = Regex.Match(lRow.Amount, pattern);
          if (match.Success)
          {
            amount = decimal.Parse(match.Value);

          }

          
          // Negative member ids parse but take no action.
          if (MemberId >= 0)
          {
            if (Creditsequenceno != null)
            {
              // A credit sequence number of -1 flips the sign of the amount shown in the
              // confirmation.
              if (Creditsequenceno == -1)
                amount = -1 * amount;

              MessageFormUserControl confirmationWindow = new MessageFormUserControl(string.Format(Translate("msgBarRemoveAndAddCredit"), AmountFormatted, ConnectedUser.RoundMoneyNoRuleCurrency(amount), FullName), false);
              Window window = CustomPopupWindow.Create(confirmationWindow, true);
              confirmationWindow.Tag = window;
              window.ShowDialog();
              if (confirmationWindow != null)
              {
                MessageFormUserControlViewModel window_context = confirmationWindow.DataContext as MessageFormUserControlViewModel;
                if (window_context != null)
                {
                  if (window_context.IsOkayButtonClicked)
                  {
                    Loading = true;
                    // Undo goes through the main view model with the line's sequence and credit
                    // numbers; the local list is not changed here.
                    CurrentMainViewModel.UndoItem(SequenceNo, (int)Creditsequenceno);
                  }
                }
              }
            }
            else 
            {
              // Lines at POS point 0 are undone as a credit, with the amount shown; other lines
              // are undone as an item, without an amount in the message.
              bool IsPosPoint = Convert.ToInt32(lRow.pos_point_id) == 0;
              MessageFormUserControl confirmationWindow;
              if (IsPosPoint)
              {
                confirmationWindow = new MessageFormUserControl(string.Format(Translate("msgBarRemove"), AmountFormatted + " " + ConnectedUser.RoundMoneyNoRuleCurrency(amount), FullName), false);
              }
              else
              {
                confirmationWindow = new MessageFormUserControl(string.Format(Translate("msgBarRemove"), AmountFormatted, FullName), false);
              }
              Window window = CustomPopupWindow.Create(confirmationWindow, true);
              confirmationWindow.Tag = window;
              window.ShowDialog();
              if (confirmationWindow != null)
              {
                MessageFormUserControlViewModel window_context = confirmationWindow.DataContext as MessageFormUserControlViewModel;
                if (window_context != null)
                {
                  if (window_context.IsOkayButtonClicked)
                  {
                    Loading = true;
                    if (IsPosPoint)
                    {
                      // Reverses the credit by passing the negated parsed amount for this member.
                      CurrentMainViewModel?.UndoCredit(SequenceNo, (-1) * amount, CurrrentMember.MemberId);
                    }
                    else
                    {
                      // Writes a member history entry with the current employee before the item
                      // undo.
                      ConnectedUser.TableAdapters.MemberHistoryTableAdapter.InsertLog(CurrrentMember.Id, CurrentEmployee.FullName, Translate("lblUndoBar"), AmountFormatted, "", Club.Id, DateTime.Now);
                      CurrentMainViewModel?.UndoItem(SequenceNo, 0);
                      CurrentMainViewModel?.SetInformation(Translate("lblUndoBar") + " (" + AmountFormatted + ")", BaseViewModel.MessageType.Information, true); 
                      // Single requires exactly one line with that sequence number; any other
                      // count throws into the catch below.
                      var item = Todaysdata.Single(x => x.SequenceNo == lRow.SequenceNo);
                      if (item != null)
                      {
                        Todaysdata.Remove(item);
                        if (Todaysdata.Count == 0)
                        {
                          TodayDataGridVisibility = Visibility.Collapsed;
                          TodayDataNotFoundMessageVisibility = Visibility.Visible;
                        }
                      }
                      // The total is recomputed from the lines that remain.
                      SetTotal();
                    }
                  }
                }
              }
            }
          }
        }
        else
        {
          // Non-member lines are cash movements; confirming deletes the money record by its
          // sequence number and removes the line locally.
          MessageFormUserControl confirmationWindow = new MessageFormUserControl(Translate("lblRemove") + " " + lRow.ItemName.ToString(), false);
          Window window = CustomPopupWindow.Create(confirmationWindow, true);
          confirmationWindow.Tag = window;
          window.ShowDialog();

          if (confirmationWindow != null)
          {
            MessageFormUserControlViewModel window_context = confirmationWindow.DataContext as MessageFormUserControlViewModel;
            if (window_context != null)
            {
              if (window_context.IsOkayButtonClicked)
              {
                Loading = true;
                ConnectedUser.TableAdapters.PosMoneyTableAdapter.DeleteMoney(SequenceNo);
                CurrentMainViewModel?.SetInformation(Translate("lblUndoBar") + " (" + AmountFormatted + ")", BaseViewModel.MessageType.Information, true);
                var item = Todaysdata.Single(x => x.SequenceNo == lRow.SequenceNo);
                if (item != null)
                {
                  Todaysdata.Remove(item);
                  if (Todaysdata.Count == 0)
                  {
                    TodayDataGridVisibility = Visibility.Collapsed;
                    TodayDataNotFoundMessageVisibility = Visibility.Visible;
                  }
                }
                SetTotal();
              }
            }
          }
        }
      }
      catch (Exception exception)
      {
        HandleGeneralError(exception, "UndoSelectedItems");
      }
      finally
      {
        Loading = false;
      }
    }
    #endregion

    #region SelectFirstRow
    /// <summary>
    /// Both grids go to their first row, whether or not they have rows.
    /// </summary>
    public void SelectFirstRow()
    {
      try
      {
        OrderSelectedIndex = 0;
        TodaySelectedIndex = 0;
      }
      catch (Exception exception)
      {
        HandleGeneralError(exception, "SelectFirstRow");
      }
    }
    #endregion
    #region SelectLastRow
    /// <summary>
    /// Each grid moves to its last row only when its collection has rows.
    /// </summary>
    public void SelectLastRow()
    {
      try
      {
        if (Todaysdata != null && Todaysdata.Count > 0)
        {
          TodaySelectedIndex = Todaysdata.Count - 1;
        }
        if (Ordersdata != null && Ordersdata.Count > 0)
        {
          OrderSelectedIndex = Ordersdata.Count - 1;
        }
      }
      catch (Exception exception)
      {
        HandleGeneralError(exception, "SelectLastRow");
      }
    }
    #endregion
    #region GetEmployeeList
    /// <summary>
    /// Builds the employee context menu from the distinct creators of today's lines on tab 1, or
    /// the distinct member names of the orders on tab 2. It returns null when the active tab has no
    /// rows. IsCurrentFilterPayment is left as it is.
    /// </summary>
    public ContextMenu SetEmployeeNameList()
    {
      try
      {
        if (SelectedTab == 1)
        {
          if (Todaysdata != null && Todaysdata.Count > 0)
          {
            List<string> data = Todaysdata.Select(x => x.CreatedBy).Distinct().ToList();
            return CreateContextMenu(data);
          }
        }
        else if (SelectedTab == 2)
        {
          if (Ordersdata != null && Ordersdata.Count > 0)
          {
            List<string> data = Ordersdata.Select(x => x.Member.Name).Distinct().ToList();
            return CreateContextMenu(data);
          }
        }
        return null;
      }
      catch (Exception exception)
      {
        HandleGeneralError(exception, "SetEmployeeNameList");
        return null;
      }
    }
    #endregion

    #region GetPaymentList
    /// <summary>
    /// Sets the payment flag first, so CreateContextMenu dedups the list and MenuItem_Click treats
    /// the choice as a payment filter. Returns null when the active tab has no rows.
    /// </summary>
    public ContextMenu GetPaymentList()
    {
      try
      {
        IsCurrentFilterPayment = true;
        if (SelectedTab == 1)
        {
          if (Todaysdata != null && Todaysdata.Count > 0)
          {
            List<string> data = Todaysdata.Select(x => x.paymentMethod).ToList();
            return CreateContextMenu(data);
          }
        }
        else if (SelectedTab == 2)
        {
          if (Ordersdata != null && Ordersdata.Count > 0)
          {
            List<string> data = Ordersdata.Select(x => x.PaymentMethod).ToList();
            return CreateContextMenu(data);
          }
        }
        return null;
      }
      catch (Exception exception)
      {
        HandleGeneralError(exception, "GetPaymentList");
        return null;
      }
    }
    #endregion
    #region CommonContextMenu,Events
    /// <summary>
    /// The first entry is always the "no filter" item tagged "NoFilter". In payment mode the items
    /// are deduplicated and nulls skipped; in employee mode they are added as given. A missing
    /// MenuItemStyle resource makes FindResource throw, and the method then returns null.
    /// </summary>
    private ContextMenu CreateContextMenu(List<string> items)
    {
      try
      {
        ContextMenu contextMenu = new ContextMenu
        {
          Style = (Style)Application.Current.Resources["RoundedContextMenu"]
        };
        // Closing the menu clears the payment flag, so the next menu defaults to employee mode.
        contextMenu.Closed += ContextMenu_Closed;
        MenuItem noFilterMenuItem = new MenuItem
        {
          Header = Translate("btnNoFilter"),
          Tag = "NoFilter",
          Style = (Style)Application.Current.FindResource("MenuItemStyle")
        };
        noFilterMenuItem.Click += MenuItem_Click;
        contextMenu.Items.Add(noFilterMenuItem);
        if (items != null)
        {
          if (IsCurrentFilterPayment)
          {
            foreach (string payment in items.Distinct())
            {
              if (payment != null)
              {
                MenuItem menuItem = new MenuItem
                {
                  Header = payment,
                  Tag = payment,
                  Style = (Style)Application.Current.FindResource("MenuItemStyle")
                };
                menuItem.Click += MenuItem_Click;
                contextMenu.Items.Add(menuItem);
              }
            }
          }
          else
          {
            foreach (string employee in items)
            {
              MenuItem menuItem = new MenuItem
              {
                Header = employee,
                Tag = employee,
                Style = (Style)Application.Current.FindResource("MenuItemStyle")
              };
              menuItem.Click += MenuItem_Click;
              contextMenu.Items.Add(menuItem);
            }
          }
        }

        return contextMenu;
      }
      catch (Exception)
      {
        return null;
      }
    }
    /// <summary>
    /// Resets the payment flag set by GetPaymentList when the menu closes.
    /// </summary>
    private void ContextMenu_Closed(object sender, RoutedEventArgs e)
    {
      if (IsCurrentFilterPayment)
        IsCurrentFilterPayment = false;
    }

    /// <summary>
    /// Stores the clicked header on the main view model as the payment or employee filter.
    /// "NoFilter" reloads the active tab from the database. Any other choice narrows the collection
    /// already shown, so choices stack: employee "A" and then payment "Cash" leave rows that match
    /// both. On tab 1 the total is recomputed after filtering.
    /// </summary>
    private void MenuItem_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        MenuItem menuItem = sender as MenuItem;
        if (menuItem != null)
        {
          if (IsCurrentFilterPayment)
          {
            CurrentMainViewModel.SelectedPaymentFilter = menuItem.Header.ToString();
          }
          else
          {
            CurrentMainViewModel.SelectedEmployeeFilter = menuItem.Header.ToString();
          }
          if ((menuItem.Tag?.ToString()) == "NoFilter")
          {
            if (SelectedTab == 1)
            {
              SetTodayData();
            }
            else if (SelectedTab == 2)
            {
              SetOrdersData();
            }
          }
          else
          {
            if (IsCurrentFilterPayment)
            {
              // The flag is cleared at once, so a later pick in the same menu is treated as an
              // employee choice.
              IsCurrentFilterPayment = false;

              if (SelectedTab == 1)
              {
                Todaysdata = new ObservableCollection<Models.TodayOrder>(Todaysdata.Where(x => x.paymentMethod == menuItem.Tag.ToString()));
                SetTotal();
              }
              else if (SelectedTab == 2)
              {
                Ordersdata = new ObservableCollection<Order>(Ordersdata.Where(x => x.Member.Name == menuItem.Header.ToString()));
              }
            }
            else
            {
              if (SelectedTab == 1)
              {
                Todaysdata = new ObservableCollection<Models.TodayOrder>(Todaysdata.Where(x => x.CreatedBy == menuItem.Header.ToString()).ToList());
                SetTotal();
              }
              else if (SelectedTab == 2)
              {
                Ordersdata = new ObservableCollection<Order>(Ordersdata.Where(x => x.Member.Name == menuItem.Header.ToString()));
              }
            }

          }
        }
      }
      catch (Exception exception)
      {
        HandleGeneralError(exception, "MenuItem_Click");
      }
    }

    #endregion

    #region Commands
    private ICommand orderCommand;
    public ICommand OrderCommand
    {
      get
      {
        // Created on first access and reused. The parameter must parse as an integer order id;
        // anything else is ignored. A valid id loads that order and shows it in a popup.
        return orderCommand ?? (orderCommand = new CommandHandler(param =>
        {
          int orderid;
          if (param != null && int.TryParse(Convert.ToString(param), out orderid))
          {
            OrderFormUserControl tableOrder = new OrderFormUserControl(new Order(ConnectedUser, orderid));
            ShowPopUp("", tableOrder, true, true, null);
          }

        }));
      }
    }
    /// <summary>
    /// True only while BtnFilterClickCommand rebuilds the filter lists, so the selection setters
    /// neither refilter nor toggle the popup.
    /// </summary>
    private bool layoutLoading;
    private ICommand btnFilterClickCommand;
    public ICommand BtnFilterClickCommand
    {
      get
      {
        // Toggles the popup and rebuilds both filter lists from the rows currently shown. Each
        // list starts with the "no filter" entry, followed by distinct non-blank values. A
        // previous selection is kept only if it is still in the new list; otherwise it falls back
        // to "no filter".
        return btnFilterClickCommand ?? (btnFilterClickCommand = new CommandHandler(
            param =>
            {
              layoutLoading = true;
              IsFilterPopupOpen = !IsFilterPopupOpen;
              // The current selections are saved first because replacing the lists can make the
              // combo bindings reset them.
              string currentPaymentmethod = SelectedPaymentFilter;
              string currentCreatedBy = SelectedEmployeeFilter;
              var normalPaymentMethods = Todaysdata.Select(x => x.paymentMethod).Where(x => !string.IsNullOrWhiteSpace(x)).Distinct();
              var paymentList = new ObservableCollection<string> { Translate("btnNoFilter") };
              foreach (var payment in normalPaymentMethods)
              {
                paymentList.Add(payment);
              }
              PaymentMethodList = paymentList;
              if (PaymentMethodList.Contains(currentPaymentmethod))
              {
                SelectedPaymentFilter = currentPaymentmethod;
              }
              else
              {
                SelectedPaymentFilter = Translate("btnNoFilter");
              }

              var DataCreatedby = Todaysdata.Select(x => x.CreatedBy).Where(x => !string.IsNullOrWhiteSpace(x)).Distinct();
              var CreatedByList = new ObservableCollection<string> { Translate("btnNoFilter") };
              foreach (string name in DataCreatedby)
              {
                CreatedByList.Add(name);
              }
              EmployeeList = CreatedByList;
              if (EmployeeList.Contains(currentCreatedBy))
              {
                SelectedEmployeeFilter = currentCreatedBy;
              }
              else
              {
                SelectedEmployeeFilter = Translate("btnNoFilter");
              }
              // Rebuild done; later selection changes refilter again.
              layoutLoading = false;

            }));
      }
    }
    #endregion

    #region SetAppliedFilterCount
    /// <summary>
    /// Counts each of the two filters whose selection differs from the translated "no filter" text.
    /// The result, 0 to 2, feeds AppliedFilterCount and the badge.
    /// </summary>
    private void SetAppliedFilterCount()
    {
      try
      {
        int appliedFilterCount = 0;
        if (SelectedPaymentFilter != Translate("btnNoFilter"))
        {
          appliedFilterCount++;
        }
        if (SelectedEmployeeFilter != Translate("btnNoFilter"))
        {
          appliedFilterCount++;
        }
        AppliedFilterCount = appliedFilterCount;
      }
      catch (Exception exception)
      {
        HandleGeneralError(exception, "SetAppliedFilterCount");
      }
    }
    #endregion

  }
}
