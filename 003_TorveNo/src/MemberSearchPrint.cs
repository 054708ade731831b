/*
 * Prints the list of found members, with or without photos, and their member ID cards, each
 * through a PrintDocument that is shown in a WinForms print preview dialog. The page handlers keep
 * the next row index in _next across PrintPage calls and set it back to 0 once the last page is
 * done, so a later print pass starts from the first row again. MemberSearchInfoFilter is a
 * bindable filter for one member information field. Choosing its Kind reads the field's layout,
 * which decides whether the check, date, list or text input applies. AddFilter then turns the
 * current input into at most one search criterion.
 */
using Drabezo.TorveNo.BusinessLayer;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Forms;

namespace TorveNo
{
	/// <summary>
	/// Afdruk van de lijst met gevonden leden en van de ledenkaarten.
	/// </summary>
	sealed class MemberSearchPrint
	{
		/// <summary>
		/// Shared fonts: F8 is used for rows and the footer, F12Bold for the page title.
		/// </summary>
		private static readonly Font F8      = new Font("Segoe UI", 8.25f, System.Drawing.FontStyle.Regular, GraphicsUnit.Point);
		private static readonly Font F12Bold = new Font("Segoe UI", 12f, System.Drawing.FontStyle.Bold, GraphicsUnit.Point);

		private readonly ConnectedUser _user;
		private readonly IList<MemberSearchRow> _rows;
		private readonly bool _photo;
		/// <summary>
		/// Card form number; it is passed to the card drawer and is part of the "idcard_" parameter
		/// name used as the job name.
		/// </summary>
		private readonly int _card;
		/// <summary>
		/// Index of the next row to print; it survives between PrintPage calls so that each page
		/// continues where the previous one stopped.
		/// </summary>
		private int _next;
		private int _page = 1;   // paginanummer voor de voettekst

		private MemberSearchPrint(ConnectedUser aUser, IList<MemberSearchRow> aRows, bool aPhoto, int aCard)
		{
			_user = aUser;
			_rows = aRows;
			_photo = aPhoto;
			_card = aCard;
		}

		/// <summary>
		/// Reads a parameter for the current club, or for club id 0 when there is no club; a null
		/// result or any exception gives an empty string.
		/// </summary>
		private string Param(string aName)
		{
			try { return _user?.GetParameterValue(aName, ((BaseImageEntity)_user.CurrentClub)?.Id ?? 0) ?? string.Empty; }
			catch { return string.Empty; }
		}

		private bool Num(string aName, out int aValue)
		{
			aValue = 0;
			// An empty or unparsable parameter returns false and leaves aValue at 0, which
			// CardPage relies on for the card height.
			if (!double.TryParse(Param(aName), NumberStyles.Any, CultureInfo.CurrentCulture, out double d)) { return false; }
			try
			{
				// Convert.ToInt32 rounds to even, so 12.6 becomes 13 and 2.5 becomes 2; values
				// outside the int range return false.
				aValue = Convert.ToInt32(d);
				return true;
			}
			catch (OverflowException) { return false; }
		}

		/// <summary> Geeft een afdruk van de gevonden leden. </summary>
		public static void PrintList(Window aOwner, ConnectedUser aUser, IList<MemberSearchRow> aRows, bool aWithPhoto)
		{
			// Nothing to print, or no printer installed, ends the call silently without a dialog.
			if (aRows == null || aRows.Count == 0 || !AppPrint.HasPrinters(aOwner)) { return; }
			try
			{
				MemberSearchPrint lPrint = new MemberSearchPrint(aUser, aRows, aWithPhoto, 0);
				using (PrintDocument lDoc = new PrintDocument())
				{
					lDoc.DocumentName = T.Or("lblMemberlist", "Ledenlijst");
					// The list uses the application's shared settings objects directly; the card
					// path clones them instead, because it may change the printer name.
					lDoc.PrinterSettings = AppPrint.Settings.PrinterSettings;
					lDoc.DefaultPageSettings = AppPrint.Settings.DefaultPageSettings;
					// Each print pass, whether for the preview or for printing from it, starts
					// again at row 0 and page 1.
					lDoc.BeginPrint += (sender, e) => { lPrint._next = 0; lPrint._page = 1; };
					lDoc.PrintPage += lPrint.ListPage;
					Preview(aOwner, lDoc);
				}
			}
			catch (Exception ex)
			{
				DebugLog.Warn("ledenlijst afdrukken: " + ex, "Members");
				MessageDialog.Warn(aOwner, ex.Message);
			}
		}

		/// <summary> Geeft de lidkaarten van de gevonden leden. </summary>
		public static void PrintIdCards(Window aOwner, ConnectedUser aUser, IList<MemberSearchRow> aRows, int aCard)
		{
			if (aRows == null || aRows.Count == 0 || !AppPrint.HasPrinters(aOwner)) { return; }
			try
			{
				MemberSearchPrint lPrint = new MemberSearchPrint(aUser, aRows, false, aCard);
				using (PrintDocument lDoc = new PrintDocument())
				{
					lDoc.DocumentName = lPrint.Param("idcard_" + aCard);   // de taaknaam = de waarde van de parameter van het formulier
					// The clone keeps the PrinterName change below out of the shared settings.
					lDoc.PrinterSettings = (PrinterSettings)AppPrint.Settings.PrinterSettings.Clone();
					string lPrinter = (System.Windows.Application.Current as App)?.ClientSettings?.IDCardPrinter ?? string.Empty;
					// A configured ID card printer is used with its own page defaults; otherwise
					// the shared page settings apply.
					if (lPrinter.Length > 0) { lDoc.PrinterSettings.PrinterName = lPrinter; }
					else { lDoc.DefaultPageSettings = AppPrint.Settings.DefaultPageSettings; }
					// Only the row index is reset here, because card pages have no footer or page
					// number.
					lDoc.BeginPrint += (sender, e) => { lPrint._next = 0; };
					lDoc.PrintPage += lPrint.CardPage;
					Preview(aOwner, lDoc);
				}
			}
			catch (Exception ex)
			{
				DebugLog.Warn("lidkaarten afdrukken: " + ex, "Members");
				MessageDialog.Warn(aOwner, ex.Message);
			}
		}

		private static void Preview(Window aOwner, PrintDocument aDoc)
		{
			PrintPreviewDialog lDlg = new PrintPreviewDialog() { ShowIcon = false, Document = aDoc, Width = 1000, Height = 800 };
			lDlg.Text = aDoc.DocumentName ?? string.Empty;
			using (PrintPreviewDialog lForm = lDlg)
			{
				// The WPF window handle is wrapped in OwnerHandle so the WinForms dialog is modal
				// to that window; a null owner, an exception or a zero handle shows it without an
				// owner.
				IntPtr lHandle = IntPtr.Zero;
				try { if (aOwner != null) { lHandle = new WindowInteropHelper(aOwner).Handle; } }
				catch { /* geen venster om aan te hangen */ }
				if (lHandle != IntPtr.Zero) { lForm.ShowDialog(new OwnerHandle(lHandle)); }
				else { lForm.ShowDialog(); }
			}
		}

		/// <summary>
		/// Adapter that lets a raw window handle serve as the owner of a WinForms dialog.
		/// </summary>
		private sealed class OwnerHandle : System.Windows.Forms.IWin32Window
		{
			public OwnerHandle(IntPtr aHandle) { Handle = aHandle; }
			public IntPtr Handle { get; }
		}


		private void ListPage(object sender, PrintPageEventArgs ev)
		{
			Graphics lG = ev.Graphics;
			lG.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
			int lLine = 1;
			float lLeft = ev.MarginBounds.Left;
			float lTop = ev.MarginBounds.Top;
			// Only the first page gets the title and the rule, and its rows start three row
			// heights down; later pages start one row down with only the logo.
			if (_next == 0)
			{
				PrintHeader(ev, T.Or("lblResults", "Resultaten"), true);
				lLine += 2;
				_page = 1;
			}
			else { PrintHeader(ev, string.Empty, false); }
			PrintFooter(ev);
			if (_photo) { lLine = 0; }
			float lRowHgt = F8.GetHeight(lG);
			float lRight = ev.MarginBounds.Right;
			float lPageHgt = ev.PageSettings.Bounds.Height;
			// The right-to-left format lays out the sequence number and the member id from their x
			// position; lTrim keeps a name or address on one line and shortens it with an ellipsis
			// inside its rectangle.
			using (StringFormat lFmt = new StringFormat(StringFormatFlags.DirectionRightToLeft))
			using (StringFormat lTrim = new StringFormat(StringFormatFlags.NoWrap) { Trimming = StringTrimming.EllipsisCharacter })
			{
				while (_next < _rows.Count)
				{
					int lIndex = _next;
					MemberSearchRow lRow = _rows[lIndex];
					_next++;
					float lTxtY = _photo ? lTop + lLine * 105 + 30 : lTop + lLine * lRowHgt;
					// The 1-based sequence number counts over the whole list, so it continues
					// across pages.
					lG.DrawString((lIndex + 1).ToString(CultureInfo.CurrentCulture), F8, Brushes.DarkGray, lLeft + 10, lTxtY, lFmt);
					string lName = ((lRow.FirstName ?? string.Empty) + " " + (lRow.Name ?? string.Empty)).Trim();
					string lAddress = ((lRow.Street ?? string.Empty) + " " + (lRow.Zip ?? string.Empty) + " " + (lRow.City ?? string.Empty)).Trim();
					if (_photo)
					{
						DrawPhoto(lG, lRow.Id, lLeft + 15, lTxtY);
						lG.DrawRectangle(Pens.Black, lLeft + 15, lTxtY, 120, 100);
						// The width is kept at least 10 so a narrow margin cannot produce an empty
						// or negative rectangle.
						RectangleF lR = new RectangleF(lLeft + 160, lTxtY, Math.Max(10, lRight - (lLeft + 160)), lRowHgt + 2);
						lG.DrawString(T.Or("lblMemberId", "Lidnummer") + ": " + lRow.Id, F8, Brushes.Black, lR, lTrim);
						lR.Y = lTxtY + 20;
						lG.DrawString(lName, F8, Brushes.Black, lR, lTrim);
						lR.Y = lTxtY + 40;
						lG.DrawString(lAddress, F8, Brushes.Black, lR, lTrim);
						lR.Y = lTxtY + 60;
						lG.DrawString(T.Or("LBLDAYOFBIRTH", "Geboortedatum") + ": " + (lRow.Birthday.HasValue ? lRow.Birthday.Value.ToShortDateString() : string.Empty), F8, Brushes.Black, lR, lTrim);
					}
					else
					{
						lG.DrawString(lRow.Id.ToString(CultureInfo.CurrentCulture), F8, Brushes.Black, lLeft + 60, lTxtY, lFmt);
						lG.DrawString(lName, F8, Brushes.Black, new RectangleF(lLeft + 65, lTxtY, 230, lRowHgt + 2), lTrim);
						lG.DrawString(lAddress, F8, Brushes.Black, new RectangleF(lLeft + 300, lTxtY, Math.Max(50, lRight - (lLeft + 300)), lRowHgt + 2), lTrim);
					}
					lLine++;
					// After drawing a row, the page ends once that row's y position is past the
					// page height minus 100, or minus 200 with photos; more pages are requested
					// only if rows remain.
					if (lTxtY > lPageHgt - (_photo ? 200 : 100))
					{
						ev.HasMorePages = _next < _rows.Count;   // een volgend blad — de rijen worden bij de volgende pagina verder afgedrukt
						break;
					}
				}
			}
			// After the last page the index goes back to 0, so the next render starts at the first
			// row.
			if (!ev.HasMorePages) { _next = 0; }
		}

		private void DrawPhoto(Graphics g, int aMemberId, float x, float y)
		{
			try
			{
				byte[] lData = new Drabezo.TorveNo.BusinessLayer.API.Helpers.ImageResolvers.PersonImageResolver()
					.Resolve(_user, new[] { aMemberId.ToString(CultureInfo.InvariantCulture) });
				// Without image data nothing is drawn, and the caller's frame stays empty; any
				// failure is logged and the row prints without a photo.
				if (lData == null || lData.Length == 0) { return; }
				using (MemoryStream lStream = new MemoryStream(lData))
				using (Bitmap lImage = new Bitmap(lStream))
				{
					// The photo is stretched to 120 by 100, the same size as the frame drawn
					// around it.
					g.DrawImage(lImage, x, y, 120, 100);
				}
			}
			catch (Exception ex)
			{
				DebugLog.Warn("ledenlijst: foto lid " + aMemberId + ": " + ex.Message, "Members");
			}
		}

		private void PrintHeader(PrintPageEventArgs ev, string aTitle, bool aDrawLine)
		{
			// de offsets uit de parameters als die er zijn, anders 50/75
			int lLogoX, lLogoY;
			int lLogoOffsetX = Num("logo_offset_x", out lLogoX) ? lLogoX : 50;
			int lLogoOffsetY = Num("logo_offset_y", out lLogoY) ? lLogoY : 75;
			try
			{
				string lFile = ClientFolders.Content("logo.bmp");
				// A logo.bmp in the content folder takes precedence over the club image and is
				// drawn at its own size, with its right edge at the right margin plus the x
				// offset.
				if (File.Exists(lFile))
				{
					using (Image lImage = Image.FromFile(lFile))
					{
						ev.Graphics.DrawImage(lImage, ev.MarginBounds.Right + lLogoOffsetX - lImage.Width, ev.MarginBounds.Y - lLogoOffsetY);
					}
				}
				else if (_user?.CurrentClub?.HasImage == true && _user.CurrentClub.Image is Image lImage)
				{
					// niet breder dan 50
					int lW = lImage.Width, lH = lImage.Height;
					// A club image is scaled to a width of 50 with its aspect ratio kept; for
					// example, 200 by 80 becomes 50 by round(80*50/200) = 20.
					if (lW > 50) { lH = (int)Math.Round(lH * 50.0 / lW); lW = 50; }
					ev.Graphics.DrawImage(lImage, ev.MarginBounds.Right + lLogoOffsetX - lW, ev.MarginBounds.Y - lLogoOffsetY, lW, lH);
				}
			}
			catch { /* geen logo */ }
			float lLeft = ev.MarginBounds.Left;
			float lTop = ev.MarginBounds.Top;
			// The title sits 50 units above the top margin, and the rule sits 20 units below it,
			// ending 75 units short of the right margin.
			ev.Graphics.DrawString(aTitle ?? string.Empty, F12Bold, Brushes.Black, lLeft, lTop - 50);
			if (aDrawLine) { ev.Graphics.DrawLine(Pens.Black, lLeft, lTop + 20, ev.MarginBounds.Right - 75, lTop + 20); }
		}

		private void PrintFooter(PrintPageEventArgs ev)
		{
			PaperSize lPaper = ev.PageSettings.PaperSize;
			// The footer is placed 60 units above the bottom of the paper size, not of the margin
			// bounds.
			float lY = lPaper.Height - 60;
			DateTime lNow;
			// If the user's clock fails or there is no user, the local clock is used.
			try { lNow = _user?.Now ?? DateTime.Now; }
			catch { lNow = DateTime.Now; }
			ev.Graphics.DrawString(_user?.CurrentEmployee?.FullName ?? string.Empty, F8, Brushes.Black, ev.MarginBounds.Left + 15, lY);
			ev.Graphics.DrawString(lNow.ToString("dd-MM-yyyy HH:mm", CultureInfo.CurrentCulture), F8, Brushes.Black, lPaper.Width - 150, lY);
			ev.Graphics.DrawString(_page.ToString(CultureInfo.CurrentCulture), F8, Brushes.Black, lPaper.Width / 2.0f, lY);
			// Each call counts one page, so PrintFooter must run exactly once per printed page.
			_page++;
		}

		private void CardPage(object sender, PrintPageEventArgs e)
		{
			int lTop, lCardsY; float lTopS;
			// The top margin and the spacing between cards come from parameters, falling back to
			// the page's top margin and to 10; a missing card height stays 0.
			lTopS = Num("idcard_margin_top", out lTop) ? lTop : e.MarginBounds.Top;
			float lCardsX = Num("idcard_margin_cards", out lCardsY) ? lCardsY : 10;
			Num("idcard_height", out int lCardHgt);
			int lLine = 0;
			using (MemberCardDrawer lDrawer = new MemberCardDrawer(_user))
			{
				while (_next < _rows.Count)
				{
					int lIndex = _next;
					_next++;
					// Every card counts toward the page capacity, including one that failed to
					// load.
					lLine++;
					try
					{
						// Each card loads the full member record; if the photo fails, the card is
						// still drawn without a picture.
						using (Member lMember = new Member(_user, _rows[lIndex].Id, false, 0))
						{
							Image lPicture = null;
							try { lPicture = lMember.Image; }
							catch (Exception ex) { DebugLog.Warn("lidkaart: foto lid " + lMember.MemberId + ": " + ex.Message, "Members"); }
							MemberCardInfo lInfo = new MemberCardInfo
							{
								Id = lMember.MemberId,
								Name = lMember.FullName ?? string.Empty,
								Street = lMember.AddressLine ?? string.Empty,
								City = lMember.City ?? string.Empty,
								Zip = lMember.Zip ?? string.Empty,
								Barcode = lMember.Barcode ?? string.Empty,
								Picture = lPicture
							};
							lDrawer.Draw(e.Graphics, e.MarginBounds, _card, lInfo);
						}
					}
					catch (Exception ex)
					{
						// Any other failure is logged and only that member's card is skipped.
						DebugLog.Warn("lidkaart lid " + _rows[lIndex].Id + ": " + ex.Message, "Members");
					}
					// For example, with top 50, card height 200, spacing 10 and page height 1100,
					// after the 4th card 50 + 210*5 = 1100 > 1000, so the page ends.
					if (lTopS + (lCardHgt + lCardsX) * (lLine + 1) > e.PageBounds.Height - lTopS * 2)
					{
						// When the card that filled the page was the last row, no extra empty page
						// is requested.
						if (lIndex >= _rows.Count - 1) { break; }
						e.HasMorePages = true;
						break;
					}
				}
			}
			if (!e.HasMorePages) { _next = 0; }
		}
	}

	/// <summary>
	/// Filter op een informatieveld van de leden bij het zoeken; de soort van het veld bepaalt de invoer
	/// (ja/nee, datum, keuzelijst of tekst).
	/// </summary>
	public class MemberSearchInfoFilter : ObservableObject
	{
		private readonly ConnectedUser _user;
		private readonly int _clubId;
		private SearchChoice _kind;
		private SearchChoice _check;
		private DateTime? _date;
		private MemberFieldLayout _layout;
		private string _text = string.Empty;
		private List<string> _options = new List<string>();

		public List<SearchChoice> Checks { get; } = SearchChoice.YesNo("lblYes", "lblNo");

		public MemberSearchInfoFilter(ConnectedUser aUser, int aClubId)
		{
			_user = aUser;
			_clubId = aClubId;
			// The filter starts on the first yes/no choice, and Clear returns to it.
			_check = Checks[0];
		}

		public SearchChoice Kind
		{
			get { return _kind; }
			set
			{
				// Only a real change of kind reloads the layout and clears the previous input.
				if (!Set(ref _kind, value, nameof(Kind))) { return; }
				ReadLayout();
				Clear();
			}
		}

		public string Text
		{
			get { return _text; }
			set { Set(ref _text, value ?? string.Empty, nameof(Text)); }
		}

		public DateTime? Date
		{
			get { return _date; }
			set { Set(ref _date, value, nameof(Date)); }
		}

		public SearchChoice Check
		{
			get { return _check; }
			set { Set(ref _check, value, nameof(Check)); }
		}

		/// <summary> De waarden van een keuzelijst; eerst een leeg veld. </summary>
		public List<string> Options
		{
			get { return _options; }
			private set { Set(ref _options, value ?? new List<string>(), nameof(Options)); }
		}

		public bool IsCheck
		{
			get { return _layout == MemberFieldLayout.CheckBox; }
		}

		public bool IsDate
		{
			get { return _layout == MemberFieldLayout.Datebox; }
		}

		public bool IsList
		{
			get { return _layout == MemberFieldLayout.List; }
		}

		public bool IsText
		{
			get { return !IsCheck && !IsDate && !IsList; }
		}

		/// <summary> Het informatieveld, en 0 voor elk ander gegeven. </summary>
		public int Number
		{
			get
			{
				// Only kind ids of the form "INFO" followed by a number give a field: "INFO12"
				// gives 12, while "INFOx" or a non-string id gives 0.
				if (!(_kind?.Id is string lId) || !lId.StartsWith("INFO", StringComparison.Ordinal)) { return 0; }
				return int.TryParse(lId.Substring(4), out int lNumber) ? lNumber : 0;
			}
		}

		private void ReadLayout()
		{
			int lNumber = Number;
			MemberFieldLayout lLayout = MemberFieldLayout.Text;
			List<string> lOptions = new List<string>();
			// The layout defaults to Text, which is also what remains if reading the layout
			// throws.
			if (lNumber > 0 && _user != null)
			{
				try { lLayout = _user.GetLayoutType(lNumber, _clubId); }
				catch (Exception ex) { DebugLog.Warn("ledenzoeken: veld " + lNumber + ": " + ex.Message, "Members"); }
				if (lLayout == MemberFieldLayout.List)
				{
					// The leading empty entry lets the user pick no value; after it come the
					// trimmed descriptions of the active entries.
					lOptions.Add(string.Empty);
					try { lOptions.AddRange(_user.InfoFields(lNumber).Cast<InfoField>()
						.Where(o => o.Active).Select(o => (o.Description ?? string.Empty).Trim())); }
					catch (Exception ex) { DebugLog.Warn("ledenzoeken: waarden veld " + lNumber + ": " + ex.Message, "Members"); }
				}
			}
			_layout = lLayout;
			Options = lOptions;
			// The Is… properties are computed from _layout, so their change notifications are
			// raised by hand here.
			OnPropertyChanged(nameof(IsCheck));
			OnPropertyChanged(nameof(IsDate));
			OnPropertyChanged(nameof(IsList));
			OnPropertyChanged(nameof(IsText));
		}

		public void Clear()
		{
			Text = string.Empty;
			Date = null;
			Check = Checks[0];
		}

		/// <summary> Een andere soort kiezen en de tijdelijke waarden leegmaken. </summary>
		public void Reset(SearchChoice aKind)
		{
			Kind = aKind;
			// Clear runs again because the Kind setter skips clearing when the same kind is chosen
			// again.
			Clear();
		}

		/// <summary> Het criterium voor een informatieveld toevoegen; een leeg veld of zonder keuze geeft niets toe. </summary>
		public void AddFilter(List<FilterKeyValueOperator> f)
		{
			if (!(_kind?.Id is string lId) || Number == 0) { return; }
			if (IsCheck)
			{
				// ja (kolom = 1) of nee (kolom = null)
				if (_check?.Id is int lValue)
				{
					// Yes filters on the column equal to 1; any other choice filters on the column
					// not being 1 (null included).
					f.Add(new FilterKeyValueOperator(lId, "1", lValue == 1 ? FilterOperatorType.Equals : FilterOperatorType.NotEquals));
				}
				// A checkbox field never falls through to the text criterion.
				return;
			}
			if (IsDate)
			{
				// The date is matched exactly. In this custom format, "/" stands for the current
				// culture's date separator.
				if (_date.HasValue) { f.Add(new FilterKeyValueOperator(lId, _date.Value.ToString("dd/MM/yyyy"), FilterOperatorType.Equals)); }
				return;
			}
			// List and text fields both end up here as a Like criterion on the trimmed text;
			// whitespace only, or the empty list option, adds nothing.
			if (_text.Trim().Length > 0) { f.Add(new FilterKeyValueOperator(lId, _text.Trim(), FilterOperatorType.Like)); }
		}
	}
}
