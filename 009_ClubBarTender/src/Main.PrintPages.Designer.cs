using System;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Drawing = System.Drawing;
using Printing = System.Drawing.Printing;
using IO = System.IO;
using Collections = System.Collections;
using Threading = System.Threading;
using Diagnostics = System.Diagnostics;
using Club_BarTender_Wpf.Models;

namespace ClubBarTender
{
    public partial class Main : BaseForm, CTEPDotNetLib.IServiceListener
    {
        private void PrintTicket_PrintPage(object sender, Printing.PrintPageEventArgs ev)
        {
            float y = 0f;
            string lString = null;

            // Deze methode representeert de pagina die je wilt afdrukken.
            // De parameter e herbergt gegevens over de afdrukpagina.
            // Het document afgedrukt zal de lengte hebben moeten zijn

            System.Drawing.Font normal = new System.Drawing.Font(Drawing.FontFamily.GenericSansSerif, 8, Drawing.FontStyle.Regular);
            System.Drawing.Font vet = new System.Drawing.Font(Drawing.FontFamily.GenericSansSerif, 8, Drawing.FontStyle.Bold);
            System.Drawing.Font cursief = new System.Drawing.Font(Drawing.FontFamily.GenericSansSerif, 8, Drawing.FontStyle.Italic);
            System.Drawing.Font hoofding = new System.Drawing.Font(Drawing.FontFamily.GenericSansSerif, 12, Drawing.FontStyle.Bold);
            System.Drawing.Font membernaam = new System.Drawing.Font(Drawing.FontFamily.GenericSansSerif, 18, Drawing.FontStyle.Bold);
            System.Drawing.SolidBrush drawBrush = new System.Drawing.SolidBrush(Drawing.Color.Black);
            System.Drawing.Rectangle rectImage;
            var drawFormatRight = new Drawing.StringFormat() { Alignment = Drawing.StringAlignment.Far };
            int total;
            decimal amount;
            Collections.Generic.List<PrintLine> vat;
            int rectImageHeight = 50;
            try
            {
                rectImage = new Drawing.Rectangle(5, 5, rectImageHeight, rectImageHeight);
                if (IO.File.Exists(TicketLogoPath()))
                {
                    y = 24f;

                    // Logo van de club op ticket afdrukken
                    if (GetParameterValue("ticket_logo_size").Split(';').Length == 4)
                    {
                        var logoSize = GetParameterValue("ticket_logo_size").Split(';');
                        rectImage = new Drawing.Rectangle(Conversions.ToInteger(logoSize[0]), Conversions.ToInteger(logoSize[1]), Conversions.ToInteger(logoSize[2]), Conversions.ToInteger(logoSize[3]));
                    }
                    else
                    {
                        rectImage = new Drawing.Rectangle(5, 5, 50, 50);
                    }

                    Drawing.Bitmap bitmap1 = (Drawing.Bitmap)Drawing.Image.FromFile(TicketLogoPath());
                    if (bitmap1 != null)
                    {
                        ev.Graphics.DrawImage(bitmap1, rectImage);
                        bitmap1.Dispose();
                    }

                    y += rectImage.Height + rectImage.Top;
                }
                else if (Club.Image != null) // Logo van de club op ticket afdrukken
                {
                    if (GetParameterValue("ticket_logo_size").Split(';').Length == 4)
                    {
                        var logoSize = GetParameterValue("ticket_logo_size").Split(';');
                        rectImage = new Drawing.Rectangle(Conversions.ToInteger(logoSize[0]), Conversions.ToInteger(logoSize[1]), Conversions.ToInteger(logoSize[2]), Conversions.ToInteger(logoSize[3]));
                    }

                    ev.Graphics.DrawImage(Club.Image, rectImage);
                    y += rectImage.Height + rectImage.Top;
                }

                y += 32f;
                // Description
                lString = string.Format("{0} {1}", Translate("btnTicket"), mPosPoint.Description);
                ev.Graphics.DrawString(lString, normal, drawBrush, 5f, y, new System.Drawing.StringFormat());
                y += 10f;

                // Ticket header lines
                if (Club.TicketHeader.Length > 0)
                {
                    string[] lArray = Club.TicketHeader.Split('\r');
                    int i = 0;
                    while (i < lArray.Length)
                    {
                        string lHeaderLine = lArray[i];
                        y += 20f;
                        ev.Graphics.DrawString(lHeaderLine.Trim(), normal, drawBrush, 5f, y, new System.Drawing.StringFormat());
                        System.Threading.Interlocked.Increment(ref i);
                    }
                }

                // Name of Member
                if (mPrintMember != null)
                    if (mPrintMember.MemberId > 0)
                    {
                        y += 32f;
                        lString = Translate("lblCustomer") + ": " + mPrintMember.FullName + " [" + mPrintMember.MemberId + "]";
                        ev.Graphics.DrawString(lString, normal, drawBrush, 5f, y, new System.Drawing.StringFormat());
                    }

                // Toon streep
                y += 20f;
                ev.Graphics.DrawLine(Drawing.Pens.Black, 5f, y, 280f, y);

                // Tijdstip factuur
                y += 20f;
                ev.Graphics.DrawString(DateAndTime.Now.ToShortTimeString() + " " + DateAndTime.Now.ToShortDateString(), normal, drawBrush, 280f, y, new System.Drawing.StringFormat(Drawing.StringFormatFlags.DirectionRightToLeft));
                total = 0;
                amount = 0m;

                // BTWs
                vat = new Collections.Generic.List<PrintLine>();

                // FREE NOTE
                if (mFree != null)
                {
                    y += 20f;
                    lString = mFree.txtNote.Text;
                    ev.Graphics.DrawString(lString, normal, drawBrush, 5f, y, new System.Drawing.StringFormat());
                    lString = Conversions.ToString(ConnectedUser.RoundMoney(mFree.FreeAmount));
                    ev.Graphics.DrawString(lString, normal, drawBrush, 155f, y, new System.Drawing.StringFormat(Drawing.StringFormatFlags.DirectionRightToLeft));
                    amount = decimal.Add(amount, mFree.FreeAmount);
                    mFree.Dispose();
                    mFree = null;
                }
                // REGULAR PRODUCT LINE
                else if (mPrintLines != null)
                {
                    foreach (var printLine in mPrintLines)
                    {
                        y += 20f;

                        // Quantity
                        lString = printLine.Quantity.ToString();
                        ev.Graphics.DrawString(lString, normal, drawBrush, 30f, y, new System.Drawing.StringFormat(Drawing.StringFormatFlags.DirectionRightToLeft));

                        // Description
                        lString = printLine.Article;
                        Drawing.Rectangle r = new Drawing.Rectangle(30, (int)Math.Round(y), 160, (int)Math.Round(y));
                        ev.Graphics.DrawString(lString, normal, drawBrush, r,
                            new System.Drawing.StringFormat(Drawing.StringFormatFlags.NoWrap));

                        // Total per item
                        lString = ConnectedUser.RoundMoney(printLine.Total).ToString();
                        ev.Graphics.DrawString(lString, normal, drawBrush, 245f, y, drawFormatRight);

                        // Display VAT percentage
                        if (decimal.Compare(printLine.VAT2, decimal.Zero) == 0)
                            lString = printLine.VAT1.ToString().Replace(".00", "").Replace(",00", "") + "%";
                        else
                        {
                            lString = printLine.VAT1.ToString().Replace(".00", "").Replace(",00", "") + "/" + printLine.VAT2.ToString().Replace(".00", "").Replace(",00", "") + "%";
                        }

                        // Add up VAT totals per tax rate (at both VAT1 and VAT2 levels)
                        bool bVatFound1 = false;
                        bool bVatFound2 = false;
                        foreach (var vatLine in vat)
                        {
                            if (decimal.Compare(vatLine.VAT1, printLine.VAT1) == 0 && decimal.Compare(printLine.Amount1, decimal.Zero) > 0)
                            {
                                vatLine.Total = decimal.Add(vatLine.Total, ConnectedUser.RoundMoney(decimal.Divide(decimal.Multiply(printLine.Amount1, printLine.VAT1), decimal.Add(new decimal(100L), printLine.VAT1))));
                                bVatFound1 = true;
                            }
                            if (decimal.Compare(vatLine.VAT1, printLine.VAT2) == 0 && decimal.Compare(printLine.Amount2, decimal.Zero) > 0)
                            {
                                vatLine.Total = decimal.Add(vatLine.Total, ConnectedUser.RoundMoney(decimal.Divide(decimal.Multiply(printLine.Amount2, printLine.VAT2), decimal.Add(new decimal(100L), printLine.VAT2))));
                                bVatFound2 = true;
                            }
                        }
                        if (!bVatFound1 && decimal.Compare(printLine.Amount1, decimal.Zero) > 0 && decimal.Compare(printLine.VAT1, decimal.Zero) > 0)
                        {
                            // If this tax rate is not yet in the list, insert it at the end
                            var newLine = new PrintLine() { VAT1 = printLine.VAT1, Total = ConnectedUser.RoundMoney(decimal.Divide(decimal.Multiply(printLine.Amount1, printLine.VAT1), decimal.Add(new decimal(100L), printLine.VAT1))) };
                            vat.Add(newLine);
                        }
                        if (!bVatFound2 && decimal.Compare(printLine.Amount2, decimal.Zero) > 0 && decimal.Compare(printLine.VAT2, decimal.Zero) > 0)
                        {
                            // If this tax rate is not yet in the list, insert it at the end
                            var newLine = new PrintLine() { VAT1 = printLine.VAT2, Total = ConnectedUser.RoundMoney(decimal.Divide(decimal.Multiply(printLine.Amount2, printLine.VAT2), decimal.Add(new decimal(100L), printLine.VAT2))) };
                            vat.Add(newLine);
                        }
                        ev.Graphics.DrawString(lString, normal, drawBrush, 280f, y, new System.Drawing.StringFormat(Drawing.StringFormatFlags.DirectionRightToLeft));
                        if (decimal.Compare(printLine.Reduction, decimal.Zero) > 0)
                        {
                            lString = "-" + printLine.Reduction + "%";
                            ev.Graphics.DrawString(lString, normal, drawBrush, 200f, y, new System.Drawing.StringFormat(Drawing.StringFormatFlags.DirectionRightToLeft));
                        }
                        amount = decimal.Add(amount, printLine.Total);
                        total = checked(total + printLine.Quantity);

                        // For a known member, display the activity name using a larger size.
                        if (mPrintMember != null)
                        {
                            if (mPrintMember.MemberId > 0 && ConnectedUser.Activities.FindById(printLine.Article) != null)
                            {
                                y += 20f;
                                ev.Graphics.DrawString(printLine.Article, membernaam, drawBrush, 10f, y, new System.Drawing.StringFormat(Drawing.StringFormatFlags.NoWrap));
                                y += 20f;
                            }
                        }

                        if (printLine.Article.Contains("\r\n"))
                            y += 10f;
                    }
                }

                // Display Totals (bold) for both number of items and amount payable
                y += 25f;
                ev.Graphics.DrawLine(Drawing.Pens.DarkGray, 30f, y, 245f, y);
                y += 5f;
                lString = total.ToString();
                ev.Graphics.DrawString(lString, hoofding, drawBrush, 30f, y, new System.Drawing.StringFormat(Drawing.StringFormatFlags.DirectionRightToLeft));
                lString = Translate("lblTotal");
                ev.Graphics.DrawString(lString, hoofding, drawBrush, 30f, y, new System.Drawing.StringFormat());
                lString = ConnectedUser.Currency + " " + ConnectedUser.RoundMoney(amount).ToString("N2");
                ev.Graphics.DrawString(lString, hoofding, drawBrush, 245f, y, drawFormatRight);

                // Display method of payment for this receipt
                y += 5f;
                if (mPayMethod == null || decimal.Compare(amount, decimal.Zero) == 0)
                    lString = "";
                else
                {
                    lString = mPayMethod.Description;
                    y += 25f;
                    ev.Graphics.DrawString(lString, normal, drawBrush, 30f, y, new System.Drawing.StringFormat());
                }

                // Print out breakdown per tax rate
                if (mFree == null)
                {
                    foreach (var vatLine in vat)
                    {
                        y += 30f;
                        lString = Translate("lblvat") + " " + vatLine.VAT1.ToString().Replace(".00", "").Replace(",00", "") + "%";
                        ev.Graphics.DrawString(lString, normal, drawBrush, 30f, y, new System.Drawing.StringFormat());
                        lString = ConnectedUser.RoundMoney(vatLine.Total).ToString();
                        ev.Graphics.DrawString(lString, normal, drawBrush, 245f, y, new System.Drawing.StringFormat(Drawing.StringFormatFlags.DirectionRightToLeft));
                    }
                }

                // Add some space
                y += 10f;
                int yStart = 150;

                // Set these to be centered instead of the default of near (left)
                var sf = new Drawing.StringFormat() { LineAlignment = Drawing.StringAlignment.Center, Alignment = Drawing.StringAlignment.Center };

                // If customer (not anonymous) and non zero credit balance, print the credit
                if (mPrintMember != null)
                    if (mPrintMember.MemberId > 0 && decimal.Compare(mPrintMember.Credit, decimal.Zero) != 0)
                    {
                        y += 20f;
                        lString = Translate("lblcredit") + string.Format(": {0} ", ConnectedUser.Currency) + ConnectedUser.RoundMoney(mPrintMember.Credit).ToString();
                        ev.Graphics.DrawString(lString, normal, drawBrush, 30f, y, new System.Drawing.StringFormat());
                        y += 10f;
                    }

                // Print any QR codes
                if (Operators.CompareString(GetParameterValue("bar_aggregate_qr_ticket"), "1", false) == 0)
                {
                    int durationMinutes = 60;
                    string DurationMinutesString = GetParameterValue("qr_code_duration_minutes");
                    double DurationMinutesDbl = 0d;
                    if (IsNum(DurationMinutesString, ref DurationMinutesDbl))
                        durationMinutes = Conversions.ToInteger(GetParameterValue("qr_code_duration_minutes"));
                    int qrCodesFound = 0;
                    if (mPrintLines != null)
                    {
                        foreach (var printLine in mPrintLines)
                        {
                            if (printLine.QRCode && printLine.QRCodePosItem is object && mPrintMember != null)
                            {
                                qrCodesFound = checked(qrCodesFound + 1);
                                var mbrQRCode = mPrintMember.GetQrCode(CurrentEmployee.FullName, DateAndTime.Now.AddMinutes(durationMinutes), printLine.QRCodePosItem.Id);
                                y += 20f;
                                ev.Graphics.DrawString(Translate("LBLVALIDUNTIL") + string.Format(" {0:HH:mm}", DateAndTime.Now.AddMinutes(durationMinutes)), normal, drawBrush, yStart, y, sf);
                                y += 20f;
                                var rect = new Drawing.Rectangle(86, (int)Math.Round(y), 128, 128);
                                ev.Graphics.DrawImage(Drabezo.TorveNo.BusinessLayer.ClubUtilities.GetQrImage(mbrQRCode.QrString), rect);
                                y += 128f;
                            }
                        }
                    }

                    if (qrCodesFound > 0)
                    {
                        y += 20f;
                        ev.Graphics.DrawString(Translate("lblQRcodeDistance"), normal, drawBrush, yStart, y, sf);
                        y += 20f;
                        ev.Graphics.DrawString(Translate("lblQRCode1perPerson"), normal, drawBrush, yStart, y, sf);
                    }
                }

                if (CurrentEmployee.FirstName.Trim().Length > 0)
                {
                    y += 20f;
                    ev.Graphics.DrawString(Translate("lblhelpedby", CurrentEmployee.FirstName, "", ""), normal, drawBrush, yStart, y, sf);
                }

                // Print the 'footer' notice (to be defined in the parameters of the database, first lines)
                string[] lArray1 = Club.TicketFooter.Split('\r');
                int i1 = 0;
                while (i1 < lArray1.Length)
                {
                    string lFootLine = lArray1[i1];
                    y += 64f;
                    ev.Graphics.DrawString(lFootLine, normal, drawBrush, yStart, y, sf);
                    System.Threading.Interlocked.Increment(ref i1);
                }

                sf.Dispose();
                drawBrush.Dispose();
                normal.Dispose();
                vet.Dispose();
                cursief.Dispose();
                hoofding.Dispose();
                drawFormatRight.Dispose();
                membernaam.Dispose();
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                ShowStandardError(ex, "", "");
                ProjectData.ClearProjectError();
            }
        }

        private void PrintTableTicket_PrintPage(object sender, Printing.PrintPageEventArgs ev)
        {
            float y = 0f;
            string lString = null;

            // Deze methode representeert de pagina die je wilt afdrukken.
            // De parameter e herbergt gegevens over de afdrukpagina.
            // Het document afgedrukt zal de lengte hebben moeten zijn

            System.Drawing.Font normal = new System.Drawing.Font(Drawing.FontFamily.GenericSansSerif, 8, Drawing.FontStyle.Regular);
            System.Drawing.Font cursief = new System.Drawing.Font(Drawing.FontFamily.GenericSansSerif, 8, Drawing.FontStyle.Italic);
            System.Drawing.Font hoofding = new System.Drawing.Font(Drawing.FontFamily.GenericSansSerif, 12, Drawing.FontStyle.Bold);
            System.Drawing.SolidBrush drawBrush = new System.Drawing.SolidBrush(Drawing.Color.Black);
            System.Drawing.Rectangle rectImage;
            var drawFormatRight = new Drawing.StringFormat() { Alignment = Drawing.StringAlignment.Far };
            int total;
            decimal amount;
            try
            {
                rectImage = new Drawing.Rectangle(5, 5, 50, 50);
                total = 0;
                amount = decimal.Zero;
                if (IO.File.Exists(TicketLogoPath()))
                {
                    y = 24f;

                    // Logo van de club op ticket afdrukken
                    if (GetParameterValue("ticket_logo_size").Split(';').Length == 4)
                    {
                        var logoSize = GetParameterValue("ticket_logo_size").Split(';');
                        rectImage = new Drawing.Rectangle(Conversions.ToInteger(logoSize[0]), Conversions.ToInteger(logoSize[1]), Conversions.ToInteger(logoSize[2]), Conversions.ToInteger(logoSize[3]));
                    }
                    else
                    {
                        rectImage = new Drawing.Rectangle(5, 5, 50, 50);
                    }

                    Drawing.Bitmap bitmap1 = (Drawing.Bitmap)Drawing.Image.FromFile(TicketLogoPath());
                    if (bitmap1 != null)
                    {
                        ev.Graphics.DrawImage(bitmap1, rectImage);
                        bitmap1.Dispose();
                    }

                    y += rectImage.Height + rectImage.Top;
                    lString = Club.Description;
                    ev.Graphics.DrawString(lString, hoofding, drawBrush, 60f, y, new System.Drawing.StringFormat());
                }
                else if (Club.Image != null) // Logo van de club op ticket afdrukken
                {
                    if (GetParameterValue("ticket_logo_size").Split(';').Length == 4)
                    {
                        var logoSize = GetParameterValue("ticket_logo_size").Split(';');
                        rectImage = new Drawing.Rectangle(Conversions.ToInteger(logoSize[0]), Conversions.ToInteger(logoSize[1]), Conversions.ToInteger(logoSize[2]), Conversions.ToInteger(logoSize[3]));
                    }

                    ev.Graphics.DrawImage(Club.Image, rectImage);
                    y += rectImage.Height + rectImage.Top;
                }

                y += 32f;
                // Description
                lString = Translate("btnTicket") + " " + mPosPoint.Description;
                ev.Graphics.DrawString(lString, normal, drawBrush, 5f, y, new System.Drawing.StringFormat());
                y += 32f;
                // Table
                lString = My.MyProject.Application.ConnectedUser.PosTables.FindById(mPrintTableTicket.TableId).Description;
                ev.Graphics.DrawString(lString, normal, drawBrush, 5f, y, new System.Drawing.StringFormat());
                if (mPrintTableTicket.TicketNumber > 0)
                {
                    y += 32f;
                    lString = My.MyProject.Application.Translate("lblOrderNo") + ": " + mPrintTableTicket.TicketNumber;
                    ev.Graphics.DrawString(lString, normal, drawBrush, 5f, y, new System.Drawing.StringFormat());
                }
                else if (mPrintTableTicket.Order != null)
                {
                    y += 32f;
                    lString = My.MyProject.Application.Translate("lblOrderNo") + ": " + mPrintTableTicket.Order.Id;
                    ev.Graphics.DrawString(lString, normal, drawBrush, 5f, y, new System.Drawing.StringFormat());
                    if (mPrintTableTicket.Order.Memo.Length > 0)
                    {
                        string[] lArray1 = mPrintTableTicket.Order.Memo.Split('\r');
                        int i1 = 0;
                        while (i1 < lArray1.Length)
                        {
                            string lHeaderLine = lArray1[i1];
                            y += 20f;
                            ev.Graphics.DrawString(lHeaderLine, cursief, drawBrush, 5f, y, new System.Drawing.StringFormat());
                            System.Threading.Interlocked.Increment(ref i1);
                        }
                    }
                }

                if (mPrintTableTicket.CreatedBy.Length > 0)
                {
                    y += 32f;
                    lString = My.MyProject.Application.Translate("lblFrom") + ": " + mPrintTableTicket.CreatedBy;
                    ev.Graphics.DrawString(lString, normal, drawBrush, 5f, y, new System.Drawing.StringFormat());
                }

                // Toon streep
                y += 20f;
                ev.Graphics.DrawLine(Drawing.Pens.Black, 5f, y, 265f, y);

                // Tijdstip order
                y += 20f;
                ev.Graphics.DrawString(DateAndTime.Now.ToShortTimeString() + " " + DateAndTime.Now.ToShortDateString(), normal, drawBrush, 265f, y, new System.Drawing.StringFormat(Drawing.StringFormatFlags.DirectionRightToLeft));
                y += 20f;
                foreach (var lItem in mPrintTableTicket.Lines)
                {
                    if (mPrintTableTicketPrinter.Length == 0 || Operators.CompareString(lItem.Printer, mPrintTableTicketPrinter, false) == 0)
                    {
                        y += 20f;

                        // Quantity
                        lString = lItem.Quantity.ToString();
                        ev.Graphics.DrawString(lString, normal, drawBrush, 30f, y, new System.Drawing.StringFormat(Drawing.StringFormatFlags.DirectionRightToLeft));

                        // Description
                        lString = lItem.Description;
                        Drawing.Rectangle r = new Drawing.Rectangle(30, (int)Math.Round(y), 200, (int)Math.Round(y));
                        ev.Graphics.DrawString(lString, normal, drawBrush, r, new System.Drawing.StringFormat(Drawing.StringFormatFlags.NoWrap));

                        // Total per item
                        lString = ConnectedUser.RoundMoney(lItem.Total).ToString("N2");
                        ev.Graphics.DrawString(lString, normal, drawBrush, 265f, y, drawFormatRight);

                        // Extra Info
                        if (lItem.ExtraInfo.Length > 0)
                        {
                            string[] lArray = lItem.ExtraInfo.Split('\r');
                            int i = 0;
                            while (i < lArray.Length)
                            {
                                string lHeaderLine = lArray[i];
                                y += 20f;
                                ev.Graphics.DrawString(lHeaderLine.Trim(), cursief, drawBrush, 5f, y, new System.Drawing.StringFormat());
                                System.Threading.Interlocked.Increment(ref i);
                            }
                        }

                        amount = decimal.Add(amount, lItem.Total);
                        total = checked(total + lItem.Quantity);
                    }
                }

                // Display Totals (bold) for both number of items and amount payable
                y += 25f;
                ev.Graphics.DrawLine(Drawing.Pens.DarkGray, 30f, y, 265f, y);
                y += 5f;
                lString = total.ToString();
                ev.Graphics.DrawString(lString, hoofding, drawBrush, 30f, y, new System.Drawing.StringFormat(Drawing.StringFormatFlags.DirectionRightToLeft));
                lString = Translate("lblTotal");
                ev.Graphics.DrawString(lString, hoofding, drawBrush, 30f, y, new System.Drawing.StringFormat());
                lString = ConnectedUser.Currency + " " + ConnectedUser.RoundMoney(amount).ToString("N2");
                ev.Graphics.DrawString(lString, hoofding, drawBrush, 265f, y, drawFormatRight);
                if (mPrintTableTicket.Order is null)
                {
                    if (CurrentEmployee is object && CurrentEmployee.FirstName.Trim().Length > 0)
                    {
                        y += 20f;
                        ev.Graphics.DrawString(Translate("lblhelpedby", CurrentEmployee.FirstName, "", ""), normal, drawBrush, 5f, y, new System.Drawing.StringFormat());
                    }
                }

                drawBrush.Dispose();
                normal.Dispose();
                cursief.Dispose();
                hoofding.Dispose();
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                ShowStandardError(ex, "", "");
                ProjectData.ClearProjectError();
            }
        }

        private void UpdateProgressMessaging(string aText)
        {
            AddDebugLog("UpdateProgressMessaging: " + aText);
            if (aText.StartsWith("BANKSYS INFO"))
            {
                mMessageFormBanksys?.AddInfo(aText.Substring(12).Trim());
            }
            // kaart geplaatst, nu de gebruiker de vraag beantwoorden
            else if (aText.StartsWith("BANKSYS SUCCESS"))
            {
                // alles ok geweest en af te handelen
                PayItems(true, aText.Substring(15).Trim());
            }
            else if (aText.StartsWith("BANKSYS FAIL"))
            {
                // mislukt
                mMessageFormBanksys?.Close();
                var lMessageForm = new MessageForm(aText.Substring(12).Trim(), true);
                lMessageForm.ShowDialog();
                lMessageForm.Dispose();
            }

            else
            {
                // gewone message tonen
                var lMessageForm = new MessageForm(aText, true);
                lMessageForm.ShowDialog();
                lMessageForm.Dispose();
            }
        }

        public void ReceiveMessages()
        {
            try
            {
                var lReceivePacket = receivingUdpClient.Receive(ref RemoteIpEndPoint);
                string lMessage = new string(System.Text.Encoding.ASCII.GetChars(lReceivePacket));
                if (Operators.CompareString(lMessage, "EXIT", false) == 0)
                {
                    Invoke(new Action(Close));
                }
                else if (Operators.CompareString(lMessage, "SHUTDOWN", false) == 0)
                {
                    Diagnostics.Process.Start("Shutdown", "/s");
                    Invoke(new Action(Close));
                }
                else if (Operators.CompareString(lMessage, "RESTART", false) == 0)
                {
                    Diagnostics.Process.Start("Shutdown", "/r");
                    Invoke(new Action(Close));
                }
                else if (lMessage.StartsWith("MESSAGE"))
                {
                    object[] args = new object[] { lMessage.Substring(7) };
                    Invoke(new UpdateProgressDelegateMessaging(UpdateProgressMessaging), args);
                }
                else if (lMessage.StartsWith("BANKSYS"))
                {
                    object[] args1 = new object[] { lMessage };
                    Invoke(new UpdateProgressDelegateMessaging(UpdateProgressMessaging), args1);
                }

                NewInitialize();
            }

            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                AddDebugLog(ex);
                if (!(ex is ObjectDisposedException) && !IsDisposed)
                    NewInitialize();
                ProjectData.ClearProjectError();
            }
        }

        public void NewInitialize()
        {
            ThreadReceive = new Threading.Thread(ReceiveMessages);
            ThreadReceive.Start();
        }

        private void StartListening()
        {
            try
            {
                if (receivingUdpClient is object)
                    return;
                AddDebugLog("StartListening on port: 11002");
                var listenerUDP = new UDPListener();
                receivingUdpClient = listenerUDP.StartListening(11002);
                if (receivingUdpClient is null)
                    return;
                ThreadReceive = new Threading.Thread(ReceiveMessages);
                ThreadReceive.Start();
            }

            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                AddDebugLog(ex);
                ConnectedUser.InsertLoggingError(ex.Message, "Bar");
                ProjectData.ClearProjectError();
            }
        }

        private BuildStringType BS
        {
            get
            {
                return _BS;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var eventDelegate = new BuildStringType.StringOKEventHandler(SB_StringOK);
                var h = _BS;
                if (h is object)
                    h.StringOK -= eventDelegate;
                _BS = value;
                h = _BS;
                if (h is object)
                    h.StringOK += eventDelegate;
            }
        }

        protected override void WndProc(ref System.Windows.Forms.Message msg)
        {
            switch (msg.Msg)
            {
                // A new barcode scanned, Reset stringBuilder
                case 1024:
                    {
                        BS.BuildString(msg.LParam);
                        break;
                    }

                case 33024:
                    {
                        // Fingerprint sensor generates other signal
                        if (msg.WParam.ToInt32() == 1)       // Finger placed
                        {
                            if (!mFingerOnDevice)
                            {
                                GetImageSecugenFDU03orFDU04(0);
                                mFingerOnDevice = true;  // Prevent signal multiple times
                            }
                        }
                        else if (msg.WParam.ToInt32() == 0)   // Finger remove
                        {
                            mFingerOnDevice = false;
                        }

                        break;
                    }
            }

            base.WndProc(ref msg);
        }
    }
}
