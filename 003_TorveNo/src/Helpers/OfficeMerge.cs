/*
 * Starts Word or Excel through late-bound COM by ProgID and fills a Word template with a member's
 * and club's data. FillWord opens the file, optionally saves it under a temporary name, and
 * inserts logo and photo pictures at placeholder tokens. It then runs replacements over every
 * story range, and can print and close the document. WaitForPrinting and CloseWord are meant to
 * follow a fill, on the same application object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo.Helpers
{
	/// <summary>
	/// Excel/Word mail-merge via late-bound COM.
	/// </summary>
	internal static partial class OfficeMerge
	{
		const int WdReplaceAll = 2;
		const string DateFormat = "dd/MM/yyyy";
		const int ChunkSize = 240;

		public static object CreateWord(Window aOwner) { return Create("Word.Application", aOwner); }
		public static object CreateExcel(Window aOwner) { return Create("Excel.Application", aOwner); }

		/// <summary>
		/// Returns null after logging and warning the user when the ProgID is unregistered or
		/// creation fails, so callers must check for null.
		/// </summary>
		static object Create(string aProgId, Window aOwner)
		{
			try
			{
				Type lType = Type.GetTypeFromProgID(aProgId);
				if (lType == null) throw new InvalidOperationException(aProgId + " is not registered");
				return Activator.CreateInstance(lType);
			}
			catch (Exception aEx)
			{
				DebugLog.Warn(aProgId + ": " + aEx.Message, "Office");
				MessageDialog.Warn(aOwner, T.Or("msgWordNotInstalled", "Microsoft Office is niet geïnstalleerd op deze pc."));
				return null;
			}
		}

		/// <summary>
		/// Pushes a nested dispatcher frame that ends once a Background-priority callback runs, so
		/// queued work of higher priority is processed first.
		/// </summary>
		public static void DoEvents()
		{
			System.Windows.Threading.DispatcherFrame lFrame = new System.Windows.Threading.DispatcherFrame();
			System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(
				System.Windows.Threading.DispatcherPriority.Background,
				new System.Windows.Threading.DispatcherOperationCallback(delegate(object f) { ((System.Windows.Threading.DispatcherFrame)f).Continue = false; return null; }),
				lFrame);
			System.Windows.Threading.Dispatcher.PushFrame(lFrame);
		}

		public static void WaitForPrinting(object aApp)
		{
			dynamic lApp = aApp;
			// Polls every 50 ms and gives up after two minutes; COM errors are logged and
			// swallowed.
			DateTime lDeadline = DateTime.UtcNow.AddMinutes(2);
			try
			{
				while (Convert.ToInt32(lApp.BackgroundPrintingStatus) > 0 && DateTime.UtcNow < lDeadline)
				{
					DoEvents();
					System.Threading.Thread.Sleep(50);
				}
			}
			catch (Exception aEx) { DebugLog.Warn("printing: " + aEx.Message, "Office"); }
		}

		public static void CloseWord(object aWord)
		{
			if (aWord == null) return;
			dynamic lWord = aWord;
			// Each call has its own try, so Quit still runs when no document is open; 0 means
			// close without saving changes.
			try { lWord.ActiveDocument.Close(0); } catch { }
			try { lWord.Quit(0); } catch { }
		}

		public static void FillWord(object aWord, string aFile, Member aMember, ConnectedUser aUser,
			Window aOwner, bool aPrint = false, string aAmount = "", string aMonth = "", bool aSaveAs = true,
			string aReminder = "")
		{
			dynamic lWord = aWord;
			dynamic lDocument = lWord.Documents.Open(aFile);
			if (aSaveAs)
				lDocument.SaveAs(aFile.Replace(".doc", string.Empty) + DateTime.Now.Ticks.ToString(System.Globalization.CultureInfo.InvariantCulture) + "_temp.doc");

			Club lClub = aUser.CurrentClub;
			// Falls back to the member's owner club when the user has no current club or its Id is
			// 0.
			if (lClub == null || lClub.Id == 0)
				lClub = aMember.Owner;
			dynamic lSelection = lWord.Selection.Range;

			try
			{
				if (lClub != null && lClub.Id > 0 && lClub.HasImage)
				{
					Func<System.Drawing.Image> lLogo = () => lClub.Image;
					// Each image is offered at sizes 64, 96 and 128, with tokens such as
					// "[CLUBLOGO96]" and one temp bitmap per id and size.
					foreach (int lSize in new int[] { 64, 96, 128 })
						InsertPicture(aWord, lSelection, "[CLUBLOGO" + lSize + "]",
							System.IO.Path.Combine(System.IO.Path.GetTempPath(), lClub.Id + "-" + lSize + ".bmp"), false, lLogo, lSize);
				}
				if (aMember.HasImage)
				{
					Func<System.Drawing.Image> lPhoto = () => aMember.Image;
					foreach (int lSize in new int[] { 64, 96, 128 })
						InsertPicture(aWord, lSelection, "[MEMBERIMAGE" + lSize + "]",
							System.IO.Path.Combine(System.IO.Path.GetTempPath(), aMember.MemberId + "-" + lSize + ".bmp"), true, lPhoto, lSize);
				}
			}
			catch (Exception aEx)
			{
				DebugLog.Warn("word: pictures: " + aEx.Message, "Office");
			}

			// One ChooseState is shared across all story ranges of the document.
			ChooseState lChoose = new ChooseState();
			foreach (dynamic lStory in (IEnumerable)lWord.ActiveDocument.StoryRanges)
			{
				try
				{
					ReplaceInStoryRange(lStory, aMember, aUser, lClub, aOwner, lChoose, aMonth, aReminder);
					// StoryRanges yields only the first range of each story type, so linked ranges
					// are walked through NextStoryRange.
					dynamic lNext = lStory.NextStoryRange;
					while (lNext != null)
					{
						ReplaceInStoryRange(lNext, aMember, aUser, lClub, aOwner, lChoose, aMonth, aReminder);
						lNext = lNext.NextStoryRange;
					}
				}
				catch (Exception aEx)
				{
					DebugLog.Warn("word: " + aEx.Message, "Office");
					MessageDialog.Warn(aOwner, "Microsoft Word: " + aEx.Message);
				}
			}

			if (aPrint) lDocument.PrintOut(Background: false);
			// Closes without saving only when printing without a saved copy; otherwise the
			// document stays open for the caller.
			if (!aSaveAs & aPrint)
				lDocument.Close(false);
		}
	}
}
