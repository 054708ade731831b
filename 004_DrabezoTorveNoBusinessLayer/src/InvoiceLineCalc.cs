using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer
{
    /*
     * Pure invoice line arithmetic.
     * Nullable decimals mirror the typed data row, where a value that was never
     * filled in is null rather than zero.
     */
    public static class InvoiceLineCalc
    {
        /// <summary>
        /// One line as read from the row; a null field means it was never filled in.
        /// </summary>
        public readonly struct Line
        {
            public Line(decimal? aQuantity, decimal? aUnitPrice, decimal? aVat, int? aDiscountPercent)
            {
                Quantity = aQuantity;
                UnitPrice = aUnitPrice;
                Vat = aVat;
                DiscountPercent = aDiscountPercent;
            }

            public decimal? Quantity { get; }
            public decimal? UnitPrice { get; }
            public decimal? Vat { get; }
            public int? DiscountPercent { get; }
        }

        /*
         * total excl. VAT of one line. A missing quantity counts as 1, a missing discount as 0.
         */
        public static decimal LineTotal(decimal aUnitPrice, decimal? aQuantity, int? aDiscountPercent)
        {
            // The discount is taken on the whole line; 3 at 10.00 with 10 percent gives 30.00 -
            // 3.00 = 27.00.
            var quantity = aQuantity ?? 1;
            var discount = aUnitPrice * quantity * (aDiscountPercent ?? 0) / 100;
            return aUnitPrice * quantity - discount;
        }

        /* Preview price (incl. VAT) of a price without VAT and a TAX rate. */
        public static decimal PriceIncl(decimal aUnitPriceExcl, decimal aVatPercent)
        {
            // 100.00 at 21 percent gives 121.00.
            return aUnitPriceExcl * (100 + aVatPercent) / 100;
        }

        /* Preview price (excl. VAT) of a price with VAT and a TAX rate. */
        public static decimal PriceExcl(decimal aUnitPriceIncl, decimal aVatPercent)
        {
            // Inverse of PriceIncl; 121.00 at 21 percent gives 100.00. A rate of -100 divides by
            // zero.
            return 100 * aUnitPriceIncl / (aVatPercent + 100);
        }

        /// <summary>
        /// Unlike Totals, this also requires a VAT rate to be present.
        /// </summary>
        public static bool IsPriced(decimal? aQuantity, decimal? aUnitPrice, decimal? aVat)
        {
            return aQuantity.HasValue && aUnitPrice.HasValue && aVat.HasValue;
        }

        /*
         * Totals of a set of lines, the gross total and the total VAT amount. Each gross line is
         * rounded to 2 decimals before it is summed.
         * Lines without quantity or price are not counted; a missing VAT rate counts as zero.
         */
        public static (decimal Gross, decimal Vat) Totals(IEnumerable<Line> aLines)
        {
            var lGross = 0.0m;
            var lVat = 0.0m;
            foreach (var line in aLines)
            {
                if (!line.Quantity.HasValue || !line.UnitPrice.HasValue) { continue; }
                var lVatPercent = line.Vat ?? 0.0m;
                var lLineTotal = LineTotal(line.UnitPrice.Value, line.Quantity, line.DiscountPercent);
                // Gross rounds per line but VAT does not, so Gross minus Vat can differ from the
                // summed excl. totals by a few cents on many lines.
                lGross += decimal.Round(lLineTotal * (1 + lVatPercent / 100), 2);
                lVat += lLineTotal * lVatPercent / 100;
            }
            return (lGross, lVat);
        }
    }
}
