/*
 * Wraps one coupon row for reading, editing, redeeming and printing. A coupon is loaded by id, by
 * voucher key or from an existing row. Property setters only change the in-memory row until Update
 * writes it, while SubstractAmount changes the database directly and then aligns the row. Resend
 * and the Pdf members produce the voucher document: when a matching html template exists it is
 * filled and rendered, otherwise an A4 layout is drawn with iTextSharp. The code printed on the
 * voucher and encoded in its QR image is the series number when numbering is on, otherwise the
 * voucher key.
 */
using System;
using System.Data;
using System.Linq;
using System.Net;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.DataLayer;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace Drabezo.TorveNo.BusinessLayer
{
	public class Coupon : BusinessObject
	{
		/// <summary>
		/// Backing row: every property reads or writes it, and Update persists it through the
		/// coupon table adapter.
		/// </summary>
		private readonly DLPos.STCOUPONRow mData;
		private int? mPosItemId;
		/// <summary>
		/// Set on the first read of PosItemId, before the query runs, so a failed or empty lookup
		/// is cached as null and not retried.
		/// </summary>
		private bool mPosItemIdLoaded;

		public int Id => mData.coupon_id;
		public long CouponNumber => mData.coupon_nbr;
		/// <summary>
		/// Needs both a positive stored number and the numbered-series setting, so with the setting
		/// off a coupon that has a number still shows its key. The setting is read again on every
		/// call.
		/// </summary>
		public bool IsNumbered => CouponNumber > 0 && ConnectedUser.CouponFactory.IsNumberedSeries;

		/// <summary>
		/// Code shown to the customer and put in the QR image. For example, number 1042 in a
		/// numbered series gives "1042"; otherwise it is the voucher key, or empty when the key is
		/// null.
		/// </summary>
		public string CustomerCode => IsNumbered ? CouponNumber.ToString() : Key;

		/// <summary>POS article this coupon was sold as; null when not linked or unknown</summary>
		public int? PosItemId {
			get {
				if (!mPosItemIdLoaded) {
					mPosItemIdLoaded = true;
					// Any exception while connecting or querying leaves the id null instead of
					// reaching the caller.
					try {
						using SqlConnection lConnection = ConnectedUser.GetConnection();
						mPosItemId = DataLayer.DLCoupons.SelectPosItemId(lConnection, Id);
					} catch (Exception) {
						mPosItemId = null;
					}
				}
				return mPosItemId;
			}
		}

		/// <summary>The POS article behind this coupon sale, or null when not linked or not found</summary>
		private PosItem FindPosItem() {
			if (PosItemId == null) {
				return null;
			}
			// Lookup errors are swallowed, so a voucher can still be rendered without the article
			// title and description.
			try {
				return ConnectedUser.PosItems.FindById(PosItemId.Value);
			} catch (Exception) {
				return null;
			}
		}

		public Coupon(ConnectedUser aConnectedUser, int aCouponId)
		{
			ConnectedUser = aConnectedUser;
			using (DataLayer.DLPosTableAdapters.STCOUPONTableAdapter lCoupons = TableAdapters.CouponTableAdapter) {
				DLPos.STCOUPONDataTable lData = lCoupons.GetDataById(aCouponId);
				// An unknown id raises BLException with CouponNotFound, so a constructed Coupon
				// always holds a row.
				if (lData.Rows.Count == 0) {
					throw new BLException(ReturnCodes.CouponNotFound);
				}

				mData = (DLPos.STCOUPONRow) lData.Rows[0];
			}
		}

		public Coupon(ConnectedUser aConnectedUser, DLPos.STCOUPONRow row)
		{
			ConnectedUser = aConnectedUser;
			// Keeps the caller's row itself, so edits through this object and through the row are
			// the same edits.
			mData = row;
		}

		public Coupon(ConnectedUser aConnectedUser, string aCouponKey)
		{
			ConnectedUser = aConnectedUser;
			using (DataLayer.DLPosTableAdapters.STCOUPONTableAdapter lCoupons = TableAdapters.CouponTableAdapter) {
				DLPos.STCOUPONDataTable lData = lCoupons.GetDataByKey(aCouponKey);
				// If more than one row carries the key, the first one returned is used;
				// CouponFactory.Add keeps keys distinct by regenerating on a match.
				if (lData.Rows.Count == 0) {
					throw new BLException(ReturnCodes.CouponNotFound);
				}

				mData = (DLPos.STCOUPONRow) lData.Rows[0];
			}
		}

		public DateTime ValidTo {
			set => mData.expiry_date = value;
			get => mData.expiry_date;
		}

		public decimal Remainder {
			set => mData.remainder = value;
			get => mData.remainder;
		}

		/// <summary>
		/// Compares dates only, so a coupon is still usable on its expiry day and counts as expired
		/// from the next day on.
		/// </summary>
		public bool IsExpired => mData.expiry_date.Date < DateTime.Today;

		public string Note {
			get => mData.note;
			set => mData.note = Truncate(value, 250);
		}

		public string PersonalMsg {
			get => !mData.Ispersonal_msgNull() ? mData.personal_msg : string.Empty;
			// Blank or whitespace-only text is stored as database null, and the getter turns null
			// back into an empty string.
			set {
				if (string.IsNullOrWhiteSpace(value)) {
					mData.Setpersonal_msgNull();
				} else {
					mData.personal_msg = Truncate(value, 500);
				}
			}
		}

		public int? BillId {
			set {
				if (value.HasValue) {
					mData.bill_id = value.Value;
				} else {
					mData.Setbill_idNull();
				};
			}
			get => !mData.Isbill_idNull() ? mData.bill_id : (int?) null;
		}

		public int? MemberId {
			set {
				// Zero and negative ids are treated like no member and stored as null.
				if (value.HasValue && value.Value > 0) {
					mData.member_id = value.Value;
				} else {
					mData.Setmember_idNull();
				};
			}
			get => !mData.Ismember_idNull() ? mData.member_id : (int?) null;
		}

		public string MemberName => !mData.Ismember_nameNull() ? mData.member_name : string.Empty;

		public int? OrderId {
			set {
				if (value.HasValue ) {
					mData.order_id = value.Value;
				} else {
					mData.Setorder_idNull();
				};
			}
			get => !mData.Isorder_idNull() ? mData.order_id : (int?) null;
		}

		public string Key {
			set => mData.check_key = value;
			// A null key reads as an empty string, which CustomerCode then returns for unnumbered
			// coupons.
			get => mData.Ischeck_keyNull() ? string.Empty : mData.check_key;
		}

		public decimal Amount {
			set => mData.amount = value;
			get => mData.amount;
		}

		public string CreatedBy {
			get => mData.created_by;
			set => mData.created_by = value;
		}

		public DateTime CreatedOn {
			get => mData.created_on;
			set => mData.created_on = value;
		}

		public int OwnerId {
			get => mData.owner_id;
			set => mData.owner_id = value;
		}

		/// <summary>
		/// Writes every pending change of the row, including those made by setters since loading;
		/// SubstractAmount may already have marked the row unchanged.
		/// </summary>
		public void Update()
		{
			using (DataLayer.DLPosTableAdapters.STCOUPONTableAdapter lCoupons = TableAdapters.CouponTableAdapter) {
				lCoupons.Update(mData);
			}
		}

		public void Delete()
		{
			using (DataLayer.DLPosTableAdapters.STCOUPONTableAdapter lCoupons = TableAdapters.CouponTableAdapter) {
				lCoupons.Delete(Id);
			}
		}

		/// <summary>Subtracts an amount atomically in the database (remainder can never go negative). Returns false when the remaining balance is not enough</summary>
		public bool SubstractAmount(decimal aAmount)
		{
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			using (SqlCommand lCommand = new SqlCommand("UPDATE Pos.STCOUPON SET remainder = remainder - @amount WHERE coupon_id = @id AND remainder >= @amount", lConnection)) {
				lCommand.Parameters.AddWithValue("@amount", aAmount);
				lCommand.Parameters.AddWithValue("@id", Id);
				// No row is touched when the id does not exist or the remainder is too small. For
				// example, with remainder 10 and amount 15 nothing changes and false is returned.
				if (lCommand.ExecuteNonQuery() != 1) {
					return false;
				}
			}

			// The local row is brought in line with the database. A row without other pending
			// edits is then marked unchanged, so a later Update does not write the remainder a
			// second time; edits made before stay pending and Update writes them.
			bool lPendingEdits = mData.RowState == DataRowState.Modified;
			Remainder = Remainder - aAmount;
			if (!lPendingEdits) {
				mData.AcceptChanges();
			}
			return true;
		}

		/// <summary>
		/// Re-sends the digital coupon by email with a fresh voucher.
		/// Returns null on success, otherwise a language code explaining the failure
		/// </summary>
		public string Resend(string aToEmail, bool aUpdateMemberEmail, string aUpdatedBy)
		{
			string Enc(string aText) => WebUtility.HtmlEncode(aText ?? string.Empty);

			// Checks run in order: a linked member, then a well-formed explicit address if one was
			// given, then a usable member address when no explicit one remains.
			if (MemberId == null) {
				return "msgCouponNoCustomer";
			}

			string lEmail = (aToEmail ?? string.Empty).Trim();
			if (lEmail.Length > 0 && !ClubUtilities.IsValidEmail(lEmail)) {
				return "msgInvalidEmail";
			}

			using (Member lMember = new Member(ConnectedUser, MemberId.Value, true, 0)) {
				// When asked, the given address becomes the member's stored address and is then
				// cleared here. The explicit-address argument of SendEmail goes out empty, and the
				// HasValidEmail check below applies to the updated member.
				if (aUpdateMemberEmail && lEmail.Length > 0) {
					lMember.UpdateEmailAddress(lEmail, aUpdatedBy);
					lEmail = string.Empty;
				}

				if (lEmail.Length == 0 && !lMember.HasValidEmail) {
					return "msgInvalidEmail";
				}

				byte[] lPdf = null;
				// A failed PDF build is logged and sending continues with lPdf left null.
				try {
					lPdf = GetA4Pdf();
				} catch (Exception lException) {
					InsertLoggingError(lException, "Resend", string.Format("Coupon {0}", Id));
				}

				string lFileName = string.Format("cadeaubon_{0}.pdf", Id);
				string lLangId = lMember.LanguageId;
				// The coupon's owner decides the template and club; a coupon without an owner (0)
				// falls back to the member's owner.
				int lOwnerId = OwnerId > 0 ? OwnerId : lMember.OwnerId;
				int lTemplateId = ConnectedUser.EmailTemplates.GetTemplateId("online_coupon_mail_id", lLangId, false, lOwnerId);
				int? lFileId = null;
				string lSubject;
				string lMessage;
				// A configured template wins, and its subject and body get the coupon placeholders
				// filled in; otherwise a fixed html mail is built from translated labels.
				if (lTemplateId > 0) {
					Template lTemplate = new Template(ConnectedUser, lTemplateId);
					lSubject = ReplaceCouponFields(lTemplate.GetSubjectForLanguage(lLangId));
					lMessage = ReplaceCouponFields(lTemplate.GetMessageForLanguage(lLangId));
					lFileId = lTemplate.FileId;
				} else {
					Club lClub = ConnectedUser.Clubs.FindByClubId(lOwnerId);
					// Trim removes the trailing space when no club is found, because concatenating
					// a null description adds nothing.
					lSubject = (lMember.Translate("lblcoupon") + " " + lClub?.Description).Trim();
					System.Text.StringBuilder lSb = new System.Text.StringBuilder();
					lSb.Append("<html><head></head><body style='font-family:Arial,Helvetica,sans-serif;font-size:14px;color:#1f2328'>");
					lSb.Append("<p>" + lMember.GetGreeting(false) + ",</p>");
					lSb.Append("<table cellpadding='4' style='margin:14px 0;border-collapse:collapse'>");
					// Translated labels and coupon values are html-encoded; the greeting and the
					// club footer are inserted as they are.
					lSb.Append("<tr><td>" + Enc(lMember.Translate("lblcoupon")) + "</td><td><strong>" + Enc(CustomerCode) + "</strong></td></tr>");
					lSb.Append("<tr><td>" + Enc(lMember.Translate("lblamount")) + "</td><td><strong>" + Enc(ConnectedUser.RoundMoneyCurrency(Amount)) + "</strong></td></tr>");
					lSb.Append("<tr><td>" + string.Format("{0}</td><td><strong>{1:dd/MM/yyyy}", Enc(lMember.Translate("LBLVALIDUNTIL")), ValidTo) + "</strong></td></tr>");
					lSb.Append("</table>");
					lSb.Append(lClub?.HtmlEmailFooter ?? string.Empty);
					lSb.Append("</body></html>");
					lMessage = lSb.ToString();
				}

				// The template id is passed only when one was found; OrderId and the explicit
				// address (empty when none applies) are passed along as well.
				if (!lMember.SendEmail(lSubject, lMessage, string.Empty, lFileId, lFileName, lPdf, 0, true, string.Empty, lTemplateId > 0 ? lTemplateId : (int?) null, false, string.Empty, null, OrderId, null, lEmail)) {
					return "msgEmailNotSent";
				}
			}

			// Null means success; every failure path returns a language code instead.
			return null;
		}

		private string ReplaceCouponFields(string aText)
		{
			// Null becomes an empty string and an empty text is returned unchanged.
			if (string.IsNullOrEmpty(aText)) {
				return aText ?? string.Empty;
			}
			System.Collections.Generic.Dictionary<string, string> lFields = new System.Collections.Generic.Dictionary<string, string>();
			lFields["COUPONKEY"] = Key;
			lFields["COUPONNBR"] = CustomerCode;
			lFields["COUPONID"] = Id.ToString();
			lFields["COUPONAMOUNT"] = ConnectedUser.RoundMoney(Amount).ToString();
			lFields["COUPONVALID"] = ValidTo.ToString("dd/MM/yyyy");
			lFields["ONLINEORDERNBR"] = OrderId?.ToString() ?? string.Empty;
			// Each field is replaced in two placeholder forms, the @[KEY]@ form first. With Id 42,
			// "@[COUPONID]@" becomes "42", whereas replacing [COUPONID] first would leave "@42@".
			// Values are not html-encoded here.
			foreach (System.Collections.Generic.KeyValuePair<string, string> lField in lFields) {
				aText = aText.Replace("@[" + lField.Key + "]@", lField.Value).Replace("[" + lField.Key + "]", lField.Value);
			}
			return aText;
		}

		public System.Drawing.Image GetQrImage => ClubUtilities.GetQrImage(CustomerCode);

		/// <summary>A4 voucher as pdf</summary>
		public byte[] Pdf => GetA4Pdf();

		public byte[] GetA4Pdf(byte[] aDesignImage = null)
		{
			// A usable html template is tried first, and the built-in A4 layout is drawn only when
			// it yields nothing; aDesignImage feeds both paths.
			byte[] lTemplatePdf = GetTemplatePdf(aDesignImage);
			if (lTemplatePdf != null) {
				return lTemplatePdf;
			}
			using (System.IO.MemoryStream lStream = new System.IO.MemoryStream()) {
				// The 90-point bottom margin keeps flowing content clear of the club footer, which
				// is drawn at fixed positions near the page bottom.
				iTextSharp.text.Document lDocument = new iTextSharp.text.Document(PageSize.A4, 50f, 50f, 50f, 90f);
				BaseColor lGrey = new BaseColor(110, 110, 110);
				BaseColor lLine = new BaseColor(210, 210, 210);
				Font lSmall = FontFactory.GetFont(FontFactory.HELVETICA, 8f, lGrey);
				PdfWriter lWriter = PdfWriter.GetInstance(lDocument, lStream);
				lDocument.Open();

				Font lTitleFont = FontFactory.GetFont(FontFactory.HELVETICA_BOLD, 14f, lGrey);
				Font lValueFont = FontFactory.GetFont(FontFactory.HELVETICA_BOLD, 40f);
				Font lLabelFont = FontFactory.GetFont(FontFactory.HELVETICA, 11f);
				Font lDataFont = FontFactory.GetFont(FontFactory.HELVETICA_BOLD, 11f);
				Font lNoteFont = FontFactory.GetFont(FontFactory.HELVETICA_OBLIQUE, 10f, lGrey);
				Font lClubFont = FontFactory.GetFont(FontFactory.HELVETICA_BOLD, 26f);

				// club header
				Club lClub = OwnerId > 0 ? ConnectedUser.Clubs.FindByClubId(OwnerId) : null;
				if (lClub!=null) {
					// Two columns in a 4:1 ratio: the club name on the left and the logo, scaled
					// to at most 80 by 65 points, on the right.
					PdfPTable lClubTable = new PdfPTable(2) { WidthPercentage = 100f };
					lClubTable.SetWidths(new float[] { 4f, 1f });

					PdfPCell lCell = new PdfPCell() { PaddingLeft = 0f, PaddingTop = 8f, PaddingBottom = 0f, PaddingRight = 0f, BorderWidth = 0f };
					lCell.AddElement(new Paragraph(lClub.Description, lClubFont));
					lClubTable.AddCell(lCell);

					PdfPCell lImageCell = new PdfPCell() { PaddingLeft = 5f, PaddingTop = 0f, PaddingBottom = 5f, PaddingRight = 0f, BorderWidth = 0f, HorizontalAlignment = Element.ALIGN_RIGHT };
					if (lClub.HasImage) {
						Image lClubImage = Image.GetInstance(lClub.ImageRaw);
						lClubImage.ScaleToFit(80f, 65f);
						lClubImage.Alignment = Element.ALIGN_RIGHT;
						lImageCell.AddElement(lClubImage);
					}
					lClubTable.AddCell(lImageCell);

					lClubTable.SpacingAfter = 8f;
					lDocument.Add(lClubTable);
					lDocument.Add(new iTextSharp.text.pdf.draw.LineSeparator(1f, 100f, lLine, Element.ALIGN_LEFT, 1f));
				}

				// optional design image above the coupon value
				Image lDesignImage = null;
				// Bytes that iTextSharp cannot read as an image are ignored, and the coupon is
				// drawn without a design.
				if (aDesignImage != null && aDesignImage.Length > 0) {
					try {
						lDesignImage = Image.GetInstance(aDesignImage);
					} catch (Exception) {
						lDesignImage = null;
					}
				}

				// coupon box
				PdfPTable lBox = new PdfPTable(1) { WidthPercentage = 78f, HorizontalAlignment = Element.ALIGN_CENTER, SpacingBefore = lDesignImage==null ? 90f : 40f };
				// The box starts lower (90 points) without a design image and higher (40) with
				// one, leaving room for the picture inside it.
				PdfPCell lCell2 = new PdfPCell() { BorderColor = lLine, BorderWidth = 1.2f, PaddingTop = 30f, PaddingBottom = 30f, PaddingLeft = 34f, PaddingRight = 34f };
				if (lDesignImage != null) {
					// fit within the box width, with a cap on the height
					float lDesignWidth = (lDocument.PageSize.Width - lDocument.LeftMargin - lDocument.RightMargin) * 0.78f - 68f;
					// On A4, which is 595 points wide, with 50-point margins: (595 − 100) × 0.78 −
					// 68 ≈ 318 points. Here 0.78 matches the box width percentage and 68 is the
					// cell's left plus right padding.
					lDesignImage.ScaleToFit(lDesignWidth, 220f);
					lDesignImage.Alignment = Element.ALIGN_CENTER;
					lDesignImage.SpacingAfter = 18f;
					lCell2.AddElement(lDesignImage);
				}
				lCell2.AddElement(new Paragraph(Translate("lblcoupon").ToUpperInvariant(), lTitleFont) { Alignment = Element.ALIGN_CENTER });
				lCell2.AddElement(new Paragraph(ConnectedUser.RoundMoneyCurrency(Amount), lValueFont) { Alignment = Element.ALIGN_CENTER, SpacingBefore = 10f, SpacingAfter = 16f });
				if (!string.IsNullOrWhiteSpace(PersonalMsg)) {
					Font lMsgFont = FontFactory.GetFont(FontFactory.HELVETICA_OBLIQUE, 13f);
					lCell2.AddElement(new Paragraph("“" + PersonalMsg + "”", lMsgFont) { Alignment = Element.ALIGN_CENTER, SpacingAfter = 16f });
				}
				lCell2.AddElement(new iTextSharp.text.pdf.draw.LineSeparator(0.75f, 60f, lLine, Element.ALIGN_CENTER, 0f));

				Paragraph lRef = new Paragraph() { Alignment = Element.ALIGN_CENTER, SpacingBefore = 16f, Leading = 18f };
				lRef.Add(new Chunk(Translate("LBLSEQUENCENO") + ": ", lLabelFont));
				lRef.Add(new Chunk($"#{Id}{Environment.NewLine}", lDataFont));
				lRef.Add(new Chunk(Translate("lblcoupon") + ": ", lLabelFont));
				lRef.Add(new Chunk(CustomerCode + Environment.NewLine, lDataFont));
				lRef.Add(new Chunk(Translate("LBLVALIDUNTIL") + ": ", lLabelFont));
				lRef.Add(new Chunk(ValidTo.ToString("dd/MM/yyyy"), lDataFont));
				lCell2.AddElement(lRef);
				if (!string.IsNullOrWhiteSpace(Note)) {
					lCell2.AddElement(new Paragraph(Note, lNoteFont) { Alignment = Element.ALIGN_CENTER, SpacingBefore = 10f });
				}

				// The QR image carries CustomerCode, the same code printed in the reference block
				// above.
				Image lQrPdf = Image.GetInstance(ClubUtilities.GetQrImageRaw(CustomerCode));
				lQrPdf.ScaleToFit(120f, 120f);
				lQrPdf.Alignment = Element.ALIGN_CENTER;
				lQrPdf.SpacingBefore = 18f;
				lCell2.AddElement(lQrPdf);
				lBox.AddCell(lCell2);
				lDocument.Add(lBox);

				// footer of the club: address, contact and company number
				if (lClub != null) {
					System.Collections.Generic.List<string> lFooterLines = new System.Collections.Generic.List<string>();
					if (!string.IsNullOrWhiteSpace(lClub.FullAddress)) {
						lFooterLines.Add(lClub.FullAddress);
					}
					string lContact = string.Join("   ·   ", new[] { lClub.TelephoneNumber, lClub.Email, lClub.Website }.Where(s => !string.IsNullOrWhiteSpace(s)).Select(s => s.Trim()));
					if (lContact.Length > 0) {
						lFooterLines.Add(lContact);
					}
					if (!string.IsNullOrWhiteSpace(lClub.CompanyNumber)) {
						lFooterLines.Add(Translate("LBLCOMPANYNUMBER") + ": " + lClub.CompanyNumber);
					}
					// Footer lines are drawn straight onto the page canvas at fixed positions.
					// With three lines, lY starts at 66, the rule sits at 74, and the lines sit at
					// 54, 42 and 30 points from the bottom.
					if (lFooterLines.Count > 0) {
						PdfContentByte lCanvas = lWriter.DirectContent;
						float lY = 30f + lFooterLines.Count * 12f;
						lCanvas.SetLineWidth(0.75f);
						lCanvas.SetColorStroke(lLine);
						lCanvas.MoveTo(lDocument.LeftMargin, lY + 8f);
						lCanvas.LineTo(lDocument.PageSize.Width - lDocument.RightMargin, lY + 8f);
						lCanvas.Stroke();
						foreach (string lLine2 in lFooterLines) {
							lY -= 12f;
							ColumnText.ShowTextAligned(lCanvas, Element.ALIGN_CENTER, new Phrase(lLine2, lSmall), lDocument.PageSize.Width / 2f, lY, 0f);
						}
					}
				}

				// Closing the document completes the PDF, so the bytes are read only after that.
				lDocument.Close();

				return lStream.ToArray();
			}
		}

		/// <summary>The editable html template, with the coupon and the customer data filled in; null when there is no usable template</summary>
		private byte[] GetTemplatePdf(byte[] aDesignImage)
		{
			// An empty result and any rendering exception are both logged and return null, which
			// sends GetA4Pdf to the built-in layout.
			Html lHtml = FindPdfTemplate();
			if (lHtml == null) {
				return null;
			}

			try {
				byte[] lPdf = new PdfService().GeneratePdf(FillPdfTemplate(lHtml.HTML, aDesignImage), ConnectedUser);
				if (lPdf != null && lPdf.Length > 0) {
					return lPdf;
				}
				InsertLoggingWarning(string.Format("Coupon {0}: {1} gave an empty pdf, standard layout used", Id, PdfTemplateId), "GetTemplatePdf");
			} catch (Exception lException) {
				InsertLoggingError(lException, "GetTemplatePdf", string.Format("Coupon {0}: {1} failed, standard layout used", Id, PdfTemplateId));
			}
			return null;
		}

		/// <summary>
		/// The club's own or the common template: the customer's language first, then one without language
		/// (the club's own before the common one); templates in another language come last
		/// </summary>
		private Html FindPdfTemplate()
		{
			// Candidates must carry the voucher template id and non-blank html. A coupon with an
			// owner accepts templates of that owner and common ones (owner 0); a coupon without an
			// owner accepts all.
			System.Collections.Generic.List<Html> lCandidates = ConnectedUser.Htmls.GetHtmls()
				.Where(aHtml => string.Equals(aHtml.HtmlId, PdfTemplateId, StringComparison.OrdinalIgnoreCase) && !string.IsNullOrWhiteSpace(aHtml.HTML)
					&& (OwnerId == 0 || aHtml.OwnerId == 0 || aHtml.OwnerId == OwnerId))
				.ToList();
			if (lCandidates.Count == 0) {
				return null;
			}

			string lLangId = CustomerLanguageId();
			// Lowest rank wins. Same owner in the customer's language ranks 0, same owner without
			// language 1, other owner in that language 2, other owner without language 3, same
			// owner in another language 4, other owner in another language 5. Ties keep list
			// order. With no language known, only ranks 1, 3, 4 and 5 occur.
			return lCandidates
				.OrderBy(aHtml => {
					int lOther = (aHtml.OwnerId == OwnerId) ? 0 : 1;
					if (lLangId.Length > 0 && string.Equals(aHtml.LanguageId, lLangId, StringComparison.OrdinalIgnoreCase)) {
						return lOther * 2;
					}
					if (string.IsNullOrEmpty(aHtml.LanguageId)) {
						return lOther * 2 + 1;
					}
					return 4 + lOther;
				})
				.First();
		}

		/// <summary>The customer's own language, or else the culture of the connected user</summary>
		private string CustomerLanguageId()
		{
			if (MemberId != null) {
				// Member load errors are ignored and fall through to the user's culture; the
				// result is never null.
				try {
					using Member lMember = new Member(ConnectedUser, MemberId.Value, true, 0);
					if (!string.IsNullOrEmpty(lMember.LanguageId)) {
						return lMember.LanguageId;
					}
				} catch (Exception) {
				}
			}
			return ConnectedUser.CultureId ?? string.Empty;
		}

		private string FillPdfTemplate(string aHtml, byte[] aDesignImage)
		{
			string Enc(string aText) => WebUtility.HtmlEncode(aText ?? string.Empty);

			// Without a coupon owner, the current club supplies the logo and the club
			// placeholders.
			Club lClub = OwnerId > 0 ? ConnectedUser.Clubs.FindByClubId(OwnerId) : ConnectedUser.CurrentClub;
			string lHtml = lClub != null ? lClub.ReplaceWithClubInfo(aHtml, null) : aHtml;
			// Club placeholders are replaced first, then the shared coupon fields, then the
			// voucher-only fields below.
			lHtml = ReplaceCouponFields(lHtml);

			// title and description of the POS article the coupon was sold as
			PosItem lPosItem = FindPosItem();
			string lTitle = lPosItem == null ? string.Empty : (lPosItem.WebTitle.Length > 0 ? lPosItem.WebTitle : lPosItem.Description);
			string lLead = lPosItem?.WebNote ?? string.Empty;
			// A note containing '<' is taken as html and inserted as is. Plain text is encoded
			// first and its line breaks are then turned into <br>, in that order so the tags
			// themselves are not encoded.
			if (lLead.Length > 0 && !lLead.Contains("<")) {
				lLead = Enc(lLead).Replace("\r\n", "<br>").Replace("\n", "<br>");
			}
			System.Collections.Generic.Dictionary<string, string> lFields = new System.Collections.Generic.Dictionary<string, string> {
				["COUPONVALUE"] = Enc(ConnectedUser.RoundMoneyCurrency(Amount)),
				["COUPONMESSAGE"] = Enc(PersonalMsg).Replace("\r\n", "<br>").Replace("\n", "<br>"),
				["COUPONNOTE"] = Enc(Note),
				["COUPONTITLE"] = Enc(lTitle),
				["COUPONDESCRIPTION"] = lLead,
				["COUPONCREATED"] = CreatedOn.ToString("dd/MM/yyyy"),
				["CLUBLOGO"] = lClub != null && lClub.HasImage ? ChromiumHtml.DataUri(lClub.ImageRaw) ?? string.Empty : string.Empty,
				["COUPONQR"] = ChromiumHtml.DataUri(ClubUtilities.GetQrImageCore(CustomerCode)) ?? string.Empty,
				["COUPONDESIGN"] = ChromiumHtml.DataUri(aDesignImage) ?? string.Empty
			};
			// Only the [KEY] form is replaced here; images go in as data URIs, and empty when the
			// conversion yields null.
			foreach (System.Collections.Generic.KeyValuePair<string, string> lField in lFields) {
				lHtml = lHtml.Replace("[" + lField.Key + "]", lField.Value);
			}

			return lHtml;
		}

		/// <summary>The html template id of the voucher</summary>
		public const string PdfTemplateId = "coupon_pdf";
	}
}
