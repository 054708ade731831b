/*
 * Draws the sales ticket on paper, runs the startup connect sequence, checks members and employees
 * in from typed or scanned codes, loads the club's data tables, and builds the product-group
 * navigation menu. The print handler reads state prepared elsewhere: mPrintLines, mPrintMember,
 * mFree and mPayMethodDescription, plus the Club header, footer and logo. CheckIn and
 * CheckInEmployee share CurrentEmployee. CheckIn only resolves member codes once an employee is
 * set, and it falls back to an employee check-in when a code matches no member. Connect must call
 * setClub before it reads ConnectedUser.PosPoints, because setClub loads the data tables those
 * lookups use.
 */
using Drabezo.TorveNo.BusinessLayer;
using Club_BarTender_Wpf.Helpers;
using Club_BarTender_Wpf.Models;
using CTEPDotNetLib;
using Microsoft.AspNetCore.SignalR.Client;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using Application = System.Windows.Application;
using Brush = System.Drawing.Brush;
using Color = System.Drawing.Color;
using FontStyle = System.Drawing.FontStyle;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
using WpfApplication = System.Windows.Application;
using System.Windows.Media.Animation;
using WpfAnimatedGif;
using Resources = Club_BarTender_Wpf.Properties.Resources;
using AForge.Video.DirectShow;
using Drabezo.Utilities.SmartCard;
using System.Windows.Threading;
using Club_BarTender_Wpf.Views;
using Microsoft.Data.SqlClient;
using System.Windows.Controls.Primitives;
using ComboBox = System.Windows.Controls.ComboBox;

namespace Club_BarTender_Wpf.ViewsModel
{
    public partial class MainViewModel : BaseViewModel
    {
        /// <summary>
        /// Print on paper Ticket.
        /// </summary>
        private void PrintTicket_PrintPage(object sender, PrintPageEventArgs ev)
        {
            // yPos is the running vertical cursor in page units. Each block below is drawn at yPos
            // and then moves it down, so reordering blocks changes the whole ticket layout.
            var yPos = 0f;
            var xLeft = ev.MarginBounds.Left;
            var xPos = ev.MarginBounds.Top;
            string pStr = null;
            // All fonts, the brush and the right-aligned format are created per page and disposed
            // in the finally block.
            var normalFont = new Font(app.FontFamily, 8f, FontStyle.Regular);
            var boldFont = new Font(app.FontFamily, 8, FontStyle.Bold);
            var regularFont = new Font(app.FontFamily, 8, FontStyle.Regular);
            var titleFont = new Font(app.FontFamily, 12, FontStyle.Bold);
            var boldFontBig = new Font(app.FontFamily, 18, FontStyle.Bold);
            var normalBrush = new SolidBrush(Color.Black);
            // Default logo rectangle. It is used unless the ticket_logo_size parameter supplies
            // exactly four parts.
            var rcLogo = new Rectangle(5, 5, 50, 50);
            var stringFormatRight = new StringFormat { Alignment = StringAlignment.Far };
            try
            {
                //Logo naar bonnetje
                rcLogo = new Rectangle(5, 5, 50, 50);
                // A logo file in the client content folder takes precedence over the club's stored
                // image.
                var logoImage = ClientFolders.Content("logo_ticket.bmp");
                if (File.Exists(logoImage))
                {
                    // The cursor starts at 24 in this branch only. With the default rectangle, the
                    // cursor reaches 24 + 50 + 5 = 79 here, and 55 in the club-image branch,
                    // before the +32 below.
                    yPos = 24;
                    // The parameter is read as "left;top;width;height". Any other part count keeps
                    // the default rectangle. A non-numeric part makes int.Parse throw, which ends
                    // drawing through the outer catch.
                    var logoSizeParts = GetParameterValue("ticket_logo_size").Split(';');
                    if (logoSizeParts.Length == 4)
                        rcLogo = new Rectangle(int.Parse(logoSizeParts[0]), int.Parse(logoSizeParts[1]), int.Parse(logoSizeParts[2]),
                            int.Parse(logoSizeParts[3]));

                    // The bitmap is disposed right after drawing, so the logo file is not kept
                    // open.
                    using (var bmp = new Bitmap(logoImage))
                    {
                        ev.Graphics.DrawImage(bmp, rcLogo);
                    }

                    yPos += rcLogo.Height + rcLogo.Top;
                }
                else if (Club.Image != null)
                {
                    var logoSizeParts = GetParameterValue("ticket_logo_size").Split(';');
                    if (logoSizeParts.Length == 4)
                        rcLogo = new Rectangle(int.Parse(logoSizeParts[0]), int.Parse(logoSizeParts[1]), int.Parse(logoSizeParts[2]),
                            int.Parse(logoSizeParts[3]));
                    ev.Graphics.DrawImage(Club.Image, rcLogo);
                    yPos += rcLogo.Height + rcLogo.Top;
                }

                yPos += 32;
                // Heading: the translated ticket label followed by the selected pos point's
                // description.
                pStr = @Translate("btnTicket") + " " + SelectedPosPoint.Description;
                ev.Graphics.DrawString(pStr, boldFont, normalBrush, 5, yPos);
                yPos += 10f;
                if (!string.IsNullOrEmpty(Club.TicketHeader))
                {
                    // The header is split only on CRLF. Each line is trimmed and drawn 20 units
                    // below the previous one.
                    foreach (var line in Club.TicketHeader.Split(new[] { "\r\n" },
                        StringSplitOptions.None))
                    {
                        yPos += 20f;
                        ev.Graphics.DrawString(line.Trim(), boldFont, normalBrush, 5, yPos);
                    }
                }
                // The customer name and id line appears only for a print member with a positive
                // id.
                if (mPrintMember!=null&&mPrintMember.MemberId > 0)
                {
                    yPos += 32;
                    pStr = Translate("lblCustomer") + ": " + mPrintMember.FullName + " [" +
                           mPrintMember.MemberId +
                           "]";
                    ev.Graphics.DrawString(pStr, boldFont, normalBrush, 5, yPos);
                }
                yPos += 20;
                ev.Graphics.DrawLine(Pens.Black, 5, yPos, 280, yPos);
                yPos += 20f;
                // DirectionRightToLeft at x 280 lines the time and date up against the right edge.
                ev.Graphics.DrawString(DateTime.Now.ToShortTimeString() + " " + DateTime.Now.ToShortDateString(),
                    boldFont, normalBrush, 280, yPos, new StringFormat(StringFormatFlags.DirectionRightToLeft));
                // itemCount and amount are accumulated per line. totalVatAmounts keeps one
                // PrintLine per distinct VAT rate, reusing VAT1 as the rate and Total as the tax
                // summed for it.
                var itemCount = 0;
                var amount = 0m;
                var totalVatAmounts = new List<PrintLine>();
                var freeFormPrinted = false;
                // A free-form entry replaces the article list. Only when mFree's DataContext is
                // the free-form view model are its note and amount printed. mFree is then cleared
                // and freeFormPrinted makes the loop over mPrintLines skip.
                if (mFree != null)
                {
                    if (mFree.DataContext is FreeFormUserControlViewModel freeFormUserControlViewModel)
                    {
                        yPos += 20f;
                        pStr = freeFormUserControlViewModel.Note;
                        ev.Graphics.DrawString(pStr, app.FontTahoma8Regular, normalBrush, 5, yPos,
                            new StringFormat());

                        var freeAmount = ClubUtilities.RoundMoney(freeFormUserControlViewModel.FreeAmount);
                        pStr = freeAmount.ToString();

                        ev.Graphics.DrawString(pStr, app.FontTahoma8Regular, normalBrush, 155f, yPos,
                            new StringFormat(StringFormatFlags.DirectionRightToLeft));

                        // The unrounded free amount is added; rounding is applied once, on the
                        // grand total.
                        amount += freeFormUserControlViewModel.FreeAmount;

                        mFree = null;
                        freeFormPrinted = true;
                    }
                }
                if (!freeFormPrinted && mPrintLines != null)
                {
                    // Column layout per line: quantity ends at x 30, article text sits in a
                    // 160-wide box from x 50, the line total ends at x 245, and the VAT label ends
                    // at x 280.
                    foreach (PrintLine ticket in mPrintLines)
                    {
                        yPos += 20;
                        pStr = ticket.Quantity.ToString();
                        ev.Graphics.DrawString(pStr, normalFont, normalBrush, 30, yPos,
                            new StringFormat(StringFormatFlags.DirectionRightToLeft));
                        // Articles may hold several lines separated by CRLF or LF. The first
                        // non-blank line is regular and later ones are italic, each one font
                        // height lower.
                        var articles = ticket.Article.Split(new[] { "\r\n","\n" },
                            StringSplitOptions.None);
                        var total = ClubUtilities.RoundMoney(ticket.Total);
                        pStr = total.ToString();
                        ev.Graphics.DrawString(pStr, normalFont, normalBrush, 245, yPos, stringFormatRight);
                        string vatPercent;
                        // With a single rate, a value such as 21.00 becomes "21%" by stripping
                        // ".00" or ",00" from its text, which covers both decimal separators. With
                        // two rates, 21 and 9 print as "21/9%".
                        if (ticket.VAT2 == 0)
                        {
                            vatPercent = ticket.VAT1.ToString().Replace(".00", "").Replace(",00", "") + "%";
                        }
                        else
                        {
                            vatPercent = $"{ticket.VAT1:0.##}/{ticket.VAT2:0.##}%";
                        }

                        // Row height for article sub-lines comes from the Tahoma 8 font's height
                        // on this printer's Graphics.
                        var lineHeight = app.FontTahoma8Regular.GetHeight(ev.Graphics);
                        var first = true;
                        foreach (var article in articles)
                        {
                            if (!string.IsNullOrWhiteSpace(article))
                            {
                                Font useFont;
                                if (!first)
                                {
                                    yPos += lineHeight;
                                    useFont = app.FontTahoma8Italic;
                                }
                                else
                                {
                                    useFont = app.FontTahoma8Regular;
                                    first = false;
                                }

                                // NoWrap clips a long article line to the 160-unit box instead of
                                // wrapping it over the columns.
                                ev.Graphics.DrawString(article, useFont, normalBrush, new RectangleF(50, yPos, 160, lineHeight), new StringFormat(StringFormatFlags.NoWrap));

                            }

                        }

                        // Tax included in a gross amount is amount * rate / (100 + rate). For
                        // example, 12.10 at 21% gives 12.10 * 21 / 121 = 2.10. Amount1 and Amount2
                        // are bucketed separately, by VAT1 and VAT2, against the rate kept in each
                        // bucket's VAT1.
                        var vatUsedFirstAmount = false;
                        var vatUsedSecondAmount = false;
                        foreach (PrintLine vatLine in totalVatAmounts)
                        {
                            if (vatLine.VAT1 == ticket.VAT1 && ticket.Amount1 > 0)
                            {
                                vatLine.Total += ClubUtilities.RoundMoney((ticket.Amount1 * ticket.VAT1) / (100 + ticket.VAT1));
                                vatUsedFirstAmount= true;
                            }

                            if (vatLine.VAT1 == ticket.VAT2 && ticket.Amount2 > 0)
                            {
                                vatLine.Total += ClubUtilities.RoundMoney((ticket.Amount2 * ticket.VAT2) / (100 + ticket.VAT2));
                                vatUsedSecondAmount = true;
                            }
                        }
                        // A new bucket is added only when no existing bucket took the amount. Zero
                        // rates and amounts of zero or less never create a bucket.
                        if (!vatUsedFirstAmount && ticket.Amount1 > 0 && ticket.VAT1 > 0)
                        {
                            totalVatAmounts.Add(new PrintLine() { VAT1 = ticket.VAT1, Total = ClubUtilities.RoundMoney((ticket.Amount1 * ticket.VAT1) / (100 + ticket.VAT1)) });
                        }
                        if (!vatUsedSecondAmount && ticket.Amount2 > 0 && ticket.VAT2 > 0)
                        {
                            totalVatAmounts.Add(new PrintLine() { VAT1 = ticket.VAT2, Total = ClubUtilities.RoundMoney((ticket.Amount2 * ticket.VAT2) / (100 + ticket.VAT2)) });
                        }
                        ev.Graphics.DrawString(vatPercent, normalFont, normalBrush, 280, yPos, new StringFormat(StringFormatFlags.DirectionRightToLeft));

                        // A reduction prints as, for example, "-10%", right-aligned to end at x
                        // 200 between the article and total columns.
                        if (ticket.Reduction > 0)
                        {
                            pStr = $"-{ticket.Reduction}%";
                            var stringFormat = new StringFormat { Alignment = StringAlignment.Far, FormatFlags = StringFormatFlags.NoWrap };
                            ev.Graphics.DrawString(pStr, app.FontTahoma8Regular, normalBrush, 200, yPos, stringFormat);
                        }

                        // Lines with a negative total are printed but not added to amount, so they
                        // do not lower the printed total.
                        if (ticket.Total >= 0)
                        {
                            amount += ticket.Total;
                        }

                        // itemCount sums quantities as given, including negative ones.
                        itemCount += ticket.Quantity;
                        // When a member is printed and ConnectedUser.Activities.FindById finds an
                        // entry for the article text, that text is repeated in the large bold font
                        // with 20 units of space on each side.
                        if (mPrintMember != null && mPrintMember.MemberId > 0 && ConnectedUser.Activities.FindById(ticket.Article)!=null)
                        {
                            yPos += 20;
                            ev.Graphics.DrawString(ticket.Article, boldFontBig, normalBrush, 10, yPos);
                            yPos += 20;
                        }

                        // An extra 10-unit gap follows only articles containing CRLF. LF-only
                        // articles get their italic rows but no extra gap.
                        if (ticket.Article.Contains("\r\n"))
                        {
                            yPos += 10;
                        }
                    }
                }
                // Totals block: a separator line, then the item count ending at x 30, the total
                // label starting at x 30, and the currency total in N2 format ending at x 245.
                yPos += 25;
                ev.Graphics.DrawLine(Pens.DarkGray, 30, yPos, 245, yPos);
                yPos += 5;
                pStr = itemCount.ToString();
                ev.Graphics.DrawString(pStr, titleFont, normalBrush, 30, yPos, new StringFormat(StringFormatFlags.DirectionRightToLeft));

                ev.Graphics.DrawString(Translate("lblTotal"), titleFont, normalBrush, 30, yPos);
                var total1 = ClubUtilities.RoundMoney(amount);
                ev.Graphics.DrawString(ConnectedUser.Currency + " " + total1.ToString("N2"),
                    titleFont, normalBrush, 245, yPos, stringFormatRight);
                yPos += 5f;
                // The pay method line is printed only when a description exists and the total is
                // nonzero.
                if (string.IsNullOrWhiteSpace(mPayMethodDescription) || amount == 0)
                {
                    pStr = "";
                }
                else
                {
                    pStr = mPayMethodDescription;
                    yPos += 25f;
                    ev.Graphics.DrawString(pStr, app.FontTahoma8Regular, normalBrush, 30, yPos, new StringFormat());
                }

                // The VAT summary is printed whenever mFree is null. That includes after a
                // free-form print, since mFree was cleared above, but then totalVatAmounts is
                // empty. It is skipped when mFree holds a control with a different DataContext.
                if (mFree == null)
                {
                    foreach (var vatTicket in totalVatAmounts)
                    {
                        // Each rate gets its own row, for example "VAT 21%" with its summed tax
                        // right-aligned at x 245.
                        yPos += 30;
                        pStr = Translate("lblvat") + " " + vatTicket.VAT1.ToString().Replace(".00", "").Replace(",00", "") + "%";
                        ev.Graphics.DrawString(pStr, normalFont, normalBrush, 30, yPos);
                        var total = ClubUtilities.RoundMoney(vatTicket.Total);
                        pStr = total.ToString();
                        ev.Graphics.DrawString(pStr, normalFont, normalBrush, 245, yPos,
                            new StringFormat(StringFormatFlags.DirectionRightToLeft));
                    }
                }

                // The remaining lines use centre alignment at x 150, so they centre on the ticket
                // width.
                var xPos1 = 150;
                var stringFormat1 = new StringFormat
                {
                    Alignment = StringAlignment.Center,
                    LineAlignment = StringAlignment.Center
                };
                // Credit line for a printed member whose credit is nonzero, negative credit
                // included.
                if (mPrintMember != null && mPrintMember.MemberId > 0 && mPrintMember.Credit != 0)
                {
                    yPos += 20;
                    pStr = Translate("lblcredit") + ": " + ConnectedUser.Currency + " " +
                           ClubUtilities.RoundMoney(mPrintMember.Credit);
                    ev.Graphics.DrawString(pStr, normalFont, normalBrush, 30, yPos);
                }

                // The null-conditional means a missing employee simply omits the "helped by" line.
                if (!string.IsNullOrWhiteSpace(CurrentEmployee?.FirstName))
                {
                    yPos += 20;
                    ev.Graphics.DrawString(Translate("lblhelpedby", CurrentEmployee.FirstName, $"", ""), normalFont,
                        normalBrush, xPos1, yPos, stringFormat1);
                }

                // Each CRLF-separated footer line is drawn 64 units below the previous one.
                foreach (var line in Club.TicketFooter.Split(new[] { "\r\n" }, StringSplitOptions.None))
                {
                    yPos += 64;
                    ev.Graphics.DrawString(line, normalFont, normalBrush, xPos1, yPos, stringFormat1);
                }

                stringFormat1.Dispose();
            }
            catch (Exception e)
            {
                // Any exception stops drawing this page and is shown to the user. HasMorePages is
                // never set, so the ticket is a single page.
                ShowStandardError(e);
            }
            finally
            {
                // Releases the GDI objects created at the top, on both the success and the error
                // path.
                stringFormatRight.Dispose();
                normalBrush.Dispose();
                normalFont.Dispose();
                boldFont.Dispose();
                regularFont.Dispose();
                titleFont.Dispose();
                boldFontBig.Dispose();
            }
        }

        private void Popup_Closed(object sender, EventArgs e)
        {
            try
            {
                // Clears the selected option menu when the popup closes, so the next popup opens
                // with nothing selected.
                SelectedOptionMenu = null;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "Popup_Closed");
            }
        }



        private void Connect()
        {
            try
            {

                // Progress messages go to the logon window while the data loads.
                SendMessageToLogon(Translate("Club Initializing..."), 30);

                // setClub must run first: it initialises the data tables that the PosPoints
                // lookups below read.
                setClub();

                SendMessageToLogon(Translate("CheckIn Initializing..."), 40);

                SendMessageToLogon(Translate("POS-Items Initializing...."), 70);

                ConnectTraceLog($"check PosPoints.Contains({ClubLogon.ClientSettings.PosPointId})", "Connect");
                // An unknown configured pos point id is replaced by 1 in the client settings, so
                // FindById below looks up pos point 1 instead.
                if (!ConnectedUser.PosPoints.Contains(ClubLogon.ClientSettings.PosPointId))
                {
                    ConnectTraceLog("PosPointId not found, reset to 1", "Connect");
                    ClubLogon.ClientSettings.PosPointId = 1;
                }

                ConnectTraceLog("read Language setting", "Connect");
                ((App)Application.Current).CultureId = ClubLogon.ClientSettings.Language;
                ConnectTraceLog("assign PosPoints to viewmodel", "Connect");
                PosPoints = ConnectedUser?.PosPoints;
                ConnectTraceLog($"FindById PosPointId={ClubLogon.ClientSettings.PosPointId}", "Connect");
                CalculationPageViewModel.mPosPoint = ConnectedUser.PosPoints.FindById(ClubLogon.ClientSettings.PosPointId);
                ConnectTraceLog("FindById OK, now Pay Methods", "Connect");
                ClubLogon?.SetProgress(70, Translate("Pay-Methods Initializing..."));
                ConnectTraceLog("SetProgress(70, Pay Methods) fired, about to Dispatcher.Invoke", "Connect");
                // Dispatcher.Invoke runs setSelectedPayMethod synchronously on the UI dispatcher,
                // whichever thread Connect is running on.
                Application.Current.Dispatcher.Invoke(new Action(setSelectedPayMethod));
                ConnectTraceLog("Connect() END", "Connect");
            }
            catch (Exception ex)
            {
                // The exception type, message and stack are traced before the general handler
                // runs.
                ConnectTraceLog("Connect() EXCEPTION: " + ex.GetType().Name + ": " + ex.Message, "Connect");
                ConnectTraceLog(ex.StackTrace ?? "(no stack)", "Connect");
                HandleGeneralError(ex);

            }
        }

        /// <summary>
        /// Resolves a typed or scanned code, in this order: ignore empty codes, require a database
        /// connection, log in an employee if none is set, the overrule codes, QR codes, then member
        /// lookup by QR id, barcode or numeric id. A member lookup failure is rerouted to an
        /// employee check-in in the catch block.
        /// </summary>
        public void CheckIn(string aId, bool aLogHistory = true, bool aIsBarcode = false, bool aCheckForEmployee = true)
        {
            try
            {

                AddDebugLog("CheckIn Start");

                // Empty codes are ignored before any database access.
                if (string.IsNullOrEmpty(aId))
                    return;
                if (!TestConnection.TestSqlConnection())
                {
                    return;
                }

                // While no employee is logged in, the code is tried only as an employee, by Mifare
                // barcode and then by bartender password. The method returns either way, so
                // members cannot check in until an employee is set.
                if (aCheckForEmployee && CurrentEmployee == null)
                { 
                    Employee emp=null;
                    
                    if (ClubUtilities.IsValidMifare(aId))
                    {
                        emp = ConnectedUser.Employees.FindByBarcode(aId);
                    }
                    if (emp == null)
                    {
                        emp=ConnectedUser.Employees.FindByPasswordBartender(aId);
                    }
                    if (emp != null)
                    {
                        CheckInEmployee(aId, false, emp);
                    }
                    return;
                }

                // The overrule code, typed rather than scanned, logs in the employee with id 1.
                if (aId == GetParameterValue("overrule_code") & !aIsBarcode)
                {
                    CheckInEmployee("1", false);
                    return;
                }
                // The pos point overrule is the parameter value followed by "1" or "2". For
                // example, with parameter 9999, typing 99991 selects pos point 1. An empty
                // parameter disables both variants.
                if (GetParameterValue("overrule_code_pospoint").Length > 0 &&
                          aId == GetParameterValue("overrule_code_pospoint")+"1" && !aIsBarcode)
                {
                    ClubLogon.ClientSettings.PosPointId = 1;
                    SelectedPosPoint = ConnectedUser.PosPoints.FindById(ClubLogon.ClientSettings.PosPointId);
                    AddDebugLog("PosPoint: " + SelectedPosPoint.Description, Color.Empty, "CheckIn");
                    AddDebugLog(
                        "Ticketprinter: " + ClubLogon.ClientSettings.BarTicketPrinter + ", PrintTicket = " +
                        ClubLogon.ClientSettings.BarTicketPrinter, Color.Empty, "CheckIn");
                    return;
                }

                if (GetParameterValue("overrule_code_pospoint").Length > 0  && aId == GetParameterValue("overrule_code_pospoint") + "2" && !aIsBarcode)
                {
                    ClubLogon.ClientSettings.PosPointId = 2;
                    SelectedPosPoint = ConnectedUser.PosPoints.FindById(ClubLogon.ClientSettings.PosPointId);
                    AddDebugLog("PosPoint: " + SelectedPosPoint.Description, Color.Empty, "CheckIn");
                    AddDebugLog(
                        "Ticketprinter: " + SelectedPosPoint.TicketPrinter + ", PrintTicket = " +
                        SelectedPosPoint.PrintTicket, Color.Empty, "CheckIn");
                    return;
                }

                // The unwrapped code replaces aId for every check below, including the messages in
                // the catch block.
                aId = ScanCode.Unwrap(ConnectedUser,aId);
                int iD = -1;
                try
                {
                    // A 36-character code containing a dash is treated as a QR code. If parsing
                    // fails, the error is logged and the code falls through with iD still -1.
                    if (aId.Contains("-") && aId.Length == 36)
                    {
                        var qrCode = new QrCode(ConnectedUser, aId);
                        AddDebugLog($"QRCode {qrCode.Id} scanned via {aId}", Color.Empty, "CheckIn");
                        // A QR scan is not treated as a barcode. A QR of neither member nor
                        // employee type then reaches the barcode branch, because its text does not
                        // parse as an int.
                        aIsBarcode = false;
                        if (qrCode.QrType == QrCode.QrTypes.Member)
                        {
                            iD = qrCode.ItemId;
                        }else 
                        if (qrCode.QrType == QrCode.QrTypes.Employee)
                        {
                            CheckInEmployee(qrCode.ItemId.ToString(),false);
                            return;
                        }
                    }
                }
                catch (Exception ex)
                {
                    AddDebugLog(ex, "CheckIn");
                }

                // Three lookups. A QR member id is used directly. A barcode lookup is used when
                // the code was scanned, has a leading zero (so "0123" is not turned into 123), or
                // is not numeric. Anything else, including "0", is a numeric member id.
                if (iD >= 0)
                {
                    // A member that cannot be found surfaces as a BLException from the constructor
                    // and is handled in the catch block.
                    var member = new Member(ConnectedUser, iD);
                    mMember = member;

                    if (member != null && CalculationPageViewModel != null)
                    {

                        CalculationPageViewModel.SelectedMember = new MemberInfoModel
                        {
                            MemberId = member.MemberId.ToString(),
                            balance = ConnectedUser.RoundMoneyNoRule(member.Credit),
                            Name = member.FullName
                        };
                        // The member photo is converted from the raw image only when the member
                        // has one.
                        if (CalculationPageViewModel.SelectedMember != null && member.HasImage)
                            CalculationPageViewModel.SelectedMember.BitmapImage = GetBitmapAsync(member.ImageRaw);
                    }
                }
                else if (aIsBarcode || (aId.StartsWith("0") && aId != "0") || (!int.TryParse(aId, out int intId)))
                {
                    var member = new Member(ConnectedUser, aId, IdType.Barcode);
                    mMember = member;
                    if (member != null && CalculationPageViewModel != null)
                    {
                        
                        CalculationPageViewModel.SelectedMember = new MemberInfoModel
                        {
                            MemberId = member.MemberId.ToString(),
                            balance = ConnectedUser.RoundMoneyNoRule(member.Credit),
                            Name = member.FullName
                        };
                        if (CalculationPageViewModel.SelectedMember != null && member.HasImage)
                            CalculationPageViewModel.SelectedMember.BitmapImage = GetBitmapAsync(member.ImageRaw);
                    }
                }
                else
                {
                    var member = new Member(ConnectedUser, Convert.ToInt32(aId));
                    mMember = member;
                    if (member != null && CalculationPageViewModel != null)
                    {

                        CalculationPageViewModel.SelectedMember = new MemberInfoModel
                        {
                            MemberId = member.MemberId.ToString(),
                            balance = ConnectedUser.RoundMoneyNoRule(member.Credit),
                            Name = member.FullName
                        };

                        if (CalculationPageViewModel.SelectedMember != null && member.HasImage)
                            CalculationPageViewModel.SelectedMember.BitmapImage = GetBitmapAsync(member.ImageRaw);
                    }
                }
                // The back-button memory is updated only when bar_default_member_id is numeric and
                // differs from the selected member. A null selected id converts to 0.
                if (int.TryParse(GetParameterValue("bar_default_member_id"),out int default_member_id))
                {
                    if (default_member_id != Convert.ToInt32(CalculationPageViewModel?.SelectedMember?.MemberId))
                    {
                        mLastMemberIdUsed = mMember.MemberId;
                        mLastMemberNameUsed = mMember.FullName;
                        if (mLastMemberNameUsed.Length > 0)
                        {
                            MemberBackButtonVisibility = Visibility.Visible;
                        }
                        else
                        {
                            MemberBackButtonVisibility = Visibility.Collapsed;
                        }
                    }
                }
                // After a successful lookup, the credit display is refreshed, an alert sound
                // plays, the message area is cleared, and the last-action time is reset.
                SetCredit();
                PlayWavResource("newalert.wav");
                SetInformation(string.Empty, MessageType.Information, false);
                mLastActionTimeStamp = DateTime.Now;
            }
            catch (Exception ex)
            {
                // A member-not-found or UID-not-found error for a code that matches no employee is
                // rethrown to the inner catch, which shows the not-found messages. Any other case
                // is tried as an employee check-in, with the employee already found, if there is
                // one.
                AddDebugLog(ex, "CheckIn");
                try
                {
                    // A code that matches no member and no employee reports the lookup error
                    // instead of locking the application.
                    Employee lEmp = null;
                    if (ex is BLException blEx &&
                        (blEx.ErrorCode == ReturnCodes.MemberNotFound || blEx.ErrorCode == ReturnCodes.UIDNotFound) &&
                        (lEmp = ConnectedUser.Employees.FindByBarcode(aId) ?? ConnectedUser.Employees.FindByPasswordBartender(aId)) == null)
                        throw;
                    CheckInEmployee(aId,true,lEmp);
                }
                catch (BLException bLException)
                {
                    // For MemberNotFound, both messages are set in turn, the timed barcode message
                    // last. Other error codes show nothing.
                    if (bLException.ErrorCode == ReturnCodes.MemberNotFound)
                        SetInformation(Translate("msgMemberNotFound", aId, string.Empty, string.Empty),
                            MessageType.Information, true);

                    if (bLException.ErrorCode == ReturnCodes.UIDNotFound ||
                        bLException.ErrorCode == ReturnCodes.MemberNotFound)
                    {
                        
                        var text = @DateTime.Now.ToShortTimeString() + " " +
                                   Translate("msgBarcodeNotFound", aId, string.Empty, string.Empty);
                        SetInformation(text, MessageType.Information, true);
                    }
                }
                
            }
            finally
            {
                // Runs after every path, including the early returns, so the back-button text
                // always matches the current state.
                SetBackButtonText();
                AddDebugLog("CheckIn End");
            }
        }

        /// <summary>
        /// Logs an employee in. A supplied aEmp is used as is. Otherwise the code is looked up by
        /// barcode or numeric id, then by bartender password. If nothing matches, the application
        /// is locked. dispatcherTimer is stopped while this runs and is started again only at the
        /// end of a successful check-in.
        /// </summary>
        public void CheckInEmployee(string aId, bool aIsBarcode = false,Employee aEmp=null)
        {

            try
            {
                if (!TestConnection.TestSqlConnection())
                {
                    return;
                }


                AddDebugLog("CheckInEmployee Start with ID: <" + aId + ">");
                dispatcherTimer.Stop();
                 var    CurrentEmployeeLocal = aEmp;
                    if (CurrentEmployeeLocal == null)
                {
                    try
                    {
                        // A non-numeric id makes Convert.ToInt32 throw here. That is logged, and
                        // the password lookup below still runs.
                        if (aIsBarcode)
                            CurrentEmployeeLocal = ConnectedUser.Employees.FindByBarcode(aId);
                        else
                            CurrentEmployeeLocal = ConnectedUser.Employees.FindById(Convert.ToInt32(aId));
                    }
                    catch (Exception ex)
                    {
                        AddDebugLog(ex, "CheckInEmployee");
                    }
                    if (CurrentEmployeeLocal == null)
                    {
                        CurrentEmployeeLocal = ConnectedUser.Employees.FindByPasswordBartender(aId);
                        if (CurrentEmployeeLocal == null)
                        {
                            LockApplication();
                            return;
                        }
                    }
                }
                if (CurrentEmployeeLocal != null)
                {
                    this.CurrentEmployee = CurrentEmployeeLocal;
                    // Only active clubs that the new employee has access to are offered.
                    Clubs = ConnectedUser?
                        .Clubs.Where(x => x.Active && CurrentEmployee.HasClubAccess(x.Id)).ToList();
                }

                if (CurrentEmployee == null)
                {
                    return;
                }

                // With an employee set, balance checking is turned off, buttons are rebuilt, and
                // navigation and the lock button are enabled.
                SetCheckBalance(false);
                SetButtons();
                SetInformation(string.Empty, MessageType.Information, false);
                PlayWavResource("Employee.wav");
                IsLockButtonEnabled = true;
                IsLeftNavigationViewEnabled = true;
                mLastActionTimeStamp = DateTime.Now;
                dispatcherTimer.Start();
                AddDebugLog("CheckInEmployee End");
            }
            catch (Exception ex)
            {

                HandleGeneralError(ex, "CheckInEmployee");
            }
        }



        /// <summary>
        /// Loads club data only when no current club exists. DbOwnerBar -1 means "use DbOwner", and
        /// 0 becomes 1. For example, DbOwnerBar -1 with DbOwner 0 ends at 1. Both adjustments are
        /// written back to the client settings.
        /// </summary>
        private void setClub()
        {
            try
            {
                if (ConnectedUser.CurrentClub == null)
                {
                    try
                    {
                        int DbOwnerBar = ClubLogon.ClientSettings.DbOwnerBar;
                        if (DbOwnerBar == -1)
                        {
                            ClubLogon.ClientSettings.DbOwnerBar = ClubLogon.ClientSettings.DbOwner;
                            DbOwnerBar = ClubLogon.ClientSettings.DbOwner;
                        }

                        if (ClubLogon.ClientSettings.DbOwnerBar == 0)
                        {
                            ClubLogon.ClientSettings.DbOwnerBar = 1;
                            DbOwnerBar = 1;
                        }

                        // General tables for the chosen owner, then POS tables, then multi-club
                        // stock, in that order.
                        ConnectedUser.InitGeneralDatatables(DbOwnerBar);
                        ConnectedUser.InitPosDatatables();
                        ConnectedUser.PosItems.RefreshMultiClubStock();

                    }
                    catch (BLException ex)
                    {
                        // An unknown database owner resets DbOwner to 1. Every BLException here
                        // then builds the club from DbOwner directly.
                        if (ex.ErrorCode == ReturnCodes.DBOwnerNotFound)
                        {
                            //Change Clublogon settings
                            ClubLogon.ClientSettings.DbOwner = 1;
                        }

                        ConnectedUser.CurrentClub = new Club(ConnectedUser, ClubLogon.ClientSettings.DbOwner);
                    }

                }

                ((App)Application.Current).Club = ConnectedUser.CurrentClub;

            }
            catch (Exception exception)
            {
                HandleGeneralError(exception, "setClub");
  
            }
        }
        /// <summary>
        /// Builds one menu entry per layout group of the selected pos point, using the group's icon
        /// or the bundled drinks icon. A layout group id with no matching pos group ends the method
        /// early, leaving Menus and the group tabs unchanged.
        /// </summary>
        private void SetNavigationTab()
        {
            try
            {
                // The backing field is replaced, and the Menus property is assigned and notified
                // only after the loop completes.
                menus = new ObservableCollection<MenuModel>();
                if (SelectedPosPoint.Layout != null)
                {
                    foreach (var layout in SelectedPosPoint.Layout.LayoutGroups())
                    {
                        if (layout != null)
                        {
                            var posGroup = ClubLogon.ConnectedUser.PosGroups.FindById(layout.GroupId);
                            if (posGroup != null)
                            {
                                menus.Add(new MenuModel()
                                {
                                    MenuName = posGroup.Description,
                                    BitmapImage = posGroup.Icon != null ? ConvertToBitmapImage(posGroup.Icon) : new BitmapImage(new Uri("pack://application:,,,/Resources/Drinks_Icon.png")),
                                    GroupId = layout.GroupId,
                                });
                            }
                            else
                            {
                                return;
                            }

                        }

                    }
                }

                Menus = menus;
                OnPropertyChanged("Menus");
                // The group tabs are redrawn from the new menu list.
                DesignGroupTabAsync();
            }
            catch (Exception exception)
            {
                HandleGeneralError(exception, "SetNavigationTab");

            }

        }

        /// <summary>
        /// Red when a minimum is set and stock is below it, green otherwise. For example, stock 3
        /// with minimum 5 is red, stock 5 with minimum 5 is green, and a minimum of 0 is always
        /// green.
        /// </summary>
        private SolidColorBrush CheckColourStatusColour(int stock, int minStock)
        {

            if (minStock > 0 && stock < minStock)
                return new SolidColorBrush(System.Windows.Media.Colors.Red);
            else
            {
                return new SolidColorBrush(System.Windows.Media.Colors.Green);
            }
        }
    }
}
