using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace ClubCheckIn
{
    public partial class Main : Form
    {
        private void TranlateResources(object aControl)
        {
            try
            {
                if ((aControl is Button | aControl is Label | aControl is RadioButton | aControl is CheckBox | aControl is TabPage | aControl is GroupBox) && Conversions.ToDouble(NewLateBinding.LateGet(NewLateBinding.LateGet(aControl, null, "text", new object[0], null, null, null), null, "length", new object[0], null, null, null)) > 0.0 && (NewLateBinding.LateGet(aControl, null, "tag", new object[0], null, null, null) == null || Operators.CompareString(NewLateBinding.LateGet(aControl, null, "tag", new object[0], null, null, null).ToString(), "*", TextCompare: false) != 0))
                {
                    NewLateBinding.LateSet(aControl, null, "text", new object[1] { My.MyProject.Application.Translate(Conversions.ToString(NewLateBinding.LateGet(aControl, null, "name", new object[0], null, null, null))) }, null, null);
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                ProjectData.ClearProjectError();
            }
            if (aControl is ToolStrip)
            {
                try
                {
                    IEnumerator enumerator = default(IEnumerator);
                    try
                    {
                        enumerator = ((ToolStrip)aControl).Items.GetEnumerator();
                        while (enumerator.MoveNext())
                        {
                            ToolStripItem toolStripItem = (ToolStripItem)enumerator.Current;
                            if (Conversions.ToBoolean(Operators.AndObject(Operators.NotObject(Operators.CompareObjectEqual(toolStripItem.Tag, "*", TextCompare: false)), !(toolStripItem is ToolStripSeparator))))
                            {
                                toolStripItem.Text = My.MyProject.Application.Translate(toolStripItem.Name);
                                if (toolStripItem is ToolStripDropDownButton toolStripDropDownButton)
                                {
                                    IEnumerator enumerator2 = default(IEnumerator);
                                    try
                                    {
                                        enumerator2 = toolStripDropDownButton.DropDownItems.GetEnumerator();
                                        while (enumerator2.MoveNext())
                                        {
                                            object dropDownItem = RuntimeHelpers.GetObjectValue(enumerator2.Current);
                                            try
                                            {
                                                NewLateBinding.LateSet(dropDownItem, null, "text", new object[1] { My.MyProject.Application.Translate(Conversions.ToString(NewLateBinding.LateGet(dropDownItem, null, "name", new object[0], null, null, null))) }, null, null);
                                            }
                                            catch (Exception ex)
                                            {
                                                ProjectData.SetProjectError(ex);
                                                MessageBox.Show(ex.Message, "ToolStripDropDownButton");
                                                ProjectData.ClearProjectError();
                                            }
                                        }
                                    }
                                    finally
                                    {
                                        if (enumerator2 is IDisposable)
                                        {
                                            (enumerator2 as IDisposable).Dispose();
                                        }
                                    }
                                }
                            }
                        }
                    }
                    finally
                    {
                        if (enumerator is IDisposable)
                        {
                            (enumerator as IDisposable).Dispose();
                        }
                    }
                }
                catch (Exception ex)
                {
                    ProjectData.SetProjectError(ex);
                    MessageBox.Show(ex.Message, "Toolstrip");
                    ProjectData.ClearProjectError();
                }
            }
            if (aControl is DataGridView)
            {
                try
                {
                    IEnumerator enumerator3 = default(IEnumerator);
                    try
                    {
                        enumerator3 = ((DataGridView)aControl).Columns.GetEnumerator();
                        while (enumerator3.MoveNext())
                        {
                            DataGridViewColumn dataGridViewColumn = (DataGridViewColumn)enumerator3.Current;
                            if (Conversions.ToBoolean(Operators.NotObject(Operators.CompareObjectEqual(dataGridViewColumn.Tag, "*", TextCompare: false))))
                            {
                                dataGridViewColumn.HeaderText = My.MyProject.Application.Translate(dataGridViewColumn.Name);
                            }
                        }
                    }
                    finally
                    {
                        if (enumerator3 is IDisposable)
                        {
                            (enumerator3 as IDisposable).Dispose();
                        }
                    }
                }
                catch (Exception ex)
                {
                    ProjectData.SetProjectError(ex);
                    MessageBox.Show(ex.Message, "Datagridview");
                    ProjectData.ClearProjectError();
                }
            }
            if (!(aControl is Control))
            {
                return;
            }
            try
            {
                IEnumerator enumerator4 = default(IEnumerator);
                try
                {
                    enumerator4 = ((IEnumerable)NewLateBinding.LateGet(aControl, null, "controls", new object[0], null, null, null)).GetEnumerator();
                    while (enumerator4.MoveNext())
                    {
                        Control control = (Control)enumerator4.Current;
                        if (control.Tag == null || Operators.CompareString(control.Tag.ToString(), "*", TextCompare: false) != 0)
                        {
                            try
                            {
                                TranlateResources(control);
                            }
                            catch (Exception ex)
                            {
                                ProjectData.SetProjectError(ex);
                                MessageBox.Show(control.Name + " " + ex.Message, "recursive");
                                ProjectData.ClearProjectError();
                            }
                        }
                    }
                }
                finally
                {
                    if (enumerator4 is IDisposable)
                    {
                        (enumerator4 as IDisposable).Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                MessageBox.Show(ex.Message, "recursive");
                ProjectData.ClearProjectError();
            }
        }

        private void btnDownAct_Click(object sender, EventArgs e)
        {
            mCntActStart = checked(mCntActStart + 8);
            SetReservations();
        }

        private void btnUpAct_Click(object sender, EventArgs e)
        {
            mCntActStart = checked(mCntActStart - 8);
            if (mCntActStart < 1)
            {
                mCntActStart = 1;
            }
            SetReservations();
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            if (DataGridView1.SelectedRows.Count == 0 || !TestConnection.TestSqlConnection(false, false))
            {
                return;
            }
            int sequenceNo = Conversions.ToInteger(DataGridView1.SelectedRows[0].Cells[set_sequence_no.Name].Value);
            if (sequenceNo < 0)
            {
                return;
            }
            try
            {
                Timer1.Stop();
                string calendarId = Conversions.ToString(DataGridView1.SelectedRows[0].Cells[cal_id.Name].Value);
                mNbrOfReservations = Conversions.ToInteger(DataGridView1.SelectedRows[0].Cells[lblQuantity.Name].Value);
                mCalendarItem = new CalendarItem(ConnectedUser, Conversions.ToInteger(calendarId), 0);
                Timer1.Start();
                if (PrinterSettings.InstalledPrinters.Count > 0)
                {
                    printReservation.Print();
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                ProjectData.ClearProjectError();
            }
        }

        private void btnClose2_Click(object sender, EventArgs e)
        {
            Process.Start("Shutdown", "/s");
            Close();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void SetClock()
        {
            txtClock.Text = DateAndTime.Now.ToShortTimeString();
        }

        protected void printReservation_PrintPage(object sender, PrintPageEventArgs ev)
        {
            try
            {
                AddLog("Start: printReservation_PrintPage");
                float top = 0f;
                string text = null;
                Rectangle rectangle = default(Rectangle);
                Font normalFont = new Font(FontFamily.GenericSansSerif, 8f);
                Font italicFont = new Font(FontFamily.GenericSansSerif, 8f, FontStyle.Italic);
                Font titleFont = new Font(FontFamily.GenericSansSerif, 12f, FontStyle.Bold);
                SolidBrush brush = new SolidBrush(Color.Black);
                checked
                {
                    if (File.Exists(TicketLogoPath()))
                    {
                        if (My.MyProject.Application.GetParameterValue("ticket_logo_size").Split(';').Length == 4)
                        {
                            string[] sizeParts = My.MyProject.Application.GetParameterValue("ticket_logo_size").Split(';');
                            rectangle = new Rectangle(Conversions.ToInteger(sizeParts[0]), Conversions.ToInteger(sizeParts[1]), Conversions.ToInteger(sizeParts[2]), Conversions.ToInteger(sizeParts[3]));
                        }
                        else
                        {
                            rectangle = new Rectangle(5, 5, 50, 50);
                        }
                        Bitmap logo = (Bitmap)Image.FromFile(TicketLogoPath());
                        if (logo != null)
                        {
                            ev.Graphics.DrawImage(logo, rectangle);
                            logo.Dispose();
                        }
                        top += rectangle.Height + rectangle.Top;
                    }
                    else if (ConnectedUser.CurrentClub.Image != null)
                    {
                        if (My.MyProject.Application.GetParameterValue("ticket_logo_size").Split(';').Length == 4)
                        {
                            string[] sizeParts = My.MyProject.Application.GetParameterValue("ticket_logo_size").Split(';');
                            rectangle = new Rectangle(Conversions.ToInteger(sizeParts[0]), Conversions.ToInteger(sizeParts[1]), Conversions.ToInteger(sizeParts[2]), Conversions.ToInteger(sizeParts[3]));
                        }
                        ev.Graphics.DrawImage(ConnectedUser.CurrentClub.Image, rectangle);
                        top += rectangle.Height + rectangle.Top;
                    }
                    if (DateTime.Compare(mCalendarItem.StartTime.Date, DateAndTime.Today) == 0)
                    {
                        text = My.MyProject.Application.Translate("lblbookingstatus").ToUpper();
                        ev.Graphics.DrawString(text, titleFont, brush, 290f, 10f, new StringFormat(StringFormatFlags.DirectionRightToLeft));
                    }
                    text = ConnectedUser.CurrentClub.Description;
                    ev.Graphics.DrawString(text, titleFont, brush, 60f, top, new StringFormat());
                    top += 35f;
                    Rectangle destRect = new Rectangle(5, (int)Math.Round((double)(top + 2f)), 15, 15);
                    ev.Graphics.DrawImage(My.Resources.Resources.clock.ToBitmap(), destRect);
                    text = mCalendarItem.Description;
                    ev.Graphics.DrawString(text, titleFont, brush, 25f, top, new StringFormat());
                    AddLog("printReservation_PrintPage: " + mCalendarItem.Description + " | " + mCalendarItem.StartTime.ToShortDateString());
                    top += 35f;
                    text = string.Format(My.MyProject.Application.Translate("lblAktivityOnBetween"), mCalendarItem.StartTime.ToShortDateString(), mCalendarItem.StartTime.ToShortTimeString(), mCalendarItem.StopTime.ToShortTimeString());
                    ev.Graphics.DrawString(text, normalFont, brush, 5f, top, new StringFormat());
                    top += 20f;
                    text = My.MyProject.Application.Translate("lblPlaces") + " " + mNbrOfReservations.ToString();
                    ev.Graphics.DrawString(text, normalFont, brush, 5f, top, new StringFormat());
                    top += 20f;
                    text = My.MyProject.Application.Translate("lblBookedOn") + " " + DateAndTime.Now.ToString("dd-MM-yyyy HH:mm");
                    ev.Graphics.DrawString(text, normalFont, brush, 5f, top, new StringFormat());
                    if (mCalendarItem.RoomId > 0)
                    {
                        top += 20f;
                        text = My.MyProject.Application.Translate("lblroom") + " " + mCalendarItem.Room.Description;
                        ev.Graphics.DrawString(text, normalFont, brush, 5f, top, new StringFormat());
                    }
                    top += 25f;
                    ev.Graphics.DrawLine(Pens.Red, 5f, top, 300f, top);
                    double parsedSize = 0d;
                    if (My.MyProject.Application.IsNum(My.MyProject.Application.GetParameterValue("print_ticket_fontsize_checkinstatus"), ref parsedSize))
                    {
                        int fontSize = Conversions.ToInteger(My.MyProject.Application.GetParameterValue("print_ticket_fontsize_checkinstatus"));
                        italicFont = new Font(FontFamily.GenericSansSerif, fontSize, FontStyle.Italic);
                    }
                    top += 10f;
                    text = My.MyProject.Application.Translate("lblmemberid") + " " + mMember.MemberId.ToString() + "  " + mMember.FullName;
                    ev.Graphics.DrawString(text, italicFont, brush, 5f, top, new StringFormat());
                    if (Operators.CompareString(My.MyProject.Application.GetParameterValue("print_ticket_show_status"), "0", TextCompare: false) != 0)
                    {
                        top += 15f;
                        if (mMember.CheckInMessage.Length > 50)
                        {
                            text = mMember.CheckInMessage.Substring(0, 50) + "-";
                            ev.Graphics.DrawString(text, italicFont, brush, 5f, top, new StringFormat());
                            top += 15f;
                            text = mMember.CheckInMessage.Substring(50);
                            ev.Graphics.DrawString(text, italicFont, brush, 5f, top, new StringFormat());
                        }
                        else
                        {
                            text = mMember.CheckInMessage;
                            ev.Graphics.DrawString(text, italicFont, brush, 5f, top, new StringFormat());
                        }
                    }
                    italicFont = new Font(FontFamily.GenericSansSerif, 8f, FontStyle.Italic);
                    if (mPrintText.Length > 0)
                    {
                        top += 25f;
                        text = mPrintText;
                        if (mPrintText.Length > 50)
                        {
                            ev.Graphics.DrawString(mPrintText.Substring(0, 50) + "-", italicFont, brush, 5f, top, new StringFormat());
                            top += 15f;
                            ev.Graphics.DrawString(mPrintText.Substring(50), italicFont, brush, 5f, top, new StringFormat());
                        }
                        else
                        {
                            ev.Graphics.DrawString(mPrintText, italicFont, brush, 5f, top, new StringFormat());
                        }
                    }
                    normalFont.Dispose();
                    titleFont.Dispose();
                    italicFont.Dispose();
                    brush.Dispose();
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                ShowAndSendError(ex);
                ProjectData.ClearProjectError();
            }
        }

        protected void PrintCurrentReservations_PrintPage(object sender, PrintPageEventArgs ev)
        {
            try
            {
                AddLog("Start PrintCurrentReservations_PrintPage");
                float top = 0f;
                string text = null;
                Rectangle rectangle = default(Rectangle);
                Font normalFont = new Font(FontFamily.GenericSansSerif, 8f);
                Font italicFont = new Font(FontFamily.GenericSansSerif, 8f, FontStyle.Italic);
                Font titleFont = new Font(FontFamily.GenericSansSerif, 12f, FontStyle.Bold);
                SolidBrush brush = new SolidBrush(Color.Black);
                checked
                {
                    if (File.Exists(TicketLogoPath()))
                    {
                        if (My.MyProject.Application.GetParameterValue("ticket_logo_size").Split(';').Length == 4)
                        {
                            string[] sizeParts = My.MyProject.Application.GetParameterValue("ticket_logo_size").Split(';');
                            rectangle = new Rectangle(Conversions.ToInteger(sizeParts[0]), Conversions.ToInteger(sizeParts[1]), Conversions.ToInteger(sizeParts[2]), Conversions.ToInteger(sizeParts[3]));
                        }
                        else
                        {
                            rectangle = new Rectangle(5, 5, 50, 50);
                        }
                        Bitmap logo = (Bitmap)Image.FromFile(TicketLogoPath());
                        if (logo != null)
                        {
                            ev.Graphics.DrawImage(logo, rectangle);
                            logo.Dispose();
                        }
                        top += rectangle.Height + rectangle.Top;
                    }
                    else if (ConnectedUser.CurrentClub.Image != null)
                    {
                        if (My.MyProject.Application.GetParameterValue("ticket_logo_size").Split(';').Length == 4)
                        {
                            string[] sizeParts = My.MyProject.Application.GetParameterValue("ticket_logo_size").Split(';');
                            rectangle = new Rectangle(Conversions.ToInteger(sizeParts[0]), Conversions.ToInteger(sizeParts[1]), Conversions.ToInteger(sizeParts[2]), Conversions.ToInteger(sizeParts[3]));
                        }
                        ev.Graphics.DrawImage(ConnectedUser.CurrentClub.Image, rectangle);
                        top += rectangle.Height + rectangle.Top;
                    }
                    text = ConnectedUser.CurrentClub.Description;
                    ev.Graphics.DrawString(text, titleFont, brush, 60f, (int)Math.Round((double)top), new StringFormat());
                    int reservationMinutes = Conversions.ToInteger(My.MyProject.Application.GetParameterValue("checkin_reservation_minutes"));
                    AddLog("PrintCurrentReservations_PrintPage: " + mMember.FullName);
                    IEnumerator enumerator = default(IEnumerator);
                    try
                    {
                        enumerator = mMember.Reservations.Data.Rows.GetEnumerator();
                        while (enumerator.MoveNext())
                        {
                            DLMember.STMEMBERSETRow row = (DLMember.STMEMBERSETRow)enumerator.Current;
                            if (DateTime.Compare(row.start_date.Date, DateAndTime.Today) == 0 && DateTime.Compare(row.start_date, DateAndTime.Now.AddMinutes(reservationMinutes)) <= 0 && DateTime.Compare(row.stop_date, DateAndTime.Now) > 0 && !row.ticket_printed)
                            {
                                top += 35f;
                                Rectangle destRect = new Rectangle(5, (int)Math.Round((double)(top + 2f)), 15, 15);
                                ev.Graphics.DrawImage(My.Resources.Resources.clock.ToBitmap(), destRect);
                                text = row.cal_description;
                                ev.Graphics.DrawString(text, titleFont, brush, 25f, top, new StringFormat());
                                top += 25f;
                                text = string.Format(My.MyProject.Application.Translate("lblAktivityOnBetween"), row.start_date.ToShortDateString(), row.start_date.ToShortTimeString(), row.stop_date.ToShortTimeString());
                                ev.Graphics.DrawString(text, normalFont, brush, 5f, top, new StringFormat());
                                top += 20f;
                                text = My.MyProject.Application.Translate("lblPlaces") + " " + row.quantity.ToString();
                                ev.Graphics.DrawString(text, normalFont, brush, 5f, top, new StringFormat());
                                top += 20f;
                                text = My.MyProject.Application.Translate("lblBookedOn") + " " + row.booked_on.ToShortDateString() + " " + row.booked_on.ToShortTimeString();
                                ev.Graphics.DrawString(text, italicFont, brush, 5f, top, new StringFormat());
                                ConnectedUser.TableAdapters.MemberSetTableAdapter.PrintTicket(row.set_sequence_no);
                                row.ticket_printed = true;
                                if (DateTime.Compare(row.start_date.Date, DateAndTime.Today) == 0)
                                {
                                    text = My.MyProject.Application.Translate("lblbookingstatus").ToUpper();
                                    ev.Graphics.DrawString(text, titleFont, brush, 290f, 10f, new StringFormat(StringFormatFlags.DirectionRightToLeft));
                                }
                            }
                        }
                    }
                    finally
                    {
                        if (enumerator is IDisposable)
                        {
                            (enumerator as IDisposable).Dispose();
                        }
                    }
                    top += 25f;
                    ev.Graphics.DrawLine(Pens.Red, 5f, top, 300f, top);
                    double parsedSize = 0d;
                    if (My.MyProject.Application.IsNum(My.MyProject.Application.GetParameterValue("print_ticket_fontsize_checkinstatus"), ref parsedSize))
                    {
                        int fontSize = Conversions.ToInteger(My.MyProject.Application.GetParameterValue("print_ticket_fontsize_checkinstatus"));
                        italicFont = new Font(FontFamily.GenericSansSerif, fontSize, FontStyle.Italic);
                    }
                    top += 10f;
                    text = My.MyProject.Application.Translate("lblmemberid") + " " + mMember.MemberId.ToString() + "  " + mMember.FullName;
                    ev.Graphics.DrawString(text, italicFont, brush, 5f, top, new StringFormat());
                    top += 20f;
                    if (Operators.CompareString(My.MyProject.Application.GetParameterValue("print_ticket_show_status"), "0", TextCompare: false) != 0)
                    {
                        if (mMember.CheckInMessage.Length > 50)
                        {
                            text = mMember.CheckInMessage.Substring(0, 50) + "-";
                            ev.Graphics.DrawString(text, italicFont, brush, 5f, top, new StringFormat());
                            top += 15f;
                            text = mMember.CheckInMessage.Substring(50);
                            ev.Graphics.DrawString(text, italicFont, brush, 5f, top, new StringFormat());
                        }
                        else
                        {
                            text = mMember.CheckInMessage;
                            ev.Graphics.DrawString(text, italicFont, brush, 5f, top, new StringFormat());
                        }
                    }
                    italicFont = new Font(FontFamily.GenericSansSerif, 8f, FontStyle.Italic);
                    if (mPrintText.Length > 0)
                    {
                        top += 25f;
                        text = mPrintText;
                        if (mPrintText.Length > 50)
                        {
                            ev.Graphics.DrawString(mPrintText.Substring(0, 50) + "-", italicFont, brush, 5f, top, new StringFormat());
                            top += 15f;
                            ev.Graphics.DrawString(mPrintText.Substring(50), italicFont, brush, 5f, top, new StringFormat());
                        }
                        else
                        {
                            ev.Graphics.DrawString(mPrintText, italicFont, brush, 5f, top, new StringFormat());
                        }
                    }
                    normalFont.Dispose();
                    titleFont.Dispose();
                    italicFont.Dispose();
                    brush.Dispose();
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                ShowAndSendError(ex);
                ProjectData.ClearProjectError();
            }
        }
    }
}
