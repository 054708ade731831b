/*
 * Turns a sequence of priced cards into two lists of display lines. Build walks the cards once.
 * For each main card, MainLines splits it into pro rata, period, option and discount lines, and
 * Build checks those lines against the card's own Total before adding them to TodayLines. Any gap
 * that cannot be absorbed into a period line is summed across all cards into one rounding line, so
 * whenever aCards is not null the TodayLines add up to the closing Total line. Recurring main
 * cards are also passed to AddNext, which writes a separate block into NextLines and sets
 * NextTotal and FirstFullPeriodDiscount.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// What a membership costs today and what it costs in the next period,
    /// built from the cards on screen.
    ///   - TodayLines: per main card the pro rata and period parts (base, status discount,
    ///     options) and the action discount; other cards give one cost line. Small differences
    ///     to the card total go to a rounding line, and the list ends with the total.
    ///   - NextLines: one block per recurring main card: base, status discount, options,
    ///     the discount for the following periods and the total.
    ///   - FirstFullPeriodDiscount is the start discount of a card whose discount also
    ///     applies to the first full period.
    /// </summary>
    public class MembershipQuote
    {
        public List<MembershipQuoteLine> TodayLines { get; } = new List<MembershipQuoteLine>();
        public List<MembershipQuoteLine> NextLines { get; } = new List<MembershipQuoteLine>();

        /// <summary>
        /// Sum of the cards' own Total values, not of the line amounts; the rounding line is what
        /// makes the two agree.
        /// </summary>
        public decimal TodayTotal { get; private set; }
        /// <summary>
        /// Assigned, not added to, by AddNext, so with more than one recurring main card it holds
        /// the last card's total while NextLines keeps a block for each card.
        /// </summary>
        public decimal NextTotal { get; private set; }
        public bool HasNext { get { return (NextLines.Count > 0); } }

        /// <summary>
        /// The start discount of a recurring main card when that discount also applies
        /// to the first full period.
        /// </summary>
        public decimal FirstFullPeriodDiscount { get; private set; }

        /// <summary>
        /// With aFiveCentRounding true, every difference between a card's lines and its Total goes
        /// to the shared rounding line. With it false, a difference of at most 0.05 is first moved
        /// into that card's last suitable period line.
        /// </summary>
        public static MembershipQuote Build(IEnumerable<MembershipQuoteCard> aCards, bool aFiveCentRounding)
        {
            var qQuote = new MembershipQuote();

            // A null sequence gives a quote with no lines at all, not even a total line, and both
            // totals at zero.
            if (aCards == null)
            {
                return qQuote;
            }

            decimal qRounding = 0;

            foreach (var qCard in aCards)
            {
                if (qCard == null)
                {
                    continue;
                }

                // A card that is not a main card becomes a single cost line equal to its Total, so
                // its difference below is always zero.
                var qLines = qCard.IsMain ? MainLines(qCard) : new List<MembershipQuoteLine>
                {
                    new MembershipQuoteLine { Kind = MembershipQuoteLineKind.Cost, Part = MembershipQuotePart.Cost, Name = qCard.Name, Amount = qCard.Total }
                };

                // Positive when the lines come out short of the card total, negative when they
                // overshoot it.
                var diff = qCard.Total - qLines.Sum(l => l.Amount);

                if (diff != 0 && !aFiveCentRounding)
                {
                    // The status discount line is passed over. The target is whichever period
                    // base, option or action discount line comes last in MainLines order.
                    var lLast = qLines.LastOrDefault(l => l.Part == MembershipQuotePart.Period && l.Kind != MembershipQuoteLineKind.StatusDiscount);
                    // Example: a card Total of 100.00 with lines summing to 99.97 gives a diff of
                    // 0.03, which is added to that line so the card needs no rounding. A diff of
                    // 0.08, or a card with no such line, is carried to qRounding instead.
                    if (lLast != null && Math.Abs(diff) <= 0.05m)
                    {
                        lLast.Amount += diff;
                        diff = 0;
                    }
                }

                qRounding += diff;

                qQuote.TodayLines.AddRange(qLines);
                qQuote.TodayTotal += qCard.Total;

                if (qCard.IsMain && qCard.Recurring)
                {
                    qQuote.AddNext(qCard);
                }
            }

            if (qRounding != 0)
            {
                // One rounding line for all cards together, placed after the last card and before
                // the total.
                qQuote.TodayLines.Add(new MembershipQuoteLine { Kind = MembershipQuoteLineKind.Rounding, Part = MembershipQuotePart.Period, Amount = qRounding });
            }

            qQuote.TodayLines.Add(new MembershipQuoteLine { Kind = MembershipQuoteLineKind.Total, Amount = qQuote.TodayTotal });

            return qQuote;
        }

        private static List<MembershipQuoteLine> MainLines(MembershipQuoteCard aCard)
        {
            var qLines = new List<MembershipQuoteLine>();

            // When Price is 0 or equals StatusPrice, list and status prices are shown separately;
            // any other Price replaces both, so no status discount line appears. Example:
            // ListPrice 50, StatusPrice 40, Price 40 gives 50 and 40; Price 45 gives 45 and 45.
            var lListPrice = aCard.Price == 0 || aCard.Price == aCard.StatusPrice ? aCard.ListPrice : aCard.Price;
            var lStatusPrice = aCard.Price == 0 || aCard.Price == aCard.StatusPrice ? aCard.StatusPrice : aCard.Price;

            if (aCard.ProRata != 0 && aCard.DaysInPeriod > 0)
            {
                // Last covered day is Begin plus DaysLeft minus one, so 10 days left from the 21st
                // ends on the 30th. A DaysLeft of zero or less still gives Begin itself.
                var lProRataEnd = aCard.Begin.Date.AddDays(Math.Max(aCard.DaysLeft, 1) - 1);
                // The pro rata shown is recomputed from the period prices rather than taken from
                // aCard.ProRata; any difference from the card total is settled by Build.
                var lProRata = Share(lListPrice, aCard);
                var lProRataStatus = Share(lStatusPrice, aCard);

                qLines.Add(new MembershipQuoteLine
                {
                    Kind = MembershipQuoteLineKind.Base, Part = MembershipQuotePart.ProRata, Name = aCard.Name,
                    Amount = lProRata, DaysLeft = aCard.DaysLeft, DaysInPeriod = aCard.DaysInPeriod, From = aCard.Begin.Date, To = lProRataEnd
                });

                // Example: list 50 and status 40 with 10 of 30 days give 16.67 and 13.33, so a
                // status discount line of -3.34 follows.
                if (lProRata != lProRataStatus)
                {
                    qLines.Add(new MembershipQuoteLine
                    {
                        Kind = MembershipQuoteLineKind.StatusDiscount, Part = MembershipQuotePart.ProRata, Name = aCard.Name,
                        Amount = lProRataStatus - lProRata
                    });
                }

                if (aCard.ProRataIncludesOptions)
                {
                    foreach (var qOption in aCard.Options)
                    {
                        qLines.Add(new MembershipQuoteLine
                        {
                            Kind = MembershipQuoteLineKind.Option, Part = MembershipQuotePart.ProRata, Name = qOption.Name,
                            Amount = Share(qOption.Price, aCard), DaysLeft = aCard.DaysLeft, DaysInPeriod = aCard.DaysInPeriod,
                            From = aCard.Begin.Date, To = lProRataEnd
                        });
                    }
                }
            }
            else if (aCard.ProRata != 0)
            {
                // Without DaysInPeriod no share can be computed, so the card's ProRata amount is
                // shown as one base line carrying only a start date.
                qLines.Add(new MembershipQuoteLine
                {
                    Kind = MembershipQuoteLineKind.Base, Part = MembershipQuotePart.ProRata, Name = aCard.Name,
                    Amount = aCard.ProRata, From = aCard.Begin.Date
                });
            }

            if (aCard.Price != 0)
            {
                qLines.Add(new MembershipQuoteLine
                {
                    Kind = MembershipQuoteLineKind.Base, Part = MembershipQuotePart.Period, Name = aCard.Name,
                    Amount = lListPrice
                });

                if (lListPrice != lStatusPrice)
                {
                    qLines.Add(new MembershipQuoteLine
                    {
                        Kind = MembershipQuoteLineKind.StatusDiscount, Part = MembershipQuotePart.Period, Name = aCard.Name,
                        Amount = lStatusPrice - lListPrice
                    });
                }
            }

            if (aCard.Option != 0)
            {
                qLines.AddRange(OptionLines(aCard, aCard.Option));
            }

            if (aCard.Discount != 0)
            {
                // Discounts are stored as positive numbers on the card and shown as negative
                // amounts.
                qLines.Add(new MembershipQuoteLine
                {
                    Kind = MembershipQuoteLineKind.ActionDiscount, Part = MembershipQuotePart.Period, Name = aCard.DiscountName,
                    Amount = -aCard.Discount, Percentage = aCard.DiscountPercentage
                });
            }

            return qLines;
        }

        private static IEnumerable<MembershipQuoteLine> OptionLines(MembershipQuoteCard aCard, decimal aAmount)
        {
            // Options are itemised only when the card's options add up exactly to aAmount.
            // Otherwise one unnamed line carries the whole amount: options of 5 and 7 against 12
            // give two lines, against 10 one line of 10.
            if (aCard.Options.Count > 0 && aCard.Options.Sum(o => o.Price) == aAmount)
            {
                return aCard.Options.Select(o => new MembershipQuoteLine
                {
                    Kind = MembershipQuoteLineKind.Option, Part = MembershipQuotePart.Period, Name = o.Name, Amount = o.Price
                });
            }

            return new[]
            {
                new MembershipQuoteLine { Kind = MembershipQuoteLineKind.Option, Part = MembershipQuotePart.Period, Amount = aAmount }
            };
        }

        private static decimal Share(decimal aAmount, MembershipQuoteCard aCard)
        {
            // Rounds to cents with halves away from zero: 50 × 10 / 30 = 16.666… becomes 16.67.
            return Math.Round(aAmount * aCard.DaysLeft / aCard.DaysInPeriod, 2, MidpointRounding.AwayFromZero);
        }

        private void AddNext(MembershipQuoteCard aCard)
        {
            var lListPrice = aCard.Price == 0 || aCard.Price == aCard.StatusPrice ? aCard.ListPrice : aCard.Price;
            var lStatusPrice = aCard.Price == 0 || aCard.Price == aCard.StatusPrice ? aCard.StatusPrice : aCard.Price;
            // The next period always uses the full option prices, whatever the pro rata did with
            // options.
            var lOptions = aCard.Options.Sum(o => o.Price);

            NextLines.Add(new MembershipQuoteLine { Kind = MembershipQuoteLineKind.Base, Part = MembershipQuotePart.Period, Name = aCard.Name, Amount = lListPrice });

            if (lListPrice != lStatusPrice)
            {
                NextLines.Add(new MembershipQuoteLine { Kind = MembershipQuoteLineKind.StatusDiscount, Part = MembershipQuotePart.Period, Name = aCard.Name, Amount = lStatusPrice - lListPrice });
            }

            if (lOptions != 0)
            {
                NextLines.AddRange(OptionLines(aCard, lOptions));
            }

            if (aCard.NextDiscount != 0)
            {
                NextLines.Add(new MembershipQuoteLine
                {
                    Kind = MembershipQuoteLineKind.ActionDiscount, Part = MembershipQuotePart.Period, Name = aCard.DiscountName,
                    Amount = -aCard.NextDiscount, Percentage = aCard.DiscountPercentage
                });
            }

            // Status price plus options minus the discount for following periods. Example: 40 + 5
            // − 10 = 35.
            NextTotal = lStatusPrice + lOptions - aCard.NextDiscount;

            NextLines.Add(new MembershipQuoteLine { Kind = MembershipQuoteLineKind.Total, Amount = NextTotal });

            if (aCard.DiscountAlsoOnFirstFullPeriod)
            {
                // Left at zero unless a card has the flag; with several such cards the last one
                // wins.
                FirstFullPeriodDiscount = aCard.Discount;
            }
        }
    }
}
