/*
 * Prints a voucher or coupon code as a label, either as an EAN barcode drawn from module
 * rectangles or as a QR image with the code text beside it. A per-club parameter chooses the mode,
 * and other numeric parameters give margins, widths, sizes and the font size. Print and PrintEan13
 * each create a PrintDocument whose PrintPage handler calls the matching drawing method. Drawing
 * errors are passed to the caller's warning callback instead of being thrown. Ean2Bin converts the
 * digits into a string of modules, using the pattern tables at the end of the class.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Text;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
	/// Afdruk van voucher-/coupon-labels (EAN-13 barcode of QR).
	internal sealed class VoucherLabelPrint
	{
		private readonly ConnectedUser _user;

		public VoucherLabelPrint(ConnectedUser aUser)
		{
			_user = aUser;
		}

		/// xsb-D6M0 UseQrCode: parameter coupon_qrcode == 1 → QR, anders barcode.
		public bool UseQrCode
		{
			// The parameter is read again on every access, so a changed setting takes effect on
			// the next print.
			get { return Param("coupon_qrcode") == "1"; }
		}

		/// Barcode vereist exact 13 tekens; QR drukt elke niet-lege code af.
		public bool CanPrint(string aCode)
		{
			// In barcode mode the length check passes for any 13 characters. Codes that are not
			// all digits pass too, and DrawBarcode then prints a blank page, because Ean2Bin
			// returns an empty string.
			return (aCode ?? string.Empty).Length == 13 || (UseQrCode && (aCode ?? string.Empty).Length > 0);
		}

		/// aCode = vouchercode of coupon-inwisselcode; aValidTo = geldigheid tot (QR-modus).
		public void Print(string aCode, DateTime? aValidTo, Action<string> aWarn)
		{
			if (!CanPrint(aCode))
				return;
			using (PrintDocument doc = new PrintDocument())
			{
				doc.PrintPage += (s, ev) =>
				{
					try
					{
						// Errors thrown while drawing are caught here. Errors raised by Print
						// itself, for example when no printer is available, reach the caller.
						if (UseQrCode)
							DrawQrCode(ev.Graphics, aCode, aValidTo);
						else
							DrawBarcode(ev.Graphics, aCode);
					}
					catch (Exception ex)
					{
						// een tekenfout wordt als waarschuwing gemeld
						aWarn?.Invoke(ex.Message);
					}
				};
				// PrintDocument.Print runs the PrintPage handler before it returns, so the using
				// block does not dispose the document too early.
				doc.Print();
			}
		}

		/// Enkel de barcode, op de standaardprinter, als document "Ticket".
		public void PrintEan13(string aCode, Action<string> aWarn)
		{
			if ((aCode ?? string.Empty).Length != 13)
				return;
			PrintDocument doc = new PrintDocument();
			doc.DocumentName = "Ticket";
			using (doc)
			{
				doc.PrintPage += (s, ev) =>
				{
					try { DrawBarcode(ev.Graphics, aCode); }
					catch (Exception ex) { aWarn?.Invoke(ex.Message); }
				};
				doc.Print();
			}
		}

		/// De getoonde code: 13 → blokken DDD-DDD-DDDDDD-D; anders ruwe code.
		internal static string PrintCode(string aCode)
		{
			string tCode = aCode ?? string.Empty;
			if (tCode.Length != 13)
				return aCode ?? string.Empty;
			// For example, 1234567890128 is shown as 123-456-789012-8.
			return tCode.Substring(0, 3) + "-" + tCode.Substring(3, 3) + "-" + tCode.Substring(6, 6) + "-" + tCode.Substring(12, 1);
		}

		private string Param(string aName)
		{
			try
			{
				// Without a current club, club id 0 is used. Any exception from the lookup counts
				// as an unset parameter.
				return _user.GetParameterValue(aName, _user.CurrentClub?.Id ?? 0) ?? string.Empty;
			}
			catch
			{
				return string.Empty;
			}
		}

		private float NumericParam(string aName, float aDefault)
		{
			float tValue;
			// TryParse uses the current culture, so a decimal parameter must use the local decimal
			// separator, or the default applies.
			return float.TryParse(Param(aName), out tValue) ? tValue : aDefault;
		}

		/// Witte achtergrond, zwarte balk per module en de code in Courier eronder.
		private void DrawBarcode(Graphics aGraphics, string aCode)
		{
			string tBin = Ean2Bin(aCode);
			if (string.IsNullOrEmpty(tBin))
				return;

			Brush tBlack = Brushes.Black;
			Brush tWhite = Brushes.White;
			using (Font tFont = new Font("Courier New", NumericParam("idcard_barcode_size", 8f)))
			{
				using (StringFormat tFormat = new StringFormat())
				{
					float tLeft = NumericParam("idcard_margin_left", 0f);
					float tTop = NumericParam("idcard_margin_top", 0f);
					float tWidthBarcode = NumericParam("idcard_barcode_width", 0f);
					float tHeight = 75;
					// zonder breedte geen barcode
					if (tWidthBarcode - tLeft <= 0)
						return;
					float tLeftBalk = tLeft;
					// The bars stop above the text line. For example, a font height of 12 leaves
					// bars 75 − 18 = 57 high.
					float tHeightBalk = tHeight - (float)(1.5 * tFont.Height);
					if (tHeightBalk <= 0)
						tHeightBalk = tHeight - tTop;

					aGraphics.FillRectangle(tWhite, tLeft, tTop, tWidthBarcode - tLeft, tHeight - tTop);
					// Module width is the available width divided by the module count. An EAN-13
					// string has 101 modules, so a width of 303 with left margin 0 gives 3 per
					// module.
					float tWidthStreep = ((tWidthBarcode - tLeft) / tBin.Length);
					for (int t = 1; t <= tBin.Length; t++)
					{
						if (tBin[t - 1] == '1')
							aGraphics.FillRectangle(tBlack, tLeftBalk, tTop, tWidthStreep, tHeightBalk);
						// Each bar's position is computed from its index rather than added up, so
						// rounding errors do not build up across the modules.
						tLeftBalk = tLeft + t * tWidthStreep;
					}
					tFormat.Alignment = StringAlignment.Center;
					tFormat.FormatFlags = StringFormatFlags.NoWrap;
					string tText = aCode.Substring(0, 3) + "-" + aCode.Substring(3, 3) + "-" + aCode.Substring(6, 6) + "-" + aCode.Substring(12, 1);
					// de code komt nooit boven de bovenmarge
					float tTopText = Math.Max(tTop, tHeight - tFont.Height);
					aGraphics.DrawString(tText, tFont, tBlack, (tWidthBarcode - tLeft) / 2, tTopText, tFormat);
				}
			}
		}

		/// QR-code op de marges, met de code (en eventueel de geldigheid) verticaal gecentreerd rechts ernaast.
		private void DrawQrCode(Graphics aGraphics, string aCode, DateTime? aValidTo)
		{
			if (aCode.Trim().Length == 0)
				return;
			float tLeft = NumericParam("idcard_margin_left", 0f);
			float tTop = NumericParam("idcard_margin_top", 0f);
			float tSize = NumericParam("coupon_qrcode_size", 75);
			if (tSize <= 0)
				return;
			using (Font tFont = new Font("Courier New", NumericParam("idcard_barcode_size", 8f)))
			{
				aGraphics.FillRectangle(Brushes.White, tLeft, tTop, tSize, tSize);
				aGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
				using (Image tQr = ClubUtilities.GetQrImage(aCode))
				{
					if (tQr == null)
						return;
					aGraphics.DrawImage(tQr, tLeft, tTop, tSize, tSize);
				}

				string tCodeText = aCode.Length == 13
					? aCode.Substring(0, 3) + "-" + aCode.Substring(3, 3) + "-" + aCode.Substring(6, 6) + "-" + aCode.Substring(12, 1)
					: aCode;

				List<string> tLines = new List<string> { tCodeText };
				if (aValidTo.HasValue)
					tLines.Add(T.Get("LBLVALIDUNTIL") + " " + aValidTo.Value.ToShortDateString());

				float tRightX = tLeft + tSize + 10;
				// For example, a size of 75, two lines and a font height of 12 put the first line
				// at tTop + 25.5.
				float tTextY = tTop + (tSize - tLines.Count * tFont.Height) / 2;
				foreach (string tLine in tLines)
				{
					aGraphics.DrawString(tLine, tFont, Brushes.Black, tRightX, tTextY);
					tTextY += tFont.Height;
				}
			}
		}

		/// EAN-8 (8 digits) of EAN-13 (13 digits, pariteit uit het eerste digit) als reeks modules ('1' = zwart).
		internal static string Ean2Bin(string aCode)
		{
			string tCode = (aCode ?? string.Empty).Trim();
			if (tCode.Length != 13 && tCode.Length != 8)
				return string.Empty;
			foreach (char t in tCode)
			{
				if (t < '0' || t > '9')
					return string.Empty;
			}
			string tDigits = tCode;
			string tParity;
			if (tCode.Length == 13)
			{
				tParity = Parity[tCode[0] - '0'];
				tDigits = tCode.Substring(1);
			}
			else
				tParity = "0000"; // EAN-8: beide helften LeftOdd
			// The code is wrapped in a start guard with leading white modules and an end guard
			// with trailing white modules. EAN-13 uses its first digit only to choose the
			// left-half parity and then encodes the other 12 digits, six on each side. EAN-8
			// encodes all eight, four on each side.
			StringBuilder tReturn = new StringBuilder("000101");
			int tHalf = tDigits.Length / 2;
			for (int t = 0; t < tHalf; t++)
			{
				int tVal = tDigits[t] - '0';
				tReturn.Append(tParity[t] == '0' ? LeftOdd[tVal] : LeftEven[tVal]);
			}
			tReturn.Append("01010"); // middenpatroon
			for (int t = tHalf; t < tDigits.Length; t++)
				tReturn.Append(Right[tDigits[t] - '0']);
			tReturn.Append("101000"); // eindpatroon
			return tReturn.ToString();
		}

		/// Pariteitspatroon van de linkerhelft, geïndexeerd op het eerste digit.
		private static readonly string[] Parity = new string[] { "000000", "001011", "001101", "001110", "010011", "011001", "011100", "010101", "010110", "011010" };

		/// Modulepatronen per cijfer: linkerhelft oneven/even pariteit en rechterhelft.
		private static readonly string[] LeftOdd = new string[] { "0001101", "0011001", "0010011", "0111101", "0100011", "0110001", "0101111", "0111011", "0110111", "0001011" };
		private static readonly string[] LeftEven = new string[] { "0100111", "0110011", "0011011", "0100001", "0011101", "0111001", "0000101", "0010001", "0001001", "0010111" };
		private static readonly string[] Right = new string[] { "1110010", "1100110", "1101100", "1000010", "1011100", "1001110", "1010000", "1000100", "1001000", "1110100" };
	}

}
