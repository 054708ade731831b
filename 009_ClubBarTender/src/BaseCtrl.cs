/*
 * Gives user controls shortcuts to the application-wide state kept on MyProject.Application: club,
 * connected user, current employee, client settings, translations, parameters and the debug log.
 * Each member reads or forwards to that shared object on every call and caches nothing; only
 * DecimalSeparator computes its result here.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;
using ClientSettings = Drabezo.TorveNo.Logon.ClientSettings;
using ClubBarTender;
using ClubBarTender.My;

namespace ClubBarTender
{
	[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	public class BaseCtrl : UserControl
	{
		public BaseCtrl()
		{

			//This call is required by the designer.
			InitializeComponent();

		}

		//UserControl overrides dispose to clean up the component list.
		[DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing && components is object)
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
			components = new System.ComponentModel.Container();
			this.AutoScaleMode = AutoScaleMode.Font;
		}

		/// <summary>
		/// Read fresh from the application on each access, so a club change is seen at once.
		/// </summary>
		public Club Club
		{
			get
			{
				return MyProject.Application.Club;
			}
		}

		public string Translate(string aId)
		{
			return MyProject.Application.Translate(aId);
		}

		/// <summary>
		/// The number is turned into text with ToString, using the current culture, before
		/// translation.
		/// </summary>
		public string Translate(string aId, int aArg1)
		{
			return Translate(aId, aArg1.ToString());
		}

		/// <summary>
		/// Unused placeholders default to empty strings.
		/// </summary>
		public string Translate(string aId, string aArg1, string aArg2 = "", string aArg3 = "")
		{
			return MyProject.Application.Translate(aId,aArg1,aArg2,aArg3);
		}


		public string DecimalSeparator()
		{
			// Formats 0.5 in the current culture and takes the second character: "0.5" yields "."
			// and "0,5" yields ",".
			return Strings.Mid(Conversions.ToString(0.5), 2, 1);
		}

		public string GetParameterValue(string aParameterName)
		{
			// Looks the parameter up for the current club id, passing false as the third argument.
			return ConnectedUser.Parameters.GetParameterValue(aParameterName,MyProject.Application.Club.Id, false);
		}

		public ConnectedUser ConnectedUser
		{
			get
			{
				return MyProject.Application.ConnectedUser;
			}
		}

		public Employee CurrentEmployee
		{
			get
			{
				return MyProject.Application.CurrentEmployee;
			}
		}

		public ClientSettings ClientSettings
		{
			get
			{
				return MyProject.Application.ClientSettings;
			}
		}

		public void AddDebugLog(string aText, System.Drawing.Color aColor = default)
		{
			MyProject.Application.AddDebugLog(aText,aColor);
		}

		public void AddDebugLog(System.Exception aEx)
		{
			MyProject.Application.AddDebugLog(aEx);
		}

		/// <summary>
		/// GetObjectValue copies a boxed value type before forwarding; the parsed number comes back
		/// through aReturn.
		/// </summary>
		public bool IsNum(object aValue, [Optional, DefaultParameterValue(0d)] ref double aReturn)
		{
			return MyProject.Application.IsNum(RuntimeHelpers.GetObjectValue(aValue),ref aReturn);
		}

	}
}
