/*
 * Builds and prints the bar's paper output: customer receipts, timed QR tickets and table or order
 * tickets, each sent to a printer named in the client settings. It also handles the option-menu
 * popup navigation and writes a daily trace log. CheckPrintTicket turns the sale lines into
 * mPrintLines, and the PrintTicket, PrintQR and PrintTableTicket documents then render from shared
 * fields during their PrintPage events. Those fields are mPrintLines, mPrintMember, mQRPosItem,
 * mPrintTableTicket and mPrintTableTicketPrinter. They must be filled before Print is called. The
 * paper height for each job comes from CalculateTicketSize, and ClearPrintQueue can empty the
 * Windows print queue before new jobs are queued.
 */
using Club_BarTender_Wpf.Helpers;
using Club_BarTender_Wpf.Models;
using Club_BarTender_Wpf.Views.Tables;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Image = System.Drawing.Image;
using FlowDocument = System.Windows.Documents.FlowDocument;
using PrintLine = Club_BarTender_Wpf.Models.PrintLine;
using Font = System.Drawing.Font;
using Club_BarTender_Wpf.Views;
using Drabezo.TorveNo.DataLayer;
using System.Collections.Generic;
using System.Reflection;
using Club_BarTender_Wpf.ViewsModel.Tables;
using System.Data;
using System.Windows.Controls.Primitives;
using System.Linq.Expressions;
using Microsoft.VisualBasic.Devices;
using Club_BarTender_Wpf.Customs;

namespace Club_BarTender_Wpf.ViewsModel
{
    public partial class MainViewModel : BaseViewModel
    {
        #region Functions

        /// <summary>
        /// Appends one timestamped line to a per-day log file in the client data folder; any
        /// failure is ignored, so logging can never interrupt the caller. The caller name is filled
        /// in by the compiler through CallerMemberName unless a value is passed.
        /// </summary>
        private void ConnectTraceLog(string aText, [System.Runtime.CompilerServices.CallerMemberName] string moduleName = "")
        {
            try
            {
                // The entry assembly can be null when the code is not started from a normal
                // executable, so a fixed fallback name is used instead.
                string StAppName = System.Reflection.Assembly.GetEntryAssembly()?.GetName().Name;
                if (StAppName == null)
                    StAppName = "torveno";

                // Spaces are removed and the name is lowercased, so for an entry assembly named
                // "Bar Tender" the file becomes "bartender-dd-MM-yyyy.log" with the current date,
                // and a new file starts each day.
                StAppName = StAppName.Replace(" ", "").ToLowerInvariant();
                string fileDate = $"{StAppName}-{DateTime.Now:dd-MM-yyyy}.log";
                string fullName = System.IO.Path.Combine(Drabezo.TorveNo.BusinessLayer.ClientFolders.DataFolder, fileDate);

                UTF8Encoding encoding = new UTF8Encoding();
                // Each line has the form "HH:mm:ss:fff [Caller] text" followed by CRLF, encoded as
                // UTF-8 bytes so it can be written straight to the stream.
                byte[] line = encoding.GetBytes(DateTime.Now.ToString("HH:mm:ss:fff ") + "[" + moduleName + "] " + aText + "\r\n");

                // Append mode creates the file when it is missing, and FileShare.ReadWrite lets
                // other writers or readers keep the same log open while this line is added.
                using (FileStream sw = new FileStream(fullName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                {
                    sw.Write(line, 0, line.Length);
                }

            }
            catch(Exception ex)
            {

            }
        }

        /// <summary>
        /// Opens the page that matches the Tag of the selected option-menu entry inside
        /// SelectedPage and marks the popup as open; a null selection or a null tag does nothing.
        /// </summary>
        private void OpenOptonMenu()
        {
            try
            {
                if (!((SelectedOptionMenu == null) || (SelectedOptionMenu.Tag == null)))
                {
                    Loading = true;

                    // A frozen brush cannot be changed, so the same transparent instance can be
                    // given to every page created below.
                    SolidColorBrush defaultBrush = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
                    defaultBrush.Freeze();

                    // Any page that is already open is closed first, which sends navigation back
                    // to the sale page before the new page is shown.
                    CloseOpenedPopup();
                    // The tags "Table", "Stock", "Today" and "Sub" are matched exactly and
                    // case-sensitively; any other tag only closes the open popup and toggles
                    // Loading.
                    if (Convert.ToString(SelectedOptionMenu.Tag) == "Table")
                    {
                        // The table view model is created once and kept, so reopening the table
                        // page shows the same state as before.
                        if (MainTableViewModel == null)
                            MainTableViewModel = new MainTableViewModel();

                        var tableUserControl = new MainTableUserControl { Background = defaultBrush, DataContext = MainTableViewModel };
                        SelectedPage.Navigate(tableUserControl);
                        OpenPopupIsOpen = true;
                    }
                    else if (Convert.ToString(SelectedOptionMenu.Tag) == "Stock")
                    {
                        var stockUserControl = new StockUserControl { Background = defaultBrush };
                        SelectedPage.Navigate(stockUserControl);
                        OpenPopupIsOpen = true;
                    }
                    else if (Convert.ToString(SelectedOptionMenu.Tag) == "Today")
                    {
                        var tableUserControl = new TableOrderUserControl { Background = defaultBrush };
                        SelectedPage.Navigate(tableUserControl);
                        OpenPopupIsOpen = true;
                    }
                    else if (Convert.ToString(SelectedOptionMenu.Tag) == "Sub")
                    {
                        var subscriptionUserControl = new SubscriptionUserControl { Background = defaultBrush };
                        SelectedPage.Navigate(subscriptionUserControl);
                        OpenPopupIsOpen = true;
                    }
                    // Loading is reset here only on the normal path; an exception jumps to the
                    // handler below without reaching this line.
                    Loading = false;
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError((Exception)ex, "OpenOptonMenu");
            }
        }

        /// <summary>
        /// Returns navigation to the sale page when a popup page is open and clears the flag, so a
        /// second call does nothing.
        /// </summary>
        public void CloseOpenedPopup()
        {
            try
            {
                if (OpenPopupIsOpen == true)
                {
                    MainWindow.GoBackToSalePage(SelectedPage.NavigationService);
                    OpenPopupIsOpen = false;
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError((Exception)ex, "CloseOpenedPopup");
            }
        }

        /// <summary>
        /// Prints the coupon document on the bar ticket printer. It runs only when the database
        /// answers, a POS point is selected and a bar ticket printer name is configured.
        /// </summary>
        public void CheckPrintTicket()
        {

                try
                {
                // Without a database connection the method returns quietly and prints nothing.
                bool isDatabase = TestConnection.TestSqlConnection();
                    if (!isDatabase)
                        return;
                //check if there is a connectedUser
                if (CurrentMainViewModel != null && CurrentMainViewModel.SelectedPosPoint != null && !String.IsNullOrEmpty(ClubLogon.ClientSettings.BarTicketPrinter))
                {
                    // Check to see if printer name is valid
                    foreach (String strPrinter in PrinterSettings.InstalledPrinters)
                    {
                        // The configured name must match an installed printer, ignoring case; when
                        // no installed printer matches, nothing is printed.
                        if (strPrinter.Equals(ClubLogon.ClientSettings.BarTicketPrinter, StringComparison.OrdinalIgnoreCase))
                        {
                            // The loop stops after the first match, so the coupon is printed once.
                            PrintTicketCoupon.PrinterSettings.PrinterName = ClubLogon.ClientSettings.BarTicketPrinter;
                            PrintTicketCoupon.Print();
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "CheckPrintTicket");
            }
        }

        /// <summary>
        /// Either prints the current sale as a receipt (with QR tickets when needed) or, when print
        /// options are visible and a button is passed, opens that button's context menu.
        /// </summary>
        public void CheckPrintTicket(object parameter)
        {

            try
            {
                bool isDatabase = TestConnection.TestSqlConnection();
                if (!isDatabase)
                    return;
                // Printing happens when the print options are hidden or when no parameter is
                // given; only a visible options area combined with a parameter leads to the menu
                // branch.
                if (PrintOptionsVisibility == Visibility.Collapsed || parameter == null)
                {
                    AddDebugLog("CheckPrintTicket", default(System.Drawing.Color), "CheckPrintTicket");
                    {
                        // mPrintLines is rebuilt from scratch on every print, and RePrintTicket
                        // later reuses exactly this list.
                        mPrintLines = new List<PrintLine>();

                        // The member is captured now so that PrintQR_PrintPage can create QR codes
                        // for the same member later.
                        mPrintMember = mMember;

                        // qr counts how many QR tickets are needed: the sum of the quantities of
                        // all lines whose item asks for a QR code.
                        int qr = 0;
                        foreach (Customs.AddedPosItemCustomControl articlesItem in calculationPageViewModel.AddedArticlesItem)
                        {
                            // The line total is the item price rounded to 2 decimals; by default
                            // the whole total is put in the first VAT amount.
                            PrintLine lLine = new PrintLine
                            {
                                Quantity = Convert.ToInt32(articlesItem.QuantityText),
                                Total = Math.Round(articlesItem.UpdatedItemPrice, 2)
                            };
                            lLine.Amount1 = lLine.Total;
                            lLine.VAT1 = articlesItem.Vat;
                            lLine.Reduction = 0;

                            //SUBSCRIPTION VAT

                            var subId = articlesItem.SequenceNo;

                            // A positive sequence number is treated as a subscription id, and its
                            // default cost split decides how the line total is divided between two
                            // VAT amounts.
                            if (subId > 0)
                            {
                                var memberSub = new MemberSubscription(ConnectedUser, subId, null);
                                if (memberSub.Subscription.DefaultCostVat2 != 0)
                                {
                                    // The line total is split in the same ratio as the
                                    // subscription's default cost. Example: DefaultCostTotal 100,
                                    // DefaultCostVat1 60, DefaultCostVat2 40 and a line total of
                                    // 50 give rates 0.6 and 0.4, so Amount1 is 30 and Amount2 is
                                    // 20.
                                    var rate1 = memberSub.Subscription.DefaultCostVat1 / memberSub.Subscription.DefaultCostTotal;
                                    var rate2 = memberSub.Subscription.DefaultCostVat2 / memberSub.Subscription.DefaultCostTotal;  //btw 2
                                    lLine.Amount1 = rate1.Value * lLine.Total;
                                    lLine.Amount2 = rate2.Value * lLine.Total;
                                    lLine.VAT2 = memberSub.Subscription.Vat2.Value;
                                }
                            }

                            //WHICH ARICLE
                            var reduction = articlesItem.Discount;
                            decimal dec;
                            // The discount is parsed through its string form; if it cannot be
                            // parsed, the reduction stays 0.
                            if (Decimal.TryParse(reduction.ToString(), out dec))
                            {
                                lLine.Reduction = dec;
                            }

                            // Extra info is comma-separated; each part goes on its own line under
                            // the item name. For "ice,lemon" the article becomes
                            // "Name\nice\nlemon".
                            var splittedExtraInfo = "\n" + articlesItem.ExtraInfoTag.Replace(",", "\n");
                            lLine.Article = articlesItem.ItemName + splittedExtraInfo;

                            //Group on same price, same reduction
                            bool added = false;
                                // Grouping is on unless the parameter "bar_aggregate_ticket" is
                                // exactly "0".
                                if (GetParameterValue("bar_aggregate_ticket") != "0")
                                {
                                    foreach (PrintLine line in mPrintLines)
                                    {
                                        // Lines are merged only when the article text (extra info
                                        // included), the reduction and the unit price all match.
                                        // Example: "Cola" with quantity 1 and total 2.50, then
                                        // with quantity 2 and total 5.00, both have a unit price
                                        // of 2.50 and merge into quantity 3 with total 7.50.
                                        if (line.Article == lLine.Article && line.Reduction == lLine.Reduction && line.Total / line.Quantity == lLine.Total / lLine.Quantity)
                                        {
                                            line.Quantity += lLine.Quantity;
                                            line.Total += lLine.Total;
                                            line.Amount1 += lLine.Amount1;
                                            line.Amount2 += lLine.Amount2;
                                            added = true;
                                            break;
                                        }
                                    }
                                }
                                // The QR check runs for every sale line, even one that was just
                                // merged into an earlier line, so its quantity still adds to qr.
                                if (articlesItem.ItemId > 0 && articlesItem.ItemInfo != null)
                                {
                                    lLine.QRCode = articlesItem.ItemInfo.PrintQRCode;
                                    if (lLine.QRCode == true)
                                    {
                                        lLine.QRCodePosItem = articlesItem.ItemInfo;
                                        // mQRPosItem keeps the last QR item found; every QR ticket
                                        // printed afterwards is made for that item.
                                        qr += lLine.Quantity;
                                        mQRPosItem = articlesItem.ItemInfo;
                                    }
                                }
                                // A merged line has already been added to an existing line, so
                                // only unmerged lines are appended.
                                if (added == false)
                                    mPrintLines.Add(lLine);

                        }
                        // When the parameter "bar_aggregate_qr_ticket" is "1", no separate QR
                        // tickets are printed here. Separate QR tickets do not depend on
                        // mPrintEnabled.
                        if (qr > 0 && GetParameterValue("bar_aggregate_qr_ticket") != "1")
                        {
                            if (ExistsPrinter(ClubLogon.ClientSettings.BarTicketPrinter))
                            {
                                PrintQR.PrinterSettings.PrinterName = ClubLogon.ClientSettings.BarTicketPrinter;
                                ClearPrintQueue();
                                // One QR page is printed per counted unit, so three QR items give
                                // three separate QR tickets.
                                for (int i = 0; i < qr; i++)
                                {

                                    PrintQR.Print();
                                }
                            }
                        }
                        // mPrintEnabled decides only whether the receipt is printed; the print
                        // lines above are built either way.
                        if (mPrintEnabled)
                        {
                            if (ExistsPrinter(ClubLogon.ClientSettings.BarTicketPrinter))
                            {
                                PrintTicket.PrinterSettings.PrinterName = ClubLogon.ClientSettings.BarTicketPrinter;
                                // The page height grows with the number of grouped lines, so
                                // grouping also makes the paper shorter.
                                PrintTicket.DefaultPageSettings.PaperSize = CalculateTicketSize(mPrintLines.Count);
                                // Old jobs are cleared just before the new receipt is queued, so
                                // the receipt itself is not removed. When QR tickets were just
                                // queued, the queue was already cleared before them.
                                if (qr <= 0 || GetParameterValue("bar_aggregate_qr_ticket") == "1")
                                    ClearPrintQueue();
                                // The receipt is printed as many times as the parameter
                                // "bar_print_tickets_nbr" says; the value is converted again on
                                // each pass of the loop.
                                for (int i = 0; i < Convert.ToInt32(GetParameterValue("bar_print_tickets_nbr")); i++)
                                {
                                    //print 
                                    PrintTicket.Print();
                                }
                            }
                        }
                    }
                }
                else
                {
                    // In the menu branch the parameter must be a Button that has a ContextMenu;
                    // any other object is ignored.
                    var button = parameter as System.Windows.Controls.Button;

                    if ((button != null) && (button.ContextMenu != null))
                    {
                        // Placing the menu against the button itself with Bottom placement makes
                        // it open directly below the clicked button.
                        button.ContextMenu.PlacementTarget = button;
                        button.ContextMenu.Placement = PlacementMode.Bottom;
                        button.ContextMenu.IsOpen = true;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError((Exception)ex, "CheckPrintTicket");
            }
        }

        //REPRINT
        private void RePrintTicket()
        {
            // Prints one more copy of the last receipt from mPrintLines, without rebuilding the
            // lines and without clearing the print queue.
            try
            {
                AddDebugLog("RePrintTicket", default(System.Drawing.Color), "RePrintTicket");
                if (ExistsPrinter(ClubLogon.ClientSettings.BarTicketPrinter))
                {
                    // mPrintLines stays null until a receipt has been built, so a reprint before
                    // any sale does nothing.
                    if (mPrintLines != null)
                    {
                        PrintTicket.PrinterSettings.PrinterName = ClubLogon.ClientSettings.BarTicketPrinter;
                        PrintTicket.DefaultPageSettings.PaperSize = CalculateTicketSize(mPrintLines.Count);
                        PrintTicket.Print();
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError((Exception)ex, "RePrintTicket");
            }
        }
        //Print daystate
        private void PrintDayState()
        {
            try
            {
                //print day state
                if ((SelectedPage != null) && (SelectedPage.Content != null))
                {
                    // The day state can be printed only while the "Today" page is shown; for any
                    // other page, or another DataContext, nothing happens.
                    var tableOrderUserControl = SelectedPage.Content as TableOrderUserControl;
                    if (tableOrderUserControl != null)
                    {
                        var tableOrderViewmodel = tableOrderUserControl.DataContext as TableOrderViewmodel;
                        if (tableOrderViewmodel != null)
                        {
                            tableOrderViewmodel.PrintDayState();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError((Exception)ex, "PrintDayState");
            }
        }

        /// <summary>
        /// Deletes jobs from the Windows print queue through WMI, but only when the parameter
        /// "bar_remove_old_tickets_from_queue" is "1". Errors are only logged and never rethrown to
        /// the printing code.
        /// </summary>
        private void ClearPrintQueue()
        {
            try
            {
                if (GetParameterValue("bar_remove_old_tickets_from_queue") == "1")
                {
                    AddDebugLog("ClearPrintQueue", default(System.Drawing.Color), "ClearPrintQueue");
                    // The Win32_PrintJob query has no filter, so it returns the jobs of every
                    // printer known to WMI, not only the ticket printer.
                    using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_PrintJob"))
                    {
                        foreach (ManagementObject job in searcher.Get())
                        {
                            // Each deletion has its own try, so a job that cannot be deleted is
                            // logged and the loop goes on with the next job.
                            try
                            {
                                job.Delete();
                                AddDebugLog($"Deleted print job: {job["Name"]}", default(System.Drawing.Color), "ClearPrintQueue");
                            }
                            catch (Exception ex)
                            {
                                AddDebugLog($"Failed to delete a print job: {ex.Message}", default(System.Drawing.Color), "ClearPrintQueue");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AddDebugLog($"ClearPrintQueue encountered an error: {ex.Message}", default(System.Drawing.Color), "ClearPrintQueue");
            }
        }

        /// <summary>
        /// Turns a stored order into a table ticket in mPrintTableTicket and sends it to the table
        /// booker printer. Items with their own printer are marked so they can also be printed on
        /// that printer.
        /// </summary>
        public void PrintOrder(Drabezo.TorveNo.BusinessLayer.Order aOrder)
        {
            try
            {
                ConnectedUser.PosTables.FindById(aOrder.TableId.Value);
                // The ticket keeps the order itself, and this decides how
                // PrintTableTicket_PrintPage labels it and whether CheckPrintTableTicket skips it.
                var printTicket = new PrintTableTicket
                {
                    Order = aOrder
                };
                foreach (var item in aOrder.Items)
                {
                    printTicket.TableId = aOrder.TableId.Value;
                    // The order status is compared with the enum name, so the author line ends in
                    // " - PAID" only for status "PAID" and in " - TABLE" for every other status.
                    if (aOrder.Status == Drabezo.TorveNo.BusinessLayer.Order.OrderStatus.PAID.ToString())
                        printTicket.CreatedBy = aOrder.CreatedBy + " - PAID";
                    else
                        printTicket.CreatedBy = aOrder.CreatedBy + " - TABLE";

                    // The line total is the unit amount times the quantity; for example 3 items at
                    // 2.50 give 7.50.
                    var newItem = new PrintLineTableTicketLine
                    {
                        Description = item.Description,
                        Quantity = item.Quantity,
                        ExtraInfo = item.ExtraData,
                        Total = item.TotalAmount * item.Quantity
                    };
                    // An item gets a separate printer only when its POS item names a printer that
                    // is not the table booker printer (compared ignoring case). Items routed to
                    // the booker printer are therefore not printed twice.
                    if (ConnectedUser.PosItems.Contains(item.ItemId)
                        && ConnectedUser.PosItems.FindById(item.ItemId).Printer.Length > 0
                        && !ConnectedUser.PosItems.FindById(item.ItemId).Printer.Equals(ClubLogon.ClientSettings.BarTableBookerPrinter, StringComparison.OrdinalIgnoreCase))
                    {
                        newItem.Printer = ConnectedUser.PosItems.FindById(item.ItemId).Printer;
                    }
                    printTicket.Lines.Add(newItem);
                }
                // The ticket must be stored before the call below, because the print handlers read
                // mPrintTableTicket and not a parameter.
                mPrintTableTicket = printTicket;
                CheckPrintTableTicketTableBooker();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "PrintOrder");
            }
        }

        /// <summary>
        /// Draws a table ticket from mPrintTableTicket. When mPrintTableTicketPrinter is set, only
        /// the lines routed to that printer are drawn and counted in the totals.
        /// </summary>
        private void PrintTableTicket_PrintPage(object sender, PrintPageEventArgs ev)
        {
            float fontHeight = 0; // The height of the text
            float yPos = 0; // Top
            decimal Total = 0;
            string line = null;
            SolidBrush sbTxt = new SolidBrush(System.Drawing.Color.Black);
            // The default logo area is 50 by 50 at (5,5); the parameter "ticket_logo_size" can
            // replace it with "x;y;width;height".
            var reg = new Rectangle(5,5, 50,50);
            var stringFormat = new StringFormat();

            try
            {
                stringFormat = new StringFormat { Alignment = StringAlignment.Far };
                reg = new Rectangle(5, 5, 50, 50);
                int Quantities = 0;
                var pClub = Club;
                string imageClub = Drabezo.TorveNo.BusinessLayer.ClientFolders.Content("logo_ticket.bmp");
                // A logo file in the client content folder takes priority over the club image;
                // when neither exists, no logo is drawn and the text starts near the top.
                if (File.Exists(imageClub))
                {
                    fontHeight = 24;
                    // The parameter must split into exactly four parts; otherwise the default area
                    // is kept. The parts are parsed with Convert.ToInt32, so a non-numeric part
                    // throws and ends up in ShowStandardError.
                    if (GetParameterValue("ticket_logo_size").Split(';').Length == 4)
                    {
                        var logoSizeBounds = GetParameterValue("ticket_logo_size").Split(';');
                        reg = new Rectangle(Convert.ToInt32(logoSizeBounds[0]), Convert.ToInt32(logoSizeBounds[1]), Convert.ToInt32(logoSizeBounds[2]), Convert.ToInt32(logoSizeBounds[3]));
                    }
                    using (var img = new Bitmap(imageClub))
                        ev.Graphics.DrawImage(img, reg);

                    // The text starts below the bottom edge of the logo. For the default area that
                    // is 5 + 50 = 55, and the 32 added below gives a first text row at 87.
                    yPos += reg.Height + reg.Top;

                    line = pClub.Description;
                    // The club description is placed beside the logo at x 60 and a fixed height of
                    // 24, and it is drawn only when the logo file is used.
                    ev.Graphics.DrawString(line, app.FontTahoma12Bold, sbTxt, 60, fontHeight, new StringFormat());
                }
                else if (pClub.Image != null)
                {
                    // Same four-part parsing as above, applied to the club image.
                    if (GetParameterValue("ticket_logo_size").Split(';').Length == 4)
                    {
                        var logoSizeBounds = GetParameterValue("ticket_logo_size").Split(';');
                        reg = new Rectangle(Convert.ToInt32(logoSizeBounds[0]), Convert.ToInt32(logoSizeBounds[1]), Convert.ToInt32(logoSizeBounds[2]), Convert.ToInt32(logoSizeBounds[3]));
                    }
                    ev.Graphics.DrawImage(pClub.Image, reg);
                    yPos += reg.Height + reg.Top;
                }
                yPos += 32;

                line = string.Concat(Translate("btnTicket"), " ", SelectedPosPoint.Description);
                ev.Graphics.DrawString(line, app.FontTahoma8Regular, sbTxt, 5, yPos, new StringFormat());

                yPos += 32;
                line = ConnectedUser.PosTables.FindById(mPrintTableTicket.TableId).Description;
                ev.Graphics.DrawString(line, app.FontTahoma8Regular, sbTxt, 5, yPos, new StringFormat());

                // A ticket number, when positive, is shown instead of the order id; the order id
                // and its memo appear only when there is no ticket number.
                if (mPrintTableTicket.TicketNumber > 0)
                {
                    yPos += 32;
                    line = $"{Translate("lblOrderNo")}: {mPrintTableTicket.TicketNumber}";
                    ev.Graphics.DrawString(line, app.FontTahoma8Regular, sbTxt, 5, yPos, new StringFormat());
                }
                else if (mPrintTableTicket.Order != null)
                {
                    yPos += 32;
                    line = $"{Translate("lblOrderNo")}: {mPrintTableTicket.Order.Id}";
                    ev.Graphics.DrawString(line, app.FontTahoma8Regular, sbTxt, 5, yPos, new StringFormat());

                    if(!string.IsNullOrWhiteSpace(mPrintTableTicket.Order.Memo))
                    {
                        // The memo is split on both CRLF and LF, so memos written on either kind
                        // of system show one printed row per line, 20 units apart.
                        var extraInfoMemoLines = mPrintTableTicket.Order.Memo.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
                        foreach(var extraInfoMemoLine in extraInfoMemoLines)
                        {
                            yPos += 20;
                            ev.Graphics.DrawString($"{extraInfoMemoLine}", app.FontTahoma8Italic, sbTxt, 5, yPos, new StringFormat());
                        }

                    }

                }
                if(!string.IsNullOrWhiteSpace(mPrintTableTicket.CreatedBy))
                {
                    yPos += 32;
                    line = $"{Translate("lblFrom")}: {mPrintTableTicket.CreatedBy}";
                    ev.Graphics.DrawString(line, app.FontTahoma8Regular, sbTxt, 5, yPos, new StringFormat());
                }

                yPos += 20;
                // The separator and the right-aligned columns use x 265 as the right edge of the
                // printable text.
                ev.Graphics.DrawLine(Pens.Black, 5, yPos, 265, yPos);

                yPos += 20;
                //date time
                ev.Graphics.DrawString($"{DateTime.Now:t} {DateTime.Now:d}", app.FontTahoma8Regular, sbTxt, 265, yPos, new StringFormat(StringFormatFlags.DirectionRightToLeft));

                yPos += 20;
                // Items start 40 units below the date: 20 added here and 20 more for each item
                // row.
                foreach (var lItem in mPrintTableTicket.Lines)
                {
                    // An empty filter prints every line; otherwise only the lines whose Printer
                    // equals the current extra printer are drawn, and only those count in the
                    // totals.
                    if (String.IsNullOrEmpty(mPrintTableTicketPrinter) || lItem.Printer == mPrintTableTicketPrinter)
                    {
                        yPos += 20;
                        // Right-to-left drawing at x 30 makes the quantity end at x 30, so
                        // quantities line up on the right before the description column.
                        ev.Graphics.DrawString($"{ lItem.Quantity}", app.FontTahoma8Regular, sbTxt, 30, yPos, new StringFormat(StringFormatFlags.DirectionRightToLeft));

                        //description of the item
                        var descr = new Rectangle(30, (int)yPos, 200, (int)yPos);
                        // NoWrap keeps each description on a single row, so long names do not push
                        // the following rows down.
                        ev.Graphics.DrawString(lItem.Description, app.FontTahoma8Regular, sbTxt, descr, new StringFormat(StringFormatFlags.NoWrap));

                        //amount
                        line = ConnectedUser.RoundMoney(lItem.Total).ToString("N2");
                        // The shared far-aligned format makes the amount end at x 265.
                        ev.Graphics.DrawString(line, app.FontTahoma8Regular, sbTxt, 265, yPos, stringFormat);

                        //extra info
                        if (!string.IsNullOrWhiteSpace(lItem.ExtraInfo))
                        {
                            var extraInfoLines = lItem.ExtraInfo.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
                            foreach (var extraInfoLine in extraInfoLines)
                            {
                                yPos += 20;
                                ev.Graphics.DrawString($"{extraInfoLine.Trim()}", app.FontTahoma8Italic, sbTxt, 5, yPos, new StringFormat());
                            }
                        }

                        // The totals add up only the lines drawn above, so a filtered ticket shows
                        // the total of its own lines.
                        Total += lItem.Total;
                        Quantities += lItem.Quantity;
                    }
                }
                yPos += 25;
                ev.Graphics.DrawLine(Pens.DarkGray, 30, yPos, 265, yPos);
                yPos += 5;
                line = Quantities.ToString();
                // The quantity sum ends at x 30 and the "Total" label starts at x 30, both on the
                // same row as the money total at the right edge.
                ev.Graphics.DrawString(line, app.FontTahoma12Bold, sbTxt, 30, yPos, new StringFormat(StringFormatFlags.DirectionRightToLeft));
                line = Translate("lblTotal");
                ev.Graphics.DrawString(line, app.FontTahoma12Bold, sbTxt, 30, yPos, new StringFormat());
                line = string.Concat(ConnectedUser.Currency, " ", ConnectedUser.RoundMoney(Total).ToString("N2"));
                ev.Graphics.DrawString(line, app.FontTahoma12Bold, sbTxt, 265, yPos, stringFormat);

                // The helped-by row appears only on tickets that were not built from an order and
                // only when the current employee has a first name.
                if(mPrintTableTicket.Order == null && CurrentEmployee != null && !string.IsNullOrWhiteSpace(CurrentEmployee.FirstName) )
                {
                    yPos += 20;
                    ev.Graphics.DrawString($"{Translate("lblhelpedby", CurrentEmployee.FirstName)}", app.FontTahoma8Regular, sbTxt, 5, yPos, new StringFormat());
                }
                //Stop Print
                sbTxt.Dispose();

            }
            catch (Exception e)
            {
                // Any drawing error is shown to the user instead of being thrown into the print
                // system.
                ShowStandardError(e);
            }
        }

        /// <summary>
        /// Draws one QR ticket for mPrintMember and mQRPosItem, with an expiry time, the QR image
        /// and two notice lines, all centred. It needs mPrintMember, mQRPosItem and CurrentEmployee
        /// to be set and has no error handling of its own.
        /// </summary>
        private void PrintQR_PrintPage(object sender, PrintPageEventArgs ev)
        {
            float yPos = 0; // Top
            const int lineLength = 20; // The height of a line without the fontheight

            Font printFont = new Font(app.FontFamily, 8, System.Drawing.FontStyle.Regular);
            SolidBrush sbTxt = new SolidBrush(System.Drawing.Color.Black);
            // Every element is centred on x 150; the centred StringFormat aligns each string on
            // that point horizontally and vertically.
            int centerX = 150;

            var sf = new StringFormat();
            sf.LineAlignment = StringAlignment.Center;
            sf.Alignment = StringAlignment.Center;
            // The QR code is valid for 60 minutes unless "qr_code_duration_minutes" parses as an
            // integer. For example, "30" printed at 14:10 shows a time of 14:40.
            var expireMinutes = 60;
            if (int.TryParse(GetParameterValue("qr_code_duration_minutes"), out int value))
            {
                expireMinutes = value;
            }
            // A new QR code is requested for each printed page, so each of several copies carries
            // its own code.
            var qr = mPrintMember.GetQrCode(CurrentEmployee.FullName, DateTime.Now.AddMinutes(expireMinutes), mQRPosItem.Id);

            yPos += lineLength;
                ev.Graphics.DrawString($"{Translate("LBLVALIDUNTIL")} {DateTime.Now.AddMinutes(expireMinutes):HH:mm}", printFont, sbTxt, centerX, yPos, sf);

            yPos += lineLength;
            // The 128 by 128 image starts at 150 - 64 = 86, which centres it on x 150.
            var qrB = new Rectangle(centerX - 64, (int)yPos, 128, 128);

            var qrImage = ClubUtilities.GetQrImage(qr.QrString);
            ev.Graphics.DrawImage(qrImage, qrB);
            yPos += 128;
                yPos += lineLength;
                //4diff qr can be used at the same ticket
                ev.Graphics.DrawString($"{Translate("lblQRcodeDistance")}", printFont, sbTxt, centerX, yPos, sf);
                yPos += lineLength;
                //OBS. The QR-code may only be used by one person
                ev.Graphics.DrawString($"{Translate("lblQRCode1perPerson")}", printFont, sbTxt, centerX, yPos, sf);

            //Stop Print
            qrImage.Dispose();
            // The font, brush, format and QR image are created for each page and disposed at the
            // end of it.
            sf.Dispose();
            sbTxt.Dispose();

            printFont.Dispose();
            


        }

        /// <summary>
        /// Prints a table ticket for a sale (not for an order) on the bar ticket printer, then
        /// prints the lines of each separate item printer there.
        /// </summary>
        public void CheckPrintTableTicket()
        {
            try
            {
                AddDebugLog("CheckPrintTableTicket", default(System.Drawing.Color), "CheckPrintTableTicket");

                //Print a tableticket to the tickerprinter if int can be parsed, > 0 and the posPoint is set to print (table service?)
                if(int.TryParse(GetParameterValue("bar_print_table_tickets_nbr"), out int nbrOfTablerTicketsToPrint) 
                    && nbrOfTablerTicketsToPrint > 0 
                    && SelectedPosPoint.PrintTicket == true
                    && mPrintTableTicket.TableId != 0 
                    && mPrintEnabled == true && mPrintTableTicket.Order == null)
                {
                    // Nothing is printed when the bar ticket printer is missing, including the
                    // separate item printers.
                    if (ExistsPrinter(ClubLogon.ClientSettings.BarTicketPrinter))
                    {
                        PrintTableTicket.PrinterSettings.PrinterName = ClubLogon.ClientSettings.BarTicketPrinter;
                        ClearPrintQueue();
                        // The height is calculated from all lines, and the filtered prints on
                        // extra printers use the same paper size.
                        PrintTableTicket.DefaultPageSettings.PaperSize = CalculateTicketSize(mPrintTableTicket.Lines.Count);

                        // The count comes from "bar_print_table_tickets_nbr", which was checked
                        // above to parse and be greater than 0.
                        for (int i = 1; i <= nbrOfTablerTicketsToPrint; i++)
                        {
                            AddDebugLog($"Printing tableticket to ticket printer {ClubLogon.ClientSettings.BarTicketPrinter}", default(System.Drawing.Color), "CheckPrintTableTicket");

                            //Print tabletiket
                            PrintTableTicket.Print();
                            // After each copy the table is marked as printed with the ticket
                            // number; tickets without a positive number are not marked.
                            if (mPrintTableTicket.TicketNumber > 0)
                            {
                                ConnectedUser.PosTables.FindById(mPrintTableTicket.TableId).SetPrinted(mPrintTableTicket.TicketNumber);
                            }
                        }

                        //If there is any itempost with a seperate printer then print it too
                            try
                            {
                                // Each distinct extra printer triggers one print of its own
                                // lines. The finally block resets the line
                                // filter even if Print throws.
                                var printedPrinters = new HashSet<string>();
                                foreach (var line in mPrintTableTicket.Lines)
                                {
                                    if (!String.IsNullOrEmpty(line.Printer) && printedPrinters.Add(line.Printer))
                                    {
                                        try
                                        {
                                            try
                                            {
                                            AddDebugLog($"Printing tableticket to 2nd ticket printer {line.Printer}", default(System.Drawing.Color), "CheckPrintTableTicket");
                                            //try to print the remote printer - valid in tap and go
                                            PrintTableTicket.PrinterSettings.PrinterName = line.Printer;
                                            // The line filter has to be set before Print, because
                                            // PrintTableTicket_PrintPage reads it while drawing.
                                            mPrintTableTicketPrinter = line.Printer;

                                            //Print tickets directly
                                            PrintTableTicket.Print();
                                        }
                                        catch (Exception ex)
                                        {
                                        AddDebugLog(ex, "CheckPrintTableTicket");
                                    }
                                        }
                                        finally
                                        {
                                            mPrintTableTicketPrinter = String.Empty;
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                            AddDebugLog(ex.Message, System.Drawing.Color.Red, "CheckPrintTableTicket");
                            }

                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError((Exception)ex, "CheckPrintTableTicket");
            }
        }

        /// <summary>
        /// Print for the tableBooker
        /// </summary>
        private void CheckPrintTableTicketTableBooker()
        {
            // Prints an order's table ticket on the table booker printer and marks the order as
            // printed, then prints routed lines on their own printers. mPrintTableTicket and its
            // Order must already be set, as PrintOrder does.
            try
            {
                AddDebugLog("CheckPrintTableTicketTableBooker", default(System.Drawing.Color), "CheckPrintTableTicketTableBooker");
                // int.Parse throws when the parameter is not a number; the outer handler then
                // reports it and nothing is printed.
                int nbrOfTableTicketsToPrint = int.Parse(GetParameterValue("bar_print_table_tickets_nbr"));
                if (nbrOfTableTicketsToPrint > 0 && ExistsPrinter(ClubLogon.ClientSettings.BarTableBookerPrinter) 
                    )
                {
                    PrintTableTicket.PrinterSettings.PrinterName = ClubLogon.ClientSettings.BarTableBookerPrinter;
                    // The paper size is set once here and then used for both the booker copies and
                    // the extra printer prints.
                    PrintTableTicket.DefaultPageSettings.PaperSize = CalculateTicketSize(mPrintTableTicket.Lines.Count);

                    for (int i = 1; i <= nbrOfTableTicketsToPrint; i++)
                    {
                        PrintTableTicket.Print();
                        if (mPrintTableTicket.TicketNumber > 0)
                        {
                            ConnectedUser.PosTables.FindById(mPrintTableTicket.TableId).SetPrinted(mPrintTableTicket.TicketNumber);
                        }
                        AddDebugLog(string.Format("Set order {0} printed | <{1}>", mPrintTableTicket.Order.Id, ClubLogon.ClientSettings.BarTableBookerPrinter), default(System.Drawing.Color), "CheckPrintTableTicketTableBooker");
                        // The order is marked as printed after every copy, so with 2 copies
                        // SetPrinted is called twice.
                        mPrintTableTicket.Order.SetPrinted();
                    }

                    //If there is any itempost with a seperate printer then print it too
                        try
                        {
                            var printedPrinters = new HashSet<string>();
                            foreach (var line in mPrintTableTicket.Lines)
                            {
                                // Printer.Length is read directly; an exception in this loop is
                                // caught by the surrounding try and stops the remaining extra
                                // prints.
                                if (line.Printer.Length > 0 && printedPrinters.Add(line.Printer))
                                {
                                    try
                                    {
                                    AddDebugLog(string.Format("Printing orderline(s) {0} to 2nd tickerprinter {1}", mPrintTableTicket.Order.Id, line.Printer), default(System.Drawing.Color), "CheckPrintTableTicketTableBooker");

                                    PrintTableTicket.PrinterSettings.PrinterName = line.Printer;
                                        // The filter limits the next page to the lines of this
                                        // printer, and it is cleared right after the attempt
                                        // because the inner catch does not rethrow.
                                        mPrintTableTicketPrinter = line.Printer;
                                        PrintTableTicket.Print();
                                    }
                                    catch(Exception ex)
                                    {
                                    AddDebugLog(ex, "CheckPrintTableTicketTableBooker");
                                }
                                    mPrintTableTicketPrinter = String.Empty;
                                    // Each distinct printer of its own triggers one extra print
                                    // of the lines routed to it.
                                }
                            }
                        }
                        catch(Exception ex)
                        {
                        AddDebugLog(ex.Message, System.Drawing.Color.Red, "CheckPrintTableTicketTableBooker");
                        }

                }
            }
            catch (Exception ex)
            {
                HandleGeneralError((Exception)ex, "CheckPrintTableTicketTableBooker");
            }
        }

        /// <summary>
        /// Paper size 
        /// </summary>
        /// <returns></returns>
        private PaperSize CalculateTicketSize(int aLines)
        {
            // Without a valid "ticket_logo_size", 200 units are reserved for the logo.
            var logoHeight = 200;

            if(!string.IsNullOrEmpty(Club.TicketHeader))
            {
                // Each CRLF-separated line of the club header adds one row; "A\r\nB" adds 2. Only
                // CRLF counts as a line break here.
                foreach (var line in Club.TicketHeader.Split(new string[] { "\r\n" }, StringSplitOptions.None))
                {
                    aLines++;
                }
            }

            if (!string.IsNullOrEmpty(Club.TicketFooter))
            {
                foreach (var line in Club.TicketFooter.Split(new string[] { "\r\n" }, StringSplitOptions.None))
                {
                    aLines++;
                }
            }

            // The fourth part of "x;y;width;height" is the logo height; int.Parse throws when that
            // part is not a number.
            if (GetParameterValue("ticket_logo_size").Split(';').Length == 4)
            {
                logoHeight = int.Parse(GetParameterValue("ticket_logo_size").Split(';')[3]);
            }

            // Each row takes 22 units plus a fixed 300 and the logo height. Example: 5 lines, a
            // 2-line header, no footer and a logo height of 80 give 7 * 22 + 300 + 80 = 534.
            var height = (aLines * 22) + 300 + logoHeight;
            AddDebugLog($"CalculateTicketSize.Height: {height}", default(System.Drawing.Color), "CalculateTicketSize");
            // PaperSize uses hundredths of an inch, so the page is 4.5 inches wide and its height
            // follows the count above.
            return new PaperSize("ticket", 450, height); //450 = ~107mm, paperheight
        }

        #endregion
    }
}
