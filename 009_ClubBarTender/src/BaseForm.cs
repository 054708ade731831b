/*
 * Base form for the application's windows, giving them shortcuts to the shared state on
 * MyProject.Application: club, connected user, current employee, settings, translations,
 * parameters, error display and the shared check-in window. Most members forward to that object on
 * each call, while IsNum and DecimalSeparator compute locally. It also overrides ProcessCmdKey for
 * every derived form.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;
using ClientSettings = Drabezo.TorveNo.Logon.ClientSettings;
using ClubBarTender;
using ClubBarTender.My;

using System.ComponentModel;

namespace ClubBarTender
{
	[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	public class BaseForm : Form
	{
		/// <summary>
		/// The Load handler is attached before InitializeComponent runs.
		/// </summary>
		public BaseForm()
		{
			Load += BaseForm_Load;

			//This call is required by the designer.
			InitializeComponent();
		}

		//Form overrides dispose to clean up the component list.
		[DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing && components != null)
				{
					components.Dispose();
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components;

		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			SuspendLayout();
			// 
			// BaseForm
			// 
			AutoScaleDimensions = new SizeF(6.0f, 13.0f);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(292, 266);
			Name = "BaseForm";
			ShowInTaskbar = false;
			Text = "BaseForm";
			ResumeLayout(false);
		}

		private void BaseForm_Load(object sender, EventArgs e)
		{
			if (ConnectedUser is null){
				return;
			}
		}

		public string DecimalSeparator()
		{
			// Same culture trick as in BaseCtrl: the second character of the formatted 0.5 is the
			// separator.
			return Strings.Mid(Conversions.ToString(0.5), 2, 1);
		}

		/// <summary>
		/// Returns false without calling the base implementation, so no form deriving from this
		/// class handles any key as a command key here.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			return default;
		}

		private void CloseForm(object sender, EventArgs e)
		{
			Close();
		}

		public string GetParameterValue(string aParameterName)
		{
			// Uses the current club's id from the Club property.
			return MyProject.Application.ConnectedUser.Parameters.GetParameterValue(aParameterName, Club.Id, false);
		}


		public void AddDebugLog(string aText, System.Drawing.Color aColor = default)
		{
			MyProject.Application.AddDebugLog(aText, aColor);
		}

		public void AddDebugLog(System.Exception ex)
		{
			MyProject.Application.AddDebugLog(ex);
		}

		public ConnectedUser ConnectedUser
		{
			get
			{
				return MyProject.Application.ConnectedUser;
			}
		}

		public string Translate(string aId)
		{
			return MyProject.Application.Translate(aId);
		}

		public string Translate(string aId, string aArg1, string aArg2 = "", string aArg3 = "")
		{
			return MyProject.Application.Translate(aId, aArg1, aArg2, aArg3);
		}

		/// <summary>
		/// The setter writes to the application object, so every form and control reading
		/// CurrentEmployee sees the new employee.
		/// </summary>
		protected Employee CurrentEmployee
		{
			get
			{
				return MyProject.Application.CurrentEmployee;
			}
			set
			{
				MyProject.Application.CurrentEmployee = value;
			}
		}

		public ClientSettings ClientSettings
		{
			get
			{
				return MyProject.Application.ClientSettings;
			}
		}

		public Club Club
		{
			get
			{
				return MyProject.Application.Club;
			}
		}

		public bool IsNum(object aValue, [Optional, DefaultParameterValue(0d)] ref double aReturn)
		{
			// Null and DBNull return false before parsing and leave aReturn unchanged.
			if (aValue is null || aValue == DBNull.Value){
				return false;
			}

			// Converts the value to text and parses with the current culture; on failure TryParse
			// sets aReturn to 0. With a comma culture, "3,5" parses as 3.5.
			return double.TryParse(Conversions.ToString(aValue), out aReturn);
		}

		public decimal RoundMoney(decimal aMoney)
		{
			// Rounding is done by ConnectedUser, so every form rounds money the same way.
			return ConnectedUser.RoundMoney(aMoney);
		}

		public void ShowStandardError(Exception ex, string aTitle = "", string aExtraInfo = "")
		{
			// Forwards the exception and title to the application's shared error display.
			MyProject.Application.ShowStandardError(ex, aTitle);
		}

		/// <summary>
		/// Stored on the application object, so all forms share one check-in window reference.
		/// </summary>
		public CheckInClient ClientCheckInWindow
		{
			get
			{
				return MyProject.Application.mClientCheckInWindow;
			}
			set
			{
				MyProject.Application.mClientCheckInWindow = value;
			}
		}
	}
}
