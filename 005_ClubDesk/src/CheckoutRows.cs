using Drabezo.TorveNo.BusinessLayer;
using System;
using System.Globalization;

namespace Club_Desk
{
    /// <summary>Eén regel van de rekening bij het afrekenen.</summary>
    public class CheckoutLineVm : ObservableObject
    {
        /// <summary>
        /// Fixed Belgian Dutch culture, so the quantity and discount are formatted the same
        /// whatever the machine's culture is.
        /// </summary>
        private static readonly CultureInfo Nl = CultureInfo.GetCultureInfo("nl-BE");

        public string Name { get; set; }
        /// <summary>Volgnummer van de regel (sequence_no).</summary>
        public int SequenceNo { get; set; }
        public int PaySequenceNo { get; set; }
        /// <summary>De échte PosTableLine — nodig om een artikel te verwijderen òf het aantal te
        /// wijzigen.</summary>
        public PosTableLine TableLine { get; set; }
        private decimal _unitPrice;
        /// <summary>Eenheidsprijs (tab-prijs per stuk).</summary>
        public decimal UnitPrice
        {
            get => _unitPrice;
            set { if (Set(ref _unitPrice, value)) Recalc(); }
        }
        private int _qty = 1;
        public int Qty
        {
            get => _qty;
            set
            {
                // CanDec depends on the quantity, so it is raised along with QtyFmt.
                if (Set(ref _qty, value)) { OnPropertyChanged("QtyFmt"); OnPropertyChanged("CanDec"); Recalc(); }
            }
        }

        /// <summary>Voor de ±-knoppen: enkel een regel met volgnummer die nog niet betaald is (pay_sequence_no)
        /// en geen coupon-, deel-, Unitouch-, activiteits- of betaalde reservatieregel is.</summary>
        public bool CanStep => SequenceNo > 0 && PaySequenceNo <= 0
                               && !TabEditWindow.IsCouponLine(TableLine) && !TabEditWindow.IsPartialLine(TableLine)
                               && !TabEditWindow.IsUnitouchLine(TableLine) && !TabEditWindow.IsUnitouchCounterbookLine(TableLine)
                               && !PosActivitiesLoader.IsActivityLine(TableLine)
                               && !PosActivitiesLoader.IsPaidReservationLine(TableLine);
        /// <summary>Min-knop: enkel boven aantal 1.</summary>
        public bool CanDec => CanStep && Qty > 1;
        private decimal _discountPercent;
        /// <summary>Regelkorting in procenten (0 = geen).</summary>
        public decimal DiscountPercent
        {
            get => _discountPercent;
            set { if (Set(ref _discountPercent, value)) Recalc(); }
        }

        /// <summary>Bruto te betalen uit deze regel (eenheidsprijs × aantal).</summary>
        public decimal Gross => UnitPrice * Qty;
        /// <summary>Bedrag van de regelkorting zelf.</summary>
        public decimal DiscountAmount => Math.Round(Gross * DiscountPercent / 100m, 2);
        /// <summary>Wat dit lid daadwerkelijk betaalt.</summary>
        public decimal LineTotal => Gross - DiscountAmount;

        public bool HasDiscount => DiscountPercent > 0m;
        public string QtyFmt => Qty.ToString(Nl);
        public string UnitPriceFmt => Currency.Fmt(UnitPrice);
        public string LineTotalFmt => Currency.Fmt(LineTotal);

        /// <summary>Tekst van de kortingspil.</summary>
        public string DiscountLabel => HasDiscount ? "−" + DiscountPercent.ToString("0.##", Nl) + "%" : "";

        /// <summary>De bedragen van deze regel zijn gewijzigd.</summary>
        public event Action Changed;

        /// <summary>Duidt dat de bedragen aangepast moeten worden</summary>
        private void Recalc()
        {
            OnPropertyChanged("UnitPriceFmt");
            OnPropertyChanged("LineTotal");
            OnPropertyChanged("LineTotalFmt");
            OnPropertyChanged("HasDiscount");
            OnPropertyChanged("DiscountLabel");
            // Notifies the owner of the line that the bill totals must be recalculated.
            Changed?.Invoke();
        }
    }

    /// <summary>
    /// One payment option on the checkout screen, with its entered amount and an optional chosen
    /// coupon with its balance.
    /// </summary>
    public class PaymentMethodVm : ObservableObject
    {
        public string Name { get; set; }
        public string Icon { get; set; }
        /// <summary>Inkassomiddel-id.</summary>
        public int PayId { get; set; }
        /// <summary>Kredietbetaling.</summary>
        public bool IsCredit { get; set; }
        /// <summary>Betaling met een bon.</summary>
        public bool IsCoupon { get; set; }
        /// <summary>Inkassomiddel uit de EXTRA-reeks.</summary>
        public bool IsExtra { get; set; }

        /// <summary>Gekozen bon (id &gt; 0).</summary>
        public int CouponId { get; private set; }
        /// <summary>Omschrijving van de bon</summary>
        public string CouponLabel { get; private set; }
        /// <summary>Resterend saldo op de bon</summary>
        public decimal CouponRemainder { get; private set; }
        /// <summary>Geldig tot</summary>
        public DateTime CouponValidTo { get; private set; }

        /// <summary>
        /// A coupon id of zero means no coupon is chosen; ClearCoupon sets it back to zero.
        /// </summary>
        public bool HasCoupon => CouponId > 0;

        /// <summary>Kies een coupon voor dit bon-paneel</summary>
        public void SetCoupon(int id, string label, decimal remainder, DateTime validTo)
        {
            DebugLog.Method("coupon " + id + " · " + label + " · saldo " + Currency.Fmt(remainder));
            CouponId = id;
            CouponLabel = label;
            CouponRemainder = remainder;
            CouponValidTo = validTo;
            OnPropertyChanged(nameof(SubLabel));
            OnPropertyChanged(nameof(HasSubLabel));
            OnPropertyChanged(nameof(HasCoupon));
        }

        public void ClearCoupon()
        {
            DebugLog.Method("coupon " + CouponId + " · " + CouponLabel);
            CouponId = 0;
            CouponLabel = null;
            CouponRemainder = 0m;
            CouponValidTo = DateTime.MinValue;
            OnPropertyChanged(nameof(SubLabel));
            OnPropertyChanged(nameof(HasSubLabel));
            OnPropertyChanged(nameof(HasCoupon));
        }

        /// <summary>
        /// Empty when no coupon is chosen, so the panel shows no second line.
        /// </summary>
        public string SubLabel => HasCoupon ? "Bon " + CouponLabel + " · saldo " + Currency.Fmt(CouponRemainder) : "";
        public bool HasSubLabel => HasCoupon;

        private decimal _amount;
        public decimal Amount
        {
            get => _amount;
            set
            {
                if (Set(ref _amount, value)) { OnPropertyChanged(nameof(AmountFmt)); OnPropertyChanged(nameof(HasAmount)); }
            }
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get => _isSelected;
            set => Set(ref _isSelected, value);
        }

        /// <summary>
        /// Negative amounts also count as an amount entered; only exactly zero does not.
        /// </summary>
        public bool HasAmount => _amount != 0m;
        public string AmountFmt => Currency.Fmt(_amount);
    }
}
