/*
 * Partial Main form code that moves the reservation calendar by four weeks, writes timestamped,
 * colored lines to a rich text log, checks the current employee in or out, signals a check-in to
 * the server and registers the window for device notifications. Every log call goes through
 * AddLog(text, color), which hands the work to AddLogUIThread on the control's own thread.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;
using ClubCheckIn.My;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace ClubCheckIn;

public partial class Main : Form
{
	private void btnPreviousDate_Click(object sender, EventArgs e)
	{
		// Moves the selection 28 days, four whole weeks, back from the first selected date.
		MonthReservationCalendar.SelectDate(MonthReservationCalendar.SelectedDates[0].AddDays(-28.0));
	}

	private void btnNextDate_Click(object sender, EventArgs e)
	{
		MonthReservationCalendar.SelectDate(MonthReservationCalendar.SelectedDates[0].AddDays(28.0));
	}

	public void AddLog(string aText)
	{
		AddLog(aText, Color.Gray);
	}

	public void AddLogUIThread(string aText, Color aColor)
	{
		try
		{
			txtLogging.SuspendLayout();
			// Wipes the whole log once it passes 30000 characters, so the box never grows past
			// that.
			if (txtLogging.Text.Length > 30000) txtLogging.Text = string.Empty;
			var text = string.Empty;
			// Each '\r'-separated part becomes its own timestamped line; a leading '\n' left over
			// from "\r\n" is removed by Trim below.
			var array = aText.Split('\r');
			foreach (var line in array)
			{
				txtLogging.SelectionStart = txtLogging.TextLength;
				var _ = txtLogging.Text;
				// Here text holds the previous line, so the timestamp is gray for the first line
				// or after a blank one and white otherwise; for "A\rB", A gets gray and B white.
				if (Operators.CompareString(text, string.Empty, false) == 0)
					txtLogging.SelectionColor = Color.Gray;
				else
					txtLogging.SelectionColor = Color.White;

				// Gives a prefix such as "14:03:07:125 ".
				text = DateAndTime.Now.ToString("HH:mm:ss:fff") + " ";
				txtLogging.SelectionLength = text.Length;
				txtLogging.AppendText(text);
				txtLogging.SelectionStart = txtLogging.TextLength;
				_ = txtLogging.Text;
				text = line.Trim();
				txtLogging.SelectionLength = text.Length;
				txtLogging.SelectionColor = aColor;
				txtLogging.AppendText(text + "\r\n");
			}

			txtLogging.SelectionStart = txtLogging.TextLength;
			txtLogging.ResumeLayout();
		}
		catch (Exception ex)
		{
			ProjectData.SetProjectError(ex);
			ProjectData.ClearProjectError();
		}
	}

	public void AddDebugLog(string aText)
	{
		// Debug messages are dropped entirely when DebugMode is Off.
		if (MyProject.Application.ClientSettings.DebugMode == DebugModeType.Off) return;
		AddLog(aText, Color.Purple);
	}

	public void AddLog(string aText, Color aColor)
	{
		// Invoke blocks the calling thread until the UI thread has written the text.
		if (txtLogging.InvokeRequired)
			Invoke(new AddLogDelegate(AddLogUIThread), aText, aColor);
		else
			AddLogUIThread(aText, aColor);
	}

	public void AddLogError(string aText)
	{
		AddLog(aText, Color.Red);
	}

	private void btnEmpCheckIn_Click(object sender, EventArgs e)
	{
		if (mEmployee != null)
		{
			// Check-in is skipped without any message if the SQL test fails.
			if (!TestConnection.TestSqlConnection(false, false)) return;
			mEmployee.CheckIn(MyProject.Application.ClientDisplay.Description, MyProject.Application.ClientDisplay.Id, ConnectedUser.CurrentClub.Id);
			SetReady();
		}
	}

	private void btnEmpCheckOut_Click(object sender, EventArgs e)
	{
		if (mEmployee != null)
		{
			if (!TestConnection.TestSqlConnection(false, false)) return;
			mEmployee.CheckOut();
			SetReady();
		}
	}

	public void SignalCheckin(string aMessage)
	{
		try
		{
			// The reply's Message is only logged in debug mode; any exception is logged in red.
			var returnModel = ConnectedUser.ClientDisplays.SignalCheckin(aMessage, MyProject.Application.ClientDisplay.Id, ConnectedUser.CurrentClub.Id);
			AddDebugLog("SignalCheckin: " + returnModel.Message);
		}
		catch (Exception ex)
		{
			ProjectData.SetProjectError(ex);
			AddLogError(ex.Message);
			ProjectData.ClearProjectError();
		}
	}

	public void RegisterHidNotification()
	{
		var devBroadcastDeviceinterface = new Win32.DEV_BROADCAST_DEVICEINTERFACE();
		var size = Marshal.SizeOf<Win32.DEV_BROADCAST_DEVICEINTERFACE>(devBroadcastDeviceinterface);
		devBroadcastDeviceinterface.dbcc_size = size;
		// 5 marks the structure as a device-interface filter.
		devBroadcastDeviceinterface.dbcc_devicetype = 5;
		devBroadcastDeviceinterface.dbcc_reserved = 0;
		devBroadcastDeviceinterface.dbcc_classguid = Win32.GUID_IO_MEDIA_ARRIVAL;
		var filter = Marshal.AllocHGlobal(size);
		Marshal.StructureToPtr(devBroadcastDeviceinterface, filter, true);
		// Flag 0 delivers notifications as messages to this form's window handle.
		var notificationHandle = Win32.RegisterDeviceNotification(Handle, filter, 0);
		Marshal.PtrToStructure(filter, devBroadcastDeviceinterface);
		var handleValue = notificationHandle.ToInt32();
		if (handleValue == IntPtr.Zero.ToInt32()) {}
	}

	[DebuggerNonUserCode]
	protected override void Dispose(bool disposing)
	{
		// Components are released only on an explicit Dispose, not from a finalizer.
		if (disposing && components != null) components.Dispose();
		base.Dispose(disposing);
	}
}
