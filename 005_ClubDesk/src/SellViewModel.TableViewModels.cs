/*
 * View models for tables and tabs on the sell screen, plus the step that rebuilds a cart line from
 * a stored table line. AddCartLineFromTable takes a PosTableLine and works out the unit price, the
 * VAT rate and the activity or paid-reservation links, then appends a CartLineVm to Cart. TableVm
 * is the bindable state of one floor item. Its geometry, layout, colour, picture, rotation and
 * seat setters raise Moved and notify the computed properties that depend on them. Its order
 * fields are plain properties, refreshed through SetFree or RefreshLabel. FloorRoomVm groups
 * tables with the room size and background under a Changed flag, and SendTableVm and TabVm are
 * rows for the send-to-tab and open-tab lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.Utilities.Beid;
using Drabezo.TorveNo.Ctep;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.Logon.Customs;
using Drabezo.Utilities.SmartCard;
using MediaImageSource = System.Windows.Media.ImageSource;
using MediaBrush = System.Windows.Media.Brush;
using MessageBox = System.Windows.MessageBox;
using MouseButtonEventArgs = System.Windows.Input.MouseButtonEventArgs;
using StreamWriter = System.IO.StreamWriter;

namespace Club_Desk {
    public partial class SellViewModel : ObservableObject {
        /// <summary>
        /// Text shown beside a parked line. Paid reservations show their stored extra info, or an
        /// empty string when it is null. Every other line shows its modifier text.
        /// </summary>
        private static string TableExtraInfo(CartLineVm l) {
            return l.IsPaidReservation
                ? (l.PaidReservationExtraInfo ?? string.Empty)
                : l.ModifierText;
        }

        /// <summary>Amount parked with the tab: the line total, or the gross total for status-discount-only rows.</summary>
        private static decimal ParkAmount(CartLineVm l) {
            return l.HasStatusDiscountOnly ? l.GrossTotal : l.LineTotal;
        }

        /// <summary>
        /// Rebuilds one cart line from a line stored on a table. The line's own amount is split
        /// back into a unit price, and the values it carries override the product defaults where
        /// the code below picks them.
        /// </summary>
        private void AddCartLineFromTable(ConnectedUser cu, PosTableLine ln) {
            DebugLog.Method("item " + (ln?.ItemId ?? 0) + " seq " + (ln?.SequenceNo ?? 0));
            var posItem = cu.PosItems?.FindById(ln.ItemId);
            // A zero or negative quantity is read as 1, so the division below never divides by
            // zero. For example, Quantity 3 with Amount 7.50 gives a price of 2.50, while Quantity
            // 0 with Amount 4 gives qty 1 and price 4.
            var qty = ln.Quantity <= 0 ? 1 : ln.Quantity;
            decimal single = qty != 0 ? ln.Amount / qty : ln.Amount;
            var hiddenPaySeq = ln.PaySequenceNo ?? 0;
            // A CalId is kept only when the line is classified as an activity line or a
            // paid-reservation line. Otherwise it is 0, and the checks further down treat 0 as
            // "not such a line".
            var calSeq = PosActivitiesLoader.IsActivityLine(ln) ? (ln.CalId ?? 0) : 0;
            var paidResCal = PosActivitiesLoader.IsPaidReservationLine(ln) ? (ln.CalId ?? 0) : 0;
            // Hidden pay-sequence lines, activity lines and item 0 keep the VAT stored on the
            // line. Any other line takes the item's current Vat1, or 21 when the item is not found
            // in PosItems.
            var vat = hiddenPaySeq > 0 || calSeq > 0 || ln.ItemId == 0 ? ln.Vat : (posItem?.Vat1 ?? 21m);

            Cart.Add(new CartLineVm {
                Product = new ProductVm { Id = ln.ItemId.ToString(), Name = string.IsNullOrWhiteSpace(ln.ItemName) ? (posItem?.ShortDescription ?? "#" + ln.ItemId) : ln.ItemName, Price = single, Item = posItem, Prepared = posItem == null || posItem.StockMode != PosItem.StockModeType.StockEnabled },
                Qty      = qty,
                VatPercent = vat,
                PaySequenceNo = hiddenPaySeq,
                CalId = calSeq,
                SetId = (calSeq > 0 || paidResCal > 0) ? ln.SetId : null,
                PaidReservationCalId = paidResCal,
                PaidReservationExtraInfo = paidResCal > 0 ? ln.ExtraInfo : null,
                BoundMemberId = (hiddenPaySeq > 0 || calSeq > 0) && ln.MemberId > 0 ? ln.MemberId : 0,
                DiscountPercent = ln.ReductionPerc ?? 0,
                NoStatusDiscount = PosTableLine.IsUnitouch(ln) || PosTableLine.IsUnitouchCounterbook(ln),
            });
        }
    }

    /// <summary>
    /// Bindable state of one item on the floor map, which is either a table or a decoration.
    /// </summary>
    public class TableVm : ObservableObject {
        public PosTable Table { get; set; }
        /// <summary>
        /// Set by each layout-affecting setter below (position, size, layout type, enabled state,
        /// colour, picture, rotation, seats) whenever the value actually changes.
        /// </summary>
        public bool Moved { get; set; }
        private string _customLabel;
        public string CustomLabel { get => _customLabel; set { if (Set(ref _customLabel, value)) { OnPropertyChanged(nameof(Label)); OnPropertyChanged(nameof(TileLabel)); } } }

        public List<string> Items { get; set; }
        public bool HasItems => Items != null && Items.Count > 0;

        /// <summary>
        /// N has a plain setter, so Label and TileLabel only refresh when RefreshLabel is called
        /// after N changes.
        /// </summary>
        public int N { get; set; }
        public string Status { get; set; }                       // "free" | "occupied"
        public string Who { get; set; }
        public decimal Total { get; set; }
        public int Mins { get; set; }
        private double _x, _y, _w, _h;
        public double X { get => _x; set { if (Set(ref _x, value)) Moved = true; } }
        public double Y { get => _y; set { if (Set(ref _y, value)) Moved = true; } }
        public double W { get => _w; set { if (Set(ref _w, value)) Moved = true; } }
        /// <summary>
        /// Height feeds CornerRadius, because a circle's radius is H/2, and IsCompact, because
        /// compact means H below 70. Both are re-notified with it.
        /// </summary>
        public double H {
            get => _h;
            set {
                if (Set(ref _h, value)) {
                    Moved = true;
                    OnPropertyChanged(nameof(CornerRadius));
                    OnPropertyChanged(nameof(IsCompact));
                }
            }
        }
        private string _shape;
        public string Shape {
            get => _shape;
            set {
                if (Set(ref _shape, value)) {
                    OnPropertyChanged(nameof(IsCircle));
                    OnPropertyChanged(nameof(CornerRadius));
                }
            }
        }

        private int _layoutType;
        public int LayoutType {
            get => _layoutType;
            set {
                // Returns early when the value is unchanged, so nothing is marked Moved. Setting
                // Shape from IsRoundType raises IsCircle and CornerRadius in turn.
                if (!Set(ref _layoutType, value)) return;
                Moved = true;
                Shape = PosTableLayout.IsRoundType(value) ? "circle" : "rect";
                OnPropertyChanged(nameof(IsDecoration));
                OnPropertyChanged(nameof(IsTable));
                OnPropertyChanged(nameof(IsDisabledTable));
                OnPropertyChanged(nameof(LayoutImage));
                OnPropertyChanged(nameof(ShowPicture));
                OnPropertyChanged(nameof(HasColor));
                OnPropertyChanged(nameof(TileLabel));
                OnSeatsChanged();
            }
        }

        /// <summary>Decoration item rather than a table.</summary>
        public bool IsDecoration => PosTableLayout.IsDecorationType(LayoutType);

        public bool IsTable => !IsDecoration;

        /// <summary>Glyph for decoration items; null for tables.</summary>
        public MediaImageSource LayoutImage =>
            IsDecoration ? FloorLayoutImages.Layout(LayoutType) : null;

        private bool _isSelected;
        public bool IsSelected { get => _isSelected; set => Set(ref _isSelected, value); }
        public bool IsNew { get; set; }

        private bool _isEnabled = true;
        public bool IsEnabled {
            get => _isEnabled;
            // A disabled decoration is not reported as a disabled table, because IsDisabledTable
            // also requires IsTable.
            set { if (Set(ref _isEnabled, value)) { Moved = true; OnPropertyChanged(nameof(IsDisabledTable)); } }
        }
        public bool IsDisabledTable => !_isEnabled && IsTable;

        private int _colorArgb;
        /// <summary>Chosen accent colour (ARGB); 0 = no accent colour.</summary>
        public int ColorArgb {
            get => _colorArgb;
            set {
                if (Set(ref _colorArgb, value)) {
                    Moved = true;
                    OnPropertyChanged(nameof(ColorBrush));
                    OnPropertyChanged(nameof(HasColor));
                }
            }
        }
        public MediaBrush ColorBrush => AppPalette.ToBrush(_colorArgb);
        /// <summary>
        /// Decorations never report a colour, even when ColorArgb is non-zero.
        /// </summary>
        public bool HasColor => _colorArgb != 0 && IsTable;

        private byte[] _pictureBytes;
        public byte[] PictureBytes {
            get => _pictureBytes;
            // Every assignment counts as a change, even with the same bytes. The cached image is
            // dropped here so that PictureImage decodes the new bytes on its next read.
            set {
                _pictureBytes = value;
                _picture = null;
                PictureChanged = true;
                Moved = true;
                OnPropertyChanged(nameof(PictureImage));
                OnPropertyChanged(nameof(HasPicture));
                OnPropertyChanged(nameof(ShowPicture));
            }
        }
        public bool PictureChanged { get; set; }

        private MediaImageSource _picture;
        /// <summary>
        /// Decoded lazily once per byte array, and then reused until PictureBytes is assigned
        /// again.
        /// </summary>
        public MediaImageSource PictureImage => _picture ?? (_picture = PosLayoutRenderer.FromBytes(_pictureBytes));
        public bool HasPicture => _pictureBytes != null && _pictureBytes.Length > 0;
        /// <summary>Custom artwork replaces the table glyph.</summary>
        public bool ShowPicture => HasPicture && IsTable && !PosTableLayout.IsBuiltIn(LayoutType);

        private int _rotation;
        /// <summary>Degrees, 0-359.</summary>
        public int Rotation {
            get => _rotation;
            set {
                // Wraps any integer into the 0–359 range. For example, -90 becomes ((-90 % 360) +
                // 360) % 360 = 270, and 725 becomes 5.
                var v = ((value % 360) + 360) % 360;
                if (Set(ref _rotation, v)) {
                    Moved = true;
                    OnPropertyChanged(nameof(RotationLabel));
                }
            }
        }
        public string RotationLabel => _rotation + "°";

        private int _seats;
        /// <summary>0 = let the layout type decide (see <see cref="PosTable.DefaultSeats"/>).</summary>
        public int Seats {
            get => _seats;
            set {
                // Negative input is clamped to 0, which means "automatic". The clamped value is
                // what is compared and stored.
                if (Set(ref _seats, Math.Max(0, value))) {
                    Moved = true;
                    OnSeatsChanged();
                }
            }
        }
        /// <summary>The count drawn around the table; 0 means none.</summary>
        public int SeatCount => _seats > 0 ? _seats : PosTable.DefaultSeats(LayoutType);
        public bool HasSeats => IsTable && SeatCount > 0;
        public string SeatsLabel {
            get {
                var n = SeatCount;
                return n > 0 ? T.Get("lblSeatsShort", n) : string.Empty;
            }
        }

        /// <summary>Value shown in the properties panel's seats box: the number, “automatic (n)”, or a dash when there are none.</summary>
        public string SeatsEditLabel => _seats <= 0 ? (SeatCount <= 0 ? "–" : T.Get("lblautomatic") + " (" + SeatCount + ")") : _seats.ToString();

        /// <summary>
        /// Raises every property derived from the seat count. Both the Seats setter and the
        /// LayoutType setter call it, because the automatic count depends on the layout type.
        /// </summary>
        private void OnSeatsChanged() {
            OnPropertyChanged(nameof(SeatCount));
            OnPropertyChanged(nameof(HasSeats));
            OnPropertyChanged(nameof(SeatsLabel));
            OnPropertyChanged(nameof(SeatsEditLabel));
        }

        public void RefreshLabel() { OnPropertyChanged(nameof(Label)); OnPropertyChanged(nameof(TileLabel)); }
        public string Label => string.IsNullOrWhiteSpace(CustomLabel) ? "T" + N : CustomLabel;

        /// <summary>Unlabelled items of layout type 0 show no text.</summary>
        public string TileLabel => string.IsNullOrWhiteSpace(CustomLabel) && LayoutType == PosTableLayout.LayoutShapeNone ? string.Empty : Label;
        /// <summary>
        /// Compact tiles are those under 70 units tall.
        /// </summary>
        public bool IsCompact => H < 70;

        /// <summary>
        /// A free item shows the free-spot text. An occupied one shows who, total and opened time
        /// joined by " · ", and the opened part is dropped when it is empty.
        /// </summary>
        public string OrderSummary => !Occ ? T.Get("lblSpotFree") : Who + " · " + TotalFmt + (string.IsNullOrEmpty(Opened) ? "" : " · " + Opened);
        public string Opened { get; set; }
        /// <summary>
        /// Years before 2000 are treated as having no timestamp, so only the trimmed name is
        /// returned. A time on the same day as now is shown as "HH:mm", and an earlier day as
        /// "dd/MM HH:mm". For example, yesterday 18:05 with who "Bar" gives "dd/MM 18:05 · Bar".
        /// </summary>
        public static string FormatWhenWho(DateTime at, string who, DateTime now) {
            if (at.Year < 2000) return string.IsNullOrWhiteSpace(who) ? "" : who.Trim();
            var when = (at.Date == now.Date) ? at.ToString("HH:mm") : at.ToString("dd/MM HH:mm");
            return string.IsNullOrWhiteSpace(who) ? when : when + " · " + who.Trim();
        }

        public bool Occ => Status == "occupied";
        public bool Free => !Occ;
        /// <summary>
        /// A table counts as long-running after 30 or more minutes occupied.
        /// </summary>
        public bool Long => Occ && Mins >= 30;
        public bool IsCircle => Shape == "circle";
        /// <summary>
        /// A circle gets half its height as radius, so H 80 gives 40. Rectangles always use 16.
        /// </summary>
        public CornerRadius CornerRadius => IsCircle ? new CornerRadius(H / 2.0) : new CornerRadius(16);
        public string TotalFmt => Occ ? Currency.Fmt(Total) : "";
        public string ElapsedFmt => Occ ? Elapsed.Format(Mins) : "";
        /// <summary>
        /// "Walk-in" is mapped to "WI". Otherwise the result is the first letters of the first two
        /// words, for example "Blue Room" gives "BR", or one letter when there is a single word.
        /// </summary>
        public string Initials { get { if (!Occ || string.IsNullOrWhiteSpace(Who)) return ""; if (Who == "Walk-in") return "WI"; var p = Who.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries); return p.Length < 2 ? p[0].Substring(0, 1).ToUpperInvariant() : (p[0].Substring(0, 1) + p[1].Substring(0, 1)).ToUpperInvariant(); } }

        /// <summary>
        /// Status, Who, Total, Items and Opened are plain properties. Each derived property bound
        /// in the view therefore has to be raised by hand here after clearing them.
        /// </summary>
        public void SetFree() { Status = "free"; Who = null; Total = 0; Items = null; Opened = null; OnPropertyChanged(nameof(Occ)); OnPropertyChanged(nameof(Free)); OnPropertyChanged(nameof(Long)); OnPropertyChanged(nameof(Who)); OnPropertyChanged(nameof(OrderSummary)); OnPropertyChanged(nameof(TotalFmt)); OnPropertyChanged(nameof(ElapsedFmt)); OnPropertyChanged(nameof(Initials)); OnPropertyChanged(nameof(HasItems)); }
    }

    /// <summary>One room on the floor map.</summary>
    public class FloorRoomVm : ObservableObject {
        public List<TableVm> Tables { get; } = new List<TableVm>();
        public int Id { get; set; }
        public string Name { get; set; }
        public PosRoom Room { get; set; }
        public bool Changed { get; set; }
        /// <summary>
        /// A new room starts at 880 by 480 until a size is assigned. Resizing sets Changed.
        /// </summary>
        private double _width = 880;
        private double _height = 480;
        public double Width { get => _width; set { if (Set(ref _width, value)) Changed = true; } }
        public double Height { get => _height; set { if (Set(ref _height, value)) Changed = true; } }

        private byte[] _backgroundBytes;
        public byte[] BackgroundBytes {
            get => _backgroundBytes;
            // Like PictureBytes on TableVm, this clears the cached image and flags both Changed
            // and BackgroundChanged on every assignment.
            set {
                _backgroundBytes = value;
                _background = null;
                Changed = true;
                BackgroundChanged = true;
                OnPropertyChanged(nameof(Background));
                OnPropertyChanged(nameof(HasBackground));
            }
        }
        public bool BackgroundChanged { get; set; }

        private MediaImageSource _background;
        public MediaImageSource Background => _background ?? (_background = PosLayoutRenderer.FromBytes(_backgroundBytes));
        public bool HasBackground => _backgroundBytes != null && _backgroundBytes.Length > 0;

        public int Count => Tables.Count;

        private bool _isSelected;
        public bool IsSelected { get => _isSelected; set => Set(ref _isSelected, value); }
    }

    /// <summary>One row in the “send to an open tab” list.</summary>
    public class SendTableVm : ObservableObject {
        public string Label { get; set; }
        public bool IsOpen { get; set; }
        public PosTable Table { get; set; }
        /// <summary>
        /// Chooses between the occupied text key and the free-spot text key from IsOpen alone.
        /// </summary>
        public string State => T.Get(IsOpen ? "lblOccupied" : "lblSpotFree");

        private bool _isSelected;
        public bool IsSelected { get => _isSelected; set => Set(ref _isSelected, value); }
    }

    public class TabVm {
        public string Id { get; set; }
        /// <summary>"member" | "staff" | "walkin".</summary>
        public string Kind { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Kind is compared by exact string, so any other value is treated as a member tab.
        /// </summary>
        public bool IsWalkin => Kind == "walkin";
        public bool IsStaff => Kind == "staff";
        public string DisplayName => IsWalkin ? T.Get("lblWalkIn") : Name;

        /// <summary>0 = walk-in / staff tab.</summary>
        public int MemberId { get; set; }
        public int? EmpId { get; set; }
        public DateTime? Opened { get; set; }
        public int Count { get; set; }
        public decimal Total { get; set; }
        public string TotalFmt => Currency.Fmt(Total);
        /// <summary>
        /// The opened time is appended only when it is known, always in "dd/MM HH:mm" form.
        /// </summary>
        public string CountLabel => T.Get("lblCountItems", Count) + (Opened.HasValue ? " · " + Opened.Value.ToString("dd/MM HH:mm") : "");
        /// <summary>Opened on an earlier day.</summary>
        public bool IsStale => Opened.HasValue && Opened.Value.Date < DateTime.Today;

        public List<string> Badges { get; set; } = new List<string>();

        /// <summary>
        /// Walk-in tabs always show "WI", and a blank name shows "?". Otherwise the rule is the
        /// same as TableVm.Initials: the first letters of the first two words, upper-cased.
        /// </summary>
        public string Initials {
            get {
                if (IsWalkin) return "WI";
                if (string.IsNullOrWhiteSpace(Name)) return "?";
                var p = Name.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                return p.Length < 2 ? p[0].Substring(0, 1).ToUpperInvariant() : (p[0].Substring(0, 1) + p[1].Substring(0, 1)).ToUpperInvariant();
            }
        }

        /// <summary>
        /// These labels are fixed strings and are not looked up through T.Get like DisplayName.
        /// </summary>
        public string KindLabel => IsStaff ? "Personeel" : (IsWalkin ? "Walk-in" : "Lid");
        public string KindGlyph => IsStaff ? "\uEA67" : (IsWalkin ? "\uF0D3" : "\uE540");
    }
}
