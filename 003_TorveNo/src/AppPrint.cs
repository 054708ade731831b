using System;
using System.Drawing.Printing;
using System.Net.Http.Headers;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;

namespace TorveNo
{
	/// <summary>
	/// One shared print document, and a check whether any printer is installed.
	/// </summary>
	internal static class AppPrint
	{
		private static PrintDocument _settings;

		public static PrintDocument Settings
		{
			// Created on first use and then shared; no locking, so it is meant for the UI thread.
			get { return _settings ?? (_settings = new PrintDocument()); }
		}

		// Warns when no printer is installed; false when the printers cannot be read.
		public static bool HasPrinters(Window aOwner)
		{
			try
			{
				// Reading the installed printers can throw, for example when the spooler is not
				// running; the catch then returns false without a message.
				if (PrinterSettings.InstalledPrinters.Count > 0)
				{
					return true;
				}
				MessageDialog.Warn(aOwner, T.Or("msgNoPrinter", "Er is geen printer geïnstalleerd."));
				return false;
			}
			catch (Exception e)
			{
				DebugLog.Warn("printers: " + e.Message, "Print");
				return false;
			}
		}
	}
}
