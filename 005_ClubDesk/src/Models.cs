using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
	/// <summary>
	/// Muntsoort voor alle prijsweergaven: bedrag met twee decimalen in nl-BE-notatie,
	/// voorafgegaan door het muntsymbool van de aangemelde gebruiker.
	/// </summary>
	public static class Currency
	{
		// Munteenheid volgens de gebruikersinstelling; fallback € als die niet beschikbaar is.
		private static string _symbol;
		/// <summary>
		/// The symbol is resolved once on first read and cached for the rest of the process, so a
		/// later change to the connected user's currency is not picked up. Any failure while
		/// reading the user is swallowed, and a missing or blank value falls back to €.
		/// </summary>
		public static string Symbol
		{
			get
			{
				if (_symbol == null)
				{
					string fromNeon = null;
					try
					{
						fromNeon = (System.Windows.Application.Current as App)?.ConnectedUser?.Currency;
					}
					catch { }
					_symbol = string.IsNullOrWhiteSpace(fromNeon) ? "€" : fromNeon.Trim();
				}
				return _symbol;
			}
		}

		/// <summary>
		/// The non-breaking space keeps the symbol and amount on one line. The amount always uses
		/// nl-BE grouping and decimals, whatever the machine culture is: 1234.5 with symbol € gives
		/// "€ 1.234,50".
		/// </summary>
		public static string Fmt(decimal n)
		{
			return Symbol + "\u00A0" + n.ToString("#,##0.00", Nl);
		}
		private static readonly System.Globalization.CultureInfo Nl =
			System.Globalization.CultureInfo.GetCultureInfo("nl-BE");
	}
	public class ProductVm : ObservableObject
	{
		public string Id { get; set; }
		private string _name;
		public string Name { get => _name; set => Set(ref _name, value); }
		private decimal _price;
		/// <summary>
		/// Prijsweergave in de kaart. Standaard true.
		/// </summary>
		private bool _showPrice = true;
		public bool ShowPrice
		{
			get => _showPrice;
			set => Set(ref _showPrice, value);
		}

		/// <summary>Toegewezen sneltoets voor dit artikel.
		/// Leeg wanneer geen sneltoets bestaat.</summary>
		public string Shortcut { get; set; } = string.Empty;
		public bool HasShortcut => !string.IsNullOrWhiteSpace(Shortcut);
		public string CatId { get; set; }
		public int Stock { get; set; }
		private bool _hasImage;
		public bool HasImage { get => _hasImage; set => Set(ref _hasImage, value); }

		/// <summary>Vervaardigd op bestelling — geen voorraadcijfer.</summary>
		public bool Prepared { get; set; }
		public int Min { get; set; }
		public bool Fav { get; set; }
		/// <summary>Artikel heeft gekoppelde wijzigingen.</summary>
		public bool HasMods { get; set; }

		/// <summary>Positie en spanne in de tegelgrid. Spannes zijn standaard 1.</summary>
		public int Row0 { get => _row0; set => Set(ref _row0, value); }
		private int _row0;
		public int Col0 { get => _col0; set => Set(ref _col0, value); }
		private int _col0;
		public int RowSpan { get => _rowSpan; set => Set(ref _rowSpan, value); }
		private int _rowSpan = 1;
		public int ColSpan { get => _colSpan; set => Set(ref _colSpan, value); }
		private int _colSpan = 1;

		/// <summary>Bron-artikel.</summary>
		public PosItem Item { get; set; }

		public LayoutGroupItem LayoutItem { get; set; }

		private ImageSource _image;
		public ImageSource Image
		{
			get => _image;
			set => Set(ref _image, value);
		}

		/// <summary>
		/// Stretch van de artikelfoto volgens de grootte-instelling van het artikel;
		/// zonder artikel UniformToFill.
		/// </summary>
		public Stretch ImageStretch
		{
			// Without a source item the photo fills the tile. FillHeight maps to Fill, Original to
			// None, and every other mode to Uniform. Uniform is also used if reading the mode
			// throws.
			get
			{
				if (Item == null)
					return Stretch.UniformToFill;
				try
				{
					switch (Item.PictureSizeMode)
					{
						case PosItem.SizeMode.Stretch:
							return Stretch.Fill;
						case PosItem.SizeMode.Center:
							return Stretch.None;
						default:
							return Stretch.Uniform;
					}
				}
				catch { }
				return Stretch.Uniform;
			}
		}
		public string PriceFmt => Currency.Fmt(Price);
		public decimal Price
		{
			get => _price;
			set
			{
				// PriceFmt is computed from Price, so it is raised only when the price actually
				// changes.
				if (Set(ref _price, value))
					OnPropertyChanged(nameof(PriceFmt));
			}
		}

		public string Glyph { get; set; }
		public Brush CatColor { get; set; }
		/// <summary>
		/// Tegelkleuren. Null = standaard tegelkleuren.
		/// </summary>
		public Brush TileBg { get; set; }
		public bool HasTileColor => TileBg != null;
		public Brush TileGlyph { get; set; }
		public Brush TileText { get; set; }
		public Brush TileBorder { get; set; }

		/// <summary>
		/// Tegelstatus, in volgorde van prioriteit: op bestelling, uitverkocht,
		/// beperkt (≤ minimumvoorraad), op voorraad.
		/// </summary>
		public ProductStatus Status
		{
			// The checks run in priority order. A made-to-order item never shows stock state, even
			// at zero stock. Stock 0 with Min 5 gives OutOfStock, not Low. Stock 3 with Min 5
			// gives Low, and Stock 6 gives InStock.
			get
			{
				if (Prepared)
					return ProductStatus.MadeToOrder;
				if (Stock <= 0)
					return ProductStatus.OutOfStock;
				if (Stock <= Min)
					return ProductStatus.Low;
				return ProductStatus.InStock;
			}
		}

		public string StatusText
		{
			get
			{
				switch (Status)
				{
					case ProductStatus.MadeToOrder:
						return T.Get("lblMadeToOrder");
					case ProductStatus.OutOfStock:
						return T.Get("lblSoldOutShort");
					case ProductStatus.Low:
						return T.Get("msgLowStock", Stock, "", "");
					default:
						return T.Get("msgInStock", Stock, "", "");
				}
			}
		}

		/// <summary>Vervaardigd op bestelling: geen voorraadgetal.</summary>
		public bool ShowStockBadge => !Prepared;

		/// <summary>
		/// Voorraadgetal naast de tegel.
		/// </summary>
		public string StockText => Stock.ToString();

		/// <summary>Uitverkochte artikelen blokkeren.</summary>
		public static bool BlockOutOfStock { get; set; }

		/// <summary>Voorraad op nul of lager.</summary>
		public bool IsOutOfStock => Status == ProductStatus.OutOfStock;

		/// <summary>
		/// BlockOutOfStock is static, so a single setting enables or disables blocking for every
		/// product tile at once. A made-to-order item is never disabled this way, because it is
		/// never OutOfStock.
		/// </summary>
		public bool Disabled => IsOutOfStock && BlockOutOfStock;
	}

	public class CategoryVm : ObservableObject
	{
		public string Id { get; set; }
		private string _name;
		public string Name { get => _name; set => Set(ref _name, value); }
		public string Glyph { get; set; }
		public Brush Color { get; set; }
		private int _count;
		public int Count { get => _count; set => Set(ref _count, value); }

		public int LayoutId { get; set; }
		public int GroupIdInt { get; set; }

		/// <summary>Artikelen in deze categorie.</summary>
		public List<ProductVm> Items { get; set; } = new List<ProductVm>();

		/// <summary>Rijen/kolommen van de indeling; standaard 1.</summary>
		public int RowCount { get; set; } = 1;
		public int ColumnCount { get; set; } = 1;
		public bool ImagesLoaded { get; set; }

		private bool _isSelected;
		public bool IsSelected { get => _isSelected; set => Set(ref _isSelected, value); }
	}

	/// <summary>Een vakje in de tegelgrid.</summary>
	public class CellVm
	{
		public int Row0 { get; set; }
		public int Col0 { get; set; }
	}

	public class TenderVm : ObservableObject
	{
		public string Id { get; set; }
		public string Name { get; set; }
		public string Glyph { get; set; }
		public int PayId { get; set; }
		public bool IsCredit { get; set; }
		/// <summary>Betaling met een bon.</summary>
		public bool IsCoupon { get; set; }
		private bool _isSelected;
		public bool IsSelected { get => _isSelected; set => Set(ref _isSelected, value); }

		/// <summary>Lade openen bij betaling met deze vorm.</summary>
		public bool OpensDrawer { get; set; }
		/// <summary>Pop-up "ontvangen bedrag" bij betaling.</summary>
		public bool AskReceived { get; set; }
		/// <summary>Betaalterminal aansturen voor dit betaalmiddel.</summary>
		public bool SendTerminal { get; set; }
		public bool IsShopMaster { get; set; }
	}
	/// <summary>
	/// Te gebruiken bon met saldo en vervaldatum.
	/// </summary>
	public class SaleCouponVm : ObservableObject
	{
		public int CouponId { get; set; }
		public string Label { get; set; }
		private decimal _balance;
		/// <summary>Openstaand saldo.</summary>
		public decimal Balance { get => _balance; set { if (Set(ref _balance, value)) OnPropertyChanged(nameof(Hint)); } }
		public System.DateTime ValidTo { get; set; }
		private decimal _amount;
		/// <summary>Toe te passen bedrag. Nul = niet gebruikt.</summary>
		public decimal Amount
		{
			get => _amount;
			set
			{
				// IsUnused and the formatted amount both depend on Amount, so both are refreshed
				// together.
				if (Set(ref _amount, value))
				{
					OnPropertyChanged(nameof(AmountFmt));
					OnPropertyChanged(nameof(IsUnused));
				}
			}
		}
		public string AmountFmt => "− " + Currency.Fmt(Amount);
		/// <summary>
		/// A zero or negative amount means the coupon is not applied to this sale.
		/// </summary>
		public bool IsUnused => Amount <= 0m;
		public string Hint => "Bon " + Label + " · saldo " + Currency.Fmt(Balance);
	}

	/// <summary>
	/// Geparkeerde bestelling — bewaart één volledige winkelmand plus metadata,
	/// zodat ze later uit het overzicht teruggehaald kan worden.
	/// </summary>
	public class ParkedOrder
	{
		public List<CartLineVm> Lines { get; set; }
		public Member Member { get; set; }
		public System.Collections.Generic.List<SaleCouponVm> Coupons { get; set; }
		public System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, Coupon>> CouponRefs { get; set; }
		public CustomerVm Customer { get; set; }
		public System.DateTime ParkedAt { get; set; }
		public string EmployeeName { get; set; }

		/// <summary>
		/// Count sums quantities, not lines, so two lines with quantities 2 and 3 give 5. A parked
		/// order with no line list counts as 0 items and a 0 total.
		/// </summary>
		public int Count { get { var l = Lines; return l == null ? 0 : l.Sum(x => x.Qty); } }
		public decimal Total { get { var l = Lines; return l == null ? 0 : l.Sum(x => x.LineTotal); } }
	}

	/// <summary>
	/// Bewaarplaats voor geparkeerde bestellingen tijdens de sessie.
	/// </summary>
	public static class ParkedOrders
	{
		/// <summary>
		/// This shared list exists only in memory, so parked orders are lost when the application
		/// exits.
		/// </summary>
		public static System.Collections.Generic.List<ParkedOrder> Items { get; } =
			new System.Collections.Generic.List<ParkedOrder>();
	}

	/// <summary>Klantgegevens voor de kassa.</summary>
	public class CustomerVm
	{
		public string Id { get; set; }
		public string Name { get; set; }
		public string Num { get; set; }
		public string Plan { get; set; }
		public decimal Balance { get; set; }
		public bool Blocked { get; set; }
		/// <summary>Waarschuwingstekst die getoond wordt zolang deze klant is gekoppeld.</summary>
		public string Warning { get; set; }

		/// <summary>
		/// An empty Id and the Id "0" both mean no specific customer is linked.
		/// </summary>
		public bool IsDefault => string.IsNullOrEmpty(Id) || Id == "0";
		public string BalanceFmt => Currency.Fmt(Balance);
		public string Initials
		{
			get
			{
				// Only spaces separate name parts, and only the first two parts count: "jan de
				// smet" gives "JD", "jan" gives "J", and a blank name gives "?".
				if (string.IsNullOrWhiteSpace(Name)) return "?";
				var parts = Name.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
				if (parts.Length >= 2) return (parts[0].Substring(0, 1) + parts[1].Substring(0, 1)).ToUpperInvariant();
				return parts[0].Substring(0, 1).ToUpperInvariant();
			}
		}
	}

	public class CartLineVm : ObservableObject
	{
		public ProductVm Product { get; set; }
		/// <summary>Eigen artikel met eigen naam.</summary>
		public string CustomName { get; set; }

		public int PaySequenceNo { get; set; }

		public int SoldSubscriptionMemberId { get; set; }

		public int BoundMemberId { get; set; }

		public int CalId { get; set; }

		public string SetId { get; set; }

		/// <summary>Geboekte betaalde reservatie.</summary>
		public int PaidReservationCalId { get; set; }
		/// <summary>Memotekst van de betaalde reservatie.</summary>
		public string PaidReservationExtraInfo { get; set; }
		public bool IsPaidReservation => PaidReservationCalId > 0;

		public bool IsCoupon { get; set; }
		/// <summary>Persoonlijk bericht op de bon.</summary>
		public string CouponPersonalMsg { get; set; }

		/// <summary>
		/// Only plain product lines can have their quantity stepped. Coupons, credit top-ups, lines
		/// with a pay sequence number or a CalId, and paid reservations keep their quantity.
		/// </summary>
		public bool CanStep => !IsCoupon && !IsCreditTopUp && PaySequenceNo <= 0 && CalId <= 0 && !IsPaidReservation;

		/// <summary>
		/// Het gefactureerde artikel.
		/// </summary>
		public Drabezo.TorveNo.BusinessLayer.PosItem BilledItem { get; set; }

		/// <summary>
		/// Informatie bij het artikel (gekozen wijzigingen).
		/// </summary>
		public System.Collections.Generic.List<Drabezo.TorveNo.BusinessLayer.PosItemInfo> Infos { get; set; }

		public string ModifierText
		{
			get
			{
				if (Infos == null || Infos.Count == 0)
					return string.Empty;
				return string.Join(", ", Infos.ConvertAll(i => i.InfoText));
			}
		}

		public bool HasModifiers => Infos != null && Infos.Count > 0;

		private int _qty = 1;
		public int Qty
		{
			get => _qty;
			// Values below 1 are silently ignored, so this setter can never bring the quantity to
			// zero. A line has to be removed instead.
			set { if (value >= 1 && Set(ref _qty, value)) RaiseTotals(); }
		}

		private decimal? _unitOverride;
		public decimal? UnitOverride
		{
			get => _unitOverride;
			set { if (Set(ref _unitOverride, value)) { OnPropertyChanged(nameof(UnitFmt)); RaiseTotals(); } }
		}

		// --- rabat ---
		private decimal _discountPercent;
		public decimal DiscountPercent
		{
			get => _discountPercent;
			set
			{
				// The percentage is clamped to 0..100: 150 is stored as 100 and -5 as 0. The line
				// total can therefore never turn negative or exceed the gross amount.
				var v = value < 0 ? 0 : (value > 100 ? 100 : value);
				if (Set(ref _discountPercent, v))
				{
					OnPropertyChanged(nameof(HasDiscount));
					OnPropertyChanged(nameof(DiscountFmt));
					RaiseTotals();
				}
			}
		}

		/// <summary>True wanneer de regelrabat gelijk is aan de klantstatus-rabat.</summary>
		public bool HasStatusDiscountOnly => _discountPercent > 0m && _discountPercent == StatusDiscountPercent;
		/// <summary>Klantstatus-rabat die op deze regel is toegepast.</summary>
		public decimal StatusDiscountPercent { get; set; }

		/// <summary>
		/// True wanneer de gekoppelde klant geen statusrabat mag krijgen.
		/// </summary>
		public bool NoStatusDiscount { get; set; }

		public decimal UnitPrice
		{
			// An override takes precedence over the product price. A line without a product and
			// without an override is priced at 0.
			get { return _unitOverride ?? (Product?.Price ?? 0m); }
		}

		/// <summary>Bruto regeltotaal (zonder rabat).</summary>
		public decimal GrossTotal => System.Math.Round(UnitPrice * Qty, 2,
			System.MidpointRounding.AwayFromZero);

		public string Name => string.IsNullOrEmpty(CustomName) ? Product?.Name : CustomName;
		public string UnitFmt => Currency.Fmt(UnitPrice);
		public bool HasDiscount => _discountPercent > 0m;
		/// <summary>
		/// Whole percentages lose their decimals, so 10 shows as "-10%". A fractional value such as
		/// 12.5 shows as "-12.5%", with the separator taken from the current culture.
		/// </summary>
		public string DiscountFmt => "-" + (_discountPercent % 1m == 0m ? ((int)_discountPercent).ToString() : _discountPercent.ToString("0.##")) + "%";
		/// <summary>
		/// The discount is applied before rounding to cents, with midpoint away from zero. For
		/// example, 2.50 × 3 × (1 − 0.15) = 6.375, which gives 6.38.
		/// </summary>
		public decimal LineTotal => System.Math.Round(UnitPrice * Qty * (1m - _discountPercent / 100m), 2,
			System.MidpointRounding.AwayFromZero);
		public string LineFmt => Currency.Fmt(LineTotal);

		// Oorspronkelijke regelprijs (vóór korting) — voor de doorstreping.
		public string OrigFmt => Currency.Fmt(UnitPrice * Qty);

		/// <summary>
		/// Qty is raised here as well, so a change to the unit override also refreshes anything
		/// bound to the quantity.
		/// </summary>
		private void RaiseTotals()
		{
			OnPropertyChanged(nameof(Qty));
			OnPropertyChanged(nameof(LineTotal));
			OnPropertyChanged(nameof(LineFmt));
			OnPropertyChanged(nameof(OrigFmt));
		}

		/// <summary>
		/// Btw-tarief van dit artikel in procent. Standaard 21.
		/// </summary>
		public decimal VatPercent { get; set; } = 21m;

		/// <summary>
		/// Kredietopwaardering voor de gekoppelde klant.
		/// </summary>
		public bool IsCreditTopUp { get; set; }
	}

	public class BarPointVm : ObservableObject
	{
		public int Id { get; set; }
		public string Name { get; set; }
		private bool _isCurrent;
		public bool IsCurrent { get => _isCurrent; set => Set(ref _isCurrent, value); }
	}

	public class LoginAccountVm : ObservableObject
	{
		public Employee Employee { get; set; }
		public string Id { get; set; }
		public string Name { get; set; }
		public string Role { get; set; }
		public string Initials { get; set; }
		public bool HasPhoto { get; set; }
		private ImageSource _photo;
		public ImageSource Photo
		{
			get => _photo;
			set { if (Set(ref _photo, value)) OnPropertyChanged(nameof(ShowPhoto)); }
		}
		public bool ShowPhoto => _photo != null;
		private bool _isSelected;
		public bool IsSelected { get => _isSelected; set => Set(ref _isSelected, value); }
	}

	/// <summary>Instellingen → Hardware: een apparaat met poortkeuze.</summary>
	public class HwDeviceVm : ObservableObject
	{
		public const string NonePort = "Geen";
		public string Glyph { get; set; }
		public string Title { get; set; }
		public List<string> PortOptions { get; set; } = new List<string>();
		public string BaudSuffix { get; set; } = string.Empty;

		/// <summary>Geselecteerde poort; een wijziging wordt doorgegeven via OnPortChanged.</summary>
		private string _selectedPort;
		public string SelectedPort
		{
			get => _selectedPort;
			set
			{
				// Nothing is reported when the same port is selected again. Choosing the "Geen"
				// entry, or a blank value, passes an empty string to the callback rather than the
				// display text.
				if (!Set(ref _selectedPort, value)) return;
				OnPortChanged?.Invoke(IsNone(value) ? string.Empty : value);
				OnPropertyChanged(nameof(Sub));
				OnPropertyChanged(nameof(Connected));
				OnPropertyChanged(nameof(StatusText));
			}
		}

		/// <summary>
		/// With a port chosen, the subtitle is the port followed by the baud suffix, for example
		/// "COM3" plus BaudSuffix.
		/// </summary>
		public string Sub => IsNone(SelectedPort) ? T.Get("lblNotSet") : SelectedPort + BaudSuffix;
		private static bool IsNone(string p) { return string.IsNullOrWhiteSpace(p) || p == NonePort; }
		public bool Connected => !IsNone(SelectedPort);
		public string StatusText => T.Get(Connected ? "lblConnected" : "LBLNOTCONNECTED");
		public System.Action<string> OnPortChanged { get; set; }

		public bool ShowTest { get; set; }
		private string _testStatus;
		public string TestStatus { get => _testStatus; set { if (Set(ref _testStatus, value)) OnPropertyChanged(nameof(HasTestStatus)); } }
		public bool HasTestStatus => !string.IsNullOrEmpty(_testStatus);
	}

	/// <summary>
	/// Instellingen → Hardware → Printers: één rij per afdrukstation.
	/// </summary>
	public class PrinterRowVm : ObservableObject
	{
		public const string IpOption = "Netwerkprinter (IP-adres)";
		public List<string> PrinterOptions { get; set; } = new List<string>();
		public List<string> StationOptions { get; set; } = new List<string> { "Bar", "Keuken", "Reservatie", "A4" };
		/// <summary>Callback bij elke wijziging.</summary>
		public System.Action<PrinterRowVm> OnChanged { get; set; }

		private string _printer;
		public string Printer
		{
			get => _printer;
			// IsIp depends on the printer choice, so it is raised before OnChanged. A listener can
			// then read the updated IsIp state.
			set { if (Set(ref _printer, value)) { OnPropertyChanged(nameof(IsIp)); OnChanged?.Invoke(this); } }
		}
		private string _station;
		/// <summary>
		/// Every changed setting on the row fires OnChanged with the whole row, so the listener
		/// receives the current state of all fields together.
		/// </summary>
		public string Station { get => _station; set { if (Set(ref _station, value)) OnChanged?.Invoke(this); } }
		public bool IsIp => Printer == IpOption;

		// IP-printer: adres, papierbreedte en protocol.
		public const string Width80 = "80 mm";
		public const string Width58 = "58 mm";
		public const string ProtoEscPos = "ESC/POS";
		public const string ProtoStar = "Star (TSP100/TSP650)";
		public List<string> IpWidthOptions { get; } = new List<string> { Width80, Width58 };
		public List<string> IpProtocolOptions { get; } = new List<string> { ProtoEscPos, ProtoStar };
		private string _ipText, _ipWidth = Width80, _ipProtocol = ProtoEscPos;
		public string IpText { get => _ipText; set { if (Set(ref _ipText, value)) OnChanged?.Invoke(this); } }
		public string IpWidth { get => _ipWidth; set { if (Set(ref _ipWidth, value)) OnChanged?.Invoke(this); } }
		public string IpProtocol { get => _ipProtocol; set { if (Set(ref _ipProtocol, value)) OnChanged?.Invoke(this); } }
		public string EffectivePrinter
		{
			get
			{
				if (!IsIp) return Printer;
				var a = (IpText ?? string.Empty).Trim();
				// A network printer without an address yields an empty name. Otherwise the name is
				// built from the trimmed address, whether 58 mm is chosen, and whether the Star
				// protocol is chosen.
				return a.Length == 0 ? string.Empty : IpTicketPrinter.MakeName(a, IpWidth == Width58, IpProtocol == ProtoStar);
			}
		}

		private string _testStatus;
		public string TestStatus { get => _testStatus; set { if (Set(ref _testStatus, value)) OnPropertyChanged(nameof(HasTestStatus)); } }
		public bool HasTestStatus => !string.IsNullOrEmpty(_testStatus);
	}
}
