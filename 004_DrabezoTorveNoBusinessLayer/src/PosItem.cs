/*
 * Wraps one row of the point-of-sale item table (Pos.STPOSITEM) as a business object: its
 * properties read and write the typed data row and map nulls to defaults such as 0, empty text or
 * null. The constructors load a row by id or barcode, adopt a given row, or build a fresh row with
 * defaults that is marked new. Update then inserts or saves the row, writes change-log entries,
 * stores the image and carries shortcode changes over to invoice lines. It ends by saving
 * item_type, which is read and written by separate queries outside the typed row. Stock is kept
 * either on the item row or, when more than one club is active, per owner in the stock table, and
 * stock writes on the row lock the row's DataTable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLPos;
using Drabezo.TorveNo.DataLayer.DLPosTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
	public class PosItem : BaseImageEntity, IImageEntity, IEntity
	{
		/// <summary>
		/// Static, so every PosItem in the process shares it. Update holds it across the insert and
		/// the read of the last inserted id, so two new items saved from this process cannot get
		/// each other's id.
		/// </summary>
		private static readonly object NewPosItemLock = new object();
		public static ImageFormat ImageFormat = ImageFormat.Jpeg;
		public static int ImageMaxSize = 512;
		/// <summary>
		/// The typed data row that the properties read and write. Update replaces it with a freshly
		/// loaded row after a new item is inserted, and its DataTable is the lock object for stock
		/// writes.
		/// </summary>
		public STPOSITEMRow _row;

		private PosItemInfos mInfos;
		private PosItemSubItems mSubItems;
		private StockLines mStockLines;

		/// <summary>
		/// Item type is loaded on first access by its own query and saved by SaveItemType after
		/// Update. mItemTypeLoaded tells a loaded null apart from a value not yet read.
		/// mItemTypeChanged is set only by the property setter, and only then is the type written.
		/// </summary>
		private PosItemType? mItemType;
		private bool mItemTypeLoaded;
		private bool mItemTypeChanged;

		#region Constructors and properties

		/// <summary>
		/// Read from item_id, so for a new item it holds whatever the detached row carries until
		/// Update reloads the stored row.
		/// </summary>
		public override int Id => _row.item_id;

		/// <summary>
		/// False when the stock column is null. That is the case after DisableStock or
		/// ClearStockValue, and on a new item until Stock is set.
		/// </summary>
		public bool HasStock => !_row.IsstockNull();

		/// <summary>
		/// Update passes the purchase price to the insert only when this is true; otherwise it
		/// passes null.
		/// </summary>
		public bool HasPurchasePrice => !_row.Ispurchase_costNull();

		protected override ImageFormat _imageFormat => ImageFormat;
		protected override int _imageMaxSize => ImageMaxSize;

		/// <summary>
		/// Returns null when there is no image. Otherwise it returns a query string naming this
		/// item's id and image format, paired with the current picture hash.
		/// </summary>
		public ImageInfo ImageInfo
		{
			get
			{
				if (!HasImage)
				{
					return null;
				}

				return new ImageInfo
				{
					Url = $"type=positem&data={Id}&format={ImageFormatExtension}",
					HashSha1 = ImageHash
				};
			}
		}

		/// <summary>
		/// -999 marks that no alternative cost was set: HasAltCost tests for it, and AltCost reads
		/// 0 in that case. A value of exactly -999 therefore reads as unset.
		/// </summary>
		private decimal mAltCost = -999;
		/// <summary>
		/// Holds the shortcode as loaded from the database. Update uses it to rewrite invoice lines
		/// that still carry this code. It stays empty for new items and for rows whose SHORTCODE is
		/// null.
		/// </summary>
		private readonly string mOldShortCode = "";

		/// <summary>
		/// Loads the row by id and throws BLException with PosItemNotFound when no row matches.
		/// Only the first row of the result is used.
		/// </summary>
		public PosItem(ConnectedUser aConnectedUser, int aItemId)
		{
			ConnectedUser = aConnectedUser;

			using (var tableAdapter = TableAdapters.PosItemTableAdapter)
			{
				var data = tableAdapter.GetDataById(aItemId);
				if (data.Rows.Count == 0)
				{
					throw new BLException(ReturnCodes.PosItemNotFound);
				}

				_row = (STPOSITEMRow) data.Rows[0];
			}

			//Store Short Code
			if (!_row.IsSHORTCODENull())
			{
				mOldShortCode = _row.SHORTCODE;
			}
		}

		public PosItem(ConnectedUser aConnectedUser, STPOSITEMRow aRow)
		{
			ConnectedUser = aConnectedUser;
			_row = aRow;

			//Store Short Code
			if (!_row.IsSHORTCODENull())
			{
				mOldShortCode = _row.SHORTCODE;
			}
		}

		/// <summary>
		/// Follows the same loading path as the id constructor but looks the row up by barcode. If
		/// several rows share the barcode, the first one returned is used.
		/// </summary>
		public PosItem(ConnectedUser aConnectedUser, string aBarcode, bool aIsBarcode = true)
		{
			ConnectedUser = aConnectedUser;
			using (var tableAdapter = TableAdapters.PosItemTableAdapter)
			{
				var data = tableAdapter.GetDataByBarcode(aBarcode);
				if (data.Rows.Count == 0)
				{
					throw new BLException(ReturnCodes.PosItemNotFound);
				}

				_row = (STPOSITEMRow) data.Rows[0];
			}

			//Store Short Code
			if (!_row.IsSHORTCODENull())
			{
				mOldShortCode = _row.SHORTCODE;
			}
		}

		public override bool IsInUse() => false;

		/// <summary>
		/// Builds an unsaved item on a detached row from a new table, filling the non-null columns
		/// so the insert in Update has values. picture_sizemode 3 is SizeMode.Center and stock_mode
		/// 0 is StockDisabled. IsNew makes Update insert instead of update.
		/// </summary>
		public PosItem(ConnectedUser aConnectedUser)
		{
			ConnectedUser = aConnectedUser;
			var newData = new STPOSITEMDataTable();
			_row = newData.NewSTPOSITEMRow();
			_row.active = true;
			_row.barcode = string.Empty;
			_row.last_modified_on = ConnectedUser.Now;
			_row.vat1 = 0;
			_row.vat2 = 0;
			_row.revenue_id = 0;
			_row.cost = 0;
			_row.cost1 = 0;
			_row.cost2 = 0;
			_row.stock_mode = 0;
			_row.web_visible = false;
			_row.stock_item_id = 0;
			_row.is_coupon = false;
			_row.timer = false;
			_row.revenue = false;
			_row.popup = false;
			_row.show_price = false;
			_row.ask_price = false;
			_row.picture_sizemode = 3;
			_row.owner_id = 0;
			IsNew = true;
		}

		public override int OwnerId
		{
			get => _row.owner_id;
			set => _row.owner_id = value;
		}

		public string WebTitle
		{
			get
			{
				if (!_row.Isweb_titleNull())
					return _row.web_title;
				return string.Empty;
			}
			set => _row.web_title = Truncate(value, 50);
		}

		public string WebNote
		{
			get
			{
				if (!_row.Isweb_noteNull())
					return _row.web_note;
				return string.Empty;
			}
			set => _row.web_note = Truncate(value, 500);
		}

		public bool WebVisible
		{
			get => _row.web_visible;
			set => _row.web_visible = value;
		}

		///<summary>Cost excluding Vat</summary>
		public decimal Cost1
		{
			// When cost1 is null, the whole stored total is reported as Cost1, so a row with only
			// cost filled behaves as a single-VAT item.
			get
			{
				if (!_row.Iscost1Null())
					return _row.cost1;
				return TotalCost;
			}
			// Each of the three cost setters recomputes cost as the sum of the parts, which keeps
			// TotalCost equal to Cost1 + Cost2 + Cost3. For example, setting Cost1 = 8 with Cost2
			// = 2 and Cost3 = 0 stores cost 10.
			set
			{
				_row.cost1 = value;
				_row.cost = Cost1 + Cost2 + Cost3;
			}
		}

		///<summary>Cost to include when using a different Vat</summary>
		public decimal Cost2
		{
			get
			{
				if (!_row.Iscost2Null())
					return _row.cost2;
				return 0;
			}
			set
			{
				_row.cost2 = value;
				_row.cost = Cost1 + Cost2 + Cost3;
			}
		}

		public decimal Cost3
		{
			get
			{
				if (!_row.Iscost3Null())
					return _row.cost3;
				return 0;
			}
			set
			{
				_row.cost3 = value;
				_row.cost = Cost1 + Cost2 + Cost3;
			}
		}

		///<summary>Vat percentage for Cost1</summary>
		public decimal Vat1
		{
			get
			{
				if (!_row.Isvat1Null())
					return _row.vat1;
				return 0;
			}
			set => _row.vat1 = value;
		}

		///<summary>Vat percentage for Cost2</summary>
		public decimal? Vat2
		{
			// Null means the second cost has no VAT rate, and TotalCostExVat then counts Cost2 at
			// its full amount.
			get
			{
				if (_row.Isvat2Null())
					return null;
				return _row.vat2;
			}
			set
			{
				if (value.HasValue)
					_row.vat2 = value.Value;
				else
					_row.Setvat2Null();
			}
		}

		/// <summary>
		/// Vat percentage for Cost3.
		/// </summary>
		public decimal? Vat3
		{
			get
			{
				return _row.Isvat3Null() ? null : (decimal?)_row.vat3;
			}
			set
			{
				if (value.HasValue)
					_row.vat3 = value.Value;
				else
					_row.Setvat3Null();
			}
		}

		public override string Description
		{
			get => _row.pos_name;
			set => _row.pos_name = Truncate(value, 250);
		}

		/// <summary>
		/// Invoice Descriptionn not displayed on screen, but is used for the printed invoice description.
		/// </summary>
		public string InvoiceDescription
		{
			get
			{
				if (!_row.Ispos_descriptionNull())
					return _row.pos_description;
				return string.Empty;
			}
			set => _row.pos_description = value;
		}

		/// <summary>
		/// Looks up the invoice description translated into aLangId. An empty translation falls
		/// back to the untranslated invoice description, which may itself be empty.
		/// </summary>
		public string InvoiceDescriptionTranslation(string aLangId)
		{
			var translation = ConnectedUser.Translations.Translate(Id, TranslationType.PosItemInvoiceDescription, aLangId);
			return translation != string.Empty
				? translation
				: InvoiceDescription;
		}
		
		/// <summary>
		/// Uses the member's language when aMemberId is positive and the member exists, otherwise
		/// the connected user's culture. The text falls back from translation to InvoiceDescription
		/// to Description, so with no translation and an empty invoice description, the item name
		/// is printed.
		/// </summary>
		public string InvoiceLineText(int aMemberId)
		{
			// Get language of user
			var langId = ConnectedUser.CultureId;
			if (aMemberId > 0 && ConnectedUser.MemberFactory.ExistsId(aMemberId))
			{
				var member = new Member(ConnectedUser, aMemberId, false, 0);
				langId = member.LanguageId;
			}

			// A null language id becomes empty so that ToUpperInvariant has a value to work on.
			var translation = InvoiceDescriptionTranslation((langId ?? string.Empty).ToUpperInvariant());
			return translation.Length > 0
				? translation
				: Description;
		}

		public string ShortDescription => Truncate(Description, 50);

		public string Barcode
		{
			get
			{
				return _row.IsbarcodeNull() ? string.Empty : _row.barcode;
			}
			set => _row.barcode = value;
		}

		public decimal TotalCost
		{
			get
			{
				return _row.IscostNull() ? 0 : _row.cost;
			}
			// Writes cost directly without touching the three parts. After this, TotalCost need
			// not equal Cost1 + Cost2 + Cost3.
			set
			{
				_row.cost = value;
			}
		}

		/// <summary>
		/// Removes VAT from each of the three costs at its own rate and sums the results. The VAT
		/// inside an inclusive amount is cost × vat / (vat + 100): Cost1 = 121 at 21 gives 121 × 21
		/// / 121 = 21, leaving 100. Adding Cost2 = 10 with a null VAT rate gives 110.
		/// </summary>
		public decimal TotalCostExVat
		{
			get
			{
				decimal GetCostExVat(decimal cost, decimal? vat)
				{
					// A cost whose VAT is null or zero holds no VAT, so it counts at its full amount.
					if (cost == 0 || vat == null || vat.Value == 0)
					{
						return cost;
					}

					return cost - (cost * vat.Value / (vat.Value + 100));
				}

				decimal ret = 0;

				// Vat1
				ret += GetCostExVat(Cost1, Vat1);

				// Vat2
				ret += GetCostExVat(Cost2, Vat2);

				// Vat3
				ret += GetCostExVat(Cost3, Vat3);

				return ret;
			}
		}

		public bool HasAltCost => mAltCost != -999;

		public decimal AltCost
		{
			get => mAltCost == -999 ? 0 : mAltCost;
			set => mAltCost = value;
		}

		public bool Revenue
		{
			get => _row.revenue;
			set => _row.revenue = value;
		}

		/// <summary>
		/// When pos item behaves as a coupon
		/// </summary>
		public bool IsCoupon
		{
			get => _row.is_coupon;
			set => _row.is_coupon = value;
		}

		public bool ShowPrice
		{
			get => _row.show_price;
			set => _row.show_price = value;
		}

		public bool AskPrice
		{
			get => _row.ask_price;
			set => _row.ask_price = value;
		}

		public decimal PurchasePrice
		{
			get
			{
				return _row.Ispurchase_costNull() ? 0 : _row.purchase_cost;
			}
			set
			{
				_row.purchase_cost = value;
			}
		}

		/// <summary>
		/// Called inside each stock write of this class, under the same table lock, before the
		/// stock column is touched.
		/// </summary>
		private void HealRevenueId()
		{
			// sometimes revenue_id was null (by accident we think...). It causes problems.
			if (_row.IsNull("revenue_id"))
				_row.revenue_id = 0;
		}

		/// <summary>
		/// Clears the stock value and sets the mode to StockDisabled, after which RefreshStock
		/// returns null and HasStockFor allows any quantity. Only the row in memory changes; Update
		/// persists it.
		/// </summary>
		public void DisableStock()
		{
			// The row's DataTable serves as the lock, so stock writes from different threads on
			// rows of the same table do not interleave.
			lock (_row.Table)
			{
				HealRevenueId();
				_row.SetstockNull();
				_row.stock_mode = 0;
			}
		}

		/// <summary>
		/// Unlike DisableStock, this leaves stock_mode unchanged: the item still tracks stock but
		/// has no value, which HasStockFor treats as unlimited.
		/// </summary>
		public void ClearStockValue()
		{
			lock (_row.Table)
			{
				HealRevenueId();
				_row.SetstockNull();
			}
		}

		/// <summary>
		/// A null stock reads as 0; HasStock tells a real zero apart from no value.
		/// </summary>
		public int Stock
		{
			get
			{
				return _row.IsstockNull() ? 0 : _row.stock;
			}
			set
			{
				lock (_row.Table)
				{
					HealRevenueId();
					_row.stock = value;
				}
			}
		}

		/// <summary>
		/// Created once per instance, with 0 as its third argument, and kept for the life of this
		/// object.
		/// </summary>
		public StockLines StockLines
		{
			get
			{
				if (mStockLines == null)
					mStockLines = new StockLines(ConnectedUser, Id, 0);

				return mStockLines;
			}
		}

		public int RevenueId
		{
			get => _row.revenue_id;
			set => _row.revenue_id = value;
		}

		public int GroupId
		{
			// A null group reads as 0.
			get => _row.Isgroup_idNull() ? 0 : _row.group_id;
			set
			{
				_row.group_id = value;
			}
		}

		public bool Timer
		{
			get => _row.timer;
			set => _row.timer = value;
		}

		public override bool Active
		{
			get => _row.active;
			set => _row.active = value;
		}

		public bool Popup
		{
			get => _row.popup;
			set => _row.popup = value;
		}

		/// <summary>
		/// Stored as an integer column: 1 means on, while 0 or null means off.
		/// </summary>
		public bool PrintQRCode
		{
			get
			{
				if (_row.Isqr_code_checkinNull())
					return false;
				return _row.qr_code_checkin == 1;
			}
			set
			{
				if (value)
					_row.qr_code_checkin = 1;
				else
					_row.qr_code_checkin = 0;
			}
		}

		public string QRCodeAccess
		{
			get
			{
				if (!_row.Isqr_code_checkin_accessNull())
					return _row.qr_code_checkin_access;
				return string.Empty;
			}
			set => _row.qr_code_checkin_access = value;
		}

		/// <summary>
		/// The getter reads item_type from the database only on first access. The setter skips that
		/// read, and its value is written by SaveItemType during the next Update, not at once.
		/// </summary>
		public PosItemType? ItemType
		{
			get
			{
				if (!mItemTypeLoaded)
				{
					mItemType = ReadItemType();
					mItemTypeLoaded = true;
				}

				return mItemType;
			}
			set
			{
				mItemType = value;
				mItemTypeLoaded = true;
				mItemTypeChanged = true;
			}
		}

		/// <summary>item_type if set, otherwise derived from qr_code_checkin bit (1 = Access), otherwise None.</summary>
		public PosItemType ItemTypeOrDerived
		{
			// With no stored item_type, qr_code_checkin = 1 gives Access and 0 or null gives None.
			// An explicit type wins whatever the QR flag is.
			get
			{
				var t = ItemType;
				if (t == null) return PrintQRCode ? PosItemType.Access : PosItemType.None;
				return t.Value;
			}
		}

		/// <summary>
		/// Returns null without a query for unsaved items (Id ≤ 0), and also returns null for a
		/// null column or a failed query. A failure is logged and swallowed; because ItemType then
		/// marks the value as loaded, it is not retried on this instance.
		/// </summary>
		private PosItemType? ReadItemType()
		{
			if (Id <= 0) return null;
			try
			{
				using (var conn = ConnectedUser.GetConnection())
				using (var cmd = new Microsoft.Data.SqlClient.SqlCommand("SELECT item_type FROM Pos.STPOSITEM WHERE item_id = @item", conn) { CommandTimeout = 30 })
				{
					cmd.Parameters.AddWithValue("@item", Id);
					var val = cmd.ExecuteScalar();
					// Convert.ToInt32 accepts whichever integer type the column yields before the
					// cast to the enum.
					return val == null || val == DBNull.Value ? (PosItemType?)null : (PosItemType?)Convert.ToInt32(val);
				}
			}
			catch (Exception ex)
			{
				ConnectedUser.InsertLoggingError(ex, "PosItem.ItemType");
				return null;
			}
		}

		/// <summary>
		/// Runs at the end of Update, after an insert has given the item its id. The explicit type
		/// is written first; the QR rule then fills only a type that is still null. So an item with
		/// QR on and ItemType set to null ends up stored with type 1.
		/// </summary>
		private void SaveItemType()
		{
			if (Id <= 0) return;
			if (mItemTypeChanged)
			{
				// item_type follows ItemType exactly, including clearing to NULL
				ConnectedUser.ExecuteSQL(
					$"UPDATE Pos.STPOSITEM SET item_type = {(mItemType == null ? "NULL" : ((int)mItemType.Value).ToString(System.Globalization.CultureInfo.InvariantCulture))} WHERE item_id = {Id}", false);
				// Reset so that later Update calls do not rewrite an unchanged type.
				mItemTypeChanged = false;
			}

			if (PrintQRCode)
			{
				// Keep qr_code_checkin == 1 imply item_type == 1: only set typeless rows, never overwrite an explicit type
				ConnectedUser.ExecuteSQL($"UPDATE Pos.STPOSITEM SET item_type = {1} WHERE item_id = {Id} AND item_type IS NULL", false);
			}
		}

		/// <summary>
		/// Compares the stored text with the decimal text of the id, so "5" matches checkpoint 5
		/// but "05" does not.
		/// </summary>
		public bool HasQRCodeAccess(int aCheckinPointId)
		{
			// No specific check point needed, so all check points allowed
			if (QRCodeAccess.Length == 0 || QRCodeAccess == "0")
				return true;
			return QRCodeAccess == aCheckinPointId.ToString();
		}

		public string PopupDefault
		{
			get
			{
				if (!_row.Ispopup_defaultNull())
					return _row.popup_default;
				return string.Empty;
			}
			set => _row.popup_default = value;
		}

		/// <summary>
		/// Trimmed both when stored and when read, so callers never see surrounding spaces, even in
		/// values written by other code.
		/// </summary>
		public string Printer
		{
			get
			{
				if (!_row.IsprinterNull())
					return _row.printer.Trim();
				return string.Empty;
			}
			set => _row.printer = value.Trim();
		}

		/// <summary>
		/// Trimmed like Printer. Update compares the trimmed value with empty to choose how invoice
		/// lines are updated.
		/// </summary>
		public string Shortcode
		{
			get
			{
				if (!_row.IsSHORTCODENull())
					return _row.SHORTCODE.Trim();
				return string.Empty;
			}
			set => _row.SHORTCODE = value.Trim();
		}

		/// <summary>
		/// default(DateTime) stands for "not set" in both timer fields, and TimerRunning relies on
		/// that.
		/// </summary>
		public DateTime TimerStarted => _row.IsstartedNull() ? new DateTime() : _row.started;

		public DateTime TimerStopped => _row.IsstoppedNull() ? new DateTime() : _row.stopped;

		/// <summary>
		/// Sets started to now and stopped to default(DateTime) on the row in memory, so
		/// TimerRunning is true at once. It then records the start and the member through the
		/// adapter; the row itself is not saved here.
		/// </summary>
		public void StartTimer(int aMemberId)
		{
			_row.started = ConnectedUser.Now;
			_row.stopped = new DateTime();
			using (var tableAdapter = TableAdapters.PosItemTableAdapter)
			{
				tableAdapter.StartTimer(aMemberId, Id);
			}
		}

		/// <summary>
		/// Restarts in the database first, then clears stopped locally. TimerStarted keeps its
		/// earlier value.
		/// </summary>
		public void ReStartTimer()
		{
			using (var conn = ConnectedUser.GetConnection())
			{
				DLPosItems.RestartTimer(conn, Id);
			}

			_row.stopped = new DateTime(); // refresh value
		}

		/// <summary>
		/// Mirrors StartTimer: it stamps stopped in memory so TimerRunning turns false, then stops
		/// the timer in the database.
		/// </summary>
		public void StopTimer()
		{
			_row.stopped = ConnectedUser.Now;
			using (var tableAdapter = TableAdapters.PosItemTableAdapter)
			{
				tableAdapter.StopTimer(Id);
			}
		}

		/// <summary>
		/// Running means started is set and stopped is not. An item that was never started, with
		/// both fields at default, is not running.
		/// </summary>
		public bool TimerRunning()
		{
			if (TimerStarted != new DateTime() && TimerStopped == new DateTime())
				return true;
			return false;
		}

		public int TimerMemberId
		{
			get => _row.Isstarted_member_idNull() ? 0 : _row.started_member_id;
			set => _row.started_member_id = value;
		}

		public int TimerGateNumber
		{
			get => _row.Isstarted_gate_nbrNull() ? 0 : _row.started_gate_nbr;
			set => _row.started_gate_nbr = value;
		}

		public int MinimumStock
		{
			get => _row.Ismin_stockNull() ? 0 : _row.min_stock;
			set => _row.min_stock = value;
		}

		public enum StockModeType
		{
			StockDisabled,
			StockEnabled
		}
		public StockModeType StockMode
		{
			// A null stock_mode reads as StockDisabled; any other stored integer is cast without a
			// range check.
			get => _row.Isstock_modeNull() ? StockModeType.StockDisabled : (StockModeType)_row.stock_mode;
			set => _row.stock_mode = (int) value;
		}

		public enum WebshopStatusType
		{
			Normal,
			Disabled,
			SoldOut
		}

		public WebshopStatusType WebshopStatus
		{
			// A null status reads as Normal.
			get => _row.Iswebshop_statusNull() 
					? WebshopStatusType.Normal 
					: (WebshopStatusType)_row.webshop_status;
			set => _row.webshop_status = (int) value;
		}
		public TagType WebTag
		{
			// A null tag type reads as None.
			get => _row.Isweb_visible_typeNull()
					? TagType.None
					: (TagType)_row.web_visible_type;
			set => _row.web_visible_type = (int) value;
		}

		#endregion

		#region Picture

		public enum SizeMode
		{
			Stretch = 1,
			Zoom = 2,
			Center = 3
		}

		/// <summary>
		/// Tries the picture cache keyed by the hash first. On a miss, or when there is no image,
		/// it reads the bytes from the database and then brings the row hash and the bytes into
		/// line.
		/// </summary>
		public override void LoadImage()
		{
			if (HasImage)
			{
				// A cache hit sets Image and marks the picture loaded, skipping the database
				// entirely.
				var pic = ClubUtilities.GetPictureFromCache(ImageHash, "PosItem", ImageFormatExtension);
				if (pic != null)
				{
					Image = pic;
					mPictureLoaded = true;
					return;
				}
			}

			using (var conn = ConnectedUser.GetConnection())
			{
				_picture = (byte[])DLPosItems.SelectImage(conn, Id);
			}

			mPictureLoaded = true;
			// Bytes are present but the row has no hash: UpdateImage computes and stores the hash,
			// and the else branch below then caches the picture under it.
			if (_picture != null && _row.Ispicture_hashNull())
				UpdateImage();
			// The row has a hash but the database has no bytes: UpdateImage clears the hash, so
			// ImageHash becomes empty.
			if (_picture == null && HasImage)
				UpdateImage();
			else
				ClubUtilities.StorePictureInCache(ImageHash, "PosItem", Image, ImageFormat);
		}

		/// <summary>
		/// Writes the current bytes and their hash, or null for both when there are no bytes,
		/// through the data layer rather than the adapter update of the row. A change-log entry is
		/// written only when the hash changed and the item has an id.
		/// </summary>
		public override void UpdateImage()
		{
			var beforeImageHash = ImageHash;
			if (_picture == null)
			{
				_row.Setpicture_hashNull();
				using (var conn = ConnectedUser.GetConnection())
				{
					DLPosItems.UpdateImage(conn, _picture, null, Id);
				}
			}
			else
			{
				_row.picture_hash = ClubUtilities.Hash(_picture);
				using (var conn = ConnectedUser.GetConnection())
				{
					DLPosItems.UpdateImage(conn, _picture, _row.picture_hash, Id);
				}
			}

			if (beforeImageHash != ImageHash && Id > 0)
				WriteChangeLog("POSITEM", Id, null, "picture", beforeImageHash, ImageHash, OwnerId);
		}

		public override string ImageHash
		{
			get
			{
				// The cleaned hash is what LoadImage uses as the cache key and what ImageInfo
				// returns.
				if (!_row.Ispicture_hashNull())
					return ClubUtilities.RemoveReservedCharacters(_row.picture_hash);

				return string.Empty;
			}
		}

		/// <summary>
		/// Cast directly, so a stored value outside 1 to 3 gives an unnamed SizeMode.
		/// </summary>
		public SizeMode PictureSizeMode
		{
			get => (SizeMode)_row.picture_sizemode;
			set => _row.picture_sizemode = (int) value;
		}

		#endregion

		#region Stock

		/// <summary>
		/// Returns null when stock is disabled or has no value, and otherwise the current stock,
		/// refreshing the row's copy. With more than one active club the value comes from the
		/// per-owner stock table, which also refreshes min_stock; otherwise it comes from the item
		/// row.
		/// </summary>
		public int? RefreshStock(int aOwnerId)
		{
			if (StockMode == StockModeType.StockDisabled)
				return null;
			if (ConnectedUser.Clubs.ActiveCount > 1)
			{
				using (var tableAdapter = TableAdapters.StockTableAdapter)
				{
					var data = tableAdapter.GetDataById(Id, aOwnerId);
					lock (_row.Table)
					{
						HealRevenueId();

						// A per-owner row whose stock_value is null returns null but leaves the
						// row's stock as it was. A missing per-owner row clears it instead.
						if (data.Rows.Count > 0)
						{
							var dataRow = data[0];
							if (!dataRow.Ismin_stockNull())
								_row.min_stock = dataRow.min_stock;
							if (!dataRow.Isstock_valueNull())
								_row.stock = dataRow.stock_value;
							else
								return null;
							return _row.stock;
						}

						_row.SetstockNull();
						return null;
					}
				}
			}

			using (var conn = ConnectedUser.GetConnection())
			{
				var stock = DLPosItems.GetStock(conn, Id);
				lock (_row.Table)
				{
					HealRevenueId();

					if (stock.HasValue)
					{
						_row.stock = stock.Value;
						return _row.stock;
					}

					_row.SetstockNull();
					return null;
				}
			}
		}

		/// <summary>
		/// Disabled stock or a missing value means unlimited, so the result is true. Otherwise,
		/// with stock 3, aQuantity 5 gives false and aQuantity 3 gives true. The check queries the
		/// database each time through RefreshStock.
		/// </summary>
		public bool HasStockFor(int aQuantity, int aOwnerId)
		{
			if (StockMode == StockModeType.StockDisabled)
				return true;

			var stock = RefreshStock(aOwnerId);
			return (stock == null || stock >= aQuantity);
		}

		/// <summary>
		/// True when at least one sub-item is active and not disabled for the webshop; SubItems is
		/// loaded on first use.
		/// </summary>
		public bool HasWebshopVariants
		{
			get { return this.SubItems.SubItems.Any(x => x.Active && x.WebshopStatus != WebshopStatusType.Disabled); }
		}

		/// <summary>
		/// This value can only be retrieved, not stored. Only used to refresh open timer after logon.
		/// </summary>
		public void RefreshStopped()
		{
			using (var conn = ConnectedUser.GetConnection())
			{
				// When the database holds no stop time, stopped is reset to default(DateTime),
				// which TimerRunning reads as still running. A stored stop time is not copied into
				// the row.
				if (!(DLPosItems.GetStopped(conn, Id) is DateTime))
					_row.stopped = new DateTime();
			}
		}

		/// <summary>
		/// A zero quantity or disabled stock does nothing. With several active clubs and an owner,
		/// stock is kept per owner: the first sale for an owner without a stock row creates one at
		/// -aQuantity, so selling 2 gives -2. Otherwise the item's own stock is decremented.
		/// RefreshStock then reloads the row's value.
		/// </summary>
		public void SubstractStock(int aQuantity, int aOwnerId)
		{
			if (StockMode == StockModeType.StockDisabled || aQuantity == 0)
				return;
			if (ConnectedUser.Clubs.ActiveCount > 1 && aOwnerId > 0)
			{
				using (var conn = ConnectedUser.GetConnection())
				{
					// A null count and a count of 0 both mean the owner has no stock row yet.
					var countExists = DLStock.CountExists(conn, Id, aOwnerId);
					if (!countExists.HasValue || countExists.Value == 0)
					{
						DLStock.InsertStock(conn, Id, aOwnerId, -aQuantity, ConnectedUser.Now, MinimumStock);
						Stock = -aQuantity;
					}
					else
					{
						DLStock.SubstractStock(conn, aQuantity, Id, aOwnerId);
					}
				}
			}
			else
			{
				using (var tableAdapter = TableAdapters.PosItemTableAdapter)
				{
					tableAdapter.Substract(aQuantity, Id);
				}
			}

			RefreshStock(aOwnerId);
		}

		#endregion

		#region logging

		/// <summary>
		/// A new ChangeLoggings is built on each access; nothing is cached on this object.
		/// </summary>
		public ChangeLoggings Loggings
		{
			get
			{
				return new ChangeLoggings(ConnectedUser, "POSITEM", Id);
			}
		}

		/// <summary>
		/// Passed to LogChildChanges, so each child change becomes a POSITEM change-log entry under
		/// this item's id with no employee.
		/// </summary>
		private void WriteChild(string aType, string aOldValue, string aNewValue)
		{
			WriteChangeLog("POSITEM", Id, null, aType, aOldValue, aNewValue, OwnerId);
		}

		#endregion

		#region Infos and Subitems

		/// <summary>
		/// Replaces all infos. Entries with null text are dropped, the old set is captured, every
		/// stored info is deleted, the new ones are added, and the difference is logged. A null
		/// argument removes all infos.
		/// </summary>
		public void SetInfos(IEnumerable<(int position, string infoText, decimal extraAmount)> aInfos)
		{
			// ToList makes aInfos a list, so the add loop and the later Select read the same
			// items.
			aInfos = (aInfos ?? Enumerable.Empty<(int, string, decimal)>()).Where(i => i.infoText != null).ToList();
			// ToList captures the old state now; a lazy query would only run after DeleteAllInfos
			// and would then find nothing.
			var oldInfos = Infos.Infos.Select(i => new ChildState(i.InfoText ?? "", i.InfoText ?? "", new Dictionary<string, string>
			{
				["amount"] = FormatHistoryValue(i.ExtraAmount)
			})).ToList();
			Infos.DeleteAllInfos();
			foreach (var info in aInfos)
			{
				Infos.Add(info.position, info.infoText, info.extraAmount);
			}

			var newInfos = aInfos.Select(i => new ChildState(i.infoText, i.infoText, new Dictionary<string, string>
			{
				["amount"] = FormatHistoryValue(i.extraAmount)
			}));
			LogChildChanges("info", oldInfos, newInfos, WriteChild);
		}

		/// <summary>
		/// Uses the same replace-and-log pattern as SetInfos. Entries that point at this item are
		/// dropped, so an item is never stored as its own sub-item. For the log, names of the new
		/// entries are looked up by id through PosItemName.
		/// </summary>
		public void SetSubItems(IEnumerable<(int position, int subItemId, decimal? altCost)> aSubItems)
		{
			aSubItems = (aSubItems ?? Enumerable.Empty<(int, int, decimal?)>()).Where(s => s.subItemId != Id).ToList();
			var oldSubItems = SubItems.SubItems.Select(s => new ChildState(s.Id.ToString(), s.Description, new Dictionary<string, string>
			{
				["cost"] = s.HasAltCost ? FormatHistoryValue(s.AltCost) : ""
			})).ToList();
			SubItems.DeleteAllSubItems();
			foreach (var subItem in aSubItems)
			{
				SubItems.Add(subItem.position, subItem.subItemId, subItem.altCost);
			}

			var newSubItems = aSubItems.Select(s => new ChildState(s.subItemId.ToString(), PosItemName(s.subItemId.ToString()), new Dictionary<string, string>
			{
				["cost"] = s.altCost != null ? FormatHistoryValue(s.altCost.Value) : ""
			}));
			LogChildChanges("subitem", oldSubItems, newSubItems, WriteChild);
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Update current
		/// </summary>
		/// <returns>True if all went well</returns>
		/// <exception cref="ApplicationException"></exception>
		public override ReturnModel Update(string aEmployee = "")
		{
			// A new item is inserted, its id is read back, its row is reloaded, the image is
			// saved, and the user's cached item table is updated. An existing item is updated
			// through the adapter and its collected changes are logged. Both paths end in
			// SaveItemType.
			if (IsNew)
			{
				decimal? costExVat = null;
				if (this.HasPurchasePrice)
					costExVat = this.PurchasePrice;

				// PrintQRCode is passed as 1 or 0, matching how the property stores it.
				int qrCodeCheckInAsInt = 0;
				if (PrintQRCode)
					qrCodeCheckInAsInt = 1;

				using (var tableAdapter = TableAdapters.PosItemTableAdapter)
				{
					int insertId;
					lock (NewPosItemLock)
					{
						tableAdapter.Insert(
							TotalCost,
							Description,
							Barcode,
							Stock,
							MinimumStock,
							ConnectedUser.Now,
							RevenueId,
							Timer,
							null,
							null,
							null,
							null,
							Revenue,
							0,
							Active,
							Printer,
							Popup,
							PopupDefault,
							GroupId,
							ShowPrice,
							(int) PictureSizeMode,
							AskPrice,
							Shortcode,
							costExVat,
							(int) StockMode,
							WebVisible,
							WebTitle,
							WebNote,
							Cost1,
							Vat1,
							Cost2,
							Vat2,
							null,
							OwnerId,
							(int) WebshopStatus,
							qrCodeCheckInAsInt,
							InvoiceDescription,
							(int)WebTag,
							QRCodeAccess,
							IsCoupon,
							Cost3,
							Vat3,
							Color,
							Position,
							Shortcut,
							Voucher,
							Monday,
							Tuesday,
							Wednesday,
							Thursday,
							Friday,
							Saturday,
							Sunday,
							MondayMax,
							TuesdayMax,
							WednesdayMax,
							ThursdayMax,
							FridayMax,
							SaturdayMax,
							SundayMax,
							Holiday,
							HolidayMax,
							Holiday2,
							HolidayMax2,
							Holiday3,
							HolidayMax3,
							Holiday4,
							HolidayMax4,
							Holiday5,
							HolidayMax5,
							Holiday6,
							HolidayMax6,
							Holiday7,
							HolidayMax7,
							Holiday8,
							HolidayMax8,
							Holiday9,
							HolidayMax9,
							Holiday10,
							HolidayMax10
							);
						using (var conn = ConnectedUser.GetConnection())
						{
							// The id comes from the last inserted item id rather than from the
							// insert call; holding the lock around both ties them together.
							insertId = (int) DLPosItems.SelectLastPosItemId(conn);
						}
					}

					using (var sTPOSITEMTableAdapter = ConnectedUser.TableAdapters.PosItemTableAdapter)
					{
						var posItemData = sTPOSITEMTableAdapter.GetDataById(insertId);
						// Reloading replaces the detached row with the stored one, so Id and any
						// values filled by the database are now present on the row.
						_row = (STPOSITEMRow) posItemData.Rows[0];
					}
				}

				// Runs after the reload because it needs the new id, and only when mPictureLoaded
				// is set.
				if (mPictureLoaded)
					UpdateImage();
				IsNew = false;
				// A copy of the values is added to the user's cached item table and accepted so it
				// counts as unchanged; ResetList is then called.
				ConnectedUser.PosItems.GetData(false).Rows.Add(_row.ItemArray);
				ConnectedUser.PosItems.GetData(false).AcceptChanges();
				ConnectedUser.PosItems.ResetList();

				WriteChangeLog("POSITEM", Id, aEmployee, Translate("BtnAdd"), string.Empty, Description, OwnerId);
			}
			else
			{
				// Collected before the adapter update because that update normally accepts the
				// row's changes, which discards the original values the comparison needs.
				var changes = CollectRowChanges(_row);
				using (var tableAdapter = TableAdapters.PosItemTableAdapter)
				{
					tableAdapter.Update(_row);
					WriteChangeLog("POSITEM", Id, aEmployee, changes, OwnerId);
					if (mPictureLoaded)
						UpdateImage();

					// An emptied shortcode nulls every invoice-line shortcode that no item carries
					// any more, not only this item's old code.
					if (Shortcode == string.Empty)
					{
						ConnectedUser.ExecuteSQL("UPDATE pos.stinvoiceline set SHORTCODE = null where shortcode is not null and SHORTCODE not in (select distinct SHORTCODE from pos.stpositem where SHORTCODE is not null)", false);
					}
					else
					{
						//Update short code in sold items (pos.STINVOICELINE)
						if (mOldShortCode.Length > 0)
						{
							// Renames the old code to the new one on every invoice line carrying
							// it, with both values passed as parameters. When the two are equal,
							// the statement rewrites the lines unchanged.
							using (var conn = ConnectedUser.GetConnection())
							using (var cmd = new Microsoft.Data.SqlClient.SqlCommand("UPDATE pos.stinvoiceline set SHORTCODE = @shortcode where shortcode = @oldShortcode", conn))
							{
								cmd.Parameters.AddWithValue("@shortcode", Shortcode);
								cmd.Parameters.AddWithValue("@oldShortcode", mOldShortCode);
								cmd.ExecuteNonQuery();
							}
						}
					}
				}
			}

			SaveItemType();
			return new ReturnModel();
		}

		public override bool Delete(string aEmployee = "")
		{
			// Removes the sub-item links, the infos and the item row, each on its own connection.
			// It then clears the user's cached sub-item, info and layout-group-item collections
			// and removes the item from the cached item list. An unsaved item has nothing to
			// delete, and the method still returns true.
			if (!IsNew)
			{
				using (var conn = ConnectedUser.GetConnection())
				{
					DLPosItemSubItems.DeleteAllLinkedPosItems(conn, Id);
				}

				using (var conn = ConnectedUser.GetConnection())
				{
					DLPosItemInfos.DeleteByPosItemId(conn, Id);
				}

				using (var conn = ConnectedUser.GetConnection())
				{
					DLPosItems.DeleteById(conn, Id);
				}
				
				ConnectedUser.PosItemSubItems = null;
				ConnectedUser.PosItemInfos = null;
				WriteChangeLog("POSITEM", Id, aEmployee, Translate("btnRemove"), Description, string.Empty, OwnerId);
				ConnectedUser.PosItems.Delete(Id);
				ConnectedUser.PosLayoutGroupItems = null;
			}

			return true;
		}

		/// <summary>
		/// Loaded on first use and kept until RefreshInfos or RefreshSubItems clears the field.
		/// </summary>
		public PosItemInfos Infos => mInfos ?? (mInfos = new PosItemInfos(ConnectedUser, Id));

		public PosItemSubItems SubItems => mSubItems ?? (mSubItems = new PosItemSubItems(ConnectedUser, Id));

		#endregion

		#region History

		public void UpdateStockWithHistory(string aEmpFullName, int? aNewStockValue, int aOwnerId, int aMinimumStock)
		{
			// An unsaved item is saved first so that Id is valid for the stock rows and history
			// below.
			if (IsNew)
			{
				Update(aEmpFullName);
			}

			// With several active clubs nothing happens unless aOwnerId is positive. Per-owner
			// values are then written at once, while the item's own stock changes only in memory.
			if (ConnectedUser.Clubs.ActiveCount > 1)
			{
				if (aOwnerId > 0)
				{
					using (var conn = ConnectedUser.GetConnection())
					{
						var currentStockValue = DLStock.GetStock(conn, Id, aOwnerId);
						var countExists = DLStock.CountExists(conn, Id, aOwnerId);
						var countExistsBool = (countExists ?? 0) > 0;
						// A history row records the old and new values when they differ or the
						// stock is cleared. For example, 5 → 5 writes nothing, 5 → 8 writes (5,
						// 8), and 5 → null writes (5, null).
						if (currentStockValue != null)
						{
                            if (aNewStockValue != (int)currentStockValue || !aNewStockValue.HasValue)
                            {
                                using (var stockHistoryTableAdapter = TableAdapters.StockHistoryTableAdapter)
                                {
                                    stockHistoryTableAdapter.Insert(aEmpFullName, ShortDescription, currentStockValue, aNewStockValue, ConnectedUser.Now);
                                }
                            }
						}
						else if (aNewStockValue.HasValue && currentStockValue == null)
						{
							using (var stockHistoryTableAdapter = TableAdapters.StockHistoryTableAdapter)
							{
								stockHistoryTableAdapter.Insert(aEmpFullName, ShortDescription, null, aNewStockValue, ConnectedUser.Now);
							}
						}

						// An existing per-owner row is updated even when clearing, with 0 stored
						// for a null value. A missing row is created only for a real value.
						if (countExistsBool)
						{
							DLStock.UpdateStock2(conn, aNewStockValue ?? 0, ConnectedUser.Now, aMinimumStock, Id, aOwnerId);
						}
						else if (aNewStockValue.HasValue)
						{
							DLStock.InsertStock(conn, Id, aOwnerId, aNewStockValue, ConnectedUser.Now, aMinimumStock);
						}

						if (aNewStockValue.HasValue)
							Stock = aNewStockValue.Value;
						else
							ClearStockValue();
					}
				}
			}
			else
			{
				// Applies the same history rule to the item's own stock. A null value then
				// disables stock entirely rather than only clearing it, and the row is saved
				// through Update.
				if (HasStock)
				{
				    if (aNewStockValue != Stock || !aNewStockValue.HasValue)
				    {
				        using (var stockHistoryTableAdapter = TableAdapters.StockHistoryTableAdapter)
				        {
				            stockHistoryTableAdapter.Insert(aEmpFullName, ShortDescription, Stock, aNewStockValue, ConnectedUser.Now);
				        }
				    }
                }
                else if (aNewStockValue.HasValue)
				{
					using (var stockHistoryTableAdapter = TableAdapters.StockHistoryTableAdapter)
					{
						stockHistoryTableAdapter.Insert(aEmpFullName, ShortDescription, null, aNewStockValue, ConnectedUser.Now);
					}
				}

				if (!aNewStockValue.HasValue)
					DisableStock();
				else
				{
					Stock = aNewStockValue.Value;
				}

				// The Update at the start has already set IsNew to false for a new item, so this
				// save runs in every case.
				if (!IsNew)
					Update();
			}
		}

		/// <summary>
		/// Dropping the cache makes the next SubItems access reload from the database.
		/// </summary>
		public void RefreshSubItems()
		{
			mSubItems = null;
		}

		public void RefreshInfos()
		{
			mInfos = null;
		}

		#endregion

		#region VAT split

		/// <summary>3 bedragen met hun BTW</summary>
		public readonly struct VatSplit
		{
			public VatSplit(decimal aAmount1, decimal? aAmount2, decimal? aVat2, decimal? aAmount3, decimal? aVat3)
			{
				Amount1 = aAmount1;
				Amount2 = aAmount2;
				Vat2 = aVat2;
				Amount3 = aAmount3;
				Vat3 = aVat3;
			}

			public decimal Amount1 { get; }
			public decimal? Amount2 { get; }
			public decimal? Vat2 { get; }
			public decimal? Amount3 { get; }
			public decimal? Vat3 { get; }

			/// <summary>
			/// False for Single, where the whole amount sits in Amount1. The struct carries no VAT
			/// rate for Amount1.
			/// </summary>
			public bool HasSplit => Amount2 != null || Amount3 != null;

			public static VatSplit Single(decimal aAmount) => new VatSplit(aAmount, null, null, null, null);
		}

		/// <summary>
		/// Requires both a third cost and its VAT rate; Cost3 alone reads 0 when the column is
		/// null.
		/// </summary>
		public bool HasCost3 => !_row.Iscost3Null() && !_row.Isvat3Null();

		/// <summary>
		/// Split aAmount using the Cost/Cost2 (and optional Cost3) proportions.
		/// When the item has no second or third cost, the whole amount goes to Amount1.
		/// </summary>
		public VatSplit GetVatSplit(decimal aAmount)
		{
			// Gives all of aAmount to Amount1 when the total cost is zero, which also avoids
			// dividing by it, or when there is no second or third cost.
			if (TotalCost == 0 || (Cost2 == 0 && Cost3 == 0))
			{
				return VatSplit.Single(aAmount);
			}

			decimal? amount2 = null, vat2 = null, amount3 = null, vat3 = null;
			if (Cost2 != 0)
			{
				// Math.Round with two decimals uses banker's rounding by default, sending
				// midpoints to the even digit.
				amount2 = Math.Round(aAmount * Cost2 / TotalCost, 2);
				vat2 = Vat2;
			}

			if (Cost3 != 0)
			{
				amount3 = Math.Round(aAmount * Cost3 / TotalCost, 2);
				vat3 = Vat3;
			}

			// Amount1 takes the remainder, so the three parts add up exactly to aAmount. For
			// example, aAmount 10 with costs 1, 1 and 1 gives 3.33 for amount2 and amount3, and
			// 3.34 for amount1.
			var amount1 = aAmount - (amount2 ?? 0) - (amount3 ?? 0);
			return new VatSplit(amount1, amount2, vat2, amount3, vat3);
		}
		#endregion
		
		#region SW-2451: Product kleur
		/// <summary>
		/// HasColor tells an unset color apart from a stored 0, since Color reads 0 in both cases.
		/// </summary>
		public bool HasColor => !_row.IscolorNull();

		public int Color
		{
			get => _row.IscolorNull() 
					? 0
					: _row.color;

			set => _row.color = value;
		}
		#endregion

		#region SW-2340: Product positie
		public bool HasPosition => !_row.IspositionNull();
		public int? Position
		{
			get => _row.IspositionNull()
						? (int?)null
						: _row.position;

			// Null clears the column, so an unset position reads back as null rather than 0.
			set
			{
				if (value == null)
					_row.SetpositionNull();
				else
					_row.position = value.Value;
			}
		}
		#endregion

		#region SW-2501: Product snelkoppeling
		public string Shortcut
		{
			// The getter returns the raw column, while the setter stores empty for null and
			// truncates to ten characters.
			get => _row.shortcut;
			set => _row.shortcut = Truncate(value ?? "", 10);
		}
		#endregion

		#region SW-2493: As voucher
		public bool Voucher
		{
			get => _row.voucher;
			set => _row.voucher = value;
		}
		#endregion

		/// <summary>
		/// SW-8031: Find status reduction configured on this product item for the given item status.
		/// </summary>
		public PosItemStatus StatusReduction(int aStatusId) => ConnectedUser.PosItemStatuses.Find(Id, aStatusId);

		/// <summary>
		/// SW-8031: Check if an item status reduction is configured on this product item for the given item status.
		/// </summary>
		public bool HasStatusReduction(int aStatusId) => StatusReduction(aStatusId) != null;

		/// <summary>
		/// SW-8031: The cost of this product item for the given item status, including rounding.
		/// Returns the normal cost if no status reduction is configured for this item status.
		/// </summary>
		public decimal CostForStatus(int aStatusId) => ConnectedUser.PosItemStatuses.ApplyTo(TotalCost, Id, aStatusId);

		/// <summary>
		/// SW-8031: Apply status reduction to the given cost.
		/// If the given status does not have a reduction configured for this product item, the given value is returned and the rounding setting is not applied.
		/// </summary>
		public decimal ApplyStatusReduction(decimal aCost, int aStatusId) => ConnectedUser.PosItemStatuses.ApplyTo(aCost, Id, aStatusId);

		/// <summary>
		/// SW-8031: The status reduction percentage of this item status, <b>excluding</b> rounding.
		/// </summary>
		public decimal StatusReductionPerc(decimal aCost, int aStatusId) => ConnectedUser.PosItemStatuses.ReductionPercFor(aCost, Id, aStatusId);

		/// <summary>
		/// SW-8031: The status reduction percentage of this item status, <b>excluding</b> rounding.
		/// </summary>
		public decimal StatusReductionPerc(int aStatusId) => StatusReductionPerc(TotalCost, aStatusId);

		/// <summary>
		/// The weekday and holiday flags map straight onto boolean columns, and each has a nullable
		/// maximum counterpart below. Update passes them to the insert in the same order.
		/// </summary>
		public bool Monday { get => _row.monday; set => _row.monday = value; }
		public bool Tuesday { get => _row.tuesday; set => _row.tuesday = value; }
		public bool Wednesday { get => _row.wednesday; set => _row.wednesday = value; }
		public bool Thursday { get => _row.thursday; set => _row.thursday = value; }
		public bool Friday { get => _row.friday; set => _row.friday = value; }
		public bool Saturday { get => _row.saturday; set => _row.saturday = value; }
		public bool Sunday { get => _row.sunday; set => _row.sunday = value; }
		public bool Holiday { get => _row.holiday; set => _row.holiday = value; }
		public bool Holiday2 { get => _row.holiday2; set => _row.holiday2 = value; }
		public bool Holiday3 { get => _row.holiday3; set => _row.holiday3 = value; }
		public bool Holiday4 { get => _row.holiday4; set => _row.holiday4 = value; }
		public bool Holiday5 { get => _row.holiday5; set => _row.holiday5 = value; }
		public bool Holiday6 { get => _row.holiday6; set => _row.holiday6 = value; }
		public bool Holiday7 { get => _row.holiday7; set => _row.holiday7 = value; }
		public bool Holiday8 { get => _row.holiday8; set => _row.holiday8 = value; }
		public bool Holiday9 { get => _row.holiday9; set => _row.holiday9 = value; }
		public bool Holiday10 { get => _row.holiday10; set => _row.holiday10 = value; }
		/// <summary>
		/// Null clears the column and an unset column reads as null rather than 0. The same pattern
		/// repeats for every day and holiday maximum.
		/// </summary>
		public int? MondayMax
		{
			get
			{
				return _row.Ismonday_maxNull()
						? (int?)null
						: _row.monday_max;
			}
			set
			{
				if (value == null)
					_row.Setmonday_maxNull();
				else
					_row.monday_max = value.Value;
			}
		}

		public int? TuesdayMax
		{
			get
			{
				return _row.Istuesday_maxNull()
						? (int?)null
						: _row.tuesday_max;
			}
			set
			{
				if (value == null)
					_row.Settuesday_maxNull();
				else
					_row.tuesday_max = value.Value;
			}
		}

		public int? WednesdayMax
		{
			get
			{
				return _row.Iswednesday_maxNull()
						? (int?)null
						: _row.wednesday_max;
			}
			set
			{
				if (value == null)
					_row.Setwednesday_maxNull();
				else
					_row.wednesday_max = value.Value;
			}
		}

		public int? ThursdayMax
		{
			get
			{
				return _row.Isthursday_maxNull()
						? (int?)null
						: _row.thursday_max;
			}
			set
			{
				if (value == null)
					_row.Setthursday_maxNull();
				else
					_row.thursday_max = value.Value;
			}
		}

		public int? FridayMax
		{
			get
			{
				return _row.Isfriday_maxNull()
						? (int?)null
						: _row.friday_max;
			}
			set
			{
				if (value == null)
					_row.Setfriday_maxNull();
				else
					_row.friday_max = value.Value;
			}
		}

		public int? SaturdayMax
		{
			get
			{
				return _row.Issaturday_maxNull()
						? (int?)null
						: _row.saturday_max;
			}
			set
			{
				if (value == null)
					_row.Setsaturday_maxNull();
				else
					_row.saturday_max = value.Value;
			}
		}

		public int? SundayMax
		{
			get
			{
				return _row.Issunday_maxNull()
						? (int?)null
						: _row.sunday_max;
			}
			set
			{
				if (value == null)
					_row.Setsunday_maxNull();
				else
					_row.sunday_max = value.Value;
			}
		}

		/// <summary>
		/// The unnumbered Holiday flag pairs with holiday_max; Holiday2 to Holiday10 pair with
		/// holiday2_max to holiday10_max.
		/// </summary>
		public int? HolidayMax
		{
			get
			{
				return _row.Isholiday_maxNull()
						? (int?)null
						: _row.holiday_max;
			}
			set
			{
				if (value == null)
					_row.Setholiday_maxNull();
				else
					_row.holiday_max = value.Value;
			}
		}

		public int? HolidayMax2
		{
			get
			{
				return _row.Isholiday2_maxNull()
						? (int?)null
						: _row.holiday2_max;
			}
			set
			{
				if (value == null)
					_row.Setholiday2_maxNull();
				else
					_row.holiday2_max = value.Value;
			}
		}

		public int? HolidayMax3
		{
			get
			{
				return _row.Isholiday3_maxNull()
						? (int?)null
						: _row.holiday3_max;
			}
			set
			{
				if (value == null)
					_row.Setholiday3_maxNull();
				else
					_row.holiday3_max = value.Value;
			}
		}

		public int? HolidayMax4
		{
			get
			{
				return _row.Isholiday4_maxNull()
						? (int?)null
						: _row.holiday4_max;
			}
			set
			{
				if (value == null)
					_row.Setholiday4_maxNull();
				else
					_row.holiday4_max = value.Value;
			}
		}

		public int? HolidayMax5
		{
			get
			{
				return _row.Isholiday5_maxNull()
						? (int?)null
						: _row.holiday5_max;
			}
			set
			{
				if (value == null)
					_row.Setholiday5_maxNull();
				else
					_row.holiday5_max = value.Value;
			}
		}

		public int? HolidayMax6
		{
			get
			{
				return _row.Isholiday6_maxNull()
						? (int?)null
						: _row.holiday6_max;
			}
			set
			{
				if (value == null)
					_row.Setholiday6_maxNull();
				else
					_row.holiday6_max = value.Value;
			}
		}

		public int? HolidayMax7
		{
			get
			{
				return _row.Isholiday7_maxNull()
						? (int?)null
						: _row.holiday7_max;
			}
			set
			{
				if (value == null)
					_row.Setholiday7_maxNull();
				else
					_row.holiday7_max = value.Value;
			}
		}

		public int? HolidayMax8
		{
			get
			{
				return _row.Isholiday8_maxNull()
						? (int?)null
						: _row.holiday8_max;
			}
			set
			{
				if (value == null)
					_row.Setholiday8_maxNull();
				else
					_row.holiday8_max = value.Value;
			}
		}

		public int? HolidayMax9
		{
			get
			{
				return _row.Isholiday9_maxNull()
						? (int?)null
						: _row.holiday9_max;
			}
			set
			{
				if (value == null)
					_row.Setholiday9_maxNull();
				else
					_row.holiday9_max = value.Value;
			}
		}

		/// <summary>
		/// Like every other maximum, an unset value reads as null, which tells "no maximum" apart
		/// from a maximum of 0.
		/// </summary>
		public int? HolidayMax10
		{
			get
			{
				return _row.Isholiday10_maxNull()
						? (int?)null
						: _row.holiday10_max;
			}
			set
			{
				if (value == null)
					_row.Setholiday10_maxNull();
				else
					_row.holiday10_max = value.Value;
			}
		}
	}
}
