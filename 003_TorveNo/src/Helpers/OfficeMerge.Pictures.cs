/*
 * Inserts an image into a Word document where a text token appears, driving Word through
 * late-bound COM calls. It also has two helpers that turn values into strings and fall back to
 * empty text. InsertPicture searches from the current selection, writes a resized square image
 * file when needed, and embeds it. It then replaces the token with a space and reselects the
 * caller's start range.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo.Helpers
{
	internal static partial class OfficeMerge
	{
		private static void InsertPicture(dynamic aWordApp, dynamic aStartRange, string aToken, string aImageFile, bool aAlwaysNew, Func<Image> aImage, int aSize)
		{
			dynamic find = aWordApp.Selection.Find;
			if (!(bool)find.Execute(FindText: aToken))
			{
				return;
			}
			// An existing file is reused unless aAlwaysNew is set; a failed delete is ignored.
			if (aAlwaysNew || !File.Exists(aImageFile))
			{
				try
				{
					File.Delete(aImageFile);
				}
				catch
				{
				}
				using (Image image = ClubUtilities.ResizeImage(aImage(), new Size(aSize, aSize)))
				{
					image.Save(aImageFile);
				}
			}
			if (File.Exists(aImageFile))
			{
				// The picture is embedded in the document rather than linked to the file.
				object linkToFile = false;
				object saveWithDocument = true;
				dynamic range = aWordApp.Selection.Range;
				aWordApp.Selection.InlineShapes.AddPicture(aImageFile, linkToFile, saveWithDocument, range);
			}
			else
			{
				DebugLog.Warn(aImageFile + " not found", "Office");
			}
			aWordApp.Application.Selection.Find.Execute(FindText: aToken, ReplaceWith: " ");
			// Reselecting the start range means the next token search begins from the same place.
			aStartRange.Select();
		}

		private static string Text(dynamic aRange)
		{
			try
			{
				// A null Text or a failing COM read both give an empty string.
				return Convert.ToString(aRange.Text) ?? string.Empty;
			}
			catch
			{
				return string.Empty;
			}
		}

		private static string S(object aValue)
		{
			if (aValue != null)
			{
				return Convert.ToString(aValue, CultureInfo.CurrentCulture);
			}
			return string.Empty;
		}
	}
}
