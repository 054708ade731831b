using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.Utilities.General;
using MahApps.Metro.IconPacks;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using TextAlignment = System.Windows.TextAlignment;

namespace TorveNo
{
    /// <summary>
    /// What a prompt is for. the title, the quick amounts, what it asks, what it hands back.
    /// </summary>
    public sealed class AmountRequest
    {
        /// <summary>What the card is called.</summary>
        public string Title { get; set; }
        public string Subtitle { get; set; }

        public bool ShowAmount { get; set; } = true;

        /// <summary>Asks for a note, "where is this for".</summary>
        public bool ShowNote { get; set; }

        public bool AllowNegative { get; set; }

        /// <summary>Asks the direction, money in or out.</summary>
        public bool AskDirection { get; set; }

        /// <summary>Asks money in (true) or money out (false), for a correction.</summary>
        public bool DirectionIn { get; set; } = true;

        /// <summary>Prefilled, editing is giving the amount another go.</summary>
        public Nullable<decimal> Start { get; set; }

        /// <summary>
        /// Amounts offered to tap instead of typing them.
        /// </summary>
        public decimal[] QuickAmounts { get; set; }

        /// <summary>
        /// Tapping a number on the keypad takes it straight away.
        /// </summary>
        public bool KeypadOnTap { get; set; }

        /// <summary>Whole numbers only.</summary>
        public bool WholeNumber { get; set; }

        /// <summary>
        /// What is being done to the account, "deposit 5,00 euro on a customer's tab".
        /// </summary>
        public Func<decimal, string> Preview { get; set; }

        /// <summary>
        /// What the accept button says, per amount.
        /// </summary>
        public Func<decimal, string> Primary { get; set; }

        /// <summary>
        /// What the button says once the direction is asked too.
        /// </summary>
        public Func<decimal, bool, string> PrimaryDirection { get; set; }

        public string[] Reasons { get; set; }
    }

    public sealed class AmountResult
    {
        public decimal Amount { get; set; }

        /// <summary>Whether it is money in, only asked for when that is the question.</summary>
        public bool In { get; set; } = true;

        public string Note { get; set; }
    }

    /// <summary>
    /// What a payment method came back with.
    /// </summary>
    public sealed class DeviceResult
    {
        public bool Paid { get; set; }
        public PayMethod Pay { get; set; }
        public string Note { get; set; }

        /// <summary>The transaction, when there is one.</summary>
        public Nullable<int> TransactionId { get; set; }
    }

    /// <summary>
    /// An item button of the bar, placed on its group's grid.
    /// </summary>
    public sealed class BarTileVm : ObservableObject
    {
        internal int[] Snapshot;
        private int _row;
        private int _column;
        private int _rowSpan;
        private int _columnSpan;
        private string _timerText;
        private ImageSource _image;

        /// <summary>A photo the button shows, emptied when it refuses to decode.</summary>
        public ImageSource Image
        {
            get { return _image; }
            private set { this.Set(ref _image, value, "Image"); }
        }

        public bool HasImage { get { return this._image != null; } }

        /// <summary>
        /// How the photo is fitted.
        /// </summary>
        public Stretch ImageStretch { get; private set; } = Stretch.Uniform;

        public BarTileVm(PosItem aItem, LayoutGroupItem aLayout)
        {
            this.Item = aItem;
            this.Layout = aLayout;
            // Out-of-range layout values are raised to 1, so a tile always sits at row and column
            // 1 or beyond and spans at least one cell.
            _row = Math.Max(1, aLayout.Row);
            _column = Math.Max(1, aLayout.Column);
            _rowSpan = Math.Max(1, aLayout.RowSpan);
            _columnSpan = Math.Max(1, aLayout.ColumnSpan);
            this.ShowName = aLayout.ShowName;
            if (aLayout.HasBackGroundColor)
            {
                // Frozen brushes can be shared across threads and are not tracked for changes.
                // Back stays null when the layout has no colour, which HasBack relies on.
                this.Back = Frozen(FromArgb(aLayout.BackGroundColor));
            }

            this.Fore = aLayout.HasForeColor ? Frozen(FromArgb(aLayout.ForeColor)) : null;
            this.LoadImage();
        }

        public PosItem Item { get; }
        public LayoutGroupItem Layout { get; }
        public int ItemId { get { return this.Item.Id; } }

        /// <summary>Where on the grid, editing the layout moves these. 1-based, like the data.</summary>
        public int Row
        {
            get { return _row; }
            set { this.Set(ref _row, value, "Row"); }
        }

        public int Column
        {
            get { return _column; }
            set { this.Set(ref _column, value, "Column"); }
        }

        public int RowSpan
        {
            get { return _rowSpan; }
            set { this.Set(ref _rowSpan, value, "RowSpan"); }
        }

        public int ColumnSpan
        {
            get { return _columnSpan; }
            set { this.Set(ref _columnSpan, value, "ColumnSpan"); }
        }

        public bool ShowName { get; }
        public Brush Back { get; }
        public Brush Fore { get; }
        public bool HasBack { get { return this.Back != null; } }
        public string Name { get { return this.Item.Description; } }

        public bool Active { get { return this.Item.Active; } }
        public bool ShowPrice { get { return this.Item.ShowPrice || this.AskPrice; } }

        public bool AskPrice
        {
            get
            {
                // Any exception from the item counts as "don't ask for a price", so a tile still
                // renders.
                try
                {
                    return this.Item.AskPrice;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>The price itself, what the desk puts on the bill.</summary>
        public string PriceText
        {
            get
            {
                if (this.AskPrice)
                {
                    // When a price is asked at sale time, the button shows the lowered label
                    // "prijs vragen" instead of an amount.
                    return Lower(T.Or("chkAskPrice", "Prijs vragen"));
                }

                try
                {
                    // The alternative cost wins over the total cost whenever the item has one.
                    return BarCartLine.Money(this.Item.HasAltCost ? this.Item.AltCost : this.Item.TotalCost);
                }
                catch
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Says what the marker on the button leads to; null when there is nothing to say.
        /// </summary>
        public string HintText
        {
            get
            {
                switch (this.CornerGlyph)
                {
                    case "Star":
                        return Lower(T.Or("lblChooseVariant", "Kies een variant"));
                    case "Flame":
                        return Lower(T.Or("lblChooseExtras", "Extra's kiezen"));
                    default:
                        return null;
                }
            }
        }

        public bool HasHint { get { return this.HintText != null; } }

        public bool ShowStock { get { return this.Item.StockMode == PosItem.StockModeType.StockEnabled; } }
        public string StockText { get { return this.Item.Stock.ToString(); } }

        public bool ShowStockLabel
        {
            // The label shows once stock is at or under the minimum. A negative minimum counts as
            // 0, so with minimum -3 and stock 0 the label still shows.
            get { return this.ShowStock && this.Item.Stock <= Math.Max(0, this.Item.MinimumStock); }
        }

        public bool StockNegative { get { return this.Item.Stock < 0; } }

        /// <summary>The word for how much is left, "4 op voorraad" or "1 in voorraad".</summary>
        public string StockLabel
        {
            get
            {
                // The plural form is picked from the stock count first, then "{0}" is filled in.
                // For example, stock 4 gives "4 op voorraad".
                return
                    ClubUtilities.ResolvePlural(
                        T.Or("msgInStock", "{0} op voorraad"),
                        this.Item.Stock)
                        .Replace("{0}", this.Item.Stock.ToString());
            }
        }

        private static string Lower(string s)
        {
            // Only the first character goes through char.ToLower, but the rest is lowered too, so
            // the whole string ends up in lower case under the current culture.
            return string.IsNullOrEmpty(s)
                ? s
                : char.ToLower(s[0], System.Globalization.CultureInfo.CurrentCulture) +
                    s.Substring(1).ToLower(System.Globalization.CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Which marker sits on the button: variants, extras or a coupon.
        /// Returns the glyph name so the control draws it;
        /// null when there is none.
        /// </summary>
        public string CornerGlyph
        {
            get
            {
                try
                {
                    // The order sets priority. Variants beat extras, and extras beat a coupon, so
                    // an item with both sub items and infos shows only the star.
                    if (this.Item.SubItems.SubItems.Count > 0)
                    {
                        return "Star";
                    }
                    if (this.Item.Infos.Infos.Count > 0)
                    {
                        return "Flame";
                    }

                    if (this.Item.IsCoupon)
                    {
                        return "Gift";
                    }
                }
                catch
                {
                }

                return null;
            }
        }

        /// <summary>Whether the button has any marker at all, for hiding the corner column.</summary>
        public bool HasCorner { get { return this.CornerGlyph != null; } }

        public bool IsTimer { get { return this.Item.Timer; } }
        public string TimerText
        {
            get { return _timerText; }
            private set { this.Set(ref _timerText, value, "TimerText"); }
        }

        /// <summary>
        /// Where a timer item stands, blank while it is not running. Kept apart from
        /// <see cref="Refresh"/> so the labels can be updated on their own.
        /// </summary>
        public void RefreshTimer()
        {
            if (!this.Item.Timer)
            {
                return;
            }

            try
            {
                if (this.Item.TimerRunning())
                {
                    // Only the Minutes and Seconds parts are shown, so a timer over an hour wraps.
                    // At 1h 05m 09s it reads "5:09".
                    TimeSpan running = DateTime.Now - this.Item.TimerStarted;
                    this.TimerText = running.Minutes + ":" + running.Seconds.ToString("00");
                }
                else
                {
                    this.TimerText = null;
                }
            }
            catch
            {
                this.TimerText = null;
            }
        }

        /// <summary>
        /// Stock, price and the timer, read again from the item.
        /// </summary>
        public void Refresh()
        {
            this.OnPropertyChanged("StockText");
            this.OnPropertyChanged("ShowStockLabel");
            this.OnPropertyChanged("StockNegative");
            this.OnPropertyChanged("StockLabel");
            this.OnPropertyChanged("PriceText");
            this.RefreshTimer();
        }

        /// <summary>The picture behind the name, dropped when it cannot be read.</summary>
        private void LoadImage()
        {
            try
            {
                if (!this.Item.HasImage)
                {
                    return;
                }

                byte[] raw = this.Item.ImageRaw;
                if (raw == null || raw.Length == 0)
                {
                    return;
                }

                BitmapImage image = new BitmapImage();
                using (MemoryStream stream = new MemoryStream(raw))
                {
                    image.BeginInit();
                    // OnLoad reads the whole stream during EndInit. That is what lets the
                    // MemoryStream be disposed right after and the frozen image still draw.
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    // Decoded small, the button is never that size.
                    image.DecodePixelWidth = 300;
                    image.StreamSource = stream;
                    image.EndInit();
                }

                // The image is frozen so it can no longer change and can be used from other
                // threads.
                image.Freeze();
                // This writes the field rather than Image, so no change notice is raised. That is
                // fine because this only runs from the constructor.
                _image = image;
                // How the photo sits in the button, from the settings.
                try
                {
                    // Any other size mode keeps Uniform. A failure reading the mode also leaves
                    // Uniform in place and keeps the decoded image.
                    if (this.Item.PictureSizeMode == PosItem.SizeMode.Stretch)
                    {
                        this.ImageStretch = Stretch.Fill;
                    }
                    else if (this.Item.PictureSizeMode == PosItem.SizeMode.Center)
                    {
                        this.ImageStretch = Stretch.None;
                    }
                }
                catch
                {
                }
            }
            catch
            {
                // A decode failure leaves the tile with no photo, so HasImage is false, instead of
                // failing the constructor.
                _image = null;
            }
        }

        private static Color FromArgb(int aArgb)
        {
            System.Drawing.Color c = System.Drawing.Color.FromArgb(aArgb);
            // An alpha of 0 is read as fully opaque. Colours saved without an alpha would
            // otherwise draw invisible, so 0x00FF0000 shows as solid red.
            return Color.FromArgb(c.A == 0 ? (byte)255 : c.A, c.R, c.G, c.B);
        }

        private static Brush Frozen(Color c)
        {
            SolidColorBrush brush = new SolidColorBrush(c);
            brush.Freeze();
            return brush;
        }
    }

    /// <summary>A group of the bar and the grid its buttons sit on.</summary>
    public sealed class BarGroupVm : ObservableObject
    {
        public int LayoutId { get; set; }
        public int GroupId { get; set; }
        public int Rows { get; set; } = 1;
        public int Columns { get; set; } = 1;
        private string _name;
        public string Name
        {
            get { return _name; }
            set { this.Set(ref _name, value, "Name"); }
        }

        /// <summary>The group's colour, the grid is drawn in it when there is one.</summary>
        private Brush _color;
        public Brush Color
        {
            get { return _color; }
            set
            {
                // HasColor depends on _color, so it is raised only when the colour actually
                // changed.
                if (this.Set(ref _color, value, "Color"))
                {
                    this.OnPropertyChanged("HasColor");
                }
            }
        }

        public bool HasColor { get { return this._color != null; } }

        public string Key { get { return "BARGROUP_" + this.GroupId; } }

        /// <summary>
        /// Whether this group is the one showing.
        /// </summary>
        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set { this.Set(ref _isSelected, value, "IsSelected"); }
        }

        /// <summary>Every button the group holds, wherever on its grid they are planned.</summary>
        public ObservableCollection<BarTileVm> Tiles { get; } = new ObservableCollection<BarTileVm>();
    }

    /// <summary>
    /// One line of the cart. The name is kept separate from the options,
    /// which sit on the lines behind it.
    /// </summary>
    public sealed class BarCartLine : ObservableObject
    {
        /// <summary>
        /// The coupon being sold, no item behind it.
        /// </summary>
        public const int NewCouponId = -1;

        /// <summary>A customer's credit topped up, an amount, no item behind it.</summary>
        public const int CreditTopUpId = -2;

        public int ItemId { get; set; }
        public PosItem Item { get; set; }
        public string PosName { get; set; }
        public decimal Vat { get; set; }
        public bool Revenue { get; set; } = true;
        public bool SubstractStock { get; set; } = true;
        public int RevenueId { get; set; }
        public string Note { get; set; } = string.Empty;
        public int PaySequenceNo { get; set; }
        public int SetSequenceNo { get; set; }

        public bool IsNewCoupon
        {
            // Any other line with ItemId -1 is a coupon already being used, not a new coupon being
            // sold.
            get { return this.ItemId == BarCartLine.NewCouponId && !this.IsCoupon; }
        }

        public bool IsCreditTopUp { get { return this.ItemId == BarCartLine.CreditTopUpId; } }
        public int TimerItemId { get; set; }

        public bool Popup { get; set; }

        public string PopupDefault { get; set; }
        public bool IsCoupon { get; set; }
        public Coupon Coupon { get; set; }

        /// <summary>A coupon, or a line already paid or set, keeps its quantity.</summary>
        public bool CanChangeQuantity
        {
            // A sequence number above zero means the line is already part of a payment or a set.
            get { return !this.IsCoupon && this.PaySequenceNo <= 0 && this.SetSequenceNo <= 0; }
        }

        private int _quantity = 1;

        public int Quantity
        {
            get { return _quantity; }
            set
            {
                if (this.Set(ref _quantity, value, "Quantity"))
                {
                    this.Changed();
                }
            }
        }

        private decimal _unit;

        public decimal Unit
        {
            get { return _unit; }
            set
            {
                if (this.Set(ref _unit, value, "Unit"))
                {
                    this.Changed();
                }
            }
        }

        private decimal _discount;

        public decimal Discount
        {
            get { return _discount; }
            set
            {
                if (this.Set(ref _discount, value, "Discount"))
                {
                    this.Changed();
                }
            }
        }

        /// <summary>A fixed amount for the line, not quantity times a price.</summary>
        public Nullable<decimal> FixedTotal { get; set; }

        public decimal Total
        {
            get
            {
                // A fixed total ignores quantity and discount. Otherwise the discount is a
                // percentage, so unit 2.50 × qty 3 at 10% gives 6.75.
                return this.FixedTotal != null
                    ? this.FixedTotal.GetValueOrDefault()
                    : Round(this.Unit * this.Quantity * (1m - this.Discount / 100m));
            }
        }

        /// <summary>What the line costs before the customer's discount, for the row crossed out.</summary>
        public decimal Gross
        {
            get
            {
                return this.FixedTotal != null
                    ? this.FixedTotal.GetValueOrDefault()
                    : Round(this.Unit * this.Quantity);
            }
        }

        /// <summary>Just the line name, everything behind the first newline is an option.</summary>
        public string Name
        {
            // Splitting on "\r\n" before "\n" keeps a stray "\r" off the name. A null PosName
            // gives "".
            get { return (this.PosName ?? "").Split(new[] { "\r\n", "\n" }, StringSplitOptions.None)[0]; }
        }

        /// <summary>The chosen options, every non-empty line behind the first.</summary>
        public IEnumerable<string> Options
        {
            get
            {
                return (this.PosName ?? "")
                    .Split(new[] { "\r\n", "\n" }, StringSplitOptions.None)
                    .Skip(1)
                    .Where(s => s.Length > 0);
            }
        }

        public string OptionText { get { return string.Join(", ", this.Options); } }

        public bool HasDiscount { get { return this.Discount > 0m && !this.IsCoupon; } }
        /// <summary>
        /// "0.##" drops trailing zeros, so 10 shows "-10%" and 12.5 shows "-12.5%".
        /// </summary>
        public string DiscountText { get { return "-" + this.Discount.ToString("0.##") + "%"; } }
        public string TotalText { get { return Money(this.Total); } }

        private bool _isSelected;

        public bool IsSelected
        {
            get { return _isSelected; }
            set { this.Set(ref _isSelected, value, "IsSelected"); }
        }

        /// <summary>A sale has to be of at least one of something, below one it is removed rather than set.</summary>
        public bool CanDecrease { get { return this.CanChangeQuantity && this.Quantity > 1; } }

        public bool HasOptions { get { return this.Options.Any(); } }

        private void Changed()
        {
            this.OnPropertyChanged("Total");
            this.OnPropertyChanged("TotalText");
            this.OnPropertyChanged("HasDiscount");
            this.OnPropertyChanged("DiscountText");
            this.OnPropertyChanged("CanDecrease");
        }

        /// <summary>Rounds the way the club does, two decimals when that cannot be read.</summary>
        internal static decimal Round(decimal d)
        {
            try
            {
                // Outside a running App, or before a user is connected, this falls back to two
                // decimals with halves rounded away from zero, so 2.345 gives 2.35.
                ConnectedUser cu = (Application.Current as App)?.ConnectedUser;
                if (cu != null)
                {
                    return cu.RoundMoneyNoRule(d);
                }
            }
            catch
            {
            }

            return Math.Round(d, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Money the way the club shows it, with the right sign and decimals.
        /// </summary>
        internal static string Money(decimal d, bool aPaymentRule = false)
        {
            try
            {
                ConnectedUser cu = (Application.Current as App)?.ConnectedUser;
                if (cu != null)
                {
                    // The payment rule applies only when asked for; display amounts use the plain
                    // rounding. Rounding happens before formatting, so the sign check sees the
                    // rounded value.
                    decimal rounded = aPaymentRule ? cu.RoundMoney(d) : cu.RoundMoneyNoRule(d);
                    string number =
                        Math.Abs(rounded).ToString(
                            "N" + cu.NumberOfDecimals,
                            System.Globalization.CultureInfo.CurrentCulture);
                    // The minus sign is placed in front of the currency sign, as in "−€ 5,00",
                    // rather than between sign and number.
                    return (rounded < 0m ? "−" : string.Empty) +
                        CurrencySign(cu.Currency) + " " + number;
                }
            }
            catch
            {
            }

            // If the user's settings cannot be read, the shared formatter is used instead.
            return Currency.Fmt(d);
        }

        /// <summary>The sign rather than the code, EUR when there is none, any other code written as it is.</summary>
        internal static string CurrencySign(string aCode)
        {
            // An empty or whitespace code is treated as euro.
            switch ((aCode ?? string.Empty).Trim().ToUpperInvariant())
            {
                case "":
                case "EUR":
                    return "€";
                case "USD":
                    return "$";
                case "GBP":
                    return "£";
                default:
                    return (aCode ?? string.Empty).Trim();
            }
        }
    }

    /// <summary>A pay method as the till shows it, with its picture.</summary>
    public sealed class BarPayMethodVm
    {
        public BarPayMethodVm(PayMethod aPay)
        {
            this.Pay = aPay;
            try
            {
                // A picture that cannot be read or converted leaves Image null, and the method
                // still shows by its name.
                System.Drawing.Image img = aPay.Image;
                if (img != null)
                {
                    using (MemoryStream stream = new MemoryStream())
                    {
                        img.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                        // The stream is rewound after Save; otherwise BitmapImage would read from
                        // the end and get nothing.
                        stream.Position = 0;
                        BitmapImage bitmap = new BitmapImage();
                        bitmap.BeginInit();
                        // OnLoad is needed because the stream is disposed when the using block
                        // ends.
                        bitmap.CacheOption = BitmapCacheOption.OnLoad;
                        bitmap.StreamSource = stream;
                        bitmap.EndInit();
                        bitmap.Freeze();
                        this.Image = bitmap;
                    }
                }
            }
            catch
            {
                this.Image = null;
            }
        }

        public PayMethod Pay { get; }
        public string Name { get { return this.Pay.Description; } }
        public ImageSource Image { get; }
        public bool HasImage { get { return this.Image != null; } }
    }

    /// <summary>
    /// A line of a split. Pay is null for credit.
    /// </summary>
    public sealed class BarTender
    {
        public BarTender(PayMethod aPay, decimal aAmount)
        {
            this.Pay = aPay;
            this.Amount = aAmount;
        }

        public PayMethod Pay { get; }
        public bool IsCredit { get { return this.Pay == null; } }
        public decimal Amount { get; set; }
        /// <summary>
        /// A tender with no pay method is credit and takes the translated "Krediet" label.
        /// </summary>
        public string Name { get { return this.Pay?.Description ?? T.Or("lblcredit", "Krediet"); } }
    }
}
